/*
 * Bindable picture item holding title, subtitle, creator, address, selection state and decode
 * size, alongside file, encryption and hot-point fields. The constructor gives each instance a
 * fresh GUID string as its identity, which the UniqueID setter can overwrite. Title, subtitle,
 * creator, address and selection raise a change notification on every set. Decode width and height
 * notify only when the value actually changes. The remaining auto properties raise nothing.
 */
using AddinService.Enum.Resource;
using RalmeNix.LaunchMVVM.Model;

namespace AddinService.Model.BusinessModel
{
    /// <summary>
    /// 图片信息
    /// 替换原有GroupedItemsVM中SampleDataItem
    /// </summary>
    public class PictureInfo : ModelBase
    {
        private string uniqueId;  //GUID 用来标识当前对象
        private string pictureTitle;  //图片标题（图片名称）
        private string pictureSecondTitle;   //图片标题
        private string pictureCreatorName;   //图片描述
        private string pictureUri; //图片 Uri
        private bool isSelected;   //是否选中
        
        /// <summary>
        /// Both decode sizes start at 100, so bindings read 100 until a caller assigns another
        /// size.
        /// </summary>
        private int _decodeWidth=100;
        private int _decodeHeight = 100;

        /// <summary>
        /// 图片信息
        /// 替换原有GroupedItemsVM中SampleDataItem
        /// </summary>
        public PictureInfo()
        {
            // A new GUID per instance keeps two pictures with equal titles distinct; the default
            // ToString format gives 36 characters with hyphens.
            this.uniqueId = System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// 唯一标识
        /// </summary>
        public string UniqueID
        {
            get { return this.uniqueId; }
            // There is no check here: an empty or duplicate value replaces the generated GUID, and
            // no change notification is raised.
            set { this.uniqueId = value; } 
        }

        /// <summary>
        /// 图片所处的顺序
        /// </summary>
        public int OrderID { get; set; }
        /// <summary>
        /// 图片标题
        /// </summary>
        public string PictureTitle
        {
            get
            {
                return pictureTitle;
            }
            set
            {
                this.pictureTitle = value;
                // The notification string must match PictureTitle exactly or bound views will not
                // refresh; the same pattern holds for the creator and address setters below.
                this.RaisePropertyChanged("PictureTitle");
            }
        }
        /// <summary>
        /// 副标题
        /// </summary>
        public string PicturnSecondTitle
        {
            get
            {
                return this.pictureSecondTitle;
            }
            set
            {
                this.pictureSecondTitle = value;
                // The notification string must stay identical to the property name
                // PicturnSecondTitle, or bound views will not refresh after a set.
                this.RaisePropertyChanged("PicturnSecondTitle");
            }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        public string PictureCreatorName
        {
            get
            {
                return this.pictureCreatorName;
            }
            set
            {
                this.pictureCreatorName = value;
                this.RaisePropertyChanged("PictureCreatorName");
            }
        }

        /// <summary>
        /// 网络地址
        /// </summary>
        public string PictureUri
        {
            get
            {
                return this.pictureUri;
            }
            set
            {
                pictureUri = value;
                this.RaisePropertyChanged("PictureUri");
            }
        }

        /// <summary>
        /// 图片是否下载完成
        /// </summary>
        public bool HasDownloaded { get; set; }

        /// <summary>
        /// 图片绑定图片宽度
        /// </summary>
        public int DecodeWidth 
        {
            get
            {
                return _decodeWidth;
            }

            set
            {
                // Equality guard: setting the current width again raises nothing, while
                // PictureTitle and the other plain setters notify even for an unchanged value.
                if (this._decodeWidth != value)
                {
                    this._decodeWidth = value;
                    this.RaisePropertyChanged("DecodeWidth");
                }
            }
        }

        /// <summary>
        /// 图片绑定图片高度
        /// </summary>
        public int DecodeHeight 
        {
            get
            {
                return _decodeHeight;
            }

            set
            {
                // Same guard as width; for example, setting 100 on a fresh instance raises no
                // event, while setting 200 raises one.
                if (this._decodeHeight != value)
                {
                    this._decodeHeight = value;
                    this.RaisePropertyChanged("DecodeHeight"); 
                }
            }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                // Selection notifies on every assignment, even when the value is unchanged.
                this.isSelected = value;
                this.RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// 流化播放地址
        /// </summary>
        public string RemoteUrl { get; set; }

        /// <summary>
        /// 加密状态
        /// </summary>
        public string EncryptStates { get; set; }

        /// <summary>
        ///  密钥
        /// </summary>
        public string ContentKey { get; set; }

        /// <summary>
        ///  内容ID
        /// </summary>
        public string ContentID { get; set; }

        /// <summary>
        /// 文件id
        /// </summary>
        public string FileID { get; set; }

        /// <summary>
        ///  文件格式
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// md5 编码
        /// </summary>
        public string Md5Code { get; set; }

        /// <summary>
        /// 教学内容排序编码
        /// </summary>
        public string ContentNo { get; set; }

        /// <summary>
        /// 内容二级标识
        /// </summary>
        public string SubContentType { get; set; }

        /// <summary>
        /// 热点类型
        /// </summary>
        public HotType HotType { get; set; }

        /// <summary>
        /// 资源信息
        /// </summary>
        public object ResouceInfo { get; set; }

        /// <summary>
        /// 附件信息
        /// </summary>
        public object AttachementInfo { get; set; }
    }
}
