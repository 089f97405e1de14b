/*
 * Rewrites image tags in rich-text HTML so that their pictures sit on the upload server at the
 * size they are shown. SaveImageList parses the tags, drops those whose Src ends with
 * "/orone.png", and passes the rest to SaveImage. For each image, SaveImage downloads server files
 * or reads local ones. When the stored picture is smaller than its display size, it makes a
 * resized temp copy through JudgeImageEnlargement and JudgeImageDrag. It then uploads anything not
 * already on the server through UploadFile. Each old tag is swapped for one rebuilt from its
 * updated model, and the server base URL is stripped; ReplaceImageSrc later turns relative srcs
 * back into absolute ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using AddinService.Model.BusinessFramework;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.HtmlService
{
    class ImageService : IImageService
    {
        //是否处理图片的像素大小
        public bool ImageIsInPixel = true;

        /// <summary>
        /// Returns HTML whose image tags point at uploaded files, relative to the server base URL.
        /// Any failure is logged and surfaces as one localized "try again" exception.
        /// </summary>
        public string SaveImageList(string content)
        {
            if (string.IsNullOrEmpty(content) || !content.Contains("<img"))
            {
                return content;
            }
            // Keeps the untouched input so that failure logs can show it beside the rewritten
            // text.
            var scontent = content;
            if (content.IndexOf("file:///", StringComparison.Ordinal) > 0)
            {
                content = content.Replace("file:///", "");
            }

            try
            {
                // Each model carries the tag text it came from (OldImageTag), its Src, Code and
                // displayed Width/Height; these drive both the upload and the later text
                // replacement.
                var images = RichTextBiz.GetImages(content, ImageIsInPixel);
                if (images != null && images.Count > 0)
                {
                    // Removal is done after the scan because removing from a list while
                    // enumerating it with foreach would throw.
                    List<ImageModel> noimages = new List<ImageModel>();
                    foreach (var imageModel in images)
                    {
                        if (imageModel.Src.EndsWith("/orone.png"))
                        {
                            noimages.Add(imageModel);
                        }
                    }
                    if (noimages.Count > 0)
                    {
                        foreach (var imageModel in noimages)
                        {
                            images.Remove(imageModel);
                        }
                    }
                }
                // Models come back mutated in place: Src and Code may now hold uploaded names, and
                // issave reports whether every upload for that tag succeeded.
                var lis = SaveImage(images);
                foreach (var limg in lis)
                {
                    // This throw is inside the try, so the outer catch logs again and replaces it
                    // with the localized message.
                    if (!limg.issave)
                    {
                        var msg = string.Format("图片上传失败{0}, {1} , {2}", limg.OldImageTag, scontent, content);
                        Log.Write(Log.LogType.Error, msg);
                        throw new Exception(msg);
                    }
                    if (content.IndexOf("file:///", StringComparison.Ordinal) > 0)
                    {
                        content = content.Replace("file:///", "");
                    }
                    // A Src containing "{x:Null}" means the tag has no usable picture, so the tag
                    // is deleted rather than rebuilt.
                    if (limg.Src.Contains("{x:Null}"))
                    {
                        content = content.Replace(limg.OldImageTag, String.Empty);
                    }
                    else
                    {
                        // string.Replace swaps every occurrence, so identical tags repeated in the
                        // content are all rewritten by a single model.
                        content = content.Replace(limg.OldImageTag, limg.ConvertToImageStr());
                    }
                }
                // Strips the server prefix in both its plain form and with the :80 port removed,
                // leaving relative paths; ReplaceImageHttpSrc adds the prefix back when the
                // content is shown.
                content = content.Replace(ServerUriService.ApacheUrl, "");
                content = content.Replace(ServerUriService.Remove80Port(ServerUriService.ApacheUrl), "");
            }
            catch (Exception ex)
            {
                var msg = string.Format("图片上传失败{0}, {1} , {2}", scontent, content, ex.StackTrace);
                Log.Write(Log.LogType.Error, msg);
                throw new Exception(LanguageFactory.LanguageKeys.GlobalLanguage_PictureTryAgain);
            }
            return content;
        }

        /// <summary>
        /// Processes each model in order. A server image with a positive size is downloaded to a
        /// temp file and resized if too small for its display size. A non-server image with a
        /// positive size is checked in place. Finally any absolute, non-server Src is uploaded.
        /// issave starts true and is cleared only by a failed upload.
        /// </summary>
        public List<ImageModel> SaveImage(List<ImageModel> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].issave = true;
                string dragImagePath;
                // Both the plain and the port-stripped form of the server URL count as "already on
                // the server".
                if ((list[i].Src).StartsWith(ServerUriService.ApacheUrl) || (list[i].Src).StartsWith(ServerUriService.Remove80Port(ServerUriService.ApacheUrl)))
                {
                    if (list[i].Width > 0 && list[i].Height > 0)
                    {
                        IDownloadService service = BusinessFactory.GetInstance().GetDownloadService();

                        var surl = list[i].Src;
                        // The query string is dropped before downloading, e.g. ".../a.png?t=5" is
                        // fetched as ".../a.png".
                        if (surl.IndexOf('?') > -1)
                        {
                            surl = surl.Substring(0, surl.IndexOf('?'));
                        }
                        string downpath = SystemConstValue.TEMP_DATA_PATH + "\\" + Guid.NewGuid() + FileHelper.GetFileExt(list[i].Src);
                        // The extension is taken from the full Src, so any query text it picked up
                        // is cut off here to keep a usable temp file name.
                        if (downpath.IndexOf('?') > -1)
                        {
                            downpath = downpath.Substring(0, downpath.IndexOf('?'));
                        }
                        service.DownFileSync(surl, downpath, null);
                        if (JudgeImageEnlargement(downpath, list[i].Width, list[i].Height))
                        {
                            // Called only after JudgeImageEnlargement said the file is too small,
                            // so a resized copy is made only when the picture would otherwise be
                            // stretched.
                            dragImagePath = JudgeImageDrag(downpath, list[i].Width, list[i].Height);
                            if (!string.IsNullOrEmpty(dragImagePath))
                            {
                                list[i].Src = dragImagePath;
                            }
                        }

                    }
                }
                else if (!(list[i].Src).StartsWith(ServerUriService.ApacheUrl) &&!(list[i].Src).StartsWith(ServerUriService.Remove80Port(ServerUriService.ApacheUrl)) &&list[i].Width > 0 && list[i].Height > 0)
                {
                    if (JudgeImageEnlargement(list[i].Src, list[i].Width, list[i].Height))
                    {
                        dragImagePath = JudgeImageDrag(list[i].Src, list[i].Width, list[i].Height);
                        if (!string.IsNullOrEmpty(dragImagePath))
                        {
                            list[i].Src = dragImagePath;
                        }
                    }
                }
                // A rooted Windows path such as a temp file parses as an absolute file URI, so
                // resized copies and other local images reach the upload branch, while relative
                // paths are left alone.
                Uri uriResult = new Uri(list[i].Src, UriKind.RelativeOrAbsolute);
                if (uriResult.IsAbsoluteUri && !(list[i].Src).StartsWith(ServerUriService.ApacheUrl) && !(list[i].Src).StartsWith(ServerUriService.Remove80Port(ServerUriService.ApacheUrl)))
                {
                    string targetFilename;
                    if (UploadFile(list[i].Src, out targetFilename))
                    {
                        list[i].Src = targetFilename;
                        var code = list[i].Code;
                        // Code is uploaded as a second file only when it names an existing local
                        // file; otherwise it stays as it is.
                        if (!string.IsNullOrEmpty(code) && System.IO.File.Exists(code))
                        {
                            if (UploadFile(code, out targetFilename))
                            {
                                list[i].Code = targetFilename;
                            }
                            else
                            {
                                list[i].issave = false;
                            }
                        }
                    }
                    else
                    {
                        list[i].issave = false;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the path of a new temp copy scaled to width×height (rounded with
        /// Convert.ToInt32), or an empty string if the path is empty or missing, resizing is off,
        /// the size is not positive, or the picture already has that size. A thumbnail failure is
        /// rethrown with a localized prefix.
        /// </summary>
        public string JudgeImageDrag(string path, double width, double height)
        {
            string dragImgPath = string.Empty;
            if (string.IsNullOrEmpty(path))
            {
                return dragImgPath;
            }
            if (!System.IO.File.Exists(path))
            {
                return dragImgPath;
            }
            if (ImageIsInPixel == false)
            {
                return dragImgPath;
            }
            bool dragImage = false;
            using (var fromFile = Image.FromFile(path))
            {
                if (width <= 0 || height <= 0)
                {
                    return dragImgPath;
                }
                // Sizes are compared as rounded integers, e.g. a display width of 199.6 rounds to
                // 200 and matches a 200-pixel-wide file.
                if (Convert.ToInt32(fromFile.Width) != Convert.ToInt32(width) ||
                    Convert.ToInt32(fromFile.Height) != Convert.ToInt32(height))
                {
                    dragImage = true;
                }
            }
            // The resize runs after the using block has disposed the Image, because Image.FromFile
            // keeps the file locked until disposal and MakeThumbnail reads the same path.
            if (dragImage)
            {
                try
                {
                    string thumbnailPath = SystemConstValue.TEMP_DATA_PATH + "\\" + Guid.NewGuid() + FileHelper.GetFileExt(path);
                    ImageUtils.MakeThumbnail(path, thumbnailPath, Convert.ToInt32(width), Convert.ToInt32(height), "HW", FileHelper.GetFileExt(path));
                    dragImgPath = thumbnailPath;
                }
                catch (Exception ex)
                {
                    throw new Exception(LanguageFactory.LanguageKeys.GlobalLanguage_ThumbnailsFailed + ex);
                }
            }
            return dragImgPath;
        }

        /// <summary>
        /// Returns true when the picture on disk is smaller than the requested size in either
        /// dimension. For example, a 100×80 file shown at 200×80 gives true, while 300×80 gives
        /// false. It also gives false for an empty or missing path, when resizing is off, or when
        /// either requested size is not positive.
        /// </summary>
        public bool JudgeImageEnlargement(string path, double width, double height)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            if (!System.IO.File.Exists(path))
            {
                return false;
            }
            if (ImageIsInPixel == false)
            {
                return false;
            }
            using (var fromFile = Image.FromFile(path))
            {
                if (width <= 0 || height <= 0)
                {
                    return false;
                }
                if (Convert.ToInt32(fromFile.Width) < Convert.ToInt32(width) || Convert.ToInt32(fromFile.Height) < Convert.ToInt32(height))
                {
                    return true;
                }
                return false;
            }
        }

        //上传单个文件
        public bool UploadFile(string localFilename, out string targetFilename)
        {
            targetFilename = "";
            FileUpRsp rsp;
            // Returns false, with targetFilename left empty, when the upload call fails or gives
            // no response. It throws when the result code is neither 0 nor 1 or when any file is
            // reported as failed. Otherwise the server name is looked up in succFiles by the local
            // file's name.
            bool res = BusinessFactory.GetInstance().GetUpLoadService().UpFileSync(ServerUriService.HttpUploadPath, localFilename, out rsp);
            if (res && rsp != null)
            {
                if (rsp.serverResult.resultCode == 0 || rsp.serverResult.resultCode == 1)
                {
                    if (rsp.failFiles != null && rsp.failFiles.Count > 0)
                    {
                        Log.Write(Log.LogType.Error, "上传文件失败：" + rsp.failReason, "试题编辑", "ImageFileService.SaveImage");
                        throw new Exception(LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "：" + rsp.failReason);
                    }
                    else
                        targetFilename = rsp.succFiles[FileHelper.GetFileName(localFilename)];
                    return res;
                }
                else
                    throw new Exception(LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "：" + rsp.failReason);
            }
            else
                return res;
        }

        /// <summary>
        /// Returns the value of the first double-quoted src attribute in the matched tag, or an
        /// empty string if there is none; nothing is downloaded and no src is changed.
        /// </summary>
        public string DownImgAndReplaceSrc(Match match)
        {
            string result = "";
            Regex re1 = new Regex("src=\"([^\"]+)\"", RegexOptions.IgnoreCase);
            MatchCollection mc1 = re1.Matches(match.Value);
            if (mc1.Count >= 1)
                result = mc1[0 ].Groups[1 ].Value;
            return result;
        }

        /// <summary>
        /// Same resizing pass as SaveImageList, but nothing is uploaded. Each tag is rebuilt from
        /// its model, so resized images end up pointing at local temp files.
        /// </summary>
        public string ImageSizeConvert(string content)
        {
            if (string.IsNullOrEmpty(content) || !content.Contains("<img"))
            {
                return content;
            }
            if (content.IndexOf("file:///", StringComparison.Ordinal) > 0)
            {
                content = content.Replace("file:///", "");
            }
            // Always asks for pixel sizes, whatever ImageIsInPixel is set to.
            var images = RichTextBiz.GetImages(content, true);
            if (images != null && images.Count > 0)
            {
                List<ImageModel> noimages = new List<ImageModel>();
                foreach (var imageModel in images)
                {
                    if (imageModel.Src.EndsWith("/orone.png"))
                    {
                        noimages.Add(imageModel);
                    }
                }
                if (noimages.Count > 0)
                {
                    foreach (var imageModel in noimages)
                    {
                        images.Remove(imageModel);
                    }
                }
            }
            // GetImages may give null, and the resize loop below would otherwise dereference it.
            if (images == null)
                return content;
            foreach (var limg in images)
            {
                string dragImagePath;
                if ((limg.Src).StartsWith(ServerUriService.ApacheUrl) || (limg.Src).StartsWith(ServerUriService.Remove80Port(ServerUriService.ApacheUrl)))
                {
                    if (limg.Width > 0 && limg.Height > 0)
                    {
                        IDownloadService service = BusinessFactory.GetInstance().GetDownloadService();

                        var surl = limg.Src;
                        if (surl.IndexOf('?') > -1)
                        {
                            surl = surl.Substring(0, surl.IndexOf('?'));
                        }
                        string downpath = SystemConstValue.TEMP_DATA_PATH + "\\" + Guid.NewGuid() + FileHelper.GetFileExt(limg.Src);
                        if (downpath.IndexOf('?') > -1)
                        {
                            downpath = downpath.Substring(0, downpath.IndexOf('?'));
                        }
                        service.DownFileSync(surl, downpath, null);
                        if (JudgeImageEnlargement(downpath, limg.Width, limg.Height))
                        {
                            dragImagePath = JudgeImageDrag(downpath, limg.Width, limg.Height);
                            if (!string.IsNullOrEmpty(dragImagePath))
                            {
                                limg.Src = dragImagePath;
                            }
                        }
                    }
                }
                else if (!(limg.Src).StartsWith(ServerUriService.ApacheUrl) && !(limg.Src).StartsWith(ServerUriService.Remove80Port(ServerUriService.ApacheUrl)) && limg.Width > 0 && limg.Height > 0)
                {
                    if (JudgeImageEnlargement(limg.Src, limg.Width, limg.Height))
                    {
                        dragImagePath = JudgeImageDrag(limg.Src, limg.Width, limg.Height);
                        if (!string.IsNullOrEmpty(dragImagePath))
                        {
                            limg.Src = dragImagePath;
                        }
                    }
                }
                if (content.IndexOf("file:///", StringComparison.Ordinal) > 0)
                {
                    content = content.Replace("file:///", "");
                }
                content = content.Replace(limg.OldImageTag, limg.ConvertToImage());
            }
            return content;
        }

        /// <summary>
        /// 替换html的图片src
        /// </summary>
        /// <returns></returns>
        public string ReplaceImageSrc(string content, bool isEcpDlsUrl = false)
        {
            if (string.IsNullOrEmpty(content))
            {
                return "";
            }
            try
            {
                Regex re = new Regex("<img[^>]+>", RegexOptions.IgnoreCase);
                MatchCollection mc = re.Matches(content);
                for (int i = 0; i < mc.Count; i++)
                {
                    // Replace rewrites all copies of the matched tag at once, so a later match
                    // with the same text finds nothing left to replace.
                    content = content.Replace(mc[i].Value.ToString(CultureInfo.InvariantCulture), ReplaceImageHttpSrc(mc[i], isEcpDlsUrl));
                }
                return content;
            }
            catch (Exception ex)
            {
                var msg = "文档转换远程http失败！输入的内容是:( " + content + " )无法转换。  详细信息为：" + ex;
                Log.Write(Log.LogType.Error, msg, "文档转换", "");
            }
            return content;
        }

        /// <summary>
        /// 替换图片远程web路径
        /// </summary>
        /// <returns></returns>
        public string ReplaceImageHttpSrc(Match match, bool isEcpDlsUrl = false)
        {
            string src = "";
            string code = "";
            string type = "";
            string sheight = "";
            string swidth = "";

            Regex re1 = new Regex("src=\"([^\"]+)\"", RegexOptions.IgnoreCase);
            MatchCollection mc1 = re1.Matches(match.Value);
            Regex re2 = new Regex("code=\"([^\"]+)\"", RegexOptions.IgnoreCase);
            MatchCollection mc2 = re2.Matches(match.Value);
            Regex re3 = new Regex("type=\"([^\"]+)\"", RegexOptions.IgnoreCase);
            Regex re4 = new Regex("width=\"([^\"]+)\"", RegexOptions.IgnoreCase);
            MatchCollection mc4 = re4.Matches(match.Value);
            Regex re5 = new Regex("height=\"([^\"]+)\"", RegexOptions.IgnoreCase);
            MatchCollection mc5 = re5.Matches(match.Value);
            MatchCollection mc3 = re3.Matches(match.Value);

            if (mc1.Count >= 1)
                src = mc1[0].Groups[1].Value;
            if (mc2.Count >= 1)
            {
                code = mc2[0].Groups[1].Value;
                // A split marker is returned as a bare tag at once, before any src check or URL
                // prefixing.
                if (code == QuestionFlag.BLANKSPLITTAG)
                {
                    return string.Format("<img src=\"{0}\" Code=\"{1}\"/>", src, code);
                }
            }
            if (mc3.Count >= 1)
                type = mc3[0].Groups[1].Value;
            if (mc4.Count >= 1)
                sheight = mc4[0].Groups[1].Value;
            if (mc5.Count >= 1)
                swidth = mc5[0].Groups[1].Value;
            if (string.IsNullOrEmpty(src) || src == "{x:Null}")
            {
                Log.Write(Log.LogType.Error, "获取图片路径错误");
                return "";
            }
            if (src.StartsWith("file:///"))
                src = src.Substring("file:///".Length);

            var imgServerUrl = ServerUriService.ApacheUrl;

            // A missing server URL is only logged; the relative src is then prefixed with an empty
            // or null value and so stays relative.
            if (string.IsNullOrEmpty(imgServerUrl))
            {
                Log.Write(Log.LogType.Error, "获取图片资源http服务器地址失败", "获取图片");
            }
            Uri uriResult = new Uri(src, UriKind.RelativeOrAbsolute);
            // Absolute srcs are kept as they are; only relative ones, as left by SaveImageList,
            // get a base URL.
            if (!uriResult.IsAbsoluteUri)
            {
                if (isEcpDlsUrl)
                {
                    src = ServerUriService.EcpDlsUrl + src;
                }
                else
                {
                    src = imgServerUrl + src;
                }
            }

            double height = 0;
            double width = 0;
            double btemp;
            if (!string.IsNullOrEmpty(swidth))
            {
                if (double.TryParse(swidth, out btemp))
                {
                    height = btemp;
                }
            }

            double wtemp;
            if (!string.IsNullOrEmpty(sheight))
            {
                if (Double.TryParse(sheight, out wtemp))
                {
                    width = wtemp;
                }
            }
            if (src.IndexOf('?') > -1)
            {
                src = src.Substring(0, src.IndexOf('?'));
            }
            if (!string.IsNullOrEmpty(swidth) && height > 0 && !string.IsNullOrEmpty(sheight) && width > 0)
            {
                return string.Format("<img src=\"{0}\" Code=\"{1}\" Type=\"{2}\" Width=\"{3}\" Height=\"{4}\" />", src, code, type, sheight, swidth);
            }
            else if (height <= 0 && width > 0)
            {
                return string.Format("<img src=\"{0}\" Code=\"{1}\" Type=\"{2}\" Width=\"{3}\"  />", src, code, type, sheight);
            }
            else if (height > 0 && width <= 0)
            {
                return string.Format("<img src=\"{0}\" Code=\"{1}\" Type=\"{2}\" Height=\"{3}\"  />", src, code, type, swidth);
            }
            else if (height <= 0 && width <= 0)
            {
                return string.Format("<img src=\"{0}\" Code=\"{1}\" Type=\"{2}\"   />", src, code, type);
            }
            return string.Format("<img src=\"{0}\" Code=\"{1}\" Type=\"{2}\"/>", src, code, type);


        }

        /// <summary>
        /// Drops everything from the first '?' on, e.g. "img/a.png?v=3" becomes "img/a.png"; a path
        /// without '?' is returned unchanged.
        /// </summary>
        public string ImageSrcConvert(string filePath)
        {
            var surl = filePath;
            if (surl.IndexOf('?') > -1)
            {
                surl = surl.Substring(0, surl.IndexOf('?'));
            }
            return surl;
        }
    }
}
