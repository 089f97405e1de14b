/*
 * Request for deleteMyContent carrying one content key, which implements IResourceKey through
 * resourcesId and subContentType. resourcesId is derived: book keys resolve to bookId and all
 * others to contentNo.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using MelroRex.LaunchUtils;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace RalmeNix.JsonModel.ResourceOperate.deleteMyContent
{
    /// <summary>
    /// Uses ResoureType All, unlike the add and update requests, which use Resource.
    /// </summary>
    [Portal(ProtalName = "deleteMyContent", IsNeedCache = true, SyncType = SyncType.Submit, ResoureType = InterfaceResoureType.All,
        OperateType = ResourceOperateType.Delete, CachePropertyName = "content")]
    public class DeleteMyContentReq:IReqBase
    {
        public content content { get; set; }
    }

    public class content : IResourceKey
    {
        /// <summary>
        /// 资源内容ID
        /// </summary>
        public string contentNo { get; set; }

        /// <summary>
        /// 更新目标表ID
        /// </summary>
        public string subContentType { get; set; }

        /// <summary>
        /// JsonIgnore keeps clientCode out of the JSON body.
        /// </summary>
        [JsonIgnore]
        public string clientCode { get; set; }

        /// <summary>
        /// 资源标题
        /// </summary>
        public string resourcesName { get; set; }

        /// <summary>
        /// 格式
        /// </summary>
        public string format { get; set; }

        /// <summary>
        /// 分享范围
        ///0-个人
        ///1-科组
        ///2-年级组
        ///3-学校
        ///4-本地服务器
        /// </summary>
        public string shareRange { get; set; }

        public string resourcesId
        {
            get
            {
                // When subContentType equals the Book string, the getter returns bookId. The
                // setter always writes contentNo, so for a book key the value written through
                // resourcesId is not the value read back.
                if (this.subContentType != EnumUtils.EnumToString(Public.Enum.SubContentTypeEnum.Book))
                {
                    return this.contentNo;
                }
                else
                {
                    return bookId;
                }
            }
            set
            {
                this.contentNo = value;
            }
        }

        public string bookId { get; set; }
    }
}
