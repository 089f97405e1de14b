/*
 * Creates UI parts for courseware. One method returns a teach-resource view, and the other builds
 * a FloatView named floatView and fills it with prepare-resource content from the given view
 * model.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.CommonUIControl;
using RalmeNix.Courseware.View;
using RalmeNix.Courseware.ViewModel;
using RalmeNix.Courseware.Controls.View;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.Courseware.Service
{
    public class CourseWareFloatService
    { 
        public static UserControl CreateTeachProcessControl()
        {
            return new UcTeachResourceView();
        }

        /// <summary>
        /// 创建浮动悬浮窗
        /// </summary>
        /// <param name="parentElement"></param>
        /// <param name="dataContext"></param>
        /// <returns></returns>
        public static FrameworkElement CreateFloatControl(FrameworkElement parentElement, NullPrepareLogViewModel dataContext)
        {
            var view = new FloatView(parentElement) { Name = "floatView" };
            view.CreatePrepareResContent(dataContext);
            // The view becomes the content of an AiDropWin tied to parentElement, with a start
            // margin of 22 on the left and bottom. The method returns the view itself, not the
            // window.
            var dropWin = new AiDropWin
            {
                WindowStartupLocation = WindowStartupLocation.Manual,
                StartMargin = new Thickness(22, 0, 0, 22),
                ParentElement = parentElement,
                Name = "dropWnd",
                Content = view
            };
            return view;
        }
    }
}
