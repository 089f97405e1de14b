/*
 * Hosts an EPUB3 book resource in the resource panel as a WPF user control; the attributes
 * register it for two resource type and environment pairs. Once loaded with its view model as
 * DataContext, it runs the view model's LoadedCommand and subscribes to messenger messages for
 * page turns and top-layer changes, which it drops again on unload. A top-most flag, set from the
 * layer-changed message, decides whether layer page turns apply to this view. When the flag turns
 * true and no book is open, the view asks for the book switcher to be shown.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using RalmeNix.Core;
using RalmeNix.Courseware.ViewModel;
using RalmeNix.LaunchMVVM.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using AddinService.Interface.Resource;
using AddinService.Message;

namespace RalmeNix.Courseware.View
{
    [ResourceContract(TypeHot = HotType.EPub3, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Normal)]
    [ResourceContract(TypeHot = HotType.NewWizardBook, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Full)]
    public partial class Epub3ForTeachcenterView : UserControl, IResourceView, IWinFormHostable,IMedia
    {
        public Epub3ForTeachcenterView()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        /// <summary>
        /// Only a view model of the expected type is accepted; any other object leaves the current
        /// DataContext as it was.
        /// </summary>
        public void SetViewModel(object viewModel)
        {
            Epub3ForTeachcenterViewModel vm = viewModel as Epub3ForTeachcenterViewModel;
            if (vm != null)
            {
                this.DataContext = vm;
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        #region 获取mvvm模型
        
        /// <summary>
        /// Messages are registered only if the expected view model is already the DataContext when
        /// Loaded fires.
        /// </summary>
        private void Epub3ForTeachcenterView_OnLoaded(object sender, RoutedEventArgs e)
        {
            var eVm = this.DataContext as Epub3ForTeachcenterViewModel;
            if (eVm != null)
            {
                eVm.LoadedCommand.Execute(null);
                RegisterTurnpageMsg();
            }
        }

        #endregion

       
        public void Resum()
        {
        }

        public void Pause()
        {
            this.PageView.Webkit.RemovePlayer();   
        }

        public void SetBigPlayEnable(bool enable)
        {
           
        }

        #region 职侯开关

        /// <summary>
        /// Starts true, so layer page turns are handled until the first layer-changed message
        /// arrives.
        /// </summary>
        private bool _isThisTopMost = true;

        private object SyncRoot { get{return this;} }

        public bool IsThisTopMost
        {
            get
            {
                lock (SyncRoot)
                {
                    return _isThisTopMost;
                }
            }

            private set
            {
                lock (SyncRoot)
                {
                    // The early return on an unchanged value means the switch-book notification
                    // fires only on a false-to-true change.
                    if (_isThisTopMost == value) return;

                    _isThisTopMost = value;

                    if (!_isThisTopMost) return;

                    var vm = this.DataContext as Epub3ForTeachcenterViewModel;
                    // The switcher is requested only when the view model has no current book id
                    // and BookClosed is false.
                    if (vm != null && (String.IsNullOrEmpty(vm.CurrentBookId) && !vm.BookClosed))
                    {
                        Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                        messanger.NotifyColleagues(TeachCenterBookMsg.MSG_AUTOSHOWSWITCHBOOK); 
                    }
                }
            }
        }

        /// <summary>
        /// An empty key clears the flag; otherwise the flag is set when the key equals this view's
        /// resource key. Example: the flag was true and the key now names another resource, so
        /// oldValue is true and the new value false, and the tooltip is hidden on the dispatcher.
        /// </summary>
        private void TeachTopLayerChangedCallback(string layerKey)
        {
            if (String.IsNullOrEmpty(layerKey))
            {
                IsThisTopMost = false;
            }
            else
            {
                var oldValue = IsThisTopMost;
                IsThisTopMost = layerKey == GetResourceKey();

                if (oldValue != IsThisTopMost && oldValue)
                {
                    MelroRex.LaunchUtils.DispatcherUtils.Invoke(() =>
                        {
                            this.PageView.Webkit.HideTooltip();
                        });
                }
            }

        }

        /// <summary>
        /// Returns an empty string when there is no view model or no resource, so a non-empty layer
        /// key never matches such a view.
        /// </summary>
        public string GetResourceKey()
        {
            var vm = this.DataContext as Epub3ForTeachcenterViewModel;
            if (vm == null)
                return string.Empty;

            if (vm.Resource == null)
                return string.Empty;

            return vm.Resource.ExtendKey;
        }

  
        #endregion

        #region 注册翻页消息

        private void RegisterTurnpageMsg()
        {
            Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Each registration passes this view as owner, which is what UnRegister uses to remove
            // them on unload.
            messanger.Register<string>(TeachCenterBookMsg.MSG_SYNCPADTURNPAGE,TurnPage,this);
            messanger.Register<string>(TeachCenterBookMsg.MSG_LAYERTURNPAGE,LayerTurnPage,this);
            messanger.Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED,TeachTopLayerChangedCallback,this);
        }

        private void UnregisterTurnPageMsg()
        {
            Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.UnRegister(TeachCenterBookMsg.MSG_SYNCPADTURNPAGE, this);
            messanger.UnRegister(TeachCenterBookMsg.MSG_LAYERTURNPAGE, this);
            messanger.UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
        }

        /// <summary>
        /// Unlike LayerTurnPage, this turn is applied whatever the top-most flag is, and it calls
        /// PageView directly.
        /// </summary>
        private void TurnPage(string turnPageFlag)
        {
            this.PageView.TurnPage(turnPageFlag);
        }

        private void LayerTurnPage(string turnPageFlag)
        {
            // A layer page turn reaches only the view whose resource is on the top layer, and it
            // runs through the dispatcher.
            if (IsThisTopMost)
            {
                MelroRex.LaunchUtils.DispatcherUtils.Invoke(() =>
                    {
                        this.PageView.TurnPage(turnPageFlag);
                    });
            }
        }

        #endregion

        /// <summary>
        /// Removes all three registrations made when the view loaded.
        /// </summary>
        private void Epub3ForTeachcenterView_OnUnloaded(object sender, RoutedEventArgs e)
        {
            UnregisterTurnPageMsg();
        }
    }
}
