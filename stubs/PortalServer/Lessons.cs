// Stand-in for the business server ("portal"): the teacher's lesson packages edited and made the default,
// tasks copied, the cloud disk's folders and the resources referred into a lesson, the user-defined books,
// the exam centre's themes, the works, the knowledge points' bindings, the skin and the last book used.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PortalServer
{
    /// <summary>
    /// Kept per account beside the other kinds: "folders" and "cloudResources" (the cloud disk),
    /// "books" (user-defined), "themes", "pictures", "knowledgeBindings", "lastBooks" (newest first)
    /// and "userInfo" (the login's fields the teacher changed: themeId).
    /// </summary>
    internal sealed partial class Business
    {
        // Lessons and tasks.
        private JObject EditLessonPackage(JObject req, JObject reply, string account)
        {
            var package = _kept.Find(account, "lessonPackages", "lessonPackageId", (string)req["lessonPackageId"]);
            if (package == null)
                return reply;
            foreach (var name in new[] { "lessonPackageName", "shareRange" })
                package[name] = req[name] ?? package[name];
            package["updateTime"] = Now;
            _kept.Save(account);
            return reply;
        }

        /// <summary>The package becomes its chapter's default ("1"), the chapter's other packages not ("0").</summary>
        private JObject SetDefaultLessonPackage(JObject req, JObject reply, string account)
        {
            var package = _kept.Find(account, "lessonPackages", "lessonPackageId", (string)req["lessonPackageId"]);
            if (package == null)
                return reply;
            foreach (var other in Items(account, "lessonPackages").Where(p => (string)p["catalogId"] == (string)package["catalogId"]))
                other["isDefault"] = other == package ? "1" : "0";
            _kept.Save(account);
            return reply;
        }

        /// <summary>A copy of the task under the new title: unpublished, its sub-tasks' classes not yet given the task.</summary>
        private JObject SaveTask(JObject req, JObject reply, string account)
        {
            var source = _kept.Find(account, "tasks", "courseTaskId", (string)req["courseTaskId"]);
            if (source == null)
                return reply;
            var copy = (JObject)source.DeepClone();
            copy["courseTaskId"] = NewId();
            copy["taskCode"] = NewId();
            copy["taskTitle"] = req["taskTitle"] ?? source["taskTitle"];
            copy["versionNum"] = "1";
            copy["status"] = "1";
            copy["createTime"] = copy["lastModifyTime"] = Now;
            copy.Remove("classList");
            foreach (var sub in copy["subTaskList"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
            {
                sub["courseTaskId"] = copy["courseTaskId"];
                sub["subCourseTaskId"] = NewId();
                foreach (var cls in sub["classList"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
                {
                    cls.Remove("publishId");
                    cls.Remove("status");
                    cls["subCourseTaskId"] = sub["subCourseTaskId"];
                }
            }
            Keep(account, "tasks", copy);
            return Set(reply, "courseTaskId", copy["courseTaskId"]);
        }

        // The cloud disk: the teacher's folders of a chapter, and resources referred into a lesson's folder.
        private JObject AddMyCloudFolder(JObject req, JObject reply, string account)
        {
            Keep(account, "folders", Clean(new JObject
            {
                ["folderId"] = NewId(), ["folderName"] = req["folderName"], ["catalogId"] = req["chapterId"], ["folderType"] = "1",
                ["folderSort"] = (_kept.Items(account, "folders").Count + 1).ToString(),
            }));
            return reply;
        }

        private JObject UpdateMyCloudFolder(JObject req, JObject reply, string account)
        {
            var folder = _kept.Find(account, "folders", "folderId", (string)req["folderId"]);
            if (folder != null)
            {
                folder["folderName"] = req["folderName"] ?? folder["folderName"];
                _kept.Save(account);
            }
            return reply;
        }

        /// <summary>The resource into the folder (the default one, "0", when none is named) of the lesson; 102305 when it is there already.</summary>
        private JObject AddMyCloudResource(JObject req, JObject reply, string account)
        {
            var folderId = string.IsNullOrEmpty((string)req["folderId"]) ? "0" : (string)req["folderId"];
            if (Items(account, "cloudResources").Any(r => (string)r["resourceId"] == (string)req["resourceId"] && (string)r["lessonId"] == (string)req["lessonId"] && (string)r["folderId"] == folderId))
                return new JObject { ["serverResult"] = new JObject { ["resultCode"] = 102305, ["resultMessage"] = "the resource is in the folder already" } };
            var resource = KeptResource(account, (string)req["resourceId"]) ?? new JObject { ["resourceId"] = req["resourceId"] };
            resource["subContentType"] = resource["subContentType"] ?? req["subcontentType"];
            resource["folderId"] = folderId;
            resource["lessonId"] = resource["courseHourId"] = req["lessonId"];
            resource["catalogId"] = _kept.Find(account, "lessonPackages", "lessonPackageId", (string)req["lessonId"])?["catalogId"];
            resource["creatorId"] = account;
            resource["createTime"] = resource["lastUpdateTime"] = Now;
            Keep(account, "cloudResources", Clean(resource));
            return reply;
        }

        /// <summary>The asked chapter's folders, oldest first, each with the number of its resources, then the default folder "0".</summary>
        private JArray CloudFolders(JObject req, string account, List<JObject> resources)
        {
            var folders = Items(account, "folders").Reverse().Where(f => (string)req["requestType"] == "0" || Asked(req, f, "catalogId"))
                .Select(f => (JObject)f.DeepClone())
                .Append(new JObject { ["folderId"] = "0", ["folderName"] = "My resources", ["folderType"] = "0" }).ToList();
            foreach (var folder in folders)
                folder["folderTotal"] = resources.Count(r => (string)r["folderId"] == (string)folder["folderId"]).ToString();
            return new JArray(folders);
        }

        /// <summary>A kept content, paper or courseware as a resource of the cloud disk or a knowledge point; null when none has the id.</summary>
        private JObject KeptResource(string account, string id)
        {
            var content = _kept.Find(account, "contents", "contentId", id);
            if (content != null)
                return AsCloudResource(content);
            var paper = _kept.Find(account, "papers", "resourcesId", id);
            var log = _kept.Find(account, "prepareLogs", "preparelogId", id);
            if (paper == null && log == null)
                return null;
            return Clean(new JObject
            {
                ["resourceId"] = id, ["resourceName"] = paper?["resourcesName"] ?? log["preparelogName"], ["contentNo"] = paper?["contentNo"] ?? log["resourceCode"],
                ["resourceType"] = paper?["resourcesType"], ["subContentType"] = paper?["subContentType"],
                ["format"] = log?["format"], ["fileUrl"] = log?["pptURL"], ["fileMd5"] = log?["pptMD5"],
            });
        }

        // User-defined books: the teacher's own, with their chapters; the last book and chapter opened.
        private JObject AddUserDefinedBook(JObject req, JObject reply, string account)
        {
            var bookId = NewId();
            Keep(account, "books", Clean(new JObject
            {
                ["bookId"] = bookId, ["contentId"] = NewId(), ["contentNo"] = NewId(), ["versionNum"] = "1", ["isUserDefinedBook"] = "1", ["status"] = "1",
                ["paragraphId"] = req["schoolsection"], ["gradeId"] = req["gradeId"], ["subjectId"] = req["subjectId"], ["termId"] = req["termId"], ["shareRange"] = req["sharerange"],
                ["creatorId"] = account, ["creator"] = account, ["creatorName"] = _accounts.UserInfo(account, "userName"), ["createDate"] = Now,
                // A book has one chapter at least: the client adds a chapter beside or under another.
                ["teachMaterialCatalogList"] = new JArray(new JObject { ["catalogId"] = NewId(), ["parentCatalogId"] = bookId, ["isLeaf"] = "1", ["pageNum"] = "1" }),
            }));
            return reply;
        }

        /// <summary>The whole book as the client sends it; its new chapters get their ids, and the book a new content.</summary>
        private JObject EditUserDefinedBook(JObject req, JObject reply, string account)
        {
            var book = Clean(req["book"] ?? new JObject());
            var old = _kept.Find(account, "books", "bookId", (string)book["bookId"]);
            if (old == null)
                return reply;
            Number(book["teachMaterialCatalogList"], (string)book["bookId"]);
            foreach (var name in new[] { "contentNo", "isUserDefinedBook", "status", "creatorId", "creator", "creatorName" })
                book[name] = old[name];
            book["contentId"] = NewId();
            book["versionNum"] = (((int?)old["versionNum"] ?? 0) + 1).ToString();
            book["createDate"] = Now;
            old.Replace(book);
            _kept.Save(account);
            reply["newContentId"] = book["contentId"];
            reply["contentNo"] = book["contentNo"];
            return Set(reply, "updateTime", book["createDate"]);
        }

        /// <summary>The catalogue's chapters under their parent, a new one (the client sends it without an id) given an id.</summary>
        private static void Number(JToken catalogs, string parentId)
        {
            foreach (var catalog in catalogs?.Children<JObject>() ?? Enumerable.Empty<JObject>())
            {
                catalog["catalogId"] = string.IsNullOrEmpty((string)catalog["catalogId"]) ? NewId() : catalog["catalogId"];
                catalog["parentCatalogId"] = parentId;
                catalog["isLeaf"] = catalog["childTeachMaterialCatalogList"]?.Any() == true ? "0" : "1";
                Number(catalog["childTeachMaterialCatalogList"], (string)catalog["catalogId"]);
            }
        }

        /// <summary>The user-defined books (IsUserDefined "1") the request asks; other book lists are the data file's.</summary>
        private JObject GetAllBookList(JObject req, JObject reply, string account)
        {
            if ((string)req["IsUserDefined"] != "1")
                return reply;
            var sections = ((string)req["sectionIds"] ?? "").Split(',');
            var found = Items(account, "books").Select(b =>
            {
                var book = (JObject)b.DeepClone();
                book["isRecent"] = _kept.Find(account, "lastBooks", "bookId", (string)b["bookId"]) == null ? "0" : "1";
                return book;
            }).Where(b => (string.IsNullOrEmpty((string)req["sectionIds"]) || sections.Contains((string)b["paragraphId"]))
                && (string.IsNullOrEmpty((string)req["myUserId"]) || (string)req["myUserId"] == (string)b["creatorId"])
                && Holds(b["bookName"], req["nameOrKeyword"]) && Meets(req, b, "bookName"));
            return Listed(reply, "bookList", "totalNum", req, found);
        }

        private JObject ModifyLastTeachmaterial(JObject req, JObject reply, string account)
        {
            account = string.IsNullOrEmpty((string)req["teacherId"]) ? account : (string)req["teacherId"];
            _kept.Find(account, "lastBooks", "bookId", (string)req["teachmaterialId"])?.Remove();
            Keep(account, "lastBooks", Clean(new JObject { ["bookId"] = req["teachmaterialId"], ["catalogId"] = req["catalogId"] }));
            return reply;
        }

        /// <summary>
        /// The books last opened, newest first, each on its last chapter: the data file's book of that id or
        /// the teacher's own (with its chapters as a catalogList); then the data file's others.
        /// </summary>
        private JObject GetLastTeachmaterial(JObject req, JObject reply, string account)
        {
            var given = reply["bookList"]?.Children<JObject>().ToList() ?? new List<JObject>();
            var recent = Items(account, "lastBooks").Select(last =>
            {
                var id = (string)last["bookId"];
                var book = (JObject)(given.FirstOrDefault(b => (string)b["bookId"] == id) ?? _kept.Find(account, "books", "bookId", id))?.DeepClone();
                if (book == null)
                    return null;
                if (book["teachMaterialCatalogList"] != null)
                    book["catalogList"] = new JArray(Flat(book["teachMaterialCatalogList"]).Select(c =>
                    {
                        var chapter = (JObject)c.DeepClone();
                        chapter.Remove("childTeachMaterialCatalogList");
                        return chapter;
                    }));
                book["catalogId"] = last["catalogId"];
                return book;
            }).Where(b => b != null).ToList();
            var books = recent.Concat(given.Where(b => recent.All(r => (string)r["bookId"] != (string)b["bookId"]))).ToList();
            reply["bookList"] = new JArray(books);
            return Set(reply, "totalNum", books.Count.ToString());
        }

        private static IEnumerable<JObject> Flat(JToken catalogs) =>
            (catalogs?.Children<JObject>() ?? Enumerable.Empty<JObject>()).SelectMany(c => new[] { c }.Concat(Flat(c["childTeachMaterialCatalogList"])));

        // The exam centre's themes: chapters the teacher adds under a theme, and renames.
        private JObject AddSmartThemeInfo(JObject req, JObject reply, string account)
        {
            var theme = Clean(new JObject
            {
                ["themeId"] = NewId(), ["themeName"] = req["themeName"], ["parentThemeId"] = req["parentThemeId"], ["description"] = req["description"],
                ["schoolSection"] = req["schoolSection"], ["subjectId"] = req["subjectId"], ["grade"] = req["gradeId"], ["term"] = req["termId"],
                ["shareRange"] = req["shareRange"], ["logoPath"] = req["logoPath"], ["isPaper"] = "0",
                ["creator"] = account, ["creatorName"] = _accounts.UserInfo(account, "userName"), ["createTime"] = Now, ["lastUpdateTime"] = Now,
            });
            Keep(account, "themes", theme);
            // 002 BookCatalogView takes the creator from addThemeReq.
            var added = Clean(req);
            foreach (var name in new[] { "creator", "createTime", "lastUpdateTime" })
                added[name] = theme[name];
            reply["addThemeReq"] = added;
            return Set(reply, "themeId", theme["themeId"]);
        }

        private JObject ModifySmartThemeInfo(JObject req, JObject reply, string account)
        {
            var theme = _kept.Find(account, "themes", "themeId", (string)req["themeId"]);
            if (theme == null)
                return reply;
            foreach (var name in new[] { "themeName", "description", "schoolSection", "subjectId", "parentThemeId", "logoPath", "themeType", "status" })
                theme[name] = req[name] ?? theme[name];
            theme["grade"] = req["gradeId"] ?? theme["grade"];
            theme["term"] = req["termId"] ?? theme["term"];
            theme["lastUpdateTime"] = Now;
            _kept.Save(account);
            return reply;
        }

        /// <summary>The kept themes under the asked one, oldest first; the papers asked (isQueryPaper) are none of them.</summary>
        private JObject GetThemePaperHierarchy(JObject req, JObject reply, string account)
        {
            var themes = Items(account, "themes").Reverse().ToList();
            var found = (bool?)req["isQueryPaper"] == true ? new List<JObject>() : themes
                .Where(t => ((string)t["parentThemeId"] ?? "") == ((string)req["themeId"] ?? "") && Holds(t["themeName"], req["searchThemeName"]))
                .Select(t =>
                {
                    var theme = (JObject)t.DeepClone();
                    theme["hasChildNode"] = themes.Any(c => (string)c["parentThemeId"] == (string)t["themeId"]);
                    theme["isLeaf"] = (bool)theme["hasChildNode"] ? "0" : "1";
                    return theme;
                }).ToList();
            return Listed(reply, "ThemePaperHierarchyList", "totalNum", req, found);
        }

        // Works: a file the teacher uploads into a works folder.
        private JObject SavePicture(JObject req, JObject reply, string account)
        {
            var picture = Clean(req["pictureInfo"] ?? new JObject());
            // The client's model sends its display members too (Id, Name, ...): those are not the work's.
            foreach (var shown in picture.Properties().Where(p => char.IsUpper(p.Name[0])).ToList())
                shown.Remove();
            var folder = picture["pictureCatalogList"]?.FirstOrDefault() ?? new JObject();
            picture["picId"] = NewId();
            picture["picName"] = picture["picName"] ?? folder["picName"];
            picture["catalogId"] = picture["catalogId"] ?? folder["catalogId"];
            picture["creatorId"] = account;
            picture["creatorName"] = _accounts.UserInfo(account, "userName");
            picture["isDel"] = "0";
            picture["createTime"] = picture["lastModifyTime"] = Now;
            Keep(account, "pictures", Clean(picture));
            return Set(reply, "pictureId", picture["picId"]);
        }

        /// <summary>The works of the asked folder (a work saved without one is in the root, "0"), a page of them.</summary>
        private JObject GetPicAndCatalog(JObject req, JObject reply, string account)
        {
            var folder = (string)req["catalogId"];
            var found = Items(account, "pictures").Where(p => (string.IsNullOrEmpty(folder)
                    || p["pictureCatalogList"]?.Any(c => (string.IsNullOrEmpty((string)c["catalogId"]) ? "0" : (string)c["catalogId"]) == folder) == true)
                && Asked(req, p, "resourceType") && Holds(p["picName"], req["name"]));
            var page = new JObject { ["pagination"] = new JObject { ["pageNo"] = req["pageNum"], ["numPerPage"] = req["numPerPage"] } };
            return Listed(reply, "pictureInfoList", "totalPicNum", page, found);
        }

        // Knowledge points of a chapter (031's learn-test editor): the resources and questions bound to each.
        private JObject AddKnowledgeBindingChapter(JObject req, JObject reply, string account)
        {
            var chapter = Clean(req["catalogInfo"] ?? new JObject());
            foreach (var knowledge in chapter["knowledgeList"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
            {
                Binding(account, (string)chapter["catalogId"], (string)knowledge["knowledgeId"])?.Remove();
                knowledge["bookId"] = chapter["bookId"];
                knowledge["catalogId"] = chapter["catalogId"];
                Keep(account, "knowledgeBindings", knowledge);
            }
            return Set(reply, "catalogId", chapter["catalogId"]);
        }

        private JObject GetIntelligenceLearnTestResourceList(JObject req, JObject reply, string account)
        {
            var ids = Binding(account, (string)req["catalogId"], (string)req["knowledgeId"])?["resourceList"]?.Values<string>() ?? Enumerable.Empty<string>();
            return Set(reply, "resourceList", new JArray(ids.Select(id => KeptResource(account, id) ?? new JObject { ["resourceId"] = id })));
        }

        private JObject Binding(string account, string catalogId, string knowledgeId) =>
            Items(account, "knowledgeBindings").FirstOrDefault(k => (string)k["catalogId"] == catalogId && (string)k["knowledgeId"] == knowledgeId);

        /// <summary>The skin chosen (051 SkinSettings), which the account's next login carries (<see cref="LoginChanges"/>).</summary>
        private JObject ChangeThemeInfo(JObject req, JObject reply, string account)
        {
            var info = Items(account, "userInfo").FirstOrDefault();
            if (info == null)
                _kept.Items(account, "userInfo").Add(info = new JObject());
            info["themeId"] = req["themeId"];
            _kept.Save(account);
            return reply;
        }

        /// <summary>The UserInfo fields the account changed, for its login's reply; null when none.</summary>
        private JObject LoginChanges(string account)
        {
            lock (_kept)
                return (JObject)Items(account, "userInfo").FirstOrDefault()?.DeepClone();
        }
    }
}
