/*
 * Collects the settings for publishing a paper as an exam to classes, then sends the publish
 * request. On Loaded it fetches the class list and exam types through the JSON data service, and
 * it sets default score bands from the paper's total score. Grade check boxes choose which entries
 * of _releaseClassList appear in TeachClassList. Class check boxes and the all-check box flag
 * classes, and a tip appears when a checked class belongs to a grade other than the paper's.
 * Publishing validates the exam time and score bands, builds the request from text boxes and
 * PaperInfo.paperList[0], posts it, and closes the host window afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Message;
using RalmeNix.LaunchMVVM.Collection;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.ExamCenter.Service;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.ExamCenter.GetThemePaperExamType;
using RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy;
using RalmeNix.JsonModel.ExamCenter.PublishThemePaper;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.JsonModel.Teach.getAllClassList;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using GetAllClassListResp = RalmeNix.JsonModel.Teach.getAllClassList.GetAllClassListResp;
using ClassInfo = RalmeNix.JsonModel.Teach.getAllClassList.ClassInfo;

namespace RalmeNix.ExamCenter.View
{
    /// <summary>
    /// PublishExamControl.xaml 的交互逻辑
    /// </summary>
    public partial class PublishExamControl : UserControl, INotifyPropertyChanged
    {
        //当前主题
        private Theme _selectTheme;
        //可发布的班级列表
        private ObservableCollection<TeachClass> _releaseClassList;
        //年级列表
        private ObservableCollection<DictInfoViewModel> _gradeList;
        /// <summary>
        /// Grades that can be filtered on. Loading replaces this with only the entries that have at
        /// least one publishable class, and ShowSlectGradeList reads their IsChecked flags to build
        /// TeachClassList.
        /// </summary>
        public ObservableCollection<DictInfoViewModel> GradeList
        {
            get { return _gradeList; }
            set
            {
                _gradeList = value;
                FirePropertyChanged("GradeList");
            }
        }
        //试卷详细信息
        private GetPaperInfoResp _paperInfo;
        public GetPaperInfoResp PaperInfo
        {
            // Lazily creates an empty response, so reads never return null. Assigning a new value
            // raises no change notification.
            get { return _paperInfo ?? (_paperInfo = new GetPaperInfoResp()); }
            set
            {
                _paperInfo = value;
            }
        } 
        //测验时长
        private int _examDuration = 90;
        public int ExamDuration
        {
            get { return _examDuration; }
            set
            {
                _examDuration = value;
                FirePropertyChanged("ExamDuration");
            }
        }

        //试卷总分
        private double _paperTotalScore = 100;
        /// <summary>
        /// 试卷总分
        /// </summary>
        public double PaperTotalScore {
            get { return _paperTotalScore; }
            set
            {
                _paperTotalScore = value;
                FirePropertyChanged("PaperTotalScore");
            }
        }
        //优秀下限
        private double _excellentLower;
        /// <summary>
        /// 优秀下限
        /// </summary>
        public double ExcellentLower
        {
            get { return _excellentLower; }
            set
            {
                // All six band setters raise a notification only when the value actually changes.
                // Reapplying the same defaults on a later Loaded therefore notifies nothing.
                if (_excellentLower != value)
                {
                    _excellentLower = value;
                    FirePropertyChanged("ExcellentLower");
                }
            }
        }
        //优秀上限
        private double _excellentUpper;
        /// <summary>
        /// 优秀上限
        /// </summary>
        public double ExcellentUpper
        {
            get { return _excellentUpper; }
            set
            {
                if (_excellentUpper != value)
                {
                    _excellentUpper = value;
                    FirePropertyChanged("ExcellentUpper");
                }
            }
        }

        //良好下限
        private double _goodLower;
        /// <summary>
        /// 良好下限
        /// </summary>
        public double GoodLower
        {
            get { return _goodLower; }
            set
            {
                if (_goodLower != value)
                {
                    _goodLower = value;
                    FirePropertyChanged("GoodLower");
                }
            }
        }

        //良好上限
        private double _goodUpper;
        /// <summary>
        /// 良好上限
        /// </summary>
        public double GoodUpper
        {
            get { return _goodUpper; }
            set
            {
                if (_goodUpper != value)
                {
                    _goodUpper = value;
                    FirePropertyChanged("GoodUpper");
                }
            }
        }

        //及格下限
        private double _passLower;
        /// <summary>
        /// 及格下限
        /// </summary>
        public double PassLower
        {
            get { return _passLower; }
            set
            {
                if (_passLower != value)
                {
                    _passLower = value;
                    FirePropertyChanged("PassLower");
                }
            }
        }

        //及格上限
        private double _passUpper;
        /// <summary>
        /// 及格上限
        /// </summary>
        public double PassUpper
        {
            get { return _passUpper; }
            set
            {
                if (_passUpper != value)
                {
                    _passUpper = value;
                    FirePropertyChanged("PassUpper");
                }
            }
        }

        //试卷提示
        private Visibility _paperTipVisiBility = Visibility.Collapsed;
        /// <summary>
        /// 试卷提示
        /// </summary>
        public Visibility PaperTipVisiBility
        {
            // Visible when any checked class in TeachClassList has a gradeId different from
            // PaperInfo.gradeId.
            get { return _paperTipVisiBility; }
            set
            {
                _paperTipVisiBility = value;
                FirePropertyChanged("PaperTipVisiBility");
            }
        }

        //班级列表
        private ObservableCollection<TeachClass> _teachClassList;

        public ObservableCollection<TeachClass> TeachClassList
        {
            // The getter lazily creates the list. The setter evaluates the tip against the list
            // held before the assignment. ShowSlectGradeList assigns a reordering of the same
            // items, so the outcome matches the new list there.
            get { return _teachClassList ?? (_teachClassList = new ObservableCollection<TeachClass>()); }
            set
            {
              if ((TeachClassList.Any(p => p.gradeId != PaperInfo.gradeId && p.IsCheked)))
              {
                PaperTipVisiBility = Visibility.Visible;
              }
                else
              {
                PaperTipVisiBility = Visibility.Collapsed;
              }
                _teachClassList = value;
                FirePropertyChanged("TeachClassList");
            }
        }

        //测验类型
        private ObservableCollection<DictInfoViewModel> _examTypeList;

        public ObservableCollection<DictInfoViewModel> ExamTypeList
        {
            get
            {
                return _examTypeList ?? (_examTypeList = new ObservableCollection<DictInfoViewModel>());
            }
            set
            {
                _examTypeList = value;
                FirePropertyChanged("ExamTypeList");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name. The names are passed as string literals, so
        /// renaming a property requires renaming its literal too, or bindings stop updating.
        /// </summary>
        public void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Only subscribes to Loaded. The theme and grade list stay unset, and PaperInfo falls back
        /// to an empty response.
        /// </summary>
        public PublishExamControl()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(Loaded_Func);
        }
        /// <summary>
        /// Requires paperInfo.paperList to have at least one entry, because the paper's total score
        /// is read from its first element.
        /// </summary>
        public PublishExamControl(Theme SelecTheme, GetPaperInfoResp paperInfo, ObservableCollection<DictInfoViewModel> gradeList)
        {
            InitializeComponent();
            _selectTheme = SelecTheme;
            PaperInfo = paperInfo;
            // Keeps the caller's collection rather than a copy. Loading later sets IsEnabled and
            // IsChecked on its entries, and those changes are visible to the caller.
            _gradeList = gradeList;
            // The total arrives as text. Everything from the first '.' onward is dropped before
            // parsing, so "98.5" becomes "98" and PaperTotalScore is 98.
            var totalScore = PaperInfo.paperList[0].totalScore;
            if (totalScore.Contains("."))
            {
                var point = totalScore.IndexOf(".", StringComparison.Ordinal);
                totalScore = totalScore.Substring(0, point);
            }
            try
            {
                PaperTotalScore = int.Parse(totalScore);
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Normal, "试卷分数转换出错"+e.Message);
                // A total that still fails int.Parse is logged and rethrown, so the control is
                // never constructed.
                throw;
            }
            // WPF can raise Loaded more than once. Each time, the lists are refetched and the
            // score bands are reset to their defaults.
            Loaded += new RoutedEventHandler(Loaded_Func);
        }
        //加载函数
        public void Loaded_Func(object sender, RoutedEventArgs e)
        {
          // Classes are loaded before the bands are computed. Any band values the user typed are
          // replaced by the defaults derived from PaperTotalScore.
          GetPublishbleClassedList();
          GetExamTypes();
          CalculateScoreLevel(PaperTotalScore);
        }
        /// <summary>
        /// 获取所有班级列表
        /// </summary>
        private void GetPublishbleClassedList()
        {
            // The visible list is emptied first. A fresh master list then collects every class
            // that can be published to.
            TeachClassList.Clear();
            _releaseClassList = new AsyncObservableCollection<TeachClass>();
            var req= new GetAllClassListReq();
            GetAllClassListResp resp;
            string msg;
            // A synchronous request. On failure the method just returns: both class lists stay
            // empty, GradeList is not filtered, and no message is shown.
            bool success = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetAllClassListReq, GetAllClassListResp>().GetJsonData(req, out resp, out msg);
            if (success)
            {
                //先放授课班级
                if (resp.teachingClassList!=null && resp.teachingClassList.Count > 0)
                {
                    foreach (ClassInfo tclass in resp.teachingClassList)
                    {
                        if (tclass.studentNum.Trim() != "0")
                        {
                            _releaseClassList.Add(new TeachClass
                            {
                                classId = tclass.classId,
                                className = tclass.className,
                                gradeId = tclass.gradeId,
                                gradeName = tclass.gradeName,
                                IsCheked = true
                            });
                        }
                    }
                }
                // Other classes are added after the teaching classes and start unchecked.
                if (resp.otherClassList!=null && resp.otherClassList.Count > 0)
                {
                    foreach (ClassInfo oclass in resp.otherClassList)
                    {
                        if (oclass.studentNum.Trim() != "0")
                        {
                            _releaseClassList.Add(new TeachClass()
                            {
                                classId = oclass.classId,
                                className = oclass.className,
                                gradeId = oclass.gradeId,
                                gradeName = oclass.gradeName
                            });
                        }
                    }
                }
                // A grade whose DictValue equals a class's gradeId is enabled. It is also checked
                // when that class is pre-checked. These flags are only ever set here, never
                // cleared.
                foreach (var releaseClass in _releaseClassList)
                {
                    if (_gradeList != null)
                    {
                        foreach (var t in _gradeList)
                        {
                            if (releaseClass.gradeId == t.DictValue)
                            {
                                t.IsEnabled = true;
                                if (releaseClass.IsCheked)
                                {
                                    t.IsChecked = true;
                                }
                            }
                        }
                    }
                }
                // Keeps only enabled grades. For example, with grades 7, 8 and 9 and classes only
                // in 7 and 9, GradeList keeps 7 and 9. Either one is checked when it holds a
                // teaching class.
                GradeList = (GradeList ?? new ObservableCollection<DictInfoViewModel>()).Where(i => i.IsEnabled).ToObservableCollection();
                ShowSlectGradeList();
            }
        }
        /// <summary>
        /// 获取测验类型列表
        /// </summary>
        private void GetExamTypes()
        {
            ExamTypeList.Clear();

            var req = new GetThemePaperExamTypeReq();
            GetThemePaperExamTypeResp resp;
            string msg;
            bool success =
                BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<GetThemePaperExamTypeReq, GetThemePaperExamTypeResp>()
                    .GetJsonData(req, out resp, out msg);
            if (success)
            {
                if (resp.evaluationTypeList != null)
                {
                    foreach (ExamType examType in resp.evaluationTypeList)
                    {
                        // Entries whose examValue is "4" are left out. Each remaining entry maps
                        // examId, examType, examName and examValue onto the DictInfo fields
                        // dictId, dictTypeId, dictName and dictValue.
                        if (examType.examValue != "4")
                        {
                            var dictinfo = new DictInfo()
                            {
                                dictId = examType.examId,
                                dictTypeId = examType.examType,
                                dictName = examType.examName,
                                dictValue = examType.examValue
                            };
                            ExamTypeList.Add(new DictInfoViewModel(dictinfo));
                        }
                    }
                }
            }
            else
            {
                // On failure the list stays empty. cbExamType then has nothing to select, and
                // publishExamTypeValue is not set.
                Log.Write(Log.LogType.Normal, "查询测验类型出错！ GetPaperExamTypeReq");
            }
        }

        /// <summary>
        /// 由总分按比例计算优良及格分数段：优秀上限为总分，优秀下限为90%，良好下限为75%，及格下限为60%
        /// </summary>
        /// <param name="totalScore">总分</param>
        private void CalculateScoreLevel(double totalScore)
        {
            // Adjacent bands share a boundary because GoodUpper takes ExcellentLower and PassUpper
            // takes GoodLower, which IsScoresValid requires. For a total of 100 this gives
            // excellent 90–100, good 75–90 and pass 60–75. Math.Round keeps one decimal.
            ExcellentUpper = totalScore;
            ExcellentLower = Math.Round((totalScore * 0.9), 1);
            GoodLower = Math.Round((totalScore * 0.75), 1);
            GoodUpper = ExcellentLower;
            PassLower = Math.Round((totalScore * 0.60), 1);
            PassUpper = GoodLower;
        }

        /// <summary>
        /// 成绩分数段是否有效
        /// </summary>
        /// <returns>有效返回true，否则返回false</returns>
        private bool IsScoresValid()
        {
            // Checks run in order and stop at the first failure, which shows its own message. The
            // defaults from a total of 100 pass every check.
            if (ExcellentUpper < 5)
            {
                AiPopupMsgBox.Show(LanguageFactory.GetStringByKey("ExamCenter_RealseTips8"), "", MessageImage.Information);
                return false;
            }
            if (ExcellentLower >= ExcellentUpper)
            {
                AiPopupMsgBox.Show(LanguageFactory.GetStringByKey("ExamCenter_RealseTips1"), "", MessageImage.Information);
                return false;
            }
            if (GoodLower >= GoodUpper)
            {
                AiPopupMsgBox.Show(LanguageFactory.GetStringByKey("ExamCenter_GoodScoreError"), "", MessageImage.Information);
                return false;
            }
            if (PassLower >= PassUpper)
            {
                AiPopupMsgBox.Show(LanguageFactory.GetStringByKey("ExamCenter_PassScoreError"), "", MessageImage.Information);
                return false;
            }
            // The good band must not start above the excellent band's lower bound or its upper
            // bound.
            if ((GoodLower > ExcellentLower) || (GoodLower > ExcellentUpper))
            {
                AiPopupMsgBox.Show(LanguageFactory.GetStringByKey("ExamCenter_GoodScoreError2"), "", MessageImage.Information);
                return false;
            }
            // The pass band must start at or below the good band's lower bound.
            if ((PassLower > GoodLower) || (GoodLower > GoodUpper))
            {
                AiPopupMsgBox.Show(LanguageFactory.GetStringByKey("ExamCenter_PassScoreError2"), "", MessageImage.Information);
                return false;
            }
            // Boundaries are compared with exact double equality. An excellent lower bound of 90
            // with a good upper bound of 89.9 is rejected.
            if (ExcellentLower != GoodUpper)
            {
                AiPopupMsgBox.Show(LanguageFactory.GetStringByKey("ExamCenter_GoodScoreError3"), "", MessageImage.Information);
                return false;
            }
            if (GoodLower != PassUpper)
            {
                AiPopupMsgBox.Show(LanguageFactory.GetStringByKey("ExamCenter_PassScoreError3"), "", MessageImage.Information);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 测验时间是否有效
        /// </summary>
        /// <returns>有效返回true，否则返回false</returns>
        private bool IsExamTimeValid()
        {
            // Every check runs, so one input can produce two messages. Empty text shows
            // RealseTips5 and then, since "" does not parse as a double, also RealseTips6.
            bool isValid = true;
            if (String.IsNullOrEmpty(examTime.Text))
            {
                AiPopupMsgBox.Show(LanguageFactory.GetStringByKey("ExamCenter_RealseTips5"), "", MessageImage.Information);
                isValid = false;
            }
            // Text that does not parse as a double, such as "abc", is cleared. Text containing
            // '.', such as "45.5", is also cleared. Otherwise the text must be an integer from 0
            // to 9999. "1e3" parses as a double but fails Int32.TryParse, so it gets RealseTips4,
            // as does "12000".
            if (!CheckIsString(examTime.Text))
            {
                examTime.Text = "";
                AiPopupMsgBox.Show(LanguageFactory.GetStringByKey("ExamCenter_RealseTips6"), "", MessageImage.Information);
                isValid = false;
            }
            else if (examTime.Text.Contains("."))
            {
                examTime.Text = "";
                AiPopupMsgBox.Show(LanguageFactory.GetStringByKey("ExamCenter_RealseTips7"), "", MessageImage.Information);
                isValid = false;
            }
            else
            {
                int time;
                if (!Int32.TryParse(examTime.Text, out time) || time < 0 || time > 9999)
                {
                    AiPopupMsgBox.Show(LanguageFactory.GetStringByKey("ExamCenter_RealseTips4"), "", MessageImage.Information);
                    isValid = false;
                }
            }
            return isValid;
        }

        /// <summary>
        /// 失去焦点事件,检查分数段输入格式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExamTime_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Clears the sender's text whenever it does not parse as a double and shows a tip.
            // Empty text also fails the parse, so leaving a box empty shows the tip.
            var box = sender as TextBox;
            if (box != null)
            {
                var str = box.Text;
                if (!CheckIsString(str))
                {
                    box.Text = "";
                    AiPopupMsgBox.Show(LanguageFactory.GetStringByKey("ExamCenter_InputNumbertip"), "", MessageImage.Information);
                }
            }
        }

        /// <summary>
        /// 检查输入格式
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool CheckIsString(string str)
        {
            // Uses the current culture's double parsing, so the accepted decimal and thousands
            // separators follow the machine's locale.
            double num;
            return double.TryParse(str, out num);
        }

        /// <summary>
        /// 发布测验
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPublish_OnClick(object sender, RoutedEventArgs e)
        {
            // Time is validated before scores. Either failure leaves the window open for
            // correction.
            if(!IsExamTimeValid())
            {
                return;
            }
            if (!IsScoresValid())
            {
                return;
            }

            try
            {
                var req = new PublishThemePaperReq();
                // "1" when the AlowSumbit box is checked; both unchecked and indeterminate send
                // "0".
                req.isAllowAhead = AlowSumbit.IsChecked== true ? "1" : "0";
                req.paperId = PaperInfo.paperList[0].paperId;//获取试卷当前选中的试卷参数

                req.classIdList = new List<string>();
                // Only classes in TeachClassList are considered, and TeachClassList holds just the
                // classes of the checked grades. A class flagged as checked but hidden by the
                // grade filter is not sent.
                req.classIdList.AddRange(from n in TeachClassList where n.IsCheked select n.classId); //将选中班级ID添加到上传班级列表
               
                if (cbExamType.SelectedValue != null)
                {
                    req.publishExamTypeValue = cbExamType.SelectedValue.ToString();//获取测验类型
                }
                // Fails when no visible class is checked. The method returns before any request is
                // sent, and the window stays open.
                if (req.classIdList.Count == 0)
                {
                    AiPopupMsgBox.Show(LanguageFactory.GetStringByKey("GlobalLanguage_TheClassSelecttips"), "", MessageImage.Information);
                    return;
                }
                // IsExamTimeValid has already required an integer from 0 to 9999. Zero means no
                // limit: isTimeLimit is "0" and limitTime and answerDuration stay unset.
                var time = Int32.Parse(examTime.Text);
                req.isTimeLimit = (time == 0) ? "0" : "1";//判断测试时长，计算时间限制系数
                if (time != 0)
                {
                    int minutes;
                    Int32.TryParse(examTime.Text,out minutes);
                    // The limit is sent in seconds, and answerDuration is sent as the typed
                    // minutes. For example, 45 minutes sends limitTime "2700" and answerDuration
                    // "45".
                    req.limitTime = (minutes*60).ToString(CultureInfo.InvariantCulture);
                    req.answerDuration = examTime.Text;
                }
                // Scores are taken as raw text from the text boxes, not from the band properties.
                // The total sent is the excellent band's upper box.
                req.totalScore = tbExcellentScoreRight.Text;

                req.examName = PaperInfo.paperList[0].title;
                req.fineScore = tbFineScoreLeft.Text;
                req.passScore = tbPassScoreLeft.Text;
                req.excellentScore = tbExcellentScoreLeft.Text;
              
                req.schoolSection = PaperInfo.paperList[0].section;
                req.subjectId = PaperInfo.paperList[0].subjectId;
                req.termId = PaperInfo.paperList[0].term;
              req.orgId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.orgId;
                PublishThemePaperResp resp;
                string msg;
                // Synchronous call. The outcome is shown to the user on either branch.
                bool bo = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<PublishThemePaperReq, PublishThemePaperResp>().GetJsonData(req, out resp, out msg);
                if (bo)
                {
                    AiPopupMsgBox.Show(LanguageFactory.GetStringByKey("ExamCenter_ReleaseOk"), "", MessageImage.Information);
                    // A publish notice is queued through DispatcherUtils.BeginInvoke. Any
                    // exception caught while scheduling it is only logged, and the window still
                    // closes.
                    IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
                    try
                    {
                      DispatcherUtils.BeginInvoke(new Action(() =>
                      {
                        iMsgr.GetMessanger().NotifyColleagues(PaperMsg.MSG_REFRESHEXAMLIST);
                      }));
                    }
                    catch (Exception ex)
                    {
                        Log.Write(Log.LogType.Normal, ex.StackTrace, "无法发送刷新智能测验消息");
                    }
                }
                else
                {
                    // After a failed publish the method continues to the close below, so the
                    // window closes on failure as well as on success.
                    AiPopupMsgBox.Show(LanguageFactory.GetStringByKey("ExamCenter_ReleaseFail"), "", MessageImage.Information);
                }
            }
            catch (Exception)
            {
                Log.Write(Log.LogType.Normal, "发布智能测验失败！");
                throw;
            }
            // Requires the control to be hosted in a Window; GetWindow returns the window that
            // contains it.
            Window.GetWindow(this).Close();
        }

        /// <summary>
        /// 取消按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Closes the host window without sending anything.
            Window.GetWindow(this).Close();
        }

        /// <summary>
        /// 成绩TextBox文本改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TbExcellentScoreLeft_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Undoes the first text change of an edit when the resulting text no longer parses as
            // a double. For example, typing "a" after "12" gives "12a", so one character is
            // removed at offset 2, leaving "12" with the caret at 2.
            var scoresBox = sender as TextBox;
            if (scoresBox == null)
            {
                return;
            }
            var textChanges = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(textChanges, 0);

            int offset = textChanges[0].Offset;

            //输入限制
            double d;
            // Only additions are checked. Deletions are never undone, so a box can be emptied.
            if (textChanges[0].AddedLength > 0)
            {
                if (!double.TryParse(scoresBox.Text, out d))
                {
                    scoresBox.Text = scoresBox.Text.Remove(offset, textChanges[0].AddedLength);
                    scoresBox.Select(offset, 0);
                }
            }
        }

        /// <summary>
        /// 成绩TextBox输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_OnKeyDown(object sender, KeyEventArgs e)
        {
            var box = sender as TextBox;
            if (box == null)
            {
                return;
            }
            // Number-pad digits, the number-pad decimal key and Tab are allowed, but a second
            // decimal point is blocked. Tab is matched by the key's name.
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Decimal ||e.Key.ToString()=="Tab")
            {
                if (box.Text.Contains(".") && e.Key == Key.Decimal)
                {
                    e.Handled = true;
                }
                else
                {
                    e.Handled = false;
                }
            }
            else if ((e.Key >= Key.D0 && e.Key <= Key.D9) || e.Key == Key.OemPeriod)
            {
                if (e.KeyboardDevice.Modifiers != ModifierKeys.Shift)
                {
                    if (box.Text.Contains(".") && e.Key == Key.OemPeriod)
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        e.Handled = false;
                    }
                }
                else
                {
                    e.Handled = true;
                }
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 选择班级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbClass_OnChecked(object sender, RoutedEventArgs e)
        {
            // Re-evaluates the grade-mismatch tip after a class flag changes, then syncs the
            // all-check box.
            if ((TeachClassList.Any(p => p.gradeId != PaperInfo.gradeId && p.IsCheked)))
            {
                PaperTipVisiBility = Visibility.Visible;
            }
            else
            {
                PaperTipVisiBility = Visibility.Collapsed;
            }
            // All() returns true on an empty list, so the all-check box shows checked when no
            // classes are visible.
            if (TeachClassList.All(p=>p.IsCheked))
            {
              allCheck.IsChecked = true;
            }
            else
            {
              allCheck.IsChecked = false;
            }
        }

        /// <summary>
        /// 选择年级更新列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grade_OnClick(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            if (checkBox != null)
            {
              // Does nothing until loading has produced both the grade list and the master class
              // list.
              if (GradeList != null && _releaseClassList!=null)
              {
                ShowSlectGradeList();
              }
            }
        }

        private void ShowSlectGradeList()
        {
            // Rebuilds the visible list from the checked grades. When no grade is checked, every
            // publishable class is shown and every grade is checked again. For example, unchecking
            // the last remaining grade restores all grades and classes.
            TeachClassList.Clear();
            ObservableCollection<DictInfoViewModel>
                gradelist = GradeList.Where(
                    g => g.IsChecked).ToObservableCollection();
            if (gradelist == null || gradelist.Count<1)
            {
              TeachClassList.AddRange(_releaseClassList);
              foreach (var dictInfoViewModel in GradeList)
              {
                dictInfoViewModel.IsChecked = true;
              }
            }
            else
            {
              // Classes are collected grade by grade in GradeList order. A class appears only if
              // its gradeId equals a checked grade's DictValue.
              foreach (var dictInfoViewModel in gradelist)
              {
                if (_releaseClassList != null)
                  foreach (var releaseClass in _releaseClassList)
                  {
                    if (releaseClass.gradeId == dictInfoViewModel.DictValue)
                    {
                      TeachClassList.Add(releaseClass);
                    }
                  }
              }
            }
            if ((TeachClassList.Any(p => p.gradeId != PaperInfo.gradeId && p.IsCheked)))
            {
              PaperTipVisiBility = Visibility.Visible;
            }
            else
            {
              PaperTipVisiBility = Visibility.Collapsed;
            }
              // The all-check box reflects only the visible classes. Sorting afterwards does not
              // change which classes are present.
              this.allCheck.IsChecked = TeachClassList.All(o => o.IsCheked);
              // Sorts by numeric gradeId, with an empty gradeId sorting as 0; any other
              // non-numeric gradeId makes int.Parse throw. OrderBy is stable, so classes in the
              // same grade keep their collection order. Assigning through the setter raises the
              // change notification for the sorted list.
              TeachClassList =
              TeachClassList.OrderBy(c => String.IsNullOrEmpty(c.gradeId) ? 0 : int.Parse(c.gradeId)).
                ToObservableCollection();

        }

      private void AllCheck_OnClick(object sender, RoutedEventArgs e)
      {
        // Only the visible classes are changed. Classes hidden by the grade filter keep their
        // flags, and the tip is not re-evaluated here.
        if (allCheck.IsChecked == true)
        {
          foreach (var teachClass in TeachClassList)
          {
            teachClass.IsCheked = true;
          }
        }
        else
        {
          foreach (var teachClass in TeachClassList)
          {
            teachClass.IsCheked = false;
          }
        }
      }
    }
}
