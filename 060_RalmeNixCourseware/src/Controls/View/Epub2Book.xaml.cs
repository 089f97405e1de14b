/*
 * Shows a list of BookPageViewModel items as a two-sheet page-turning book: Sheet0 is on the left,
 * Sheet1 on the right, and each has three content presenters filled from DataList by sheet index.
 * A turn starts from the buttons, TurnPage or the Animate methods, which hand the turn to a
 * sheet's own AutoTurnPage. The turned handlers then move CurrentSheetIndex by one, which
 * refreshes the layer offset and the sheet contents, and set the 1-based CurrentPageNum. A
 * CurrentPageNum set from outside works the other way, through OnPageNumChanged and
 * TurnCertainPage, and every change of it sends a turn-page message. The sheet index and the page
 * status that the sheets read are static fields shared by all instances, and the index cannot
 * change while that status is anything but None.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Linq;
using AddinService.Enum.Resource;
using AddinService.Message;
using AddinService.Model.TeachLayer;
using RalmeNix.Core;
using RalmeNix.Courseware.Controls.ViewModel;
using RalmeNix.Courseware.Enums;
using RalmeNix.Courseware.Service;
using RalmeNix.CustomControls.Controls;
using RalmeNix.UIResources;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel;
using AddinService.Interface.TeachCenter;
using AddinService.Enum.ResourcePlayer;
using RalmeNix.Utils;

namespace RalmeNix.Courseware.Controls.View
{
    /// <summary>
    /// class Epub2Book 
    /// 优化教学状态左右翻页按钮
    /// </summary>
    public partial class Epub2Book : UserControl, IDisposable
    {
        /// <summary>
        /// Static, so all Epub2Book instances share one page status; OnLoaded lets both sheets read
        /// and write it, and the CurrentSheetIndex setter ignores assignments while it is not
        /// PageStatus.None.
        /// </summary>
        private static PageStatus _status = PageStatus.None;

        /// <summary>
        /// 标记是否是因为自身调用导致的翻页
        /// </summary>
        public bool IsturnPage = false;

        /// <summary>
        /// Set to Sheet0 and Sheet1 in OnLoaded; both are null until then.
        /// </summary>
        public BookPage RightPage;

        public BookPage LeftPage;

        #region Dependency properties

        /// <summary>
        /// Display mode dependency property
        /// </summary>
        public static DependencyProperty DisplayModeProperty =
            DependencyProperty.Register("DisplayMode", typeof (BookDisplayMode), typeof (Epub2Book),
                                        new PropertyMetadata(BookDisplayMode.Normal, OnDisplayModeChanged));

        /// <summary>
        /// Current page dependency property
        /// </summary>
        public static DependencyProperty CurrentPageProperty =
            DependencyProperty.Register("CurrentPage", typeof (BookCurrentPage), typeof (Epub2Book),
                                        new PropertyMetadata(BookCurrentPage.RightSheet, OnCurrentPageChanged));

        /// <summary>
        /// Current page number dependency property
        /// </summary>
        public static DependencyProperty CurrentPageNumProperty =
            DependencyProperty.Register("CurrentPageNum", typeof(int), typeof(Epub2Book),
                                        new PropertyMetadata(0, OnPageNumChanged));

        /// <summary>
        /// Sheets dependency property
        /// </summary>
        public static DependencyProperty DataListProperty =
            DependencyProperty.Register("DataList", typeof (ObservableCollection<BookPageViewModel>), typeof (Epub2Book),
                                        new PropertyMetadata(new ObservableCollection<BookPageViewModel>(), OnItemsChanged));

        /// <summary>
        /// Passed to InitData of each page that GetPage hands out, so a change takes effect on
        /// pages only at their next refresh; the default is an empty string.
        /// </summary>
        public static DependencyProperty ContentKeyProperty =
            DependencyProperty.Register("ContentKey",typeof(string),typeof(Epub2Book)
            ,new PropertyMetadata(string.Empty));

        #endregion

        #region Properties

        /// <summary>
        /// Display mode
        /// </summary>
        public BookDisplayMode DisplayMode
        {
            get { return (BookDisplayMode) GetValue(DisplayModeProperty); }
            set
            {
                // The equality check skips SetValue when nothing changes; WPF bindings and styles
                // call SetValue directly and bypass these wrappers, so change handling lives in
                // the registered callbacks.
                if (!GetValue(DisplayModeProperty).Equals(value))
                    SetValue(DisplayModeProperty, value);
            }
        }

        /// <summary>
        /// Current page
        /// </summary>
        public BookCurrentPage CurrentPage
        {
            get { return (BookCurrentPage) GetValue(CurrentPageProperty); }
            set
            {
                if (!GetValue(CurrentPageProperty).Equals(value))
                    SetValue(CurrentPageProperty, value);
            }
        }

        /// <summary>
        /// Current pageNum
        /// </summary>
        public int CurrentPageNum
        {
            // Holds a 1-based page number: the control's own turns store CurrentSheetIndex * 2 +
            // 1, e.g. 5 for sheet 2, and OnPageNumChanged turns an outside value n into item index
            // n - 1.
            get { return (int)GetValue(CurrentPageNumProperty); }
            set
            {
                if (!GetValue(CurrentPageNumProperty).Equals(value))
                    SetValue(CurrentPageNumProperty, value);
            }
        }

        private static void OnPageNumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null) return;
            // The turn-page message goes out for every change, including those made by
            // OnLeftPageTurned and OnRightPageTurned, because it is sent before the IsturnPage
            // check.
            var messangerService = CoreFactory.GetInstance().GetMessangerService();
            messangerService.GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_TURNBOOKPAGE, "");
            int pageNum = System.Convert.ToInt32(e.NewValue);
            // Negative values stop here after the message; 0 passes and reaches TurnCertainPage as
            // -1, which moves no sheet but refreshes the buttons as page 1, since C# truncates -1
            // / 2 to 0.
            if (pageNum < 0) return;
            var book = d as Epub2Book;
            if (book != null && !book.IsturnPage)
            {
                book.TurnCertainPage(pageNum - 1);
            }
        }

        /// <summary>
        /// Data list
        /// </summary>
        public ObservableCollection<BookPageViewModel> DataList
        {
            get
            {
                return (ObservableCollection<BookPageViewModel>) GetValue(DataListProperty);
            }
            set { SetValue(DataListProperty, value); }
        }

        public string ContentKey
        {
            get { return (string) GetValue(ContentKeyProperty); }
            set { SetValue(ContentKeyProperty,value);}
        }

        #endregion

        #region Object implementation

        /// <summary>
        ///  Viewer ctor
        /// </summary>
        public Epub2Book()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Maps the named sheets to LeftPage and RightPage and hooks their status delegates to the
        /// static _status, so a status set by either sheet is seen by the other and by
        /// CurrentSheetIndex.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs args)
        {
            LeftPage = Sheet0;
            RightPage = Sheet1;
            if (LeftPage == null || RightPage == null) return;
            LeftPage.GetStatus += () => _status ;
            LeftPage.SetStatus += ps => { _status = ps; };
            RightPage.GetStatus += () => _status;
            RightPage.SetStatus += ps => { _status = ps; };
            
        }
        #region 供外部调用的翻页
        /// <summary>
        /// 供授课事件调用的翻页
        /// </summary>
        /// <param name="pageNum"></param>
        private void TurnCertainPage(int pageNum)
        {
           
            // Out-of-range indexes leave the sheet unchanged, but the buttons are still refreshed
            // from the unadjusted value. They get the first page number of the page's sheet, as
            // after a turn; for example, index 5 gives page 5.
            if (pageNum >=0 && pageNum <= GetItemsCount() - 1)
            {
                // Index 5 gives sheet 2; the setter drops the value if a turn is in progress or
                // the sheet is above GetItemsCount() / 2.
                CurrentSheetIndex = pageNum / 2;
            }
            int num = pageNum / 2 * 2 + 1;  //当前首页的页码

            ShowPageButtom(num);
        }


        /// <summary>
        /// Enables all six turn buttons, then disables the three previous buttons at page 1 or
        /// below and the three next buttons once pageNum reaches DataList.Count - 1. With 8 items,
        /// sheet 3 gives page 7 and disables next, while sheet 2 gives page 5 and leaves it
        /// enabled.
        /// </summary>
        void ShowPageButtom(int pageNum)
        {

            BtnLeftNext.IsEnabled = true;
            BtnRightNext.IsEnabled = true;
            BtnWholeNext.IsEnabled = true;

            BtnLeftPrev.IsEnabled = true;
            BtnRightPrev.IsEnabled = true;
            BtnWholePrev.IsEnabled = true;

            if (pageNum <= 1)
            {
                BtnLeftPrev.IsEnabled = false;
                BtnRightPrev.IsEnabled = false;
                BtnWholePrev.IsEnabled = false;
            }
            if (pageNum >= DataList.Count - 1)
            {
                BtnLeftNext.IsEnabled = false;
                BtnRightNext.IsEnabled = false;
                BtnWholeNext.IsEnabled = false;
            }
        }
        #endregion

        #endregion

        #region Dependency properties implementation

        /// <summary>
        /// Back to Normal, BeginAnimation with null removes the X translate and X scale animations
        /// so those properties return to their base values; any other mode runs the slide-and-scale
        /// animation chosen by CurrentPage.
        /// </summary>
        private static void OnDisplayModeChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            BookDisplayMode displayMode = (BookDisplayMode) args.NewValue;

            var viewer = source as Epub2Book;
            if (displayMode == BookDisplayMode.Normal)
            {
                // Final stage of the animation
                if (viewer != null)
                {
                    viewer.Translate.BeginAnimation(TranslateTransform.XProperty, null);
                    viewer.Scale.BeginAnimation(ScaleTransform.ScaleXProperty, null);
                }
            }
            else
            {
                // Hided the current sheet, prepare for display animation
                if (viewer != null && viewer.CurrentPage == BookCurrentPage.LeftSheet)
                    viewer.AnimateToLeftSheet();
                else if (viewer != null)
                    viewer.AnimateToRightSheet();
            }
        }

        /// <summary>
        /// A change to LeftSheet runs AnimateToRightSheet and any other value runs
        /// AnimateToLeftSheet; MoveToNextPage and MoveToPreviousPage always flip this property, so
        /// each of their calls ends in one of these animations.
        /// </summary>
        private static void OnCurrentPageChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            BookCurrentPage newCurrentPage = (BookCurrentPage) args.NewValue;

            var viewer = source as Epub2Book;
            if (newCurrentPage == BookCurrentPage.LeftSheet)
            {
                if (viewer != null) viewer.AnimateToRightSheet();
            }
            else if (viewer != null) viewer.AnimateToLeftSheet();
        }


        /// <summary>
        /// Runs when DataList is assigned a different collection; adding or removing items in the
        /// same collection does not call it.
        /// </summary>
        protected static void OnItemsChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            (dependencyObject as Epub2Book)?.OnItemsSourceChanged(e.OldValue, e.NewValue);
        }

        protected void OnItemsSourceChanged(object oldValue, object newValue)
        {
            // A stored sheet index past GetItemsCount() / 2 for the new count is clamped through
            // the setter, which refreshes; otherwise the sheets refresh in place. Index 6 with a
            // new list of 5 items becomes 2. While _status is not None the clamp is dropped and
            // nothing refreshes.
            if (CheckCurrentSheetIndex())
            {
                CurrentSheetIndex = GetItemsCount()/2;
            }
            else RefreshSheetsContent();
        }

        /// <summary>
        /// Returns null for an index outside DataList, which RefreshSheetsContent relies on for
        /// pages before the first item and after the last. InitData runs on every call, so each
        /// refresh reinitializes every page it shows with the current ContentKey.
        /// </summary>
        internal object GetPage(int index)
        {
            if (index >= 0 && index < DataList.Count)
            {
                DataList[index].InitData(this.ContentKey);   

                return DataList[index];
            }
            return null;
        }

        public int GetItemsCount()
        {
            if (DataList != null)
                return
                    DataList.Count;
            return 0;
        }

        /// <summary>
        /// Static, so all instances share one sheet index; sheet s shows items 2s - 2 through 2s +
        /// 3 across the two sheets.
        /// </summary>
        private static int _currentSheetIndex;

        public int CurrentSheetIndex
        {
            get { return _currentSheetIndex; }

            set
            {
                // Assignments, including the ++ and -- in the turn handlers, are silently dropped
                // while a sheet reports a status other than None.
                if (_status != PageStatus.None) return;
                // Accepts 0 through GetItemsCount() / 2 inclusive, so 0 to 4 with 8 items;
                // RefreshLayer runs before RefreshSheetsContent.
                if (value >= 0 && value <= (GetItemsCount()/2))
                {
                    _currentSheetIndex = value;
                    RefreshLayer();
                    RefreshSheetsContent();
                }
            }
        }

        /// <summary>
        /// Acts only in the NonTeaching environment and only when the top main layer's hot type is
        /// PageTurn or PageTurn_Doulbe. It then sets the mark horizontal offset to one screen
        /// work-area width per sheet: sheet 2 on a 1920-wide work area gives 3840.
        /// </summary>
        private void RefreshLayer()
        {
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.NonTeaching)
            {
                try
                {
                    ITeachCenterService centerservice =
                        CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                    if (centerservice != null && centerservice.LayerManagerService != null)
                    {
                        LayerItem top = centerservice.LayerManagerService.GetTopMainlayer();
                        if (top != null && top.Layer != null && (top.Layer.GetResourceTypeInfo().TypeHot == HotType.PageTurn ||
                            top.Layer.GetResourceTypeInfo().TypeHot == HotType.PageTurn_Doulbe))
                        {
                            centerservice.SetMarkHOffset(_currentSheetIndex * ScreenUtils.ScreenWorkPlace.Width);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are only logged with their stack trace, so the sheet change that
                    // called this still completes.
                    Log.Write(Log.LogType.Error,ex.StackTrace,"授课翻页时刷新图层","");
                }
            }
        }
        /// <summary>
        /// 默认实现，子类可重写自定义实现方式
        /// </summary>
        /// <returns></returns>
        protected virtual bool CheckCurrentSheetIndex()
        {
            // True when the sheet index is beyond GetItemsCount() / 2, which makes
            // OnItemsSourceChanged clamp it; a derived class can return its own rule.
            return CurrentSheetIndex > (GetItemsCount()/2);
        }

        #endregion
        #region Private

        private void OnLeftMouseDown(object sender, MouseButtonEventArgs args)
        {
            // Set zindex so that left page is hit-test by the mouse
            Panel.SetZIndex(Sheet0, 1);
            Panel.SetZIndex(Sheet1, 0);
        }

        private void OnRightMouseDown(object sender, MouseButtonEventArgs args)
        {
            // Reset zindex
            Panel.SetZIndex(Sheet0, 0);
            Panel.SetZIndex(Sheet1, 1);
        }

        private void OnLeftPageTurned(object sender, RoutedEventArgs args)
        {
            // IsturnPage stays true while CurrentPageNum is assigned, so OnPageNumChanged does
            // not call TurnCertainPage for a change this control made itself.
            IsturnPage=true;
            // Moves back one sheet, e.g. from 3 to 2, giving page 5; if the setter drops the
            // change, CurrentPageNum is recomputed from the unchanged index.
            CurrentSheetIndex--;
            CurrentPageNum = CurrentSheetIndex * 2 + 1;  //当前首页的页码
            ShowPageButtom(CurrentPageNum);
            IsturnPage=false;
        }

        private void OnRightPageTurned(object sender, RoutedEventArgs args)
        {
            IsturnPage = true;
            // Forward counterpart: sheet 2 becomes 3 and CurrentPageNum becomes 7.
            CurrentSheetIndex++;
            CurrentPageNum = CurrentSheetIndex * 2 + 1;
            ShowPageButtom(CurrentPageNum);
            IsturnPage=false;
        }

        public void AnimateToNextPage(bool fromTop, int duration)
        {
            // The turn needs a following sheet below (count+1)/2, the number of sheets that hold
            // pages: 7 or 8 items give 4 sheets, so turning forward works only from sheets 0 to 2.
            if (CurrentSheetIndex + 1 < (GetItemsCount() + 1)/2)
            {
                // Sheet1 is raised above Sheet0 before it turns from its top-right or bottom-right
                // corner; the button and TurnPage calls pass fromTop true and 750 ms.
                if (Sheet0 == null || Sheet1 == null) return;
                Panel.SetZIndex(Sheet0, 0);
                Panel.SetZIndex(Sheet1, 1);
                Sheet1.AutoTurnPage(fromTop ? CornerOrigin.TopRight : CornerOrigin.BottomRight, duration);
            }
        }

        public void AnimateToPreviousPage(bool fromTop, int duration)
        {
            // Works only from sheet 1 upward; Sheet0 is raised and turns from its top-left or
            // bottom-left corner.
            if (CurrentSheetIndex > 0)
            {
                if (Sheet0 == null || Sheet1 == null) return;
                Panel.SetZIndex(Sheet1, 0);
                Panel.SetZIndex(Sheet0, 1);
                Sheet0.AutoTurnPage(fromTop ? CornerOrigin.TopLeft : CornerOrigin.BottomLeft, duration);
            }
        }

        private void AnimateToLeftSheet()
        {
            // Slides the book to +Width/4 over 500 ms, e.g. 200 for Width 800. X and Y scale
            // follow the Y of a cubic curve from (0,1) to (2,1) with controls (0,1) and (1,0.5),
            // so the scale starts at 1, dips (Y is 0.8125 at the curve's parameter midpoint) and
            // ends at 1.
            var translateAnimation = new DoubleAnimation(Width/4, new Duration(TimeSpan.FromMilliseconds(500)));
            var bezierSegment = new BezierSegment(new Point(0, 1), new Point(1, 0.5), new Point(2, 1), true);
            var animationPathGeometry = new PathGeometry();
            var animationPathFigure = new PathFigure {StartPoint = new Point(0, 1)};
            animationPathFigure.Segments.Add(bezierSegment);
            animationPathFigure.IsClosed = false;
            animationPathGeometry.Figures.Add(animationPathFigure);
            var scaleAnimation = new DoubleAnimationUsingPath
                                     {
                                         PathGeometry = animationPathGeometry,
                                         Source = PathAnimationSource.Y,
                                         Duration = new Duration(TimeSpan.FromMilliseconds(500))
                                     };

            Translate.BeginAnimation(TranslateTransform.XProperty, translateAnimation);
            Scale.BeginAnimation(ScaleTransform.ScaleXProperty, scaleAnimation);
            Scale.BeginAnimation(ScaleTransform.ScaleYProperty, scaleAnimation);
        }

        private void AnimateToRightSheet()
        {
            // Same animation as AnimateToLeftSheet but toward -Width/4, e.g. -200 for Width 800.
            var translateAnimation = new DoubleAnimation(-Width/4, new Duration(TimeSpan.FromMilliseconds(500)));
            var bezierSegment = new BezierSegment(new Point(0, 1), new Point(1, 0.5), new Point(2, 1), true);
            var animationPathGeometry = new PathGeometry();
            var animationPathFigure = new PathFigure {StartPoint = new Point(0, 1)};
            animationPathFigure.Segments.Add(bezierSegment);
            animationPathFigure.IsClosed = false;
            animationPathGeometry.Figures.Add(animationPathFigure);
            var scaleAnimation = new DoubleAnimationUsingPath
                                     {
                                         PathGeometry = animationPathGeometry,
                                         Source = PathAnimationSource.Y,
                                         Duration = new Duration(TimeSpan.FromMilliseconds(500))
                                     };

            Translate.BeginAnimation(TranslateTransform.XProperty, translateAnimation);
            Scale.BeginAnimation(ScaleTransform.ScaleXProperty, scaleAnimation);
            Scale.BeginAnimation(ScaleTransform.ScaleYProperty, scaleAnimation);
        }

        /// <summary>
        /// From the left sheet it first starts a 500 ms turn from the bottom-right corner, then
        /// toggles CurrentPage, whose callback runs the slide-and-scale animation.
        /// </summary>
        public void MoveToNextPage()
        {
            if (CurrentPage == BookCurrentPage.LeftSheet)
                AnimateToNextPage(false, 500);
            CurrentPage = CurrentPage == BookCurrentPage.LeftSheet ? BookCurrentPage.RightSheet : BookCurrentPage.LeftSheet;
        }

        /// <summary>
        /// From the right sheet it turns back from the bottom-left corner before toggling
        /// CurrentPage.
        /// </summary>
        public void MoveToPreviousPage()
        {
            if (CurrentPage == BookCurrentPage.RightSheet)
                AnimateToPreviousPage(false, 500);
            CurrentPage = CurrentPage == BookCurrentPage.LeftSheet ? BookCurrentPage.RightSheet : BookCurrentPage.LeftSheet;
        }

        /// <summary>
        /// Fills the six presenters for sheet s and sets which corners may start a drag. The left
        /// sheet gets items 2s, 2s-1, 2s-2 and the right sheet 2s+1, 2s+2, 2s+3, so sheet 2 shows
        /// 4, 3, 2 and 5, 6, 7. Indexes outside DataList come back null from GetPage and leave the
        /// presenter empty.
        /// </summary>
        private void RefreshSheetsContent()
        {
            Sheet1.IsTopRightCornerEnabled = true;
            Sheet1.IsBottomRightCornerEnabled = true;

            Sheet0.IsTopLeftCornerEnabled = true;
            Sheet0.IsBottomLeftCornerEnabled = true;
            var rightVisible = Visibility.Visible;
            // Sheet0's third presenter is hidden on the first sheet, and Sheet1's third one on the
            // last sheet.
            var leftVisible = _currentSheetIndex == 0 ? Visibility.Hidden : Visibility.Visible;

            var itemsCount = GetItemsCount();
            // Number of sheets that hold items: 7 or 8 items give 4, so the last sheet has index
            // 3.
            var numPages = (itemsCount + 1) / 2;

            // Enable sheet
            Sheet1.IsEnabled = true;

            // On the last sheet the right corners are disabled, so the right sheet cannot be
            // dragged forward.
            if (_currentSheetIndex == numPages - 1)
            {
                Sheet1.IsTopRightCornerEnabled = false;
                Sheet1.IsBottomRightCornerEnabled = false;
                rightVisible = Visibility.Hidden;
            }

            if (_currentSheetIndex == 0)
            {
                // On the first sheet only item 0 is on the left and its corners are disabled, so
                // nothing can be dragged backward from sheet 0.
                Sheet0Page0Content.Content = GetPage(2 * CurrentSheetIndex);
                CommandExcute(Sheet0Page0Content.Content);
                Sheet0Page1Content.Content = null;
                Sheet0Page2Content.Content = null;
                Sheet0.IsEnabled = true;
                Sheet0.IsTopLeftCornerEnabled = false;
                Sheet0.IsBottomLeftCornerEnabled = false;
            }
            else
            {
                Sheet0Page0Content.Content = GetPage(2 * CurrentSheetIndex);
                CommandExcute(Sheet0Page0Content.Content);
                Sheet0Page1Content.Content = GetPage((2*CurrentSheetIndex) - 1);
                CommandExcute(Sheet0Page1Content.Content);
                Sheet0Page2Content.Content = GetPage((2*CurrentSheetIndex) - 2);
                CommandExcute(Sheet0Page2Content.Content);
                Sheet0.IsEnabled = true;
            }

            Sheet1Page0Content.Content = GetPage((2 * CurrentSheetIndex) + 1);
            CommandExcute(Sheet1Page0Content.Content);
            Sheet1Page1Content.Content = GetPage((2 * CurrentSheetIndex) + 2);
            CommandExcute(Sheet1Page1Content.Content);
            Sheet1Page2Content.Content = GetPage((2 * CurrentSheetIndex) + 3);
            CommandExcute(Sheet1Page2Content.Content);


            // Update sheets visibility
            Sheet0.Visibility = Visibility.Visible;
            // Both sheets are made visible on every refresh; only the third presenter of each
            // follows the first- and last-sheet rules.
            Sheet1.Visibility = Visibility.Visible;

            Sheet0Page0Content.Visibility = Visibility.Visible;
            Sheet0Page1Content.Visibility = Visibility.Visible;
            Sheet0Page2Content.Visibility = leftVisible;

            Sheet1Page0Content.Visibility = Visibility.Visible;
            Sheet1Page1Content.Visibility = Visibility.Visible;
            Sheet1Page2Content.Visibility = rightVisible;
        }

        /// <summary>
        /// Runs the page's PageBindCommand through AsyncInvokeUtils for each item placed in a
        /// presenter; null content fails the is test and is skipped.
        /// </summary>
        private void CommandExcute(object content)
        {
            if (content is BookPageViewModel)
            {
                AsyncInvokeUtils.Invoke(() => ((BookPageViewModel) content).PageBindCommand.Execute(null));
                    
            }
        }

        #endregion

        #region Exposed methods

        public void Dispose()
        {
            
        }

        /// <summary>
        /// Only "-1" and "1" have an effect, turning from the top corner over 750 ms; any other
        /// string, including null, does nothing.
        /// </summary>
        public void TurnPage(string turnPageFlag)
        {
                        if (turnPageFlag == "-1")
                        {
                            this.AnimateToPreviousPage(true, 750);
                        }
                        else if (turnPageFlag == "1")
                        {
                            this.AnimateToNextPage(true, 750);
                        }
        }
        #endregion

        #region Sheets visual elements

        private ContentPresenter _sheet0Page0Content;

        private ContentPresenter Sheet0Page0Content
        {
            // Looked up by name inside Sheet0, so the same names in Sheet1 resolve separately; a
            // found presenter is cached, while a null result is looked up again on the next
            // access.
            get { return _sheet0Page0Content ?? (_sheet0Page0Content = Sheet0.FindName("Page0") as ContentPresenter); }
        }

        private ContentPresenter _sheet0Page1Content;

        private ContentPresenter Sheet0Page1Content
        {
            get { return _sheet0Page1Content ?? (_sheet0Page1Content = Sheet0.FindName("CpPage1") as ContentPresenter); }
        }

        private ContentPresenter _sheet0Page2Content;

        private ContentPresenter Sheet0Page2Content
        {
            get { return _sheet0Page2Content ?? (_sheet0Page2Content = Sheet0.FindName("CpPage2") as ContentPresenter); }
        }

        private ContentPresenter _sheet1Page0Content;

        private ContentPresenter Sheet1Page0Content
        {
            // Same lookup, scoped to Sheet1.
            get { return _sheet1Page0Content ?? (_sheet1Page0Content = Sheet1.FindName("Page0") as ContentPresenter); }
        }

        private ContentPresenter _sheet1Page1Content;

        private ContentPresenter Sheet1Page1Content
        {
            get { return _sheet1Page1Content ?? (_sheet1Page1Content = Sheet1.FindName("CpPage1") as ContentPresenter); }
        }

        private ContentPresenter _sheet1Page2Content;

        private ContentPresenter Sheet1Page2Content
        {
            get { return _sheet1Page2Content ?? (_sheet1Page2Content = Sheet1.FindName("CpPage2") as ContentPresenter); }
        }

        #endregion

        #region Event handlers
        /// <summary>
        /// The left and right previous buttons both run the same backward turn, as the two next
        /// buttons run the forward turn; AnimateToPreviousPage itself does nothing at sheet 0.
        /// </summary>
        private void BtnLeftPrev_OnClick(object sender, RoutedEventArgs e)
        {
                this.AnimateToPreviousPage(true, 750);
           
        }

        private void BtnLeftNext_OnClick(object sender, RoutedEventArgs e)
        {

                this.AnimateToNextPage(true, 750);
            
        }

        private void BtnRightPrev_OnClick(object sender, RoutedEventArgs e)
        {

                this.AnimateToPreviousPage(true, 750);
            
        }

        private void BtnRightNext_OnClick(object sender, RoutedEventArgs e)
        {

                this.AnimateToNextPage(true, 750);
           
        }
        #endregion

    }
}
