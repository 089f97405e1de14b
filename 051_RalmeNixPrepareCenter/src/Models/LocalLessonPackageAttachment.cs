/*
 * Holds the data of one lesson package attachment and exposes a command that passes its parameter
 * to whichever IListOperates service the BussinessService weak reference points at. The data
 * properties are plain and raise no change notification, and the command is created once and
 * reused. If the service has been collected or does not implement IListOperates, executing the
 * command does nothing.
 */
using System;
using System.Windows;
using System.Windows.Input;
using AddinService.Interface.BusinessFramework;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.PrepareCenter.Language;

namespace RalmeNix.PrepareCenter.Models
{
    /// <summary>
    /// 本地学生学案附件
    /// </summary>
    public class LocalLessonPackageAttachment : ModelBase
    {
        #region 属性

        /// <summary>
        /// 负责数据处理的服务对象（处理收藏，编辑等命令应该是一样的）
        /// </summary>
        public WeakReference BussinessService { get; set; }


        /// <summary>
        /// 资源对象
        /// </summary>
        public object PrimaryObject { get; set; }

        /// <summary>
        /// 附件ID
        /// </summary>
        public string courseRecordId { get; set; }

        /// <summary>
        /// Backing field for contentId; the wrapper adds no notification, so it behaves like the
        /// auto-properties around it.
        /// </summary>
        private string _contentId;
        /// <summary>
        /// 当前统一格式：资源编号_版本号
        /// </summary>
        public string contentId
        {
            get { return _contentId; }
            set { _contentId = value; }
        }

        /// <summary>
        /// 附件名称
        /// </summary>
        public string courseRecordName { get; set; }

        /// <summary>
        /// 上传时间
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 附件文件MD5值
        /// </summary>
        public string fileMd5 { get; set; }

        /// <summary>
        /// 附件文件ID
        /// </summary>
        public string fileId { get; set; }

        /// <summary>
        /// 完整路径 （如：http://ip:port/png/20131212/xxx.png）
        /// </summary>
        public string filePath { get; set; }

        /// <summary>
        /// 格式
        /// </summary>
        public string format { get; set; }

        /// <summary>
        /// 学科ID
        /// </summary>
        public string subjectId { get; set; }

        /// <summary>
        /// 学科名称
        /// </summary>
        public string subjectName { get; set; }

        /// <summary>
        /// 是否加密 只有PPT用到，如果不加密返回0
        /// </summary>
        public string encryptStatus { get; set; }

        /// <summary>
        /// 解密key，只有PPT用到
        /// </summary>
        public string contentKey { get; set; }


        private ICommand _attachmentOperateCmd;
        /// <summary>
        /// 学案附件操作命令
        /// </summary>
        public ICommand AttachmentOperateCmd
        {
            get
            {
                // Created on first read and then reused, so every binding gets the same command
                // instance.
                return _attachmentOperateCmd ?? (_attachmentOperateCmd = new RelayCommand<object>(AttachmentOperateCmdExec));
            }
        }
        private void AttachmentOperateCmdExec(object obj)
        {
            // The service is resolved at execution time rather than cached, so the model never
            // holds a strong reference to it.
            IListOperates ioperate = GetBussinessService();
            if (ioperate != null)
            {
                ioperate.AttachmentOperate(obj);
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 获取业务服务对象
        /// </summary>
        /// <returns></returns>
        private IListOperates GetBussinessService()
        {
            // The WeakReference lets the service be collected while models still point at it; a
            // dead target, or one that is not IListOperates, gives null, because as does not
            // throw.
            if (BussinessService != null && BussinessService.Target != null)
            {
                return BussinessService.Target as IListOperates;
            }
            return null;
        }
        #endregion
    }
}
