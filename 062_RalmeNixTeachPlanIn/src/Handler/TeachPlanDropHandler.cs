/*
 * Drop target for a teaching-plan list. During DragOver it shows where a dragged item will land by
 * moving a blank placeholder row through the target collection. In Drop it asks for confirmation
 * when an item with the same LinkType is already present. The placeholder is the first item whose
 * ItemType is None, and DragOver inserts a new TeachPlanEmpty when none is found or after removing
 * the old one.
 */
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.TeachPlanIn.Enum;
using RalmeNix.TeachPlanIn.Language;
using RalmeNix.TeachPlanIn.Models;
using RalmeNix.UIResources.Enums;
using GongSolutions.Wpf.DragDrop;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace RalmeNix.TeachPlanIn.Handler
{
    public class TeachPlanDropHandler : IDropTarget
    {
        public void DragOver(IDropInfo dropInfo)
        {
            // The library's default handling runs first, and the effect and adorner set below
            // override what it chose.
            GongSolutions.Wpf.DragDrop.DragDrop.DefaultDropHandler.DragOver(dropInfo);
            if (dropInfo.Data == null)
                return;
            var sourceItem = dropInfo.Data as TeachPlanItemBase;

            var targetCollection = dropInfo.TargetCollection as ObservableCollection<TeachPlanItemBase>;

            bool previewHasRemove = false; //是否将空白的Item移除

            if (sourceItem != null && targetCollection != null)
            {
                dropInfo.Effects = DragDropEffects.Copy;
                dropInfo.DropTargetAdorner = null;

                // 1、当空白的行被移除后，再插入的时候要考虑顺序生变化。
                // 2、当空白行是Index=0时移除会出现索引为-1的情况，插入时判断不为负数。
                var previewSpaceItem = targetCollection.FirstOrDefault(o => o.ItemType == TeachPlanItemTypeEnum.None);
                if (previewSpaceItem != null)
                {
                    // A placeholder already at the insert index, or just before it, stays where it
                    // is. Otherwise it is removed and inserted again.
                    var oldIndex = targetCollection.IndexOf(previewSpaceItem);
                    //插入之至上则不删除
                    if (oldIndex == dropInfo.InsertIndex || oldIndex == dropInfo.InsertIndex - 1 || oldIndex < 0)
                        return;

                    targetCollection.RemoveAt(oldIndex);

                    // Removing an item before the insert index shifts later items down by one, so
                    // the index is reduced. For example, with the placeholder at 2 and InsertIndex
                    // 5, it is removed and inserted at 4, the same visual slot. With the
                    // placeholder at 6 and InsertIndex 1, it goes to 1 unchanged.
                    previewHasRemove = dropInfo.InsertIndex > oldIndex;
                }

                var insertIndex = previewHasRemove ? dropInfo.InsertIndex - 1 : dropInfo.InsertIndex;

                insertIndex = insertIndex >= 0 ? insertIndex : 0;

                targetCollection.Insert(insertIndex, new TeachPlanEmpty());
            }
        }

        public void Drop(IDropInfo dropInfo)
        {
            var sourceItem = dropInfo.Data as TeachPlanItemBase;

            if (sourceItem != null && !string.IsNullOrEmpty(sourceItem.LinkType))
            {
                var targetCollection = dropInfo.TargetCollection as ObservableCollection<TeachPlanItemBase>;
                // Duplicates are found by LinkType only, and the user is asked only when a match
                // exists.
                if (targetCollection != null && targetCollection.Any(o => o.LinkType == sourceItem.LinkType))
                {
                    if (MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TeachPlanIn_ConfirmCite,
                            MsgButton.OkCancel, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) ==
                        MsgResult.Cancel)
                    {
                        // Cancelling sets NotHandled to false and returns. Every other path,
                        // including data that is not a TeachPlanItemBase or has no LinkType, ends
                        // with NotHandled set to true.
                        dropInfo.NotHandled = false;
                        return;
                    }
                }
            }

            dropInfo.NotHandled = true;
        }
    }
}
