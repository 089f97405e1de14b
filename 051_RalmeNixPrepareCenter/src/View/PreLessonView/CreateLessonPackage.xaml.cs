/*
 * Hosts the lesson package creation view: the constructor ties it to the caller's
 * LessonPackageInfo and a CreateLessonPackageViewMode, which becomes the DataContext. On load, the
 * share range is chosen from the logged-in user's organization and the other study factors are
 * hidden. Checking and unchecking PPT entries adds them to or removes them from the view model's
 * SelectedPPtList, which is capped both at 3 and at the slots left after the package's existing
 * resources. Double-clicking a PPT's image opens it through PptHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.EventArgs.CommonUIControl;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.ActivitieResourceList;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.LessonPackage.ReferPPTToLessonPackage;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.PrepareCenter.Utils;
using RalmeNix.PrepareCenter.ViewModel.PreLesson;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;

namespace RalmeNix.PrepareCenter.View.PreLessonView
{
    /// <summary>
    /// CreateLessonPackage.xaml 的交互逻辑
    /// </summary>
    public partial class CreateLessonPackage : UserControl
    {
        /// <summary>
        /// The constructor overwrites this with the caller's package before building the view model
        /// from it, so the initializer's instance is replaced whenever a constructor runs.
        /// </summary>
        private readonly LessonPackageInfo _lessonPackage = new LessonPackageInfo();
        private readonly CreateLessonPackageViewMode _createPackageViewMode;
        private int _nlstPPt = 3;//页面可配的列表长度是3，当进行基于选中的PPT进行组课例包时，需要检查是否超过该数目
        public CreateLessonPackage(ref LessonPackageInfo lessonPackage)
        {
            InitializeComponent();

            this._lessonPackage = lessonPackage;
            this._createPackageViewMode = new CreateLessonPackageViewMode(ref this._lessonPackage);
            this.DataContext = this._createPackageViewMode;
            _createPackageViewMode.OwnWindowService = new LaunchMVVM.ViewModel.GetOwnWindowService(this);
            this.Loaded += CreateLessonPackage_Loaded;
            if (_lessonPackage != null && _lessonPackage.resourceList != null)
            {
                // Slots left for new selections after the package's current resources. With 1
                // existing resource, _nlstPPt is 3 - 1 = 2. With no resource list it stays 3.
                this._nlstPPt = 3 - _lessonPackage.resourceList.Count;
            }
        }

        /// <summary>
        /// Picks the default share range, stores it in the view model and seeds the factor control
        /// with it, so a value exists even if the user never changes the selector.
        /// </summary>
        void CreateLessonPackage_Loaded(object sender, RoutedEventArgs e)
        {
            StudyFactorChangedArgs studyFactorChangedArgs = new StudyFactorChangedArgs();
            UserInfo userInfo = BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetCurrentLoginUser();
            // A user whose org is not under a district and is not a School gets share range "2",
            // for example. Every other user gets "9".
            if (!userInfo.isParentOrgTypeDistrict && !userInfo.orgType.Equals(EnumUtils.EnumToString(OrganizationTypeEnum.School)))
            {
                studyFactorChangedArgs.ShareRangeList.Add("2");
                this._createPackageViewMode.shareRange = "2";
            }
            else
            {
                studyFactorChangedArgs.ShareRangeList.Add("9");
                this._createPackageViewMode.shareRange = "9";
            }
            // SetData runs before the visibility calls, so the control holds the share range when
            // the section, grade, subject and book version selectors are hidden.
            FactorControl.SetData(studyFactorChangedArgs);
            FactorControl.SetFactorVisibility(FactorModel.SectionFactor, Visibility.Collapsed);//课程阶段
            FactorControl.SetFactorVisibility(FactorModel.GradeFactor, Visibility.Collapsed);//年级
            FactorControl.SetFactorVisibility(FactorModel.SubjectFactor, Visibility.Collapsed);//学科
            FactorControl.SetFactorVisibility(FactorModel.BookVersion, Visibility.Collapsed);//教材版本
        }

        private void FactorControl_StudyFactorChanged(object sender, RoutedPropertyChangedEventArgs<StudyFactorChangedArgs> e)
        {
            // Reads whichever share range the user now has chosen and copies its DictValue into
            // the view model, replacing the default set on load.
            DictInfoViewModel dictInfoViewModel = FactorControl.GetChosedFactors().FirstOrDefault(c => c.FactorModelType == FactorModel.ShareRangeFactor);
            //设置选择的分享范围值
            this._createPackageViewMode.shareRange = dictInfoViewModel.DictValue;
        }

        /// <summary>
        /// Handles a Checked event by resolving the PrepareLogInfo from either the CheckBox's
        /// DataContext or the sender itself. It then adds a PPTInfo keyed by preparelogId only when
        /// the id is not listed yet and both limits allow it.
        /// </summary>
        private void MyCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            //当选中checkbox的时候添加到选择列表里面去
            PrepareLogInfo prepareLog = sender is CheckBox
                ? (sender as CheckBox).DataContext as PrepareLogInfo
                : sender as PrepareLogInfo;
            if (prepareLog != null)
            {
                PPTInfo pptInfo = new PPTInfo();
                pptInfo.pptId = prepareLog.preparelogId;
                bool isIn = false;//该ppt是否已经存在选择列表里面
                // Duplicates are found by comparing pptId values, not by object identity, because
                // a new PPTInfo is built on every event.
                foreach (PPTInfo tempPPTInfo in _createPackageViewMode.SelectedPPtList)
                {
                    if (tempPPTInfo.pptId == pptInfo.pptId)
                    {
                        isIn = true;
                        break;
                    }
                }

                if (prepareLog.IsCheck && isIn)//本身选中的情况就不用重复添加到选择列表里面去
                {
                    return;
                }
                // The else branch is reached both when the list already holds 3 entries and when
                // the id is present but prepareLog.IsCheck is false.
                if (_createPackageViewMode.SelectedPPtList.Count < 3 && !isIn)
                {
                    // This is the tighter limit. With _nlstPPt = 2 and one PPT already selected, 1
                    // + 1 = 2 is allowed, but a third selection gives 2 + 1 = 3 > 2 and is
                    // refused.
                    if (_lessonPackage != null && (_createPackageViewMode.SelectedPPtList.Count + 1) > _nlstPPt)
                    {
                        // The message shows the remaining slot count, and the box is then
                        // unchecked. That uncheck raises MyCheckBox_Unchecked, which finds no
                        // matching pptId and leaves the list as it was.
                        MsgBoxService.ShowMsg(string.Format(LanguageFactory.GetStringByKey("PrepareCenter_lessonPackage2PPTCourseware"),
                            _nlstPPt), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);

                        (sender as CheckBox).IsChecked = false;
                        return;
                    }
                    _createPackageViewMode.SelectedPPtList.Add(pptInfo);
                }
                else
                {
                    MsgBoxService.ShowMsg(
                        LanguageFactory.GetStringByKey("PrepareCenter_CoursewareMax3PPT"),
                        LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    (sender as CheckBox).IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Removes only the first entry whose pptId equals the item's preparelogId. If the id was
        /// never added, the list is left unchanged.
        /// </summary>
        private void MyCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            //当取消勾选checkbox的时候从选择列表里面将它移除
            PrepareLogInfo prepareLog = sender is CheckBox
                ? (sender as CheckBox).DataContext as PrepareLogInfo
                : sender as PrepareLogInfo;
            if (prepareLog != null)
            {
                PPTInfo pptInfo = new PPTInfo();
                pptInfo.pptId = prepareLog.preparelogId;
                for (int i = 0; i < _createPackageViewMode.SelectedPPtList.Count; i++)
                {
                    if (pptInfo.pptId == _createPackageViewMode.SelectedPPtList[i].pptId)
                    {
                        this._createPackageViewMode.SelectedPPtList.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 在备课资料类型Image控件上双击
        /// </summary>
        private void imgBookImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click opens the courseware. Single clicks fall through without action.
            if (e.ClickCount == 2 && sender is AiImage)
            {
                AiImage imgData = sender as AiImage;
                PrepareLogInfo prepareLogInfo = imgData.DataContext as PrepareLogInfo;
                if (prepareLogInfo != null)
                {
                    try
                    {
                        // Wraps the single resource in a throwaway LessonPackageInfo whose id is
                        // the resource id, because ToResourceInfo takes a package, not a bare
                        // resource.
                        LessonPackageInfo lessonPackageInfo = new LessonPackageInfo();
                        lessonPackageInfo.resourceList = new List<LessonResourceInfo>();
                        lessonPackageInfo.resourceList.Add(
                            new LessonResourceInfo()
                            {
                                resourceId = prepareLogInfo.resourcesId,
                                resourceName = prepareLogInfo.resourcesName
                            });

                        lessonPackageInfo.lessonPackageId = prepareLogInfo.resourcesId;
                        ActivitieResourceInfo activiRes =
                            LessonPackageHelperOld.ToResourceInfo(lessonPackageInfo, null);

                        // isNeedSave is false, so the record opened here is built only to open the
                        // PPT at pptURL with its MD5.
                        OutdatedCourseRecord currentCourseTaskRecordInfo = new OutdatedCourseRecord
                        {
                            isNeedSave = false,
                            fileMd5 = prepareLogInfo.pptMD5,
                            filePath = prepareLogInfo.pptURL,
                            courseRecordId = prepareLogInfo.resourcesId
                        };
                        // The PPT is opened through DispatcherUtils.BeginInvoke instead of
                        // directly inside the mouse handler.
                        DispatcherUtils.BeginInvoke(
                            () =>
                                new PptHelper().OpenPPT(activiRes,
                                    currentCourseTaskRecordInfo));
                    }
                    catch (Exception)
                    {
                        // Errors are only logged with the resource name. The user sees no message,
                        // and the view stays usable.
                        Log.Write(Log.LogType.Error, "新建课例包页面打开课件" + prepareLogInfo.preparelogName + "出错", "", "");
                    }
                }
            }
        }
    }
}
