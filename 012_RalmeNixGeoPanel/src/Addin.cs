/*
 * Add-in entry point that loads the RalmeNix.GeoPanel language resources for the launch language
 * service's current language type when started, and does nothing on disposal.
 */
using AddinService.Utils;
using RalmeNix.BusinessCommon;
using RalmeNix.Core.Interface.Addin;

namespace RalmeNix.GeoPanel
{
    public class Addin : IAddIn
    {
        public void Start()
        {
            LanguageUtils.LoadLanguage("RalmeNix.GeoPanel",
                                       BusinessLaunchCommonFactory.GetInstance().GetLanguageService()
                                                            .GetCurrentLanguageType());
        }

        public void Dispose()
        {
        }
    }
}
