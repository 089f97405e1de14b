/*
 * Computes the select-all checkbox state for one ReleaseGroup from a two-value multi-binding, in
 * the same way as FilterStuIsCheckedConvert but over the Students collection. If select-all is
 * true and the students are uniformly checked or uniformly unchecked, all become checked and true
 * is returned. If select-all is true and the students are mixed, null is returned for the
 * indeterminate state. If select-all is false, all are unchecked and false is returned. Students
 * are changed during Convert.
 */
using RalmeNix.CommonUIControl.ReleaseControl.ServiceClass;
using System;
using System.Linq;
using System.Windows.Data;

namespace RalmeNix.CommonUIControl.Converts.ReleaseControl
{
    /// <summary>
    /// 检查当前行是否选中状态改变时，全选的状态
    /// </summary>
    public class StuIsCheckedConvert : IMultiValueConverter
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
                // Any object that is not a ReleaseGroup becomes null here, so the select-all value
                // is returned unchanged.
                var group = values[1] as ReleaseGroup;
                if (isAllChecked)
                {
                    if (group != null && group.Students != null)
                    {
                        if (group.Students.All(o => o.IsChecked))
                        {
                            foreach (var student in group.Students)
                            {
                                student.IsChecked = true;
                            }
                            return true;
                        }
                        else if (group.Students.All(o => !o.IsChecked))
                        {
                            foreach (var student in group.Students)
                            {
                                student.IsChecked = true;
                            }
                            return true;
                        }
                        else
                        {
                            // For example, Students checked as [true, false] with select-all true
                            // returns null and leaves every student as it was.
                            return null;
                        }
                    }
                }
                else
                {
                    // Always true at this point, since this branch runs only when isAllChecked is
                    // false.
                    if (!isAllChecked)
                    {
                        if (group != null && group.Students != null)
                        {
                            foreach (var student in group.Students)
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
                // A null array or a count other than 2 gives true.
                return true;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The empty result leaves every source property unchanged.
            return new object[] { };
        }
    }
}
