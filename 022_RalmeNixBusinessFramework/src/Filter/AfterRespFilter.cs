/*
 * Rewrites a response JSON string before it goes back to a caller, depending on the module
 * registered for the request. The request overload looks the module up in BusinessCore.ReqTypes by
 * the request's runtime type and passes it to the module overload, which changes text only for the
 * question module.
 */
using System;
using AddinService.Model.BusinessFramework;
using RalmeNix.BusinessFramework.Core;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.BusinessFramework.Filter
{
    /// <summary>
    /// 返回值过滤器
    /// </summary>
    internal class AfterRespFilter
    {
        /// <summary>
        /// 过滤器
        /// </summary>
        /// <param name="respJson">返回json字符串</param>
        /// <param name="req">调用对象</param>
        /// <returns>过滤后的字符串</returns>
        internal static string Filter(string respJson, IReqBase req)
        {
            // req must not be null, since its runtime type is the lookup key.
            ProtalInfo pi = BusinessCore.ReqTypes[req.GetType()];
            return Filter(respJson, pi.Module);
        }

        /// <summary>
        /// 过滤器
        /// </summary>
        /// <param name="respJson">返回json字符串</param>
        /// <param name="module">模块</param>
        /// <returns>过滤后的字符串</returns>
        internal static string Filter(string respJson, ModuleEnum module)
        {
            if (module == ModuleEnum.QuestionModule)
            {
                // Every bracket becomes a double quote, so {"ids":[1,2]} turns into {"ids":"1,2"}.
                // Any other module gets the string back unchanged.
                respJson = respJson.Replace(@"[", @"""").Replace(@"]", @"""");
            }

            return respJson;
        }
    }
}
