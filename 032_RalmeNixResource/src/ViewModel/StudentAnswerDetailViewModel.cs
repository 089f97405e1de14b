/*
 * Shows one student's answers to a content task and lets the teacher step through students, pick a
 * student from a selector, and page through that student's answer items. The constructor picks the
 * starting student. LoadData then fetches that student's answers in the background, puts them on
 * the UI thread into TempAnwerList and writes them back into the shared _answerInfo response.
 * Selecting an answer item builds AttachmentView, a WPF element that depends on the submit state
 * and answer type. Choice flags for answer comparison are kept in step across CurrStuResult,
 * allStudentList and _answerInfo, and RationNum is recounted from _answerInfo after each change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Resource.Service;
using RalmeNix.Resource.ViewModel;
using RalmeNix.UIResources.Controls;

using AddinService.EventHandler.Resource;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.TeachCenter;
using AddinService.Message;
using AddinService.Model.Ratio;

using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.PushResource.getContentTaskAnswer;
using GroupInfo = RalmeNix.JsonModel.PushResource.getContentTaskAnswer.GroupInfo;
using RalmeNix.CommonUIControl.StudentSelector;
using RalmeNix.UIResources.Enums;

using MelroRex.LaunchUtils;

using Size = System.Windows.Size;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core.Interface.Message;

using RalmeNix.BusinessLaunchCommon;

namespace RalmeNix.Resource.ViewModel
{
  using AddinService.Enum.Resource;
  using AddinService.Enum.ResourceFlow;
  using AddinService.Enum.ResourcePlayer;
  using AddinService.Model.ResourcePlayer;
  using IconTypes = RalmeNix.UIResources.Enums.IconTypes;

  /// <summary>
  /// 学生作答结果详情
  /// </summary>
  public class StudentAnswerDetailViewModel : ViewModelBase
  {
    /// <summary>
    /// Set while a LoadData fetch is running; it makes a second LoadData return at once and
    /// disables the next/previous student commands until the fetch ends or fails.
    /// </summary>
    private bool _isRefreshing = false;

    /// <summary>
    /// Task whose TaskId is sent in every answer request; its Resources give preview titles and its
    /// publish classes give the comparison PutID.
    /// </summary>
    private readonly AddinService.Model.TeachTask.TeachChildTaskInfo _teachChildTaskInfo;

    /// <summary>
    /// Shared response that acts as a cache: loaded answer lists and IsChoice flags are written
    /// back into its groups, and RationNum is always counted from it.
    /// </summary>
    private readonly GetContentTaskAnswerResp _answerInfo;

    #region 属性

    /// <summary>
    ///     所有学生原始列表
    /// </summary>
    public List<StudentAnswerInfo> allStudentList;

    /// <summary>
    /// Sent with each answer request and passed to the student selector; OpenRatioLibrary_Execute
    /// also uses it to find the publish record.
    /// </summary>
    public string ClassId;

    #region 滚动PPT(原选中)
    /// <summary>
    /// 每页要显示的项数
    /// </summary>
    readonly int limitNum = 4;
    /// <summary>
    /// 选中学生作答信息
    /// </summary>
    private StudentAnswerInfo currStuResult;

    /// <summary>
    /// 选中学生作答信息
    /// </summary>
    public StudentAnswerInfo CurrStuResult
    {
      get { return currStuResult; }
      set
      {
        // The setter rebuilds the preview list from the student's cached answers, so a student
        // picked here is shown at once, before LoadData replaces the list with fresh data.
        currStuResult = value;

        if (currStuResult != null)
        {
          // With limitNum at 4, a student with 5 answer items shows the previous/next buttons and
          // one with exactly 4 does not.
          TempAnwerList = currStuResult.contentAnswerList.ToObservableCollection();

          PreOrNextVisible = TempAnwerList.Count() > limitNum
            ? Visibility.Visible
            : Visibility.Collapsed;
        }
        else
        {
          TempAnwerList = null;

          PreOrNextVisible = Visibility.Collapsed;
        }

        RaisePropertyChanged("CurrStuResult");
      }
    }

    private ObservableCollection<ContentAnswerInfo> _tempAnwerList;
    /// <summary>
    /// 预览界面要显示的内容项
    /// </summary>
    public ObservableCollection<ContentAnswerInfo> TempAnwerList
    {
      // The getter creates an empty collection on demand, so reading it never gives null even
      // after the setter stores null.
      get { return _tempAnwerList ?? (_tempAnwerList = new ObservableCollection<ContentAnswerInfo>()); }
      set
      {
        _tempAnwerList = value;

        RaisePropertyChanged("TempAnwerList");
      }
    }

    private object _attachmentView;
    /// <summary>
    /// 当前显示的作答内容
    /// </summary>
    public object AttachmentView
    {
      get { return _attachmentView; }
      set
      {
        _attachmentView = value;
        RaisePropertyChanged("AttachmentView");
      }
    }

    /// <summary>
    /// Holds the one-based label shown in the view; LoadData resets it to "0" while a fetch runs.
    /// </summary>
    private string selectedIndex = "0";
    /// <summary>
    /// 当前选中项的序号（从1开始）
    /// </summary>
    public string SelectedIndex
    {
      get { return selectedIndex; }
      set
      {
        selectedIndex = value;
        RaisePropertyChanged("SelectedIndex");
      }
    }

    private int currselectedIndex;
    /// <summary>
    /// 在当前ItemsControl容器中所选项的索引
    /// </summary>
    public int CurrselectedIndex
    {
      get { return currselectedIndex; }
      set
      {
        currselectedIndex = value;
        // Keeps the one-based label in step with the zero-based index, e.g. index 0 shows "1" and
        // index 3 shows "4".
        SelectedIndex = (CurrselectedIndex + 1).ToString();
        RaisePropertyChanged("CurrselectedIndex");
      }
    }

    private Visibility preOrNextVisible = Visibility.Collapsed;
    /// <summary>
    /// 用于“预览”界面上“上一张/下一张”按钮显示/隐藏
    /// </summary>
    public Visibility PreOrNextVisible
    {
      get { return preOrNextVisible; }
      set
      {
        preOrNextVisible = value;

        RaisePropertyChanged("PreOrNextVisible");
      }
    }

    /// <summary>
    /// Holds a number as text, or an empty string when no student is chosen, because
    /// RefleshRationNum writes "" for a count of zero.
    /// </summary>
    private string _rationNum;
    /// <summary>
    /// 选中的人数
    /// </summary>
    public string RationNum
    {
      get { return _rationNum; }
      set
      {
        _rationNum = value;

        RaisePropertyChanged("RationNum");
      }
    }

    private Visibility _answerRatioVisibility;
    /// <summary>
    /// 答案对比是否显示
    /// </summary>
    public Visibility AnswerRatioVisibility
    {
      get { return _answerRatioVisibility; }
      set
      {
        _answerRatioVisibility = value;

        RaisePropertyChanged("AnswerRatioVisibility");
      }
    }

    private ContentAnswerInfo selectedAttachment;
    /// <summary>
    /// 选中的文档
    /// 从父级选中 绑定 
    /// </summary>
    public ContentAnswerInfo SelectedAttachment
    {
      get { return selectedAttachment; }
      set
      {
        // Choosing an item with the same putId as the current one returns early, so the view is
        // not rebuilt and the icon handlers are not hooked again.
        if (value != null && selectedAttachment != null && value.putId.Equals(selectedAttachment.putId))
          return;

        selectedAttachment = value;

        // Builds the new AttachmentView before change notification is raised for the selection.
        OnAttachmentSelectedChanged(value);

        RaisePropertyChanged("SelectedAttachment");

      }
    }
    #endregion

#endregion

    #region 相关命令

    private ICommand _nextStudentCommand;
    /// <summary>
    /// 查看下个学生的答题情况
    /// </summary>
    public ICommand NextStudentCommand
    {
      get { return _nextStudentCommand ?? (_nextStudentCommand = new RelayCommand(this.NextStudentCommandExec, this.NextStudentCommandCanExec)); }
    }

    private bool NextStudentCommandCanExec()
    {
      // Enabled only when no load is running and the current student is not the last in
      // allStudentList; if the current student is not in the list, IndexOf gives -1 and the
      // command moves to index 0.
      return !_isRefreshing && this.allStudentList.IndexOf(this.currStuResult) < (this.allStudentList.Count - 1);
    }

    private void NextStudentCommandExec()
    {
      // Assigns the backing field rather than the property, so the preview list keeps the previous
      // student's items until TaskResultDataHelper replaces them with the loaded answers.
      var index = this.allStudentList.IndexOf(this.currStuResult);
      currStuResult = this.allStudentList[index + 1];

      RaisePropertyChanged("CurrStuResult");

      this.LoadData(this.CurrStuResult.studentId);
    }

    private ICommand _prevStudentCommand;
    /// <summary>
    /// 查看上个学生的答题情况
    /// </summary>
    public ICommand PrevStudentCommand
    {
      get { return _prevStudentCommand ?? (_prevStudentCommand = new RelayCommand(this.PrevStudentCommandExec, this.PrevStudentCommandCanExec)); }
    }

    private bool PrevStudentCommandCanExec()
    {
      // Enabled only when no load is running and the current student has a predecessor; a student
      // missing from the list (IndexOf -1) leaves it disabled.
      return !_isRefreshing && this.allStudentList.IndexOf(this.currStuResult) > 0;
    }

    private void PrevStudentCommandExec()
    {
      // Mirrors NextStudentCommandExec: it skips the CurrStuResult setter and relies on LoadData
      // to refresh the answer list.
      var index = this.allStudentList.IndexOf(this.currStuResult);
      currStuResult = this.allStudentList[index - 1];

      RaisePropertyChanged("CurrStuResult");

      this.LoadData(this.CurrStuResult.studentId);
    }

    private ICommand _selectStudentCommand;
    /// <summary>
    /// 查看指定学生的答题情况
    /// </summary>
    public ICommand SelectStudentCommand
    {
      get { return _selectStudentCommand ?? (_selectStudentCommand = new RelayCommand(this.SelectStudentCommandExec, this.SelectStudentCommandCanExec)); }
    }

    private bool SelectStudentCommandCanExec()
    {
      // There is nothing to choose between with one student or none.
      return allStudentList.Count > 1;
    }

    private void SelectStudentCommandExec()
    {
      // The selector only offers the students in allStudentList.
      var studentSelector = new SingleStudentSelector(this.ClassId)
      {
        StudentRange = this.allStudentList.Select(o => o.studentId).ToList()
      };

      //本地模式打开窗体
      if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.CommonWindow)
      {
        // In a common window the close handler is called right after Show returns, and it reads
        // whatever student the selector holds at that point.
        AiPopupWin.Show(OwnWindowService.GetOwnWindow(), studentSelector,
          new Thickness(0), LanguageFactory.GetStringByKey("GlobalLanguage_SelectStudents"), ModelStatus.Ok, true, false, false, false);
        SingleStudentSelectorCloseEvent(studentSelector);
      }
      else
      {
        // In other environments the selection is handled when the selector raises CloseEvent,
        // after it is shown through the teach center service.
        studentSelector.CloseEvent += new CloseEventHandler(SingleStudentSelectorCloseEvent);

        CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(
          studentSelector, null, ResourceJoint.TaskPreview, LanguageFactory.GetStringByKey("GlobalLanguage_SelectStudents"));
      }
    }

    private ICommand _openRatioLibrary;
    /// <summary>
    /// 打开答案对比界面
    /// </summary>
    public ICommand OpenRatioLibraryCommand
    {
      get { return _openRatioLibrary ?? (_openRatioLibrary = new RelayCommand(this.OpenRatioLibrary_Execute)); }
    }

    #endregion

    #region 私有方法

    /// <summary>
    /// 选定要查看作答情况的学生
    /// </summary>
    /// <param name="sender"></param>
    private bool SingleStudentSelectorCloseEvent(object sender)
    {
      var resSelfLearning = sender as SingleStudentSelector;

      // Cancelling, or closing with no student selected, still returns true and leaves the current
      // student unchanged.
      if (resSelfLearning == null || string.IsNullOrEmpty(resSelfLearning.SelectedStudentId)) return true;

      // Uses the property setter, unlike next/previous, so the cached answers show at once; First
      // throws if the id is not in allStudentList.
      CurrStuResult = this.allStudentList.First(o => o.studentId.Equals(resSelfLearning.SelectedStudentId));

      //加载选中学生的作答信息
      LoadData(resSelfLearning.SelectedStudentId);
      return true;
    }

    #endregion

    #region 构造方法

    /// <summary>
    /// 初始化VIEWMODEL对象
    /// </summary>
    /// <param name="answerInfo"></param>
    /// <param name="teachChildTaskInfo"></param>
    /// <param name="selStudentList"></param>
    /// <param name="studentId"></param>
    /// <param name="classId"></param>
    public StudentAnswerDetailViewModel(GetContentTaskAnswerResp answerInfo,
      AddinService.Model.TeachTask.TeachChildTaskInfo teachChildTaskInfo, List<StudentAnswerInfo> selStudentList, string studentId, string classId)
    {
      _answerInfo = answerInfo;
      _teachChildTaskInfo = teachChildTaskInfo;
      this.allStudentList = selStudentList;
      // Becomes null when studentId is not in the list, and the setter then clears the preview
      // list; LoadData is not called here.
      this.CurrStuResult = this.allStudentList.FirstOrDefault(o => o.studentId.Equals(studentId));
      this.ClassId = classId;

      // Answer comparison is offered only in the player-assist environment.
      this.AnswerRatioVisibility = ContextService.AddInDataCtx.Environment == ResourceEnvironment.PlayerAssist
        ? Visibility.Visible
        : Visibility.Collapsed;

      // Sets the chosen-student count from the flags already in the response before the view binds
      // to it.
      this.RefleshRationNum();
    }

    #endregion

    #region LoadData

    public void LoadData(string studentId)
    {
      // Any call made while a fetch is running is dropped, not queued, so a fast click on
      // next/previous loads only the first student.
      if (this._isRefreshing) return;

      this._isRefreshing = true;

      this.SelectedIndex = "0";

      // The fetch and cache update run in the first delegate, and the second delegate takes the
      // exception path; both clear _isRefreshing and ask WPF to re-evaluate CanExecute, so the
      // navigation buttons enable again.
      AsyncInvokeUtils.Invoke(
        () =>
        {
          var result =
            this.GetTaskResultInfo(studentId);

          TaskResultDataHelper(result);

          this._isRefreshing = false;
          // Command re-evaluation is marshalled to the UI dispatcher on the success path.
          DispatcherUtils.Invoke(() => CommandManager.InvalidateRequerySuggested());
        },
        ex =>
        {
          this._isRefreshing = false;
          CommandManager.InvalidateRequerySuggested();
        });
    }

    #region 读取学生作答详细信息

    private StudentAnswerInfo GetTaskResultInfo(string studentId)
    {
      StudentAnswerInfo resultInfo = null;

      // Asks for a single student's answers, so the response is expected to hold at most that
      // student.
      var resource = new GetContentTaskAnswerReq
      {
        subCourseTaskId = _teachChildTaskInfo.TaskId,
        classId = ClassId,
        studentIdList = new List<string> { studentId }
      };

      GetContentTaskAnswerResp answerInfo;
      string displayInfo;

      // A false return or an empty groupList leaves resultInfo null, and TaskResultDataHelper then
      // changes nothing.
      if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetContentTaskAnswerReq, GetContentTaskAnswerResp>().GetJsonData(
        resource, out answerInfo, out displayInfo, true))
      {
        if (answerInfo != null && answerInfo.groupList != null && answerInfo.groupList.Count > 0)
        {
          var group = answerInfo.groupList[0];

          // The first student of the first group is taken only when some student in that group has
          // a non-null answer list.
          if (group.student4GroupList.Any(p => p.contentAnswerList != null))
          {
            resultInfo = group.student4GroupList[0];

            // The freshly fetched record would not carry the comparison choice made locally, so
            // the current student's IsChoice is copied onto it.
            if (resultInfo.studentId == this.CurrStuResult.studentId)
              resultInfo.IsChoice = this.CurrStuResult.IsChoice;
          }
        }
      }

      return resultInfo;
    }

    private void TaskResultDataHelper(StudentAnswerInfo resultInfo)
    {
      if (resultInfo != null)
      {
        // UI-bound collections and visibility are changed on the dispatcher thread.
        DispatcherUtils.Invoke(() =>
        {
          if (this.CurrStuResult != null)
          {
            // Stores the loaded answers on the selected student object, so returning to this
            // student later through the selector shows them at once.
            this.CurrStuResult.contentAnswerList = resultInfo.contentAnswerList;

            if (this.CurrStuResult.contentAnswerList != null)
            {
              this.TempAnwerList = this.CurrStuResult.contentAnswerList.ToObservableCollection();

              this.PreOrNextVisible = this.CurrStuResult.contentAnswerList.Count() > limitNum
                ? Visibility.Visible
                : Visibility.Collapsed;
            }
            else
            {
              this.TempAnwerList = null;

              this.PreOrNextVisible = Visibility.Collapsed;
            }

            // Moves the pager to the first answer item that is not a zip archive.
            this.InitCurrentSelectedIndex();
          }
        });

        //更新缓存
        foreach (var group in this._answerInfo.groupList)
        {
          var stuInfo =
            group.student4GroupList.FirstOrDefault(s => s.studentId.Equals(resultInfo.studentId));

          if (stuInfo != null) stuInfo.contentAnswerList = resultInfo.contentAnswerList;
        }
      }
    }

    /// <summary>
    /// 选定学生的作答结果默认在（List）第一张显示
    /// </summary>
    public void InitCurrentSelectedIndex()
    {
      if (this.TempAnwerList != null)
      {
        for (int i = 0; i < TempAnwerList.Count; i++)
        {
          // Skips items whose answer is a zip file, compared case-insensitively. For items
          // ["a.ZIP", "b.jpg"] the index becomes 1 and SelectedIndex "2". If every item is a zip
          // file, the index is left as it was.
          if (TempAnwerList[i].userAnswer == null || !"zip".Equals(TempAnwerList[i].userAnswer.ToLower()))
          {
            this.CurrselectedIndex = i;
            break;
          }
        }
      }
      else
      {
        this.CurrselectedIndex = -1;
      }

    }

    #endregion

    private void OnAttachmentSelectedChanged(ContentAnswerInfo answerInfo)
    {
      if (answerInfo == null)
      {
        AttachmentView = null;
        return;
      }

      // A detached element used only to look up brushes and geometry by resource key through
      // TryFindResource.
      FrameworkElement f = new FrameworkElement();

      // Default frame for the not-submitted states; the typed branches below set its content or
      // replace it with another element.
      var border = new Border
      {
        BorderThickness = new Thickness(2),
        BorderBrush = f.TryFindResource("NotAnswerBrush") as SolidColorBrush,
        Background = f.TryFindResource("BackLightBlueBrush") as SolidColorBrush
      };

      //已提交且已收到的显示相应科目的图标
      if (answerInfo.submitStatus == "1" && !string.IsNullOrEmpty(answerInfo.userAnswer))
      {
        // Detaches the handler from the previous icon before a new view replaces it.
        if (AttachmentView is AiIcon)
          ((AiIcon)AttachmentView).MouseDoubleClick -= IconOnMouseDoubleClick;

        #region Dispatcher操作
        DispatcherUtils.Invoke(() =>
        {
          //显示计时题作答状态
          if (answerInfo.answerType == "2")
          {
            int milSecTime;

            // A timed answer holds a millisecond count as text; if it does not parse,
            // AttachmentView is left showing the previous item.
            if (int.TryParse(answerInfo.userAnswer, out milSecTime))
            {
              border.Child = null;

              var stackPanel = new StackPanel { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };

              var txtbox = new AiTextBlock
              {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                TextAlignment = TextAlignment.Center,
                Foreground = (SolidColorBrush)f.TryFindResource("AnsweredBrush"),
                FontWeight = milSecTime < 0 ? FontWeights.Normal : FontWeights.Bold,
                FontSize = 32
              };

              var txtbox2 = new AiTextBlock
              {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                TextAlignment = TextAlignment.Center,
                Foreground = (SolidColorBrush)f.TryFindResource("AnsweredBrush"),
                FontWeight = milSecTime < 0 ? FontWeights.Normal : FontWeights.Bold,
                FontSize = 32,
                Text = LanguageFactory.GetStringByKey("GlobalLanguage_Answered8")
              };

              stackPanel.Children.Add(txtbox2);

              // Converts the millisecond text into a display string through GetTimeConvert.
              txtbox.Text = milSecTime.ToString().GetTimeConvert();

              stackPanel.Children.Add(txtbox);
              border.Child = stackPanel;

              AttachmentView = border;

            }
          }
          else if (answerInfo.answerType == "4")
          {
            // Type "4" shows only the answered label, with no content.
            border.Child = null;

            var stackPanel = new StackPanel { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };

            var txtbox = new AiTextBlock
            {
              VerticalAlignment = VerticalAlignment.Center,
              HorizontalAlignment = HorizontalAlignment.Center,
              TextAlignment = TextAlignment.Center,
              Foreground = (SolidColorBrush)f.TryFindResource("AnsweredBrush"),
              FontSize = 32,
              Text = LanguageFactory.GetStringByKey("GlobalLanguage_Answered8")
            };

            stackPanel.Children.Add(txtbox);
            border.Child = stackPanel;

            AttachmentView = border;
          }
          else if (answerInfo.answerType == "3")
          {
            // Type "3" shows an icon chosen from the answer's file name; clicking it opens the
            // preview through IconOnMouseDoubleClick.
            var icontype = answerInfo.userAnswer.GetIconByName();

            var icon = new AiIcon
            {
              ThumbHeight = 106,
              IconHeight = 106,
              ThumbWidth = 146,
              IconWidth = 146,
              IconType = icontype,
              HorizontalAlignment = HorizontalAlignment.Center,
              DataContext = answerInfo
            };

            this.AttachmentView = icon;

            icon.MouseLeftButtonDown += IconOnMouseDoubleClick;
          }
          else
          {

            //图片资源使用ResourceLoader显示
            if (answerInfo.userAnswer.IsImage())
            {
              // Images are rendered inline by a resource loader in preview mode for the current
              // student, instead of being shown as an icon.
              var loader = PlayerFactory.GetResourceLoader(answerInfo, ResourceEnvironment.PlayerAssist,
                ResourceShowType.Preview, CurrStuResult.studentId, ResourceFlowEnum.Flow_StudentPreview);
              var ctrl = loader.ShowAsUserControl(this.OwnWindowService.GetOwnWindow(), ResourceJoint.TaskPreview);
              //图片因View中使用的Padding不同会造成排版跳动，在这里调整边距
              ((FrameworkElement)ctrl).Margin = new Thickness(0, -48, 0, 0);
              this.AttachmentView = ctrl;
              // Returns before the icon path, so the loader control is the only view built for an
              // image.
              return;
            }

            // Non-image answers of the remaining types show a file-type icon with the same
            // click-to-preview handler.
            var icontype1 = answerInfo.userAnswer.GetIconByName();

            var icon1 = new AiIcon
            {
              ThumbHeight = 106,
              IconHeight = 106,
              ThumbWidth = 146,
              IconWidth = 146,
              IconType = icontype1,
              HorizontalAlignment = HorizontalAlignment.Center,
              DataContext = answerInfo
            };

            this.AttachmentView = icon1;

            icon1.MouseLeftButtonDown += IconOnMouseDoubleClick;
          }
        });
        #endregion
      }
      else
      {
        //未提交显示
        var stackPanel = new StackPanel { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };

        // Not-submitted view: an info icon with "no answer" text, which the checks below recolour
        // and retitle.
        border.Child = stackPanel;

        var path = new Path
        {
          Data = f.TryFindResource("IconInfo") as Geometry,
          Width = 72,
          Height = 72,
          Stretch = Stretch.Uniform,
          Fill = f.TryFindResource("IconBdBrush") as SolidColorBrush
        };

        AiTextBlock tb = new AiTextBlock
        {
          Foreground = f.TryFindResource("TextTipBrush") as SolidColorBrush,
          Text = LanguageFactory.LanguageKeys.GlobalLanguage_NoAnswer,
          Margin = new Thickness(0, 14, 0, 0),
          FontSize = 32
        };

        stackPanel.Children.Add(path);
        stackPanel.Children.Add(tb);

        //结果返回为空时，结果页面加状态提示
        if (!String.IsNullOrEmpty(answerInfo.isParticipate) && answerInfo.isParticipate.Equals("0"))
        {
          tb.Text = LanguageFactory.LanguageKeys.GlobalLanguage_NotParticipating;
          border.BorderBrush = f.TryFindResource("NotJoinBrush") as SolidColorBrush;
          // Text, icon and frame share one brush in the not-participating and not-received states.
          tb.Foreground = path.Fill = border.BorderBrush;
        }
        else if (answerInfo.submitStatus == null || !string.IsNullOrEmpty(answerInfo.submitStatus) && answerInfo.submitStatus.Equals("0"))
        {
          tb.Text = LanguageFactory.LanguageKeys.GlobalLanguage_NoAnswer;
          border.BorderBrush = f.TryFindResource("NotAnswerBrush") as SolidColorBrush;
          tb.Foreground = f.TryFindResource("TextTipBrush") as SolidColorBrush;
        }
        else if (answerInfo.status == null || !string.IsNullOrEmpty(answerInfo.status) && answerInfo.status.Equals("0"))
        {
          tb.Text = LanguageFactory.LanguageKeys.GlobalLanguage_NotReceived;
          border.BorderBrush = f.TryFindResource("NotReceiveBrush") as SolidColorBrush;
          tb.Foreground = path.Fill = border.BorderBrush;
        }
        else if (string.IsNullOrEmpty(answerInfo.userAnswer))
        {
          tb.Text = LanguageFactory.LanguageKeys.GlobalLanguage_NotParticipating;
          border.BorderBrush = f.TryFindResource("NotJoinBrush") as SolidColorBrush;
          tb.Foreground = path.Fill = border.BorderBrush;
        }

        AttachmentView = border;
      }
    }

    private ResultPicList CoverterToContentAnswerInfo(ContentAnswerInfo answerInfo)
    {
      var picItem = new ResultPicList();

      // Tags the item with the current student as creator; fileId starts as the answer's putId.
      picItem.createUserId = this.currStuResult.studentId;
      picItem.createUserName = this.currStuResult.studentName;
      picItem.fileId = answerInfo.putId;
      picItem.resultPicType = answerInfo.answerType;

      // Only type "1" sets fileType and fileUrl: "jpg" for images, otherwise the extension
      // FileHelper takes from userAnswer. fileId is then replaced by the file name FileHelper
      // derives.
      if (answerInfo.answerType == "1")
      {
        if (answerInfo.userAnswer.IsImage())
        {
          picItem.fileType = "jpg";
        }
        else
        {
          picItem.fileType =
            MelroRex.LaunchUtils.FileHelper.GetFileExtNonePoint(
              answerInfo.userAnswer);
        }

        picItem.fileUrl = answerInfo.userAnswer;
        picItem.fileId =
          MelroRex.LaunchUtils.FileHelper.GetFileNameNoneExt(
            answerInfo.userAnswer);
      }

      // snapshotPath always holds the raw answer string, whatever the type.
      picItem.snapshotPath = answerInfo.userAnswer;

      return picItem;
    }

    private void IconOnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {

      //根据publishId获取课程对应标题
      ContentAnswerInfo att = (sender as FrameworkElement).DataContext as ContentAnswerInfo;

      if (att == null) return;

      // Sets the preview title from the first task resource whose classes include a publishId
      // equal to the answer's putId; with no match the title is left unchanged.
      foreach (var taskFileInfo in _teachChildTaskInfo.Resources)
      {
        if (taskFileInfo.ClassList.Any(resourceClass => resourceClass.publishId.Equals(att.putId)))
        {
          att.Title = taskFileInfo.ContentName;

          break;
        }
      }

      // Player assist hands the preview to the teach center service, while other environments open
      // a modal loader dialog over the owner window.
      if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.PlayerAssist)
      {
        CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(
          att, ResourceShowType.Preview, this.CurrStuResult.studentId, ResourceJoint.PlayerTools);
      }
      else
      {
        var loader = PlayerFactory.GetResourceLoader(att, ResourceEnvironment.CommonWindow,
                                                       ResourceShowType.Preview, this.CurrStuResult.studentId, ResourceFlowEnum.Flow_StudentPreview);

        loader.ShowAsDialog(this.OwnWindowService.GetOwnWindow(), ResourceJoint.PlayerTools);
      }
    }

    #endregion

    #region 全屏分享功能

    public void AddOrCancelExplain()
    {

      //只有学生提交作答结果才可进行分享
      if (this.currStuResult.contentAnswerList.Count(p => p.answerType != "2" && p.userAnswer.IsImage()) > 0)
      {
        CurrStuResult.IsChoice = !CurrStuResult.IsChoice;

        // Copies the toggled flag to the allStudentList entry too, which may be a different object
        // from CurrStuResult.
        var stu = this.allStudentList.FirstOrDefault(o => o.studentId.Equals(CurrStuResult.studentId));

        if (stu != null)
          stu.IsChoice = CurrStuResult.IsChoice;

        // Updates the first group entry for this student and stops there; RefleshRationNum then
        // counts from these group flags.
        foreach (GroupInfo group in this._answerInfo.groupList)
        {
          var s = group.student4GroupList.FirstOrDefault(o => o.studentId.Equals(CurrStuResult.studentId));

          if (s != null)
          {
            s.IsChoice = CurrStuResult.IsChoice;
            break;
          }
        }

        this.RefleshRationNum();
      }
    }

    #region 答案对比功能

    private void OpenRatioLibrary_Execute()
    {
      // Nothing happens when the task has no publish classes.
      if (this._teachChildTaskInfo.TeachTaskPublishClasses == null) return;

      // Comparison needs at least two chosen students: an empty RationNum (count 0) or "1" shows
      // an error and returns.
      if (string.IsNullOrEmpty(this.RationNum) || int.Parse(RationNum) < 2)
      {
        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_Least2Students"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Error);

        return;
      }

      IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();

      // Unregistering before registering keeps this view model subscribed to the choice callback
      // only once, however often the comparison is opened.
      messangerService.GetMessanger().UnRegister(PushMsg.MSG_PLChoiceStuCallBack, this);

      messangerService.GetMessanger().Register(PushMsg.MSG_PLChoiceStuCallBack,
        new System.Action<object>(UpdateSelectedStudents), this);

      // PutID comes from the publish record whose ClassId matches this view's class.
      var publish = this._teachChildTaskInfo.TeachTaskPublishClasses.FirstOrDefault(
        o => o.ClassId == this.ClassId);

      var taskRawData = new ResultRatioParametersModel
      {
        PutID = publish.PublishId,
        TaskType = "3",
        TaskInfo = this._teachChildTaskInfo,
        GroupList = ViewModelHelp.ObjectConverter(_answerInfo.groupList.ToObservableCollection()),
        ResourceId = _teachChildTaskInfo.ContentId,
        ControlTitle = LanguageFactory.GetStringByKey("GlobalLanguage_StudentsAnswerContrast") + _teachChildTaskInfo.Title
      };

      var resourceMetaType = new ResourceMetaType
      {
        TypeHot = AddinService.Enum.Resource.HotType.QuestionReview,
        ShowType = AddinService.Enum.Resource.ResourceShowType.Preview,
        UageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.PlayerAssist
      };

      var teachCenterService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();

      if (teachCenterService != null)
      {
        teachCenterService.LoadMedia(resourceMetaType, taskRawData, ResourceJoint.TaskPreview);
      }
    }

    /// <summary>
    /// Callback from the comparison view carrying the students chosen there; other payload types
    /// are ignored.
    /// </summary>
    private void UpdateSelectedStudents(object obj)
    {
      if (obj is ObservableCollection<TaskResultModel>)
      {
        var choiceList = obj as ObservableCollection<TaskResultModel>;

        foreach (GroupInfo group in this._answerInfo.groupList)
        {
          // Rewrites every flag rather than only the changed ones, so students dropped in the
          // comparison view are unchosen here too.
          foreach (var info in group.student4GroupList)
            info.IsChoice = choiceList.Any(o => o.studentId == info.studentId);
        }

        foreach (var stu in this.allStudentList)
          stu.IsChoice = choiceList.Any(o => o.studentId == stu.studentId);

        this.RefleshRationNum();
      }
    }

    /// <summary>
    /// 刷新选中的数量
    /// </summary>
    private void RefleshRationNum()
    {
      // Counts chosen entries across all groups, so a student listed in two groups counts twice.
      // With 3 chosen it gives "3"; with none it gives "".
      var num = this._answerInfo.groupList.SelectMany(g => g.student4GroupList.Where(s => s.IsChoice)).Count();
      this.RationNum = num > 0 ? num.ToString() : "";
    }

    #endregion

    #endregion

    #region 滚动PPT
    /// <summary>
    /// 获取下一篇
    /// </summary>
    public void BtnNextPic()
    {
      // Wraps round: with 5 items, next from index 4 goes back to 0.
      if (this.CurrselectedIndex == TempAnwerList.Count - 1)
      {
        this.CurrselectedIndex = 0;
      }
      else
      {
        this.CurrselectedIndex++;
      }
    }
    /// <summary>
    /// 获取前一篇
    /// </summary>
    public void BtnPrePic()
    {
      // Wraps round: with 5 items, previous from index 0 goes to index 4.
      if (this.CurrselectedIndex == 0)
      {
        this.CurrselectedIndex = TempAnwerList.Count - 1;
      }
      else
      {
        this.CurrselectedIndex--;
      }
    }
    #endregion
  }
}
