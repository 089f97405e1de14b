using RalmeNix.CommonUIControl.ReleaseControl.ServiceClass;

namespace RalmeNix.CommonUIControl.ReleaseControl.Interfaces
{
    /// <summary>
    /// 获取班级信息的方式
    /// </summary>
    public interface IGetClassInfoBehavior
    {
        /// <summary>
        /// 获取某个班课信息
        /// </summary>
        /// <param name="itemClass">发布班级对象对象</param>
        /// <param name="systemCfg">系统配置文件</param>
        void GetReleaseClass(ReleaseClass itemClass, SystemCfg systemCfg);
    }
}
