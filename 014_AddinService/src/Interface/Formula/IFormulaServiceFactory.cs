using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.Formula
{
    /// <summary>
    /// 公式服务工厂
    /// </summary>
    public interface IFormulaServiceFactory : IServiceFactoryBase
    {
        /// <summary>
        /// 获取公式编辑器窗口
        /// </summary>
        /// <returns></returns>
        IFormulaEdit GetFormulaEditWindow();
    }
}
