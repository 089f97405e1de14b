/*
 * Backs a seat grid for one class. OnLoad picks the class id from the teacher context, scales
 * sizes to the screen, fetches the roster with seat positions, and starts device sign-in when the
 * base station is connected. SeatTable holds one groupInfo per column, each with a fixed number of
 * row slots, and empty slots hold placeholder students with StationConnectState 3. If no student
 * has a seat, AutoSetTable lays the class out by name and submits that arrangement. Sign-in
 * messages, subscribed in the constructor and unsubscribed in Dispose, mark the matching seat and
 * move one student from the offline count to the online count.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Topic.ArrangeStudentSeats;
using RalmeNix.JsonModel.Topic.GetClassStudents;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Utils;
using static RalmeNix.Utils.ScreenUtils;
using MelroRex.LaunchUtils;
using RalmeNix.TeacherCenter.Helper;
using RalmeNix.TeacherCenter.ViewModel;
using AddinService.Enum;
using AddinService.Interface.BusinessFramework;

#endregion

namespace RalmeNix.TeacherCenter.ViewModel.ToolImpls
{
    public class FirstCharModel : RalmeNix.LaunchMVVM.Model.ModelBase
    {    
        public string FirstChar { get; set; }
        public bool IsEnable { get; set; }
    }

    /// <summary>
    /// 学生座位上台ViewModel
    /// </summary>
    public class StudentSiteViewModel : ViewModelBase
    {

        #region 成员

        /// <summary>
        /// Grid size set by GetSeatTable or AutoSetTable and read by SubmitStudentTable to size its
        /// arrays; SeatTable has totalcolumn groups of totalrow slots each.
        /// </summary>
        private int totalcolumn = 0; // 总列数
        private int totalrow = 0; // 总行个数
        /// <summary>
        /// Class whose roster is loaded and whose seats are submitted; OnLoad sets it before
        /// GetSeatTable runs.
        /// </summary>
        private string _currentClassId = string.Empty;    
        /// <summary>
        /// CalSeatSize divides the current screen resolution by these to get its scale factors.
        /// </summary>
        private const int BaseScreenWidth = 1024;//基准宽度
        private const int BaseScreenHeight = 768;//基准高度，根据分辨率调整上台按钮的宽高和基站状态的宽高以及班级列表的宽度
        #endregion

        #region 成员属性

        private ObservableCollection<groupInfo> _seatTable;
        public ObservableCollection<groupInfo> SeatTable
        {
            // Created on first read, so callers can Clear and Add without a null check;
            // GetSeatTable and AutoSetTable only change the collection in place and never use the
            // setter.
            get { return _seatTable ?? (_seatTable = new ObservableCollection<groupInfo>()); }
            set
            {
                _seatTable = value;
                RaisePropertyChanged("SeatTable");
            }
        }

        #endregion

        #region 构造

        /// <summary>
        /// 构造
        /// </summary>
        public StudentSiteViewModel()
        {
            RegisterMsg();
        }

        #endregion

        #region 属性

        /// <summary>
        /// 基站是否连接
        /// </summary>
        public bool IsConnectStation
        {
            get { return GetValue<bool>("IsConnectStation"); }
            set { SetValue("IsConnectStation", value); }
        } //是否连接答题器发射台等其它设备，能够答题结果

        /// <summary>
        /// 当前上台答题器个数
        /// </summary>
        public int OnlineCount
        {
            get { return GetValue<int>("OnlineCount"); }
            set { SetValue("OnlineCount", value); }
        }
        
        /// <summary>
        /// 未携带答题器的个数
        /// </summary>
        public int OfflineCount
        {
            get { return GetValue<int>("OfflineCount"); }
            set { SetValue("OfflineCount", value); }
        }

        /// <summary>
        /// 上台连接状态
        /// </summary>
        public string ConnectStateTip
        {
            get { return GetValue<string>("ConnectStateTip"); }
            set { SetValue("ConnectStateTip", value); }
        }

        /// <summary>
        /// 屏幕宽度
        /// </summary>
        public int PlatformWidth
        {
            get { return GetValue<int>("PlatformWidth"); }
            set { SetValue("PlatformWidth", value); }
        }

        /// <summary>
        /// 屏幕高度
        /// </summary>
        public int PlatformHeight
        {
            get { return GetValue<int>("PlatformHeight"); }
            set { SetValue("PlatformHeight", value); }
        }

        /// <summary>
        /// 座位状态宽
        /// </summary>
        public int SeatWidth
        {
            get { return GetValue<int>("SeatWidth"); }
            set { SetValue("SeatWidth", value); }
        }

        /// <summary>
        /// 座位状态高
        /// </summary>
        public int SeatHeight
        {
            get { return GetValue<int>("SeatHeight"); }
            set { SetValue("SeatHeight", value); }
        }

        #endregion

        #region 命令

        private ICommand _linkStationCommand;

        /// <summary>
        /// 链接基站
        /// </summary>
        public ICommand LinkStationCommand
        {
            // Created once on first access and reused afterwards.
            get { return _linkStationCommand ?? (_linkStationCommand = new RelayCommand(LinkStationCommand_Execute)); }
        }
  
        
        private void LinkStationCommand_Execute()
        {
            TryConnectStation();
        }

        #endregion

        #region 方法

        /// <summary>
        /// 尝试连接基站
        /// </summary>
        private void TryConnectStation()
        {
            var service = BusinessFactory.GetInstance().GetAnswerDeviceService();
            var businessService = BusinessFactory.GetInstance().GetAnswerDeviceBusinessService();
            // When already connected, sign-in is stopped and started again. Otherwise one
            // connection attempt is made, IsConnectStation records whether it succeeded, and a
            // popup reports failure; this path does not start sign-in.
            if (service.IsConnection())
            {
                IsConnectStation = true;
                service.StopAction(CommandType.Signin, false);
                service.StartAction(CommandType.Signin);
                return;
            }
            service.Connection();
            IsConnectStation = service.IsConnection();
            if (!IsConnectStation)
            {
                MsgBoxService.ShowPopupTopCenterMsg("连接基站失败");
            }
        }
        
        /// <summary>
        /// 更新基站连接状态
        /// </summary>
        private void UpdateConnectState()
        {
            // The localized template gets OnlineCount and OfflineCount as its first and second
            // format arguments, so this must run again after either count changes.
            string strConnectState = LanguageFactory.GetStringByKey("GlobalLanguage_StationConnectState");
            ConnectStateTip = string.Format(strConnectState, OnlineCount, OfflineCount);
        }

        /// <summary>
        /// Sorts students by userName and lays them out in a grid close to a square, then submits
        /// it. Example: 5 students give nCount 3, and 3*2 ≥ 5 makes nRowCount 2, while 2*2 &lt; 5
        /// keeps nColumnCount at 3. 7 students stay 3 by 3, and 4 students give 2 by 2.
        /// GetSeatTable only calls this with a non-empty list.
        /// </summary>
        private void AutoSetTable(List<studentInfo> studentInfoList)
        {
            if (studentInfoList == null)
            {
                return;
            }

            //先按学生姓名排序
            studentInfoList.Sort((x, y) => string.CompareOrdinal(x.userName, y.userName));

            SeatTable.Clear();
            int nStuCount = studentInfoList.Count;
            int nCount = (int)Math.Ceiling(Math.Sqrt(nStuCount));
            int nColumnCount = nCount; //列数
            int nRowCount = nCount;    //行数        
            if (nCount * (nCount - 1) >= nStuCount)
                nRowCount = nCount - 1;
            if ((nCount - 1) * (nCount - 1) >= nStuCount)
            {
                nColumnCount = nCount - 1;
                nRowCount = nCount - 1;
            }
            // nRowCount is capped at 10 and the other dimension grows instead. For 121 students,
            // nCount is 11 and 11*10 < 121 leaves nRowCount at 11, so it becomes 10 and
            // nColumnCount becomes 121/10 + 1 = 13.
            if (nRowCount > 10)
            {
                nRowCount = 10;
                nColumnCount = nStuCount / 10 + (nStuCount % 10 == 0 ? 0 : 1);
            }

            //生成SeatTable
            totalrow = nColumnCount;//totalrow是行数
            totalcolumn = nRowCount;//totalcolumn是列数
            for (int j = 0; j < totalcolumn; j++)
            {
                ObservableCollection<studentInfo> list = new ObservableCollection<studentInfo>();
                for (int z = 0; z < totalrow; z++)
                {
                    // Placeholder for an empty seat; state 3 sets it apart from real students,
                    // whose states are 0, 1 or 2.
                    list.Add(new studentInfo
                    {
                        studentId = string.Empty,
                        studentName = string.Empty,
                        StationConnectState = 3
                    });
                }

                groupInfo gi = new groupInfo();
                gi.groupNo = j.ToString();
                gi.studentInfoList = list;
                SeatTable.Add(gi);
            }

            //排座学生并赋值给对应的位置
            for (int i = 0; i < studentInfoList.Count; i++)
            {
                // Student i gets columnNum i % nRowCount + 1 and rowNum i / nRowCount + 1, both
                // counted from 1. With nRowCount 2, student 3 gets columnNum 2 and rowNum 2.
                // Placement then uses the student's column and row properties, and a student whose
                // group or slot does not exist is left unplaced.
                var student = studentInfoList[i];
                student.columnNum = i%nRowCount + 1;//从1开始计数
                student.rowNum = i / nRowCount + 1;//从1开始计数

                var group = SeatTable.FirstOrDefault(g => g.groupNo == student.column.ToString());
                if (group == null)
                {
                    continue;
                }
                if (group.studentInfoList.Count <= student.row)
                {
                    continue;
                }

                group.studentInfoList[student.row] = student;
            }

            //重排座位
            try
            {
                // Any exception from building or sending the request is logged and swallowed, so
                // the grid built here stays on screen either way.
                SubmitStudentTable();
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex, "排座异常");
            }
        }

        private void SubmitStudentTable()
        {
            // Indexed [slot, group]: group i and slot j land at seatIds[j, i]. The request
            // therefore carries totalrow outer lists, each holding one id per group.
            string[,] seatIds = new string[totalrow, totalcolumn];
            for (int i = 0; i < SeatTable.Count; i++)
            {
                var group = SeatTable[i];
                for (int j = 0; j < group.studentInfoList.Count; j++)
                {
                    var student = group.studentInfoList[j];
                    if (student != null)
                    {
                        // The slot's userId is copied, and a null slot gives null.
                        seatIds[j, i] = (student).userId;
                    }
                    else
                    {
                        seatIds[j, i] = null;
                    }
                }
            }

            List<List<string>> studentIdList = new List<List<string>>(totalrow);//与上方的对应
            for (int i = 0; i < totalrow; i++)
            {
                List<string> singleList = new List<string>(totalcolumn);
                for (int j = 0; j < totalcolumn; j++)
                {
                    // An empty or null id is sent as null, which keeps every inner list at
                    // totalcolumn entries.
                    if (!string.IsNullOrEmpty(seatIds[i, j]))
                    {
                        singleList.Add(seatIds[i, j]);
                    }
                    else
                    {
                        singleList.Add(null);
                    }
                }
                studentIdList.Add(singleList);
            }
            var arrangeStudentSeatsReq = new ArrangeStudentSeatsReq
            {
                classId = _currentClassId,
                studentIds = studentIdList,
            };
            // The request is sent with a callback, and a failure is only logged; the grid is
            // neither reverted nor retried.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ArrangeStudentSeatsReq, ArrangeStudentSeatsResp>().GetJsonData(arrangeStudentSeatsReq, (result, resp, ex) =>
            {
                if (!result)
                {
                    Log.Write(Log.LogType.Info, "重新排座失败");
                }
            }, true);
        }
        
        private void GetSeatTable()
        {
            // Cleared first, so on either early return below the screen shows an empty grid while
            // the online and offline counts keep their old values.
            SeatTable.Clear();          

            GetClassStudentsResp resp;
            GetClassStudentsReq req = new GetClassStudentsReq();
            req.classId = _currentClassId;
            string msg;
            // Synchronous request; on failure the service's message is logged and the grid stays
            // empty.
            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetClassStudentsReq, GetClassStudentsResp>().GetJsonData(req, out resp, out msg, true))
            {
                Log.Write(Log.LogType.Info, msg, "获取学生座位表失败");
                return;
            }

            if (CollectionUtils.IsEmpty(resp.studentInfoList))
            {
                Log.Write(Log.LogType.Info, "班级无学生", "获取学生座位表失败");
                return;
            }

            foreach (var studentInfo in resp.studentInfoList)
            {
                // Each student gets a connection state before placement: 0 when a device id is
                // found and 2 when none is. Only students with a device id can later be matched by
                // a sign-in message.
                string deviceId = BusinessFactory.GetInstance().GetAnswerDeviceBusinessService().GetDeviceIdByStudentId(studentInfo.userId);//使用学生答题器查询，而不是使用dock本身的id进行查找
                if (!string.IsNullOrEmpty(deviceId))
                {
                    studentInfo.DeviceId = deviceId;
                    studentInfo.StationConnectState = 0;//默认离线
                }
                else
                {
                    studentInfo.StationConnectState = 2; // 离线
                }
            }

            int nNull = 0;
            // Grid dimensions come from the response; SeatTable gets totalColumn groups numbered
            // from "0", each with totalRow placeholder slots.
            totalrow = resp.totalRow;//行数
            totalcolumn = resp.totalColumn;//列数
            for (int j = 0; j < totalcolumn; j++)
            {
                ObservableCollection<studentInfo> list = new ObservableCollection<studentInfo>();
                for (int z = 0; z < totalrow; z++)
                {
                    list.Add(new studentInfo()
                                 {
                                     studentId = string.Empty,
                                     studentName = string.Empty,
                                     StationConnectState = 3
                                 });
                }

                groupInfo gi = new groupInfo();
                gi.groupNo = j.ToString();
                gi.studentInfoList = list;
                SeatTable.Add(gi);
            }
            foreach (studentInfo studentInfo in resp.studentInfoList)
            {
                // A student with a non-negative row and column replaces the placeholder in that
                // group and slot, and positions outside the grid are skipped without being
                // counted. A negative row or column counts the student as unseated.
                if (studentInfo.row >= 0 && studentInfo.column >= 0)
                {
                    var group = SeatTable.FirstOrDefault(g => g.groupNo == studentInfo.column.ToString());
                    if (group == null)
                    {
                        continue;
                    }
                    if (group.studentInfoList.Count <= studentInfo.row)
                    {
                        continue;
                    }

                    group.studentInfoList[studentInfo.row] = studentInfo;
                }
                else
                    ++nNull;
            }
            // The class is laid out automatically only when every student is unseated; a roster
            // with even one seated student keeps its partial layout.
            if (nNull == resp.studentInfoList.Count)
            {
                AutoSetTable(resp.studentInfoList);
            }

            //更新基站连接状态
            OnlineCount = 0;
            OfflineCount = resp.studentInfoList.Count;
        }
        
        #endregion

        #region 消息处理

        /// <summary>
        /// 答题器签到消息处理
        /// </summary>        
        private void OnStudentSignin(AnswerDeviceMessager obj)
        {            
            // Only sign-in messages that carry a device id are handled.
            if (obj == null || string.IsNullOrEmpty(obj.DeviceId))
            {
                return;
            }
            if (obj.At != CommandType.Signin)
            {
                return;
            }
            string deviceId = obj.DeviceId;
            int indexGroup = 0;
            int indexStudent = 0;
            bool isfind = false;
            studentInfo stuTemp = null;
            // Takes the first seat, scanning groups in order, whose DeviceId equals the message's
            // id, and saves its group and slot indexes for the update below.
            for (int i = 0; i < SeatTable.Count; i++)
            {
                var stu = SeatTable[i].studentInfoList.FirstOrDefault(s => !string.IsNullOrEmpty(s.DeviceId) && s.DeviceId.Equals(deviceId));
                if (stu != null)
                {
                    //这个对象不能直接在线程里面new，否则报错
                    stuTemp = JsonConvertUtils.CopyObject(stu);
                    // The copy, not the seat object, is marked online; it replaces that slot in
                    // the collection, and setting an ObservableCollection item raises a replace
                    // notification.
                    stuTemp.StationConnectState = 1;
                    indexGroup = i;
                    indexStudent = SeatTable[i].studentInfoList.IndexOf(stu);
                    isfind = true;
                    break;
                }
            }
            if (isfind)
            {
                bool bSigned = false;
                // A seat already marked isChecked is left alone, and bSigned tells the code after
                // Invoke not to count it again, so repeated sign-ins from one device change the
                // counts once.
                DispatcherUtils.Invoke(() =>
                {
                    if (SeatTable[indexGroup].studentInfoList[indexStudent].isChecked)
                    {
                        bSigned = true;
                        return;
                    }
                    SeatTable[indexGroup].studentInfoList[indexStudent] = stuTemp;
                    SeatTable[indexGroup].studentInfoList[indexStudent].isChecked = true;
                });
                if (!bSigned)
                {
                    // One student moves from offline to online, and the tip text is then rebuilt
                    // from the new counts.
                    OnlineCount++;
                    OfflineCount--;
                }
                UpdateConnectState();
            }
        }

        #endregion

        #region 消息注册

        /// <summary>
        /// 注册消息
        /// </summary>
        private void RegisterMsg()
        {
            // Subscribes with this instance as the recipient, the same instance Dispose passes
            // when unsubscribing.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<AnswerDeviceMessager>("AnswerDeviceMsg", OnStudentSignin, this);
        }

        /// <summary>
        /// 反注册消息
        /// </summary>
        private void UnRegisterMeg()
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister("AnswerDeviceMsg", this);
        }

        #endregion

        #region 辅助方法

        /// <summary>
        /// 根据屏幕分辨率计算各项尺寸
        /// </summary>
        private void CalSeatSize()
        {
            // Scale factors relative to 1024x768. At 1920x1080 they are 1.875 and 1.40625, which
            // after truncation give PlatformWidth 300, PlatformHeight 63, SeatWidth 157 and
            // SeatHeight 42.
            double nWidthTemp = ScreenResolution.Width / (double)BaseScreenWidth;
            double nHeightTemp = ScreenResolution.Height / (double)BaseScreenHeight;
            PlatformWidth = (int)(160 * nWidthTemp);
            PlatformHeight = (int)(45 * nHeightTemp);
            SeatWidth = (int)(84 * nWidthTemp);
            SeatHeight = (int)(30 * nHeightTemp);
        }

        #endregion

        #region 加载

        /// <summary>
        /// 加载
        /// </summary>
        public void OnLoad()
        {            
            var service = BusinessFactory.GetInstance().GetAnswerDeviceService();
            // Only reads the connection state here; LinkStationCommand is what tries to connect.
            IsConnectStation = service.IsConnection();
           
            _currentClassId = string.Empty;
            // Touch mode uses the preview class id, and any other mode takes classId from VncInfo.
            if (TeacherCenterBootstrapper.TeacherContext.TeachModel == TeachModel.Touch)
            {
                _currentClassId = TeacherCenterBootstrapper.TeacherContext.PreviewClassId;
            }
            else
            {
                _currentClassId = TeacherCenterBootstrapper.TeacherContext.VncInfo.classId;
            }

            // Order matters: GetSeatTable sets the online and offline counts that
            // UpdateConnectState formats into the tip.
            CalSeatSize();
            GetSeatTable();
            UpdateConnectState();

            //自动开启继续签到
            if (IsConnectStation)
            {
                BusinessFactory.GetInstance().GetAnswerDeviceService()
                    .StartAction(CommandType.Signin);
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {                       
            // Stops sign-in on the device service and removes the subscription made in the
            // constructor before the base cleanup runs.
            BusinessFactory.GetInstance().GetAnswerDeviceService().StopAction(CommandType.Signin, false);
            UnRegisterMeg();
            base.Dispose();
        }

        #endregion
    }
}
