/*
 * Lets the user drag a rectangle over a full-screen still image and turns that region either into
 * a lesson resource or into a classroom question. Once the window has loaded, the whole canvas
 * starts out selected. The mouse down, move and up handlers then reshape drawArea, using
 * _ptDrawStart as the drag anchor and IsDrawing to freeze a finished rectangle, and the toolbar is
 * placed beside the result. Save, push and question actions all first write the selection to a
 * temporary JPEG through LocalSave, then upload it and continue in the upload service's completion
 * callback on the UI thread. The constructor flag decides which toolbar buttons exist: save and
 * push for captures, or question types with an option count for class tests.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AddinService.Enum;
using AddinService.Enum.Question;
using AddinService.Enum.Resource;
using AddinService.Interface.Context;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Runtime;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CommonUIControl.PushManger;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using RalmeNix.GlobalLanguage;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.UIResources.UIHelper;
using MelroRex.LaunchUtils;
using Log = MelroRex.LaunchUtils.Log;

namespace RalmeNix.TeacherCenter.View.ToolImpls
{
    /// <summary>
    /// QuestionPictrueView.xaml 的交互逻辑
    /// </summary>
    public partial class QuestionPictrueView : WindowPartBase, IFinishClassPart
    {        
        #region field

        /// <summary>
        /// Set once in the constructor: true shows the question-type buttons and leads to
        /// CreatQuestion, false shows the save and push buttons.
        /// </summary>
        private bool _addNewClassTest;
        /// <summary>
        /// Set when the left button is released; while it is true, mouse moves no longer resize the
        /// selection.
        /// </summary>
        bool IsDrawing { get; set; }

        /// <summary>
        /// Scale from layout units to image pixels, read on load and applied in UpdateDrawArea; at
        /// 1.5 a 100-unit selection covers 150 pixels of the image.
        /// </summary>
        double _dpiSize = 1.0;
        /// <summary>
        /// Drag anchor in the coordinates of main; -1 marks that no anchor is held, which Init sets
        /// and the mouse handlers test.
        /// </summary>
        private Point _ptDrawStart;

        private const string Ext = "jpg";

        /// <summary>
        /// The full image. Every crop, for display and for saving, is taken from it, so crop
        /// rectangles are in its pixel space.
        /// </summary>
        private BitmapSource _bkImg;

        #endregion

        #region 构造

        /// <summary>
        /// The flag is stored before InitToolbarContent, which reads it, and the image is kept for
        /// the crops made once the window has loaded.
        /// </summary>
        public QuestionPictrueView(BitmapSource imgSrc, bool addNewClassTest=false)
        {
            InitializeComponent();
            _addNewClassTest = addNewClassTest;
            _bkImg = imgSrc;
            InitToolbarContent();
            Init();
        }

        private void QuestionPictrueView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // DPI and actual sizes are read here, after layout, so the initial full-canvas
            // selection waits for this event.
            _dpiSize = VisualHelper.SystemDpiSize;     
            GetFullScreen();
        }

        private void QuestionPictrueView_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Escape asks for confirmation worded for a class test or a class question, depending
            // on the mode, and closes only when the answer is OK.
            if (e.KeyStates == (Keyboard.GetKeyStates(Key.Escape)))
            {
                if (MsgBoxService.ShowMsg(_addNewClassTest? LanguageFactory.GetStringByKey("TeacherCenter_ExitClassTest"): LanguageFactory.GetStringByKey("TeacherCenter_ExitClassQuestion"), MsgButton.YesNo, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.FullScreen) == MsgResult.OK)
                {
                    Close();
                }
            }
        }

        #endregion

        #region 事件响应
        private void Main_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsDrawing = false;
            if (IsDrawing)
            {
                return;
            }

            // A new anchor is taken only when one of its coordinates is -1, so a press while both
            // coordinates are set is ignored.
            if ((int)_ptDrawStart.X != -1 && (int)_ptDrawStart.Y != -1)
            {
                return;
            }

            // Hiding the area and toolbar makes the old selection vanish; the area reappears only
            // after the pointer moves more than 5 units.
            _ptDrawStart = e.GetPosition(main);

            drawArea.Visibility = Visibility.Collapsed;
            toolBtn.Visibility = Visibility.Collapsed;
        }

        private void Main_OnMouseMove(object sender, MouseEventArgs e)
        {
            // After release, no more resizing happens until the next press clears IsDrawing.
            if (IsDrawing)
            {
                return;
            }

            // Both coordinates at -1 means no anchor, as right after Init.
            if ((int)_ptDrawStart.X == -1 && (int)_ptDrawStart.Y == -1)
            {
                return;
            }

            Point ptCurr = e.GetPosition(main);

            if (drawArea.Visibility == Visibility.Collapsed)
            {
                // The 5-unit threshold keeps a plain click from showing a tiny selection. The
                // first move past it only reveals the area; sizing starts with the following move.
                if (Math.Abs(ptCurr.X - _ptDrawStart.X) > 5 || Math.Abs(ptCurr.Y - _ptDrawStart.Y) > 5)
                {
                    drawArea.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Normalizes to a top-left corner with positive size whichever way the user drags:
                // anchor (100,50) and pointer (40,80) give x=40, y=50, width 60, height 30.
                double x = _ptDrawStart.X > ptCurr.X ? ptCurr.X : _ptDrawStart.X;
                double y = _ptDrawStart.Y > ptCurr.Y ? ptCurr.Y : _ptDrawStart.Y;
                double width = (int)x == (int)_ptDrawStart.X ? (ptCurr.X - _ptDrawStart.X) : (_ptDrawStart.X - ptCurr.X);
                double height = (int)y == (int)_ptDrawStart.Y ? (ptCurr.Y - _ptDrawStart.Y) : (_ptDrawStart.Y - ptCurr.Y);

                UpdateDrawArea(x, y, width, height);
            }
        }

        private void Main_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing frees the anchor so the next press can start a new selection, while
            // IsDrawing keeps the current rectangle fixed against further moves.
            _ptDrawStart.X = -1;
            _ptDrawStart.X = -1;

            IsDrawing = true;

            // The toolbar is placed only once the rectangle is final.
            SetToolbarPosition();
        }

        private void OnClickClose(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnClickCancel(object sender, RoutedEventArgs e)
        {
            // Cancel clears the selection and hides the toolbar without closing the window, so the
            // user can draw again.
            Init();
        }

        private void BtSave_OnClick(object sender, RoutedEventArgs e)
        {
            // Save uploads the selection and registers it as a resource named after the lesson
            // package, with pushing turned off. A popup appears only when registration succeeds,
            // and the window stays open.
            UploadImg(delegate(string filePath, int iWidth, int iHeight, string ftpUrl)
            {
                AddAndModifyContentReq reqContent = GetAddMyContentReq(filePath, iWidth, iHeight, true);
                if (AddContent(reqContent, ftpUrl, false, false))
                {
                    MsgBoxService.ShowPopupMsg(RalmeNix.TeacherCenter.Language.LanguageFactory.LanguageKeys.TeacherCenter_SavedToResourceCenter, true);
                }
            });
        }

        private void OnClickPush(object sender, RoutedEventArgs e)
        {
            // The plain push passes isDetail false, while OnClickDetailPush passes true.
            Push(false);
        }

        private void OnClickExpand(object sender, RoutedEventArgs e)
        {
            // Opens the popup that holds the detailed push choice.
            popDetailPush.IsOpen = true;
        }

        private void OnClickDetailPush(object sender, RoutedEventArgs e)
        {
            Push(true);
        }

        #endregion

        #region Question

        private void BtSingleChoiseOnClick(object sender, RoutedEventArgs e)
        {
            CreatQuestion(QuestionTypeLevelEnum.SingQuestion);
        }

        private void BtMultipleChoiseOnClick(object sender, RoutedEventArgs e)
        {
            CreatQuestion(QuestionTypeLevelEnum.MultipleQuestion);
        }

        private void BtTureOrFalseOnClick(object sender, RoutedEventArgs e)
        {
            CreatQuestion(QuestionTypeLevelEnum.JudgeQuestion);
        }

        private void CreatQuestion(QuestionTypeLevelEnum typeLevel)
        {
            // The toggle's content holds the option count as text, set from an option button's Tag
            // in OptionItemOnClick. It is read before the upload, so the value at click time is
            // used.
            int count = int.Parse(TgOptionCount.Content.ToString());
            UploadImg(delegate(string filePath, int iWidth, int iHeight, string ftpUrl)
            {
                // The tag carries the pixel sizes in its query string and the millimetre sizes,
                // rounded up, as attributes; a 300x200 crop gives height=200&width=300 in the URL.
                double w = Math.Ceiling(ImageSizeUtils.PixelConvertMillimetre(iWidth));
                double h = Math.Ceiling(ImageSizeUtils.PixelConvertMillimetre(iHeight));
                string str = string.Format("<img src=\"{0}?height={1}&width={2}\" code=\"\" type=\"\" width=\"{3}\" height=\"{4}\"/>", ftpUrl, iHeight, iWidth, w, h);

                // The window closes once the class test service reports back, whatever the result.
                // The callback is marshalled to the UI thread because it touches controls.
                ClassTestServiceFactory.GetClassTestService().AddNewClassTest(typeLevel, str, count, (result) =>
                    {
                        DispatcherUtils.Invoke(() =>
                        {
                            LoadBorder.Visibility = Visibility.Collapsed;
                            Close();
                        });
                    });
            });
        }

        #endregion

        #region PropcessControl.ClassBase.WindowPartBase 成员
        /// <summary>
        /// Shared path for the save and question actions: write the crop locally and stop silently
        /// if that fails, otherwise upload it. On success, the local path, pixel size and returned
        /// URL go to the callback on the UI thread. The loading overlay stays visible until each
        /// caller's callback hides it.
        /// </summary>
        private void UploadImg(Action<string,int,int,string> afterUploadSucceed)
        {
            int iWidth = 0, iHeight = 0;
            string filePath = LocalSave(ref iWidth,ref iHeight);
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            LoadBorder.Visibility = Visibility.Visible;
            string httpUploadUrl = ServerUriService.HttpUploadPath;
            var upLoad = BusinessFactory.GetInstance().GetUpLoadService();
            upLoad.OnDataComplete += (b, rsp, ex) =>
            {
                //出于保险起见先将所有的处理上传结果的回调清空
                upLoad.OnDataComplete = null;
                if (b)
                {
                    DispatcherUtils.Invoke(() =>
                                               {
                                                   // Only the first entry of succFiles is read, since
                                                   // one file was sent; its value is used as the file's
                                                   // URL.
                                                   var ene = rsp.succFiles.GetEnumerator();
                                                   ene.MoveNext();
                                                   // ReSharper disable once AssignNullToNotNullAttribute

                                                   string ftpUrl = ene.Current.Value.ToString();
                                                   if (afterUploadSucceed != null)
                                                   {
                                                       afterUploadSucceed(filePath, iWidth, iHeight, ftpUrl);
                                                   }
                                               });
                    return;
                }
                // On failure the overlay is hidden and the window closed, then the error is shown
                // with any exception message appended.
                DispatcherUtils.Invoke(() =>
                {
                    LoadBorder.Visibility = Visibility.Collapsed;
                    Close();
                });

                var msgex = ex == null ? string.Empty : ex.Message;
                //  ReSharper disable once AccessToStaticMemberViaDerivedType
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_UploadFailMsgf") + msgex, MsgButton.OK, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.FullScreen);
            };
            upLoad.UpFile(httpUploadUrl, filePath, true, true);
        }

        #endregion

        #region IFinishClassPart 成员

        /// <summary>
        /// Ordering value used by whoever finishes class parts; this class only stores it.
        /// </summary>
        public JobsPriority FinishClassPriority { get; set; }

        /// <summary>
        /// Ending the class just closes this window and always reports success with empty error
        /// text.
        /// </summary>
        public bool PartFinishClass(IContext context, out string errorMessage)
        {
            Close();
            errorMessage = string.Empty;
            return true;
        }


        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Drops the image reference; the window is not closed here.
        /// </summary>
        public void Dispose()
        {
            _bkImg = null;
        }

        #endregion

        #region Method

        /// <summary>
        /// Resets to the no-selection state: a 1x1 hidden area, a hidden toolbar, the anchor at -1
        /// and IsDrawing cleared, so the next press starts a fresh drag.
        /// </summary>
        private void Init()
        {
            drawArea.Width = 1;
            drawArea.Height = 1;

            drawArea.Visibility = Visibility.Collapsed;
            toolBtn.Visibility = Visibility.Collapsed;

            _ptDrawStart.X = -1;
            _ptDrawStart.Y = -1;

            IsDrawing = false;
        }

        private void GetFullScreen()
        {
            // The area is shown first because SetToolbarPosition does nothing while it is hidden.
            drawArea.Visibility = Visibility.Visible;
            UpdateDrawArea(0, 0, main.ActualWidth, main.ActualHeight);

            // Refreshes the area's ActualWidth and ActualHeight before the toolbar is placed from
            // them.
            UpdateLayout();
            SetToolbarPosition();

            // The window background keeps the full-image brush built just above, while later
            // selections give drawArea new brushes.
            Background = drawArea.Background;
        }

        /// <summary>
        /// Moves and sizes the selection and fills it with the matching part of the image, so it is
        /// called on every resize during a drag.
        /// </summary>
        private void UpdateDrawArea(double x, double y, double w, double h)
        {
            Canvas.SetLeft(drawArea, x);
            Canvas.SetTop(drawArea, y);
            // Layout size is clamped at zero, and no crop is attempted for a zero or negative
            // size.
            drawArea.Width = w > 0 ? w : 0;
            drawArea.Height = h > 0 ? h : 0;

            if ((int)w == 0 || (int)h == 0 || w < 0 || h < 0)
            {
                return;
            }

            try
            {

            // Scales layout units to image pixels: x=10 and w=200 at 1.25 give X=12 and Width=250.
            var rect = new Int32Rect
                {
                    X = (int)(x*_dpiSize),
                    Y = (int)(y*_dpiSize),
                    Width = (int)(w*_dpiSize),
                    Height = (int)(h*_dpiSize)
                };

            //用原BitmapSource制作一个新的畸形BitmapSource
            var cb = new CroppedBitmap(_bkImg, rect);

            // 构建ImageBrush类型的画刷,并将新建立的畸形BitmapSource做为其填充源图像
            var brush = new ImageBrush(cb);
            // 将Border的背景设为画刷brush

                drawArea.Background = brush;
            }
            catch (Exception exception)
            {
                // Any failure while cropping is logged, and the area keeps its previous brush.
                MelroRex.LaunchUtils.Log.Write(Log.LogType.Error, "课堂提问截屏异常："+exception.Message, "UpdateDrawArea()方法异常了");
            }
        }

        private void SetToolbarPosition()
        {
            if (drawArea.Visibility != Visibility.Visible)
            {
                return;
            }

            double x = Canvas.GetLeft(drawArea);
            double xr = x + drawArea.ActualWidth;
            double y = Canvas.GetTop(drawArea);
            double yb = y + drawArea.ActualHeight;
            double width = drawArea.ActualWidth;
            double height = drawArea.ActualHeight;

            // Rectangles of 4 units or less in either direction get no toolbar.
            if (width <= 4 || height <= 4)
            {
                return;
            }

                // The toolbar must be visible and laid out before its ActualWidth is read below.
                toolBtn.Visibility = Visibility.Visible;
                UpdateLayout(); 

            // By default the toolbar sits below the rectangle with right edges aligned. A
            // rectangle narrower than the toolbar gets it left-aligned instead, when that still
            // fits in the window.
            double valX = xr - toolBtn.ActualWidth;

            if (drawArea.Width < toolBtn.ActualWidth && (x + toolBtn.ActualWidth) < ActualWidth)
            {
                valX = x;
            }

            double valY = yb;

            // Vertically, the toolbar goes below if it fits, above if the bottom overflows and
            // there is room above, and otherwise just inside the rectangle's bottom edge. For
            // example, with a window 1080 high, a toolbar 60 high and a rectangle from y=100 to
            // 1050, 1110 overflows and 100 > 60, so the top is 40.
            if ((yb + toolBtn.Height) > ActualHeight && y > toolBtn.Height)//底部放不下 且顶部可以放下
            {
                valY = y - toolBtn.Height;
            }
            else if ((yb + toolBtn.Height) > ActualHeight && y < toolBtn.Height)//底部放不下 且顶部也放不下
            {
                valY = yb - toolBtn.Height;
            }

            Canvas.SetLeft(toolBtn, valX);
            Canvas.SetTop(toolBtn, valY);
        }

        /// <summary>
        /// Shows exactly one button set for each mode and hides the other.
        /// </summary>
        private void InitToolbarContent()
        {
            if (!_addNewClassTest)
            {
                BtSave.Visibility = Visibility.Visible;
                BtnPush.Visibility = Visibility.Visible;
                BtnExpand.Visibility = Visibility.Visible;
                BtSingleChoise.Visibility = Visibility.Collapsed;
                BtMultipleChoise.Visibility = Visibility.Collapsed;
                BtTureOrFalse.Visibility = Visibility.Collapsed;
                TgOptionCount.Visibility = Visibility.Collapsed;
                return;
            }
            BtSave.Visibility = Visibility.Collapsed;
            BtnPush.Visibility = Visibility.Collapsed;
            BtnExpand.Visibility = Visibility.Collapsed;
            BtSingleChoise.Visibility = Visibility.Visible;
            BtMultipleChoise.Visibility = Visibility.Visible;
            BtTureOrFalse.Visibility = Visibility.Visible;
            TgOptionCount.Visibility = Visibility.Visible;

            // Each option button's label comes from the localized format and its Tag; the same Tag
            // is later copied into TgOptionCount and parsed as the option count.
            var btnOptions = VisualTreeUtils.GetChildObjects<AiButton>(stOptions);
            foreach (var btn in btnOptions)
            {
                btn.Content = string.Format(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_OptionsCount, btn.Tag);
            }
        }

        /// <summary>
        /// Builds the registration request from the current lesson context. The local file is read
        /// here for its extension, size and MD5, and AddContent later swaps in the uploaded URL.
        /// </summary>
        private AddAndModifyContentReq GetAddMyContentReq(string filePath, int iWidth, int iHeight, bool showInResourceCenter=false)
        {
            string ext = FileUtils.GetFileExtNonePoint(filePath);
            // Resource-center saves are named after the lesson package plus a capture label, while
            // pushes keep the timestamped file name.
            string fileNameNoneExt = showInResourceCenter
                                         ?
                                             (TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.
                                                  lessonPackageName + "-" +
                                              RalmeNix.TeacherCenter.Language.LanguageFactory.LanguageKeys.TeacherCenter_ClassCapture)
                                         :
                                             FileUtils.GetFileNameNoneExt(filePath);

            var req = new AddAndModifyContentReq
                      {
                          bookId = null,
                          catalogId = null,
                          lessonPackageId = TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.lessonPackageId,
                          content = new Content
                                        {
                                            encryptStatus = "1",
                                            status = "1",
                                            name = fileNameNoneExt,
                                            CreatorName = TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.userName,
                                            contentType = "4",
                                            subContentType = "40003",
                                            subMediaFormat = "3",
                                            mediaformat = "IMG",
                                            shareing = "1",
                                            subjectId = TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.subjectId,
                                            term = "",
                                            keyword = fileNameNoneExt,
                                            description = fileNameNoneExt,
                                            languageId = null,
                                            publisherList = null,
                                            knowledgeList = null,
                                            objectList = new List<ObjectInfo> { new ObjectInfo { objectType = "STUDENT" }, new ObjectInfo { objectType = "TEACHER" } },
                                            createUserName = TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.userName,
                                            authorCompany = TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.topOrgId,
                                            localPath = filePath,
                                            fileList = new List<ContentFile>
                                                           {
                                                                new ContentFile
                                                                    {
                                                                        // ReSharper disable PossibleNullReferenceException
                                                                        type = "1",
                                                                        format = ext,
                                                                        fileName = fileNameNoneExt,
                                                                        size = FileUtils.GetFileSize(filePath).ToString(CultureInfo.InvariantCulture),
                                                                        localPath = filePath,
                                                                        fileMd5 = FileUtils.GetMd5HashFromFile(filePath),
                                                                        width = (Math.Ceiling(ImageSizeUtils.PixelConvertMillimetre(iWidth))).ToString(),
                                                                        height = (Math.Ceiling(ImageSizeUtils.PixelConvertMillimetre(iHeight))).ToString(),
                                                                        isStreamFile="0"
                                                                    }
                                                            }
                                        }
                          
                      };
            
            //设置bookid和catalogid
            if (TeacherCenterBootstrapper.TeacherContext != null && TeacherCenterBootstrapper.TeacherContext.CurrentCourseware != null)
            {
                // Book and catalog stay null when no courseware is open.
                req.bookId = TeacherCenterBootstrapper.TeacherContext.CurrentCourseware.bookId;
                req.catalogId = TeacherCenterBootstrapper.TeacherContext.CurrentCourseware.catalogId; ;
            }

            // Grade and school section are filled only when teaching info exists.
            if (TeacherCenterBootstrapper.TeacherContext.UserTeachingInfo != null)
            {
                req.content.grade = TeacherCenterBootstrapper.TeacherContext.UserTeachingInfo.grade;
                req.content.schoolSection = TeacherCenterBootstrapper.TeacherContext.UserTeachingInfo.paragraphid;
            }
            //从课堂抓拍得到的为公共资源，没有课程关联，所以不添加课程关联 
            if (!showInResourceCenter && TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser != null && TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo != null)
            {
                req.content.scheduleId = TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.scheduleId;
            }
            return req;
        }

        public bool AddContent(AddAndModifyContentReq req, string ftpUrl,bool isDetail,bool pushAfterAdd = true)
        {
            // The audio/video check reads the local path before that path is replaced with the URL
            // just below.
            bool isAv = FileUtils.IsAudio(req.content.fileList[0].localPath) || FileUtils.IsVideo(req.content.fileList[0].localPath);

            var iService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddAndModifyContentReq, AddAndModifyContentResp>();
            req.content.localPath = ftpUrl;
            req.content.fileList[0].localPath = ftpUrl;
            AddAndModifyContentResp resp;
            string errorCode;
            //课堂抓拍 需要手动关联课程
            bool result = iService.GetJsonData(req, out resp, out errorCode, true);
            // The overlay is hidden whatever the outcome of the request.
            LoadBorder.Visibility = Visibility.Collapsed;
            // Only a successful registration with pushing requested goes on to the push, the usage
            // record and closing the window. Otherwise the window stays open and the caller gets
            // the result.
            if (result & pushAfterAdd)
            {         
                // The id and number come from the server response, and the title reuses the
                // keyword, which holds the content name.
                var resourceInfo = new ResourceInfo
                    {
                        Id = resp.contentId,
                        No = resp.contentNo,
                        AuthorId = TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.userAccount,
                        TypeInfo = new ResourceTypeInfo
                            {
                                FileExtension = req.content.fileList[0].format,
                                TypeHot = HotType.Normal
                            },
                        Title = req.content.keyword,
                        UriInfo = new ResourceUriInfo
                            {
                                IsStream = isAv,
                                Uri = ftpUrl
                            }
                    };

                var pushManger = new PushService();
                pushManger.PushResource(resourceInfo, TeacherCenterBootstrapper.TeacherContext, this, isDetail, false);

                var useRecordCommonService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                useRecordCommonService.SubmitRecordCommon(RecordCommonType.OperaterPIC162C60, null);
                Close();
            }
            return result;
        }

        private void Push(bool isDetail)
        {
            int iWidth = 0, iHeight = 0;
            string filePath = LocalSave(ref iWidth,ref iHeight);
            // If writing the crop fails, nothing is uploaded and the selection stays as drawn.
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            // The selection is cleared before the upload, so the area and toolbar are hidden while
            // the overlay shows.
            Init();
            LoadBorder.Visibility = Visibility.Visible;

            // The request is built now from the local file, so its size and hash are read before
            // the upload.
            AddAndModifyContentReq req = GetAddMyContentReq(filePath, iWidth, iHeight);

            string httpUploadUrl = ServerUriService.HttpUploadPath;
            var upLoad = BusinessFactory.GetInstance().GetUpLoadService();
            upLoad.OnDataComplete += (b, rsp, ex) =>
                {
                    //出于保险起见先将所有的处理上传结果的回调清空
                    upLoad.OnDataComplete = null;
                    if (b)
                    {
                        // Registration and push run on the UI thread, and AddContent closes the
                        // window after a successful push.
                        DispatcherUtils.Invoke(() =>
                                                   {
                                                       var ene = rsp.succFiles.GetEnumerator();
                                                       ene.MoveNext();
                                                       string ftpUrl = ene.Current.Value.ToString();  // ReSharper disable once AssignNullToNotNullAttribute
                                                       AddContent(req, ftpUrl, isDetail);
                                                   });
                        return;
                    }
                    // On upload failure the overlay is hidden and the window closed, then the
                    // error text is shown.
                    DispatcherUtils.Invoke(() =>
                    {
                        LoadBorder.Visibility = Visibility.Collapsed;
                        Close();
                    });

                    var msgex = ex == null ? string.Empty : ex.Message;
                    //  ReSharper disable once AccessToStaticMemberViaDerivedType
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_UploadFailMsgf") + msgex, MsgButton.OK, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.FullScreen);
                };
            upLoad.UpFile(httpUploadUrl, filePath, true, true);
        }

        private string LocalSave(ref int width, ref int height)
        {
            var rect = new Int32Rect();
            // The crop is inset 2 pixels on each side: left 100 and width 200 at 1.25 give X=127
            // and Width=246.
            rect.X = (int) ((Canvas.GetLeft(drawArea)*VisualHelper.SystemDpiSize))+2;
            rect.Y = (int) ((Canvas.GetTop(drawArea)*VisualHelper.SystemDpiSize))+2;
            rect.Width = (int) (drawArea.ActualWidth*VisualHelper.SystemDpiSize)-4;//减去上下左右的边线
            rect.Height = (int) (drawArea.ActualHeight*VisualHelper.SystemDpiSize)-4;

             // The sizes are passed back through the ref arguments even when writing the file
             // later fails.
             width = rect.Width;
             height = rect.Height;

            try
            {

                var encoder = new JpegBitmapEncoder();

                encoder.Frames.Add(BitmapFrame.Create(new CroppedBitmap(_bkImg, rect)));

                // The temporary folder is created on demand.
                var di = new DirectoryInfo(SystemConstValue.TEMP_DATA_PATH);
                if (!di.Exists)
                {
                    di.Create();
                }
                // A millisecond timestamp in the name keeps successive captures from overwriting
                // each other.
                string fileName = RalmeNix.TeacherCenter.Language.LanguageFactory.LanguageKeys.TeacherCenter_ClassQuestion_ + (DateTime.Now.ToString("yyyyMMdd-HHmmssfff")) +
                                  "." + Ext;
                string path = SystemConstValue.TEMP_DATA_PATH + "\\" + fileName;
                using (
                    FileStream stream = new FileStream
                        // ReSharper disable AssignNullToNotNullAttribute
                        (path, FileMode.Create))
                {
                    encoder.Save(stream);
                }

                return path;
            }
            catch (Exception msg)
            {
                // Errors are logged and an empty path is returned, which every caller takes as the
                // signal to stop.
                Log.Write(Log.LogType.Info, "截图失败：" + msg, "questionPictureView");
                return "";
            }
        }

        #endregion

        /// <summary>
        /// The clicked button's Tag becomes the toggle's content, which CreatQuestion parses, and
        /// unchecking the toggle ends the choice.
        /// </summary>
        private void OptionItemOnClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as AiButton;
            TgOptionCount.Content = btn.Tag;
            TgOptionCount.IsChecked = false;
        }

        /// <summary>
        /// When the option list opens, it is laid out and then scrolled near its middle: a 400-unit
        /// list in a 200-unit viewer scrolls to 80.
        /// </summary>
        private void TgOptionCount_OnChecked(object sender, RoutedEventArgs e)
        {
            if (TgOptionCount.IsChecked==true)
            {
                stOptions.UpdateLayout();
                svOptions.ScrollToVerticalOffset((stOptions.ActualHeight - svOptions.ActualHeight) / 2 - 20);
            }
        }

    }
}
