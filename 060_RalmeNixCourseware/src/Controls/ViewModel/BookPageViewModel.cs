/*
 * Backs one page of an electronic book. It resolves the page image from a bundled filler, a local
 * file or a server URI, downloads the page and its hotspot XML, and turns clicks on hotspot zones
 * into media playback. OpenHot handles clicks and records the chosen hotspot in _hotPointInfo,
 * which GetPictureInfo, OpenPlayerEvent and PlayEndEvent then read. For audio hotspots the page
 * wires its own handlers into static events on AudioPlayControl. It marks the playing hotspot
 * through the Border icons in GridContainer, matched by Tag to HotID. When a clip ends,
 * PlayEndEvent looks for the next hotspot on the same media and may hand playback to the next
 * page's view model.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AddinService.Model.BusinessModel;
using AddinService.Model.BusinessModel.HotPointFile;
using RalmeNix.Aiplayer.View;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.Courseware.Controls.View;
using RalmeNix.Courseware.Service;
using RalmeNix.Courseware.ViewModel;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Public.Enum;
using AddinService.Enum.Resource;
using RalmeNix.JsonModel.PrepareLog.Enums;
using System.IO;
using static AddinService.Interface.CoreService;
using AddinService.Interface.TeachCenter;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface;
using System.Linq;

#endregion

namespace RalmeNix.Courseware.Controls.ViewModel
{
    public class BookPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Filler image shown instead of a real page when IsFake is set; the path sits under the
        /// application's base directory.
        /// </summary>
        private readonly string _fakePage = AppDomain.CurrentDomain.BaseDirectory + "/Resources/Book/bookBottom.png";

        /// <summary>
        /// Page index handed to the book service's GetPagePath; the constructor sets it from
        /// pageNum.
        /// </summary>
        public int CurrentIndex = 0;
        /// <summary>
        /// Gallery of this page's image hotspots, built by GetPictureInfo during OpenHot. It is
        /// only rebuilt when a clicked hotspot's first file has an image name, so otherwise it
        /// keeps the list from an earlier click.
        /// </summary>
        private List<PictureInfo> _picList;
        /// <summary>
        /// Grid found in the page template under the name "gridContainer"; its Border children are
        /// hotspot icons whose Tag holds a HotID. The audio handlers read it, so OpenHot or the
        /// hand-over in PlayEndEvent must set it before they run.
        /// </summary>
        public Grid GridContainer;

        private string _strXmlFilePath;
        private string _pageImage;
        /// <summary>
        /// When set, PageBindCommand shows the filler image and InitData does nothing.
        /// </summary>
        public bool IsFake;
        public string _bookId;
        public string _bookType;
        private ObservableCollection<HotPointInfo> _hotPointList;
        private Visibility _loadingVisibility = Visibility.Collapsed;

        public BookPageViewModel(int pageNum, string bookId, string bookType)
        {
            _bookId = bookId;
            _bookType = bookType;
            CurrentIndex = pageNum;
        }

        /// <summary>
        /// 当前页信息
        /// </summary>
        public PageInfo CurPageInfo { get; set; }


        /// <summary>
        /// 图片路径
        /// </summary>
        public string PageImage
        {
            get { return _pageImage; }
            set
            {
                _pageImage = value;
                RaisePropertyChanged("PageImage");
            }
        }

        /// <summary>
        /// Hotspot most recently opened or playing. OpenHot sets it, PlayEndEvent moves it to the
        /// next segment, and GetPictureInfo and OpenPlayerEvent read it.
        /// </summary>
        public HotPointInfo _hotPointInfo { get; set; }

        public ObservableCollection<HotPointInfo> HotPointList
        {
            // Created on first read, so the getter never hands out null.
            get { return _hotPointList ?? (_hotPointList = new ObservableCollection<HotPointInfo>()); }
            set
            {
                // Only a different instance raises PropertyChanged; DownloadXmlFileCallBack relies
                // on this by assigning null first.
                if (_hotPointList != value)
                {
                    _hotPointList = value;
                    RaisePropertyChanged("HotPointList");
                }
            }
        }

        public Visibility LoadingVisibility
        {
            get { return _loadingVisibility; }
            set
            {
                _loadingVisibility = value;
                RaisePropertyChanged("LoadingVisibility");
            }
        }

        #region 命令

        private ICommand _pageBindCommand;

        /// <summary>
        /// Set only once the page image download reports a path, so a later InitData call retries
        /// after a failed download.
        /// </summary>
        private bool _bInited = false;

        public ICommand PageBindCommand
        {
            get { return _pageBindCommand ?? (_pageBindCommand = new RelayCommand(PageBindCommand_Excute)); }
        }

        private void PageBindCommand_Excute()
        {
            // Without a book id there is nothing to resolve, and PageImage keeps its value.
            if (string.IsNullOrEmpty(_bookId)) return;

            if (IsFake)
            {
                PageImage = _fakePage;
            }
            else if (!File.Exists(PageImage))
            {
                // A non-fake page whose PageImage is not an existing file asks the service for a
                // local path. CurPageInfo must already be set, because its bookImg builds the
                // server URI below.
                string localPagePath;
                CourcewareFactory.GetBookService().GetPagePath(_bookId, CurrentIndex, out localPagePath);

                LoadingVisibility = Visibility.Collapsed;

                string remotePagePath = ServerUriService.GetServerEpubUri(_bookId, CurPageInfo.bookImg);
                // EpubPKG books always show the server image; other types prefer the local file
                // and fall back to the server URI when it is not on disk.
                if (_bookType == EnumUtils.EnumToString(PreparelogTypeEnum.EpubPKG))
                {
                    PageImage = remotePagePath;
                }
                else
                {
                    PageImage = File.Exists(localPagePath) ? localPagePath : remotePagePath;
                }
            }
        }


        /// <summary>
        /// 命中测试，判断光标是否命中热点
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public bool HitTest(BookPage currentPage, Point point)
        {
            // Returns true as soon as any zone of any hotspot contains the point, and false when
            // none does or the list is empty.
            if (HotPointList != null)
            {
                foreach (HotPointInfo hot in HotPointList)
                {
                    if (hot.Zones != null)
                        foreach (var zone in hot.Zones)
                        {
                            // The comparisons are strict, so a point exactly on a zone edge is not
                            // a hit. Zones are compared unscaled here, whereas OpenHot multiplies
                            // them by the page ratios.
                            if (zone.Left < point.X && point.X < zone.Right && zone.Top < point.Y && point.Y < zone.Bottom)
                            {
                                return true;
                            }
                        }
                }
            }
            else
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// 热点打开时需要传入当前书页的长宽比
        /// </summary>
        /// <param name="ratio"></param>
        public bool OpenHot(BookPage currentPage, Point point, double dRatioWidth = 1, double dRatioHeight = 1)
        {
            if (HotPointList != null)
            {
                List<HotPointInfo> hotPointInfos = new List<HotPointInfo>();

                foreach (HotPointInfo hot in HotPointList)
                {
                    // Audio hotspots respond over their whole zone; every other type only over a
                    // 38 by 38 square at the scaled zone's top-left corner.
                    bool isAudioType = hot.Type == HotType.Audio;

                    if (hot.Zones != null)
                        foreach (var _zone in hot.Zones)
                        {
                            // Zone coordinates are scaled by the page's size ratios; for example,
                            // Left 100 with dRatioWidth 1.5 becomes 150.
                            Zone zone = new Zone
                            {
                                Left = _zone.Left * dRatioWidth,
                                Right = _zone.Right * dRatioWidth,
                                Top = _zone.Top * dRatioHeight,
                                Bottom = _zone.Bottom * dRatioHeight
                            };

                            // Example: a video hotspot whose scaled zone has Left 150 and Top 60
                            // is hit only for 150 < X < 188 and 60 < Y < 98.
                            if (zone.Left < point.X && point.X < (isAudioType ? zone.Right : zone.Left +38) && zone.Top < point.Y && point.Y < (isAudioType ?  zone.Bottom  : zone.Top+38 ))
                            {
                                if (hot.FileList == null || hot.FileList.Count == 0)
                                {
                                    // A hotspot with no files gets one empty HotFileInfo, so the
                                    // code below can read FileList[0] without checking the count.
                                    hot.FileList = new List<HotFileInfo>();
                                    hot.FileList.Add(new HotFileInfo());
                                }

                                // A hotspot with several zones that all contain the point is added
                                // once per such zone.
                                hotPointInfos.Add(hot);

                                // Set before GetPictureInfo, which marks the gallery entry with
                                // this HotID as selected; with several hits the last one wins.
                                _hotPointInfo = hot;

                                if (hot.FileList != null && hot.FileList.Count > 0 && hot.FileList[0].LocalPath.IsImageName())
                                {
                                    _picList = GetPictureInfo();
                                }
                            }
                        }
                }

                // Several hits open a chooser dialog. After it closes, the method falls through
                // and returns false.
                if (hotPointInfos.Count > 1)
                {
                    foreach (var hotInfo in hotPointInfos)
                    {
                        // If any hit plays audio, this page takes over the static player events
                        // before the dialog opens, so a clip started from the chooser reports back
                        // here.
                        if (hotInfo.FileList != null &&
                            hotInfo.FileList.Count > 0 &&
                            hotInfo.FileList[0].FileFormat == FormatType.Audio)
                        {
                            DataTemplate dt = currentPage.Page0.ContentTemplate;
                            // The grid is looked up inside the rendered template of Page0, so the
                            // page must already be displayed.
                            GridContainer = (Grid)dt.FindName("gridContainer", currentPage.Page0);
                            CloseAllBkHot();
                            // The three static events are cleared and then pointed at this
                            // instance's handlers; the same sequence appears wherever playback
                            // changes owner.
                            AudioPlayControl.PlayEndEvent = null;
                            AudioPlayControl.CloseAudioPlayerEvent = null;
                            AudioPlayControl.OpenPlayerEvent = null;
                            AudioPlayControl.PlayEndEvent = PlayEndEvent;
                            AudioPlayControl.CloseAudioPlayerEvent = CloseAudioPlayerEvent;
                            AudioPlayControl.OpenPlayerEvent = OpenPlayerEvent;
                            break;
                        }
                    }

                    var view = new MultiHotPointView
                    {
                        ListHitPoint = hotPointInfos,
                        RelaHotPoint = _picList,
                        CurrentPage = currentPage
                    };

                    // A modal 450 by 560 window, owned by and centred on the main window;
                    // ShowDialog blocks until the user closes it.
                    Window popUp = new Window()
                    {
                        Name = "popUp",
                        AllowsTransparency = false,
                        WindowStyle = WindowStyle.None,
                        ShowInTaskbar = false,
                        Content = view,
                        Width = 450,
                        Height = 560,
                        Owner = Application.Current.MainWindow,
                        WindowState = WindowState.Normal,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        ResizeMode = ResizeMode.NoResize
                    };

                    popUp.ShowDialog();
                }
                else
                {
                    // With no hit at all the method returns false.
                    if (hotPointInfos.Count == 1)
                    {
                        HotPointInfo hotPoint = hotPointInfos[0];

                        // Hotspots without courseware data get one naming this book, plus the
                        // Teaching sub content type, before they are opened and recorded.
                        if (hotPoint.CoursewareInfo == null)
                        {
                            hotPoint.CoursewareInfo = new CoursewareInfo();
                            hotPoint.CoursewareInfo.CoursewareID = _bookId;
                            hotPoint.SubContentType = EnumUtils.EnumToString(SubContentTypeEnum.Teaching);
                        }

                        // Only the teacher environment opens image hotspots as a gallery of every
                        // image hotspot on the page; students get the single resource through the
                        // player dialog. A picture whose local path is no image name is not in the
                        // gallery, so it opens singly too.
                        if (hotPoint.FileList != null && hotPoint.FileList[0].FileFormat == FormatType.Picture &&
                            hotPoint.FileList[0].LocalPath.IsImageName() &&
                            ContextService.AddInDataCtx.Environment == ResourceEnvironment.Teacher)
                        {
                            OpenImageList(hotPoint);
                        }
                        else
                        {
                            if (hotPoint.FileList != null &&
                            hotPoint.FileList.Count > 0 &&
                            hotPoint.FileList[0].FileFormat == FormatType.Audio)
                            {
                                // A student clicking an audio hotspot gets nothing, and the method
                                // returns false.
                                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Student) return false;
                                DataTemplate dt = currentPage.Page0.ContentTemplate;
                                GridContainer = (Grid)dt.FindName("gridContainer", currentPage.Page0);
                                CloseAllBkHot();
                                AudioPlayControl.PlayEndEvent = null;
                                AudioPlayControl.CloseAudioPlayerEvent = null;
                                AudioPlayControl.OpenPlayerEvent = null;
                                AudioPlayControl.PlayEndEvent = PlayEndEvent;
                                AudioPlayControl.CloseAudioPlayerEvent = CloseAudioPlayerEvent;
                                AudioPlayControl.OpenPlayerEvent = OpenPlayerEvent;
                            }

                            // The teacher environment loads the hotspot through the teach center
                            // service. Any other environment shows it as a dialog owned by the
                            // page's window, and only when that window is found.
                            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Teacher)
                            {
                                CoreFactory.GetInstance()
                                    .GetServiceFactory<ITeachCenterService>()
                                    .LoadMedia(hotPoint, ResourceShowType.DefaultOrMult, null, ResourceJoint.PresentationLayer,
                                            ResourceLevel.PrimaryLevel);
                            }
                            else
                            {
                                var window = currentPage.GetAncestor<Window>();
                                if (window != null)
                                    PlayerFactory.GetResourceLoader(hotPoint, ResourceEnvironment.Student)
                                        .ShowAsDialog(window, ResourceJoint.PresentationLayer, ResourceLevel.PrimaryLevel, true);
                            }
                        }

                        _hotPointInfo = hotPoint;

                        // After opening, the hotspot is passed to the teach service's
                        // GainResourceRecord, and the click counts as handled.
                        BusinessFactory.GetInstance().GeTeachService().GainResourceRecord(hotPoint);

                        return true;
                    }

                    return false;
                }
            }

            return false;
        }


        /// <summary>
        /// 图片热点图片轮播一体
        /// </summary>
        /// <param name="info"></param>
        private void OpenImageList(HotPointInfo info)
        {
            //匹配当前点击的图片，传递item参数作高亮处理
            foreach (var pi in _picList)
            {
                // Selection is by remote URL, so every gallery entry sharing the clicked file's
                // RemotePath is highlighted. On this path OpenHot has just rebuilt _picList,
                // because the hotspot's first file has an image name.
                if (pi == null) continue;
                pi.IsSelected = pi.RemoteUrl == info.FileList[0].RemotePath;
            }

            CoreFactory.GetInstance()
                .GetServiceFactory<ITeachCenterService>()
                .LoadMedia(_picList, ResourceShowType.DefaultOrMult, null, ResourceJoint.PresentationLayer,
                        ResourceLevel.PrimaryLevel);
        }

        /// <summary>
        /// Runs when the player opens: tints the icon of _hotPointInfo orange at 0.3 opacity to
        /// mark it as playing.
        /// </summary>
        public void OpenPlayerEvent(AudioPlayControl ele)
        {
            //hot变为激活状态
            foreach (var child in GridContainer.Children)
            {
                if (child is Border)
                {
                    Border icon = (Border)child;
                    if (icon.Tag.ToString() == _hotPointInfo.HotID)
                    {
                        icon.Background = new SolidColorBrush(Colors.Orange);
                        icon.Opacity = 0.3;
                    }
                }
            }
        }

        public void CloseAllBkHot()
        {
            // Restores every audio hotspot icon on the page, found by matching each Border's Tag
            // to a HotID. Icons without a Tag match nothing, and non-audio icons are left alone.
            foreach (var child in GridContainer.Children)
            {
                if (child is Border)
                {
                    Border icon = (Border)child;
                    var lst = HotPointList.Where(hot => icon.Tag != null && (hot.HotID ==icon.Tag.ToString())).ToList();
                    if (lst.Count > 0)
                    {
                        var hotPointInfo = lst[0];
                        var list  = lst[0].FileList;
                        if (list != null && list.Count > 0 && list[0].FileFormat == FormatType.Audio)
                        {
                            // The first zone's colour and transparency set the look. Colour
                            // "#FF8800" with a Transparency of 0.25 gives that RGB at opacity
                            // 0.75, with any alpha dropped; a zone without a colour makes the icon
                            // invisible.
                            string bgcolor = hotPointInfo.Zones[0].Color;
                            if (bgcolor != null)
                            {
                                var oColor = System.Drawing.ColorTranslator.FromHtml(bgcolor);
                                icon.Background = new SolidColorBrush(Color.FromRgb(oColor.R, oColor.G, oColor.B));
                                icon.Opacity = 1 -  hotPointInfo.Zones[0].Transparency.ToDouble();
                            }
                            else
                            {
                                icon.Opacity = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs at the end of an audio segment. It first returns the finished hotspot's icon to its
        /// normal look, then picks the next segment on this page or on the next one.
        /// </summary>
        public void PlayEndEvent(AudioPlayControl ele)
        {
            HotPointInfo nextHotInfo = null;
            // distance is never lowered, so it only caps StartTime. The loop picks the first
            // hotspot in list order that qualifies, not the nearest one.
            double distance = 999999999;
            foreach (var child in GridContainer.Children)
            {
                if(_hotPointInfo == null)
                {
                    break;
                }

                if (child is Border)
                {
                    Border icon = (Border)child;
                    if (icon.Tag.ToString() == _hotPointInfo.HotID)
                    {
                        string bgcolor = _hotPointInfo.Zones[0].Color;
                        if (bgcolor != null)
                        {
                            var oColor = System.Drawing.ColorTranslator.FromHtml(bgcolor);
                            icon.Background = new SolidColorBrush(Color.FromRgb(oColor.R, oColor.G, oColor.B));
                            icon.Opacity = 1 - _hotPointInfo.Zones[0].Transparency.ToDouble();
                        }
                        else
                        {
                            icon.Opacity = 0;
                        }
                    }
                }
            }

            // hotid ends up holding a local file path: the first file of the hotspot whose HotID
            // matches the player's HotId. It stays empty when no HotID matches.
            var hotid = string.Empty;
            foreach (var info in HotPointList)
            {
                if (info.HotID == ele.HotId)
                {
                    hotid = info.FileList[0].LocalPath;
                    break;
                }
            }
            foreach (var info in HotPointList)
            {
                if (info.FileList != null && info.FileList.Count > 0)
                {
                    // A candidate must use the same media, by local path or URI, and start after
                    // the segment that just played began. StartTime is in milliseconds and
                    // DbBeginTime in seconds, so a StartTime of 15000 qualifies when playback
                    // began at 12.5.
                    if ((info.FileList[0].LocalPath.Equals(hotid) || info.FileList[0].RemotePath.Equals(ele.MediaUri)
                        || info.FileList[0].LocalPath.Equals(ele.MediaUri))
                        && info.StartTime / 1000.0 > ele.DbBeginTime && info.StartTime < distance)
                    {
                        nextHotInfo = info;
                        _hotPointInfo = nextHotInfo;
                        break;
                    }
                }
            }

            if (nextHotInfo != null)
            {
                // The player is refreshed with the next segment, its times converted to seconds
                // (15000 becomes 15.0), and that hotspot's icon is tinted as active.
                ele.RefreshPlayer(nextHotInfo.FileList[0].LocalPath, nextHotInfo.StartTime / 1000.0, nextHotInfo.EndTime / 1000.0);
                //hot变为激活状态
                foreach (var child in GridContainer.Children)
                {
                    if (child is Border)
                    {
                        Border icon = (Border)child;
                        if (icon.Tag.ToString() == nextHotInfo.HotID)
                        {
                            icon.Background = new SolidColorBrush(Colors.Orange);
                            icon.Opacity = 0.3;
                        }
                    }
                }
            }
            else
            {
                // With no later segment on this page, playback tries the following page.
                if (_hotPointInfo == null) return;

                // PageNum plus one is used directly as an index into the teacher center's page
                // list; PageNum 4 reads index 5 and needs at least six entries.
                int pageNum = _hotPointInfo.PageNum + 1;
                if (ViewModelLocator.Epub2ForTeacherCenterViewModel.BookPageViewList != null && ViewModelLocator.Epub2ForTeacherCenterViewModel.BookPageViewList.Count > 0
                    && pageNum < ViewModelLocator.Epub2ForTeacherCenterViewModel.BookPageViewList.Count)
                {
                    var bookpage = ViewModelLocator.Epub2ForTeacherCenterViewModel.BookPageViewList[pageNum];

                    if (bookpage != null && bookpage.HotPointList != null)
                    {
                        // Continues only if the next page has at least one audio hotspot.
                        if (!bookpage.HotPointList.All(o => o.Type != HotType.Audio))
                        {
                            var infos = bookpage.HotPointList;
                            foreach (HotPointInfo info in infos)
                            {
                                if (info.FileList != null && info.FileList.Count > 0
                                    && info.FileList[0].FileFormat == FormatType.Audio)
                                {
                                    string filePath = info.FileList[0].LocalPath;
                                    // The segment must use the same media file and start after the
                                    // finished segment's end, with both values compared in
                                    // seconds.
                                    if (filePath.Equals(ele.MediaUri))
                                    {
                                        double hotStartTime = info.StartTime.ToDouble();
                                        if (hotStartTime / 1000.0 > ele.DbEndTime)
                                        {
                                            // Hands playback over: the next page's view model
                                            // takes this grid and the static player events, then
                                            // its PlayEndEvent runs with the same player to pick a
                                            // segment from its own list.
                                            bookpage.GridContainer = GridContainer;
                                            AudioPlayControl.PlayEndEvent = null;
                                            AudioPlayControl.CloseAudioPlayerEvent = null;
                                            AudioPlayControl.OpenPlayerEvent = null;
                                            AudioPlayControl.PlayEndEvent = bookpage.PlayEndEvent;
                                            AudioPlayControl.CloseAudioPlayerEvent = bookpage.CloseAudioPlayerEvent;
                                            AudioPlayControl.OpenPlayerEvent = bookpage.OpenPlayerEvent;

                                            bookpage.PlayEndEvent(ele);
                                            break;
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Restores all audio hotspot icons when the player closes.
        /// </summary>
        public void CloseAudioPlayerEvent()
        {
            CloseAllBkHot();
        }

        #endregion

        /// <summary>
        /// Returns a new collection sorted by page, then by Left + Top × 2000, and writes each
        /// hotspot's position into its OrderID, which changes the hotspots passed in.
        /// </summary>
        private ObservableCollection<HotPointInfo> SortHotPointByCoordinate(IEnumerable<HotPointInfo> hotPoints)
        {
            ObservableCollection<HotPointInfo> sortedList = new ObservableCollection<HotPointInfo>();
            //纵向排列
            List<HotPointInfo> sortedListNow = hotPoints.OrderBy(c => c.PageNum).ThenBy(c => c.Rect.Left + c.Rect.Top * 2000).ToList();

            for (int i = 0; i < sortedListNow.Count; i++)
            {
                HotPointInfo hot = sortedListNow[i];
                hot.OrderID = i;
                sortedList.Add(hot);
            }

            return sortedList;
        }

        #region 获取该PPT当前页的图集

        /// <summary>
        /// Builds the gallery from hotspots whose first file has an image name and Picture format,
        /// ordered by SortHotPointByCoordinate, one PictureInfo each. It returns an empty list when
        /// none match.
        /// </summary>
        public List<PictureInfo> GetPictureInfo()
        {
            List<PictureInfo> picInfoList = new List<PictureInfo>();

            if (HotPointList != null)
            {
                ObservableCollection<HotPointInfo> list = HotPointList.Where(
              h => h.FileList != null &&
             h.FileList.Count > 0 &&
             h.FileList[0].LocalPath.IsImageName() &&
             h.FileList[0].FileFormat == FormatType.Picture).ToObservableCollection();
                //设置热点的顺序
                list = SortHotPointByCoordinate(list);
                foreach (HotPointInfo hotPointInfo in list)
                {
                    PictureInfo pictureInfo = new PictureInfo();
                    pictureInfo.UniqueID = hotPointInfo.HotID;
                    pictureInfo.PictureTitle = hotPointInfo.Title;
                    pictureInfo.PictureUri = hotPointInfo.FileList[0].LocalPath;
                    pictureInfo.RemoteUrl = hotPointInfo.FileList[0].RemotePath;
                    pictureInfo.OrderID = hotPointInfo.OrderID;
                    // Format is the file extension with its dots removed.
                    pictureInfo.Format = FileUtils.GetFileExt(hotPointInfo.FileList[0].LocalPath).Replace(".", "");
                    pictureInfo.SubContentType = hotPointInfo.SubContentType;
                    pictureInfo.FileID = hotPointInfo.FileList[0].FileId;
                    pictureInfo.HotType = hotPointInfo.Type;

                    if (hotPointInfo.CoursewareInfo != null)
                    {
                        pictureInfo.ContentID = hotPointInfo.CoursewareInfo.CoursewareID;
                        pictureInfo.ContentNo = hotPointInfo.CoursewareInfo.ContentNo;
                    }

                    if (hotPointInfo.CoursewareInfo != null)
                    {
                        pictureInfo.ContentKey = hotPointInfo.CoursewareInfo.ContentKey;
                        pictureInfo.EncryptStates = hotPointInfo.CoursewareInfo.EncryptState;
                    }
                    // An entry with a HotID is selected when that ID equals _hotPointInfo's HotID,
                    // so _hotPointInfo has to be set first, as OpenHot does.
                    if (!string.IsNullOrEmpty(hotPointInfo.HotID))
                    {
                        pictureInfo.IsSelected = hotPointInfo.HotID.Equals(_hotPointInfo.HotID);
                    }
                    else
                    {
                        pictureInfo.IsSelected = false;
                    }

                    picInfoList.Add(pictureInfo);
                }
            }
            return picInfoList;
        }

        #endregion

        /// <summary>
        /// 数据初始化
        /// </summary>
        public void InitData(string contentKey)
        {
            // Filler pages, and pages whose image has already downloaded, skip the work.
            if (IsFake) return;

            if (_bInited) return;

            // Shows the book service's placeholder while the real page downloads.
            if (string.IsNullOrEmpty(PageImage) || !PageImage.Exists())
            {
                PageImage = BookService._fakePage;
            }

            // An empty path from the download leaves the placeholder in place and _bInited false.
            BookService.DownLoadBookPage(_bookId, CurPageInfo, (bookPath, p) =>
            {
                if (!string.IsNullOrEmpty(bookPath))
                {
                    PageImage = bookPath;
                    _bInited = true;
                }
            }, contentKey);

            // _strXmlFilePath goes by ref so the service can fill it; DownloadXmlFileCallBack
            // later reads it to parse the hotspots.
            BookService.DownloadHotXmlFile(_bookId, CurPageInfo,
                                            ref _strXmlFilePath,
                                            DownloadXmlFileCallBack);
        }

        /// <summary>
        /// 下载热点Xml文件回调
        /// </summary>
        /// <param name="isSuccessful"></param>
        /// <param name="msg"></param>
        /// <param name="o"></param>
        private void DownloadXmlFileCallBack(bool isSuccessful, string msg, object o)
        {
            //热点xml文件下载成功
            if (isSuccessful)
            {
                int pageNum;

                //加载热点
                if (int.TryParse(CurPageInfo.pageNum, out pageNum))
                {
                    // Parsed hotspots are appended to whatever the list already holds. A failed
                    // download or a non-numeric pageNum leaves the list unchanged.
                    var hotList = HotPointList;

                    hotList.AddRange(BookService.GetinlayHotPoint(_bookId, pageNum, _strXmlFilePath).ToObservableCollection());

                    // Assigning null and then the same list makes the setter raise PropertyChanged
                    // twice, which forces bindings to reload; assigning the same instance alone
                    // would raise nothing.
                    HotPointList = null;
                    HotPointList = hotList;
                }
            }
        }
    }



    /// <summary>
    /// 自定义HotPointInfo比较器
    /// </summary>
    class HotPointInfoCompare : IEqualityComparer<HotPointInfo>
    {
        /// <summary>
        /// Two hotspots are equal when their HotID strings match exactly, case included.
        /// </summary>
        public bool Equals(HotPointInfo x, HotPointInfo y)
        {
            return x.HotID == y.HotID;
        }

        public int GetHashCode(HotPointInfo obj)
        {
            // The hash is taken from the hotspot's ToString text in lower case.
            return obj.ToString().ToLower().GetHashCode();
        }
    }
}
