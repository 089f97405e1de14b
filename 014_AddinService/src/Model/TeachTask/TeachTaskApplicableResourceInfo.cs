/*
 * Identifies one resource inside a resource group by a content id and a type string. Each setter
 * raises a change notification under the property's name.
 */
using AddinService.Enum.TeachTask;
using RalmeNix.LaunchMVVM.Model;

namespace AddinService.Model.TeachTask
{
    /// <summary>
    /// 教学任务资源组内资源信息类。
    /// </summary>
    public class TeachTaskApplicableResourceInfo : ModelBase
    {
        private string _contentId;
        /// <summary>
        /// The type is kept as free text; nothing here converts it to an enum.
        /// </summary>
        private string _contentType;

        /// <summary>
        /// 资源ID（非资源组ID）
        /// </summary>
        public string ContentId
        {
            set
            {
                _contentId = value;
                this.RaisePropertyChanged("ContentId");
            }
            get { return _contentId; }
        }

        /// <summary>
        /// 资源类型
        /// </summary>
        public string ContentType
        {
            set
            {
                _contentType = value;
                this.RaisePropertyChanged("ContentType");
            }
            get { return _contentType; }
        }
    }
}
