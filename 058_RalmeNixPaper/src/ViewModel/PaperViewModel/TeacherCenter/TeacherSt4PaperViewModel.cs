/*
 * Loads a paper from a local folder. SetResourceInfo passes the resource Uri through ShowSt4File
 * to GetSt4Paper, which finds a json file, parses its first line and keeps the first paper.
 * Relative image sources, file paths and note file paths in every question and child question are
 * rewritten to point inside that folder, and every question is marked checked. A paper with levels
 * keeps them; a paper with only chapters is folded into one level whose single chapter holds all
 * questions. SetPaperDetailBasic then sets the level controls and rebuilds DisplayQuestions from
 * the first level.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.Resource.Other;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Question.QuestionManager.Converters;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using static RalmeNix.Paper.Language.LanguageFactory;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using System.Linq;
using GlobalLanguageFactory = RalmeNix.GlobalLanguage.LanguageFactory;
using Question = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;

namespace RalmeNix.Paper.ViewModel.PaperViewModel.TeacherCenter {
    /// <summary>
    /// 教师端解析试卷测量成绩ViewModel 数据转换级别：试卷
    /// </summary>
    public class TeacherSt4PaperViewModel : ViewModelBase, IResourceViewModel {

        /// <summary>
        /// 试卷信息
        /// </summary>
        public PaperList PaperInfo { get; set; }

        void IResourceViewModel.SetResourceInfo(ResourceInfo resourceInfo) {
            // The collection runs before every load, even when the Uri is empty.
            GC.Collect();
            // The Uri is used as the folder in which to look for the paper file. An empty Uri
            // loads nothing and leaves PaperInfo as it was.
            if (!string.IsNullOrEmpty(resourceInfo.UriInfo.Uri)) {
                ShowSt4File(resourceInfo.UriInfo.Uri);
            }
        }

        bool IResourceViewModel.IsNeedDownload() {
            return true;
        }

        /// <summary>
        /// 释放资源锁定
        /// </summary>
        void IDisposable.Dispose() {
            GC.Collect();
        }

        /// <summary>
        /// 显示解析后的测量试卷
        /// </summary>
        /// <param name="directoryPath"></param>
        public void ShowSt4File(string directoryPath) {
            GetSt4Paper(directoryPath);
        }

        /// <summary>
        /// 查找试卷文件
        /// </summary>
        /// <param name="directoryPath"></param>
        private void GetSt4Paper(string directoryPath) {
            string jsonFilePath;
            // Loading happens only when a json file is found and its path is not empty. Otherwise
            // PaperInfo keeps its previous value and no message is shown.
            if (FileUtils.FindFileByExt(directoryPath, "json", out jsonFilePath)) {
                if (jsonFilePath.Length > 0) {
                    // Only the first line is read and parsed, so the whole JSON must sit on that
                    // line.
                    var stream = new StreamReader(System.IO.File.OpenRead(jsonFilePath));
                    stream.BaseStream.Seek(0, SeekOrigin.Begin);
                    GetPaperInfoResp paperResp = JsonConvertUtils.JsonToObject<GetPaperInfoResp>(stream.ReadLine());
                    // A null response or an empty paper list clears PaperInfo and shows the
                    // chapter data error.
                    if (paperResp == null || paperResp.paperList == null || paperResp.paperList.Count <= 0) {
                        PaperInfo = null;
                        MsgBoxService.ShowMsg(LanguageKeys.Paper_ChapterDataError, GlobalLanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        return;
                    }

                    PaperInfo = new PaperList();
                    // Only the first paper of the response is used; later papers are ignored.
                    PaperInfo = paperResp.paperList[0];
                    string jsonFileName = FileUtils.GetFileName(jsonFilePath);
                    // Derives the folder that holds the json file by cutting at the file name and
                    // one more character for the separator. For example, D:\p\paper.json with the
                    // name paper.json gives index 5, so the first 4 characters, D:\p, remain.
                    // Every relative path below is joined to this folder with a backslash.
                    string dataFilePath = jsonFilePath.Substring(0, jsonFilePath.LastIndexOf(jsonFileName, StringComparison.Ordinal) - 1);
                    // A paper with levels keeps its structure, and each question in every level is
                    // rewritten in place before the display questions are built.
                    if (PaperInfo.paperLevelList != null && PaperInfo.paperLevelList.Count > 0) {
                        foreach (var paperLevel1 in PaperInfo.paperLevelList) {
                            // Each level must have a chapter list here. A chapter without a
                            // question list shows the error message, once per such chapter, and is
                            // skipped.
                            foreach (var paperChapterList in paperLevel1.paperChapterList) {
                                if (paperChapterList.paperQuestionList == null) {
                                    Log.Write("试卷数据错误，部分章节中无习题列表！");
                                    MsgBoxService.ShowMsg(LanguageKeys.Paper_ChapterDataError, GlobalLanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                                    continue;
                                }
                                foreach (var paperQuestionList in paperChapterList.paperQuestionList) {
                                    // Every loaded question is marked checked.
                                    paperQuestionList.isChecked = true;
                                    // Rewrites relative image sources to absolute local paths. For
                                    // example, <img src="img/a.png"> with folder D:\p becomes <img
                                    // src="D:\p\img\a.png">. Only the "/" inside image sources
                                    // become "\"; the rest of the text is kept. title must not be
                                    // null, or Contains throws.
                                    if (paperQuestionList.title.Contains("<img src=")) {
                                        paperQuestionList.title = LocalImageSources(paperQuestionList.title, dataFilePath);
                                    }

                                    // note is checked the same way and must not be null either.
                                    if (paperQuestionList.note.Contains("<img src=")) {
                                        paperQuestionList.note = LocalImageSources(paperQuestionList.note, dataFilePath);
                                    }

                                    if (paperQuestionList.itemList != null) {
                                        for (int i = 0; i < paperQuestionList.itemList.Count; i++) {
                                            // Each item's content must also be non-null, or
                                            // Contains throws.
                                            if (paperQuestionList.itemList[i].content.Contains("<img src=")) {
                                                paperQuestionList.itemList[i].content = LocalImageSources(paperQuestionList.itemList[i].content, dataFilePath);
                                            }
                                        }
                                    }
                                    // Attached files lose their stream path and get the folder
                                    // prefixed; for example, a.mp3 with folder D:\p becomes
                                    // D:\p\a.mp3. Unlike image sources, any "/" in these paths
                                    // stays as it is.
                                    if (paperQuestionList.fileList != null) {
                                        foreach (var file in paperQuestionList.fileList) {
                                            file.streamPath = "";
                                            file.localPath = dataFilePath + "\\" + file.localPath;
                                        }
                                    }

                                    if (paperQuestionList.noteFileList != null) {
                                        foreach (var file in paperQuestionList.noteFileList) {
                                            file.streamPath = "";
                                            file.localpath = dataFilePath + "\\" + file.localpath;
                                        }
                                    }

                                    // Child questions get the same rewriting of title, note, item
                                    // contents and note files.
                                    if (paperQuestionList.childQuestionList != null) {
                                        foreach (var childQuestion in paperQuestionList.childQuestionList) {
                                            if (childQuestion.title.Contains("<img src=")) {
                                                childQuestion.title = LocalImageSources(childQuestion.title, dataFilePath);
                                            }

                                            if (childQuestion.note.Contains("<img src=")) {
                                                childQuestion.note = LocalImageSources(childQuestion.note, dataFilePath);
                                            }

                                            if (childQuestion.itemList != null) {
                                                for (int i = 0; i < childQuestion.itemList.Count; i++) {
                                                    if (childQuestion.itemList[i].content.Contains("<img src=")) {
                                                        childQuestion.itemList[i].content = LocalImageSources(childQuestion.itemList[i].content, dataFilePath);
                                                    }
                                                }
                                            }
                                            if (childQuestion.noteFileList != null) {
                                                foreach (var file in childQuestion.noteFileList) {
                                                    file.streamPath = "";
                                                    file.localpath = dataFilePath + "\\" + file.localpath;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Display numbers start at 1 and increase only for questions that convert
                        // to a non-null result, so skipped questions leave no gaps.
                        // SetPaperDetailBasic replaces this list at the end anyway.
                        int iPaperSequence = 0;
                        foreach (var paperChapterList in PaperInfo.paperLevelList[0].paperChapterList) {
                            if (paperChapterList.paperQuestionList == null) {
                                Log.Write("试卷数据错误，部分章节中无习题列表！");
                                MsgBoxService.ShowMsg(LanguageKeys.Paper_ChapterDataError, GlobalLanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                                continue;
                            }
                            foreach (var paperQuestionList in paperChapterList.paperQuestionList) {
                                var question = QuestionModelConverter.PublishConvertQuestion(paperQuestionList);
                                if (question != null) {
                                    iPaperSequence++;
                                    question.questionsequence = iPaperSequence.ToString();
                                    PaperInfo.DisplayQuestions.Add(question);
                                }
                            }
                        }
                        // Marks the first level selected even when it is the only one;
                        // SetPaperDetailBasic sets this again only for two or more levels.
                        PaperInfo.paperLevelList[0].IsSelectLeveled = true;
                    }
                    else {
                        // With no levels, PaperInfo is replaced by a new paper with one level and
                        // one chapter. Fields of the parsed paper other than its questions are not
                        // carried over, so the original chapters are read through paperResp.
                        PaperInfo = new PaperList();
                        PaperInfo.paperLevelList = new ObservableCollection<PaperLevel>();
                        var paperLevel = new PaperLevel();
                        paperLevel.paperChapterList = new System.Collections.Generic.List<PaperChapterList>();
                        var paperChapterList = new PaperChapterList();
                        paperChapterList.paperQuestionList = new System.Collections.Generic.List<PaperQuestionList>();
                        paperLevel.paperChapterList.Add(paperChapterList);
                        PaperInfo.paperLevelList.Add(paperLevel);

                        // Questions from all chapters are gathered in order into the single
                        // chapter, with the same path rewriting as above; chapters without a
                        // question list are skipped here without a message.
                        int iQuestion = 0;
                        // The parsed paper must have a chapter list in this branch, or the loop
                        // throws.
                        foreach (var paperChapterList1 in paperResp.paperList[0].paperChapterList) {
                            if (paperChapterList1.paperQuestionList != null) {
                                foreach (var paperQuestionList in paperChapterList1.paperQuestionList) {
                                    paperQuestionList.isChecked = true;
                                    if (paperQuestionList.title.Contains("<img src=")) {
                                        paperQuestionList.title = LocalImageSources(paperQuestionList.title, dataFilePath);
                                    }

                                    if (paperQuestionList.note.Contains("<img src=")) {
                                        paperQuestionList.note = LocalImageSources(paperQuestionList.note, dataFilePath);
                                    }

                                    if (paperQuestionList.itemList != null) {
                                        for (int i = 0; i < paperQuestionList.itemList.Count; i++) {
                                            if (paperQuestionList.itemList[i].content.Contains("<img src=")) {
                                                paperQuestionList.itemList[i].content = LocalImageSources(paperQuestionList.itemList[i].content, dataFilePath);
                                            }
                                        }
                                    }
                                    if (paperQuestionList.fileList != null) {
                                        foreach (var file in paperQuestionList.fileList) {
                                            file.streamPath = "";
                                            file.localPath = dataFilePath + "\\" + file.localPath;
                                        }
                                    }

                                    if (paperQuestionList.noteFileList != null) {
                                        foreach (var file in paperQuestionList.noteFileList) {
                                            file.streamPath = "";
                                            file.localpath = dataFilePath + "\\" + file.localpath;
                                        }
                                    }

                                    if (paperQuestionList.childQuestionList != null) {
                                        foreach (var childQuestion in paperQuestionList.childQuestionList) {
                                            if (childQuestion.title.Contains("<img src=")) {
                                                childQuestion.title = LocalImageSources(childQuestion.title, dataFilePath);
                                            }

                                            if (childQuestion.note.Contains("<img src=")) {
                                                childQuestion.note = LocalImageSources(childQuestion.note, dataFilePath);
                                            }

                                            if (childQuestion.itemList != null) {
                                                for (int i = 0; i < childQuestion.itemList.Count; i++) {
                                                    if (childQuestion.itemList[i].content.Contains("<img src=")) {
                                                        childQuestion.itemList[i].content = LocalImageSources(childQuestion.itemList[i].content, dataFilePath);
                                                    }
                                                }
                                            }
                                            if (childQuestion.noteFileList != null) {
                                                foreach (var file in childQuestion.noteFileList) {
                                                    file.streamPath = "";
                                                    file.localpath = dataFilePath + "\\" + file.localpath;
                                                }
                                            }
                                        }
                                    }
                                    // The same question object is stored in the new chapter and
                                    // also converted for display.
                                    paperChapterList.paperQuestionList.Add(paperQuestionList);

                                    Question question;
                                    // Numbering counts only successful conversions, as in the
                                    // branch with levels.
                                    if ((question = QuestionModelConverter.PublishConvertQuestion(paperQuestionList)) != null) {
                                        iQuestion++;
                                        question.questionsequence = iQuestion.ToString();
                                        PaperInfo.DisplayQuestions.Add(question);
                                    }
                                }
                            }
                        }
                    }

                    // Runs for both branches after all paths are rewritten, so the rebuilt display
                    // questions carry the local image and file paths.
                    SetPaperDetailBasic();
                }
            }
        }

        private void SetPaperDetailBasic() {
            // A paper without levels returns here, before visibility or DisplayQuestions are
            // touched.
            if (PaperInfo.paperLevelList == null || PaperInfo.paperLevelList.Count <= 0) {
                return;
            }
            PaperInfo.LayerControlVisibility = Visibility.Collapsed;
            // Unlike the prepare-center version, IsLayerControlVisibility is set along with
            // LayerControlVisibility. Both start collapsed and turn visible only for two or more
            // levels.
            PaperInfo.IsLayerControlVisibility = Visibility.Collapsed;

            if (PaperInfo.paperLevelList != null && PaperInfo.paperLevelList.Count > 1) {
                PaperInfo.IsLayerControlVisibility = Visibility.Visible;
                PaperInfo.LayerControlVisibility = Visibility.Visible;
                PaperInfo.LayerControlVisibility = Visibility.Visible;

                // The percent starts from the first level's accuracy, and null or empty becomes
                // "0", so a level without accuracy shows 0.
                PaperInfo.Percent = PaperInfo.paperLevelList[0].accuracy;
                if (string.IsNullOrEmpty(PaperInfo.paperLevelList[0].accuracy)) {
                    PaperInfo.Percent = "0";
                }
                // The label is the advance text plus the second level's name in curly quotes; for
                // levels named A and B it ends with “B”.
                PaperInfo.BackHierarchyName = GlobalLanguageFactory.LanguageKeys.GlobalLanguage_AdvanceTo + "“" + PaperInfo.paperLevelList[1].levelName + "”";
                PaperInfo.paperLevelList[0].IsSelectLeveled = true;
            }
            // Runs for a single level too, so DisplayQuestions is rebuilt whenever at least one
            // level exists.
            PaperInfo.DisplayQuestions = GetDisplayQuestionList(PaperInfo.paperLevelList[0]);
        }

        /// <summary>
        /// Returns an empty collection for a null level, but the level's chapter list must not be
        /// null. Chapters without questions and null questions are skipped. For example, if three
        /// questions convert to result, null, result, the two results get the numbers 1 and 2.
        /// </summary>
        public ObservableCollection<Question> GetDisplayQuestionList(PaperLevel paperLevel) {
            ObservableCollection<Question> oQuestionList = new ObservableCollection<Question>();
            if (paperLevel == null) {
                return oQuestionList;
            }
            int iPaperSequence = 0;
            foreach (var paperChapterList in paperLevel.paperChapterList) {
                if (paperChapterList.paperQuestionList == null) {
                    continue;
                }
                foreach (var paperQuestionList in paperChapterList.paperQuestionList) {
                    if (paperQuestionList == null) {
                        continue;
                    }
                    var question = QuestionModelConverter.PublishConvertQuestion(paperQuestionList);
                    if (question != null) {
                        iPaperSequence++;
                        question.questionsequence = iPaperSequence.ToString();
                        oQuestionList.Add(question);
                    }
                }
            }
            return oQuestionList;
        }

        /// <summary>
        /// Puts the folder before each image source and turns the "/" in that source into "\".
        /// </summary>
        private static string LocalImageSources(string text, string dataFilePath) {
            // The pattern captures everything between the double quotes after <img src=, so only
            // sources written exactly that way match; single quotes or extra spaces stay as they
            // are. The folder, a backslash and the captured source are joined before "/" is
            // replaced, so any "/" in the folder also becomes "\".
            return Regex.Replace(text, "<img src=\"([^\"]*)\"", m => "<img src=\"" + (dataFilePath + "\\" + m.Groups[1].Value).Replace("/", "\\") + "\"");
        }
    }
}
