// Stand-in for the business server ("portal"): the calls that save a teacher's work (lesson packages,
// resources, tasks, papers, coursewares, the lessons taught) and the calls that answer it back, with the
// account's classes and students, and the dictionaries asked for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PortalServer
{
    /// <summary>
    /// Each call is answered for an account: the request's userId (userid), else the account signed in
    /// by the last good prepareLogin. What is saved is kept in <see cref="Kept"/>; a list answers the
    /// entries its data file holds, if any, then the kept ones the request asks for, a page of them
    /// when it gives a pagination. The packages, coursewares and papers other teachers share are none:
    /// the stand-in keeps no one else's.
    /// </summary>
    internal sealed partial class Business
    {
        private readonly Accounts _accounts;
        private readonly Kept _kept;
        private readonly Dictionary<string, Func<JObject, JObject, string, JObject>> _calls;

        public Business(Accounts accounts, string keptFolder)
        {
            _accounts = accounts;
            _kept = new Kept(keptFolder);
            _accounts.Changes = LoginChanges;
            _calls = new Dictionary<string, Func<JObject, JObject, string, JObject>>(StringComparer.OrdinalIgnoreCase)
            {
                ["addLessonPackage"] = AddLessonPackage,
                ["getLessonPackageList"] = GetLessonPackageList,
                ["referPPTToLessonPackage"] = ReferPPTToLessonPackage,
                ["addMyContent"] = AddMyContent,
                ["getContentInfo"] = (req, reply, account) => Set(reply, "content", _kept.Find(account, "contents", "contentId", (string)req["contentId"])),
                ["getMyCloudResource"] = GetMyCloudResource,
                ["addOrUpdateTask"] = AddOrUpdateTask,
                ["getTaskInfo"] = (req, reply, account) => Set(reply, "courseTask", _kept.Find(account, "tasks", "courseTaskId", (string)req["courseTaskId"])),
                ["queryTaskList"] = (req, reply, account) => Listed(reply, "taskList", "taskNum", req,
                    Items(account, "tasks").Where(t => Asked(req, t, "courseHourId") && Asked(req, t, "catalogId") && Asked(req, t, "status")
                        && ((string)req["sectionType"] == "6" || Asked(req, t, "sectionType")) && ForClass(req, t))), // "6": MoreTask, every phase
                ["publishTask"] = PublishTask,
                ["deleteTask"] = DeleteTask,
                ["getTeachClassList"] = (req, reply, account) => Set(reply, "classList", new JArray(_accounts.Classes(account).Select(c => Class(account, c)))),
                ["getAllClassList"] = GetAllClassList,
                ["getClassStudents"] = GetClassStudents,
                ["addVote"] = AddVote,
                ["getVoteInfo"] = GetVoteInfo,
                ["addMindMap"] = SaveMindMap,
                ["modifyMindMap"] = SaveMindMap,
                ["getMindMapDetail"] = GetMindMapDetail,
                ["batchInsertBookHot"] = BatchInsertBookHot,
                ["getBookHotList"] = GetBookHotList,
                ["addMyPaper"] = AddMyPaper,
                ["modifyMyPaper"] = ModifyMyPaper,
                ["getPaperInfo"] = GetPaperInfo,
                ["batchAddQuestion"] = BatchAddQuestion,
                ["modifyQuestion"] = ModifyQuestion,
                ["getQuestionInfo"] = GetQuestionInfo,
                ["getQuestionResourceList"] = GetQuestionResourceList,
                ["getActivitieResourceList"] = (req, reply, account) => Listed(reply, "resourceList", "totalCount", req,
                    new[] { null, "", "1" }.Contains((string)req["shareRange"]) // "1": the teacher's own
                        ? Items(account, "papers").Where(p => Asked(req, p, "chapterId") && Asked(req, p, "bookId") && Meets(req, p, "resourcesName"))
                        : Enumerable.Empty<JObject>()),
                ["addPreparelogInfo"] = AddPreparelogInfo,
                ["queryPrepareLogList"] = (req, reply, account) => Listed(reply, "prepareLogList", "totalNum", req,
                    Items(account, "prepareLogs").Where(l => Asked(req, l, "catalogId") && Holds(l["preparelogName"], req["keyword"]) && Meets(req, l, "preparelogName"))),
                ["getPreparelogDetailInfo"] = (req, reply, account) => Set(reply, "prepareLogInfo", _kept.Find(account, "prepareLogs", "preparelogId", (string)req["prepareId"])),
                ["updatePreparelogInfo"] = UpdatePreparelogInfo,
                ["saveAsPreparelog"] = SaveAsPreparelog,
                ["batchAddStorageResources"] = BatchAddStorageResources,
                ["getStorageResourcesList"] = GetStorageResourcesList,
                ["addTeachingPlan"] = AddTeachingPlan,
                ["modifyTeachingPlan"] = ModifyTeachingPlan,
                ["getTeachingPlanByPrepareLogId"] = (req, reply, account) => Set(reply, "teachingPlan",
                    Items(account, "teachingPlans").FirstOrDefault(p => (string)p["coursewareId"] == (string)req["preparelogId"])),
                ["updateMyContent"] = UpdateMyContent,
                ["pcTeachingLogin"] = PcTeachingLogin,
                ["getTeachRecordList"] = (req, reply, account) => Listed(reply, "teachingRecordList", "totalNum", req,
                    Items(account, "teachRecords").Where(r => Asked(req, r, "classId") && Asked(req, r, "subjectId") && Asked(req, r, "catalogId")
                        && Holds(r["lessonPackageName"], req["searchContent"]) && Within(r, (string)req["startTime"], (string)req["endTime"]))),
                // The data file's dictionary items of the types asked.
                ["getDictItemList"] = (req, reply, account) => Set(reply, "dictList", new JArray((reply["dictList"] ?? new JArray()).Children<JObject>()
                    .Where(d => req["dictTypeList"]?.Any(t => (string)t["dictTypeId"] == (string)d["dictTypeId"]) == true))),
                ["editLessonPackage"] = EditLessonPackage,
                ["setDefaultLessonPackage"] = SetDefaultLessonPackage,
                ["saveTask"] = SaveTask,
                ["addMyCloudResource"] = AddMyCloudResource,
                ["addMyCloudFolder"] = AddMyCloudFolder,
                ["updateMyCloudFolder"] = UpdateMyCloudFolder,
                ["addUserDefinedBook"] = AddUserDefinedBook,
                ["editUserDefinedBook"] = EditUserDefinedBook,
                ["getAllBookList"] = GetAllBookList,
                ["modifyLastTeachmaterial"] = ModifyLastTeachmaterial,
                ["getLastTeachmaterial"] = GetLastTeachmaterial,
                ["addSmartThemeInfo"] = AddSmartThemeInfo,
                ["modifySmartThemeInfo"] = ModifySmartThemeInfo,
                ["getThemePaperHierarchy"] = GetThemePaperHierarchy,
                ["savePicture"] = SavePicture,
                ["getPicAndCatalog"] = GetPicAndCatalog,
                ["addKnowledgeBindingChapter"] = AddKnowledgeBindingChapter,
                ["getIntelligenceLearnTestResourceList"] = GetIntelligenceLearnTestResourceList,
                ["changeThemeInfo"] = ChangeThemeInfo,
            };
        }

        public bool Answers(string portalName) => _calls.ContainsKey(portalName);

        /// <summary>The reply to a call: the data file's reply with the call's part.</summary>
        public JObject Answer(string portalName, JObject req, JObject reply)
        {
            var account = new[] { (string)req["userId"], (string)req["userid"], _accounts.SignedIn }.FirstOrDefault(a => !string.IsNullOrEmpty(a)) ?? "";
            lock (_kept)
                return _calls[portalName](Clean(req), reply, account);
        }

        // Lesson packages: created empty by the teacher, slides (coursewares) referred into them.
        private JObject AddLessonPackage(JObject req, JObject reply, string account)
        {
            var package = req;
            package["lessonPackageId"] = NewId();
            package["createUserId"] = account;
            package["createUserName"] = _accounts.UserInfo(account, "userName");
            package["createTime"] = package["updateTime"] = Now;
            package["resourceList"] = new JArray();
            package["isDefault"] = Items(account, "lessonPackages").Any(p => (string)p["catalogId"] == (string)package["catalogId"]) ? "0" : "1"; // the chapter's first
            Keep(account, "lessonPackages", package);
            return Set(reply, "lessonPackageId", package["lessonPackageId"]);
        }

        private JObject GetLessonPackageList(JObject req, JObject reply, string account)
        {
            var appointed = (string)req["appointLessonPackageId"];
            var found = (string)req["shareing"] == "0"
                ? Enumerable.Empty<JObject>()
                : Items(account, "lessonPackages").Where(p => string.IsNullOrEmpty(appointed)
                    ? Asked(req, p, "catalogId") && ((string)p["lessonPackageName"] ?? "").Contains((string)req["title"] ?? "")
                    : (string)p["lessonPackageId"] == appointed);
            // lessonPackageId names the package the list is about (051's refresh reads it first; 029's More packages lists its chapter).
            found = found.OrderByDescending(p => (string)p["lessonPackageId"] == (string)req["lessonPackageId"]);
            if ((string)req["isQueryDefault"] == "1")
                found = found.OrderByDescending(p => (string)p["isDefault"] == "1");
            return Listed(reply, "lessonPackageList", "totalNum", req, found);
        }

        /// <summary>Each pptId names a kept courseware, resource or slide of another package.</summary>
        private JObject ReferPPTToLessonPackage(JObject req, JObject reply, string account)
        {
            var slides = new JArray();
            foreach (var ppt in req["pptList"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
            {
                var id = (string)ppt["pptId"];
                var log = _kept.Find(account, "prepareLogs", "preparelogId", id);
                var content = _kept.Find(account, "contents", "contentId", id);
                var slide = Items(account, "lessonPackages").SelectMany(p => p["resourceList"].Children<JObject>()).FirstOrDefault(r => (string)r["resourceId"] == id);
                if (log == null && content == null && slide != null)
                {
                    slides.Add(slide.DeepClone());
                    continue;
                }
                content = content ?? new JObject();
                var file = content["fileList"]?.FirstOrDefault() ?? new JObject();
                slides.Add(Clean(new JObject
                {
                    ["resourceId"] = id,
                    ["resourceCode"] = log?["resourceCode"] ?? content["contentNo"],
                    ["resourceName"] = log?["preparelogName"] ?? content["name"],
                    ["createUserId"] = account,
                    ["file"] = new JObject
                    {
                        ["fileName"] = log?["preparelogName"] ?? file["fileName"],
                        ["filePath"] = log?["pptURL"] ?? file["localPath"],
                        ["fileMd5"] = log?["pptMD5"] ?? file["fileMd5"],
                        ["format"] = log?["format"] ?? file["format"],
                        ["createTime"] = Now,
                        ["lastmodifyTime"] = Now,
                    },
                }));
            }
            var package = _kept.Find(account, "lessonPackages", "lessonPackageId", (string)req["lessonPackageId"]);
            if (package != null)
            {
                ((JArray)package["resourceList"]).Add(slides.Children());
                package["updateTime"] = Now;
                _kept.Save(account);
            }
            return Set(reply, "resourceList", slides);
        }

        // Resources: uploaded by the teacher (the file goes to the upload first), listed in "my resources".
        private JObject AddMyContent(JObject req, JObject reply, string account)
        {
            var content = Clean(req["content"] ?? new JObject());
            foreach (var name in new[] { "bookId", "catalogId", "lessonPackageId" })
                content[name] = content[name] ?? req[name];
            content["contentId"] = NewId();
            content["contentNo"] = NewId();
            content["createUserId"] = account;
            content["createTime"] = content["lastUpdateTime"] = Now;
            Keep(account, "contents", Clean(content));
            reply["contentId"] = content["contentId"];
            return Set(reply, "contentNo", content["contentNo"]);
        }

        /// <summary>
        /// The account's resources (its uploads in the default folder "0", and those referred into its
        /// lessons' folders) by the asked chapter unless asked by type ("0"), and the folders; a folder
        /// view (operationType "4") lists the asked folder's resources, the default one's when none is asked.
        /// </summary>
        private JObject GetMyCloudResource(JObject req, JObject reply, string account)
        {
            var found = Items(account, "contents").Select(AsCloudResource).Concat(Items(account, "cloudResources"))
                .Where(c => ((string)req["requestType"] == "0" || Asked(req, c, "catalogId")) && Asked(req, c, "lessonId") && Holds(c["resourceName"], req["resourceName"]))
                .ToList();
            var folder = string.IsNullOrEmpty((string)req["folderId"]) ? "0" : (string)req["folderId"];
            reply["FolderList"] = CloudFolders(req, account, found);
            reply["resourceTypeList"] = new JArray(found.GroupBy(r => (string)r["resourceType"])
                .Select(g => new JObject { ["resourceType"] = g.Key, ["resourceTypeCount"] = g.Count().ToString() }));
            return Listed(reply, "resourceList", "totalNum", req, (string)req["operationType"] == "4" ? found.Where(r => (string)r["folderId"] == folder) : found);
        }

        private static JObject AsCloudResource(JObject c)
        {
            var file = c["fileList"]?.FirstOrDefault() ?? new JObject();
            return Clean(new JObject
            {
                ["folderId"] = "0", ["resourceId"] = c["contentId"], ["resourceName"] = c["name"], ["contentNo"] = c["contentNo"],
                ["contentKey"] = c["contentKey"], ["resourceType"] = c["contentType"], ["subContentType"] = c["subContentType"],
                ["format"] = c["format"], ["catalogId"] = c["catalogId"], ["creatorId"] = c["createUserId"], ["createName"] = c["createUserName"],
                ["createTime"] = c["createTime"], ["lastUpdateTime"] = c["lastUpdateTime"], ["shareRange"] = c["shareing"],
                ["fileMd5"] = file["fileMd5"], ["fileUrl"] = file["localPath"], ["fileSize"] = file["size"], ["isStreamFile"] = file["isStreamFile"],
            });
        }

        // Tasks: saved unpublished ("1") with their sub-tasks, published ("2") for the classes they name.
        private JObject AddOrUpdateTask(JObject req, JObject reply, string account)
        {
            var task = Clean(req["courseTask"] ?? new JObject());
            var old = _kept.Find(account, "tasks", "courseTaskId", (string)task["courseTaskId"]);
            if (old != null)
            {
                foreach (var name in new[] { "taskCode", "createTime", "status" })
                    task[name] = task[name] ?? old[name];
                task["versionNum"] = (int.TryParse((string)old["versionNum"], out var version) ? version + 1 : 1).ToString();
                old.Remove();
            }
            else
            {
                task["courseTaskId"] = NewId();
                task["taskCode"] = NewId();
                task["versionNum"] = "1";
                task["createTime"] = task["createTime"] ?? Now;
                task["status"] = task["status"] ?? "1";
            }
            task["creatorId"] = account;
            task["lastModifyTime"] = Now;
            task["catalogId"] = _kept.Find(account, "lessonPackages", "lessonPackageId", (string)task["courseHourId"])?["catalogId"];
            foreach (var sub in task["subTaskList"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
            {
                sub["courseTaskId"] = task["courseTaskId"];
                sub["subCourseTaskId"] = string.IsNullOrEmpty((string)sub["subCourseTaskId"]) ? NewId() : sub["subCourseTaskId"];
            }
            Keep(account, "tasks", Clean(task));
            reply["courseTaskId"] = task["courseTaskId"];
            return Set(reply, "status", task["status"]);
        }

        /// <summary>The task asked, or the package's unpublished ones; each sub-task's class gets its publishId.</summary>
        private JObject PublishTask(JObject req, JObject reply, string account)
        {
            var taskId = (string)req["courseTaskId"];
            foreach (var task in Items(account, "tasks").Where(t => string.IsNullOrEmpty(taskId)
                ? (string)t["courseHourId"] == (string)req["courseHourId"] && (string)t["status"] == "1"
                : (string)t["courseTaskId"] == taskId))
            {
                task["status"] = "2";
                foreach (var sub in task["subTaskList"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
                    foreach (var cls in sub["classList"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
                    {
                        cls["publishId"] = string.IsNullOrEmpty((string)cls["publishId"]) ? NewId() : cls["publishId"];
                        cls["subCourseTaskId"] = sub["subCourseTaskId"];
                        cls["status"] = "2";
                    }
                // The classes the task went to (its own, as 046 sends them, and its sub-tasks'), which the task list reads (029 TaskListViewModel copies only such a task).
                task["classList"] = new JArray(task.SelectTokens("classList[*]").Concat(task.SelectTokens("subTaskList[*].classList[*]")).GroupBy(c => (string)c["classId"])
                    .Select(g => new JObject { ["classId"] = g.Key, ["className"] = g.First()["className"], ["courseTaskId"] = task["courseTaskId"] }));
            }
            _kept.Save(account);
            return reply;
        }

        private JObject DeleteTask(JObject req, JObject reply, string account)
        {
            _kept.Find(account, "tasks", "courseTaskId", (string)req["courseTaskId"])?.Remove();
            _kept.Save(account);
            return reply;
        }

        // Classes: the account's, as its file lists them.
        private JObject GetAllClassList(JObject req, JObject reply, string account)
        {
            reply["userId"] = account;
            return Listed(reply, "teachingClassList", "totalNum", req, _accounts.Classes(account).Select(c => Class(account, c)));
        }

        private JObject GetClassStudents(JObject req, JObject reply, string account)
        {
            var cls = _accounts.Class(account, (string)req["classId"]);
            if (cls == null)
                return reply;
            var students = cls["studentInfoList"]?.Children<JObject>().ToList() ?? new List<JObject>();
            reply["classId"] = cls["classId"];
            reply["className"] = cls["className"];
            reply["studentInfoList"] = new JArray(students);
            reply["totalRow"] = students.Select(s => (int?)s["rowNum"] ?? 0).DefaultIfEmpty().Max();
            reply["totalColumn"] = students.Select(s => (int?)s["columnNum"] ?? 0).DefaultIfEmpty().Max();
            return reply;
        }

        /// <summary>A class as the class lists give it: its fields, the number of its students and its teacher.</summary>
        private JObject Class(string account, JObject cls)
        {
            var listed = (JObject)cls.DeepClone();
            listed.Remove("studentInfoList");
            listed["studentNum"] = (cls["studentInfoList"]?.Count() ?? 0).ToString();
            listed["sectionId"] = cls["schoolSection"];
            listed["teacherName"] = _accounts.UserInfo(account, "userName");
            listed["isInClass"] = "0";
            return listed;
        }

        // Homework: a paper (type "2") or game exercise ("19") of the chapter it was saved for.
        private JObject AddMyPaper(JObject req, JObject reply, string account)
        {
            var paper = req["paper"] ?? new JObject();
            var game = !string.IsNullOrEmpty((string)req["gameTemplateId"]);
            var old = _kept.Find(account, "papers", "resourcesId", (string)paper["paperId"]);
            old?.Remove();
            var kept = Clean(new JObject
            {
                ["resourcesId"] = old?["resourcesId"] ?? NewId(), ["contentNo"] = old?["contentNo"] ?? NewId(),
                ["resourcesName"] = game ? req["gameName"] : paper["title"],
                ["resourcesType"] = game ? "19" : "2", ["subContentType"] = game ? "110001" : "60002",
                ["chapterId"] = req["catalogId"], ["bookId"] = req["bookId"], ["shareRange"] = paper["share"],
                ["subjectId"] = paper["subjectId"], ["grade"] = paper["grade"], ["term"] = paper["term"], ["schoolSection"] = paper["paragraphId"],
                ["creator"] = account, ["createName"] = _accounts.UserInfo(account, "userName"),
                ["createTime"] = old?["createTime"] ?? Now, ["lastUpdateTime"] = Now,
                ["paper"] = paper, // its levels, chapters and questions, for getPaperInfo
            });
            Keep(account, "papers", kept);
            reply["paperId"] = kept["resourcesId"];
            reply["paperCode"] = kept["contentNo"];
            if (game)
            {
                reply["gameId"] = kept["resourcesId"];
                reply["gameCode"] = kept["contentNo"];
            }
            return reply;
        }

        // Coursewares (prepare logs), and the lessons taught.
        private JObject AddPreparelogInfo(JObject req, JObject reply, string account)
        {
            var log = Clean(req["prepareLogInfo"] ?? new JObject());
            log["preparelogId"] = NewId();
            log["resourceCode"] = log["resourceCode"] ?? log["preparelogId"];
            log["creatorId"] = log["teacherId"] = account;
            log["createUserName"] = _accounts.UserInfo(account, "userName");
            log["createTime"] = log["lastUpdateTime"] = Now;
            Keep(account, "prepareLogs", log);
            reply["prepareId"] = log["preparelogId"];
            return Set(reply, "createTime", log["createTime"]);
        }

        /// <summary>A class login opens a lesson: a new schedule, recorded with the class and the package taught.</summary>
        private JObject PcTeachingLogin(JObject req, JObject reply, string account)
        {
            var package = _kept.Find(account, "lessonPackages", "lessonPackageId", (string)req["lessonPackageId"]) ?? new JObject();
            var cls = _accounts.Class(account, (string)req["classId"]) ?? new JObject();
            var record = Clean(new JObject
            {
                ["scheduleId"] = NewId(), ["classId"] = req["classId"], ["className"] = cls["className"],
                ["gradeId"] = cls["gradeId"], ["gradeName"] = cls["gradeName"],
                ["lessonPackageId"] = req["lessonPackageId"], ["lessonPackageName"] = package["lessonPackageName"],
                ["bookId"] = package["bookId"], ["catalogId"] = package["catalogId"],
                ["subjectId"] = req["subjectId"] ?? package["subjectId"] ?? cls["subjectId"], ["teachingTime"] = Now,
            });
            Keep(account, "teachRecords", record);
            reply["loginId"] = NewId();
            reply["scheduleId"] = record["scheduleId"];
            reply["userId"] = req["userId"];
            reply["classId"] = req["classId"];
            reply["subjectId"] = record["subjectId"];
            return Set(reply, "termId", package["termId"]);
        }

        private static bool Within(JObject record, string start, string end)
        {
            var time = ((string)record["teachingTime"] ?? "").PadRight(16).Substring(0, 16);
            return (string.IsNullOrEmpty(start) || string.CompareOrdinal(time, start) >= 0) && (string.IsNullOrEmpty(end) || string.CompareOrdinal(time, end) <= 0);
        }

        private IEnumerable<JObject> Items(string account, string kind) => _kept.Items(account, kind).Children<JObject>();

        private void Keep(string account, string kind, JObject item)
        {
            _kept.Items(account, kind).AddFirst(item);
            _kept.Save(account);
        }

        private static JObject Set(JObject reply, string name, JToken value)
        {
            if (value != null)
                reply[name] = value.DeepClone();
            return reply;
        }

        /// <summary>The data file's entries, then the found ones; totalName counts them all, the list holds the asked page.</summary>
        private static JObject Listed(JObject reply, string listName, string totalName, JObject req, IEnumerable<JObject> found)
        {
            var all = (reply[listName] as JArray ?? new JArray()).Concat(found).ToList();
            var page = req["pagination"] as JObject;
            int pageNo = 0, perPage = 0;
            var paged = page != null && int.TryParse((string)page["pageNo"], out pageNo) && int.TryParse((string)page["numPerPage"], out perPage) && pageNo > 0 && perPage > 0;
            reply[totalName] = all.Count;
            reply[listName] = new JArray((paged ? all.Skip((pageNo - 1) * perPage).Take(perPage) : all).Select(i => i.DeepClone()));
            return reply;
        }

        /// <summary>True when the request leaves the field out or its value (a comma-separated list) holds the item's.</summary>
        private static bool Asked(JObject req, JObject item, string field)
        {
            var asked = (string)req[field];
            var value = (string)item[field];
            return string.IsNullOrEmpty(asked) || value == null || asked.Split(',').Contains(value);
        }

        /// <summary>True when the request leaves classId out or the task or one of its sub-tasks is for the class.</summary>
        private static bool ForClass(JObject req, JObject task)
        {
            var asked = (string)req["classId"];
            return string.IsNullOrEmpty(asked) || task.SelectTokens("$..classList[*].classId").Any(c => asked.Split(',').Contains((string)c));
        }

        /// <summary>
        /// The request's searchConditionList: EQUAL and IN list the values, MATCH and FUZZY_MATCH a part of
        /// the text; the key "title" is the item's name (its nameField). An item without the key's field
        /// meets none of these.
        /// </summary>
        private static bool Meets(JObject req, JObject item, string nameField)
        {
            foreach (var condition in req["searchConditionList"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
            {
                var key = (string)condition["key"] ?? "";
                var value = (string)item[key == "title" ? nameField : key] ?? "";
                var asked = (string)condition["value"];
                var op = (string)condition["operator"];
                if (string.IsNullOrEmpty(asked))
                    continue;
                if ((op == "EQUAL" || op == "IN") && !asked.Split(',').Contains(value))
                    return false;
                if ((op == "MATCH" || op == "FUZZY_MATCH") && !Holds(value, asked))
                    return false;
            }
            return true;
        }

        private static bool Holds(JToken text, JToken part) =>
            string.IsNullOrEmpty((string)part) || ((string)text ?? "").IndexOf((string)part, StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>A copy without the null fields (the client sends every field, and an alias's null would hide its twin's value).</summary>
        private static JObject Clean(JToken token)
        {
            var copy = (JObject)token.DeepClone();
            foreach (var empty in copy.Descendants().OfType<JProperty>().Where(p => p.Value.Type == JTokenType.Null).ToList())
                empty.Remove();
            return copy;
        }

        private static string NewId() => Guid.NewGuid().ToString("N");

        private static string Now => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }
}
