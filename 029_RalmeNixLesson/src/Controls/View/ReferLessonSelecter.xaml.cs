/*
 * Dialog content that stores the numeric ReferType value of the checked radio button in its Tag
 * and then closes the window hosting it.
 */
using MelroRex.LaunchUtils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace RalmeNix.Lesson.Controls.View
{
    /// <summary>
    /// ReferLessonSelecter.xaml 的交互逻辑
    /// </summary>
    public partial class ReferLessonSelecter : UserControl
    {
        public string LessonPackageName { get; private set; }
        public ReferLessonSelecter(string lessonPackageName)
        {
            LessonPackageName = lessonPackageName;
            InitializeComponent();
        }

        private void BtnSure_OnClick(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so HasValue rules out the indeterminate state; if no
            // button is checked, Tag keeps its previous value.
            if (rdoBtn1.IsChecked.HasValue && rdoBtn1.IsChecked.Value)
                this.Tag = EnumUtils.GetNumberByEnum<ReferType>(ReferType.ReferLesson);
            else if (rdoBtn2.IsChecked.HasValue && rdoBtn2.IsChecked.Value)
                this.Tag = EnumUtils.GetNumberByEnum<ReferType>(ReferType.CopyLesson);
            else if (rdoBtn3.IsChecked.HasValue && rdoBtn3.IsChecked.Value)
                this.Tag = EnumUtils.GetNumberByEnum<ReferType>(ReferType.MergeLesson);

            Window window = Window.GetWindow(this);
            window?.Close();
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            // Cancel closes without touching Tag, so the window closes with whatever Tag held
            // before.
            Window window = Window.GetWindow(this);
            window?.Close();
        }
    }
}
