/*
 * Request and response models for the addUserDefinedBook portal: the request sends the user,
 * grade, school section, share range, subject and term identifiers, all as strings, and the
 * response carries only the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.JsonModel.Book.AddUserDefinedBook
{
    #region request info

    [Portal(ProtalName = "addUserDefinedBook")]
    public class AddUserDefinedBookReq : IReqBase
    {
        public string gradeId { get; set; }
        public string schoolsection { get; set; }
        public string sharerange { get; set; }
        public string subjectId { get; set; }
        public string termId { get; set; }
        public string userId { get; set; }
    }

    #endregion
    #region response info

    [Portal(ProtalName = "addUserDefinedBook")]
    public class AddUserDefinedBookRsp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
    #endregion
}
