/*
 * Loads a class's roster from the JSON data service and fills a ReleaseClass with the groups and
 * students it will be released to. GetReleaseClass stores the SystemCfg, requests the students and
 * groups, and passes them through SetGroupAndStuStruct to GetGroupMsg, which builds the group
 * collection; it then sets isGroup from the team count. GetGroupMsg reads the stored config, so
 * GetReleaseClass must run first. Depending on the data and config, the result is either one
 * whole-class group or one group per server group that has students. Both virtual methods can be
 * overridden to change the lookup or the structure.
 */
using System.Collections.Generic;
using System.Linq;

using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Context;
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.JsonModel.Topic.GetClassStudents;
using System.Collections.ObjectModel;

namespace RalmeNix.CommonUIControl.ReleaseControl.ServiceClass
{
    public class NormalGetClassInfo : Interfaces.IGetClassInfoBehavior
    {
        /// <summary>
        /// Set by GetReleaseClass and read by GetGroupMsg for AllowGroup; it stays null until
        /// GetReleaseClass runs.
        /// </summary>
        private SystemCfg _sysCfg;

        public virtual void GetReleaseClass(ReleaseClass itemClass, SystemCfg systemCfg)
        {
            _sysCfg = systemCfg;
            var getClassStudentsReq = new GetClassStudentsReq
            {
                classId = itemClass.classId,
            };

            string errReturn;
            var req = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetClassStudentsReq, GetClassStudentsResp>();
            GetClassStudentsResp resp;
            // Fills resp with the class roster; errReturn is not read afterwards.
            req.GetJsonData(getClassStudentsReq, out resp, out errReturn, true);
            // Students are sorted by teamId and orderno or by seat position, depending on the
            // branch in GetGroupMsg.
            SetGroupAndStuStruct(resp.groupList, resp.studentInfoList, itemClass);
            // 判断是否分组
            itemClass.isGroup = resp.totalTeam <= 0 ? false : true;
        }

        protected virtual void SetGroupAndStuStruct(List<groupInfo> groupList, List<studentInfo> studentInfoList, ReleaseClass item)
        {
            item.Groups = GetGroupMsg(groupList, studentInfoList);

        }

        protected ObservableCollection<ReleaseGroup> GetGroupMsg(List<groupInfo> groupList, List<studentInfo> studentInfoList)
        {
            var groups = new ObservableCollection<ReleaseGroup>();
            // With no student list there is nothing to show, so an empty collection is returned.
            if (studentInfoList == null)
            {
                return new ObservableCollection<ReleaseGroup>();
            }

            //未分组或者分组模式未开启
            if (groupList == null || groupList.Count < 1 || !_sysCfg.AllowGroup)
            {
                // This is the whole-class fallback, used when the server sends no groups or the
                // config disables grouping. A single checked group with an empty groupId and a
                // localized name holds every student.
                var wholeClassStu = new ReleaseGroup();
                wholeClassStu.IsChecked = true;
                wholeClassStu.groupId = "";
                wholeClassStu.groupName = LanguageFactory.GetStringByKey("GlobalLanguage_WholeClass");
                wholeClassStu.Students = new List<StudentInfoBase>();
                // The second OrderBy re-sorts the whole sequence by row, and because OrderBy is
                // stable, columnNum breaks ties. For example, (row 1, col 2), (row 1, col 1), (row
                // 0, col 3) becomes (0,3), (1,1), (1,2).
                var orderbyStuList = studentInfoList.OrderBy(stu => stu.columnNum).OrderBy(stu => stu.row);
                foreach (var student in orderbyStuList)
                {
                    var stu = new StudentInfoBase
                    {
                        studentId = student.userId,
                        studentName = student.userName,
                        IsChecked = true
                    };
                    wholeClassStu.Students.Add(stu);
                }
                return new ObservableCollection<ReleaseGroup>() { wholeClassStu };
            }
            else
            {
                // This is grouped mode. Each server group takes the students whose teamId equals
                // its groupId, ordered by orderno.
                foreach (var groupitem in groupList)
                {
                    // Students with a null or empty teamId match no group, so they appear in no
                    // collection in this mode.
                    var studitem = studentInfoList.Where(s => !string.IsNullOrEmpty(s.teamId) && s.teamId.Equals(groupitem.groupId));
                    studitem = studitem.OrderBy(stu => stu.orderno);
                    // Materializes the filtered, sorted query once, so the Any check and the loop
                    // below do not run it again.
                    var orderbyStu = studitem as studentInfo[] ?? studitem.ToArray();
                    if (!orderbyStu.Any())
                    {
                        // Groups with no matching students are left out entirely.
                        continue;
                    }
                    int groupno;
                    // A groupNo that fails to parse leaves groupno at 0, which keeps the server's
                    // groupName.
                    int.TryParse(groupitem.groupNo, out groupno);
                    // A groupNo of 1 or more picks a localized name at index groupNo-1, so "2"
                    // uses Groups[1]. IsEnable is always true here, because this branch runs only
                    // when AllowGroup is true.
                    var group = new ReleaseGroup
                    {
                        Students = new List<StudentInfoBase>(),
                        groupId = groupitem.groupId,
                        groupName = groupno < 1 ? groupitem.groupName : LanguageFactory.LanguageKeys.Groups[--groupno],
                        IsChecked = true,
                        IsEnable = _sysCfg.AllowGroup
                    };
                    foreach (var student in orderbyStu)
                    {
                        var stu = new StudentInfoBase
                        {
                            studentId = student.userId,
                            studentName = student.userName,
                            IsChecked = true
                        };
                        group.Students.Add(stu);
                    }
                    groups.Add(group);
                }
                return groups;
            }
        }
    }
}
