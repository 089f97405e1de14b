/*
 * Pulls the images out of clipboard RTF, writes each one to a PNG file under
 * ClipBoardAnalyzer.TempPath, and adds the file paths to the shared ClipBoardAnalyzer.ImageList.
 * GetAllImage clears that list and, when RTF is offered, hands the text to GetRTFImage.
 * GetRTFImage walks the RTF picture by picture. For each picture it reads the size tags and cuts
 * out the hex block, then calls RtfSaveImage, which decodes the hex, saves it (resized or
 * thumbnailed) and records the path. The list therefore holds paths in the order the pictures
 * appear. BitmapToBitmap is a separate helper that turns a WPF BitmapSource into a GDI+ Bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media.Imaging;
using RalmeNix.CommonUIControl.Language;
using RalmeNix.Utils;

namespace RalmeNix.CommonUIControl.QuestionControl.ClipBoardAnalyzer
{
    /// <summary> 图片转换
    /// </summary>
    public class ImageAnalyzer
    {
        #region Mathtype
    
        /// <summary>
        /// Used as a regular expression, so the dot matches any character; a match anywhere in the
        /// RTF text makes IsMathTypeEquation return true.
        /// </summary>
        private const string MathTypeRegx = "objclass Equation.DSMT4";
      
        #endregion
        
        /// <summary>取出剪切板中的所有图片
        /// </summary>
        /// <param name="dataObj"></param>
        public static void GetAllImage(IDataObject dataObj)
        {
            // ImageList is static state on ClipBoardAnalyzer, so it is cleared first; otherwise
            // paths from an earlier paste would be mixed with this one.
            ClipBoardAnalyzer.ImageList.Clear();
            string[] formats = dataObj.GetFormats();
            //Analytic RTF
            if (formats.Contains(DataFormats.Rtf))//
            {
                // The RTF is read from the system clipboard, not from dataObj, so dataObj only
                // decides which branch runs.
                GetRTFImage(Clipboard.GetData(DataFormats.Rtf).ToString());
            }
            else if (formats.Contains(DataFormats.Bitmap))
            {
                // Data that offers only a bitmap leaves the list empty.
                ClipBoardAnalyzer.ImageList.Clear();
            }

        }


        #region Mathtype 判断
        /// <summary>根据rftText判断是否MathType
        /// </summary>
        public static bool IsMathTypeEquation(string rtfText)
        {
            Match match = Regex.Match(rtfText, MathTypeRegx);
            return match.Success;
        }

      

        #endregion

        /// <summary>RTF 先图片存起来,再清除 原文本中的图片
        /// </summary>
        /// <param name="_RtfText"></param>
        private static void GetRTFImage(string _RtfText)
        {
            while (true)
            {
                int i = -1;
                // Each pass starts at the next "pichgoal" tag; when none is left in the remaining
                // text, the loop ends.
                i = _RtfText.IndexOf(@"pichgoal");
                if (i == -1)
                    break;
                //匹配图片大小
                //RTF获取图片的大小单位是1/100mm，微软Word单位为Twip=1/20 point=1/1440 英寸
                //获取图片的实际大小 公式 实际大小=twit/15*图片缩放比例/100
                Match m = Regex.Match(_RtfText, @"picw[\d]+");
                // Each Regex.Match returns the first occurrence in the text that is left, and the
                // trimming further down moves that text forward one picture at a time.
                m = Regex.Match(_RtfText, @"picscalex[\d]+");
                // If there is no picscalex tag, ScaleX stays 0 and W becomes 0, and RtfSaveImage
                // then keeps the original pixel size because it resizes only when width > 0.
                int ScaleX = 0;
                string ScaleXStr = m.Value.Replace("picscalex", "");
                if (!string.IsNullOrEmpty(ScaleXStr))
                {
                    int.TryParse(ScaleXStr, out ScaleX);
                }
                m = Regex.Match(_RtfText, @"picscaley[\d]+");
                int ScaleY = 0;
                string ScaleYStr = m.Value.Replace("picscaley", "");
                if (!string.IsNullOrEmpty(ScaleYStr))
                {
                    int.TryParse(ScaleYStr, out ScaleY);
                }

                m = Regex.Match(_RtfText, @"picwgoal[\d]+");
                int W = 500;
                string WStr = m.Value.Replace("picwgoal", "");
                if (!string.IsNullOrEmpty(WStr))
                {
                    int.TryParse(WStr, out W);
                }
                // Twips are divided by 15 and then scaled by the percentage, using integer
                // division. Example: picwgoal3000 with picscalex50 gives 3000/15 = 200, then
                // 200*50/100 = 100.
                W = W / 15;
                W = (W * ScaleX) / 100;


                m = Regex.Match(_RtfText, @"pichgoal[\d]+");
                int H = 500;
                string HStr = m.Value.Replace("pichgoal", "");
                if (!string.IsNullOrEmpty(HStr))
                {
                    int.TryParse(HStr, out H);
                }
                // Same steps as the width. Example: pichgoal1500 with picscaley100 gives
                // 100*100/100 = 100.
                H = H / 15;
                H = (H * ScaleY) / 100;


                // 8 is the length of "pichgoal", so after this the text starts at the height
                // digits of the current picture.
                _RtfText = _RtfText.Remove(0, i+8);
                i = _RtfText.IndexOf(@"}");
   
            
               _RtfText= _RtfText.Remove(0,i + 1);
                i = _RtfText.IndexOf(@"}");
          

              
                string imageHex = _RtfText.Substring(0, i).Replace("\r\n", "");

                if (RtfSaveImage(imageHex, W, H))
                {
                    if (ClipBoardAnalyzer.ImageList.Count > 0)
                    {
                        /*处理偶然出现的图片多次拷贝问题
                        确认在剪切板复制过程中会出现重复图片文本情况
                         */

                        //去掉所有图片后 检查保留一下一张图片的标签
                        int nIndex=_RtfText.IndexOf(@"lip\bliptag");
                        if (nIndex < 0)
                        {
                            return;
                        }if (nIndex > 400)
                        {
                            _RtfText = _RtfText.Remove(0, nIndex - 400);
                        }
                        else
                        {
                        }

                    }
                }
                else
                {
                     // On failure, the i characters of the undecodable hex block are removed so
                     // that the next search moves past them.
                     _RtfText = _RtfText.Remove(0, i);

                }

            }

        }
        
        /// <summary>
        /// -1 for the width means RtfSaveImage keeps the decoded image at its own size.
        /// </summary>
        private static bool RtfSaveImage(string ImageRtfCode)
        {
            return RtfSaveImage(ImageRtfCode, -1, -1);
        }
        private static bool RtfSaveImage(string ImageRtfCode, int width, int hight)
        {
            // There are two hex digits per byte, and a trailing odd character is ignored. As soon
            // as one pair is not valid hex, the method returns false without writing any file.
            int byteCount = ImageRtfCode.Length / 2;
            byte[] ImageByte = new byte[ImageRtfCode.Length / 2];
            for (int m = 0; m != byteCount; m++)
            {
                string hexPair = ImageRtfCode[m * 2].ToString() + ImageRtfCode[m * 2 + 1].ToString();

                if (!byte.TryParse(hexPair, System.Globalization.NumberStyles.HexNumber, null, out ImageByte[m]))
                    return false;
            }



            try
            {
                System.IO.MemoryStream stream = new System.IO.MemoryStream(ImageByte);
                // FromStream validates the data. Any exception in this try, including the one
                // rethrown when the thumbnail fails, ends in the empty catch, and the method
                // returns false.
                Image Img = Image.FromStream(stream,true,true);
                if (Img != null)
                {
                    if (!Directory.Exists(ClipBoardAnalyzer.TempPath))
                        Directory.CreateDirectory(ClipBoardAnalyzer.TempPath);
                    String fileName = ClipBoardAnalyzer.TempPath + "\\" + Guid.NewGuid().ToString() + ".png";
                    //直接转无损压缩
                    if (width > 0)
                    {
                        using (Bitmap bitmap = new Bitmap(Img, width, hight))
                        {
                            bitmap.Save(fileName);

                        }
                    }

                    else
                    {
                        Img.Save(fileName);
                    }

                    // Images wider than MaxImageWidth get a thumbnail whose path replaces the
                    // full-size one in the list. The full-size file is still left in the temp
                    // folder.
                    if (width > ClipBoardAnalyzer.MaxImageWidth)
                    {
                        String fileName2 = ClipBoardAnalyzer.TempPath + "\\" + Guid.NewGuid().ToString() + "min.png";
                        try
                        {
                            ImageUtils.MakeThumbnail(fileName, fileName2, ClipBoardAnalyzer.MaxImageWidth, 0, "W", ".bmp");
                        }
                        catch(Exception ex)
                        {
                            throw new Exception(LanguageFactory.LanguageKeys.CommonUIControl_thumbnails + ex.ToString());
                        }
                        fileName = fileName2;
                    }
                    ClipBoardAnalyzer.ImageList.Add(fileName);

                    return true;
                }


            }
            catch { }

            return false;
        }
       
      
        /// <summary>
        /// Encodes the source as BMP in memory and reads it back with GDI+. The second Bitmap
        /// copies the pixels, so the result does not depend on the stream that the using block
        /// disposes.
        /// </summary>
        public static System.Drawing.Bitmap BitmapToBitmap(BitmapSource bitmap, string imgType)
        {
            BitmapEncoder bmpBitmapEncoder = new BmpBitmapEncoder();
            System.Drawing.Bitmap oldBitmap = null;
            System.Drawing.Bitmap newBitmap = null;

            using (MemoryStream outStream = new MemoryStream())
            {
                bmpBitmapEncoder.Frames.Add(BitmapFrame.Create(bitmap));
                bmpBitmapEncoder.Save(outStream);

                oldBitmap = new System.Drawing.Bitmap(outStream);
                newBitmap = new System.Drawing.Bitmap(oldBitmap);
            }

            return newBitmap;
        }
    }
}
