/*
 * Word COM add-in, built on NetOffice, that supplies the ribbon callbacks used to mark up exam
 * questions in the active document with a fixed set of named paragraph styles. On connection it
 * sets the thread's UI culture from Word's UI language. After startup it listens for selection
 * changes so the style toggle buttons refresh. Each style toggle goes through SetStyle, which
 * applies the style and then calls RefreshSelectParagraphs to collect the text of the touched
 * paragraphs and delete comments over them; the toggle then checks that text through CliperService
 * MarkService and may add a check mark at the first paragraph's start. Longer jobs (clearing
 * formats, normalizing, checking, exporting, batch restyling) run inside BackgroundCtrl dialogs,
 * while the label, supertip and pressed callbacks map ribbon control ids to resource strings and
 * style names.
 */
namespace TWPaperImport {
    using System;
    using System.Windows;
    using System.Runtime.InteropServices;
    using System.Reflection;
    using System.Timers;
    using System.Diagnostics;
    using System.Windows.Controls;
    using NetOffice;
    using NetOffice.Tools;
    using TWPaperImport.Controls;
    using NetOffice.WordApi.Tools;
    using NetOffice.WordApi;
    using NetOffice.OfficeApi.Enums;
    using System.Threading;
    using System.IO;
    using System.Text;
    using System.Globalization;
    using TWPaperImport.Utils;
    using TWPaperImport.Model;
    using Cliper = CliperService.CliperService;
    using Style = NetOffice.WordApi.Style;
    using IRibbonControl = NetOffice.OfficeApi.IRibbonControl;

    /// <summary>
    /// Office ribbon callbacks are bound by method name from the CustomUI markup, so the public
    /// click, label, image and pressed handlers below must keep their names and signatures to stay
    /// wired to their controls.
    /// </summary>
    [COMAddin("TWPaperImport", //this name has to be unique for office
        "Assembly Description", //a string to identify the purpose or creator for instance
        LoadBehavior.LoadAtStartup)]
    [Guid("4208CE9F-0E25-4E7B-A439-31AD0237713B")]
    [ProgId("TWPaperImport.Addin")]
    [Codebase]
    [Timestamp]
    [CustomUI("RibbonUI.xml", true)]
    [RegistryLocation(RegistrySaveLocation.LocalMachine)]
    public class Addin : COMAddin
    {
        /// <summary>
        /// false
        /// </summary>
        public static object FalseValue = false;

        /// <summary>
        /// true
        /// </summary>
        public static object TrueValue = true;

        /// <summary>
        /// cs_missing
        /// </summary>
        public static object MissValue = Type.Missing;

        /// <summary>
        /// empty string
        /// </summary>
        public static object EmptyString = string.Empty;

        /// <summary>
        /// 1
        /// </summary>
        public static object OneValue = 1;

        /// <summary>
        /// OnConnection fires before OnStartupComplete in the COM add-in lifecycle, so the language
        /// and culture are set before the selection handler is hooked up.
        /// </summary>
        public Addin()
        {
            this.OnStartupComplete += new OnStartupCompleteEventHandler(Addin_OnStartupComplete);
            this.OnConnection += new OnConnectionEventHandler(this.OnOnConnection);
        }

        #region Registration

        /// <summary>
        /// Occurs after a registration request of an addin
        /// </summary>
        /// <param name="type">registering addin</param>
        [RegisterFunction(RegisterMode.CallBeforeAndAfter)]
        private static void Register(Type type, RegisterCall registerCall, InstallScope scope, OfficeRegisterKeyState keyState)
        {
            //Type is Addin class
            //registerCall specifies the process the method started with
            //scope specifies the scope with the method started
            //keyState specifies of full or redirected registry view (64/32) was opened

        }


        /// <summary>
        /// Occurs after a un-registration request of an addin
        /// </summary>
        /// <param name="type">un-registering addin type</param>
        [UnRegisterFunction(RegisterMode.Replace)]
        private static void UnRegister(Type type, RegisterCall registerCall, InstallScope scope, OfficeUnRegisterKeyState keyState)
        {
            //Type is Addin
            //registerCall specifies the process the method started with
            //scope specifies the scope with the method started
            //keyState specifies of full or redirected registry view (64/32) was opened

        }

        /// <summary>
        /// Occurs then the realtime registration catch an error
        /// </summary>
        /// <param name="methodKind"></param>
        /// <param name="exception"></param>
        [RegisterErrorHandler()]
        private static void RegisterError(RegisterErrorMethodKind methodKind, Exception exception)
        {
            // Shows NetOffice's standard registration error dialog under the add-in's name, along
            // with the failing method kind and the exception.
            NetOffice.OfficeApi.Tools.Contribution.DialogUtils.ShowRegisterError(@"TWPaperImport", methodKind, exception);
        }

