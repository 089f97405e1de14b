/*
 * Wraps a hosted formula editor control, fEdit, in a dialog window and exposes it through
 * IFormulaEdit. New, LoadData and LoadFile pass straight through to fEdit. The getters return only
 * values cached by the confirm button, so they stay null until a confirm has succeeded. Confirm
 * pulls data, image, source and prefixed data out of fEdit and sets DialogResult, while cancel and
 * empty data set it to false. Closing the window disposes fEdit, so after the dialog returns,
 * callers read results from the cached getters rather than from the editor.
 */
using System;

using System.Windows;
using System.Windows.Controls;

using AddinService.Interface.Formula;

namespace RalmeNix.Formula.Controls
{
    /// <summary>
    /// Interaction logic for FormulaEditWindow.xaml
    /// </summary>
    public partial class FormulaEditWindow : Window, IFormulaEdit
    {

        #region IFormulaEdit 成员

        /// <summary>
        /// 公式图片地址
        /// </summary>
        public string FormulaImgSrc { get; set; }

        /// <summary>
        /// 公式字符数据
        /// </summary>
        public string FormulaData { get; set; }

        /// <summary>
        /// 带固定前缀的公式字符数据
        /// </summary>
        public string FormulaDataContentFix { get; set; }
        /// <summary>
        /// 公式源文件
        /// </summary>
        public string FormulaDataSrc { get; set; }

        /// <summary>
        /// 公式类型
        /// </summary>
        public FormulaType FormulaType { get; set; }

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public FormulaEditWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 新建公式
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool New(FormulaType type)
        {
            // The type is kept on the window as well as in fEdit; LoadData leaves it unchanged.
            this.FormulaType = type;
            return fEdit.New(type);
        }

        /// <summary>
        /// 加载data数据下，包含类型前缀
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool LoadData(string data)
        {
            return fEdit.LoadData(data);
        }

        /// <summary>
        /// 加载源文件，带文件地址
        /// </summary>
        /// <param name="datasrc"></param>
        /// <returns></returns>
        public bool LoadFile(string datasrc, FormulaType type)
        {
            this.FormulaType = type;
            return fEdit.LoadFile(datasrc, type);
        }

        /// <summary>
        /// 获取公式数据
        /// </summary>
        /// <returns></returns>
        public string GetFormulaData()
        {
            // Returns the value cached by the last successful confirm, not the editor's live
            // content, and null before any confirm.
            return this.FormulaData;
        }

        /// <summary>
        /// 获取公式数据，带前缀头名
        /// </summary>
        /// <returns></returns>
        public string GetFormulaDataContentFix()
        {
            return this.FormulaDataContentFix;
        }

        /// <summary>
        /// 获取公式图片
        /// </summary>
        /// <returns></returns>
        public string GetFormulaImage()
        {
            return this.FormulaImgSrc;
        }

        /// <summary>
        /// 获取公式源文件地址
        /// </summary>
        /// <returns></returns>
        public string GetFormulaDataSrc()
        {
            return this.FormulaDataSrc;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult may only be set on a window opened with ShowDialog; false tells the
            // caller nothing was accepted.
            this.DialogResult = false;
            this.Close();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The data is read first because an empty result ends the dialog like a cancel,
                // without reading image or source. The other cached values then keep whatever they
                // held before.
                this.FormulaData = this.fEdit.GetFormulaData();
                if (string.IsNullOrEmpty(this.FormulaData))
                {
                    this.DialogResult = false;
                    this.Close();
                    return;
                }
                this.FormulaImgSrc = this.fEdit.GetFormulaImage();
                this.FormulaDataSrc = this.fEdit.GetFormulaDataSrc();
                this.FormulaDataContentFix = this.fEdit.GetFormulaDataContentFix();
                // True is reached only when every fEdit getter above returned without throwing.
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                // The error and its stack trace are logged and a message box is shown. The early
                // return skips Close, so the window stays open and the user can retry or cancel.
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "无法获取公式编辑器控件数据，堆栈信息：" + ex, "", ""); 
                MessageBox.Show(RalmeNix.Formula.Language.LanguageFactory.LanguageKeys.Formula_UnableToObtainData, RalmeNix.Formula.Language.LanguageFactory.LanguageKeys.Formula_UnableToGetData, MessageBoxButton.YesNo, MessageBoxImage.Question);
                return;
            }
            this.Close();
        }



        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Releases fEdit as part of closing, before the base Closing handlers run.
            Dispose();
            base.OnClosing(e);
        }

        #region IFormulaEdit 成员


        public void Dispose()
        {
            if (this.fEdit != null)
            {
                this.fEdit.Dispose();
            }
        }

        /// <summary>
        /// The window keeps no snapshot of its own, so there is nothing to capture or restore.
        /// </summary>
        public void CaptureImage(bool needCapture)
        {
        }

        public void UnCaptureImage()
        {
        }

        public bool IsModify
        {
            get
            {
                // False when no editor control exists; otherwise it is whatever fEdit reports.
                return this.fEdit != null && this.fEdit.IsModify;
            }
        }

        #endregion
    }
}
