/*
 * Edits a LaTeX-style formula as plain text and previews it by sending the text to a rendering
 * service. The reply is saved as a GIF in the temp folder and shown in imgFormula. Toolbar buttons
 * insert templates with {Value} placeholders, and clicking inside a placeholder selects its word
 * so that typing replaces it. CreateImage is the shared step: it converts full-width characters,
 * downloads the image under a fresh GUID name, and records the sent text in FormulaInfo and the
 * path in ImageUrl. The IFormulaEdit getters repeat validation and rendering on each call, so each
 * read can trigger a new download.
 */
using System;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Text.RegularExpressions;

using AddinService.Interface.Formula;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Formula.Language;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.Formula.Controls
{
    /// <summary>
    /// Interaction logic for LaTextControl.xaml
    /// </summary>
    public partial class LaTextControl : UserControl, IFormulaEdit
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public LaTextControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// GUID naming the current image file; every CreateImage call sets a new one, and a failed
        /// download clears it.
        /// </summary>
        private string _FormulaID = null;

        /// <summary>
        /// 公式原始内容
        /// </summary>
        private string formulaInfo = null;
        /// <summary>
        /// 公式
        /// </summary>
        public string FormulaInfo { get { return formulaInfo; } set { formulaInfo = value; } }
        /// <summary>
        /// 公式图片地址
        /// </summary>
        private string imageUrl = null;
        /// <summary>
        /// 公式图片地址
        /// </summary>
        public string ImageUrl { get { return imageUrl; } set { imageUrl = value; } }

        /// <summary>
        /// Keeps SelectionChanged from acting on the event it raises itself when it calls Select.
        /// </summary>
        private bool isFirst = true;//当响应文本框点击事件时，是否是第一次


        /// <summary>
        /// 分数式
        /// </summary>
        private void btnFraction_Click(object sender, RoutedEventArgs e)
        {
            // Replaces the current selection, or inserts at the caret, with the template, then
            // renders at once through CreateImage. This skips the empty-text and Chinese-character
            // checks that GetDataImage applies.
            richTxtFormula.SelectedText = @"\frac{Value}{Value}";
            string resultStr = CreateImage(richTxtFormula.Text).Trim();
            if (!string.IsNullOrEmpty(resultStr))
            {
                // An empty result means the download failed and a message was already shown, so
                // the previous preview stays.
                this.imgFormula.Source = new BitmapImage(new Uri(resultStr, UriKind.RelativeOrAbsolute));
            }
        }

        /// <summary>
        /// 根号
        /// </summary>
        private void btnRadicalSign_Click(object sender, RoutedEventArgs e)
        {
            richTxtFormula.SelectedText = @"\sqrt{Value}";
            string resultStr = CreateImage(richTxtFormula.Text).Trim();
            if (!string.IsNullOrEmpty(resultStr))
            {
                this.imgFormula.Source = new BitmapImage(new Uri(resultStr, UriKind.RelativeOrAbsolute));
            }
        }

        /// <summary>
        /// 取得textbox里的字符然后生成图片
        /// </summary>
        /// <returns>string</returns>
        private string GetDataImage()
        {
            // Ideographic spaces (12288) and ordinary spaces are removed only for the checks
            // below; the full text is what gets rendered. For example "\frac{ }{ }" becomes
            // "\frac{}{}", finds "{}" at index 5 and is rejected.
            string imageContent = this.richTxtFormula.Text.Trim().Replace((char)(12288), ' ').Replace(" ", "");

            if (string.IsNullOrEmpty(imageContent) || imageContent.IndexOf("{}") > 0)
            {
                System.Windows.MessageBox.Show(RalmeNix.Formula.Language.LanguageFactory.LanguageKeys.Formula_EnterFormula, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Warning);
                return "";
            }
            // The check runs on the raw text, so a single character in U+4E00–U+9FA5 anywhere
            // blocks rendering.
            if (IsChineseLetter(richTxtFormula.Text))
            {
                System.Windows.MessageBox.Show(RalmeNix.Formula.Language.LanguageFactory.LanguageKeys.Formula_ContainChineseCharacters, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Error);
                return "";
            }
            //获取公式得到图片地址
            return CreateImage(richTxtFormula.Text).Trim();

         
        }

        /// <summary>
        /// 产生公式图片地址
        /// </summary>
        /// <param name="imageContent">公式</param>
        private string CreateImage(string imageContent)
        {
            // The preview button is turned back on only after a successful download.
            this.btnPreviewno.IsEnabled = false;
            // Full-width characters are converted first, so both the stored FormulaInfo and the
            // request use half-width forms; "ｘ＋１" is sent as "x+1".
            imageContent = ToDBC(imageContent);
            string imagePath = FormulaData.TempPath;
            if (!Directory.Exists(imagePath))
            {
                Directory.CreateDirectory(imagePath);
            }
            this.FormulaInfo = imageContent;
            _FormulaID = Guid.NewGuid().ToString();
            // The path is built by plain concatenation, so TempPath must already end with a
            // directory separator.
            this.ImageUrl = imagePath + _FormulaID + ".gif";
            // The formula is escaped before it goes into the query.
            string url = ServerUriService.LatextUrl + "?" + Uri.EscapeDataString(imageContent ?? "");
            //网页地址
            try
            {
                // DownloadFile blocks the calling UI thread until the reply is written to
                // ImageUrl; any failure, including an error response, goes to the catch.
                WebClient myWebClient = new WebClient();
                myWebClient.DownloadFile(url, this.ImageUrl);
            }
            catch
            {
                // The failing request URL is shown to the user. Then ImageUrl, the GUID and
                // FormulaInfo are cleared, so the getters report no formula.
                MessageBox.Show(RalmeNix.Formula.Language.LanguageFactory.LanguageKeys.Formula_UnableToResolveTheFormula + ":" + url , RalmeNix.Formula.Language.LanguageFactory.LanguageKeys.Formula_InternetAccessError);
                this.ImageUrl = "";
                _FormulaID = "";
                this.FormulaInfo = "";
                return "";
            }
            this.btnPreviewno.IsEnabled = true;
            return this.ImageUrl;
        }

        /// <summary>
        /// 在文本框中插入"{Value}"时，能跳转到这个字段
        /// </summary>
        private void richTxtFormula_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // A caret at position 0 cannot be inside a placeholder, so the search is skipped.
            if (richTxtFormula.SelectionStart != 0)
            {
                if (isFirst)
                {
                    int selectIndex = richTxtFormula.SelectionStart;
                    string[] splitStringLst = { @"{Value}" };
                    // Each "{Value}" is 7 characters. After part i is added, placeholder i starts
                    // at SumStrTemp.Length + i * 7. For "\sqrt{Value}" with the caret at 8, part 0
                    // is "\sqrt" (length 5), the placeholder spans 5..11, and 5 < 8 < 12 holds, so
                    // Select(6, 5) picks "Value". A caret right at either brace edge does not
                    // match.
                    string[] strLst = richTxtFormula.Text.Split(splitStringLst, StringSplitOptions.None);
                    if (strLst.Length > 0)
                    {
                        string SumStrTemp = "";
                        for (int i = 0; i < strLst.Length; i++)
                        {
                            SumStrTemp += strLst[i];
                            //为当前下标字符+加'{Value}',再加第几次的'{Value}'
                            if (selectIndex > SumStrTemp.Length + i * 7 && selectIndex < SumStrTemp.Length + (i + 1) * 7)
                            {
                                // The flag is cleared before Select because Select raises
                                // SelectionChanged again. That nested call sees false, skips the
                                // search and resets the flag.
                                isFirst = false;
                                richTxtFormula.Select(SumStrTemp.Length + i * 7 + 1, 5);
                                break;
                            }
                        }
                    }
                }
            }
            isFirst = true;
        }

        private void btnPreviewno_Click(object sender, RoutedEventArgs e)
        {
            // GetDataImage validates and downloads. On failure it has already shown a message and
            // the old preview stays.
            string imageUrl = GetDataImage();
            if (!string.IsNullOrEmpty(imageUrl))
            {
                imgFormula.BeginInit();
                imgFormula.Source = new BitmapImage(new Uri(imageUrl, UriKind.RelativeOrAbsolute));
                imgFormula.EndInit();
            }
        }

        private void richTxtFormula_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the text box renders a fresh preview, so each loss of focus sends a request.
            btnPreviewno_Click(null, null);
        }

        /// <summary>
        /// 加载公式数据
        /// </summary>
        public bool LoadData(string data)
        {
            // Data carrying the LaText prefix has it stripped; other text is loaded as it is. In
            // both cases FormulaInfo is then set by the preview's CreateImage call, or cleared if
            // that fails.
            if (data.StartsWith(FormulaData.FormulaFix[(int)FormulaType.LaText]))
            {
                this.FormulaInfo = data.Substring(FormulaData.FormulaFix[(int)FormulaType.LaText].Length);
                this.richTxtFormula.Text = this.FormulaInfo;
            }
            else
            {
                this.richTxtFormula.Text = data; 
            }
            btnPreviewno_Click(null, null);
            // Returns true even when the preview could not be rendered.
            return true;
        }


        #region IFormulaEdit 成员

        public string GetFormulaData()
        {
            // CreateImage sets formulaInfo to the normalized text, or clears it on failure; a text
            // that fails the checks before it clears it here.
            if (string.IsNullOrEmpty(GetDataImage()))
            {
                this.formulaInfo = "";
            }
            return this.formulaInfo;
        }

        public string GetFormulaImage()
        {
            // Renders again and returns the new local GIF path, or "" if the text fails the checks
            // or the download fails.
            return GetDataImage(); 
        }

        public string GetFormulaDataSrc()
        {
            // Returns the formula text itself, not a file path. GetDataImage refreshes formulaInfo
            // first, but text that fails the checks leaves the previous value in place.
            GetDataImage();
            return this.formulaInfo;
        }

        public bool LoadFile(string datasrc, FormulaType type)
        {
            // datasrc is treated as formula text, not as a file path, and type is not used.
            return LoadData(datasrc);
        }

        /// <summary>
        /// 获取带前缀头名的公式数据
        /// </summary>
        /// <returns>带前缀头名的公式数据</returns>
        public string GetFormulaDataContentFix()
        {
            // Does not render; it prefixes whatever formulaInfo holds, so GetFormulaData should
            // run first to get a validated value.
            return FormulaData.FormulaFix[(int)FormulaType.LaText] + this.formulaInfo;
        }

        #endregion

        #region IFormulaEdit 成员

        /// <summary>
        /// No resources are held between calls, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {

        }

        public void CaptureImage(bool needCapture)
        {
        }

        public void UnCaptureImage()
        {
        }

        #endregion

        /// <summary>
        /// 全角转半角的函数(DBC case) 
        /// 全角空格为12288，半角空格为32 
        /// 其他字符半角(33-126)与全角(65281-65374)的对应关系是：均相差65248 
        /// </summary>
        /// <param name=”input”>输入的字符</param> 
        /// <returns>输出字符</returns> 
        public static string ToDBC(string input)
        {
            // Example: full-width 'Ａ' (65313) becomes 65313 - 65248 = 65, which is 'A'. Characters
            // outside 65281–65374, other than 12288, pass through unchanged.
            char[] c = input.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                if (c[i] == 12288)
                {
                    c[i] = (char)32;
                    continue;
                }
                if (c[i] > 65280 && c[i] < 65375)
                    c[i] = (char)(c[i] - 65248);
            }
            return new string(c);
        }

        /// <summary>
        /// 判断输入的内容是否有中文
        /// </summary>
        /// <param name="text">输入的内容</param>
        /// <returns>得到标志是否有中文</returns>
        private bool IsChineseLetter(string text)
        {
            bool chineseFlag = false;
            // Tests one character at a time and stops at the first match; an empty text returns
            // false.
            for (int i = 0; i < text.Length; i++)
            {
                Regex reg = new Regex(@"^[\u4E00-\u9FA5]$");
                if (reg.IsMatch(text[i].ToString()))
                {
                    chineseFlag = true;
                    break;
                }
            }
            return chineseFlag;
        }

        #region IFormulaEdit 成员

        public bool IsModify
        {
            // Always reports modified, so callers that check it treat any LaText formula as
            // changed.
            get { return true; }
        }
        /// <summary>
        /// 新建公式
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool New(FormulaType type)
        {
            // Nothing is reset; a new formula starts from whatever the text box holds.
            return true;
        }

        #endregion 
    }
}
