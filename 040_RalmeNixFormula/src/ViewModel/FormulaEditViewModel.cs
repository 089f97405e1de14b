/*
 * A view model for a formula editor. It loads a saved formula board from resource details, saves
 * the editor's content to the platform as a board plus an uploaded image, and pushes or hands the
 * result to other parts of the application. SetEdit supplies the editor and SetResourceInfo fills
 * the board, id, title, image path and property list. Save, SaveAs, PrepareDownLoad and Closing
 * all go through InterSave, which creates a new board when FormulaId is empty and updates the
 * existing one otherwise. After a create, Reload fetches the board back and runs SetResourceInfo
 * again, so DesignModel holds the image id that a later update needs. FormulaId, FormulaTitle and
 * HaveEdited are shared by every path and decide which branch each one takes.
 */
using System;
using System.Runtime.InteropServices;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Model.Resource;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Interface.Resource.Other;
using AddinService.EventHandler.Resource;
using System.ComponentModel;
using System.Windows;
using AddinService.Message;
using RalmeNix.Core.Interface.Message;
using RalmeNix.Core;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Enums;
using RalmeNix.CustomControls.SaveAs;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Enum;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.Interface;
using AddinService.Interface.BusinessFramework;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Public.Enum;
using static RalmeNix.Formula.Language.LanguageFactory;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.PushManger;
using RalmeNix.Formula.Service;
using RalmeNix.LaunchMVVM.ViewModel;
using System.Collections.ObjectModel;
using AddinService.Interface.Formula;
using RalmeNix.JsonModel.Formula;
using getResourceList = RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.CommonUIControl.PropertyControl;

