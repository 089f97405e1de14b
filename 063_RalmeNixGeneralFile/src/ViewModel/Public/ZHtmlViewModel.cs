/*
 * Opens a ZHtml resource, an archive that is extracted beside itself, by pointing the view model's
 * Uri at the index.html inside the extracted folder. SetResourceInfo derives the folder and file
 * name from the resource URI. It reuses an earlier extraction when that index.html already exists;
 * otherwise it extracts synchronously and then sets Uri. The Uri property keeps its own copy and
 * the base class's Uri in step. Download and save-as report an immediate success or the result of
 * SaveSyn through callbacks.
 */
using System;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.GeneralFile.ViewModel.Public;
using MelroRex.LaunchUtils;
using System.IO;

namespace RalmeNix.GeneralFile.ViewModel.Public {
    /*
     * 资源包Html
     */
    [ResourceContract(TypeHot = HotType.ResourceLibrary,
                      TypeFile = FormatType.ZHtml,
                      UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreCreate |
                                         AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreLoad |
                                         AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreVerify)]
    [ResourceContract(TypeHot = HotType.MyResource,
                      TypeFile = FormatType.ZHtml,
                      UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreCreate |
                                         AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreLoad |
                                         AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreVerify)]
    // A file of this format as its openers ask for it: resource centre, cloud disks, teaching window, prepare logs, epub plug-ins, pushes, works, task results and the attachments of tasks, topics, mind maps, question notes and votes (019 names a library resource Video, whatever its format).
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PlayerAssist)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    // A word's animation from the handwriting panel (HandwrittenRecognitionViewModel.OpenWordsAnimation): its details (AnimationDetials) yield the zhtml.
    [ResourceContract(TypeHot = HotType.HandwrittenRecognition, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Animation)]
    public class ZHtmlViewModel : PubViewModeBase, ILocalDownload, IResourcePart {

        #region 成员变量

        // Mirror of base.Uri, written only by this class's private Uri setter.
        private string _uri;

        // Folder part of the resource URI. The extraction target and the index path are built by
        // appending _fileName to it directly, so it is used as a plain prefix.
        private string _folder;
        // Resource file name without its extension; it names the extraction subfolder.
        private string _fileName;

        #endregion

        // Hides the inherited Uri behind a private setter. A changed value is written to base.Uri
        // and to the field before the change is raised; setting an equal value does nothing.
        public string Uri {
            get { return _uri; }
            private set {
                if (value != _uri) {
                    base.Uri = value;
                    _uri = value;
                    RaisePropertyChanged("Uri");
                }
            }
        }

        // The base handling runs first, before any extraction; the URI is read only after that
        // call returns.
        public override void SetResourceInfo(ResourceInfo resourceInfo) {
            base.SetResourceInfo(resourceInfo);
            string uri = resourceInfo.UriInfo.Uri;
            // For example, with D:\res\lesson.zhtml, if GetFilePath returns D:\res\ and the name
            // is lesson, extraction goes to D:\res\lesson and Uri becomes
            // D:\res\lesson\index.html.
            _folder = FileUtils.GetFilePath(uri);
            _fileName = FileUtils.GetFileNameNoneExt(uri);

            //如果解压目录已经存在并且里面index.thml也存在则直接使用 无需再次解压
            if (Directory.Exists(_folder) && FileUtils.Exists(_folder + _fileName + "\\index.html")) {
                // In the reuse branch, Uri is set and the method returns, so the base handling
                // runs only once here.
                this.Uri = _folder + _fileName + "\\index.html";
                return;
            }

            //解压到本地文件夹
            var ex = BusinessFactory.GetInstance().GetExExtractService();

            // Extraction is synchronous, so this call blocks until the archive is unpacked. Uri is
            // then set to the index.html path in either case.
            ex.ExtractFileSync(uri, _folder + _fileName);
            this.Uri = _folder + _fileName + "\\index.html";
            // On the extraction path, the base handling runs a second time, now after Uri points
            // at the extracted page.
            base.SetResourceInfo(resourceInfo);
        }

        #region ILocalDownload 成员

        // Always true, so local download is offered for every ZHtml resource this class handles.
        public bool CanLocalDownload() {
            return true;
        }

        // Fires the callback at once with success, the current ResourceInfo and the stored
        // SaveAsTitle; a null callback does nothing.
        public void PrepareDownLoad(Action<bool, ResourceInfo, string> prepareCompleted) {
            if (prepareCompleted != null) {
                prepareCompleted(true, this.ResourceInfo, this.SaveAsTitle);
            }
        }

        // Stores the title first so that a later PrepareDownLoad reports it, then passes SaveSyn's
        // synchronous result and this title to the callback if there is one.
        public override void SaveAs(string saveAsTitle, string shareRange, Action<bool, ResourceInfo, string> saveAsCompleted = null) {
            this.SaveAsTitle = saveAsTitle;
            bool result = this.SaveSyn(null, true, false, shareRange);
            if (saveAsCompleted != null) {
                saveAsCompleted(result, this.ResourceInfo, saveAsTitle);
            }
        }

        #endregion

    }
}
