/*
 * Edits the content of one teaching plan through a single view model, created in the constructor
 * and used as DataContext. The CurrentTeachPlan and IsCited dependency properties push new values
 * into that view model. IsModified, GetTeachPlanInfo and SyncResources delegate straight to it.
 * The up, down and delete buttons take the item from the clicked element's DataContext and ask the
 * view model to move or remove it. On Loaded the view subscribes to its hosting window's Closed
 * event and disposes the view model when that window closes. Clicking the re-choose element raises
 * a bubbling ReChoose routed event when IsCanReChoose allows it.
 */
namespace RalmeNix.TeachPlanIn.View
{
    using RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan;
    using RalmeNix.LaunchMVVM.ViewModel;
    using RalmeNix.TeachPlanIn.Models;
    using RalmeNix.TeachPlanIn.ViewModel;
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class TeachPlanEditContentView
    {
        #region Fields
        /// <summary>
        /// Never replaced. The property callbacks find it through DataContext, so assigning another
        /// DataContext would stop them from forwarding values.
        /// </summary>
        private readonly TeachPlanEditContentViewModel _vm;

        /// <summary>
        /// The window the control was last loaded into; the view model is disposed when it closes.
        /// </summary>
        private Window _ownerWindow;
        #endregion

        #region Construction
        public TeachPlanEditContentView()
        {
            this.InitializeComponent();
            this._vm = new TeachPlanEditContentViewModel();
            this.DataContext = this._vm;
        }

        #endregion
        /// <summary>
        /// A plain field read only in Loaded. Setting it to false before loading disables TbReChose
        /// and BtnEditName. Setting it back to true later does not re-enable them.
        /// </summary>
        public bool IsEdit = true;

        #region Events
        /// <summary>
        /// The accessors attach handlers to ReChooseRoutedEvent, so ancestors can also handle it as
        /// it bubbles.
        /// </summary>
        [Description("重新选择")]
        public event RoutedEventHandler ReChoose
        {
            add { this.AddHandler(ReChooseRoutedEvent, value); }
            remove { this.RemoveHandler(ReChooseRoutedEvent, value); }
        }

        private void TbReChose_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // When IsCanReChoose is false, the click is swallowed and no ReChoose event is raised.
            if (!this.IsCanReChoose)
            {
                return;
            }
            var arg = new RoutedEventArgs(ReChooseRoutedEvent, e);
            this.RaiseEvent(arg);
        }

