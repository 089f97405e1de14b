/*
 * Converts teaching tasks between the player's own models (TeachTaskInfo, TeachChildTaskInfo,
 * TaskFileInfo, TeachTaskStudentInfo) and the JSON models used to save and query tasks, resources
 * and students. On the save path, TeachTaskConverterToAddTaskReq builds an AddOrUpdateTaskReq. It
 * turns each child task into a subTask through ChildTaskConverToSubTask, which in turn builds task
 * groups through TeachTaskApplicableGroupInfoConverToTaskGroup. On the read path,
 * TaskInfoRespConverterToTeachTaskInfo uses the detailed SubTaskConvertToChildTask, while
 * TaskListRespToTeachTaskInfo uses the lighter SubTaskToChildTaskShortInfo; the detailed path
 * sorts each resource into videos, papers or resources by the part that
 * TaskResouceConvertToTaskFileInfo assigns. The class holds no state of its own but reads the
 * current lesson package, the system time service, the resource type service and system config,
 * and most boolean flags travel as "1"/"0" strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AddinService.Enum.Resource;
using AddinService.Enum.TeachTask;
using AddinService.Interface.TeachTaskPlayer.Service;
using AddinService.Model.Resource;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.Task.AddTask;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.JsonModel.Task.QueryTaskList;
using RalmeNix.JsonModel.Topic.GetClassStudents;
using RalmeNix.TeachTaskPlayer.Utils;
using MelroRex.LaunchUtils;
using CourseTaskInfoQuery = RalmeNix.JsonModel.Task.CommonModel.CourseTaskInfoQuery;

namespace RalmeNix.TeachTaskPlayer.Service
{
    /// <summary>
    ///     任务数据转化服务实现类
    /// </summary>
    class TaskModelConverterService : ITaskModelConverterService
    {
        /// <summary>
        ///     小节数据转子项
        /// </summary>
        private subTask ChildTaskConverToSubTask(TeachChildTaskInfo teachChildTaskInfo)
        {
            // Returns null for a null child, and TeachTaskConverterToAddTaskReq drops such nulls.
            // VoteItems, Videos, Papers, Resources and TeachTaskApplicableObjectInfos are
            // enumerated without null checks, so each must be a non-null collection.
            if (teachChildTaskInfo == null)
            {
                return null;
            }
            var subTask = new subTask();
            subTask.courseTaskId = teachChildTaskInfo.CourseTaskId;
            subTask.contentId = teachChildTaskInfo.ContentId;
            subTask.courseTaskId = teachChildTaskInfo.CourseTaskId;
            subTask.subCourseTaskId = teachChildTaskInfo.TaskId;
            subTask.subTaskTitle = teachChildTaskInfo.Title;
            subTask.description = teachChildTaskInfo.Description;
            // Maps the enum to the server's activity type; the read path applies
            // GetTeachTaskTypeByActivityType to subActivityType to get the enum back.
            subTask.subActivityType = teachChildTaskInfo.TeachTaskType.GetActivityTypeByTeachTaskType();
            subTask.secondActivityType = teachChildTaskInfo.SecondTeachTaskType;
            subTask.sequenceNo = teachChildTaskInfo.SortNumber;
            // Flags are sent as "1" for true and "0" for false; the read path only treats an exact
            // "1" as true.
            subTask.multiplechoice = teachChildTaskInfo.IsMultipleChoice ? "1" : "0";
            // A limitTime of 0 means no limit. Because the read path sets IsAnswerTimeNoLimit
            // whenever limitTime is 0, an AnswerTime of 0 reads back the same as no limit.
            subTask.limitTime = teachChildTaskInfo.IsAnswerTimeNoLimit ? 0 : teachChildTaskInfo.AnswerTime;
            // MaxChoiceCount is kept as text, so it is parsed here: "3" gives 3, while null, "" or
            // a non-number such as "x" gives 0. The read path writes maxChoose back with ToString,
            // so 0 returns as "0".
            subTask.maxChoose = string.IsNullOrEmpty(teachChildTaskInfo.MaxChoiceCount)
                ? 0
                : (int.TryParse(teachChildTaskInfo.MaxChoiceCount, out var maxChoose) ? maxChoose : 0);
            // A choice vote is sent as "1" and any other vote as "2"; on reading, anything but "1"
            // becomes a non-choice vote.
            subTask.voteType = teachChildTaskInfo.IsChoiceType ? "1" : "2";
            // 处理投票结果项
            if (teachChildTaskInfo.VoteItems.Any())
            {
                // voteItemList is set only when there is at least one item. With no items, it
                // stays at whatever a new subTask holds.
                var voteItems = new List<TaskVoteItem>();
                foreach (var voteItem in teachChildTaskInfo.VoteItems)
                {
                    var taskVoteItem = new TaskVoteItem();
                    taskVoteItem.voteitemId = voteItem.ItemId;
                    taskVoteItem.content = voteItem.ItemContent;
                    taskVoteItem.score = voteItem.ItemPoint;
                    taskVoteItem.sequenceNo = voteItem.ItemNumber;
                    voteItems.Add(taskVoteItem);
                }
                subTask.voteItemList = voteItems;
            }
            // 处理资源项
            var resources = new List<TaskResouce>();
            // Videos, papers and other resources go into a single list in that order. sequenceNo
            // is resources.Count + 1 at each add, so it numbers them 1-based across all three
            // groups: two videos and one paper get 1, 2 and 3. The read path does not use this
            // order to regroup them; it uses the part from TaskResouceConvertToTaskFileInfo.
            foreach (var file in teachChildTaskInfo.Videos)
            {
                var taskResouce = new TaskResouce()
                {
                    contentId = file.ContentId,
                    contentNo = file.ContentNo,
                    contentName = file.ContentName,
                    contentType = file.ContentType,
                    subContentType = file.SubContentType,
                    sequenceNo = resources.Count + 1,
                    fileFormat = file.Format,
                    classList = file.ClassList.ToList()
                };
                // Only video entries carry encryptStatus and contentKey; paper and resource
                // entries leave both at their defaults.
                taskResouce.encryptStatus = file.EncryptStates;
                taskResouce.contentKey = file.ContentKey;
                resources.Add(taskResouce);
            }
            foreach (var file in teachChildTaskInfo.Papers)
            {
                var taskResouce = new TaskResouce()
                {
                    contentId = file.ContentId,
                    contentNo = file.ContentNo,
                    contentName = file.ContentName,
                    contentType = file.ContentType,
                    subContentType = file.SubContentType,
                    sequenceNo = resources.Count + 1,
                    fileFormat = file.Format,
                    classList = file.ClassList.ToList()
                };
                // Papers take the next sequence numbers after the videos, so their first number is
                // the video count plus one.
                resources.Add(taskResouce);
            }
            foreach (var file in teachChildTaskInfo.Resources)
            {
                var taskResouce = new TaskResouce()
                {
                    contentId = file.ContentId,
                    contentNo = file.ContentNo,
                    contentName = file.ContentName,
                    contentType = file.ContentType,
                    subContentType = file.SubContentType,
                    sequenceNo = resources.Count + 1,
                    fileFormat = file.Format,
                    classList = file.ClassList.ToList()
                };
                // Other resources come last, after both videos and papers.
                resources.Add(taskResouce);
            }
            // resourceList is always assigned, even when empty, unlike voteItemList and classList,
            // which are set only when they have entries.
            subTask.resourceList = resources;
            // 处理班级列表
            if (teachChildTaskInfo.TeachTaskApplicableObjectInfos.Any())
            {
                // Each applicable object becomes one TaskSaveClass with its publish options turned
                // into "1"/"0" strings.
                var classes = new List<TaskSaveClass>();
                foreach (var applicableObjectInfo in teachChildTaskInfo.TeachTaskApplicableObjectInfos)
                {
                    var taskSaveClass = new TaskSaveClass();
                    taskSaveClass.classId = applicableObjectInfo.ClassId;
                    // publishType is "1" when the target is a resource group and "0" otherwise.
                    taskSaveClass.publishType = applicableObjectInfo.IsResourceGroup ? "1" : "0";
                    taskSaveClass.isGroup = applicableObjectInfo.IsGroup ? "1" : "0";
                    taskSaveClass.publishId = applicableObjectInfo.PublishId;
                    taskSaveClass.canReSubmit = applicableObjectInfo.CanResubmit ? "1" : "0";
                    taskSaveClass.isAllowEval = applicableObjectInfo.IsAllowEval ? "1" : "0";
                    taskSaveClass.autoSendBack = applicableObjectInfo.AutoSendBack ? "1" : "0";
                    // The wrong-question flag is sent as errorCollectionFlag, and both read
                    // converters map that field back to GleanWrongQuestion.
                    taskSaveClass.errorCollectionFlag = applicableObjectInfo.GleanWrongQuestion ? "1" : "0";
                    if (applicableObjectInfo.GroupInfos.Any())
                    {
                        var taskGroups = new List<TaskGroup>();
                        foreach (var applicableGroupInfo in applicableObjectInfo.GroupInfos)
                        {
                            // The group converter returns null only for a null group info, and
                            // such entries are skipped rather than added.
                            var taskGroup = TeachTaskApplicableGroupInfoConverToTaskGroup(applicableGroupInfo);
                            if (taskGroup != null)
                            {
                                taskGroups.Add(taskGroup);
                            }
                        }
                        // groupList is assigned only when the object has groups; GroupInfos must
                        // be non-null because Any is called on it.
                        taskSaveClass.groupList = taskGroups;
                    }
                    classes.Add(taskSaveClass);
                }
                subTask.classList = classes;
            }
            return subTask;
        }

        /// <summary>
        ///     子项数据转小节
        /// </summary>
        private TeachChildTaskInfo SubTaskConvertToChildTask(subTaskQuery subTask)
        {
            // Rebuilds a full child task from a detailed subTaskQuery and is the counterpart of
            // ChildTaskConverToSubTask. It is used by TaskInfoRespConverterToTeachTaskInfo, and it
            // returns null only for null input.
            if (subTask == null)
            {
                return null;
            }
            var teachChildTaskInfo = new TeachChildTaskInfo();
            teachChildTaskInfo.CourseTaskId = subTask.courseTaskId;
            teachChildTaskInfo.TaskId = subTask.subCourseTaskId;
            teachChildTaskInfo.ContentId = subTask.contentId;
            teachChildTaskInfo.TopicTaskId = subTask.TopicTaskId;
            teachChildTaskInfo.Title = subTask.subTaskTitle;
            // Description and vote item content go through TextToXText here, while the save path
            // writes Description without that call.
            teachChildTaskInfo.Description = subTask.description.TextToXText();
            teachChildTaskInfo.TeachTaskType = subTask.subActivityType.GetTeachTaskTypeByActivityType();
            teachChildTaskInfo.SecondTeachTaskType = subTask.secondActivityType;
            teachChildTaskInfo.SortNumber = subTask.sequenceNo;
            // Only an exact "1" makes a choice vote; null, "" or "2" give false.
            teachChildTaskInfo.IsChoiceType = !string.IsNullOrEmpty(subTask.voteType) && subTask.voteType == "1";
            teachChildTaskInfo.IsMultipleChoice = !string.IsNullOrEmpty(subTask.multiplechoice) && subTask.multiplechoice == "1";
            // The server's integer goes back to the text form that ChildTaskConverToSubTask
            // parses, so 2 becomes "2".
            teachChildTaskInfo.MaxChoiceCount = subTask.maxChoose.ToString();
            // The four capacity limits come from the task type, not from the server data, so they
            // must be computed after TeachTaskType is set above.
            teachChildTaskInfo.MaxPaperCount = teachChildTaskInfo.TeachTaskType.GetMaxPaperCountByTeachTaskType();
            teachChildTaskInfo.MaxResourceCount = teachChildTaskInfo.TeachTaskType.GetMaxResourceCountByTeachTaskType();
            teachChildTaskInfo.MaxVideoCount = teachChildTaskInfo.TeachTaskType.GetMaxVideoCountByTeachTaskType();
            teachChildTaskInfo.MaxMapCount = teachChildTaskInfo.TeachTaskType.GetMaxMindMapCountByTeachTaskType();
            // Score-vote support comes from system config and is the same for every child built
            // here.
            teachChildTaskInfo.IsSupportScoreVote = SystemConfigUtils.IsSupportScoreVote();
            // A limitTime of 0 marks the answer time as unlimited. AnswerTime is still copied, so
            // in that case it holds 0.
            teachChildTaskInfo.IsAnswerTimeNoLimit = subTask.limitTime == 0;
            teachChildTaskInfo.AnswerTime = subTask.limitTime;
            if (subTask.resourceList != null)
            {
                foreach (var taskResouce in subTask.resourceList)
                {
                    // The conversion sets ResourcePart ("1" video, "2" paper-like, "3" other), and
                    // the switch below uses it to choose a collection.
                    var taskFileInfo = TaskResouceConvertToTaskFileInfo(taskResouce);
                    if (taskFileInfo != null)
                    {
                        // Part "1" goes to Videos only for an Exercise child and part "2" goes to
                        // Papers only for Exercise or Homework. Every other combination reaches
                        // Resources, including part "3" and values with no case. For example, a
                        // video on a Homework child ends up in Resources.
                        switch (taskFileInfo.ResourcePart)
                        {
                            case "1":
                            {
                                if (teachChildTaskInfo.TeachTaskType == TeachTaskType.Exercise)
                                {
                                    // 课后练习视频
                                    teachChildTaskInfo.Videos.Add(taskFileInfo);
                                    // continue skips the shared Resources add below, so a video
                                    // stored here is not also stored as a resource.
                                    continue;
                                }

                                // break leaves only the switch, so a video on a non-Exercise child
                                // falls through to the Resources add after it.
                                break;
                            }
                            case "2":
                            {
                                if (teachChildTaskInfo.TeachTaskType == TeachTaskType.Exercise
                                    || teachChildTaskInfo.TeachTaskType == TeachTaskType.Homework)
                                {
                                    // 课后练习试卷或作业试卷
                                    teachChildTaskInfo.Papers.Add(taskFileInfo);
                                    // As with videos, continue keeps the paper from also being
                                    // added to Resources.
                                    continue;
                                }
                                else
                                {
                                    // A paper-like file on a task type that takes no papers is
                                    // kept as an ordinary resource.
                                    teachChildTaskInfo.Resources.Add(taskFileInfo);
                                    continue;
                                }
                            }
                        }
                        // 考虑普通资源
                        teachChildTaskInfo.Resources.Add(taskFileInfo);
                    }
                }
            }
            // Each vote item takes IsChoiceType from the parent's voteType, so all items of one
            // child share the same setting.
            if (subTask.voteItemList != null)
            {
                foreach (var voteItem in subTask.voteItemList)
                {
                    var taskVoteItem = new VoteItem();
                    taskVoteItem.ItemId = voteItem.voteitemId;
                    taskVoteItem.ItemPoint = voteItem.score;
                    taskVoteItem.ItemContent = voteItem.content.TextToXText();
                    taskVoteItem.ItemNumber = voteItem.sequenceNo;
                    taskVoteItem.IsChoiceType = !string.IsNullOrEmpty(subTask.voteType) && subTask.voteType == "1";
                    teachChildTaskInfo.VoteItems.Add(taskVoteItem);
                }
            }
            // Publish classes are read with their name, publish count, picture catalog and status.
            // No group list is read back here, although the save path sends one.
            if (subTask.classList != null)
            {
                foreach (var taskClass in subTask.classList)
                {
                    var teachTaskPublishClass = new TeachTaskPublishClass();
                    teachTaskPublishClass.ClassId = taskClass.classId;
                    teachTaskPublishClass.ClassName = taskClass.className;
                    teachTaskPublishClass.IsGroup = taskClass.isGroup;
                    teachTaskPublishClass.PublishId = taskClass.publishId;
                    teachTaskPublishClass.PublishNum = taskClass.publishNum;
                    teachTaskPublishClass.SubCourseTaskId = taskClass.subCourseTaskId;
                    teachTaskPublishClass.PictureCatalogId = taskClass.pictureCatalogId;
                    // The four option flags are true only for an exact "1"; null or "" gives
                    // false.
                    teachTaskPublishClass.CanResubmit = !string.IsNullOrEmpty(taskClass.canReSubmit)
                                                        && taskClass.canReSubmit == "1";
                    teachTaskPublishClass.IsAllowEval = !string.IsNullOrEmpty(taskClass.isAllowEval)
                                                        && taskClass.isAllowEval == "1";
                    teachTaskPublishClass.AutoSendBack = !string.IsNullOrEmpty(taskClass.autoSendBack)
                                                         && taskClass.autoSendBack == "1";
                    teachTaskPublishClass.GleanWrongQuestion = !string.IsNullOrEmpty(taskClass.errorCollectionFlag)
                                                               && taskClass.errorCollectionFlag == "1";
                    // IsAllowGroupEval and the publish status are copied without conversion.
                    teachTaskPublishClass.IsAllowGroupEval = taskClass.isAllowGroupEval;
                    teachTaskPublishClass.PublishStatus = taskClass.status;
                    teachChildTaskInfo.TeachTaskPublishClasses.Add(teachTaskPublishClass);
                }
            }
            return teachChildTaskInfo;
        }

        /// <summary>
        ///     子项精简数据转化为小节
        /// </summary>
        private TeachChildTaskInfo SubTaskToChildTaskShortInfo(SubTask subTask)
        {
            // Builds a child task from the summary SubTask of a task list. It sets identity,
            // title, description, type and publish classes. Resources, vote items, answer time and
            // choice settings are not read, so they keep the defaults of a new TeachChildTaskInfo.
            if (subTask == null)
            {
                return null;
            }
            var teachChildTaskInfo = new TeachChildTaskInfo
            {
                CourseTaskId = subTask.courseTaskId,
                TopicTaskId = subTask.TopicTaskId,
                TaskId = subTask.subCourseTaskId,
                ContentId = subTask.contentId,
                Title = subTask.subtaskTitle,
                Description = subTask.description.TextToXText(),
                TeachTaskType = subTask.subActivityType.GetTeachTaskTypeByActivityType(),
                SecondTeachTaskType = subTask.secondActivityType
            };
            // The limits are derived here instead of in the initializer because they depend on
            // TeachTaskType, which the initializer has just set.
            teachChildTaskInfo.MaxPaperCount = teachChildTaskInfo.TeachTaskType.GetMaxPaperCountByTeachTaskType();
            teachChildTaskInfo.MaxResourceCount = teachChildTaskInfo.TeachTaskType.GetMaxResourceCountByTeachTaskType();
            teachChildTaskInfo.MaxVideoCount = teachChildTaskInfo.TeachTaskType.GetMaxVideoCountByTeachTaskType();
            teachChildTaskInfo.MaxMapCount = teachChildTaskInfo.TeachTaskType.GetMaxMindMapCountByTeachTaskType();

            // Score-vote support comes from system config, as in the detailed converter.
            teachChildTaskInfo.IsSupportScoreVote = SystemConfigUtils.IsSupportScoreVote();

            // Publish classes use the same "1" flag rules as the detailed converter, but
            // IsAllowGroupEval and PublishStatus are not read.
            if (subTask.classList != null)
            {
                foreach (var taskClass in subTask.classList)
                {
                    var teachTaskPublishClass = new TeachTaskPublishClass
                    {
                        ClassId = taskClass.classId,
                        ClassName = taskClass.className,
                        IsGroup = taskClass.isGroup,
                        PublishId = taskClass.publishId,
                        PublishNum = taskClass.publishNum,
                        SubCourseTaskId = taskClass.subCourseTaskId,
                        PictureCatalogId = taskClass.pictureCatalogId,
                        CanResubmit = !string.IsNullOrEmpty(taskClass.canReSubmit)
                                      && taskClass.canReSubmit == "1",
                        IsAllowEval = !string.IsNullOrEmpty(taskClass.isAllowEval)
                                      && taskClass.isAllowEval == "1",
                        AutoSendBack = !string.IsNullOrEmpty(taskClass.autoSendBack)
                                       && taskClass.autoSendBack == "1",
                        GleanWrongQuestion = !string.IsNullOrEmpty(taskClass.errorCollectionFlag)
                                             && taskClass.errorCollectionFlag == "1"
                    };
                    teachChildTaskInfo.TeachTaskPublishClasses.Add(teachTaskPublishClass);
                }
            }
            return teachChildTaskInfo;
        }

        /// <summary>
        ///     任务资源数据转文件信息
        /// </summary>
        private TaskFileInfo TaskResouceConvertToTaskFileInfo(TaskResouce taskResouce)
        {
            // Builds a TaskFileInfo from a task resource and classifies it into a ResourcePart.
            // SubTaskConvertToChildTask routes the file to Videos, Papers or Resources by that
            // part.
            if (taskResouce == null)
            {
                return null;
            }
            var taskFileInfo = new TaskFileInfo()
            {
                ContentId = taskResouce.contentId,
                ContentNo = taskResouce.contentNo,
                ContentName = taskResouce.contentName,
                ContentType = taskResouce.contentType,
                ResourceSortNumber = taskResouce.sequenceNo,
                SubContentType = taskResouce.subContentType,
                ClassList = taskResouce.classList.ToObservableCollection()
            };
            // Encryption state and content key are copied for every resource here, although the
            // save path sends them only for videos.
            taskFileInfo.EncryptStates = taskResouce.encryptStatus;
            taskFileInfo.ContentKey = taskResouce.contentKey;
            if (taskResouce.fileList != null)
            {
                // The main file is the first entry whose type is "1". It supplies FileId, Format,
                // the local path as FileUrl and the stream flag. If no entry matches, these keep
                // their defaults.
                var mainFile = taskResouce.fileList.FirstOrDefault(f => f.type != null && f.type == "1");
                if (mainFile != null)
                {
                    taskFileInfo.FileId = mainFile.fileId;
                    taskFileInfo.Format = mainFile.format;
                    taskFileInfo.FileUrl = mainFile.localPath;
                    // Only an exact "1" in isStreamFile marks a stream.
                    taskFileInfo.IsStream = mainFile.isStreamFile != null && mainFile.isStreamFile == "1";
                }
                // Every entry, the main file included, is passed through CopyObject and added to
                // AttachmentFileInfos.
                foreach (var attachmentFileInfo in taskResouce.fileList)
                {
                    var attachmentFileInfo2 = attachmentFileInfo.CopyObject();
                    taskFileInfo.AttachmentFileInfos.Add(attachmentFileInfo2);
                }
            } 
            // The hot type comes from the resource type service and is keyed by SubContentType.
            var hotType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(taskFileInfo.SubContentType);  //文件类型

            // The order of checks matters: a video format is tested first, so a video whose hot
            // type is TestPaper still becomes part "1". Study cards and test papers become "2",
            // and anything else becomes "3".
            if (taskFileInfo.Format.IsVideo())
            {
                //是视频
                taskFileInfo.ResourcePart = "1";
            }
            else if (hotType == HotType.StudyCard
                || hotType == HotType.TestPaper)
            {
                // 作业
                taskFileInfo.ResourcePart = "2";
            }
            else
            {
               // 资源
                taskFileInfo.ResourcePart = "3";
            }
            return taskFileInfo;
        }

        /// <summary>
        ///     教学任务分组数据转为任务分组数据
        /// </summary>
        private TaskGroup TeachTaskApplicableGroupInfoConverToTaskGroup(
            TeachTaskApplicableGroupInfo taskApplicableGroupInfo)
        {
            // Converts one applicable group into the save model. It always sets groupId, but sets
            // the student and resource lists only when they have entries. StudentInfos and
            // ResourceInfos are enumerated directly, so both must be non-null.
            if (taskApplicableGroupInfo == null)
            {
                return null;
            }
            var taskGroup = new TaskGroup();
            taskGroup.groupId = taskApplicableGroupInfo.GroupId;
            if (taskApplicableGroupInfo.StudentInfos.Any())
            {
                var student4GroupList = new List<TaskGroupStudent>();
                foreach (var studentInfo in taskApplicableGroupInfo.StudentInfos)
                {
                    var taskGrupStudent = new TaskGroupStudent();
                    taskGrupStudent.studentId = studentInfo.StudentId;
                    // Only the student id is sent for each group member.
                    student4GroupList.Add(taskGrupStudent);
                }
                taskGroup.student4GroupList = student4GroupList;
            }
            if (taskApplicableGroupInfo.ResourceInfos.Any())
            {
                var taskGroupResources = new List<TaskGroupResource>();
                foreach (var resourceInfo in taskApplicableGroupInfo.ResourceInfos)
                {
                    var taskGroupResource = new TaskGroupResource();
                    taskGroupResource.contentId = resourceInfo.ContentId;
                    taskGroupResource.contentType = resourceInfo.ContentType;
                    // Each group resource carries only its content id and content type.
                    taskGroupResources.Add(taskGroupResource);
                }
                taskGroup.resourceList = taskGroupResources;
            }
            return taskGroup;
        }

        /// <summary>
        /// 资源数据转任务资源数据
        /// </summary>
        public TaskFileInfo ResourceConverterToTaskFile(resource resource)
        {
            // Maps a resource from the resource list JSON to a TaskFileInfo. FileName repeats
            // resourcesName. IsStream is true only for an exact "1".
            if (resource == null)
            {
                return null;
            }
            // When resourcesType is null or empty, the content type is derived from subContentType
            // by the resource type service; otherwise resourcesType is used as given.
            var taskFileInfo = new TaskFileInfo
            {
                ContentId = resource.resourcesId,
                ContentNo = resource.resourceCode,
                ContentName = resource.resourcesName,
                ContentKey = resource.contentKey,
                ContentType = string.IsNullOrEmpty(resource.resourcesType)
                    ? BusinessFactory.GetInstance().GetResourceTypeService().SubContentTypeToResourceType(resource.subContentType)
                    : resource.resourcesType,
                EncryptStates = resource.isEncrypt,
                FileId = resource.fileId,
                Format = resource.format,
                FileName = resource.resourcesName,
                FileUrl = resource.fileUrl,
                IsStream = resource.isStreamFile == "1",
                SubContentType = resource.subContentType,
                Md5Code = resource.fileMd5
            };
            return taskFileInfo;
        }

        /// <summary>
        /// 资源数据转任务资源数据
        /// </summary>
        public resource TaskFileConverterToResource(TaskFileInfo taskFileInfo)
        {
            // Reverses ResourceConverterToTaskFile. IsStream goes out as "1" or "0", and FileName
            // is not written because resourcesName takes ContentName. A ContentType that was
            // derived from subContentType on the way in is sent back as resourcesType.
            if (taskFileInfo == null)
            {
                return null;
            }
            var resource = new resource
            {
                resourcesId = taskFileInfo.ContentId,
                resourceCode = taskFileInfo.ContentNo,
                resourcesName = taskFileInfo.ContentName,
                contentKey = taskFileInfo.ContentKey,
                isEncrypt = taskFileInfo.EncryptStates,
                fileId = taskFileInfo.FileId,
                format = taskFileInfo.Format,
                fileUrl = taskFileInfo.FileUrl,
                isStreamFile = taskFileInfo.IsStream ? "1" : "0",
                subContentType = taskFileInfo.SubContentType,
                resourcesType = taskFileInfo.ContentType,
                fileMd5 = taskFileInfo.Md5Code
            };
            return resource;
        }

        public ResourceInfo TaskFileConverterToResourceInfo(TaskFileInfo taskFileInfo)
        {
            if (taskFileInfo == null)
            {
                return null;
            }
            // A null or empty SubContentType gives HotType.Undefined without calling the service.
            // Calling ToString with InvariantCulture on a string returns the same string.
            var hotType = string.IsNullOrEmpty(taskFileInfo.SubContentType)
                ? HotType.Undefined
                : BusinessFactory.GetInstance()
                    .GetResourceTypeService()
                    .GetHotTypeBySubContentType(taskFileInfo.SubContentType.ToString(CultureInfo.InvariantCulture));
            var resourceAddInfo = new ResourceAddInfo();
            // Builds the generic ResourceInfo from a task file: id, number, an empty
            // ResourceAddInfo and the parts set below.
            var resourceInfo = new ResourceInfo
            {
                Id = taskFileInfo.ContentId,
                No = taskFileInfo.ContentNo,
                AddInfo = resourceAddInfo
            };
            resourceInfo.EncryptInfo = new ResourceEncryptInfo()
            {
                EncryptState = ResourceEncryptStatus.GetANewStatus(taskFileInfo.EncryptStates),
                ContentKey = taskFileInfo.ContentKey
            };
            // ResourceDetails is explicitly left null.
            resourceInfo.ResourceDetails = null;
            resourceInfo.Title = taskFileInfo.ContentName;
            resourceInfo.TypeInfo = new ResourceTypeInfo()
            {
                FileExtension = taskFileInfo.Format,
                TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(taskFileInfo.Format),
                TypeHot = hotType
            };
            resourceInfo.UriInfo = new ResourceUriInfo()
            {
                IsStream = taskFileInfo.IsStream,
                Md5Code = taskFileInfo.Md5Code
            };
            resourceInfo.SubContentType = taskFileInfo.SubContentType;
            // Uri and RemoteUri are both resolved by the same call with the same relative path and
            // file id.
            resourceInfo.UriInfo.Uri =
                ServerUriService.GetServerUriByRelativePathOrFileId(taskFileInfo.FileUrl, taskFileInfo.FileId);
            resourceInfo.UriInfo.RemoteUri =
                ServerUriService.GetServerUriByRelativePathOrFileId(taskFileInfo.FileUrl, taskFileInfo.FileId);
            return resourceInfo;
        }
        

        /// <summary>
        ///     任务专用学生数据转换
        /// </summary>
        public TeachTaskStudentInfo StudentConverterToTeachTaskStudentInfo(studentInfo student, string classId)
        {
            // Returns null for a null student. classId is taken from the caller and stored as
            // given. IsGroupCharge is true only when userType is "2", and FaceUrl holds the
            // student's fileId.
            if (student == null)
            {
                return null;
            }
            var taskStudentInfo = new TeachTaskStudentInfo
            {
                ClassId = classId,
                StudentId = student.userId,
                StudentName = student.userName,
                GroupId = student.teamId,
                GroupName = student.teamName,
                ColumnNum = student.columnNum,
                RowNum = student.rowNum,
                IsGroupCharge = student.userType != null && student.userType == "2",
                GroupNo = student.teamNo,
                FaceUrl = student.fileId
            };
            return taskStudentInfo;
        }

        /// <summary>
        ///     教学任务数据转新建编辑任务请求Json模型
        /// </summary>
        public AddOrUpdateTaskReq TeachTaskConverterToAddTaskReq(TeachTaskInfo teachTaskInfo)
        {
            // Builds the save request for a new or existing task, picking the lesson package and
            // subject details from the current context or from the task itself. Child tasks and
            // suitable classes are added only when there are any.
            if (teachTaskInfo == null)
            {
                return null;
            }
            var addTaskReq = new AddOrUpdateTaskReq();
            var courseTaskInfoSave = new CourseTaskInfoSave();
            // The current lesson package is shared context state, so the same task can yield
            // different requests depending on which package is open.
            var curLessonPackage = ContextService.CurrentLessonPackage;
            // courseHourId prefers the open package's id and falls back to teachTaskInfo.PackageId
            // when no package is open or its id is null or empty.
            if (curLessonPackage != null && !string.IsNullOrEmpty(curLessonPackage.lessonPackageId))
            {
                courseTaskInfoSave.courseHourId = curLessonPackage.lessonPackageId;
            }
            else
            {
                courseTaskInfoSave.courseHourId = teachTaskInfo.PackageId;
            }
            // An empty TaskId means a new task. Its subject, term, grade and school section come
            // from the open package, or stay unset if none is open. An existing task always sends
            // its own stored values instead.
            if (string.IsNullOrEmpty(teachTaskInfo.TaskId))
            {
                // 新建任务情况
                if (curLessonPackage != null)
                {
                    // 采用课时包提供的信息
                    courseTaskInfoSave.subjectId = curLessonPackage.subjectId;
                    courseTaskInfoSave.term = curLessonPackage.termId;
                    courseTaskInfoSave.grade = curLessonPackage.gradeId;
                    courseTaskInfoSave.schoolSection = curLessonPackage.schoolSection;
                }
            }
            else
            {
                // 采用任务源数据
                courseTaskInfoSave.subjectId = teachTaskInfo.SubjectId;
                courseTaskInfoSave.term = teachTaskInfo.TermId;
                courseTaskInfoSave.grade = teachTaskInfo.GradeId;
                courseTaskInfoSave.schoolSection = teachTaskInfo.SchoolSection;
            }
            // 课程
            courseTaskInfoSave.taskCode = teachTaskInfo.TaskCode;
            // For a new task this sends the empty TaskId unchanged.
            courseTaskInfoSave.courseTaskId = teachTaskInfo.TaskId;
            courseTaskInfoSave.versionNum = teachTaskInfo.VersionNum;
            // An existing task keeps its CreateTime, while a new one takes the current system time
            // formatted as "yyyy-MM-dd HH:mm:ss".
            courseTaskInfoSave.createTime = !string.IsNullOrEmpty(teachTaskInfo.TaskId)
                ? teachTaskInfo.CreateTime
                : BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow().ToString("yyyy-MM-dd HH:mm:ss");
            courseTaskInfoSave.taskTitle = teachTaskInfo.TaskTitle;
            // The Activity category is sent as "1" and every other category as "2".
            courseTaskInfoSave.taskType = teachTaskInfo.TeachTaskCategory == TeachTaskCategory.Activity
                ? "1"
                : "2";
            courseTaskInfoSave.activityType = teachTaskInfo.TeachTaskType.GetActivityTypeByTeachTaskType();
            // "0" means no active time limit and leaves beginTime and endTime unset. "1" sends
            // both times in the "yyyy-MM-dd HH:mm:ss" format. The read path treats null, "" and
            // "0" as unlimited.
            if (teachTaskInfo.IsActiveTimeNoLimit)
            {
                courseTaskInfoSave.timeActivity = "0";
            }
            else
            {
                courseTaskInfoSave.timeActivity = "1";
                courseTaskInfoSave.beginTime = teachTaskInfo.ActiveStartTime.ToString("yyyy-MM-dd HH:mm:ss");
                courseTaskInfoSave.endTime = teachTaskInfo.ActiveEndTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
            courseTaskInfoSave.sequenceNo = teachTaskInfo.SortNumber;
            // The part enum goes out through EnumToString and comes back through
            // GetTeachTaskPartBySectionType.
            courseTaskInfoSave.sectionType = teachTaskInfo.TeachTaskPart.EnumToString();
            if (teachTaskInfo.TeachChildTaskInfos.Any())
            {
                // 处理小节数据
                var subTaskList = new List<subTask>();
                // Each child task is converted through ChildTaskConverToSubTask, and null children
                // are dropped, so subTaskList can be shorter than TeachChildTaskInfos.
                foreach (var childTask in teachTaskInfo.TeachChildTaskInfos)
                {
                    var subTask = ChildTaskConverToSubTask(childTask);
                    if (subTask != null)
                    {
                        subTaskList.Add(subTask);
                    }
                }
                courseTaskInfoSave.subTaskList = subTaskList;
            }
            if (teachTaskInfo.SuitClasses.Any())
            {
                // 处理适用班级信息
                var suitClasses = new List<TaskSuitClass>();
                // Visibility is sent as taskView "1" or "0"; the read converters treat any
                // non-empty value other than "0" as visible.
                foreach (var suitClass in teachTaskInfo.SuitClasses)
                {
                    var taskSuitClass = new TaskSuitClass();
                    taskSuitClass.classId = suitClass.ClassId;
                    taskSuitClass.className = suitClass.ClassName;
                    taskSuitClass.taskView = suitClass.IsVisiable ? "1" : "0";
                    taskSuitClass.schedule = suitClass.Schedule;
                    suitClasses.Add(taskSuitClass);
                }
                courseTaskInfoSave.classList = suitClasses;
            }
            addTaskReq.courseTask = courseTaskInfoSave;
            return addTaskReq;
        }

        /// <summary>
        ///任务Json详细模型转换为教学任务详细数据
        /// </summary>
        public TeachTaskInfo TaskInfoRespConverterToTeachTaskInfo(CourseTaskInfoQuery taskInfoQuery)
        {
            // Rebuilds a full task from the detail response and fills the child tasks through
            // SubTaskConvertToChildTask. Unlike the list converter, it also reads VersionNum,
            // subject, term, grade and school section, which the save path resends for an existing
            // task.
            if (taskInfoQuery == null)
            {
                return null;
            }
            var taskInfo = new TeachTaskInfo();
            taskInfo.PackageId = taskInfoQuery.courseHourId;
            taskInfo.TaskId = taskInfoQuery.courseTaskId;
            taskInfo.TaskCode = taskInfoQuery.taskCode;
            taskInfo.VersionNum = taskInfoQuery.versionNum;
            taskInfo.CreateTime = taskInfoQuery.createTime;
            taskInfo.TaskTitle = taskInfoQuery.taskTitle;
            taskInfo.TeachTaskCategory = taskInfoQuery.taskType.GetTeachTaskCategoryByTaskType();
            taskInfo.TeachTaskType = taskInfoQuery.activityType.GetTeachTaskTypeByActivityType();
            taskInfo.TeachTaskPart = taskInfoQuery.sectionType.GetTeachTaskPartBySectionType();
            taskInfo.Status = taskInfoQuery.status;
            taskInfo.SubjectId = taskInfoQuery.subjectId;
            taskInfo.TermId = taskInfoQuery.term;
            taskInfo.GradeId = taskInfoQuery.grade;
            taskInfo.SchoolSection = taskInfoQuery.schoolSection;
            // A null or empty timeActivity, or "0", means no limit; any other value, such as "1",
            // means the task has start and end times.
            if (string.IsNullOrEmpty(taskInfoQuery.timeActivity))
            {
                taskInfo.IsActiveTimeNoLimit = true;
            }
            else if (taskInfoQuery.timeActivity == "0")
            {
                taskInfo.IsActiveTimeNoLimit = true;
            }
            else
            {
                taskInfo.IsActiveTimeNoLimit = false;
                DateTime curTime;
                // If the start time fails to parse, it falls back to now, and if the end time
                // fails, to now plus one day. When both fail, the task gets a one-day window
                // starting at load time.
                if (DateTime.TryParse(taskInfoQuery.beginTime, out curTime))
                {
                    taskInfo.ActiveStartTime = curTime;
                }
                else
                {
                    taskInfo.ActiveStartTime = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow(); ;
                }
                if (DateTime.TryParse(taskInfoQuery.endTime, out curTime))
                {
                    taskInfo.ActiveEndTime = curTime;
                }
                else
                {
                    taskInfo.ActiveEndTime = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow().AddDays(1);
                }
            }
            taskInfo.SortNumber = taskInfoQuery.sequenceNo;
            if (taskInfoQuery.classList != null)
            {
                // Suitable classes are read back with the visibility rule described below.
                foreach (var taskSuitClass in taskInfoQuery.classList)
                {
                    var teachTaskSuitClass = new TeachTaskSuitClass();
                    teachTaskSuitClass.ClassId = taskSuitClass.classId;
                    teachTaskSuitClass.ClassName = taskSuitClass.className;
                    // Only null, "" or "0" hide the class; "1", and any other value, make it
                    // visible.
                    teachTaskSuitClass.IsVisiable = !string.IsNullOrEmpty(taskSuitClass.taskView)
                                                    && taskSuitClass.taskView != "0";
                    teachTaskSuitClass.Schedule = taskSuitClass.schedule;
                    taskInfo.SuitClasses.Add(teachTaskSuitClass);
                }
            }
            if (taskInfoQuery.subTaskList != null)
            {
                foreach (var subTask in taskInfoQuery.subTaskList)
                {
                    // Each child is rebuilt in full, with resources, votes and publish classes,
                    // and is marked IsNewTask = false.
                    var childTaskInfo = SubTaskConvertToChildTask(subTask);
                    childTaskInfo.IsNewTask = false;
                    taskInfo.TeachChildTaskInfos.Add(childTaskInfo);
                }
            }
            return taskInfo;
        }

        /// <summary>
        ///     任务Json精简模型转换为教学任务详细数据
        /// </summary>
        public TeachTaskInfo TaskListRespToTeachTaskInfo(Task task)
        {
            // Builds a task from a task list entry. VersionNum, subject, term, grade and school
            // section are not read, and children come from SubTaskToChildTaskShortInfo, so the
            // result carries less than the detail converter provides.
            if (task == null)
            {
                return null;
            }
            var taskInfo = new TeachTaskInfo
            {
                PackageId = task.courseHourId,
                TaskId = task.courseTaskId,
                TaskCode = task.taskCode,
                CreateTime = task.createTime,
                TaskTitle = task.taskTitle,
                TeachTaskCategory = task.taskType.GetTeachTaskCategoryByTaskType(),
                TeachTaskType = task.activityType.GetTeachTaskTypeByActivityType(),
                TeachTaskPart = task.sectionType.GetTeachTaskPartBySectionType(),
                Status = task.status
            };
            // The time-limit rule matches the detail converter: null, "" or "0" means unlimited.
            if (string.IsNullOrEmpty(task.timeActivity))
            {
                taskInfo.IsActiveTimeNoLimit = true;
            }
            else if (task.timeActivity == "0")
            {
                taskInfo.IsActiveTimeNoLimit = true;
            }
            else
            {
                taskInfo.IsActiveTimeNoLimit = false;
                DateTime curTime;
                // Unlike the detail converter, a time that fails to parse has no fallback, so that
                // time keeps the default value a new TeachTaskInfo holds.
                if (DateTime.TryParse(task.beginTime, out curTime))
                {
                    taskInfo.ActiveStartTime = curTime;
                }
                if (DateTime.TryParse(task.endTime, out curTime))
                {
                    taskInfo.ActiveEndTime = curTime;
                }
            }
            taskInfo.SortNumber = task.sequenceNo;
            if (task.classList != null)
            {
                foreach (var taskSuitClass in task.classList)
                {
                    var teachTaskSuitClass = new TeachTaskSuitClass
                    {
                        ClassId = taskSuitClass.classId,
                        ClassName = taskSuitClass.className,
                        IsVisiable = !string.IsNullOrEmpty(taskSuitClass.taskView)
                                     && taskSuitClass.taskView != "0",
                        Schedule = taskSuitClass.schedule
                    };
                    taskInfo.SuitClasses.Add(teachTaskSuitClass);
                }
            }
            if (task.subTaskList != null)
            {
                foreach (var subTask in task.subTaskList)
                {
                    // Children come from the summary converter, so they carry no resources or vote
                    // items, and each is marked IsNewTask = false.
                    var childTaskInfo = SubTaskToChildTaskShortInfo(subTask);
                    childTaskInfo.IsNewTask = false;
                    taskInfo.TeachChildTaskInfos.Add(childTaskInfo);
                }
            }
            return taskInfo;
        }

       
    }
}
