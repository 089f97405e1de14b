/*
 * Selectable content control placed on a DesignerCanvas. Its GroupName, UseGroupName and Tag form
 * the keys that connection code matches on, and it owns a Connector found in its visual tree. On
 * Loaded it finds that Connector and copies templates from attached properties set on its content
 * onto its own drag-thumb and connector-decorator parts. Mouse-down keeps each item's IsSelected
 * in step with the canvas's SelectedItems list.
 */
namespace RalmeNix.CommonUIControl.QuestionControl.ConnectionLine
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    [TemplatePart(Name = "PART_DragThumb", Type = typeof(DragThumb))]
    [TemplatePart(Name = "PART_ResizeDecorator", Type = typeof(Control))]
    [TemplatePart(Name = "PART_ConnectorDecorator", Type = typeof(Control))]
    [TemplatePart(Name = "PART_ContentPresenter", Type = typeof(ContentPresenter))]
    public class DesignerItem : ContentControl, ISelectable
    {
        /// <summary>
        /// GroupName is matched by DesignerCanvas.GetDesignerItem, while UseGroupName is used by
        /// RemoveConnectionByPoint.
        /// </summary>
        public static readonly DependencyProperty GroupNameProperty =
            DependencyProperty.Register("GroupName", typeof(string), typeof(DesignerItem), new UIPropertyMetadata());

        public static readonly DependencyProperty UseGroupNameProperty =
            DependencyProperty.Register("UseGroupName", typeof(string), typeof(DesignerItem), new UIPropertyMetadata());

        public static readonly DependencyProperty IsSelectedProperty =
           DependencyProperty.Register("IsSelected", typeof(bool), typeof(DesignerItem), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// These attached templates are read from the root visual of the item's content, not from
        /// the item itself, in DesignerItem_Loaded.
        /// </summary>
        public static readonly DependencyProperty DragThumbTemplateProperty =
            DependencyProperty.RegisterAttached("DragThumbTemplate", typeof(ControlTemplate), typeof(DesignerItem));

        public static readonly DependencyProperty ConnectorDecoratorTemplateProperty =
            DependencyProperty.RegisterAttached("ConnectorDecoratorTemplate", typeof(ControlTemplate), typeof(DesignerItem));

        public static readonly DependencyProperty IsDragConnectionOverProperty =
            DependencyProperty.Register("IsDragConnectionOver", typeof(bool), typeof(DesignerItem), new FrameworkPropertyMetadata(false));

        private Connector sourceConnector;

        /// <summary>
        /// The getter searches the visual tree only while no connector is cached. DataContext is
        /// set only when this getter does the search. If DesignerItem_Loaded found the connector
        /// first, the getter returns it without setting DataContext.
        /// </summary>
        public Connector SourceConnector
        {
            get
            {
                if (sourceConnector == null)
                {
                    GetChildConnector(this);
                    if (sourceConnector != null)
                        sourceConnector.DataContext = this;
                }
                return sourceConnector;
            }
        }

        public string GroupName
        {
            get
            {
                return (string)GetValue(GroupNameProperty);
            }
            set
            {
                SetValue(GroupNameProperty, value);
            }
        }

        public string UseGroupName
        {
            get
            {
                return (string)GetValue(UseGroupNameProperty);
            }
            set
            {
                SetValue(UseGroupNameProperty, value);
            }
        }

        public bool IsSelected
        {
            get
            {
                return (bool)GetValue(IsSelectedProperty);
            }
            set
            {
                SetValue(IsSelectedProperty, value);
            }
        }

        public static ControlTemplate GetDragThumbTemplate(UIElement element)
        {
            return (ControlTemplate)element.GetValue(DragThumbTemplateProperty);
        }

        public static void SetDragThumbTemplate(UIElement element, ControlTemplate value)
        {
            element.SetValue(DragThumbTemplateProperty, value);
        }

        public static ControlTemplate GetConnectorDecoratorTemplate(UIElement element)
        {
            return (ControlTemplate)element.GetValue(ConnectorDecoratorTemplateProperty);
        }

        public static void SetConnectorDecoratorTemplate(UIElement element, ControlTemplate value)
        {
            element.SetValue(ConnectorDecoratorTemplateProperty, value);
        }

        public bool IsDragConnectionOver
        {
            get
            {
                return (bool)GetValue(IsDragConnectionOverProperty);
            }
            set
            {
                SetValue(IsDragConnectionOverProperty, value);
            }
        }

        static DesignerItem()
        {
            // Points the default style key at this type so the theme style for DesignerItem
            // applies.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DesignerItem), new FrameworkPropertyMetadata(typeof(DesignerItem)));
        }

        public DesignerItem()
        {
            this.Loaded += new RoutedEventHandler(DesignerItem_Loaded);
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            // Selection only changes when the direct visual parent is a DesignerCanvas.
            DesignerCanvas designer = VisualTreeHelper.GetParent(this) as DesignerCanvas;

            // Ctrl or Shift toggles this item in and out of the selection. A plain click on an
            // unselected item clears every other selection and selects only this one. A plain
            // click on an item already selected changes nothing, leaving the group for DragThumb
            // to move together.
            if (designer != null)
                if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != ModifierKeys.None)
                    if (IsSelected)
                    {
                        IsSelected = false;
                        designer.SelectedItems.Remove(this);
                    }
                    else
                    {
                        IsSelected = true;
                        designer.SelectedItems.Add(this);
                    }
                else if (!IsSelected)
                {
                    foreach (ISelectable item in designer.SelectedItems)
                        item.IsSelected = false;

                    designer.SelectedItems.Clear();
                    IsSelected = true;
                    designer.SelectedItems.Add(this);
                }
            // The event is left unhandled so it continues on to child elements such as the drag
            // thumb.
            e.Handled = false;
        }

        private void DesignerItem_Loaded(object sender, RoutedEventArgs e)
        {
            GetChildConnector(this);
            // Template parts can only be found once the template has been applied, which is why
            // this runs on Loaded. The content's first visual child supplies the attached
            // templates.
            if (Template != null)
            {
                var contentPresenter =
                    Template.FindName("PART_ContentPresenter", this) as ContentPresenter;
                if (contentPresenter != null && VisualTreeHelper.GetChildrenCount(contentPresenter) > 0)
                {
                    UIElement contentVisual = VisualTreeHelper.GetChild(contentPresenter, 0) as UIElement;
                    if (contentVisual != null)
                    {
                        DragThumb thumb = Template.FindName("PART_DragThumb", this) as DragThumb;
                        Control connectorDecorator = Template.FindName("PART_ConnectorDecorator", this) as Control;

                        if (thumb != null)
                        {
                            // A part's template is replaced only when the content set one;
                            // otherwise it keeps its own.
                            ControlTemplate dragThumbTemplate = GetDragThumbTemplate(contentVisual);
                            if (dragThumbTemplate != null)
                                thumb.Template = dragThumbTemplate;
                        }

                        if (connectorDecorator != null)
                        {
                            ControlTemplate connectorDecoratorTemplate = GetConnectorDecoratorTemplate(contentVisual);
                            if (connectorDecoratorTemplate != null)
                                connectorDecorator.Template = connectorDecoratorTemplate;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 析构方法
        /// </summary>
        public void Unloaded()
        {
            //连接条
            if (this.SourceConnector != null)
            {
                //删除出口连接线
                if (this.SourceConnector.Connections != null && this.SourceConnector.Connections.Count > 0)
                {
                    // This method is not subscribed to any event in this class, so it runs only
                    // when called. Each connection on the item's connector has RemoveSelf called
                    // on it.
                    foreach (Connection item in this.SourceConnector.Connections)
                    {
                        item.RemoveSelf();
                    }
                }
            }
        }

        /// <summary>
        /// 获取这个Item的Connector对象
        /// </summary>
        public void GetChildConnector(DependencyObject obj)
        {
            // The search stops descending at a Connector but still visits the remaining siblings,
            // so with several connectors the last one found depth-first is kept. Each found
            // connector takes this item's IsEnabled value at the time of the search.
            if (obj is Connector)
            {
                sourceConnector = (Connector)obj;//赋值Connector对象
                sourceConnector.IsEnabled = IsEnabled;
            }
            else
            {
                if (VisualTreeHelper.GetChildrenCount(obj) > 0)
                {
                    for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
                    {
                        GetChildConnector(VisualTreeHelper.GetChild(obj, i));
                    }
                }
                else
                {
                    return;
                }
            }
        }
    }
}
