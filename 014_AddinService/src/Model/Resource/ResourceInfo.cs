using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventHandler.Resource;
using MelroRex.LaunchUtils;
using System.Windows;

namespace AddinService.Model.Resource
{
    /// <summary>
    /// 媒体/资源 基类
    /// </summary>
    public class ResourceInfo
    {
        /// <summary>
        /// Defaults to All until something assigns Joint.
        /// </summary>
        ResourceJoint _joint = ResourceJoint.All;
        /// <summary>
        /// The owner window is held weakly, so a closed window can still be freed while this
        /// resource is alive.
        /// </summary>
        private WeakReferencePlus<Window> _refrense;
        /// <summary>
        /// 资源所属文件夹的Id
        /// </summary>
        public string FolderId { get; set; }

        /// <summary>
        /// 资源的扩展字段，用于备注，如在小黑板中，存储所在的层id
        /// </summary>
        public string ExtendKey { get; set; }

        /// <summary>
        /// 资源Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 第二行标题[主要用于练习题答案类的]
        /// </summary>
        public string SecondTitle { get; set; }

        /// <summary>
        /// 本hot内容作者Id
        /// </summary>
        public string AuthorId { get; set; }

        /// <summary>
        /// 本hot内容作者姓名
        /// </summary>
        public string AuthorName { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// EXTERIOR_RESOURCE：外部资源；SYSTEM_INFO：系统消息
        /// </summary>
        public string ResourceType { get; set; }


        /// <summary>
        /// 资源链接信息
        /// </summary>
        public ResourceUriInfo UriInfo { get; set; }

        /// <summary>
        /// 加密信息
        /// </summary>
        public ResourceEncryptInfo EncryptInfo { get; set; }

        /// <summary>
        /// 资源类型信息
        /// </summary>
        public ResourceTypeInfo TypeInfo { get; set; }

        /// <summary>
        /// 附加信息
        /// </summary>
        public ResourceAddInfo AddInfo { get; set; }

        /// <summary>
        /// 资源加载到播放器的哪个部分
        /// </summary>
        public ResourceJoint Joint { get { return _joint; } set { _joint = value; } }

        /// <summary>
        /// 资源详细信息
        /// </summary>
        public object ResourceDetails { get; set; }

        /// <summary>
        /// 资源显示类型
        /// </summary>
        public ResourceShowType ShowType { get; set; }


        /// <summary>
        /// Raised by Close with this resource as the sender; nothing happens when no handler is
        /// attached.
        /// </summary>
        public event CloseEventHandler CloseEvent;

        public virtual void Close()
        {
            // Copying to a local first means a handler removed on another thread cannot turn the
            // call into a null call.
            var handler = CloseEvent;
            if (handler != null) handler(this);
        }

        /// <summary>
        /// 资源使用环境 教师端 或者 学生端
        /// </summary>
        public ResourceEnvironment UsageEnvironment { get; set; }

        /// <summary>
        /// 资源创建的弹出窗口的父窗口
        /// </summary>
        public Window Owner
        {
            get
            {
                // Gives null when no owner was set or the window has been collected.
                return _refrense == null ? null : _refrense.Target;
            }
            set
            {
                _refrense = new WeakReferencePlus<Window>(value);
            }
        }

        /// <summary>
        /// 资源的优先级
        /// </summary>
        public ResourceLevel Level { get; set; }

        /// <summary>
        /// 影片类----开始播放时间节点
        /// </summary>
        public double StartTime { get; set; }
        /// <summary>
        /// 影片类----结束播放时间节点
        /// </summary>
        public double EndTime { get; set; }
        /// <summary>
        /// 资源的类型
        /// </summary>
        public string HotId { get; set; }
        /// <summary>
        /// 子资源的类型
        /// </summary>
        public string SubContentType { get; set; }

        /// <summary>
        /// 资源（资料库、素材库、作业库）是否与服务器同步
        /// </summary>
        public bool IsSynced { get { return _isSynced; } set { _isSynced = value; } }

        /// <summary>
        /// Starts as true; only an explicit false marks a resource as unsynced.
        /// </summary>
        private bool _isSynced = true;

        /// <summary>
        /// 获取键
        /// </summary>
        /// <param name="bRemote">是否推送资源，如果是推送资源则使用URI</param>
        /// <param name="pushId">推送资源Id</param>
        /// <returns></returns>
        public string GetKey(bool bRemote = false, string pushId = "")
        {
            // With bRemote true the remote URI is used, otherwise the local path; with no UriInfo,
            // uri is null.
            var uri = UriInfo == null ? null : bRemote ? UriInfo.RemoteUri : UriInfo.Uri;
            // No wins over Id. An empty No is not null, so it hides Id and the code falls back to
            // uri.
            var no = No ?? Id;
            var resourceId = (string.IsNullOrEmpty(no) ? uri : no);

            // pushId is used only when No, Id and the URI all come out empty.
            if (string.IsNullOrEmpty(resourceId) && !string.IsNullOrEmpty(pushId))
            {
                resourceId = pushId;
            }
            // TypeInfo must be set, or this line throws. The URI slot passes an empty string, so
            // only the id part tells resources of one type apart.
            return HotFormatUnionKey.GetKey(TypeInfo.TypeHot, TypeInfo.TypeFile, resourceId, "", ShowType);
        }
    }
}
