/*
 * Response for getResourcesNumber: a count per resource type plus the server result. Both classes
 * are marked Serializable. resourceNum adds JSON-ignored properties that raise change
 * notifications for binding.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using Newtonsoft.Json;
using RalmeNix.LaunchMVVM.Model;
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.getResourcesNumber
{
    /// <summary>
    /// 按栏目、资源类型及内容分类查询各资源类型数量返回结果
    /// </summary>
    [Portal(ProtalName="getResourcesNumber")]
    [Serializable]
    public class GetResourcesNumberResp : IRespBase
    {
        /// <summary>
        /// 资源数量列表
        /// </summary>
        public List<resourceNum> resourceNumList { get; set; }

        /// <summary>
        /// 服务器返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }

        
    }

    /// <summary>
    /// 资源数量
    /// </summary>
    [Serializable]
    public class resourceNum:ModelBase
    {
        /// <summary>
        /// Selection state for binding. JsonIgnore keeps it out of the JSON.
        /// </summary>
        private bool _isChecked;
        /// <summary>
        /// 是否选中
        /// </summary>
        [JsonIgnore]
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                this.RaisePropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// 资源类型名称
        /// </summary>
        public string resourceTypeName { get; set; }
        /// <summary>
        /// num is the JSON field. Num wraps the same value and raises a Num change, so setting num
        /// directly notifies no one.
        /// </summary>
        public int num { get; set; }

        /// <summary>
        /// JsonIgnore stops Num from being written as a second field next to num.
        /// </summary>
        [JsonIgnore]
        public int Num
        {
            get { return num; }
            set
            {
                num = value;
                this.RaisePropertyChanged("Num");
            }
        }
        public string resourceType { get; set; }
    }
}
