/*
 * Edits a composite question whose sub-questions are ControlBase instances held in childList. On
 * load, SetChildQuestionBeforeShow builds one child control per sub-question, fills its type-label
 * list from a shared cached service response, and hooks its score event so the parent score is the
 * sum of the child scores. Saving runs in two steps that must come in order:
 * FormatChildQuestionDataToSave turns each child control into a Questionlist stored in Childs,
 * then UpLoadChildQuestionFile uploads each child's files, pairing Childs and childList by
 * position, and writes the final childquestionlist. CreateFileList adds a media file panel bound
 * to the question's own filelist.
 */
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.HtmlService;
using RalmeNix.CommonUIControl.Converts.QuestionConvert;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.JsonModel.Question.QuestionManager.GetTypeLevelLabelInfo;
using RalmeNix.Question.Language;
using RalmeNix.Question.View.QuestionEditControl.ItemControl;
using MelroRex.LaunchUtils;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Childquestionlist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Childquestionlist;
using Filelist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Filelist;
using Questionlist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist;

namespace RalmeNix.Question.View.QuestionEditControl.Items
{
    public class ListeningComprehension : ControlBase
    {
        /// <summary>
        /// Set only when CreateItemContainer gets a ComplexBox back; otherwise it stays null.
        /// </summary>
        public ComboBox QuestionType;
        /// <summary>
        /// Null until FormatChildQuestionDataToSave first runs, so UpLoadChildQuestionFile called
        /// before that writes an empty childquestionlist.
        /// </summary>
        public List<Questionlist> Childs;
        /// <summary>
        /// Static, so every instance shares it; UpdateQuestionTypeLevel fills it on first need and
        /// SetChildQuestionBeforeShow clears it after each batch, so one load issues at most one
        /// successful request.
        /// </summary>
        private static GetTypeLevelLabelInfoResp typeLevelLabelInfoResp;
        /// <summary>
        /// The order here sets each child's 1-based Index and must match the order of Childs for
        /// the uploads.
        /// </summary>
        public List<ControlBase> childList = new List<ControlBase>();


        public override string Text
        {
            // The getter returns the localized label whatever value was last passed to the setter.
            get { return RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_ListeningQuestion; }
            set
            {
                base.Text = value;
            }
        }

        public override string ItemTitle
        {
            get { return ""; }
        }

        public override bool HasChild
        {
            get { return true; }
        }

        public override void CreateItemContainer()
        {
            // The container is chosen by the question's typelevel, and its DataContext is
            // childList, so it binds to the child controls rather than to QuestionInfo.
            UserControl itemContainer = ItemFactory.CreateItem(QuestionInfo.typelevel, ItemList, QuestionRuleList);
            itemContainer.DataContext = childList;
            // Only a ComplexBox exposes the type combo box and a score event; any other container
            // leaves QuestionType null and adds no score handler.
            ComplexBox cb = itemContainer as ComplexBox;
            if (cb != null)
            {
                QuestionType = cb.QuestionType;
                cb.OnScoreChanged += ScoreChanged;
            }
            // The container spans two columns on the current row; RowIndex is then advanced so the
            // next element lands on the row below.
            Grid.SetRow(itemContainer, RowIndex);
            Grid.SetColumnSpan(itemContainer, 2);
            Grid.SetColumn(itemContainer, 0);
            this.Children.Add(itemContainer);

            RowIndex++;
        }

        /// <summary>
        /// Assigned by CreateFileList; it stays null in subclasses that override CreateFileList
        /// with an empty body, as ReadingComprehension does.
        /// </summary>
        public FilesInfo MediaFileList { get; set; }

        /// <summary>
        /// Stops at the first child that fails FormatQuestionDataToSave, leaving
        /// qs.childquestionlist unchanged and Childs holding only the children before the failure.
        /// </summary>
        protected override void FormatChildQuestionDataToSave(Questionlist qs)
        {
            List<Childquestionlist> childItems = new List<Childquestionlist>();
            // Childs is rebuilt on every save because UpLoadChildQuestionFile walks it in the same
            // order as childList.
            Childs=new List<Questionlist>();
            if (childList != null)
            {
                foreach (ControlBase item in childList)
                {
                    // Each child formats into the Questionlist returned by CopyQuestionDetail, and
                    // that object is the one kept in Childs and uploaded later.
                    Questionlist childQs = QuestionConvertToView.CopyQuestionDetail(item.QuestionInfo);
                    if (!item.FormatQuestionDataToSave(childQs))
                    {
                        return;
                    }
                    Childquestionlist childItem = QuestionConvertToView.ConvertQuestionToQuestionChild(childQs);
                    childItems.Add(childItem);
                    Childs.Add(childQs);
                }
            }
            // Reached only when every child formatted; the array has one entry per child in
            // childList order, and an empty childList gives an empty array.
            qs.childquestionlist = childItems.ToArray();
        }

