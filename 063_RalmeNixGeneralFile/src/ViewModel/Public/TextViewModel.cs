/*
 * Text view model that shows a text file in an editable Text property and writes edits back.
 * SetResourceInfo takes the resource's Uri unchanged and hides saving outside the editor. The
 * Loaded command then converts the file to UTF-8 in a temp copy and reads that copy. Save, SaveAs
 * and PrepareDownLoad each write Text as UTF-8 bytes to a new file with a GUID name, point Uri at
 * that file, and pass its path to the base SaveAsyn with different flags. PrepareDownLoad first
 * asks a user who is not the author for a copy name and share range.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CustomControls.SaveAs;
using RalmeNix.GeneralFile.Model;
using RalmeNix.GeneralFile.Service;
using RalmeNix.LaunchMVVM.Command;
using MelroRex.LaunchUtils;
using System;
using System.Collections.ObjectModel;
using System.IO;
using RalmeNix.GlobalLanguage;
using RalmeNix.Utils;
using System.Windows;
using System.Windows.Input;
using AddinService.Interface.ResourcePlayer.Component.Editor;


namespace RalmeNix.GeneralFile.ViewModel.Public
{
    /// <summary>
    /// 富文本viewmodel
    /// </summary>
    [ResourceContract(TypeHot = HotType.ResourceImage, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Editor)]
    [ResourceContract(TypeHot = HotType.ResourceGeneral, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Editor)]
    [ResourceContract(TypeHot = HotType.ResourceGeneral, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Player)]
    [ResourceContract(TypeHot = HotType.ResourceTextParagraph, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Editor)]
    [ResourceContract(TypeHot = HotType.ResourceTextParagraph, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Player)]
    // A file of this format as its openers ask for it: resource centre, cloud disks, teaching window, prepare logs, epub plug-ins, pushes, works, task results and the attachments of tasks, topics, mind maps, question notes and votes (019 names a library resource Video, whatever its format).
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.StudentText, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.StudentText, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PlayerAssist)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Prepare)]
    public class TextViewModel : PubViewModeBase, ILocalDownload
    {
        // Backing field for Text. GetText fills it from the file, and the three save paths write
        // it out.
        string _text;
        // Created on first read of LoadedCommand and reused afterwards.
        ICommand _loadedCommand;


        
        
        /// <summary>
        /// 文本
        /// </summary>
        public string Text
        {
            get { return _text; }
            // Raises a change notification on every set, including the set made when the file is
            // read.
            set { _text = value; RaisePropertyChanged("Text"); }
        }

        
        /// <summary>
        /// 备课执行要设置一次
        /// </summary>
        /// <param name="resourceInfo">资源信息</param>
        public override void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Unlike the audio and video view models, Uri is not resolved through
            // ServerUriService; GetText later uses it as a local file path.
            Uri = resourceInfo.UriInfo.Uri;

            // Any environment other than Editor, for example Player, gets the save control
            // collapsed.
            if (resourceInfo.UsageEnvironment != ResourceEnvironment.Editor)
                SaveState = Visibility.Collapsed;
            base.SetResourceInfo(resourceInfo);
        }

        /// <summary>
        /// 加载命令
        /// </summary>
        public ICommand LoadedCommand
        {
            // Runs GetText each time the command executes.
            get { return _loadedCommand ?? (_loadedCommand = new RelayCommand(LoadedCommand_Excute)); }
        }

        /// <summary>
        /// 加载的时候执行
        /// </summary>
        private void LoadedCommand_Excute()
        {
            // Reads on load, so Uri must point to a readable local file by then.
            GetText();

        }

        /// <summary>
        /// 获取文本
        /// </summary>
        private void GetText()
        {
            // GetText only works when Uri contains a backslash; otherwise Text keeps its current
            // value.
            int indexn = Uri.LastIndexOf("\\", StringComparison.Ordinal);
            if (indexn != -1)
            {

                // fName keeps its leading backslash and is appended twice. For example, Uri
                // C:\a\note.txt gives fName \note.txt and a temp path of TEMP_DATA_PATH +
                // texttranscode\\note.txt\note.txt.
                string fName = Uri.Substring(indexn);//带\
                string tempFilePath = SystemConstValue.TEMP_DATA_PATH + "texttranscode\\" + fName + fName;
                // Directory.Exists is checked against the full temp file path, and
                // FileUtils.CreatFilePath is called with that same path when no such directory
                // exists.
                if (!Directory.Exists(tempFilePath))
                {
                    FileUtils.CreatFilePath(tempFilePath);
                }

                // An earlier converted copy is deleted so that the conversion writes a fresh file.
                if (File.Exists(tempFilePath))
                {

                    File.Delete(tempFilePath);
                }

                // Conversion writes only into the temp copy, so the source file is not changed;
                // Text is read from the converted copy.
                ReadText.FileToUTF8(Uri, tempFilePath);
                Text = ReadText.Open(tempFilePath);
            }
        }


        /// <summary>
        /// 保存
        /// </summary>
        public override void Save(Action<bool> saveCompleted = null)
        {
            //保存到临时文件
            string savePath= SystemConstValue.TEMP_DATA_PATH + "\\" + Guid.NewGuid() + FileUtils.GetFileExt(Uri);
            //设置保存的文件路径
            Uri = savePath;
            // FileMode.Create creates or truncates the file, and the GUID name gives each save a
            // new file in the temp folder. Uri now points there, so a later GetText or save works
            // from this copy. Text must not be null, because GetBytes throws on null.
            using (FileStream fs = new FileStream(savePath, FileMode.Create))
            {
                byte[] writeText = new System.Text.UTF8Encoding().GetBytes(Text);
                fs.Write(writeText, 0, writeText.Length);
                fs.Flush();
                fs.Close();
            }

            //保存执行，上传保存
            SaveAsyn(savePath, false, false, saveCompleted, "");
        }

        /// <summary>
        /// 另存为
        /// </summary>
        /// <param name="saveAsTitle">另存为标题</param>
        /// <param name="shareRange"></param>
        /// <param name="saveAsCompleted">保存成功标记</param>
        public override void SaveAs(string saveAsTitle, string shareRange, Action<bool, ResourceInfo, string> saveAsCompleted = null)
        {
            //保存到临时文件
            string savePath = FileUtils.GetFilePath(Uri) + "\\" + Guid.NewGuid() + FileUtils.GetFileExt(Uri);
            //设置保存的文件路径
            Uri = savePath;
            // Unlike Save, the copy goes into the folder of the current Uri. The title is stored
            // before the file is written and uploaded.
            SaveAsTitle = saveAsTitle;
            // Same UTF-8 write as in Save; GetBytes adds no byte order mark.
            using (FileStream fs = new FileStream(savePath, FileMode.Create))
            {
                byte[] writeText = new System.Text.UTF8Encoding().GetBytes(Text);
                fs.Write(writeText, 0, writeText.Length);
                fs.Flush();
                fs.Close();
            }

            //保存执行，上传保存
            SaveAsyn(savePath, true, false, result =>
            {
                // The result comes back from SaveAsyn and is passed to the caller on the
                // dispatcher, together with the title argument.
                DispatcherUtils.Invoke(new Action(() =>
               {
                   if (saveAsCompleted != null) saveAsCompleted(result,ResourceInfo, saveAsTitle);
               }));
            }, shareRange);
        }

        #region 下载到本地

        /// <summary>
        /// 是否可以下载到本地
        /// </summary>
        /// <returns></returns>
        public bool CanLocalDownload()
        {
            // Text resources are always offered for local download.
            return true; 
        }

        /// <summary>
        /// 准备下载到本地
        /// </summary>
        /// <param name="prepareCompleted">准备完成</param>
        public void PrepareDownLoad(Action<bool, ResourceInfo, string> prepareCompleted)
        {
            // The author path keeps these defaults, so it passes false, an empty share range and
            // an empty title to SaveAsyn and the callback.
            bool hasChangeFile = false;
            string savePath;
            string shareRange = string.Empty;
            string saveAsTitle = string.Empty;

            // The account comparison ignores case through ToLower, and an empty AuthorId counts as
            // the user's own file. For example, AuthorId "Teacher1" and account "teacher1" take
            // the own-file branch.
            if (!string.IsNullOrEmpty(ResourceInfo.AuthorId) && ResourceInfo.AuthorId.ToLower() != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount.ToLower())//非作者
            {
                // The suggested copy name is the title, "-", and the localized counterpart word.
                saveAsTitle = ResourceInfo.Title + "-" + LanguageFactory.GetStringByKey("GlobalLanguage_Counterpart");
                SaveAsDialog dialog = new SaveAsDialog();
                // MaxLength comes from the base class and limits the name entered in the dialog.
                dialog.SetMaxLength(MaxLength);
                dialog.SetShareControlVisibility(Visibility.Visible);
                ObservableCollection<ShareInfo> data;
                InitShareRange(out data);
                dialog.SetShareData(data);
                SaveAsResult result = dialog.ShowDialog(string.Empty, saveAsTitle);
                // Cancelling returns before SaveAsyn, so prepareCompleted is never called.
                if (result.Status == SaveAsStatus.Cancel)
                    return;

                // The non-author copy is written next to the current file, not into the temp
                // folder.
                savePath = FileUtils.GetFilePath(Uri) + "\\" + Guid.NewGuid() + FileUtils.GetFileExt(Uri);
                Uri = savePath;
                SaveAsTitle = result.Name;
                saveAsTitle = result.Name;
                // The name and share range come from the dialog and are passed on to SaveAsyn and
                // the callback.
                shareRange = result.Share;
                using (FileStream fs = new FileStream(savePath, FileMode.Create))
                {
                    byte[] writeText = new System.Text.UTF8Encoding().GetBytes(Text);
                    fs.Write(writeText, 0, writeText.Length);
                    fs.Flush();
                    fs.Close();
                }
                // Passed as SaveAsyn's second argument, the position where SaveAs passes true.
                hasChangeFile = true;
            }
            else
            {
                // The author's own file is written to the temp folder, the same as Save.
                savePath = SystemConstValue.TEMP_DATA_PATH + "\\" + Guid.NewGuid() + FileUtils.GetFileExt(Uri);
                Uri = savePath;
                //保存到临时文件
                using (FileStream fs = new FileStream(savePath, FileMode.Create))
                {
                    byte[] writeText = new System.Text.UTF8Encoding().GetBytes(Text);
                    fs.Write(writeText, 0, writeText.Length);
                    fs.Flush();
                    fs.Close();
                }
            }

            //保存执行，上传保存
            SaveAsyn(savePath, hasChangeFile, true, result =>
            {
                // The callback runs on the dispatcher and receives the dialog name, or an empty
                // string on the author path.
                DispatcherUtils.Invoke(new Action(() =>
                 {
                     if (prepareCompleted != null) prepareCompleted(result, ResourceInfo, saveAsTitle);
                 }));
            }, shareRange);
        }
        #endregion
    }
}
