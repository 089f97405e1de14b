/*
 * Exposes the font-size settings held in the static FontSizeDic on FontSizeBiz, keyed by resource
 * environment, through the IFontSizeService interface. The class keeps no state of its own: every
 * read and write goes straight to that shared map, so a size set here is seen by any other code
 * reading FontSizeDic. The teacher-center sizes and the button text are passed through from
 * FontSizeBiz unchanged.
 */
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessLaunchCommon;
using System;
using MelroRex.LaunchUtils;
using AddinService.Enum.Business;
using AddinService.Enum.ResourcePlayer;
using System.Windows.Controls;

namespace RalmeNix.BusinessCommon.RechTextServices
{
    class FontSizeService:AddinService.Interface.BusinessCommon.IFontSizeService
    {
        public bool IsContainEnvironment(AddinService.Enum.ResourcePlayer.ResourceEnvironment environment)
        {
            return RalmeNix.BusinessFramework.BaseBusiness.FontSizeBiz.FontSizeDic.ContainsKey(environment);
        }

        /// <summary>
        /// Returns 0 for an environment that has no entry, so callers cannot tell a missing entry
        /// from a size of 0 unless they call IsContainEnvironment first.
        /// </summary>
        public double GetFontSizeByEnvironment(AddinService.Enum.ResourcePlayer.ResourceEnvironment environment)
        {
            if (RalmeNix.BusinessFramework.BaseBusiness.FontSizeBiz.FontSizeDic.ContainsKey(environment))
            {
                return RalmeNix.BusinessFramework.BaseBusiness.FontSizeBiz.FontSizeDic[environment];
            }
            return 0;
        }

        public void SetValue(AddinService.Enum.ResourcePlayer.ResourceEnvironment environment, double fontSize)
        {
            // Overwrites the size when the environment already has an entry and adds one
            // otherwise, so Add is only reached for a key not yet present and a repeated SetValue
            // for the same environment just replaces the value.
            if (RalmeNix.BusinessFramework.BaseBusiness.FontSizeBiz.FontSizeDic.ContainsKey(environment))
            {
                RalmeNix.BusinessFramework.BaseBusiness.FontSizeBiz.FontSizeDic[environment] = fontSize;
                return;
            }
            RalmeNix.BusinessFramework.BaseBusiness.FontSizeBiz.FontSizeDic.Add(environment, fontSize);
        }

        public string GetBtnContent()
        {
            return RalmeNix.BusinessFramework.BaseBusiness.FontSizeBiz.BtnContent;
        }

        public double GetNextTeacherCenterFontSize()
        {
            return RalmeNix.BusinessFramework.BaseBusiness.FontSizeBiz.GetNextTeacherCenterFontSize();
        }
        public double GetCurrentTeacherCenterFontSize()
        {
            return RalmeNix.BusinessFramework.BaseBusiness.FontSizeBiz.GetCurrentTeacherCenterFontSize();
        }
    }
}
