using MelroRex.LaunchUtils;

namespace AddinService.Enum.Business
{
    /// <summary>
    /// 学科枚举
    /// </summary>
    public enum SubjectType
    {
        /// <summary>
        /// 其他
        /// </summary>
        [EnumDescription("其他")]Onther = 0,
    
        /// <summary>
        /// 语文
        /// </summary>
        [EnumDescription("语文")]Chinese = 1,

        /// <summary>
        /// 数学
        /// </summary>
        [EnumDescription("数学")]Mathematics = 2,

        /// <summary>
        /// 英语
        /// </summary>
        [EnumDescription("英语")]English = 3,

        /// <summary>
        /// 物理
        /// </summary>
        [EnumDescription("物理")]Physical = 4,

        /// <summary>
        /// 化学
        /// </summary>
        [EnumDescription("化学")]Chemical = 5,

        /// <summary>
        /// 生物
        /// </summary>
        [EnumDescription("生物")]Biological = 6,
    
        /// <summary>
        /// 地理
        /// </summary>
        [EnumDescription("地理")]Geographic = 7,
    
        /// <summary>
        /// 历史
        /// </summary>
        [EnumDescription("历史")]History = 8,
    
        /// <summary>
        /// 思想与政治
        /// </summary>
        [EnumDescription("思想与政治")]IdeologyAndPolitics = 9,
 
		/// <summary>
		/// 品德与生活
		/// </summary>
        [EnumDescription("品德与生活")]CharacterAndLife = 10,
        [EnumDescription("信息技术")] xinxi = 11,
    }
}