        private void TeachPlanControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!IsEdit)
            {
                this.TbReChose.IsEnabled = false;
                this.BtnEditName.IsEnabled = false;
            }
            // A new window service is created on each Loaded.
            this._vm.OwnWindowService = new GetOwnWindowService(this);
            var window = Window.GetWindow(this);
            // Resubscribes only when the hosting window differs from the tracked one. Repeated
            // Loaded events in the same window add no second handler. Moving to another window
            // first detaches the old handler, so closing the old window will not dispose the view
            // model.
            if (window != null && window != this._ownerWindow)
            {
                if (this._ownerWindow != null)
                {
                    this._ownerWindow.Closed -= this.OwnerWindow_OnClosed;
                }
                this._ownerWindow = window;
                this._ownerWindow.Closed += this.OwnerWindow_OnClosed;
            }
        }

        /// <summary>
        /// Detaches itself and forgets the window before disposing, so this handler runs at most
        /// once per subscription.
        /// </summary>
        private void OwnerWindow_OnClosed(object sender, EventArgs e)
        {
            ((Window)sender).Closed -= this.OwnerWindow_OnClosed;
            this._ownerWindow = null;
            if (this._vm != null)
            {
                this._vm.Dispose();
            }
        }

        private void BtnUp_OnClick(object sender, RoutedEventArgs e)
        {
            // The clicked element's DataContext is the row item. Anything that is not a
            // TeachPlanItemBase is ignored.
            var teachPlanItem = ((FrameworkElement)sender).DataContext as TeachPlanItemBase;
            if (teachPlanItem == null || this._vm == null)
            {
                return;
            }
            this._vm.MoveUpTeachPlanItem(teachPlanItem);
        }

        private void BtnDown_OnClick(object sender, RoutedEventArgs e)
        {
            var teachPlanItem = ((FrameworkElement)sender).DataContext as TeachPlanItemBase;
            if (teachPlanItem == null || this._vm == null)
            {
                return;
            }
            this._vm.MoveDownTeachPlanItem(teachPlanItem);
        }

        private void BtnDel_OnClick(object sender, RoutedEventArgs e)
        {
            var teachPlanItem = ((FrameworkElement)sender).DataContext as TeachPlanItemBase;
            if (teachPlanItem == null || this._vm == null)
            {
                return;
            }
            this._vm.DelTeachPlanItem(teachPlanItem);
        }
        #endregion

        #region Methods
        private void TeachPlanControl_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // The view model is created only in the constructor, so it is kept across Unloaded
            // and disposed when the hosting window closes.
        }
        #endregion

        #region DependencyProperty
        /// <summary>
        /// Only stored; no callback is registered for it.
        /// </summary>
        public static readonly DependencyProperty HideCommandProperty =
            DependencyProperty.Register("HideCommand", typeof(ICommand), typeof(TeachPlanEditContentView), new PropertyMetadata(null));

        public ICommand HideCommand
        {
            get { return (ICommand)this.GetValue(HideCommandProperty); }
            set { this.SetValue(HideCommandProperty, value); }
        }

        /// <summary>
        /// Changes are forwarded to the view model through OnCurrentTeachingPlanChanged.
        /// </summary>
        public static readonly DependencyProperty CurrentTeachPlanProperty =
            DependencyProperty.Register("CurrentTeachPlan", typeof(TeachingPlanInfo), typeof(TeachPlanEditContentView), new PropertyMetadata(null, OnCurrentTeachingPlanChanged));

        public TeachingPlanInfo CurrentTeachPlan
        {
            get { return (TeachingPlanInfo)this.GetValue(CurrentTeachPlanProperty); }
            set { this.SetValue(CurrentTeachPlanProperty, value); }
        }

        private static void OnCurrentTeachingPlanChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as TeachPlanEditContentView;
            if (ctrl == null)
            {
                return;
            }
            var vm = ctrl.DataContext as TeachPlanEditContentViewModel;
            if (vm == null)
            {
                return;
            }
            var teachPlanInfo = e.NewValue as TeachingPlanInfo;
            // A null new value is ignored, so clearing CurrentTeachPlan leaves the view model's
            // current plan in place.
            if (teachPlanInfo == null)
            {
                return;
            }
            vm.SetTeachPlanInfo(teachPlanInfo);
        }

        /// <summary>
        /// The callback fires only on a change, so the view model's IsCited is touched only once
        /// the property moves away from its default of false.
        /// </summary>
        public static readonly DependencyProperty IsCitedProperty =
            DependencyProperty.Register("IsCited", typeof(bool), typeof(TeachPlanEditContentView),
                new PropertyMetadata(false, PropertyChangedCallback));

        private static void PropertyChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var ctrl = obj as TeachPlanEditContentView;
            if (ctrl == null)
            {
                return;
            }
            var vm = ctrl.DataContext as TeachPlanEditContentViewModel;
            if (vm == null)
            {
                return;
            }
            vm.IsCited = (bool)args.NewValue;
        }

        public bool IsCited
        {
            get { return (bool)this.GetValue(IsCitedProperty); }
            set { this.SetValue(IsCitedProperty, value); }
        }

        /// <summary>
        /// Defaults to true, so re-choosing is allowed unless the host turns it off.
        /// </summary>
        public static readonly DependencyProperty IsCanReChooseChooseProperty = DependencyProperty.Register(
        "IsCanReChoose", typeof(bool), typeof(TeachPlanEditContentView), new PropertyMetadata(true));

        public bool IsCanReChoose
        {
            get { return (bool)GetValue(IsCanReChooseChooseProperty); }
            set { SetValue(IsCanReChooseChooseProperty, value); }
        }

        /// <summary>
        /// Not a dependency property; it reads and writes the view model directly.
        /// </summary>
        public bool IsModified
        {
            get { return this._vm.IsModified; }
            set { this._vm.IsModified = value; }
        }

        #endregion


        #region RoutedEvent
        /// <summary>
        /// Bubbles from this control upward through its ancestors.
        /// </summary>
        public static readonly RoutedEvent ReChooseRoutedEvent = EventManager.RegisterRoutedEvent("ReChoose", RoutingStrategy.Bubble, typeof(EventHandler<RoutedEventArgs>), typeof(TeachPlanEditContentView));
        #endregion

        #region Public Method
        public TeachingPlanInfo GetTeachPlanInfo()
        {
            // Returns whatever the view model builds; the control keeps no copy of its own.
            return this._vm.GetTeachPlanInfo();
        }

        public void SyncResources(string bookId, string lessonPackageId, string preparelogId)
        {
            this._vm.SyncResources(bookId, lessonPackageId, preparelogId);
        }
        #endregion
    }
}
