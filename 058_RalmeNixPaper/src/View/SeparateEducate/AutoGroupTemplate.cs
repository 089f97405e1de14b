/*
 * Chooses the DataTemplate for each auto-group list item. A SettingInfo whose TmeplateStatus is
 * exactly "1" gets GroupTemplate. Every other item gets OtherGroupTemplate, including null items,
 * items of another type and a null status.
 */
using RalmeNix.JsonModel.Paper.MantainAutoGroup;
using RalmeNix.Paper.Language;
using RalmeNix.Paper.ViewModel.SeparateEducateViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace RalmeNix.Paper.View.SeparateEducate
{
    /// <summary>
    /// 检测自动分组DataTemplate，状态"1"为表头使用GroupTemplate，其他使用OtherGroupTemplate
    /// 其他集合变化，DataTemplate会重选
    /// 没有其他集合变化，DataTemplate则不会重选
    /// </summary>
    public class AutoGroupTemplate : DataTemplateSelector
    {
        public DataTemplate GroupTemplate { get; set; }

        public DataTemplate OtherGroupTemplate { get; set; }

        /// <summary>
        /// 查找Data中的类找到相应绑定的DataTemplate
        /// 状态是1表头绑定GroupTemplate，状态其他绑定OtherGroupTemplate
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The "as" cast yields null both for a null item and for an item that is not a
            // SettingInfo, so both cases fall through to OtherGroupTemplate.
            SettingInfo temp = item as SettingInfo;
            if (temp == null)
            {
                return OtherGroupTemplate;
            }

            // The string match is exact, so values such as " 1" or "01" get OtherGroupTemplate.
            if (temp.TmeplateStatus == "1")
            {
                return GroupTemplate;
            }

            return OtherGroupTemplate;

        }
    }
}
