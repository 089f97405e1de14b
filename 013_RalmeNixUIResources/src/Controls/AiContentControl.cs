/*
 * A content panel with a title area, description text, a "more" link and a collapse state, all
 * exposed as dependency properties. Once the template is applied, three named buttons are looked
 * up and wired. The expand and collapse buttons set IsCollapsed, and the more button raises the
 * bubbling MoreOperate routed event from this control. The button fields are filled only in
 * OnApplyTemplate, and a missing part is replaced by a detached button, so the wiring code never
 * receives null.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// 内容样式控件
    /// </summary>
    [TemplatePart(Name = BtnExpandName, Type = typeof(AiButton))]
    [TemplatePart(Name = BtnMoreOprName, Type = typeof(AiButton))]
    [TemplatePart(Name = BtnCollapseName, Type = typeof(AiButton))]
    public class AiContentControl : ContentControl
    {
        #region 控件名称

        /// <summary>
        /// 展开按钮
        /// </summary>
        private const string BtnExpandName = "BtnExpand";

        /// <summary>
        /// 更多操作
        /// </summary>
        private const string BtnMoreOprName = "BtnMoreOpr";

        /// <summary>
        /// 收起按钮
        /// </summary>
        private const string BtnCollapseName = "BtnCollapse";

        #endregion

        #region 模板控件定义

        /// <summary>
        /// 展开按钮
        /// </summary>
        private AiButton _btnExpand;

        /// <summary>
        /// 更多操作
        /// </summary>
        private AiButton _btnMoreOpr;

        /// <summary>
        /// 收起按钮
        /// </summary>
        private AiButton _btnCollapse;

        #endregion

        /// <summary>
        /// 是否显示更多的文字
        /// </summary>
        public static readonly DependencyProperty MoreTextVisibleProperty = DependencyProperty.Register(
            "MoreTextVisible",
            typeof(Visibility),
            typeof(AiContentControl),
            new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// 是否显示更多的文字
        /// </summary>
        public Visibility MoreTextVisible
        {
            // Defaults to Visible; this class never reads or changes it.
            get { return (Visibility)GetValue(MoreTextVisibleProperty); }
            set { SetValue(MoreTextVisibleProperty, value); }
        }

        /// <summary>
        /// 标题图片
        /// </summary>
        public static readonly DependencyProperty TitleImageProperty = DependencyProperty.Register(
            "TitleImage",
            typeof(string),
            typeof(AiContentControl),
            new PropertyMetadata(null));

        /// <summary>
        /// 标题图片
        /// </summary>
        public string TitleImage
        {
            // Holds an image path as a string, default null; this class does not load or check it.
            get { return (string)GetValue(TitleImageProperty); }
            set { SetValue(TitleImageProperty, value); }
        }

        /// <summary>
        /// 标题文字
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title",
            typeof(string),
            typeof(AiContentControl),
            new PropertyMetadata(null));


        /// <summary>
        /// 标题文字
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// 标题内容
        /// </summary>
        public static readonly DependencyProperty TitleContentProperty =
            DependencyProperty.Register("TitleContent", typeof(object), typeof(AiContentControl), new UIPropertyMetadata(null));

        /// <summary>
        /// 标题内容
        /// </summary>
        public object TitleContent
        {
            // Unlike the string Title, this accepts any object.
            get { return GetValue(TitleContentProperty); }
            set { SetValue(TitleContentProperty, value); }
        }

        /// <summary>
        /// 描述文本
        /// </summary>
        public static readonly DependencyProperty DescriptionTextProperty = DependencyProperty.Register(
            "DescriptionText",
            typeof(string),
            typeof(AiContentControl),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// 描述文本
        /// </summary>
        public string DescriptionText
        {
            // Defaults to an empty string, while Title, MoreText and TitleImage default to null.
            get { return (string)GetValue(DescriptionTextProperty); }
            set { SetValue(DescriptionTextProperty, value); }
        }

        /// <summary>
        /// 更多文本
        /// </summary>
        public static readonly DependencyProperty MoreTextProperty = DependencyProperty.Register(
            "MoreText",
            typeof(string),
            typeof(AiContentControl),
            new PropertyMetadata(null));

        /// <summary>
        /// 更多文本
        /// </summary>
        public string MoreText
        {
            get { return (string)GetValue(MoreTextProperty); }
            set { SetValue(MoreTextProperty, value); }
        }

        /// <summary>
        /// 是否已折叠
        /// </summary>
        public static readonly DependencyProperty IsCollapsedProperty = DependencyProperty.Register("IsCollapsed",
            typeof(bool),
            typeof(AiContentControl),
            new PropertyMetadata(false));

        /// <summary>
        /// 是否已折叠
        /// </summary>
        public bool IsCollapsed
        {
            get
            {
                // Returns false when the stored value is null. The expand and collapse buttons are
                // the only code here that sets this property.
                object obj = GetValue(IsCollapsedProperty);
                return (obj == null) ? false : (bool)obj;
            }
            set
            {
                SetValue(IsCollapsedProperty, value);
            }
        }

        /// <summary>
        /// 是否有折叠按钮
        /// </summary>
        public static readonly DependencyProperty HasCollapseButtonProperty = DependencyProperty.Register("HasCollapseButton",
            typeof(bool),
            typeof(AiContentControl),
            new PropertyMetadata(false));

        /// <summary>
        /// 是否有折叠按钮
        /// </summary>
        public bool HasCollapseButton
        {
            get
            {
                // Defaults to false; this class never reads it.
                object obj = GetValue(HasCollapseButtonProperty);
                return (obj == null) ? false : (bool)obj;
            }
            set
            {
                SetValue(HasCollapseButtonProperty, value);
            }
        }

        #region 自定义事件

        #region 事件：更多操作

        /// <summary>
        /// 更多操作事件
        /// </summary>
        public static readonly RoutedEvent MoreOperateEvent =
            EventManager.RegisterRoutedEvent("MoreOperate", RoutingStrategy.Bubble,
                                             typeof(RoutedEventHandler), typeof(AiContentControl));

        /// <summary>
        /// 更多操作事件
        /// </summary>
        public event RoutedEventHandler MoreOperate
        {
            // Handlers are stored on the routed event, so they can be attached here or on any
            // ancestor that MoreOperate bubbles up to.
            add { AddHandler(MoreOperateEvent, value); }
            remove { RemoveHandler(MoreOperateEvent, value); }
        }

        #endregion

        #endregion


        static AiContentControl()
        {
            // Makes the default style lookup use the AiContentControl type key. The template found
            // there must contain the named buttons for the click wiring to take effect.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiContentControl),
                                                     new FrameworkPropertyMetadata(typeof(AiContentControl)));
        }

        /// <summary>
        /// 重写此方法，用于获取模板控件
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Each part is looked up by name and its Click handler attached. If a name is absent,
            // the helper supplies a detached button that is never shown, so that action gets no
            // clicks.
            _btnExpand = GetTemplateChild<AiButton>(BtnExpandName);
            if (_btnExpand != null)
            {
                _btnExpand.Click += BtnExpandOnClick;
            }

            _btnMoreOpr = GetTemplateChild<AiButton>(BtnMoreOprName);
            if (_btnMoreOpr != null)
            {
                _btnMoreOpr.Click += BtnMoreOprOnClick;
            }

            _btnCollapse = GetTemplateChild<AiButton>(BtnCollapseName);
            if (_btnCollapse != null)
            {
                _btnCollapse.Click += BtnCollapseOnClick;
            }
        }

        /// <summary>
        /// 如果找不到需要的控件，则创建一个新实例
        /// </summary>
        /// <param name="childName"></param>
        /// <returns></returns>
        private T GetTemplateChild<T>(string childName)
            where T : FrameworkElement, new()
        {
            // The as cast yields null both when no element has this name and when the element has
            // another type. In either case a fresh T is created, so callers never get null.
            var child = GetTemplateChild(childName) as T;
            if (child == null)
            {
                child = new T();
            }

            return child;
        }

        /// <summary>
        /// 更多操作按钮单击事件
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="routedEventArgs">事件源</param>
        private void BtnMoreOprOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            // Raising the event from this control, with it as Source, lets ancestor handlers tell
            // which content control's more button was clicked.
            RaiseEvent(new RoutedEventArgs(MoreOperateEvent, this));
        }

        /// <summary>
        /// 展开按钮单击事件
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="routedEventArgs">事件源</param>
        private void BtnExpandOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            // Expanding only clears IsCollapsed; how content is shown or hidden depends on
            // whatever binds to that property.
            IsCollapsed = false;
        }

        /// <summary>
        /// 收起按钮单击事件
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="routedEventArgs">事件源</param>
        private void BtnCollapseOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            // Setting IsCollapsed to true when it already is true raises no change notification,
            // because a dependency property ignores unchanged values.
            IsCollapsed = true;
        }
    }
}
