/*
 * Displays a picture resource, tracks whether it is a GIF, and tracks a rotation angle that lives
 * in the hosting view's image viewer; it writes a rotated copy of the picture when saving.
 * SetResourceInfo takes the picture path from the resource and detects GIF first by content, then
 * by extension. Save, SaveAs and PrepareDownLoad first call DoSave, which returns the current path
 * when nothing needs rotating, or otherwise writes a rotated file and repoints ImageUrl at it.
 * Each then resets Angle, sets Uri and hands off to the base SaveAsyn for still images or SaveSyn
 * for GIFs.
 */
using AddinService.Enum.Resource;
using AddinService.Attributes.Resource;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Model.Resource;
using RalmeNix.CustomControls.SaveAs;
using RalmeNix.GeneralFile.Service;
using RalmeNix.GeneralFile.View.PrepareCenter;
using RalmeNix.GeneralFile.ViewModel.Public;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.GlobalLanguage;
using MelroRex.LaunchUtils;
using RalmeNix.Utils;
using AddinService.Interface.Resource.Other;
using System.Collections.ObjectModel;

namespace RalmeNix.GeneralFile.ViewModel.PrepareCenter
{
    // A file of this format as its openers ask for it: resource centre, cloud disks, teaching window, prepare logs, epub plug-ins, pushes, works, task results and the attachments of tasks, topics, mind maps, question notes and votes (019 names a library resource Video, whatever its format).
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.ImageResult, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ImageResult, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.ImageResult, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PlayerAssist)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Image, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Teacher)]
    [ResourceContract(TypeHot = HotType.Image, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    public class ImagePlayerViewModel : PubViewModeBase, ILocalDownload, IResourcePart, IDisposable
    {
        #region 公共属性

        // Path of the displayed picture; SetResourceInfo fills it from the resource's UriInfo, and
        // DoSave repoints it at a rotated copy.
        private string _imageUrl;

        /// <summary>
        /// 获取或设置图片链接
        /// </summary>
        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                _imageUrl = value;
                RaisePropertyChanged("ImageUrl");
            }
        }

        // GIFs are never rotated by DoSave and are saved through the synchronous SaveSyn rather
        // than SaveAsyn.
        private bool _isGif;

        /// <summary>
        /// 是否是Gif图片
        /// </summary>
        public bool IsGif
        {
            get { return _isGif; }
            set
            {
                _isGif = value;
                RaisePropertyChanged("IsGif");
            }
        }

        // Only authoritative when there is no window service; otherwise the getter refreshes it
        // from the viewer's Degree.
        private int _angle;

        /// <summary>
        /// 角度
        /// </summary>
        public int Angle
        {
            get
            {
                // Without a window service, Angle behaves as a plain stored field.
                if (OwnWindowService == null) return _angle;
                // In the Test environment the view is still fetched, but its degree is not read,
                // so the last stored value is returned.
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Test)
                {
                    OwnWindowService.GetSource();
                }
                else
                {
                    // If the source is not an ImagePlayerView, _angle keeps whatever value it held
                    // before.
                    var imagePlayerView = OwnWindowService.GetSource() as ImagePlayerView;
                    if (imagePlayerView != null)
                    {
                        // Each read copies the viewer's current Degree, so a rotation done in the
                        // view is seen by DoSave and IsHaveEdit.
                        _angle = imagePlayerView.ImageUserControl.ImageViewer.Degree;
                    }
                }
                return _angle;
            }
            set
            {
                if (OwnWindowService == null)
                {
                    _angle = value;
                    return;
                }
                // With a window service, the value goes only to the viewer and _angle is left
                // alone; the next read picks it up from there. In the Test environment with a
                // window, the assignment is dropped.
                if (ContextService.AddInDataCtx.Environment != ResourceEnvironment.Test)
                {
                    var imagePlayerView = OwnWindowService.GetSource() as ImagePlayerView;
                    if (imagePlayerView != null)
                    {
                        imagePlayerView.ImageUserControl.ImageViewer.Degree = value;
                    }
                }
            }
        }



        /// <summary>
        /// 设置资源信息
        /// </summary>
        /// <param name="resourceInfo1"></param>
        public override void SetResourceInfo(ResourceInfo resourceInfo1)
        {
            ImageUrl = resourceInfo1.UriInfo.Uri;
            // GIF detection runs only for paths FileUtils accepts as images; for any other path
            // IsGif keeps its previous value.
            if (FileUtils.IsImage(ImageUrl))
            {
                ImageType type = ImageTypeCheck.CheckImageType(ImageUrl);
                IsGif = type == ImageType.GIF;
                // 使用软编码，取不到的话，再根据扩展名进行判断
                if (type == ImageType.Unknown)
                {
                    // For example, a path "photo.gif " is trimmed and upper-cased to "PHOTO.GIF"
                    // and counts as a GIF.
                    IsGif = ImageUrl.Trim().ToUpper().EndsWith(".GIF");
                }
            }

            // The base call comes after ImageUrl and IsGif are set, so both are ready when the
            // base class handles the resource.
            base.SetResourceInfo(resourceInfo1);
        }

        #endregion

        #region 命令

        /// <summary>
        /// 窗体加载完成事件
        /// </summary>
        private ICommand _loadedCommand;
        public ICommand LoadedCommand
        {
            // The command is created on first access and reused afterwards.
            get {return _loadedCommand?? (_loadedCommand = new RelayCommand(LoadedCommand_Excute));}           
        }

        /// <summary>
        /// 执行窗体加载完成事件
        /// </summary>
        private void LoadedCommand_Excute()
        {
        }

        #endregion

        #region 保存

        /// <summary>
        /// 根据旋转情况保存图片
        /// </summary>
        private void DoSave(out string savePath)
        {
            // A GIF keeps its original path even when Angle is nonzero, so no rotation is ever
            // written for it.
            if (IsGif)
            {
                savePath = ImageUrl;
                return;
            }
            // Any multiple of 360 leaves the picture unchanged, so no file is written; for example
            // 360 or -720 give 0, while -90 gives -90 and rotates.
            if (Angle % 360 == 0)
            {
                savePath = ImageUrl;
                return ;
            }
            using (System.Drawing.Bitmap tmpBitmap = ImageHelper.RotateImage(Angle, ImageUrl))
            {
                // The name joins the GetFilePath result for ImageUrl, a new GUID and the original
                // extension, so every rotated save gets a distinct file and the source is not
                // overwritten.
                var newFileName = FileUtils.GetFilePath(ImageUrl) + Guid.NewGuid() +
                                  FileUtils.GetFileExt(ImageUrl);
                // The encoder is chosen from the lower-cased extension without its dot; any type
                // not listed falls back to JPEG.
                switch (ImageCompressUtils.GetImageType(FileUtils.GetFileExtNonePoint(ImageUrl.ToLower())))
                {
                    case ImageCompressUtils.ImageType.JPG:
                        tmpBitmap.Save(newFileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                        break;
                    case ImageCompressUtils.ImageType.Gif:
                        tmpBitmap.Save(newFileName, System.Drawing.Imaging.ImageFormat.Gif);
                        break;
                    case ImageCompressUtils.ImageType.PNG:
                        tmpBitmap.Save(newFileName, System.Drawing.Imaging.ImageFormat.Png);
                        break;
                    case ImageCompressUtils.ImageType.BMP:
                        tmpBitmap.Save(newFileName, System.Drawing.Imaging.ImageFormat.Bmp);
                        break;
                    default:
                        tmpBitmap.Save(newFileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                        break;
                }
                tmpBitmap.Dispose();
                // Later reads and saves use the rotated copy instead of the original picture.
                ImageUrl = newFileName;
                savePath = newFileName;
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        public override void Save(Action<bool> saveCompleted = null)
        {
            string fil;
            DoSave(out fil);
            // On this failure path only a debug log is written, and saveCompleted is never called.
            if (string.IsNullOrEmpty(fil)|| !File.Exists(fil))
            {
                Log.Write(Log.LogType.Debug, "保存失败","保存文件不存在","ImagePlayerViewModel");
                return ;
            }
            // The rotation is now baked into the file, so the angle is cleared to keep it from
            // being applied again on top of it.
            Angle = 0;
            Uri = fil;
            // A still image is saved asynchronously with its file path. A GIF goes through SaveSyn
            // with a null path, and its result is passed straight to the callback.
            if (!IsGif)
            {
                SaveAsyn(fil, false, false, saveCompleted);
            }
            else
            {
                var vv = SaveSyn(null,false,false);
                if (saveCompleted != null) saveCompleted(vv);
            }
        }

        /// <summary>
        /// 另存为
        /// </summary>
        public override void SaveAs(string saveAsTitle, string shareRange, Action<bool, ResourceInfo, string> saveAsCompleted = null)
        {
            string fil ;
            DoSave(out fil);
            // Same steps as Save, except that here the first flag is true and the chosen title is
            // stored in SaveAsTitle; a failure returns without calling saveAsCompleted.
            if (string.IsNullOrEmpty(fil) || !File.Exists(fil))
            {
                Log.Write(Log.LogType.Debug, "保存失败", "保存文件不存在", "ImagePlayerViewModel");
                return;
            }
            Angle = 0;
            Uri = fil;
            SaveAsTitle = saveAsTitle;
            if (!IsGif)
            {
                // The callback for a still image is wrapped in DispatcherUtils.Invoke, and only
                // this path passes shareRange on; the GIF path calls back directly.
                SaveAsyn(fil, true, false, o => DispatcherUtils.Invoke(() =>
                {
                    if (saveAsCompleted != null) saveAsCompleted(o, ResourceInfo, saveAsTitle);
                }), shareRange);
            }
            else
            {
                SaveAsTitle = saveAsTitle;
                var vv = SaveSyn(null, true, false);
                if (saveAsCompleted != null) saveAsCompleted(vv, ResourceInfo, saveAsTitle);
            }
        }

        /// <summary>
        /// 是否有修改：图像是否旋转过了
        /// </summary>
        protected override bool IsHaveEdit()
        {
            // Base edits are checked first, then the rotation: for example, 450 gives 90 and
            // counts as an edit, while 720 gives 0 and does not.
            if (base.IsHaveEdit()) return true;
            return Angle % 360 != 0;
        }




        #endregion


        /// <summary>
        /// 是否可以下载至本地
        /// </summary>
        /// <returns></returns>
        public bool CanLocalDownload()
        {            
            // Every picture reports that it can be downloaded locally.
            return true;
        }

        /// <summary>
        /// 准备本地下载
        /// </summary>
        public void PrepareDownLoad(Action<bool, ResourceInfo, string> prepareCompleted)
        {
            // This reads Angle, so a rotation held only in the viewer is seen here; at 0 the
            // resource is reported ready with no title and nothing is saved.
            if (Angle == 0)
            {
                prepareCompleted(true,ResourceInfo,string.Empty);
                return;
            }
            // Only an exact 0 takes the early return. At 360, DoSave returns the current path
            // unchanged, and the code below still resets Angle and saves that file.
            string fil;
            var shareRange = "";
            bool IsShowSaveAs = false;
            string saveAsTitle = string.Empty;

            // A resource with an author other than the logged-in user, compared
            // case-insensitively, is saved as a new copy. Its suggested title is the resource
            // title, a hyphen and a localized suffix.
            if (!string.IsNullOrEmpty(ResourceInfo.AuthorId) && ResourceInfo.AuthorId.ToLower() != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount.ToLower())
            {
                saveAsTitle = ResourceInfo.Title + "-" + LanguageFactory.GetStringByKey("GlobalLanguage_Counterpart");
                SaveAsDialog saveAsDialog = new SaveAsDialog();
                // The dialog's name length is capped by MaxLength, and its share choices come from
                // InitShareRange.
                saveAsDialog.SetMaxLength(MaxLength);
                saveAsDialog.SetShareControlVisibility(Visibility.Visible);
                ObservableCollection<ShareInfo> shareInfos;
                InitShareRange(out shareInfos);
                saveAsDialog.SetShareData(shareInfos);

                var result = saveAsDialog.ShowDialog("", saveAsTitle);
                // Any status other than OK stops here, before anything is saved and without
                // calling prepareCompleted.
                if (result.Status != SaveAsStatus.OK) return;

                DoSave(out fil);
                if (string.IsNullOrEmpty(fil) || !File.Exists(fil))
                {
                    Log.Write(Log.LogType.Debug, "保存失败", "保存文件不存在", "ImagePlayerViewModel");
                    return;
                }
                Angle = 0;
                Uri = fil;
                // The dialog's name replaces the suggested title, both for the save and for the
                // callback, and its share choice becomes the range passed to SaveAsyn.
                SaveAsTitle = result.Name;
                saveAsTitle = result.Name;
                shareRange = result.Share;
                IsShowSaveAs = true;

            }
            else
            {
                // The user's own resource, or one with no author, is saved in place with an empty
                // title and an empty share range.
                DoSave(out fil);
                if (string.IsNullOrEmpty(fil) || !File.Exists(fil))
                {
                    Log.Write(Log.LogType.Debug, "保存失败", "保存文件不存在", "ImagePlayerViewModel");
                    return;
                }
                Angle = 0;
                Uri = fil;
            }
            // Unlike Save and SaveAs, both branches pass true as the third flag. IsShowSaveAs is
            // true only when the dialog branch ran.
            if (!IsGif)
            {
                SaveAsyn(fil, IsShowSaveAs, true,
                    o => DispatcherUtils.Invoke(() =>
                    {
                        if (prepareCompleted != null) prepareCompleted(o, ResourceInfo, saveAsTitle);
                    }), shareRange);
            }
            else
            {
                var vv = SaveSyn(null, IsShowSaveAs, true);
                if (prepareCompleted != null) prepareCompleted(vv, ResourceInfo, saveAsTitle);
            }
            
        }
    }
}
