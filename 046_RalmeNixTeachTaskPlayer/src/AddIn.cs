/*
 * Plugs the teach-task player into the host. Start loads this assembly's language strings for the
 * host's current language type and registers a creator for ITeachTaskPlayerServiceFactory, and
 * Dispose unregisters it, so the registration lasts from Start until Dispose.
 */
using AddinService.Interface.TeachTaskPlayer;
using RalmeNix.LaunchMVVM;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.TeachTaskPlayer.Service;
using MelroRex.LaunchUtils;
using System;
using AddinService.Utils;

namespace RalmeNix.TeachTaskPlayer
{
    /// <summary>
    /// 引用的插件
    /// </summary>
    public class AddIn : IAddIn
    {
        #region IAddIn 成员

        /// <summary>
        /// 开始初始化
        /// </summary>
        public void Start()
        {
            LanguageUtils.LoadLanguage("RalmeNix.TeachTaskPlayer", BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
            // Registers a creator delegate rather than an instance, so no factory, and none of its
            // static manifest setup, is built here.
            CoreFactory.GetInstance().RegisterServiceFactory<ITeachTaskPlayerServiceFactory>(() => new TeachTaskPlayerServiceFactory());
        }
        #region IDisposable 成员
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            CoreFactory.GetInstance().UnRegisterServiceFactory<ITeachTaskPlayerServiceFactory>();
        }
        #endregion

        #endregion
    }
}
