/*
 * Drag source for the teach-plan list. It blocks dragging of resource-list items and passes the
 * actual drag work to the library's default handler. At each stage (start, drop, cancel) it
 * broadcasts a DragDropMsg through the core messenger so other parts of the program can react.
 */
using MelroRex.LaunchUtils;
using RalmeNix.TeachPlanIn.Models;
using GongSolutions.Wpf.DragDrop;
using System;
using AddinService.Message;

namespace RalmeNix.TeachPlanIn.Handler
{
	public class TeachPlanDragHandler : IDragSource
	{

		public void StartDrag(IDragInfo dragInfo)
		{
			// The start message goes out before the default handler begins the drag, so listeners
			// hear about it first.
			RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(DragDropMsg.MSG_DRAGSTART);

			DragDrop.DefaultDragHandler.StartDrag(dragInfo);
		}

		public bool CanStartDrag(IDragInfo dragInfo)
		{
			var dragItem = dragInfo.SourceItem as TeachPlanItemBase;
			// Resource-list items stay in place; any other source, including one that is not a
			// TeachPlanItemBase, may be dragged.
			if (dragItem != null && dragItem.ItemType == RalmeNix.TeachPlanIn.Enum.TeachPlanItemTypeEnum.ResourceList)
			{
				return false;
			}

			return true;
		}


		public void Dropped(IDropInfo dropInfo)
		{
			var manager = Core.CoreFactory.GetInstance().GetMessangerService();
			// An unhandled drop sends MSG_DROPEND with dropInfo attached for listeners to act on;
			// a handled one sends MSG_DROPCANCEL instead.
			if (dropInfo.NotHandled)
			{
				manager.GetMessanger().NotifyColleagues(DragDropMsg.MSG_DROPEND, dropInfo);
			}
			else
			{
				manager.GetMessanger().NotifyColleagues(DragDropMsg.MSG_DROPCANCEL);
			}
		}

		public void DragCancelled()
		{
			RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(DragDropMsg.MSG_DROPCANCEL);
		}

		public bool TryCatchOccurredException(Exception exception)
		{
			Log.Write(Log.LogType.Error, exception, "拖拽教案出错");
			// The error is logged, and returning false reports it to the drag library as not
			// handled.
			return false;
		}

	}
}
