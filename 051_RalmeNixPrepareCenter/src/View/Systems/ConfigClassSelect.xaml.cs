/*
 * Lists teaching classes with their grouping schemes and lets the user add, open, rename, delete
 * or set a default scheme. Each button's Tag routes its click to a handler. That handler changes a
 * Record's status or name, sends it through SubmitClassTeamR, and on failure puts the old value
 * back before showing a popup. Deleting a default scheme and closing the group editor both re-run
 * the view model's LoadCommand; other changes are patched into ClassList in memory. Record status
 * "2" marks the default scheme, "1" marks the others and "0" is sent for a deletion. The file also
 * declares the tag constants, a status-to-visibility converter and a template selector for
 * configuration entries.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Topic.GetTeachClassList;
using RalmeNix.JsonModel.Topic.ModifyClassTeam;
using RalmeNix.PrepareCenter.ViewModel.Systems;
using RalmeNix.UIResources;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.UIResources.UIHelper;
using Button = System.Windows.Controls.Button;
using DataGrid = System.Windows.Controls.DataGrid;
using UserControl = System.Windows.Controls.UserControl;
using AddinService.Enum;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Windows.Data;
using System.Windows.Controls.Primitives;

namespace RalmeNix.PrepareCenter.View.Systems
{
    /// <summary>
    ///     ConfigClassSelect.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigClassSelect : UserControl
    {
        //中文数组
        public static string[] ChineseNum = { "一", "二", "三", "四", "五", "六", "七", "八", "九", "十", "十一", "十二", "十三", "十四", "十五", "十六" };
        /// <summary>
        /// Index n holds the ordinal word for n+1, so index 2 is "三" or "Three".
        /// GetDefaultGroupSchemeName reads only indexes 0 to 14.
        /// </summary>
        public static string[] EnglishNum = { "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Eleven", "Twelve", "Thirteen", "Fourteen", "Fifteen", "Sixteen" };
        /// <summary>
        /// The view model is created and bound as DataContext here. Loaded then runs its
        /// LoadCommand each time the control enters the visual tree.
        /// </summary>
        public ConfigClassSelect()
        {
            InitializeComponent();
            ConfigClassSelectViewModel = new ConfigClassSelectViewModel();
            DataContext = ConfigClassSelectViewModel;
            Loaded += ConfigClassSelect_Loaded;
        }

        /// <summary>
        /// 操作成功提示
        /// </summary>
        private string SUCESS = LanguageFactory.GetStringByKey("PrepareCenter_OperateSuccess");
        /// <summary>
        /// 操作失败提示
        /// </summary>
        private string FAILED = LanguageFactory.GetStringByKey("PrepareCenter_OperateFail");

        /// <summary>
        /// 编辑班级组管理对象
        /// </summary>
        public ConfigClassSelectViewModel ConfigClassSelectViewModel { get; set; }

        /// <summary>
        /// 页面加载时获取班级列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfigClassSelect_Loaded(object sender, RoutedEventArgs e)
        {
            ConfigClassSelectViewModel.LoadCommand.Execute(null);
        }

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button buttonControl = sender as Button;
            if (buttonControl == null)
            {
                return;
            }
            // The button's DataContext must be a Record and its Tag must be one of the
            // GroupUiCommad strings. Any other button reaches none of the cases and has no effect.
            var record = buttonControl.DataContext as Record;
            var tag = buttonControl.Tag;
            if (record != null && tag != null)
            {
                var tags = tag.ToString();
                switch (tags)
                {
                    case "DelGroupDetail":
                        // The record is deleted only when the user confirms with OK; Cancel leaves
                        // it untouched.
                        if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_ConfirmDelete"), MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OwnerCenter) == MsgResult.OK)
                        {
                            DelGroupInfo(record);
                        }
                        break;
                    // GroupDetail and StartGroup both end in OpenGroupView, so either tag opens
                    // the same editor.
                    case "GroupDetail":
                        OpenGroupUI(record);
                        break;
                    case "SetDefault":
                        SetDefaultScheme(record);
                        break;
                    case "StartGroup":
                        OpenGroupView(record);
                        break;

                }
            }
        }

        /// <summary>
        /// 打开编辑分班窗口
        /// </summary>
        /// <param name="record">选择组方案</param>
        private void OpenGroupUI(Record record)
        {
           OpenGroupView(record);
        }

        /// <summary>
        /// 设置为默认方案
        /// </summary>
        /// <param name="record">选择组方案</param>
        private void SetDefaultScheme(Record record)
        {
            if (ConfigClassSelectViewModel != null)
            {
                // The scheme's class is looked up by classId so that all its sibling records can
                // be updated. If no class matches, nothing is sent.
                var cInfo = ConfigClassSelectViewModel.ClassList.FirstOrDefault(item => item.classId == record.ClassId);
                if (cInfo!=null)
                {
                    var oldStatus = record.status;
                    // The status is set to "2" before submitting because SubmitClassTeamR sends
                    // the record's current status.
                    record.status = "2";
                    if (SubmitClassTeamR(record))
                    {
                        // On success the local list is updated without a reload. The record with
                        // the same historyRecordId becomes "2" and every other scheme of the class
                        // becomes "1", so only one default remains in the list.
                        foreach (var vRecord in cInfo.recordList)
                        {
                            if (vRecord.historyRecordId != record.historyRecordId)
                            {
                                vRecord.status = "1";
                            }
                            else
                            {
                                vRecord.status = "2";
                            }
                        }
                        MsgBoxService.ShowPopupMsg(SUCESS, true);
                    }
                    else
                    {
                        // Restoring the old status keeps the shown state matching the last
                        // accepted value when the request fails.
                        record.status = oldStatus;
                        MsgBoxService.ShowPopupMsg(FAILED, true);
                    }
                }


            }
        }
        /// <summary>
        /// 删除组方案
        /// </summary>
        /// <param name="record"></param>
        private void DelGroupInfo(Record record)
        {
            if (ConfigClassSelectViewModel != null)
            {

                // Deletion is sent as status "0". The previous status is kept both to roll back on
                // failure and to tell whether the default scheme was deleted.
                var oldStatus = record.status;
                record.status = "0";
                if (SubmitClassTeamR(record))
                {
                    //删除默认的，需要重新获取
                    if (oldStatus == "2")
                    {
                        // Deleting the default leaves no known default in the local list, so the
                        // whole list is fetched again instead of patched.
                        ConfigClassSelectViewModel.LoadCommand.Execute(null);
                    }
                    else
                    {
                        foreach (var vClassInfo in ConfigClassSelectViewModel.ClassList)
                        {
                            if (vClassInfo.classId == record.ClassId)
                            {
                                // In the non-default case the record is found by historyRecordId
                                // and removed from its class locally, which avoids a full reload.
                                var vRecord = vClassInfo.recordList.FirstOrDefault(item => item.historyRecordId == record.historyRecordId);

                                vClassInfo.recordList.Remove(vRecord);
                                //删除以后如果只剩最后一条
                                if (vClassInfo.recordList.Count <= 1)
                                {
                                    // When one scheme remains, its delete button is hidden, so the
                                    // last scheme offers no delete action.
                                    vClassInfo.recordList[0].DeleteVisible = Visibility.Collapsed;
                                }
                                // groupNum is stored as text, so three schemes minus one gives
                                // "2".
                                vClassInfo.groupNum = vClassInfo.recordList.Count.ToString();
                            }
                        }
                    }
                    MsgBoxService.ShowPopupMsg(SUCESS, true);
                }
                else
                {
                    record.status = oldStatus;
                    MsgBoxService.ShowPopupMsg(FAILED, true);
                }
            }
        }
        #region 组方案列表
        /// <summary>
        /// 组方案列表滚动时，鼠标不在列表上则回到顶部
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewerGrouped_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Any scroll change that happens while the mouse is not over the list, such as content
            // growing, snaps the list back to the top.
            if (ScrollViewerGrouped.IsMouseOver == false)
            {
                ScrollViewerGrouped.ScrollToTop();
            }
        }
        #endregion

        #region 修改组方案名称
        /// <summary>
        /// 修改组方案名称
        /// </summary>
        /// <param name="sender"></param>
        private void AiPlainTextBox_OnOnEditSubmitEvent(AiPlainTextBox sender)
        {
            var name = sender.Text;
            // Only spaces are trimmed, not tabs or line breaks. An unchanged name returns early,
            // so no request is sent.
            name = name.Trim(' ');
            var controls = sender.DataContext as Record;
            if (controls!=null)
            {
                var nowName = controls.recordName;
                if (nowName==name)
                {
                    return;
                }
                // The new name is written to the record first because SubmitClassTeamR reads it
                // from there. Passing true sends the status as null alongside the name.
                controls.recordName = name;
                if (SubmitClassTeamR(controls, true))
                {
                    MsgBoxService.ShowPopupMsg(SUCESS, true);
                    return;
                }
                // On failure the previous name is restored, so the text matches the last accepted
                // value.
                controls.recordName = nowName;
                MsgBoxService.ShowPopupMsg(FAILED, true);
            }
        }
        #endregion
        #region 添加组方案 
        private void BtnAddGroupSolutionOnClick(object sender, RoutedEventArgs e)
        {
            //获取所属班级
            var controls = sender as FrameworkElement;
            // The add button's DataContext must be a TeachClassInfo; otherwise the click is
            // ignored.
            if (controls == null || controls.DataContext is TeachClassInfo == false)
            {
                return;
            }
            var teachClassInfo = controls.DataContext as TeachClassInfo;
            // A class with two saved schemes gives count 2, so the new name ends in "三" or
            // "Three". A list holding just one record with an empty historyRecordId counts as
            // having no scheme and keeps "一".
            var arabicNum = "一";
            if (teachClassInfo.recordList != null)
            {
                if (teachClassInfo.recordList.Count != 1 || !string.IsNullOrEmpty(teachClassInfo.recordList[0].historyRecordId))
                {
                    //获取方案名称
                    arabicNum = GetDefaultGroupSchemeName(teachClassInfo.recordList.Count);
                }
            }
            //还没有组合方案的情况下需要设置为默认方案
            string status = null;
            // A new scheme is marked as the default ("2") only when the class has no saved scheme
            // yet; otherwise its status stays null.
            if (teachClassInfo.recordList == null || teachClassInfo.recordList.Count == 0
                || (teachClassInfo.recordList.Count == 1 && string.IsNullOrEmpty(teachClassInfo.recordList[0].historyRecordId)))
            {
                status = "2";//默认方案
            }
            // historyRecordId is null because the scheme has not been saved yet. The record goes
            // to the group editor through OpenGroupView.
            var record = new Record
            {
                ClassId = teachClassInfo.classId,
                historyRecordId = null,
                ClassName = teachClassInfo.className,
                status = status,
                recordName = LanguageFactory.GetStringByKey("PrepareCenter_GroupingScheme") + arabicNum
            };
            OpenGroupView(record);
        }
        /// <summary>
        /// 支持的分班数量
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public static string GetDefaultGroupSchemeName(int count)
        {
            string arabicNum;
            // Counts 0 to 14 map to the localized ordinal word for count+1. Larger counts fall
            // back to digits, so count 15 gives "16".
            if (count < 15)
            {

                // Any language other than zh_CN uses the English words.
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.zh_CN)
                {
                    arabicNum = ChineseNum[count];
                }
                else
                {
                    arabicNum = EnglishNum[count];
                }
            }
            else
            {
                arabicNum = (count + 1).ToString();
            }

            return arabicNum;
        }
        /// <summary>
        /// 打开分班编辑页面
        /// </summary>
        /// <param name="record">选择组方案</param>
        private void OpenGroupView(JsonModel.Topic.GetTeachClassList.Record record)
        {
            var model = new GroupConfigViewModel();
            var view = new GroupConfigView { DataContext = model };
            // The view model is loaded with the record before the popup is shown, so the editor
            // opens filled with that scheme.
            model.LoadCommand.Execute(record);
            var parentWindow = Window.GetWindow(this);
            //获取屏幕大小
            var screenSize = GetCurrentScreenSize(parentWindow);
            // The popup is sized to the working area of the screen holding the parent window, has
            // a zero margin and is titled with the scheme name.
            AiPopupWin.Show(parentWindow, view, screenSize, new Thickness(0, 0, 0, 0), record.recordName, ModelStatus.ModelN, true, false, false, false);
            // The class list is reloaded after Show returns, so edits made in the editor appear in
            // this list.
            ConfigClassSelectViewModel.LoadCommand.Execute(null);
        }
        /// <summary>
        /// 获取当前窗体所在的屏幕的大小(总大小，减去边框厚度)  
        /// </summary>
        /// <param name="parWindow">窗体</param>
        /// <returns></returns>
        private Size GetCurrentScreenSize(Window parWindow)
        {
            foreach (System.Windows.Forms.Screen s in System.Windows.Forms.Screen.AllScreens)
            {
                // The probe point lies 100 units inside the window's top-left corner, so a window
                // whose corner pokes past a screen edge still matches its screen. For example,
                // Left -1800 and Top 50 test the point (-1700, 150).
                int x = (int)parWindow.Left + 100, y = (int)parWindow.Top + 100;
                if (s.Bounds.Contains(x, y))
                {
                    return new Size(s.WorkingArea.Width, s.WorkingArea.Height);
                }
            }
            // If no screen contains the probe point, the first entry in AllScreens is used.
            var screen = System.Windows.Forms.Screen.AllScreens[0];
            return new Size(screen.WorkingArea.Width, screen.WorkingArea.Height);
        }


        /// <summary>
        /// 提交班级分班
        /// </summary>
        /// <param name="record">选择组方案</param>
        /// <param name="unStatus">没有状态值 true没有</param>
        /// <returns></returns>
        private bool SubmitClassTeamR(Record record, bool unStatus = false)
        {
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyClassTeamReq, ModifyClassTeamResp>();
            ModifyClassTeamResp pResult;
            // The teacher id comes from the logged-in user's account. The response object is
            // discarded, and only GetJsonData's success flag is returned.
            ModifyClassTeamReq req = new ModifyClassTeamReq
            {
                classId = record.ClassId,//班级ID
                teacherId = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount,
                historyRecordId = record.historyRecordId,
                recordName = record.recordName,
                status = unStatus ? null : record.status,
            };
            return service.GetJsonData(req, out pResult, true);
        }



        /// <summary>
        /// 页面释放清除组方案修改事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PlainTextBox_OnUnloaded(object sender, RoutedEventArgs e)
        {
            var controls = sender as AiPlainTextBox;
            if (controls != null)
            {
                // Unhooking on unload removes the text box's reference to this control's handler.
                controls.OnEditSubmitEvent -= AiPlainTextBox_OnOnEditSubmitEvent;
            }
        }


        /// <summary>
        /// 加载页面绑定组方案修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PlainTextBox_OnLoaded(object sender, RoutedEventArgs e)
        {
            var controls = sender as AiPlainTextBox;
            if (controls != null)
            {
                var nullPromptText = PrepareCenter.Language.LanguageFactory.LanguageKeys.PrepareCenter_IsNullPrompt;
                controls.NullPromptText = nullPromptText;
                //先清除，再添加 编辑方案
                controls.OnEditSubmitEvent -= AiPlainTextBox_OnOnEditSubmitEvent;
                // Removing the handler before adding it means repeated Loaded events, raised each
                // time the element re-enters the tree, leave at most one subscription.
                controls.OnEditSubmitEvent += AiPlainTextBox_OnOnEditSubmitEvent;
            }
        }


        #endregion

        private void TgClassSolutions_OnClick(object sender, RoutedEventArgs e)
        {
            if (ConfigClassSelectViewModel != null)
            {
                var controls = sender as FrameworkElement;
                if (controls == null || controls.DataContext is TeachClassInfo == false)
                {
                    return;
                }
                // Expanding or collapsing a class's scheme list is left to the view model's
                // ClassGroupsExpand.
                ConfigClassSelectViewModel.ClassGroupsExpand(controls.DataContext as TeachClassInfo);
            }
        }
    }


    /// <summary>
    /// 分组UI的事件定义
    /// </summary>
    public class GroupUiCommad
    {
        /// <summary>
        /// 折叠
        /// </summary>
        public const string GroupDetail = "GroupDetail";
        /// <summary>
        /// 启用
        /// </summary>
        public const string StartGroup = "StartGroup";
        /// <summary>
        /// 删除
        /// </summary>
        public const string DelGroupDetail = "DelGroupDetail";
        /// <summary>
        /// 设为默认
        /// </summary>
        public const string SetDefault = "SetDefault";

    }
    /// <summary>
    /// 默认隐藏转换器
    /// </summary>
    public class DefaultHideConvert : IValueConverter
    {
        /// <summary>
        /// Status "2" (the default scheme) yields Collapsed. Any other value, including null or
        /// empty, yields Visible, so "1" gives Visible.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || string.IsNullOrEmpty(value.ToString()))
                return Visibility.Visible;
            return value.ToString() == "2" ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Conversion is one-way, so ConvertBack returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }


    /// <summary>
    /// Picks MutualTemplate for the EvaluationMode configuration entry and NomalTemplate for any
    /// other. Items must be KeyValuePair&lt;FunctionKey, ConfigModelBase&gt;, because the cast
    /// throws for any other type.
    /// </summary>
    public class EvaluationTemplate : System.Windows.Controls.DataTemplateSelector
    {
        public DataTemplate NomalTemplate { get; set; }
        public DataTemplate MutualTemplate { get; set; }
        public override DataTemplate SelectTemplate(Object item, DependencyObject container)
        {
            if (((KeyValuePair<AddinService.Model.SystemConfig.FunctionKey, AddinService.Model.SystemConfig.ConfigModelBase>)item).Key == AddinService.Model.SystemConfig.FunctionKey.EvaluationMode)
                return MutualTemplate;
            else
                return NomalTemplate;
        }
    }
}
