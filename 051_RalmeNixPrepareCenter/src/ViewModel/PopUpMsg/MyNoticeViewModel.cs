/*
 * Backs the notice list popup. On construction it records an entry action, then loads the first
 * page of published messages for the logged-in user and organization, newest first, 20 per page.
 * MoreMsgCommand fetches later pages and appends them, and SelectedMoreVisiable tells the view
 * whether more pages remain. Both loaders pass each page through EliminateImg, which moves the
 * first image address of a message into imgSource and strips img tags from its content.
 * ShowDetailCommand opens an announcement web page or a pushed-resource list for one message, then
 * reports that message as read to the server.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.CustomControls;
using RalmeNix.JsonModel.Message.getSystemPublishMessage;
using RalmeNix.JsonModel.Message.ModifyMessageStatus;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.PrepareCenter.View.PopUpMsg;
using RalmeNix.JsonModel.Enum;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using RalmeNix.PrepareCenter.Language;
using RalmeNix.Core;
using AddinService.Enum;
using RalmeNix.LaunchMVVM.Model;
using AddinService.Interface.BusinessCommon;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;

namespace RalmeNix.PrepareCenter.ViewModel.PopUpMsg
{
    public class MyNoticeViewModel : PartBase
    {
        /// <summary>
        /// Number of the last page loaded, counted from 1. InitMessage sets it to 1, MoreMsgCommand
        /// raises it before each request, and it is lowered again if that request fails.
        /// </summary>
        private int _pageNum;

        /// <summary>
        /// Items per request. It is also multiplied by _pageNum to decide whether more pages exist.
        /// </summary>
        private const int _pageSize = 20;

        private ObservableCollection<MessageInfo> _messageList;

        public MyNoticeViewModel()
        {
            InitMessage();
        }

        public ObservableCollection<MessageInfo> MessageList
        {
            // Created on first read, so the view and MoreMsgCommand never see null, even before
            // any page has loaded.
            get { return _messageList ?? (_messageList = new ObservableCollection<MessageInfo>()); }
            set
            {
                if (Equals(_messageList, value))
                {
                    return;
                }

                _messageList = value;
                RaisePropertyChanged("MessageList");
            }
        }

        private Visibility _selectedMoreVisiable;

        public Visibility SelectedMoreVisiable
        {
            get { return _selectedMoreVisiable; }
            set
            {
                if (_selectedMoreVisiable == value)
                {
                    return;
                }

                _selectedMoreVisiable = value;
                RaisePropertyChanged("SelectedMoreVisiable");
            }
        }

        private ICommand _showDetailCommand;

        public ICommand ShowDetailCommand
        {
            get { return _showDetailCommand ?? (_showDetailCommand = new RelayCommand<object>(ShowDetailCommand_Excute)); }
        }

        private ICommand _selectMoreCommand;

        public ICommand SelectMoreCommand
        {
            get { return _selectMoreCommand ?? (_selectMoreCommand = new RelayCommand(MoreMsgCommand)); }
        }

        /// <summary>
        /// 更多消息命令
        /// </summary>
        private void MoreMsgCommand()
        {
            // The page number is advanced before the request so that GetPageCondition asks for the
            // next page; the else branch undoes this on failure.
            _pageNum++;
            var request = GetPageCondition(_pageNum);
            request.userAccount = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount;
            string msg;

            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetSystemPublishMessageReq, GetSystemPublishMessageRsp>().GetJsonData(request, out var response, out msg, true))
            {
                if (response != null && response.reciptMessageList != null)
                {
                    // The current last item is put at the head of the new page, cleaned again with
                    // it, removed from MessageList and re-added in front of the new items, so the
                    // order is kept: with A,B,C shown and D,E returned, the list ends as
                    // A,B,C,D,E. MessageList must already hold an item, since Last() is taken from
                    // it.
                    var selectList = response.reciptMessageList;
                    var lastMsg = MessageList.Last();
                    selectList.Insert(0, lastMsg);
                    EliminateImg(ref selectList);
                    MessageList.Remove(lastMsg);
                    MessageList.AddRange(selectList.ToObservableCollection());
                    // The button is hidden once the items requested so far exceed the server
                    // total. On page 2 with 35 messages, 40 > 35 hides it; with 45 messages it
                    // stays shown.
                    SelectedMoreVisiable = _pageSize * _pageNum > response.totalReciptNum ? Visibility.Collapsed : Visibility.Visible;
                }
            }
            else
            {
                // On a failed request the button is hidden and the counter is rolled back, so
                // _pageNum again names the last page actually loaded.
                SelectedMoreVisiable = Visibility.Collapsed;
                _pageNum--;
            }
        }

        /// <summary>
        /// Builds the shared query for one page: type "2", the login organization, sorting by
        /// createtime descending, and the page number and size as strings. Callers add userAccount
        /// themselves.
        /// </summary>
        private GetSystemPublishMessageReq GetPageCondition(int pageNum)
        {
            var getMessageReq = new GetSystemPublishMessageReq {type = "2"};
            var loginInfo = BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetCurrentLoginUser();
            getMessageReq.orgId = loginInfo.orgId;
            OrderMethod orderMethod = new OrderMethod();
            orderMethod.field = "createtime";
            orderMethod.Method = EnumUtils.EnumToString(OrderMethod.MethodEnum.Desc);
            getMessageReq.orderMethodList = new List<OrderMethod>();
            getMessageReq.orderMethodList.Add(orderMethod);
            getMessageReq.pagination = new Pagination {
                pageNo = pageNum.ToString(System.Globalization.CultureInfo.InvariantCulture),
                numPerPage = _pageSize.ToString()
            };
            return getMessageReq;
        }

        /// <summary>
        /// 显示详情命令
        /// </summary>
        private void ShowDetailCommand_Excute(object messageInfo)
        {
            // The command parameter comes from the view; anything that is not a MessageInfo is
            // ignored.
            var info = messageInfo as MessageInfo;

            if (info == null)
            {
                return;
            }

            Window ownWindow;

            // Popups are owned by the service's window when a service is set, and otherwise by the
            // application's main window.
            if (OwnWindowService != null)
            {
                ownWindow = OwnWindowService.GetOwnWindow();
            }
            else
            {
                ownWindow = Application.Current.MainWindow;
            }

            if (info.messageType == EnumUtils.EnumToString(MessageTypeEnum.announcement))
            {
                // The user name is URL-encoded and upper-cased here, then encoded a second time
                // when it is placed in the query string.
                var user = (HttpUtils.UrlEncode(PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userName,
                    System.Text.Encoding.UTF8)).ToUpper();
                // url gets a trailing slash only if it lacks one. The detail path and a query
                // follow, carrying the user name, messageId, and branchCode as bureauCode.
                var popWeb = new PopWeb{
                    Url = info.url + (info.url.EndsWith("/") ? string.Empty : "/") + "detail/resDetail?userName=" +
                                               HttpUtils.UrlEncode(user, Encoding.UTF8) + "&messageId=" +
                                               info.messageId + "&bureauCode=" + info.branchCode
                };
                AiPopupWin.Show(ownWindow, popWeb, new Size(900, 650), new Thickness(0), LanguageFactory.LanguageKeys.PrepareCenter_CheckNotification, ModelStatus.OnlyCloseBtn);
            }
            else if (info.messageType == EnumUtils.EnumToString(MessageTypeEnum.pushResource))
            {
                var pushResourceListView = new PushResourceListView(info.messageId);
                AiPopupWin.Show(ownWindow, pushResourceListView, LanguageFactory.LanguageKeys.PrepareCenter_ResourceDetail, ModelStatus.OnlyCloseBtn);
            }

            // The read status is sent for every MessageInfo, whatever its type and whether or not
            // a popup was shown; a failed request is only logged.
            var model = new ModifyMessageStatusReq {
                messageId = info.messageId,
                userAccount = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount
            };

            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyMessageStatusReq, ModifyMessageStatusRsp>().GetJsonData(model, out var rsp, out var msg, true))
            {
                Log.Write(Log.LogType.Info, "该消息无法阅读" + msg);
            }
        }

        /// <summary>
        /// 初始化消息
        /// </summary>
        private void InitMessage()
        {
            // A NewsPublishEnterAction use record is submitted before loading, with actionType
            // "10" set on the first entry of the record list, so GetReq must supply at least one
            // entry.
            var service = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
            var req = service.GetReq(RecordCommonType.NewsPublishEnterAction);
            req.useRecordList[0].actionType = "10";
            service.SubmitRecordCommon(RecordCommonType.NewsPublishEnterAction, req);
            // Visibility and the page counter are reset before the first request, so an early
            // return leaves the button hidden and the list empty.
            SelectedMoreVisiable = Visibility.Collapsed;
            _pageNum = 1;
            var request = GetPageCondition(_pageNum);
            request.userAccount = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount;
            string msg;

            // A failed request, a null response or a null message list leaves MessageList as the
            // empty collection from its getter.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetSystemPublishMessageReq, GetSystemPublishMessageRsp>().GetJsonData(request, out var response, out msg, true))
            {
                if (response == null)
                {
                    return;
                }

                var messageList = response.reciptMessageList;

                if (messageList == null)
                {
                    return;
                }

                EliminateImg(ref messageList);
                MessageList = messageList.ToObservableCollection();

                // The button is shown only while more messages exist than the first page covers:
                // 20 < 45 shows it, 20 < 12 does not.
                if (_pageSize * _pageNum < response.totalReciptNum)
                {
                    SelectedMoreVisiable = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 消除消息框中的img标签
        /// </summary>
        private void EliminateImg(ref List<MessageInfo> listMsgInfo)
        {
            // Captures, case-insensitively, the src value of an img tag, quoted or bare, in the
            // group named src.
            var reg = new System.Text.RegularExpressions.Regex(@"<img\b[^<>]*?\bsrc[\s\t\r\n]*=[\s\t\r\n]*[""']?[\s\t\r\n]*(?<src>[^\s\t\r\n""'<>]*)[^<>]*?/?[\s\t\r\n]*>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            foreach (var info in listMsgInfo)
            {
                // content must not be null, since both Matches and Replace receive it.
                var coll = reg.Matches(info.content);

                if (coll.Count > 0)
                {
                    // Only the first image is kept. A message with no match keeps whatever
                    // imgSource it already had.
                    info.imgSource = coll[0].Groups["src"].Value;
                }

                // All img tags are removed: content "Hi<img src='a.png'/>there" gives imgSource
                // "a.png" and content "Hithere".
                info.content = System.Text.RegularExpressions.Regex.Replace(info.content, @"<img[^>]+>", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
        }
    }
}
