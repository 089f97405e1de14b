using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.GetThemePaperExamType
{    [Portal(ProtalName = "getThemePaperExamType")]
    public class GetThemePaperExamTypeReq : IReqBase
    {
        #region 公共属性

        #endregion
    }}
