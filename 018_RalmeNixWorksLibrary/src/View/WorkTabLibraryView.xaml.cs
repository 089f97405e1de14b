/*
 * Switches a works-library panel between class works and personal works, where personal works has
 * a separate "myShare" area shown in its own border. The page view model holds the selected date
 * and the IsClass flag. Three child view models (class, personal and share) are bound to the
 * controls, registered when their area becomes active and unregistered when another area takes
 * over. Radio-button handlers call SetClassCtrl or SetPersonal. Tree clicks and tree selection
 * changes route through ClassLeafClick and the share branch. SetViewModel subscribes to the
 * top-layer message, and Unloaded unregisters and disposes every child model that was created.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using AddinService.Attributes.Resource;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.Resource.Other;
using RalmeNix.WorksLibrary.ViewModel;
using AddinService.Enum.Resource;
using RalmeNix.WorksLibrary.Controls;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Utils;
using AddinService.Message;
using System.Windows.Shell;


namespace RalmeNix.WorksLibrary.View
{
    /// <summary>
    /// WorkTabLibraryView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(
                     TypeHot = HotType.HT_GALLERY_RESOURCE, 
                     UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.UE_BOTH,
                     ShowType = ResourceShowType.SMALL_SHOW
                     )]
    public partial class WorkTabLibraryView : UserControl, IResourceView, IWinFormHostable, IResourcePart, IDisposable
    {
        // 绑定数据源  
        private WorkTabLibraryViewModel _viewModel;

        /// <summary>
        /// （班级作品）班级作品数据源
        /// </summary>
        public ClassWorksViewModel ClassViewModel { get; set; }
        /// <summary>
        /// （我的作品）个人作品数据源
        /// </summary>
        public PersonalWorksViewModel PersonViewModel { get; set; }

        /// <summary>
        /// Source for the "myShare" area. It stays null until that catalog is first opened from
        /// SetPersonal, ClassLeafClick or GdPersonal_SelectedItemChanged.
        /// </summary>
        public MyShareWorksViewModel ShareViewModel { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public WorkTabLibraryView()
        {
            // The page view model is set as DataContext before InitializeComponent, so the XAML
            // bindings see it as soon as they are created. SetViewModel may later replace it.
            _viewModel = new WorkTabLibraryViewModel();
            DataContext = this._viewModel;
            InitializeComponent();
            // WPF can raise Loaded again each time the control re-enters the visual tree. Each run
            // of the handler builds a fresh ClassViewModel, and Unloaded disposes the old one.
            this.Loaded += new RoutedEventHandler(WorkTabLibraryView_Loaded);
            this.Unloaded += WorkTabLibraryView_Unloaded;
        }

        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void WorkTabLibraryView_Loaded(object sender, RoutedEventArgs e)
        {

            // The class model is seeded with the page's current SelectedDate. The service is
            // handed this control.
            ClassViewModel = new ClassWorksViewModel(_viewModel.SelectedDate);
            ClassViewModel.OwnWindowService = new GetOwnWindowService(this);

            // If the class radio is already checked, checking it again would change nothing, so
            // SetClassCtrl is called directly. Otherwise, checking it leaves the setup to
            // RdoClassWorks_Checked.
            if (RdoClassWorks.IsChecked == true)
                SetClassCtrl();
            else
                RdoClassWorks.IsChecked = true;

        }
        void WorkTabLibraryView_Unloaded(object sender, RoutedEventArgs e)
        {
            // The null checks cover models that were never created, for example ShareViewModel
            // when the share catalog was never opened. Each model is unregistered before it is
            // disposed.
            if (ClassViewModel != null) { ClassViewModel.UnRegister(); ClassViewModel.Dispose(); };
            if (PersonViewModel != null) { PersonViewModel.UnRegister(); PersonViewModel.Dispose(); }
            if (ShareViewModel != null) { ShareViewModel.UnRegister(); ShareViewModel.Dispose(); }
            // The page model is disposed here rather than in Dispose, which is empty. This may be
            // an instance that was passed in through SetViewModel.
            if (_viewModel != null) _viewModel.Dispose();
        }

        /// <summary>
        /// 选中了本人作品，设置个人状态                             
        /// </summary>
        private void SetPersonal()
        {
            // The class model stops its registration while the personal area is active.
            if (ClassViewModel != null)
            {
                ClassViewModel.UnRegister();
            }

            if (_viewModel != null)
            {
                _viewModel.IsClass = false;
            }

            // The personal model is created once and then reused. SetData still passes the date on
            // every switch, so a date changed on the page model reaches the existing instance.
            if (PersonViewModel == null)
            {
                PersonViewModel = new PersonalWorksViewModel(_viewModel.SelectedDate);
                PersonViewModel.OwnWindowService = new GetOwnWindowService(this);
            }
            PersonViewModel.Register();
            PersonViewModel.SetData(_viewModel.SelectedDate);

            // A PersonalWorksViewModel context means this is a later visit, so the list is
            // reloaded with no level selected. On the first visit the tree GdPersonal is bound
            // instead. PersonalControl is bound in both cases.
            if (PersonalControl.DataContext is PersonalWorksViewModel)
            {
                PersonViewModel.ReloadClassWorks(null, true);
            }
            else
            {
                GdPersonal.DataContext = PersonViewModel;
            }
            PersonalControl.DataContext = PersonViewModel;
            GdPersonal.ItemsSource = PersonViewModel.PersonalGalleryLevelInfoList;

            // If catalogId was set to "myShare" by an earlier ClassLeafClick, the share border is
            // shown again instead of the personal one. The share model is created if needed, then
            // bound, registered and given the date.
            if (PersonViewModel.catalogId != null && PersonViewModel.catalogId.Equals("myShare"))
            {
                this.BdMyShare.Visibility = Visibility.Visible;
                this.BdPersonal.Visibility = Visibility.Hidden;

                if (ShareViewModel == null)
                {
                    ShareViewModel = new MyShareWorksViewModel(_viewModel.SelectedDate);
                    ShareViewModel.OwnWindowService = new GetOwnWindowService(this);
                }
                MyShareControl.DataContext = ShareViewModel;
                ShareViewModel.Register();
                ShareViewModel.SetData(_viewModel.SelectedDate);
            }
            else
            {
                this.BdMyShare.Visibility = Visibility.Hidden;
                this.BdPersonal.Visibility = Visibility.Visible;
            }

        }

        /// <summary>
        /// 选中了班级作品，设置班级状态
        /// </summary>
        private void SetClassCtrl()
        {
            // Only the share model is unregistered here. PersonViewModel keeps its registration.
            if (ShareViewModel != null) ShareViewModel.UnRegister();
            // Without a page model the method returns before ClassViewModel is touched.
            if (_viewModel != null)
            {
                _viewModel.IsClass = true;
            }
            else
                return;

            // This relies on ClassViewModel having been built in the Loaded handler.
            ClassViewModel.SetData(_viewModel.SelectedDate);

            ClassControl.DataContext = ClassViewModel;
            StplClass.DataContext = ClassViewModel;

            // DataContext was assigned just above, so this holds whenever ClassViewModel is
            // non-null. The model is then registered and reloaded with no level selected.
            if (ClassControl.DataContext is ClassWorksViewModel)
            {
                ClassViewModel.Register();
                ClassViewModel.ReloadClassWorks(null, true);
            }

            // Class mode hides both personal-side borders.
            this.BdMyShare.Visibility = Visibility.Hidden;
            this.BdPersonal.Visibility = Visibility.Hidden;

            // The class tree is bound to the class model's level list.
            GdClass.ItemsSource = ClassViewModel.ClassGalleryLevelInfoList;
        }

        /// <summary>
        /// 点击一个具体的级次，需要显示该级次下的作品列表
        /// </summary>
        /// <param name="levelInfo"></param>
        private void ClassLeafClick(ClassGalleryLevelInfo levelInfo)
        {

            // Nodes without an Id are ignored in both modes.
            if (levelInfo == null || string.IsNullOrEmpty(levelInfo.Id)) return;

            // The checked radio decides which model handles the clicked level.
            if (RdoClassWorks.IsChecked == true)
            {
                ClassViewModel.ClearCondition();
                this.BdMyShare.Visibility = Visibility.Hidden;

                ClassViewModel.ReloadClassWorks(levelInfo, true);
            }
            else if (RdoPersonWorks.IsChecked == true)
            {

                // Filter conditions are cleared before either branch runs.
                PersonViewModel.ClearCondition();
                // The "myShare" selection is recorded on the personal model, so that SetPersonal
                // later reopens the share border. The personal model is then unregistered.
                if (levelInfo.Id.Equals("myShare"))
                {
                    if (PersonViewModel != null)
                    {
                        PersonViewModel.SelectCatalog = levelInfo;
                        PersonViewModel.catalogId = levelInfo.Id;
                        PersonViewModel.catalogName = levelInfo.Name;
                        PersonViewModel.UnRegister();
                    }
                    this.BdMyShare.Visibility = Visibility.Visible;
                    this.BdPersonal.Visibility = Visibility.Hidden;

                    // Only a newly created share model is registered, loaded and bound here. An
                    // existing one is left unchanged.
                    if (ShareViewModel == null)
                    {
                        ShareViewModel = new MyShareWorksViewModel(_viewModel.SelectedDate);
                        ShareViewModel.OwnWindowService = new GetOwnWindowService(this);

                        ShareViewModel.Register();
                        ShareViewModel.SetData(_viewModel.SelectedDate);
                        ShareViewModel.ReloadClassWorks(true);
                        MyShareControl.DataContext = ShareViewModel;
                    }
                }
                else
                {
                    // For any other level the share model is unregistered, the personal border is
                    // shown, and the personal model is re-registered and reloaded for that level.
                    if (ShareViewModel != null) ShareViewModel.UnRegister();
                    this.BdMyShare.Visibility = Visibility.Hidden;
                    this.BdPersonal.Visibility = Visibility.Visible;
                    PersonViewModel.Register();
                    PersonViewModel.ReloadClassWorks(levelInfo, true);
                    PersonalControl.DataContext = PersonViewModel;
                }
            }
        }

        #region Overrides

        public void SetViewModel(object viewModel)
        {

            // This replaces the view model the constructor built and set as DataContext.
            // DataContext is pointed at the new instance so the bindings follow it.
            _viewModel = viewModel as WorkTabLibraryViewModel;
            // This only takes effect if the argument is a WorkTabLibraryViewModel. Otherwise
            // _viewModel becomes null.
            DataContext = _viewModel;

            // 先清除之前的订阅。  
            RalmeNix.LaunchMVVM.Utils.Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Calling SetViewModel more than once therefore leaves this control with a single
            // subscription instead of stacked ones.
            messanger.UnRegister( TeachLayerMsg.MSG_TOPLAYERCHANGED, this );

            // 添加订阅关闭班级作品容器的消息处理函数。  
            messanger.Register<string>( TeachLayerMsg.MSG_TOPLAYERCHANGED, TeachTopLayerChangedCallback, this );
        }

        /// <summary>
        /// The control itself serves as the UI object handed to the host.
        /// </summary>
        public System.Windows.Controls.UserControl GetUIObject()
        {
            return this;
        }


        /// <summary>
        /// Returning false marks the control as not hostable in WinForms.
        /// </summary>
        public bool IsWinFormHostable()
        {
            return false;
        }

        #endregion


        #region IResourcePart 成员

        /// <summary>
        /// Nothing is released here. Cleanup runs in the Unloaded handler.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region 事件

        /// <summary>  
        /// 教学区顶层抽屉改变事件的处理函数  
        /// </summary>  
        /// <param name="topLayerKey">新的顶层抽屉的 Key。</param>  
        private void TeachTopLayerChangedCallback( string topLayerKey )
        {
            // Empty or null keys are ignored.
            if (string.IsNullOrEmpty( topLayerKey ))
                return;

            // The new key is matched against both keys GetLayerKey returns, for true and for
            // false. On a match, child layers are told to close.
            if (topLayerKey == _viewModel.GetLayerKey( true, "" ) || topLayerKey == _viewModel.GetLayerKey( false, "" ))
            {
                // 发送关闭抽屉消息。
                LaunchMVVM.Utils.Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                messanger.NotifyColleagues( WorksLibraryMsg.MSG_CLOSECHILDRENLAYER );
            }
        }

        /// <summary>
        /// /树状目录-点击事件  
        /// </summary>
        /// <param name="sender"></param>  
        /// <param name="e"></param>
        private void CatalogeNode_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource is the element actually hit, such as a text element inside the item
            // template. Its inherited DataContext supplies the level info. Sources that are not a
            // FrameworkElement end the handler.
            FrameworkElement itemStack = e.OriginalSource as FrameworkElement;
            if (itemStack == null)
            {
                return;
            }
            ClassGalleryLevelInfo classGalleryLevelInfo = itemStack.DataContext as ClassGalleryLevelInfo;
            if (classGalleryLevelInfo == null)
            {
                return;
            }

            // The node is expanded and selected before its works are shown.
            CheckChildNode(ref classGalleryLevelInfo);

            // 调用目录操作方法显示作品。  
            ClassLeafClick(classGalleryLevelInfo);
        }

        /// <summary>  
        /// 设置展开并选中节点  
        /// </summary>  
        /// <param name="node">要设置展开的节点</param>  
        private void CheckChildNode(ref ClassGalleryLevelInfo node)
        {
            // Both branches do the same thing, so leaf nodes and nodes with children end up
            // expanded and selected alike. The ref parameter is never reassigned.
            if (node.ChildLevelList == null || node.ChildLevelList.Count <= 0)
            {
                node.IsExpanded = true;
                node.IsSelected = true;
            }
            else
            {
                node.IsExpanded = true;
                node.IsSelected = true;
            }
        }

        /// <summary>
        /// 选中了本人作品，设置个人状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RdoPersonWorks_Checked(object sender, RoutedEventArgs e)
        {
            SetPersonal();
        }

        /// <summary>
        /// 选中了班级作品，设置班级状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RdoClassWorks_Checked(object sender, RoutedEventArgs e)
        {
            SetClassCtrl();
        }

        /// <summary>  
        /// 鼠标左键按下"本人作品"时，需要把原“本人作品”库给转换过来  
        /// </summary>  
        /// <param name="sender"></param>  
        /// <param name="e"></param>  
        private void personalBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // IsChecked is a nullable bool, so this passes only when it is explicitly true.
            // Otherwise checking the radio leads to SetPersonal through RdoPersonWorks_Checked.
            if (RdoPersonWorks.IsChecked.HasValue && RdoPersonWorks.IsChecked.Value)
            {
                if (PersonalControl.DataContext is PersonalWorksViewModel)
                {
                    // When the share border is showing, the last entry of the personal list is
                    // deselected, the personal border is restored and the personal model is
                    // re-registered.
                    if (BdMyShare.Visibility == System.Windows.Visibility.Visible)
                    {
                        // This indexes Count - 1, so it expects the personal list to hold at least
                        // one entry.
                        PersonViewModel.PersonalGalleryLevelInfoList[PersonViewModel.PersonalGalleryLevelInfoList.Count - 1].IsSelected = false;
                        if (ShareViewModel != null) ShareViewModel.UnRegister();
                        this.BdMyShare.Visibility = Visibility.Hidden;
                        this.BdPersonal.Visibility = Visibility.Visible;
                        PersonViewModel.Register();
                    }

                    // The current selection is applied through SetSelectAndGathered, then cleared,
                    // and the personal list is reloaded with no level.
                    if (PersonViewModel.SelectCatalog != null && PersonViewModel.PersonalGalleryLevelInfoList != null)
                        PersonViewModel.SetSelectAndGathered(PersonViewModel.PersonalGalleryLevelInfoList, PersonViewModel.SelectCatalog);
                    PersonViewModel.SelectCatalog = null;
                    PersonViewModel.ReloadClassWorks(null, true);
                }
            }
            else
                RdoPersonWorks.IsChecked = true;
        }

        /// <summary>  
        /// 鼠标左键按下"班级作品"时，需要把原“班级作品”库给转换过来  
        /// </summary>  
        /// <param name="sender"></param>  
        /// <param name="e"></param>  
        private void classBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same pattern as personalBorder_MouseLeftButtonDown, but for the class model, and
            // there is no share border to handle.
            if (RdoClassWorks.IsChecked.HasValue && RdoClassWorks.IsChecked.Value)
            {
                if (ClassControl.DataContext is ClassWorksViewModel)
                {
                    if (ClassViewModel.SelectCatalog != null && ClassViewModel.ClassGalleryLevelInfoList != null)
                        ClassViewModel.SetSelectAndGathered(ClassViewModel.ClassGalleryLevelInfoList, ClassViewModel.SelectCatalog);
                    ClassViewModel.SelectCatalog = null;
                    ClassViewModel.ReloadClassWorks(null, true);
                }
            }
            else
                RdoClassWorks.IsChecked = true;
        }

        /// <summary>
        /// 个人作品树状节点的选择事件  
        /// 需要处理个人作品与我共享作品的切换.    
        /// </summary>  
        /// <param name="sender"></param>  
        /// <param name="e"></param>  
        private void GdPersonal_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // This handler acts only when a "myShare" node is selected. Other nodes are left to
            // the click path.
            if (e.NewValue is ClassGalleryLevelInfo)
            {
                ClassGalleryLevelInfo node = e.NewValue as ClassGalleryLevelInfo;
                if (node.Id == "myShare")
                {

                    if (PersonViewModel != null)
                        PersonViewModel.UnRegister();
                    this.BdMyShare.Visibility = Visibility.Visible;
                    this.BdPersonal.Visibility = Visibility.Hidden;

                    // Unlike ClassLeafClick, this path registers, sets the date, reloads and binds
                    // the share model every time, even when it already exists.
                    if (ShareViewModel == null)
                    {
                        ShareViewModel = new MyShareWorksViewModel(_viewModel.SelectedDate);
                        ShareViewModel.OwnWindowService = new GetOwnWindowService(this);
                    }
                    ShareViewModel.Register();
                    ShareViewModel.SetData(_viewModel.SelectedDate);
                    ShareViewModel.ReloadClassWorks(true);
                    MyShareControl.DataContext = ShareViewModel;
                }
            }
        }

        #endregion

    }
}
