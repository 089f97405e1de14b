/*
 * Keeps a three-level selection of class, groups and students in step. Data comes from a bound
 * ObservableCollection<ReleaseGroup> in DataContext. Click, Checked and Unchecked events bubbling
 * up from inner checkboxes are told apart by their Name ("ClassCb", "GroupCb", "StuCb"). Group and
 * student changes write IsChecked onto the ReleaseGroup in the box's Tag. ClassChildChanged then
 * recomputes the class box's three-state value and the checked-student count. A class-box click
 * pushes its state down to every group and student.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.CommonUIControl.ReleaseControl.ServiceClass;

namespace RalmeNix.CommonUIControl.ReleaseControl.ControlBase
{
    public class GroupControlBase : UserControl
    {
        /// <summary>
        /// 班级名称依赖属性
        /// </summary>
        public static DependencyProperty ClassNameProperty =
            DependencyProperty.Register("ClassName", typeof (string), typeof (GroupControlBase),new PropertyMetadata("全班"));

        /// <summary>
        /// 班级名称
        /// </summary>
        public string ClassName
        {
            get { return (string)GetValue(ClassNameProperty); }
            set { SetValue(ClassNameProperty,value); }

        }

        /// <summary>
        /// Mirrors the class checkbox after each recompute: true when everything is selected, false
        /// when nothing is, null for a partial selection.
        /// </summary>
        public static DependencyProperty IsClassCheckedProperty =
            DependencyProperty.Register("IsClassChecked", typeof(bool?), typeof(GroupControlBase), new PropertyMetadata(false));

        public bool? IsClassChecked
        {
            get { return (bool?)GetValue(IsClassCheckedProperty); }
            set { SetValue(IsClassCheckedProperty, value); }
        }

        /// <summary>
        /// Total of checked students across all groups; rebuilt from scratch by SetSelStudentNum
        /// rather than adjusted incrementally.
        /// </summary>
        public static readonly DependencyProperty SelStudentNumProperty =
            DependencyProperty.Register("SelStudentNum", typeof(int), typeof(GroupControlBase), new PropertyMetadata(default(int)));

        public int SelStudentNum
        {
            get { return (int) GetValue(SelStudentNumProperty); }
            set { SetValue(SelStudentNumProperty, value); }
        }

        /// <summary>
        /// Never assigned in this class, so a derived class must set it; while it is null,
        /// ClassChildChanged and ClassCbClick do nothing.
        /// </summary>
        protected CheckBox _classCheckBox; 

        public GroupControlBase()
        {
            Init();
        }

        private void Init()
        {
            // Handlers sit on the control itself, so they receive routed events raised by any
            // checkbox inside it, including ones generated from templates.
            AddHandler(Button.ClickEvent, new RoutedEventHandler(CheckBox_Click));
            AddHandler(CheckBox.CheckedEvent, new RoutedEventHandler(CheckBox_CheckEvent));
            AddHandler(CheckBox.UncheckedEvent, new RoutedEventHandler(CheckBox_CheckEvent));
            // A newly bound group collection gets its class state and count computed at once,
            // without waiting for a click.
            DataContextChanged += GroupControl_DataContextChanged;
        }

        void GroupControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ClassChildChanged();
        }

        private void SetSelStudentNum(ObservableCollection<ReleaseGroup> groups)
        {
            // Reset first so a null collection leaves the count at zero; e.g. groups with 2 and 3
            // checked students end at 5.
            SelStudentNum = 0;
            if (groups == null) return;
            foreach (ReleaseGroup group in groups)
            {
                SelStudentNum = SelStudentNum + group.Students.Count(s => s.IsChecked);
            }


        }

        private void CheckBox_CheckEvent(object sender, RoutedEventArgs e)
        {
            var obj = e.OriginalSource;
            var checkBox = obj as CheckBox;
            if (checkBox != null)
                switch (checkBox.Name)
                {
                    case "GroupCb":
                        GroupCbCheckEvent(checkBox);
                        break;
                    case "StuCb":
                        StuButton_OnChecked(checkBox);
                        break;
                }
        }

       
        private void StuButton_OnChecked(CheckBox checkbox)
        {
            if (checkbox != null)
            {
                // For a student checkbox, Tag is expected to hold the owning group, not the
                // student.
                var group = checkbox.Tag as ReleaseGroup;
                //组全选
                if (checkbox.IsChecked == true && group != null)
                {
                    group.IsChecked = true;
                }
                //取消
                else if (checkbox.IsChecked == false && group != null)
                {
                    //空组  对应取消
                    if (group.Students.All(o => !o.IsChecked))
                    {
                        group.IsChecked = false;
                    }
                    // A group stays selected while any student remains checked; unchecking one of
                    // two checked students leaves the group true.
                    if (group.Students.Any(o => o.IsChecked))
                    {
                        group.IsChecked = true;
                    }
                }
                ClassChildChanged();
            }
        }
       

        private void ClassChildChanged()
        {
            if (_classCheckBox == null) return;
            // The class box is handled only by Click; a Checked or Unchecked event named "ClassCb"
            // matches no case in CheckBox_CheckEvent and is ignored.
            if (DataContext is ObservableCollection<ReleaseGroup>)
            {
                var groups = DataContext as ObservableCollection<ReleaseGroup>;
                // A group counts as fully selected only if its own flag and every student are
                // checked. An empty collection, or a checked group with no students, satisfies All
                // and yields true.
                if (groups.All(item => item.IsChecked && item.Students.All(stu => stu.IsChecked)))
                {
                    _classCheckBox.IsChecked = true;
                }
                else if (groups.All(item => !item.IsChecked && item.Students.All(stu => !stu.IsChecked)))
                {
                    _classCheckBox.IsChecked = false;
                }
                else
                {
                    // For example, one fully checked group plus one fully unchecked group matches
                    // neither All test and gives the indeterminate state.
                    _classCheckBox.IsChecked = null;
                }
                IsClassChecked = _classCheckBox.IsChecked;
                SetSelStudentNum(groups);
            }
        }
        private void GroupCbCheckEvent(CheckBox checkbox)
        {
            if (checkbox != null)
            {
                var group = checkbox.Tag as ReleaseGroup;
                //组全选
                if (checkbox.IsChecked == true && group != null)
                {
                    group.IsChecked = true;
                }
                //取消
                else if (checkbox.IsChecked == false && group != null)
                {
                    group.IsChecked = false;
                }
                ClassChildChanged();
            }
        }


 

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var obj = e.OriginalSource;
            var checkBox = obj as CheckBox;
            if (checkBox!=null)
            switch (checkBox.Name)
              {
                case "ClassCb":
                       ClassCbClick();
                       break;
                case "GroupCb":
                       GroupClick(checkBox);
                       break;
              }
        }

        private void ClassCbClick()
        {
            if (DataContext is ObservableCollection<ReleaseGroup>)
            {
                if (_classCheckBox == null) return;
                var groups = DataContext as ObservableCollection<ReleaseGroup>;
                // Any state other than true, including indeterminate, falls to the clearing
                // branch, so the class box never stays null after a click.
                if (_classCheckBox.IsChecked == true)
                {
                    foreach (var item in groups)
                    {
                        item.IsChecked = true;
                        foreach (var stu in item.Students)
                        {
                            stu.IsChecked = true;
                        }
                    }
                }
                else
                {
                    // Forced to false so a click that left the box indeterminate ends unchecked,
                    // matching the cleared groups and students.
                    _classCheckBox.IsChecked=false;
                    foreach (var item in groups)
                    {
                        item.IsChecked = false;
                        foreach (var stu in item.Students)
                        {
                            stu.IsChecked = false;
                        }
                    }
                }
            }
        }

       
        private void GroupClick(CheckBox checkbox)
        {
            if (checkbox == null) return;
            // Turning an indeterminate group box to false raises Unchecked, which reaches
            // GroupCbCheckEvent and clears the group's flag.
            if (!checkbox.IsChecked.HasValue)
            {
                checkbox.IsChecked = false;
            }
        }
    }
}
