/*
 * Rewrites rich-text HTML inside deserialized request and response models so that every image it
 * refers to is downloaded into a local cache, and the image tag then points at a local address
 * built from the image's MD5. Filter and FilterReq act only when the model type's PortalAttribute
 * reports IsContainRichText. They deserialize the JSON, take a resource id and sub-content type
 * from the model or the reply, and pass the object to InternalFilter. InternalFilter walks public
 * properties by reflection, descending into collections and nested objects, and sends strings
 * marked with RichTextAttribute through DownImagFromHtml and DownImage. Only the request path
 * writes the downloaded files to the cache database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Media;
using AddinService.Model;
using AddinService.Model.BusinessFramework;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.Language;
using RalmeNix.BusinessFramework.Local.Cache.Internal;
using RalmeNix.DBCommon.Resource;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using MelroRex.LaunchUtils;
using RalmeNixLogType = MelroRex.LaunchUtils.Log.LogType;

namespace RalmeNix.BusinessFramework.Filter
{
    internal class RichTextFilter
    {
        private static string _richTextImageCachePath;
        /// <summary>
        /// Built on first read from the application base directory plus the dataPath and
        /// resourcePath system parameters, joined without separators, and then cached; an empty
        /// result is rebuilt on every read.
        /// </summary>
        private static string RichTextImageCachePath
        {
            get
            {
                if (string.IsNullOrEmpty(_richTextImageCachePath))
                {
                    _richTextImageCachePath = AppDomain.CurrentDomain.BaseDirectory + SystemConstValueBiz.ReadSystemParam("dataPath") +
                                              SystemConstValueBiz.ReadSystemParam("resourcePath");
                }
                return _richTextImageCachePath;
            }
        }

        /// <summary>
        /// Returns null both for empty JSON and for response types without rich text, so a null
        /// result means the reply was not rewritten.
        /// </summary>
        internal static IRespBase Filter<TResp>(string returnJson) where TResp : IRespBase
        {
            if (string.IsNullOrEmpty(returnJson))
            {
                return null;
            }
            var portalAttribute = PortalAttribute.GetCachePropertyName(typeof(TResp));
            if (portalAttribute != null && portalAttribute.IsContainRichText)
            {
                var model = JsonConvertUtils.JsonToObject<TResp>(returnJson);
                //得到资源Id
                var resourceCache = new ResourceCache();
                // Only the first resource key found in the model supplies resourceId and
                // subContentType; if there is none, both stay null.
                var resourCacheInterfaceResKeys = resourceCache.GetResourceCaches<IResourceKey>(model, portalAttribute);
                var resourceId = resourCacheInterfaceResKeys != null && resourCacheInterfaceResKeys.Count > 0 && resourCacheInterfaceResKeys[0] != null
                    ? resourCacheInterfaceResKeys[0].resourcesId
                    : null;
                var subContentType = resourCacheInterfaceResKeys != null && resourCacheInterfaceResKeys.Count > 0 && resourCacheInterfaceResKeys[0] != null
                    ? resourCacheInterfaceResKeys[0].subContentType
                    : null;
                try
                {
                    return InternalFilter(model, resourceId, subContentType, false) as IRespBase;
                }
                catch (Exception exception)
                {
                    // InternalFilter changes the model in place, so after a failure the returned
                    // model may already hold some rewritten strings.
                    Log.Write(RalmeNixLogType.Error, returnJson, "InternalFilter 失败" + exception.StackTrace);
                    return model;
                }
            }
            return null;
        }

        /// <summary>
        /// For requests, the resource id comes from the reply rather than the request: it is the
        /// first id in AfterSyncIdList when the reply is an ISyncResp, otherwise null.
        /// </summary>
        internal static IReqBase FilterReq<TReq, TResp>(string reqJson, TResp resp) where TReq : IReqBase
        {
            if (string.IsNullOrEmpty(reqJson))
            {
                return null;
            }
            var portalAttribute = PortalAttribute.GetCachePropertyName(typeof(TReq));
            
            if (portalAttribute != null && portalAttribute.IsContainRichText)
            {
                var model = JsonConvertUtils.JsonToObject<TReq>(reqJson);
                var req = resp as ISyncResp;
                var resourceId =req != null && req.AfterSyncIdList != null && req.AfterSyncIdList.Count > 0 ?req.AfterSyncIdList[0]:null;
                var subContentType = req?.SubContent;

                try
                {
                    // Passing isReq as true makes DownImage store cache records for the downloaded
                    // images.
                    return InternalFilter(model, resourceId, subContentType, true) as IReqBase;
                }
                catch (Exception exception)
                {
                    Log.Write(RalmeNixLogType.Error, reqJson, "InternalFilter 失败" + exception.StackTrace);
                    return model;
                }
                
            }
            return null;
        }

        /// <summary>
        /// 内部过滤子富文本
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private static object InternalFilter(object model, string resourceId, string subContentType, bool isReq)
        {
            if (model == null)
            {
                return null;
            }
            // Primitive properties match no case and are skipped; the same object is returned,
            // changed in place.
            foreach (var propertyInfo in model.GetType().GetProperties())
            {
                var propertyType = GetPropertyType(propertyInfo, model);
                switch (propertyType)
                {
                    case PropertyType.Enumerable:
                        if (IsRichIgnore(propertyInfo))
                        {
                            continue;
                        }
                        var enumerable = CheckEnumerable(propertyInfo, model);
                        if (enumerable == null)
                        {
                            continue;
                        }
                        foreach (var enumerableValue in enumerable)
                        {
                            // Each element is filtered recursively with the same resource id;
                            // string elements are not rewritten, because a string's own properties
                            // classify as primitive.
                            InternalFilter(enumerableValue, resourceId, subContentType, isReq);
                        }
                        break;
                    case PropertyType.Custom:
                        if (IsRichIgnore(propertyInfo))
                        {
                            continue;
                        }
                        var value = propertyInfo.GetValue(model, null);
                        // SolidColorBrush values and value types are not descended into.
                        if (value == null || value.GetType() == typeof(SolidColorBrush) || value.GetType().IsValueType)
                        {
                            continue;
                        }
                        InternalFilter(value, resourceId, subContentType, isReq);
                        break;
                    case PropertyType.String:
                        if (IsRichText(propertyInfo))
                        {
                            // The rewritten HTML replaces the property value; a null value is left
                            // as null.
                            var oldValue = propertyInfo.GetValue(model, null);
                            if (oldValue != null)
                            {
                                var result = DownImagFromHtml(oldValue.ToString(), RichTextImageCachePath, resourceId,
                                    subContentType, isReq);
                                propertyInfo.SetValue(model, result, null);
                            }
                        }
                        break;
                }
            }
            return model;
        }

        private static bool IsRichText(PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
            {
                return false;
            }
            // Only the first RichTextAttribute declared directly on the property decides (inherit
            // is false); with no attribute, the property is not rich text.
            var attributes = (RichTextAttribute[])propertyInfo.GetCustomAttributes(typeof(RichTextAttribute), false);
            if (attributes.Length > 0)
            {
                if (attributes[0] != null)
                {
                    return attributes[0].IsRichText;
                }
            }
            return false;
        }

        private static bool IsRichIgnore(PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
            {
                return false;
            }
            // Uses the same rule as IsRichText: only the first directly declared
            // IgnoreRichTextAttribute counts, and its IsIgnore flag is returned.
            var attributes = (IgnoreRichTextAttribute[])propertyInfo.GetCustomAttributes(typeof(IgnoreRichTextAttribute), false);
            if (attributes.Length > 0)
            {
                if (attributes[0] != null)
                {
                    return attributes[0].IsIgnore;
                }
            }
            return false;
        }

        #region 检查元素原始类型

        private static bool IsPrimitive(Type type)
        {
            return type.IsPrimitive;
        }

        private static bool IsString(Type type)
        {
            return type == typeof(string);
        }

        private static IEnumerable CheckEnumerable(PropertyInfo propertyInfo, object model)
        {
            if (propertyInfo == null || model == null)
            {
                return null;
            }
            // The interface is looked up by full name on the declared type, and the value is read
            // only when that interface is present.
            return propertyInfo.PropertyType.GetInterface("System.Collections.IEnumerable") != null ? propertyInfo.GetValue(model, null) as IEnumerable : null;
        }

        private static PropertyType GetPropertyType(PropertyInfo propertyInfo, object model)
        {
            if (IsPrimitive(propertyInfo.PropertyType))
            {
                return PropertyType.Primitive;
            }
            if (IsString(propertyInfo.PropertyType))
            {
                return PropertyType.String;
            }
            // Classification uses the current value: a collection-typed property that holds null
            // becomes Custom here, and the Custom branch then skips it because the value is null.
            return CheckEnumerable(propertyInfo, model) != null ? PropertyType.Enumerable : PropertyType.Custom;
        }

        /// <summary>
        /// InternalFilter skips Primitive, checks String for rich text, visits each element of
        /// Enumerable and descends into Custom.
        /// </summary>
        internal enum PropertyType
        {
            Primitive,
            String,
            Enumerable,
            Custom
        }

        #endregion

        #region 下载图片

        /// <summary>
        /// 下载图片并且替换
        /// </summary>
        /// <param name="content"></param>
        /// <param name="tempPath"></param>
        /// <param name="resourceId"></param>
        /// <param name="subContentType"></param>
        /// <param name="isReq"></param>
        /// <returns></returns>
        private static string DownImagFromHtml(string content, string tempPath, string resourceId, string subContentType, bool isReq)
        {
            // Content without "<img" is returned unchanged, so plain strings skip all download
            // work.
            if (string.IsNullOrEmpty(content) || !content.Contains("<img"))
            {
                return content;
            }
            var old = content;
            if (content.IndexOf("file:///", 0, StringComparison.Ordinal) > 0)
            {
                content = content.Replace("file:///", "");
            }
            try
            {
                // Each ImageModel returned carries an OldImageTag that is later matched and
                // replaced in the content.
                var lists = RichTextBiz.GetImages(content, true);
                if (lists != null && lists.Count > 0)
                {
                    var orList = new List<ImageModel>();
                    foreach (var item in lists)
                    {
                        // Images whose source ends in "/orone.png" are taken out of the list, so
                        // they are neither downloaded nor rewritten.
                        if (item.Src.EndsWith("/orone.png"))
                        {
                            orList.Add(item);
                        }
                    }
                    if (orList.Count > 0)
                    {
                        foreach (var item in orList)
                        {
                            lists.Remove(item);
                        }
                    }
                }
                var imagLists = DownImage(lists, tempPath, resourceId, subContentType, isReq);
                foreach (var imageModel in imagLists)
                {
                    // Each original tag is replaced by the tag built from the image model after
                    // DownImage has set its Src to the local address.
                    content = content.Replace(imageModel.OldImageTag, imageModel.ConvertImageMillimetreToPixel1());
                }
            }
            catch (Exception exception)
            {
                var exMsg = string.Format("图片下载失败{0}, {1} , {2}", old, content, exception.StackTrace);
                Log.Write(RalmeNixLogType.Error, exMsg);
                // The log receives the original and current content plus the stack trace, while
                // the caller gets only a localized retry message and no partially rewritten
                // content.
                throw new Exception(LanguageFactory.LanguageKeys.BusinessFramework_PictureTryAgain);
            }
            return content;
        }

        /// <summary>
        /// 下载图片
        /// </summary>
        /// <param name="list"></param>
        /// <param name="tempPath"></param>
        /// <param name="resourceId">资源Id，上传不穿</param>
        /// <param name="subContentType">富文本类型，常规题图片为2，上传不传</param>
        /// <param name="isReq"></param>
        /// <returns></returns>
        public static List<ImageModel> DownImage(List<ImageModel> list, string tempPath, string resourceId, string subContentType, bool isReq)
        {
            //图片缓存信息
            List<CacheFileInfo> cacheFileList = new List<CacheFileInfo>();
            // Images are processed in order, and the first failed download throws, so later images
            // in the list are not tried.
            for (int i = 0; i < list.Count; i++)
            {
                // issave is set on each image before its download is attempted.
                list[i].issave = true;
                var remotePath = list[i].Src;
                string oldFileAddress = remotePath;

                #region 第一步，判断是否有？如果有？需要将？删除掉
                if (remotePath.IndexOf('?') > -1)
                {
                    // Example: "pic/a.png?v=2" gives oldFileAddress "pic/a.png", so the same image
                    // with a different query string maps to the same MD5 and the same local
                    // address.
                    oldFileAddress = remotePath.Substring(0, remotePath.IndexOf('?'));
                }
                #endregion

                #region 第二步，转换服务器地址
                // remotePath keeps its query string and is turned into a full server address used
                // for the download itself.
                remotePath = ServerUriBiz.GetServerUriByRelativePathOrFileId(remotePath, null);
                #endregion

                #region 第三步，确定临时存放的地址
                var tempFilePath = tempPath.EndsWith("\\") ? tempPath + FileHelper.GetFileName(remotePath) : tempPath + "\\" + FileHelper.GetFileName(oldFileAddress);
                #endregion

                #region 第四步:计算MD5 如果是本地，并且去掉重定向
                // The redirect prefix is removed so that the MD5 is computed from the address
                // behind it.
                if (oldFileAddress.StartsWith(ServerUriBiz.DlsRedirectURL))
                {
                    oldFileAddress = oldFileAddress.Substring(ServerUriBiz.DlsRedirectURL.Length);
                }
                string md5;  
                // An address that is already a local cache address supplies its own MD5; any other
                // address is hashed.
                if (!LocalFileUtils.IsLocalFtp(oldFileAddress, out md5))
                {
                    md5 = StringUtils.ToMD5(oldFileAddress);
                }
                #endregion

                #region 第五步：下载文件
                try
                {
                    var downFileBiz = new DownFileBiz();
                    // A new Guid is passed for each image.
                    var retPath = downFileBiz.DownFileSync(remotePath, tempFilePath, md5, resourceId, subContentType, Guid.NewGuid().ToString(),isReq);
                    //添加缓存文件信息
                    var cacheFile = new CacheFileInfo()
                    {
                        Md5Code = md5,
                        RemotePath = remotePath,
                        LocalPath = retPath,
                        LastModifyTime = DateTime.Now,
                        Size = FileUtils.GetFileSizeByKb(tempFilePath).ToString()
                    };
                    cacheFileList.Add(cacheFile);
                }
                catch (Exception exception)
                {
                    var exMsg = string.Format("图片下载失败{0}, {1} , {2}", remotePath, tempFilePath, exception.StackTrace);
                    Log.Write(RalmeNixLogType.Error, exMsg);
                    throw new Exception(LanguageFactory.LanguageKeys.BusinessFramework_PictureTryAgain);
                }
                #endregion
                // Src becomes the local address built from the MD5, which is where the rewritten
                // tag will point.
                list[i].Src = LocalFileUtils.NewLocalFtp(md5);
            }
            // Replies are rewritten without writing cache records here; requests store all records
            // in one call, keyed by resourceId and subContentType.
            if (isReq)
            {
                //整体添加会数据库
                new CacheFileService().CacheFiles(resourceId, subContentType, cacheFileList);
            }
            return list;
        }


        #endregion
    }
}
