using MelroRex.LaunchUtils;

namespace RalmeNix.TeachTaskPlayer.Enum
{
	/// <summary>
	/// 资源插入错误提示枚举
	/// </summary>
	enum InsertType
	{
		/// <summary>
		/// 未知错误
		/// </summary>
		[EnumDescription("未知错误")]
		[EnglishEnumDescription("Unknown error")]
		Unknow = -1,
		/// <summary>
		/// 微视频
		/// </summary>
		[EnumDescription("")]
		[EnglishEnumDescription("")]
		InsertVideo,
		/// <summary>
		/// 试卷
		/// </summary>
		[EnumDescription("")]
		[EnglishEnumDescription("")]
		InsertPaper,
		/// <summary>
		///  资源
		/// </summary>
		[EnumDescription("")]
		[EnglishEnumDescription("")]
		InsertResource,
		/// <summary>
		/// 思维导图
		/// </summary>
		[EnumDescription("")]
		[EnglishEnumDescription("")]
		InsertMindMap,
		/// <summary>
		/// 类型不符合
		/// </summary>
		[EnumDescription("资源类型不支持")]
		[EnglishEnumDescription("Resource types do not support")]
		TypeComply,
		/// <summary>
		/// 资源是否重复
		/// </summary>
		[EnumDescription("不能引用重复资源")]
		[EnglishEnumDescription("Duplication of resources cannot be referenced")]
		Repeat,
		/// <summary>
		/// 试卷唯一性验证
		/// </summary>
		[EnumDescription("只能引用一个试卷")]
		[EnglishEnumDescription("Only one test paper can be referenced")]
		PaperUniqueness,
		/// <summary>
		/// 附件是否达到上限
		/// </summary>
		[EnumDescription("该类型附件已达到上限")]
		[EnglishEnumDescription("The type appendix has reached the upper limit")]
		Overflow,
		/// <summary>
		/// 思维导图唯一性验证
		/// </summary>
		[EnumDescription("只能引用一个思维导图资源")]
		[EnglishEnumDescription("Only one mind map resource can be referenced")]
		MindMoreThanOne,
		/// <summary>
		/// 微视频数量
		/// </summary>
		[EnumDescription("微视频数量达到上限")]
		[EnglishEnumDescription("The number of Microvideo reaches the upper limit")]
		VedioMoreThanMax,
        /// <summary>
        /// 游戏唯一性验证
        /// </summary>
        [EnumDescription("只能引用一个游戏练习")]
        [EnglishEnumDescription("Only one game practice can be referenced")]
        OnlyGamePaper,
	}
}
