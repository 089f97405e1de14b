/*
 * Keeps a map from each student's id to the id of the answering device bound to that student, and
 * drives the SunVoteService connection and device whitelist from that map. StartClass clears the
 * map, connects if needed and loads the class's bindings from the server. The lookups then read
 * the map, ResetWriteList pushes its device ids back as the whitelist, and FinishClass clears it
 * and disconnects. The map is the only state and lives in a single shared instance.
 */
using System.Collections.Generic;
using System.Linq;
using AddinService.Interface.BusinessFramework;
using RalmeNix.JsonModel.Teach.GetAnsweringDeviceEquipment;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.AnswerDeviceService
{
    class AnswerDeviceBusinessService:IAnswerDeviceBusinessService
    {
        #region singleton
        /// <summary>
        /// Created lazily by GetInstance on its first call and reused after that; the constructor
        /// is private.
        /// </summary>
        private static AnswerDeviceBusinessService _instance;
        /// <summary>
        /// Despite the name, the key is the student user id and the value is the bound device id;
        /// the first device seen for a student is the one kept.
        /// </summary>
        private readonly Dictionary<string, string> dicDeviceToStudent;

        public static AnswerDeviceBusinessService GetInstance()
        {
            return _instance ?? (_instance = new AnswerDeviceBusinessService());
        }
        #endregion
        #region constructor
        private AnswerDeviceBusinessService()
        {
            dicDeviceToStudent = new Dictionary<string, string>();
        }

        #endregion
        #region func
        /// <summary>
        /// Requests the class's student-device bindings and adds each entry with a non-empty device
        /// id to the map and to a new whitelist. It then replaces the SunVote whitelist and stops
        /// the current action command. It returns early, leaving the map untouched, on an empty
        /// class id, a failed request or a null response list.
        /// </summary>
        private void WriteStudentList(string classId)
        {
            if (string.IsNullOrEmpty(classId))
                return;
            //获取设备列表
            var req = new GetAnsweringDeviceEquipmentReq();
            req.classId = classId;
            GetAnsweringDeviceEquipmentResp resp;
            var isSuccess = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetAnsweringDeviceEquipmentReq, GetAnsweringDeviceEquipmentResp>().GetJsonData(req, out resp, true);
            if (!isSuccess)
            {
                Log.Write(Log.LogType.Error, "获取学生设备绑定关系失败");
                return;
            }
            if (resp == null || resp.studentDeviceList == null)
            {
                Log.Write(Log.LogType.Error, "获取学生设备绑定关系失败");
                return;
            }
            //写入白名单
            var white = new List<string>();

            foreach (var item in resp.studentDeviceList)
            {
                if (string.IsNullOrEmpty(item.deviceId))
                {
                    continue;
                }
                white.Add(item.deviceId);
                // A second binding for the same user id still goes on the whitelist but does not
                // replace the device already mapped.
                if (!dicDeviceToStudent.ContainsKey(item.userId))
                {
                    dicDeviceToStudent.Add(item.userId, item.deviceId);
                }
            }
            SunVoteService.GetInstences().ResetWhiteList();
            SunVoteService.GetInstences().SetWhiteList(white);

            var command = SunVoteService.GetInstences().GetActionCommand();
            SunVoteService.GetInstences().StopAction(command, true);

        }
        #endregion
        public void StartClass(AddinService.Interface.Context.IContext context)
        {
            // Cleared first so bindings from a previous class never carry over; if the context or
            // its VncInfo is null, the map stays empty.
            dicDeviceToStudent.Clear();
            if (!SunVoteService.GetInstences().IsConnection())
            {
                SunVoteService.GetInstences().Connection();
            }
            if (context != null && context.VncInfo != null)
            {
                WriteStudentList(context.VncInfo.classId);
            }
        }

        public void FinishClass()
        {
            dicDeviceToStudent.Clear();

            var command = SunVoteService.GetInstences().GetActionCommand();
            SunVoteService.GetInstences().StopAction(command, true);

            SunVoteService.GetInstences().Disconnect();
        }

        public string GetDeviceIdByStudentId(string studentId)
        {
            if (string.IsNullOrEmpty(studentId))
            {
                return string.Empty;
            }
            // A student with no binding gets an empty string rather than null.
            if (!dicDeviceToStudent.ContainsKey(studentId))
            {
                return string.Empty;
            }
            string result;
            dicDeviceToStudent.TryGetValue(studentId, out result);
            return result;
        }

        public int GetStudentsCount()
        {
            if (dicDeviceToStudent != null)
            {
                return dicDeviceToStudent.Count;
            }
            return 0;
        }

        /// <summary>
        /// Reverse lookup that scans the map's values; when nothing matches, FirstOrDefault yields
        /// a default pair whose null Key becomes an empty string.
        /// </summary>
        public string GetStudentIdByDeviceId(string deviceId)
        {
            if (string.IsNullOrEmpty(deviceId))
            {
                return string.Empty;
            }
            if (dicDeviceToStudent == null)
            {
                return string.Empty;
            }
            //如果有多个学生绑定同一个设备，不进行处理
            return dicDeviceToStudent.FirstOrDefault(item => item.Value == deviceId).Key ?? string.Empty;
            
        }

        /// <summary>
        /// Rebuilds the whitelist from the device ids now in the map and then stops the current
        /// action command, the same steps WriteStudentList ends with.
        /// </summary>
        public void ResetWriteList()
        {
            SunVoteService.GetInstences().ResetWhiteList();
            var white = new List<string>();
            foreach (var item in dicDeviceToStudent)
            {
                white.Add(item.Value);
            }
            SunVoteService.GetInstences().SetWhiteList(white);

            var command = SunVoteService.GetInstences().GetActionCommand();
            SunVoteService.GetInstences().StopAction(command, true);

        }
    }
}