namespace RalmeNix.Formula.ViewModel
{
    /// <summary>
    /// 公式编辑插件
    /// </summary>
    [ResourceContract(ShowType = ResourceShowType.Full, TypeHot = HotType.FormulaEditor, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(ShowType = ResourceShowType.Window, TypeHot = HotType.FormulaEditor, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(ShowType = ResourceShowType.Default, TypeHot = HotType.FormulaEditor, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(ShowType = ResourceShowType.Video, TypeHot = HotType.FormulaEditor, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(ShowType = ResourceShowType.Normal, TypeHot = HotType.FormulaEditor, UsageEnvironment = ResourceEnvironment.Player)]
    public class FormulaEditViewModel : ViewModelBase, AddinService.Interface.Resource.Panel.IResourceViewModel, IResourcePush, IResourcePart, IDisposable
    {
        //图形数据
        public ResourceInfo _resourceInfo;

        /// <summary>
        /// Editor set by SetEdit; HaveData and SaveImage read the formula data and the image file
        /// paths from it. While it is null, HaveData reports no data, so every save stops at the
        /// "enter a formula" warning.
        /// </summary>
        IFormulaEdit _thisEdit = null;
        /// <summary>
        /// Backing list for Properties. It is created lazily by the getter or filled by reference
        /// in GetProperties from the loaded board's share range, section, grade, term and subject.
        /// </summary>
        ObservableCollection<PropertyInfoModel> _Properties;
        /// <summary>
        /// 格式化编辑后的ID
        /// </summary>
        public string FormulaId { get; set; }
        /// <summary>
        /// 格式化编辑后的标题
        /// </summary>
        public string FormulaTitle { get; set; }
        /// <summary>
        /// 公式图片
        /// </summary>
        public string ImgPath { get; set; }

        /// <summary>
        /// 用户是否已经修改
        /// </summary>
        public bool HaveEdited { get; set; }

        /// <summary>
        /// Caches a positive HaveData result. Once it is true, HaveData returns before querying the
        /// editor again, and nothing in this class sets it back to false.
        /// </summary>
        private bool HaveFormulaData { get; set; }
        #region 课件加载保存使用数据模型

        /// <summary>
        /// Board taken from the first entry of the loaded details. Its creatorId decides ownership,
        /// its boardCode is sent to courseware, and its first image id is what UpdateFormula
        /// modifies.
        /// </summary>
        private GeometricDrawingBoardList _designModel;//格式化科技数据

        /// <summary>
        /// 画板数据
        /// </summary>
        public GeometricDrawingBoardList DesignModel
        {
            get { return _designModel; }
            set
            {
                _designModel = value;
                RaisePropertyChanged("DesignModel");
            }
        }

        #endregion
        /// <summary>
        /// Must be called before any save or push, because HaveData and SaveImage depend on this
        /// editor.
        /// </summary>
        public void SetEdit(IFormulaEdit edit)
        {
            _thisEdit = edit;
        }

        /// <summary>
        /// 属性控制是否显示
        /// </summary>
        public Visibility PropertyVisible { get; set; }

        /// <summary>
        /// CreateFormula and UpdateFormula read the share range and classification values for their
        /// requests from this list.
        /// </summary>
        public ObservableCollection<PropertyInfoModel> Properties
        {
            get
            {
                // First read with no list yet builds one from the add-in context's teacher action
                // items. Later reads return that same instance until GetProperties or the setter
                // replaces it.
                if (_Properties != null)
                {
                    return _Properties;
                }
                else
                {
                    _Properties = new ObservableCollection<PropertyInfoModel>();
                    ResourcePropertyControl.GenerateTeacherActionsItemSource(ContextService.AddInDataCtx, ref _Properties);
                    return _Properties;
                }
            }
            set
            {
                // A change notification is raised only when a different instance is assigned.
                // Assigning the instance already held raises nothing.
                if (_Properties!=value)
                {
                    _Properties = value;
                    RaisePropertyChanged("Properties");
                }
            }
        }

        /// <summary>
        /// 判断是否有数据
        /// </summary>
        /// <returns>true：有数据 false：无数据</returns>
        private bool HaveData()
        {
            // With no editor there is nothing to save, so the check fails without touching the
            // cache.
            if (_thisEdit == null)
                return false;
            if (HaveFormulaData)
            {
                return true;
            }

            // Null or empty formula data means the user has entered nothing, and the save is
            // refused.
            if (string.IsNullOrEmpty(_thisEdit.GetFormulaData()))
            {
                HaveFormulaData = false;
                return false;
            }
            else
            {
                HaveFormulaData = true;
                return true;
            }
        }

        /// <summary>
        /// Passed to the save-as dialog in PrepareDownLoad to cap the length of the new name.
        /// </summary>
        const int DefaultMaxLength = 20;
        public int MaxLength { get { return DefaultMaxLength; } }

        #region 保存数据
        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            // A plain save is not a download save, so InterSave shows its success popups.
            InterSave(false);
        }

        public bool CanSaveExecute()
        {
            //判断是否本人资源
            if (!IsSelfResource())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 另存为
        /// </summary>
        /// <param name="saveAsTitle">资源名称</param>
        /// <param name="shareRange">共享范围</param>
        /// <param name="saveAsCompleted">另存为完成事件</param>
        public void SaveAs(string saveAsTitle, string shareRange, Action<bool, ResourceInfo, string> saveAsCompleted = null)
        {
            // InterSaveAs always creates a new board. Afterwards FormulaId holds the new id on
            // success, or the originally opened id on failure.
            bool succeed = InterSaveAs(saveAsTitle, shareRange);

            if (saveAsCompleted != null)
            {
                // _resourceInfo must already be set by SetResourceInfo. After a Reload it is a
                // fresh object without a type, so the formula editor type is filled in before the
                // callback sees it.
                if (_resourceInfo.TypeInfo == null)
                {
                    _resourceInfo.TypeInfo = new ResourceTypeInfo();
                    _resourceInfo.TypeInfo.TypeHot = HotType.FormulaEditor;
                }
                // The callback receives whatever FormulaId now holds: the new board's id on
                // success, or the restored id on failure.
                _resourceInfo.Id = FormulaId;
                saveAsCompleted(succeed, _resourceInfo, saveAsTitle);
            }
        }

        /// <summary>
        /// 重命名
        /// </summary>
        /// <param name="newName">标题</param>
        public void Rename(string newName)
        {
            // Only the local title changes; the platform sees it at the next save. HaveEdited
            // makes Closing ask whether to save.
            FormulaTitle = newName;
            HaveEdited = true;
        }

        private Visibility _renameVisiable;
        /// <summary>
        /// 重命名按钮是否可见
        /// </summary>
        public Visibility RenameVisiable
        {
            get { return _renameVisiable; }
            set { _renameVisiable = value; RaisePropertyChanged("RenameVisiable"); }
        }

        private bool IsSelfResource()
        {
            // A formula with no loaded board is new and belongs to the current user, so plain save
            // is allowed.
            if (DesignModel == null)
            {
                return true;
            }
            // Compares the login account with the board creator using an exact, case-sensitive
            // Equals. PrepareDownLoad lowercases both sides instead.
            return ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount.Equals(DesignModel.creatorId);
        }

        public bool CanSaveAsExecute()
        {
            // Closing falls back to this check when the user is not the owner, so a save-as copy
            // is only offered for a board that already exists.
            if (string.IsNullOrEmpty(FormulaId))//资源ID为空，不是从他人资源库打开的不能另存为
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 初始化另存为按钮的Title
        /// </summary>
        /// <returns></returns>
        public string GetSaveAsDefaultName()
        {
            // With no title yet, a default is built from the formula label, the date as yyyyMMdd
            // and the time as HHmm, joined by hyphens.
            if (string.IsNullOrEmpty(FormulaTitle))
            {
                FormulaTitle = LanguageKeys.GlobalLanguage_Formula + "-" + DateTime.Now.ToString("yyyyMMdd") + "-" + DateTime.Now.ToString("HHmm");
            }

            // The counterpart suffix is written back into FormulaTitle, not just returned. Calling
            // this twice gives "name-suffix-suffix".
            FormulaTitle = FormulaTitle + "-" + LanguageKeys.GlobalLanguage_Counterpart;
            return FormulaTitle;
        }
        /// <summary>
        /// 返回弹出框标题：
        /// </summary>
        /// <returns></returns>
        public string GetSaveAsDiagTitle()
        {
            return LanguageKeys.Formula_SaveAs;
        }

        /// <summary>
        /// 设置资源信息
        /// </summary>
        /// <param name="resourceInfo"></param>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            //如果为课件环境
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Courseware)
            {
                // Renaming is hidden when editing inside courseware.
                RenameVisiable = Visibility.Collapsed;
            }
            // Kept so SaveAs and PrepareDownLoad can hand this object, with its type and id filled
            // in, to their callbacks.
            _resourceInfo = resourceInfo;
            // No details means a new formula. A default title is generated and also written into
            // the passed resource info, so the caller sees the same title.
            if (resourceInfo.ResourceDetails == null)
            {
                FormulaTitle = LanguageKeys.GlobalLanguage_Formula + "-" + DateTime.Now.ToString("yyyyMMdd") + "-" + DateTime.Now.ToString("HHmm");
                resourceInfo.Title = FormulaTitle;
            }
            else
            {
                // Details are expected to be a board-list response. Any other type, a null list or
                // an empty list leaves DesignModel, FormulaId and FormulaTitle as they were.
                getGeometricDrawingBoardListRes geoRes = resourceInfo.ResourceDetails as getGeometricDrawingBoardListRes;
                if (geoRes != null && geoRes.geometricDrawingBoardList != null && geoRes.geometricDrawingBoardList.Count > 0)
                {
                    // Only the first board of the list is used.
                    DesignModel = geoRes.geometricDrawingBoardList[0];
                    FormulaId = DesignModel.boardId;
                    FormulaTitle = DesignModel.boardName;
                    // ImgPath is taken from the board's first image when one exists; otherwise the
                    // previous path stays.
                    if (DesignModel.geometricImageList != null && DesignModel.geometricImageList.Count > 0 && DesignModel.geometricImageList[0] != null)
                    {
                        ImgPath = DesignModel.geometricImageList[0].imageFilePath;
                    }
                    // Rebuilds the property list from this board's stored share range and
                    // classification.
                    GetProperties(DesignModel);
                }
            }

            //控制课件制作时，保存按钮状态隐藏
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Courseware)
            {
                // In courseware, save and save-as are hidden and properties are collapsed. In the
                // Resource environment properties are shown. Other environments leave all three
                // unchanged.
                SaveState = Visibility.Hidden;
                SaveAsState = Visibility.Hidden;
                PropertyVisible = Visibility.Collapsed;
            }
            else if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Resource)
            {
                PropertyVisible = Visibility.Visible;
            }
        }

        private void GetProperties(GeometricDrawingBoardList formula)
        {
            // The list is passed by reference, so the helper can fill _Properties or replace it.
            // The result is then assigned through the property setter.
            ResourcePropertyControl.GenerateItemSourceByFactors(formula.shareRange, formula.schoolSection, formula.gradeId, formula.termId, formula.subjectId, ref _Properties);
            Properties = _Properties;
        }

        /// <summary>
        /// 判断本地下载是否立即执行
        /// </summary>
        /// <returns></returns>
        public bool IsNeedDownload()
        {
            // Always false for this resource type.
            return false;
        }

        /// <summary>
        /// 保存的时候调用
        /// </summary>
        /// <param name="saveAsTitle"></param>
        /// <param name="isLocalDownload"></param>
        /// <returns></returns>
        private bool InterSaveAs(string saveAsTitle, string saveAsShareRange, bool isLocalDownload = false)
        {
            // Clearing the id before saving makes InterSave take the create branch, so save-as
            // always produces a new board on the platform instead of overwriting the one that was
            // opened. A failed save-as puts back the opened board's id and title.
            string formulaId = FormulaId, formulaTitle = FormulaTitle;
            FormulaId = string.Empty;
            FormulaTitle = saveAsTitle;
            // The share range chosen in the save-as dialog travels down to CreateFormula, where it
            // overrides the share range taken from Properties.
            bool result = InterSave(isLocalDownload, saveAsShareRange);
            if (!result)
            {
                FormulaId = formulaId;
                FormulaTitle = formulaTitle;
            }
            return result;
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="isDownload"></param>
        /// <returns></returns>
        private bool InterSave(bool isDownload = false, string saveAsShareRange = "")
        {
            // Both guards show a warning and return false before anything is uploaded or sent.
            if (!HaveData())
            {
                MsgBoxService.ShowMsg(LanguageKeys.Formula_EnterFormula, LanguageKeys.GlobalLanguage_Warning);
                return false;
            }

            if (string.IsNullOrEmpty(FormulaTitle))
            {
                MsgBoxService.ShowMsg(LanguageKeys.Formula_EnterFormulaTitle, LanguageKeys.GlobalLanguage_Warning);
                return false;
            }
            bool result;
            // The id decides the path: empty creates a board and adds an image, non-empty modifies
            // the existing board and its first image.
            if (string.IsNullOrEmpty(FormulaId))
            {
                //保存 创建图片
                result = CreateFormula(saveAsShareRange);
                // A newly created formula is announced to the current courseware only in the
                // Resource environment and only when a courseware is open.
                if (result && ContextService.AddInDataCtx.CurrentCourseware != null&&ContextService.AddInDataCtx.Environment==ResourceEnvironment.Resource)
                {
                    AddResourceToCourseware();
                }
                // Download saves pass isDownload true and stay silent; ordinary saves report that
                // the formula was saved and added to the resource center.
                if (result && !isDownload)
                {
                    MsgBoxService.ShowPopupMsg(LanguageKeys.GlobalLanguage_SaveAndAddToResourceCenter, LanguageKeys.GlobalLanguage_Prompt);//画板已保存并添加到资源中心。
                }

            }
            else
            {
                //修改 修改图片
                result = UpdateFormula(isDownload, saveAsShareRange);

                if (ContextService.AddInDataCtx.CurrentCourseware != null&&ContextService.AddInDataCtx.Environment==ResourceEnvironment.Resource)
                {
                    RefreshResourceToCourseware();
                }
                if (result && !isDownload)
                {
                    MsgBoxService.ShowPopupMsg(LanguageKeys.GlobalLanguage_SaveSuccess, LanguageKeys.GlobalLanguage_Prompt);
                }
            }
            // Clearing HaveEdited after any successful save stops Closing from asking again.
            if (result)
            {
                HaveEdited = false;
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Resource)
                {
                    //通知资源管理系统 进行刷新
                    IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
                    try
                    {
                        // The refresh notice is queued through the dispatcher. A failure here is
                        // only logged, and the save still returns true.
                        DispatcherUtils.BeginInvoke(new System.Action(() =>
                        {
                            iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRESOURCE);

                        }));

                    }
                    catch (Exception ex)
                    {
                        Log.Write(Log.LogType.Error, ex.StackTrace, "无法刷新资源列表", "");

                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 创建formula，并获取返回值
        /// </summary>
        /// <returns></returns>
        public bool CreateFormula(string saveAsShareRange = "")
        {
            string imgPath, imgSourcePath;
            // Both the rendered image and the source data are uploaded before the platform is
            // called. If either upload fails, no board is created.
            if (!SaveImage(out imgPath, out imgSourcePath))
            {
                return false;
            }

            // The board is created under the current title. When a courseware is open it is also
            // linked to that courseware's book, catalog, course hour and prepare log.
            createGeometricDrawingBoardReq req = new createGeometricDrawingBoardReq()
            {
                name = FormulaTitle
            };
            if (ContextService.AddInDataCtx.CurrentCourseware!=null)
            {
                req.bookId = ContextService.AddInDataCtx.CurrentCourseware.bookId;
                req.catalogId = ContextService.AddInDataCtx.CurrentCourseware.catalogId;
                req.coursehourId = ContextService.AddInDataCtx.CurrentCourseware.courseHourId;
                req.preparelogId = ContextService.AddInDataCtx.CurrentCourseware.preparelogId;
            }
            // The callback copies the share range, section, grade, term and subject from the
            // property list into the request.
            ResourcePropertyControl.GetProperty(Properties, (shareRange, strSection, strGrade, strTerm, strSubject) =>
            {
                req.shareRange = shareRange;
                req.schoolSection = strSection;
                req.gradeId = strGrade;
                req.termId = strTerm;
                req.subjectId = strSubject;
            });
            // A non-empty save-as share range replaces the one from the property list.
            if (!string.IsNullOrEmpty(saveAsShareRange))
            {
                req.shareRange = saveAsShareRange;
            }
            IService<createGeometricDrawingBoardReq, createGeometricDrawingBoardResp> createGeoService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<createGeometricDrawingBoardReq, createGeometricDrawingBoardResp>();

            createGeometricDrawingBoardResp boardResp;
            // On a failed create, the platform's code and message are logged and its message is
            // shown; FormulaId stays empty.
            if (!createGeoService.GetJsonData(req, out boardResp))
            {
                Log.Write(Log.LogType.Error,
                    "公式编辑保存失败",
                    string.Format("平台返回信息：code={0} message={1}", boardResp.serverResult.resultCode, boardResp.serverResult.resultMessage), "");
                MsgBoxService.ShowMsg(boardResp.serverResult.resultMessage, MsgButton.OK, LanguageKeys.GlobalLanguage_Error);
                return false;
            }
            // The board id is stored before the image is added; if the image call fails it is
            // cleared again, since the update path needs the board's image loaded in DesignModel.
            FormulaId = boardResp.boardId;
            FormulaTitle = req.name;
            //添加形体图形

            addGeometricImageReq geoImgReq = new addGeometricImageReq()
            {
                boardId = FormulaId,
                geometricImage = new geometricImage()
                {
                    imageFilePath = imgPath,
                    name = FormulaTitle,
                    sourceFilePath = imgSourcePath
                }
            };
            // The second call attaches the uploaded image and source file to the new board under
            // the same name.
            IService<addGeometricImageReq, addGeometricImageResp> geometricImageServ = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<addGeometricImageReq, addGeometricImageResp>();
            addGeometricImageResp resp;
            if (!geometricImageServ.GetJsonData(geoImgReq, out resp))
            {
                Log.Write(Log.LogType.Error,
                    "添加画板图片失败",
                    string.Format("平台返回信息：code={0} message={1}", resp.serverResult.resultCode, resp.serverResult.resultMessage), "");
                MsgBoxService.ShowMsg(resp.serverResult.resultMessage, MsgButton.OK, LanguageKeys.GlobalLanguage_Error);
                FormulaId = string.Empty;
                return false;
            }
            // Reload loads the saved board through SetResourceInfo. This makes DesignModel,
            // including the image id that UpdateFormula needs, reflect what the platform stored.
            ImgPath = imgPath;
            Reload();
            HaveEdited = false;

            return true;
        }

        /// <summary>
        /// 修改formula，并得到返回值
        /// </summary>
        /// <returns></returns>
        public bool UpdateFormula(bool isLocalDownload = false, string saveAsShareRange = "")
        {
            string imgPath, imgSourcePath;
            // As in CreateFormula, both files are uploaded first, and an upload failure stops the
            // update before the platform is called.
            if (!SaveImage(out imgPath, out imgSourcePath))
            {
                return false;
            }
            // The request is keyed by the current FormulaId; the share range and classification
            // are filled the same way as for a create.
            modifyGeometricDrawingBoardReq req = new modifyGeometricDrawingBoardReq()
            {
                boardId = FormulaId,
                name = FormulaTitle
            };
            ResourcePropertyControl.GetProperty(Properties, (shareRange, strSection, strGrade, strTerm, strSubject) =>
            {
                req.shareRange = shareRange;
                req.schoolSection = strSection;
                req.gradeId = strGrade;
                req.termId = strTerm;
                req.subjectId = strSubject;
            });
            if (!string.IsNullOrEmpty(saveAsShareRange))
            {
                req.shareRange = saveAsShareRange;
            }
            IService<modifyGeometricDrawingBoardReq, modifyGeometricDrawingBoardRes> geoService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<modifyGeometricDrawingBoardReq, modifyGeometricDrawingBoardRes>();
            modifyGeometricDrawingBoardRes boardResp;
            // On failure the platform message is logged and shown, and FormulaId keeps the old id.
            if (!geoService.GetJsonData(req, out boardResp))
            {
                Log.Write(Log.LogType.Error,
                    "公式编辑修改失败",
                    string.Format("平台返回信息：code={0} message={1}", boardResp.serverResult.resultCode, boardResp.serverResult.resultMessage), "");
                MsgBoxService.ShowMsg(boardResp.serverResult.resultMessage, MsgButton.OK, LanguageKeys.GlobalLanguage_Error);
                return false;
            }
            // The board id returned by the platform replaces FormulaId before the image is
            // modified.
            FormulaId = boardResp.boardId;
            //添加形体图形

            modifyGeometricImageReq geoImgReq = new modifyGeometricImageReq()
            {
                boardId = FormulaId,
                geometricImage = new geometricImage()
                {
                    id=DesignModel.geometricImageList[0].id,
                    imageFilePath = imgPath,
                    name = FormulaTitle,
                    sourceFilePath = imgSourcePath
                }
            };
            IService<modifyGeometricImageReq, modifyGeometricImageRes> geometricImageServ = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<modifyGeometricImageReq, modifyGeometricImageRes>();
            modifyGeometricImageRes resp;
            if (!geometricImageServ.GetJsonData(geoImgReq, out resp))
            {
                Log.Write(Log.LogType.Error,
                    "添加画板图片失败",
                    string.Format("平台返回信息：code={0} message={1}", resp.serverResult.resultCode, resp.serverResult.resultMessage), "");
                MsgBoxService.ShowMsg(resp.serverResult.resultMessage, MsgButton.OK, LanguageKeys.GlobalLanguage_Error);
                return false;
            }
            ImgPath = imgPath;
            // Download saves pass isLocalDownload true to suppress this popup.
            if (!isLocalDownload)
            {
                MsgBoxService.ShowPopupMsg(LanguageKeys.GlobalLanguage_SaveSuccess, LanguageKeys.GlobalLanguage_Prompt);
            }
            if (ContextService.AddInDataCtx.CurrentCourseware != null&&ContextService.AddInDataCtx.Environment==ResourceEnvironment.Resource)
            {
                RefreshResourceToCourseware();
            }
            return true;
        }

        /// <summary>
        /// 保存图片
        /// </summary>
        /// <param name="imgPath">图片路径</param>
        /// <param name="imgSourcePath">原始图片路径</param>
        /// <returns>false:失败 true：成功</returns>
        private bool SaveImage(out string imgPath, out string imgSourcePath)
        {
            // The editor provides two file paths: the rendered image and the formula's source
            // data.
            string imgFilePath = _thisEdit.GetFormulaImage();
            string imgOriginalPath = _thisEdit.GetFormulaDataSrc();
            // Set before the first upload so the out parameter has a value if that upload fails
            // and the method returns early.
            imgSourcePath = string.Empty;
            FormulaUploadFile fileUpload = new FormulaUploadFile();
            // imgPath receives the uploaded path of the rendered image; both uploads must succeed
            // for true.
            if (!fileUpload.UploadFile(null, imgFilePath, out imgPath))
            {
                return false;
            }
            if (fileUpload.UploadFile(null, imgOriginalPath, out imgSourcePath))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Bound save-as button visibility; starts visible and is hidden in courseware by
        /// SetResourceInfo.
        /// </summary>
        private Visibility _saveAsState1 = Visibility.Visible;
        /// <summary>
        /// 另存为按钮状态
        /// </summary>
        public Visibility SaveAsState
        {
            get
            {
                return _saveAsState1;
            }
            set
            {
                _saveAsState1 = value;
                RaisePropertyChanged("SaveAsState");
            }
        }
        /// <summary>
        /// Bound save button visibility with the same courseware rule as save-as.
        /// </summary>
        private Visibility _saveState1 = Visibility.Visible;
        /// <summary>
        /// 保存按钮状态
        /// </summary>
        public Visibility SaveState
        {
            get
            {
                return _saveState1;
            }
            set
            {
                _saveState1 = value;
                RaisePropertyChanged("SaveState");
            }

        }
        #endregion

        #region 公式编辑,焦点添加到资源中心
        /// <summary>
        /// 公式编辑,焦点添加到资源中心
        /// </summary>
        /// <param name="resourceInfo">资源信息</param>
        /// <param name="needGroup"></param>
        public void Push(ResourceInfo resourceInfo, bool needGroup)
        {
            // With no current board, the caller's resource id is adopted when it has one.
            // Otherwise the editor content is first created as a new board.
            if (string.IsNullOrEmpty(FormulaId))
            {
                if (!string.IsNullOrEmpty(resourceInfo.Id))
                {
                    FormulaId = resourceInfo.Id;
                    Reload();
                }
                else
                {//保存绘图数据
                    // An empty editor shows a non-blocking prompt and nothing is pushed.
                    if (!HaveData())
                    {
                        MsgBoxService.ShowMsg(LanguageKeys.Formula_EnterFormula, LanguageKeys.GlobalLanguage_Prompt, ShowModes.Show);
                        return;
                    }

                    if (!CreateFormula())
                        return;
                }
                // Both branches end here, so the pushed image path and title come from the board
                // as loaded from the platform.
                Reload();
            }
            else
            {//修改
                // An existing board is re-saved only when the editor reports changes; a failed
                // update cancels the push.
                if (_thisEdit != null && _thisEdit.IsModify)
                {
                    if (!UpdateFormula()) { return; }
                }
            }

            // The pushed resource points at ImgPath, takes its extension from that path without
            // the dot, and copies the type from the caller's resourceInfo, which must have a
            // TypeInfo.
            ResourceInfo resInfo = new ResourceInfo()
            {
                UriInfo = new ResourceUriInfo() { Uri = ImgPath },
                EncryptInfo = new ResourceEncryptInfo(),
                Title = FormulaTitle,
                TypeInfo = new ResourceTypeInfo()
                {
                    FileExtension = FileUtils.GetFileExtNonePoint(ImgPath),
                    TypeHot = resourceInfo.TypeInfo.TypeHot
                }
            };
            //推送资源
            PushService pushService = new PushService();
            // The push is shown against the application's main window, with grouping passed
            // through from the caller.
            pushService.PushResource(resInfo, ContextService.AddInDataCtx, Application.Current.MainWindow, needGroup);
        }
        #endregion
        /// <summary>
        /// formula资源详细
        /// </summary>
        private void Reload()
        {
            // Fetches the board details for FormulaId. On success they go to SetResourceInfo
            // inside a fresh ResourceInfo, which then replaces _resourceInfo and has no Id or
            // TypeInfo. On failure the current state is kept without any message.
            FormulaDetials geoDetail = new FormulaDetials();
            ResourceInfo info = new ResourceInfo();
            info.Id = FormulaId;
            IRespBase details;
            string message;
            if (geoDetail.GetResourceInfo(info, out details, out message))
            {

                SetResourceInfo(new ResourceInfo()
                            {
                                ResourceDetails = details
                            });
            }
        }

        /// <summary>
        /// 添加课件资源
        /// </summary>
        private void AddResourceToCourseware()
        {
            // Builds the courseware entry from the current id and title. The board code is added
            // only when a board has been loaded, and the sub content type is a fixed value.
            getResourceList.resource res = new getResourceList.resource();
            res.resourcesId = FormulaId;
            res.resourcesName = FormulaTitle;
            if (DesignModel != null)
            {
                res.contentNo = DesignModel.boardCode;
            }
            res.subContentType = "70001";

            //通知课件制作系统 进行刷新
            IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
            try
            {
                // Queued through the dispatcher as an add message; a failure is only logged.
                DispatcherUtils.BeginInvoke(new System.Action(() =>
                {
                    iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_ADDRESOURCE, res);

                }));
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.StackTrace, "无法添加公式到课件资源列表中", "");

            }
        }

        /// <summary>
        /// 修改课件资源
        /// </summary>
        private void RefreshResourceToCourseware()
        {
            // Same entry as AddResourceToCourseware, sent as an edit message so courseware
            // refreshes the existing item.
            getResourceList.resource res = new getResourceList.resource();
            res.resourcesId = FormulaId;
            res.resourcesName = FormulaTitle;

            if (DesignModel != null)
            {
                res.contentNo = DesignModel.boardCode;
            }
            res.subContentType = "70001";

            //通知课件制作系统 进行刷新
            IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
            try
            {
                DispatcherUtils.BeginInvoke(new System.Action(() =>
                {
                    iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_EDITRESOURCE, res);

                }));
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.StackTrace, "无法添加公式到课件资源列表中", "");

            }
        }

        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// (页面退出时) 是否保存数据
        /// </summary>
        public void Closing(object sender, CancelEventArgs e)
        {
            // The prompt appears only when there are unsaved edits and a save path exists: the
            // user owns or is creating the board, or the board already has an id.
            if (HaveEdited)
            {
                if (CanSaveAsExecute() || CanSaveExecute())
                {
                    //询问是否保存资源
                    MsgResult result = MsgBoxService.ShowMsg(LanguageKeys.GlobalLanguage_SaveResourceTip, MsgButton.YesNoCancel, LanguageKeys.GlobalLanguage_Prompt);
                    switch (result)
                    {
                        // Cancel keeps the editor open; No closes it and discards the edits.
                        case MsgResult.Cancel:
                            //用户取消，不关闭编辑界面
                            e.Cancel = true;
                            return;
                        case MsgResult.No:
                            //用户选择不保存,关闭编辑界面
                            return;
                    }
                    // On Yes, an owner saves in place, and anyone else saves a copy under the
                    // default save-as name. A failed save cancels the close so no edits are lost.
                    if (CanSaveExecute())
                    {
                        //保存
                        if (!InterSave())
                        {
                            e.Cancel = true;
                        }
                        return;
                    }
                    else if (CanSaveAsExecute())
                    {
                        //另存为
                        if (!InterSaveAs(GetSaveAsDefaultName(), ""))
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
        }

        public bool CanLocalDownload()
        {
            //可以实现一键下载
            return true;
        }

        /// <summary>
        /// Builds the share choices for the save-as dialog, with the personal option always first
        /// and unchecked.
        /// </summary>
        public void InitShareRange(out ObservableCollection<ShareInfo> rangeList)
        {
            rangeList = new ObservableCollection<ShareInfo>();
            UserInfo curUser=BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetCurrentLoginUser();
            rangeList.Add(new ShareInfo()
            { 
                DictName = LanguageKeys.GlobalLanguage_Personal,
                DictValue = EnumUtils.EnumToString(AddResourceShareingEnum.Private),
                DictId = EnumUtils.EnumToString(AddResourceShareingEnum.Private),
                IsChecked = false
            });
            // Accounts whose organization type is not personal also get a school option, which is
            // pre-checked for school accounts.
            if (!curUser.orgType.Equals(EnumUtils.EnumToString(OrganizationTypeEnum.Personal)))
            {
                rangeList.Add(new ShareInfo()
                {
                    DictName = LanguageKeys.GlobalLanguage_School,
                    DictValue = EnumUtils.EnumToString(AddResourceShareingEnum.School),
                    DictId = EnumUtils.EnumToString(AddResourceShareingEnum.School),
                    IsChecked = curUser.orgType.Equals(EnumUtils.EnumToString(OrganizationTypeEnum.School))
                });
            }
            if (curUser != null && !string.IsNullOrEmpty(curUser.orgType))
            {
                // A district option is added when the user's parent organization is a district or
                // the district-city setting equals "1", and it is pre-checked for personal
                // accounts. For example, a personal account under a district gets the personal and
                // district options, with district checked.
                string isDistrictCity = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigNecessaryValue(ConfigKeyEnum.IsDistrictCity, false);
                if (curUser.isParentOrgTypeDistrict || (!string.IsNullOrEmpty(isDistrictCity) && isDistrictCity.Equals("1")))
                {    //个人单位老师资源是直属单位资源，当个人单位账号组织类型是地市级时，显示地市级资源
                    rangeList.Add(new ShareInfo()
                    {
                        DictName = LanguageKeys.GlobalLanguage_District,
                        DictValue = EnumUtils.EnumToString(AddResourceShareingEnum.District),
                        DictId = EnumUtils.EnumToString(AddResourceShareingEnum.District),
                        IsChecked = curUser.orgType.Equals(EnumUtils.EnumToString(OrganizationTypeEnum.Personal))
                    });
                }
            }
        }

        public void PrepareDownLoad(Action<bool, ResourceInfo, string> prepareCompleted)
        {
            // A board created by another user, compared case-insensitively, cannot be saved in
            // place, so the user is asked to save a copy first. A new board or the user's own
            // board goes to the plain save below.
            if (DesignModel!=null&&!string.IsNullOrEmpty(DesignModel.creatorId)&&DesignModel.creatorId.ToLower()!=ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount.ToLower())
            {
                // The suggested name joins the formula label and the date with an underscore, then
                // the time and the counterpart suffix with hyphens.
                string saveAsTitle = LanguageFactory.GetStringByKey("GlobalLanguage_Formula") + "_" + DateTime.Now.ToString("yyyyMMdd") + "-" + DateTime.Now.ToString("HHmm") +"-"+ LanguageFactory.GetStringByKey("GlobalLanguage_Counterpart");
                SaveAsDialog saveAsDialog = new SaveAsDialog();
                saveAsDialog.SetMaxLength(MaxLength);
                saveAsDialog.SetShareControlVisibility(Visibility.Visible);
                ObservableCollection<ShareInfo> shareData;
                InitShareRange(out shareData);
                saveAsDialog.SetShareData(shareData);
                SaveAsResult result = saveAsDialog.ShowDialog("",saveAsTitle);
                // If the dialog is not confirmed, nothing is saved and the callback is never
                // invoked.
                if (result.Status == SaveAsStatus.Sure)
                {
                    // Passing true for local download keeps the save-as silent; the share range
                    // comes from the dialog's choice.
                    bool state = InterSaveAs(result.Name, result.Share, true);
                    if (prepareCompleted != null)
                    {
                        if (_resourceInfo.TypeInfo == null)
                        {
                            _resourceInfo.TypeInfo = new ResourceTypeInfo();
                            _resourceInfo.TypeInfo.TypeHot = HotType.FormulaEditor;
                        }
                        _resourceInfo.Id = FormulaId;
                        prepareCompleted(state, _resourceInfo, result.Name);
                    }
                }
            }
            else
            {
                // Saves in place as a download, so no success popups are shown; the callback gets
                // an empty name because the title is unchanged.
                bool state = InterSave(true);
                if (prepareCompleted != null)
                {
                    if (_resourceInfo.TypeInfo == null)
                    {
                        _resourceInfo.TypeInfo = new ResourceTypeInfo();
                        _resourceInfo.TypeInfo.TypeHot = HotType.FormulaEditor;
                    }
                    _resourceInfo.Id = FormulaId;
                    prepareCompleted(state, _resourceInfo, string.Empty);
                }
            }
        }
    }
}
