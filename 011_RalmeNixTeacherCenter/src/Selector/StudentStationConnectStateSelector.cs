/*
 * Chooses a student's data template from StationConnectState by looking up resource keys from the
 * container: 0 gives the offline template, 1 online, 2 not bound and 3 empty. A null item, a
 * non-studentInfo item or an unknown state falls back to the offline template.
 */
using System.Windows.Controls;
using System.Windows;

namespace RalmeNix.TeacherCenter.Selector
{
    public class StudentStationConnectStateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // If the container is not a FrameworkElement, no lookup happens and every branch
            // returns null. A missing resource or one of the wrong type also gives null through
            // the as cast.
            FrameworkElement ui = container as FrameworkElement;
            DataTemplate dt = null;
            if (item == null)
            {
                if (ui != null)
                {
                    dt = ui.TryFindResource("StudentOfflineDataTemple") as DataTemplate;
                }

                return dt;

            }

            RalmeNix.JsonModel.Topic.GetClassStudents.studentInfo userInfo = item as RalmeNix.JsonModel.Topic.GetClassStudents.studentInfo;

            if (userInfo == null)
            {
                if (ui != null)
                {
                    dt = ui.TryFindResource("StudentOfflineDataTemple") as DataTemplate;
                }

                return dt;

            }

            // For example, a state of 5 reaches default and gets the offline template, the same as
            // state 0.
            switch (userInfo.StationConnectState)
            {
                case 0:
                    if (ui != null)
                    {
                        dt = ui.TryFindResource("StudentOfflineDataTemple") as DataTemplate;
                    }
                    break;
                case 1:
                    if (ui != null)
                    {
                        dt = ui.TryFindResource("StudentOnlineDataTemple") as DataTemplate;
                    }
                    break;
                case 2:
                    if (ui != null)
                    {
                        dt = ui.TryFindResource("StudentNotBindDataTemple") as DataTemplate;
                    }
                    break;
                case 3:
                    if (ui != null)
                    {
                        dt = ui.TryFindResource("StudentEmptyDataTemple") as DataTemplate;
                    }
                    break;
                default:
                    if (ui != null)
                    {
                        dt = ui.TryFindResource("StudentOfflineDataTemple") as DataTemplate;
                    }
                    break;
            }

            return dt;

        }
    }
}
