/*
 * Takes seven bound values: a container Grid, a StudentStatus, a count, full-screen, running and
 * zoom flags, and a template DrawingBrush. As a side effect it resizes and restyles the named
 * image, the name text and the chain of Border ancestors inside that Grid. Every return path hands
 * back the head image from GetUserImage, so bad or missing input only skips the styling. In
 * full-screen mode the count picks sizes through SetFullScreenCtrl, while normal mode always uses
 * the normal size. SetImgCtrlUi sizes and clips the image, SetBorderUi paints per-Border copies of
 * the brush, SetImgBk1 and SetImgBk2 colour the rings by running state, and SetZoom scales the
 * image.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalmeNix.JsonModel.Schoolbag.GetStudentStatus;
using MelroRex.LaunchUtils;
using System.Windows.Media.Effects;
using System.Windows.Controls.Primitives;

namespace RalmeNix.TeacherCenter.Converters
{
    /// <summary>
    /// 弹出框显示用户信息文本
    /// </summary>
    public class UserImageSourceConverter : IMultiValueConverter
    {
        /// <summary>
        /// Side lengths for the avatar image, read as ints through EnumUtils.GetNumberByEnum;
        /// FullImgSz4T9 shares the value of NorImgSz.
        /// </summary>
        public enum ImageSize
        {
            NorImgSz = 110,
            FullImgSz1 = 172,
            FullImgSz2T3 = 150,
            FullImgSz4T9 = NorImgSz,
            FullImgSzMax = 74
        }
        /// <summary>
        /// Font sizes for the name text, paired case by case with ImageSize; FullTxtSz4T9 shares
        /// the value of NorTxtSz.
        /// </summary>
        public enum TxtSize
        {
            NorTxtSz = 28,
            FullTxtSz1 = 56,
            FullTxtSz2T3 = 36,
            FullTxtSz4T9 = NorTxtSz,
            FullTxtSzMax = 18
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With fewer than seven values there is no student to read, so GetUserImage(null)
            // returns the gray default.
            if (values == null || values.Length < 7)
            {
                return GetUserImage(null);
            }
            Grid dtc = values[0] as Grid;
            StudentStatus stu = values[1] as StudentStatus;
            if (dtc is Grid == false
                || dtc is Grid == false
                || stu is StudentStatus == false)
            {
                // If stu is null, GetUserImage receives null and returns the gray default image.
                return GetUserImage(stu);
            }
            // Both elements are looked up by name inside the Grid; if either is missing, nothing
            // is restyled.
            Image currImg = VisualTreeUtils.GetChildObject<Image>(dtc, "UserImage");
            TextBlock currTxt = VisualTreeUtils.GetChildObject<TextBlock>(dtc, "txtName");
            if (currImg is Image == false || currTxt is TextBlock == false)
            {
                return GetUserImage(stu);
            }
            int randomNumbs;
            // Prefixing "" turns the value into text, so a boxed 3 becomes "3" and null becomes
            // "", which fails to parse.
            if (!int.TryParse("" + values[2], out randomNumbs))
            {
                return GetUserImage(stu);
            }
            bool isFullScreen;
            // bool.TryParse accepts "True" or "False" in any case, which is what a boxed bool
            // yields here.
            if (!bool.TryParse("" + values[3], out isFullScreen))
            {
                return GetUserImage(stu);
            }
            bool isRunning;
            if (!bool.TryParse("" + values[4], out isRunning))
            {
                return GetUserImage(stu);
            }
            bool isZoom;
            if (!bool.TryParse("" + values[5], out isZoom))
            {
                return GetUserImage(stu);
            }
            // The brush acts as a template: SetBorderUi clones it for each Border it paints.
            DrawingBrush res = values[6] as DrawingBrush;
            if (res is DrawingBrush == false)
            {
                return GetUserImage(stu);
            }
            if (isFullScreen)
            {
                SetFullScreenCtrl(randomNumbs, currImg, currTxt, isRunning,isZoom, res);
            }
            else
            {
                // Normal mode ignores the count and always uses size 110 with font size 28.
                currTxt.FontSize = (double)EnumUtils.GetNumberByEnum(TxtSize.NorTxtSz);

                int curImgSz = EnumUtils.GetNumberByEnum(ImageSize.NorImgSz);
                SetImgCtrlUi(currImg, curImgSz, res);
                //无束的时候设置大小为110不变
                if (!stu.userId.Equals("-1"))
                {
                    // Passing false makes SetImgBk1 use the 328x170 normal backdrop.
                    SetImgBk1(currImg, false, isRunning, curImgSz, res);
                    SetZoom(currImg, curImgSz, isZoom);
                }
                else
                {
                    // For the "-1" placeholder, the code walks up three Borders to the Grid,
                    // clears its background and keeps the image at 110, with no rings and no zoom.
                    Border border = currImg.Parent as Border;
                    if (border is Border == false)
                    {
                        return GetUserImage(stu);
                    }
                    Border parent = border.Parent as Border;
                    if (parent is Border == false)
                    {
                        return GetUserImage(stu);
                    }
                    Border outerBorder = parent.Parent as Border;
                    if (outerBorder is Border == false)
                    {
                        return GetUserImage(stu);
                    }
                    Grid parentGrid = outerBorder.Parent as Grid;
                    if (parentGrid is Grid == false)
                    {
                        return GetUserImage(stu);
                    }
                    parentGrid.Background = null;
                    currImg.Height = curImgSz;
                    currImg.Width = curImgSz;
                }
            }

            // Styling is finished; the returned image depends only on stu.
            return GetUserImage(stu);
        }
        /// <summary>
        /// Chooses sizes by count band. A count of 1 uses 172/56 with the full backdrop and zoom.
        /// Counts 2–3 use 150/36, 4–9 use 110/28 and 10–30 use 74/18, and these bands only recolour
        /// the rings. Any other count (0, negative, above 30) changes nothing.
        /// </summary>
        private void SetFullScreenCtrl(int randomNumbs, Image img, TextBlock txt, bool isRunning, bool isZoom,  DrawingBrush res)
        {
            if (randomNumbs == 1)
            {
                int tmpSz = EnumUtils.GetNumberByEnum(ImageSize.FullImgSz1);
                txt.FontSize = (double)EnumUtils.GetNumberByEnum(TxtSize.FullTxtSz1);
                SetImgCtrlUi(img, tmpSz, res);
                SetImgBk1(img, true, isRunning, tmpSz, res);
                SetZoom(img, tmpSz, isZoom);
            }
            else if (randomNumbs == 2 || randomNumbs == 3)
            {
                int tmpSz = EnumUtils.GetNumberByEnum(ImageSize.FullImgSz2T3);
                txt.FontSize = (double)EnumUtils.GetNumberByEnum(TxtSize.FullTxtSz2T3);
                // Text width is one less than the image side, e.g. 150 gives 149; for a count of 1
                // the text width is left as it was.
                txt.Width = tmpSz - 1;
                SetImgCtrlUi(img, tmpSz, res);
                SetImgBk2(img, isRunning, res, tmpSz);
            }
            else if (randomNumbs == 4  ||(randomNumbs >= 5 && randomNumbs <= 9))
            {
                int tmpSz = EnumUtils.GetNumberByEnum(ImageSize.NorImgSz);
                txt.FontSize = (double)EnumUtils.GetNumberByEnum(TxtSize.NorTxtSz);
                txt.Width = tmpSz - 1;
                SetImgCtrlUi(img, tmpSz, res);
                SetImgBk2(img, isRunning, res, tmpSz);
            }
            else if ((randomNumbs >= 10 && randomNumbs <= 16) || (randomNumbs >= 17 && randomNumbs <= 20)
                || (randomNumbs >= 21 && randomNumbs <= 24) || (randomNumbs >= 25 && randomNumbs <= 30))
            {
                int tmpSz = EnumUtils.GetNumberByEnum(ImageSize.FullImgSzMax);
                txt.FontSize = (double)EnumUtils.GetNumberByEnum(TxtSize.FullTxtSzMax);
                txt.Width = tmpSz - 1;
                SetImgCtrlUi(img, tmpSz, res);
                SetImgBk2(img, isRunning, res, tmpSz);
            }
        }

        /// <summary>
        /// The circular clip is built once per size. Later calls with a new size rebuild the clip
        /// and the white border.
        /// </summary>
        private void SetImgCtrlUi(Image img, int sz, DrawingBrush res)
        {
            //修改最外包盒子大小
            img.Width = sz;
            img.Height = sz;
            //修改图片的裁剪
            if (img.Clip is EllipseGeometry && ((EllipseGeometry)img.Clip).RadiusX == sz / 2)
            {
                return;
            }
            EllipseGeometry eg = new EllipseGeometry()
            {
                RadiusX = sz / 2,
                RadiusY = sz / 2,
                Center = new Point(sz / 2, sz / 2)
            };
            img.Clip = eg;
        
            //重设外部壳子样式
            Border borderImg = img.Parent as Border;
            if (borderImg is Border == false)
            {
                return;
            }
            //修改白框整个大小
            //修改白框形状
            int szbd = 3 + sz + 3;
            SetBorderUi(borderImg, szbd, res, "#FFFFFFFF");
        }

        /// <summary>
        /// Requires res.Drawing to be a GeometryDrawing whose Geometry is a GeometryGroup with an
        /// EllipseGeometry first, a LinearGradientBrush as Brush and a Pen set; otherwise a null
        /// dereference throws.
        /// </summary>
        private void SetBorderUi(Border bd, int szbd, DrawingBrush res, string color)
        {
            bd.Width = szbd;
            bd.Height = szbd;
            // Cloning keeps the shared template brush unchanged and gives each Border its own
            // copy.
            res = res.Clone();
            GeometryDrawing g = res.Drawing as GeometryDrawing;
            EllipseGeometry eg = (g.Geometry as GeometryGroup).Children[0] as EllipseGeometry;
            eg.RadiusX = szbd;
            eg.RadiusY = szbd;
            // szbd / 2 is integer division, so 116 places the centre at (58, 58).
            eg.Center = new Point(szbd / 2, szbd / 2);
            GradientStop gs = (g.Brush as LinearGradientBrush).GradientStops[0];
            // ColorConverter parses "#RRGGBB" or "#AARRGGBB" text; the colour goes to the pen that
            // outlines the ring.
            g.Pen.Brush = new SolidColorBrush(
                  (Color)ColorConverter.ConvertFromString(color));
            bd.Background = res;
        }

        /// <summary>
        /// Expects the visual chain Image → Border → Border → Border → Grid; any missing link
        /// leaves everything unchanged. When not running, it clears the Grid background and paints
        /// only the outer ring pale. When running, it paints the middle ring orange and the outer
        /// ring yellow, then sizes the Grid and sets a backdrop image.
        /// </summary>
        private void SetImgBk1(Image img, bool isFullScreen, bool isRunning, int sz, DrawingBrush res)
        {
            Border borderTmp = img.Parent as Border;
            if (borderTmp is Border == false)
            {
                return;
            }
            Border orangeBorder = borderTmp.Parent as Border;
            if (orangeBorder is Border == false)
            {
                return;
            }
            Border parent = orangeBorder.Parent as Border;
            if (parent is Border == false)
            {
                return;
            }
            Grid sc = parent.Parent as Grid;
            if (sc is Grid == false)
            {

                return;
            }
            if (!isRunning)
            {
                sc.Background = null;
                // Outer ring is 11 units wider on each side, e.g. 110 gives 132.
                int szbd = 11 + sz + 11;
                SetBorderUi(parent, szbd, res, "#f2f7fc");
                return;
            }
            #region
            // For size 110, the orange ring is 122 wide and the yellow ring is 132 wide.
            int borderTmpSz = 6 + sz + 6;
            SetBorderUi(orangeBorder, borderTmpSz, res, "#FFC868");
            
            int parentSz = 11 + sz + 11;
            SetBorderUi(parent, parentSz, res, "#FFED98");
            #endregion
            #region 设置圆形头像背景
            string sUri = @"pack://application:,,,/RalmeNix.TeacherCenter;component/Themes/Images/RandomName/";
            if (!isFullScreen)
            {
                sc.Width = 328;
                sc.Height = 170;
                // The border moves down 18 while the Grid moves up 18, so the two offsets cancel
                // for content outside the border.
                parent.Margin = new Thickness(0, 18, 0, 0);
                sc.Margin = new Thickness(0, -18, 0, 0);
                sUri += "randomNameSelected.png";
            }
            else
            {
                sc.Width = 580;
                sc.Height = 260;
                // In full-screen mode, only the border is pushed down 30; the Grid margin is left
                // as it was.
                parent.Margin = new Thickness(0, 30, 0, 0);
                sUri += "randomNameFullSelected.png";
            }
            // Stretch.Fill makes the backdrop image span the Grid size that was just set.
            sc.Background = new ImageBrush(new BitmapImage(new Uri(sUri, UriKind.RelativeOrAbsolute)))
            {
                Stretch = Stretch.Fill
            };
            #endregion
        }
        /// <summary>
        /// Same ancestor walk and ring colouring as SetImgBk1, but it never touches the Grid's
        /// background, size or margin, even when not running.
        /// </summary>
        private void SetImgBk2(Image img, bool isRunning, DrawingBrush res, int sz)
        {
            Border borderTmp = img.Parent as Border;
            if (borderTmp is Border == false)
            {
                return;
            }
            Border orangeBorder = borderTmp.Parent as Border;
            if (orangeBorder is Border == false)
            {
                return;
            }
            Border parent = orangeBorder.Parent as Border;
            if (parent is Border == false)
            {
                return;
            }
            Grid sc = parent.Parent as Grid;
            if (sc is Grid == false)
            {
                return;
            }
            
            if (!isRunning)
            {
                int szbd = 11 + sz + 11;
                SetBorderUi(parent, szbd, res, "#f2f7fc");
                return;
            }
            #region
            int borderTmpSz = 6 + sz + 6;
            SetBorderUi(orangeBorder, borderTmpSz, res, "#FFC868");
      
            int parentSz = 11 + sz + 11;
            SetBorderUi(parent, parentSz, res, "#FFED98");
            #endregion
            
        }
        /// <summary>
        /// Requires RenderTransform to be a TransformGroup with a ScaleTransform at index 1.
        /// CloneCurrentValue yields a modifiable copy, so the change works even when the current
        /// transform is frozen. Assigning the clone replaces the old transform.
        /// </summary>
        private void SetZoom(Image img, int sz, bool isZoom)
        {
            if (isZoom)
            {
                TransformGroup tg = (img.RenderTransform as TransformGroup).CloneCurrentValue();
                ScaleTransform st = tg.Children[1] as ScaleTransform;
                // Centring the origin makes the 0.9 scale shrink the image toward its middle
                // rather than its top-left corner.
                img.RenderTransformOrigin = new Point(.5, .5);
                st.ScaleX = 0.9;
                st.ScaleY = 0.9;
                img.RenderTransform = tg;
            }
            else
            {
                TransformGroup tg = (img.RenderTransform as TransformGroup).CloneCurrentValue();
                ScaleTransform st = tg.Children[1] as ScaleTransform;
                img.RenderTransformOrigin = new Point(.5, .5);
                st.ScaleX = 1;
                st.ScaleY = 1;
                img.RenderTransform = tg;
            }
        }

        /// <summary>
        /// Returns the gray default for no student or a "-1" userId. Otherwise it returns the local
        /// head file if it exists, passes FileUtils.IsEmploy and has a FileUtils.GetFileSize above
        /// 10; in all remaining cases it returns the default user image.
        /// </summary>
        private BitmapImage GetUserImage(StudentStatus stus)
        {
            string sUri = @"pack://application:,,,/RalmeNix.TeacherCenter;component/Themes/Images/userhead/Default_gray.png";
            if (stus != null && !stus.userId.Equals("-1"))
            {
                if (!string.IsNullOrEmpty(stus.LocalUserHead)
                    && System.IO.File.Exists(stus.LocalUserHead)
                    && !FileUtils.IsEmploy(stus.LocalUserHead)
                    && FileUtils.GetFileSize(stus.LocalUserHead) > 10)
                {
                    sUri = stus.LocalUserHead;
                }
                else
                {
                    sUri = @"pack://application:,,,/RalmeNix.TeacherCenter;component/Themes/Images/userhead/Default_user.png";
                }
            }
            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            // OnLoad reads the whole image during EndInit, so the local file is not kept open
            // afterwards.
            bi.CacheOption = BitmapCacheOption.OnLoad;
            bi.UriSource = new Uri(sUri, UriKind.RelativeOrAbsolute);
            bi.EndInit();
            return bi;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
