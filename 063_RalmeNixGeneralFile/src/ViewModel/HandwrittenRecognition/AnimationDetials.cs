/*
 * Fetches and adapts the vocabulary animation for a handwritten-recognition word.
 * AnimationDetials.GetResourceInfo reads a resource Id of the form word_pinyin, asks the JSON data
 * service for that word's animation content and returns the response. NewWordZHTMLRespConverter
 * then turns such a response into a ResourceInfo: it picks one real file from the content and
 * derives the resource's type, encryption state and URIs from it. Both types carry the
 * HandwrittenRecognition hot type, which links them to the view model that builds the Id.
 */
using System;
using System.Linq;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.ResourceFlow.Component;
using RalmeNix.JsonModel.ResourceOperate.getNewWordZHTMLUrl;
using AddinService.Model.Resource;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.GeneralFile.Language;
using MelroRex.LaunchUtils;


namespace RalmeNix.GeneralFile.ViewModel.HandwrittenRecognition
{
    /// <summary>
    /// 词汇动画详情
    /// </summary>
    [ResourceContract(ShowType = ResourceShowType.Animation, TypeHot = HotType.HandwrittenRecognition)]
    public class AnimationDetials : IResourceDetails
    {
        #region Implementation of IResourceDetails
        /// <summary>
        /// 获取词汇动画详情
        /// </summary>
        /// <param name="resourceInfo"></param>
        /// <param name="resp"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool GetResourceInfo(AddinService.Model.Resource.ResourceInfo resourceInfo, out IRespBase resp, out string errorMessage)
        {
            resp = null;
            // The Id must split on '_' into exactly two parts, word first and pinyin second, as
            // OpenWordsAnimation builds it. For example, "字_zi" gives wordKey "字" and pinYin "zi".
            // An Id with no underscore, or with an extra one, fails here with the content-is-null
            // key.
            string[] array = resourceInfo.Id.Split('_');
            if (array.Count() != 2)
            {
                errorMessage = LanguageFactory.LanguageKeys.GeneralFile_ContentIsNull;
                return false;
            }
            IService<GetNewWordZHTMLUrlReq, GetNewWordZHTMLUrlResp> getNewWordZHTMLUrlService =
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetNewWordZHTMLUrlReq, GetNewWordZHTMLUrlResp>();

            GetNewWordZHTMLUrlReq getNewWordZHTMLUrlReq = new GetNewWordZHTMLUrlReq
            {
                pinYin = array[1],
                wordKey = array[0]
            };              
            GetNewWordZHTMLUrlResp getNewWordZHTMLUrlResp = new GetNewWordZHTMLUrlResp();
            // The service's success flag is returned only when content is present. Missing content
            // overwrites errorMessage and returns false, whatever the flag said.
            bool bo = getNewWordZHTMLUrlService.GetJsonData(getNewWordZHTMLUrlReq, out getNewWordZHTMLUrlResp, out errorMessage, true);
            if (getNewWordZHTMLUrlResp.content == null)
            {
                errorMessage = LanguageFactory.LanguageKeys.GeneralFile_ResultIsNull;
                return false;

            }
            resp = getNewWordZHTMLUrlResp;
            return bo;
        }
        #endregion
    }

    /// <summary>
    /// 词汇动画转换为资源信息
    /// </summary>
    public class NewWordZHTMLRespConverter : IResourceInfoConverter
    {
        #region Implementation of IDisposable

        public void Dispose() { }
        #endregion

        #region Implementation of IResourceInfoConverter

