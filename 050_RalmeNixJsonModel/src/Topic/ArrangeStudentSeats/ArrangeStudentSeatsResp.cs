/*
 * Reply for arrangeStudentSeats, carrying only the server result status.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Topic.ArrangeStudentSeats
{
    [Portal(ProtalName = "arrangeStudentSeats")]
    public class ArrangeStudentSeatsResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
