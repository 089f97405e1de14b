namespace RalmeNix.TeachTaskPlayer.Enum
{
	/// <summary>
	/// 初始化播放器类型
	/// </summary>
	public enum TeachTaskPlayerType
	{
		/// <summary>
		/// 传入对象
		/// </summary>
		Object = 1,
		/// <summary>
		/// 传入元数据
		/// </summary>
		MetaData = 2
	}
}
