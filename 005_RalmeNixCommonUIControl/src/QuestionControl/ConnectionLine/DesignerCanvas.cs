/*
 * Canvas that holds DesignerItem elements and the Connection lines drawn between them.
 * AddConnection rebuilds listDesignerItem by walking the visual tree for visible DesignerItems. It
 * resolves both endpoints from keys made of a group letter plus a tag, and inserts a Connection as
 * the first child. The delete methods gather the current Connection children, call each one's
 * Connection_Unloaded and remove it. MeasureOverride reports the children's extent plus a margin
 * rather than the zero size a plain Canvas reports. SelectedItems is the shared selection list
 * used by DesignerItem and the thumbs.
 */
namespace RalmeNix.CommonUIControl.QuestionControl.ConnectionLine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// 画布
    /// </summary>
    public class DesignerCanvas : Canvas
    {
        //用于缓存连接的目标连接条
        public List<DesignerItem> listDesignerItem = new List<DesignerItem>();

        /// <summary>
        /// Backing field for SelectedItems. The getter creates an empty list on first use, or again
        /// after the setter stores null.
        /// </summary>
        private List<ISelectable> selectedItems;

        /// <summary>
        /// 构造
        /// </summary>
        public DesignerCanvas()
        {
            this.AllowDrop = true;
            this.Loaded += new RoutedEventHandler(DesignerCanvas_Loaded);
            this.Unloaded += new RoutedEventHandler(DesignerCanvas_Unloaded);
        }

        private void DesignerCanvas_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 选中的条
        /// </summary>
        public List<ISelectable> SelectedItems
        {
            get
            {
                if (selectedItems == null)
                    selectedItems = new List<ISelectable>();

                return selectedItems;
            }
            set
            {
                selectedItems = value;
            }
        }

        /// <summary>
        /// 重绘
        /// </summary>
        /// <param name="constraint"></param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // Unset Left or Top (NaN) counts as 0, and each child is measured with the canvas's
            // own constraint. Example: a child at 30,40 wanting 100x20 gives 130x60, and the
            // margin makes it 140x70.
            Size size = new Size();
            foreach (UIElement element in this.Children)
            {
                double left = Canvas.GetLeft(element);
                double top = Canvas.GetTop(element);
                left = double.IsNaN(left) ? 0 : left;
                top = double.IsNaN(top) ? 0 : top;

                //measure desired size for each child
                element.Measure(constraint);

                Size desiredSize = element.DesiredSize;
                if (!double.IsNaN(desiredSize.Width) && !double.IsNaN(desiredSize.Height))
                {
                    size.Width = Math.Max(size.Width, left + desiredSize.Width);
                    size.Height = Math.Max(size.Height, top + desiredSize.Height);
                }
            }
            // add margin 
            size.Width += 10;
            size.Height += 10;
            return size;
        }

        /// <summary>
        /// 获取所有的连接
        /// </summary>
        /// <returns></returns>
        public List<Connection> GetAllConnection()
        {
            List<Connection> list = new List<Connection>();
            foreach (UIElement element in this.Children)
            {
                if (element is Connection)
                {
                    list.Add(element as Connection);
                }
            }
            return list;
        }

        /// <summary>
        /// 添加连接
        /// </summary>
        public void AddConnection(string[] key, bool isRight = true, bool isStudentAnswer = false)
        {
            // The key array needs at least two entries, start then end. An entry such as "A3"
            // matches an item with GroupName "A" and Tag "3". If either endpoint is not found, the
            // method returns and nothing is drawn.
            string strStarter = key[0];
            string strEnd = key[1];
            listDesignerItem.Clear();
            GetChildObject(this);
            DesignerItem startDesignerItem = GetDesignerItem(strStarter);
            if (startDesignerItem == null)
            {
                return;
            }
            DesignerItem endDesinerItem = GetDesignerItem(strEnd);
            if (endDesinerItem == null)
            {
                return;
            }
            AdornerLayer aLayer = AdornerLayer.GetAdornerLayer(this);
            Connection conn = new Connection(startDesignerItem.SourceConnector, endDesinerItem.SourceConnector);
            // A style is chosen only for student answers: "conncetionStyle" when wrong,
            // "conncetionStuAnswer" when right. Other connections, or a missing resource, keep the
            // default style.
            if (isStudentAnswer)
            {
                if (!isRight)
                {
                    if (this.TryFindResource("conncetionStyle") is Style)
                    {
                        conn.Style = this.TryFindResource("conncetionStyle") as Style;
                    }
                }
                else
                {
                    if (this.TryFindResource("conncetionStuAnswer") is Style)
                    {
                        conn.Style = this.TryFindResource("conncetionStuAnswer") as Style;
                    }
                }
            }
            // Inserting at index 0 puts the line before the items in child order, and its z-index
            // is set to 90.
            this.Children.Insert(0, conn);
            Panel.SetZIndex(conn, 90);           

        }

        /// <summary>
        /// The first character of the key is compared with GroupName and the rest with the Tag
        /// text. An empty key throws on Substring(1). RemoveConnectionByPoint builds its keys from
        /// UseGroupName instead.
        /// </summary>
        public DesignerItem GetDesignerItem(string key)
        {
            if (listDesignerItem.Count > 0)
            {
                foreach (DesignerItem item in listDesignerItem)
                {
                    if (item.Tag != null && item.Tag.ToString() == key.Substring(1) && item.GroupName == key.Substring(0, 1))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first walk. When it finds a visible DesignerItem, it adds the item and does not
        /// look inside it. Hidden items are searched through. Nothing stops the same item being
        /// added again on a repeated walk without clearing the list.
        /// </summary>
        public void GetChildObject(DependencyObject obj)
        {
            DependencyObject child = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);
                if (child is DesignerItem && ((DesignerItem)child).Visibility == Visibility.Visible)
                {
                    listDesignerItem.Add((DesignerItem)child);
                }
                else
                {
                    if (VisualTreeHelper.GetChildrenCount(child) > 0)
                    {
                        GetChildObject(child);
                    }
                }
            }
        }

        private void key_OnHotKey()
        {
        }

        private void DesignerCanvas_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 删除选中的连接
        /// </summary>
        public void DeleteSelectConnection()
        {
            // Iterates a separate list from GetAllConnection, so removing children during the loop
            // is allowed. Connection_Unloaded is called with null arguments before each removal.
            var list = GetAllConnection();
            foreach (Connection conn in list)
            {
                if (conn.IsSelected)
                {
                    conn.Connection_Unloaded(null, null);
                    this.Children.Remove(conn);
                    this.InvalidateVisual(); //刷新。
                }
            }
        }

        /// <summary>
        /// 删除所有连接
        /// </summary>
        public void DeleteConnection()
        {
            // GetAllConnection always returns a list, so with no connections the loop does
            // nothing.
            var list = GetAllConnection();
            if (list != null)
            {
                foreach (Connection conn in list)
                {
                    conn.Connection_Unloaded(null, null);
                    this.Children.Remove(conn);
                    this.InvalidateVisual(); //刷新。
                }
            }
        }

        /// <summary>
        /// 根据ID删除连接
        /// </summary>
        /// <param name="point"></param>
        public void RemoveConnectionByPoint(string point)
        {
            List<Connection> list = GetAllConnection();
            foreach (Connection conn in list)
            {
                // Each end's key is UseGroupName followed by the Tag text, and a match on either
                // end removes the line. A null Tag throws here.
                string source = conn.Source.ParentDesignerItem.UseGroupName + conn.Source.ParentDesignerItem.Tag.ToString();
                string sink = conn.Sink.ParentDesignerItem.UseGroupName + conn.Sink.ParentDesignerItem.Tag.ToString();
                if (point == source || point == sink)
                {
                    conn.Connection_Unloaded(null, null);
                    this.Children.Remove(conn);
                    this.InvalidateVisual(); //刷新。
                }
            }
        }
    }
}
