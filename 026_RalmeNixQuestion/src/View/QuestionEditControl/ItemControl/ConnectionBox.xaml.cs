/*
 * Edits a matching question laid out in up to three columns, A, B and C, of ItemModel entries,
 * with lines drawn on myCanvas between items. The DataContext collection is handed to an
 * ItemsGroupManager, which splits it into per-column groups that Init binds to the three
 * ConnectItem columns. Buttons add an item at the end of a column, delete its last item together
 * with any line touching it, or toggle column C by creating or removing as many C items as B has.
 * Saved answers are drawn back as lines after loading, and GetAnswer turns the current lines into
 * a comma-separated string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using static RalmeNix.Question.Language.LanguageFactory;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.BusinessCommon.HtmlService;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using MelroRex.LaunchUtils;

namespace RalmeNix.Question.View.QuestionEditControl.ItemControl
{
    /// <summary>
    /// ConnectionBox.xaml 的交互逻辑
    /// </summary>
    public partial class ConnectionBox : UserControl
    {
        /// <summary>
        /// AddItem refuses any item whose index would exceed MaxItemCount - 1, so with indexes
        /// starting at 0 a column holds at most this many items.
        /// </summary>
        public int MaxItemCount = 15;//最多15个项目
        /// <summary>
        /// Lines to redraw, each written as two endpoints joined by '-'; it is set through
        /// AnswerList and drawn on Loaded.
        /// </summary>
        private List<string> answerList = null;
        public ItemsGroupManager GroupManager = new ItemsGroupManager();

        public ConnectionBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every new DataContext regroups the items through AllItem, which empties the groups
        /// before refilling them, and then rebinds the columns.
        /// </summary>
        void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            GroupManager.AllItem = this.DataContext as System.Collections.ObjectModel.ObservableCollection<CommonUIControl.QuestionControl.Core.ItemModel>;
            Init();
        }

        private void Init()
        {
            // Columns A and B are bound only when both have items; B hides its delete control
            // while only two columns are shown.
            if (GroupManager.GroupA.Count > 0 && GroupManager.GroupB.Count > 0)
            {
                //绑定数据
                myGroupA.myGroup.DataContext = GroupManager.GroupA;
                myGroupB.myGroup.DataContext = GroupManager.GroupB;
                myGroupB.IsShowRight = false;//B列不显示删除按钮
            }
            // When C has items it is shown and bound, B gets its delete control back, and the
            // column button switches to its remove caption.
            if (GroupManager.GroupC.Count > 0)
            {
                myGroupB.IsShowRight = true;
                myGroupC.Visibility = Visibility.Visible;
                myGroupC.myGroup.DataContext = GroupManager.GroupC;
                AddNewLable.Content = LanguageKeys.msg_RemoveColumns;
            }
        }

        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Lines can only be placed once the items have been positioned, so UpdateLayout runs
            // before ShowLine.
            if (answerList != null)
            {
                this.UpdateLayout();
                ShowLine();
            }
        }

        /// <summary>
        /// 界面显示连线， 显示答案时使用
        /// </summary>
        public void ShowLine()
        {
            if (answerList != null && answerList.Count > 0)
            {
                foreach (var line in answerList)
                {
                    // Empty entries and entries without a '-' are skipped.
                    if (!string.IsNullOrEmpty(line) && line.Contains("-"))
                    {
                        myCanvas.AddConnection(ConvertLine(line), true, false);//无动画,调用了会回调json，所以写false，
                    }
                }
            }
        }

        /// <summary>
        /// 删除条目时，同时移除连线
        /// </summary>
        /// <param name="item"></param>
        public void RemoveLine(CommonUIControl.QuestionControl.Core.ItemModel item)
        {
            // The canvas names an endpoint by the column letter followed by IndexNum, so the item
            // at IndexNum 3 in column C gives C3.
            var point = item.colNo + item.IndexNum;
            myCanvas.RemoveConnectionByPoint(point);
        }

        /// <summary>
        /// 转换连线类型
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public string[] ConvertLine(string line)
        {
            // Trace: 'A1-B2' is unchanged because A is below B; 'B1-C2' becomes 'D1' and 'E2',
            // each letter raised by 2; a line whose right end is in column A is never shifted.
            var ends = line.Split(new char[] { '-' });

            var left = char.Parse(ends[0].Substring(0, 1));
            //因为B列和C列的应用使用相同的控件，A1 A2 B1 B2 C1 C2
            //界面已经修改，按照C //向左边偏移，所以这里需要修改
            //配置时A1应该能连到B1但A1和 B1离插件位置非常近。
            //所以要加+2，B1 //B2，C1，C2 本身在B列和C列就相差3个位置，加上移动的B列距离总共相差5个位置
            //（B列移动到C列位置需要2个位置，C列移动（但不会创建）到A1列需要3个位置）
            // 右边+2不会与原来数据冲突
            if (left >= char.Parse("B") && (ends[1].Substring(0, 1) != "A"))//A列不移动，不需要增加
            {
                left += (char)2;
                var right = char.Parse(ends[1].Substring(0, 1));
                right += (char)2;
                ends[0] = left.ToString() + ends[0].Substring(1);
                ends[1] = right.ToString() + ends[1].Substring(1);
            }
            return ends;
        }

        public string GetAnswer()
        {
            string allAnswer = "";
            // Each line is written as source group name and tag, then '-', then sink group name
            // and tag, and a comma follows every entry.
            foreach (var item in this.myCanvas.GetAllConnection())
            {
                allAnswer += item.Source.ParentDesignerItem.UseGroupName + item.Source.ParentDesignerItem.Tag;
                allAnswer += "-" + item.Sink.ParentDesignerItem.UseGroupName + item.Sink.ParentDesignerItem.Tag;
                allAnswer += "," ;
            }
            // Only the trailing comma is cut off; with no lines the result is an empty string.
            if (allAnswer.Length>0)
            {
                return allAnswer.Substring(0,allAnswer.Length -1);
            }
            return "";
        }

        public List<string> AnswerList
        {
            get { return answerList; }
            set { answerList = value; }
        }

        /// <summary>
        /// 在所在列中添加项
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var b = sender as Button;
            if (b == null)
            {
                return;
            }

            // The clicked button sits in a StackPanel inside one of the three ConnectItem columns,
            // and that column's Name picks the group to extend.
            StackPanel item = b.Parent as StackPanel;
            if (item == null)
            {
                return;
            }

            var parent = VisualTreeUtils.GetParentObject<ConnectItem>(item, "");
            if (parent != null)
            {
                var name = parent.Name;
                switch (name)
                {
                    case "myGroupA":
                        AddItem(GroupManager.GroupA);
                        break;
                    case "myGroupB":
                        AddItem(GroupManager.GroupB);
                        break;
                    case "myGroupC":
                        AddItem(GroupManager.GroupC);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 在分组中添加项
        /// </summary>
        /// <param name="group"></param>
        private void AddItem(System.Collections.ObjectModel.ObservableCollection<CommonUIControl.QuestionControl.Core.ItemModel> group)
        {
            // The new index is one past the last item's IndexNum: at 13 it becomes 14 and the item
            // is added, at 14 it would be 15 and the click does nothing; Last() needs the group to
            // hold at least one item.
            var last = group.Last();
            var index = last.IndexNum;
            index++;//最大的序号加
            if (index > MaxItemCount - 1)
            {
                return;
            }
            CommonUIControl.QuestionControl.Core.ItemModel newStart = new CommonUIControl.QuestionControl.Core.ItemModel();
            newStart.Index = index.ToString();
            // Column, group name and sequence number follow the last item, and the content starts
            // as a blank input.
            newStart.colNo = last.colNo;
            newStart.content = HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true, false, false,false);
            newStart.ThisGroupName = last.ThisGroupName;
            newStart.sequenceno = newStart.IndexNum.ToString();
            // GroupManager.AddItem puts the item into AllItem and into its column group, so the
            // bound column shows it at once.
            GroupManager.AddItem(newStart);
        }

        /// <summary>
        /// 删除所在列的最后一项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            var b = sender as Button;
            if (b == null)
            {
                return;
            }

            StackPanel item = b.Parent as StackPanel;
            if (item == null)
            {
                return;
            }

            var parent = VisualTreeUtils.GetParentObject<ConnectItem>(item, "");
            if (parent != null)
            {
                CommonUIControl.QuestionControl.Core.ItemModel last = new CommonUIControl.QuestionControl.Core.ItemModel();
                switch (parent.Name)
                {
                    case "myGroupA":
                        // A column always keeps at least one item: with fewer than two the click
                        // returns without removing anything.
                        if (GroupManager.GroupA.Count >= 2)
                        {
                            last = GroupManager.GroupA.Last();
                        }
                        else
                        {
                            return;
                        }
                        break;
                    case "myGroupB":
                        if (GroupManager.GroupB.Count >= 2)
                        {
                            last = GroupManager.GroupB.Last();
                        }
                        else
                        {
                            return;
                        }
                        break;
                    case "myGroupC":
                        if (GroupManager.GroupC.Count >= 2)
                        {
                            last = GroupManager.GroupC.Last();
                        }
                        else
                        {
                            return;
                        }
                        break;
                    default:
                        
                        break;
                }
                //删除试题时删除与试题相关连的线
                RemoveLine(last);
                GroupManager.RemoveItem(last);
            }
        }

        /// <summary>
        /// 添加C列
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddDelete_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as UIResources.Controls.AiButton;
            //C列是否为显示状态，如果显示则隐藏C列
            if (myGroupC.Visibility == Visibility.Visible)
            {
                // GroupC is copied first because RemoveItem changes GroupC, and changing a
                // collection while enumerating it would throw.
                System.Collections.ObjectModel.ObservableCollection<CommonUIControl.QuestionControl.Core.ItemModel> list = new System.Collections.ObjectModel.ObservableCollection<CommonUIControl.QuestionControl.Core.ItemModel>();
                foreach (var item in GroupManager.GroupC)
                {
                    list.Add(item);
                }
                foreach (var item in list)
                {
                    RemoveLine(item);
                    GroupManager.RemoveItem(item);
                }
                myGroupC.Visibility = Visibility.Collapsed;
                button.Text = LanguageKeys.msg_AddColums;
            }
            else //不显示C列，则将B列的内容复制到C列
            {
                int index = 0;
                // Column C gets one new blank item for each B item, indexed from 0.
                foreach (var item in GroupManager.GroupB)
                {
                    CommonUIControl.QuestionControl.Core.ItemModel iModel = new CommonUIControl.QuestionControl.Core.ItemModel();
                    iModel.Index = index.ToString();
                    iModel.colNo = "C";
                    iModel.content = HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true, false, false,false);
                    iModel.ThisGroupName = iModel.colNo;
                    iModel.sequenceno = iModel.IndexNum.ToString();
                    // Adding to AllItem first means the Contains check in GroupManager.AddItem
                    // skips a second add, so the item only goes into GroupC.
                    GroupManager.AllItem.Add(iModel);
                    GroupManager.AddItem(iModel);
                    index++;
                }
                myGroupC.Visibility = Visibility.Visible;
                button.Text = LanguageKeys.msg_RemoveColumns;
            }
            // Init rebinds the columns and, when C now has items, shows it and sets the remove
            // caption.
            Init();
        }


    }
}