        #endregion Registration

        /// <summary>
        /// Informs the addin instance when connected
        /// </summary>
        /// <param name="application">current host application</param>
        /// <param name="connectMode">describes the way of starting the addin</param>
        /// <param name="addInInst">pointer to the own COMAddIn object</param>
        /// <param name="custom">additional data; empty for com addins</param>
        private void OnOnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            // Stores Word's UI language id in the shared LanguageUtils.CurrentLanguage, which the
            // normalize and check actions later pass to MarkHelper.Start.
            LanguageUtils.CurrentLanguage = Application.LanguageSettings.get_LanguageID(MsoAppLanguageID.msoLanguageIDUI);
            // CultureInfo is built from the numeric language id, so resource lookups that follow
            // the UI culture use Word's interface language; this only affects the thread that
            // handles the connection.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(LanguageUtils.CurrentLanguage);
        }

        /// <summary>
        /// Informs the addin when its "good" to call all startup methods without exceptions en route
        /// </summary>
        /// <param name="custom">additional data</param>
        private void Addin_OnStartupComplete(ref Array custom)
        {
            // Hooked here rather than in the constructor because the host Application object is
            // only usable once startup has completed.
            Application.WindowSelectionChangeEvent += new Application_WindowSelectionChangeEventHandler(Application_WindowSelectionChangeEvent);
        }
               
        /// <summary>
        /// OnLoadImage
        /// </summary>
        /// <param name="imageId"></param>
        /// <returns></returns>
        public stdole.IPictureDisp OnLoadImage(string imageId)
        {
            // Ribbon image callback: loads the named image from the add-in's resources and
            // converts it to the IPictureDisp form that Office expects.
            return PictureConverterHelp.ImageToIPictureDisp(new RelHelp().GetResourceImage(imageId));
        }

        /// <summary>
        /// Refreshes the ribbon's style toggles when the selection moves; it is also called
        /// directly by SetStyle after a style change.
        /// </summary>
        void Application_WindowSelectionChangeEvent(Selection sel)
        {
            // RibbonUI is null until the ribbon has loaded, and selection events can arrive before
            // that.
            if (RibbonUI == null)
                return;
            // Only a collapsed caret (Start equals End) triggers a refresh; a selection that spans
            // text leaves the toggles as they are.
            if (sel.Start == sel.End)
            {
                // Invalidating makes Office call IsPressed again for each control; these eleven
                // ids are exactly the ones that getPressed maps to styles.
                RibbonUI.InvalidateControl("quetypeSet");
                RibbonUI.InvalidateControl("choiceItemset");
                RibbonUI.InvalidateControl("answerSet");
                RibbonUI.InvalidateControl("noteSet");
                RibbonUI.InvalidateControl("scoreSet");
                RibbonUI.InvalidateControl("difficultySet");
                RibbonUI.InvalidateControl("choiceTitleSet");
                RibbonUI.InvalidateControl("shortAnswer");
                RibbonUI.InvalidateControl("judgeAnswer");
                RibbonUI.InvalidateControl("blanAnswer");
                RibbonUI.InvalidateControl("compsiveSet");
            }
        }

        /// <summary>
        /// 一键试题规范化
        /// </summary>
        /// <param name="control"></param>
        public void AuToSetButton_Click(NetOffice.OfficeApi.IRibbonControl control)
        {
            // One-click normalization runs in a BackgroundCtrl dialog of 170 by 300: it clears
            // formatting first, then WordHelp.Start processes the document, then MarkHelper.Start
            // marks it in the current language, all against the active document.
            new BackgroundCtrl
            {
                BackgroundAction = () =>
                {
                    ClearFormat();
                    Cliper.WordHelp wordHelp = new Cliper.WordHelp();
                    wordHelp.Start(Application.ActiveDocument, false);
                    CliperService.MarkService.MarkHelper markHelper = new CliperService.MarkService.MarkHelper();
                    markHelper.Start(Application.ActiveDocument, LanguageUtils.CurrentLanguage);
                }
            }.ShowDialog(170, 300);
        }