        protected override void SetChildQuestionBeforeShow(Questionlist qs)
        {
            // Each child's images are downloaded and its content converted to flow-document form
            // before its control is built, so the control is given the converted data.
            List<Questionlist> childQuestions = QuestionConvertToView.ConvertQuestionAddDetailToQuestion(qs);
            if (childQuestions.Count > 0)
            {
                foreach (Questionlist item in childQuestions)
                {

                    DownImage(item);
                    ConvertToFlowDocumentFormat(item);
                    ControlBase c = ControlFactory.CreateQuestion(item.typelevel);
                    c.IsShowDescription = true;
                    c.IsChild = true;
                    // 1-based position from the list length: the first child added gets 1, the
                    // second 2; childList is not cleared here, so a second call continues
                    // numbering after the existing children.
                    c.Index = (childList.Count + 1);
                    // The row-label flags are set before QuestionInfo and DataContext are
                    // assigned, so the control binds to the already mapped flags.
                    SetQuestionRowlable(item);
                    c.QuestionInfo = item;
                    c.OnScoreChanged += ScoreChanged;
                    c.DataContext = c.QuestionInfo;
                    // ConvertItems builds the item list from QuestionInfo, as ShortAnswer's
                    // override does, so it has to follow the assignment above.
                    c.ConvertItems();
                    UpdateQuestionTypeLevel(item);
                    childList.Add(c);
                }
                // Dropping the cache after the loop means the next load fetches fresh labels,
                // while within this loop only the first child that reaches the service makes a
                // request.
                typeLevelLabelInfoResp = null;
            }
        }

