/*
 * Shared static helpers for the resource-online view models: a list of supported extensions, a
 * check of a code against a fixed list of error codes, and the logic that derives a file extension
 * from a search result's server path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalmeNix.JsonModel.WebSearch;

namespace RalmeNix.ResourceOnline.ViewModel
{
    public class Common
    {
        /// <summary>
        /// Holds 16 lower-case extensions without a leading dot, unlike the dotted value that
        /// TryGetFileExtern returns.
        /// </summary>
        public static readonly List<string> SuppotFileTypes = new List<string>
            {
                "txt",
                "doc",
                "docx",
                "ppt",
                "pptx",
                "xls",
                "xlsx",
                "swf",
                "mp3",
                "mp4"
                ,"flv",
                "zip",
                "jpg"
                ,"png",
                "pdf",
                "gif"
            };
       

        /// <summary>
        /// Returns true only when eCode is one of 400 to 408 or 411; for example, 404 gives true
        /// and 409 or 410 give false.
        /// </summary>
        public static bool AjustErrCode(int eCode)
        {
            var errCodes = new List<int> { 400, 401, 402, 403, 404, 405, 406, 407, 408, 411 };
            if (errCodes.Any(p => p == eCode))
            {
                return true;
            }
            return false;
        }

        public static string TryGetFileExtern(SearchApiResp obj)
        {
            // An empty or null ServerPath returns an empty string, with no leading dot.
            string Name = obj.ServerPath;
            if (string.IsNullOrEmpty(Name))
            {
                return "";
            }
            // Anything from the first '?' onward is dropped before the extension is looked for, so
            // "a/b.png?x=1" becomes "a/b.png".
            int Index = Name.IndexOf("?", StringComparison.Ordinal);
            if (Index != -1)
            {
                Name = Name.Substring(0, Index);
            }
            // Takes the text after the last dot. With no dot, LastIndexOf gives -1 and
            // Substring(0) keeps the whole path as the extension.
            int IndexPath = Name.LastIndexOf(".", StringComparison.Ordinal);
            string Temp = Name.Substring(IndexPath + 1);

            // For images, documents, slides and music, any extension outside the accepted set is
            // replaced by a default for that type. For example, "pdf" on a DOCType gives "doc",
            // and "PNG" on an IMGType gives "jpeg" because the comparisons are case-sensitive.
            // Other types keep whatever was parsed.
            if (obj.twType.Equals(SearchApiDictionary.SearchApiType.IMGType))
            {
                if (Temp != "jpg" && Temp != "bmp" && Temp != "jpeg" && Temp != "gif" && Temp != "ico" && Temp != "jpe" && Temp != "png")
                {
                    Temp = "jpeg";
                }
            }else if (obj.twType.Equals(SearchApiDictionary.SearchApiType.DOCType))
            {
                if (Temp != "doc" && Temp != "docx")
                {
                    Temp = "doc";
                }

            }else if (obj.twType.Equals(SearchApiDictionary.SearchApiType.PPTType))
            {
                if (Temp != "ppt" && Temp != "pptx")
                {
                    Temp = "ppt";
                }

            }else if (obj.twType.Equals(SearchApiDictionary.SearchApiType.MusicType))
            {
                if (Temp != "mp3" && Temp != "wav" && Temp != "wma" && Temp != "aac" && Temp != "rm")
                {
                    Temp = "mp3";
                }
            }

            // A dot is prepended, so "b.png" ends as ".png".
            Temp = "." + Temp;
            return Temp;
        }
    }
}
