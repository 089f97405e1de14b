/*
 * Request for getResourceForTheme: resources of one type under a theme, filtered by name and paged
 * by start and count.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.ResourceOperate.getResourceForTheme
{
    [Portal(ProtalName = "getResourceForTheme")]
    public class GetResourceForThemeReq:IReqBase
    {
        /// <summary>
        /// 资源类型
        /// </summary>
        public string resourceType
        {
            get { return _resourceType; }
            set { _resourceType = value; }
        }

          /// <summary>
          /// resourceType defaults to "3" through this field, so a request that never sets it still
          /// sends that value. Assigning null sends null.
          /// </summary>
          private string _resourceType = "3";
        
        /// <summary>
        /// 主题ID
        /// </summary>
        public string themeId { get; set; }
       
        /// <summary>
        /// 资源模糊查询对象名称
        /// </summary>
        public string resourceObjectName { get; set; }
        
        /// <summary>
        /// 请求起始
        /// </summary>
        public int start { get; set; }
        
        /// <summary>
        /// 请求长度
        /// </summary>
        public int count { get; set; }
       }
    
}
