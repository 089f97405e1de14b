/*
 * Hosts an editing box together with one lazily created AiRichToolBar that is shown only while the
 * box has focus. On focus the toolbar is tied to this editor and moved into ToolBarPan, and on
 * focus loss it is hidden and detached again. SetBind connects the box's Text property to a source
 * through DocumentConverter, and the toolbar's screen-capture event is raised again from this
 * control as a bubbling routed event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using RalmeNix.CommonUIControl.Converts.QuestionConvert;
using RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using System.ComponentModel;
namespace RalmeNix.CommonUIControl.AiRichTextBox
{
    /// <summary>
    /// AiRichTextEditor.xaml 的交互逻辑
    /// </summary>
    public partial class AiRichTextEditor : UserControl
    {
        public static readonly DependencyProperty IsHideFormulaProperty =
            DependencyProperty.Register("IsHideFormula", typeof(bool), typeof(AiRichTextEditor), new PropertyMetadata(false, IsHideFormulaChanged));

        /// <summary>
        /// Only a change to true has an effect: it collapses the toolbar's InsertFormula and
        /// InsertSing buttons, and setting the property back to false does not show them again.
        /// </summary>
        private static void IsHideFormulaChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var aiRichTextEditor = d as AiRichTextEditor;

            if (aiRichTextEditor != null)
            {
                if ((bool)e.NewValue)
                {
                    // Reading ToolBar creates the toolbar on first access, so this check always
                    // passes.
                    if (aiRichTextEditor.ToolBar != null)
                    {
                        aiRichTextEditor.ToolBar.InsertFormula.Visibility = Visibility.Collapsed;
                        aiRichTextEditor.ToolBar.InsertSing.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        public bool IsHideFormula
        {
            get { return (bool)GetValue(IsHideFormulaProperty); }
            set { SetValue(IsHideFormulaProperty, value); }
        }

        private AiRichToolBar _toolBar;

        /// <summary>
        /// 工具箱
        /// </summary>
        public AiRichToolBar ToolBar
        {
            // Created once on first access with InsertFormula collapsed; each completed screen
            // capture raises ScreenCaputreCompletedEvent from this control and returns focus to
            // mainRTB.
            get
            {
                if (_toolBar == null)
                {
                    _toolBar = new AiRichToolBar();
                    //不能插入公式
                    _toolBar.InsertFormula.Visibility = Visibility.Collapsed;
                    _toolBar.ScreenCaputreCompleted += (a, b) =>
                    {
                        var arg = new RoutedPropertyChangedEventArgs<RoutedEventArgs>(null, null, ScreenCaputreCompletedEvent);
                        RaiseEvent(arg);
                        mainRTB.Focus();
                    };
                }
                return _toolBar;
            }

        }

        private int maxtImageWidth = (int)MelroRex.LaunchUtils.ImageSizeUtils.MillimetreConvertPixel(RalmeNix.BusinessCommon.ConstValue.SystemConstValue.TitleImage_size);

        public int MaxImageWidth
        {
            get { return this.maxtImageWidth; }
            // The setter also pushes the value into mainRTB, so the inner box uses the same width
            // limit.
            set { maxtImageWidth = value; mainRTB.MaxImageWidth = value; }
        }

        #region Constructors

        /// <summary>
        /// 构造函数
        /// </summary>
        public AiRichTextEditor()
        {
            InitializeComponent();
            // With the box's DataContext set to this editor, a binding made by SetBind with a null
            // source resolves its path against the editor itself.
            this.Box.DataContext = this;
        }

        #endregion

        /// <summary>
        ///  获取内部的EditRichTextBox,
        ///此属性只用于调用EditRichTextBox方法
        /// </summary>
        public EditRichTextBox Box
        {
            get { return mainRTB; }
        }

        // 依赖属性的key
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("xText", typeof(string), typeof(AiRichTextEditor), new PropertyMetadata(string.Empty));

        /// <summary>
        /// 内部的xml
        /// </summary>
        public string xText
        {
            get { return GetValue(TextProperty) as string; }
            set
            { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// 自定义绑定
        /// </summary>
        /// <param name="key">绑定到的属性</param>
        /// <param name="source">绑定到的对象</param>
        public void SetBind(string key, object source)
        {
            // Two-way binding through DocumentConverter that writes back to the source only when
            // the box loses focus; a null source leaves the Source unset.
            var binding = new Binding(key);
            binding.UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;
            if (source != null) binding.Source = source;
            binding.Mode = BindingMode.TwoWay;
            binding.Converter = new DocumentConverter();
            Box.SetBinding(BindableRichTextBox.TextProperty, binding);
        }

        //截屏结束
        public static readonly RoutedEvent ScreenCaputreCompletedEvent = EventManager.RegisterRoutedEvent("ScreenCaputreCompleted", RoutingStrategy.Bubble,
                            typeof(RoutedPropertyChangedEventHandler<RoutedEventArgs>), typeof(AiRichTextEditor));

        [Description("截屏结束")]
        public event RoutedPropertyChangedEventHandler<RoutedEventArgs> ScreenCaputreCompleted
        {
            add { AddHandler(ScreenCaputreCompletedEvent, value); }
            remove { RemoveHandler(ScreenCaputreCompletedEvent, value); }
        }

        /// <summary>
        /// The single toolbar instance is moved to this editor: it is removed from any previous
        /// StackPanel parent before being added, because a UIElement can have only one logical
        /// parent and Add would fail otherwise.
        /// </summary>
        private void MainRTB_OnGotFocus(object sender, RoutedEventArgs e)
        {
            ToolBar.Editor = this;
            ToolBar.Visibility = Visibility.Visible;
            // The width is copied once from ToolBarPan at focus time and does not follow later
            // resizes.
            ToolBar.Width = ToolBarPan.ActualWidth;
            if (ToolBar.Parent != null)
            {
                var parentPanel = ToolBar.Parent as System.Windows.Controls.StackPanel;
                if (parentPanel != null)
                {
                    parentPanel.Children.Remove(ToolBar);
                }
            }

            ToolBarPan.Children.Add(ToolBar);

        }

        /// <summary>
        /// Hides the toolbar, takes it out of its StackPanel and clears Editor, so it no longer
        /// refers to this control while another editor may take it over.
        /// </summary>
        private void MainRTB_OnLostFocus(object sender, RoutedEventArgs e)
        {
            ToolBar.Visibility = Visibility.Collapsed;
            if (ToolBar.Parent != null)
            {
                var parentPanel = ToolBar.Parent as System.Windows.Controls.StackPanel;
                if (parentPanel != null)
                {
                    parentPanel.Children.Remove(ToolBar);
                }
            }
            ToolBar.Editor = null;

        }

        /// <summary>
        /// On unload, passes this control and the "LostFocus" event name to EventUtils.ClearEvents.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            EventUtils.ClearEvents(this, "LostFocus");
        }
    }
}
