/*
 * View model for a resource window's title bar in the prepare environment. Its bound commands
 * forward to OnClose, OnMax, OnMin and OnRestore, which change the window obtained from
 * OwnWindowService and copy the result into the bindable WindowState. Minimizing subscribes to the
 * all-windows-visible message; WindowShow then copies the real window state back and drops that
 * subscription, so each minimize waits for one such message. The rename service and book view are
 * held weakly, and a title edit reaches the rename service only when its text differs from the
 * last known title.
 */
using System.Windows;
using System.Windows.Input;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.ResourcePlayer.Services;
using RalmeNix.ResourcePlayer.View;
using System;

namespace RalmeNix.ResourcePlayer.ViewModel.Title
{ 
	public class ResourceTitleForPrepareViewModel : LaunchMVVM.ViewModel.ViewModelBase
	{
		/// <summary>
		/// 重命名服务，为了能及时被GC掉，采用弱引用方式
		/// </summary>
		private readonly WeakReference _renameService;
		
		/// <summary>
		/// 电子书阅读器服务，为了能及时被GC掉，采用弱引用方式
		/// </summary>
		private readonly WeakReference _bookView;

		/// <summary>
		/// Last title known to match the resource: SetResourceInfo sets it, and each successful
		/// rename replaces it; EditSubmitCommand_Execute compares submitted text against it.
		/// </summary>
		private string _oldTitle;

		//资源的标题
		private string _title;

		//资源内容
		private string _text;

		//标题的最大长度
		private const int DefaultMaxLength = 50;

		private bool _canRename;

		/// <summary>
		/// 是否可以重命名
		/// </summary>
		public bool CanRename
		{
			get { return _canRename; }
			set
			{
				_canRename = value;
				RaisePropertyChanged("CanRename");
			}
		}

		/// <summary>
		/// 资源能编辑的最大长度
		/// </summary>
		private int _maxTitleLength;
		public int MaxTitleLength
		{
			get { return _maxTitleLength; }
			set
			{
				_maxTitleLength = value;
				RaisePropertyChanged("MaxTitleLength");
			}
		}


		/// <summary>
		/// Bindable copy of the window state, starting at Maximized; OnMax, OnMin, OnRestore and
		/// WindowShow update it, and setting it does not change any window by itself.
		/// </summary>
		public WindowState WindowState
		{
			get
			{
				return _windowState;
			}
			set
			{
				_windowState = value;
				RaisePropertyChanged("WindowState");
			}
		}


		/// <summary>
		/// 资源标题
		/// </summary>
		public string Title
		{
			// Reads never return null, because a null backing field is replaced with an empty
			// string on first read; the setter raises no change notification.
			get { return _title ?? (_title = ""); }
			set
			{
				_title = value;
			}
		}

		/// <summary>
		/// 资源内容
		/// </summary>
		public string Text
		{
			get { return _text ?? (_text = ""); }
			set
			{
				_text = value;
			}
		}

		/// <summary>
		/// Separate from MaxTitleLength; it starts at 50 and nothing in this class changes it.
		/// </summary>
		private int _maxLength = 50;
		public int MaxLength
		{
			get { return _maxLength; }
			set
			{
				_maxLength = value;
			}
		}

		private double _fontSize = 18;
		public double FontSize
		{
			get { return _fontSize; }
			set
			{
				_fontSize = value;
			}
		}

		/// <summary>
		/// Each command is created on first read and then reused, so every binding gets the same
		/// instance.
		/// </summary>
		public ICommand CloseCommand
		{
			get
			{
				return _closeCommand ?? (_closeCommand = new RelayCommand(CloseCommand_Execute));
			}
		}

		public ICommand EditSubmitCommand
		{
			get
			{
				return _editSubmitCommand ?? (_editSubmitCommand = new RelayCommand<string>(EditSubmitCommand_Execute));
			}
		}

		public ICommand MinCommand
		{
			get
			{
				return _minCommand ?? (_minCommand = new RelayCommand(MinCommand_Execute));
			}
		}

		public ICommand MaxCommand
		{
			get
			{
				return _maxCommand ?? (_maxCommand = new RelayCommand(MaxCommand_Execute));
			}
		}

		public ICommand BookViewCommand
		{
			get
			{
				return _bookViewCommand ?? (_bookViewCommand = new RelayCommand(BookViewCommand_Execute));
			}
		}

		private WindowState _windowState = WindowState.Maximized;

		private Visibility _bookViewVisibility;

		/// <summary>
		/// 电子书阅读器的按钮是否显示
		/// </summary>
		public Visibility BookViewVisibility
		{
			get
			{
				return _bookViewVisibility;
			}
			set
			{
				_bookViewVisibility = value;
				RaisePropertyChanged("BookViewVisibility");
			}
		}

		private Visibility _licenseVisibility;
		public Visibility LicenseVisibility
		{
			get
			{
				return _licenseVisibility;
			}
			set
			{
				_licenseVisibility = value;
				RaisePropertyChanged("LicenseVisibility");
			}
		}


		private ICommand _closeCommand;

		private ICommand _editSubmitCommand;

		private ICommand _minCommand;

		private ICommand _maxCommand;

		private ICommand _bookViewCommand;

