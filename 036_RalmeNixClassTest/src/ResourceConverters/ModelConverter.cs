/*
 * Builds a new AddOrUpdateTaskReq from an existing task query and a paper id. It reloads the
 * current class's students into a class list and copies task identity fields from the query.
 * Subject, lesson package and class come from the live context. When class information cannot be
 * loaded, or the class has no students, it shows a localized prompt and returns null. Callers must
 * treat null as "abort".
 */
using AddinService.Enum;
using AddinService.Interface.TeachTaskPlayer;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.CommonUIControl.ReleaseControl.ServiceClass;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Task.AddTask;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.ClassTest.Language;
using RalmeNix.ClassTest.Service;
using System.Linq;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.ClassTest.ResourceConverters
{
    class ModelConverter
    {
        /// <summary>
        /// CourseTaskInfoResp->AddTaskReq（可用于“另存为”和“重新发布”操作时）
        /// </summary>
        /// <param name="paperId">paperId</param>
        /// <param name="taskInfoQuery"></param>
        /// <returns></returns>
        public static AddOrUpdateTaskReq TaskInfoRespConverterToAddTaskReq(string paperId, CourseTaskInfoQuery taskInfoQuery)
        {
            // A null query returns null silently, without the message box shown for the class
            // checks below.
            if (taskInfoQuery == null) { return null; }

            // 重新获取班级信息
            var infoService = CoreFactory.GetInstance()
                .GetServiceFactory<ITeachTaskPlayerServiceFactory>().GetClassStudentService();
            // Each read of ContextService.AddInDataCtx re-syncs the shared context, so the classId
            // used here and in later reads reflects the context at that moment.
            var classInfo = infoService.GetTeachClassInfo(ContextService.AddInDataCtx.VncInfo.classId, true);
            if (classInfo == null)
            {
                MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.ClassTest_GetClassInfoFail, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Default);
                return null;
            }
            // An empty student list aborts the build, because a task with no recipients is
            // rejected here before any request objects are created.
            if (!classInfo.StudentInfos.Any())
            {
                MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.ClassTest_NoStudentInTheClass, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Default);
                return null;
            }

            // isGroup is sent as the string "1" or "0". publishType and canReSubmit are fixed at
            // "0" regardless of what the source task had.
            var taskSaveClass = new TaskSaveClass
            {
                classId = ContextService.AddInDataCtx.VncInfo.classId,
                isGroup = classInfo.IsGroup ? "1" : "0",
                publishType = "0",
                canReSubmit = "0",
                groupList = new System.Collections.Generic.List<TaskGroup>()
            };

            // A grouped class gives one TaskGroup per group, each carrying its groupId. For
            // example, groups of 3 and 4 students give two entries with 3 and 4 students. An
            // ungrouped class of 30 gives a single entry of 30 students with no groupId set.
            if (classInfo.IsGroup)
            {
                // 使用分组的信息
                foreach (var groupInfo in classInfo.GroupInfos)
                {
                    TaskGroup taskGroup = new TaskGroup();
                    taskGroup.groupId = groupInfo.GroupId;
                    taskGroup.student4GroupList = new System.Collections.Generic.List<TaskGroupStudent>();

                    foreach (var studentInfo in groupInfo.StudentInfos)
                    {
                        taskGroup.student4GroupList.Add(new TaskGroupStudent() { studentId = studentInfo.StudentId });
                    }

                    taskSaveClass.groupList.Add(taskGroup);
                }
            }
            else
            {
                // 使用班级的默认信息
                TaskGroup taskGroup = new TaskGroup();
                taskGroup.student4GroupList = new System.Collections.Generic.List<TaskGroupStudent>();

                foreach (var studentInfo in classInfo.StudentInfos)
                {
                    taskGroup.student4GroupList.Add(new TaskGroupStudent() { studentId = studentInfo.StudentId });
                }

                taskSaveClass.groupList.Add(taskGroup);
            }

            TaskSuitClass taskSuitClass = new TaskSuitClass()
            {
                classId = ContextService.AddInDataCtx.VncInfo.classId,
                taskView = "1"
            };

            // Only the first subtask of the query is reused, so subTaskList must hold at least one
            // entry or this throws. Its content is pointed at paperId. The time limit is reset to
            // 0 and the sequence number to 1, and it gets one empty resource entry.
            subTask taskube = new subTask()
            {
                subTaskTitle = taskInfoQuery.subTaskList[0].subTaskTitle,
                contentId = paperId,
                subActivityType = taskInfoQuery.subTaskList[0].subActivityType,
                secondActivityType = taskInfoQuery.subTaskList[0].secondActivityType,
                limitTime = 0,
                description = "",
                sequenceNo = 1,
                resourceList = new System.Collections.Generic.List<TaskResouce>(){ new TaskResouce() },
                classList = new System.Collections.Generic.List<TaskSaveClass>() { taskSaveClass }
            };

            // courseTaskId and versionNum are carried over from the query. lastModifyTime uses the
            // system time service formatted with a 24-hour clock, for example 2:05 pm becomes
            // 14:05:00.
            var newTask = new AddOrUpdateTaskReq
            {
                courseTask = new CourseTaskInfoSave
                {
                    subjectId = ContextService.AddInDataCtx.CurrentLessonPackage.subjectId,
                    courseHourId = ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId,
                    sectionType = taskInfoQuery.sectionType,
                    lastModifyTime = BusinessLaunchCommonFactory
                          .GetInstance()
                          .GetSystemTimeService()
                          .GetNow()
                          .ToString("yyyy-MM-dd HH:mm:ss"),

                    courseTaskId = taskInfoQuery.courseTaskId,
                    versionNum = taskInfoQuery.versionNum,

                    taskCode = taskInfoQuery.taskCode,
                    taskTitle = taskInfoQuery.taskTitle,
                    taskType = taskInfoQuery.taskType,

                    activityType = taskInfoQuery.activityType,
                    timeActivity = taskInfoQuery.timeActivity,
                    beginTime = ReleaseControlHelp.GetNowTime(false),
                    endTime = ReleaseControlHelp.GetNowTime(true),
                    subTaskList = new System.Collections.Generic.List<subTask>() { taskube },
                    classList = new System.Collections.Generic.List<TaskSuitClass>() { taskSuitClass }
                }
            };

            return newTask;
        }
    }
}
