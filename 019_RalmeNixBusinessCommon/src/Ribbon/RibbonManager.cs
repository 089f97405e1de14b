/*
 * Loads ribbon tab descriptions from an XML configuration file into one process-wide collection
 * and keeps a history of visited tabs. Reading TabDataCollection triggers CreateRibbon when the
 * collection is null or empty. CreateRibbon parses Tab elements into TabData objects, can replace
 * a tab's string FrameContent with an object made by reflection, and then selects the first
 * visible tab. SetItemVisibility and SetModuleVisility walk tabs, groups and controls and show or
 * hide those tagged with a module name. TabVisitedHistory and its cursor TabHistoryVernier are
 * kept in step by a collection-changed handler, so TabBack and GetLastTab can index into the
 * history.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using AddinService;
using AddinService.Enum;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessFramework;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using Log = MelroRex.LaunchUtils.Log;

namespace RalmeNix.BusinessCommon.Ribbon
{
	public class RibbonManager : ViewModelBase
	{
		/// <summary>
		/// Backing store for TabDataCollection. It stays null until the first load finds at least
		/// one tab.
		/// </summary>
		private static ObservableCollection<TabData> _tabDataCollection;

		/// <summary>
		/// Pack URI prefix put in front of every button and gallery image name, so the XML only
		/// holds file names relative to the ribbon image folder.
		/// </summary>
		private const string _basePath = "/RalmeNix.Themes;component/Themes/Default/PrepareTheme/Images/Ribbon/";

		public static ObservableCollection<TabData> _tabVisitedHistory;

		public static ObservableCollection<TabData> TabDataCollection
		{
			get
			{
				// The collection is rebuilt on every read while it is null or empty, not only on
				// the first read.
				if (_tabDataCollection == null || _tabDataCollection.Count < 1)
				{
					CreateRibbon();
				}
				return _tabDataCollection;
			}
		}

		/// <summary>
		/// Index of the newest entry in TabVisitedHistory. Only the collection-changed handler sets
		/// it.
		/// </summary>
		private static int TabHistoryVernier { get; set; }

		public static ObservableCollection<TabData> TabVisitedHistory
		{
			get
			{
				if (_tabVisitedHistory == null)
				{
					_tabVisitedHistory = new ObservableCollection<TabData>();
				}
				return _tabVisitedHistory;
			}
		}

		/// <summary>
		/// The handler is attached before any code can reach the history, so the cursor follows
		/// every add and remove.
		/// </summary>
		static RibbonManager()
		{
			TabVisitedHistory.CollectionChanged += TabVisitedHistory_CollectionChanged;
		}

		/// <summary>
		/// An Add or a Remove moves the cursor to the last index. For example, adding a third entry
		/// gives 2, and a Remove that leaves one or no entries gives 0. Other actions, such as
		/// Replace or Reset, leave the cursor unchanged.
		/// </summary>
		private static void TabVisitedHistory_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
			{
				TabHistoryVernier = TabVisitedHistory.Count - 1;
			}
			if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
			{
				if (TabVisitedHistory.Count > 1)
				{
					TabHistoryVernier = TabVisitedHistory.Count - 1;
				}
				else
				{
					TabHistoryVernier = 0;
				}
			}
		}

		/// <summary>
		/// The order is required: tabs are loaded first, FrameContent is resolved on the loaded
		/// tabs, and MatchModuleSetting runs last so it selects from the finished set.
		/// </summary>
		private static void CreateRibbon()
		{
			CreateTab(ref _tabDataCollection);
			ImportAddinRibbon();
			foreach (TabData item in _tabDataCollection)
			{
				// Only tabs marked Initialize="1" whose FrameContent is still the raw text from
				// the XML are resolved. That text names what AsmReflectionUtils creates from
				// AssemblyName.
				if (item.FrameContent != null && item.FrameContent is string && item.NeedInitialize)
				{
					// The text is kept so that a failed reflection load puts the original string
					// back and logs the error instead of stopping the load.
					string str = item.FrameContent.ToString();
					try
					{
						item.FrameContent = AsmReflectionUtils.GetObjectByReflection(item.AssemblyName, item.FrameContent.ToString());
					}
					catch (Exception ex)
					{
						item.FrameContent = str;
						Log.Write(Log.LogType.Debug, ex.Message);
					}
				}
			}
			MatchModuleSetting();
		}

		private static void ImportAddinRibbon()
		{
		}

		/// <summary>
		/// Loads tabs from any file path. It returns a new empty collection rather than null when
		/// the file is missing or yields no tabs.
		/// </summary>
		public static ObservableCollection<TabData> RibbonImport(string xmlPath)
		{
			if (!File.Exists(xmlPath))
			{
				return new ObservableCollection<TabData>();
			}
			XElement.Load(xmlPath);
			IEnumerable<TabData> source = CreateTab(xmlPath);
			if (source.Any())
			{
				return source.ToObservableCollection();
			}
			return new ObservableCollection<TabData>();
		}

		/// <summary>
		/// Reads the fixed Config\RibbonDefault.xml under the application path. tabList is left
		/// unchanged when the file is missing or yields no tabs.
		/// </summary>
		private static void CreateTab(ref ObservableCollection<TabData> tabList)
		{
			string text = SystemConstValue.CURRENT_PATH + "Config\\RibbonDefault.xml";
			if (File.Exists(text))
			{
				XElement.Load(text);
				IEnumerable<TabData> source = CreateTab(text);
				if (source.Any())
				{
					tabList = source.ToObservableCollection();
				}
			}
		}

		/// <summary>
		/// The query is deferred. Each enumeration, such as Any() and then
		/// ToObservableCollection(), builds new TabData objects and repeats the language lookups.
		/// </summary>
		private static IEnumerable<TabData> CreateTab(string filePath)
		{
			if (!File.Exists(filePath))
			{
				return new List<TabData>();
			}
			XElement xml = XElement.Load(filePath);
			// Tabs with an empty Key or HeaderKey are skipped. TipKey, HeaderTabBgImg,
			// ContextualTabGroupHeaderKey, IsEnabled, IsVisible, CanSetting and FrameContent are
			// read without a null check, so each Tab element must carry them. An IsVisible of "1"
			// gives Visible and any other value gives Collapsed, and OldVisibility starts with the
			// same value. A missing Module attribute gives "UnSet", which the visibility methods
			// ignore.
			return xml.Elements("Tab").Where((XElement n, int b) => !string.IsNullOrEmpty(n.Attribute("Key").Value) && !string.IsNullOrEmpty(n.Attribute("HeaderKey").Value)).Select(delegate(XElement n, int t)
			{
				try
				{
					return new TabData(n.Attribute("Key").Value, n.Attribute("HeaderKey").Value)
					{
						ToolTipTitleKey = n.Attribute("TipKey").Value,
						ToolTipTitle = (string.IsNullOrEmpty(n.Attribute("TipKey").Value) ? "" : LanguageFactory.GetStringByKey(n.Attribute("TipKey").Value)),
						Header = (string.IsNullOrEmpty(n.Attribute("HeaderKey").Value) ? "" : LanguageFactory.GetStringByKey(n.Attribute("HeaderKey").Value)),
						HeaderTabBgImg = n.Attribute("HeaderTabBgImg").Value,
						ContextualTabGroupHeaderKey = n.Attribute("ContextualTabGroupHeaderKey").Value,
						IsEnabled = (n.Attribute("IsEnabled").Value == null) ? false : n.Attribute("IsEnabled").Value.Equals("1"),
						IsVisible = (n.Attribute("IsVisible").Value.Equals("1") ? Visibility.Visible : Visibility.Collapsed),
						OldVisibility = ((!n.Attribute("IsVisible").Value.Equals("1")) ? Visibility.Collapsed : Visibility.Visible),
						CanSetting = ((n.Attribute("CanSetting").Value == null) ? false : n.Attribute("CanSetting").Value.Equals("1")),
						NeedInitialize = ((n.Attribute("Initialize") != null && n.Attribute("Initialize").Value.Equals("1")) ? true : false),
						AssemblyName = ((n.Attribute("AssemblyName") == null) ? "" : n.Attribute("AssemblyName").Value),
						ModuleName = ((n.Attribute("Module") == null) ? "UnSet" : n.Attribute("Module").Value),
						FrameContent = n.Attribute("FrameContent").Value
					};
				}
				catch (Exception ex)
				{
					// The failing element's Key is logged before the exception is rethrown, so one
					// bad Tab stops the whole enumeration.
					Log.Write(Log.LogType.Debug, ex?.ToString() + "\r\n Ribbon Read setting file error:" + n.Attribute("Key"));
					throw ex;
				}
			});
		}

		/// <summary>
		/// Builds GroupData from the Group children of root, each with its controls from
		/// CreateButtonData. It returns an empty collection when there are none.
		/// </summary>
		private static ObservableCollection<GroupData> CreateGroup(XElement root)
		{
			ObservableCollection<GroupData> observableCollection = new ObservableCollection<GroupData>();
			IEnumerable<GroupData> source = root.Elements("Group").Select(delegate(XElement n, int t)
			{
				try
				{
					return new GroupData(n.Attribute("Key").Value, n.Attribute("HeaderKey").Value)
					{
						IsVisible = (n.Attribute("IsVisible").Value.Equals("1") ? Visibility.Visible : Visibility.Collapsed),
						ModuleName = ((n.Attribute("Module") == null) ? "UnSet" : n.Attribute("Module").Value),
						ControlDataCollection = CreateButtonData(n)
					};
				}
				catch (Exception ex)
				{
					Log.Write(Log.LogType.Debug, ex?.ToString() + "\r\n Ribbon Read setting file error:" + n.Attribute("Key"));
					throw ex;
				}
			});
			try
			{
				if (source.Any())
				{
					observableCollection = source.ToObservableCollection();
				}
			}
			catch (Exception ex2)
			{
				throw ex2;
			}
			return observableCollection;
		}

		private static ObservableCollection<ControlData> CreateButtonData(XElement root)
		{
			ObservableCollection<ControlData> observableCollection = new ObservableCollection<ControlData>();
			// Only Button elements that have a Type attribute are used. Type "Button" gives
			// ButtonData and "Gallery" gives RibbonGalleryData. Any other Type gives null, and
			// that null is still added to the collection.
			IEnumerable<ControlData> source = root.Elements("Button").Where((XElement n) => n.Attribute("Type") != null).Select<XElement, ControlData>(delegate(XElement n, int t)
			{
				if (n.Attribute("Type").Value.Equals("Button"))
				{
					try
					{
						// Each image attribute is appended to _basePath. For example, "open.png"
						// becomes the pack path ending in "Images/Ribbon/open.png".
						return new ButtonData(n.Attribute("Key").Value, n.Attribute("TextKey").Value)
						{
							ToolTipTitleKey = ((n.Attribute("KeyTip").Value == null) ? "" : n.Attribute("KeyTip").Value),
							ToolTipTitle = (string.IsNullOrEmpty(n.Attribute("KeyTip").Value) ? "" : LanguageFactory.GetStringByKey(n.Attribute("KeyTip").Value)),
							IsEnabled = ((n.Attribute("IsEnabled").Value == null) ? false : n.Attribute("IsEnabled").Value.Equals("1")),
							IsVisible = (n.Attribute("IsVisible").Value.Equals("1") ? Visibility.Visible : Visibility.Collapsed),
							LargeImage = new Uri(_basePath + n.Attribute("LargeImage").Value, UriKind.RelativeOrAbsolute),
							LargeImage_MouseOn = new Uri(_basePath + n.Attribute("LargeImage_MouseOn").Value, UriKind.RelativeOrAbsolute),
							LargeImage_Disable = new Uri(_basePath + n.Attribute("LargeImage_Disable").Value, UriKind.RelativeOrAbsolute),
							SmallImage = new Uri(_basePath + n.Attribute("SmallImage").Value, UriKind.RelativeOrAbsolute),
							SmallImage_MouseOn = new Uri(_basePath + n.Attribute("SmallImage_MouseOn").Value, UriKind.RelativeOrAbsolute),
							SmallImage_Disable = new Uri(_basePath + n.Attribute("SmallImage_Disable").Value, UriKind.RelativeOrAbsolute),
							CanSetting = ((n.Attribute("CanSetting") == null) ? false : n.Attribute("CanSetting").Value.Equals("1")),
							ModuleName = ((n.Attribute("Module") == null) ? "UnSet" : n.Attribute("Module").Value)
						};
					}
					catch (Exception ex)
					{
						Log.Write(Log.LogType.Debug, ex?.ToString() + "\r\n Ribbon Read setting file error:" + n.Attribute("Key"));
						throw ex;
					}
				}
				if (n.Attribute("Type").Value.Equals("Gallery"))
				{
					return new RibbonGalleryData(n.Attribute("Key").Value, n.Attribute("TextKey").Value)
					{
						ToolTipTitleKey = ((n.Attribute("KeyTip").Value == null) ? "" : n.Attribute("KeyTip").Value),
						ToolTipTitle = (string.IsNullOrEmpty(n.Attribute("KeyTip").Value) ? "" : LanguageFactory.GetStringByKey(n.Attribute("KeyTip").Value)),
						IsEnabled = ((n.Attribute("IsEnabled").Value == null) ? false : n.Attribute("IsEnabled").Value.Equals("1")),
						IsVisible = ((n.Attribute("IsVisible").Value == null) ? Visibility.Collapsed : (n.Attribute("IsVisible").Value.Equals("1") ? Visibility.Visible : Visibility.Collapsed)),
						LargeImage = new Uri(_basePath + n.Attribute("LargeImage").Value, UriKind.RelativeOrAbsolute),
						LargeImage_MouseOn = new Uri(_basePath + n.Attribute("LargeImage_MouseOn").Value, UriKind.RelativeOrAbsolute),
						LargeImage_Disable = new Uri(_basePath + n.Attribute("LargeImage_Disable").Value, UriKind.RelativeOrAbsolute),
						SmallImage = new Uri(_basePath + n.Attribute("SmallImage").Value, UriKind.RelativeOrAbsolute),
						SmallImage_MouseOn = new Uri(_basePath + n.Attribute("SmallImage_MouseOn").Value, UriKind.RelativeOrAbsolute),
						SmallImage_Disable = new Uri(_basePath + n.Attribute("SmallImage_Disable").Value, UriKind.RelativeOrAbsolute),
						CanSetting = ((n.Attribute("CanSetting") == null) ? false : n.Attribute("CanSetting").Value.Equals("1")),
						ModuleName = ((n.Attribute("Module") == null) ? "UnSet" : n.Attribute("Module").Value)
					};
				}
				return null;
			});
			try
			{
				if (source.Any())
				{
					// ToList enumerates the query once more, so each control is built again before
					// it is added.
					foreach (ControlData item in source.ToList())
					{
						observableCollection.Add(item);
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return observableCollection;
		}

		/// <summary>
		/// Converts the enum name to lower case. GetTab(string) then compares keys with both sides
		/// in lower case, so the match ignores case.
		/// </summary>
		public static TabData GetTab(Tabs tabKey)
		{
			return GetTab(tabKey.ToString().ToLower());
		}

		public static TabData GetTab(string tabKey)
		{
			// When keys are duplicated, the first matching tab in collection order is returned.
			IEnumerable<TabData> source = TabDataCollection.Where((TabData n) => n.Key.ToString().ToLower().Equals(tabKey.ToLower()));
			if (source.Any())
			{
				return source.FirstOrDefault();
			}
			// An unknown key throws a plain Exception instead of returning null.
			throw new Exception("无此Tab,请检查Key值");
		}

		/// <summary>
		/// Returns the first selected tab. If none is selected, it returns a new TabData with a
		/// fixed enum key and an empty header, and that tab is not in TabDataCollection.
		/// </summary>
		public static TabData GetSelectedTab()
		{
			IEnumerable<TabData> source = TabDataCollection.Where((TabData n) => n.IsSelected);
			if (source.Any())
			{
				return source.FirstOrDefault();
			}
			return new TabData(Tabs.集体备课.ToString(), "");
		}

		public static void MatchModuleSetting()
		{
			_ = BusinessFramework.RemoteHelps.CurrentContext.Value;
			if (TabDataCollection != null && TabDataCollection.Count >= 1)
			{
				// Only the first visible tab is marked selected. IsSelected is not cleared on the
				// other tabs here.
				IEnumerable<TabData> source = TabDataCollection.Where((TabData o) => o.IsVisible.Equals(Visibility.Visible));
				if (source.Any())
				{
					source.FirstOrDefault().IsSelected = true;
				}
			}
		}

		/// <summary>
		/// Shows (isLoad true) or hides (false) every control, group and tab whose ModuleName
		/// equals moduleName. The sender item itself is skipped, but a skipped tab still has its
		/// groups processed. Controls and groups are set straight to Visible or Collapsed. Tabs
		/// save IsVisible into OldVisibility when hidden and restore it when loaded, so a tab that
		/// was Collapsed in the XML stays Collapsed after a reload.
		/// </summary>
		public static void SetItemVisibility(string moduleName, bool isLoad, object sender = null)
		{
			if (string.IsNullOrEmpty(moduleName) || moduleName.Equals("UnSet"))
			{
				return;
			}
			foreach (TabData tabDatum in TabDataCollection)
			{
				foreach (GroupData groupDatum in tabDatum.GroupDataCollection)
				{
					foreach (ControlData controlDatum in groupDatum.ControlDataCollection)
					{
						if (sender != null && sender == controlDatum)
						{
							continue;
						}
						if (!string.IsNullOrEmpty(controlDatum.ModuleName) && controlDatum.ModuleName.Equals(moduleName))
						{
							controlDatum.IsVisible = ((!isLoad) ? Visibility.Collapsed : Visibility.Visible);
						}
					}
					if ((sender == null || sender != groupDatum) && !string.IsNullOrEmpty(groupDatum.ModuleName) && groupDatum.ModuleName.Equals(moduleName))
					{
						groupDatum.IsVisible = ((!isLoad) ? Visibility.Collapsed : Visibility.Visible);
					}
				}
				if (sender != null && sender == tabDatum)
				{
					continue;
				}
				if (!string.IsNullOrEmpty(tabDatum.ModuleName) && tabDatum.ModuleName.Equals(moduleName))
				{
					if (!isLoad)
					{
						tabDatum.OldVisibility = tabDatum.IsVisible;
						tabDatum.IsVisible = Visibility.Collapsed;
					}
					else
					{
						tabDatum.IsVisible = tabDatum.OldVisibility;
					}
				}
			}
		}

		/// <summary>
		/// Maps Hidden and Collapsed to hide, and every other value, such as Visible, to show, then
		/// calls SetItemVisibility.
		/// </summary>
		public static void SetModuleVisility(string moduleName, Visibility visiable, object sender = null)
		{
			if (!string.IsNullOrEmpty(moduleName) && !moduleName.Equals("UnSet"))
			{
				bool visable;
				switch (visiable)
				{
				default:
					visable = true;
					break;
				case Visibility.Hidden:
				case Visibility.Collapsed:
					visable = false;
					break;
				}
				SetItemVisibility(moduleName, visable, sender);
			}
		}

		/// <summary>
		/// Returns Visible only for "1". Null, empty and any other text give Collapsed.
		/// </summary>
		private static Visibility SetVisibility(string moduleName, string noteVale)
		{
			if (string.IsNullOrEmpty(noteVale))
			{
				return Visibility.Collapsed;
			}
			if (noteVale.Equals("1"))
			{
				return Visibility.Visible;
			}
			return Visibility.Collapsed;
		}

		public static void ReLoadRibbon()
		{
		}

		/// <summary>
		/// Copies visibility, contextual group, enabled state and ShowNumber from tab onto
		/// ribbonTab, then deselects it. It returns false only when ribbonTab is null.
		/// </summary>
		private static bool ReLoadTab(TabData ribbonTab, TabData tab)
		{
			if (ribbonTab == null)
			{
				return false;
			}
			ribbonTab.SetVisible(tab.IsVisible);
			ribbonTab.OldVisibility = tab.OldVisibility;
			ribbonTab.ContextualTabGroupHeaderKey = tab.ContextualTabGroupHeaderKey;
			ribbonTab.IsEnabled = tab.IsEnabled;
			ribbonTab.ShowNumber = tab.ShowNumber;
			ribbonTab.IsSelected = false;
			return true;
		}

		/// <summary>
		/// Needs at least two entries. Removing the entry at the cursor makes the handler move the
		/// cursor to the new last entry, which is then selected. For example, with [A,B,C] and
		/// cursor 2, C is removed, the cursor becomes 1, and B is selected.
		/// </summary>
		public static void TabBack()
		{
			if (TabVisitedHistory.Count >= 2)
			{
				TabVisitedHistory.RemoveAt(TabHistoryVernier);
				TabVisitedHistory[TabHistoryVernier].IsSelected = true;
			}
		}

		/// <summary>
		/// With fewer than two entries it returns the first one. Otherwise it returns the entry
		/// before the cursor; for example, [A,B,C] with cursor 2 gives B.
		/// </summary>
		public static TabData GetLastTab()
		{
			if (TabVisitedHistory.Count < 2)
			{
				return TabVisitedHistory[0];
			}
			return TabVisitedHistory[TabHistoryVernier - 1];
		}
	}
}
