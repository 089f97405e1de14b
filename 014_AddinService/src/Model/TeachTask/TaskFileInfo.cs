/*
 * A courseware file record that can be bound to views and passed as an IParameter. Each property
 * wraps a field, and its setter calls RaisePropertyChanged with the property's own name as a
 * string literal. AttachmentFileInfos and ClassList create empty collections on first read, so
 * their getters never return null. IsPicturePush starts true, and every other field starts at its
 * type's default.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace AddinService.Model.TeachTask
{
    /// <summary>
    /// 内部课件信息
    /// </summary>
    public class TaskFileInfo : ModelBase,IParameter
    {
        //内容id
        private string _contentId;
        /// <summary>
        /// 内容id
        /// </summary>
        public string ContentId
        {
            get { return _contentId; }
            set
            {
                _contentId = value;
                // The setter raises the notification on every assignment, even when the value has
                // not changed. The literal must match the property name exactly, because bindings
                // match by name.
                this.RaisePropertyChanged("ContentId");
            }
        }

        //正版编号
        private string _contentNo;
        /// <summary>
        /// 内容编号
        /// </summary>
        public string ContentNo
        {
            get { return _contentNo; }
            set
            {
                _contentNo = value;
                this.RaisePropertyChanged("ContentNo");
            }
        }

        //内容名称
        private string _contentName;
        /// <summary>
        /// 内容名称
        /// </summary>
        public string ContentName
        {
            get { return _contentName; }
            set
            {
                _contentName = value;
                this.RaisePropertyChanged("ContentName");
            }
        }

        //内容类型
        private string _contentType;
        /// <summary>
        /// 文件类型
        /// </summary>
        public string ContentType
        {
            get { return _contentType; }
            set
            {
                _contentType = value;
                this.RaisePropertyChanged("ContentType");
            }
        }

        //文件id
        public string _fileId;
        /// <summary>
        /// 文件id
        /// </summary>
        public string FileId
        {
            // _fileId and _fileName are public fields. Writing them directly changes the value
            // without raising FileId or FileName notifications; only the property setters notify.
            get { return _fileId; }
            set
            {
                _fileId = value;
                this.RaisePropertyChanged("FileId");
            }
        }

        //文件名称
        public string _fileName;
        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set
            {
                _fileName = value;
                this.RaisePropertyChanged("FileName");
            }
        }

        //文件格式
        private string _format;
        /// <summary>
        /// 文件格式
        /// </summary>
        public string Format
        {
            get { return _format; }
            set
            {
                _format = value;
                this.RaisePropertyChanged("Format");
            }
        }

        //xml文件的md5码
        private string _md5Code;
        /// <summary>
        /// 文件的md5码
        /// </summary>
        public string Md5Code
        {
            get { return _md5Code; }
            set
            {
                _md5Code = value;
                this.RaisePropertyChanged("Md5Code");
            }
        }

        //文件路径
        private string _fileUrl;
        /// <summary>
        /// 文件路径
        /// </summary>
        public string FileUrl
        {
            get { return _fileUrl; }
            set
            {
                _fileUrl = value;
                this.RaisePropertyChanged("FileUrl");
            }
        }
        ///<summary>
        /// 是否流媒体
        /// </summary>
        private bool _isStream;
        public bool IsStream
        {
            get { return _isStream; }
            set
            {
                _isStream = value;
                this.RaisePropertyChanged("IsStream");
            }
        }
        //资源是否加密
        private string _encryptStates;
        public string EncryptStates
        {
            get { return _encryptStates; }
            set
            {
                _encryptStates = value;
                this.RaisePropertyChanged("EncryptStates");
            }
        }
        //资源密匙
        private string _contentKey;
        public string ContentKey
        {
            get { return _contentKey; }
            set
            {
                _contentKey = value;
                this.RaisePropertyChanged("ContentKey");
            }
        }

        //内容子类型
        private string _subContentType;
        /// <summary>
        /// 中心课件的内容子类型（00——无子类型，01——ppt,02——搜图，03——图形标注）
        /// </summary>
        public string SubContentType
        {
            get { return _subContentType; }
            set
            {
                _subContentType = value;
                this.RaisePropertyChanged("SubContentType");
            }
        }

        // 资源的排序编号
        private int _resourceSortNumber;
        public int ResourceSortNumber
        {
            get { return _resourceSortNumber; }
            set
            {
                // A new instance has sort number 0 until a value is assigned.
                _resourceSortNumber = value;
                this.RaisePropertyChanged("ResourceSortNumber");
            }
        }

        ///<summary>
        /// 资源的部分 (提供给九宫格， 存储设置的页眉页脚信息)如果是其他格式的文件，则此属性存储标记，旧的逻辑中标记写在了FILED属性里，现在存储在此属性
        /// </summary>
        private string _resoucePart;

        public string ResourcePart
        {
            get { return _resoucePart; }
            set
            {
                _resoucePart = value;
                this.RaisePropertyChanged("ResourcePart");
            }
        }
        ///<summary>
        /// 文件的附件
        /// </summary>
        private List<TaskAttachmentFileInfo> _attachmentFileInfos;
        public List<TaskAttachmentFileInfo> AttachmentFileInfos
        {
            // If the field is null, the getter stores a new empty list and raises no notification.
            // Assigning null is allowed, and the next read replaces it with a fresh empty list.
            // Adding to or removing from the returned List raises nothing, because only replacing
            // the whole list goes through the setter.
            get { return _attachmentFileInfos ?? (_attachmentFileInfos = new List<TaskAttachmentFileInfo>()); }
            set
            {
                _attachmentFileInfos = value;
                this.RaisePropertyChanged("AttachmentFileInfos");
            }
        }

        //分班信息
        private ObservableCollection<ResourceClass> _classList;
        public ObservableCollection<ResourceClass> ClassList
        {
            // Unlike the attachment list, ObservableCollection raises its own collection-changed
            // events on Add or Remove. Views therefore see item changes, and replacing the
            // instance also raises ClassList. A null field is replaced silently, as in
            // AttachmentFileInfos.
            get { return _classList ?? (_classList = new ObservableCollection<ResourceClass>()); }
            set
            {
                _classList = value;
                this.RaisePropertyChanged("ClassList");
            }
        }

        //分班内容组中所属的班级Id
        private string _resourceGroupClassId;
        /// <summary>
        /// 分班内容组中所属的班级Id
        /// </summary> 
        public string ResourceGroupClassId
        {
            get { return _resourceGroupClassId; }
            set
            {
                _resourceGroupClassId = value;
                this.RaisePropertyChanged("ResourceGroupClassId");
            }
        }

        //分班内容组中所属的内容ID
        private string _resourceGroupId;
        /// <summary>
        /// 分班内容组中所属的内容ID
        /// </summary>  
        public string ResourceGroupId
        {
            get { return _resourceGroupId; }
            set
            {
                _resourceGroupId = value;
                this.RaisePropertyChanged("ResourceGroupId");
            }
        }

        //分班内容组类型（1——一般内容组，2——推送资源产生的内容组，3——互动batch内容组）
        private string _resourceGroupType;
        /// <summary>
        /// 分班内容组类型（1——一般内容组，2——推送资源产生的内容组）
        /// </summary> 
        public string RerourceGroupType
        {
            get { return _resourceGroupType; }
            set
            {
                _resourceGroupType = value;
                // The notification name is "RerourceGroupType", matching the property's spelling,
                // so bindings must use that exact spelling.
                this.RaisePropertyChanged("RerourceGroupType");
            }
        }

        ///<summary>
        /// 是否选中（课件发布）
        /// </summary> 
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // IsSelected and IsSlectedFlag use separate fields, so setting one never changes
                // the other.
                _isSelected = value;
                this.RaisePropertyChanged("IsSelected");
            }
        }

        private bool _isSlectedFlag;
        /// <summary>
        /// 用于检查推送的时候是否记录了被选中的项
        /// </summary>
        public bool IsSlectedFlag
        {
            get { return _isSlectedFlag; }
            set
            {
                _isSlectedFlag = value;
                this.RaisePropertyChanged("IsSlectedFlag");
            }
        }

        /// <summary>
        /// Because of this initializer, a new instance counts as a picture push until the value is
        /// set to false.
        /// </summary>
        private bool _isPicturePush = true;
        /// <summary>
        /// 是否图片推送(图片通过SOCKET推送下来了就是非图片推送)
        /// </summary>
        public bool IsPicturePush
        {
            get { return _isPicturePush; }
            set
            {
                _isPicturePush = value;
                this.RaisePropertyChanged("IsPicturePush");
            }
        }
    }
}
