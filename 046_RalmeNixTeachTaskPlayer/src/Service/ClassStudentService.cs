/*
 * Fetches a class's students from the server by class id, turns the response into a
 * TeachTaskClassInfo with optional groups, and caches the result per class id behind weak
 * references. GetTeachClassInfo decides between the cache and GetClassInfo, which sends the
 * request and passes the response to ConvertFromResp. The cache table lives on the single instance
 * handed out by GetInstance, so all callers share the same cached objects.
 */
using System.Collections;
using System.Linq;
using AddinService.Interface.TeachTaskPlayer.Service;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Topic.GetClassStudents;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeachTaskPlayer.Service
{
    /// <summary>
    /// 用于获取班级学生信息
    /// </summary>
    internal class ClassStudentService : IClassStudentService
    {
        private static ClassStudentService _instance;
        /// <summary>
        /// Maps each class id to a WeakReference to its TeachTaskClassInfo, so an entry can be
        /// garbage collected once nothing else holds it; GetTeachClassInfo then fetches it again.
        /// </summary>
        private readonly Hashtable _teachTaskClassInfoTable;

        public static ClassStudentService GetInstance()
        {
            return _instance ?? (_instance = new ClassStudentService());
        }

        private ClassStudentService()
        {
            _teachTaskClassInfoTable = new Hashtable();
        }

        /// <summary>
        /// Every student in the response goes into the class-level StudentInfos, so a grouped
        /// student is listed there and also in its group; IsGroup can be true while GroupInfos
        /// stays empty, when studentInfoList is null or no group has members.
        /// </summary>
        private TeachTaskClassInfo ConvertFromResp(GetClassStudentsResp resp)
        {
            if (resp == null)
            {
                return null;
            }
            //转换班级信息
            var classInfo = new TeachTaskClassInfo
            {
                ClassId = resp.classId,
                ClassName = resp.className,
                IsGroup = resp.groupList != null && resp.groupList.Count != 0
            };
            //转换小组信息
            if (classInfo.IsGroup && resp.groupList != null && resp.studentInfoList != null)
            {
                var taskModelConverterService = new TaskModelConverterService();
                foreach (var groupInfoTemp in resp.groupList)
                {
                    var groupInfo = groupInfoTemp;//此处需做临时赋值，否则使用的为循环体外的同一个对象
                    // Students are matched to a group by teamId equal to the group's groupId; a
                    // group with no matching students is skipped and never added to GroupInfos.
                    var students = resp.studentInfoList.Where(s => s.teamId == groupInfo.groupId).ToList();
                    if (!students.Any())
                    {
                        continue;
                    }
                    var classGroupInfo = new TeachTaskGroupInfo();
                    //判断是否有组长(根据学生的userType区分，userType=2为组长，1为组员)
                    //有组长时把组长设置为第一个
                    var chargePerson = students.FirstOrDefault(s => s.userType == "2");
                    if (chargePerson != null)
                    {
                        // Moves the leader to the front, so [A (userType 1), B (userType 2)]
                        // becomes [B, A], the charge fields come from B and GroupName below comes
                        // from B's teamName; without a leader the server order stays and the
                        // charge fields stay unset.
                        students.Remove(chargePerson);
                        students.Insert(0, chargePerson);
                        classGroupInfo.ChargeId = chargePerson.userId;
                        classGroupInfo.ChargeName = chargePerson.userName;
                    }

                    classGroupInfo.ClassId = resp.classId;
                    classGroupInfo.GroupId = groupInfo.groupId;
                    classGroupInfo.GroupName = students[0].teamName;
                    foreach (var studentInfo in students)
                    {
                        classGroupInfo.StudentInfos.Add(taskModelConverterService.StudentConverterToTeachTaskStudentInfo(studentInfo, resp.classId));
                    }
                    classInfo.GroupInfos.Add(classGroupInfo);
                }
            }
            if (resp.studentInfoList != null)
            {
                var taskModelConverterService = new TaskModelConverterService();
                foreach (var studentInfo in resp.studentInfoList)
                {
                    classInfo.StudentInfos.Add(taskModelConverterService.StudentConverterToTeachTaskStudentInfo(studentInfo, resp.classId));
                }
            }
            return classInfo;
        }

        private TeachTaskClassInfo GetClassInfo(string classId)
        {
            if (string.IsNullOrEmpty(classId))
            {
                return null;
            }
            var classStudentReq = new GetClassStudentsReq
            {
                classId = classId
            };
            GetClassStudentsResp resp;
            string msg;
            // On failure the class id is logged at Info level and null is returned, the same
            // result as an empty id or a null response.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetClassStudentsReq, GetClassStudentsResp>().GetJsonData(classStudentReq, out resp, out msg, true))
            {
                return ConvertFromResp(resp);
            }
            Log.Write(Log.LogType.Info, "获取班级座位出错", classId, string.Empty);
            return null;
        }

        public TeachTaskClassInfo GetTeachClassInfo(string classId, bool isUpdate = false)
        {
            if (string.IsNullOrEmpty(classId))
            {
                return null;
            }

            // With isUpdate the server is always asked; a fresh result becomes the target of the
            // existing weak reference, or is added as a new entry, while a failed fetch returns
            // null even if an older object is still cached.
            if (isUpdate)
            {
                var classInfo = GetClassInfo(classId);
                if (classInfo != null)
                {
                    var reference = new System.WeakReference(classInfo);
                    if (_teachTaskClassInfoTable.ContainsKey(classId))
                    {
                        var tempReference = _teachTaskClassInfoTable[classId] as System.WeakReference;
                        if (tempReference != null)
                        {
                            tempReference.Target = reference.Target;
                        }
                    }
                    else
                    {
                        _teachTaskClassInfoTable.Add(classId, reference);
                    }

                    return classInfo;
                }
            }
            else if (_teachTaskClassInfoTable.ContainsKey(classId))
            {
                var tempReference = _teachTaskClassInfoTable[classId] as System.WeakReference;
                if (tempReference != null)
                {
                    // The cached object was collected, so it is fetched again and stored in the
                    // same reference; if the fetch fails the target becomes null and null is
                    // returned.
                    if (tempReference.Target == null)
                    {
                        var classInfo = GetClassInfo(classId);
                        var reference = new System.WeakReference(classInfo);
                        tempReference.Target = reference.Target;
                        return classInfo;
                    }
                    return tempReference.Target as TeachTaskClassInfo;
                }
            }
            else
            {
                var classInfo = GetClassInfo(classId);
                // Only a successful fetch is cached on first use, so a class id whose request
                // failed is requested again on the next call.
                if (classInfo != null)
                {
                    var reference = new System.WeakReference(classInfo);
                    _teachTaskClassInfoTable.Add(classId, reference);
                    return classInfo;
                }
            }
            return null;
        }
    }
}
