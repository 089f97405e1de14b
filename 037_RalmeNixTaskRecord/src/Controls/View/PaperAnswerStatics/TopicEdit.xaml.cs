/*
 * Edit view for the resource contract declared in its attribute. The host passes a view model to
 * SetViewModel, which becomes the DataContext, and gets the control back from GetUIObject.
 * Clicking a file icon reads the icon's TopicResource data context, builds a ResourceInfo for its
 * first file, and opens it in a modal player dialog. The constructor sets no DataContext, so
 * bindings have no source until SetViewModel has run.
 */
namespace RalmeNix.TaskRecord.Controls.View.PaperAnswerStatics
{
    #region

    using System;
    using AddinService.Attributes.Resource;
    using AddinService.Enum.Resource;
    using AddinService.Enum.ResourceFlow;
    using AddinService.Enum.ResourcePlayer;
    using static AddinService.Interface.CoreService;
    using AddinService.Interface.Resource.Panel;
    using AddinService.Model.Resource;
    using RalmeNix.BusinessCommon;
    using MelroRex.LaunchUtils;
    using RalmeNix.TaskRecord.ViewModel.PaperAnswerStatics;

    #endregion

    [ResourceContract(TypeHot = HotType.QuestionConvertTopic, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Edit)]
    public partial class TopicEdit :  IResourceView
    {
        /// <summary>
        /// Holds the last view model accepted by SetViewModel, and stays null until one of type
        /// TopicEditViewModel is passed.
        /// </summary>
        public TopicEditViewModel TopicEditVm
        {
            get;
            set;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="TopicEdit" /> class.
        /// </summary>
        public TopicEdit()
        {
            this.InitializeComponent();
            this.Loaded += this.TopicEdit_Loaded;
           
        }


        private void TopicEdit_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The handler only returns early in the designer and does nothing else at run time.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

        }
        #region IPanelControl 成员

        public void SetViewModel(object viewModel)
        {
         
            // Any other argument, including null, leaves TopicEditVm unchanged, so the DataContext
            // below is set again to the previous view model or to null.
            if (viewModel is TopicEditViewModel)
            {
                
                this.TopicEditVm = viewModel as TopicEditViewModel;
                
            }
           
            this.DataContext = this.TopicEditVm;

        }
        #endregion

        #region IWinFormHostable 成员

        public System.Windows.Controls.UserControl GetUIObject()
        {
            return this;
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        #endregion

        #region IDisposable 成员

        public void Dispose()
        {

        }

        #endregion

        private void AiIconFile_OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            RalmeNix.UIResources.Controls.AiIcon icon = sender as RalmeNix.UIResources.Controls.AiIcon;
            if (null == icon)
            {
                return;
            }
            RalmeNix.JsonModel.Topic.TopicResource data = icon.DataContext as RalmeNix.JsonModel.Topic.TopicResource;
            // Icons without a TopicResource or without files do nothing, and only fileList[0] is
            // ever opened, so any further files are ignored.
            if (null == data || null == data.fileList || data.fileList.Count <= 0)
            {
                return;
            }
            RalmeNix.JsonModel.Topic.FileList file = data.fileList[0];
            string openUri;
            bool isStream = false;
            // A non-empty streamPath wins over localPath: a stream URI is built, with the format
            // type looked up from the file name's extension without its dot.
            if (!string.IsNullOrEmpty(file.streamPath))
            {
                isStream = true;
                string extNoPoint = FileHelper.GetFileExtNonePoint(file.fileName);
                FormatType type = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(extNoPoint);
                openUri = RalmeNix.BusinessCommon.ServerConfig.ServerUriService.GetStreamUri(
                    null,
                    file.streamPath, type);
            }
            else
            {
                // With no stream path, the local path is turned into a server URI instead.
                openUri = RalmeNix.BusinessCommon.ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(file.localPath, null);
            }
            string ext = FileHelper.GetFileExtNonePoint(file.fileName);
            // The type comes from the same extension lookup used in the stream branch, and
            // IsStream records which of the two URI forms was built.
            ResourceInfo resourceInfo = new ResourceInfo()
            {
                Id = null,
                UriInfo = new ResourceUriInfo() { IsStream = isStream, Uri = openUri },
                EncryptInfo = new ResourceEncryptInfo() { EncryptState = ResourceEncryptStatus.GetNotDecryption() },
                ShowType = ResourceShowType.Icon,
                TypeInfo = new ResourceTypeInfo() { TypeHot = HotType.AtTaskPreviewTopic, TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext), FileExtension = ext },
                Title = file.fileName
            };
            // Opens the player as a dialog owned by the window that contains this control.
            PlayerFactory.GetResourceLoader(resourceInfo, ResourceEnvironment.AtMain, ResourceShowType.Default, null, ResourceFlowEnum.OpenAtTaskPreviewTopic)
                .ShowAsDialog(System.Windows.Window.GetWindow(this), ResourceJoint.EmbedMain, ResourceLevel.Normal, true);
        }
    }
}
