/*
 * Plugs the general-file services into the host: Start loads this add-in's language strings for
 * the current language and registers a creator for the service factory, and Dispose unregisters
 * it. The factory hands out a new handwriting-check service on every call and a single shared
 * scan-capture service.
 */
using RalmeNix.BusinessCommon;
using AddinService.Interface.GeneralFile;
using AddinService.Interface.GeneralFile.Service;
using RalmeNix.GeneralFile.Service;
using AddinService.Utils;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
namespace RalmeNix.GeneralFile
{
    public class AddIn : IAddIn
    {
        public void Start()
        {
            LanguageUtils.LoadLanguage("RalmeNix.GeneralFile", BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
            CoreFactory.GetInstance().RegisterServiceFactory<IGeneralFileServiceFactory>(() => new GeneralFileServiceFactory());
        }

        public void Dispose()
        {
            CoreFactory.GetInstance().UnRegisterServiceFactory<IGeneralFileServiceFactory>();
        }
    }

    internal class GeneralFileServiceFactory : IGeneralFileServiceFactory
    {
        public IHandWriteCheckService GetHandWriteCheck()
        {
            return new HandWriteCheckService();
        }
        static IScanCaptureService _scanCaptureCheck;
        public IScanCaptureService ScanCaptureService
        {
            // Created on first read; the field is static, so every factory instance returns the
            // same object.
            get { return _scanCaptureCheck ?? (_scanCaptureCheck = new ScanCaptureService()); }
        }
    }
}
