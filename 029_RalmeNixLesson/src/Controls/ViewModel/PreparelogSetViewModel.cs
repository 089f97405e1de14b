/*
 * Backs a lesson-package panel with three jobs. It loads the package's resource list from the
 * server and shows it a page at a time in PPTList. It fetches the teaching plan for the package's
 * prepare log to decide whether the new-plan entry is shown. It uploads, opens, deletes and links
 * ppt files and doc teaching plans. InitData must run first because nearly every method reads
 * CurLessonPackage. Uploads form a chain through the shared _files queue: UploadLoop, Upload,
 * AddContent, then OnReferPPTFileCommandExecute, with completion paths calling UploadLoop for the
 * next file. Messenger messages keep other instances in step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Courseware.Service;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.ActivitieResourceList;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.LessonPackage.ReferPPTToLessonPackage;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.JsonModel.TeachPlan.getTeachingPlanByPrepareLogId;
using RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan;
using RalmeNix.Lesson.Service;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.Utils;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.Lesson.Controls.ViewModel
{
    /// <summary>
    /// 说课ViewModel
    /// </summary>
    public class PreparelogSetViewModel : ModelBase
    {
        /// <summary>
        /// 显示查看按钮
        /// </summary>
        private bool _IsShowBtn;
        /// <summary>
        /// Made visible when an upload batch starts and collapsed again by Upload's completion
        /// handler once no queued files remain.
        /// </summary>
        private Visibility _showLoading = Visibility.Collapsed;
        /// <summary>
        /// Backs IsNewTeachShow, which GetTeachPlan sets from the server's plan type and the
        /// NEW_TEACH_PLAN config value.
        /// </summary>
        private bool _isNewTeachShow;
        private LessonPackageInfo _curLessonPackage;
        /// <summary>
        /// Backs NullDataVisible, shown when the refreshed package has no resources.
        /// </summary>
        private Visibility _nullDataVisible;
        /// <summary>
        /// Starts false, so uploading is disabled until InitData enables it; Upload disables it
        /// again while a file is in flight.
        /// </summary>
        private bool _upPptBtnEnable = false;
        /// <summary>
        /// When true, GetPreparelogList sends isHistory as "1"; otherwise it sends null.
        /// </summary>
        private bool _isHis;
        /// <summary>
        /// Set only by GetTeachPlan when the server returns a plan whose type is empty or the
        /// computer type; the edit and upload plan commands read it.
        /// </summary>
        private TeachingPlanInfo _teachingPlan;
        /// <summary>
        /// 新增教案显示
        /// </summary>
        public bool IsNewTeachShow
        {
            get { return _isNewTeachShow; }
            set
            {
                _isNewTeachShow = value;
                RaisePropertyChanged(()=>IsNewTeachShow);
            }
        }
        /// <summary>
        /// 课时包对象
        /// </summary>
        public LessonPackageInfo CurLessonPackage
        {
            get { return _curLessonPackage; }
            set
            {
                _curLessonPackage = value;
                RaisePropertyChanged(() => CurLessonPackage);
            }
        }
        /// <summary>
        /// 当前页码
        /// </summary>
        public int CurPageIndex
        {
            // Counts pages already shown, starting at 1 after a reset; OnPageCommandExecute uses
            // it as the zero-based index of the next page to append.
            get { return GetValue<int>(); }
            set { SetValue(value); }
        }
        /// <summary>
        /// 每页显示条数
        /// </summary>
        public int PageSize
        {
            // Reset to 2 on each reload and lowered to the resource count when there are fewer, so
            // a package with one resource gets PageSize 1.
            get { return GetValue<int>(); }
            set { SetValue(value); }
        }
        /// <summary>
        /// 说课总条数
        /// </summary>
        public int TotalCount
        {
            // The total number of resources in the refreshed package; OnPageCommandExecute clips
            // the last page against it.
            get { return GetValue<int>(); }
            set { SetValue(value); }
        }
        /// <summary>
        /// Queue of file paths still waiting to upload; UploadLoop takes from the front, and a null
        /// or empty list means the batch is finished.
        /// </summary>
        List<string> _files;
        ObservableCollection<LessonResourceInfo> _pptList { get; set; }
        /// <summary>
        /// 说课ppt课件列表
        /// </summary>
        public ObservableCollection<LessonResourceInfo> PPTList
        {
            // The getter replaces a null backing collection with a new empty one, so reads through
            // the property never yield null.
            get { return _pptList = _pptList ?? new ObservableCollection<LessonResourceInfo>(); }
            set
            {
                _pptList = value;
                RaisePropertyChanged(()=> PPTList);
            }
        }

        /// <summary>
        /// 说课无数据
        /// </summary>
        public Visibility NullDataVisible
        {
            get { return _nullDataVisible; }
            set
            {
                _nullDataVisible = value;
                RaisePropertyChanged(() => NullDataVisible);
            }
        }
        public Visibility ShowLoading
        {
            get { return _showLoading; }
            set
            {
                _showLoading = value;
                RaisePropertyChanged(() => ShowLoading);
            }
        }
        /// <summary>
        /// 上传按钮是否可以操作
        /// </summary>
        public bool UpPptBtnEnable
        {
            get { return _upPptBtnEnable; }
            set { _upPptBtnEnable = value;
                RaisePropertyChanged(()=>UpPptBtnEnable);
            }
        }

        /// <summary>
        /// 上传ppt
        /// </summary>
        public ICommand OnUpLoadCommand
        { get; set; }
        /// <summary>
        /// 查看ppt
        /// </summary>
        public ICommand OnViewPPTFileCommand
        { get; set; }
        /// <summary>
        /// 删除ppt
        /// </summary>
        public ICommand OnDeletePPTFileCommand
        { get; set; }
        /// <summary>
        ///引用ppt文件
        /// </summary>
        public ICommand OnReferPPTFileCommand { get; set; }
        /// <summary>
        /// 分页点击事件
        /// </summary>
        public ICommand OnPageCommand { get; set; }

        /// <summary>
        /// 备课pad按钮操作
        /// </summary>
        public ICommand PreparelogEditCommand { get; set; }
        /// <summary>
        /// 上传教案
        /// </summary>
        public ICommand TeachPlanUploadCommand { get; set; }
        /// <summary>
        /// 打开教案文件
        /// </summary>
        public ICommand TeachPlanEditCommand { get; set; }

        /// <summary> 
        /// 说课viewmodel
        /// </summary>
        /// <param name="isShowBtn">是否隐藏查看按钮</param>
        public PreparelogSetViewModel(bool isShowBtn)
        {
            // Decides later whether ppt files and teaching plans open with editing and progress
            // callbacks, or in the plain mode.
            _IsShowBtn = isShowBtn;
            NullDataVisible = Visibility.Collapsed;
            OnUpLoadCommand = new RelayCommand<FrameworkElement>(OnUpLoadCommandExecute);
            OnViewPPTFileCommand = new RelayCommand<FrameworkElement>(OnViewPPTFileCommandExecute);
            OnDeletePPTFileCommand = new RelayCommand<FrameworkElement>(OnDeletePPTFileCommandExecute);
            OnReferPPTFileCommand = new RelayCommand<PrepareLogInfo>(OnReferPPTFileCommandExecute);
            OnPageCommand = new RelayCommand(OnPageCommandExecute);
            PreparelogEditCommand = new RelayCommand<FrameworkElement>(PreparelogEditCommandExecute);
            TeachPlanUploadCommand = new RelayCommand<FrameworkElement>(TeachPlanUploadCommandExecute);
            TeachPlanEditCommand = new RelayCommand<FrameworkElement>(TeachPlanEditCommandExecute);
            // Keeps the package's plan summary current when a new teaching plan is created
            // elsewhere; NewTeachPlanCallback filters by package.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<TeachingPlanInfo>(TeacherPlanMsg.MSG_NEWPLANSUCCESS, NewTeachPlanCallback, this);

            // Lets any instance request a list reload; the payload is the sender, so FlushData can
            // skip messages this instance broadcast itself.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<object>(LessonPackageMessage.MSG_LESSONPACKAGE_FLUSHPPTLISTDATA, FlushData, this);
        }

        private void FlushData(object sender)
        {
            // OnStateChange already reloaded this instance before broadcasting itself as the
            // payload, so reloading again here would repeat the request.
            if (sender==this)
            {
                return;
            }
            GetPreparelogList(true);
        }
        private void NewTeachPlanCallback(TeachingPlanInfo data)
        {
            // Plans for other packages are ignored; CurLessonPackage must already be set by
            // InitData because it is dereferenced here.
            if (CurLessonPackage.lessonPackageId != data.courseHourId)
            {
                return;
            }
            if (CurLessonPackage.teachPlan == null)
            {
                // A package without a plan gets an empty summary object so the four fields below
                // can be filled.
                CurLessonPackage.teachPlan = new TeachPlan();
            }
            CurLessonPackage.teachPlan.type = data.teachingtype;
            CurLessonPackage.teachPlan.teachPlanName = data.title;
            CurLessonPackage.teachPlan.teachPlanId = data.teachingPlanId;
            CurLessonPackage.teachPlan.lastModifyTime = data.lastModifyTime;
            // The CurLessonPackage reference did not change, so the setter would not fire; raising
            // the change here refreshes bindings to the mutated teachPlan.
            RaisePropertyChanged(() => CurLessonPackage);
            if (CurLessonPackage.teachPlan.type.Equals(TeachPlanTypeEnum.TEACH_PLAN_COMPUTER_TYPE.EnumToString()))
            {
                // Only computer-type plans are cached in _teachingPlan, so only they trigger a
                // fresh fetch.
                GetTeachPlan();
            }
        }
        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="lessonPackage"></param>
        /// <param name="isHis"></param>
        public void InitData(LessonPackageInfo lessonPackage,bool isHis=false)
        {
           
            // Resets the upload button and paging before the two server requests, which both read
            // CurLessonPackage and so must follow its assignment.
            UpPptBtnEnable = true;
            CurLessonPackage = lessonPackage;
            PageSize = 2;
            CurPageIndex = 1;
            TotalCount = 0;
            _isHis = isHis;
            GetTeachPlan();
            GetPreparelogList();
        }

        private void GetTeachPlan()
        {
            var appconfig = BusinessFactory.GetInstance().GetAppConfigService();
            // The configured plan type is sent with the request and also decides visibility
            // whenever no usable computer-type plan comes back.
            string newTeachplan = appconfig.GetAppConfigOptionalValue(ConfigKeyEnum.NEW_TEACH_PLAN);
          
            GetTeachingPlanByPrepareLogIdReq Req = new GetTeachingPlanByPrepareLogIdReq()
            {
                preparelogId = CurLessonPackage.prepareLog.preparelogId,
                teachingPlanSet=newTeachplan
            };
            // The outcomes follow one rule: the new-plan entry stays hidden when a computer-type
            // (or untyped) plan exists, and otherwise shows unless the configured type is itself
            // the computer type. For example, a failed request with a non-computer config value
            // gives IsNewTeachShow = true.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTeachingPlanByPrepareLogIdReq, GetTeachingPlanByPrepareLogIdResp>().GetJsonData(Req, (b, resp, arg3) =>
            {
                if (!b)
                {
                    IsNewTeachShow = !newTeachplan.Equals(TeachPlanTypeEnum.TEACH_PLAN_COMPUTER_TYPE.EnumToString());
                    
                }
                else {
                    if (resp!=null&&resp.serverResult!=null&&resp.serverResult.resultCode==0)
                    {
                        if (resp.teachingPlan == null)
                        {
                            IsNewTeachShow = !newTeachplan.Equals(TeachPlanTypeEnum.TEACH_PLAN_COMPUTER_TYPE.EnumToString());
                           
                        }
                    }
                    if (resp.teachingPlan != null)
                    {
                        // An empty plan type is treated the same as the computer type, so such a
                        // plan is cached and later opened through the document editor path.
                        if (string.IsNullOrEmpty(resp.teachingPlan.teachingtype) || resp.teachingPlan.teachingtype == TeachPlanTypeEnum.TEACH_PLAN_COMPUTER_TYPE.EnumToString())
                        {
                            _teachingPlan = resp.teachingPlan;
                            IsNewTeachShow = false;
                        }
                        else
                            IsNewTeachShow = !newTeachplan.Equals(TeachPlanTypeEnum.TEACH_PLAN_COMPUTER_TYPE.EnumToString());
                    }
                    else
                    {
                        IsNewTeachShow = !newTeachplan.Equals(TeachPlanTypeEnum.TEACH_PLAN_COMPUTER_TYPE.EnumToString());
                        
                    }

                }
            });
        }

        /// <summary>
        /// 获取说课列表
        /// </summary>
        /// <param name="bclear">是否清空说课列表</param>
        public void GetPreparelogList(bool bclear=false)
        {
            // A clearing reload starts paging over, empties the visible list on the UI thread, and
            // tells other listeners the package was edited.
            if (bclear)
            {
                PageSize = 2;
                CurPageIndex = 1;
                TotalCount = 0;
                DispatcherUtils.Invoke(() => {
                    PPTList.Clear();
                });
                var messenger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messenger.NotifyColleagues(LessonPackageMessage.MSG_LESSONPACKAGE_EDITED);
            }
            // appointLessonPackageId narrows the response to the current package, and the callback
            // takes element 0 as that package.
            GetLessonPackageListReq req = new GetLessonPackageListReq()
            {
                bookId = CurLessonPackage.bookId,
                catalogId = CurLessonPackage.catalogId,
                appointLessonPackageId=CurLessonPackage.lessonPackageId,
                isHistory = _isHis ? "1" : null
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetLessonPackageListReq, GetLessonPackageListResp>().GetJsonData(req, (b, resp, arg3) =>
            {
                // Each later check overwrites errStr. A failed call whose response is also empty
                // ends with the no-data message rather than the exception message.
                var errStr = string.Empty;
                if (!b)
                {
                    if (arg3 != null)
                    {
                        errStr = "获取课件数据出错了！";
                        Log.Write(Log.LogType.Error, "异常了！", arg3.ToString());
                    }
                    if (resp != null && resp.serverResult.resultCode != 0)
                    {
                        errStr = "获取课件错误," + resp.serverResult.resultMessage;
                        Log.Write(Log.LogType.Error, "获取课件列表错误", resp.serverResult.resultMessage);
                    }
                }
                // An empty package list counts as an error even when the call itself succeeded, so
                // the list is left unchanged.
                if (resp == null || resp.lessonPackageList == null || resp.lessonPackageList.Count <= 0)
                {
                    errStr = "没有课件数据！";
                    Log.Write(Log.LogType.Error, "没有课件数据！");
                }
                if (!string.IsNullOrEmpty(errStr))
                {
                    // At most one message box is shown per reload, with whichever message was set
                    // last.
                    DispatcherUtils.Invoke(() => MsgBoxService.ShowMsg(errStr, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Confirm));
                }
                else DispatcherUtils.Invoke(() =>
                {
                    // Replaces the package with the server's fresh copy, so paging and later
                    // requests read its current resourceList.
                    CurLessonPackage = resp.lessonPackageList[0];
                    if (CurLessonPackage.resourceList == null || CurLessonPackage.resourceList.Count == 0)
                    {
                        NullDataVisible = Visibility.Visible;
                    }
                    else
                    {
                        NullDataVisible = Visibility.Collapsed;
                        // Example: five resources give TotalCount 5 and, with PageSize 2, a first
                        // page of items 0 and 1.
                        TotalCount = CurLessonPackage.resourceList.Count;
                        ObservableCollection<LessonResourceInfo> list = new ObservableCollection<LessonResourceInfo>();
                        // Keeps the loop below in range when the package has fewer resources than
                        // one page.
                        if (PageSize > CurLessonPackage.resourceList.Count)
                            PageSize = CurLessonPackage.resourceList.Count;
                        for (int i = 0; i < PageSize; i++)
                        {
                            var bcd = CurLessonPackage.resourceList[i];
                            // Snapshot URLs are rewritten in place on the shared resource objects.
                            // A missing one becomes the string form of the N_ImageDefault
                            // resource; any other is resolved through ServerUriService.
                            if (bcd.file.snapshotUrl == null)
                            {
                                var defaultImage = new FrameworkElement().TryFindResource("N_ImageDefault");
                                bcd.file.snapshotUrl = defaultImage.ToString();
                            }
                            else
                            bcd.file.snapshotUrl = ServerUriService.GetServerUriByRelativePathOrFileId(bcd.file.snapshotUrl,null);
                            list.Add(bcd);
                        }
                        // Assigning a new collection raises a single PPTList change instead of one
                        // change per added item.
                        PPTList = list;
                    }
                   
                });

            });
        }
        /// <summary>
        /// ppt课件操作，弹出上传框
        /// </summary>
        /// <param name="sender"></param>
        private void OnUpLoadCommandExecute(FrameworkElement sender)
        {
            // Only ppt and pptx files can be picked, with existence checked, starting on the
            // desktop; several files may be returned.
            var pptfiles=GlobalLanguage.LanguageFactory.GetStringByKey("Lesson_UploadPPTCourseware");
            List<string> files = RalmeNix.Utils.CommonDlgUtils.SelectFile("(*.ppt;*.pptx;)|*.ppt;*.pptx", pptfiles, documentPath: Environment.SpecialFolder.Desktop.ToString(), checkFileExists: true);
            // Restores the process working directory to the application path after the dialog,
            // before any relative path is used.
            Environment.CurrentDirectory = SystemConstValue.CURRENT_PATH;
            if (!files.Any())
            {
                return;
            }
            ShowLoading = Visibility.Visible; 
            // Keeps the selection as the shared queue that each completion handler drains through
            // UploadLoop.
            _files = files;
            UploadLoop(sender);
        }
        private void UploadLoop(FrameworkElement sender)
        {
            // With nothing queued this does nothing, which is how the upload chain ends.
            if (_files!=null&&_files.Count>0)
            {
                var fileinfo = _files[0];
                // Removing the path before uploading means completion handlers see only the files
                // still to come.
                _files.Remove(fileinfo);
                // The upload starts on the UI thread because Upload adds to the bound PPTList.
                DispatcherUtils.Invoke(() => { Upload(fileinfo, sender); });
            }
        }
        /// <summary>
        /// ppt上传
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="sender"></param>
        private void Upload(string filePath, FrameworkElement sender)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            // The button stays disabled until the completion handler finds the queue empty.
            UpPptBtnEnable = false;
            if (PPTList == null)
            {
                PPTList = new ObservableCollection<LessonResourceInfo>();
            }
            // Adds a placeholder row with resourceId "-1", which ShowUpProgress searches for to
            // find the row whose progress bar it drives.
            PPTList.Add(new LessonResourceInfo()
            {
                resourceId = "-1",
                resourceName = FileUtils.GetFileName(filePath),
                lastUpdateTime = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"),
                file = new LessonFileInfo() { lastmodifyTime = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss") }
            });
            IUpLoadService trans = BusinessFactory.GetInstance().GetUpLoadService();
            // Each progress report is forwarded as the percentage shown on the placeholder row.
            trans.OnDataProcess += (f, l, arg3) =>
            {
                ShowUpProgress(sender, true, f);
            };
            // The local hash is only printed; AddContent receives the hash returned by the upload
            // service.
            var md5value = FileUtils.GetMd5HashFromFile(filePath);
            Console.WriteLine(" ###  md5  1:" + md5value);
            trans.OnDataComplete = (bRetVal, oRetVal, exception) =>
            {
                // Checked before AddContent runs for this file, so the loading overlay hides and
                // the button re-enables as soon as the last file's transfer completes.
                if (_files == null || _files.Count <= 0)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        ShowLoading = Visibility.Collapsed;
                        UpPptBtnEnable = true;
                    });
                }

                if (!bRetVal)
                {
                    // The failure message is queued asynchronously so the chain can move on to the
                    // next file at once.
                    DispatcherUtils.BeginInvoke(() => { MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_PPTUploadFail"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Confirm); });
                    Log.Write(Log.LogType.Error, "上传ppt文件出错");
                    UploadLoop(sender);
                }
                else
                {
                    ShowUpProgress(sender, false);
                    // Takes the first entry of the returned succFiles dictionary; its value is the
                    // server-side path recorded in the content request.
                    var enumerator = (System.Collections.IDictionaryEnumerator)oRetVal.succFiles.GetEnumerator();
                    enumerator.MoveNext();
                    var pptpath = enumerator.Entry.Value.ToString();
                    Console.WriteLine(" ###  md5  2:" + oRetVal.fileMd5);
                    AddContent(filePath, oRetVal.fileMd5, pptpath, sender);
                }
            };
            trans.UpFile(ServerUriService.HttpUploadPath, filePath);
        }
        /// <summary>
        /// 控制上传进度条显示与进度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="show"></param>
        /// <param name="progress"></param>
        private void ShowUpProgress(FrameworkElement sender, bool show, float progress = 0.0f)
        {
            DispatcherUtils.Invoke(() =>
            {
                StackPanel mainSp = sender as StackPanel;
                if (mainSp == null)
                    return;
                ItemsControl itemsControl = mainSp.Children[0] as ItemsControl;
                if (itemsControl == null || itemsControl.Items.Count <= 0)
                    return;
                LessonResourceInfo curUpPptInfo = null;
                foreach (var item in itemsControl.Items)
                {
                    LessonResourceInfo resourceInfo = item as LessonResourceInfo;
                    if (resourceInfo == null || resourceInfo.resourceId != "-1")
                        continue;
                    curUpPptInfo = resourceInfo;
                }
                if (curUpPptInfo == null)
                    return;
                List<AiImage> imgs = GetChildObjects<AiImage>(itemsControl);
                AiImage img = null;
                try
                {
                    // An index outside the image list throws; the catch leaves img null, so the
                    // call returns below.
                    img = imgs[itemsControl.Items.IndexOf(curUpPptInfo)];
                }
                catch (Exception e)
                {
                }
                if (img == null)
                    return;
                var dcGrid = VisualTreeUtils.GetParentObject<Grid>(img, "dataContent");
                if (dcGrid == null)
                    return;
                StackPanel progressSp = VisualTreeUtils.GetChildObject<StackPanel>(dcGrid, "uploadProcess");
                if (progressSp == null)
                    return;
                if (!show)
                    progressSp.Visibility = Visibility.Collapsed;
                else
                {
                    progressSp.Visibility = Visibility.Visible;
                    var progressBar = VisualTreeUtils.GetChildObject<AiProgressBar>(progressSp, "progressbar");
                    progressBar.Value = progress;
                    var progressLbl = VisualTreeUtils.GetChildObject<AiTextBlock>(progressSp, "progressinfo");
                    // Example: a progress of 42.5 shows as "42.5%".
                    progressLbl.Text = (progress.ToString("0.0") + @"%");
                }
            });
        }

        /// <summary>
        /// 获取当前控件里包含的子控件列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public List<T> GetChildObjects<T>(DependencyObject obj) where T : FrameworkElement
        {
            // Collects every descendant of type T depth-first, each parent before its own
            // descendants, so items come out in visual-tree order; an element without children
            // gives an empty list.
            DependencyObject child = null;
            List<T> childList = new List<T>();

            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);

                if (child is T)
                {
                    childList.Add((T)child);
                }

                childList.AddRange(GetChildObjects<T>(child));
            }
            return childList;
        }

        /// <summary>
        /// 分析Ppt的格式类型
        /// </summary>
        /// <param name="fileformat"></param>
        /// <param name="contentType"></param>
        /// <param name="subContentType"></param>
        /// <param name="subMediaFormat"></param>
        /// <param name="mediaformat"></param>
        public static void CheckContentType(string fileformat, out string contentType, out string mediaformat, out string subContentType, out string subMediaFormat)
        {
            if (!string.IsNullOrEmpty(fileformat))
            {
                switch (fileformat.ToLower())
                {
                    //课件
                    case "ppt":
                    case "pptx":
                        contentType = "2";
                        subContentType = "20001";
                        subMediaFormat = "8";
                        mediaformat = "APPLICATION";
                        return;
                 
                }
            }
            contentType = "4";
            subContentType = string.Empty;
            subMediaFormat = string.Empty;
            mediaformat = string.Empty;
        }
        /// <summary>
        /// 资源库添加新课件（pptx）数据
        /// </summary>
        /// <param name="localfile"></param>
        /// <param name="filemd5"></param>
        /// <param name="pptServerPath"></param>
        /// <param name="sender"></param>
        private void AddContent(string localfile, string filemd5, string pptServerPath, FrameworkElement sender)
        {
            // Registers an uploaded file as resource content. Subject, term, grade and section
            // come from CurLessonPackage when set, otherwise from the user's teaching info. The
            // callback links the new content to the package and advances the upload queue.
            try
            {
                AddAndModifyContentReq req = new AddAndModifyContentReq();
                FileInfo info = new FileInfo(localfile);
                // The login user supplies the creator and author fields below, so it must be
                // present.
                LoginResp user = Service.ContextService.AddInDataCtx.CurrentLoginUser;
                req.content = new Content();
                if (this.CurLessonPackage != null)
                {
                    req.catalogId = this.CurLessonPackage.catalogId;
                    req.bookId = this.CurLessonPackage.bookId;
                    req.lessonPackageId = this.CurLessonPackage.lessonPackageId;
                    req.content.subjectId = this.CurLessonPackage.subjectId;
                    req.content.term = this.CurLessonPackage.termId;
                    req.content.schoolSection = this.CurLessonPackage.schoolSection;
                    req.content.grade = this.CurLessonPackage.gradeId;
                }
                else if (ContextService.AddInDataCtx.UserTeachingInfos != null && ContextService.AddInDataCtx.UserTeachingInfos.Count > 0)
                {
                    req.content.subjectId = ContextService.AddInDataCtx.UserTeachingInfo.subjectid;
                    req.content.grade = ContextService.AddInDataCtx.UserTeachingInfo.grade;
                    req.content.term = ContextService.AddInDataCtx.UserTeachingInfo.term;
                    req.content.schoolSection = string.Empty;
                }
                // The extension is passed without its dot, matching the values CheckContentType
                // switches on.
                CheckContentType(FileUtils.GetFileExtNonePoint(info.FullName), out string contentType, out string mediaformat, out string subContentType, out string subMediaFormat);
                #region 课件文件

                req.content.format = FileUtils.GetFileExtNonePoint(info.FullName);
                req.content.contentType = contentType;
                req.content.subContentType = subContentType;
                req.content.subMediaFormat = subMediaFormat;
                req.content.mediaformat = mediaformat;
                req.content.encryptStatus = "1";
                // The same share range is written to both the shareing and shareRange fields.
                req.content.shareing = CurLessonPackage.shareRange;
                req.content.shareRange = CurLessonPackage.shareRange;
                req.content.status = "1";
                req.content.description = string.Empty;
                req.content.name = info.Name;
                req.content.createUserId = user.loginId;
                req.content.createUserName = user.UserInfo.userName;

                req.content.fileList = new List<ContentFile>();
                req.content.author = user.UserInfo.userName;
                req.content.authorCompany = user.UserInfo.schoolName;

                ContentFile addFile = new ContentFile();
                addFile.fileName = FileUtils.GetFileName(info.FullName);
                // The file entry records the server-side path returned by the upload, not the
                // local path; the content's own localPath below does the same.
                addFile.localPath = pptServerPath;
                addFile.type = "1";
                addFile.fileMd5 = filemd5;
                // The size sent is measured from the local file before upload.
                addFile.size = FileUtils.GetFileSize(info.FullName).ToString();
                addFile.format = FileUtils.GetFileExtNonePoint(info.FullName); ;
                req.content.fileList.Add(addFile);
                #endregion
                req.content.localPath = pptServerPath;
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddAndModifyContentReq, AddAndModifyContentResp>().GetJsonData(req, (b, resp, arg3) =>
                {
                    if (!b)
                    {
                        // A failed registration still advances the queue so the remaining files
                        // are uploaded.
                        UploadLoop(sender);
                        if (resp != null && resp.serverResult.resultCode != 0)
                            return;
                        if (arg3 != null)
                        {
                            DispatcherUtils.Invoke(()=> MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("Lesson_AddCourcewareError"), "", ShowModes.Confirm));
                            Log.Write(Log.LogType.Error, @"新增ppt课件，添加课件资源出错");
                            return;
                        }
                    }
                    if (resp != null)
                    {UploadLoop(sender);
                        OnReferPPTFileCommandExecute(new PrepareLogInfo()
                        {
                            resourcesId = resp.contentId
                        });
                        var messenger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                        // Announces the newly added ppt to other listeners.
                        messenger.NotifyColleagues(LessonPackageMessage.MSG_LESSONPACKAGE_ADDPPTPREPARELOG);
                    }
                    
                });
            }
            catch (Exception e)
            {
                // An exception while building the request also advances the queue so one bad file
                // does not stop the batch.
                UploadLoop(sender);
                Log.Write(Log.LogType.Error, "AddContentError", e.ToString(), "AddMyContent");
            }
        }

        /// <summary>
        /// ppt课件操作，查看课件
        /// </summary>
        /// <param name="sender"></param>
        private void OnViewPPTFileCommandExecute(FrameworkElement sender)
        {
            // The row's LessonResourceInfo supplies the file path and hash; the package supplies
            // the content id opened alongside it.
            var pptinfo = sender.DataContext as LessonResourceInfo;
            ActivitieResourceInfo resourceInfo = new ActivitieResourceInfo()
            {
                resourcesId = CurLessonPackage.contentId,
                primaryObject = CurLessonPackage
            };
            OutdatedCourseRecord rdInfo = new OutdatedCourseRecord()
            {
                isNeedSave = true,
                filePath = pptinfo.file.filePath,
                fileMd5 = pptinfo.file.fileMd5,
                primaryObject = pptinfo
            };
            // Without the button flag the file opens with no sender or state callback, so no
            // progress is shown and no reload follows.
            if (!_IsShowBtn)
            {
                new Utils.PptHelperEx().OpenPPT(resourceInfo, rdInfo);
            }
            else
            {
                // Only files whose createUserId equals the login account open with progress and
                // reload callbacks; others are opened with isNeedSave cleared after a popup.
                if (pptinfo.createUserId == Service.ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
                {//不是自己的ppt不允许编辑保存
                    new Utils.PptHelperEx().OpenPPT(resourceInfo, rdInfo, sender, OnStateChange);
                }
                else
                {
                    rdInfo.isNeedSave = false;
                    MsgBoxService.ShowPopupMsg("无法保存他人的ppt课件",true);
                    new Utils.PptHelperEx().OpenPPT(resourceInfo, rdInfo);
                }
            }

        }

        /// <summary>
        /// Handles state reports from the ppt helper for a row: sender is an element inside the
        /// row's "dataContent" grid, whose "uploadProcess" panel shows the progress.
        /// </summary>
        private void OnStateChange(object sender, Utils.PptHelperEx.StateEnum stateEnum, int result)
        {

            DispatcherUtils.Invoke(() =>
            {
                var dcGrid = VisualTreeUtils.GetParentObject<Grid>(sender as FrameworkElement, "dataContent");
                var progressSp = (VisualTreeUtils.GetChildObject<StackPanel>(dcGrid, "uploadProcess"));

                switch (stateEnum)
                {
                    case Utils.PptHelperEx.StateEnum.Progress:
                        {
                            if (progressSp.Visibility == Visibility.Collapsed)
                                progressSp.Visibility = Visibility.Visible;
                            var progressBar = VisualTreeUtils.GetChildObject<AiProgressBar>(progressSp, "progressbar");
                            progressBar.Value = result;
                            var progressLbl = VisualTreeUtils.GetChildObject<AiTextBlock>(progressSp, "progressinfo");
                            // The integer result is formatted with one decimal, so 37 shows as
                            // "37.0%".
                            progressLbl.Text = (result.ToString("0.0") + @"%");
                        }
                        break;
                    case Utils.PptHelperEx.StateEnum.Compelete:
                        {
                            progressSp.Visibility = Visibility.Collapsed;
                            // After the file is saved, this instance reloads first and then
                            // broadcasts itself as payload so only the other instances reload
                            // through FlushData.
                            GetPreparelogList(true);
                            var messenger = CoreFactory.GetInstance().GetMessangerService();
                            messenger.GetMessanger().NotifyColleagues(LessonPackageMessage.MSG_LESSONPACKAGE_FLUSHPPTLISTDATA, this);
                            
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// ppt课件操作，删除课件
        /// </summary>
        /// <param name="sender"></param>
        private void OnDeletePPTFileCommandExecute(FrameworkElement sender)
        {
            // Deletion needs the row's resource and a confirmed prompt; Cancel leaves everything
            // as is.
            var pptinfo = sender.DataContext as LessonResourceInfo;
            if (pptinfo == null)
                return;
            var title = LanguageFactory.LanguageKeys.GlobalLanguage_Prompt;
            var result = MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Lesson_ConfirmDeletePPT"), MsgButton.OkCancel, title, ShowModes.Confirm);
            if (result == MsgResult.Cancel)
                return;
            // The resource id is sent as the pptBookId to remove from the current package.
            JsonModel.LessonPackage.RemovePPTBookContent.RemovePPTBookContentReq req = new JsonModel.LessonPackage.RemovePPTBookContent.RemovePPTBookContentReq()
            {
                pptBookId = pptinfo.resourceId,
                lessonPackageId = CurLessonPackage.lessonPackageId
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<JsonModel.LessonPackage.RemovePPTBookContent.RemovePPTBookContentReq, JsonModel.LessonPackage.RemovePPTBookContent.RemovePPTBookContentResp>().GetJsonData(req, (b, resp, arg3) =>
            {
                // Failures are only logged; the list reloads only on success.
                if (!b)
                {
                    if (arg3 != null)
                    {
                        Log.Write(Log.LogType.Error, "删除ppt，异常了！", arg3.ToString());
                    }
                    if (resp != null && resp.serverResult.resultCode != 0)
                    {
                        Log.Write(Log.LogType.Error, "删除ppt", resp.serverResult.resultMessage);
                    }
                }
                else
                    GetPreparelogList(true);
            });
        }

        /// <summary>
        /// 课件引用操作，引用已上传课件
        /// </summary>
        /// <param name="prepareLogInfo"></param>
        private void OnReferPPTFileCommandExecute(PrepareLogInfo prepareLogInfo)
        {
            // Links one existing content id to the current package with an empty refType;
            // AddContent also calls this for freshly uploaded files.
            ReferPPTToLessonPackageReq req = new ReferPPTToLessonPackageReq()
            {
                lessonPackageId = CurLessonPackage.lessonPackageId,
                pptList = new List<PPTInfo> {
                    new PPTInfo {
                        pptId=prepareLogInfo.resourcesId,
                        refType="" }}
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ReferPPTToLessonPackageReq, ReferPPTToLessonPackageResp>().GetJsonData(req, (b, resp, arg3) =>
            {
                if (!b)
                {
                    if (arg3 != null)
                    {
                        Log.Write(Log.LogType.Error, "引用ppt，异常了！", arg3.ToString());
                    }
                    if (resp != null && resp.serverResult.resultCode != 0)
                    {
                        Log.Write(Log.LogType.Error, "引用ppt", resp.serverResult.resultMessage);
                    }
                }
                else
                {
                    // While an upload batch still has queued files the reload is skipped, so it
                    // happens once after the last link.
                    if (_files!=null&&_files.Count>0)
                    {
                        return;
                    }
                    GetPreparelogList(true);
                }
            });
        }
        /// <summary>
        /// 上下页操作
        /// </summary>
        private void OnPageCommandExecute()
        {
            // Appends the next page instead of replacing the list. Example: PageSize 2,
            // CurPageIndex 1 and TotalCount 5 give start 2 and end 4. The next click gives start
            // 4, with end clipped from 6 to 5.
            int start = CurPageIndex * PageSize;
            int end = start + PageSize;
            if (start + PageSize > TotalCount)
                end = TotalCount;
            ObservableCollection<LessonResourceInfo> tempList = new ObservableCollection<LessonResourceInfo>();
            for (int i = start; i < end; i++)
            {
                var bcd = CurLessonPackage.resourceList[i];
                // Snapshot URLs are fixed up the same way as in GetPreparelogList.
                if (bcd.file.snapshotUrl == null)
                {
                    var defaultImage = new FrameworkElement().TryFindResource("N_ImageDefault");
                    bcd.file.snapshotUrl = defaultImage.ToString();
                }
                else
                    bcd.file.snapshotUrl = ServerUriService.GetServerUriByRelativePathOrFileId(bcd.file.snapshotUrl,null);
                tempList.Add(bcd);
            }
            PPTList.AddRange(tempList);
            // Advances the page counter so the next click starts after the items just appended.
            CurPageIndex = CurPageIndex+1;
        }

        /// <summary>
        /// 点击修改备课按钮操作
        /// </summary>
        /// <param name="sender"></param>
        private void PreparelogEditCommandExecute(FrameworkElement sender)
        {
            // Opens the courseware editor for the package's prepare log, owned by the window that
            // contains the clicked element.
            ICourcewareService courceware = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.Courseware.ICourcewareServiceFactory>().GetCourcewareService();
            Window win = VisualTreeUtils.GetAncestor<Window>(sender);
            courceware.ShowCourseWare(CurLessonPackage.prepareLog.preparelogId, CurLessonPackage.lessonPackageId, win, _IsShowBtn);
        }
        #region 说课教案

        /// <summary>
        /// 上传教案
        /// </summary>
        /// <param name="sender"></param>
        private void TeachPlanUploadCommandExecute(FrameworkElement sender)
        {
            // sender must be a StackPanel; it becomes the target for progress reports and stores
            // the chosen path in its Tag.
            StackPanel btnSp = sender as StackPanel;
            if (btnSp == null)
                return;
            List<string> files = RalmeNix.Utils.CommonDlgUtils.SelectFile("(*.doc;*.docx)|*.doc;*.docx", "word文件", documentPath: "", checkFileExists: false);
            if (files == null || files.Count<=0)
                return;
            // Only the panel named "spUp2" asks for confirmation before importing.
            if (btnSp.Name.Equals("spUp2"))
            {
                var title = LanguageFactory.LanguageKeys.GlobalLanguage_Prompt;
                var result = MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Lesson_ConfirmImportTeachPlan"), MsgButton.OkCancel, title, ShowModes.Confirm);
                if (result == MsgResult.Cancel)
                    return;
            }
         
            // Works on a copy under a new GUID name that keeps the original extension, so the
            // chosen file itself is not handed to the helper. For example, a plan.docx is copied
            // as a .docx file in TEMP_DATA_PATH.
            var destPath = SystemConstValue.TEMP_DATA_PATH + "\\" + Guid.NewGuid().ToString("d") + FileHelper.GetFileExt(files[0]);
            File.Copy(files[0], destPath, true);
            
            sender.Tag = files[0];

            Utils.WordHelper.TeachPlanDataInfo data = new Utils.WordHelper.TeachPlanDataInfo()
            {
                CurrenteachPlanInfo=_teachingPlan,
                CurLessonPackage = CurLessonPackage,
                OnStateChange = OnWordStateChange,
                sender = sender
            };
            // The helper runs on a separate thread so the UI is not blocked during the upload.
            new Thread(() =>
            {
                new Utils.WordHelper().UploadFile(data, destPath);
                
            }).Start();
        }
        /// <summary>
        /// 点击修改按钮
        /// </summary>
        /// <param name="sender"></param>
        private void TeachPlanEditCommandExecute(FrameworkElement sender)
        {
            // A cached computer-type plan opens in the document helper, with progress callbacks
            // only when the button flag is set; any other case opens the teaching-plan service
            // view.
            if (_teachingPlan!=null&&string.Equals(_teachingPlan.teachingtype, TeachPlanTypeEnum.TEACH_PLAN_COMPUTER_TYPE.EnumToString()))
            {
                if (_IsShowBtn)
                    new Utils.WordHelper().OpenWord(_teachingPlan, CurLessonPackage, sender, OnWordStateChange,true);
                else
                    new Utils.WordHelper().OpenWord(_teachingPlan, CurLessonPackage,null,null,false);
            }
            else
            {
                var serviceFactory = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachPlan.ITeachPlanServiceFactory>();
                Window win = VisualTreeUtils.GetAncestor<Window>(sender);
                serviceFactory.GetTeachPlanService().OpenTeachPlanView(win, CurLessonPackage,_IsShowBtn);
            }
            
        }

        /// <summary>
        /// Shows or hides a plan progress panel: Compelete hides it, and every other state shows it
        /// and sets the bar and label found by an empty name. The label has no decimal, so 40 shows
        /// as "40%".
        /// </summary>
        private void OnWordStateChange(object sender, Utils.PptHelperEx.StateEnum stateEnum, int arg3)
        {
            StackPanel progressSp = sender as StackPanel;
            if (progressSp == null)
                return;
            if (stateEnum == Utils.PptHelperEx.StateEnum.Compelete)
            {
                if (progressSp.Visibility != Visibility.Collapsed)
                {
                    progressSp.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                if (progressSp.Visibility != Visibility.Visible)
                {
                    progressSp.Visibility = Visibility.Visible;
                }
                var progressBar = VisualTreeUtils.GetChildObject<AiProgressBar>(progressSp, "");
                progressBar.Value = arg3;
                var progressLbl = VisualTreeUtils.GetChildObject<AiTextBlock>(progressSp, "");
                progressLbl.Text = arg3 + "%";
            }
        }

       
        #endregion
    }
}
