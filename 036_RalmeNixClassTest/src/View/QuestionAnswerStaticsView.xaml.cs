/*
 * Shows per-option answer statistics for one question as a bar chart and lets the teacher set or
 * change the correct answer. LoadStaticsInfo stores the question and its statistics, builds the
 * answer check boxes, then calls UpdateOtherCtrls to draw the chart, the accuracy text and the
 * button for students who have not answered. Clicking a check box rebuilds the answer string, asks
 * AnswersCacheBiz for recomputed statistics and redraws without changing the Y-axis scale.
 * Clicking a bar or the unsubmitted button opens an UnsubmitStudentList through the teach-center
 * service.
 */
using AddinService.Enum.Question;
using AddinService.Enum.ResourcePlayer;
using static AddinService.Interface.CoreService;
using AddinService.Interface.TeachCenter;
using AddinService.Message;
using AddinService.Model.Ratio;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.ClassTest.BizHelper;
using RalmeNix.ClassTest.Model;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.CommonUIControl.StudentSelector;
using RalmeNix.CustomControls.BarChart;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.JsonModel.Schoolbag.GetStudentStatus;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalmeNix.ClassTest.View
{
    /// <summary>
    /// QuestionAnswerStaticsView.xaml 的交互逻辑
    /// </summary>
    public partial class QuestionAnswerStaticsView : UserControl
    {
        /// <summary>
        /// Upper limit in pixels for a bar's width, however wide the chart is.
        /// </summary>
        private const int MaxBarWidth = 110;
        private readonly Color UnMarkedColor = (Color)ColorConverter.ConvertFromString("#FF85A8C8");
        private readonly Color RightColor = (Color)ColorConverter.ConvertFromString("#FF69BF5C");
        private readonly Color WrongColor = (Color)ColorConverter.ConvertFromString("#FFD66767");
        private readonly Color GrayFontColor = (Color)ColorConverter.ConvertFromString("#FF8BA3C0");
        /// <summary>
        /// Current statistics; replaced whenever the teacher changes the answer, so every later
        /// read sees the recomputed values.
        /// </summary>
        private LocaleQuestionStaticsModel _staticsInfo;
        /// <summary>
        /// Kept so that ItemButton_Click can pass the question back to AnswersCacheBiz when it
        /// recomputes statistics.
        /// </summary>
        private GetQuestionDetailResp.Question _question;


        /// <summary>
        /// Student groups used to work out who has not answered; must be assigned before
        /// LoadStaticsInfo, because UpdateOtherCtrls enumerates it.
        /// </summary>
        public List<RatioGroupInfo> Groups { get; set; }

        public string ClassId { get; set; }
        /// <summary>
        /// Result of the last UpdateOtherCtrls, shown as is when the unsubmitted-list button is
        /// clicked.
        /// </summary>
        private ObservableCollection<RatioGroupInfo> _noAnswerStudents;

        public QuestionAnswerStaticsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 加载统计信息
        /// </summary>
        /// <param name="question"></param>
        /// <param name="staticsInfo"></param>
        /// <param name="showAnswerSettingPanel"></param>
        public void LoadStaticsInfo(GetQuestionDetailResp.Question question, LocaleQuestionStaticsModel staticsInfo, bool showAnswerSettingPanel)
        {
            // Both fields must be set before the next two calls, which read them.
            _staticsInfo = staticsInfo;
            _question = question;
            SetAnswerPanelInit(showAnswerSettingPanel);
            // Passes true so the Y axis is rebuilt from the new counts.
            UpdateOtherCtrls(true);
        }

        /// <summary>
        /// 获取bar图X轴标签控件
        /// </summary>
        /// <param name="staticsInfo"></param>
        /// <returns></returns>
        private AxisXModel GetAxisXModel(LocaleQuestionStaticsModel staticsInfo)
        {
            var itemsCount = staticsInfo.ItemStaticsList.Count;
            AxisXModel axisX = new AxisXModel
            {
                ForeGround = new SolidColorBrush(GrayFontColor),
                FontSize = 20,
                Height = 58
            };
            // Each bar takes half of its share of the chart width: a 600-pixel chart with 3
            // options gives 100, while 2 options give 150, which the next line caps at 110.
            double barWidth = this.barChart.ActualWidth / (itemsCount * 2);
            barWidth = barWidth > MaxBarWidth ? MaxBarWidth : barWidth;

            foreach (var itemStatics in staticsInfo.ItemStaticsList)
            {

                // The Uid carries the formatted head count, alongside the accuracy percentage
                // shown as the content.
                Label descriptionContent = new Label()
                {
                    Content = itemStatics.ItemAccuracy + "%",
                    Uid = string.Format("(" + LanguageFactory.GetStringByKey("GlobalLanguage_PeopleFormat") + ")", itemStatics.StudentsCount),
                    Style = FindResource("DescriptionLableStyle") as Style
                };
                AxisXDataModel axisXData = new AxisXDataModel()
                {
                    Name = GetItemLabel(((staticsInfo).RowLabelType), itemStatics.SequenceNo),
                    Value = itemStatics.StudentsCount,
                    DescriptionContent = descriptionContent,
                    CurIndex = itemStatics.SequenceNo,
                    BarWidth = barWidth
                };
                // For judge questions the text label is replaced by an icon: option 0 gets the
                // right icon and any other option the wrong icon, matching the check-box styles in
                // SetAnswerPanelInit.
                if (staticsInfo.TypeLevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.JudgeQuestion))
                {
                    axisXData.LabelWidth = 50;
                    Label iconLabel = new Label()
                    {
                        Style = itemStatics.SequenceNo == 0 ? FindResource("RightIconStyle") as Style : FindResource("WrongIconStyle") as Style
                    };
                    axisXData.NameContent = iconLabel;
                }

                // A marked result of 1 colours the bar and its label as wrong, 2 as right, and any
                // other value as unmarked.
                switch (itemStatics.MarkeResult)
                {
                    case 1:
                        axisXData.FillBrush = this.WrongColor;
                        axisXData.FillEndBrush = this.WrongColor;
                        descriptionContent.Foreground = new SolidColorBrush(WrongColor);
                        break;
                    case 2:
                        axisXData.FillBrush = this.RightColor;
                        axisXData.FillEndBrush = this.RightColor;

                        descriptionContent.Foreground = new SolidColorBrush(RightColor);
                        break;
                    default:
                        axisXData.FillBrush = this.UnMarkedColor;
                        axisXData.FillEndBrush = this.UnMarkedColor;

                        descriptionContent.Foreground = new SolidColorBrush(UnMarkedColor);
                        break;
                }

                // The bar keeps the IDs of the students who chose this option;
                // barChart_StartSelectOption reads them back as a List<string>.
                axisXData.Tag = itemStatics.StudentList;
                axisX.Datas.Add(axisXData);
            }

            return axisX;
        }

        private void SetAnswerPanelInit(bool show)
        {
            // Cleared first so that repeated loads do not pile up check boxes.
            this.stItemPanel.Children.Clear();
            if (show)
            {
                var itemsCount = _staticsInfo.ItemStaticsList.Count;
                var rowLabelType = _staticsInfo.RowLabelType;
                // The answer is a comma-separated list of zero-based option indices; for example
                // "0,2" checks the first and third boxes, and an empty answer checks none.
                var correctOptions = string.IsNullOrEmpty(this._staticsInfo.Answer) ? new string[0] : this._staticsInfo.Answer.Split(',');
                // TypeLevel is stored as the enum's name, so it is parsed back to choose a style.
                var typeLevel = (QuestionTypeLevelEnum)Enum.Parse(typeof(QuestionTypeLevelEnum), _staticsInfo.TypeLevel);
                for (int i = 0; i < itemsCount; i++)
                {
                    var itemLabel = GetItemLabel(rowLabelType, i);
                    AiCheckBox checkBox = new AiCheckBox()
                    {
                        Text = itemLabel,
                        Tag = i,
                    };

                    if (correctOptions.Length > 0 && correctOptions.Any(o => !string.IsNullOrEmpty(o) && int.Parse(o.ToString()) == i))
                    {
                        checkBox.IsChecked = true;
                    }

                    switch (typeLevel)
                    {
                        case QuestionTypeLevelEnum.JudgeQuestion:
                            checkBox.Style = i == 0 ? FindResource("RigthBtnStyle") as Style : FindResource("WrongBtnStyle") as Style;
                            break;

                        case QuestionTypeLevelEnum.MultipleQuestion:
                            checkBox.Style = FindResource("MultipleChoiceStyle") as Style;
                            break;

                        default:
                            checkBox.Style = FindResource("SingChoiceStyle") as Style;
                            break;
                    }

                    checkBox.Click += new RoutedEventHandler(ItemButton_Click);
                    this.stItemPanel.Children.Add(checkBox);
                }
                SetAnswerCtrl.Visibility = Visibility.Visible;
            }
            else
            {
                SetAnswerCtrl.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Rebuilds the answer from the checked boxes; a single-choice or judge question keeps only
        /// the clicked box checked, while a multiple-choice question keeps every checked box.
        /// </summary>
        private void ItemButton_Click(object sender, RoutedEventArgs e)
        {
            var item = sender as AiCheckBox;
            string answer = "";
            List<string> options = new List<string>();
            foreach (var child in stItemPanel.Children)
            {
                var checkbox = child as AiCheckBox;
                if (checkbox.IsChecked == true)
                {
                    // Each Tag is its own boxed int, so this reference comparison is true only for
                    // the clicked box itself.
                    if (checkbox.Tag == item.Tag || _staticsInfo.TypeLevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.MultipleQuestion))
                    {
                        options.Add(checkbox.Tag.ToString());
                    }
                    else
                    {
                        checkbox.IsChecked = false;
                    }
                }
            }
            // With boxes 1 and 3 checked on a multiple-choice question, the answer becomes "1,3".
            if (options.Count > 0)
            {
                answer = String.Join(",", options);
            }
            else if (options.Count == 0)
            {
                // Unchecking the last checked box is undone, so an answer always stays selected
                // and no recomputation happens.
                item.IsChecked = true;
                return;
            }
            // Statistics are recomputed for the new answer, which changes how options are marked
            // and the accuracy.
            this._staticsInfo = AnswersCacheBiz.Instance.GetQuestionStaticsInfo(_staticsInfo.PublishId, this._question, answer);
            // False keeps the current Y-axis scale, so only the bars, labels and accuracy are
            // redrawn.
            UpdateOtherCtrls(false);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="updateAxisY"></param>
        public void UpdateOtherCtrls(bool updateAxisY)
        {
            if (updateAxisY)
            {
                // Adds 10% headroom above the tallest bar and rounds up: a maximum of 18 students
                // gives ceil(19.8) = 20.
                double maxValue = Math.Ceiling(_staticsInfo.ItemStaticsList.Max(o => o.StudentsCount) * 1.1);
                this.barChart.AxisY = new AxisYModel()
                {
                    Titles =
                        new List<AxisYDataModel>()
                                {
                                    new AxisYDataModel()
                                    {
                                        Value = maxValue
                                    }
                                }
                };
            }
            this.barChart.AxisX = GetAxisXModel(_staticsInfo);
            // Sent after AxisX is replaced so that listeners of this message reset the bar chart
            // with the new data.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(AddinService.Message.SystemMsg.MSG_RESETBARCAHART);

            // An empty accuracy hides the rate text instead of showing a bare percent sign.
            if (string.IsNullOrEmpty(_staticsInfo.Accuracy))
            {
                tbCorrectRate.Visibility = Visibility.Collapsed;
            }
            else
            {
                tbCorrectRate.Text = string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_Accuracy") + "{0}%", _staticsInfo.Accuracy);
                tbCorrectRate.Visibility = Visibility.Visible;
            }
            int noSubmitCount;
            // The list and the count are recomputed on every update, so the button always reflects
            // the current statistics.
            this._noAnswerStudents = GetNoAnswerStudentInfos(this._staticsInfo.AnsweredStudentList, out noSubmitCount);
            // The button appears only when at least one student has not answered, and its text
            // includes that count.
            if (noSubmitCount == 0)
            {
                this.BtnShowUnSubmitList.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.BtnShowUnSubmitList.Visibility = Visibility.Visible;
                this.BtnShowUnSubmitList.Content = string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_OutAnswerList"), noSubmitCount);
            }
        }

        private void BtnShowUnSubmitListOnClick(object sender, RoutedEventArgs e)
        {
            var userCtrl = new UnsubmitStudentList() { DataContext = this._noAnswerStudents };
            CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(userCtrl);
        }

        private void barChart_StartSelectOption(object sender, RoutedEventArgs e)
        {
            // The bar's Tag was set to the students who chose that option in GetAxisXModel.
            var itemTag = (e.OriginalSource as AxisXDataModel).Tag as List<string>;
            var userCtrl = new UnsubmitStudentList() { DataContext = GetStudentList(itemTag) };
            CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(userCtrl);
        }

        /// <summary>
        /// Looks up names for the given student IDs from the polling service's current status list
        /// and wraps the matches in one group with no group ID or name.
        /// </summary>
        private ObservableCollection<RatioGroupInfo> GetStudentList(List<string> idList)
        {
            List<StudentStatus> studentList;
            var pollingService = TeacherCenterFactory.PollingService;
            pollingService.GetStudentStatus(out studentList, false);
            // Only students in the polling service's list are included; IDs with no match there
            // are dropped.
            var details = studentList.Where(o => idList.Contains(o.userId)).Select(o => new TaskResultModel() { studentId = o.userId, studentName = o.userName }).ToObservableCollection();
            RatioGroupInfo groupInfo = new RatioGroupInfo()
            {
                studentList = details
            };
            return new ObservableCollection<RatioGroupInfo>(new RatioGroupInfo[] { groupInfo });
        }
        /// <summary>
        /// 未答人列表
        /// </summary>
        private ObservableCollection<RatioGroupInfo> GetNoAnswerStudentInfos(List<string> idList, out int count)
        {
            // Counts every unanswered student across all groups; for example, a group of 5 with 3
            // in the answered list adds 2.
            count = 0;
            ObservableCollection<RatioGroupInfo> collection = new ObservableCollection<RatioGroupInfo>();
            foreach (var group in this.Groups)
            {
                var details = group.studentList.Where(s => idList.Contains(s.studentId) == false).ToObservableCollection();
                // Groups in which every student answered are left out of the result.
                if (details != null && details.Count > 0)
                {
                    count += details.Count;
                    collection.Add(new RatioGroupInfo()
                    {
                        groupId = group.groupId,
                        groupName = group.groupName,
                        studentList = details
                    });
                }
            }

            return collection;
        }
        /// <summary>
        /// Turns a zero-based option index into its display label, chosen by the row label type:
        /// "1" uses the Abcd enum name, "2" a one-based number (index 2 gives "3"), "3" the
        /// RomanNumeral enum name, and anything else falls back to Abcd.
        /// </summary>
        private static string GetItemLabel(string rowlable, int sequence)
        {
            switch (rowlable)
            {
                case "1":
                    {
                        return ((Abcd)Enum.ToObject(typeof(Abcd), sequence)).ToString();
                    }
                case "2":
                    {
                        return (sequence + 1).ToString();
                    }
                case "3":
                    {
                        return ((RomanNumeral)Enum.ToObject(typeof(RomanNumeral), sequence)).ToString();
                    }
                default:
                    {
                        return ((Abcd)Enum.ToObject(typeof(Abcd), sequence)).ToString();
                    }
            }
        }


        public TeachChildTaskInfo TeachChildTask { get; set; }
    }
}
