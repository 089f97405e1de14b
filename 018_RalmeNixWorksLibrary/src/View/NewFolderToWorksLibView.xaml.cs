/*
 * Dialog for naming and creating a folder in the works library, either a class catalog or a
 * personal one. ShowDialog picks the folder icon, stores the target catalog and class ids, and
 * returns the shared NewFolderResult once base.ShowDialog returns. Confirming sends an add-catalog
 * request through the JSON data service. Only a successful call with result code 0 sets Confirm
 * and closes the dialog; any other outcome keeps it open with a red border and a tip. The close
 * and cancel buttons record the typed name with Status Cancel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.UIResources.Controls;
using RalmeNix.WorksLibrary.Language;
using RalmeNix.CommonUIControl;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.WorksLibrary.Service;
using RalmeNix.BusinessCommon;
using addClassPictureCatalog = RalmeNix.JsonModel.WorksLibrary.addClassPictureCatalog;
using addPictureCatalog = RalmeNix.JsonModel.WorksLibrary.addPictureCatalog;

namespace RalmeNix.WorksLibrary.View
{
    /// <summary>
    /// 新建文件夹
    /// </summary>
    public partial class NewFolderToWorksLibView : AiNeedActivePopWinBase
    {
        /// <summary>
        /// Created in the constructor with Status Cancel, so a close that bypasses Confirm_Execute
        /// and the two button handlers leaves the status as Cancel.
        /// </summary>
        readonly NewFolderResult result;
        private ClassGalleryLevelInfo selectCatalog;
        string catalogId;
        string classId;
        /// <summary>
        /// When true, Confirm_Execute sends the class request, which includes classId and the
        /// creator, instead of the personal request.
        /// </summary>
        bool isClass;

        public class NewFolderResult
        {
            public string Name { get; set; }
            public NewFolderStatus Status { get; set; }
        }

        public enum NewFolderStatus
        {
            Confirm,           //确定,点了确定
            Cancel,            //取消,点了取消,右上角的X
            Other,            //点了其他,点了x以及点了其他地方，默认是取消操作
        }

        public NewFolderToWorksLibView()
        {
            InitializeComponent();
            result = new NewFolderResult { Status = NewFolderStatus.Cancel };
        }

        //设置名称框的输入最大长度
        public void SetMaxLength(int length)
        {
            TextBoxName.MaxLength = length;
        }


        private ICommand _confirmCommand = null;
        public ICommand ConfirmCommand
        {
            get { return _confirmCommand ?? (_confirmCommand = new RelayCommand(Confirm_Execute, Confirm_CanExecute)); }
        }

        /// <summary>
        /// Confirm is allowed for any non-empty text, even text made only of spaces. The button
        /// itself is also enabled or disabled in TextBoxName_OnTextChanged.
        /// </summary>
        private bool Confirm_CanExecute()
        {
            return !(string.IsNullOrEmpty(TextBoxName.Text));
        }
        /// <summary>
        /// The parameters are stored in fields for Confirm_Execute to use, and catalogId becomes
        /// the request's parentCatalogId.
        /// </summary>
        public NewFolderResult ShowDialog(bool isClass, ClassGalleryLevelInfo selectCatalog, string defaultName, string catalogId = null, string classId = null)
        {
            this.TextBlockTitle.Text = LanguageFactory.GetStringByKey("WorksLibrary_NewFolder");
            // An isDefault value of "1" selects the default-folder icon; a null catalog gets the
            // ordinary icon.
            if (selectCatalog != null && selectCatalog.isDefault.Equals("1"))
            {
                this.FolderImage.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/RalmeNix.WorksLibrary;component/Themes/Images/default_file.png", System.UriKind.RelativeOrAbsolute));
            }
            else
            {
                this.FolderImage.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/RalmeNix.WorksLibrary;component/Themes/Images/file.png", System.UriKind.RelativeOrAbsolute));
            }
            this.FolderName.Text = defaultName;
            this.isClass = isClass;
            this.selectCatalog = selectCatalog;
            this.catalogId = catalogId;
            this.classId = classId;

            // The tip is hidden on each open, so an error from an earlier showing does not carry
            // over.
            this.Tips.Visibility = Visibility.Hidden;
            base.ShowDialog();
            // Every call returns the same result object, whose fields hold whatever the last
            // handler wrote.
            return result;
        }

        /// <summary>
        /// 点击“确认”
        /// </summary>
        private void Confirm_Execute()
        {
            // Trim(' ') strips only spaces: "  Art " becomes "Art", but a leading tab stays.
            result.Name = TextBoxName.Text.Trim(' ');
            if (isClass)
            {
                addClassPictureCatalog.AddClassPictureCatalogReq req = new addClassPictureCatalog.AddClassPictureCatalogReq();
                req.catalogName = result.Name;
                req.parentCatalogId = catalogId;
                req.classId = classId;
                // The creator is the logged-in user's account. The personal request sends no class
                // or creator.
                req.creatorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                addClassPictureCatalog.AddClassPictureCatalogResp resp;
                AddinService.Interface.BusinessFramework.IService<addClassPictureCatalog.AddClassPictureCatalogReq, addClassPictureCatalog.AddClassPictureCatalogResp> svc = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<addClassPictureCatalog.AddClassPictureCatalogReq, addClassPictureCatalog.AddClassPictureCatalogResp>();
                string err;
                // GetJsonData returning true with result code 0 is the only path that confirms and
                // closes. A non-zero code is shown as the duplicate-name tip.
                if (svc.GetJsonData(req, out resp, out err, true))
                {
                    if (resp.serverResult.resultCode != 0)
                    {
                        TextBoxName.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                        this.Tips.Visibility = Visibility.Visible;
                        this.Tips.Text = "已有相同名称的目录，请重新输入";
                    }
                    else
                    {
                        this.result.Status = NewFolderStatus.Confirm;
                        Close();
                    }
                }
                else
                {
                    // When the call fails, a non-zero code still shows the duplicate-name tip;
                    // otherwise the server's resultMessage is shown.
                    if (resp.serverResult.resultCode != 0)
                    {
                        TextBoxName.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                        this.Tips.Visibility = Visibility.Visible;
                        this.Tips.Text = "已有相同名称的目录，请重新输入";
                    }
                    else
                    {
                        TextBoxName.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                        this.Tips.Visibility = Visibility.Visible;
                        this.Tips.Text = resp.serverResult.resultMessage;
                    }
                }
            }
            else
            {
                // The personal branch handles the response the same way as the class branch, but
                // its request carries only the name and the parent catalog id.
                addPictureCatalog.AddPictureCatalogReq req = new addPictureCatalog.AddPictureCatalogReq();
                req.catalogName = result.Name;
                req.parentCatalogId = catalogId;
                addPictureCatalog.AddPictureCatalogResp resp;
                AddinService.Interface.BusinessFramework.IService<addPictureCatalog.AddPictureCatalogReq, addPictureCatalog.AddPictureCatalogResp> svc = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<addPictureCatalog.AddPictureCatalogReq, addPictureCatalog.AddPictureCatalogResp>();
                string err;
                if (svc.GetJsonData(req, out resp, out err, true))
                {
                    if (resp.serverResult.resultCode != 0)
                    {
                        TextBoxName.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                        this.Tips.Visibility = Visibility.Visible;
                        this.Tips.Text = "已有相同名称的目录，请重新输入";
                    }
                    else
                    {
                        this.result.Status = NewFolderStatus.Confirm;
                        Close();
                    }
                }
                else
                {
                    if (resp.serverResult.resultCode != 0)
                    {
                        TextBoxName.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                        this.Tips.Visibility = Visibility.Visible;
                        this.Tips.Text = "已有相同名称的目录，请重新输入";
                    }
                    else
                    {
                        TextBoxName.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                        this.Tips.Visibility = Visibility.Visible;
                        this.Tips.Text = resp.serverResult.resultMessage;
                    }
                }
            }
        }

        private void ButtonClose_OnClick(object sender, RoutedEventArgs e)
        {
            // The cancel paths store the untrimmed text, unlike Confirm_Execute.
            result.Name = TextBoxName.Text;
            result.Status = NewFolderStatus.Cancel;
            Close();
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            result.Name = TextBoxName.Text;
            result.Status = NewFolderStatus.Cancel;
            Close();
        }

        private void TextBoxName_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Confirm is disabled when the trimmed text is empty or the text is longer than
            // MaxLength. MaxLength 0 is the WPF value for no limit, but here it makes any
            // non-empty text count as too long, so a positive limit must come from XAML or
            // SetMaxLength.
            string str = TextBoxName.Text.Trim(' ');
            if (str == "" || string.IsNullOrEmpty(TextBoxName.Text) || TextBoxName.Text.Length > TextBoxName.MaxLength)
            {
                BtnConfirm.IsEnabled = false;
            }
            else
            {
                BtnConfirm.IsEnabled = true;
            }
            // Any edit hides the error tip.
            Tips.Visibility = Visibility.Hidden;
        }
    }
}
