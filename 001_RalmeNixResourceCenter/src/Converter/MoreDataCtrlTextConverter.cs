/*
 * Builds the caption for a "get more" paging control from the current page index, the total item
 * count and an optional page size. When pages can be counted, the caption embeds "current/pages".
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.ResourceCenter.Service;
using AddinService.Enum;
using static AddinService.Interface.CoreService;
using RalmeNix.BusinessCommon;
using AddinService.Enum.Resource;
using RalmeNix.GlobalLanguage;
using MelroRex.LaunchUtils;


namespace RalmeNix.ResourceCenter.Converter
{
    /// <summary>
    /// 绑定数据转换器：获取更多
    /// </summary>
    public class MoreDataCtrlTextConverter : IMultiValueConverter
    {
        #region IValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            //参数检查
            if (values == null || values.Length < 1)
            {
                // A null or empty array gives the plain caption with no page counter.
                return LanguageFactory.LanguageKeys.GlobalLanguage_GetMore;
            }

            //转换成文本
            string pIndex = values[0].ToString();
            string total = values[1].ToString();

            int pageIndex;
            int.TryParse(pIndex, out pageIndex);

            // The value stays -1 when there is no third value. A non-numeric third value becomes
            // 0, because TryParse writes 0 on failure. Both cases lead to the plain caption below.
            int pageSize = -1;
            if (values.Length > 2 && values[2] != null)
            {
                 int.TryParse(values[2].ToString(), out pageSize);
            }

            //显示 X/Y
            int intTotal;
            int.TryParse(total, out intTotal);
            if (intTotal == 0 || pageSize <= 0)
            {
                return LanguageFactory.LanguageKeys.GlobalLanguage_GetMore;
            }
            // This is ceiling division. A total of 25 with a page size of 10 gives 25/10 = 2, plus
            // 1 for the remainder 5, so 3 pages. An index of "2" then shows "2/3".
            var total1 = intTotal%pageSize;
            var total2 = intTotal/pageSize;
            if (total1 > 0)
            {
                total2++;
            }
            // The index is printed as the bound text, not as a parsed number.
            string indexCountStr = string.Format("{0}/{1}",pIndex,total2);


            //添加内容
            return string.Format(LanguageFactory.LanguageKeys.GlobalLanguage_GetMoreWithPageIndex, indexCountStr);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
