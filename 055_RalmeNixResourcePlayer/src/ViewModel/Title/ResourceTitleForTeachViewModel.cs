/*
 * View model for the title bar in the teaching environment. It keeps the resource title in a
 * notifying Title property, which SetResourceInfo sets, and renames through a strongly held rename
 * service. The close command raises the Close event when a handler is attached.
 */
using System.Windows.Input;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Model.Resource;
using RalmeNix.LaunchMVVM.Command;

namespace RalmeNix.ResourcePlayer.ViewModel.Title
{ 
	public class ResourceTitleForTeachViewModel : LaunchMVVM.ViewModel.ViewModelBase
	{
		//默认最大长度
		private const int DefaultMaxLength = 50;

		/// <summary>
		/// 标题重命名服务
		/// </summary>
		private IRename _renameService;
		public IRename RenameService
		{
			get { return _renameService; }
			set
			{
				_renameService = value;
				RaisePropertyChanged("RenameService");
			}
		}

		/// <summary>
		/// 资源标题
		/// </summary>
		private string _title;
		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				RaisePropertyChanged("Title");
			}
		}


		/// <summary>
		/// 是否可以修改标题
		/// </summary>
		private bool _canRename;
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
		/// Starts at 14 and raises no change notification when set.
		/// </summary>
		private double _fontSize = 14;
		public double FontSize
		{
			get { return _fontSize; }
			set
			{
				_fontSize = value;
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

		private ICommand _closeCommand;

		private ICommand _editSubmitCommand;

		public ResourceTitleForTeachViewModel(IRename renameService)
		{
			// Renaming is allowed whenever a rename service is given, and without one the edit
			// length falls back to 50.
			CanRename = (renameService != null);
			RenameService = renameService;
			MaxTitleLength = renameService != null ? renameService.MaxLength : DefaultMaxLength;
		}

		public bool ResourceIsLoaded { get; set; }

		public event CloseEventHandler Close;

		/// <summary>
		/// 获取当前播放环境
		/// </summary>
		/// <returns></returns>
		public ResourceEnvironment GetEnvironment()
		{
			return ResourceEnvironment.LocalTeaching;
		}

		/// <summary>
		/// 设置资源信息
		/// </summary>
		/// <param name="resourceInfo1"></param>
		public void SetResourceInfo(ResourceInfo resourceInfo1)
		{
			// Setting Title raises PropertyChanged, so the bound title text refreshes.
			this.Title = resourceInfo1.Title;
		}

		private void CloseCommand_Execute()
		{
			// With no subscribers, the close command does nothing.
			if (Close != null)
			{
				Close(this);
			}
		}

		private void EditSubmitCommand_Execute(string aiPlainText)
		{
			// Text equal to the current Title is not sent; after a rename, Title is updated so the
			// binding shows the new name and a repeated submit of the same text is skipped.
			if (aiPlainText != this.Title)
			{
				_renameService.Rename(aiPlainText);
				this.Title = aiPlainText;
			}
		}
	}
}
