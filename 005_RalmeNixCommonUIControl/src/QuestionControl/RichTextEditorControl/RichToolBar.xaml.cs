/*
 * Supplies the toolbar behind a rich text editor: each handler acts on the RichTextBox reached
 * through Editor.mainRTB, inserting images, formulas, symbols, tables and screenshots or changing
 * font, superscript, subscript, underline and italic. Pictures from a file, the formula editor or
 * a screen capture are scaled or copied into SystemConstValue.TEMP_DATA_PATH under a new name, and
 * that copy is what gets inserted. The width limit is chosen from where the caret sits: inside a
 * table, in an editor whose Uid is "Connection", or elsewhere. Editor must be assigned before the
 * control loads, because the Loaded handler hooks the box's SelectionChanged to keep the font
 * combo box in step with the caret. The screenshot path runs across several handlers that share
 * the saved window states and the capture object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using AddinService.Enum;
using AddinService.Interface.CommonUIControl;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Formula;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.QuestionControl.EditHelper;
using RalmeNix.CommonUIControl.Screenshot;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Enums;
using RalmeNix.Utils;
using System.Windows.Controls;
using Binding = System.Windows.Data.Binding;
using DataFormats = System.Windows.DataFormats;
using TextBox = System.Windows.Controls.TextBox;
using FontFamily = System.Windows.Media.FontFamily;
using Image = System.Drawing.Image;

namespace RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl
{
    public partial class RichToolBar
    {
        /// <summary>
        /// Text keys from the control library's own language factory; the full global path keeps
        /// them apart from the LanguageKeys brought in by the static using of the global language
        /// factory.
        /// </summary>
        private static global::RalmeNix.CommonUIControl.Language.StringKey CommonLanguageKeys => global::RalmeNix.CommonUIControl.Language.LanguageFactory.LanguageKeys;
        /// <summary>
        /// 可编辑富文本控件
        /// </summary>
        public RichTextEditor Editor { get; set; }
        /// <summary>
        /// 字体列表
        /// </summary>
        readonly List<FontFamily> _allFont = new List<FontFamily>();
        /// <summary>
        /// Caret position recorded right after a symbol is inserted from the popup; myPopup_Closed
        /// moves the caret back here.
        /// </summary>
        TextPointer _curPointer = null;
        /// <summary>
        /// 专业符号
        /// </summary>
        public bool IsInsertSing { get; set; }
        /// <summary>
        /// 添加专业符号时，弹框距离底部的距离
        /// </summary>
        public int DefaultTop { get; set; }
        /// <summary>
        /// InitializeComponent must run first so that canvas1 and cboFontSelect exist. InitFont
        /// fills _allFont before it becomes the combo's ItemsSource, so the combo opens with the
        /// placeholder plus three fonts.
        /// </summary>
        public RichToolBar()
        {
            InitializeComponent();

            // Background is built with the same three strings used when a symbol cell's hover
            // ends, so the palette starts in its resting look.
            List<Background> listbg = new List<Background> { new Background("White", "2", "White") };
            canvas1.DataContext = listbg;
            InitFont();
            cboFontSelect.ItemsSource = _allFont;
        }

        #region 打开页面访加载
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            // Removing before adding keeps exactly one subscription when Loaded fires more than
            // once, for example after the control is unloaded and shown again;
            // RichToolBar_OnUnloaded removes it again.
            Editor.mainRTB.SelectionChanged -= mainRTB_SelectionChanged;
            Editor.mainRTB.SelectionChanged += mainRTB_SelectionChanged;
        }
        #endregion
        #region 工具单击事件
        #region 插入图片
        /// <summary>
        /// Picks a width limit, lets the user choose one picture, shrinks it when it is too wide or
        /// too heavy, otherwise copies it, and inserts the temporary copy into the editor.
        /// </summary>
        private void InsertImage_Click(object sender, RoutedEventArgs e)
        {
            ///从配置文件获取图片的最大大小
            int maxWidth = (int)ImageSizeUtils.MillimetreConvertPixel(SystemConstValue.TitleImage_size);
            // A caret inside a table uses the table image size; otherwise a "Connection" editor
            // uses its own size; the title size set above applies when neither holds.
            if (FlowDocumentHelper.CheckElement(Editor.mainRTB.Selection.Start, typeof(Table)))
            {
                maxWidth = (int)ImageSizeUtils.MillimetreConvertPixel(SystemConstValue.TableImage_size);
            }
            else if (Editor != null && !string.IsNullOrEmpty(Editor.Uid) && Editor.Uid == "Connection")
            {
                maxWidth = (int)ImageSizeUtils.MillimetreConvertPixel(SystemConstValue.ConnectionImage_size);
            }
            var filelist = CommonDlgUtils.SelectFile(LanguageKeys.GlobalLanguage_PictureFile + "|*.bmp;*.jpg;*.jpeg;*.gif;*.png");
            var fileName = string.Empty;
            // Only the first chosen file is used; an empty selection leaves fileName empty and
            // skips straight to refocusing the editor.
            if (filelist.Any())
                fileName = filelist[0];
            if (!string.IsNullOrEmpty(fileName))
            {
                // Files over 800 by GetFileSizeByKb are shrunk even when they are narrow enough.
                bool isLargeFile = FileUtils.GetFileSizeByKb(fileName) > 800;
                var image = Image.FromFile(fileName);
                // A new Guid name with the source extension keeps each inserted picture in its own
                // temporary file.
                var imgTmpPath = $"{SystemConstValue.TEMP_DATA_PATH}\\{Guid.NewGuid()}{FileHelper.GetFileExt(fileName)}";
                // The single | evaluates both bool operands; the result matches ||. Example: limit
                // 500, picture 1200 wide and small, so it is scaled to width 500.
                if (image.Width > maxWidth | isLargeFile)
                {
                    try
                    {
                        if (isLargeFile)
                        {
                            // A heavy but narrow picture keeps its width: with limit 500 and width
                            // 300 the target becomes 300, so it is only re-encoded, never
                            // enlarged.
                            maxWidth = Math.Min(maxWidth, image.Width);
                        }
                        ImageUtils.MakeThumbnail(fileName, imgTmpPath, maxWidth, 0, "W", FileHelper.GetFileExt(fileName));
                    }
                    catch (Exception ex)
                    {
                        // When scaling fails the user is told and the code still goes on to insert
                        // imgTmpPath.
                        Log.Write(Log.LogType.Error, ex.StackTrace, "压缩图片失败");
                        //压缩失败！
                        MsgBoxService.ShowPopupMsg(LanguageKeys.GlobalLanguage_ThumbnailsFailed,
                            LanguageKeys.GlobalLanguage_Error);
                    }

                }
                else
                {
                    /*复制图片到临时文件夹*/
                    FileInfo fileInfo = new FileInfo(fileName);
                    // The Attributes text contains "ReadOnly" when that flag is set; the
                    // assignment replaces every attribute of the source file with Normal.
                    if (fileInfo.Attributes.ToString().IndexOf("ReadOnly", StringComparison.Ordinal) != -1)
                        fileInfo.Attributes = FileAttributes.Normal;
                    File.Copy(fileName, imgTmpPath, true);
                }
                // The GDI+ image is released before the copy is handed to the editor.
                image.Dispose();
                Editor.mainRTB.InsertImage(imgTmpPath);
            }
            Editor.Focus();
        }
        #endregion
        #region 插入插入公式
        /// <summary>
        /// Runs the formula editor, then sizes its output picture like the other inserts and
        /// inserts it together with the formula's data source, so the formula stays editable.
        /// </summary>
        private void InsertFormula_Click(object sender, RoutedEventArgs e)
        {
            // Offline runs only show a prompt and stop.
            if (ContextService.AddInDataCtx != null && ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                MsgBoxService.ShowMsg(LanguageKeys.GlobalLanguage_OffLineCanotUse, MsgButton.OK,
                            LanguageKeys.GlobalLanguage_Prompt,
                            ShowModes.ShowDialog);
                return;
            }
            IFormulaEdit formulaEdit = FormulaFactory.GetFormulaEditWindow();

            formulaEdit.New(FormulaType.Normal);

            var v_wd = formulaEdit as Window;
            // A cancelled dialog stops here; if the editor is not a Window no dialog is shown and
            // the code reads its image straight away.
            if (v_wd != null && (v_wd.ShowDialog() != true)) return;

            // The default limit comes from the editor itself; only a caret inside a table replaces
            // it.
            var maxWidth = Editor.MaxImageWidth;

            if (FlowDocumentHelper.CheckElement(Editor.mainRTB.Selection.Start, typeof(Table)))
            {
                maxWidth = (int)ImageSizeUtils.MillimetreConvertPixel(SystemConstValue.TableImage_size);
            }

            var targetImage = formulaEdit.GetFormulaImage();
            bool isLargeFile = FileUtils.GetFileSizeByKb(targetImage) > 800;
            var image = Image.FromFile(targetImage);
            var imgTmpPath = SystemConstValue.TEMP_DATA_PATH + "\\" + Guid.NewGuid() + FileHelper.GetFileExt(formulaEdit.GetFormulaImage());

            // Too wide or too heavy: both a width and a height bound are passed with mode "HW".
            if (image.Width > maxWidth | isLargeFile)
            {
                try
                {
                    if (isLargeFile)
                    {
                        maxWidth = Math.Min(maxWidth, image.Width);
                    }
                    // The height bound is the picture's own height while that is below the limit,
                    // else the limit. Example: limit 400, picture 900x120, so bounds are 400 and
                    // 120.
                    if (image.Height < maxWidth)
                    {
                        ImageUtils.MakeThumbnail(formulaEdit.GetFormulaImage(), imgTmpPath, maxWidth, Convert.ToInt32(image.Height), "HW", FileHelper.GetFileExt(formulaEdit.GetFormulaImage()));
                    }
                    else
                    {
                        ImageUtils.MakeThumbnail(formulaEdit.GetFormulaImage(), imgTmpPath, maxWidth, maxWidth, "HW", FileHelper.GetFileExt(formulaEdit.GetFormulaImage()));
                    }
                }
                catch (Exception)
                {
                    MsgBoxService.ShowPopupMsg(LanguageKeys.GlobalLanguage_ThumbnailsFailed,
                        LanguageKeys.GlobalLanguage_Error);
                }
            }
            else if (image.Width < maxWidth && image.Height > maxWidth)
            {
                try
                {
                    ImageUtils.MakeThumbnail(formulaEdit.GetFormulaImage(), imgTmpPath, 0, maxWidth, "H", FileHelper.GetFileExt(formulaEdit.GetFormulaImage()));
                }
                catch (Exception ex)
                {
                    throw new Exception($"{CommonLanguageKeys.CommonUIControl_thumbnails}{ex}");
                }
            }
            else
            {
                /*复制图片到临时文件夹*/
                FileInfo fileInfo = new FileInfo(formulaEdit.GetFormulaImage());
                if ((fileInfo.Attributes.ToString().IndexOf("ReadOnly", StringComparison.Ordinal) != -1))
                    fileInfo.Attributes = FileAttributes.Normal;
                File.Copy(formulaEdit.GetFormulaImage(), imgTmpPath, true);
            }
            image.Dispose();
            image = null;
            // Passing the formula data and FormulaType.Normal marks the inserted picture as a
            // formula rather than a plain image.
            Editor.mainRTB.InsertImage(imgTmpPath, formulaEdit.GetFormulaDataSrc(), type: FormulaType.Normal);
        }
        #endregion
        #region 插入专业符号
        /// <summary>
        /// 打开专业符号画板
        /// </summary>
        private void InsertSing_Click(object sender, RoutedEventArgs e)
        {
            // GetAxMath fills both values through ref; they start empty so a failed call leaves
            // nothing to insert.
            string newPath = "";
            string dataSrc = "";
            var reault = AxMathUtils.GetAxMath(ref dataSrc, ref newPath);
            if (reault)
            {
                #region 获取画板，并将其图片画到可修改界面上
                // The picture is inserted only when a data source came back and the returned file
                // is on disk.
                if (!string.IsNullOrEmpty(dataSrc) && File.Exists(newPath))
                {
                    Editor.mainRTB.InsertImage(newPath, dataSrc, type: FormulaType.Sing, bReload: false);
                }
                #endregion
            }

        }

        /// <summary>
        /// Shared mouse-down handler: a Border whose Uid is "Sing" is a symbol cell, any other
        /// sender only hides the palette canvas.
        /// </summary>
        private void uxRichTextEditor_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Border border = sender as Border;
            if (border != null && border.Uid == "Sing")
            {
                IsInsertSing = true;
                // Assigning Selection.Text replaces any selected text with the symbol; an unknown
                // Tag gives an empty string and so just deletes the selection.
                Editor.mainRTB.Selection.Text = AddSing(border);
                // The caret is saved before the popup closes, because myPopup_Closed moves the
                // caret back to this point.
                _curPointer = Editor.mainRTB.CaretPosition;
                List<Background> listbg = new List<Background> { new Background("White", "2", "White") };
                // The hover colour set by Border_MouseMove is reset here, so the cell looks normal
                // the next time the popup opens.
                border.DataContext = listbg;//恢复单个符号的背景色
                canvas1.Visibility = Visibility.Hidden;
                myPopup.IsOpen = false;
            }
            else
            {
                canvas1.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Hover highlight: the first Background argument changes from "White" to "Wheat" while the
        /// mouse is over a symbol cell.
        /// </summary>
        private void Border_MouseMove(object sender, MouseEventArgs e)
        {
            Border border = sender as Border;
            if (border != null)
            {
                List<Background> ll1 = new List<Background>();
                ll1.Add(new Background("Wheat", "2", "White"));
                border.DataContext = ll1;
            }
        }

        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            Border border = sender as Border;
            if (border != null)
            {
                var listbg = new List<Background> { new Background("White", "2", "White") };
                border.DataContext = listbg;//恢复单个符号的背景色
            }
        }

        /// <summary>
        /// 将专业符号添加到文本框中
        /// </summary>
        public string AddSing(Border bor)
        {
            string str = "";
            switch (bor.Tag.ToString())
            {
                case "1":
                    str = "＄";
                    break;
                case "2":
                    str = "²";
                    break;
                case "3":
                    str = "³";
                    break;
                case "4":
                    str = "≌";
                    break;
                case "5":
                    str = "≈";
                    break;
                case "6":
                    str = "≤";
                    break;
                case "7":
                    str = "≥";
                    break;
                case "8":
                    str = "≠";
                    break;
                case "9":
                    str = "∩";
                    break;
                case "10":
                    str = "∪";
                    break;
                case "11":
                    str = "∈";
                    break;
                case "12":
                    str = "‰";
                    break;
                case "13":
                    str = "±";
                    break;
                case "14":
                    str = "∴";
                    break;
                case "15":
                    str = "∵";
                    break;
                case "16":
                    str = "℃";
                    break;
                case "17":
                    str = "℉";
                    break;
                case "18":
                    str = "←";
                    break;
                case "19":
                    str = "→";
                    break;
                case "20":
                    str = "＋";
                    break;
                case "21":
                    str = "－";
                    break;
                case "22":
                    str = "×";
                    break;
                case "23":
                    str = "÷";
                    break;
                case "24":
                    str = "＝";
                    break;
                default:
                    str = "";
                    break;
            }
            return str;
        }

        /// <summary>
        /// Returns focus to the editor and clears IsInsertSing; the saved caret is restored inside
        /// try so an invalid pointer only gets logged.
        /// </summary>
        private void myPopup_Closed(object sender, EventArgs e)
        {
            Editor.mainRTB.Focus();
            IsInsertSing = false;
            try
            {
                if (_curPointer != null)
                {
                    Editor.mainRTB.CaretPosition = _curPointer;
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "");
            }
        }
        #endregion
        #region 软键盘
        private void InsertSpace_Click(object sender, RoutedEventArgs e)
        {
            // Delegates to the editor's Box; the effect of InsertSpace is defined there.
            Editor.Box.InsertSpace();
        }
        #endregion
        #region 插入或符
        private void InsertOr_Click(object sender, RoutedEventArgs e)
        {
            Editor.Box.InsertSpaceSplit();
        }
        #endregion
        #region 插入表格
        private void InsertTable_Click(object sender, RoutedEventArgs e)
        {
            // Routed through the same handler with null arguments, which it never reads.
            btnInsertTable_Click(null, null);
        }
        /// <summary>
        /// Edits the caret's table when the caret is inside one, otherwise inserts a new table of
        /// the size picked in SelectTable.
        /// </summary>
        private void btnInsertTable_Click(object sender, RoutedEventArgs e)
        {
            if (FlowDocumentHelper.CheckElement(Editor.mainRTB.Selection.Start, typeof(Table)))
            {
                //修改表格
                var table = FlowDocumentHelper.GetElement<Table>(Editor.mainRTB.Selection.Start);
                if (table != null)
                {
                    // Size is read from the first row group: its row count and the cell count of
                    // its first row.
                    var curRows = table.RowGroups[0].Rows.Count;
                    int curColumns = 0;
                    if (curRows > 0)
                    {
                        curColumns = table.RowGroups[0].Rows[0].Cells.Count;
                    }

                    // A table with no rows or no cells in its first row is logged and left alone,
                    // since the dialog needs a size to start from.
                    if (curRows < 1 || curColumns < 1)
                    {
                        Log.Write(Log.LogType.Error, "获取的行或列出错", "");
                        return;
                    }

                    SelectTable dialog = new SelectTable();
                    dialog.Owner = Window.GetWindow(this);
                    // The dialog opens with the current size, and UpdateTitle(true) switches its
                    // title to the modify form.
                    dialog.rows = curRows;
                    dialog.columns = curColumns;
                    dialog.UpdateTitle(true);
                    var ret = dialog.ShowDialog();
                    if (ret == true)
                    {
                        // BeginChange and EndChange group the restructuring into one change of the
                        // box, and finally ensures EndChange runs even after a failure.
                        Editor.mainRTB.BeginChange();
                        try
                        {
                            // Receives both the old and the new counts, so the helper can add or
                            // remove rows and columns to reach the chosen size; the style refresh
                            // then applies to the result.
                            FlowDocumentHelper.UpdateTableStruct(table, curRows, curColumns, dialog.rows, dialog.columns);

                            FlowDocumentHelper.RefreshTableStyle(table);

                        }
                        catch (Exception ex)
                        {
                            MsgBoxService.ShowPopupMsg(
                                ex.Message,
                                CommonLanguageKeys.
                                    CommonUIControl_InsertTableFailed);
                            Log.Write(Log.LogType.Error, ex, "");
                        }
                        finally
                        {
                            Editor.mainRTB.EndChange();
                        }


                    }
                }

            }
            else
            {
                //插入新的表格
                SelectTable dialog = new SelectTable();
                // The new-table dialog is owned by the application's main window, while the modify
                // dialog is owned by this control's window.
                dialog.Owner = Application.Current.MainWindow;
                var ret = dialog.ShowDialog();
                if (ret == true)
                {
                    try
                    {
                        Editor.mainRTB.BeginChange();
                        ///表示选中的文本开始
                        var docSelection = new TextRange(Editor.mainRTB.Selection.Start, Editor.mainRTB.Selection.End);
                        var docType = docSelection.GetType();

                        //调用未公开的InsertTable函数，该函数会清空选中的文本
                        MethodInfo insertTableId = docType.GetMethod("InsertTable", BindingFlags.NonPublic | BindingFlags.Instance);
                        var objTable = insertTableId.Invoke(docSelection, new object[] { dialog.rows, dialog.columns });
                        // When the call returns a Table its border is set to zero and the caret
                        // goes into the first cell of the first row, ready for typing.
                        if (objTable is Table table)
                        {
                            table.BorderThickness = new Thickness(0, 0, 0, 0);
                            Editor.mainRTB.CaretPosition = table.RowGroups[0].Rows[0].Cells[0].ContentStart;
                            Editor.mainRTB.Focusable = true;
                            Editor.mainRTB.Focus();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure, including a missing method or a null method info, is shown
                        // to the user and logged; EndChange still runs.
                        MsgBoxService.ShowPopupMsg(ex.Message,
                            CommonLanguageKeys
                                .CommonUIControl_InsertTableFailed);
                        Log.Write(Log.LogType.Error, ex, "");
                    }
                    finally
                    {
                        Editor.mainRTB.EndChange();
                    }

                }
            }
        }


        /// <summary>
        /// The tooltip follows the same table check as the click handler, so it names the action a
        /// click would take.
        /// </summary>
        private void InsertTable_MouseEnter(object sender, MouseEventArgs e)
        {
            if (FlowDocumentHelper.CheckElement(Editor.mainRTB.Selection.Start, typeof(Table)))
            {
                //修改表格
                InsertTable.ToolTip = CommonLanguageKeys.CommonUIControl_ModifyTable;
            }
            else
            {
                //插入新的表格
                InsertTable.ToolTip = CommonLanguageKeys.CommonUIControl_InsertTable;
            }
        }

        #endregion
        #region 选中编辑改变事件
        /// <summary>
        /// Keeps the font combo box showing the font at the caret, without touching the document.
        /// </summary>
        private void mainRTB_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Editor == null || Editor.mainRTB == null)
                {
                    return;
                }

                var selection = Editor.mainRTB.Selection;
                // Goes on only for a collapsed selection (a bare caret) that moved away from the
                // box's LastStart/LastEnd while LastStart is set; any other change returns.
                if (!((selection.Start != Editor.mainRTB.LastStart || selection.End != Editor.mainRTB.LastEnd) &&
                      Editor.mainRTB.LastStart != null) || selection.Start != selection.End)
                {
                    return;
                }
                var fontFamilyOfSelection = selection.GetPropertyValue(TextElement.FontFamilyProperty);

                // Index 0, the placeholder, is shown for a mixed font (UnsetValue), for "微软雅黑" and
                // for "Microsoft YaHei". Spaces are changed to non-breaking spaces on both sides
                // so either spacing compares equal.
                if (!(fontFamilyOfSelection != DependencyProperty.UnsetValue && fontFamilyOfSelection.ToString().Replace(' ', '\u00A0') != "微软雅黑".Replace(' ', '\u00A0')) ||
                    fontFamilyOfSelection.ToString().Replace(' ', '\u00A0') == "Microsoft YaHei".Replace(' ', '\u00A0'))
                {
                    cboFontSelect.SelectedIndex = 0;
                }
                else if (fontFamilyOfSelection.ToString().Replace(' ', '\u00A0') == "宋体".Replace(' ', '\u00A0'))
                {
                    cboFontSelect.SelectedIndex = 1;
                }
                else if (fontFamilyOfSelection.ToString().Replace("Century gothic", "Century Gothic").Replace(' ', '\u00A0') == "Century Gothic".Replace(' ', '\u00A0'))
                {
                    cboFontSelect.SelectedIndex = 2;
                }
                else if (fontFamilyOfSelection.ToString().Replace(' ', '\u00A0') == "Times New Roman".Replace(' ', '\u00A0'))
                {
                    cboFontSelect.SelectedIndex = 3;
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.StackTrace, "mainRTB_SelectionChanged");
            }
        }

        /// <summary>
        /// Undoes the subscription made in UserControl_Loaded.
        /// </summary>
        private void RichToolBar_OnUnloaded(object sender, RoutedEventArgs e)
        {
            Editor.mainRTB.SelectionChanged -= mainRTB_SelectionChanged;
        }
        #endregion
        #region 字体选择
        /// <summary>
        /// Applies the chosen font: index 0 is the placeholder and is ignored, which also stops the
        /// reset to index 0 from mainRTB_SelectionChanged from changing any text.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Editor == null || Editor.mainRTB == null || cboFontSelect.SelectedIndex == 0)
            {
                return;
            }
            else
            {
                var selection = Editor.mainRTB.Selection;
                // Only a non-empty selection gets the font applied directly; a bare caret changes
                // only the editor's CurrentFontFamily below.
                if (selection.Start != selection.End)
                {
                    TextRange range;
                    range = new TextRange(selection.Start, selection.End);
                    range.ApplyPropertyValue(TextElement.FontFamilyProperty, cboFontSelect.SelectedValue);
                    Editor.mainRTB.Focus();
                }
                // _allFont is the combo's ItemsSource, so SelectedIndex lines up with the list;
                // e.g. index 3 gives Times New Roman.
                Editor.mainRTB.CurrentFontFamily = _allFont[cboFontSelect.SelectedIndex];
            }
        }
        /// <summary>
        /// 初始化字体列表
        /// </summary>
        public void InitFont()
        {
            // The first entry holds the localized choose text and stands for no choice; the order
            // here must match the indexes used in mainRTB_SelectionChanged.
            _allFont.Add(new FontFamily(CommonLanguageKeys.CommonUIControl_Choose));
            _allFont.Add(new FontFamily("宋体"));
            _allFont.Add(new FontFamily("Century Gothic"));
            _allFont.Add(new FontFamily("Times New Roman"));
        }
        #endregion
        #endregion
        #region 截屏图片
        /// <summary>
        /// Main window state saved before minimizing for a screenshot and restored when the capture
        /// ends.
        /// </summary>
        private WindowState _oldState;
        private WindowState _parentWindowState;

        /// <summary>
        /// Starts a screenshot by minimizing both windows; capture itself starts later in
        /// AfterStateChanged, which is only hooked when the main window implements
        /// IScreenshotImage.
        /// </summary>
        private void ScreenshotImage_OnClick(object sender, RoutedEventArgs e)
        {
            var window = Application.Current.MainWindow as IScreenshotImage;
            if (window != null) window.AfterStateChanged += AfterStateChanged;
            _oldState = Application.Current.MainWindow.WindowState;
            _parentWindowState = Window.GetWindow(this).WindowState;
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
            Window.GetWindow(this).WindowState = WindowState.Minimized;

        }

        /// <summary>
        /// Raised by the main window; the work is queued on the dispatcher and waits 500 ms before
        /// the capture starts.
        /// </summary>
        private void AfterStateChanged(object sender, EventArgs e)
        {
            DispatcherUtils.BeginInvoke(() =>
            {
                Thread.Sleep(500);
                _screenCapture = new ScreenCapture();
                // The first argument is passed as 30 and the second is the stored last size.
                _screenCapture.StartCapture(30, _lastSize);
                _screenCapture.ScreenCaptured += screenCapture_ScreenCaptured;
                _screenCapture.ScreenCaptureCancelled += screenCapture_ScreenCaptureCancelled;
                var window = Application.Current.MainWindow as IScreenshotImage;
                // The handler unhooks itself, so one toolbar click starts at most one capture.
                if (window != null) window.AfterStateChanged -= AfterStateChanged;
            });
        }

       
        /// <summary>
        /// Cancelling restores the windows the same way as a finished capture but inserts nothing.
        /// </summary>
        private void screenCapture_ScreenCaptureCancelled(object sender, EventArgs e)
        {
            var window = Application.Current.MainWindow as IScreenshotImage;
            if (window != null) window.SetStartLocation();
            // The main window is hidden while its state is restored and made visible again through
            // a later dispatcher call; this control's window is always set to Maximized.
            Application.Current.MainWindow.Visibility = Visibility.Hidden;
            Application.Current.MainWindow.WindowState = _oldState;
            Window.GetWindow(this).WindowState = WindowState.Maximized;
            Application.Current.MainWindow.Activate();
            DispatcherUtils.BeginInvoke(() =>
            {
                Application.Current.MainWindow.Visibility = Visibility.Visible;
            });
        }

        private System.Windows.Size? _lastSize;
        private ScreenCapture _screenCapture;
        private void screenCapture_ScreenCaptured(object sender,
            ScreenCapturedEventArgs e)
        {
            // A capture with no bitmap does nothing, leaving the windows as they were.
            if (e.Bmp != null)
            {
                var window = Application.Current.MainWindow as IScreenshotImage;
                if (window != null) window.SetStartLocation();
                Application.Current.MainWindow.Visibility = Visibility.Hidden;
                Application.Current.MainWindow.WindowState = _oldState;
                Window.GetWindow(this).WindowState = WindowState.Maximized;
                Application.Current.MainWindow.Activate();
                DispatcherUtils.BeginInvoke(() =>
                {
                    Application.Current.MainWindow.Visibility = Visibility.Visible;
                });
                // The picture is saved and inserted only after the windows are restored.
                SaveScreenshotImage(e.Bmp);
            }
        }
       

        /// <summary>
        /// Writes the bitmap to a JPEG file in the temporary folder, then scales or copies it and
        /// inserts it like a picture from disk.
        /// </summary>
        private void SaveScreenshotImage(BitmapSource Bmp)
        {
            JpegBitmapEncoder jpegBitmapEncoder = new JpegBitmapEncoder();
            jpegBitmapEncoder.Frames.Add(BitmapFrame.Create(Bmp));

            // The name joins hour, minute, second and millisecond with no separator: 9:05:07.042
            // gives "95742.jpg". File.Create overwrites any file of the same name.
            string strGuid = DateTime.Now.Hour +
               DateTime.Now.Minute.ToString(CultureInfo.InvariantCulture) +
               DateTime.Now.Second + DateTime.Now.Millisecond;
            string sourcePath = SystemConstValue.TEMP_DATA_PATH + "\\" + strGuid + ".jpg";
            using (Stream stream = File.Create(sourcePath))
            {
                jpegBitmapEncoder.Save(stream);
            }
            ///从配置文件获取图片的最大大小
            int maxWidth = (int)ImageSizeUtils.MillimetreConvertPixel(SystemConstValue.TitleImage_size);
            if (FlowDocumentHelper.CheckElement(Editor.mainRTB.Selection.Start, typeof(Table)))
            {
                maxWidth = (int)ImageSizeUtils.MillimetreConvertPixel(SystemConstValue.TableImage_size);
            }
            else if (Editor != null && !string.IsNullOrEmpty(Editor.Uid) && Editor.Uid == "Connection")
            {
                maxWidth = (int)ImageSizeUtils.MillimetreConvertPixel(SystemConstValue.ConnectionImage_size);
            }


            var fileName = sourcePath;

            bool isLargeFile = FileUtils.GetFileSizeByKb(fileName) > 800;
            var image = Image.FromFile(fileName);
            var imgTmpPath = $"{SystemConstValue.TEMP_DATA_PATH}\\{Guid.NewGuid()}{FileHelper.GetFileExt(fileName)}";
            if (image.Width > maxWidth | isLargeFile)
            {
                try
                {
                    if (isLargeFile)
                    {
                        maxWidth = Math.Min(maxWidth, image.Width);
                    }
                    // Same bounds as the formula path: a short picture is bounded by width alone
                    // with mode "W", a tall one by maxWidth in both directions with mode "HW".
                    if (image.Height < maxWidth)
                    {
                        ImageUtils.MakeThumbnail(fileName, imgTmpPath, maxWidth, 0, "W", FileHelper.GetFileExt(fileName));
                    }
                    else
                    {
                        ImageUtils.MakeThumbnail(fileName, imgTmpPath, maxWidth, maxWidth, "HW", FileHelper.GetFileExt(fileName));
                    }
                }
                catch
                {
                    //压缩失败！
                    MsgBoxService.ShowPopupMsg(LanguageKeys.GlobalLanguage_ThumbnailsFailed,
                        LanguageKeys.GlobalLanguage_Error);
                }

            }
            else if (image.Width < maxWidth && image.Height > maxWidth)
            {
                try
                {
                    ImageUtils.MakeThumbnail(fileName, imgTmpPath, 0, maxWidth, "H", FileHelper.GetFileExt(fileName));
                }
                catch (Exception ex)
                {
                    throw new Exception($"{CommonLanguageKeys.CommonUIControl_thumbnails}{ex}");
                }
            }
            else
            {
                /*复制图片到临时文件夹*/
                FileInfo fileInfo = new FileInfo(fileName);
                if (fileInfo.Attributes.ToString().IndexOf("ReadOnly", StringComparison.Ordinal) != -1)
                    fileInfo.Attributes = FileAttributes.Normal;
                File.Copy(fileName, imgTmpPath, true);
            }
            image.Dispose();
            Editor.mainRTB.InsertImage(imgTmpPath);
        }


        #endregion
        #region 插入上下标

        /// <summary>
        /// Toggles superscript on the selection, but only when the whole selection is upright and
        /// not underlined.
        /// </summary>
        private void btnSuperscript_Click(object sender, RoutedEventArgs e)
        {
            if (Editor != null && Editor.mainRTB != null)
            {
                var docSelection = new TextRange(Editor.mainRTB.Selection.Start, Editor.mainRTB.Selection.End);
                bool flg = true;
                var fontStyle = docSelection.GetPropertyValue(FontStyleProperty);
                // UnsetValue means the selection mixes styles; mixed or italic text blocks the
                // change.
                if (fontStyle == DependencyProperty.UnsetValue || fontStyle.ToString() == "Italic")
                {
                    flg = false;
                }

                var standStyle = docSelection.GetPropertyValue(Inline.TextDecorationsProperty);
                // Mixed decorations, or any underline in the collection, also block the change.
                if (standStyle == DependencyProperty.UnsetValue ||
                    standStyle is TextDecorationCollection)
                {
                    if (standStyle == DependencyProperty.UnsetValue)
                    {
                        flg = false;
                    }
                    if (standStyle is TextDecorationCollection)
                    {

                        foreach (var decoration in standStyle as TextDecorationCollection)
                        {
                            if (decoration != null)
                            {
                                TextDecoration t = decoration;
                                if (t.Location == TextDecorationLocation.Underline)
                                {
                                    flg = false;
                                }
                            }
                        }
                    }
                }
                if (flg)
                {
                    var baseline = docSelection.GetPropertyValue(Inline.BaselineAlignmentProperty);
                    // Already superscript: ClearAllProperties drops all formatting of the range,
                    // including the size 10, before the baseline is set back to normal.
                    if (baseline != null && baseline.ToString() == "Superscript")
                    {
                        docSelection.ClearAllProperties();
                        docSelection.ApplyPropertyValue(Inline.BaselineAlignmentProperty, BaselineAlignment.Baseline);
                    }
                    else
                    {
                        docSelection.ApplyPropertyValue(FontSizeProperty, "10");//上下标字体设置为默认大小10
                        docSelection.ApplyPropertyValue(Inline.BaselineAlignmentProperty, BaselineAlignment.Superscript);
                    }
                }
                Editor.mainRTB.Focus();
            }
        }

        /// <summary>
        /// Same rules as btnSuperscript_Click with Subscript in place of Superscript.
        /// </summary>
        private void btnSubscript_Click(object sender, RoutedEventArgs e)
        {
            if (Editor != null && Editor.mainRTB != null)
            {
                var docSelection = new TextRange(Editor.mainRTB.Selection.Start, Editor.mainRTB.Selection.End);

                bool flg = true;
                var fontStyle = docSelection.GetPropertyValue(FontStyleProperty);
                if (fontStyle == DependencyProperty.UnsetValue || fontStyle.ToString() == "Italic")
                {
                    flg = false;
                }

                var standStyle = docSelection.GetPropertyValue(Inline.TextDecorationsProperty);
                if (standStyle == DependencyProperty.UnsetValue ||
                    standStyle is TextDecorationCollection)
                {
                    if (standStyle == DependencyProperty.UnsetValue)
                    {
                        flg = false;
                    }
                    if (standStyle is TextDecorationCollection)
                    {

                        foreach (var decoration in standStyle as TextDecorationCollection)
                        {
                            if (decoration != null)
                            {
                                TextDecoration t = decoration;
                                if (t.Location == TextDecorationLocation.Underline)
                                {
                                    flg = false;
                                }
                            }
                        }
                    }
                }
                if (flg)
                {
                    var baseline = docSelection.GetPropertyValue(Inline.BaselineAlignmentProperty);
                    if (baseline != null && baseline.ToString() == "Subscript")
                    {
                        docSelection.ClearAllProperties();
                        docSelection.ApplyPropertyValue(Inline.BaselineAlignmentProperty, BaselineAlignment.Baseline);
                    }
                    else
                    {
                        docSelection.ApplyPropertyValue(FontSizeProperty, "10");//上下标字体设置为默认大小10
                        docSelection.ApplyPropertyValue(Inline.BaselineAlignmentProperty, BaselineAlignment.Subscript);
                    }
                }
                // After any click, even a blocked one, the whole document is passed through
                // ClearRunCenter and the result replaces the box's document.
                var doc = FlowDocumentFlag.ClearRunCenter(Editor.mainRTB.Document);
                Editor.mainRTB.Document = doc;
                Editor.mainRTB.Focus();
            }
        }

        /// <summary>
        /// ButtonBase raises Click before it runs its Command, so the command chosen here is the
        /// one this click runs.
        /// </summary>
        private void InsertUnderline_OnClick(object sender, RoutedEventArgs e)
        {
            if (Editor != null && Editor.mainRTB != null)
            {
                var docSelection = new TextRange(Editor.mainRTB.Selection.Start, Editor.mainRTB.Selection.End);
                var baseline = docSelection.GetPropertyValue(Inline.BaselineAlignmentProperty);
                // A mixed baseline or sub/superscript text sets Command to null, so the click
                // leaves the text unchanged.
                if (baseline != null && (baseline == DependencyProperty.UnsetValue ||
                                         baseline.ToString() == "Subscript" || baseline.ToString() == "Superscript"))
                {
                    InsertUnderline.Command = null;
                }
                else
                {
                    InsertUnderline.Command = EditingCommands.ToggleUnderline;
                }

                Editor.mainRTB.Focus();
            }
        }
        /// <summary>
        /// Same rule as InsertUnderline_OnClick, switching between no command and ToggleItalic.
        /// </summary>
        private void InsertItalic_OnClick(object sender, RoutedEventArgs e)
        {
            if (Editor != null && Editor.mainRTB != null)
            {
                var docSelection = new TextRange(Editor.mainRTB.Selection.Start, Editor.mainRTB.Selection.End);
                var baseline = docSelection.GetPropertyValue(Inline.BaselineAlignmentProperty);
                if (baseline != null && (baseline == DependencyProperty.UnsetValue ||
                                         baseline.ToString() == "Subscript" || baseline.ToString() == "Superscript"))
                {
                    InsertItalic.Command = null;
                }
                else
                {
                    InsertItalic.Command = EditingCommands.ToggleItalic;
                }
                Editor.mainRTB.Focus();
            }
        }
        #endregion
    }
}
