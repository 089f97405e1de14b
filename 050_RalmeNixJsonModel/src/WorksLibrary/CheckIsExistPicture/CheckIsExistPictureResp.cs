using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.WorksLibrary.CheckIsExistPicture
{
    /// <summary>
    /// One CheckResult is returned per folder in the request's catalogIdList.
    /// </summary>
    [Portal(ProtalName = "checkIsExistPicture")]
    public class CheckIsExistPictureResp : IRespBase
    {
        /// <summary>
        /// 检查结果集
        /// </summary>
        public List<CheckResult> checkResultList { get; set; }

        /// <summary>
        /// 图片路径
        /// </summary>
        public string picUrl { get; set; }

        /// <summary>
        /// 图片缩略图路径
        /// </summary>
        public string snapshotUrl { get; set; }


        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// isExist is the string "1" or "0"; compare it as text, not as a number.
    /// </summary>
    public class CheckResult
    {
        /// <summary>
        /// 目录编号
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 是否重复  1: 重复   0： 不重复
        /// </summary>
        public string isExist { get; set; }

        /// <summary>
        /// 图片名
        /// </summary>
        public string picName { get; set; }
    }
}