        public AddinService.Model.Resource.ResourceInfo Convert(object value)
        {
            // Any value other than a GetNewWordZHTMLUrlResp, including null, yields a null
            // ResourceInfo.
            var getNewWordZHTMLUrlResp = value as GetNewWordZHTMLUrlResp;
            if (getNewWordZHTMLUrlResp == null) return null;

            ContentFile localContentFile = null;

            // Only the first file whose type string equals RealFile is kept; later matches and
            // other file types are ignored. With no match, the resource gets an empty extension,
            // the Unknown format and no URIs or Md5Code.
            if (getNewWordZHTMLUrlResp.content.fileList != null)
            {
                foreach (var contentFile in getNewWordZHTMLUrlResp.content.fileList)
                {
                    if (contentFile != null && //null代表没有访问本地文件的权限
                        contentFile.type == JsonModel.Enum.FileTypeEnum.RealFile.EnumToString())
                    {
                        localContentFile = contentFile;
                        break;
                    }
                }
            }
            // For image formats, isStreamFile is overwritten with "0" here. IsStream and the URI
            // branch below compare that overwritten value with the Stream value.
            if (localContentFile != null && MelroRex.LaunchUtils.FileUtils.IsImage(localContentFile.format))
            {
                localContentFile.isStreamFile = "0";
            }

            var hotType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(getNewWordZHTMLUrlResp.content.subContentType.ToString(System.Globalization.CultureInfo.InvariantCulture));

            ResourceAddInfo addInfo = new ResourceAddInfo();

            var resourceInfo = new AddinService.Model.Resource.ResourceInfo()
            {
                AuthorId = getNewWordZHTMLUrlResp.content.publishUserId,
                Id = getNewWordZHTMLUrlResp.content.contentNo,
                AddInfo = addInfo,
            };
            // The encryption state is rebuilt from the content's encryptStatus, and the content
            // key is carried alongside it.
            resourceInfo.EncryptInfo = new ResourceEncryptInfo()
            {
                EncryptState = ResourceEncryptStatus.GetANewStatus(getNewWordZHTMLUrlResp.content.encryptStatus),
                ContentKey = getNewWordZHTMLUrlResp.content.contentKey
            };

            // The raw response stays attached as ResourceDetails, so its fields remain reachable
            // beyond those copied into ResourceInfo.
            resourceInfo.ResourceDetails = getNewWordZHTMLUrlResp;
            resourceInfo.Title = getNewWordZHTMLUrlResp.content.name;
            resourceInfo.TypeInfo = new ResourceTypeInfo()
            {
                FileExtension = localContentFile == null ? "" : localContentFile.format,
                TypeFile = localContentFile == null ? FormatType.Unknown : BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(localContentFile.format),
                TypeHot = HotType.HandwrittenRecognition,
            };
            ResourceUriInfo resourceUriInfo = new ResourceUriInfo
            {
                IsStream =
                    localContentFile != null && localContentFile.isStreamFile == JsonModel.Enum.StreamFileEnum.Stream.EnumToString()
            };
            if (localContentFile != null)
            {
                // A streamed file gets its Uri from streamUrl and its format type, and keeps the
                // server path of localPath as RemoteUri. Any other file uses that server path
                // directly as Uri. Md5Code is copied in both cases.
                if (localContentFile.isStreamFile == JsonModel.Enum.StreamFileEnum.Stream.EnumToString())
                {
                    FormatType formatType =
                        BusinessFactory.GetInstance()
                            .GetResourceTypeService()
                            .GetFormatTypeByExt(localContentFile.format);
                    resourceUriInfo.Uri = RalmeNix.BusinessCommon.ServerConfig.ServerUriService.GetStreamUri(string.Empty,
                        localContentFile.streamUrl, formatType);
                    resourceUriInfo.RemoteUri = RalmeNix.BusinessCommon.ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(
                        localContentFile.localPath, null);
                }
                else
                {
                    resourceUriInfo.Uri = RalmeNix.BusinessCommon.ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(
                        localContentFile.localPath, null);
                }
                resourceUriInfo.Md5Code = localContentFile.fileMd5;
            }
            resourceInfo.UriInfo = resourceUriInfo;
            return resourceInfo;
        }

        /// <summary>
        /// Reports the only input type that Convert turns into a ResourceInfo.
        /// </summary>
        public Type GetBeforeConvertType()
        {
            return typeof(GetNewWordZHTMLUrlResp);
        }
        #endregion
    }
}
