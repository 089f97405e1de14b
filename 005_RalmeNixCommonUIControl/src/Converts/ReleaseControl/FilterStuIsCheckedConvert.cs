/*
 * Computes the select-all checkbox state for one group from a two-value multi-binding: the
 * select-all bool and a groupInfo. When select-all is true and the group's students are all
 * checked or all unchecked, every student is set checked and true is returned. A mix of checked
 * and unchecked returns null, the indeterminate state. When select-all is false, every student is
 * unchecked and false is returned. Convert therefore changes the students' IsChecked as a side
 * effect, and ConvertBack writes nothing back.
 */
using RalmeNix.JsonModel.Topic;
using System;
using System.Linq;
using System.Windows.Data;

namespace RalmeNix.CommonUIControl.Converts.ReleaseControl
{
    /// <summary>
    /// 按组筛选检查当前行是否选中状态改变时，全选的状态
    /// </summary>
    public class FilterStuIsCheckedConvert : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null && values.Length == 2)
            {
                // values[0] must be a bool; the direct cast throws for anything else, UnsetValue
                // included.
                bool isAllChecked = (bool)values[0];
                if (values[1] == null)
                    return isAllChecked;
                // A values[1] that is not a groupInfo becomes null, and the method falls through
                // to return the select-all value unchanged.
                var group = values[1] as groupInfo;
                if (isAllChecked)
                {
                    if (group != null && group.student4GroupList != null)
                    {
                        if (group.student4GroupList.All(o => o.IsChecked))
                        {
                            foreach (var student in group.student4GroupList)
                            {
                                student.IsChecked = true;
                            }
                            return true;
                        }
                        else if (group.student4GroupList.All(o => !o.IsChecked))
                        {
                            foreach (var student in group.student4GroupList)
                            {
                                student.IsChecked = true;
                            }
                            return true;
                        }
                        else
                        {
                            // For example, three students checked as [true, false, false] with
                            // select-all true hit neither All test, so null is returned and no
                            // student is changed.
                            return null;
                        }
                    }
                }
                else
                {
                    // This test always holds here, since the enclosing else branch already means
                    // isAllChecked is false.
                    if (!isAllChecked)
                    {
                        if (group != null && group.student4GroupList != null)
                        {
                            foreach (var student in group.student4GroupList)
                            {
                                student.IsChecked = false;
                            }
                            return false;
                        }
                    }
                }
                return isAllChecked;
            }
            else
            {
                // Any other number of values, or a null array, yields true.
                return true;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // An empty array means no source values are updated by the binding.
            return new object[] { };
        }
    }
}
