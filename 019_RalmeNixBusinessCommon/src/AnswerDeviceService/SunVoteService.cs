/*
 * Wraps a SunVote base-station SDK object in a single shared instance, created lazily under a
 * lock, that implements IAnswerDeviceService. Connecting is asynchronous: Connection or
 * TryConnectStation register callbacks and start a USB connect, and ConnectCallbackEvent later
 * stores the base id and reports the result to the saved Action<bool>. The whitelist methods share
 * _baseId and _zones, using the base id set by the connect callback. The StartAction overloads
 * fill in defaults step by step before building a parameter string for VoteStart_imp, and keypad
 * answers come back through KeyCallbackEvent tagged with the last started type. Disconnect stops
 * voting, clears the whitelist and sets _bDisConn, and the SDK disconnect itself happens later
 * inside HdParamCallbackEvent.
 */
using System;
using System.Collections.Generic;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessFramework.BaseBusiness.SunVoteImport;
using RalmeNix.BusinessFramework.Utils.SunVoteImport;
using RalmeNix.Core;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.AnswerDeviceService
{
    internal class SunVoteService : IAnswerDeviceService
    {
        /// <summary>
        /// Guards lazy creation in GetInstences so concurrent first calls build only one instance.
        /// </summary>
        private static readonly Object LockObj = new Object();
        private static SunVoteService _sunVoteService;
        /// <summary>
        /// Set by Disconnect only after the base accepts the working-mode write.
        /// HdParamCallbackEvent checks it to finish the teardown, and Connection clears it.
        /// </summary>
        private bool _bDisConn = false;

        /// <summary>
        /// Index of the highest whitelist zone written by SetWhiteList. The read, reset and
        /// disconnect loops run from 0 to this value inclusive, so 0 still means one zone.
        /// </summary>
        private int _zones = 0;

        /// <summary>
        /// Returns the shared instance, creating it on the first call inside the lock. The
        /// constructor is private, so this is the only way to get one.
        /// </summary>
        public static SunVoteService GetInstences()
        {
            lock (LockObj)
            {
                if (null == _sunVoteService)
                {
                    _sunVoteService = new SunVoteService();
                }
                return _sunVoteService;
            }
        }

        #region 初始化相关
        /// <summary>
        /// 基站id
        /// </summary>
        private int _baseId = -1;

        readonly SunVoteImportUtilsDef.ParamType parWhites = SunVoteImportUtilsDef.ParamType.BaseStation_WhiteList;      //终端白名单
        readonly SunVoteImportUtilsDef.ParamType parMonitor = SunVoteImportUtilsDef.ParamType.Keypad_MonitorEnable;         //基站监控模式
        readonly SunVoteImportUtilsDef.ParamType parWork = SunVoteImportUtilsDef.ParamType.Keypad_WorkingMode;            //基站工作模式

        SunVoteImportBase _sunVoteImport;
        /// <summary>
        /// These delegates are created once in the constructor and kept in fields, so each
        /// Set*CallBack_imp call passes the same instance to the SDK.
        /// </summary>
        SunVoteImportUtilsDef.LogEventCallBack _logCallback;
        SunVoteImportUtilsDef.ConnectEventCallBack _connCallback;          //用来初始化链接时的回调
        SunVoteImportUtilsDef.HDParamEventCallBack _hdParamCallback;

        SunVoteImportUtilsDef.VoteEventCallBack _voteCallback;       //用来回调基站所有的状态包
        SunVoteImportUtilsDef.KeyEventCallBack _keyCallback;     //用来回调键盘所有的状态包

        /// <summary>
        /// Holds the caller's connection listener. TryConnectStation sets it and
        /// ConnectCallbackEvent invokes it with the result; it stays set after use, so later
        /// connect events also reach it.
        /// </summary>
        private Action<bool> _connCallbackEvent = null;


        private SunVoteService()
        {
            _sunVoteImport = new SunVoteImportUtils32();
            // The license is registered right after the SDK object is created, before any callback
            // or connect call from this class.
            _sunVoteImport.License_imp(1, "YOUR_SUNVOTE_LICENSE_KEY");
            _connCallback = ConnectCallbackEvent;
            _hdParamCallback = HdParamCallbackEvent;
            _voteCallback = VoteCallbackEvent;
            _keyCallback = KeyCallbackEvent;
            _logCallback = LogCallbackEvent;
        }

        public void Setlog(int i)
        {
            // A value of 0 detaches the log callback and any other value attaches
            // LogCallbackEvent. Either way the value is passed on to SetLogOn_imp.
            _sunVoteImport.SetLogEventCallBack_imp(i == 0 ? null : _logCallback);
            _sunVoteImport.SetLogOn_imp(i);
        }

        private void LogCallbackEvent(string sInfo)
        {
            // SDK log lines are forwarded unchanged to messenger subscribers of
            // AnswerDeviceLogMsg.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues("AnswerDeviceLogMsg", sInfo);
        }

        
        /// <summary>
        /// 连接基站,不等待结果
        /// </summary>
        public void Connection()
        {
            // Returns at once if the base already reports a connection, so the state below is not
            // reset under a live link.
            if (IsConnection())
            {
                return;
            }
            Log.Write(Log.LogType.THINKING, "Connection");
            // The real base id arrives later in ConnectCallbackEvent, and -1 marks no base until
            // then. Clearing _bDisConn keeps a late parameter reply from tearing down the new
            // link.
            _baseId = -1;
            _zones = 0;
            _bDisConn = false;

            // Both callbacks are registered before Connect_imp so that the connect result and any
            // parameter replies are delivered.
            _sunVoteImport.SetConnectEventCallBack_imp(_connCallback);
            _sunVoteImport.SetHDParamEventCallBack_imp(_hdParamCallback);
            SunVoteImportUtilsDef.ConnectType type = SunVoteImportUtilsDef.ConnectType.conn_type_usb;
            _sunVoteImport.Connect_imp(type, "");

            
        }

        /// <summary>
        /// 尝试连接基站,带回调
        /// </summary>
        public void TryConnectStation(Action<bool> onConnectCallback)
        {
            // The listener is stored before the check so that, if a connect is started below,
            // ConnectCallbackEvent reports to it.
            _connCallbackEvent = onConnectCallback;
            if (IsConnection())
            {
                // When already connected, true is reported through DispatcherUtils and no
                // reconnect is attempted.
                DispatcherUtils.Invoke(() =>
                {
                    if (null != _connCallbackEvent)
                    {
                        _connCallbackEvent(true);
                    }
                });
                return;
            }
            Connection();
        }

        
        /// <summary>
        /// 异步获取接口的回调
        /// </summary>
        /// <param name="iBaseId"></param>
        /// <param name="iMode"></param>
        /// <param name="sInfo"></param>
        private void ConnectCallbackEvent(int iBaseId, SunVoteImportUtilsDef.ConnectType iMode, string sInfo)
        {
            string s = "答题器ConnectCallback,iBaseId:" + iBaseId + ",imode:" + iMode + ",sInfo:" + sInfo;
            var messanger=CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.NotifyColleagues("AnswerDeviceLogMsg", s + "\n");
            // The connection result also goes to messenger subscribers as an AnswerDeviceMessager,
            // with the mode and base id as strings.
            var ackMsgInfo = new AnswerDeviceMessager { cbMsg = sInfo, cbType = iMode + "", DeviceId = iBaseId + "" };
            messanger.NotifyColleagues("AnswerDeviceConnMsg", ackMsgInfo);

            Log.Write(Log.LogType.THINKING, s);

            // The base id is stored whatever the outcome. For example, sInfo "2" gives isConn
            // false but _baseId still takes iBaseId, and any other sInfo counts as success.
            _baseId = iBaseId;
            bool isConn = !sInfo.Equals("2");//true：成功//false：失败
            DispatcherUtils.Invoke(() =>
            {
                if (null != _connCallbackEvent)
                {
                    _connCallbackEvent(isConn);
                }
            });
        }
        
        public bool IsConnection()
        {
            // Only an SDK return value of exactly 1 counts as connected.
            return 1 == _sunVoteImport.CheckBaseConnection_imp();
        }

        /// <summary>
        /// 设置白名单
        /// </summary>
        /// <param name="snList"></param>
        /// <returns></returns>
        public bool SetWhiteList(List<string> snList)
        {
            // A null or empty list writes nothing and returns false, leaving the previous zone
            // count in place.
            if (null == snList || snList.Count <= 0)
            {
                return false;
            }
            Log.Write(Log.LogType.THINKING, "SetWhiteList");
            _sunVoteImport.SetHDParamEventCallBack_imp(_hdParamCallback);
            // Monitor mode is written first, and if the base rejects it the whitelist is not
            // touched.
            if (1 != _sunVoteImport.WriteHDParam_imp(_baseId, parMonitor, "1"))//监控模式写1
            {
                return false;
            }
            _zones = 0;
            string str = _zones + ":";
            // Serial numbers are sent in zones of ten as "zone:sn,sn,...". With 25 entries, index
            // 10 flushes "0:" plus entries 0-9 and index 20 flushes "1:" plus entries 10-19. The
            // loop ends holding "2:" plus entries 20-24, and _zones ends at 2.
            for (int i = 0; i < snList.Count; i++)
            {
                if (i / 10 == _zones)
                {
                    str += snList[i] + ",";
                }
                else
                {
                    str = str.Substring(0, str.Length - 1);//去掉字符串最后一个','号
                    // The results of these intermediate zone writes are ignored; only the final
                    // write decides the return value.
                    _sunVoteImport.WriteHDParam_imp(_baseId, parWhites, str);
                    Log.Write(Log.LogType.THINKING, "SetWhiteList###" + str);
                    str = ++_zones + ":" + snList[i] + ",";
                }
            }
            // Because the list is non-empty, the last zone is always still pending after the loop,
            // so it is trimmed and written here.
            str = str.Substring(0, str.Length - 1);//去掉字符串最后一个','号
            bool bRet = 1 == _sunVoteImport.WriteHDParam_imp(_baseId, parWhites, str);
            Log.Write(Log.LogType.THINKING, "SetWhiteList###" + str);
            return bRet;
        }

        public void GetWhiteList()
        {
            // Requests each zone from 0 to _zones. The replies are not returned here; they arrive
            // through the parameter callback, which only logs them.
            for (int i = 0; i <= _zones; i++)
            {
                string str = i + "";
                _sunVoteImport.ReadHDParam2_imp(_baseId, parWhites, str);
            }
        }

        public void ResetWhiteList()
        {
            for (int i = 0; i <= _zones; i++)
            {
                // Writes "zone:0" to each zone known from the last SetWhiteList, for example
                // "0:0", "1:0" and "2:0" when _zones is 2. The results are ignored and _zones is
                // kept.
                string str = i + ":0";
                _sunVoteImport.WriteHDParam_imp(_baseId, parWhites, str);
            }
        }

        /// <summary>
        /// 异步获取基站参数的回调
        /// </summary>
        /// <param name="iBaseId"></param>
        /// <param name="iMode"></param>
        /// <param name="sInfo"></param>
        private void HdParamCallbackEvent(int iBaseId, SunVoteImportUtilsDef.ParamType iMode, string sInfo)
        {
            string s = "答题器基站参数回调,iBaseId:" + iBaseId + ",imode:" + iMode + ",sInfo:" + sInfo;
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues("AnswerDeviceLogMsg", s + "\n");
            Log.Write(Log.LogType.THINKING, s);
            // Every parameter reply is logged, but only one that arrives after a successful
            // Disconnect completes the teardown.
            if (!_bDisConn)
            {
                return;
            }
            // The flag is cleared before anything else so that the teardown runs once.
            _bDisConn = false;
            //设置默认回调函数为空
            _sunVoteImport.SetConnectEventCallBack_imp(null);
            _sunVoteImport.SetHDParamEventCallBack_imp(null);
            _sunVoteImport.SetVoteEventCallBack_imp(null);
            _sunVoteImport.SetKeyEventCallBack_imp(null);
            _sunVoteImport.Disconnect_imp(_baseId);
            _baseId = -1;
        }

        #endregion

        #region 开始业务与停止业务
        /// <summary>
        /// Holds the last type passed to StartAction. It is kept after StopAction, tags incoming
        /// keypad answers, and is returned by GetActionCommand.
        /// </summary>
        private CommandType _at = CommandType.Default;//保存上次操作类型

        #region 扩展方法
        /// <summary>
        /// 发送开始指令
        /// </summary>
        /// <param name="at"></param>
        /// <returns></returns>
        public bool StartAction(CommandType at)
        {
            // QUESTION_SINGLE defaults to numeric answers and every other type defaults to
            // letters.
            if (CommandType.QUESTION_SINGLE == at)
            {
                return StartAction(at, true);
            }
            else
            {
                return StartAction(at, false);
            }
        }



        /// <summary>
        /// 发送开始命令的回调
        /// </summary>
        /// <param name="at"></param>
        /// <param name="answerIsNum">答案是数字方式,false时是标示是字母方式</param>
        /// <returns></returns>
        public bool StartAction(CommandType at, bool answerIsNum)
        {
            // Only Question_M_Choice defaults to multi-select; every other type is treated as
            // single-select.
            if (CommandType.Question_M_Choice == at)
            {
                return StartAction(at, answerIsNum, false);
            }
            else
            {
                return StartAction(at, answerIsNum, true);
            }
        }

        /// <summary>
        /// 发送开始命令的回调
        /// </summary>
        /// <param name="at"></param>
        /// <param name="answerIsNum">答案是数字方式,false时是标示是字母方式</param>
        /// <param name="bIsSingleVote">是否单选:true单选,false多选</param>
        /// <returns></returns>
        public bool StartAction(CommandType at, bool answerIsNum, bool bIsSingleVote)
        {
            // Single and multi choice default to 4 items, and every other type defaults to 2.
            int itemCount = ((CommandType.Question_S_Choice == at || CommandType.Question_M_Choice == at) ? 4 : 2);
            return StartAction(at, answerIsNum, bIsSingleVote, itemCount);
        }

        public bool StartAction(CommandType at, bool answerIsNum, bool bIsSingleVote, int itemCount)
        {
            // Re-submission is off for QUESTION_SINGLE and RaiseHand and on for every other type.
            bool resubmit = (CommandType.QUESTION_SINGLE == at || CommandType.RaiseHand == at) ? false : true;
            return StartAction(at, answerIsNum, bIsSingleVote, itemCount, resubmit);
        }
        public bool StartAction(CommandType at, bool answerIsNum, bool bIsSingleVote, int itemCount, bool reSubmit)
        {
            // These three types allow one pick. Other types may pick up to itemCount, which
            // StartQuestion caps.
            if (CommandType.QUESTION_SINGLE == at || CommandType.Question_TrueFalse == at || CommandType.Question_S_Choice == at)
            {
                return StartAction(at, answerIsNum, bIsSingleVote, itemCount, 1, reSubmit);
            }
            else
            {
                return StartAction(at, answerIsNum, bIsSingleVote, itemCount, itemCount, reSubmit);
            }
        }

        /// <summary>
        /// Worked example through the chain: Question_M_Choice gives letters, multi-select,
        /// itemCount 4, reSubmit true and pickItems 4, so it sends "1,1,0,0,4,4". QUESTION_SINGLE
        /// gives numeric, single-select, itemCount 2 and pickItems 1, which goes through StartVote
        /// and sends "2,0,0,0,2,1".
        /// </summary>
        public bool StartAction(CommandType at, bool answerIsNum, bool bIsSingleVote, int itemCount, int pickItems, bool reSubmit)
        {
            if (at == CommandType.Default)
            {
                return false;
            }
            Log.Write(Log.LogType.THINKING, "开始action:" + at);
            // _at is recorded and both answer callbacks are attached before the start command, so
            // _at stays set even if the start fails. Only an unhandled type resets it to Default.
            _at = at;
            _sunVoteImport.SetKeyEventCallBack_imp(_keyCallback);
            _sunVoteImport.SetVoteEventCallBack_imp(_voteCallback);
            switch (at)
            {
                case CommandType.Signin:           //签到
                    return StartSignin();
                case CommandType.QUESTION_SINGLE:           //投票
                    return StartVote(bIsSingleVote, itemCount, pickItems);
                case CommandType.Question_TrueFalse:                 //判断
                    return StartQuestion(QuestionType.QuestionType_TrueFalse, answerIsNum, itemCount, 1, reSubmit);
                case CommandType.Question_S_Choice:            //单选
                    return StartQuestion(QuestionType.QuestionType_S_Choice, answerIsNum, itemCount, 1, reSubmit);
                case CommandType.Question_M_Choice:           //多选
                    return StartQuestion(QuestionType.QuestionType_M_Choice, answerIsNum, itemCount, pickItems, reSubmit);
                case CommandType.RaiseHand:                    //举手
                    return StartRaiseHand();
                default : 
                    _at = CommandType.Default;
                    return false;
            }
        }
        #endregion
        /// <summary>
        /// 投票界面回调
        /// </summary>
        /// <param name="iBaseId"></param>
        /// <param name="iMode"></param>
        /// <param name="sInfo"></param>
        private void VoteCallbackEvent(int iBaseId, SunVoteImportUtilsDef.VoteType iMode, string sInfo)
        {
            string s = "基站业务回调,iBaseId:" + iBaseId + ",imode:" + iMode + ",sInfo:" + sInfo;
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues("AnswerDeviceLogMsg", s + "\n");
            Log.Write(Log.LogType.THINKING, s);
        }
        /// <summary>
        /// 键盘返回答案
        /// </summary>
        /// <param name="iBaseId"></param>
        /// <param name="keyId"></param>
        /// <param name="keyRetType"></param>
        /// <param name="time"></param>
        /// <param name="sInfo"></param>
        private void KeyCallbackEvent(int iBaseId, int keyId, string keySn, SunVoteImportUtilsDef.KeypadResultType keyRetType, float time, string sInfo)
        {
            string s = "键盘报告状态,keyId:" + keySn + ",keyResType:" + keyRetType + ",time:" + time;
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues("AnswerDeviceLogMsg", s + "\n");
            Log.Write(Log.LogType.THINKING, s);
            var messanger=CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Only KeyResult_info reports carry an answer and are forwarded as AnswerDeviceMsg;
            // other result types are only logged.
            if (keyRetType == SunVoteImportUtilsDef.KeypadResultType.KeyResult_info)
            {
                //回调函数
                var ackMsgInfo = new AnswerDeviceMessager
                {
                    At=_at,
                    DeviceId = keySn,
                    AnswerInfo = sInfo,//像这样的EBCAD,字符串长度由答案题项数决定
                    AnswerTime = time
                };
                messanger.NotifyColleagues("AnswerDeviceMsg", ackMsgInfo);
            }
        }
        #region StartActionDefine
        private bool StartSignin()
        {
            return 1 == _sunVoteImport.VoteStart_imp(SunVoteImportUtilsDef.VoteType.VoteType_Signin, "1");
        }
        private bool StartRaiseHand()
        {
            return 1 == _sunVoteImport.VoteStart_imp(SunVoteImportUtilsDef.VoteType.VT_RaiseHand, "0");
        }

        /// <summary>
        /// A vote is sent as a numeric choice question. StartQuestion is called without reSubmit,
        /// so that flag defaults to false.
        /// </summary>
        private bool StartVote(bool bIsSingleVote, int itemCount, int pickItems)
        {
            QuestionType qt = bIsSingleVote ? QuestionType.QuestionType_S_Choice : QuestionType.QuestionType_M_Choice;
            return StartQuestion(qt, true, itemCount, bIsSingleVote ? 1 : pickItems);
        }

        private enum QuestionType
        {
            QuestionType_TrueFalse = 1,
            QuestionType_S_Choice = 2,
            /// <summary>
            /// QuestionType_M_Choice takes the implicit value 3.
            /// </summary>
            QuestionType_M_Choice
        }


        /// <summary>
        /// Builds a comma-separated parameter string for VoteStart_imp. True/false uses three
        /// fields; the choice types use six: input mode, resubmit flag, two zero fields, item count
        /// and number of picks.
        /// </summary>
        private bool StartQuestion(QuestionType qt, bool answerIsNum, int itemCount, int pickItems, bool reSubmit = false)
        {
            SunVoteImportUtilsDef.VoteType vt;
            string strPara;
            switch (qt)
            {
                case QuestionType.QuestionType_TrueFalse:
                    vt = SunVoteImportUtilsDef.VoteType.VoteType_TrueFalse;
                    //1为数字方式答题,0为字母方式
                    strPara = (true ? "1" : "0");
                    //1可重复提交覆盖结果,0则屏蔽后续答案
                    strPara += (reSubmit ? ",1" : ",0");
                    strPara += ",0";
                    break;
                case QuestionType.QuestionType_S_Choice:
                    vt = SunVoteImportUtilsDef.VoteType.VoteType_Choice;
                    //1字母2数字方式答题
                    strPara = (answerIsNum ? "2" : "1");
                    strPara += (reSubmit ? ",1" : ",0");
                    strPara += ",0,0";
                    strPara += "," + itemCount + ",1"; //选项数,默认为1
                    break;
                case QuestionType.QuestionType_M_Choice:
                    vt = SunVoteImportUtilsDef.VoteType.VoteType_Choice;
                    //1字母2数字方式答题
                    strPara = (answerIsNum ? "2" : "1");
                    strPara += (reSubmit ? ",1" : ",0");
                    strPara += ",0,0";
                    strPara += "," + itemCount + ",";//选项数
                    // Picks are capped at the item count, so itemCount 4 with pickItems 6 sends 4.
                    strPara += (pickItems > itemCount ? itemCount : pickItems);//满足条件的选项个数
                    break;
                default:
                    return false;
            }
            return (_sunVoteImport.VoteStart_imp(vt, strPara) == 1);
        }





        #endregion


        /// <summary>
        /// 发送停止指令
        /// </summary>
        /// <param name="at"></param>
        /// <param name="bPowerOff"></param>
        public bool StopAction(CommandType at, bool bPowerOff = false)
        {
            // A stop for any type other than the last started one is refused without calling the
            // SDK.
            if (at != _at)
            {
                return false;
            }
            Log.Write(Log.LogType.THINKING, "StopAction");
            
            // The answer callbacks are detached before VoteStop_imp so that no answers are
            // forwarded after the stop.
            _sunVoteImport.SetVoteEventCallBack_imp(null);
            _sunVoteImport.SetKeyEventCallBack_imp(null);

            var bRet = (1 == _sunVoteImport.VoteStop_imp());
            // Without bPowerOff the stop result is returned. With it, that result is dropped and
            // the working-mode write decides the return value.
            if (!bPowerOff)
            {
                return bRet;
            }
            return (1 == _sunVoteImport.WriteHDParam_imp(0, parWork, null));
        }

        public CommandType GetActionCommand()
        {
            return _at;
        }
        #endregion



        /// <summary>
        /// 断开基站的连接,断开任何设备时都调用些方法
        /// </summary>
        public bool Disconnect()
        {
            // Not being connected counts as already disconnected.
            if (!IsConnection())
            {
                return true;
            }
            Log.Write(Log.LogType.THINKING, "Disconnect");
            //结束所有当前答题
            if (1 != _sunVoteImport.VoteStop_imp())
            {
                // If the stop is rejected, nothing else changes and the link stays up.
                return false;
            }
            //答题 结束后清空白名单
            for (int i = 0; i <= _zones; i++)
            {
                string str = i + ":0";
                _sunVoteImport.WriteHDParam_imp(_baseId, parWhites, str);
            }
            //回复工作模式，终端关机
            var bRet = (1 == _sunVoteImport.WriteHDParam_imp(0, parWork, null));
            if (bRet)
            {
                _bDisConn = true;       //只有基站回复成功时我们才终结链接
            }
            // True here only means the teardown was requested. The link itself closes in
            // HdParamCallbackEvent when the base next reports a parameter.
            return bRet;
        }
    }
}
