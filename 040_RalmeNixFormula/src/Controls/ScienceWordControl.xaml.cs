/*
 * Hosts a web-based formula editor in a WinForms WebBrowser inside xFormsHost and drives it
 * through JavaScript calls. The page is navigated once at construction. Loads requested before the
 * page finishes are parked in _Data with isMastLoad and replayed by the DocumentCompleted handler.
 * Reads go through InvokeScript, which waits briefly for the document. They return base64 formula
 * data, a JPEG written to the temp folder, or a text file holding the data, both files named after
 * the current _FormulaID. CaptureImage swaps the live browser for a still snapshot, UnCaptureImage
 * swaps it back, and Dispose tears the browser and host down.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Drawing.Imaging;
using RalmeNix.UIResources.Enums;

using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;

using RalmeNix.Formula.Language;
using RalmeNix.GlobalLanguage;
using AddinService.Interface.Formula;
using RalmeNix.Utils;

namespace RalmeNix.Formula.Controls
{
    /// <summary>
    /// ScienceWordControl.xaml 的交互逻辑
    /// </summary>
    public partial class ScienceWordControl : System.Windows.Controls.UserControl, IFormulaEdit
    {
        /// <summary>
        /// 页面是否加载完成
        /// </summary>
        private bool isLoadComplete;

        /// <summary>
        /// 公式编辑器浏览器控件
        /// </summary>
        private System.Windows.Forms.WebBrowser wbMath;

        /// <summary>
        /// 公式编辑器地址
        /// </summary>
        private Uri _ServerUrl = new Uri("http://203.0.113.10:8912/cloudzone/index.html");

        /// <summary>
        /// 公式数据
        /// </summary>
        private string _Data = "";

        /// <summary>
        /// 公式编号
        /// </summary>
        private string _FormulaID = Guid.NewGuid().ToString();

        /// <summary>
        /// 加载时间记录
        /// </summary>
        private string watch = System.DateTime.Now.ToString("hh:mm:ss fff");

        /// <summary>
        /// 页面加载完成后待加载的内容：0 数据，1 文件，-1 无
        /// </summary>
        private int isMastLoad = -1;

        /// <summary>
        /// 构造方法
        /// </summary>
        public ScienceWordControl()
        {
            this.InitializeComponent();
            // watch gathers timestamped milestones, one line each, for construction start,
            // construction end and page load, in 12-hour format.
            watch = watch + "\n" + RalmeNix.Formula.Language.LanguageFactory.LanguageKeys.Formula_StartBuilding + System.DateTime.Now.ToString("hh:mm:ss fff"); ;

            // The browser is created and navigation started inside BeginInit/EndInit, so the page
            // begins loading as soon as the control is built.
            this.BeginInit();
            InsertWebBrowser();
            this.EndInit();
            watch = watch + "\n" + RalmeNix.Formula.Language.LanguageFactory.LanguageKeys.Formula_ConstructionCompletion + System.DateTime.Now.ToString("hh:mm:ss fff"); ;
        }

        /// <summary>
        /// 新建公式
        /// </summary>
        /// <param name="type"></param>
        public bool New(FormulaType type)
        {
            // Nothing is reset; the editor page keeps its current contents.
            return true;
        }

        /// <summary>
        /// 加载内置web url地址
        /// </summary>
        private void InsertWebBrowser()
        {
            try
            {
                // Cleared first so that loads requested before the new page finishes are deferred.
                isLoadComplete = false;
                wbMath = new System.Windows.Forms.WebBrowser();
                wbMath.Margin = new System.Windows.Forms.Padding(0);//设置边框大小
                wbMath.Dock = System.Windows.Forms.DockStyle.Fill;
                // Script errors on the page are not suppressed, so the browser shows its own error
                // dialogs.
                wbMath.ScriptErrorsSuppressed = false;
                // Any earlier browser is detached before the new one becomes the host's child.
                xFormsHost.Child = null;
                xFormsHost.Child = wbMath;

                // A configured ScienceWordUrl replaces the built-in default, with any trailing
                // slash trimmed.
                if (!string.IsNullOrEmpty(ServerUriService.ScienceWordUrl))
                {
                    string urlStr = ServerUriService.ScienceWordUrl.TrimEnd('/');
                    _ServerUrl = new Uri(urlStr);
                }
                // Subscribed before Navigate, so the completion of this navigation is not missed.
                wbMath.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(wbMath_DocumentCompleted);

                this.wbMath.Navigate(_ServerUrl);
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "公式编辑器打开错误，堆栈信息：" + ex, "", "");
                System.Windows.MessageBox.Show(RalmeNix.Formula.Language.LanguageFactory.LanguageKeys.Formula_UnableNetworkTip, RalmeNix.Formula.Language.LanguageFactory.LanguageKeys.Formula_CannotAccess, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// 调用JavaScript方法和参数
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="param"></param>
        /// <returns></returns> 
        private string InvokeScript(string methodName, object[] param)
        {
            string script = string.Empty;
            // With no browser, one is created and navigation started; with no document yet, the
            // wait gives it up to one second.
            if (wbMath == null || wbMath.Document == null)
            {
                if (wbMath == null)
                {
                    InsertWebBrowser();
                }
                // Messages are pumped while waiting, so the document can go on loading in the
                // meantime.
                WaitForDocument(1000);
            }
            // A page still loading after the first wait gets another second, so one call can block
            // for about two seconds.
            if (wbMath.ReadyState == WebBrowserReadyState.Loading)
            {
                WaitForDocument(1000);
            }
            // No document after waiting yields "" rather than an exception.
            if (wbMath.Document == null)
            {
                return script;
            }
            object obj = wbMath.Document.InvokeScript(methodName, param);
            // A null script result also yields "", so callers always receive a string.
            if (obj != null)
            {
                script = obj.ToString();
            }
            return script;
        }

        private void WaitForDocument(int milliseconds)
        {
            // Loops on the UI thread calling DoEvents, so other events, including
            // DocumentCompleted and user input, can run during the wait. It stops at the deadline,
            // when the document is ready, or when wbMath becomes null.
            DateTime until = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < until && wbMath != null
                && (wbMath.Document == null || wbMath.ReadyState == WebBrowserReadyState.Loading))
            {
                System.Windows.Forms.Application.DoEvents();
            }
        }

        private void wbMath_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            watch = watch + "\n" + RalmeNix.Formula.Language.LanguageFactory.LanguageKeys.Formula_FinishedLoading + System.DateTime.Now.ToString("hh:mm:ss fff"); ;
            // The page is marked ready before replaying, because LoadData and LoadFile only script
            // the page when isLoadComplete is true.
            isLoadComplete = true;
            if (isMastLoad == 0)
            {
                LoadData(_Data, FormulaType.ScienceWord);
            }
            else if (isMastLoad == 1)
            {
                LoadFile(_Data, FormulaType.ScienceWord);
            }
            // Cleared afterwards so that a later DocumentCompleted does not load the same data
            // again.
            isMastLoad = -1;
        }

        /// <summary>
        /// 加载包含类型的数据字符
        /// </summary>
        /// <param name="data">包含类型的数据字符</param>
        public bool LoadData(string data)
        {
            isMastLoad = -1;
            // GetFormulaType recognises a known prefix; unprefixed text is loaded as raw
            // ScienceWord data.
            FormulaType type = FormulaData.GetFormulaType(data);
            if (type == FormulaType.None)
            {
                return LoadData(data, FormulaType.ScienceWord);
            }
            return LoadData(data.Substring(FormulaData.FormulaFix[(int)FormulaType.ScienceWord].Length), type);
        }

        /// <summary>
        /// 加载公式数据
        /// </summary>
        /// <param name="data">公式数据</param>
        public bool LoadData(string data, FormulaType type)
        {
            isMastLoad = -1;
            // Stored first so that a deferred load can be replayed from _Data by
            // DocumentCompleted.
            _Data = data;
            if (isLoadComplete)
            {
                // A new GUID per load gives the temp image and source files fresh names.
                _FormulaID = Guid.NewGuid().ToString();
                try
                {
                    // Calls the document directly rather than through InvokeScript, so there is no
                    // wait; errors are logged and reported as false.
                    wbMath.Document.InvokeScript("OpenStream", new object[] { _Data });
                }
                catch (Exception ex)
                {
                    MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "公式打开错误，堆栈信息：" + ex, "", "");
                    return false;
                }
            }
            else
            {
                // The page is not ready, so a data load is marked pending and success is reported
                // now; the outcome of the replay is not passed back.
                isMastLoad = 0;
                return true;
            }
            return true;
        }

        /// <summary>
        /// 加载公式源文件
        /// </summary>
        /// <param name="file">公式文件</param>
        public bool LoadFile(string file, FormulaType type)
        {
            isMastLoad = -1;
            _Data = file;
            if (isLoadComplete)
            {
                _FormulaID = Guid.NewGuid().ToString();
                try
                {
                    FileInfo fileInfo = new FileInfo(file);
                    // Files over 1024 bytes are opened by path in the page; smaller ones open an
                    // empty stream instead. FileInfo.Length throws for a missing file, which ends
                    // in the catch with a message and false.
                    if (fileInfo.Length > 1024)
                    {
                        InvokeScript("OpenFile", new object[] { file });
                    }
                    else
                    {
                        InvokeScript("OpenStream", new object[] { "" });
                    }

                }
                catch (Exception ex)
                {
                    MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "公式文件打开错误:" + file + "+，堆栈信息：" + ex, "", "");
                    System.Windows.MessageBox.Show(string.Format(RalmeNix.Formula.Language.LanguageFactory.LanguageKeys.Formula_UnableToLoadFileDetails, file, ex.Message), RalmeNix.Formula.Language.LanguageFactory.LanguageKeys.Formula_UnableToLoadFile, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }
            }
            else
            {
                // Deferred like LoadData, with 1 marking a file load for replay.
                isMastLoad = 1;
            }
            return true;
        }
         
        #region IFormula 成员

        public string GetFormulaData()
        {
            try
            {
                // The plain base64 data is read first. The zipped form is requested only when that
                // read is non-empty and lacks the marker text checked here.
                string filevalue = InvokeScript("GetDSCFileBase64", new object[] { "" }).ToString();
                if (!string.IsNullOrEmpty(filevalue) && !filevalue.Contains("软件未获使用授权"))
                {
                    _Data = InvokeScript("GetZipDSCFileBase64", new object[] { "" }).ToString();
                    // If the zipped form comes back empty, the plain base64 is used instead.
                    if (string.IsNullOrEmpty(_Data))
                    {
                        _Data = filevalue;
                    }
                }
                else
                {
                    _Data = "";
                    // A reply containing the marker text is shown to the user inside the message;
                    // other empty results are silent.
                    if (filevalue.Contains("软件未获使用授权"))
                    {
                        System.Windows.MessageBox.Show(RalmeNix.Formula.Language.LanguageFactory.LanguageKeys.Formula_UnableToObtainDataDetail + filevalue, RalmeNix.Formula.Language.LanguageFactory.LanguageKeys.Formula_UnableToGetData, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "获取公式数据错误，堆栈信息：" + ex, "", "");
                MsgBoxService.ShowMsg(RalmeNix.Formula.Language.LanguageFactory.LanguageKeys.Formula_GetFormulaDataError + "," + ex.Message, "", ShowModes.Error);
                // On any error _Data is emptied, replacing whatever it held before, and "" is
                // returned.
                _Data = "";
            }
            return _Data;
        }

        public string GetFormulaDataContentFix()
        {
            // Refreshes _Data from the page before prefixing it.
            GetFormulaData();
            return FormulaData.GetFormulaFix(FormulaType.ScienceWord) + _Data;
        }

        public string GetFormulaImage()
        {
            string imageResult = string.Empty;
             
            try
            {
                // The page returns the rendered formula as base64 JPEG; script errors are logged
                // and treated as no image.
                imageResult = InvokeScript("ConvertDocumentToJPGBase64Ex", new object[] { "" }).ToString();
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "获取公式图片数据错误ConvertDocumentToJPGBase64Ex，堆栈信息：" + ex, "", "");
            }

            if (!string.IsNullOrEmpty(imageResult))
            {
                try
                {
                    MemoryStream ms = new MemoryStream(Convert.FromBase64String(imageResult));
                    System.Drawing.Image image = System.Drawing.Image.FromStream(ms);
                    // Named after _FormulaID, so repeated calls between loads overwrite the same
                    // file.
                    string imagePath = FormulaData.TempPath + _FormulaID + ".jpg";
                    image.Save(imagePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                    ms.Close();
                    return imagePath;
                }
                catch (Exception ex)
                {
                    MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "公式图片文件地址获取错误，堆栈信息：" + ex, "", "");
                    // Invalid base64, unreadable image data or a failed save yields "" after
                    // logging.
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        public string GetFormulaDataSrc()
        {
            // Writes the current data to a .txt file named after _FormulaID and returns the path,
            // not the data.
            string tempDataSrcFilePath = FormulaData.TempPath + _FormulaID + ".txt";
            try
            {
                if (File.Exists(tempDataSrcFilePath))
                {
                    File.Delete(tempDataSrcFilePath);
                }
                // Fetched after the delete, so when the script read fails the file is written
                // empty.
                _Data = GetFormulaData();
                StreamWriter sw = new StreamWriter(tempDataSrcFilePath, false);
                sw.Write(_Data);
                sw.Close();
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "公式源文件地址获取错误，堆栈信息：" + ex, "", "");
                return string.Empty;
            }
            return tempDataSrcFilePath;

        }

        /// <summary>
        /// 判断文档是否已经修改
        /// </summary>
        public bool IsModify
        {
            get
            {
                try
                {
                    // The page reports the flag as text. Only a case-insensitive "true" counts,
                    // and any error counts as unmodified.
                    object obj = InvokeScript("getDocumentModified", new object[] { "" });
                    if (obj != null && obj.ToString().ToLower() == "true")
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "获取是否已经修改信息错误，堆栈信息：" + ex, "", "");
                    return false;
                }
                return false;
            }
        }

        #endregion

        //释放资源
        public void Dispose()
        {
            // A second call does nothing, because wbMath is set to null below.
            if (wbMath == null)
            {
                return;
            }
            try
            {
                wbMath.Visible = false;
                // Cleared so that LoadData and LoadFile stop scripting the page.
                isLoadComplete = false;
                if (wbMath.Document != null)
                {
                    wbMath.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(wbMath_DocumentCompleted);
                }
                // The page is blanked before the browser leaves its host and is disposed; the host
                // and the grid's children are removed after it.
                wbMath.DocumentText = "";
                xFormsHost.Child = null;
                wbMath.Dispose();
                wbMath = null;
                xFormsHost.Dispose();
                ScienceTopGrid.Children.Clear();
                // Blocks the calling thread for 100 ms after teardown.
                Thread.Sleep(100);
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "释放资源导航走错误，堆栈信息：" + ex, "", "");
            }
        }


        #region IFormulaEdit 成员

        public void CaptureImage(bool needCapture)
        {
            // Nothing to do when the host is collapsed.
            if (xFormsHost.Visibility == System.Windows.Visibility.Collapsed)
            {
                return;
            }
            // With needCapture false, the previous snapshot is shown again.
            if (needCapture)
            {
                System.Drawing.Image image = CaptureImageUtils.CaptureWindow(xFormsHost.Handle);
                this.ImageCapture.Source = CaptureImageUtils.ChangeBitmapToImageSource(image as Bitmap);
            }
            ImageCapture.Visibility = System.Windows.Visibility.Visible;
            // A hosted WinForms window draws over WPF content, so hiding it behind a snapshot lets
            // WPF elements appear over that area. Hidden, unlike Collapsed, keeps its layout
            // space.
            xFormsHost.Visibility = System.Windows.Visibility.Hidden;
        }

        public void UnCaptureImage()
        {
            // Reverses CaptureImage: the snapshot is hidden and the live browser shown again.
            ImageCapture.Visibility = System.Windows.Visibility.Hidden;
            xFormsHost.Visibility = System.Windows.Visibility.Visible;
        }

        #endregion

        /// <summary>
        /// 读取空公式
        /// </summary>
        private string ReadNullText()
        {
            string nullText = string.Empty;
            try
            {
                // Reads NullFormula.txt from the embedded resources; any failure is logged and ""
                // returned.
                Stream stream = ReadStream("NullFormula.txt");
                StreamReader sr = new StreamReader(stream);
                nullText = sr.ReadToEnd();
                sr.Close();
                stream.Close();
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "空公式获取错误，堆栈信息：" + ex, "", "");
            }
            return nullText;
        }


        private static Stream ReadStream(string fileName)
        {
            Assembly assembly = typeof(ScienceWordControl).Assembly;
            // Embedded resource names here take the assembly name as prefix, for example
            // "RalmeNix.Formula.NullFormula.txt" when the assembly has that name.
            string fullName = assembly.GetName().Name + "." + fileName;
            // GetManifestResourceStream returns null for an unknown name, which becomes an
            // IOException naming the full resource name.
            Stream result = assembly.GetManifestResourceStream(fullName);
            if (result == null)
            {
                throw new IOException(RalmeNix.Formula.Language.LanguageFactory.LanguageKeys.Formula_UnableToReadResourceFile + ":" + fullName);
            }
            return result;
        }
    }
}
