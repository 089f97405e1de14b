/*
 * Public entry for scanning an addin directory and starting an addin by service factory name.
 */
namespace RalmeNix.Core.Interface.Addin
{
    /// <summary>
    /// 加载服务
    /// </summary>
   public interface IAddinLoadService
    {
        void LoadAddIn(string addinDirectory, bool isSync = false);

        void TryStartAddin(string serviceFactoryFullName);
    }
}
