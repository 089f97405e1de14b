/*
 * Code-behind for a snapshot view of one student's task result. Clicking a resource icon or the
 * content area finds a ResultPicList and hands it to the teach-center service's LoadMedia. Paper
 * types go through ShowPaperResource, which builds a StudentResultParam from the DataContext,
 * expected to be a ResultRatioViewModel, and from ControlDataContent. Types containing "mm" open
 * as mind maps, and the rest open in full view. The taskType set at construction changes the icon
 * click: under "1" the click also records the clicked snapshot on ControlDataContent and opens
 * only some file types. Both handlers read ControlDataContent.studentId, so it must be set before
 * a click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.TeachCenter;
using AddinService.Model.Paper;
using AddinService.Model.Ratio;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.ResourcePush.Service;
using RalmeNix.ResourcePush.ViewModel.RatioViewModel;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;
using System.Windows.Input;

namespace RalmeNix.ResourcePush.Control
{
    /// <summary>
    /// PLSnapShotControl.xaml 的交互逻辑
    /// </summary>
    public partial class PLSnapShotControl
    {
        /// <summary>
        /// Starts as "0". Only the value "1" changes behaviour in this class.
        /// </summary>
        private string taskType = "0";
        /// <summary>
        /// A null argument keeps the default "0", so the parameterless form behaves like task type
        /// "0".
        /// </summary>
        public PLSnapShotControl(string taskType = null)
        {
            InitializeComponent();
            if (taskType != null)
            {
                this.taskType = taskType;
            }
        }
        public TaskResultModel ControlDataContent
        {
            get { return (TaskResultModel)GetValue(ControlDataContentProperty); }
            set { SetValue(ControlDataContentProperty, value); }
        }

        /// <summary>
        /// Registered with a null default. StudentRatioControl binds it to its AnsweInfo.
        /// </summary>
        public static readonly DependencyProperty ControlDataContentProperty = DependencyProperty.Register("ControlDataContent", typeof(TaskResultModel), typeof(PLSnapShotControl), new PropertyMetadata(null));

        private void RatioResource_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var icon = sender as AiIcon;
            if (icon == null || icon.DataContext == null)
            {
                return;
            }
            // Icons whose DataContext is not a ResultPicList are ignored without any message.
            var resultPicList = icon.DataContext as ResultPicList;
            if (resultPicList == null)
            {
                return;
            }
            // Under type "1" the clicked item's snapshotPath becomes the result's current
            // snapshot, which ContentControl_MouseLeftButtonDown later looks up. The assignment
            // stays in place even when the type test below returns without opening anything.
            if (taskType.Equals("1") && ControlDataContent != null)
            {
                ControlDataContent.SnapShotUrl = resultPicList.snapshotPath;
                // The comparisons are exact and case-sensitive. For example, "png" or "MP4" only
                // updates SnapShotUrl and then returns.
                if (!(resultPicList.fileType.Equals("mp4") || resultPicList.fileType.Equals("mp3") || resultPicList.fileType.Equals("doc") || resultPicList.fileType.Equals("docx")
                    || resultPicList.fileType.Equals("xls") || resultPicList.fileType.Equals("xlsx") || resultPicList.fileType.Equals("ppt") || resultPicList.fileType.Equals("pptx")
                    || resultPicList.fileType.Equals("txt")))
                {
                    return;
                }
            }

            // The paper check runs before the mind-map check, so a paper type whose name also
            // contains "mm" still opens as a paper.
            if (FileUtils.IsPaper(resultPicList.fileType))
            {
                ShowPaperResource(resultPicList);
                return;
            }
            // Any type containing "mm", "zip_mm" included, opens in the mind-map version.
            if (resultPicList.fileType.Equals("zip_mm") || resultPicList.fileType.Contains("mm"))
            {
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(resultPicList,
                    ResourceShowType.MIND_MAP_VERSION, ControlDataContent.studentId, ResourceJoint.MIND_MAP_VIEW);
            }
            else
            {
                // Every other type opens in the full version, still passed with the MIND_MAP_VIEW
                // joint value.
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(resultPicList,
                    ResourceShowType.FULL_VERSION, ControlDataContent.studentId, ResourceJoint.MIND_MAP_VIEW);
            }
        }

        /// <summary>
        /// Builds the student-result parameter for a paper and opens it. It does nothing when
        /// DataContext is not a ResultRatioViewModel.
        /// </summary>
        private void ShowPaperResource(ResultPicList res)
        {
            ResultRatioViewModel obj = this.DataContext as ResultRatioViewModel;
            if (obj == null)
            {
                return;
            }

            // PutId of the course record becomes PublishId, while the clicked resource's own
            // publishId becomes PaperPublishId.
            var prepredTask = obj.RatioCourseRecord as ResultTask;
            // The hot type decides ContentType below: SUBJECT_RACE gives "19", and any other type
            // gives "2".
            HotType hotType =  BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(res.subContentType);
            var param = new StudentResultParam
            {
                CurrentStudent = new JsonModel.TaskRecord.getPaperAnswerResult.GroupStudent
                {
                    studentId = ControlDataContent.studentId,
                    studentName = ControlDataContent.studentName,
                    status = ControlDataContent.status
                },
                ClassId = ContextService.AddInDataCtx.VncInfo.classId,
                AllStudentList = obj.GetAllStudent(),
                PublishId = prepredTask.PutId,
                PaperPublishId = res.publishId,
                SourceType = "0",
                /*
                 *	学科类竞赛 ： 19
                 *	科目类练习 ： 2
                 */
                ContentType = (hotType == HotType.SUBJECT_RACE) ? "19" : "2"
            };
            CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(res, ResourceShowType.FULL_VERSION, param);
        }

        /// <summary>
        /// Only the result text block is resized.
        /// </summary>
        public void SetGlobalFontSize(double fontSize)
        {
            TbResultContent.FontSize = fontSize;
        }

        /// <summary>
        /// Opens the resource currently shown as the snapshot. It takes the first entry in
        /// resultPicList whose fileUrl, resultPicPath or snapshotPath equals SnapShotUrl, and
        /// returns if none matches.
        /// </summary>
        private void ContentControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var contentControl = sender as ContentControl;
            if (contentControl == null || contentControl.DataContext == null)
            {
                return;
            }
            // The item to search comes from the sender's DataContext, while the studentId passed
            // to LoadMedia below comes from ControlDataContent.
            var item = contentControl.DataContext as TaskResultModel;
            ResultPicList picItem = null;
            foreach (var res in item.resultPicList)
            {
                if (res.fileUrl == item.SnapShotUrl || res.resultPicPath == item.SnapShotUrl
                    || res.snapshotPath == item.SnapShotUrl)
                {
                    picItem = res;
                    break;
                }
            }
            if (picItem == null)
            {
                return;
            }

            // The branching matches the icon handler, but no taskType file-type filter applies
            // here.
            if (FileUtils.IsPaper(picItem.fileType))
            {
                ShowPaperResource(picItem);
                return;
            }

            if (picItem.fileType.Equals("zip_mm") || picItem.fileType.Contains("mm"))
            {
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(picItem,
                    ResourceShowType.MIND_MAP_VERSION, ControlDataContent.studentId, ResourceJoint.MIND_MAP_VIEW);
            }
            else
            {
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(picItem,
                    ResourceShowType.FULL_VERSION, ControlDataContent.studentId, ResourceJoint.MIND_MAP_VIEW);
            }
        }
    }
}
