/*
 * Registers a courseware service factory with the core when the add-in starts and removes it on
 * dispose. The factory gives out one shared course service, created on first request, and a new
 * book service on each call. String keys for display, full-screen button and loading messages are
 * also defined here.
 */
using AddinService.Interface.Courseware;
using AddinService.Interface.Courseware.Service;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.Courseware.Service;
using System;
using RalmeNix.Core;
using RalmeNix.BusinessCommon;
using AddinService.Utils;

namespace RalmeNix.Courseware
{
    class CourcewareServiceFactory : ICourcewareServiceFactory
    {
        private static CourcewareService _courcewareService;
        public ICourcewareService GetCourcewareService()
        {
            // The field is static, so every factory the core builds from the registered delegate
            // returns this same service.
            return _courcewareService ?? (_courcewareService = new CourcewareService());
        }

        public IBookService GetBookService()
        {
            // No caching here: each call builds a separate book service.
            return new BookService();
        }
    }

    public class MessagesDef {

        public const string ShowDefault = "ShowDefault";
        public const string ShowEpub2 = "ShowEpub2";
        public const string ShowEpub3 = "ShowEpub3";
        public const string ShowPpt = "ShowPpt";

        public const string ShowNull = "ShowNull";

        public const String ShowPageInfo = "ShowPageInfo";

        public const string MSG_HIDEPPTFULLBTN = "MSG_HIDEPPTFULLBTN";
        public const string MSG_SHOWPPTFULLBTN = "MSG_SHOWPPTFULLBTN";
        public const string ShowLoading = "ShowLoading";
        public const string HideLoading = "HideLoading";
        public const string ShowDownLoading = "ShowDownLoading";
        public const string HideDownLoading = "HideDownLoading";
        
    }

    public class Addin : IAddIn
    {
        #region  Start

        public void Start()
        {
            // 切换多语言版本
            LanguageUtils.LoadLanguage("RalmeNix.Courseware", BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
            // A delegate is registered, so the core decides when the factory itself is
            // constructed.
            CoreFactory.GetInstance().RegisterServiceFactory<ICourcewareServiceFactory>(() => new CourcewareServiceFactory());

        }

        #endregion

        #region Dispose

        public void Dispose()
        {
            // The static course service is not cleared, so a later Start reuses it.
            CoreFactory.GetInstance().UnRegisterServiceFactory<ICourcewareServiceFactory>();
        }

        #endregion
    }
}
