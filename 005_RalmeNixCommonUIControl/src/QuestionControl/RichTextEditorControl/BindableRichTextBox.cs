/*
 * Extends a WPF RichTextBox so its FlowDocument can be data-bound, copies the first bound document
 * into Document, and writes local edits back to the bound property through a 50 ms debounced timer
 * run on the UI thread. It also opens a viewer for images clicked inside the content. It keeps a
 * static weak-reference registry so SetGlobalFontSize can resize every live, font-managed box in
 * one environment. Loaded subscribes the mouse handler and registers the instance; Unloaded undoes
 * both and cancels any pending refresh. The shared style dictionary is merged into the application
 * resources only by the first instance constructed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Resources;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using static AddinService.Interface.CoreService;
using AddinService.Interface.TeachCenter;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl
{
    public class BindableRichTextBox : RichTextBox
    {
        #region DependencyProperty群
        /// <summary>
        /// Defaults to false; when true, Loaded registers the box in Instances and applies the font
        /// size stored for its environment.
        /// </summary>
        public static readonly DependencyProperty EnableFontSizeManageProperty = DependencyProperty.Register("EnableFontSizeManage", typeof(bool), typeof(BindableRichTextBox), new PropertyMetadata(false));
        /// <summary>
        /// Registered without metadata, so it defaults to false; when true, a click on any image
        /// opens the viewer whatever its width.
        /// </summary>
        public static readonly DependencyProperty IsQuestionDetailProperty = DependencyProperty.Register("IsQuestionDetail", typeof(bool), typeof(BindableRichTextBox));
        /// <summary>
        /// 是否启动对同一环境下的，富文本框统一字体大小管理
        /// </summary>
        public bool EnableFontSizeManage
        {
            get { return (bool)GetValue(EnableFontSizeManageProperty); }
            set { SetValue(EnableFontSizeManageProperty, value); }
        }

        /// <summary>
        /// 试题详情为真，试题列表为假
        /// </summary>
        public bool IsQuestionDetail
        {
            get { return (bool)GetValue(IsQuestionDetailProperty); }
            set { SetValue(IsQuestionDetailProperty, value); }
        }

        //当前视图所处环境
        public ResourceEnvironment CurrentEnvironment { get; set; }

        /// <summary>
        /// Read only in OnTextChanged: while true, every text change clears _changeFromBinding, so
        /// after the first bound document is applied, later BindableDocument values no longer
        /// overwrite Document.
        /// </summary>
        private bool _isJudgeDeadlock = true;
        /// <summary>
        /// 判别是否生成死锁，太浪费CPU时间了（屏蔽它，所有的都初始化的时候为真）
        /// </summary>
        public bool IsJudgeDeadlock
        {
            get { return _isJudgeDeadlock; }
            set { _isJudgeDeadlock = value; }
        }

        //判断是否为编辑控件（不弹详情）
        public bool IsEditBindableRichTextBox = false;

        /// <summary>
        /// Only the first BindableDocument change arms _changeFromBinding; a local text change
        /// clears this as well, after which bound values are never copied into Document.
        /// </summary>
        private bool isFirst = true;
        //检查绑定来源是否为绑定属性
        private bool _changeFromBinding = false;
        //是否为DOC文件转换格式
        public bool isDocumentConvert = false;

        //异步刷新计时器
        private Timer _asyncRefreshTimer = null;
        #endregion

        #region DependencyProperty
        /// <summary>
        /// Registered under the name "BindableDocument" through TextProperty, so bindings must use
        /// that name.
        /// </summary>
        public FlowDocument BindableDocument
        {
            get { return (FlowDocument)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Keyed by _refIndex. Weak references keep the registry from holding controls alive, and
        /// entries are removed in Unloaded.
        /// </summary>
        private static readonly Dictionary<int, WeakReference> Instances = new Dictionary<int, WeakReference>();
        private int _refIndex;
        /// <summary>
        /// Incremented on every managed Loaded, so a control that is reloaded gets a fresh key.
        /// </summary>
        private static int _fontSizeDicKey;

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("BindableDocument",
            typeof(FlowDocument),
            typeof(BindableRichTextBox),
            new UIPropertyMetadata(null, OnBindableDocumentChanged));

        //属性被改变成员方法
        private static void OnBindableDocumentChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var rtb = sender as BindableRichTextBox;
            if (rtb != null)
            {
                // Trace: the first bound value sets _changeFromBinding, so OnTextPropertyChanged
                // copies it into Document. The TextChanged that follows clears the flag again, so
                // the next bound value returns early.
                if (rtb.isFirst)
                {
                    rtb._changeFromBinding = true;
                    rtb.isFirst = false;
                }
                rtb.OnTextPropertyChanged(e);
            }
        }

        protected virtual void OnTextPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Values that did not arrive as the first binding, including the write-back from
            // AsyncRefreshBindableDocument, are ignored here, which stops an edit and a refresh
            // from feeding each other.
            if (!_changeFromBinding)
                return;

            // A null value leaves the current Document content untouched.
            if (e.NewValue != null)
            {
                Document = e.NewValue as FlowDocument;
            }
        }
        #endregion

        #region OnTextChanged事件
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            // A change not caused by the binding is treated as a local edit to push back to
            // BindableDocument.
            if (!_changeFromBinding)
            {
                isFirst = false;

                //为DOC文件转换格式

                if (!isDocumentConvert)
                {
                    isDocumentConvert = true;

                    if (_asyncRefreshTimer != null)
                        TimerUtils.ClearTimeout(_asyncRefreshTimer);
                    // Debounce: if three edits arrive within 50 ms, each clears the previous
                    // timer, so only one refresh runs, 50 ms after the last edit.
                    _asyncRefreshTimer = TimerUtils.SetTimeout(AsyncRefreshBindableDocument, 50);
                }
                isDocumentConvert = false;
                // Subclass hook, called after every local edit, before the delayed refresh runs.
                ChangeHand();

            }

            //死锁改变状态
            if (IsJudgeDeadlock)
            {
                // With the deadlock check off, the flag stays set after the first binding, so
                // every bound value replaces Document and local edits are never written back.
                _changeFromBinding = false;
            }
        }

        /// <summary>
        /// 异步刷新绑定文档
        /// </summary>
        private void AsyncRefreshBindableDocument(object sender, ElapsedEventArgs arg)
        {
            // Marshalled through DispatcherUtils so the dependency property is set on the UI
            // thread. Because isFirst and _changeFromBinding are already false, the resulting
            // property change does not reassign Document.
            DispatcherUtils.Invoke(new Action(() => BindableDocument = Document));
        }
        #endregion

        /// <summary>
        /// 子类关联
        /// </summary>
        public virtual void ChangeHand()
        {

        }

        #region bitmap转图片
        /// <summary>
        /// 将BitmapSource格式转成Bitmap格式
        /// </summary>
        /// <param name="bitmap">BitmapSource文件</param>
        /// <param name="imgType">转换的格式</param>
        /// <returns></returns>
        public Bitmap BitmapToBitmap(BitmapSource bitmap, string imgType)
        {
            // The frame is always encoded as BMP into memory before GDI+ reads it back.
            BitmapEncoder encoder = new BmpBitmapEncoder();
            Bitmap bmp;
            using (MemoryStream outStream = new MemoryStream())
            {
                //easy in bitmap to memroy stream 
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                encoder.Save(outStream);
                // in memory stream to Bitmap 
                var memoryStreamBitmap = new Bitmap(outStream);
                // A GDI+ Bitmap built from a stream needs that stream for its lifetime, so copying
                // it here detaches the result from the MemoryStream disposed next.
                bmp = new Bitmap(memoryStreamBitmap);
            }
            return bmp;
        }
        #endregion
        //RTB初始化
        public BindableRichTextBox()
        {
            VisualBitmapScalingMode = BitmapScalingMode.HighQuality;
            Loaded += BindableRichTextBox_Loaded;
            Unloaded += BindableRichTextBox_Unloaded;
            // Stays null if the TextBlackBrush resource cannot be found from this element.
            Foreground = TryFindResource("TextBlackBrush") as SolidColorBrush;
            //载入风格样式
            if (!_isInit)
            {
                // The static _isInit guard means only the first constructed instance merges this
                // dictionary into Application.Current.Resources.
                var resource = new ResourceDictionary();
                resource.Source = new Uri("pack://application:,,,/RalmeNix.CommonUIControl;component/Themes/Style/RichTextBoxStyle.xaml", UriKind.RelativeOrAbsolute);
                Application.Current.Resources.MergedDictionaries.Add(resource);
                _isInit = true;
            }
        }
        private void BindableRichTextBox_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removed here and re-added in Loaded, so a control that is unloaded and reloaded does
            // not handle clicks twice.
            PreviewMouseDown -= BindableRichTextBox_PreviewMouseDown;

            //清除样式
            Style = null;

            //清除对象
            if (EnableFontSizeManage)
            {
                // Runs only if the flag is still true at unload; otherwise the entry stays in
                // Instances with its weak reference.
                Instances.Remove(_refIndex);
            }

            //清除计时器
            if (_asyncRefreshTimer != null)
            {
                TimerUtils.ClearTimeout(_asyncRefreshTimer);
                _asyncRefreshTimer = null;
            }
        }

        private static bool _isInit;
        private void BindableRichTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            Language = XmlLanguage.GetLanguage("en");
            PreviewMouseDown += BindableRichTextBox_PreviewMouseDown;

            //设置环境
            CurrentEnvironment = ContextService.AddInDataCtx.Environment;

            //多个富文本框，全局字体管理
            if (EnableFontSizeManage)
            {
                _refIndex = _fontSizeDicKey++;
                Instances.Add(_refIndex, new WeakReference(this));
                // The font size is applied only if the service already holds a value for this
                // environment; otherwise the box keeps its own FontSize.
                if (BusinessFactory.GetInstance().GetFontSizeService().IsContainEnvironment(CurrentEnvironment))
                {
                    FontSize = BusinessFactory.GetInstance().GetFontSizeService().GetFontSizeByEnvironment(CurrentEnvironment);
                }
            }
        }



        private void BindableRichTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {

            // Editing boxes never open the image viewer.
            if (IsEditBindableRichTextBox) return;

            // Enables embedded UI elements such as images to receive hit tests, so InputHitTest
            // below can return them.
            IsDocumentEnabled = true;
            //获取当前鼠标的点击图片的源路径
            System.Windows.Point p = Mouse.GetPosition(this);
            p = this.TranslatePoint(p, this);
            IInputElement element = InputHitTest(p);
            if (!(element is System.Windows.Controls.Image))
                return;

            
            System.Windows.Controls.Image imgTemp = element as System.Windows.Controls.Image;

            Boolean isWidth = false;
            
            // For an image inside a table, the threshold is the box width divided by the cell
            // count. Example: a 600-wide box with 3 cells gives 200, so a 250-wide image counts as
            // oversized.
            if (FlowDocumentHelper.CheckTable(imgTemp, typeof(Table)))
            {
                int columnCount = FlowDocumentHelper.GetCellCount(imgTemp, typeof(Table));
                if (columnCount > 0)
                {
                    if (imgTemp.ActualWidth > this.ActualWidth / columnCount)
                    {
                        isWidth = true;
                    }
                }
            }
            else
            {
                if (imgTemp.ActualWidth > this.ActualWidth)
                {
                    isWidth = true;
                }
            }
            
            // The viewer opens for oversized images, in question-detail mode, or in the
            // QuestionBank environment.
            if (isWidth || IsQuestionDetail||ContextService.AddInDataCtx.Environment == ResourceEnvironment.QuestionBank)
            {
                OpenImageDetail(imgTemp);
            }
        }

        private void OpenImageDetail(System.Windows.Controls.Image img)
        {
            //预览的地址
            var uriImage = "";
            //判断是否为Judge标注
            if (!string.IsNullOrEmpty(img.Uid) && img.Uid == "Judge")
            {
            }
            else
            {
                // Audio placeholders carry their target address in Tag rather than Source.
                if (img.Uid != null && img.Uid == "Audio")
                {
                    uriImage = img.Tag.ToString();
                }
                else if (img.Source != null && !string.IsNullOrEmpty(img.Source.ToString()))
                {
                    uriImage = img.Source.ToString();
                }
                if (string.IsNullOrEmpty(uriImage))
                {
                    return;
                }
                //防止二次加载检测问题
                if (uriImage.LastIndexOf("?", StringComparison.Ordinal) != -1)
                {
                    uriImage = uriImage.Substring(0, uriImage.IndexOf("?", StringComparison.Ordinal));
                }
                //封装跳转方法
                var extName = FileHelper.GetFileExtNonePoint(uriImage);

                //判断图片是否为网络地址
                var uri = new Uri(uriImage, UriKind.RelativeOrAbsolute);
                // Relative paths are prefixed with the server base address to make a full URL.
                if (!uri.IsAbsoluteUri)
                {
                    uriImage = ServerUriService.ApacheUrl + uriImage;
                }

                var resourveInfo = new ResourceInfo
                {
                    UriInfo = new ResourceUriInfo
                    {
                        IsStream = false,
                        Uri = uriImage
                    },
                    EncryptInfo = new ResourceEncryptInfo
                    {
                        EncryptState = ResourceEncryptStatus.GetNotDecryption()
                    },
                    ShowType = ResourceShowType.Internal,
                    TypeInfo = new ResourceTypeInfo
                    {
                        TypeHot = HotType.Image,
                        TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(extName),
                        FileExtension = extName
                    }
                };

                // LibQuestionBank shows a modal dialog owned by this window; every other
                // environment hands the resource to the teach-center service instead.
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.LibQuestionBank)
                {
                    PlayerFactory.GetResourceLoader(resourveInfo, ResourceEnvironment.LibQuestionBank, ResourceShowType.Exterior, null,ResourceFlowEnum.QuesitonBank).ShowAsDialog(Window.GetWindow(this), ResourceJoint.LibQuestionBank, ResourceLevel.Full, true);
                }
                else
                {
                    CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(resourveInfo, ResourceShowType.Internal, null, ResourceJoint.LibQuestionBank, ResourceLevel.Highlight);
                }
            }
        }

        #region 全局控制字体大小

        /// <summary>
        /// 全局设置同一环境下字体大小
        /// </summary>
        /// <param name="fontSize"></param>
        /// <param name="environment"></param>
        public static void SetGlobalFontSize(double fontSize, ResourceEnvironment environment)
        {
            // Stored first, so boxes loaded later pick the size up in their Loaded handler.
            BusinessFactory.GetInstance().GetFontSizeService().SetValue(environment, fontSize);
            // Dead references are skipped. Only boxes in the same environment with font management
            // enabled are resized.
            foreach (var body in Instances.Where(item => item.Value.IsAlive).Select(item => item.Value.Target as BindableRichTextBox).Where(obj => obj.CurrentEnvironment == environment && obj.EnableFontSizeManage))
            {
                body.FontSize = fontSize;
            }
        }
        #endregion
    }
}
