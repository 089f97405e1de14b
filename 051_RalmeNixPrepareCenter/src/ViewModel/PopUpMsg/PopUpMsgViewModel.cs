/*
 * Holds one recent message for a popup notice. Assigning RcMsgInfo copies its title, then
 * AnalyseMessage splits its HTML content into the first image address, exposed as IcoPath, and the
 * text without img tags, exposed as Content. NoReciptNum drives MoreResVisibility. OnReadMessage
 * opens the matching detail window for the message and then reports it as read to the server.
 */
using RalmeNix.JsonModel.Message.getSystemPublishMessage;
using RalmeNix.JsonModel.Message.ModifyMessageStatus;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.PrepareCenter.View.PopUpMsg;
using RalmeNix.JsonModel.Enum;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using System;
using System.Text;
using System.Windows;
using RalmeNix.BusinessCommon;
using RalmeNix.PrepareCenter.Language;

namespace RalmeNix.PrepareCenter.ViewModel.PopUpMsg
{
    public class PopUpMsgViewModel : ViewModelBase
    {
        /// <summary>
        /// Count of unread messages. Only its effect on MoreResVisibility is published.
        /// </summary>
        private int _noReciptNum;

        public int NoReciptNum
        {
            get { return _noReciptNum; }
            set
            {
                if (_noReciptNum == value)
                {
                    return;
                }

                _noReciptNum = value;
                // Exactly one message hides the more control; any other count, including 0, shows
                // it.
                MoreResVisibility = _noReciptNum == 1 ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private RecentMessageInfo _rcMsgInfo;

        public RecentMessageInfo RcMsgInfo
        {
            get { return _rcMsgInfo; }
            set
            {
                // A null value is ignored, so the popup keeps the message it already had.
                if (_rcMsgInfo == value || value == null)
                {
                    return;
                }

                _rcMsgInfo = value;
                Title = _rcMsgInfo.title;
                // These start empty, so a message without an image sets IcoPath to an empty string
                // instead of keeping the previous message's path.
                string icoPath = "";
                string content = "";

                // AnalyseMessage returns true on every path, so IcoPath and Content are always
                // updated here.
                if (!AnalyseMessage(ref icoPath, ref content))
                {
                    return;
                }

                IcoPath = icoPath;
                Content = content;
            }
        }

        /// <summary>
        /// Starts collapsed until NoReciptNum is set to a value other than 1.
        /// </summary>
        private Visibility _moreResVisibility = Visibility.Collapsed;

        public Visibility MoreResVisibility
        {
            get { return _moreResVisibility; }
            set
            {
                if (_moreResVisibility == value)
                {
                    return;
                }

                _moreResVisibility = value;
                RaisePropertyChanged("MoreResVisibility");
            }
        }

        private string _icoPath;

        public string IcoPath
        {
            get { return _icoPath; }
            set
            {
                if (_icoPath == value)
                {
                    return;
                }

                _icoPath = value;
                RaisePropertyChanged("IcoPath");
            }
        }

        private string _title;

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title == value)
                {
                    return;
                }

                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        private string _content;

        public string Content
        {
            get { return _content; }
            set
            {
                if (_content == value)
                {
                    return;
                }

                _content = value;
                RaisePropertyChanged("Content");
            }
        }
        /// <summary>
        /// RcMsgInfo must be set first. Announcements open a 900 by 650 web popup on the detail
        /// page, and pushed resources open a PushResourceListView. Other types open nothing, and
        /// the read report follows in every case.
        /// </summary>
        public void OnReadMessage()
        {
            if (RcMsgInfo.messageType == EnumUtils.EnumToString(MessageTypeEnum.announcement))
            {
                // The name is encoded and upper-cased, then encoded again when it is added to the
                // query.
                var user = (HttpUtils.UrlEncode(PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userName,
                    System.Text.Encoding.UTF8)).ToUpper();
                var popWeb = new PopWeb{
                    Url = RcMsgInfo.url + (RcMsgInfo.url.EndsWith("/") ? string.Empty : "/") + "detail/resDetail?userName=" +
                                               HttpUtils.UrlEncode(user, Encoding.UTF8) + "&messageId=" +
                                               RcMsgInfo.messageId + "&bureauCode=" + RcMsgInfo.branchCode
                };
                AiPopupWin.Show(Application.Current.MainWindow, popWeb, new Size(900, 650),new Thickness(0),LanguageFactory.LanguageKeys.PrepareCenter_CheckNotification, ModelStatus.OnlyCloseBtn);
            }
            else if (RcMsgInfo.messageType == EnumUtils.EnumToString(MessageTypeEnum.pushResource))
            {
                var pushResourceListView = new PushResourceListView(RcMsgInfo.messageId);
                AiPopupWin.Show(Application.Current.MainWindow, pushResourceListView, LanguageFactory.LanguageKeys.PrepareCenter_ResourceDetail, ModelStatus.OnlyCloseBtn);
            }

            SendReadReq();
        }

        /// <summary>
        /// Marks the current message as read for the logged-in account. A failed request is only
        /// logged, together with the returned message.
        /// </summary>
        private void SendReadReq()
        {
            var model = new ModifyMessageStatusReq {
                messageId = RcMsgInfo.messageId,
                userAccount = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount
            };

            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyMessageStatusReq, ModifyMessageStatusRsp>().GetJsonData(model, out var rsp, out var msg, true))
            {
                Log.Write(Log.LogType.Info, "该消息无法阅读" + msg);
            }
        }

        /// <summary>
        /// 分析消息是否有图片
        /// </summary>
        private bool AnalyseMessage(ref string icoPath, ref string content)
        {
            // Group src captures, case-insensitively, the source attribute of an img tag, quoted
            // or bare; only the first match is used.
            var reg = new System.Text.RegularExpressions.Regex(@"<img\b[^<>]*?\bsrc[\s\t\r\n]*=[\s\t\r\n]*[""']?[\s\t\r\n]*(?<src>[^\s\t\r\n""'<>]*)[^<>]*?/?[\s\t\r\n]*>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            var coll = reg.Matches(RcMsgInfo.content);

            if (coll.Count > 0)
            {
                icoPath = coll[0].Groups["src"].Value;
            }

            // Every img tag is removed, so content "A<IMG src=x.png>B" gives "AB" with icoPath
            // "x.png".
            content = System.Text.RegularExpressions.Regex.Replace(RcMsgInfo.content, @"<img[^>]+>", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return true;
        }
    }
}
