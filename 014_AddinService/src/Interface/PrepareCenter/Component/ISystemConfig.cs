/*
 * Declares a configuration component that can restore, save or quit its settings and report
 * unsaved changes.
 */
namespace AddinService.Interface.PrepareCenter.Component
{
    public interface ISystemConfig
    {
        /// <summary>
        /// 用于取消修改，恢复到现有配置状态
        /// </summary>
        void RecoveryConfig();

        /// <summary>
        /// 用于确认修改，同时告诉系统配置模块可以开始写文件操作了
        /// </summary>
        /// <returns></returns> 
        bool SaveConfig();

        /// <summary>
        /// Returns a bool like SaveConfig.
        /// </summary>
        bool QuitConfig();

        /// <summary>
        /// Reports whether there are changes not yet saved.
        /// </summary>
        bool IsDirty();
    }
}
