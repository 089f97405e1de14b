/*
 * Lets the user arrange a class's students into groups, reading and changing a
 * GroupConfigViewModel taken from the DataContext on load. Students are picked by clicking check
 * boxes or by dragging a selection rectangle over the student grid, and are then dragged as a list
 * onto a group panel, which calls ReGroup with that panel's team number. Members leave a group
 * through a delete button or by being dropped back onto the view; they can also be reordered
 * inside a group. Two combo boxes regroup the class by type or by count, sharing the isChanging
 * flag so that their own index resets cause no re-entry. Unsaved changes are offered for saving
 * when the hosting popup closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RalmeNix.LaunchMVVM.AttachedBehavior.DragBehavior;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Topic.GetClassStudents;
using RalmeNix.PrepareCenter.ViewModel.Systems;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;
using Math = System.Math;
using Rectangle = System.Windows.Shapes.Rectangle;
using AddinService.Message;
using RalmeNix.UIResources.UIHelper;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.PrepareCenter.View.Systems
{
	/// <summary> 
	/// GroupConfigView.xaml 的交互逻辑 
	/// </summary>
	public partial class GroupConfigView : UserControl
	{
		/// <summary>
		/// Filled from DataContext in GroupConfigView_Loaded, so it is null before the view is
		/// loaded; every handler that uses it checks for null, except btnApply_Click.
		/// </summary>
		public GroupConfigViewModel classGroupViewModel;
		/// <summary>
		/// True while a combo box handler runs; it stops the handlers from re-entering when they
		/// reset SelectedIndex, and suppresses the save prompt in PopWin_OnBeforeClose.
		/// </summary>
		private bool isChanging = false;

		/// <summary>
		/// Named format under which RCheckBox_PreviewMouseMove packs the dragged student list and
		/// Grid_Drop reads it back; both must use the same name.
		/// </summary>
		readonly DataFormat format = DataFormats.GetDataFormat("DragDropItemsControl");

		public GroupConfigView()
		{
			InitializeComponent();

			Loaded += new RoutedEventHandler(GroupConfigView_Loaded);
			Unloaded += new RoutedEventHandler(GroupConfigView_Unloaded);
			// Mouse up anywhere in the view ends a pending desk drag and removes the selection
			// rectangle.
			PreviewMouseLeftButtonUp += GroupConfigView_PreviewMouseLeftButtonUp;
		}

		void GroupConfigView_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			isDragFromDesk = false;
            CancelSelectRectangle();//取消小组选框
		}

		void GroupConfigView_Unloaded(object sender, RoutedEventArgs e)
		{
			// Detaches the marquee handlers added in GroupConfigView_Loaded.
			UnRegisterMouseEvent(gridStu);
		}

		void GroupConfigView_Loaded(object sender, RoutedEventArgs e)
		{

            LbLeftGroup.PreviewMouseWheel += (sender1, e1) =>
            {
                // Copies device, timestamp and delta into a bubbling MouseWheel event raised on
                // LbLeftGroup, so elements above the list receive the wheel.
                MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e1.MouseDevice, e1.Timestamp, e1.Delta);
                eventArg.RoutedEvent = MouseWheelEvent;
                eventArg.Source = sender;
                LbLeftGroup.RaiseEvent(eventArg);
            };
		    classGroupViewModel = DataContext as GroupConfigViewModel;
			// The close hooks are attached only when the view sits inside an AiPopWin; otherwise
			// no save prompt or ClearUp happens.
			AiPopWin popWin = VisualTreeUtils.GetParentObject<AiPopWin>(this, "window");
			if (popWin != null)
			{
				popWin.OnBeforeClose += new AiPopWin.CloseEvent(PopWin_OnBeforeClose);
				popWin.Closed += new EventHandler((s, arg) =>
				{
					if (classGroupViewModel != null)
					{
						classGroupViewModel.ClearUp();
					}
				});
			}
			// The marquee handlers go on gridStu, so the selection rectangle is only started from
			// there.
			RegisterMouseEvent(gridStu);

			if (classGroupViewModel != null)
			{
				classGroupViewModel.SetGroupStatus();
			}
		}
		void PopWin_OnBeforeClose(object sender, CancelEventArgs e)
		{
			// Prompts only when a change exists and no combo box change is in progress.
			if (classGroupViewModel != null && !isChanging && classGroupViewModel.hasChange)
			{
				var msgResult = MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.PrepareCenter_SaveConfigModify,
					MsgButton.YesNo, LanguageFactory.GetStringByKey(@"GlobalLanguage_Prompt"));
				switch (msgResult)
				{
					// No and Cancel both let the window close without saving.
					case MsgResult.No:
						e.Cancel = false;
						return;
					case MsgResult.Cancel:
						e.Cancel = false;
						return;
					default:
						// Any other result saves through the same path as the Apply button, and
						// the close then goes on.
						btnApply_Click(null, null);
						break;
				}
			}
		}
		private void Grid_Drop(object sender, DragEventArgs e)
		{
			// Set only by RCheckBox_PreviewMouseMove through DoDragDrop; a drop of any other data
			// gives null and nothing is regrouped.
			List<RalmeNix.JsonModel.Topic.GetClassStudents.studentInfo> dragdata =
			e.Data.GetData(format.Name) as List<RalmeNix.JsonModel.Topic.GetClassStudents.studentInfo>;
			Grid grid = sender as Grid;

			if (grid != null && dragdata != null && dragdata.Count > 0)
			{
				// Reads the view model fresh from DataContext instead of the field.
				GroupConfigViewModel classGroupViewModel = DataContext as GroupConfigViewModel;

				if (classGroupViewModel != null && grid.Tag != null)
				{
					// 得到当前组
					var teamNo = grid.Tag.ToString();

					classGroupViewModel.ReGroup(dragdata, teamNo);
				}

				// After a move, all check boxes are cleared and any selection rectangle removed,
				// so the next drag starts from an empty selection.
				clearSelection();
				CancelSelectRectangle();
				if (classGroupViewModel != null)
				{
					classGroupViewModel.UpdateRemainderNum();
				}
			}

			// Marked handled on every path, including ignored drops.
			e.Handled = true;
		}

		//删除小组成员 
		private void BtnMemberDelOnClick(object sender, RoutedEventArgs e)
		{
			// The button's DataContext is the studentInfo of the member row.
			var source = ((sender as FrameworkElement).DataContext as studentInfo);
			if (source != null)
			{
				// A negative row or column means the student has no seat yet; such a student is
				// kept where it is and a message is shown.
				if (source.row < 0 || source.column < 0)
				{
					//@自由分组提示：“学生未完成座位安排不能进入小组版图”，弹出框（越上的层级越高）
					MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey(@"PrepareCenter_StudentNeedGroup"), String.Empty, ShowModes.UserFeedback);
					return;
				}
				// TeamNo -1 marks the student as ungrouped.
				source.TeamNo = -1;
				var groups = this.LbLeftGroup.ItemsSource as ObservableCollection<RalmeNix.JsonModel.Topic.GetClassStudents.groupInfo>;
				if (groups != null)
				{
					foreach (var group in groups)
					{
						if (group.studentInfoList != null)
						{
							// Matches on userId, and in each group only the first entry with that
							// id is removed.
							if (group.studentInfoList.Any(s => s.userId == source.userId))
							{
								group.studentInfoList.Remove(group.studentInfoList.First(s => s.userId == source.userId));
							}
						}
					}

					if (classGroupViewModel != null)
					{
						// Recounts the ungrouped students after the removal.
						classGroupViewModel.UpdateRemainderNum();
					}
				}
			}
		}

		private bool isDragFromDesk { get; set; }

		private Point downPoint { get; set; }

		/// <summary>
		/// Handles a group member dragged from a group list and dropped onto the view; it removes
		/// the member from its group with the same steps as BtnMemberDelOnClick.
		/// </summary>
		private void GroupConfigView_OnDrop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(DragDataArgs)))
			{
				var data = e.Data.GetData(typeof(DragDataArgs)) as DragDataArgs;
				if (data != null)
				{
					var source = data.Data as RalmeNix.JsonModel.Topic.GetClassStudents.studentInfo;
					if (source != null)
					{
						if (source.row < 0 || source.column < 0)
						{
							//@自由分组提示：“学生未完成座位安排不能进入小组版图”，弹出框（越上的层级越高）
							MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey(@"PrepareCenter_StudentNeedGroup"), String.Empty, ShowModes.UserFeedback);
							return;
						}
						source.TeamNo = -1;
						var groups = this.LbLeftGroup.ItemsSource as ObservableCollection<RalmeNix.JsonModel.Topic.GetClassStudents.groupInfo>;
						if (groups != null)
						{
							foreach (var group in groups)
							{
								if (group.studentInfoList != null)
								{
									if (group.studentInfoList.Any(s => s.userId == source.userId))
									{
										group.studentInfoList.Remove(group.studentInfoList.First(s => s.userId == source.userId));
									}
								}
							}

							if (classGroupViewModel != null)
							{
								classGroupViewModel.UpdateRemainderNum();
							}
						}
					}

				}
			}
		}

		/// <summary>
		/// 拖拽开始
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RCheckBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Remembers where the press began so that the move handler can apply its drag
			// threshold.
			isDragFromDesk = true;
			downPoint = e.GetPosition(this);
		}


		private void RCheckBox_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			CheckBox current = sender as CheckBox;

			Point currentpoint = e.GetPosition(this);

			if (isDragFromDesk)
			{
				// The drag starts once the pointer has moved more than 2 pixels on either axis; a
				// press at (10,10) and a move to (13,10) gives 3 and starts it.
				if (Math.Abs(currentpoint.X - downPoint.X) > 2 || Math.Abs(currentpoint.Y - downPoint.Y) > 2)
				{
					var dragdatas = new List<RalmeNix.JsonModel.Topic.GetClassStudents.studentInfo>();

					//获取被选中的学生
					var stuItems = this.itemsStudent.ItemsSource as object[];
					if (stuItems == null) return;
					foreach (var stu in stuItems)
					{
						var items = stu as RalmeNix.JsonModel.Topic.GetClassStudents.studentInfo[];
						if (items != null)
						{
							var datas = items.Where(o => o.isChecked);
							dragdatas.AddRange(datas);
						}
					}

					if (current != null)
					{
						#region  当前没有未分组学生选中时，Drag本学生
						// Dragging an unchecked box while other students are checked starts no
						// drag; the desk flag stays set until mouse up.
						if (current.IsChecked == false)
						{
							if (dragdatas.Count > 0)
							{
								return;
							}
							if (current.Tag != null)
							{
								var student = current.Tag as studentInfo;
								if (student != null)
								{
									// With nothing else checked, the dragged student is checked
									// and dragged by itself.
									current.IsChecked = true;
									dragdatas.Add(student);
								}
							}
						}

						#endregion
					}


					//如果有则将学生信息拖曳到分组
					if (dragdatas.Count > 0)
					{
						var data = new DataObject(format.Name, dragdatas);
						// DoDragDrop returns only after the drag ends, so the flag below is reset
						// after any Grid_Drop has run.
						DragDrop.DoDragDrop((DependencyObject)sender, data, DragDropEffects.Move);
					}

					isDragFromDesk = false;
				}
			}
		}

		private void CancelSelectRectangle()
		{
			// An empty maxRect and no children in PanelParent are what ctr_MouseMove reads as no
			// active selection.
			maxRect = new Rect(0, 0, 0, 0);
			PanelParent.Children.Clear();
		}

		private void clearSelection()
		{
			var items = VisualTreeUtils.GetChildObjects<CheckBox>(itemsStudent);
			foreach (var item in items)
			{
				item.IsChecked = false;
			}
		}

		private void BtnClose_OnClick(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void Close()
		{
			// Closes the hosting window, and through it the popup, which raises the save prompt.
			Window win = VisualTreeUtils.GetParentObject<Window>(this, "window");
			if (win != null)
			{
				win.Close();
			}
		}

		#region event

		private void btnApply_Click(object sender, RoutedEventArgs e)
		{
			// Submits through the view model first, then broadcasts MSG_GROUPCOMPLETED to other
			// listeners. This is also called with null arguments from the close prompt.
			classGroupViewModel.SubmitCommand.Execute(null);
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_GROUPCOMPLETED);
		}
		#endregion
		#region 组类型切换
		private void cboGroupType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (isChanging)
			{
				return;
			}
			isChanging = true;
			var viewModel = DataContext as GroupConfigViewModel;
			//大于1表示是从被恢复选择，等于1表示未改变
			if (e.RemovedItems.Count > 0 && e.AddedItems.Count > 0 && e.AddedItems[0] != cboGroupType.Items[0])
			{

				// Confirmation is asked when the group list is null or holds more than one group.
				if (viewModel.GroupList == null || viewModel.GroupList.Count > 1)
				{
					//已按{0}种类型分组，是否更改？
					if (MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.PrepareCenter_GroupExist, MsgButton.OkCancel, LanguageFactory.GetStringByKey(@"GlobalLanguage_Prompt")) == MsgResult.Cancel)
					{
						(sender as ComboBox).SelectedItem = e.RemovedItems[0];
						isChanging = false;
						return;
					}
				}
				// The chosen item's Tag is the group type passed to ReGroupCommand, and its text
				// is shown in TbGroupType.
				viewModel.ReGroupCommand.Execute((cboGroupType.Items[cboGroupType.SelectedIndex] as ComboBoxItem).Tag);
				TbGroupType.Text = (cboGroupType.SelectedItem as ComboBoxItem).Content as string;
			}
			//将选中项始终设置为Index=0;
			cboGroupType.SelectedIndex = 0;
			if (cboGroupNumber != null)
			{
				cboGroupNumber.SelectedIndex = 0;
				TbGroupNumber.Text = "N";
			}
			isChanging = false;
		}

		private void CboGroupNumber_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (isChanging)
			{
				return;
			}
			isChanging = true;
			var viewModel = DataContext as GroupConfigViewModel;
			//大于1表示是从被恢复选择，等于1表示未改变
			if (e.RemovedItems.Count > 0 && e.AddedItems.Count > 0 && e.AddedItems[0] != cboGroupNumber.Items[0])
			{
				//已分组,是否更改
				if (viewModel.GroupList == null || viewModel.GroupList.Count > 1)
				{
					if (MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.PrepareCenter_GroupExist, MsgButton.OkCancel, LanguageFactory.GetStringByKey(@"GlobalLanguage_Prompt")) == MsgResult.Cancel)
					{
						(sender as ComboBox).SelectedItem = e.RemovedItems[0];
						isChanging = false;
						return;
					}
				}

				// The Tag holds the number of groups as text; if parsing fails num stays 0 and
				// passes the check below.
				var item = (cboGroupNumber.Items[cboGroupNumber.SelectedIndex] as ComboBoxItem).Tag;
				if (item != null)
				{
					var tag = item.ToString();
					int num = 0;
					int.TryParse(tag, out num);
					// Asking for more groups than there are students is refused; with 10 students,
					// a choice of 12 resets the box and shows a message.
					if (num > viewModel.TotalStuNum)
					{
						cboGroupNumber.SelectedIndex = 0;
						//小组数量不能大于学生总数:
						MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey(@"PrepareCenter_SmallToGroup"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
						isChanging = false;
						return;
					}
					viewModel.ReGroupCommand.Execute(tag);
					TbGroupNumber.Text = tag;

				}
			}
			//将选中项始终设置为Index=0;
			cboGroupNumber.SelectedIndex = 0;
			if (cboGroupType != null)
			{
				cboGroupType.SelectedIndex = 0;
				// A count-based regroup resets the type box and labels it with the quick-group
				// resource string.
				TbGroupType.Text = TryFindResource(@"PrepareCenter_QuickGroup") as string;
			}
			isChanging = false;
		}
		#endregion

		#region 联系管理平台

		private void admin_OnClick(object sender, RoutedEventArgs e)
		{
			var prepareContext = PrepareCenterBootstrapper.PrepareContext;
			var now = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
			// The key is built from the current system time as day, hour, minute and second
			// digits, giving eight characters, and it encrypts the login id, password and log id.
			string key = Convert.ToDateTime(now).ToString(@"ddHHmmss");
			var loginId = DesUtils.EncryptDes(prepareContext.LoginID, key);
			var pass = DesUtils.EncryptDes(prepareContext.CurrentLoginUser.UserInfo.userPass, key);

			var logId = DesUtils.EncryptDes(BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetPrepareLogId(), key);
			string time = Convert.ToDateTime(now).ToString(@"yyyyMMddHHmmss");
			string url = BusinessCommon.ServerConfig.ServerUriService.ManagerUri;
			// The plain time, the encrypted values and the current language are passed as query
			// parameters to the manager address.
			url = url + "?usercode=" + loginId + "&userpass=" + pass + "&logId=" + logId + "&logTime=" + time + "&locale=" + BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType();

			ProcessUtils.OpenUrl(url, true);
		}
		#endregion

		//清除分组信息
		private void ClearGroup_Click(object sender, RoutedEventArgs e)
		{
			// Selects the placeholder item of the group-number box.
			cboGroupNumber.SelectedIndex = 0;
		}

		#region    刷选学生信息后窗体显示差异部分：   刷选范围变化时当前窗体样式变化1300*986

		private Point startPoint { get; set; }

		//用作鼠标选择范围标识
		Rectangle rectangle = new Rectangle();

		/// <summary>
		/// The selection rectangle from the last mouse move, compared with the new one in
		/// JudgeCheckboxSelect.
		/// </summary>
		private Rect maxRect = new Rect(0, 0, 0, 0);


		/// <summary>
		/// 注册鼠标事件
		/// </summary>
		/// <param name="element"></param>
		private void RegisterMouseEvent(UIElement element)
		{
			// The last argument true makes the handlers run even when child controls have already
			// handled the event.
			element.AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(UIElement_OnMouseLeftButtonDown), true);
			element.AddHandler(PreviewMouseMoveEvent, new MouseEventHandler(ctr_MouseMove), true);
		}

		/// <summary>
		/// 解除鼠标事件
		/// </summary>
		/// <param name="element"></param>
		private void UnRegisterMouseEvent(UIElement element)
		{
			element.RemoveHandler(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(UIElement_OnMouseLeftButtonDown));
			element.RemoveHandler(UIElement.PreviewMouseMoveEvent, new MouseEventHandler(ctr_MouseMove));
		}

		/// <summary>
		/// 鼠标左键按下时激发
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var ctr = sender as UIElement;
			if (ctr == null)
				return;
			// A press on a check box is left to the desk drag, so no rectangle is started.
			if (GetElementUnderMouse<CheckBox>() != null)
				return;

			// A new rectangle starts from an empty selection.
			clearSelection();

			//startpoint它始终是鼠标按下时选框的左上角坐标，与鼠标当前的坐标无关
			startPoint = e.GetPosition(ctr);

			rectangle = new Rectangle()
			{
				Width = 0,
				Height = 0,
			};
			// The rectangle does not take hit tests, so the mouse events keep reaching the grid
			// below it.
			rectangle.IsHitTestVisible = false;
			rectangle.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(@"#6ca3a3a3"));
			rectangle.Stroke = new SolidColorBrush(Colors.LightBlue);
			rectangle.StrokeThickness = 1;
			PanelParent.Children.Add(rectangle);
		}

		/// <summary>
		/// 鼠标移动时激发
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ctr_MouseMove(object sender, MouseEventArgs e)
		{
			var ctr = sender as UIElement;
			if (ctr == null)
				return;
			// Only while the left button is held and a rectangle exists in PanelParent.
			if (e.MouseDevice.LeftButton == MouseButtonState.Pressed && PanelParent.Children.Count > 0)
			{
				Point p2 = e.GetPosition(ctr);
				double x = p2.X - startPoint.X;
				double y = p2.Y - startPoint.Y;

				//设置矩形的大小
				if (Math.Abs(x) > 8 && Math.Abs(y) > 8)
				{
					rectangle.Width = Math.Abs(x);
					rectangle.Height = Math.Abs(y);

					//设置矩形的Canvas位置
					double x1 = x > 0 ? startPoint.X : p2.X;
					double y1 = y > 0 ? startPoint.Y : p2.Y;
					Canvas.SetLeft(rectangle, x1);
					Canvas.SetTop(rectangle, y1);

					// The Rect constructor orders the two corners itself, so the direction of the
					// drag does not matter.
					Rect selectrect = new Rect(startPoint, p2); //当前选框矩形

					JudgeCheckboxSelect(ctr, selectrect, maxRect);  //最大矩形选框
					maxRect = selectrect;
				}
			}
		}
		#endregion
		/// <summary>
		/// 轮循获取父对象
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="element"></param>
		/// <returns></returns>
		public static T FindVisualParent<T>(UIElement element) where T : UIElement
		{
			// The search starts with the element itself and goes up the visual tree; it returns
			// null when no match is found, or when the start element or a parent is not a
			// UIElement.
			UIElement parent = element;

			while (parent != null)
			{
				var correctlyTyped = parent as T;
				if (correctlyTyped != null)
				{
					return correctlyTyped;
				}

				parent = VisualTreeHelper.GetParent(parent) as UIElement;
			}

			return null;
		}

		/// <summary>
		/// 获取鼠标当前悬浮的对象
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public static T GetElementUnderMouse<T>() where T : UIElement
		{
			// Mouse.DirectlyOver is null when nothing is under the pointer, and the result is then
			// null.
			return FindVisualParent<T>(Mouse.DirectlyOver as UIElement);
		}

		/// <summary>
		/// 判断Check是否被选中
		/// </summary>
		/// <param name="relatedElem">the envoler of check box</param>
		/// <param name="rangeRect">the range selected</param>
		private void JudgeCheckboxSelect(UIElement relatedElem, Rect rangeRect, Rect maxRect)
		{
			var items = VisualHelper.GetChildObjects<CheckBox>(itemsStudent);
			foreach (var item in items)
			{
				// Each check box's bounds are put into the same coordinates as the selection
				// rectangle.
				var p1 = item.TranslatePoint(new Point(0, 0), relatedElem); //复选框相对于选框容器的位置
				var checkRect = new Rect(p1.X, p1.Y, item.ActualWidth, item.ActualHeight);

				// Enabled check boxes touched by the current rectangle are checked.
				if (rangeRect.IntersectsWith(checkRect) && item.IsEnabled)
				{
					item.IsChecked = true;
				}

				// When the rectangle got narrower or shorter since the last move, boxes outside
				// the previous rectangle are unchecked.
				if (maxRect.Width > rangeRect.Width || maxRect.Height > rangeRect.Height)
				{
					if (!maxRect.IntersectsWith(checkRect))
					{
						item.IsChecked = false;
					}
				}
			}
		}



		/// <summary>每个小组中学生拖动排序</summary>
		private void Ic_Student_OnMouseEnter(object sender, MouseEventArgs e)
		{
			ListBox current = sender as ListBox;
			// The ListBox Tag marks that a drag manager is already attached, so each list gets
			// only one manager, created on the first mouse enter.
			if (current != null && current.Tag == null)
			{
				ListBoxDragDropManager<studentInfo> dragMgr = new ListBoxDragDropManager<studentInfo>(current, true);
				dragMgr.ProcessDrop += dragMgr_ProcessDrop;

				current.Tag = dragMgr;
			}
		}

		void dragMgr_ProcessDrop(object sender, ProcessDropEventArgs<studentInfo> e)
		{
			// A negative OldIndex means the item did not come from this list, and no move is done.
			if (e.OldIndex > -1)
			{
				e.ItemsSource.Move(e.OldIndex, e.NewIndex);
			}
		}

		private void TbGroupOnOnEditSubmitEvent(AiPlainTextBox sender)
		{
			string stuName = sender.Text;
			// Only spaces are trimmed from both ends; an empty result is still stored as the group
			// name.
			stuName = stuName.Trim(' ');
			var data = (sender).DataContext as RalmeNix.JsonModel.Topic.GetClassStudents.groupInfo;
			if (data != null)
			{
				data.groupName = stuName;
			}
		}
	}
}