		private ICommand _restoreCommand;

		public ICommand RestoreCommand
		{
			get
			{
				return _restoreCommand ?? (_restoreCommand = new RelayCommand(RestoreCommand_Execute));
			}
		}

		public ResourceTitleForPrepareViewModel(IRename renameService,IBookView bookView)
		{
			//备课环境下默认不显示电子书阅读器按钮
			_bookViewVisibility = Visibility.Collapsed;

			if (ContextService.AddInDataCtx.IsLicenseExpired)
			{
				LicenseVisibility = Visibility.Visible;
			}
			else
			{
				LicenseVisibility = Visibility.Collapsed;
			}
			
			//判断是否可重命名
			CanRename = renameService != null && renameService.RenameVisiable == Visibility.Visible;

			//可编辑最大长度
			MaxTitleLength = renameService != null ? renameService.MaxLength : DefaultMaxLength;


			// CanRename and MaxTitleLength above are read from the service only once, here. Once a
			// weak target is collected, BookViewCommand_Execute and EditSubmitCommand_Execute find
			// null and do nothing.
			_renameService = new WeakReference(renameService);
			_bookView = new WeakReference(bookView);
		}


		public bool OnClose(object sender)
		{
			// Returns true when nothing subscribes to Close; otherwise it returns the handler's
			// answer, which with several subscribers is the last one's.
			return Close == null || Close(sender);
		}

		public bool OnMax(object sender)
		{
			// Without OwnWindowService nothing changes, but true is still returned; after
			// maximizing, the window is moved to the top-left corner.
			if (OwnWindowService != null)
			{
				var window = OwnWindowService.GetOwnWindow();
				window.WindowState = WindowState.Maximized;
				WindowState = WindowState.Maximized;
				window.Left = 0;
				window.Top = 0;
			}
			return true;
		}

		public bool OnMin(object sender)
		{
			// Acts on Application.Current.MainWindow, not on the window from OwnWindowService.
			Application.Current.MainWindow.WindowState = WindowState.Minimized;
			WindowState = WindowState.Minimized;
			var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
			// WindowShow removes this subscription again after the next all-windows-visible
			// message.
			messanger.Register(ResourcePlayerMsg.MSG_ALLWINDOWVISIABLE, WindowShow, this);
			

			return true;
		}

		private void WindowShow()
		{
			if (OwnWindowService != null)
			{
				var window = OwnWindowService.GetOwnWindow();
				// Takes the state the window actually has, so the bound WindowState matches it
				// once the windows are shown again.
				WindowState = window.WindowState;
			}
			var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
			messanger.UnRegister(ResourcePlayerMsg.MSG_ALLWINDOWVISIABLE, this);
		}

		public bool OnRestore(object sender)
		{
			if (OwnWindowService != null)
			{
				var window = OwnWindowService.GetOwnWindow();
				window.WindowState = WindowState.Normal;
				WindowState = WindowState.Normal;

				// The window is already set to Normal at this point; if it is not a ResouceWindow,
				// the method returns false without resizing it.
				var resourceWindow = window as ResouceWindow;
				if (resourceWindow == null) return false;

				var parentWindow = resourceWindow.ParentWindow;

				// The parent is restored too, and the window takes its bounds; for example, a
				// parent of 1280 by 720 at (100, 50) gives this window the same size and position.
				parentWindow.WindowState = WindowState.Normal;
				window.Height = parentWindow.Height ;
				window.Width = parentWindow.Width;
				window.Left = parentWindow.Left;
				window.Top = parentWindow.Top;
			}
			return true;
		}

		public bool ResourceIsLoaded { get; set; }

		public event CloseEventHandler Close;

		/// <summary>
		/// 获取当前播放环境
		/// </summary>
		/// <returns></returns>
		public ResourceEnvironment GetEnvironment()
		{
			return ResourceEnvironment.LocalPrepare;
		}

		/// <summary>
		/// 设置资源信息
		/// </summary>
		/// <param name="resourceInfo"></param>
		public void SetResourceInfo(ResourceInfo resourceInfo)
		{
			// Only the comparison title is kept; the displayed Title is not set here.
			_oldTitle = resourceInfo.Title;
		}


		private void CloseCommand_Execute()
		{
			OnClose(this);
		}

		private void MaxCommand_Execute()
		{
			OnMax(this);
		}

		private void MinCommand_Execute()
		{
			OnMin(this);
		}

		private void RestoreCommand_Execute()
		{
			OnRestore(this);
		}

		private void BookViewCommand_Execute()
		{
			// Does nothing when no book view was given or it has been collected.
			var bookView = _bookView.Target as IBookView;
			if (bookView != null) bookView.OnBookViewClick();
		}

		private void EditSubmitCommand_Execute(string aiPlainText)
		{
			// Compares with the last renamed title, initially the one from SetResourceInfo; before
			// that call every submitted value counts as changed.
			if (aiPlainText != _oldTitle)
			{
				// If the rename service has been collected, _oldTitle keeps its value, so
				// submitting the same text later tries the rename again.
				var rename = _renameService.Target as IRename;
				if (rename != null)
				{
					rename.Rename(aiPlainText);
					_oldTitle = aiPlainText;
				}
			}
		}
	}
}
