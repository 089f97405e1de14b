/*
 * A WPF view for handwriting recognition, registered through ResourceContract for the Handwriting
 * hot type in the Prepare environment. The host passes a HandwrittenRecognitionViewModel through
 * SetViewModel, which makes it the DataContext and gives it a window service built on this view.
 * Each finished stroke on the ink canvas is handed to the view model. When the function panel
 * becomes visible, it is placed and sized around the bounds of the drawn strokes. Clicking a word
 * in the results asks the view model to open that word's animation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using RalmeNix.GeneralFile.ViewModel.HandwrittenRecognition;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.PinYinHelper.Entity;
using Microsoft.Ink;

namespace RalmeNix.GeneralFile.View.HandwrittenRecognition
{
    /// <summary>
    /// HandwrittenRecognitionView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = HotType.Handwriting,UsageEnvironment = ResourceEnvironment.Prepare,ShowType = ResourceShowType.Show)]
    public partial class HandwrittenRecognitionView : IResourceView
    {
        //是否是中文识别
        private const int Cn = 4100;

        //是否是英文识别
        private const int En = 1033;

        public HandwrittenRecognitionView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows one of the two language boxes from the view model's Language. The English box
        /// shows only for En; Cn and every other value show the Chinese box. With no matching
        /// DataContext, both boxes keep their XAML visibility.
        /// </summary>
        private void HandwrittenRecognitionView_OnLoaded(object sender, RoutedEventArgs e)
        {
            HandwrittenRecognitionViewModel viewModel = this.DataContext as HandwrittenRecognitionViewModel;

            if (viewModel != null)
            {
                if (viewModel.Language == Cn)
                {
                    this.CbZNLanguage.Visibility = Visibility.Visible;
                    this.CbENLanguage.Visibility = Visibility.Collapsed;
                }
                else if (viewModel.Language == En)
                {
                    this.CbZNLanguage.Visibility = Visibility.Collapsed;
                    this.CbENLanguage.Visibility = Visibility.Visible;
                }
                else
                {
                    this.CbZNLanguage.Visibility = Visibility.Visible;
                    this.CbENLanguage.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 功能面板的位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FunctionPanel_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs only for a Grid sender after the view has loaded, and only when the grid turns
            // visible; hiding the panel leaves its size alone.
            Grid grid = sender as Grid;

            if(grid!=null && this.IsLoaded && grid.Visibility==Visibility.Visible)
            {
                double marginLeft,marginRight,marginTop,marginBottom;

                // The usable height leaves out the tool bar, so the panel's bottom edge can't
                // reach over it.
                double width = this.ActualWidth;
                double height = this.ActualHeight - this.GridTool.ActualHeight;

                // Bounds of every stroke on the canvas; when there are no strokes the rect is
                // Rect.Empty, and the panel is left as it is.
                Rect rect = this.IcHandwriten.Strokes.GetBounds();
                if (rect.IsEmpty)
                {
                    return;
                }

                // marginTop and marginBottom are y coordinates, not thicknesses: the panel reaches
                // above the strokes by the title height and below them by the bottom grid height.
                marginTop = rect.Top - this.SpTitle.ActualHeight;
                marginBottom = rect.Bottom + this.GridBottom.ActualHeight;

                double rectWidth;
                // The result list needs 62 per item, with GridBottom.MinWidth as the floor. For
                // example, 5 items give 310, which is used if MinWidth is 200; with no items,
                // MinWidth is used.
                if(this.GridBottom.MinWidth > this.TbResultList.Items.Count * 62)
                {
                    rectWidth = this.GridBottom.MinWidth;
                }
                else
                {
                    rectWidth = this.TbResultList.Items.Count * 62;
                }
                
                if(rectWidth > width)
                {
                    rectWidth = width;
                }


                // Strokes narrower than the needed width get equal padding on both sides. With
                // Left 100, Width 50 and rectWidth 310, the 260 extra splits into 130 per side,
                // giving marginLeft -30 and marginRight 280.
                if(rect.Width < rectWidth)
                {
                    marginLeft = rect.Left - (rectWidth - rect.Width) / 2;
                    marginRight = rect.Right + (rectWidth - rect.Width) / 2;
                }
                else
                {
                    marginLeft = rect.Left;
                    marginRight = rect.Right;
                }

                // Clamps the panel vertically to the top of the view and to the height above the
                // tool bar.
                if(marginTop< 0)
                {
                    marginTop = 0;
                }
                if(marginBottom > height)
                {
                    marginBottom = height;
                }

                // left below zero means the panel sticks out past the left edge; right below zero
                // means it sticks out past the right edge.
                double left = marginLeft - 0;
                double right = width - marginRight;

                // Shifts the panel right by the overflow when there is room. Continuing the
                // example at width 800, right is 520, which is more than 30, so the panel becomes
                // 0 to 310 and keeps its width. Without that room, it spans the full width.
                if(left < 0 )
                {
                    marginLeft = 0;

                    if(right > -left)
                    {
                        marginRight -= left;
                    }
                    else
                    {
                        marginRight = width;
                    }
                }
                else if(right < 0)
                {
                    // Mirror of the left case: the panel is pinned to the right edge and moved
                    // left by the overflow, or spans the full width if there is no room.
                    marginRight = width;

                    if (left > -right)
                    {
                        marginLeft += right;
                    }
                    else
                    {
                        marginLeft = 0;
                    }


                }

                // Only the top-left margin places the panel. Width and height come from the
                // coordinate pairs found above.
                grid.Margin = new Thickness(marginLeft, marginTop, 0, 0);
                grid.Visibility = Visibility.Visible;
                grid.Width = marginRight - marginLeft;
                grid.Height = marginBottom - marginTop;

            }
        }


        /// <summary>
        /// 笔迹收集完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IcHandwriten_OnStrokeCollected(object sender, InkCanvasStrokeCollectedEventArgs e)
        {
            // Called after each stroke; it does nothing unless the sender is an InkCanvas and the
            // DataContext is the expected view model.
            InkCanvas inkCanvas = sender as InkCanvas;
            HandwrittenRecognitionViewModel viewModel = this.DataContext as HandwrittenRecognitionViewModel;
            if (inkCanvas != null && viewModel!=null)
            {
                viewModel.StrokeCollected();
            }
        }


        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="viewModel"></param>
        public void SetViewModel(object viewModel)
        {
            // An argument of any other type is ignored, and the DataContext stays unchanged.
            HandwrittenRecognitionViewModel handWrittenViewModel = viewModel as HandwrittenRecognitionViewModel;
            if (handWrittenViewModel != null)
            {
                this.DataContext = handWrittenViewModel;
                IGetOwnWindowService ownWindow = new GetOwnWindowService(this);
                handWrittenViewModel.OwnWindowService = ownWindow;
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }


        /// <summary>
        /// 选择单词点击打开单词动画
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // word is null when the item's Content isn't a WordModel, and it is still passed on to
            // OpenWordsAnimation.
            HandwrittenRecognitionViewModel handViewModel = this.DataContext as HandwrittenRecognitionViewModel;
            ContentPresenter cp = sender as ContentPresenter;
            if(cp!=null)
            {
                
                WordModel word = cp.Content as WordModel;
                if (handViewModel != null)
                {
                    handViewModel.OpenWordsAnimation(word);
                }
            }
        }
    }
}