        /// <summary>
        /// Returns true when the document has no paragraphs or when at least one paragraph uses one
        /// of the eleven question styles; it returns false only for a non-empty document with none
        /// of them.
        /// </summary>
        private bool Formatted()
        {
            if (Application.ActiveDocument.Paragraphs.Count < 1)
                return true;
            foreach (Paragraph p in Application.ActiveDocument.Paragraphs)
            {
                Style s = p.Style as Style;
                // Paragraphs whose Style does not come back as a Style object are skipped, not
                // treated as unformatted.
                if (s == null)
                    continue;
                if (s.NameLocal == "F0题型" || s.NameLocal == "F2选择题题干" || s.NameLocal == "F3选项"
                    || s.NameLocal == "F4答案" || s.NameLocal == "F5解析" || s.NameLocal == "F6分数"
                    || s.NameLocal == "F10难度" || s.NameLocal == "F7综合题" || s.NameLocal == "F8简答题"
                    || s.NameLocal == "F9判断题" || s.NameLocal == "F1填空题")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 检查规范
        /// </summary>
        /// <param name="control"></param>
        public void viewQueTypeButton_Click(NetOffice.OfficeApi.IRibbonControl control)
        {
            // Checking needs the question styles to be present already, so an unformatted document
            // gets a prompt and nothing runs.
            if (!Formatted())
            {
                MessageBox.Show(Resource.TwPaperImport_FormatBeforeCheck, Resource.TwPaperImport_Promt);
                return;
            }

            new BackgroundCtrl
            {
                BackgroundAction = () =>
                {
                    // Existing notes are removed before MarkHelper marks the document again, so
                    // each check starts from a document without earlier marks.
                    Cliper.WordHelp.DeleteNote(Application.ActiveDocument);
                    CliperService.MarkService.MarkHelper markHelper = new CliperService.MarkService.MarkHelper();
                    markHelper.Start(Application.ActiveDocument, LanguageUtils.CurrentLanguage);
                }
            }.ShowDialog(170, 300);
        }

        /// <summary>
        /// 导入到爱课堂
        /// </summary>
        /// <param name="control"></param>
        public void outportButton_Click(IRibbonControl control)
        {
            new BackgroundCtrl
            {
                BackgroundAction = () =>
                {
                    try
                    {
                        // The assembly's folder is taken as everything before the last backslash,
                        // e.g. "C:\a\b\x.dll" gives "C:\a\b"; a path with no backslash makes
                        // Substring throw, and that lands in the catch below.
                        string path = Assembly.GetAssembly(typeof(BackgroundCtrl)).Location;
                        path = path.Substring(0, path.LastIndexOf("\\"));
                        if (string.IsNullOrEmpty(path))
                            return;
                        // A GUID name gives each export its own file in the Temp subfolder, so
                        // repeated exports never overwrite one another.
                        string filePath = path + @"\Temp\" + Guid.NewGuid() + ".docx";
                        // Positional flags follow Word's SaveAs parameter order: the empty strings
                        // fill the two password slots, and the only TrueValue is the eighth,
                        // EmbedTrueTypeFonts; the format is the XML .docx format.
                        Application.ActiveDocument.SaveAs(filePath, NetOffice.WordApi.Enums.WdSaveFormat.wdFormatXMLDocument,
                            FalseValue, EmptyString, FalseValue, EmptyString,
                            FalseValue, TrueValue, FalseValue,
                            FalseValue, FalseValue);

                        InterMsgModel msgModel = new InterMsgModel
                        {
                            filePath = filePath,
                            fileName = Application.ActiveDocument.FullName,
                            iniPath = path + "\\aiclass_set.ini"
                        };

                        // The ini file beside the assembly serves as a one-byte flag shared with
                        // the receiver of the message sent below.
                        string iniFilePath = msgModel.iniPath;

                        // OpenOrCreate does not truncate, so only the first byte is reset to 0 and
                        // any later bytes are left alone.
                        using (FileStream fs = new FileStream(iniFilePath, FileMode.OpenOrCreate, FileAccess.Write))
                        {
                            fs.WriteByte(0);
                            fs.Close();
                        }

                        // The message is a JSON-shaped string built by concatenation, with the
                        // same three keys as the model's fields.
                        string msg = "{\"filePath\":\"" + msgModel.filePath + "\", \"fileName\":\"" + msgModel.fileName + "\", \"iniPath\":\"" + msgModel.iniPath + "\"}";

                        // A false return from SendMessage with id 2100 shows the prompt and stops;
                        // the ini flag is then not read.
                        if (!SendMsg.SendMessage(2100, msg))
                        {
                            MessageBox.Show(Resource.TwPaperImport_OpenAiClass, Resource.TwPaperImport_Promt);
                            return;
                        }

                        // After a successful send, a first byte still equal to 0 is treated as no
                        // response, and the same prompt is shown.
                        using (FileStream fs = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
                        {
                            if (fs.ReadByte() == 0)
                                MessageBox.Show(Resource.TwPaperImport_OpenAiClass, Resource.TwPaperImport_Promt);
                            fs.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in the export shows only the exception's stack trace in a
                        // message box.
                        MessageBox.Show(ex.StackTrace, Resource.TwPaperImport_Promt);
                    }
                }
            }.ShowDialog(170, 300);
        }

        /// <summary>
        /// Execute for RibbonUI control
        /// </summary>
        /// <param name="control">calling control</param>
        public void QueTypeButton_Click(IRibbonControl control, bool pressed)
        {
            // The pressed state is not read, so a click always applies the style; the
            // question-type style gets no text check.
            string strText = "";
            SetStyle("F0题型", out strText);
        }

        public void choiceItemButton_Click(NetOffice.OfficeApi.IRibbonControl control, bool pressed)
        {
            string strText = "";
            // SetStyle returns the start of the first selected paragraph (or -1 on failure) and
            // fills strText with the paragraphs' text; when the text does not match LOC_X, a
            // manual check mark with the option-format hint is placed at that position.
            int loc = SetStyle("F3选项", out strText);
            if (!Cliper.MarkService.CheckMarkType(Cliper.MarkType.LOC_X, strText))
                Cliper.MarkService.AddManualCheckMark(Application.ActiveDocument, loc, @"选择题的选项必须以A,B,C, … 字母开头，后面接顿号”、”或点”.”");
        }

        public void AnswerSetButton_Click(NetOffice.OfficeApi.IRibbonControl control, bool pressed)
        {
            string strText = "";
            // The answer text is accepted if it matches either ANS_P1 or ANS_WhiteFond; only when
            // both fail is the hint mark added.
            int loc = SetStyle("F4答案", out strText);
            if (!Cliper.MarkService.CheckMarkType(Cliper.MarkType.ANS_P1, strText) && !Cliper.MarkService.CheckMarkType(Cliper.MarkType.ANS_WhiteFond, strText))
                Cliper.MarkService.AddManualCheckMark(Application.ActiveDocument, loc, @"答案请以 “答案：”开头");
        }

        public void NoteButton_Click(NetOffice.OfficeApi.IRibbonControl control, bool pressed)
        {
            string strText = "";
            // Analysis paragraphs must match NOT_P1; otherwise a hint mark is placed at the first
            // selected paragraph.
            int loc = SetStyle("F5解析", out strText);
            if (!Cliper.MarkService.CheckMarkType(Cliper.MarkType.NOT_P1, strText))
                Cliper.MarkService.AddManualCheckMark(Application.ActiveDocument, loc, @"解析请以 “解析：”或“关键词：”开头");
        }

        public void ScoreSetButton_Click(NetOffice.OfficeApi.IRibbonControl control, bool pressed)
        {
            string strText = "";
            // Score paragraphs must match SOC_Score; the hint mark is the only reaction to a
            // mismatch, and the style stays applied.
            int loc = SetStyle("F6分数", out strText);
            if (!Cliper.MarkService.CheckMarkType(Cliper.MarkType.SOC_Score, strText))
                Cliper.MarkService.AddManualCheckMark(Application.ActiveDocument, loc, @"分数请以“分数：”开头，小数点后最多两位");
        }

        public void DifficultySetButton_Click(NetOffice.OfficeApi.IRibbonControl control, bool pressed)
        {
            string strText = "";
            // Difficulty paragraphs must match DIF_Dif; the hint text lists the allowed difficulty
            // words.
            int loc = SetStyle("F10难度", out strText);
            if (!Cliper.MarkService.CheckMarkType(Cliper.MarkType.DIF_Dif, strText))
                Cliper.MarkService.AddManualCheckMark(Application.ActiveDocument, loc, "试题难度以“难度：”开头，可输入项“容易、较易、中等、较难、困难”");
        }

        public void ChoiceTitleButton_Click(NetOffice.OfficeApi.IRibbonControl control, bool pressed)
        {
            string strText = "";
            int loc = SetStyle("F2选择题题干", out strText);
            // Either numbered-stem form (QUE_Tittle_num or QUE_Tittle_NUM) passes; a passing stem
            // still gets a mark carrying the choice-question label, while a failing one gets the
            // numbering hint.
            if (!Cliper.MarkService.CheckMarkType(Cliper.MarkType.QUE_Tittle_num, strText) && !Cliper.MarkService.CheckMarkType(Cliper.MarkType.QUE_Tittle_NUM, strText))
                Cliper.MarkService.AddManualCheckMark(Application.ActiveDocument, loc, @"试题题干以数字开头，后面接顿号”、”或英文句号”.”");
            else
                Cliper.MarkService.AddManualCheckMark(Application.ActiveDocument, loc, Resource.TwPaperImport_Choice);
        }

        public void ShortAnswerSetButton_Click(NetOffice.OfficeApi.IRibbonControl control, bool pressed)
        {
            string strText = "";
            int loc = SetStyle("F8简答题", out strText);
            // Same two-form stem check as the choice stem, but a passing stem is labelled with the
            // short-answer resource text.
            if (!Cliper.MarkService.CheckMarkType(Cliper.MarkType.QUE_Tittle_num, strText) && !Cliper.MarkService.CheckMarkType(Cliper.MarkType.QUE_Tittle_NUM, strText))
                Cliper.MarkService.AddManualCheckMark(Application.ActiveDocument, loc, @"试题题干以数字开头，后面接顿号”、”或英文句号”.”");
            else
                Cliper.MarkService.AddManualCheckMark(Application.ActiveDocument, loc, Resource.TwPaperImport_ShortAnswer);
        }

        public void JudgeButton_Click(NetOffice.OfficeApi.IRibbonControl control, bool pressed)
        {
            string strText = "";
            int loc = SetStyle("F9判断题", out strText);
            // Same two-form stem check; a passing stem is labelled with the true/false resource
            // text.
            if (!Cliper.MarkService.CheckMarkType(Cliper.MarkType.QUE_Tittle_num, strText) && !Cliper.MarkService.CheckMarkType(Cliper.MarkType.QUE_Tittle_NUM, strText))
                Cliper.MarkService.AddManualCheckMark(Application.ActiveDocument, loc, @"试题题干以数字开头，后面接顿号”、”或英文句号”.”");
            else
                Cliper.MarkService.AddManualCheckMark(Application.ActiveDocument, loc, Resource.TwPaperImport_Judge);
        }

        public void BlanketButton_Click(NetOffice.OfficeApi.IRibbonControl control, bool pressed)
        {
            string strText = "";
            int loc = SetStyle("F1填空题", out strText);
            // Same two-form stem check; a passing stem is labelled with the fill-in-the-blank
            // resource text.
            if (!Cliper.MarkService.CheckMarkType(Cliper.MarkType.QUE_Tittle_num, strText) && !Cliper.MarkService.CheckMarkType(Cliper.MarkType.QUE_Tittle_NUM, strText))
                Cliper.MarkService.AddManualCheckMark(Application.ActiveDocument, loc, @"试题题干以数字开头，后面接顿号”、”或英文句号”.”");
            else
                Cliper.MarkService.AddManualCheckMark(Application.ActiveDocument, loc, Resource.TwPaperImport_FillBlank);
        }

        public void ComButton_Click(NetOffice.OfficeApi.IRibbonControl control, bool pressed)
        {
            string strText = "";
            int loc = SetStyle("F7综合题", out strText);
            // Comprehensive questions accept only the QUE_Tittle_num form, unlike the other
            // question types, which also accept QUE_Tittle_NUM.
            if (!Cliper.MarkService.CheckMarkType(Cliper.MarkType.QUE_Tittle_num, strText))
                Cliper.MarkService.AddManualCheckMark(Application.ActiveDocument, loc, @"试题题干以数字开头，后面接顿号”、”或英文句号”.”");
            else
                Cliper.MarkService.AddManualCheckMark(Application.ActiveDocument, loc, Resource.TwPaperImport_Comprehensive);
        }

        public void removeFormateButton_Click(IRibbonControl control)
        {
            new BackgroundCtrl
            {
                BackgroundAction = () =>
                {
                    // Only clears formatting; no marking runs afterwards.
                    ClearFormat();
                }
            }.ShowDialog(170, 300);
        }

        public void IsBlanktButton_Click(IRibbonControl control)
        {
            // A blank placeholder is inserted before the selection only when its range reports the
            // "F1填空题" style; any other style, or a range that yields no Style object, gets the
            // prompt.
            Style s = Application.Selection.Range.Style as Style;
            if(s != null && s.NameLocal == "F1填空题")
            {
                Application.Selection.InsertBefore("(____)");
                return;
            }

            MessageBox.Show(Resource.TwPaperImport_ChooseBlankQuestion, Resource.TwPaperImport_Promt);
        }

        public void ChangTypeButton_Click(IRibbonControl control)
        {
            // When the selection's range yields no Style object, the method returns without any
            // message.
            Style s = Application.Selection.Range.Style as Style;
            if (s != null)
            {
                string title = s.NameLocal;
                
                if (!string.IsNullOrEmpty(title))
                {
                    // The style name is passed to StyleReplace, which reports through IsReplaced
                    // and TargetType once the window closes.
                    StyleReplace replaceCtrl = new StyleReplace(title);
                    System.Windows.Window win = new System.Windows.Window
                    {
                        Content = replaceCtrl,
                        Height = 170,
                        Width = 300,
                        WindowStyle = WindowStyle.SingleBorderWindow,
                        ResizeMode = ResizeMode.NoResize,
                        ShowInTaskbar = false,
                        Title = Resource.TwPaperImport_BatchChangeTitle,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen
                    };

                    // ShowDialog blocks until the user closes the window, so IsReplaced is read
                    // only after the user's choice.
                    win.ShowDialog();

                    // IsReplaced is a nullable flag; both null (window closed without a choice)
                    // and false cancel the change.
                    if (replaceCtrl.IsReplaced == null || replaceCtrl.IsReplaced.Value == false)
                        return;

                    if (!string.IsNullOrEmpty(replaceCtrl.TargetType))
                    {
                        new BackgroundCtrl
                        {
                            BackgroundAction = () =>
                            {
                                // Every paragraph in the document whose style name equals the
                                // selected style is restyled to TargetType, which is assigned as a
                                // style name string.
                                foreach (Paragraph p in Application.ActiveDocument.Paragraphs)
                                {
                                    Style pStyle = p.Style as Style;
                                    if (pStyle != null && pStyle.NameLocal == title)
                                        p.Style = replaceCtrl.TargetType;
                                }
                            }
                        }.ShowDialog(170, 300);
                    }
                }
                else
                {
                    MessageBox.Show(Resource.TwPaperImport_SelectType, Resource.TwPaperImport_Promt);
                }
            }
        }

        /// <summary>
        /// 查看试题模版
        /// </summary>
        /// <param name="control"></param>
        public void ViewTemplateButton_Click(IRibbonControl control)
        {
            // Both paths are built by plain concatenation onto CURRENT_PATH, with no separator
            // added.
            string curentPath = CliperService.HelpUtils.CURRENT_PATH;
            string sourcePath = curentPath + @"Resources\QuestionTemplate.docx";
            string desPath = curentPath + @"Temp\QuestionTemplate.docx";

            if (!System.IO.File.Exists(sourcePath))
            {
                MessageBox.Show(Resource.TwPaperImport_NoTemplate, Resource.TwPaperImport_Promt);
                return;
            }

            // Any open document whose full path equals the destination is closed first, so the
            // copy below can overwrite that file; MissValue leaves the save-changes option at
            // Word's default.
            foreach (Document t in Application.Documents)
            {
                if (Equals(t.Path + "\\" + t.Name, desPath))
                {
                    t.Close(MissValue);
                    break;
                }
            }

            // The copy overwrites any earlier template copy in Temp, so the template opened always
            // matches the one in Resources.
            System.IO.File.Copy(sourcePath, desPath, true);
            // Documents.Add with a path uses that file as the template for a new document rather
            // than opening the file itself.
            Application.Documents.Add(desPath);
        }

        /// <summary>
        /// About按钮事件响应
        /// </summary>
        /// <param name="control"></param>
        public void ShowAboutButton_Click(IRibbonControl control)
        {
            // Shows the About dialog with the version text it is given, at 280 by 460.
            AboutCtrl aboutCtrl = new AboutCtrl("0.2");
            aboutCtrl.ShowDialog(280, 460);
        }

        /// <summary>
        /// 匹配样式按钮按下状态
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public bool IsPressed(IRibbonControl control)
        {
            // Pressed-state callback: a toggle shows as pressed when the style of the selection's
            // range matches its control id through getPressed.
            Style s = Application.Selection.Range.Style as Style;
            return (s != null && getPressed(s.NameLocal, control.Id));
        }

        /// <summary>
        /// Fixed table of eleven style-to-id pairs, e.g. style "F4答案" with id "answerSet" returns
        /// true, while the same style with "noteSet" returns false; an empty style name or an
        /// unknown pair gives false.
        /// </summary>
        private bool getPressed(string style, string id)
        {
            if (string.IsNullOrEmpty(style))
                return false;
            if ("F0题型" == style && id == "quetypeSet")
                return true;

            else if ("F2选择题题干" == style && id == "choiceTitleSet")
                return true;
            else if ("F3选项" == style && id == "choiceItemset")
                return true;
            else if ("F8简答题" == style && id == "shortAnswer")
                return true;
            else if ("F9判断题" == style && id == "judgeAnswer")
                return true;
            else if ("F1填空题" == style && id == "blanAnswer")
                return true;
            else if ("F7综合题" == style && id == "compsiveSet")
                return true;

            else if ("F4答案" == style && id == "answerSet")
                return true;
            else if ("F5解析" == style && id == "noteSet")
                return true;
            else if ("F6分数" == style && id == "scoreSet")
                return true;
            else if ("F10难度" == style && id == "difficultySet")
                return true;
            return false;
        }

        /// <summary>
        /// control.label
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string Controls_GetLabel(NetOffice.OfficeApi.IRibbonControl control)
        {
            // Label callback; it shares GetControlText with the supertip callback and differs only
            // in the bTip flag.
            return GetControlText(control.Id);
        }

        /// <summary>
        /// control.supertip
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string Controls_GetSupertip(NetOffice.OfficeApi.IRibbonControl control)
        {
            return GetControlText(control.Id, true);
        }

        /// <summary>
        /// Maps a ribbon id to its resource text: the tab and group ids return the same text for
        /// label and tip, several button labels get a trailing newline while tips never do, and an
        /// unknown id returns an empty string; e.g. "autoSet" gives TwPaperImport_Format plus "\n"
        /// as its label.
        /// </summary>
        private string GetControlText(string id, bool bTip = false)
        {
            switch (id)
            {
                case "TWPaperImport":
                    return Resource.TwPaperImport_AddinName;
                case "group1":
                    return Resource.TwPaperImport_Opr;
                case "autoSet":
                    return bTip ? Resource.TwPaperImport_FormatTip : Resource.TwPaperImport_Format + "\n";
                case "viewTypeSet":
                    return bTip ? Resource.TwPaperImport_CheckTip : Resource.TwPaperImport_Check + "\n";
                case "outportSet":
                    return bTip ? Resource.TwPaperImport_ImportTip : Resource.TwPaperImport_Import + "\n";
                case "group2":
                    return Resource.TwPaperImport_FormatSetting;
                case "quetypeSet":
                    return bTip ? Resource.TwPaperImport_QuestionTypeTip : Resource.TwPaperImport_QuestionType + "\n";
                case "choiceItemset":
                    return bTip ? Resource.TwPaperImport_OptionTip : Resource.TwPaperImport_Option + "\n";
                case "answerSet":
                    return bTip ? Resource.TwPaperImport_AnswerTip : Resource.TwPaperImport_Answer + "\n";
                case "noteSet":
                    return bTip ? Resource.TwPaperImport_AnalyseTip : Resource.TwPaperImport_Analyse + "\n";
                case "scoreSet":
                    return bTip ? Resource.TwPaperImport_ScoreTip : Resource.TwPaperImport_Score + "\n";
                case "difficultySet":
                    return bTip ? Resource.TwPaperImport_DifficultyTip : Resource.TwPaperImport_Difficulty + "\n";
                case "choiceTitleSet":
                    return bTip ? Resource.TwPaperImport_ChoiceTip : Resource.TwPaperImport_Choice + "\n";
                case "shortAnswer":
                    return bTip ? Resource.TwPaperImport_ShortAnswerTip : Resource.TwPaperImport_ShortAnswer + "\n";
                case "judgeAnswer":
                    return bTip ? Resource.TwPaperImport_JudgeTip : Resource.TwPaperImport_Judge + "\n";
                case "blanAnswer":
                    return bTip ? Resource.TwPaperImport_FillBlankTip : Resource.TwPaperImport_FillBlank + "\n";
                case "compsiveSet":
                    return bTip ? Resource.TwPaperImport_ComprehensiveTip : Resource.TwPaperImport_Comprehensive + "\n";
                case "group3":
                    return Resource.TwPaperImport_Other;
                case "removeFomate":
                    // These three controls return their plain label with no trailing newline.
                    return bTip ? Resource.TwPaperImport_ClearFormatTip : Resource.TwPaperImport_ClearFormat;
                case "insertBlank":
                    return bTip ? Resource.TwPaperImport_SetBlankTip : Resource.TwPaperImport_SetBlank;
                case "batChange":
                    return bTip ? Resource.TwPaperImport_BatchChangeTip : Resource.TwPaperImport_BatchChange;
                case "viewTemplate":
                    return bTip ? Resource.TwPaperImport_ViewTemplateTip : Resource.TwPaperImport_ViewTemplate + "\n";
                case "showAbout":
                    return bTip ? Resource.TwPaperImport_AboutTip : Resource.TwPaperImport_About + "\n";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Applies the named style to the whole selection and returns the start of the first
        /// touched paragraph; if Application is null it returns -1 quietly, and any exception (for
        /// example an unknown style name) shows a prompt and returns -1 with empty text.
        /// </summary>
        private int SetStyle(string style, out string strText)
        {
            try
            {
                if (Application == null)
                {
                    strText = "";
                    return -1;
                }
                Application.Selection.Range.Style = style;
                // Called by hand so the toggle states refresh right after the style change; it
                // only refreshes when the selection is collapsed.
                Application_WindowSelectionChangeEvent(Application.Selection);

                return RefreshSelectParagraphs(out strText);
            }
            catch (Exception)
            {
                MessageBox.Show(Resource.TwPaperImport_FormatFirst, Resource.TwPaperImport_Promt);
                strText = "";
                return -1;
            }
        }

        private int RefreshSelectParagraphs(out string strText)
        {
            // Start and end are read from the selection after the style has been applied.
            int start = Application.Selection.Range.Start;
            // A collapsed caret at 40 gives start 40 and end 41; a paragraph spanning 30 to 45
            // matches, while one spanning 20 to 40 does not, because its End of 40 is below 41.
            int end = Math.Max(Application.Selection.Range.End, start + 1);

            int newStart = start;
            StringBuilder sb = new StringBuilder();
            foreach (Paragraph p in Application.ActiveDocument.Paragraphs)
            {
                // A paragraph counts as selected when it overlaps the range by at least one
                // character; a collapsed selection (start equals end) is treated as covering
                // the character after the caret, so the caret's paragraph matches.
                if (p.Range.End >= (start + 1) && p.Range.Start <= (end - 1))
                {
                    // Records the start of the first matching paragraph in document order; if no
                    // paragraph matches, the original selection start is returned.
                    if (sb.Length <= 0)
                        newStart = p.Range.Start;
                    // Paragraph text is appended with its paragraph marks, so strText can hold
                    // several paragraphs back to back.
                    sb.Append(p.Range.Text);
                }
            }

            // Comments whose scope overlaps the same window are deleted, so the check run by the
            // calling toggle replaces any marks already on these paragraphs.
            foreach (Comment p in Application.ActiveDocument.Comments)
            {
                if (p.Scope.End >= (start + 1) && p.Scope.Start <= (end - 1))
                {
                    p.Delete();
                }
            }
            strText = sb.ToString();
            return newStart;
        }
        
        /// <summary>
        /// 清除格式
        /// </summary>
        private void ClearFormat()
        {
            // Runs in a fixed order: BaseHandel on the document content, then note deletion, then
            // selecting the whole story to clear formatting and remove hyperlinks.
            Document doc = Application.ActiveDocument;
            Cliper.PrepareHandler.BaseHandel(doc.Content);
            Cliper.WordHelp.DeleteNote(doc);
            Application.ActiveDocument.Range(0, 0).Select();
            Application.Selection.WholeStory();
            Application.Selection.ClearFormatting();
            // The count is taken once, and index 1 is deleted each time because the collection
            // shrinks after every deletion.
            int count = Application.Selection.Range.Hyperlinks.Count;
            while (count-- > 0)
            {
                Application.Selection.Range.Hyperlinks[OneValue].Delete();
            }
            // Leaves the first character selected, so the caret ends at the top of the document.
            Application.ActiveDocument.Range(0, 1).Select();
        }

        /// <summary>
        /// Handle exceptions from addin
        /// </summary>
        /// <param name="methodKind">current method of addin</param>
        /// <param name="exception">catched exception of addin</param>
        protected override void OnError(ErrorMethodKind methodKind, Exception exception)
        {
            // Add-in errors show a localized message with the failing method kind appended; the
            // exception itself is not shown.
            MessageBox.Show(Resource.TwPaperImport_ErrorOccured + methodKind, Resource.TwPaperImport_Promt);
        }

        #region Registration
        /// <summary>
        /// Occurs then the realtime registration catch an error
        /// </summary>
        /// <param name="methodKind"></param>
        /// <param name="exception"></param>
        [RegisterErrorHandler()]
        public static void RegisterErrorHandler(RegisterErrorMethodKind methodKind, Exception exception)
        {
            // Registration errors routed here show the same localized error text followed by the
            // method kind.
            MessageBox.Show(Resource.TwPaperImport_ErrorOccured + methodKind, Resource.TwPaperImport_Promt);
        }
        #endregion Registration
    }
}
