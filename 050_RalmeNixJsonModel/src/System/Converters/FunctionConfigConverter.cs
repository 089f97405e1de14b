/*
 * Turns an InsertFunctionConfigReq into a QueryFunctionConfigResp with the same user, app, config
 * string and module list, stamped with the current local time and a resultCode of 0.
 */
using System;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.System.insertFunctionConfig;
using RalmeNix.JsonModel.System.queryFunctionConfig;

namespace RalmeNix.JsonModel.System.Converters
{
    /// <summary>
    /// 功能配置转换
    /// </summary>
    public class FunctionConfigConverter
    {
        /// <summary>
        /// 添加转化
        /// </summary>
        /// <param name="addReq"></param>
        /// <returns></returns>
        public static QueryFunctionConfigResp AddToDetail(InsertFunctionConfigReq addReq)
        {
            // A null addReq throws NullReferenceException here. configModuleList is shared by
            // reference with the request, not copied. The time format gives year-month-day
            // hour:minute on a 24-hour clock, with no seconds.
            return new QueryFunctionConfigResp
            {
                appId = addReq.appId,
                configModuleList = addReq.configModuleList,
                configString = addReq.configString,
                lastupdatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm"),
                userId = addReq.userId,
                serverResult = new ServerResult
                {
                    resultCode = 0
                }
            };
        }
    }
}
