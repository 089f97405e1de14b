using System.Windows;
using RalmeNix.TeachTaskPlayer.Enum;

namespace RalmeNix.TeachTaskPlayer.Args
{
	/// <summary>
	/// 资源区操作传递的参数
	/// </summary>
	public class TaskEditArgs : RoutedEventArgs
	{
		/// <summary>
		/// 编辑类型
		/// </summary>
		public TeachTaskEditType EditType { get; set; }

		/// <summary>
		/// 排序号
		/// </summary>
		public int SortNumber { get; set; }
	}
}
