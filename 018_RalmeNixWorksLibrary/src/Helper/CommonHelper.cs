/*
 * Static helpers for a works library view. They turn server work records and catalogs into
 * ClassWorkItem view items, pick fallback icon paths, convert items into other models, and push
 * works to another window through a push service. Every server call goes through a JSON service
 * from BusinessLaunchCommonFactory. OpenWorkShowView checks that a work still exists before it is
 * shown, CancelOrAddComment adds or deletes a comment, and ModifyPictureRecommend changes a work's
 * recommend flag. The other helpers compute image display sizes, date-range start strings, type
 * codes from file extensions, a video snapshot file and a page index; none of them share mutable
 * state.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using File = System.IO.File;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.PushManger;
using RalmeNix.CustomControls.Gif;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.JsonModel.WorksLibrary.Evaluate;
using RalmeNix.JsonModel.WorksLibrary.savePictureToClassCatalog;
using RalmeNix.UIResources.Enums;
using RalmeNix.Utils;
using RalmeNix.WorksLibrary.Service;

using MelroRex.LaunchUtils;
using static AddinService.Interface.CoreService;
using RalmeNix.CommonUIControl.QueryControl;
using System.Windows.Media;

namespace RalmeNix.WorksLibrary.Helper
{
    public class CommonHelper
    {
        #region 常量
        public const int catalogSize = 50;
        #endregion

        /// <summary>
        /// Builds the type filter list. Only the "all" entry starts checked. Codes "1" to "6" are
        /// the same resource type strings that GetUrlFromType, CoverterPicToResult and
        /// SuffixGetResourceType use. A new collection is built on each call, so changing IsChecked
        /// in one list does not affect another.
        /// </summary>
        public static ObservableCollection<resourceNum> GetWorkTypes()
        {
            ObservableCollection<resourceNum> workTypes = new ObservableCollection<resourceNum>();
            workTypes.Add(new resourceNum { IsChecked = true, resourcetype = "all", resourceTypeName = LanguageFactory.LanguageKeys.GlobalLanguage_All });
            workTypes.Add(new resourceNum { resourcetype = "1", resourceTypeName = Language.LanguageFactory.LanguageKeys.WorkType1 });
            workTypes.Add(new resourceNum { resourcetype = "2", resourceTypeName = LanguageFactory.LanguageKeys.GlobalLanguage_MindMap });
            // This label is looked up by string key through GetStringByKey, while the other
            // entries read generated key properties.
            workTypes.Add(new resourceNum { resourcetype = "3", resourceTypeName = LanguageFactory.GetStringByKey("GlobalLanguage_MicroVideo") });
            workTypes.Add(new resourceNum { resourcetype = "4", resourceTypeName =  LanguageFactory.LanguageKeys.GlobalLanguage_Picture });
            workTypes.Add(new resourceNum { resourcetype = "5", resourceTypeName = Language.LanguageFactory.LanguageKeys.WorkType5 });
            workTypes.Add(new resourceNum { resourcetype = "6", resourceTypeName = Language.LanguageFactory.LanguageKeys.WorkType6 });

            return workTypes;
        }

        /// <summary>
        /// Fetches the current server record for the work before it is opened. It returns true only
        /// when the call succeeds and the record exists with a status other than "0". A null pic
        /// returns false without any call. Every false path after a call first shows a message box,
        /// so callers only need to stop on false.
        /// </summary>
        public static  bool OpenWorkShowView(ClassWorkItem pic)
        {
            bool result = false;
            if(pic!=null)
            {
                var request = new getClassPictureInfoReq() { picId = pic.Id };
                getClassPictureInfoResp resp;
                IService<getClassPictureInfoReq, getClassPictureInfoResp> service =
                    BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<getClassPictureInfoReq, getClassPictureInfoResp>();
                if (service.GetJsonData(request, out resp, true))
                {
                    // A missing pictureInfo and a status of "0" are treated alike and get the same
                    // deleted-work message.
                    if(resp.pictureInfo==null || resp.pictureInfo.status=="0")
                    {
                        MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.WorksLibrary_OpenDeleteWork, "", ShowModes.OnlyOK);
                        return false;
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    // On a failed call this reads resp.serverResult, so it relies on the service
                    // filling resp even when GetJsonData returns false. Result code 101036 gets
                    // the deleted-work message; any other code shows the server's own message
                    // text.
                    if (resp.serverResult.resultCode == 101036)
                    {
                        MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.WorksLibrary_OpenDeleteWork, "", ShowModes.OnlyOK);
                        return false;
                    }
                    else
                    {
                        MsgBoxService.ShowMsg(resp.serverResult.resultMessage, "", ShowModes.OnlyOK);
                        return false;
                    }

                }
            }

            return result;
        }


        /// <summary>
        /// Same existence check as the ClassWorkItem overload, keyed by the PictureInfo's picId.
        /// </summary>
        public static bool OpenWorkShowView(PictureInfo pic)
        {
            var result = false;
            if (pic != null)
            {
                var request = new getClassPictureInfoReq() { picId = pic.picId };
                getClassPictureInfoResp resp;
                IService<getClassPictureInfoReq, getClassPictureInfoResp> service =
                    BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<getClassPictureInfoReq, getClassPictureInfoResp>();
                if (service.GetJsonData(request, out resp, true))
                {

                    if (resp.pictureInfo == null || resp.pictureInfo.status == "0")
                    {
                        MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.WorksLibrary_OpenDeleteWork, "", ShowModes.OnlyOK);
                        return false;
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    if (resp.serverResult.resultCode == 101036)
                    {
                        MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.WorksLibrary_OpenDeleteWork, "", ShowModes.OnlyOK);
                        return false;
                    }
                    else
                    {
                        MsgBoxService.ShowMsg(resp.serverResult.resultMessage, "", ShowModes.OnlyOK);
                        return false;
                    }

                }
            }

            return result;
        }


        /// <summary>
        /// Builds one ClassWorkItem tile and never returns null. When isRootCatalog is true and a
        /// catalog is given, a catalog tile is built first. A non-null workInfo then replaces it
        /// with a work tile, so a work wins when both are given. With neither, a blank item comes
        /// back.
        /// </summary>
        public static ClassWorkItem DataDeal(PictureInfo workInfo, string catalogId, bool isRootCatalog = false, ClassPictureCatalog catalog = null)
        {
            var pictureInfo = new ClassWorkItem();
            if (isRootCatalog && catalog != null)
            {
                // For a catalog tile, Id and CatalogId both hold catalogId, and the cover doubles
                // as the snapshot. isRecommend is forced to "0" and the picture count is stored as
                // a string.
                pictureInfo = new ClassWorkItem
                {
                    Id = catalog.catalogId,
                    IsCatalog = true,
                    ResourceType = WorksFileTypes.WorksCatalog,
                    CatalogCover = catalog.catalogCover,
                    CatalogName = catalog.catalogName,
                                        CatalogId = catalog.catalogId,
                    ParentCatalogId = catalog.parentCatalogId,
                    PictureCount = catalog.GetPictureCount().ToString(),
                    Creator = catalog.creatorName,
                    Name = catalog.catalogName,
                    SnapshotUrl = catalog.catalogCover,
                    lastModifyTime = catalog.lastModifyTime,
                    isDefault = catalog.isDefault,
                    isRecommend = "0",
                    CatalogType = catalog.catalogType
                };
            }
            if (workInfo != null)
            {
                // Id and RemoteId both take picId. CatalogId comes from the catalogId parameter
                // rather than the record, so the item belongs to whichever catalog the caller is
                // listing. The raw type string is kept in resourceType, and its parsed enum goes
                // into ResourceType.
                pictureInfo = new ClassWorkItem
                {
                    lastModifyTime = workInfo.lastModifyTime,
                    SourceFileRemotePath = workInfo.picUrl,
                    Id = workInfo.picId,
                    RemoteId = workInfo.picId,
                    Name = workInfo.picName,
                    Creator = workInfo.creatorName,
                    CreatorId = workInfo.creatorId,
                    CatalogId = catalogId,
                    resourceType = workInfo.resourceType,
                    ResourceType = EnumUtils.StringToEnum<WorksFileTypes>(workInfo.resourceType),
                    StreamUrl = workInfo.streamUrl,
                    IsClassWorks = workInfo.IsClassWorks,
                    isStreamFile = workInfo.isStreamFile,
                    commentId = workInfo.commentId,
                    isRecommend = workInfo.isRecommend,
                    likeCount = workInfo.likeCount,
                    isShared = workInfo.isShared,
                };
                // A snapshot is accepted only when it is non-null, non-empty and not the literal
                // text "null". Otherwise an icon is chosen from the type and picUrl's extension:
                // for example, type "6" with a picUrl ending in ".xlsx" gets
                // "EvaluatePic/excel.png".
                if (workInfo.snapshotUrl != null && workInfo.snapshotUrl != "" && workInfo.snapshotUrl != "null")
                    pictureInfo.SnapshotUrl = workInfo.snapshotUrl;
                else
                {
                    var format = FileUtils.GetFileExtNonePoint(workInfo.picUrl);
                       pictureInfo.SnapshotUrl = GetUrlFromType(workInfo.resourceType, format);
                }
            }

            return pictureInfo;

        }

        /// <summary>
        /// Returns a relative icon path for works that have no snapshot. Type "5" gets the audio
        /// icon, and type "6" is matched by extension without regard to case. Unknown extensions
        /// and all other types fall back to the word icon. resourceType must be non-null because
        /// Equals is called on it, and format must be non-null for type "6".
        /// </summary>
        public static string GetUrlFromType(string resourceType,string format)
        {
          if (resourceType.Equals("5"))
                    return "EvaluatePic/audio.png";
            if (resourceType.Equals("6"))
            {
                switch (format.ToLower())
                {
                    case "doc":
                    case "docx":
                        return "EvaluatePic/word.png";
                    case "xls":
                    case "xlsx":
                        return "EvaluatePic/excel.png";
                    case "ppt":
                    case "pptx":
                        return "EvaluatePic/ppt.png";
                    case "txt":
                        return "EvaluatePic/txt.png";
                    case "pdf":
                        return "EvaluatePic/pdf.png";
                    default:
                        return  "EvaluatePic/word.png";

                }
            }
                 
            return "EvaluatePic/word.png";
        }

        /// <summary>
        /// When isCancel is true, deletes the comment with commentId and ignores workId. Otherwise
        /// posts a comment on workId with contentType "2", content "true" and the current account
        /// as creator. The return value is the service's success flag. outResp is set only on
        /// success and stays null otherwise, so both response types must be assignable to
        /// pictureCommentResp.
        /// </summary>
        public static bool CancelOrAddComment(string workId, string commentId, out pictureCommentResp outResp, bool isCancel = false)
        {   
            // Read before the branch, so both paths need a logged-in user context, even the delete
            // path that does not send the account.
            var currentUser = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            outResp = null;
            bool result;
            if (isCancel)
            {
                var pictureCommentRequest = new deletePictureCommentReq()
                {
                    commentId = commentId
                };
                deletePictureCommentResp pictureCommentResp;
                IService<deletePictureCommentReq, deletePictureCommentResp> service =
                    BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<deletePictureCommentReq, deletePictureCommentResp>();
                result = service.GetJsonData(pictureCommentRequest, out pictureCommentResp, true);
                if (result)
                {
                    outResp = pictureCommentResp;
                }
            }
            else
            {
                var pictureCommentRequest = new addPictureCommentReq()
                {
                    picId = workId ,
                    contentType="2",
                    creatorId = currentUser,
                    content="true"
                };
                addPictureCommentResp pictureCommentResp;
                IService<addPictureCommentReq, addPictureCommentResp> service =
                    BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<addPictureCommentReq, addPictureCommentResp>();
                result = service.GetJsonData(pictureCommentRequest, out pictureCommentResp, true);
                if (result)
                {
                    outResp = pictureCommentResp;
                }
            }
            return result;
        }


        /// <summary>
        /// Works out a display size that fits a local image inside a box, which is 756x500 unless
        /// acwidth or acheight are positive. The out values are preset to the box size, so if
        /// anything throws (a missing file, an unreadable image) the caller still gets the box. The
        /// size is read by ImageHelper.GetImageSize from the path, not from the bitmap built here.
        /// </summary>
        public static void GetImageStreamSource(string imageUrl, out double WidthProperty, out double HeightProperty, int acwidth =0,int acheight =0)
        {
            var width = acwidth > 0 ? acwidth : 756;
            var height = acheight > 0 ? acheight : 500;
            WidthProperty = width;
            HeightProperty = height;
            try
            {
                BitmapImage imageSource = new BitmapImage();
                using (var stream = new MemoryStream(File.ReadAllBytes(imageUrl)))
                using (var wrapper = new WrappingStream(stream))
                {
                    imageSource.BeginInit();
                    imageSource.StreamSource = wrapper;
                    // With OnLoad caching, the bitmap reads all its data during EndInit, so the
                    // memory stream can be disposed when the using block ends. Freeze then makes
                    // the bitmap read-only and usable across threads.
                    imageSource.CacheOption = BitmapCacheOption.OnLoad;
                    imageSource.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                    var size = ImageHelper.GetImageSize(imageUrl);
                    // Scaling keeps the aspect ratio inside the width by height box. When both
                    // sides exceed the box, the side that needs the larger reduction sets the
                    // scale. Example: a 2000x1000 image in a 756x500 box gives 756x378.
                    if (size.Width > width && size.Height > height)
                    {
                        WidthProperty = (int)Math.Min(width, (height * size.Width) / size.Height);
                        HeightProperty = (int)Math.Min(height, (width * size.Height) / size.Width);
                    }
                    else if (size.Width > width && size.Height <= height)
                    {
                        // Only the width is too large: width is pinned to the box and height
                        // scales by the same ratio. For example, 1512x400 in a 756x500 box gives
                        // 756x200.
                        WidthProperty = width;
                        HeightProperty = (int)((width * size.Height) / size.Width);
                    }
                    else if (size.Width <= width && size.Height > height)
                    {
                        // Only the height is too large: for example, 400x1000 in a 756x500 box
                        // gives 200x500.
                        WidthProperty = (int)((height * size.Width) / size.Height);
                        HeightProperty = height;
                    }
                    else
                    {
                        // An image that already fits keeps its natural size and is never scaled
                        // up.
                        WidthProperty = (int)size.Width;
                        HeightProperty = (int)size.Height;
                    }
                    imageSource.EndInit();
                    imageSource.Freeze();
                }

            }
            catch (Exception ex)
            {
                // Logs fixed text without the exception details. The out values keep the box size
                // set at the start.
                Log.Write(Log.LogType.Error, "图片过大或已损坏", "image error");
                return;
            }
        }

        /// <summary>
        /// Takes the last path segment after '/', then the text after its last '.'. For example,
        /// ".../a/clip.mp4" gives "mp4". A name without a dot comes back whole, and a query string
        /// stays attached, so "x.png?v=1" gives "png?v=1".
        /// </summary>
        public static string GetFileExtensionByUrl(string url)
        {
            var segments = url.Split('/');
            if (!segments.Any())
                return "";
            var fileName = segments[segments.Count() - 1];
            var parts = fileName.Split('.');
            if (!parts.Any())
                return "";
            return parts[parts.Length - 1];
        }

        /// <summary>
        /// Returns the text between the "zip_mm" marker and the last four characters of the URL.
        /// For example, ".../zip_mmabc123.zip" gives "abc123". The result is empty when the marker
        /// is absent or sits at index 0. Fewer than four characters after the marker make Substring
        /// throw.
        /// </summary>
        public static string GetNoRepeatNameByUrl(string remoteUrl)
        {
            var name = "";
            var index = remoteUrl.IndexOf("zip_mm", StringComparison.Ordinal);
            if (index > 0)
            {
                var start = index + 6;
                name = remoteUrl.Substring(start, remoteUrl.Length - start - 4);
            }
            return name;
        }


        /// <summary>
        /// Pushes a work to another window as sub content type "40012". The author is the current
        /// account and the title is the localized push prefix plus the name. The stream flag is set
        /// only when isStreamFile is "1", and the extension comes from SourceFileRemotePath.
        /// Nothing is pushed when ownWind is null.
        /// </summary>
        public static void PushMicroVideo(ClassWorkItem pictureInfo, Window ownWind)
        {
            var resourceInfo = new ResourceInfo
            {
                SubContentType = "40012",
                AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                TypeInfo = new ResourceTypeInfo()
                {
                    FileExtension = GetFileExtensionByUrl(pictureInfo.SourceFileRemotePath),
                    TypeHot = AddinService.Enum.Resource.HotType.Reaource_NF_WorksFile,
                },
                Title = LanguageFactory.GetStringByKey("WorksLibrary_WorksPush") + pictureInfo.Name,
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = pictureInfo.isStreamFile == "1",
                    Uri = pictureInfo.StreamUrl,
                    RemoteUri = pictureInfo.SourceFileRemotePath
                }
            };
            if (ownWind != null)
            {
                var pushService = new PushService();
                pushService.PushResource(resourceInfo, ContextService.AddInDataCtx, ownWind, false);
            }
        }


        /// <summary>
        /// Same push built from a PictureInfo, using picUrl for the extension and remote URI and
        /// streamUrl as the stream URI.
        /// </summary>
        public static void PushMicroVideo(PictureInfo pictureInfo, Window ownWind)
        {
            var resourceInfo = new ResourceInfo
            {
                SubContentType = "40012",
                AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                TypeInfo = new ResourceTypeInfo()
                {
                    FileExtension = GetFileExtensionByUrl(pictureInfo.picUrl),
                    TypeHot = AddinService.Enum.Resource.HotType.Reaource_NF_WorksFile,
                },
                Title = LanguageFactory.GetStringByKey("WorksLibrary_WorksPush") + pictureInfo.Name,
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = pictureInfo.isStreamFile == "1",
                    Uri = pictureInfo.streamUrl,
                    RemoteUri = pictureInfo.picUrl
                }
            };
            if (ownWind != null)
            {
                var pushService = new PushService();
                pushService.PushResource(resourceInfo, ContextService.AddInDataCtx, ownWind, false);
            }
        }
        /// <summary>
        /// Same as PushMicroVideo except the sub content type is "40003".
        /// </summary>
        public static void PushWorks(ClassWorkItem pictureInfo, Window ownWind)
        {
            var resourceInfo = new ResourceInfo
            {
                SubContentType = "40003",
                AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                TypeInfo = new ResourceTypeInfo()
                {
                    FileExtension = GetFileExtensionByUrl(pictureInfo.SourceFileRemotePath),
                    TypeHot = AddinService.Enum.Resource.HotType.Reaource_NF_WorksFile,
                },
                Title = LanguageFactory.GetStringByKey("WorksLibrary_WorksPush") + pictureInfo.Name,
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = pictureInfo.isStreamFile == "1",
                    Uri = pictureInfo.StreamUrl,
                    RemoteUri = pictureInfo.SourceFileRemotePath
                }
            };
            if (ownWind != null)
            {
                var pushService = new PushService();
                pushService.PushResource(resourceInfo, ContextService.AddInDataCtx, ownWind, false);
            }
        }


        /// <summary>
        /// Unlike PushWorks for a ClassWorkItem, both the extension and RemoteUri come from
        /// SnapshotUrl instead of the source file path.
        /// </summary>
        public static void PushPicturesFile(ClassWorkItem pictureInfo, Window ownWind)
        {
            var resourceInfo = new ResourceInfo
            {
                SubContentType = "40003",
                AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                TypeInfo = new ResourceTypeInfo()
                {
                    FileExtension = GetFileExtensionByUrl(pictureInfo.SnapshotUrl),
                    TypeHot = AddinService.Enum.Resource.HotType.Reaource_NF_WorksFile,
                },
                Title = LanguageFactory.GetStringByKey("WorksLibrary_WorksPush") + pictureInfo.Name,
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = pictureInfo.isStreamFile == "1",
                    Uri = pictureInfo.StreamUrl,
                    RemoteUri = pictureInfo.SnapshotUrl
                }
            };
            if (ownWind != null)
            {
                var pushService = new PushService();
                pushService.PushResource(resourceInfo, ContextService.AddInDataCtx, ownWind, false);
            }
        }
        /// <summary>
        /// This PictureInfo overload takes the extension and remote URI from SnapshotUrl, as
        /// PushPicturesFile does, rather than from picUrl.
        /// </summary>
        public static void PushWorks(PictureInfo pictureInfo, Window ownWind)
        {
            var resourceInfo = new ResourceInfo
            {
                SubContentType = "40003",
                AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                TypeInfo = new ResourceTypeInfo()
                {
                    FileExtension = GetFileExtensionByUrl(pictureInfo.SnapshotUrl),
                    TypeHot = AddinService.Enum.Resource.HotType.Reaource_NF_WorksFile,
                },
                Title = LanguageFactory.GetStringByKey("WorksLibrary_WorksPush") + pictureInfo.Name,
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = pictureInfo.isStreamFile == "1",
                    Uri = pictureInfo.streamUrl,
                    RemoteUri = pictureInfo.SnapshotUrl
                }
            };
            if (ownWind != null)
            {
                var pushService = new PushService();
                pushService.PushResource(resourceInfo, ContextService.AddInDataCtx, ownWind, false);
            }
        }

        /// <summary>
        /// Sends a mind map with its Id, sub content type "70003", the mind-manager hot type and no
        /// file extension. It goes through PlayerFactory's push service and passes ownWind through
        /// unchecked, while the other push helpers skip a null window.
        /// </summary>
        public static void PushMindMap(ClassWorkItem pictureInfo, Window ownWind)
        {
            var resourceInfo = new ResourceInfo
            {
                Id = pictureInfo.Id,
                SubContentType = "70003",
                AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                TypeInfo = new ResourceTypeInfo()
                {
                    TypeHot = AddinService.Enum.Resource.HotType.MindManager_NF_File,
                },
                Title = LanguageFactory.GetStringByKey("WorksLibrary_WorksPush") + pictureInfo.Name,
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = pictureInfo.isStreamFile == "1",
                    Uri = pictureInfo.StreamUrl,
                    RemoteUri = pictureInfo.SnapshotUrl
                }
            };
            PlayerFactory.GetResourcePushService().PushResource(resourceInfo, ownWind, false);
        }

        /// <summary>
        /// PictureInfo form of PushMindMap, taking Id from picId and the stream URI from streamUrl.
        /// </summary>
        public static void PushMindMap(PictureInfo pictureInfo, Window ownWind)
        {
            var resourceInfo = new ResourceInfo
            {
                Id = pictureInfo.picId,
                SubContentType = "70003",
                AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                TypeInfo = new ResourceTypeInfo()
                {
                    TypeHot = AddinService.Enum.Resource.HotType.MindManager_NF_File,
                },
                Title = LanguageFactory.GetStringByKey("WorksLibrary_WorksPush") + pictureInfo.Name,
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = pictureInfo.isStreamFile == "1",
                    Uri = pictureInfo.streamUrl,
                    RemoteUri = pictureInfo.SnapshotUrl
                }
            };
            PlayerFactory.GetResourcePushService().PushResource(resourceInfo, ownWind, false);
        }

        /// <summary>
        /// Changes a work's recommend state on the server. A null or empty type returns false with
        /// an empty msg and makes no call. Otherwise it returns the service's success flag, and msg
        /// is the message the service hands back. resourceType defaults to "1".
        /// </summary>
        public static bool ModifyPictureRecommend(string picId,string type,out string msg ,string resourceType="1")
        {
             msg =  "";
            if (string.IsNullOrEmpty(type))
                return false;
            var request = new ModifyPictureRecommendReq();
            request.picId = picId;
            request.resourceType = resourceType;
            request.type = type;
            IService<ModifyPictureRecommendReq, ModifyPictureRecommendResp> service =
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyPictureRecommendReq, ModifyPictureRecommendResp>();
            ModifyPictureRecommendResp resp;
            return service.GetJsonData(request, out resp,out msg, true);
        }


        /// <summary>
        /// Converts a work record into a ResultPicList. resultPicType starts at "1", and fileType
        /// is set by type: "3" gives mp4, "2" gives zip_mm with resultPicType "7", "5" gives mp3,
        /// "6" goes by extension, and any other type gives jpg.
        /// </summary>
        public static ResultPicList CoverterPicToResult(PictureInfo pic)
        {
            var format = FileUtils.GetFileExtNonePoint(pic.picUrl);
            var result = new ResultPicList();
            result.resultPicName = pic.picName;
            result.createUserId = pic.creatorId;
            result.createUserName = pic.creatorName;
            result.fileId = pic.picId;
            result.resultPicType = "1";
            if (pic.resourceType == "3")
                result.fileType = "mp4";
            else if(pic.resourceType=="2")
            {
                result.fileType = "zip_mm";
                result.resultPicType = "7";
            }
            else if(pic.resourceType == "5")
            {
                result.fileType = "mp3";
            }
            else if(pic.resourceType == "6")
            {
                // Within type "6", the doc, xls and ppt families set resultPicType "6" and txt
                // sets "3". pdf and unknown extensions keep "1", and unknown extensions are
                // recorded as "doc".
                switch (format.ToLower())
                {
                    case "doc":
                    case "docx":
                        result.fileType = "doc";
                        result.resultPicType = "6";
                      break ;
                    case "xls":
                    case "xlsx":
                        result.fileType = "xls";
                        result.resultPicType = "6";
                        break;
                    case "ppt":
                    case "pptx":
                        result.fileType = "ppt";
                        result.resultPicType = "6";
                        break;
                    case "txt":
                        result.fileType = "txt";
                        result.resultPicType = "3";
                        break;
                    case "pdf":
                        result.fileType = "pdf";
                        break;
                    default:
                        result.fileType = "doc";
                        break;

                }

            }
              
            else
                result.fileType = "jpg";
            // A picUrl that contains "zip" but not "zip_mm" uses the snapshot URL as fileUrl.
            // Every other picUrl is used as is, a null one included. For example, ".../pack.zip"
            // gives snapshotUrl, while ".../zip_mm1.zip" gives picUrl.
            if (pic.picUrl != null && pic.picUrl.Contains("zip") && !pic.picUrl.Contains("zip_mm"))
                result.fileUrl = pic.snapshotUrl;
            else result.fileUrl = pic.picUrl;
            result.snapshotPath = pic.snapshotUrl;
            return result;
        }

        /// <summary>
        /// Copies the catalog fields of a catalog tile, such as one DataDeal builds, into a
        /// ClassGalleryLevelInfo whose Id is taken from CatalogId.
        /// </summary>
        public static ClassGalleryLevelInfo ClassWorkToCatalog(ClassWorkItem wModel)
        {
            var result = new ClassGalleryLevelInfo(null);
            result.Name = wModel.Name;
            result.Id = wModel.CatalogId;
            result.isDefault = wModel.isDefault;
            result.ParentCatalogid = wModel.ParentCatalogId;
            result.CatalogType = wModel.CatalogType;
            return result;

        }

        /// <summary>
        /// 将 不同的DataType 格式的日期 转为开始范围值
        /// </summary>
        /// <param name="dateType"></param>
        /// <returns></returns>
        public static string GetDataTypeStartTimes(GetDataDateType dateType)
        {
            // The result has the form "yyyy-MM-dd HH:mm:ss" and is based on the date from the
            // system time service. It is empty when the service is null, for 全部, for any enum
            // value without a case, or when anything throws.
            string startDateTime = "";
            ISystemTimeService sysService = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService();
            if (null == sysService)
            {
                return string.Empty;
            }

            try
            {
                DateTime date = sysService.GetNow().Date;
                switch (dateType)
                {
                    case GetDataDateType.最近7天:
                        // Going back six days plus today covers seven calendar days starting at
                        // midnight.
                        startDateTime = date.AddDays(-6).ToString("yyyy-MM-dd") + " 00:00:00";
                        break;
                    case GetDataDateType.今天:
                        // The bound is the last second of the previous day, which sits just before
                        // today's midnight.
                        startDateTime = date.AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59"; 
                        break;
                    case GetDataDateType.一月内:
                        // AddMonths keeps the day number, and clamps it to the end of a shorter
                        // month.
                        startDateTime = date.AddMonths(-1).ToString("yyyy-MM-dd") + " 00:00:00"; 
                        break;
                    case GetDataDateType.本周内:
                        // DayOfWeek counts Sunday as 0, so Sunday is mapped to 6 days after
                        // Monday. Other days subtract 1; for example, Wednesday (3) steps back 2
                        // days to Monday.
                        var daysSinceMonday = date.DayOfWeek == DayOfWeek.Sunday ? 6 : (int)date.DayOfWeek - 1;
                        startDateTime = date.AddDays(-daysSinceMonday).ToString("yyyy-MM-dd") + " 00:00:00"; 
                        break;
                    case GetDataDateType.本月内:
                        // Steps back Day - 1 days to day 1 of the month; for example, on day 15 it
                        // goes back 14 days.
                        startDateTime = date.AddDays(-(date.Day-1)).ToString("yyyy-MM-dd") + " 00:00:00";
                        break;
                    case GetDataDateType.全部:
                        startDateTime = "";
                        break;
                   
                }
            }
            catch (Exception)
            {
                startDateTime = "";
            }
            return startDateTime;
        }


        /// <summary>
        /// Maps a file extension to a type code without regard to case: mp4/mov/flv/avi give "3",
        /// jpg/png/gif give "4", mp3/aac/wav/wma give "5", and documents and zip give "6". Null,
        /// empty or unlisted extensions fall through to "4".
        /// </summary>
        public static string SuffixGetResourceType(string fileformat)
        {
           
                    if (!string.IsNullOrEmpty(fileformat))
                    {
                        switch (fileformat.ToLower())
                        {
                            case "mp4":
                            case "mov":
                            case "flv":
                            case "avi":
                                return  "3";
                            case "jpg":
                            case "png":
                            case "gif":
                                return  "4";
                            case "mp3":
                            case "aac":
                            case "wav":
                            case "wma":
                                return  "5";
                            case "doc":
                            case "docx":
                            case "ppt":
                            case "pptx":
                            case "xls":
                            case "xlsx":
                            case "txt":
                            case "pdf":
                            case "zip":
                                return  "6";



                        }
                    }

            return "4";
            

        }


        /// <summary>
        /// 获取视频资源缩略图本地地址
        /// </summary>
        /// <param name="file">文件</param>
        /// <returns></returns>
        public static string GetVideoSnapshot(string file)
        {
            var ff = new FFmpegUtils(file);
            double total = ff.Duration.TotalSeconds;
            // Takes the frame at one second, or at the very end for a clip shorter than that; for
            // example, a 0.4 s clip is captured at 0.4 s.
            double snapshotTime = total >= 1 ? 1 : total;
            TimeSpan position = TimeSpan.FromSeconds(snapshotTime);

            string snapshotFile;
            using (var image = ff.GetSnapshot(position))
            {
                // A new GUID name under the application's temp folder keeps repeated calls from
                // overwriting each other. The returned file is not deleted here, so the caller
                // owns it.
                snapshotFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory + "temp\\", Guid.NewGuid() + ".png");
                image.Save(snapshotFile, System.Drawing.Imaging.ImageFormat.Png);
            }


            return snapshotFile;
        }

        /// <summary>
        ///将作品库的作为model转换为 班级相册作品model
        /// </summary>
        /// <param name="currentSelectPicture">作品库作品Model</param>
        /// <returns></returns>
        public static Catalog2Picture PictureInfoToCatalog2Picture(PictureInfo currentSelectPicture)
        {
            Catalog2Picture catalog2Picture = new Catalog2Picture(); 
            catalog2Picture.catalogId = currentSelectPicture.catalogId;
            catalog2Picture.picId = currentSelectPicture.picId;
            catalog2Picture.picName = currentSelectPicture.picName;
            catalog2Picture.resourceType = currentSelectPicture.resourceType;
            return catalog2Picture;
        }
        /// <summary>
        ///将班级相册的model转换成班级相册作品model
        /// </summary>
        /// <param name="work">班级相册model</param>
        /// <returns></returns>
        public static Catalog2Picture ClassWorkItemToCatalog2Picture(ClassWorkItem work)
        {
            Catalog2Picture catalog2Picture = new Catalog2Picture();
            catalog2Picture.catalogId = work.CatalogId;
            catalog2Picture.catalogName = work.CatalogName;
            // picId comes from RemoteId, which DataDeal fills with the server picId.
            catalog2Picture.picId = work.RemoteId;
            catalog2Picture.picName = work.Name;
            catalog2Picture.resourceType = work.resourceType;
            return catalog2Picture;
        }

        /// <summary>
        /// 计算当前资源的位置
        /// </summary>
        /// <param name="classWorksList">当前所有作品</param>
        /// <param name="pic">当前点击的作品</param>
        /// <returns></returns>
        public static int CalcWorkInWorksIndex(ObservableCollection<ClassWorkItem> classWorksList, ClassWorkItem pic,string pageSize)
        {
            int pageindex = 1;
            int empCountInCurrPage = 1;
            foreach (var curPicItem in classWorksList)
            {
                if (curPicItem.IsCatalog)
                {
                    continue;
                }
                if ((curPicItem).Equals(pic))
                {
                    break;
                }
                // After k works before pic, the counter holds k + 1. When it exceeds pageSize it
                // resets and the page advances; for example, with pageSize "10" the 11th work
                // lands on page 2.
                empCountInCurrPage = ++empCountInCurrPage;
                if (empCountInCurrPage > StringUtils.ToInt(pageSize))
                {
                    empCountInCurrPage = 1;
                    pageindex = ++pageindex;
                }
            }
            return pageindex;
        }
    }
}
