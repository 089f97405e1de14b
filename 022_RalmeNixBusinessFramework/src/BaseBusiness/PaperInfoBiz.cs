/*
 * Turns an offline paper archive into a paper response whose resources point at local files.
 * GetOffLinePaperInfo extracts the archive into a folder named after it, finds the JSON
 * description there and parses its first line. It then walks every question and sub-question: it
 * marks questions checked, prefixes image sources in titles, notes and options with the folder
 * holding the JSON, turns slashes in those sources into backslashes, and makes attached file paths
 * absolute while clearing their stream paths. A paper with levels keeps its structure; a paper
 * without levels has all its questions gathered into one new level with one chapter. The result
 * holds a single paper, or it is null when no description can be read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.RegularExpressions;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using File = System.IO.File;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    /// <summary>
    /// 获取试卷的配置文件
    /// </summary>
    internal class PaperInfoBiz
    {
        /// <summary>
        /// A "/" inside the src value of an image tag; only these become "\", so the question text
        /// and the tags themselves ("</p>", "<br/>", "/>") keep their slashes.
        /// </summary>
        private const string ImgSrcSlash = @"(?<=<img src=""[^""]*)/";

        /// <summary>
        /// directoryPath is used as the archive file to extract; the method returns null when no
        /// JSON file is found or its content yields no paper list.
        /// </summary>
        public GetPaperInfoResp GetOffLinePaperInfo(string directoryPath)
        {
            // Response that receives the single rewritten paper at the end.
            GetPaperInfoResp resp = new GetPaperInfoResp();
            //解压试卷到本地文件夹
            var path = Path.GetDirectoryName(directoryPath) + "\\" +
                       Path.GetFileNameWithoutExtension(directoryPath);
            //解压文件
            new ExtractService().ExtractFileSync(directoryPath, path);

            //获取试卷配置文件
            string paperInfoPath;
            // The archive is extracted beside itself, e.g. D:\p\exam.zip into D:\p\exam, and
            // FileUtils.FindFileByExt is asked for a json file under that folder; on false the
            // method returns null.
            if (!FileUtils.FindFileByExt(path, "json", out paperInfoPath))
                return null;

            // An empty path also counts as not found.
            if (paperInfoPath.Length <= 0) return null;
            GetPaperInfoResp paperInfoResp;
            // The using block closes the file once the first line has been read.
            using (StreamReader jsonTxtReader = new StreamReader(File.OpenRead(paperInfoPath)))
            {
                // Reading starts at the beginning of the file and takes only the first line, so
                // the whole JSON must be on one line.
                jsonTxtReader.BaseStream.Seek(0, SeekOrigin.Begin);
                paperInfoResp= JsonConvertUtils.JsonToObject<GetPaperInfoResp>(jsonTxtReader.ReadLine());
            }
            // Content that cannot be parsed, or a missing paper list, ends with null.
            if (paperInfoResp == null||paperInfoResp.paperList==null) return null;
            resp.paperList = new List<PaperList>();


            // Only the first paper is used and carried into the result.
            PaperList paper = paperInfoResp.paperList[0];
            var fileName = FileUtils.GetFileName(paperInfoPath);
            // paperProfilePath drops the file name and the separator before it, which leaves the
            // folder of the JSON: if FileUtils.GetFileName returns "paper.json" for
            // D:\p\exam\data\paper.json, the result is D:\p\exam\data.
            var paperProfilePath = paperInfoPath.Substring(0, paperInfoPath.LastIndexOf(fileName, System.StringComparison.Ordinal) - 1);
            //添加file文件地址
            if (paper.paperLevelList != null && paper.paperLevelList.Count > 0)
            {
                // Leveled branch: questions stay in their original levels and chapters and are
                // rewritten in place.
                foreach (var paperLevel in paper.paperLevelList)
                {
                    foreach (var paperChapterList in paperLevel.paperChapterList)
                    {
                        if (paperChapterList.paperQuestionList == null)
                        {
                            // A chapter without questions is logged and skipped; the rest of the
                            // paper is still processed.
                            Log.Write(Log.LogType.Error, "试卷数据错误，部分章节中无习题列表！", "");
                        }
                        else
                        {
                            foreach (var paperQuestionList in paperChapterList.paperQuestionList)
                            {
                                // Every question is preselected.
                                paperQuestionList.isChecked = true;
                                //如果习题中包含附带的图片信息
                                if (paperQuestionList.title.Contains(@"<img src="))
                                {
                                    // Image sources are prefixed with the paper folder, and the
                                    // "/" in each image source becomes "\"; the rest of the text
                                    // keeps its slashes.
                                    paperQuestionList.title = paperQuestionList.title.Replace(@"<img src=""",
                                        @"<img src=""" + paperProfilePath + @"\");
                                    // Worked example: src="img/a.png" becomes
                                    // src="D:\p\exam\img/a.png" after the prefix step, then
                                    // src="D:\p\exam\img\a.png" here.
                                    paperQuestionList.title = Regex.Replace(paperQuestionList.title, ImgSrcSlash, @"\");
                                    // A closing tag written with a backslash, "<\p>", becomes
                                    // "</p>".
                                    if (paperQuestionList.title.Contains(@"<\"))
                                    {
                                        paperQuestionList.title = paperQuestionList.title.Replace(@"<\",
                                            @"</");
                                    }
                                }
                                //如果习题答案中包含附带的图片信息
                                if (paperQuestionList.note.Contains(@"<img src="))
                                {
                                    paperQuestionList.note = paperQuestionList.note.Replace(@"<img src=""",
                                        @"<img src=""" + paperProfilePath + @"\");
                                    // Example for a note: <p>See <img src="x/y.png"/></p> ends as
                                    // <p>See <img src="D:\p\exam\x\y.png"/></p>; the "/" in "</p>"
                                    // and "/>" stays because it lies outside the src value.
                                    paperQuestionList.note = Regex.Replace(paperQuestionList.note, ImgSrcSlash, @"\");
                                    if (paperQuestionList.note.Contains(@"<\"))
                                    {
                                        paperQuestionList.note = paperQuestionList.note.Replace(@"<\",
                                            @"</");
                                    }
                                }
                                //如果习题选项中包含附带的图片信息
                                if (paperQuestionList.itemList != null)
                                {
                                    // Options are rewritten one by one by index; an option without
                                    // an image tag is left untouched.
                                    for (int i = 0; i < paperQuestionList.itemList.Count; i++)
                                    {
                                        if (paperQuestionList.itemList[i].content.Contains(@"<img src="))
                                        {
                                            paperQuestionList.itemList[i].content =
                                                paperQuestionList.itemList[i].content.Replace(@"<img src=""",
                                                    @"<img src=""" + paperProfilePath + @"\");
                                            paperQuestionList.itemList[i].content =
                                                Regex.Replace(paperQuestionList.itemList[i].content, ImgSrcSlash, @"\");
                                            if (paperQuestionList.itemList[i].content.Contains(@"<\"))
                                            {
                                                paperQuestionList.itemList[i].content =
                                                    paperQuestionList.itemList[i].content.Replace(@"<\",
                                                        @"</");
                                            }
                                        }
                                    }
                                }
                                //如果问题集合中包附带的文件资源
                                if (paperQuestionList.fileList != null)
                                {
                                    foreach (var file in paperQuestionList.fileList)
                                    {
                                        // streamPath is emptied, and localPath is joined under
                                        // paperProfilePath, e.g. res\a.mp3 becomes
                                        // D:\p\exam\data\res\a.mp3.
                                        file.streamPath = "";
                                        file.localPath = paperProfilePath + "\\" + file.localPath;
                                    }
                                }
                                //如果习题答案集合中包附带的文件资源
                                if (paperQuestionList.noteFileList != null)
                                {
                                    foreach (var noteFileList in paperQuestionList.noteFileList)
                                    {
                                        // Answer attachments are handled like question
                                        // attachments, through their own localpath property.
                                        noteFileList.streamPath = "";
                                        noteFileList.localpath = paperProfilePath + "\\" + noteFileList.localpath;
                                    }
                                }
                                //如果子习题集合中包附带的文件资源
                                if (paperQuestionList.childQuestionList != null)
                                {
                                    // Each sub-question gets its title, note, options and answer
                                    // attachments rewritten the same way as its parent.
                                    foreach (var childQuestion in paperQuestionList.childQuestionList)
                                    {
                                        //如果子习题中包含附带的图片信息
                                        if (childQuestion.title.Contains(@"<img src="))
                                        {
                                            childQuestion.title = childQuestion.title.Replace(@"<img src=""",
                                                @"<img src=""" + paperProfilePath + @"\");
                                            // Same src slash conversion for the sub-question title
                                            // as in the worked example above.
                                            childQuestion.title = Regex.Replace(childQuestion.title, ImgSrcSlash, @"\");
                                            if (childQuestion.title.Contains(@"<\"))
                                            {
                                                childQuestion.title = childQuestion.title.Replace(@"<\",
                                                    @"</");
                                            }
                                        }
                                        //如果子习题答案中包含附带的图片信息
                                        if (childQuestion.note.Contains(@"<img src="))
                                        {
                                            childQuestion.note = childQuestion.note.Replace(@"<img src=""",
                                                @"<img src=""" + paperProfilePath + @"\");
                                            // The sub-question answer text gets the same
                                            // conversion.
                                            childQuestion.note = Regex.Replace(childQuestion.note, ImgSrcSlash, @"\");
                                            if (childQuestion.note.Contains(@"<\"))
                                            {
                                                childQuestion.note = childQuestion.note.Replace(@"<\",
                                                    @"</");
                                            }
                                        }
                                        //如果子习题选项中包含附带的图片信息
                                        if (childQuestion.itemList != null)
                                        {
                                            // Sub-question options are converted index by index,
                                            // like the parent's options.
                                            for (int i = 0; i < childQuestion.itemList.Count; i++)
                                            {
                                                if (childQuestion.itemList[i].content.Contains(@"<img src="))
                                                {
                                                    childQuestion.itemList[i].content =
                                                        childQuestion.itemList[i].content.Replace(@"<img src=""",
                                                            @"<img src=""" + paperProfilePath + @"\");
                                                    childQuestion.itemList[i].content =
                                                        Regex.Replace(childQuestion.itemList[i].content, ImgSrcSlash, @"\");
                                                    if (childQuestion.itemList[i].content.Contains(@"<\"))
                                                    {
                                                        childQuestion.itemList[i].content =
                                                            childQuestion.itemList[i].content.Replace(@"<\",
                                                                @"</");
                                                    }
                                                }
                                            }
                                        }
                                        // 如果子习题答案集合中包附带的文件资源
                                        if (childQuestion.noteFileList != null)
                                        {
                                            foreach (var noteFile in childQuestion.noteFileList)
                                            {
                                                noteFile.streamPath = "";
                                                // Sub-question answer attachments are joined under
                                                // the same paper folder.
                                                noteFile.localpath = paperProfilePath + "\\" + noteFile.localpath;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Flat branch, used when the paper has no levels: a new paper with one level and
                // one chapter is built, and its only set field is that level list.
                paper = new PaperList { paperLevelList = new ObservableCollection<PaperLevel>() };
                PaperLevel paperLevel = new PaperLevel
                {
                    paperChapterList = new List<PaperChapterList>()
                };
                // This chapter collects every question of the flattened paper.
                PaperChapterList chapter = new PaperChapterList { paperQuestionList = new List<PaperQuestionList>() };
                paperLevel.paperChapterList.Add(chapter);
                // The level is added with the chapter already inside it.
                paper.paperLevelList.Add(paperLevel);
                // Questions from all chapters of the first paper are gathered in chapter order
                // into the single new chapter.
                foreach (var paperChapterList in paperInfoResp.paperList[0].paperChapterList)
                {
                    // Chapters with no question list are skipped here without logging.
                    if (paperChapterList.paperQuestionList != null)
                    {
                        foreach (var paperQuestionList in paperChapterList.paperQuestionList)
                        {
                            // Preselected as in the leveled branch.
                            paperQuestionList.isChecked = true;
                            // Same image path rewrite as in the leveled branch.
                            if (paperQuestionList.title.Contains(@"<img src="))
                            {
                                paperQuestionList.title = paperQuestionList.title.Replace(@"<img src=""",
                                    @"<img src=""" + paperProfilePath + @"\");
                                // Same prefix and slash conversion as in the leveled branch, e.g.
                                // src="img/a.png" ends as src="D:\p\exam\img\a.png".
                                paperQuestionList.title = Regex.Replace(paperQuestionList.title, ImgSrcSlash, @"\");
                                if (paperQuestionList.title.Contains(@"<\"))
                                {
                                    paperQuestionList.title = paperQuestionList.title.Replace(@"<\",
                                        @"</");
                                }
                            }
                            //如果习题答案中包含附带的图片信息
                            if (paperQuestionList.note.Contains(@"<img src="))
                            {
                                paperQuestionList.note = paperQuestionList.note.Replace(@"<img src=""",
                                    @"<img src=""" + paperProfilePath + @"\");
                                // The answer text is converted like the title.
                                paperQuestionList.note = Regex.Replace(paperQuestionList.note, ImgSrcSlash, @"\");
                                if (paperQuestionList.note.Contains(@"<\"))
                                {
                                    paperQuestionList.note = paperQuestionList.note.Replace(@"<\",
                                        @"</");
                                }
                            }
                            //如果习题选项中包含附带的图片信息
                            if (paperQuestionList.itemList != null)
                            {
                                for (int i = 0; i < paperQuestionList.itemList.Count; i++)
                                {
                                    if (paperQuestionList.itemList[i].content.Contains(@"<img src="))
                                    {
                                        paperQuestionList.itemList[i].content =
                                            paperQuestionList.itemList[i].content.Replace(@"<img src=""",
                                                @"<img src=""" + paperProfilePath + @"\");
                                        paperQuestionList.itemList[i].content =
                                            Regex.Replace(paperQuestionList.itemList[i].content, ImgSrcSlash, @"\");
                                        if (paperQuestionList.itemList[i].content.Contains(@"<\"))
                                        {
                                            paperQuestionList.itemList[i].content =
                                                paperQuestionList.itemList[i].content.Replace(@"<\",
                                                    @"</");
                                        }
                                    }
                                }
                            }
                            //如果问题集合中包附带的文件资源
                            if (paperQuestionList.fileList != null)
                            {
                                foreach (var file in paperQuestionList.fileList)
                                {
                                    file.streamPath = "";
                                    // Question attachments become absolute paths under the paper
                                    // folder, and their stream paths are cleared.
                                    file.localPath = paperProfilePath + "\\" + file.localPath;
                                }
                            }
                            //如果习题答案集合中包附带的文件资源
                            if (paperQuestionList.noteFileList != null)
                            {
                                foreach (var noteFileList in paperQuestionList.noteFileList)
                                {
                                    noteFileList.streamPath = "";
                                    // Answer attachments also become absolute paths under the
                                    // paper folder.
                                    noteFileList.localpath = paperProfilePath + "\\" + noteFileList.localpath;
                                }
                            }
                            //如果子习题集合中包附带的文件资源
                            if (paperQuestionList.childQuestionList != null)
                            {
                                // Sub-questions of flattened questions are rewritten in place
                                // before their parent is added to the chapter.
                                foreach (var childQuestion in paperQuestionList.childQuestionList)
                                {
                                    //如果子习题中包含附带的图片信息
                                    if (childQuestion.title.Contains(@"<img src="))
                                    {
                                        childQuestion.title = childQuestion.title.Replace(@"<img src=""",
                                            @"<img src=""" + paperProfilePath + @"\");
                                        childQuestion.title = Regex.Replace(childQuestion.title, ImgSrcSlash, @"\");
                                        if (childQuestion.title.Contains(@"<\"))
                                        {
                                            childQuestion.title = childQuestion.title.Replace(@"<\",
                                                @"</");
                                        }
                                    }
                                    //如果子习题答案中包含附带的图片信息
                                    if (childQuestion.note.Contains(@"<img src="))
                                    {
                                        childQuestion.note = childQuestion.note.Replace(@"<img src=""",
                                            @"<img src=""" + paperProfilePath + @"\");
                                        // The sub-question answer text gets the same src
                                        // conversion.
                                        childQuestion.note = Regex.Replace(childQuestion.note, ImgSrcSlash, @"\");
                                        if (childQuestion.note.Contains(@"<\"))
                                        {
                                            childQuestion.note = childQuestion.note.Replace(@"<\",
                                                @"</");
                                        }
                                    }
                                    //如果子习题选项中包含附带的图片信息
                                    if (childQuestion.itemList != null)
                                    {
                                        for (int i = 0; i < childQuestion.itemList.Count; i++)
                                        {
                                            if (childQuestion.itemList[i].content.Contains(@"<img src="))
                                            {
                                                childQuestion.itemList[i].content =
                                                    childQuestion.itemList[i].content.Replace(@"<img src=""",
                                                        @"<img src=""" + paperProfilePath + @"\");
                                                childQuestion.itemList[i].content =
                                                    Regex.Replace(childQuestion.itemList[i].content, ImgSrcSlash, @"\");
                                                if (childQuestion.itemList[i].content.Contains(@"<\"))
                                                {
                                                    childQuestion.itemList[i].content =
                                                        childQuestion.itemList[i].content.Replace(@"<\",
                                                            @"</");
                                                }
                                            }
                                        }
                                    }
                                    // 如果子习题答案集合中包附带的文件资源
                                    if (childQuestion.noteFileList != null)
                                    {
                                        foreach (var noteFile in childQuestion.noteFileList)
                                        {
                                            noteFile.streamPath = "";
                                            // Sub-question answer attachments are joined under the
                                            // paper folder as well.
                                            noteFile.localpath = paperProfilePath + "\\" + noteFile.localpath;
                                        }
                                    }
                                }
                            }
                            // Each question is added only after its content has been rewritten, so
                            // the new chapter holds rewritten questions in source order.
                            chapter.paperQuestionList.Add(paperQuestionList);
                        }
                    }
                }
            }
            // The response always carries exactly one paper here: either the first paper,
            // rewritten, or the flattened one.
            resp.paperList.Add(paper);
            return resp;
        }
    }
}
