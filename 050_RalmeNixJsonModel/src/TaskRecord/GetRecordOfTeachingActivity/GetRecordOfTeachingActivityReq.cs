/*
 * Request model for the getRecordOfTeachingActivity portal, named through the Portal attribute. It
 * carries filter fields such as school section, grade, term, subject, record type and several ids,
 * along with start and count values, a history flag and a list of sort instructions. Every scalar
 * is a string, so numbers and flags travel as whatever text the caller sets.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity
{
    /// <summary>
    /// 授课记录请求
    /// </summary>
    [Portal(ProtalName = "getRecordOfTeachingActivity")]
    public class GetRecordOfTeachingActivityReq : IReqBase
    {
        /// <summary>
        /// 授课(课时)ID
        /// </summary>
        public string catalogId { get; set; }

        public string schoolSection { get; set; }

        public string grade { get; set; }

        public string term { get; set; }

        public string subject { get; set; }

        public string start { get; set; }

        public string count { get; set; }

        /// <summary>
        /// 授课记录类型授课记录类型：1=教案 2=课件 3=视频 4=FLASH 5=图片 6=音频 9=文档 21=WORD 22=PPT 23=EXCEL 31=PDF
        /// </summary>
        public string courseRecordType { get; set; }

        public string courseRecordName { get; set; }
        
        public string curriculumId { get; set; }

        public string courseRecordId { get; set; }

        /// <summary>
        /// 资源标识
        /// </summary>
        public string contentId { get; set; }

        public string isHistory { get; set; }

        /// <summary>
        /// OrderMethod entries are written to JSON in list order.
        /// </summary>
        public List<OrderMethod> orderMethodList { get; set; }
    }
}
