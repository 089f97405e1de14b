/*
 * Edits a teaching plan as an ordered list of section items. SetTeachPlanInfo builds typed items
 * from the plan's links, sorted by orderNo. GetTeachPlanInfo writes the edited items back into the
 * same plan object's link list, converting rich text from XAML to HTML. The constructor subscribes
 * to messenger events for property-page edits and for drag start, drag cancel and drop, and
 * Dispose removes those subscriptions. Moves, deletes, drops and resource syncs change
 * TeachPlanItemCollection and set IsModified, which is otherwise derived from each item's
 * EditFlag. While IsCited is true the items are disabled and the drag callbacks do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
using RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.TeachPlanIn.Enum;
using RalmeNix.TeachPlanIn.Handler;
using RalmeNix.TeachPlanIn.Models;
using GongSolutions.Wpf.DragDrop;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using MelroRex.LaunchUtils;
using System.Collections.ObjectModel;
using RalmeNix.TeachPlanIn.Controls;
using RalmeNix.BusinessCommon;
using MsgBoxService = RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.UIResources.Controls;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using RalmeNix.BusinessLaunchCommon;
using System.Windows;
using RalmeNix.UIResources;
using RalmeNix.UIResources.Enums;


namespace RalmeNix.TeachPlanIn.ViewModel
{
    public class TeachPlanEditContentViewModel : ViewModelBase
    {
        #region 成员和构造     
        /// <summary>
        /// Only the first SetTeachPlanInfo call can leave IsModified untouched; every later call
        /// marks the plan as modified.
        /// </summary>
        private bool _bFirstLoad = true;
        public TeachPlanEditContentViewModel()
        {
            // Each subscription passes this as its owner, which lets Dispose remove all four by
            // message key and owner.
            Messanger _messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Property-page edits arrive here for any plan; PropertiesChanged filters them down to
            // the current one by id.
            _messanger.Register<TeachingPlanInfo>(AddinService.Message.TeacherPlanMsg.MSG_TEACHPLANPROPERTYCHANGED, new Action<TeachingPlanInfo>(PropertiesChanged), this);
            _messanger.Register(AddinService.Message.DragDropMsg.MSG_DRAGSTART, new Action(StartDragCallback), this);
            _messanger.Register(AddinService.Message.DragDropMsg.MSG_DROPCANCEL, new Action(DragCancelCallback), this);
            _messanger.Register<IDropInfo>(AddinService.Message.DragDropMsg.MSG_DROPEND, new Action<IDropInfo>(DragEndCallback), this); 
        }

        #endregion

        #region 属性        
        /// <summary>
        /// Plan object shared with callers: PropertiesChanged copies metadata into it, and
        /// GetTeachPlanInfo rewrites its link list in place and returns this same instance.
        /// </summary>
        private TeachingPlanInfo _curTeachingPlan;
        private bool _isCited = false;
        /// <summary>
        /// Setting this also sets IsEnable on every item already in the collection, and CreateItem
        /// gives new items !IsCited. Assigning the current value returns early, so no notification
        /// is raised and no items are touched.
        /// </summary>
        public bool IsCited
        {
            get
            {
                return _isCited;
            }
            set
            {
                if (_isCited == value)
                { return; }
                _isCited = value;
                RaisePropertyChanged("IsCited");
                SetItemEnable(!_isCited);
            }
        }

        /// <summary>
        /// There is no equality check, so every assignment raises the change notification, even an
        /// unchanged value.
        /// </summary>
        private bool _isShowReChoose = false;
        public bool IsShowReChoose
        {
            get
            {
                return _isShowReChoose;
            }
            set
            {
                _isShowReChoose = value;
                RaisePropertyChanged("IsShowReChoose");
            }
        }       

        private bool _isModified=false;

        /// <summary>
        /// The getter latches: while the backing flag is false it scans the items for EditFlag, and
        /// once any item was edited it stays true. Setting false clears EditFlag on every item, so
        /// the getter reports false again until some item is edited. No property change is raised
        /// either way.
        /// </summary>
        public bool IsModified
        {
            get
            {
                if (!_isModified)
                {
                    // The scan and the reset both run through the dispatcher because the
                    // collection is the one bound to the view.
                    DispatcherUtils.Invoke(new Action(() => { _isModified = TeachPlanItemCollection.Any(o => o.EditFlag); }));
                }
                return _isModified;
            }
            set
            {
                _isModified = value;
                if (!_isModified)
                {
                    DispatcherUtils.Invoke(new Action(()=>{ foreach(TeachPlanItemBase item in TeachPlanItemCollection ){item.EditFlag=false;} }));
                }
            }
        }
        

        private string _teachPlanTitle;
        public string TeachPlanTitle
        {
            get
            {
                return _teachPlanTitle;
            }
            set
            {
                _teachPlanTitle = value;
                RaisePropertyChanged("TeachPlanTitle");
            }
        }

        private ObservableCollection<TeachPlanItemBase> _teachPlanItemCollection;
        public ObservableCollection<TeachPlanItemBase> TeachPlanItemCollection
        {
            get
            {
                // Created on first read, so callers never get null even before a plan is loaded.
                return _teachPlanItemCollection ?? (_teachPlanItemCollection = new ObservableCollection<TeachPlanItemBase>());
            }
            set
            {
                _teachPlanItemCollection = value;
                RaisePropertyChanged("TeachPlanItemCollection");
            }
        }

        private IDropTarget _teachPlanDropTarget;
        public IDropTarget TeachPlanDropTarget
        {
            get
            {
                // On first read a TeachPlanDropHandler is created as the default; the setter can
                // replace it.
                return _teachPlanDropTarget ?? (_teachPlanDropTarget = new TeachPlanDropHandler());
            }
            set
            {
                _teachPlanDropTarget = value;
            }
        }

        private IDragSource _teachPlanDragSource;
        public IDragSource TeachPlanDragSource
        {
            get
            {
                return _teachPlanDragSource ?? (_teachPlanDragSource = new TeachPlanDragHandler());
            }
            set
            {
                _teachPlanDragSource = value;
            }
        }

        /// <summary>
        /// 编辑命令
        /// </summary>
        private ICommand _editCommand;
        public ICommand EditCommand
        {
            get
            {
                // CanEditExecute returns true, so the command is always enabled.
                return _editCommand ?? (_editCommand = new RelayCommand(EditExecute, CanEditExecute));
            }
        }
        #endregion 属性


        #region 命令回调

        private bool CanEditExecute()
        {
            return true;
        }

        /// <summary>
        /// Hosts the property editor for the current plan in a 680 by 450 popup with the
        /// application's owner window as parent. The control's own size is set to match the popup
        /// size.
        /// </summary>
        private void EditExecute()
        {
            EditTeachPlanPropertyControl control = new EditTeachPlanPropertyControl();
            control.SetTeachPlanInfo(_curTeachingPlan);
            control.Width = 680;
            control.Height = 450;
            AiPopupWin.Show(OwnWindowService.GetOwnWindow(), control, new Size(680, 450), new Thickness(0, 0, 0, 0), LanguageFactory.GetStringByKey("TeachPlanIn_EditTeachPlanProperties"), ModelStatus.Show, true);
        }
        #endregion 命令回调  

        #region 业务逻辑
        /// <summary>
        /// Rebuilds the item list from the given plan and keeps that plan as the current one. On
        /// first load, only a plan without teachingPlanId is marked modified, which prompts the
        /// user to save it; a plan that already has an id loads without that flag.
        /// </summary>
        public void SetTeachPlanInfo(TeachingPlanInfo teachingPlanInfo)
        {
            _curTeachingPlan = teachingPlanInfo;
            InitTemplate(teachingPlanInfo);
            if (_bFirstLoad)
            {
                _bFirstLoad = false;
                if (String.IsNullOrEmpty(_curTeachingPlan.teachingPlanId))
                {
                    ///提示需要保存
                    IsModified = true;
                }
            }
            else
            {
                IsModified = true;
            }

        }

        /// <summary>
        /// Clears and refills the collection in ascending orderNo. LINQ OrderBy is stable, so links
        /// with equal orderNo keep their source order.
        /// </summary>
        private void InitTemplate(TeachingPlanInfo teachingPlanInfo)
        {
            TeachPlanTitle = teachingPlanInfo.title;
            TeachPlanItemCollection.Clear();
            foreach (TeachingPlanLink link in teachingPlanInfo.teachingPlanLinkList.OrderBy(l => l.orderNo))
            {
                TeachPlanItemCollection.Add(CreateItem(link));
            }
        }

        /// <summary>
        /// Maps a link's type code to an item class. Codes 01 to 05 get an empty LinkType, so
        /// GetTeachPlanInfo later derives their code from the item's ItemType. Codes 28 to 33 and
        /// unknown codes keep their code in LinkType. Rich-text kinds convert HTML to XAML here.
        /// For example, code "04" and code "30" both become TeachPlanRichTextProperty, but only the
        /// "30" item keeps LinkType "30".
        /// </summary>
        private TeachPlanItemBase CreateItem(TeachingPlanLink link)
        {
            switch (link.linkType)
            {
                case "01":///层
                    return new TeachPlanLayer()
                    {
                        ItemName = link.linkName,
                        ItemContent = link.linkValue,
                        IsEditable = link.isEdit == "1" ? true : false,
                        IsEnable = !IsCited,
                        LinkType = String.Empty,
                        FixFlag = link.fixflag,
                        IsLoaded = true
                    };
                case "02":///富文本
                    return new TeachPlanRichText()
                    {
                        ItemName = link.linkName,
                        ItemContent = HtmlToXamlConverter.ConvertHtmlToXaml(link.linkValue, true),
                        IsEditable = link.isEdit == "1" ? true : false,
                        IsEnable = !IsCited,
                        LinkType = String.Empty,
                        FixFlag = link.fixflag,
                        IsLoaded = true
                    };
                case "03":///属性
                    return new TeachPlanProperty()
                    {
                        ItemName = link.linkName,
                        ItemContent = link.linkValue,
                        IsEditable = link.isEdit == "1" ? true : false,
                        IsEnable = !IsCited,
                        LinkType = String.Empty,
                        FixFlag = link.fixflag,
                        IsLoaded = true
                    };
                case "04":///富文本属性
                    return new TeachPlanRichTextProperty()
                    {
                        ItemName = link.linkName,
                        ItemContent = HtmlToXamlConverter.ConvertHtmlToXaml(link.linkValue, true),
                        IsEditable = link.isEdit == "1" ? true : false,
                        IsEnable = !IsCited,
                        LinkType = String.Empty,
                        FixFlag = link.fixflag,
                        IsLoaded = true
                    };
                case "05":///资源列表
                    return new TeachPlanResourceList()
                    {
                        ItemName = link.linkName,
                        ItemContent = link.linkValue,
                        IsEditable = link.isEdit == "1" ? true : false,
                        IsEnable = !IsCited,
                        LinkType = String.Empty,
                        FixFlag = link.fixflag,
                        IsLoaded = true
                    };
                // These codes keep LinkType, and that makes each one unique in the plan: a dropped
                // item with the same LinkType overwrites the existing item instead of being
                // inserted.
                case "28":///目标
                case "29":///重点
                case "30":///难点
                case "31":///教学方法
                case "32":///突破方式
                case "33":///学习者分析
                    return new TeachPlanRichTextProperty()
                    {
                        ItemName = link.linkName,
                        ItemContent = HtmlToXamlConverter.ConvertHtmlToXaml(link.linkValue, true),
                        IsEditable = link.isEdit == "1" ? true : false,
                        IsEnable = !IsCited,
                        LinkType = link.linkType,
                        FixFlag = link.fixflag,
                        IsLoaded = true
                    };
                // An unrecognised code becomes a plain property that keeps its code.
                // IsRitchTextLink rejects the code, so its value is saved back unchanged.
                default://默认全部属性
                    return new TeachPlanProperty()
                    {
                        ItemName = link.linkName,
                        ItemContent = link.linkValue,
                        IsEditable = link.isEdit == "1" ? true : false,
                        IsEnable = !IsCited,
                        LinkType = link.linkType,
                        FixFlag = link.fixflag,
                        IsLoaded = true
                    };

            }
        }

        /// <summary>
        /// Applies metadata from the property page only if it belongs to the current plan. If both
        /// ids are empty (an unsaved plan) it applies. If both are non-empty it applies only when
        /// they are equal. If one id is empty and the other is not, the message is ignored. For
        /// example, an incoming id "" and a current id "" match, but an incoming id "" and a
        /// current id "A" do not.
        /// </summary>
        private void PropertiesChanged(TeachingPlanInfo tp)
        {
            if (tp == null || _curTeachingPlan == null)
            {
                return;
            }
            //属性页面更改的教案属性不是当前对象的，不做处理
            var isCurTeachingPlan = false;
            if (string.IsNullOrEmpty(tp.teachingPlanId))
            { 
                isCurTeachingPlan = string.IsNullOrEmpty(_curTeachingPlan.teachingPlanId);
            }
            else if (!string.IsNullOrEmpty(_curTeachingPlan.teachingPlanId))
            {
                isCurTeachingPlan = tp.teachingPlanId == _curTeachingPlan.teachingPlanId;
            }
            if (!isCurTeachingPlan)
            {
                return;
            }
            // Fields are copied into the existing object rather than replacing the reference, so
            // the object GetTeachPlanInfo returns carries them. The id and the link list are left
            // as they are.
            _curTeachingPlan.title = tp.title;
            _curTeachingPlan.shareRange = tp.shareRange;
            _curTeachingPlan.schoolSection = tp.schoolSection;
            _curTeachingPlan.subjectId = tp.subjectId;
            _curTeachingPlan.subjectName = tp.subjectName;
            _curTeachingPlan.gradeId = tp.gradeId;
            _curTeachingPlan.gradeName = tp.gradeName;
            _curTeachingPlan.termId = tp.termId;
            _curTeachingPlan.termName = tp.termName;
            TeachPlanTitle = tp.title;
            IsModified = true;
        }


        #endregion 业务逻辑

        #region message注销

        /// <summary>
        /// Removes the four subscriptions made in the constructor before the base class cleanup
        /// runs.
        /// </summary>
        public override void Dispose()
        {
            Messanger _messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            _messanger.UnRegister(AddinService.Message.TeacherPlanMsg.MSG_TEACHPLANPROPERTYCHANGED, this);
            _messanger.UnRegister(AddinService.Message.DragDropMsg.MSG_DRAGSTART, this);
            _messanger.UnRegister(AddinService.Message.DragDropMsg.MSG_DROPCANCEL, this);
            _messanger.UnRegister(AddinService.Message.DragDropMsg.MSG_DROPEND, this);
            base.Dispose();
        }

        #endregion

        /// <summary>
        /// 上移教案编辑项
        /// </summary>
        /// <param name="item"></param>
        public void MoveUpTeachPlanItem(TeachPlanItemBase item)
        {
            // An empty collection or a null item does nothing.
            if (this.TeachPlanItemCollection.Count == 0 || item == null)
            {
                return;
            }
            int itemIndex = this.TeachPlanItemCollection.IndexOf(item);
            // Index 0 (already first) and -1 (not in the collection) both return without a change.
            if (itemIndex <= 0)
            { return; }
            // Removing and then inserting one slot earlier swaps the item with its predecessor.
            // For example, moving C in [A,B,C] removes index 2 to give [A,B], then inserts at 1 to
            // give [A,C,B].
            this.TeachPlanItemCollection.RemoveAt(itemIndex);
            this.TeachPlanItemCollection.Insert(itemIndex - 1, item);
            IsModified = true;
        }

        /// <summary>
        /// 下移教案编辑项
        /// </summary>
        /// <param name="item"></param>
        public void MoveDownTeachPlanItem(TeachPlanItemBase item)
        {
            if (this.TeachPlanItemCollection.Count == 0 || item == null)
            {
                return;
            }
            int itemIndex = this.TeachPlanItemCollection.IndexOf(item);
            // A missing item or the last item returns. This guarantees index + 1 is still a valid
            // insert position after the removal.
            if (itemIndex < 0 || itemIndex == this.TeachPlanItemCollection.Count - 1)
            { return; }
            // For example, moving A in [A,B,C] removes index 0 to give [B,C], then inserts at 1 to
            // give [B,A,C].
            this.TeachPlanItemCollection.RemoveAt(itemIndex);
            this.TeachPlanItemCollection.Insert(itemIndex + 1, item);
            IsModified = true;
        }

        /// <summary>
        /// 删除教案编辑项
        /// </summary>
        /// <param name="item"></param>
        public void DelTeachPlanItem(TeachPlanItemBase item)
        {
            if (this.TeachPlanItemCollection.Count == 0 || item == null)
            {
                return;
            }
            // IndexOf finds the first equal item, so at most one entry is removed per call.
            int itemIndex = this.TeachPlanItemCollection.IndexOf(item);
            if (itemIndex < 0)
            { return; }
            this.TeachPlanItemCollection.RemoveAt(itemIndex);
            IsModified = true;
        }

        /// <summary>
        /// 判断数据格式是否为富文本
        /// </summary>
        /// <param name="linkType"></param>
        /// <returns></returns>
        private bool IsRitchTextLink(string linkType)
        {
            // Lists the same codes that CreateItem converts from HTML to XAML. GetTeachPlanInfo
            // uses this list to decide which values to convert back to HTML, so a code missing
            // here would be saved as XAML.
            if (String.IsNullOrEmpty(linkType))
                return false;

            switch (linkType)
            {
                case "02":///富文本
                case "04":///富文本属性
                case "28":///目标
                case "29":///重点
                case "30":///难点
                case "31":///教学方法
                case "32":///突破方式
                case "33":///学习者分析
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 将模板中的信息转换为课件功能实体
        /// </summary>
        /// <returns></returns>
        public TeachingPlanInfo GetTeachPlanInfo()
        {
            // The failure flag lets the loop go on through every item after a failed conversion.
            // In that case the error message is shown once and null is returned instead of the
            // plan.
            bool isSucc = true;
            // The list is rebuilt in place from the current collection order, so orderNo becomes
            // the 0-based position of each item.
            _curTeachingPlan.teachingPlanLinkList.Clear();
            for (int i = 0; i < TeachPlanItemCollection.Count; i++)
            {
                TeachPlanItemBase item = TeachPlanItemCollection[i];
                // linkType is the item's LinkType if it has one; otherwise it is the string form
                // of its ItemType enum.
                TeachingPlanLink temp = new TeachingPlanLink()
                {
                    orderNo = i,
                    linkName = item.ItemName,
                    ///如果有contentType则使用contentType否则使用ItemType(主要存在培训指南，只有模板枚举而没有服务端需要的值的情况)
                    linkType = string.IsNullOrEmpty(item.LinkType) ? EnumUtils.EnumToString(item.ItemType) : item.LinkType
                };

                if (IsRitchTextLink(temp.linkType))
                {
                    try
                    {
                        // Rich text goes from XAML to HTML and then through the image service's
                        // SaveImageList, and the string it returns is stored as linkValue.
                        string temValue = XamlToHtmlConverter.ConvertXamlToHtml(item.ItemContent);
                        temValue = BusinessFactory.GetInstance().GetImageService().SaveImageList(temValue);
                        temp.linkValue = temValue;
                    }
                    catch (Exception ex)
                    {
                        isSucc = false;
                        // A failure is logged and the item is skipped. The loop does not stop.
                        Log.Write(Log.LogType.Error, ex, "富文本图片上传失败", "");
                    }

                }
                else
                {
                    temp.linkValue = item.ItemContent;
                }

                // Writes "1" or "0"; CreateItem treats only "1" as editable when loading.
                temp.isEdit = item.IsEditable ? "1" : "0";
                // An item with fixflag "2" is saved as "3" once it has been edited, and as "2"
                // otherwise. Any other value is copied unchanged. For example, a dropped item gets
                // FixFlag "2", and after the user edits it the link is saved with "3".
                if (item.FixFlag == "2")
                {
                    temp.fixflag = item.EditFlag ? "3" : "2";
                }
                else
                {
                    temp.fixflag = item.FixFlag;
                }
                _curTeachingPlan.teachingPlanLinkList.Add(temp);
            }
            if (!isSucc)
            {
                MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TeachPlanIn_SaveTeachplanFail"), String.Empty, ShowModes.Show);
                return null;
            }

            return _curTeachingPlan;
        }


        /// <summary>
        /// 菜单中同步资源按钮
        /// </summary>
        public void SyncResources(string bookId, string lessonPackageId, string preparelogId)
        {
            // Uses the first resource-list item, or a new one if there is none. It replaces that
            // item's resources with textbook hot items fetched for the book and prepare log. If
            // nothing is fetched, the old resources are restored and nothing is marked modified or
            // added. Any exception is logged with only its stack trace.
            try
            {
                var resourceList = TeachPlanItemCollection.FirstOrDefault(o => o.ItemType == TeachPlanItemTypeEnum.ResourceList) as TeachPlanResourceList;
                var newResourceList = resourceList ?? new TeachPlanResourceList();

                // The old entries are copied to a list before the clear so they can be put back if
                // the fetch adds nothing.
                var oldResources = newResourceList.StorageResourcesList.ToList();
                newResourceList.StorageResourcesList.Clear();
                //同步课本热点
                SyncBookHot(newResourceList, bookId, preparelogId);
                if (!newResourceList.StorageResourcesList.Any())
                {
                    foreach (var oldResource in oldResources)
                    {
                        newResourceList.StorageResourcesList.Add(oldResource);
                    }
                    return;
                }
                //固定属性增加
                newResourceList.FixFlag = "1";

                //如果是新对象，则添加至集合中
                if (newResourceList != resourceList)
                {
                    // A newly created resource list is appended at the end of the sections.
                    TeachPlanItemCollection.Add(newResourceList);
                }
                IsModified = true;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.StackTrace, "同步资源报错了", "");
            }
        }

        /// <summary>
        /// 教案模板中的资源列表，增加备课页同步过来的课本热点资源
        /// </summary>
        /// <param name="resourceList"></param>
        private void SyncBookHot(TeachPlanResourceList resourceList, string bookId, string preparelogId)
        {
            // Fetches the hot list and adds each entry that is not status 2 and whose resourceCode
            // and subContentType pair is not already in the list. A failed call or a null list
            // leaves the list as it was. For example, two entries in the response with the same
            // code and subContentType add only one resource.
            var getBookHotListReq = new GetBookHotListReq();
            getBookHotListReq.bookId = bookId;
            getBookHotListReq.prepareLogId = preparelogId;
            GetBookHotListResp getBookHotListResp;
            bool isSuccess = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetBookHotListReq, GetBookHotListResp>().GetJsonData(getBookHotListReq, out getBookHotListResp, true);
            if (!isSuccess || getBookHotListResp == null || getBookHotListResp.bookHotList == null)
            {
                return;
            }
            foreach (BookHot bookHot in getBookHotListResp.bookHotList)
            {
                if (bookHot.status != 2 && resourceList.StorageResourcesList.FirstOrDefault(o => o.resourceCode == bookHot.resourceCode && o.subContentType == bookHot.subContentType) == null)
                {
                    resourceList.StorageResourcesList.Add(GenerateNewStorageResource(bookHot));
                }

            }

        }

        /// <summary>
        /// localPath takes the first courseware file's URL, or an empty string when there are none.
        /// contentKey becomes the resource id and title becomes its name.
        /// </summary>
        private StorageResource GenerateNewStorageResource(BookHot bookHot)
        {
            return new StorageResource()
            {
                resourceCode = bookHot.resourceCode,
                contentType = bookHot.contentType,
                localPath = (bookHot.courseWareFileList != null && bookHot.courseWareFileList.Count > 0) ? bookHot.courseWareFileList[0].fileUrl : "",
                format = bookHot.format,
                isEncrypt = bookHot.encryptStates,
                storageResourceName = bookHot.title,
                storageResourceId = bookHot.contentKey,
                subContentType = bookHot.subContentType
            };
        }

        /// <summary>
        /// 自定义列表项的拖拽结束
        /// </summary>
        /// <param name="dropInfo"></param>
        private void DragEndCallback(IDropInfo dropInfo)
        {
            // When cited, items stay disabled and the drop is ignored.
            if (IsCited)
            {
                return;
            }
            // The steps run in order on the dispatcher: apply the drop, remove the first None
            // item, then re-enable every item, including one just inserted.
            DispatcherUtils.Invoke(new Action(() =>
            {
                InsertOrModifyDropItem(dropInfo);
                DelEmptyItem();
                SetItemEnable(true);
            }));
        }

        private void DragCancelCallback()
        {
            // A null drop info makes InsertOrModifyDropItem return at once, but the None-item
            // removal and the re-enable step still run.
            DragEndCallback(null);
        }

        /// <summary>
        /// 自定义列表项的拖拽开始
        /// </summary>
        private void StartDragCallback()
        {
            // When cited, the IsCited setter has already disabled the items, so nothing is done
            // here.
            if (IsCited)
            {
                return;
            }
            DispatcherUtils.Invoke(new Action(() =>
            {
                // Sections are disabled while a drag is in progress. DragEndCallback or
                // DragCancelCallback enables them again.
                SetItemEnable(false);
            }));
        }

        /// <summary>
        /// 设置列表是否可拖拽
        /// </summary>
        /// <param name="isEnable"></param>
        private void SetItemEnable(bool isEnable)
        {
            // Only items currently in the collection are affected. Items added later get their
            // IsEnable value where they are created.
            foreach (TeachPlanItemBase item in TeachPlanItemCollection)
            {
                item.IsEnable = isEnable;
            }
        }

        /// <summary>
        /// 将列表中的空白这删除
        /// </summary>
        private void DelEmptyItem()
        {
            // Only the first item with ItemType None is removed.
            TeachPlanItemBase emptyItem = TeachPlanItemCollection.FirstOrDefault(o => o.ItemType == TeachPlanItemTypeEnum.None);
            if (emptyItem != null)
            {
                TeachPlanItemCollection.Remove(emptyItem);
            }
        }

        //！！    警告     ！！       如有改动请同步更新NewCustomResult.ItemSort.ItemSortManager.InsertOrModifyDropItem(IDropInfo dropInfo)方法
        /// <summary>
        /// 判断拖入项是供列表，还是插入ITEM
        /// </summary>
        /// <param name="dropInfo"></param>
        private void InsertOrModifyDropItem(IDropInfo dropInfo)
        {
            // A source with a LinkType that matches an existing item updates that item instead of
            // adding one. Every other source is copied into a new item of the same class at the
            // drop's InsertIndex.
            if (dropInfo == null)
            {
                return;
            }
            TeachPlanItemBase sourceItem = dropInfo.Data as TeachPlanItemBase;
            if (sourceItem == null)
            {
                return;
            }
            // This is set before any branch, so a drop whose ItemType falls to the default case
            // still marks the plan as modified.
            IsModified = true;
            ///强制更新的元素，拖动之后应用级别提升到固定属性
            if(!String.IsNullOrEmpty(sourceItem.LinkType))
            {
                var existItem=TeachPlanItemCollection.FirstOrDefault(o => o.LinkType == sourceItem.LinkType);
                if (existItem != null) 
                { 
                    //更新内容
                    if (IsRitchTextLink(sourceItem.LinkType)&& existItem.ItemContent!=sourceItem.ItemContent) {
                        existItem.ItemContent = sourceItem.ItemContent;
                        //实体重新加载对象
                        int itemIndex = TeachPlanItemCollection.IndexOf(existItem);
                        // Removing and re-inserting at the same index raises collection change
                        // notifications for that item, so views bound to the collection rebuild
                        // its display with the new rich text.
                        TeachPlanItemCollection.RemoveAt(itemIndex);
                        TeachPlanItemCollection.Insert(itemIndex, existItem);
                    }
                    else{
                        existItem.ItemContent = sourceItem.ItemContent;
                    }
                    existItem.ItemName = sourceItem.ItemName;
                    // An overwritten item gets FixFlag "2", whatever value it had before.
                    existItem.FixFlag = "2";
                    return; 
                }
            }
            // A source without a LinkType is always editable; a source with one keeps its own
            // IsEditable.
            bool isEditable = String.IsNullOrEmpty(sourceItem.LinkType) ? true : sourceItem.IsEditable;
            // Custom-tool sources get FixFlag "1" and all others get "2"; GetTeachPlanInfo may
            // later save "2" as "3".
            string fixFlag = sourceItem.IsCustomTool ? "1" : "2";
            switch (sourceItem.ItemType)
            {
                case TeachPlanItemTypeEnum.Layer:
                    // A new instance is inserted rather than the dragged object. EditFlag starts
                    // false, and the change is already recorded through IsModified.
                    TeachPlanItemCollection.Insert(dropInfo.InsertIndex, new TeachPlanLayer()
                    {
                        ItemName = sourceItem.ItemName,
                        ItemContent = sourceItem.ItemContent,
                        LinkType = sourceItem.LinkType,
                        IsEnable = sourceItem.IsEnable,
                        IsEditable = isEditable,
                        FixFlag = fixFlag,
                        EditFlag = false,
                        IsLoaded = true
                    });
                    break;
                case TeachPlanItemTypeEnum.Property:
                    TeachPlanItemCollection.Insert(dropInfo.InsertIndex, new TeachPlanProperty()
                    {
                        ItemName = sourceItem.ItemName,
                        ItemContent = sourceItem.ItemContent,
                        LinkType = sourceItem.LinkType,
                        IsEnable = sourceItem.IsEnable,
                        IsEditable = isEditable,
                        FixFlag = fixFlag,
                        EditFlag = false,
                        IsLoaded = true
                    });
                    break;
                case TeachPlanItemTypeEnum.RichTextProperty:
                    TeachPlanItemCollection.Insert(dropInfo.InsertIndex, new TeachPlanRichTextProperty()
                    {
                        ItemName = sourceItem.ItemName,
                        ItemContent = sourceItem.ItemContent,
                        LinkType = sourceItem.LinkType,
                        IsEnable = sourceItem.IsEnable,
                        IsEditable = isEditable,
                        FixFlag = fixFlag,
                        EditFlag = false,
                        IsLoaded = true
                    });
                    break;
                case TeachPlanItemTypeEnum.RichTextField:
                    TeachPlanItemCollection.Insert(dropInfo.InsertIndex, new TeachPlanRichText()
                    {
                        ItemName = sourceItem.ItemName,
                        ItemContent = sourceItem.ItemContent,
                        LinkType = sourceItem.LinkType,
                        IsEnable = sourceItem.IsEnable,
                        IsEditable = isEditable,
                        FixFlag = fixFlag,
                        EditFlag = false,
                        IsLoaded = true
                    });
                    break;
                // Item types not listed here, such as ResourceList and None, insert nothing.
                default:
                    break;
            }
        }
    }
}
