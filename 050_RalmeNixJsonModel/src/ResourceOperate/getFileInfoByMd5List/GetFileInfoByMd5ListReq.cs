/*
 * Request for getFileInfoByMd5List: one fileType string alongside a list of MD5 values to look up.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.getFileInfoByMd5List
{
    [Portal(ProtalName="getFileInfoByMd5List")]
    public class GetFileInfoByMd5ListReq : IReqBase
    {
        public string fileType { get; set; }

        public List<string> fileMd5List { get; set; }
    }
}
