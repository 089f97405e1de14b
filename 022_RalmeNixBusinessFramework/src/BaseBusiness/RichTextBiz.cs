using System;
using System.Collections.Generic;
using System.Linq;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.DBCommon.Resource;
using MelroRex.LaunchUtils;
using System.Text.RegularExpressions;
using AddinService.Model.BusinessFramework;
using AddinService;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    internal class RichTextBiz
    {




        /// <summary>
        /// 提取所有图片
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        internal static List<ImageModel> GetImages(string content, bool imageIsInPixel = true)
        {
            // Null or empty content gives an empty list, never null.
            var images = new List<ImageModel>();
            if (string.IsNullOrEmpty(content))
            {
                return images;
            }

            // The lazy .+? stops at the first ">", so a ">" inside an attribute value ends the
            // match early. Without Singleline, "." does not match a newline, so a tag split across
            // lines is not found.
            var re = new Regex("<img.+?>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            foreach (Match match in re.Matches(content))
            {
                var image = new ImageModel();
                //是否用毫米转像素
                image.ImageIsInPixel = imageIsInPixel;
                // The full matched text is kept verbatim because the caller uses it as the search
                // string when replacing the tag in the content.
                image.OldImageTag = match.Groups[0].Value;
                image.Converter();
                images.Add(image);
            }
            return images;
        }


        /// <summary>
        /// 替换互动部分的相对路径
        /// </summary>
        /// <param name="content"></param>
        internal static string ReplaceRelativeImageFromHtml(string content, string apacheUrl)
        {
            // This test is case-sensitive while the regex ignores case, so content containing only
            // "<IMG" is returned unchanged.
            if (string.IsNullOrEmpty(content) || !content.Contains("<img"))
            {
                return content;
            }
            string oldcontent = content;
            if (content.IndexOf("file:///", StringComparison.Ordinal) > 0)
                content = content.Replace("file:///", "");
            try
            {
                var images = RichTextBiz.GetImages(content, false);
                if (images != null && images.Count > 0)
                {
                    // Removal happens in a second pass because taking items out of the list inside
                    // its own foreach would throw.
                    List<ImageModel> needRemoveImageModels = new List<ImageModel>();
                    foreach (var item in images)
                    {
                        // Images whose src ends in /orone.png are dropped from the list, so their
                        // tags are left as they are in the content.
                        if (item.Src.EndsWith("/orone.png"))
                            needRemoveImageModels.Add(item);
                    }
                    if (needRemoveImageModels.Count > 0)
                    {
                        foreach (var item in needRemoveImageModels)
                        {
                            images.Remove(item);
                        }
                    }
                }
                // ReplaceRelativeImage edits these same ImageModel objects in place and returns
                // the same list.
                var imgList = ReplaceRelativeImage(images, apacheUrl);
                foreach (var item in imgList)
                {
                    // string.Replace swaps every identical occurrence, so duplicate tags are all
                    // rewritten in one step.
                    content = content.Replace(item.OldImageTag, item.ConvertImageMillimetreToPixel1());
                }
            }
            catch (Exception ex)
            {
                // The log holds both the original and the partly modified content. The method
                // still returns content, which may have only some tags replaced.
                var error = string.Format("图片下载失败{0}, {1} , {2}", oldcontent, content, ex.StackTrace);
                Log.Write(Log.LogType.加载, error, "", "");
            }
            return content;
        }

        /// <summary>
        /// 批注替换图片相对地址
        /// </summary>
        /// <param name="oldStr"></param>
        /// <param name="apacheUri"></param>
        internal static List<ImageModel> ReplaceRelativeImage(List<ImageModel> list, string apacheUrl)
        {
            // Mutates each ImageModel in place and returns the list it was given.
            for (int i = 0; i < list.Count; i++)
            {
                // issave is set to true for every image in the list, whether or not its Src
                // changes.
                list[i].issave = true;
                string oldUrl = list[i].Src;
                //赋值为map中不带参的url字符串
                string srcNoParam;
                // The query string is cut here only to form the lookup key. oldUrl itself keeps it
                // until the last step.
                if (oldUrl.IndexOf('?') > -1)
                {
                    srcNoParam = oldUrl.Substring(0, oldUrl.IndexOf('?'));
                }
                else
                {
                    srcNoParam = oldUrl;
                }
                string fileNameKey;
                // When IsLocalFtp recognises the URL, its out key is looked up as an MD5 code in
                // the local cache. On a hit the source becomes the cached file's local path. On a
                // miss the miss is logged and the original URL is kept.
                if (LocalFileUtils.IsLocalFtp(srcNoParam, out fileNameKey))
                {
                    var file = new CacheFileService().GetCacheFileByMd5Code(fileNameKey);
                    if (file != null)
                    {
                        oldUrl = file.LocalPath;
                    }
                    else
                    {
                        Log.Write(Log.LogType.加载, "RichTextBiz 从本地库中未能查询到数据：url =" + oldUrl);
                    }
                }
                if (!oldUrl.StartsWith(apacheUrl) && !UriHelper.IsAbsoluteUri(oldUrl))
                {
                    oldUrl = apacheUrl + oldUrl;
                }
                // The final Src never keeps a query string, whatever path produced oldUrl.
                if (oldUrl.IndexOf('?') > -1)
                {
                    list[i].Src = oldUrl.Substring(0, oldUrl.IndexOf('?'));
                }
                else
                {
                    list[i].Src = oldUrl;
                }
            }
            return list;
        }
    }
}
