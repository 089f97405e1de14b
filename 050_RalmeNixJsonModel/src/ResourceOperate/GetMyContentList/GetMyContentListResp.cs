using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM.ViewModel;
using System.Collections.ObjectModel;

namespace RalmeNix.JsonModel.ResourceOperate.GetMyContentList
{
    /// <summary>
    /// 按栏目ID查询内容资源列表 输出 资源列表
    /// </summary>
    [Portal(ProtalName = "getMyContentList")]
    public class GetMyContentListResp : IRespBase
    {
        /// <summary>
        /// 【资源列表】
        /// </summary>
        public List<PresourceFormatInfo> presourceFormatContents { get; set; }
        
        /// <summary>
        /// 【服务器返回信息】
        /// </summary>
        public ServerResult serverResult { get; set; }
        
        /// <summary>
        /// 【总记录数】
        /// </summary>
        public int totalRecord { get; set; }
    }

    /// <summary>
    /// One content entry, also a format group. The teaching-activity list and page number are
    /// client state used for paging.
    /// </summary>
    public class PresourceFormatInfo : ViewModelBase
    {
        /// <summary>
        /// 栏目ID
        /// </summary>
        public string catalogId { get; set; }
        
        /// <summary>
        /// 【是否精品】
        /// </summary>
        public bool isHighQuality { get; set; }
        
        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }
        
        /// <summary>
        /// 内容ID
        /// </summary>
        public string contentId { get; set; }
        
        /// <summary>
        /// 资源类型 菜单表ID
        /// </summary>
        public string contentType { get; set; }
        
        /// <summary>
        /// 发布日期
        /// </summary>
        public string publishDate { get; set; }
        
        /// <summary>
        /// 审批状态
        /// </summary>
        public string publishStatus { get; set; }
        
        /// <summary>
        /// 审批人
        /// </summary>
        public string publishUser { get; set; }
        
        /// <summary>
        /// 创建人ID
        /// </summary>
        public string createUserId { get; set; }
        
        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string createUserName { get; set; }

        /// <summary>
        /// 【资源格式】
        /// </summary>
        public string presourceFormat { get; set; }

        /// <summary>
        /// 【资源名称】
        /// </summary>
        public string presourceFormatName { get; set; }

        /// <summary>
        /// 【排序】
        /// </summary>
        public string sortNo { get; set; }

        /// <summary>
        /// Created on first read, so bindings never see null. Setting a new list raises a notice,
        /// but replacing it with null gives a fresh empty list on the next read.
        /// </summary>
        private ObservableCollection<OutdatedCourseRecord> _taskRecordList;
        /// <summary>
        /// 【教学活动列表】
        /// </summary>
        public ObservableCollection<OutdatedCourseRecord> TaskRecordList
        {
            get
            {
                return _taskRecordList ?? (_taskRecordList = new ObservableCollection<OutdatedCourseRecord>());
            }
            set { _taskRecordList = value; RaisePropertyChanged("TaskRecordList"); }
        }


        /// <summary>
        /// Pages start at 1. The value is raised on change so the pager view updates.
        /// </summary>
        private int _pageNum = 1;

        public int PageNum
        {
            get { return _pageNum; }
            set { _pageNum = value; RaisePropertyChanged("PageNum"); }
        }


    }

    /// <summary>
    /// 【教学资源】
    /// </summary>
    public class ResouceModel
    {
        /// <summary>
        /// 【栏目ID】
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 【点击次数】
        /// </summary>
        public string clickTimes { get; set; }

        /// <summary>
        /// 【主键ID】
        /// </summary>
        public string contentId { get; set; }

        /// <summary>
        /// 【内容密钥】
        /// </summary>
        public string contentKey { get; set; }

        /// <summary>
        /// 【编号】
        /// </summary>
        public string contentNo { get; set; }

        /// <summary>
        /// 【资源类型】
        /// </summary>
        public string contentType { get; set; }

        /// <summary>
        /// 【资源类型名称】
        /// </summary>
        public string contentTypeName { get; set; }

        /// <summary>
        /// 【创建人ID】
        /// </summary>
        public string createUserId { get; set; }

        /// <summary>
        /// 【创建人名称】
        /// </summary>
        public string createUserName { get; set; }

        /// <summary>
        /// 【描述】
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// 【下载次数】
        /// </summary>
        public string downTimes { get; set; }

        /// <summary>
        /// 【文件ID】
        /// </summary>
        public string fileId { get; set; }

        /// <summary>
        /// 【文件路径】
        /// </summary>
        public string filePath { get; set; }

        /// <summary>
        /// 【文件大小】
        /// </summary>
        public long fileSize { get; set; }

        /// <summary>
        /// 【文件格式】
        /// </summary>
        public string format { get; set; }

        /// <summary>
        /// 【文件是否加密】
        /// </summary>
        public string isEncrypt { get; set; }

        /// <summary>
        /// 【文件是否是流媒体】
        /// </summary>
        public string isStreamFile { get; set; }

        /// <summary>
        /// 【媒体格式名称】
        /// </summary>
        public string mediaformaName { get; set; }

        /// <summary>
        /// 【媒体格式】
        /// </summary>
        public string mediaformat { get; set; }

        /// <summary>
        /// 【资源名称】
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 【发布时间】
        /// </summary>
        public string publishDate { get; set; }

        /// <summary>
        /// 【发布状态】
        /// </summary>
        public string publishStatus { get; set; }

        /// <summary>
        /// 【发布人】
        /// </summary>
        public string publishUser { get; set; }

        /// <summary>
        /// 【引用次数】
        /// </summary>
        public string referTimes { get; set; }

        /// <summary>
        /// 【发布文件标记】
        /// </summary>
        public string shareRange { get; set; }

        /// <summary>
        /// 【发布文件名】
        /// </summary>
        public string shareRangeName { get; set; }

        /// <summary>
        /// 【原资源ID】
        /// </summary>
        public string sourceId { get; set; }

        /// <summary>
        /// 【状态】
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 【状态名称】
        /// </summary>
        public string statusName { get; set; }

        /// <summary>
        /// 【子内容类型】
        /// </summary>
        public string subContentType { get; set; }

        /// <summary>
        /// 【媒体子格式】
        /// </summary>
        public string subMediaFormat { get; set; }
    }
}
