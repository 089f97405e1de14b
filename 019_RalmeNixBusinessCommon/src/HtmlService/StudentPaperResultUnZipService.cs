/*
 * Turns stored student answer HTML into display HTML and marks objective answers against the
 * answer key. Img tags in an answer may carry a JSON object whose Type, AttaPath and vs fields
 * ExtendConvert, IsSnapshoot and GetVersion read. GetMyStudentAnswer uses them to choose
 * IncludeSnapshootGetStudentAnswer or BarringSnapshootGetStudentAnswer, which rebuild each tag
 * against ServerConfig.ServerUriService.ApacheUrl and may download images to size them.
 * ReplaceScienceWord separately reduces img tags to src, Code and Type attributes.
 * JudgeStudentAnswert writes markResult per question type, and for type "8" calls the connect-line
 * helpers, which share GetLineRightAnswer's pair parsing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using AddinService.Enum.Question;
using AddinService.Interface.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using QuestionProperty = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.QuestionProperty;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using AddinService.Interface.BusinessFramework;
using System.Drawing;


namespace RalmeNix.BusinessCommon.HtmlService
{
    /// <summary>
    /// Keeps no instance fields; its methods work from their arguments plus the server URL, path
    /// constants and services obtained from BusinessFactory.
    /// </summary>
    internal class StudentPaperResultUnZipService : IStudentPaperResultUnZipService
    {
        public const string StrBr = "<br>";
        /// <summary>
        /// Returns a new list with one new Answer per input, in input order, so the caller's
        /// answers are not modified; a null or empty input gives an empty list, not null.
        /// </summary>
        public List<Answer> AnalysisStudentResultContent(List<Answer> myAnswers,
            string questionType, string isAutoMark)
        {
            List<Answer> txtAnswers = new List<Answer>();
            if (myAnswers == null || myAnswers.Count <= 0) return txtAnswers;
            var i = 0;
            foreach (var mya in myAnswers)
            {
                Answer answer = new Answer();
                // Null or empty content becomes an empty string without going through
                // GetMyStudentAnswer, which would also return an empty string for it.
                if (!string.IsNullOrEmpty(mya.content))
                {
                    answer.content = GetMyStudentAnswer(mya.content,
                        questionType, isAutoMark, false);
                }
                else
                {
                    answer.content = "";
                }                   
 
                // Score and result are copied as they are; only the content is rewritten.
                answer.score = mya.score;
                answer.result = mya.result;
                // sequenceno is renumbered from zero by position, ignoring any number the input
                // carried, so three answers get "0", "1" and "2"; InvariantCulture keeps the
                // digits independent of the current culture.
                answer.sequenceno = i.ToString(CultureInfo.InvariantCulture);
                i++;
                txtAnswers.Add(answer);
            }
            return txtAnswers;
        }

        /// <summary>
        /// Chooses how to render one answer's HTML from the question type and the auto-mark flag,
        /// where "1" means auto-marked. Short-answer questions, and type "4" when not auto-marked,
        /// keep snapshots through IncludeSnapshootGetStudentAnswer when a Type "10" tag exists,
        /// except that a snapshot with vs "3.0" on a non-short-answer question goes through
        /// BarringSnapshootGetStudentAnswer. Without a snapshot, and for auto-marked type "4", the
        /// snapshot-hiding path is used. Any other question type, and empty content, give an empty
        /// string.
        /// </summary>
        public string GetMyStudentAnswer(string content, 
            string questionType, string isAutoMark,bool isStudentAnswerCompared = false)
        {
            string muContent = "";
            if (!string.IsNullOrEmpty(content))
            {
                // The pattern runs from "<img" to the first ">", so any ">" inside a tag ends the
                // match there and whatever follows is not seen as part of the tag.
                Regex regexAndImage = new Regex("<img[^>]+>", RegexOptions.IgnoreCase);
                MatchCollection aIMatchCollection = regexAndImage.Matches(content);
                    //1.简答题||2.填空题不是自动批阅
                    if (questionType == EnumUtils.EnumToString(QuestionTypeLevelEnum.AnsweredQuestion) ||
                    (questionType == "4" && isAutoMark != "1"))  //等于"1"是自动批阅
                    {
                        //是否包含快照 答案包括附件的 就隐藏附件
                        if (IsSnapshoot(aIMatchCollection))
                        {
                            // The vs check applies only when the type is not AnsweredQuestion, so
                            // short-answer questions that contain a snapshot always take the
                            // snapshot-showing path whatever the version.
                            if (!string.IsNullOrEmpty(GetVersion(aIMatchCollection))
                                && GetVersion(aIMatchCollection) == "3.0"
                                && questionType != EnumUtils.EnumToString(QuestionTypeLevelEnum.AnsweredQuestion))
                            {
                                muContent = BarringSnapshootGetStudentAnswer(aIMatchCollection,
                                    content, isStudentAnswerCompared);
                            }
                            else
                            {
                                muContent = IncludeSnapshootGetStudentAnswer(aIMatchCollection,
                                    isStudentAnswerCompared);
                            }
                        }
                        else
                        {
                            // With no Type "10" tag, the answer's own text and tags are kept and
                            // rebuilt in place.
                            muContent = BarringSnapshootGetStudentAnswer(aIMatchCollection,
                                content, isStudentAnswerCompared);
                        }
                    }
                    //4.填空题是自动批阅就屏蔽快照、
                    if (questionType == "4" && isAutoMark == "1")
                    {
                        // IsSnapshoot and GetVersion are not consulted on this path, so snapshot
                        // tags are dropped whatever version they carry.
                        muContent = BarringSnapshootGetStudentAnswer(aIMatchCollection,
                                content, isStudentAnswerCompared);
                    }
            }
            // Stays empty when content was empty or the question type matched neither branch.
            return muContent;
        }

        //是否包含快照的答案
        public bool IsSnapshoot(MatchCollection myImage)
        {
            var blCollection = false;
            if (myImage.Count > 0)
            {
                foreach (var m in myImage)
                {
                    var image = "";
                    // Keeps the text before the last '}' and then, below, the text after the first
                    // '{', so the outer braces are cut off and added back; e.g. a tag holding
                    // {"Type":"10"} yields "Type":"10", rewrapped as {"Type":"10"}.
                    if (m.ToString().LastIndexOf('}') != -1)
                    {
                        image = m.ToString().Substring(0,
                            m.ToString().LastIndexOf('}'));
                    }
                    if (!string.IsNullOrEmpty(image))
                    {
                        var jsonString = "";
                        if (image.IndexOf('{') != -1)
                        {
                            jsonString = image.Substring(image.IndexOf('{') + 1);
                        }
                        if (!string.IsNullOrEmpty(jsonString))
                        {
                            var jsonAll = jsonString;
                            jsonAll = "{" + jsonAll + "}";
                            var myExtend = JsonConvertUtils.JsonToObject<Extend>(jsonAll);
                            if (myExtend != null)
                            {
                                // Type "10" is the snapshot marker throughout this class; the
                                // render methods also single it out.
                                if (myExtend.Type == "10")
                                {
                                    blCollection = true;
                                }
                            }
                        }
                            
                    }
                }
            }
            return blCollection;
        }

        /// <summary>
        /// 截图对应的版本
        /// </summary>
        public string GetVersion(MatchCollection myImage)
        {
            var muVersion = "";
            if (myImage.Count > 0)
            {
                foreach (var m in myImage)
                {
                    var image = "";
                    if (m.ToString().LastIndexOf('}') != -1)
                    {
                        image = m.ToString().Substring(0,
                            m.ToString().LastIndexOf('}'));
                    }
                    if (!string.IsNullOrEmpty(image))
                    {
                        var jsonString = "";
                        if (image.IndexOf('{') != -1)
                        {
                            jsonString = image.Substring(image.IndexOf('{') + 1);
                        }
                        if (!string.IsNullOrEmpty(jsonString))
                        {
                            var jsonAll = jsonString;
                            jsonAll = "{" + jsonAll + "}";
                            var myExtend = JsonConvertUtils.JsonToObject<Extend>(jsonAll);
                            if (myExtend != null)
                            {
                                if (myExtend.Type == "10"
                                   && !string.IsNullOrEmpty(myExtend.vs))
                                {
                                    muVersion = myExtend.vs;
                                }
                            }
                        }

                    }
                }
            }
            return muVersion;
        }

        //包含快照的题目获取学生作答
        public string IncludeSnapshootGetStudentAnswer(MatchCollection myImage, bool isStudentAnswerCompared = false)
        {
            var includeCollection = "";
            if (myImage.Count > 0)
            {
                // Set once the attachment label has been written, so at most one label appears
                // however many attachments follow, whichever of the two label spellings comes
                // first.
                var blAttament = false;
                foreach (var m in myImage)
                {
                    var myExtend = ExtendConvert(m.ToString());
                    if (myExtend == null) continue;
                    // ApacheUrl and AttaPath are joined as plain strings, so any separator between
                    // them must come from one of the two values.
                    var filePath = ServerConfig.ServerUriService.ApacheUrl + myExtend.AttaPath;
                    // Image files are embedded as pictures; every other file becomes an icon entry
                    // in the attachment section below.
                    if (FileUtils.IsImage(filePath))
                    {
                        // Image tags with Type "7" are skipped entirely and add nothing to the
                        // output.
                        if (myExtend.Type != "7")
                        {
                            // Comparison mode emits bare img tags with empty code and type, and no
                            // size limits or labels.
                            if (isStudentAnswerCompared)
                            {
                                // Snapshots are prepended and other images appended, so every
                                // snapshot comes before the other images; with several snapshots
                                // the last one processed ends up first.
                                if (myExtend.Type == "10")
                                {
                                    includeCollection = "  <img"
                                                           + " src=" + "\"" + filePath + "\""
                                                           + " code=" + "\"" + "\""
                                                           + " type=" + "\"" + "\""
                                                           + " />"
                                                           + "  " + includeCollection;
                                }
                                else
                                {
                                    includeCollection += "  <img"
                                                         + " src=" + "\"" + filePath + "\""
                                                         + " code=" + "\"" + "\""
                                                         + " type=" + "\"" + "\""
                                                         + " />"
                                                         + "  ";
                                }
                            }
                            else
                            {
                                if (myExtend.Type == "10")
                                {
                                    // GetImageWidthAndHeight returns two pixel values only when
                                    // the image exceeds its size box; those go through
                                    // ImageSizeUtils.PixelConvertMillimetre into maxwidth and
                                    // maxheight, otherwise the tag carries no size.
                                    var imageSize = GetImageWidthAndHeight(filePath);
                                    if (imageSize != null && imageSize.Count > 1)
                                    {
                                        // Prepending the labelled snapshot places it ahead of the
                                        // attachment label and of any attachments already added.
                                        includeCollection = "答案快照：  <img"
                                                           + " src=" + "\"" + filePath + "\""
                                                           + " code=" + "\"" + "\""
                                                           + " type=" + "\"" + "\""
                                                           + "  maxwidth=" + "\"" +  ImageSizeUtils.PixelConvertMillimetre(imageSize[0]) + "\"" +
                                                           "   maxheight=" + "\"" + ImageSizeUtils.PixelConvertMillimetre(imageSize[1]) + "\"" +"  />"
                                                           + "  " + includeCollection;
                                    }
                                    else
                                    {
                                        includeCollection = "答案快照：  <img"
                                                           + " src=" + "\"" + filePath + "\""
                                                           + " code=" + "\"" + "\""
                                                           + " type=" + "\"" + "\""
                                                           + "  />"
                                                           + "  " + includeCollection;
                                    }  
                                }
                                else
                                {
                                    if (!blAttament)
                                    {
                                        includeCollection += "    附件：";
                                        blAttament = true;
                                    }
                                    // Other images listed as attachments are bounded by
                                    // PixelConvertMillimetre(32) in both directions rather than by
                                    // their real size, and no download is made for them.
                                    includeCollection += "   <img"
                                                         + " src=" + "\"" + filePath + "\""
                                                         + " code=" + "\"" + "\""
                                                         + " type=" + "\"" + "\""
                                                         + "  maxwidth=\"" + ImageSizeUtils.PixelConvertMillimetre(32) + "\"" +
                                                         "   maxheight=\"" + ImageSizeUtils.PixelConvertMillimetre(32) + "\"" +
                                                         "   />";
                                }
                                
                            }
                        }
                        
                    }
                    else
                    {
                        // Non-image files share the same attachment label and flag as image
                        // attachments, so both kinds end up under one label.
                        if (!blAttament)
                        {
                            includeCollection += " 附件：";
                            blAttament = true;
                        }
                        // The visible src is the type's icon and the real file URL goes into code;
                        // type is written as "Audio" for every non-image file, whatever its Type.
                        includeCollection += "  <img"
                                      + " src=" + "\"" + IconConvert(myExtend.Type,filePath) + "\""
                                      + "   code=" + "\"" + filePath + "\""
                                      + "  type=" + "\"" + "Audio" + "\" />"
                                      + " ";
                    }
                }
            }
            return includeCollection;
        }

        //屏蔽快照的题目获取学生作答
        public string BarringSnapshootGetStudentAnswer(MatchCollection myImage, string content, bool isStudentAnswerCompared = false)
        {
            var barringCollection = "";
            var myContent = content;
            if (myImage.Count > 0)
            {
                foreach (var m in myImage)
                {   
                    // The prefix and the tag are cut from myContent so the next search starts
                    // after this tag; the search is ordinal, so the tag text must match exactly.
                    // If it is not found, no text is moved but the tag is still rendered below.
                    if (myContent.IndexOf(m.ToString(), StringComparison.Ordinal) != -1)
                    {
                        var detailContent = myContent.Substring(0,
                            myContent.IndexOf(m.ToString(), StringComparison.Ordinal));
                        myContent = myContent.Replace(detailContent + m, "");
                        barringCollection += detailContent;
                    }

                    var myExtend = ExtendConvert(m.ToString());
                    // Tags without parseable JSON are copied through unchanged at their position.
                    if (myExtend == null)
                    {
                        barringCollection += m.ToString();
                        continue;
                    }
                    var filePath = ServerConfig.ServerUriService.ApacheUrl + myExtend.AttaPath;
                    if (FileUtils.IsImage(filePath))
                    { 
                        // Type "10" images are the snapshots this path hides, so they add nothing
                        // to the output; unlike IncludeSnapshootGetStudentAnswer, Type "7" images
                        // are kept here.
                        if (myExtend.Type != "10")
                        {
                            if (isStudentAnswerCompared)
                            {
                                barringCollection +=
                                    " <img"
                                    + " src=" + "\"" + filePath + "\""
                                    + " code=" + "\"" + "\""
                                    + " type=" + "\"" + "\""
                                    + " />"
                                    + "  ";
                            }
                            else
                            {
                                // Sizes come from GetImageWidthAndHeight, which downloads the
                                // image; when it returns null the tag is written without maxwidth
                                // and maxheight.
                                var imageSize = GetImageWidthAndHeight(filePath);
                                if (imageSize != null && imageSize.Count > 1)
                                {
                                    barringCollection +=
                                    " <img"
                                    + " src=" + "\"" + filePath + "\""
                                    + " code=" + "\"" + "\""
                                    + " type=" + "\"" + "\""
                                    + " maxwidth=\"" + ImageSizeUtils.PixelConvertMillimetre(imageSize[0]) + "\"" +
                                     "  maxheight=\"" + ImageSizeUtils.PixelConvertMillimetre(imageSize[1]) + "\"" 
                                    + "    />"
                                    + "  ";
                                }
                                else
                                {
                                    barringCollection +=
                                    " <img"
                                    + " src=" + "\"" + filePath + "\""
                                    + " code=" + "\"" + "\""
                                    + " type=" + "\"" + "\""
                                    + "   />"
                                    + "  ";
                                }
                            }
                            
                        }
                    }
                    else
                    {
                        // Non-image files become icon tags as in IncludeSnapshootGetStudentAnswer,
                        // but inline at the tag's position and without an attachment label.
                        barringCollection +=
                            "  <img"
                            + " src=" + "\"" + IconConvert(myExtend.Type, filePath) + "\""
                            + "   code=" + "\"" + filePath + "\""
                            + "  type=" + "\"" + "Audio" + "\"" + " />"
                            + " ";
                    }
                }
                // Appends the text remaining after the last tag that was found.
                barringCollection += myContent;
            }
            else
            {
                // With no img tags the content passes through untouched.
                barringCollection = content;
            }
            return barringCollection;
        }
        /// <summary>
        /// 获取图片扩展属性信息
        /// </summary>
        private Extend ExtendConvert(string imgContent)
        {
            // Extracts the JSON between the first '{' and the last '}' of a tag and deserializes
            // it as Extend. Returns null when either brace is missing, nothing lies before the
            // last '}', the braces enclose nothing, or deserialization yields null.
            var image = "";
            if (imgContent.LastIndexOf('}') != -1)
            {
                image = imgContent.Substring(0,
                    imgContent.LastIndexOf('}'));
            }
            if (string.IsNullOrEmpty(image))
                return null;
            var jsonString = "";
            if (image.IndexOf('{') != -1)
            {
                jsonString = image.Substring(image.IndexOf('{') + 1);
            }
            if (string.IsNullOrEmpty(jsonString))
                return null;
            var jsonAll = jsonString;
            jsonAll = "{" + jsonAll + "}";
            var myExtend = JsonConvertUtils.JsonToObject<Extend>(jsonAll);
            if (myExtend == null)
                return null;
            return myExtend;
        }
        /// <summary>
        /// 类型转化图标地址
        /// </summary>
        private string IconConvert(string type, string filePath)
        {
            // Icons are looked up under Themes/Images/Button/ beneath CURRENT_PATH_RIGHT; the
            // switch maps Type "5", "8", "9", "11" and "12" to icon files, and any other type adds
            // no file name.
            var iconAdress = ConstValue.SystemConstValue.CURRENT_PATH_RIGHT + "Themes/Images/Button/";
            switch (type)
            {
                case "5":
                    iconAdress += "hotText.png";
                    break;
                case "8":
                    iconAdress += "hotWord.png";
                    break;
                case "9":
                    iconAdress += "hotExcel.png";
                    break;
                case "11":
                    iconAdress += "hotPPT.png";
                    break;
                case "12":
                    iconAdress += "hotVideo.png";
                    break;
            }
            // The audio check uses the file path, not Type, and runs after the switch; for an
            // unmatched Type and a non-audio file the returned string is just the folder path.
            if (FileUtils.IsAudio(filePath))
            {
                iconAdress += "hotAudio.png";
            }
            return iconAdress;
        }

        //获取图片的宽高
        private List<double> GetImageWidthAndHeight(string filePath)
        {
            // Returns the pixel size that fits the image inside a 480 by 295 box with its aspect
            // ratio kept, or null when the image already fits or could not be downloaded; callers
            // then omit size attributes.
            double maxWidth = 480;//图片最大宽度 
            double maxHeight = 295;//图片最大高度 根据宽度推出高度  按比例推出

            // Each call downloads the file synchronously, so rendering an answer costs one
            // download per sized image.
            IDownloadService downloadService = BusinessFactory.GetInstance().GetDownloadService();
            IImageService imageService = BusinessFactory.GetInstance().GetImageService();
            string newSrc = imageService.ImageSrcConvert(filePath);
            // A new GUID names the temporary copy and the source file's extension is kept, so each
            // call writes to its own file.
            string tempImagePath = imageService.ImageSrcConvert(
                BusinessCommon.ConstValue.SystemConstValue.TEMP_DATA_PATH + "\\" + System.Guid.NewGuid()
                + FileHelper.GetFileExt(filePath));  //下载图片的存放地址

            downloadService.DownFileSync(newSrc, tempImagePath, null, null, null, "0", false);
            // A missing file or a reported size of zero or less is treated as a failed download,
            // and no size is returned.
            if (!FileUtils.Exists(tempImagePath) || FileUtils.GetFileSizeByKb(tempImagePath) <= 0)
            {
                return null;
            }
            else
            {
                Image img = Image.FromFile(tempImagePath);
                // Only an image larger than the box in either dimension is scaled.
                if (img.Width > maxWidth || img.Height > maxHeight)
                {

                    // The smaller ratio wins so both sides fit. Example: 960x295 gives ratios 0.5
                    // and 1.0, so height becomes 295*0.5 = 147.5 and the result is [480, 147.5];
                    // 400x590 gives 1.2 and 0.5, so width becomes 400*0.5 = 200 and the result is
                    // [200, 295].
                    double ratioWidth = maxWidth / img.Width;
                    double ratioHeight = maxHeight / img.Height;
                    if (ratioWidth < ratioHeight)
                    {
                        maxHeight = img.Height * ratioWidth;
                    }
                    else
                    {
                        maxWidth = img.Width * ratioHeight;
                    }
                    // Disposing before returning releases the file that Image.FromFile keeps open.
                    img.Dispose();
                    return new List<double> { maxWidth, maxHeight };
                }
                img.Dispose();
                // An image that already fits returns null, so callers apply no size limit rather
                // than its real size.
                return null;
            }
        }

        /// <summary>
        /// Rewrites each img tag into one form carrying only src, Code and Type; all other
        /// attributes and any JSON in the tag are dropped. Sources that are not absolute URIs are
        /// made to point at ApacheUrl, and text outside tags is untouched.
        /// </summary>
        public string ReplaceScienceWord(string content)
        {
            var muString = content;
            Regex regexAndImage = new Regex("<img[^>]+>", RegexOptions.IgnoreCase);
            MatchCollection aIMatchCollection = regexAndImage.Matches(content);
            foreach (var m in aIMatchCollection)
            {
                var vSrc = "";
                var vCode = "";
                var vType = "";
                // Each attribute takes its first double-quoted, non-empty value; a missing or
                // empty attribute leaves the value empty.
                Regex regexAndsrc = new Regex("src=\"([^\"]+)\"", RegexOptions.IgnoreCase);
                MatchCollection imgMatchCollection = regexAndsrc.Matches(m.ToString());
                Regex regexAndcode = new Regex("code=\"([^\"]+)\"", RegexOptions.IgnoreCase);
                MatchCollection codeMatchCollection = regexAndcode.Matches(m.ToString());
                Regex regexAndType = new Regex("type=\"([^\"]+)\"", RegexOptions.IgnoreCase);
                MatchCollection type = regexAndType.Matches(m.ToString());
                if (imgMatchCollection.Count >= 1)
                {
                    vSrc = imgMatchCollection[0].Groups[1].Value;
                }
                if (codeMatchCollection.Count >= 1)
                {
                    vCode = codeMatchCollection[0].Groups[1].Value;
                    // The value [split='true'] is cleared rather than carried into Code.
                    if (vCode == "[split='true']")
                    {
                        vCode = "";
                    }
                }
                if (type.Count >= 1)
                {
                    vType = type[0].Groups[1].Value;
                }
                if (vSrc.StartsWith("file:///"))
                {
                    vSrc = vSrc.Substring("file:///".Length);
                }
                var apachPath = ServerConfig.ServerUriService.ApacheUrl;
                // Only sources that do not parse as absolute URIs get ApacheUrl prefixed; e.g.
                // "upload/a.png" becomes ApacheUrl + "upload/a.png", while a source with an http
                // scheme is kept.
                var imageUri = new Uri(vSrc, UriKind.RelativeOrAbsolute);
                if (!imageUri.IsAbsoluteUri)
                {
                    vSrc = apachPath + vSrc;
                }
                // Replace swaps every occurrence of this exact tag text, so identical tags are all
                // rewritten in one pass and later matches of the same text find nothing left to
                // replace.
                muString = muString.Replace(m.ToString(), string.Format("<img src=\"{0}\" Code=\"{1}\" Type=\"{2}\"   />", vSrc, vCode, vType));
            }
            return muString;
        }

        /// <summary>
        /// 判断学生答案是否符合要求 赋值Question对应属性
        /// </summary>
        public void JudgeStudentAnswert(Question question)
        {
            // Sets markResult on the question or its children according to typelevel; a failed
            // precondition leaves the default "1". Type "5", and type "4" when not auto-marked,
            // instead copy a non-empty result field, which needs the question to be a
            // QuestionProperty at runtime or the cast throws InvalidCastException. Types not
            // listed are left untouched.
            string markResult = "1";//1表示没有作对,2表示作对
            string types = question.typelevel;
            switch (types)
            {
                case "1":
                case "3":
                    // Single-answer types compare only the first student answer with the first key
                    // answer, using exact ordinal, case-sensitive equality with no trimming.
                    if (question.answerlist != null && question.MyAnswer != null && question.MyAnswer.Count > 0 && question.MyAnswer[0].content != null)
                    {
                        if (question.MyAnswer[0].content.Equals(question.answerlist[0].content))
                        {
                            markResult = "2";
                        }
                        else
                        {
                            markResult = "1";
                        }
                    }
                    question.markResult = markResult;
                    break;
                case "2":
                    // Counts must match, and then each student answer must equal some key answer,
                    // so order does not matter: key [A, B] accepts [B, A].
                    if (question.answerlist != null && question.MyAnswer != null && question.MyAnswer.Count == question.answerlist.Length)
                    {
                        bool rightBol = true;
                        foreach (Answerlist al in question.MyAnswer)
                        {
                            // rightBol ends each inner loop true only if a match broke out of it,
                            // because every non-matching key sets it false.
                            foreach (Answerlist yal in question.answerlist)
                            {
                                if (yal.content.Equals(al.content))
                                {
                                    rightBol = true;
                                    break;
                                }
                                else
                                {
                                    rightBol = false;
                                }
                            }
                            if (!rightBol)
                            {
                                break;
                            }
                        }
                        if (rightBol)
                        {
                            markResult = "2";
                        }
                        else
                        {
                            markResult = "1";
                        }
                    }
                    question.markResult = markResult;
                    break;
                case "8":
                    // Connect-line answers are judged by JudgeConnectStudentAnswer, which reads
                    // only the student's first answer.
                    if (question.answerlist != null &&
                        question.MyAnswer != null && question.answerlist.Length != 0 && question.answerlist[0].content != null &&
                            question.MyAnswer.Count > 0 && question.MyAnswer[0].content != null)
                    {
                        if (JudgeConnectStudentAnswer(question.answerlist, question.MyAnswer))
                        {
                            markResult = "2";
                        }
                        else
                        {
                            markResult = "1";
                        }
                    }
                    question.markResult = markResult;
                    break;
                case "4":
                    // Only auto-marked fill-in questions are compared here; otherwise a non-empty
                    // result field becomes the mark, and an empty one leaves markResult as it was.
                    if (question.isautomark == "1")
                    {
                        if (question.answerlist != null && question.MyAnswer != null
                            && question.answerlist.Length != 0 && question.answerlist[0].content != null
                            && question.MyAnswer.Count > 0 && question.MyAnswer[0].content != null
                            && question.MyAnswer.Count == question.answerlist.Length)
                        {
                            bool rightBol = true;
                            var i = 0;
                            foreach (var al in question.MyAnswer)
                            {
                                // Answers are compared by position, student answer i against key
                                // answer i. The key is stripped of font, i and u wrappers,
                                // self-closing font tags and img tags, then both sides are
                                // trimmed; e.g. key "<u> 5 </u>" matches a student "5".
                                string cloneString = question.answerlist[i].content;
                                cloneString = Regex.Replace(cloneString, @"<font[\s\S]*?>([\s\S]*?)</font>", "$1", RegexOptions.IgnoreCase);
                                cloneString = Regex.Replace(cloneString, @"<i>([\s\S]*?)</i>", "$1", RegexOptions.IgnoreCase);
                                cloneString = Regex.Replace(cloneString, @"<u>([\s\S]*?)</u>", "$1", RegexOptions.IgnoreCase);
                                cloneString = Regex.Replace(cloneString, @"<font[^>]+/>", "", RegexOptions.IgnoreCase);
                                Regex regexAndImage = new Regex("<img[^>]+>", RegexOptions.IgnoreCase);
                                MatchCollection aIMatchCollection = regexAndImage.Matches(cloneString);
                                foreach (var m in aIMatchCollection)
                                {
                                    cloneString = cloneString.Replace(m.ToString(), "");
                                }
                                if (!cloneString.TrimStart().TrimEnd().Equals(al.content.TrimStart().TrimEnd()))
                                {
                                    rightBol = false;
                                }
                                if (!rightBol)
                                {
                                    break;
                                }
                                i++;
                            }
                            // The mark is reset to "1" and raised to "2" only when every position
                            // matched.
                            markResult = "1";
                            if (rightBol)
                            {
                                markResult = "2";
                            }
                        }
                        // When the preconditions fail this still writes "1", replacing any earlier
                        // mark.
                        question.markResult = markResult;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(((QuestionProperty)question).result))
                        {
                            question.markResult = ((QuestionProperty)question).result;
                        }
                    }
                    break;
                case "5":
                    if (!string.IsNullOrEmpty((((QuestionProperty)question).result)))
                    {
                        question.markResult = ((QuestionProperty)question).result;
                    }
                    break;
                case "6":
                case "7":
                    // Composite questions mark each child by the child's own typelevel, repeating
                    // the single-question rules; markResult is reset per child so one child's
                    // outcome does not carry into the next.
                    if (question.childquestionlist != null)
                    {
                        markResult = "1";
                        foreach (Childquestionlist cql in question.childquestionlist)
                        {
                            types = cql.typelevel;
                            markResult = "1";
                            switch (types)
                            {
                                case "1":
                                case "3":
                                    if (cql.answerlist != null && cql.MyAnswer != null && cql.MyAnswer.Count > 0 && cql.MyAnswer[0].content != null)
                                    {
                                        if (cql.MyAnswer[0].content.Equals(cql.answerlist[0].content))
                                        {
                                            markResult = "2";
                                        }
                                        else
                                        {
                                            markResult = "1";
                                        }
                                    }
                                    else
                                    {
                                        markResult = "1";
                                    }
                                    cql.markResult = markResult;
                                    break;
                                case "2":
                                    if (cql.answerlist != null && cql.MyAnswer != null && cql.MyAnswer.Count == cql.answerlist.Length)
                                    {
                                        bool rightBol = true;
                                        foreach (Answerlist al in cql.MyAnswer)
                                        {
                                            foreach (Answerlist yal in cql.answerlist)
                                            {
                                                if (yal.content.Equals(al.content))
                                                {
                                                    rightBol = true;
                                                    break;
                                                }
                                                else
                                                {
                                                    rightBol = false;
                                                }
                                            }
                                            if (!rightBol)
                                            {
                                                break;
                                            }
                                        }
                                        if (rightBol)
                                        {
                                            markResult = "2";
                                        }
                                        else
                                        {
                                            markResult = "1";
                                        }
                                    }
                                    cql.markResult = markResult;
                                    break;
                                case "8":
                                    if (cql.answerlist != null && cql.MyAnswer != null && cql.answerlist.Length != 0
                                        && cql.answerlist[0].content != null && cql.MyAnswer.Count > 0
                                        && cql.MyAnswer[0].content != null)
                                    {
                                        // Child connect-line answers use
                                        // JudgeChildConnectStudentAnswer, which does not compare
                                        // pair counts.
                                        if (JudgeChildConnectStudentAnswer(cql.answerlist, cql.MyAnswer))
                                        {
                                            markResult = "2";
                                        }
                                        else
                                        {
                                            markResult = "1";
                                        }
                                    }
                                    cql.markResult = markResult;
                                    break;
                                case "4":
                                    if (cql.isAutoMark == "1")
                                    {
                                        if (cql.answerlist != null && cql.MyAnswer != null && cql.answerlist.Length != 0
                                            && cql.answerlist[0].content != null && cql.MyAnswer.Count > 0 && cql.MyAnswer[0].content != null
                                            && cql.MyAnswer.Count == cql.answerlist.Length)
                                        {
                                            bool rightBol = true;
                                            var i = 0;
                                            foreach (var al in cql.MyAnswer)
                                            {
                                                // Child fill-in answers are compared after trimming
                                                // only; unlike the top-level type "4", no tags are
                                                // removed from the key.
                                                if (!cql.answerlist[i].content.TrimStart().TrimEnd().Equals(al.content.TrimStart().TrimEnd()))
                                                {
                                                    rightBol = false;
                                                }
                                                if (!rightBol)
                                                {
                                                    break;
                                                }
                                                i++;
                                            }
                                            if (rightBol)
                                            {
                                                markResult = "2";
                                            }
                                            else
                                            {
                                                markResult = "1";
                                            }
                                        }
                                        cql.markResult = markResult;
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrEmpty(((QuestionProperty)question).result))
                                        {
                                            markResult = ((QuestionProperty)question).result;
                                            question.markResult = markResult;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// 判断连线的学生答案是否符合要求
        /// </summary>
        public bool JudgeConnectStudentAnswer(Answerlist[] answerList, List<Answerlist> userAnswerList)
        {
            // Returns true when every pair of each key entry is found among the student's pairs
            // and the pair counts match. A null or empty key list, or any key entry that is empty
            // or has no '-', returns true at once. Mismatches are collected in rightMag and
            // reported only after all entries are checked.
            bool rightMag = true;
            if (answerList != null && answerList.Length != 0)
            {
                foreach (Answerlist answlist in answerList)
                {
                    List<string[]> lineAnswerList = null;
                    // The student's pairs are rebuilt from the first answer for each key entry;
                    // empty content leaves the list null, which fails the count check below.
                    if (!string.IsNullOrEmpty(userAnswerList[0].content))
                    {
                        lineAnswerList = GetLineRightAnswer(userAnswerList[0].content);
                    }
                    if (string.IsNullOrEmpty(answlist.content))
                    {
                        return true;
                    }
                    if (!answlist.content.Contains("-"))
                    {
                        return true;
                    }
                    List<string> listString = new List<string>();
                    // Key entries are comma-separated "left-right" pairs, e.g. "A1-B2,B1-C3" gives
                    // two pairs.
                    if (answlist.content.Contains(","))
                    {
                        listString.AddRange(answlist.content.Split(','));
                    }
                    else
                    {
                        listString.Add(answlist.content);
                    }

                    // The student must give exactly as many pairs as this key entry; any
                    // difference fails immediately.
                    if (lineAnswerList == null || lineAnswerList.Count != listString.Count)
                    {
                        return false;
                    }
                    foreach (string str in listString)
                    {
                        if (!string.IsNullOrEmpty(str) && str.Contains("-"))
                        {
                            var aStrLine = str.Split('-');
                            // Key pairs get the same shift as GetLineRightAnswer applies to
                            // student pairs, so both compare in one form: when the left side
                            // starts at or above 'B' by char code and the right side does not
                            // start with "A", each first character moves up two, e.g. "B1-C2"
                            // becomes "D1-E2", while "A1-B1" and "C3-A1" stay as they are.
                            char c = char.Parse(aStrLine[0].Substring(0, 1));
                            if (c >= char.Parse("B") && aStrLine[1].Substring(0, 1) != "A")
                            {
                                c = (char)(c + 2);
                                char c1 = char.Parse(aStrLine[1].Substring(0, 1));
                                c1 = (char)(c1 + 2);

                                aStrLine[0] = c + aStrLine[0].Substring(1);
                                aStrLine[1] = c1 + aStrLine[1].Substring(1);
                            }
                            bool equalsBol = false;
                            // A pair counts as present if any student pair has the same left and
                            // right strings; only the first two parts of a split are compared.
                            foreach (string[] lineAnswerStr in lineAnswerList)
                            {
                                if (lineAnswerStr[0] == aStrLine[0] && lineAnswerStr[1] == aStrLine[1])
                                {
                                    equalsBol = true;
                                }
                            }
                            if (!equalsBol)
                            {
                                rightMag = false;
                            }
                        }
                    }
                }
                if (!rightMag)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 判断带图连线的学生答案是否符合要求
        /// </summary>
        public bool JudgeChildConnectStudentAnswer(Answerlist[] answerList, List<Answerlist> userAnswerList)
        {
            // Works like JudgeConnectStudentAnswer except that pair counts are not compared, and
            // when the student content yields no pairs the key pairs are not checked, so the
            // method returns true.
            bool rightMag = true;
            if (answerList != null && answerList.Length != 0)
            {
                foreach (Answerlist answlist in answerList)
                {
                    List<string[]> lineAnswerList = null;
                    if (!string.IsNullOrEmpty(userAnswerList[0].content))
                    {
                        lineAnswerList = GetLineRightAnswer(userAnswerList[0].content);
                    }
                    if (string.IsNullOrEmpty(answlist.content))
                    {
                        return true;
                    }
                    if (!answlist.content.Contains("-"))
                    {
                        return true;
                    }
                    List<string> listString = new List<string>();
                    if (answlist.content.Contains(","))
                    {
                        listString.AddRange(answlist.content.Split(','));
                    }
                    else
                    {
                        listString.Add(answlist.content);
                    }
                    foreach (string str in listString)
                    {
                        if (!string.IsNullOrEmpty(str) && str.Contains("-"))
                        {
                            var aStrLine = str.Split('-');
                            char c = char.Parse(aStrLine[0].Substring(0, 1));
                            if (c >= char.Parse("B") && aStrLine[1].Substring(0, 1) != "A")
                            {
                                c = (char)(c + 2);
                                char c1 = char.Parse(aStrLine[1].Substring(0, 1));
                                c1 = (char)(c1 + 2);

                                aStrLine[0] = c + aStrLine[0].Substring(1);
                                aStrLine[1] = c1 + aStrLine[1].Substring(1);
                            }
                            if(lineAnswerList != null)
                            {
                            bool equalsBol = false;
                            foreach (string[] lineAnswerStr in lineAnswerList)
                            {
                                if (lineAnswerStr[0] == aStrLine[0] && lineAnswerStr[1] == aStrLine[1])
                                {
                                    equalsBol = true;
                                }
                            }
                            if (!equalsBol)
                            {
                                rightMag = equalsBol;
                            }
                            }
                        }
                    }
                }
                if (!rightMag)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 获取连线的对的答案集合
        /// </summary>
        private List<string[]> GetLineRightAnswer(string content)
        {
            // Parses comma-separated "left-right" segments into string arrays from Split('-'),
            // applying the same first-character shift as the judge methods. Returns null for empty
            // content or content without any '-', and skips segments without '-'. Example:
            // "A1-B2,B1-C3" gives [A1, B2] and [D1, E3].
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }
            if (!content.Contains("-"))
            {
                return null;
            }
            List<string> listString = new List<string>();
            if (content.Contains(","))
            {
                listString.AddRange(content.Split(','));
            }
            else
            {
                listString.Add(content);
            }
            List<string[]> lineAnswerList = new List<string[]>();
            foreach (string str in listString)
            {
                if (!string.IsNullOrEmpty(str) && str.Contains("-"))
                {
                    var aStrLine = str.Split('-');
                    char c = char.Parse(aStrLine[0].Substring(0, 1));
                    if (c >= char.Parse("B") && aStrLine[1].Substring(0, 1) != "A")
                    {
                        c = (char)(c + 2);
                        char c1 = char.Parse(aStrLine[1].Substring(0, 1));
                        c1 = (char)(c1 + 2);

                        aStrLine[0] = c + aStrLine[0].Substring(1);
                        aStrLine[1] = c1 + aStrLine[1].Substring(1);
                    }
                    lineAnswerList.Add(aStrLine);
                }
            }
            return lineAnswerList;
        }
    }
}
