using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace RalmeNix.JsonModel.Paper.GetAutoGroup
{
    /// <summary>
    /// Same portal name as GetAutoGroupReq, which is how the request and response are paired.
    /// </summary>
    [Portal(ProtalName = "getAutoGroup")]
    public class GetAutoGroupResp:IRespBase
    {
        public GroupRecord groupRecord { get; set; }

        public ServerResult serverResult { get; set; }

    }
    /// <summary>
    /// Grouping record with bindable setting lists. It has a namesake in GetAutoGropResult, so the
    /// namespace must be spelled out when both are used.
    /// </summary>
    public class GroupRecord
    {
        public PaperInfo paperInfo { get; set; }
        /// <summary>
        /// 分组ID
        /// </summary>
        public string autoGroupId { get; set; }
        /// <summary>
        /// 分组名称
        /// </summary>
        public string autoGroupName { get; set; }
        /// <summary>
        /// 分组创建日期
        /// </summary>
        public string createTime { get; set; }
        /// <summary>
        /// 是否已经使用了分组，0：未使用，1：已使用
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 老师ID
        /// </summary>
        public string teacherId { get; set; }
        public string resourceCode { get; set; }
        public string resourceType { get; set; }
        /// <summary>
        /// An ObservableCollection, so the UI sees score bands as they are added or removed.
        /// </summary>
        public ObservableCollection<SettingInfo> settingList { get; set; }
    }

    public class PaperInfo
    {
        /// <summary>
        /// 题目数量
        /// </summary>
        public int questionCount { get; set; }
        /// <summary>
        /// 总分
        /// </summary>
        public double totalScore { get; set; }

        /// <summary>
        /// 知识点列表
        /// </summary>
        public List<Level> levelList { get; set; }
    }

    public class Level
    {
        /// <summary>
        /// 知识点名称
        /// </summary>
        public string levelName { get; set; }
        /// <summary>
        /// 知识点ID
        /// </summary>
        public string levelId { get; set; }

        /// <summary>
        /// 知识点题目数
        /// </summary>
        public string count { get; set; }
    }

    /// <summary>
    /// Score band from minScore to maxScore. Whether the ends are inclusive is decided by the
    /// server. Example: 60 to 79.
    /// </summary>
    public class SettingInfo
    {
        /// <summary>
        /// 分值段ID
        /// </summary>
        public string settingId { get; set; }

        /// <summary>
        /// 分值段名称
        /// </summary>
        public string settingName { get; set; }

        /// <summary>
        /// 排序号
        /// </summary>
        public int orderNo { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 最低分
        /// </summary>
        public int minScore { get; set; }

        /// <summary>
        /// 最高分
        /// </summary>
        public int maxScore { get; set; }
        /// <summary>
        /// 分值段中的资源列表对象
        /// </summary>
        public ObservableCollection<Resource> settingResourceList { get; set; }

    }
    /// <summary>
    /// A resource assigned to a score band. For file types, resourceId and resourceName hold the
    /// file name and path.
    /// </summary>
    public class Resource
    {
        /// <summary>
        /// 资源ID，如果资源类型是file,可以这里存储文件名
        /// </summary>
        public string resourceId { get; set; }

        /// <summary>
        /// 资源类型，subject:学科 classCurriculum:班本课 paper:试卷 textbookCourse:课本
        /// </summary>
        public string resourceType { get; set; }

        /// <summary>
        /// 资源名称，资源类型如果是file,可以这里存储文件路径
        /// </summary>
        public string resourceName { get; set; }

        /// <summary>
        /// 资源编码
        /// </summary>
        public string resourceNo { get; set; }
        
        /// <summary>
        /// 资源次序
        /// </summary>
        public int orderNo { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public string modifyTime { get; set; }

        /// <summary>
        /// 资源子类型
        /// </summary>
        public string subContentType { get; set; }

        /// <summary>
        /// 格式标识，1表示新的流式格式，2表示老格式
        /// </summary>
        public string format { get; set; }

        /// <summary>
        /// 流式课件的statekey，可以不填写
        /// </summary>
        public string contentKey { get; set; }

        /// <summary>
        /// 打包状态，0:解压中 1:已加密，可下载 2:已解压，可下载
        /// </summary>
        public string encryptStates { get; set; }

        /// <summary>
        /// 文件列表
        /// </summary>
        public List< File> fileList { get; set; }

    }

    /// <summary>
    /// Attachment of a resource. Its name clashes with System.IO.File, so use the namespace when
    /// both are in scope.
    /// </summary>
    public class File
    {
        /// <summary>
        /// 文件名称
        /// </summary>
        public string fileName { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string filePath { get; set; }

        /// <summary>
        /// 文件类型
        ///pic:图片
        ///zip:zip流式包
        ///pdf
        ///swf
        ///mp3
        ///txt
        ///mp4
        ///flv
        ///jpeg
        ///jpg
        ///tiff
        ///html
        ///tif
        ///bmp
        ///rgg
        ///png
        ///rst
        ///docx
        ///doc
        ///ppt
        ///pptx
        ///xlsx
        ///xls
        /// </summary>
        public string fileType { get; set; }

        /// <summary>
        /// 资源格式，0：普通资源；1：流式资源
        /// </summary>
        public string format { get; set; }

        /// <summary>
        /// 是否是流式文件，0：否，1：是
        /// </summary>
        public string isStreamFile { get; set; }

        /// <summary>
        /// json文件路径
        /// </summary>
        public string jsonPath { get; set; }

        /// <summary>
        /// word文件路径
        /// </summary>
        public string wordPath { get; set; }

        /// <summary>
        /// 排序号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public string modifyTime { get; set; }

    }
}
