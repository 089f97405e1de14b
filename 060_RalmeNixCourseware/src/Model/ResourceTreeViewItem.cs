using System.Collections.ObjectModel;
using System.Windows;

namespace RalmeNix.Courseware.Model
{
    /// <summary>
    /// 资源树节点：目录（catalogName，子节点 Resources）或资源（isResouce，tag 为服务端的资源对象）
    /// </summary>
    public class ResourceTreeViewItem
    {
        /// <summary>
        /// 是否为资源（否则为目录）
        /// </summary>
        public bool isResouce { get; set; }

        /// <summary>
        /// 服务端返回的原对象（StorageResource、StorageCatalog、resource、PresourceFormatContent）
        /// </summary>
        public object tag { get; set; }

        /// <summary>
        /// 排序号
        /// </summary>
        public int sortNo { get; set; }

        /// <summary>
        /// 树的深度
        /// </summary>
        public int TreeDepth { get; set; }

        /// <summary>
        /// 目录名称（含资源数）
        /// </summary>
        public string catalogName { get; set; }

        /// <summary>
        /// 子节点
        /// </summary>
        public ObservableCollection<ResourceTreeViewItem> Resources { get; set; }

        /// <summary>
        /// 节点可见性
        /// </summary>
        public Visibility visible { get; set; }

        public string storageResourceName { get; set; }

        public string contentType { get; set; }

        public string subContentType { get; set; }

        public string format { get; set; }

        public string FileSize { get; set; }

        public string LocalPath { get; set; }

        public string IsStreamFile { get; set; }

        /// <summary>
        /// 推送按钮可见性
        /// </summary>
        public Visibility PushEnabled { get; set; }

        public bool IsEnabled { get; set; }
    }
}
