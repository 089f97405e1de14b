/*
 * Keeps one master collection of ItemModel entries and three column collections, A, B and C, each
 * item placed by its ThisGroupName. AddItem and RemoveItem update the master collection and the
 * matching column together, so both stay in step; an item with any other group name lives only in
 * the master collection. AllItem must be assigned before AddItem or RemoveItem is called, because
 * both use it directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using RalmeNix.CommonUIControl.QuestionControl.Core;

namespace RalmeNix.Question.View.QuestionEditControl.ItemControl
{
    /// <summary>
    /// 分组管理
    /// </summary>
    public class ItemsGroupManager : INotifyPropertyChanged
    {
        /// <summary>
        /// 所有数据
        /// </summary>
        private ObservableCollection<ItemModel> allItem;
        /// <summary>
        /// Created lazily by the GroupA, GroupB and GroupC getters, so the groups are never null
        /// when read through them.
        /// </summary>
        private ObservableCollection<ItemModel> groupA;
        private ObservableCollection<ItemModel> groupB;
        private ObservableCollection<ItemModel> groupC;

        public event PropertyChangedEventHandler PropertyChanged;
        public void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        /// <summary>
        /// Assigning a collection clears the groups first and then adds its items to them, so
        /// setting the same data again replaces the previous contents.
        /// </summary>
        public ObservableCollection<ItemModel> AllItem
        {
            get { return allItem; }
            set
            {
                allItem = value;
                // The existing column collections are emptied in place, so bindings to them stay
                // valid.
                GroupA.Clear();
                GroupB.Clear();
                GroupC.Clear();
                if (allItem != null)
                {
                    foreach (var item in allItem)
                    {
                        // Each item is already in allItem, so the Contains check in AddItem adds
                        // nothing to the collection being enumerated and only sorts the item into
                        // its column.
                        AddItem(item);
                    }
                }
            }
        }

        /// <summary>
        /// 添加项目
        /// </summary>
        /// <param name="item"></param>
        public void AddItem(ItemModel item)
        {
            // The Contains check keeps an item passed in twice from being duplicated in the master
            // list; the column add has no such check.
            if (!allItem.Contains(item))
            {
                allItem.Add(item);
            }
            if (item.ThisGroupName == "A")
            {
                GroupA.Add(item);
            }
            else if (item.ThisGroupName == "B")
            {
                GroupB.Add(item);
            }
            else if (item.ThisGroupName == "C")
            {
                GroupC.Add(item);
            }
        }


        /// <summary>
        /// 移除项目
        /// </summary>
        /// <param name="item"></param>
        public void RemoveItem(ItemModel item)
        {
            // Removing an item that a collection does not hold leaves that collection unchanged.
            allItem.Remove(item);
            if (item.ThisGroupName == "A")
            {
                GroupA.Remove(item);
            }
            else if (item.ThisGroupName == "B")
            {
                GroupB.Remove(item);
            }
            else if (item.ThisGroupName == "C")
            {
                GroupC.Remove(item);
            }
        }
        public ObservableCollection<ItemModel> GroupA
        {
            get
            {
                if (groupA == null)
                {
                    groupA = new ObservableCollection<ItemModel>();
                }
                return groupA;
            }
            // Replacing a group raises PropertyChanged; Add, Remove and Clear on the current
            // collection are reported by the collection itself.
            set
            {
                groupA = value;
                FirePropertyChanged("GroupA");
            }
        }

        public ObservableCollection<ItemModel> GroupB
        {
            get
            {
                if (groupB == null)
                {
                    groupB = new ObservableCollection<ItemModel>();
                }
                return groupB;
            }
            set
            {
                groupB = value;
                FirePropertyChanged("GroupB");
            }
        }

        public ObservableCollection<ItemModel> GroupC
        {
            get
            {
                if (groupC == null)
                {
                    groupC = new ObservableCollection<ItemModel>();
                }
                return groupC;
            }
            set
            {
                groupC = value;
                FirePropertyChanged("GroupC");
            }
        }

    }
}
