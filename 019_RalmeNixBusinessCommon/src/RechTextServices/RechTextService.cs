/*
 * Implements IRechTextService by forwarding each call to the matching static method on RichTextBiz
 * with the same arguments and returning its result unchanged; the class holds no state.
 */
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessLaunchCommon;
using System.Collections.Generic;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.RechTextServices
{
    class RechTextService:AddinService.Interface.BusinessCommon.IRechTextService
    {
        /// <summary>
        /// 获取内容中的图片路径集合
        /// </summary>
        /// <param name="content">文件内容</param>
        /// <returns>直接相对路径,不包括域名</returns>
        public List<AddinService.Model.BusinessFramework.ImageModel> GetImages(string content, bool imageIsInPixel = true)
        {
            // Callers that omit imageIsInPixel get true, which is passed on to RichTextBiz as
            // given.
            return BusinessFramework.BaseBusiness.RichTextBiz.GetImages(content, imageIsInPixel);
        }

        /// <summary>
        /// 解析，将相对地址替换为绝对地址
        /// </summary>
        /// <param name="content"></param>
        /// <param name="apacheUrl"></param>
        /// <returns></returns>
        public string ReplaceRelativeImageFromHtml(string content, string apacheUrl)
        {
            return BusinessFramework.BaseBusiness.RichTextBiz.ReplaceRelativeImageFromHtml(content, apacheUrl);
        }

    }
}
