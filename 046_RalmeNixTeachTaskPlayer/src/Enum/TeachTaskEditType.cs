namespace RalmeNix.TeachTaskPlayer.Enum
{
	/// <summary>
	/// 资源区操作等级
	/// </summary>
	public enum TeachTaskEditType
	{
		/// <summary>
		/// 上移
		/// </summary>
		Up,
		/// <summary>
		/// 下移
		/// </summary>
		Down,
		/// <summary>
		/// 删除
		/// </summary>
		Delete,
	}
}
