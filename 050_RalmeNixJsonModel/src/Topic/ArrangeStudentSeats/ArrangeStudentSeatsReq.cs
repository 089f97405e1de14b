/*
 * Request for arrangeStudentSeats, sending a class id and nested lists of student ids.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Topic.ArrangeStudentSeats
{
     [Portal(ProtalName = "arrangeStudentSeats")]
     public class ArrangeStudentSeatsReq: IReqBase
    {
        /// <summary>
        /// 班级ID
        /// </summary>
        public string classId { get; set; }
        /// <summary>
        /// Serialized as a JSON array of arrays; inner lists may differ in length, since nothing
        /// here requires equal sizes.
        /// </summary>
        public List<List<string>> studentIds { get; set; }
    }
}
