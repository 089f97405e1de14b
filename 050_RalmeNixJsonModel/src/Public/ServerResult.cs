/*
 * Status code and message that the response types here embed as serverResult. resultCode is an int
 * that lines up with the ResultCodeEnum constants.
 */
namespace RalmeNix.JsonModel.Public
{
    using global::System;

    [Serializable]
    public class ServerResult
    {
        /// <summary>
        /// 成功的编码
        /// </summary>  
        public int resultCode { get; set; }

        /// <summary>
        /// 消息表述
        /// </summary>
        public string resultMessage { get; set; }
    }
}
