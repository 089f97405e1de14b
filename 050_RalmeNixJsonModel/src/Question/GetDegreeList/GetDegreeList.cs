using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Public;
using System.Collections.ObjectModel;

namespace RalmeNix.JsonModel.Question.GetDegreeList
{
    /// <summary>
    /// Takes no parameters; the portal name alone selects the call.
    /// </summary>
    [Portal(ProtalName = "getDegreeList")]
    public class GetDegreeListReq : IReqBase
    {
    }

    /// <summary>
    /// This portal name matches the request's, so the pair is matched by a shared name.
    /// </summary>
    [Portal(ProtalName = "getDegreeList")]
    public class GetDegreeListResp : IRespBase
    {
        /// <summary>
        /// The name starts with a capital letter, unlike the other fields, so the JSON key must
        /// match that spelling unless the serializer ignores case.
        /// </summary>
        public ObservableCollection<Degree> DegreeList { get; set; }

        public ServerResult serverResult { get; set; }

    }

    public class Degree
    {
        /// <summary>
        ///难度Id  
        /// </summary>
        public string degreeId { get; set; }
        /// <summary>
        /// 难度名称
        /// </summary>
        public string degreeName { get; set; }
    }
}
