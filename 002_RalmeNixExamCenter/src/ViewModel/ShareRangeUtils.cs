/*
 * Builds the share-scope choices for the save-as dialog. Personal and school are always added,
 * with school preselected. A district choice is appended only for a logged-in user who qualifies.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.CustomControls.SaveAs;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using System.Collections.ObjectModel;

namespace RalmeNix.ExamCenter.ViewModel
{
    public class ShareRangeUtils
    {
        public static ObservableCollection<ShareInfo> GetShareRange()
        {
            ObservableCollection<ShareInfo> rangeList = new ObservableCollection<ShareInfo>();
            // DictValue and DictId both hold the enum's string form, so either one identifies the
            // choice the dialog returns.
            rangeList.Add(new ShareInfo
            {
                DictName = RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Personal,
                DictValue = AddResourceShareingEnum.Private.EnumToString(),
                DictId = AddResourceShareingEnum.Private.EnumToString(),
                IsChecked = false
            });
            rangeList.Add(new ShareInfo
            {
                DictName = LanguageFactory.LanguageKeys.GlobalLanguage_School,
                DictValue = AddResourceShareingEnum.School.EnumToString(),
                DictId = AddResourceShareingEnum.School.EnumToString(),
                IsChecked = true
            });

            var userInfo = BusinessLaunchCommonFactory.GetInstance().GetCceLoginService()
                        .GetCurrentLoginUser();
            // With no logged-in user or an empty orgType, the list stops at the two base entries.
            if (userInfo != null && !string.IsNullOrEmpty(userInfo.orgType))
            {
                // The config value is read with false as the second argument.
                var districtParam = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigNecessaryValue(ConfigKeyEnum.IsEditAtDistrictLevel, false);
                //当前用户是单位账号或配置了区县级可以分享到全区
                if (userInfo.isParentOrgTypeDistrict || (!string.IsNullOrEmpty(districtParam) && districtParam.Equals("1")))
                {
                    // Either condition is enough: a district parent org type, or a config value of
                    // exactly "1". Any other config value, empty included, leaves district out.
                    rangeList.Add(new ShareInfo { DictName = LanguageFactory.LanguageKeys.GlobalLanguage_District, DictValue = AddResourceShareingEnum.District.EnumToString(), DictId = AddResourceShareingEnum.District.EnumToString(), IsChecked = false });
                }
            }
            return rangeList;
        }
    }
}
