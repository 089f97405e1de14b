/*
 * Request filters for getIntellectualList: school section, subject, grade, a theme name and a
 * parent theme id that narrow the returned theme list. Unlike getComparedQuestionResult, its
 * Portal attribute turns caching off.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.ResourceOperate;

namespace RalmeNix.JsonModel.Paper.GetIntellectualList
{
    #region getIntellectualList接口定义
    [Portal(ProtalName = "getIntellectualList", IsNeedCache = false)]
    public class GetIntellectualListReq : IReqBase
    {
        #region
        public string schoolSection { get; set; }

        public string subjectId { get; set; }

        public string grade { get; set; }

        public string themeName { get; set; }

        public string parentThemeId { get; set; }

        #endregion
    }
    #endregion
}
