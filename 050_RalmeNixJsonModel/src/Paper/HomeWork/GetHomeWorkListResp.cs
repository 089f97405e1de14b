/*
 * Response model for the homework list. HomeWorkList holds HomeWork entries, each pairing a code
 * with its display name for grade, section, status, subject and term, next to the server result.
 * Unlike the request, this class carries no Portal attribute.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.ObjectModel;

namespace RalmeNix.JsonModel.Paper.HomeWork
{
    #region getPaperInfo接口定义

    public class GetHomeWorkListResp : IRespBase
    {
        #region 响应字段

        /// <summary>
        /// Being an ObservableCollection, it lets bound lists see entries that are added or
        /// removed. HomeWork items are plain properties, though, and raise no change events when
        /// edited.
        /// </summary>
        public ObservableCollection<HomeWork> HomeWorkList { get; set; }
        public ServerResult serverResult { get; set; }

        #endregion
    }

    public class HomeWork
    {
        #region 响应字段

        public string PaperId { get; set; }

        public string paperName { get; set; }

        public string grade { get; set; }

        public string gradeName { get; set; }

        public string section { get; set; }

        public string sectionName { get; set; }

        public string status { get; set; }

        public string statusName { get; set; }

        public string subjectId { get; set; }

        public string subjectName { get; set; }

        public string term { get; set; }

        public string termName { get; set; }
        #endregion
    }

    #endregion
}
