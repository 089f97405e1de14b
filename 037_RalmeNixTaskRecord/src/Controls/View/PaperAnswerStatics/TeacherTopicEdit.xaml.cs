/*
 * Hosts the teacher's topic editing view as a resource view. The two ResourceContract attributes
 * register it for question-to-topic conversion and for creating a topic from a paper, both in the
 * Prepare environment. The host passes a TopicEditViewModel through SetViewModel, and that model
 * becomes the DataContext the XAML binds to. Clicking a file icon builds a ResourceInfo for the
 * topic's first attached file and opens it in a modal player dialog. The close button asks the
 * view model's ResourceDetail to close.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Panel;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Topic;
using MelroRex.LaunchUtils;
using RalmeNix.TaskRecord.ViewModel.PaperAnswerStatics;
using RalmeNix.UIResources.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;

namespace RalmeNix.TaskRecord.Controls.View.PaperAnswerStatics
{
    /// <summary>
    /// 教师端-课题详情主体控件
    /// </summary>
    [ResourceContract(TypeHot = HotType.QuestionConvertTopic, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Edit)]
    [ResourceContract(TypeHot = HotType.PaperCreateTopic, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.PaperCreateTopic)]
    public partial class TeacherTopicEdit : UserControl,IResourceView
    {
        public TopicEditViewModel TopicEditVm { get; set; }
        public TeacherTopicEdit()
        {
            InitializeComponent();
            Loaded+=TopicEdit_Loaded;
          
        }

        void TopicEdit_Loaded(object sender, RoutedEventArgs e)
        {
            DesignerProperties.GetIsInDesignMode(this);
        }

        /// <summary>
        /// If the argument is not a TopicEditViewModel, the previous TopicEditVm (null on the first
        /// call) stays and is what the DataContext receives.
        /// </summary>
        public void SetViewModel(object viewModel)
        {
            if (viewModel is TopicEditViewModel)
            {
                TopicEditVm = viewModel as TopicEditViewModel;
            }
            this.DataContext = TopicEditVm;
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void Dispose()
        {
            
        }
        /// <summary>
        /// 查看文件
        /// </summary>
        private void AiIconFile_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            AiIcon aiIcon = sender as AiIcon;
            if (aiIcon == null) return;
            var file = aiIcon.DataContext as TopicResource;
            // The icon's DataContext must be a TopicResource with at least one file; only the
            // first entry of fileList is previewed and any others are ignored.
            if (file == null || file.fileList == null || file.fileList.Count <= 0) return;
            var topicFileInfo = file.fileList[0];
            string onlinePath;
            bool isStream=false;
            // A non-empty streamPath selects a streaming URI whose format type is looked up from
            // the file name's extension; otherwise the URI is resolved from localPath alone.
            if (!string.IsNullOrEmpty(topicFileInfo.streamPath))
            {
                isStream = true;
                var fileExt = FileHelper.GetFileExtNonePoint(topicFileInfo.fileName);
                var fileFormatType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(fileExt);
                onlinePath = BusinessCommon.ServerConfig.ServerUriService.GetStreamUri(null,
                    topicFileInfo.streamPath, fileFormatType);
            }
            else
            {
                onlinePath = BusinessCommon.ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(
                    topicFileInfo.localPath, null);
            }
           var  fileExtend = FileHelper.GetFileExtNonePoint(topicFileInfo.fileName);
           // The ResourceInfo carries no Id and is marked as not needing decryption; its Title is
           // the file name and its type is Topic, with the format taken from the extension.
           ResourceInfo resourceInfo = new ResourceInfo()
            {
                Id = null,
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = isStream,
                    Uri = onlinePath
                },
                EncryptInfo = new ResourceEncryptInfo()
                {
                    EncryptState = ResourceEncryptStatus.GetNotDecryption()
                },
                ShowType = ResourceShowType.Independence,
                TypeInfo = new ResourceTypeInfo()
                {
                    TypeHot = HotType.Topic,
                    TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(fileExtend),
                    FileExtension = fileExtend,
                },
                Title = topicFileInfo.fileName
            };
            // The loader is created for the StudentWindow environment and Normal show type, then
            // shown modally over the window that contains this control.
            PlayerFactory.GetResourceLoader(resourceInfo, ResourceEnvironment.StudentWindow, ResourceShowType.Normal, null,
                ResourceFlowEnum.FormativeTest_SolutionTopicFilePreview).ShowAsDialog(Window.GetWindow(this), ResourceJoint.Courseware, ResourceLevel.KeyElement, true);
        }

        private void AiBtnCloseTopic_OnClick(object sender, RoutedEventArgs e)
        {
            // Both checks cover a click that arrives before SetViewModel supplied a model, or
            // while the model has no ResourceDetail.
            if (TopicEditVm != null && TopicEditVm.ResourceDetail != null)
            {
                TopicEditVm.ResourceDetail.Close();
            }
        }
    }
}
