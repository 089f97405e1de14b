using System;

namespace RalmeNix.JsonModel.WebSearch
{
    /// <summary>
    /// One search hit. It is not tied to the portal attributes and is read by a separate search
    /// client.
    /// </summary>
    [Serializable]
    public class SearchApiResp
    {
        public SearchApiResp()
        {
            // ServerPath starts empty rather than null, so string concatenation works before the
            // field is set.
            ServerPath = "";
        }

        /// <summary>
        /// 对应的课件编号
        /// </summary>
        public string twNo { get; set; }

        /// <summary>
        /// 对应素材id
        /// </summary>
        public string twId { get; set; }

        /// <summary>
        /// 对应素材下载地址
        /// </summary>
        public string twServerPath { get; set; }

        /// <summary>
        /// 对应素材类型
        /// </summary>
        public string twType { get; set; }

        /// <summary>
        /// 对应素材名
        /// </summary>
        public string twTitle { get; set; }

        /// <summary>
        /// 对应素材文件名
        /// </summary>
        public string twLocalPath { get; set; }

        /// <summary>
        /// 文件id
        /// </summary>
        public string fId { get; set; }

        /// <summary>
        /// ftp服务器路径
        /// </summary>
        public string ServerPath { get; set; }

        /// <summary>
        /// 缩略图路径
        /// </summary>
        public string thumbImg { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        public string FileSize { get; set; }

        /// <summary>
        /// 图片宽度
        /// </summary>
        public string w { get; set; }

        /// <summary>
        /// 图片高度
        /// </summary>
        public string h { get; set; }

        /// <summary>
        /// Present for audio hits.
        /// </summary>
        public string author { get; set; }

        public string album { get; set; }

        /// <summary>
        /// Page the hit came from, kept to track paging in the list view.
        /// </summary>
        public int pageIndx { get; set; }
    }
}
