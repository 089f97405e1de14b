/*
 * Maps a file-type string to the icon, category and caption shown for it, and decides which part
 * of the viewer a context menu belongs to. Four switches compare the string with the
 * SupportFileTypes constants, and each falls back to a default for any other value, including
 * null. GetImage builds icon file paths on IconPath. IconPath is computed from the program folder
 * the first time it is read and then cached in a static field that every caller shares.
 * ContextMenuHitTest reads live WPF mouse state, so it must run on the UI thread while mouse input
 * is being handled.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AddinService.Utils;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.GeneralFile.Resources.Resource;
using RalmeNix.GeneralFile.Types;
using RalmeNix.UIResources.Enums;
using WpfWebControl;

namespace RalmeNix.GeneralFile.Model
{
    /// <summary>
    /// Holds only static members, so it keeps no per-instance state.
    /// </summary>
    class GeneralFileHelper
    {
        /// <summary>
        /// Cached icon folder. It is null until IconPath is first read, and after that every
        /// GetImage call reuses it.
        /// </summary>
        private static string _iconPath;
        /// <summary>
        /// 图标
        /// </summary>
        public static string IconPath
        {
            get
            {
                // The cache is filled lazily and without a lock. Concurrent first reads may each
                // run InitIconPath, and every run assigns the same string.
                if (string.IsNullOrEmpty(_iconPath))
                {
                    InitIconPath();
                }
                return _iconPath;
            }
        }

        /// <summary>
        /// 设置图标
        /// </summary>
        private static void InitIconPath()
        {
            // The icons lie under the program's folder.
            _iconPath = Path.Combine(SystemConstValue.CURRENT_PATH,"BaseModel", "PublicRes", "other", "icon", "11");
        }


        /// <summary>
        /// Returns -1, 0 or 1 to say where a right-click menu applies. It returns -1 when the mouse
        /// is over gridAnnotation or scroll, or when nothing matches; 0 when the mouse is over
        /// element; and 1 when it is over the web control. The checks run in that order. So if the
        /// annotation grid lies over element and contains the mouse, the result is -1 even though
        /// element.IsMouseOver is also true.
        /// </summary>
        public static int ContextMenuHitTest(UIElement gridAnnotation, ScrollViewer scroll, FrameworkElement element, WpfWebkit webControlMain)
        {
            if (gridAnnotation.IsContainMouse() || scroll.IsContainMouse())
            {
                return -1;
            }
            // element may be null; in that case this test is skipped and the web control is tested
            // next.
            if (element != null && element.IsMouseOver)
            {
                return 0;
            }
            // The window that hosts the web control. GetWindow gives null when the control is not
            // inside a Window, and the condition below then fails, so the result is -1.
            var win = Window.GetWindow(webControlMain);
            // All four conditions must hold to return 1: the control exists, its window is active,
            // the mouse is over it, and the right button is not being held at this moment. For
            // example, if the window is in the background, the result is -1 even when the mouse is
            // over the control.
            if (webControlMain != null &&win!=null&& win.IsActive &&
                webControlMain.IsMouseOver && !Mouse.RightButton.Equals(MouseButtonState.Pressed))
            {
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// Image
        /// </summary>
        public static ImageSource GetImage(string type)
        {
            // Loads the 32-pixel icon for a file type from the IconPath folder, passing an Icon32
            // value with each file path to ResImageHelper.LoadFromLocal. A C# string switch
            // compares ordinally and case-sensitively. The caller must therefore pass the type
            // exactly as it is spelled in SupportFileTypes; null or any other text reaches the
            // default branch.
            switch (type)
            {
                case SupportFileTypes.APK:
                    // Example: IconPath ends in "icon\11", so APK loads the file
                    // ...\icon\11\apk_32.png.
                    return ResImageHelper.LoadFromLocal(IconPath + "\\apk_32.png", Icon32.APK);
                case SupportFileTypes.DOC:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\doc_32.png", Icon32.DOC);
                // DOCX reuses the DOC image and Icon32 value, and XLSX below likewise reuses the
                // XLS pair.
                case SupportFileTypes.DOCX:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\doc_32.png", Icon32.DOC);
                case SupportFileTypes.GIF:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\gif_32.png", Icon32.GIF);
                case SupportFileTypes.JAR:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\jar_32.png", Icon32.JAR);
                case SupportFileTypes.JPEG:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\jpeg_32.png", Icon32.JPEG);
                case SupportFileTypes.JPG:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\jpg_32.png", Icon32.JPG);
                case SupportFileTypes.PDF:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\pdf_32.png", Icon32.PDF);
                case SupportFileTypes.PNG:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\png_32.png", Icon32.PNG);
                case SupportFileTypes.SWF:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\swf_32.png", Icon32.SWF);
                case SupportFileTypes.TXT:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\txt_32.png", Icon32.TXT);
                case SupportFileTypes.ZIP:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\zip_32.png", Icon32.ZIP);
                case SupportFileTypes.M4A:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\m4a_32.png", Icon32.M4A);
                case SupportFileTypes.MP3:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\mp3_32.png", Icon32.MP3);
                case SupportFileTypes.NOTE:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\note_32.png", Icon32.NOTE);
                case SupportFileTypes.MP4:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\mp4_32.png", Icon32.MP4);
                case SupportFileTypes.OGG:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\ogg_32.png", Icon32.OGG);
                case SupportFileTypes.THREE_GP:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\3gp_32.png", Icon32.THREE_GP);
                case SupportFileTypes.TS:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\ts_32.png", Icon32.TS);
                case SupportFileTypes.VOB:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\vob_32.png", Icon32.VOB);
                case SupportFileTypes.AVI:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\avi_32.png", Icon32.AVI);
                case SupportFileTypes.RMVB:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\rmvb_32.png", Icon32.RMVB);
                case SupportFileTypes.FLV:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\flv_32.png", Icon32.FLV);
                case SupportFileTypes.EXE:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\exe_32.png", Icon32.EXE);
                case SupportFileTypes.PPT:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\ppt_32.png", Icon32.PPT);
                // PPTX shares the ppt_32.png file with PPT but passes Icon32.PPTX.
                // ConvertTypeToImage, by contrast, maps PPTX to Icon32.PPT.
                case SupportFileTypes.PPTX:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\ppt_32.png", Icon32.PPTX);
                case SupportFileTypes.XLS:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\excel_32.png", Icon32.XLS);
                case SupportFileTypes.XLSX:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\excel_32.png", Icon32.XLS);
                case SupportFileTypes.BMP:
                    return ResImageHelper.LoadFromLocal(IconPath + "\\bmp_32.png", Icon32.BMP);
                default:
                    // Every unmatched type, including null, loads unknowFile_32.png.
                    return ResImageHelper.LoadFromLocal(IconPath + "\\unknowFile_32.png", Icon32.FLV);
            }
        }

        /// <summary>
        /// IconTypes
        /// </summary>
        public static IconTypes GetIconType(string strType)
        {
            // Groups file types into display categories. GIF, JPEG, JPG, PNG and BMP give
            // FitImage. M4A, MP3 and OGG give Music. MP4, THREE_GP, TS, VOB, AVI, RMVB and FLV
            // give Video. Each pair of older and newer Office formats shares WordApp, PptApp or
            // ExcelApp. Anything unmatched, including null, gives IconTypes.File.
            switch (strType)
            {
                case SupportFileTypes.APK:
                    return IconTypes.AndroidApp;
                case SupportFileTypes.DOC:
                    return IconTypes.WordApp;
                case SupportFileTypes.DOCX:
                    return IconTypes.WordApp;
                case SupportFileTypes.GIF:
                    return IconTypes.FitImage;
                case SupportFileTypes.JAR:
                    return IconTypes.JarPack;
                case SupportFileTypes.JPEG:
                    return IconTypes.FitImage;
                case SupportFileTypes.JPG:
                    return IconTypes.FitImage;
                case SupportFileTypes.PDF:
                    return IconTypes.PdfPack;
                case SupportFileTypes.PNG:
                    return IconTypes.FitImage;
                case SupportFileTypes.SWF:
                    return IconTypes.SwfPack;
                case SupportFileTypes.TXT:
                    return IconTypes.Txt;
                case SupportFileTypes.ZIP:
                    return IconTypes.Compress;
                case SupportFileTypes.M4A:
                    return IconTypes.Music;
                case SupportFileTypes.MP3:
                    return IconTypes.Music;
                // NOTE gets its own category, Note, instead of one of the shared ones.
                case SupportFileTypes.NOTE:
                    return IconTypes.Note;
                case SupportFileTypes.MP4:
                    return IconTypes.Video;
                case SupportFileTypes.OGG:
                    return IconTypes.Music;
                case SupportFileTypes.THREE_GP:
                    return IconTypes.Video;
                case SupportFileTypes.TS:
                    return IconTypes.Video;
                case SupportFileTypes.VOB:
                    return IconTypes.Video;
                case SupportFileTypes.AVI:
                    return IconTypes.Video;
                case SupportFileTypes.RMVB:
                    return IconTypes.Video;
                case SupportFileTypes.FLV:
                    return IconTypes.Video;
                case SupportFileTypes.EXE:
                    return IconTypes.Exe;
                case SupportFileTypes.PPT:
                    return IconTypes.PptApp;
                case SupportFileTypes.PPTX:
                    return IconTypes.PptApp;
                case SupportFileTypes.XLS:
                    return IconTypes.ExcelApp;
                case SupportFileTypes.XLSX:
                    return IconTypes.ExcelApp;
                case SupportFileTypes.BMP:
                    return IconTypes.FitImage;
                default:
                    return IconTypes.File;
            }
        }

        /// <summary>
        /// Window
        /// </summary>
        public static string ConvertTypeToWindowTitle(string type)
        {
            // Picks a localized caption from GeneralFileResource; DOCX, PPTX and XLSX share the
            // captions of DOC, PPT and XLS. This switch has no NOTE case. A note therefore gets
            // the generic Window_Title, as unknown and null types do, although GetImage and
            // GetIconType both handle NOTE.
            switch (type)
            {
                case SupportFileTypes.APK:
                    return GeneralFileResource.FileName_APK;
                case SupportFileTypes.DOC:
                    return GeneralFileResource.FileName_DOC;
                case SupportFileTypes.DOCX:
                    return GeneralFileResource.FileName_DOC;
                case SupportFileTypes.GIF:
                    return GeneralFileResource.FileName_GIF;
                case SupportFileTypes.JAR:
                    return GeneralFileResource.FileName_JAR;
                case SupportFileTypes.JPEG:
                    return GeneralFileResource.FileName_JPEG;
                case SupportFileTypes.JPG:
                    return GeneralFileResource.FileName_JPG;
                case SupportFileTypes.PDF:
                    return GeneralFileResource.FileName_PDF;
                case SupportFileTypes.PNG:
                    return GeneralFileResource.FileName_PNG;
                case SupportFileTypes.SWF:
                    return GeneralFileResource.FileName_SWF;
                case SupportFileTypes.TXT:
                    return GeneralFileResource.FileName_TXT;
                case SupportFileTypes.ZIP:
                    return GeneralFileResource.FileName_ZIP;
                case SupportFileTypes.M4A:
                    return GeneralFileResource.FileName_M4A;
                case SupportFileTypes.MP3:
                    return GeneralFileResource.FileName_MP3;
                case SupportFileTypes.MP4:
                    return GeneralFileResource.FileName_MP4;
                case SupportFileTypes.OGG:
                    return GeneralFileResource.FileName_OGG;
                case SupportFileTypes.THREE_GP:
                    return GeneralFileResource.FileName_3GP;
                case SupportFileTypes.TS:
                    return GeneralFileResource.FileName_TS;
                case SupportFileTypes.VOB:
                    return GeneralFileResource.FileName_VOB;
                case SupportFileTypes.AVI:
                    return GeneralFileResource.FileName_AVI;
                case SupportFileTypes.RMVB:
                    return GeneralFileResource.FileName_RMVB;
                case SupportFileTypes.FLV:
                    return GeneralFileResource.FileName_FLV;
                case SupportFileTypes.EXE:
                    return GeneralFileResource.FileName_EXE;
                case SupportFileTypes.PPT:
                    return GeneralFileResource.FileName_PPT;
                case SupportFileTypes.PPTX:
                    return GeneralFileResource.FileName_PPT;
                case SupportFileTypes.XLS:
                    return GeneralFileResource.FileName_XLS;
                case SupportFileTypes.XLSX:
                    return GeneralFileResource.FileName_XLS;
                case SupportFileTypes.BMP:
                    return GeneralFileResource.FileName_BMP;
                default:
                    return GeneralFileResource.Window_Title;
            }
        }

        /// <summary>
        /// Image
        /// </summary>
        public static Icon32 ConvertTypeToImage(string type)
        {
            // Returns the Icon32 value for a type. DOCX, PPTX and XLSX collapse onto DOC, PPT and
            // XLS, and anything unmatched, including null, gives Icon32.UNKNOW.
            switch (type)
            {
                case SupportFileTypes.APK:
                    return Icon32.APK;
                case SupportFileTypes.DOC:
                    return Icon32.DOC;
                case SupportFileTypes.DOCX:
                    return Icon32.DOC;
                case SupportFileTypes.GIF:
                    return Icon32.GIF;
                case SupportFileTypes.JAR:
                    return Icon32.JAR;
                case SupportFileTypes.JPEG:
                    return Icon32.JPEG;
                case SupportFileTypes.JPG:
                    return Icon32.JPG;
                case SupportFileTypes.PDF:
                    return Icon32.PDF;
                case SupportFileTypes.PNG:
                    return Icon32.PNG;
                // BMP sits earlier here than in the other switches. Case order has no effect,
                // because every label is a distinct constant.
                case SupportFileTypes.BMP:
                    return Icon32.BMP;
                case SupportFileTypes.SWF:
                    return Icon32.SWF;
                case SupportFileTypes.TXT:
                    return Icon32.TXT;
                case SupportFileTypes.ZIP:
                    return Icon32.ZIP;
                case SupportFileTypes.M4A:
                    return Icon32.M4A;
                case SupportFileTypes.MP3:
                    return Icon32.MP3;
                case SupportFileTypes.NOTE:
                    return Icon32.NOTE;
                case SupportFileTypes.MP4:
                    return Icon32.MP4;
                case SupportFileTypes.OGG:
                    return Icon32.OGG;
                case SupportFileTypes.THREE_GP:
                    return Icon32.THREE_GP;
                case SupportFileTypes.TS:
                    return Icon32.TS;
                case SupportFileTypes.VOB:
                    return Icon32.VOB;
                case SupportFileTypes.AVI:
                    return Icon32.AVI;
                case SupportFileTypes.RMVB:
                    return Icon32.RMVB;
                case SupportFileTypes.FLV:
                    return Icon32.FLV;
                case SupportFileTypes.EXE:
                    return Icon32.EXE;
                case SupportFileTypes.PPT:
                    return Icon32.PPT;
                case SupportFileTypes.PPTX:
                    return Icon32.PPT;
                case SupportFileTypes.XLS:
                    return Icon32.XLS;
                case SupportFileTypes.XLSX:
                    return Icon32.XLS;
                default:
                    return Icon32.UNKNOW;
            }
        }
    }
}
