/*
 * Turns a Word document into a list of Question objects by driving a hidden Word instance on a
 * background worker. Analyse starts the worker. Start copies the file into a temp folder and first
 * offers it to the add-in converter. Otherwise it opens the copy and rewrites it in place: tables,
 * equations, equation fields and inline pictures become $imgN$/$forN$ text, and underlines become
 * <u> markup. The flattened text then gets its blanks tagged and is parsed by TextAnalyseManager.
 * The static dictionaries map each tag to its HTML, so the public static helpers can expand tags
 * in each parsed question afterwards. Progress goes to a WPF label and progress bar, and the
 * callback gets the questions and the cancel flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using AddinService.Enum.Question;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.JsonModel.Question.QuestionManager;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using MelroRex.LaunchUtils;
using static MelroRex.LaunchUtils.StringUtils;
using RalmeNix.QuestionImport.Language;
using RalmeNix.QuestionImport.Service;
using RalmeNix.QuestionImport.ViewModel.TextAnalyse;
using RalmeNix.UIResources.UIHelper;
using RalmeNix.Utils;
using NetOffice;
using NetOffice.WordApi;
using NetOffice.WordApi.Enums;
using IxbeRa;
using IxbeRa.DocxToQuestion;
using Log = MelroRex.LaunchUtils.Log;
using Image = System.Drawing.Image;
using Clipboard = System.Windows.Forms.Clipboard;
using Application = System.Windows.Application;

namespace RalmeNix.QuestionImport.ViewModel.WordAnalyse
{
    /// <summary>
    /// word文档分析管理类
    /// </summary>
    public class DocumentAnalyseManager : IDisposable, IStatusInformation
    {
        /// <summary>
        /// 解析的非数学字体
        /// </summary>
        static readonly string[] Fonts = new[] { "Century Gothic", "Times New Roman" };
        /// <summary>
        /// 结果文本
        /// </summary>
        private string _resultData = string.Empty;
        /// <summary>
        /// 文件名称
        /// </summary>
        private string _fileName = string.Empty;
        /// <summary>
        /// 试题列表
        /// </summary>
        List<Question> _questionList;
        /// <summary>
        /// 图片列表
        /// </summary>
        public static Dictionary<string, string> ImgList = new Dictionary<string, string>();
        /// <summary>
        /// 下划线容器
        /// </summary>
        public static Dictionary<string, string> SpaceList = new Dictionary<string, string>();
        /// <summary>
        /// 公式列表
        /// </summary>
        public static Dictionary<string, string> FormulaList = new Dictionary<string, string>();
        /// <summary>
        /// Word应用程序
        /// </summary>
        MSWord _wordApp;
        /// <summary>
        /// 内容
        /// </summary>
        private Range _content;
        //进度切换控件
        Label _lblMsg;
        //进度条控件
        System.Windows.Controls.ProgressBar _bar;

        /// <summary>
        /// 取消
        /// </summary>
        bool _isCancel = false;

        /// <summary>
        /// Boxed false passed as the SaveChanges argument of Document.Close in ProcessOMath and
        /// ProcessField, so each scratch document is closed without another save after its HTML
        /// export.
        /// </summary>
        public static object falseValue = false;

        /// <summary>
        /// Missing.Value passed to COM methods for optional arguments, letting Word use its
        /// defaults.
        /// </summary>
        public static object missValue = System.Reflection.Missing.Value;
        /// <summary>
        /// Img标签
        /// </summary>
        private const string Img = "<img src=\"{0}\" Width=\"{1}\" Height=\"{2}\" />";
        /// <summary>
        /// 公式Img标签
        /// </summary>
        private  const string ForImg = "<img src=\"{0}\" Width=\"{1}\" Height=\"{2}\" code=\"0\" type=\"for\"/>";
        /// <summary>
        /// br标签
        /// </summary>
        private const string Br = "<br/>";
        /// <summary>
        /// 图片标签 例如$img0$
        /// </summary>
        private const string ImgTag = "$img{0}$";
        /// <summary>
        /// 空格标记
        /// </summary>
        private const string SpaceTag = "$[_]{0}$";

        /// <summary>
        /// 公式标签 例如$for0$
        /// </summary>
        private const string FormulaTag = "$for{0}$";
        /// <summary>
        /// 下划线标签
        /// </summary>
        private const string UnderlineTag = "<u>{0}</u>";
        /// <summary>
        /// 下划线标签
        /// </summary>
        private const string UnderlineDump = "</u><u>";
        /// <summary>
        /// 字典
        /// </summary>
        private const string WordDic = "\\WordAnalyse\\";
        /// <summary>
        /// 图片标签 例如$img0$
        /// </summary>
        public const string ImgTagReg = @"\$img\d+\$";

        /// <summary>
        /// 公式标签 例如$for0$
        /// </summary>
        public const string FormulaTagReg = @"\$for\d+\$";
        /// <summary>
        /// 下划线空格标记
        /// </summary>
        public const string Space = "[_]";
        /// <summary>
        /// 下划线空格标记改
        /// </summary>
        public const string SpaceFlag = "#BLANK#";
        /// <summary>
        /// 表格模板
        /// </summary>
        private const string TableTemplate = "<table>{0}</table><br/>";
        /// <summary>
        /// 表格行
        /// </summary>
        private const string TableRow = "<tr>{0}</tr>";
        /// <summary>
        /// 表格列
        /// </summary>
        private const string TableCol = "<td>{0}</td>";
        /// <summary>
        /// 回调
        /// </summary>
        Action<List<Question>, bool> CallbackAction;

        /// <summary>
        /// 创建一个新的后台线程
        /// </summary>
        private BackgroundWorker _backgroundWorker;

        /// <summary>
        /// 试题分析
        /// </summary>
        /// <param name="path">word文档路径</param>
        /// <param name="bar">进度条</param>
        /// <param name="lblMsg">当前操作</param>
        /// <param name="callBack">回调函数</param>
        public void Analyse(string path, System.Windows.Controls.ProgressBar bar, Label lblMsg, Action<List<Question>, bool> callBack)
        {
            // SetProcess, Write and WriteProcess dereference these controls from the worker
            // thread, so they must be stored before the worker starts.
            _bar = bar;
            _lblMsg = lblMsg;
            // ImgList and SpaceList are cleared per document so $img0$ starts again. The static Replace* helpers
            // read these dictionaries, so they must run after this analysis and before the next
            // one.
            ImgList.Clear();
            SpaceList.Clear();
            // Both RunWorkerCompleted and CancelAnalyse invoke this callback, each passing the
            // current _questionList and _isCancel.
            CallbackAction = callBack;
            // A fresh worker per call. WorkerSupportsCancellation must be true or CancelAsync in
            // CancelAnalyse throws InvalidOperationException. DoWork never reads
            // CancellationPending; cancellation is seen only through the _isCancel checks.
            _backgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
            //正在工作
            _backgroundWorker.DoWork += BgWorkerOnDoWork;
            //完成工作
            _backgroundWorker.RunWorkerCompleted += BackgroundWorkerOnRunWorkerCompleted;
            //执行方法
            _backgroundWorker.RunWorkerAsync(path);            
        }

        /// <summary>
        /// Raised when DoWork returns, including after a caught failure. _questionList may then be
        /// null or empty, or it may come from the add-in route.
        /// </summary>
        private void BackgroundWorkerOnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            //回调
            if (CallbackAction != null)
            {
                CallbackAction(_questionList, _isCancel);
            }
        }

        /// <summary>
        /// 正在工作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        private void BgWorkerOnDoWork(object sender, DoWorkEventArgs arg)
        {
            // Start time for the elapsed minutes and seconds shown in the completion message.
            DateTime start = DateTime.Now;
            try
            {
                string path = arg.Argument as string;
                Start(path);                
            }
            catch (Exception e1)
            {
                // Any exception escaping Start shows the failure text at 100% and pauses three
                // seconds so it can be read before the finally block overwrites the message.
                SetProcess(LanguageFactory.LanguageKeys.QuestionImport_FailedtoAnalyzeDoc, 100);
                Log.Write(Log.LogType.Error, "word文档分析失败 异常信息为：" + e1);
                Thread.Sleep(3000);
            }
            finally
            {
                // The finally block runs for success, failure, empty documents and cancellation
                // alike. It releases Word, writes the text log and reports completion.
                SetProcess(LanguageFactory.LanguageKeys.QuestionImport_ReleasingRes, 70);
                //释放资源
                if (_wordApp != null)
                {
                    try
                    {
                        // Errors while releasing Word are only logged, so a broken COM connection
                        // does not stop the completion steps below.
                        _wordApp.Dispose();
                        _wordApp = null;
                    }
                    catch (Exception e2)
                    {
                        Log.Write(Log.LogType.Error, "word资源释放失败：" + e2);
                    }
                }

                // The flattened text is written to <temp>\WordAnalyse\<_fileName>.txt, next to the
                // copied document. This happens only when the Word route produced text and the run
                // was not cancelled.
                if (!string.IsNullOrEmpty(_resultData) && !_isCancel)
                {
                    SetProcess(LanguageFactory.LanguageKeys.QuestionImport_BeginWriteLog, 72);
                    //输出_resultData到临时文件
                    System.IO.StreamWriter writer = new System.IO.StreamWriter(SystemConstValue.TEMP_DATA_PATH + WordDic + _fileName + ".txt");
                    writer.Write(_resultData);
                    writer.Close();
                }

                //总体分析
                bool isNull = (_questionList == null || _questionList.Count < 1);
                // ts.Minutes and ts.Seconds are the TimeSpan components, not totals. For example,
                // 90 seconds shows as 1 minute 30 seconds.
                var ts = DateTime.Now - start;
                string msg = string.Format(LanguageFactory.LanguageKeys.QuestionImport_CompleteAnalyzeDoc,
                    ts.Minutes, ts.Seconds);
                Log.Write(Log.LogType.Info, msg, "试题导入完成：");
                // With no questions the bar ends at 100. Otherwise it goes to 73 and then 75, and
                // the callback runs after that.
                SetProcess(msg, isNull ? 100 : 73);
                // Short pause so the completion message stays visible before the next update.
                Thread.Sleep(500);
                if (!isNull)
                {
                    SetProcess(LanguageFactory.LanguageKeys.QuestionImport_PreparingDisplayQuestions, 75);
                }
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        public void CancelAnalyse()
        {
            // Set first so the checks in Start and the per-item loops in AnalyseImage and
            // AnalyseFormula stop at their next check.
            _isCancel = true;
            // CancelAsync only raises CancellationPending, which DoWork does not read. The worker
            // still runs to its finally block and raises RunWorkerCompleted.
            _backgroundWorker.CancelAsync();
            //如果还在运行则释放
            if (_wordApp != null)
            {
                try
                {
                    // Word may be released here or in the worker's finally block. Setting _wordApp
                    // to null lets whichever runs later skip the release.
                    _wordApp.Dispose();
                    _wordApp = null;
                }
                catch (Exception e1)
                {
                    Log.Write(Log.LogType.Error, "word资源释放失败：" + e1);
                }
            }

            if (CallbackAction != null)
            {
                // Fires right away with _isCancel true, without waiting for the worker to finish.
                CallbackAction(_questionList, _isCancel);
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// 开始
        /// </summary>
        /// <param name="path">word文档路径</param>
        private void Start(string path)
        {
            // Unique per run: the source name without extension plus a millisecond timestamp, e.g.
            // exam_<yyyyMMddHHmmssfff>. The same base name is used for the copied document and the
            // result text file.
            _fileName = FileUtils.GetFileNameNoneExt(path) + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff");

            SetProcess(LanguageFactory.LanguageKeys.QuestionImport_CheckingTemporaryDic, 2);
            // All later temp output goes here: the document copy, captured images, and the HTML
            // exports of equations.
            if (!Directory.Exists(SystemConstValue.TEMP_DATA_PATH + WordDic))
            {
                Directory.CreateDirectory(SystemConstValue.TEMP_DATA_PATH + WordDic);
            }

            SetProcess(LanguageFactory.LanguageKeys.QuestionImport_CopyDoc, 5);
            // The copy keeps the source extension so Word and the add-in converter see the same
            // file type.
            string tempDocPath = SystemConstValue.TEMP_DATA_PATH + WordDic + _fileName + FileUtils.GetFileExt(path);
            //拷贝文档到临时文件夹，不对源文档操作
            File.Copy(path, tempDocPath);

            // First cancel point. Returning here leaves _questionList untouched and Word not yet
            // started.
            if (_isCancel)
            {
                return;
            }
            //插件识别文档优先处理
            if (HasFormatedByOfficeAddin(tempDocPath, this))
            {
                // The add-in converter already filled _questionList, so Word is never started and
                // _resultData stays as it was.
                return;
            }


            SetProcess(LanguageFactory.LanguageKeys.QuestionImport_StartingTheWord, 7);
            // Word runs hidden. This instance is released in BgWorkerOnDoWork's finally block or
            // by CancelAnalyse.
            _wordApp = new MSWord();
            _wordApp.Application.Visible = false;

            if (_isCancel)
            {
                return;
            }

            // On a failed open, the message is shown at 100% and Start returns with no questions.
            if (_wordApp.Open(tempDocPath) == false)
            {
                SetProcess(LanguageFactory.LanguageKeys.QuestionImport_FailToOpenDoc, 100);
                Thread.Sleep(3000);
                return;
            }

            // _content is the whole document range. Every pass below reads and rewrites it, so
            // each pass sees the changes of the earlier ones.
            _content = _wordApp.Document.Content;
            // A document with only whitespace ends the run after showing the empty-document
            // message.
            if (_content.Text.Trim().Length < 1)
            {
                SetProcess(LanguageFactory.LanguageKeys.QuestionImport_DocIsEmpty, 100);
                Thread.Sleep(3000);
                return;
            }
            if (_isCancel)
            {
                return;
            }

            //文档预处理
            SetProcess(LanguageFactory.LanguageKeys.QuestionImport_Preformattingthedocument, 10);
            // Runs on the opened document before any table, equation or picture is replaced.
            WordPrepareHandler prepareHandler = new WordPrepareHandler();
            prepareHandler.Start(_wordApp);

            if (_isCancel)
            {
                return;
            }
            //表格分析
            SetProcess(LanguageFactory.LanguageKeys.QuestionImport_AnalyzingTable, 20);
            // Tables go first. Pictures, equations and fields inside simple tables are handled
            // cell by cell, and each table is then replaced by HTML text or an $imgN$ picture tag.
            // The later document-wide passes therefore do not meet those objects again inside
            // tables.
            AnalyseTable();

            if (_isCancel)
            {
                return;
            }
            //公式分析
            SetProcess(LanguageFactory.LanguageKeys.QuestionImport_AnalyzingFormula, 25);
            // Each equation is rendered to an image and replaced by $forN$ text. Equation fields
            // are handled next by AnalyseField the same way.
            AnalyseFormula();

            if(_isCancel)
            {
                return;
            }

            //公式域
            AnalyseField();
            //图片分析
            SetProcess(LanguageFactory.LanguageKeys.QuestionImport_AnalyzingPictures, 33);
            // The remaining inline pictures are captured to PNG and replaced by $imgN$ text.
            AnalyseImage();
            if (_isCancel)
            {
                return;
            }

            //文本格式分析
            SetProcess(LanguageFactory.LanguageKeys.QuestionImport_Analyzingthetextformat, 40);
            // Underline formatting is lost once the text is read as a string, so it must become
            // <u> markup and #__# markers before AnalyseLast.
            AnalyseUnderline();

            //内容收集
            SetProcess(LanguageFactory.LanguageKeys.QuestionImport_Dealingwithspecialsymbols, 42);
            // From here on the work is on a string; the Word document is no longer changed.
            _resultData = AnalyseLast();
            if (_isCancel)
            {
                return;
            }

            SetProcess(LanguageFactory.LanguageKeys.QuestionImport_Obtainingblanksofthegapfillingquestion, 44);
            // Bracketed and #-wrapped blanks become $[_]N$ tags recorded in SpaceList.
            _resultData = AnalyseSpace(_resultData);

            if(_isCancel)
            {
                return;
            }

            //试题分析
            SetProcess(LanguageFactory.LanguageKeys.QuestionImport_Analyzingquestions, 50);
            TextAnalyseManager textManager = new TextAnalyseManager();
            // TextAnalyseManager splits the tagged text into questions through the out parameter.
            // The tags stay in the question text until the static Replace* helpers expand them.
            textManager.Analyse(_resultData, out _questionList);

            //解析出来的试题数量为0
            if (_questionList == null || _questionList.Count < 1)
            {
                // Zero parsed questions only shows a message. The callback still receives the
                // empty or null list.
                SetProcess(LanguageFactory.LanguageKeys.QuestionImport_NoAnalyzingquestions, 100);
                Thread.Sleep(3000);
            }
        }

        /// <summary>
        /// 插件识别文档
        /// 
        /// </summary>
        /// <param name="path"></param>
        /// <param name="statusInfo">状态信息</param>
        /// <returns></returns>
        private bool HasFormatedByOfficeAddin(string path, IStatusInformation statusInfo)
        {
            // The converter's output directory is set to the temp root before processing.
            ConfXml.OutPutDir = SystemConstValue.TEMP_DATA_PATH + "\\";
            // A null dictionary means the converter did not handle the document, so the method
            // returns false and the Word route runs. Passing this lets the converter report
            // progress through Write, WriteProcess and WriteMsgWithProcess.
            Dictionary<string, string> dict = new DocxToQuestionService().Process(path, statusInfo);
            if (dict != null)
            {
                //dict不为空,解析一下试题格式
                _questionList = Convert2QuestionService.Start(dict);
                //若未解析出试题则回到正常模式导入
                if (_questionList == null || _questionList.Count < 1)
                {
                    // The converter handled the file but no questions were parsed. The user is
                    // told the import falls back to the Word route, and false is returned.
                    SetProcess(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("QuestionImport_ReplaceImportMode"), 7);                    
                }
                else
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 替换下划线
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private string AnalyseSpace(string content)
        {
            // Receives the text built by AnalyseLast. Null or empty gives an empty string.
            if (string.IsNullOrEmpty(content))
            {
                return string.Empty;
            }
            // After this step, any "[_]" left in the text comes from SpaceTag, so existing text
            // cannot read like a $[_]N$ tag. The full-width version has one underscore, so the
            // blank regex below does not match it.
            content = content.Replace(Space, "［_］");
            //去除不可见字符
            content = content.Replace('\u00A0', ' ');
            // Ideographic spaces, tabs and vertical tabs are folded into ASCII spaces before
            // blanks are matched.
            content = content.Replace('\u3000', ' ');
            content = content.Replace('\t', ' ');
            content = content.Replace('\u000B', ' ');
            //(＿＿＿) (___) [＿＿_] [＿＿＿] 【＿＿＿】
            Regex reg = new Regex(@"[(（\[［【][ \u3000_＿]{3,}[）)\]］】]|[#][_＿]+[#]", RegexOptions.IgnoreCase);
            // Blanks are an opening bracket (ASCII, full-width or 【), three or more spaces or
            // underscores, and a closing bracket; or #underscores# from AnalyseSpaceUnderline.
            // signAndTags makes identical blank text share a single tag.
            Dictionary<string, string> signAndTags = new Dictionary<string, string>();
            // index grows for every match, repeats included, so tag numbers can skip.
            // "(___)a(___)b[___]" gives $[_]0$ for both "(___)" and $[_]2$ for "[___]". The match
            // list is taken from the original string, so reassigning content does not affect it.
            int index = 0;
            foreach (Match m in reg.Matches(content))
            {
                string oldValue = m.Groups[0].Value;
                if (!signAndTags.ContainsKey(oldValue))
                {
                    string tag = string.Format(SpaceTag, index);
                    signAndTags.Add(oldValue, tag);
                    // SpaceList is static and was cleared by Analyse, so within one run each tag
                    // number is stored once, with the first blank text seen.
                    if (!SpaceList.ContainsKey(tag))
                    {
                        SpaceList.Add(tag, oldValue);
                    }
                    // Every occurrence of this blank text is replaced at once, which is why later
                    // identical matches only advance index.
                    content = content.Replace(oldValue, tag);
                }
                index++;
            }
            return content;
        }
        /// <summary>
        /// 表格分析
        /// </summary>
        private void AnalyseTable()
        {
            // A document without tables skips the dispatcher round trip.
            if (_content.Tables == null || _content.Tables.Count < 1)
            {
                return;
            }
            
            // BeginInvoke(...).Wait() runs the loop on the UI thread and blocks the worker until
            // it ends. The Clipboard calls in ProcessTable need an STA thread, which the UI thread
            // is and a BackgroundWorker thread is not.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // An exception escaping ProcessTable's own handling ends the loop for the
                    // remaining tables and is only logged.
                    foreach (Table table in _content.Tables)
                    {
                        if (table == null)
                        {
                            continue;
                        }
                        ProcessTable(table);
                    }
                }
                catch (Exception e)
                {
                    Log.Write(Log.LogType.Error, "word表格分析失败 异常信息为：" + e);
                }
            })).Wait();
        }

        /// <summary>
        /// 图片分析
        /// </summary>
        private void AnalyseImage()
        {
            // Same dispatcher pattern as AnalyseTable, because ProcessInlineShape copies through
            // the clipboard.
            if (_content.InlineShapes == null || _content.InlineShapes.Count < 1)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // cur is a double so cur / totalCount is fractional. For example, shape 3 of 4
                    // reports 33 + 8 × 0.75 = 39, and the bar moves from 33 toward 41.
                    double cur = 1;
                    int totalCount = _content.InlineShapes.Count;
                    foreach (InlineShape shape in _content.InlineShapes)
                    {
                        if (_isCancel)
                        {
                            break;
                        }

                        // cur counts before the null check, so skipped entries still advance the
                        // bar.
                        SetProcess(string.Format(LanguageFactory.LanguageKeys.QuestionImport_AnalyzingPictures + "( {0}/{1} )...", cur, totalCount), 33 + 8 * (cur / totalCount));
                        cur++;
                        if (shape == null)
                        {
                            continue;
                        }
                        ProcessInlineShape(shape);
                    }
                }
                catch (Exception e)
                {
                    Log.Write(Log.LogType.Error, "word图片分析失败 异常信息为：" + e);
                }
            })).Wait();
        }

        /// <summary>
        /// 公式分析
        /// </summary>
        private void AnalyseFormula()
        {
            // Nothing to render when the document has no equations.
            if (_content.OMaths == null || _content.OMaths.Count <= 0)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // These are ints, so cur / totalCount is integer division. With 4 equations
                    // the bar reads 25 for the first three and 33 on the last.
                    int cur = 1, totalCount = _content.OMaths.Count;
                    foreach (OMath mmath in _content.OMaths)
                    {
                        if (_isCancel)
                        {
                            break;
                        }
                        SetProcess(string.Format(LanguageFactory.LanguageKeys.QuestionImport_AnalyzingFormula + "( {0}/{1} )...", cur, totalCount), 25 + 8 * (cur / totalCount));
                        cur++;
                        if (mmath == null)
                        {
                            continue;
                        }
                        ProcessOMath(mmath);
                    }
                }
                catch (Exception e)
                {
                    Log.Write(Log.LogType.Error, "word公式分析失败 异常信息为：" + e);
                }
            })).Wait();
        }

        /// <summary>
        /// 公式域分析
        /// </summary>
        private void AnalyseField()
        {
            // Fields are checked as a whole here. ProcessField itself skips any field whose code
            // has no "eq".
            if (_content.Fields == null || _content.Fields.Count <= 0)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // ToList takes a snapshot because ProcessField replaces each field's range
                    // with text while the loop runs.
                    foreach (Field field in _content.Fields.ToList())
                    {
                        if (field == null)
                        {
                            continue;
                        }
                        ProcessField(field);
                    }
                }
                catch (Exception e)
                {
                    Log.Write(Log.LogType.Error, "word公式域分析失败 异常信息为：" + e);
                }
            })).Wait();
        }

        /// <summary>
        /// 最后的处理
        /// </summary>
        /// <returns></returns>
        private string AnalyseLast()
        {
            // By now tables, equations, fields and pictures are plain tag text inside the
            // document. \r and \n each become <br/>, so a "\r\n" pair would give two.
            string resultData = _content.Text;
            resultData = Regex.Replace(resultData, @"\r", Br);
            resultData = Regex.Replace(resultData, @"\n", Br);
            //拿掉所有无关字符
            resultData = Fonts.Aggregate(resultData, (current, strFont) => current.Replace("<font family=\"" + strFont + "\"></font>", ""));
            //替换制表符为空格,因为wps打开会保留TAB制表符\t
            resultData = resultData.Replace("\t", " ");
            //过滤掉wps打开会保留的制表符
            resultData = resultData.Replace("\a", "");
            // Control characters left in Word text are stripped.
            resultData = resultData.Replace("\b", "");
            resultData = resultData.Replace("\f", "");
            // \v is Word's manual line break character, so it becomes a <br/> like a paragraph
            // end.
            resultData = resultData.Replace("\v", Br);
            return resultData;
        }


        /// <summary>
        /// 下划线处理器
        /// </summary>
        private void AnalyseUnderline()
        {
            // Selecting the whole content makes Find start at the beginning. The ninth Execute
            // argument is Format, so the search matches single-underlined runs by formatting.
            _content.Select();
            Selection selection = _wordApp.Application.Selection;
            selection.Find.ClearFormatting();
            selection.Find.Format = true;
            selection.Find.Forward = true;
            selection.Find.MatchWildcards = true;
            //正则表达式为真
            selection.Find.Font.Underline = WdUnderline.wdUnderlineSingle;
            while (selection.Find.Execute(MSWord.missValue, MSWord.missValue, MSWord.missValue,
                MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue,
                MSWord.trueValue, MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue,
                MSWord.missValue, MSWord.missValue))
            {
                Range range = selection.Range;
                // Double-check that the found range really carries underline before rewriting it.
                if (range.Font.Underline != WdUnderline.wdUnderlineNone)
                {
                    //去除空TAG:全是空格就不加TAG
                    if (!range.Text.All(o => o == ' ' || o == '\u3000'))
                    {
                        //去掉下划线，重新使用标题处理
                        range.Font.Underline = WdUnderline.wdUnderlineNone;
                        // Wrapping the text in <u>…</u> keeps the underline in the plain text.
                        // Removing the formatting stops the same run from being found again.
                        // Collapsing to the end and selecting moves the next search past it. Runs
                        // of only spaces keep their underline and are handled by
                        // AnalyseSpaceUnderline.
                        range.Text = string.Format(UnderlineTag,range.Text);
                        range.Collapse(WdCollapseDirection.wdCollapseEnd);
                        range.Select();
                    }
                }
            }

            //处理下划线中空格的情况
            AnalyseSpaceUnderline();

            // Adjacent underlined runs produce "</u><u>", so this replace-all merges them.
            // "<u>ab</u><u>cd</u>" becomes "<u>abcd</u>".
            _content.Select();
            selection = _wordApp.Application.Selection;
            selection.Find.ClearFormatting();
            selection.Find.Format = true;
            selection.Find.Forward = true;
            selection.Find.MatchWildcards = false;
            selection.Find.Text = UnderlineDump;
            selection.Find.Replacement.Text = "";
            // The eleventh argument is Replace, so wdReplaceAll deletes every "</u><u>" in one
            // call.
            selection.Find.Execute(MSWord.missValue, MSWord.missValue, MSWord.missValue,
                MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue,
                MSWord.trueValue, MSWord.missValue, WdReplace.wdReplaceAll, MSWord.missValue, MSWord.missValue,
                MSWord.missValue, MSWord.missValue);
        }

        /// <summary>
        /// 下划线内带空格处理器
        /// </summary>
        private void AnalyseSpaceUnderline()
        {
            // Finds underlined runs of exactly three ASCII or ideographic spaces, using Word
            // wildcard syntax.
            _content.Select();
            Selection selection = _wordApp.Application.Selection;
            selection.Find.ClearFormatting();
            selection.Find.Format = true;
            selection.Find.Forward = true;
            selection.Find.MatchWildcards = true;
            //分析下划线
            selection.Find.Font.Underline = WdUnderline.wdUnderlineSingle;
            // Each three-space chunk becomes "__". Six underlined spaces match twice and give
            // "____".
            selection.Find.Text = "[ \u3000]{3}";
            while (selection.Find.Execute(MSWord.missValue, MSWord.missValue, MSWord.missValue,
                MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue,
                MSWord.trueValue, MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue,
                MSWord.missValue, MSWord.missValue))
            {
                Range range = selection.Range;
                if (range.Font.Underline != WdUnderline.wdUnderlineNone)
                {
                    // The underline is removed and the range collapsed so the loop moves on and
                    // does not match the replaced text again.
                    range.Text = "__";
                    //去掉下划线，重新使用标题处理
                    range.Font.Underline = WdUnderline.wdUnderlineNone;
                    range.Collapse(WdCollapseDirection.wdCollapseEnd);
                    range.Select();
                }
            }

            _content.Select();
            selection = _wordApp.Application.Selection;
            selection.Find.ClearFormatting();
            selection.Find.Format = true;
            selection.Find.Forward = true;
            selection.Find.MatchWildcards = true;
            // Every run of two or more ASCII or full-width underscores in the document is wrapped
            // in #, since ^& stands for the found text. "____" becomes "#____#", which
            // AnalyseSpace tags as a blank and MatchEvaluatorRemoveTrim unwraps later.
            selection.Find.Text = "[_＿]{2,}";
            selection.Find.Replacement.Text = "#^&#";
            selection.Find.Execute(MSWord.missValue, MSWord.missValue, MSWord.missValue,
                MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue,
                MSWord.trueValue, MSWord.missValue, WdReplace.wdReplaceAll, MSWord.missValue, MSWord.missValue,
                MSWord.missValue, MSWord.missValue);
        }

        /// <summary>
        /// 加入列表
        /// </summary>
        /// <param name="strImageFile">原图路径</param>
        /// <param name="newImageFile">新图路径</param>
        /// <param name="iWidth">图片宽度</param>
        /// <param name="iHeight">图片高度</param>
        /// <param name="bFormula">是否为公式</param>
        /// <param name="bThumbnail">是否制作略缩图</param>
        private int AddToImageList(string strImageFile, string newImageFile, ref int iWidth, ref int iHeight, bool bFormula = false, bool bThumbnail = true)
        {
            // The thumbnail is made at the already adjusted pixel size. Otherwise the file is
            // copied unchanged, as equation images are.
            if (bThumbnail)
            {
                ImageUtils.MakeThumbnail(strImageFile, newImageFile, iWidth, iHeight, "HW", ".png");
            }
            else
            {
                FileUtils.Copy(strImageFile, newImageFile);
            }
            // The values written back through ref, and into the img tag, are the
            // PixelConvertMillimetre results, not pixels.
            iWidth = (int)ImageSizeUtils.PixelConvertMillimetre(iWidth);
            iHeight = (int)ImageSizeUtils.PixelConvertMillimetre(iHeight);

            if (bFormula)
            {
                // The tag number is the count before adding, so numbers follow insertion order,
                // e.g. the third formula gets $for2$. Analyse clears ImgList but not FormulaList,
                // so formula numbers keep growing across documents.
                int n = FormulaList.Count;
                string tag = string.Format(FormulaTag, n);
                string img = string.Format(ForImg, newImageFile, iWidth, iHeight);
                FormulaList.Add(tag, img);
                return n;
            }

            // Same numbering for pictures: the first picture after Analyse clears ImgList gets
            // $img0$.
            int num = ImgList.Count;
            string tag_ = string.Format(ImgTag, num);
            string img_ = string.Format(Img, newImageFile, iWidth, iHeight);
            ImgList.Add(tag_, img_);
            return num;
        }

        /// <summary>
        /// 去掉表格里面的上下标标签
        /// </summary>
        /// <param name="table"></param>
        private void DeleteSubSupInTable(Table table)
        {
            // Runs only for tables that are captured as pictures. In wildcard mode "\<" and "\>"
            // match literal angle brackets, so this removes "<sub>" and "<sup>" text, keeping it
            // out of the image.
            table.Select();
            Selection selection = _wordApp.Application.Selection;
            selection.Find.ClearFormatting();
            selection.Find.Format = true;
            selection.Find.Forward = true;
            selection.Find.MatchWildcards = true;
            selection.Find.Text = "\\<su[bp]\\>";
            while (selection.Find.Execute(MSWord.missValue, MSWord.missValue, MSWord.missValue,
                MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue,
                MSWord.trueValue, MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue,
                MSWord.missValue, MSWord.missValue))
            {
                Range range = selection.Range;
                // Emptying the range and selecting it lets the next Execute continue from that
                // point.
                range.Text = "";
                range.Select();
            }

            // Second pass removes the closing "</sub>" and "</sup>" markup the same way.
            table.Select();
            selection = _wordApp.Application.Selection;
            selection.Find.ClearFormatting();
            selection.Find.Format = true;
            selection.Find.Forward = true;
            selection.Find.MatchWildcards = true;
            // Again "\<" and "\>" are literal brackets, here around the closing markup.
            selection.Find.Text = "\\</su[bp]\\>";

            while (selection.Find.Execute(MSWord.missValue, MSWord.missValue, MSWord.missValue,
                MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue,
                MSWord.trueValue, MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue,
                MSWord.missValue, MSWord.missValue))
            {
                Range range = selection.Range;
                range.Text = "";
                range.Select();
            }
        }

        /// <summary>
        /// 建立表格内容
        /// </summary>
        /// <param name="table"></param>
        private string GenerateTableContent(Table table)
        {
            // Called only for simple tables. A 2×2 table gives
            // "<table><tr><td>…</td><td>…</td></tr><tr>…</tr></table><br/>".
            try
            {
                Rows rows = table.Rows;
                StringBuilder sb = new StringBuilder();
                foreach (Row row in rows)
                {
                    StringBuilder sb_ = new StringBuilder();
                    foreach (Cell cell in row.Cells)
                    {
                        // ProcessRichContentInSelection works on the application Selection, so
                        // each cell is selected first. Its pictures, equations and fields become
                        // tags before the cell text is read.
                        cell.Range.Select();
                        ProcessRichContentInSelection();
                        // The cell text still ends with Word's end-of-cell characters. AnalyseLast
                        // later turns the \r into <br/> and drops the \a.
                        string td = string.Format(TableCol, cell.Range.Text);
                        sb_.Append(td);
                    }
                    string tr = string.Format(TableRow, sb_.ToString());
                    sb.Append(tr);
                }
                return string.Format(TableTemplate, sb.ToString());
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, "word表格内容分析失败 异常信息为：" + e);
                // On failure an empty string is returned. ProcessTable then inserts nothing and
                // still deletes the table.
                return string.Empty;
            }
        }

        /// <summary>
        /// 根据试题窗口的限制
        /// </summary>
        /// <param name="iWidth"></param>
        /// <param name="iHeight"></param>
        private void AdjustImageSize(ref int iWidth, ref int iHeight)
        {
            // Non-positive sizes are left unchanged.
            if (iWidth <= 0 || iHeight <= 0)
            {
                return;
            }
            // Caps the longer side at 500, keeps the ratio and floors the other side. 800×400
            // gives rate 1.6 and 500×250; 300×1000 gives rate 2 and 150×500. Squares take the
            // width branch.
            if (iWidth < iHeight)
            {
                if (iHeight > 500)
                {
                    float rate = iHeight / 500f;
                    iHeight = 500;
                    iWidth = (int)Math.Floor(iWidth / rate);
                }
            }
            else
            {
                if (iWidth > 500)
                {
                    float rate = iWidth / 500f;
                    iWidth = 500;
                    iHeight = (int)Math.Floor(iHeight / rate);
                }
            }
        }

        /// <summary>
        /// 为单元格选区处理图片，公式
        /// </summary>
        private void ProcessRichContentInSelection()
        {
            // Runs the same per-object handlers as the document-wide passes, limited to the
            // current selection, which is one table cell here.
            Selection selection = _wordApp.Application.Selection;
            foreach (InlineShape shape in selection.InlineShapes)
            {
                ProcessInlineShape(shape);
            }
            foreach (OMath mmath in selection.OMaths)
            {
                ProcessOMath(mmath);
            }
            // The field list is snapshotted because ProcessField replaces each field's range.
            foreach (Field field in selection.Fields.ToList())
            {
                ProcessField(field);
            }
        }

        /// <summary>
        /// 处理图片
        /// </summary>
        /// <param name="shape"></param>
        private void ProcessInlineShape(InlineShape shape)
        {
            try
            {
                string imgDic = SystemConstValue.TEMP_DATA_PATH + WordDic;
                // Clearing first makes ContainsImage below reflect this shape's copy only.
                Clipboard.Clear();
                shape.Range.Copy();



                // Two names: the raw capture, which is deleted afterwards, and the final file
                // referenced by the img tag.
                string strImageFile = string.Format("{0}{1}_.png", imgDic, Guid.NewGuid().ToString());
                string newImageFile = string.Format("{0}{1}_.png", imgDic, Guid.NewGuid().ToString());

                Image image;
                //获取图片的长和宽（ShapeRange的Height和Width单位为磅）
                int iWidth = Convert.ToInt16(shape.Width / 0.75 * VisualHelper.SystemDpiSize);
                int iHeight = Convert.ToInt16(shape.Height / 0.75 * VisualHelper.SystemDpiSize);

                //如果剪贴板已存在图片格式数据，则读取图片保存到临时文件夹
                if (Clipboard.ContainsImage())
                {
                    // Clipboard.GetImage can return null. In that case no file is saved and no tag
                    // replaces the shape.
                    image = Clipboard.GetImage();
                    if (image != null)
                    {
                        image.Save(strImageFile, ImageFormat.Png);
                    }
                }
                else
                {
                    //否则取EmfMetafile格式数据用Graphics保存为png格式
                    MemoryStream ms = new MemoryStream((byte[])shape.Range.EnhMetaFileBits);
                    // Fallback: the enhanced metafile bytes are drawn unscaled at the origin onto
                    // a bitmap of the computed pixel size.
                    image = Image.FromStream(ms);
                    Bitmap bmp = new Bitmap(iWidth, iHeight);
                    Graphics g = Graphics.FromImage(bmp);
                    g.DrawImageUnscaled(image, 0, 0);
                    bmp.Save(strImageFile, ImageFormat.Png);
                    ms.Close();
                    ms.Dispose();
                    g.Dispose();
                }
                // Only a captured image leads to a tag. The raw file is resized into newImageFile
                // by AddToImageList.
                if (image != null)
                {
                    AdjustImageSize(ref iWidth, ref iHeight);
                    int num = AddToImageList(strImageFile, newImageFile, ref iWidth, ref iHeight);
                    // Assigning Range.Text replaces the picture itself with the $imgN$ text.
                    shape.Range.Text = string.Format(ImgTag, num);
                    // Only the raw capture is deleted; the img tag points at newImageFile.
                    File.Delete(strImageFile);
                }

                Clipboard.Clear();//最后关闭应用程序画板数据
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, "word图片分析失败 异常信息为：" + e);
            }
        }

        /// <summary>
        /// 处理公式
        /// </summary>
        /// <param name="mmath"></param>
        private void ProcessOMath(OMath mmath)
        {
            try
            {
                string wordDic = SystemConstValue.TEMP_DATA_PATH + WordDic;
                // The equation is copied into a new scratch document and built up so Word renders
                // it.
                Clipboard.Clear();
                mmath.Range.Copy();
                Document doc = _wordApp.Application.Documents.Add();
                Range range = doc.Range();
                range.PasteSpecial();
                doc.OMaths.Add(range);
                // BuildUp turns the pasted content into built-up Office math.
                doc.OMaths.BuildUp();
                string key = Guid.NewGuid().ToString();
                // Saving the scratch document as HTML makes Word write image files.
                // GetImageFromFiles reads them from the folder "<key>.files"; a missing folder
                // throws and is logged below.
                doc.SaveAs(wordDic + key + ".htm", WdSaveFormat.wdFormatHTML);
                doc.Close(falseValue, missValue, missValue);
                string originImage = GetImageFromFiles(wordDic + key + ".files");
                if (string.IsNullOrEmpty(originImage))
                {
                    // No rendered image means the equation stays in the document untouched.
                    return;
                }
                Image image = Image.FromFile(originImage);

                int iWidth = image.Width;
                int iHeight = image.Height;
                AdjustImageSize(ref iWidth, ref iHeight);
                string newImageFile = string.Format("{0}{1}_.png", wordDic, Guid.NewGuid().ToString());
                // bThumbnail is false, so the rendered image is copied as is. The adjusted size
                // only sets the tag's Width and Height.
                int num = AddToImageList(originImage, newImageFile, ref iWidth, ref iHeight, true, false);
                string tag = string.Format(FormulaTag, num);
                // The tag text replaces the equation. ConvertToNormalText then makes the result
                // ordinary text, so it is read as $forN$ later.
                mmath.Range.Text = tag;
                mmath.ConvertToNormalText();
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, "word公式分析失败 异常信息为：" + e);
            }
        }

        /// <summary>
        /// 处理域公式
        /// </summary>
        /// <param name="field"></param>
        private void ProcessField(Field field)
        {
            try
            {
                string wordDic = SystemConstValue.TEMP_DATA_PATH + WordDic;
                // Field code text passes through ReplaceUnknowChars first. The ordinal "eq" search
                // is case-sensitive, so codes without a lowercase "eq" are left alone.
                string strEq = field.Code.Text;
                strEq = ReplaceUnknowChars(strEq);
                string eq = strEq.Trim(' ');
                int eqIdx = eq.IndexOf("eq", StringComparison.Ordinal);
                if (eqIdx < 0)
                {
                    return;
                }

                // Removing "\eq" and "\o" and cutting at the first backslash keeps only the
                // switches. " eq \f(1,2) " gives "\f(1,2)".
                eq = eq.Replace(@"\eq", "");
                eq = eq.Replace(@"\o", "");
                int idx = eq.IndexOf('\\');
                if (idx < 0)
                {
                    return;
                }
                eq = eq.Substring(idx);

                // A letter followed by a digit from 2 to 9 becomes a power: "x2" becomes "x^2".
                // For "sin2x" this gives "sin^2x", and the replacements below turn it back into
                // "sin2x".
                Regex reg = new Regex("[a-zA-Z][2-9]");
                eq = reg.Replace(eq, MatchEvaluatorFactorial);

                eq = eq.Replace(@"sin^",@"sin");
                eq = eq.Replace(@"cos^", @"cos");
                eq = eq.Replace(@"tan^", @"tan");
                eq = eq.Replace(@"cot^", @"cot");
                eq = eq.Replace(@"sec^", @"sec");
                eq = eq.Replace(@"csc^", @"csc");


                // Only squares and cubes after a closing parenthesis become powers: ")2" becomes
                // ")^2".
                eq = eq.Replace(@")2",@")^2");
                eq = eq.Replace(@")3", @")^3");


                Document doc = _wordApp.Application.Documents.Add();
                Range range = doc.Range();
                // The text is built up by OMaths.BuildUp, so RecursionConvert's output is treated
                // as linear math text. The rest follows ProcessOMath: export to HTML, pick the
                // image, register it as a formula.
                range.Text = EquationFieldConverter.RecursionConvert(eq);
                doc.OMaths.Add(range);
                doc.OMaths.BuildUp();

                string key = Guid.NewGuid().ToString();
                doc.SaveAs(wordDic + key + ".htm", WdSaveFormat.wdFormatHTML);
                doc.Close(falseValue, missValue, missValue);

                string strImageFile = GetImageFromFiles(wordDic + key + ".files");
                if (string.IsNullOrEmpty(strImageFile))
                {
                    return;
                }
                Image image = Image.FromFile(strImageFile);

                int iWidth = image.Width;
                int iHeight = image.Height;

                AdjustImageSize(ref iWidth, ref iHeight);
                string newImageFile = string.Format("{0}{1}_.png", wordDic, Guid.NewGuid().ToString());
                int num = AddToImageList(strImageFile, newImageFile, ref iWidth, ref iHeight, true, false);
                string tag = string.Format(FormulaTag, num);
                // Selecting the field and setting the selection text removes the whole field and
                // leaves the $forN$ tag.
                field.Select();
                _wordApp.Application.Selection.Range.Text = tag;
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, "word公式域分析失败 异常信息为：" + e);
            }
        }

        /// <summary>
        /// Returns the first .png in the folder, else the first .jpg, else the first .gif. Within
        /// each type it follows GetFiles order. Returns an empty string when none exists; callers
        /// then return without a tag.
        /// </summary>
        private string GetImageFromFiles(string fileFolder)
        {
            DirectoryInfo folder = new DirectoryInfo(fileFolder);
            var files = folder.GetFiles();
            var file = files.FirstOrDefault(o => o.Name.EndsWith(".png"));
            if (file != null)
            {
                return file.FullName;
            }
            file = files.FirstOrDefault(o => o.Name.EndsWith(".jpg"));
            if (file != null)
            {
                return file.FullName;
            }
            file = files.FirstOrDefault(o => o.Name.EndsWith(".gif"));
            if (file != null)
            {
                return file.FullName;
            }
            return "";
        }

        /// <summary>
        /// Maps full-width operators and two private-use code points to ASCII so the field parsing
        /// sees plain symbols. The full-width comma and period are listed but left unchanged.
        /// </summary>
        private string ReplaceUnknowChars(string text)
        {
            char[] chs = text.ToCharArray();
            for (int i = 0; i < chs.Length; i++)
            {
                switch (chs[i])
                {
                    case '，':
                    case '．':
                        break;
                    case '＊':
                        chs[i] = '*';
                        break;
                    case '＋':
                        chs[i] = '+';
                        break;
                    case '－':
                        chs[i] = '-';
                        break;
                    case '／':
                        chs[i] = '/';
                        break;
                    case '\uF028'://(
                        chs[i] = '(';
                        break;
                    case '\uF029'://)
                        chs[i] = ')';
                        break;
                    default:
                        break;
                }
            }
            return new string(chs);
        }

        /// <summary>
        /// 处理表格
        /// </summary>
        /// <param name="table"></param>
        private void ProcessTable(Table table)
        {
            try
            {
                // A table is simple only if every row has colCount cells and every column has
                // rowCount cells. Word throws when individual columns cannot be accessed, and that
                // also marks the table as not simple.
                bool isSimpleTable = true;
                Rows rows = table.Rows;
                int rowCount = rows.Count;
                Columns cols = table.Columns;
                int colCount = cols.Count;
                try
                {
                    foreach (Row row in rows)
                    {
                        if (row.Cells.Count != colCount)
                        {
                            isSimpleTable = false;
                        }
                    }
                    foreach (Column col in cols)
                    {
                        if (col.Cells.Count != rowCount)
                        {
                            isSimpleTable = false;
                        }
                    }
                }
                catch (Exception)
                {
                    isSimpleTable = false;
                }
                if (isSimpleTable)
                {
                    string tableContent = GenerateTableContent(table);
                    // The HTML text is inserted right after the table's end before the table is
                    // deleted, so it takes the table's place.
                    table.Application.ActiveDocument.Range(table.Range.End, table.Range.End).InsertAfter(tableContent);
                    table.Delete();
                }
                else
                {
                    // Non-simple tables are captured as a single picture, after removing sub/sup
                    // markup text.
                    DeleteSubSupInTable(table);
                    string strArticleDic = SystemConstValue.TEMP_DATA_PATH + WordDic;
                    // CopyAsPicture puts the table on the clipboard. If no bitmap format is there,
                    // its metafile bytes are used instead.
                    table.Range.CopyAsPicture();

                    //图片的本地路径
                    string strImageFile = string.Format("{0}{1}_.png", strArticleDic, Guid.NewGuid().ToString());
                    string newImageFile = string.Format("{0}{1}_.png", strArticleDic, Guid.NewGuid().ToString());

                    Image image;
                    if (Clipboard.ContainsImage())
                    {
                        image = Clipboard.GetImage();
                    }
                    else
                    {
                        //否则取EmfMetafile格式数据用Graphics保存为png格式
                        MemoryStream ms = new MemoryStream((byte[])table.Range.EnhMetaFileBits);
                        // Wrapping in a new Bitmap gives a bitmap copy of the metafile that can be
                        // saved as PNG below.
                        image = new Bitmap(Image.FromStream(ms));
                        ms.Close();
                        ms.Dispose();
                    }
                    if (image != null)
                    {
                        // Unlike ProcessInlineShape, the size comes from the captured image in
                        // pixels, not from the Word points.
                        image.Save(strImageFile, ImageFormat.Png);
                        int iWidth = image.Width;
                        int iHeight = image.Height;
                        AdjustImageSize(ref iWidth, ref iHeight);
                        int num = AddToImageList(strImageFile, newImageFile, ref iWidth, ref iHeight, false, true);
                        // A <br/> follows the tag so the picture sits on its own line in the
                        // flattened text.
                        table.Application.ActiveDocument.Range(table.Range.End, table.Range.End).InsertAfter(string.Format(ImgTag, num) + Br);
                        table.Delete();
                        File.Delete(strImageFile);
                    }
                    // The clipboard is cleared whether or not a picture was captured.
                    Clipboard.Clear();
                }
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, "word文档表格分析失败 异常信息为：" + e);
            }
        }

        /// <summary>
        /// 设置网形文本框的进度条
        /// </summary>
        /// <param name="msg">进度提示</param>
        /// <param name="process">百分比[0,100]</param>
        private void SetProcess(string msg, double process)
        {
            // Dispatcher.Invoke at Background priority waits for the UI update, so the worker and
            // the dispatcher-marshalled passes can both report progress.
            _lblMsg.Dispatcher.Invoke(new Action<DependencyProperty, object>(_lblMsg.SetValue),
                DispatcherPriority.Background, ContentControl.ContentProperty, msg);
            _bar.Dispatcher.Invoke(new Action<DependencyProperty, object>(_bar.SetValue),
                DispatcherPriority.Background, RangeBase.ValueProperty, process);
        }
        #region static function

        /// <summary>
        /// 去掉结尾的br标签
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private static string TrimEndBr(string content)
        {
            // Null or empty gives an empty string. Trimming starts only when the text ends with
            // lowercase "<br/>", then every trailing repeat is removed: "a<br/><br/>" becomes "a".
            if (string.IsNullOrEmpty(content))
            {
                return string.Empty;
            }
            if (content.EndsWith(Br))
            {
                content = Regex.Replace(content, "(<br/>)+$", "", RegexOptions.IgnoreCase);
            }
            return content;
        }

        /// <summary>
        /// 去掉试题末尾的br
        /// </summary>
        /// <param name="qs"></param>
        public static void TrimEndBr(Question qs)
        {
            try
            {
                // Title, note, options and answers are each trimmed. Null options and answers are
                // skipped.
                qs.title = TrimEndBr(qs.title);
                qs.note = TrimEndBr(qs.note);
                if (qs.itemlist != null && qs.itemlist.Length > 0)
                {
                    foreach (Itemlist item in qs.itemlist)
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        item.content = TrimEndBr(item.content);
                    }
                }
                if (qs.answerlist != null && qs.answerlist.Length > 0)
                {
                    foreach (Answerlist answer in qs.answerlist)
                    {
                        // Answers that start empty are skipped. The blank-to-space rule below
                        // therefore applies only to answers that were nothing but <br/>.
                        if (answer == null || string.IsNullOrEmpty(answer.content))
                        {
                            continue;
                        }
                        answer.content = TrimEndBr(answer.content);
                        //客户端规定 填空题的空白设置为空格
                        if (string.IsNullOrEmpty(answer.content) && qs.typelevel == "5")
                        {
                            // For typelevel "5", "<br/>" becomes "" and then a single space.
                            answer.content = " ";
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Write(Log.LogType.Error, "去掉试题末尾的br失败 异常信息为：" + exc);
            }
        }

        /// <summary>
        /// 替换下划线
        /// </summary>
        /// <param name="content"></param>
        /// <param name="isSpaceTitle"></param>
        /// <returns></returns>
        private static string ReplaceSpace(string content, bool isSpaceTitle)
        {
            if (string.IsNullOrEmpty(content))
            {
                return string.Empty;
            }
            // In a blank-filling title every $[_]N$ becomes "#BLANK#". CompleteQuestionAnswer
            // counts these to size the answer list.
            if (isSpaceTitle)
            {
                //$[_]0$ ... 为填空题
                Regex signReg = new Regex(@"\$\[_\][0-9]+\$", RegexOptions.IgnoreCase);
                content = signReg.Replace(content, (SpaceFlag));
                return content;
            }
            // Elsewhere each tag is replaced by its original blank text from SpaceList. Tags not
            // found there are left as they are.
            Regex reg = new Regex(@"\$\[_\][0-9]+\$", RegexOptions.IgnoreCase);
            foreach (Match m in reg.Matches(content))
            {
                string tag = m.Groups[0].Value;
                if (SpaceList.ContainsKey(tag))
                {
                    content = content.Replace(tag, SpaceList[tag]);
                }
            }
            //处理构建类型的右括号
            Regex tempReg = new Regex(@"[#][_＿]+[#]");
            // Removes the # wrapping added by AnalyseSpaceUnderline: "#____#" becomes "____".
            content = tempReg.Replace(content, MatchEvaluatorRemoveTrim);
            return content;
        }

        /// <summary>
        /// 替换试题的空格
        /// </summary>
        /// <param name="qs"></param>
        public static void ReplaceQuestionSpace(Question qs)
        {
            try
            {
                // Only the title of a BlankQuestion gets #BLANK# markers. The note, options and
                // answers always get their original blank text back.
                qs.title = ReplaceSpace(qs.title, qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion));
                qs.note = ReplaceSpace(qs.note, false);
                if (qs.itemlist != null && qs.itemlist.Length > 0)
                {
                    foreach (Itemlist item in qs.itemlist)
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        item.content = ReplaceSpace(item.content, false);
                    }
                }
                if (qs.answerlist != null && qs.answerlist.Length > 0)
                {
                    foreach (Answerlist answer in qs.answerlist)
                    {
                        if (answer == null)
                        {
                            continue;
                        }
                        answer.content = ReplaceSpace(answer.content, false);
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Write(Log.LogType.Error, "试题空格替换失败 异常信息为：" + exc);
            }
        }

        /// <summary>
        /// 将一个空白格对应的多个答案分开
        /// </summary>
        /// <param name="answerList"></param>
        private static void DealWithMultiAnswerForOneBlank(List<Answerlist> answerList)
        {
            // Count is read on each pass, so answers appended inside the loop are visited too.
            for (int i = 0; i < answerList.Count; i++)
            {
                int sequenceno = 0;
                // Only answers that contain the two-character sequence \\ and have a numeric
                // sequenceno are split.
                if (answerList[i].content != null && !string.IsNullOrEmpty(answerList[i].content) && answerList[i].content.Contains(@"\\") && int.TryParse(answerList[i].sequenceno, out sequenceno))
                {
                    // Appended answers keep the sequenceno of the answer they came from, which is
                    // lower than their index. Reaching such an answer with \\ ends the loop.
                    if (sequenceno < i)
                    {
                        //说明拆分过
                        break;
                    }
                    // \\ becomes ';' and the text is split on ';', dropping empty pieces.
                    // "8\\6\\4" at sequenceno 0 leaves "8" in place and appends "6" and "4", both
                    // with sequenceno 0.
                    string[] answerArray = answerList[i].content.Replace(@"\\", ";").Split(new[] { ';' }).Where(o => !string.IsNullOrEmpty(o)).ToArray();
                    if (answerArray.Length >= 2)
                    {
                        answerList[i].content = answerArray[0];
                        for (int j = 1; j < answerArray.Length; j++)
                        {
                            if (string.IsNullOrEmpty(answerArray[j]))
                            {
                                continue;
                            }
                            answerList.Add(new Answerlist()
                            {
                                content = answerArray[j],
                                sequenceno = answerList[i].sequenceno
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 完善试题答案
        /// </summary>
        /// <param name="qs"></param>
        public static void CompleteQuestionAnswer(Question qs)
        {
            try
            {
                //填空题
                if (qs.typelevel != EnumUtils.EnumToString(QuestionLevelEnum.客观题) && qs.typelevel != EnumUtils.EnumToString(QuestionLevelEnum.FillBlank))
                {
                    return;
                }
                Regex reg = new Regex(SpaceFlag, RegexOptions.IgnoreCase);
                // One answer slot per #BLANK# in the title, matched case-insensitively.
                int num = reg.Matches(qs.title).Count;
                //说明是填空题
                if (num > 0)
                {
                    List<Answerlist> answerList = new List<Answerlist>();
                    for (int i = 0; i < num; i++)
                    {
                        // Existing answers fill slots 0..num-1 in order, renumbered by position.
                        // Missing ones become empty answers, and answers beyond num are dropped.
                        if (qs.answerlist != null && i < qs.answerlist.Length && qs.answerlist[i] != null)
                        {
                            qs.answerlist[i].sequenceno = i.ToString(CultureInfo.InvariantCulture);
                            answerList.Add(qs.answerlist[i]);
                        }
                        else
                        {
                            answerList.Add(new Answerlist()
                            {
                                sequenceno = i.ToString(CultureInfo.InvariantCulture),
                                content = string.Empty
                            });
                        }
                    }

                    //处理多个空格的情况
                    char[] chs = { ',', ';', '、', '，', '；' };
                    // The first answer is split on , ; 、 ， ； and the pieces are spread over the
                    // slots. With 3 blanks, "a,b,c" fills slots 0–2. "a,b" fills slots 0–1 and
                    // keeps slot 2.
                    string content = answerList[0].content;
                    content = SpecialSignConvert.CharsToSign(content);
                    if (!string.IsNullOrEmpty(content))
                    {
                        // Split always returns at least one piece, so a first answer with no
                        // separator goes back into slot 0 after CharsToSign.
                        string[] answer = content.Split(chs);
                        int len = answer.Length;
                        if (len > 0)
                        {
                            for (int i = 0; i < len; i++)
                            {
                                //小于标题中空格的数目认为与答案数目相同
                                if (i >= num)
                                {
                                    for (int j = i; j < len; j++) //其它合并
                                    {
                                        // Pieces beyond the blank count are appended to the last
                                        // slot without a separator. "a,b,c,d" with 3 blanks gives
                                        // a, b, "cd".
                                        answerList[i - 1].content += answer[j];
                                    }
                                    break;
                                }
                                answerList[i].content = answer[i];
                            }
                        }
                    }

                    //特别注意：专门处理答案部分出现了两个或多个答案类似如:8\\6\\4的情况
                    DealWithMultiAnswerForOneBlank(answerList);
                    // The rebuilt list replaces the question's answers, including any entries
                    // appended for \\-separated answers.
                    qs.answerlist = answerList.ToArray();
                }
            }
            catch (Exception exc)
            {
                Log.Write(Log.LogType.Error, "试题空格替换失败 异常信息为：" + exc);
            }
        }

        /// <summary>
        /// 替换特殊字符
        /// </summary>
        /// <param name="qs">试题</param>
        public static void ReplaceQuestionSpecialSymbol(Question qs)
        {
            // Questions without a title are skipped entirely. Only the title and the answers are
            // converted; the note and options are not.
            if (qs == null || string.IsNullOrEmpty(qs.title))
            {
                return;
            }
            qs.title = SpecialSignConvert.CharsToSign(qs.title);
            if (qs.answerlist != null && qs.answerlist.Count() > 0)
            {
                foreach (var answer in qs.answerlist)
                {
                    answer.content = SpecialSignConvert.CharsToSign(answer.content);
                }
            }
        }
        /// <summary>
        /// 替换试题图片
        /// </summary>
        /// <param name="qs"></param>
        public static void ReplaceQuestionImage(Question qs)
        {
            try
            {
                // Expands $imgN$ tags in every text part of the question using ImgList.
                qs.title = ReplaceImage(qs.title);
                qs.note = ReplaceImage(qs.note);
                if (qs.itemlist != null && qs.itemlist.Length > 0)
                {
                    foreach (Itemlist item in qs.itemlist)
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        item.content = ReplaceImage(item.content);
                    }
                }
                if (qs.answerlist != null && qs.answerlist.Length > 0)
                {
                    foreach (Answerlist answer in qs.answerlist)
                    {
                        if (answer == null)
                        {
                            continue;
                        }
                        answer.content = ReplaceImage(answer.content);
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Write(Log.LogType.Error, "word文档分析失败 异常信息为：" + exc);
            }
        }

        /// <summary>
        /// 替换试题公式
        /// </summary>
        /// <param name="qs"></param>
        public static void ReplaceQuestionFormula(Question qs)
        {
            try
            {
                // Expands $forN$ tags using FormulaList in the same way.
                qs.title = ReplaceFormula(qs.title);
                qs.note = ReplaceFormula(qs.note);
                if (qs.itemlist != null && qs.itemlist.Length > 0)
                {
                    foreach (Itemlist item in qs.itemlist)
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        item.content = ReplaceFormula(item.content);
                    }
                }
                if (qs.answerlist != null && qs.answerlist.Length > 0)
                {
                    foreach (Answerlist answer in qs.answerlist)
                    {
                        if (answer == null)
                        {
                            continue;
                        }
                        answer.content = ReplaceFormula(answer.content);
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Write(Log.LogType.Error, "word文档分析失败 异常信息为：" + exc);
            }
        }

        /// <summary>
        /// 替换图片
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private static string ReplaceImage(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return string.Empty;
            }
            Regex reg = new Regex(ImgTagReg, RegexOptions.IgnoreCase);
            // The regex ignores case, but the dictionary keys do not, so a tag written in other
            // case is left unchanged. Each replacement covers every occurrence of that tag.
            foreach (Match m in reg.Matches(content))
            {
                string tag = m.Groups[0].Value;
                if (ImgList.ContainsKey(tag))
                {
                    content = content.Replace(tag, ImgList[tag]);
                }
            }
            return content;
        }

        /// <summary>
        /// 替换公式
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private static string ReplaceFormula(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return string.Empty;
            }
            // Tags not present in FormulaList remain as literal $forN$ text.
            Regex reg = new Regex(FormulaTagReg, RegexOptions.IgnoreCase);
            foreach (Match m in reg.Matches(content))
            {
                string tag = m.Groups[0].Value;
                if (FormulaList.ContainsKey(tag))
                {
                    content = content.Replace(tag, FormulaList[tag]);
                }
            }
            return content;
        }

        /// <summary>
        /// 匹配移除Trim
        /// </summary>
        /// <param name="match"></param>
        private static string MatchEvaluatorRemoveTrim(Match match)
        {
            // Trims every leading and trailing '#': "#__#" becomes "__".
            return match.Value.Trim('#');
        }

        /// <summary>
        /// Used with the "[a-zA-Z][2-9]" regex in ProcessField, whose matches are always two
        /// characters, so each becomes letter^digit: "a2" becomes "a^2".
        /// </summary>
        private static string MatchEvaluatorFactorial(Match match)
        {
            //两个字符时将第2个字符作为指数处理，常用于公式：sina2
            char[] tempChs = match.Value.ToCharArray();
            if (tempChs.Length == 2)
            {
                return tempChs[0] + "^" + tempChs[1];
            }
            return match.Value;
        }
        #endregion

        /// <summary>
        /// 写入当前操作
        /// </summary>
        /// <param name="msg"></param>
        public void Write(string msg)
        {
            // Part of IStatusInformation. The add-in converter receives this object in
            // HasFormatedByOfficeAddin and reports its status text through it.
            _lblMsg.Dispatcher.Invoke(new Action<DependencyProperty, object>(_lblMsg.SetValue),
                DispatcherPriority.Background, ContentControl.ContentProperty, msg);
        }

        /// <summary>
        /// 写入百分比
        /// </summary>
        /// <param name="process"></param>
        /// <param name="msg"></param>
        public void WriteMsgWithProcess(string msg, double process)
        {
            // Converter progress uses the same label-and-bar update as the Word route.
            SetProcess(msg, process);
        }

        /// <summary>
        /// 写入百分比
        /// </summary>
        /// <param name="process"></param>
        public void WriteProcess(double process)
        {
            // Moves only the bar; the label keeps its last message.
            _bar.Dispatcher.Invoke(new Action<DependencyProperty, object>(_bar.SetValue),
                DispatcherPriority.Background, RangeBase.ValueProperty, process);
        }
    }
}
