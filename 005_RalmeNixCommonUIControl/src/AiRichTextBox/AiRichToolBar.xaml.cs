/*
 * Inserts images into the attached editor's rich text box from four sources: a picked image file,
 * the formula edit window, a screen capture, and the AxMath helper. The file, formula and capture
 * paths follow the same pattern: measure the image, then resize or copy it to a new file under the
 * temp data path, and pass that path to Editor.mainRTB.InsertImage. An image is resized when its
 * width exceeds a millimetre-based pixel limit or when the file is larger than 800 KB. A screen
 * capture minimizes the main window and waits for that window's AfterStateChanged notification
 * before starting a ScreenCapture. Either outcome of the capture restores the saved window state
 * and raises the bubbling ScreenCaputreCompleted event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.IO;

using System.Drawing;
using System.Drawing.Imaging;

using AddinService.Interface.Formula;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.Screenshot;
using RalmeNix.GlobalLanguage;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.UIResources.Enums;
using RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl;
using RalmeNix.CustomControls.Offline;
using AddinService.Enum;

namespace RalmeNix.CommonUIControl.AiRichTextBox
{
	/// <summary>
	/// AiRichTooBar.xaml 的交互逻辑
	/// </summary>
	public partial class AiRichToolBar : OfflineStateChangedViewBase
	{
	    /// <summary>
	    /// Created anew in AfterStateChanged for each capture, and holds the capture control while
	    /// its captured and cancelled handlers are pending.
	    /// </summary>
	    private ScreenCapture screenCapture = null;
		/// <summary>
		/// 截屏结束完成事件
		/// </summary>
		public static readonly RoutedEvent ScreenCaputreCompletedEvent =
            EventManager.RegisterRoutedEvent("ScreenCaputreCompleted", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<RoutedEventArgs>), typeof(AiRichToolBar));

		/// <summary>
		/// Constructeur
		/// </summary>
		public AiRichToolBar() 
		{		
			InitializeComponent();
            this.RunTypeChanged(ContextService.AddInDataCtx.RunType);
		}

		/// <summary>
		/// 富文本编辑器
		/// </summary>
		public AiRichTextEditor Editor { get; set; }

        /// <summary>
        /// 窗体大小
        /// </summary>
        private System.Windows.Size? lastSize = null;
        /// <summary>
        /// 窗体状态
        /// </summary>
        private WindowState oldState;//记住窗口原来的状态

		/// <summary>
		/// The width limit comes from TitleImage_size converted from millimetres to pixels.
		/// Example: with a limit of 600 px, a 400 px wide file of 1200 KB is still rewritten,
		/// because the 800 KB rule lowers the target width to min(600, 400) = 400. The image
		/// therefore keeps its width while being re-encoded.
		/// </summary>
		private void InsertImage_Click(object sender, RoutedEventArgs e)
		{
            int maxwidth = (int)ImageSizeUtils.MillimetreConvertPixel(BusinessCommon.ConstValue.SystemConstValue.TitleImage_size);
            // Only the first selected file is used, and an empty selection returns without doing
            // anything.
            List<string> fileFullNames = RalmeNix.Utils.CommonDlgUtils.SelectFile(LanguageFactory.LanguageKeys.GlobalLanguage_PictureFile + "|*.bmp;*.jpg;*.jpeg;*.gif;*.png", "",0,null,"",false);
            string ofdDialog = string.Empty;
            if (fileFullNames.Any())
            {
                ofdDialog = fileFullNames[0];
            }
            if (string.IsNullOrEmpty(ofdDialog))
            {
                return;
            }
            bool baseFlg = MelroRex.LaunchUtils.FileUtils.GetFileSizeByKb(ofdDialog) > 800;
            System.Drawing.Image img = System.Drawing.Image.FromFile(ofdDialog);
            // The destination name is stamped with the current time down to milliseconds and keeps
            // the source file's extension.
            string path = SystemConstValue.TEMP_DATA_PATH + "\\" + System.DateTime.Now.ToString("yyMMddhh_mm_ss_fff") + MelroRex.LaunchUtils.FileHelper.GetFileExt(ofdDialog);
            if (img.Width > maxwidth || baseFlg)//图片大于800直接压缩了
            {
                try
                {
                    if(baseFlg)
                    {
                        maxwidth = Math.Min(maxwidth, img.Width);
                    }
                    RalmeNix.Utils.ImageUtils.MakeThumbnail(ofdDialog, path, maxwidth, 0, "W", MelroRex.LaunchUtils.FileHelper.GetFileExt(ofdDialog));
                }
                catch (Exception ex)
                {
                    // If thumbnail creation throws, the error is logged and the original file path
                    // is inserted instead.
                    MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, ex, "生成缩略图错误：" + ex);
                    path=ofdDialog;
                }
            }
            else
            {
                //去掉只读属性
                FileInfo fi = new FileInfo(ofdDialog);
                // Setting the attributes to Normal replaces every attribute on the source, not
                // just read-only. File.Copy then overwrites any file already at the destination.
                if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1)
                    fi.Attributes = FileAttributes.Normal;
                File.Copy(ofdDialog, path, true);
            }
            // System.Drawing keeps a file opened by FromFile locked until the image is disposed,
            // so the image is released here, after the resize or copy has finished.
            img.Dispose();
            // Insertion happens only when both the source and the destination exist. Otherwise the
            // path is logged and the handler calls itself with null arguments, which opens the
            // file picker again.
            if (File.Exists(ofdDialog) && File.Exists(path))
            {
                Editor.mainRTB.InsertImage(path, "", null, FormulaType.SingleImg, false);
            }
            else
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, ofdDialog, "发现文件不存在：" + path);
                InsertImage_Click(null, null);
            }
            
		}

		/// <summary>
		/// Opens the formula editor in Formula2007 mode as a modal dialog and returns if the dialog
		/// is not confirmed. If the editor is not a Window, no dialog is shown and the handler goes
		/// straight on to reading the formula image.
		/// </summary>
		private void InsertFormula_Click(object sender, RoutedEventArgs e)
		{
			var frmScience = AddinService.Interface.CoreService.FormulaFactory.GetFormulaEditWindow();
            frmScience.New(FormulaType.Formula2007);
            Window frm = frmScience as Window;
            if (frm != null)
            {
                frm.Name = "scienceWindow";
                frm.MinWidth = 180;
                
            }
            if (frm != null && !frm.ShowDialog().GetValueOrDefault())
                return;

            // The limit is the editor's MaxImageWidth, or TableImage_size when the caret sits
            // inside a table.
            int imgMaxWidth = Editor.MaxImageWidth;
            if (FlowDocumentHelper.CheckElement(Editor.mainRTB.Selection.Start, typeof(System.Windows.Documents.Table)))
            {
                imgMaxWidth = (int)ImageSizeUtils.MillimetreConvertPixel(BusinessCommon.ConstValue.SystemConstValue.TableImage_size);
            }
			string fileName=frmScience.GetFormulaImage();
            bool baseFlg = MelroRex.LaunchUtils.FileUtils.GetFileSizeByKb(fileName) > 800;
			System.Drawing.Image img = System.Drawing.Image.FromFile(fileName);
            // The destination is named with a new GUID and uses the extension of the formula
            // image.
            string path = SystemConstValue.TEMP_DATA_PATH + "\\" + System.Guid.NewGuid().ToString() + MelroRex.LaunchUtils.FileHelper.GetFileExt(frmScience.GetFormulaImage());
			
			if (img.Width > imgMaxWidth || baseFlg)
            {
                try
                {
                    if (baseFlg)
                    {
                        imgMaxWidth = Math.Min(imgMaxWidth, img.Width);
                    }
                    // Both dimensions are passed with mode "HW", and the height is capped at the
                    // limit. Example: with a 500 px limit, a 700×200 image is resized with 500 and
                    // 200, while a 700×900 image is resized with 500 and 500.
                    if (img.Height<imgMaxWidth)
                    {
                        RalmeNix.Utils.ImageUtils.MakeThumbnail(frmScience.GetFormulaImage(), path, imgMaxWidth,Convert.ToInt32(img.Height), "HW", MelroRex.LaunchUtils.FileHelper.GetFileExt(frmScience.GetFormulaImage()));
                    }
                    else
                    {
                        RalmeNix.Utils.ImageUtils.MakeThumbnail(frmScience.GetFormulaImage(), path, imgMaxWidth, imgMaxWidth, "HW", MelroRex.LaunchUtils.FileHelper.GetFileExt(frmScience.GetFormulaImage()));
                    }

                }
                catch (Exception)
                {

                    // On failure a localized error popup is shown, and the handler still continues
                    // to the insertion step.
                    BusinessCommon.MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_ThumbnailsFailed, LanguageFactory.LanguageKeys.GlobalLanguage_Error, MessageImage.Error);
                }
            }
            else if (img.Width < imgMaxWidth && img.Height > imgMaxWidth)
            {
                try
                {
                    RalmeNix.Utils.ImageUtils.MakeThumbnail(frmScience.GetFormulaImage(), path, 0, imgMaxWidth, "H", MelroRex.LaunchUtils.FileHelper.GetFileExt(frmScience.GetFormulaImage()));
                }
                catch (Exception ex)
                {

                    // Unlike the other branches, a failure here is rethrown with a localized
                    // prefix instead of being shown to the user.
                    throw new Exception(RalmeNix.CommonUIControl.Language.LanguageFactory.LanguageKeys.CommonUIControl_thumbnails + ex.ToString());

                }
            }
            else
            {
                //去掉只读属性
                FileInfo fi = new FileInfo(frmScience.GetFormulaImage());
                if (fi.Attributes.ToString().IndexOf("ReadOnly", StringComparison.Ordinal) != -1)
                    fi.Attributes = FileAttributes.Normal;
                File.Copy(frmScience.GetFormulaImage(),path,true);
            }
			img.Dispose();
			img = null;

			// The formula's data source is passed along with the image path, so the inserted
			// picture carries its formula data.
			Editor.mainRTB.InsertImage(path, frmScience.GetFormulaDataSrc(), null, FormulaType.Formula2007, false);
			
		}

		#region 截图
		/// <summary>
		/// 截屏结束触发事件
		/// </summary>
		[System.ComponentModel.Description("截屏结束")]
		public event RoutedPropertyChangedEventHandler<RoutedEventArgs> ScreenCaputreCompleted
		{
			add { this.AddHandler(ScreenCaputreCompletedEvent, value); }
			remove { this.RemoveHandler(ScreenCaputreCompletedEvent, value); }
		}
        /// <summary>
        /// 截屏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScreenshotImage_OnClick(object sender, RoutedEventArgs e)
        {
            // The handler is subscribed before the window is minimized, so the state change caused
            // by minimizing is delivered to it. The capture only starts if the main window
            // implements IScreenshotImage.
            var view = Application.Current.MainWindow as AddinService.Interface.CommonUIControl.IScreenshotImage;
            if (view != null)
                view.AfterStateChanged += AfterStateChanged;
            // The previous state is saved so that both the captured and the cancelled handlers can
            // restore it.
            oldState = Application.Current.MainWindow.WindowState;
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// 截屏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AfterStateChanged(object sender, EventArgs e)
        {
            // Work is queued on the dispatcher and pauses 300 ms on that thread before the capture
            // control starts.
            DispatcherUtils.BeginInvoke(new Action(() =>
            {
                Thread.Sleep(300);
                screenCapture = new ScreenCapture();
                screenCapture.StartCapture(30, lastSize); //初始化截屏控件
                screenCapture.ScreenCaptured += screenCapture_ScreenCaptured;
                screenCapture.ScreenCaptureCancelled += screenCapture_ScreenCaptureCancelled;
                // Unsubscribing after the first notification stops a later restore of the window
                // from starting a second capture.
                var view = Application.Current.MainWindow as AddinService.Interface.CommonUIControl.IScreenshotImage;
                if (view != null)
                    view.AfterStateChanged -= AfterStateChanged;
            }));
        }
		/// <summary>
		/// 取消截屏
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void screenCapture_ScreenCaptureCancelled(object sender, EventArgs e)
		{
            var view = Application.Current.MainWindow as AddinService.Interface.CommonUIControl.IScreenshotImage;
            if (view != null)
                view.SetStartLocation();

            Application.Current.MainWindow.WindowState = oldState;

			//触发截图完成事件
			RaiseEvent(new RoutedPropertyChangedEventArgs<RoutedEventArgs>(null, null, ScreenCaputreCompletedEvent));

		}
        /// <summary>
        /// 截屏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void screenCapture_ScreenCaptured(object sender, ScreenCapturedEventArgs e)
        {
			// A capture without a bitmap is ignored.
			if (e.Bmp == null)
				return;

            var view = Application.Current.MainWindow as AddinService.Interface.CommonUIControl.IScreenshotImage;
            if (view != null)
                view.SetStartLocation();

            Application.Current.MainWindow.WindowState = oldState;

            ////生成截图文件
            SaveScreenshotImage(e.Bmp);
        }

        /// <summary>
		/// 保存图片文件
		/// </summary>
		/// <param name="bmp">图片</param>
		private void SaveScreenshotImage(BitmapSource Bmp)
		{
			// The capture is saved as a JPEG whose name joins the hour, minute, second and
			// millisecond without padding.
			BitmapEncoder encoder = new JpegBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(Bmp));

			string imageName = DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() + DateTime.Now.Millisecond.ToString();

			string curPath = SystemConstValue.TEMP_DATA_PATH + "\\" + imageName + ".jpg";
			using (Stream stream = File.Create(curPath))
			{
				encoder.Save(stream);
			}

            // The limit is TableImage_size inside a table, ConnectionImage_size when the editor's
            // Uid is "Connection", and TitleImage_size otherwise.
            int imgMaxWidth = (int)ImageSizeUtils.MillimetreConvertPixel(BusinessCommon.ConstValue.SystemConstValue.TitleImage_size);
            if (FlowDocumentHelper.CheckElement(Editor.mainRTB.Selection.Start, typeof(System.Windows.Documents.Table)))
            {
                imgMaxWidth = (int)ImageSizeUtils.MillimetreConvertPixel(BusinessCommon.ConstValue.SystemConstValue.TableImage_size);
            }
			else if (Editor!=null&&!string.IsNullOrEmpty(Editor.Uid)&&Editor.Uid=="Connection")
            {
                imgMaxWidth = (int)ImageSizeUtils.MillimetreConvertPixel(BusinessCommon.ConstValue.SystemConstValue.ConnectionImage_size);
            }

            string fileName = curPath;
            bool baseFlg = MelroRex.LaunchUtils.FileUtils.GetFileSizeByKb(fileName) > 800;
            System.Drawing.Image img = System.Drawing.Image.FromFile(fileName);
            string path = SystemConstValue.TEMP_DATA_PATH + "\\" + System.Guid.NewGuid().ToString() + MelroRex.LaunchUtils.FileHelper.GetFileExt(fileName);

            // The same rule as for picked files applies: the image is resized when it is too wide
            // or larger than 800 KB, and copied otherwise.
            if (img.Width > imgMaxWidth || baseFlg)
            {
                try
                {
                    if (baseFlg)
                    {
                        imgMaxWidth = Math.Min(imgMaxWidth, img.Width);
                    }
                    RalmeNix.Utils.ImageUtils.MakeThumbnail(fileName, path, imgMaxWidth, 0, "W", MelroRex.LaunchUtils.FileHelper.GetFileExt(fileName));
                }
                catch (Exception)
                {
                    BusinessCommon.MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_ThumbnailsFailed, LanguageFactory.LanguageKeys.GlobalLanguage_Error, MessageImage.Error);
                }
            }
            else
            {
                //去掉只读属性
                FileInfo fi = new FileInfo(fileName);
                if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1)
                    fi.Attributes = FileAttributes.Normal;
                File.Copy(fileName, path, true);
            }
            img.Dispose();
            img = null;
			Editor.mainRTB.InsertImage(path, "", null, FormulaType.SingleImg, false);

			//触发截图完成事件
			RaiseEvent(new RoutedPropertyChangedEventArgs<RoutedEventArgs>(null, null, ScreenCaputreCompletedEvent));
		}

		#endregion

		/// <summary>
		/// 理科
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void InsertSing_Click(object sender, RoutedEventArgs e)
		{
            string texturl = "";
            string fileGUID = "";
            // GetAxMath fills both reference arguments. The second one is used as the image file
            // path and the first is passed as the inserted image's data.
            bool isImage = AxMathUtils.GetAxMath(ref texturl, ref fileGUID, AxMathUtils.ImgType.BMP, AxMathUtils.MathOption.Tip);
            // Inserts only when an image was reported, the text is non-empty and the file exists
            // on disk.
            if (isImage && !string.IsNullOrEmpty(texturl) && System.IO.File.Exists(fileGUID))
            {
                Editor.mainRTB.InsertImage(fileGUID, texturl, null, FormulaType.SingleTxt, true);
            }
            
		}

        public override void OnlineStatusChanged(RunType runType)
        {
            // The formula button is disabled only in Offline mode, and nothing is done while the
            // named element is null.
            if (InsertFormula != null)
                InsertFormula.IsEnabled = runType != RunType.Offline;
        }
	}
}
