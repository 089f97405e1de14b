/*
 * Base settings view that implements ISystemConfig. Its defaults do nothing on recovery, report a
 * successful save and are never dirty. The two prompt methods differ only in their message key.
 * When the view is dirty they ask Yes/No/Cancel: No restores the settings through RecoveryConfig
 * and returns true, Cancel returns false, and any other answer returns the result of SaveConfig.
 * QuitConfig saves a dirty view without asking.
 */
using AddinService.Enum;
using AddinService.Interface.PrepareCenter.Component;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CustomControls.Offline;
using RalmeNix.GlobalLanguage;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.PrepareCenter.View.Systems
{
    public class SystemConfigBaseView: OfflineStateChangedViewBase, ISystemConfig
    {
        public virtual void RecoveryConfig()
        {
        }

        public virtual bool SaveConfig()
        {
            return true;
        }

        public virtual bool BeforeSaveConfigTipsForReborn()
        {
            // A clean view skips the dialog and returns true.
            if (!IsDirty())
            {
                return true;
            }
            var result = MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_cfgSaveSuccessReborn"), MsgButton.YesNoCancel, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
            switch (result)
            {
                case MsgResult.No:
                    // The changes are discarded rather than saved, and the method still returns
                    // true after the switch.
                    RecoveryConfig();
                    break;
                case MsgResult.Cancel:
                    return false;
                default:
                    // The result of SaveConfig is returned, so this method returns false when
                    // saving fails.
                    return SaveConfig();
            }
            return true;
        }

        public virtual bool BeforeSaveConfigTips()
        {
            if (!IsDirty())
            {
                return true;
            }
            var result = MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_cfgSaveSuccessNotReborn"), MsgButton.YesNoCancel, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
            switch (result)
            {
                case MsgResult.No:
                    RecoveryConfig();
                    break;
                case MsgResult.Cancel:
                    return false;
                default:
                    return SaveConfig();
            }
            return true;
        }

        
        /// <summary>
        /// The user is not asked here. A dirty view is saved at once, and a failed save returns
        /// false.
        /// </summary>
        public virtual bool QuitConfig()
        {
            if (!IsDirty())
            {
                return true;
            }
            return SaveConfig();

        }

        /// <summary>
        /// The base is never dirty, so on the base the prompt and quit methods return true without
        /// showing a dialog.
        /// </summary>
        public virtual bool IsDirty()
        {
            return false;
        }
        public override void OnlineStatusChanged(RunType runType)
        {
            
        }
    }
}
