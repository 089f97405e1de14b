using System;
using NorteTra.Aiplayer.Avcore;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using RalmeNix.CommonUIControl.Language;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.UIResources.Enums;


namespace RalmeNix.CommonUIControl
{
    public class AudioVideoUtils
    {
        public static bool ShowError(AvErrorEnum avErrorEnum)
        {
            switch (avErrorEnum)
            {
                case AvErrorEnum.Success:
                    return true;
                case AvErrorEnum.ErrorOffline:
                    MsgBoxService.ShowMsg(RalmeNix.CommonUIControl.Language.LanguageFactory.LanguageKeys.CommonUIControl_OfflineNoStream, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.TopMost);
                    break;
                case AvErrorEnum.ErrorAudioDevice:
               {
                     MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AudioDeviceErr, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.TopMost);
                     break;
                }
                // Every code not matched above falls back to the network-error text.
                default:
                   MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_NetError, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.TopMost);
                   break;
            }
            // All three failure branches break out to here, so the caller gets false once the
            // message has been shown.
            return false;
        }

        public static bool IsFaild(AvErrorEnum avErrorEnum)
        {
            return avErrorEnum !=AvErrorEnum.Success;
        }

       /// <summary>
       /// 检验是否符合离线使用条件
       /// </summary>
       /// <param name="uri"></param>
       /// <param name="context"></param>
       /// <returns>离线使用返回false 否则返回true</returns>
       public static bool CheckOffline(string uri, AddinService.Interface.Context.IContext context)
	   {
           if (context.RunType == AddinService.Enum.RunType.Offline&&!string.IsNullOrEmpty(uri)&&(uri.StartsWith("http://")||uri.StartsWith("rtmp://")))
           {
               MsgBoxService.ShowMsg(RalmeNix.CommonUIControl.Language.LanguageFactory.LanguageKeys.CommonUIControl_OfflineNoStream, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.TopMost);
               return false;
           }
           return true;
	   }
    }
}
