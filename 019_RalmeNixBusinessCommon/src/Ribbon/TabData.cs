/*
 * Holds the state of one ribbon tab for data binding: header and tooltip keys, visibility,
 * enablement, commands, its groups and the content shown when the tab is selected. Setters raise
 * PropertyChanged, most of them only on a real change. Selecting the tab runs a fixed sequence.
 * The tab is appended to RibbonManager.TabVisitedHistory, SelectChanging subscribers may veto, and
 * a type-name string in FrameContent is turned into an object by reflection. Only then are
 * IsSelected and SelectChanged raised. GetEnumKey maps the string Key back to the Tabs enum.
 */
using AddinService.Enum;
using RalmeNix.LaunchMVVM.Command;
using MelroRex.LaunchUtils;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace RalmeNix.BusinessCommon.Ribbon
{
	public class TabData : INotifyPropertyChanged
	{
		/// <summary>
		/// Subscribers receive canChange by reference and veto the change by setting it to false.
		/// setValue carries the selection state being requested.
		/// </summary>
		public delegate void SelectChangingHandler(ref bool canChange, bool setValue);

		public delegate void SelectChangedHandler();

		public delegate void VisiableChangedHandler(object sender);

		private string _header;

		private string _headerKey;

		private string _headerTabBgImg;

		private string _toolTipTitle;

		private string _toolTipTitleKey;

		private string _moduleName;

		private string _contextualTabGroupHeader;

		private string _contextualTabGroupHeaderKey;

		/// <summary>
		/// Tabs start enabled, and every other bool field starts false.
		/// </summary>
		private bool _isEnabled = true;

		private bool _isSelected;

		/// <summary>
		/// The default Visibility is Visible, the enum's first member, so a new tab shows until
		/// told otherwise.
		/// </summary>
		private Visibility _isVisible;

		private int _showNumber;

		private ICommand _command;

		private ICommand _mouseLeftDownCommand;

		private ObservableCollection<GroupData> _groupDataCollection;

		private string _assemblyName;

		/// <summary>
		/// Holds either a type-name string not yet turned into an object or the object already
		/// created from it.
		/// </summary>
		private object _frameContent;

		private bool _canSetting = false;

		private bool _needInitialize = false;

		private bool _onSetting = false;

		private bool _isClick = false;

		private object tag;

		public string Header
		{
			get
			{
				return this._header;
			}
			set
			{
				this._header = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs("Header"));
			}
		}

		public string HeaderKey
		{
			get
			{
				return this._headerKey;
			}
			set
			{
				// Null and unchanged keys are ignored, so once set the key cannot be cleared. The
				// constructor goes through this setter, so a null headerKey leaves the field null.
				if (value != null && value != this._headerKey)
				{
					this._headerKey = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs("HeaderKey"));
				}
			}
		}

		public string HeaderTabBgImg
		{
			get
			{
				return this._headerTabBgImg;
			}
			set
			{
				this._headerTabBgImg = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs("HeaderTabBgImg"));
			}
		}

		public string ToolTipTitle
		{
			get
			{
				return this._toolTipTitle;
			}
			set
			{
				this._toolTipTitle = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs("ToolTipTitle"));
			}
		}

		public string ToolTipTitleKey
		{
			get
			{
				return this._toolTipTitleKey;
			}
			set
			{
				if (value != null && value != this._toolTipTitleKey)
				{
					this._toolTipTitleKey = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs("ToolTip"));
				}
			}
		}

		public string Key
		{
			get;
			set;
		}

		public string ModuleName
		{
			get
			{
				return this._moduleName;
			}
			set
			{
				this._moduleName = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs("ModuleName"));
			}
		}

		public string ContextualTabGroupHeader
		{
			get
			{
				return this._contextualTabGroupHeader;
			}
		}

		public string ContextualTabGroupHeaderKey
		{
			get
			{
				return this._contextualTabGroupHeaderKey;
			}
			set
			{
				if (this._contextualTabGroupHeaderKey != value)
				{
					this._contextualTabGroupHeaderKey = value;
					// Changing the key clears the resolved header to empty and notifies
					// ContextualTabGroupHeader. This is the only place that header field is
					// written.
					this._contextualTabGroupHeader = "";
					this.OnPropertyChanged(new PropertyChangedEventArgs("ContextualTabGroupHeader"));
				}
			}
		}

		public event TabData.SelectChangingHandler SelectChanging;

		public event TabData.SelectChangedHandler SelectChanged;

		public event TabData.VisiableChangedHandler VisiableChanged;

		public void OnSelectChanging(ref bool canChange, bool setValue)
		{
			if (this.SelectChanging != null)
			{
				this.SelectChanging(ref canChange, false);
			}
		}

		public TabData(string key, string headerKey)
		{
			// A null or empty argument becomes "" rather than null. GetEnumKey later falls back to
			// its default for such a tab.
			this.Key = ((!string.IsNullOrEmpty(key)) ? key : "");
			this.HeaderKey = headerKey;
		}

		public bool IsSelected
		{
			get
			{
				return this._isSelected;
			}
			set
			{
				// Only selection (value true) records history and consults SelectChanging, while
				// deselection always proceeds. The tab is added to TabVisitedHistory before the
				// veto, so a vetoed selection still leaves an entry.
				if (this._isSelected != value)
				{
					if (value)
					{
						RibbonManager.TabVisitedHistory.Add(this);
						RibbonManager.GetSelectedTab();
						TabData.SelectChangingHandler selectChanging = this.SelectChanging;
						if (this.SelectChanging != null)
						{
							bool canChange = true;
							selectChanging(ref canChange, true);
							if (!canChange)
							{
								return;
							}
						}
					}
					this.IsClick = false;
					// Rechecked because a SelectChanging handler can set IsSelected itself. If it
					// already did, this call does nothing more.
					if (this._isSelected != value)
					{
						// A string here is a type name awaiting creation, and it is replaced on
						// the first selection change in either direction. Once replaced it is no
						// longer a string, so creation runs once, and a null result is kept
						// without a retry. If CreateTabContent throws, _isSelected stays unchanged
						// and the exception reaches the code that set IsSelected.
						if (this.FrameContent is string)
						{
							this.FrameContent = this.CreateTabContent();
						}
						// The field is set before the notification and SelectChanged, so handlers
						// already read the new value.
						this._isSelected = value;
						this.OnPropertyChanged(new PropertyChangedEventArgs("IsSelected"));
						TabData.SelectChangedHandler selectChanged = this.SelectChanged;
						if (selectChanged != null)
						{
							selectChanged();
						}
					}
				}
			}
		}

		public Visibility IsVisible
		{
			get
			{
				return this._isVisible;
			}
			set
			{
				if (this._isVisible != value)
				{
					this._isVisible = value;
					// VisiableChanged fires before PropertyChanged, so its handlers run before
					// bound views are notified.
					if (this.VisiableChanged != null)
					{
						this.VisiableChanged.Invoke(this);
					}
					this.OnPropertyChanged(new PropertyChangedEventArgs("IsVisible"));
				}
			}
		}

		public Visibility OldVisibility
		{
			get;
			set;
		}

		public bool IsEnabled
		{
			get
			{
				return this._isEnabled;
			}
			set
			{
				if (this._isEnabled != value)
				{
					this._isEnabled = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs("IsEnabled"));
				}
			}
		}

		public int ShowNumber
		{
			get
			{
				return this._showNumber;
			}
			set
			{
				if (this._showNumber != value)
				{
					this._showNumber = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs("ShowNumber"));
				}
			}
		}

		public ICommand Command
		{
			get
			{
				return this._command;
			}
			set
			{
				if (this._command != value)
				{
					this._command = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs("Command"));
				}
			}
		}

		public ICommand MouseLeftDownCommand
		{
			get
			{
				// Created on first read with an empty execute action and a can-execute that always
				// returns true. Assigning null makes the next read create a fresh command.
				return this._mouseLeftDownCommand ?? (this._mouseLeftDownCommand = new RelayCommand<object>(new Action<object>(this.MouseLeftDownCommandExecute), new Func<object, bool>(this.MouseLeftDownCommandCanExecute)));
			}
			set
			{
				if (this._mouseLeftDownCommand != value)
				{
					this._mouseLeftDownCommand = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs("MouseLeftDownCommand"));
				}
			}
		}

		private void MouseLeftDownCommandExecute(object obj)
		{
		}

		private bool MouseLeftDownCommandCanExecute(object e)
		{
			return true;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ObservableCollection<GroupData> GroupDataCollection
		{
			get
			{
				// Created lazily, so the getter returns a collection even after the setter was
				// given null.
				if (this._groupDataCollection == null)
				{
					this._groupDataCollection = new ObservableCollection<GroupData>();
				}
				return this._groupDataCollection;
			}
			set
			{
				this._groupDataCollection = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs("GroupDataCollection"));
			}
		}

		public string AssemblyName
		{
			get
			{
				return this._assemblyName;
			}
			set
			{
				if (this._assemblyName != value)
				{
					this._assemblyName = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs("AssemblyName"));
				}
			}
		}

		public object FrameContent
		{
			get
			{
				return this._frameContent;
			}
			set
			{
				// Comparing object to object compares references. Assigning a different string
				// instance with the same text therefore still counts as a change and raises the
				// event.
				if (this._frameContent != value)
				{
					this._frameContent = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs("FrameContent"));
				}
			}
		}

		public bool CanSetting
		{
			get
			{
				return this._canSetting;
			}
			set
			{
				this._canSetting = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs("CanSetting"));
			}
		}

		public bool NeedInitialize
		{
			get
			{
				return this._needInitialize;
			}
			set
			{
				this._needInitialize = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs("NeedInitialize"));
			}
		}

		public bool OnSetting
		{
			get
			{
				return this._onSetting;
			}
			set
			{
				this._onSetting = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs("OnSetting"));
			}
		}

		public bool IsClick
		{
			get
			{
				return this._isClick;
			}
			set
			{
				this._isClick = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs("IsClick"));
			}
		}

		public object Tag
		{
			get
			{
				return this.tag;
			}
			set
			{
				this.tag = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs("Tag"));
			}
		}

		public void SetVisible(Visibility visiable)
		{
			// Writes the field directly, bypassing VisiableChanged and the change check, so
			// bindings are notified even when the value is the same.
			this._isVisible = visiable;
			this.OnPropertyChanged(new PropertyChangedEventArgs("IsVisible"));
		}

		public Tabs GetEnumKey()
		{
			// AiHomeTab is the fallback when Key does not parse. Enum.Parse is case-sensitive and
			// throws for "", so a tab built with a null key logs an error and returns AiHomeTab. A
			// numeric string such as "3" parses even if no member has that value.
			Tabs result = Tabs.AiHomeTab;
			try
			{
				result = (Tabs)Enum.Parse(typeof(Tabs), this.Key);
			}
			catch
			{
				Log.Write(Log.LogType.Error, "获取Tab枚举类型出错key=" + this.Key, "", "");
			}
			return result;
		}

		private object CreateTabContent()
		{
			// Reached only while FrameContent is a string, so ToString returns that text. An empty
			// name produces null content.
			if (string.IsNullOrEmpty(this.FrameContent.ToString()))
			{
				return null;
			}
			object result = null;
			string text = this.FrameContent.ToString();
			try
			{
				if (!string.IsNullOrEmpty(this.AssemblyName))
				{
					// Picks the first loaded assembly whose full name contains AssemblyName as a
					// substring, so a short name can match a longer one and load order decides
					// which wins. CreateInstance returns null when that assembly lacks the type,
					// and no other assemblies are tried.
					Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
					for (int i = 0; i < assemblies.Length; i++)
					{
						Assembly assembly = assemblies[i];
						if (assembly.FullName.Contains(this.AssemblyName))
						{
							result = assembly.CreateInstance(text);
							break;
						}
					}
				}
				else
				{
					// Without an assembly name, Type.GetType finds the type only if the name is
					// assembly-qualified or the type lives in the calling assembly or the core
					// library. Otherwise it returns null and the content stays null.
					Type type = Type.GetType(text);
					if (type != null)
					{
						result = type.Assembly.CreateInstance(text);
					}
				}
			}
			catch (Exception ex)
			{
				// The full exception goes only to the log. The rethrown Exception carries just the
				// message, with no inner exception.
				this.FrameContent = text;
				string errorMessage = "创建Tab Content失败——AssemblyName:" + this.AssemblyName + "——TypeName:" + text;
				Log.Write(Log.LogType.Error, errorMessage, ex.ToString(), "");
				throw new Exception(errorMessage);
			}
			return result;
		}

		public bool CourseHourChecked()
		{
			return true;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Null-checked because no binding may have subscribed yet.
		/// </summary>
		private void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, e);
			}
		}
	}
}
