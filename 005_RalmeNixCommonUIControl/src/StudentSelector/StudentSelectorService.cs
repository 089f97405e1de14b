/*
 * Fetches one class's students through a JSON data service and builds a TeachTaskClassInfo from
 * them. GetClassStudentsInfo sends the request and, on success, hands the response to
 * ConvertFromResp. ConvertFromResp fills two lists: per-group lists, built only when the response
 * has groups, and a flat class-wide list. Both lists use the same studentRange filter and the same
 * selectedStudents marking. Each student is mapped by StudentConverterToTeachTaskStudentInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddinService.Interface.BusinessFramework;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Topic.GetClassStudents;
using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.StudentSelector
{
    public class StudentSelectorService
    {
        /// <summary>
        /// Returns null if classId is null or empty or the request fails. Students in
        /// selectedStudents are marked selected. A non-null studentRange limits which students are
        /// included.
        /// </summary>
        public TeachTaskClassInfo GetClassStudentsInfo(string classId, List<string> selectedStudents = null, List<string> studentRange=null)
        {
            if (string.IsNullOrEmpty(classId)) return null;

            var req = new GetClassStudentsReq() { classId = classId };

            GetClassStudentsResp resp;

            string errMsg;
            
            // The data service is fetched from the factory on every call and is not cached.
            var service = BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<GetClassStudentsReq, GetClassStudentsResp>();

            if (service.GetJsonData(req, out resp, out errMsg, true))
            {
                // A successful call can still leave resp null; ConvertFromResp then returns null.
                return ConvertFromResp(resp, selectedStudents, studentRange);
            }
            else
            {
                Log.Write(Log.LogType.EXCEPTIONINFO, "获取班级座位出错", classId, "");

                return null;
            }
            
            
        }

        private TeachTaskClassInfo ConvertFromResp(GetClassStudentsResp resp, List<string> selectedStudents, List<string> studentRange = null)
        {
            if (null == resp) return null;

            // IsGroup is true only when groupList has at least one entry.
            var classInfo = new TeachTaskClassInfo()
            {
                ClassId = resp.classId,
                ClassName = resp.className,
                IsGroup = resp.groupList != null && resp.groupList.Count != 0
            };

            if (classInfo.IsGroup)
            {
                if (null != resp.groupList)
                {
                    // If studentInfoList is null, no groups are built, yet IsGroup stays true.
                    if (null != resp.studentInfoList)
                    {
                        foreach (var groupInfo in resp.groupList)
                        {
                            // Students are matched to a group by teamId equal to groupId. A
                            // student whose teamId matches no group appears only in the class-wide
                            // list.
                            var groupStudents = resp.studentInfoList.Where(s => s.teamId == groupInfo.groupId).ToList();

                            if (groupStudents.Any())
                            {
                                var gInfo = new TeachTaskGroupInfo();

                                var studentInfo = groupStudents.FirstOrDefault(s => s.userType == "2");

                                if (null != studentInfo)
                                {
                                    // Moves the student whose userType is "2" to the front.
                                    // Example: [A, B(type "2"), C] becomes [B, A, C].
                                    groupStudents.Remove(studentInfo);
                                    groupStudents.Insert(0, studentInfo);

                                    // The leader fields are set before the studentRange filter
                                    // runs, so they can name a student who is later left out of
                                    // StudentInfos.
                                    gInfo.ChargeId = studentInfo.userId;
                                    gInfo.ChargeName = studentInfo.userName;
                                }


                                gInfo.ClassId = resp.classId;

                                gInfo.GroupId = groupInfo.groupId;
                                // groupStudents is non-empty here, so groupStudents[0] exists. The group name comes from
                                // the first student, who is the leader if there is one.
                                gInfo.GroupName = groupStudents[0].teamName;
                                // A null studentRange lets every student through. Otherwise the
                                // userId must exactly equal an entry in studentRange.
                                foreach (var studentInfo1 in groupStudents.Where(studentInfo1 => null == studentRange || studentRange.Any(o => o.Equals(studentInfo1.userId))))
                                {
                                    if (null != selectedStudents && selectedStudents.Any(o => o.Equals(studentInfo1.userId)))
                                    {
                                        gInfo.StudentInfos.Add(StudentConverterToTeachTaskStudentInfo(studentInfo1, resp.classId,true));

                                    }
                                    else
                                    {
                                        gInfo.StudentInfos.Add(StudentConverterToTeachTaskStudentInfo(studentInfo1, resp.classId));
                                    }
                                        
                                }

                                // A group is dropped when the filter removes all of its students,
                                // so GroupInfos can have fewer entries than groupList.
                                if (gInfo.StudentInfos.Count > 0)
                                {
                                    classInfo.GroupInfos.Add(gInfo);
                                }
                            }
                        }
                    }
                }
            }

            // Every student in range goes into the class-wide list, whatever their group. A
            // grouped student therefore appears twice, as two separate TeachTaskStudentInfo
            // objects.
            if (null != resp.studentInfoList)
            {
                foreach (var studentInfo in resp.studentInfoList.Where(studentInfo => null == studentRange || studentRange.Any(o => o.Equals(studentInfo.userId))))
                {
                    if (null != selectedStudents && selectedStudents.Any(o => o.Equals(studentInfo.userId)))
                    {
                        classInfo.StudentInfos.Add(StudentConverterToTeachTaskStudentInfo(studentInfo, resp.classId,true));
                    }
                    else
                    {
                        classInfo.StudentInfos.Add(StudentConverterToTeachTaskStudentInfo(studentInfo, resp.classId));
                    }
                }
            }
            return classInfo;
        }
        /// <summary>
        /// Returns null for a null student. IsGroupCharge uses the same userType "2" test as the
        /// leader pick above, and FaceUrl is copied from fileId.
        /// </summary>
        public TeachTaskStudentInfo StudentConverterToTeachTaskStudentInfo(studentInfo student, string classId, bool selStudent=false)
        {
            if (null == student) return null;

            var info = new TeachTaskStudentInfo()
            {
                ClassId = classId,
                StudentId = student.userId,
                StudentName = student.userName,
                GroupId =  student.teamId,
                GroupName = student.teamName,
                ColumnNum = student.columnNum,
                RowNum = student.rowNum,
                IsGroupCharge = null != student.userType && student.userType == "2",
                GroupNo = student.teamNo,
                IsSelected = selStudent,
                FaceUrl = student.fileId,
            };

            return info;
        }
    }
}
