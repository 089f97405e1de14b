using System;
using System.Text.RegularExpressions;
using MelroRex.LaunchUtils;

namespace AddinService.Model.BusinessFramework
{
    /// <summary>
    /// 图片model
    /// </summary>
    public class ImageModel
    {
        /// <summary>
        /// The size slots receive the double values formatted with the current culture, so 12.5 can
        /// appear as 12,5 under a comma-decimal culture.
        /// </summary>
        const string IMG = "<img src=\"{0}\" code=\"{1}\" type=\"{2}\" width=\"{3}\" height=\"{4}\"/>";
        //原始img语句中没有高宽
        const string IMGWithoutSize = "<img src=\"{0}\" code=\"{1}\" type=\"{2}\" />";

        /// <summary>
        /// When true, ConvertToImageStr, ConvertToImageStrWithoutSize and ConvertToImage pass Width
        /// and Height through ImageSizeUtils.PixelConvertMillimetre; ConvertImageMillimetreToPixel
        /// and ConvertImageMillimetreToPixel1 ignore it.
        /// </summary>
        public bool ImageIsInPixel = false;

        /// <summary>
        /// 原始的img标签
        /// </summary>
        public string OldImageTag { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string Src { get; set; }

        /// <summary>
        /// 文件唯一的code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 文件类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 文件是否需要上传标识
        /// </summary>
        public bool IsNeedUpload { get; set; }

        public bool issave { get; set; }

        /// <summary>
        /// 图片的宽度
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// 图片的高度
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// 转换html
        /// </summary>
        public void Converter()
        {
            // A null or empty tag leaves every property unchanged, including values from an
            // earlier parse of another tag.
            if (string.IsNullOrEmpty(OldImageTag))
                return;

            // Group 1 is the attribute name and group 3 its value; the opening and closing quotes
            // are matched independently, so a value ends at the first ' or " after it starts.
            // Every name=value pair is visited in order, so a repeated attribute overwrites the
            // earlier one.
            MatchCollection matches = Regex.Matches(OldImageTag, "([^\\s=]+)=(\"|')(.*?)(\"|')");
            foreach (Match m in matches)
            {
                // Names are lower-cased before comparing, so SRC or Src also match; attributes
                // such as alt or style fall through every branch and are ignored.
                if (m.Groups[1].Value.ToLower() == "src")
                {
                    string src = m.Groups[3].Value;
                    // Group 3 is never null, so src="" skips the replace and flows through as an
                    // empty Src, which later makes every builder return an empty string.
                    if (!string.IsNullOrEmpty(src))
                    {
                        // GDI中Image的SRC的斜杠与本地文件夹斜杠不一致的问题
                        src = src.Replace("\\", "/");
                    }

                    if (src.StartsWith("file:///"))
                    {
                        src = src.Substring(8);
                    }

                    // Backslashes were already turned into slashes above, so the suffix is matched
                    // in its slash-separated form.
                    IsNeedUpload = src.StartsWith("http://") || src.EndsWith("Themes/Images/Default/FrameWork/orone.png");
                    Src = src;
                }
                else if (m.Groups[1].Value.ToLower() == "code")
                {
                    Code = m.Groups[3].Value;
                }
                else if (m.Groups[1].Value.ToLower() == "type")
                {
                    Type = m.Groups[3].Value;
                }
                else if (m.Groups[1].Value.ToLower() == "width")
                {
                    double width;
                    // A value that does not parse, such as 50px or auto, leaves the earlier Width
                    // in place, 0 on a fresh object, which the builders treat as no width.
                    if (double.TryParse(m.Groups[3].Value, out width))
                    {
                        Width = width;
                    }
                }
                else if (m.Groups[1].Value.ToLower() == "height")
                {
                    // Same rule as for width: 80% fails to parse and keeps the earlier Height.
                    double height;
                    if (double.TryParse(m.Groups[3].Value, out height))
                    {
                        Height = height;
                    }
                }
            }
        }

        /// <summary>
        /// 把数据再转换成img的字符串形式
        /// </summary>
        /// <returns></returns>
        public string ConvertToImageStr()
        {
            // Returns before any other step, so Src, Width and Height are left untouched when
            // there is no source.
            if (string.IsNullOrEmpty(Src))
            {
                return string.Empty;
            }

            // The query string is cut from the Src property itself, so it stays stripped after the
            // call; a.png?width=10 becomes a.png before a fresh size query is appended below.
            if (Src.IndexOf('?') > -1)
            {
                Src = Src.Substring(0, Src.IndexOf('?'));
            }

            string imgStr = string.Empty;
            // Sizes at or below zero count as absent, giving four cases; if Width or Height is NaN
            // none of the conditions holds and the empty string is returned.
            if (Width <= 0 && Height <= 0)
            {
                imgStr = string.Format(IMGWithoutSize, Src, Code, Type);
            }
            else if (Width > 0 && Height <= 0)
            {
                // The unconverted width goes into the query while the possibly converted one goes
                // into the width attribute; Width itself is overwritten, so the object keeps the
                // converted value afterwards.
                var SrcWidth = Width;
                if (ImageIsInPixel)
                {
                    Width = ImageSizeUtils.PixelConvertMillimetre(Width);
                }

                // Convert.ToInt32 rounds half to even: 100.5 gives ?width=100 and 101.5 gives
                // ?width=102.
                var src = Src + "?width=" + Convert.ToInt32(SrcWidth);
                imgStr = String.Format("<img src=\"{0}\" code=\"{1}\" type=\"{2}\" width=\"{3}\"  />", src,
                                                         Code, Type, Width);
            }
            else if (Width <= 0 && Height > 0)
            {
                var SrcHeight = Height;
                if (ImageIsInPixel)
                {
                    // As in the width-only case, the query uses the original height and the
                    // attribute the converted one, and Height is overwritten.
                    Height = ImageSizeUtils.PixelConvertMillimetre(Height);
                }

                var src = Src + "?height=" + Convert.ToInt32(SrcHeight);
                imgStr = String.Format("<img src=\"{0}\" code=\"{1}\" type=\"{2}\"  height=\"{3}\" />", src,
                                                         Code, Type, Height);
            }
            else if (Width > 0 && Height > 0)
            {
                var SrcWidth = Width;
                var SrcHeight = Height;
                if (ImageIsInPixel)
                {
                    Width = ImageSizeUtils.PixelConvertMillimetre(Width);
                    Height = ImageSizeUtils.PixelConvertMillimetre(Height);
                }

                // Example with ImageIsInPixel false, Src a.png, Width 40 and Height 30: src
                // becomes a.png?height=30&width=40 and the tag ends width="40" height="30"/>.
                var src = Src + "?height=" + Convert.ToInt32(SrcHeight) + "&width=" + Convert.ToInt32(SrcWidth);
                imgStr = String.Format(IMG, src, Code, Type, Width, Height);
            }
            return imgStr;
        }

        /// <summary>
        /// 把数据再转换成img的字符串形式_非图文动态笔记专用
        /// </summary>
        /// <returns></returns>
        public string ConvertToImageStrWithoutSize()
        {
            if (string.IsNullOrEmpty(Src))
            {
                return string.Empty;
            }

            if (Src.IndexOf('?') > -1)
            {
                Src = Src.Substring(0, Src.IndexOf('?'));
            }

            string imgStr = string.Empty;
            // Every branch emits only src, code and type; the branches differ just in the spacing
            // before /> and in whether Width and Height are converted in place when ImageIsInPixel
            // is true.
            if (Width <= 0 && Height <= 0)
            {
                imgStr = string.Format(IMGWithoutSize, Src, Code, Type);
            }
            else if (Width > 0 && Height <= 0)
            {
                // The converted value is stored back into Width but never reaches the returned
                // string.
                if (ImageIsInPixel)
                {
                    Width = ImageSizeUtils.PixelConvertMillimetre(Width);
                }

                string src = Src;
                imgStr = String.Format("<img src=\"{0}\" code=\"{1}\" type=\"{2}\"   />", src,
                                                         Code, Type);
            }
            else if (Width <= 0 && Height > 0)
            {
                if (ImageIsInPixel)
                {
                    Height = ImageSizeUtils.PixelConvertMillimetre(Height);
                }

                string src = Src;
                imgStr = String.Format("<img src=\"{0}\" code=\"{1}\" type=\"{2}\"  />", src,
                                                         Code, Type);
            }
            else if (Width > 0 && Height > 0)
            {
                if (ImageIsInPixel)
                {
                    Width = ImageSizeUtils.PixelConvertMillimetre(Width);
                    Height = ImageSizeUtils.PixelConvertMillimetre(Height);
                }

                string src = Src;
                imgStr = String.Format(IMGWithoutSize, src, Code, Type);
            }
            return imgStr;
        }

        /// <summary>
        /// 把数据以相对毫米的形式转换成相对像素的img的字符串形式
        /// </summary>
        /// <returns></returns>
        public string ConvertImageMillimetreToPixel()
        {
            // Unlike the builders above, it keeps any query string in Src and never consults
            // ImageIsInPixel.
            if (string.IsNullOrEmpty(Src))
            {
                return string.Empty;
            }

            string imgStr = string.Empty;
            if (Width <= 0 && Height <= 0)
            {
                imgStr = string.Format(IMGWithoutSize, Src, Code, Type);
            }
            else if (Width > 0 && Height <= 0)
            {
                // Width is overwritten with the MillimetreConvertPixel result, so each call
                // converts the currently stored value again.
                Width = ImageSizeUtils.MillimetreConvertPixel(Width);
                imgStr = String.Format("<img src=\"{0}\" code=\"{1}\" type=\"{2}\" width=\"{3}\"  />", Src,
                                                         Code, Type, Width);
            }
            else if (Width <= 0 && Height > 0)
            {
                Height = ImageSizeUtils.MillimetreConvertPixel(Height);
                imgStr = String.Format("<img src=\"{0}\" code=\"{1}\" type=\"{2}\"  height=\"{3}\" />", Src,
                                                         Code, Type, Height);
            }
            else if (Width > 0 && Height > 0)
            {
                // Both stored sizes are replaced before formatting, so the tag shows the converted
                // numbers and the object keeps them.
                Width = ImageSizeUtils.MillimetreConvertPixel(Width);
                Height = ImageSizeUtils.MillimetreConvertPixel(Height);
                imgStr = String.Format(IMG, Src, Code, Type, Width, Height);
            }
            return imgStr;
        }

        /// <summary>
        /// 把数据按当前宽高转换成img的字符串形式
        /// </summary>
        /// <returns></returns>
        public string ConvertImageMillimetreToPixel1()
        {
            if (string.IsNullOrEmpty(Src))
            {
                return string.Empty;
            }

            // Writes the stored Width and Height as they are, with no conversion, no query
            // stripping and no change to any property, so repeated calls give the same result.
            string imgStr = string.Empty;
            if (Width <= 0 && Height <= 0)
            {
                imgStr = string.Format(IMGWithoutSize, Src, Code, Type);
            }
            else if (Width > 0 && Height <= 0)
            {
                imgStr = String.Format("<img src=\"{0}\" code=\"{1}\" type=\"{2}\" width=\"{3}\"  />", Src,
                                                         Code, Type, Width);
            }
            else if (Width <= 0 && Height > 0)
            {
                imgStr = String.Format("<img src=\"{0}\" code=\"{1}\" type=\"{2}\"  height=\"{3}\" />", Src,
                                                         Code, Type, Height);
            }
            else if (Width > 0 && Height > 0)
            {
                imgStr = String.Format(IMG, Src, Code, Type, Width, Height);
            }
            return imgStr;
        }

        /// <summary>
        /// 转换成字符串形式（自由笔记使用）
        /// </summary>
        /// <returns></returns>
        public string ConvertToImage()
        {
            if (string.IsNullOrEmpty(Src))
            {
                return string.Empty;
            }

            if (Src.IndexOf('?') > -1)
            {
                Src = Src.Substring(0, Src.IndexOf('?'));
            }

            // Same size handling as ConvertToImageStr, including in-place conversion when
            // ImageIsInPixel is true, but no width or height query is appended to Src.
            string imgStr = string.Empty;
            if (Width <= 0 && Height <= 0)
            {
                imgStr = string.Format(IMGWithoutSize, Src, Code, Type);
            }
            else if (Width > 0 && Height <= 0)
            {
                if (ImageIsInPixel)
                {
                    Width = ImageSizeUtils.PixelConvertMillimetre(Width);
                }
                imgStr = String.Format("<img src=\"{0}\" code=\"{1}\" type=\"{2}\" width=\"{3}\"  />", Src,
                                                         Code, Type, Width);
            }
            else if (Width <= 0 && Height > 0)
            {
                if (ImageIsInPixel)
                {
                    Height = ImageSizeUtils.PixelConvertMillimetre(Height);
                }
                imgStr = String.Format("<img src=\"{0}\" code=\"{1}\" type=\"{2}\"  height=\"{3}\" />", Src,
                                                         Code, Type, Height);
            }
            else if (Width > 0 && Height > 0)
            {
                if (ImageIsInPixel)
                {
                    Width = ImageSizeUtils.PixelConvertMillimetre(Width);
                    Height = ImageSizeUtils.PixelConvertMillimetre(Height);
                }
                imgStr = String.Format(IMG, Src, Code, Type, Width, Height);
            }
            return imgStr;
        }
    }
}