        //更新子问题的题型列表
        private void UpdateQuestionTypeLevel(Questionlist qs)
        {
            // Without a paragraph id and subject id there is nothing to ask for, so the child
            // keeps whatever type list it already has.
            if (QuestionInfo == null || string.IsNullOrEmpty(QuestionInfo.paragraphid) || string.IsNullOrEmpty(QuestionInfo.subjectid))
            {
                return;
            }
            if (typeLevelLabelInfoResp == null)
            {
                IService<GetTypeLevelLabelInfoReq, GetTypeLevelLabelInfoResp>
                 jsonService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTypeLevelLabelInfoReq, GetTypeLevelLabelInfoResp>();

                GetTypeLevelLabelInfoReq req = new GetTypeLevelLabelInfoReq
                {
                    SubjectSectionInfo =
                        new RalmeNix.JsonModel.Question.QuestionManager.GetTypeLevelLabelInfo.SubjectSectionInfo
                        {
                            paragraphId = QuestionInfo.paragraphid,
                            subjectId = QuestionInfo.subjectid
                        }
                };

                GetTypeLevelLabelInfoResp resp;
                // On failure nothing is cached, so the next child in the same batch tries the
                // request again.
                bool isSuccess = jsonService.GetJsonData(req, out resp, true);
                if (!isSuccess)
                {
                    return;
                }
                typeLevelLabelInfoResp = resp;
            }

            // Every type entry is checked; if several share the child's typelevel, the list is
            // cleared for each one, so the last match's labels are what remain.
            if (typeLevelLabelInfoResp != null && typeLevelLabelInfoResp.TypeInfoList != null && typeLevelLabelInfoResp.TypeInfoList.Count > 0)
            {
                //查找所有题型需要组合的标签列表
                foreach (TypeLevelInfo typeInfo in typeLevelLabelInfoResp.TypeInfoList)
                {
                    if (typeInfo.TypeLevelId == qs.typelevel)
                    {
                        // A matching type with no labels leaves the child's existing list
                        // untouched.
                        if (typeInfo.TypeLevelLabelList != null && typeInfo.TypeLevelLabelList.Count > 0)
                        {
                            if (qs.QuestionTypeLevelList == null)
                            {
                                qs.QuestionTypeLevelList = new System.Collections.ObjectModel.ObservableCollection<JsonModel.Question.QuestionManager.ComboBoxItemcs>();
                            }
                            //比较子题题型标签后执行
                            qs.QuestionTypeLevelList.Clear();
                            foreach (TypeLevelLabelInfo typelabel in typeInfo.TypeLevelLabelList)
                            {
                                qs.QuestionTypeLevelList.Add(new JsonModel.Question.QuestionManager.ComboBoxItemcs(typelabel.TypeLevelLabelName, typelabel.TypeLevelLabelId));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns the stored rowlable code into the three label flags, only for typelevel "1" or
        /// "2": "2" sets numerals, "3" Roman numerals, and "1" or any other value sets ABCD;
        /// SetQuestuionRowlable performs the reverse mapping on save.
        /// </summary>
        public void SetQuestionRowlable(Questionlist ThisQuestion)
        {
            if (ThisQuestion.typelevel == "1" || ThisQuestion.typelevel == "2")
            {
                switch (ThisQuestion.rowlable)
                {
                    case "1":
                        ThisQuestion.rowlableAbcd = true;
                        ThisQuestion.rowlableNumeral = false;
                        ThisQuestion.rowlableRomanNumeral = false;
                        break;
                    case "2":
                        ThisQuestion.rowlableAbcd = false;
                        ThisQuestion.rowlableNumeral = true;
                        ThisQuestion.rowlableRomanNumeral = false;
                        break;
                    case "3":
                        ThisQuestion.rowlableAbcd = false;
                        ThisQuestion.rowlableNumeral = false;
                        ThisQuestion.rowlableRomanNumeral = true;
                        break;
                    default:
                        ThisQuestion.rowlableAbcd = true;
                        ThisQuestion.rowlableNumeral = false;
                        ThisQuestion.rowlableRomanNumeral = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Relies on Childs and childList sharing order and length, so
        /// FormatChildQuestionDataToSave must have run first.
        /// </summary>
        public override bool UpLoadChildQuestionFile(Questionlist qs)
        {
            // A false result at any step returns at once, leaving qs.childquestionlist as it was
            // before this call.
            List<Childquestionlist> childItems = new List<Childquestionlist>();
            if (Childs != null)
            {
                int index = 0;
                foreach (Questionlist item in Childs)
                {
                    // For each child the order is: standard format, the question's own files, the
                    // note files, the title files, then flag stripping and conversion.
                    QuestionConvertUtils.ConvertToStandardFormat(item, false);
                    if (!UpLoadQuestionFile(item, true))
                    {
                        return false;
                    }
                    bool noteUploaded = true;
                    // If childList is empty or null, the note and title uploads are skipped and
                    // count as success.
                    if (childList != null && childList.Count > 0 && index <= childList.Count)
                    {
                        noteUploaded = UpLoadNoteFile(item, childList[index]);
                    }
                    if (!noteUploaded)
                    {
                        return false;
                    }
                    bool titleUploaded = true;
                    if (childList != null && childList.Count > 0 && index <= childList.Count)
                    {
                        titleUploaded = UpLoadTitleFile(item, childList[index]);
                    }
                    index++;
                    if (!titleUploaded)
                    {
                        return false;
                    }
                    // A null or empty note or title is stored as an empty string; otherwise every
                    // input marker is removed.
                    item.note = string.IsNullOrEmpty(item.note) ? "" : item.note.Replace(QuestionFlag.INPUT, "");
                    item.title = string.IsNullOrEmpty(item.title) ? "" : item.title.Replace(QuestionFlag.INPUT, "");
                    SetQuestionItemEmpty(item);
                    SetQuestuionRowlable(item);
                    Childquestionlist childItem = QuestionConvertToView.ConvertQuestionToQuestionChild(item);
                    childItems.Add(childItem);
                }
            }
            // Overwrites the list written by FormatChildQuestionDataToSave with children rebuilt
            // after their files were uploaded.
            qs.childquestionlist = childItems.ToArray();
            return true;
        }

        /// <summary>
        /// Uploads only when the question already lists note files and the control has a note file
        /// panel; the list is replaced by the upload result, and a null or empty result counts as
        /// failure; with no note files or no panel it returns true unchanged.
        /// </summary>
        public bool UpLoadNoteFile(Questionlist qs, ControlBase control)
        {
            if (qs.noteFileList != null && qs.noteFileList.Count > 0)
            {
                if (control != null && control.MediaNoteFileList != null)
                {
                    qs.noteFileList = control.MediaNoteFileList.UploadFiles();
                    if (qs.noteFileList == null || qs.noteFileList.Count < 1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same rule as UpLoadNoteFile, applied to the title files and the control's title file
        /// panel.
        /// </summary>
        public bool UpLoadTitleFile(Questionlist qs, ControlBase control)
        {
            if (qs.filelist != null && qs.filelist.Count > 0)
            {
                if (control != null && control.MediaTitleFileList != null)
                {
                    qs.filelist = control.MediaTitleFileList.UploadFiles();
                    if (qs.filelist == null || qs.filelist.Count < 1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Sums only child scores that pass IsNumeric, so scores "2", "5" and "abc" give 7; the
        /// total goes to both the score box and QuestionInfo, and with no children both become "0".
        /// </summary>
        public void ScoreChanged(object sender, RoutedEventArgs e)
        {
            if (childList != null && childList.Count > 0)
            {
                double scores = 0;
                foreach (ControlBase item in childList)
                {
                    if (item.QuestionInfo.defaultscore.IsNumeric())
                    {
                        scores += StringUtils.ToDouble(item.QuestionInfo.defaultscore);
                    }
                }
                ScoreBox.Text = scores.ToString();
                QuestionInfo.defaultscore = scores.ToString();
            }
            else
            {
                ScoreBox.Text = "0";
                QuestionInfo.defaultscore = "0";
            }
        }

        public override void CreateFileList()
        {
            RowDefinition rd = new RowDefinition();
            rd.Height = new GridLength(100, GridUnitType.Auto);
            RowDefinitions.Add(rd);
            FilesInfo finfo = new FilesInfo();
            finfo.OnBtnPreviewVideoOrAudio += finfo_OnBtnPreviewVideoOrAudio;
            MediaFileList = finfo;
            // A missing filelist is created first, so the panel binds to the same collection that
            // the question saves.
            if (QuestionInfo.filelist == null)
            {
                QuestionInfo.filelist =
                    new System.Collections.ObjectModel.ObservableCollection<JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Filelist>();
            }
            finfo.DataContext = QuestionInfo.filelist;
            
            finfo.StkCycleNum.Visibility = Visibility.Collapsed;
            // The cycle-number panel is hidden by default and shown only when typelevel is "6".
            if (QuestionInfo.typelevel == "6")
            {
                finfo.StkCycleNum.Visibility = Visibility.Visible;
            }
            
            finfo.Tag = QuestionInfo;
            Grid.SetRow(finfo, RowIndex);
            Grid.SetColumn(finfo, 0);
            Grid.SetColumnSpan(finfo, 3);
            this.Children.Add(finfo);

            RowIndex++;
        }

        /// <summary>
        /// From the clicked image, finds an ancestor iScrollView named "myScroll" and passes it to
        /// ClosePlayVideoOrAudio; a sender that is not an Image, or a missing ancestor, ends the
        /// handler with no action.
        /// </summary>
        void finfo_OnBtnPreviewVideoOrAudio(object sender, MouseButtonEventArgs e)
        {
            Image img = sender as Image;
            if (img == null)
            {
                return;
            }
            CommonUIControl.QuestionControl.ConnectionLine.iScrollView pScll = VisualTreeUtils.GetParentObject<CommonUIControl.QuestionControl.ConnectionLine.iScrollView>(img, "myScroll");
            if(pScll == null)
            {
                return;
            }
            ClosePlayVideoOrAudio(pScll);
        }

        /// <summary>
        /// For typelevel "1" or "2", itemEmpty is "1" unless at least one item has content: items
        /// "", "A", "" give "0", and all blank items give "1".
        /// </summary>
        public void SetQuestionItemEmpty(Questionlist SaveQs)
        {
            if (SaveQs.typelevel == "1" || SaveQs.typelevel == "2")
            {
                SaveQs.itemEmpty = "1";
                foreach (JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Itemlist oitem in SaveQs.itemlist)
                {
                    if (!string.IsNullOrEmpty(oitem.content))
                    {
                        SaveQs.itemEmpty = "0";
                    }
                }
            }
        }


        /// <summary>
        /// For typelevel "1" or "2" the flags are checked in order ABCD, numeral, Roman, so ABCD
        /// wins when several are set, and no flag set falls back to "1".
        /// </summary>
        public void SetQuestuionRowlable(Questionlist SaveQs)
        {
            if (SaveQs.typelevel == "1" || SaveQs.typelevel == "2")
            {
                SaveQs.rowlable = "1";
                if (SaveQs.rowlableAbcd == true)
                {
                    SaveQs.rowlable = "1";
                }
                else if (SaveQs.rowlableNumeral == true)
                {
                    SaveQs.rowlable = "2";
                }
                else if (SaveQs.rowlableRomanNumeral == true)
                {
                    SaveQs.rowlable = "3";
                }
            }
        }
    }
}
