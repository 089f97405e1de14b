// Stand-in for the business server ("portal"): the votes a teacher publishes, the mind maps saved, and
// the hot spots a courseware puts on its book's pages, kept per account and answered back.
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PortalServer
{
    internal sealed partial class Business
    {
        // Votes: 039 VoteTopicSelectView publishes one with its items; VoteDetials asks it by voteId.
        private JObject AddVote(JObject req, JObject reply, string account)
        {
            var vote = Clean(req["vote"] ?? new JObject());
            vote["voteId"] = NewId();
            vote["voteCode"] = NewId();
            vote["versionNum"] = "1";
            vote["creatorId"] = account;
            vote["status"] = "0";
            foreach (var name in new[] { "bookId", "catalogId", "coursewareId", "courseHourId" })
                vote[name] = req[name];
            foreach (var item in vote["itemList"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
                item["voteitemId"] = NewId();
            Keep(account, "votes", Clean(vote));
            return Set(reply, "voteId", vote["voteId"]);
        }

        private JObject GetVoteInfo(JObject req, JObject reply, string account) =>
            Set(reply, "vote", _kept.Find(account, "votes", "voteId", (string)req["voteId"]));

        /// <summary>
        /// 024 MindMapLocalService: a new map (addMindMap, its file as filePath) or the account's map saved
        /// again (modifyMindMap, the same id and code, its version one up, its file as sourceFilePath),
        /// kept as getMindMapDetail answers it.
        /// </summary>
        private JObject SaveMindMap(JObject req, JObject reply, string account)
        {
            var map = _kept.Find(account, "mindMaps", "mindMapId", (string)req["mindMapId"]);
            map?.Remove();
            map = map ?? new JObject
            {
                ["mindMapId"] = NewId(), ["mindMapCode"] = NewId(), ["versionNum"] = "0",
                ["creatorId"] = account, ["creatorName"] = _accounts.UserInfo(account, "userName"),
            };
            map.Merge(Clean(new JObject
            {
                ["mindMapName"] = req["name"], ["sourceFilePath"] = req["sourceFilePath"] ?? req["filePath"], ["mindMapMD5"] = req["mindMapMD5"],
                ["format"] = req["format"], ["subContentType"] = req["subContentType"], ["shareRange"] = req["shareRange"],
                ["schoolSection"] = req["schoolSection"], ["gradeId"] = req["gradeId"], ["subjectId"] = req["subjectId"], ["termId"] = req["termId"],
                ["bookId"] = req["bookId"], ["catalogId"] = req["catalogId"],
                ["versionNum"] = ((int.TryParse((string)map["versionNum"], out var version) ? version : 0) + 1).ToString(), ["lastUpdateTime"] = Now,
            }));
            Keep(account, "mindMaps", map);
            reply["lastModifyTime"] = Now;
            return Set(reply, "mindMapId", map["mindMapId"]);
        }

        private JObject GetMindMapDetail(JObject req, JObject reply, string account)
        {
            var map = _kept.Find(account, "mindMaps", "mindMapId", (string)req["mindMapId"]);
            if (map != null)
                reply.Merge(map);
            return reply;
        }

        /// <summary>
        /// 060 EpubPrepareLogViewModelBase saves a courseware's whole list of hot spots: it replaces the
        /// ones kept for the prepare log. One sent with its hotId keeps it and what the list gave it (its
        /// resource's code and files, which the save leaves out); a new one gets a hotId, and the code and
        /// files of the kept resource it points at. The reply gives each sent hot spot its newHotId.
        /// </summary>
        private JObject BatchInsertBookHot(JObject req, JObject reply, string account)
        {
            var logId = (string)req["prepareLogId"];
            var hots = _kept.Items(account, "bookHots");
            var old = hots.Children<JObject>().Where(h => (string)h["prepareLogId"] == logId).ToList();
            old.ForEach(h => h.Remove());
            var saved = new JArray();
            foreach (var sent in req["bookHotList"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
            {
                var hot = old.FirstOrDefault(h => sent["hotId"] != null && (string)h["hotId"] == (string)sent["hotId"]);
                if (hot == null)
                {
                    var content = _kept.Find(account, "contents", "contentId", (string)sent["contentId"]);
                    hot = Clean(new JObject
                    {
                        ["hotId"] = NewId(), ["resourceCode"] = content?["contentNo"], ["contentKey"] = content?["contentKey"],
                        ["courseWareFileList"] = content?["fileList"] == null ? null : new JArray(content["fileList"].Children<JObject>().Select(f => Clean(new JObject
                        {
                            ["fileId"] = f["fileMd5"], ["fileName"] = f["fileName"], ["fileFormat"] = f["format"], ["fileUrl"] = f["localPath"], ["isStreamFile"] = f["isStreamFile"],
                        }))),
                    });
                }
                hot.Merge(Clean(new JObject
                {
                    ["prepareLogId"] = logId, ["bookId"] = req["bookId"], ["catalogId"] = sent["lessonNum"], ["pageNum"] = Whole(sent["pageNum"]),
                    ["left"] = Whole(sent["startWidth"]), ["top"] = Whole(sent["startHeight"]), ["right"] = Whole(sent["endWidth"]), ["bottom"] = Whole(sent["endHeight"]),
                    ["courseWareId"] = sent["contentId"], ["title"] = sent["title"], ["type"] = sent["type"], ["resourceType"] = sent["type"],
                    ["format"] = sent["format"], ["subContentType"] = sent["subContentType"], ["status"] = 1, ["createrId"] = account, ["lastUpdateTime"] = Now,
                }));
                hots.Add(hot);
                var answered = (JObject)sent.DeepClone();
                answered["newHotId"] = hot["hotId"];
                saved.Add(answered);
            }
            _kept.Save(account);
            return Set(reply, "hotList", saved);
        }

        /// <summary>The hot spots of the prepare log (and book, and page) asked.</summary>
        private JObject GetBookHotList(JObject req, JObject reply, string account)
        {
            var found = Items(account, "bookHots").Where(h => Asked(req, h, "prepareLogId") && Asked(req, h, "bookId") && Asked(req, h, "pageNum")).ToList();
            Set(reply, "bookId", req["bookId"]);
            Set(reply, "resourcesId", req["prepareLogId"]);
            reply["totalRecord"] = found.Count;
            return Set(reply, "bookHotList", new JArray(found));
        }

        private static int Whole(JToken number) =>
            double.TryParse((string)number, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? (int)Math.Round(value) : 0;
    }
}
