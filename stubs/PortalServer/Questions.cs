// Stand-in for the business server ("portal"): the questions a teacher saves (alone, as a paper's new
// questions or as a class test's capture), kept per account as "questions", and the papers kept by
// AddMyPaper ("papers") saved again and answered back with their levels and questions.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PortalServer
{
    /// <summary>
    /// A question is kept as the client sends it (batchAddQuestion's and modifyQuestion's lower-case
    /// fields, which the detail reads back as they are and the lists read whatever their case), under
    /// its questionid and questioncode, its sub-questions under their childids.
    /// </summary>
    internal sealed partial class Business
    {
        private static readonly string[] QuestionIdNames = { "questionid", "resourcesId", "questioncode", "resourceCode" };

        /// <summary>Each question of questionlist kept as a new one; the reply gives their ids in the order sent.</summary>
        private JObject BatchAddQuestion(JObject req, JObject reply, string account)
        {
            var kept = (req["questionlist"] ?? new JArray()).Children<JObject>().Select(q => KeepQuestion(account, q, null)).ToList();
            return Set(reply, "questionList", new JArray(kept.Select(q => new JObject { ["questionid"] = q["questionid"] })));
        }

        /// <summary>Each question of questionList saved over the account's kept one of its id (one not kept is kept as a new one); the reply gives the ids in the order sent.</summary>
        private JObject ModifyQuestion(JObject req, JObject reply, string account)
        {
            var ids = new JArray();
            foreach (var question in (req["questionList"] ?? new JArray()).Children<JObject>().ToList())
            {
                var old = _kept.Find(account, "questions", "questionid", (string)question["questionid"]);
                old?.Remove();
                ids.Add(KeepQuestion(account, question, old)["questionid"]);
            }
            return Set(reply, "questionIdList", ids);
        }

        /// <summary>The question under the old one's id and code, else new ones; the account's (before any login: the sent creator's).</summary>
        private JObject KeepQuestion(string account, JObject question, JObject old)
        {
            var creator = account.Length > 0 ? account : (string)(question["creatorId"] ?? question["creator"]);
            foreach (var id in question.Properties().Where(p => QuestionIdNames.Contains(p.Name, StringComparer.OrdinalIgnoreCase)).ToList())
                id.Remove();
            question["questionid"] = old?["questionid"] ?? NewId();
            question["questioncode"] = old?["questioncode"] ?? NewId();
            question["creator"] = question["creatorId"] = creator;
            question["creatorname"] = _accounts.UserInfo(account, "userName");
            question["createtime"] = old?["createtime"] ?? Now;
            question["updatetime"] = Now;
            foreach (var child in question["childquestionlist"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
                child["childid"] = string.IsNullOrEmpty((string)child["childid"]) ? NewId() : child["childid"];
            Keep(account, "questions", question);
            return question;
        }

        private JObject GetQuestionInfo(JObject req, JObject reply, string account) =>
            Set(reply, "question", _kept.Find(account, "questions", "questionid", (string)req["questionid"]));

        /// <summary>
        /// The question bank: the account's questions of the chapter asked that meet the searchConditionList,
        /// newest first, a page of them; resourceNumList counts them by type ("all": every type) whatever
        /// type is asked. The recommended ones, the students' wrong ones and the favourites are none: the
        /// stand-in keeps no one else's questions and no favourites.
        /// </summary>
        private JObject GetQuestionResourceList(JObject req, JObject reply, string account)
        {
            var chapter = (string)req["chapterId"];
            var conditions = req["searchConditionList"]?.Children<JObject>().ToList() ?? new List<JObject>();
            Func<JObject, bool> ofType = q => conditions.Where(c => (string)c["key"] == "questionType").All(c => Searched(q, c));
            var found = new[] { "recommend", "errorQuestion", "myFavorite" }.Any(f => (string)req[f] == "1")
                ? new List<JObject>()
                : Items(account, "questions").Where(q => (string.IsNullOrEmpty(chapter) || q.SelectTokens("teachingmateriallist[*].chapterlist[*].chapterid").Any(c => (string)c == chapter))
                    && conditions.Where(c => (string)c["key"] != "questionType").All(c => Searched(q, c))).ToList();
            reply["resourceNumList"] = new JArray(new[] { new JObject { ["resourcetype"] = "all", ["num"] = found.Count } }.Concat(found
                .Where(q => q["typelevel"] != null).GroupBy(q => (string)q["typelevel"])
                .Select(g => new JObject { ["resourcetype"] = g.Key, ["resourceTypeName"] = g.First()["typelevelName"], ["num"] = g.Count() })));
            return Listed(reply, "questionList", "totalNum", req, found.Where(ofType));
        }

        /// <summary>
        /// A search condition the question meets: EQUAL and IN list the values, MATCH, FUZZY_MATCH and
        /// INLIKE a part of the text. The key is the question's field whatever its case; "questionType" is
        /// its typelevel, "knowledgeid" one of its knowledge points ("0" when the teacher picked none).
        /// </summary>
        private static bool Searched(JObject question, JObject condition)
        {
            var key = (string)condition["key"] ?? "";
            var asked = (string)condition["value"];
            if (string.IsNullOrEmpty(asked) || (key == "knowledgeid" && asked == "0"))
                return true;
            var values = key == "knowledgeid"
                ? question.SelectTokens("knowledgelist[*].knowledgeId").Select(v => (string)v)
                : new[] { (string)question.GetValue(key == "questionType" ? "typelevel" : key, StringComparison.OrdinalIgnoreCase) ?? "" };
            var op = (string)condition["operator"];
            return op == "EQUAL" || op == "IN" ? values.Any(asked.Split(',').Contains) : values.Any(v => Holds(v, asked));
        }

        /// <summary>
        /// A kept paper's details (asked by paperId, or by GameId as a resource opened from a list asks it):
        /// the paper as saved, its levels' chapters holding the kept questions with the scores the paper gives them.
        /// </summary>
        private JObject GetPaperInfo(JObject req, JObject reply, string account)
        {
            var kept = _kept.Find(account, "papers", "resourcesId", (string)(req["paperId"] ?? req["GameId"]));
            if (kept == null)
                return reply;
            var paper = kept["paper"] ?? new JObject();
            var info = new JObject();
            foreach (var name in new[] { "title", "type", "status", "grade", "subjectId", "term", "share", "totalScore", "passScore", "excellentScore", "useTime", "version", "detail", "keyword", "avgDegree", "pmodel" })
                info[name] = paper[name];
            info["paperId"] = kept["resourcesId"];
            info["paperCode"] = kept["contentNo"];
            info["section"] = paper["paragraphId"];
            info["publishVersion"] = paper["editionTypeId"];
            info["creatorId"] = kept["creator"];
            info["creatorName"] = kept["createName"];
            info["createDate"] = kept["createTime"];
            info["isAllowEdit"] = "1";
            if ((string)kept["resourcesType"] == "19")
            {
                info["gameId"] = kept["resourcesId"];
                info["gameName"] = kept["resourcesName"];
            }
            info["paperLevelList"] = new JArray((paper["paperLevelList"] ?? new JArray()).Select(level => new JObject
            {
                ["levelName"] = level["levelName"], ["levelOrder"] = level["levelOrder"], ["accuracy"] = level["accuracy"], ["responseRate"] = level["responseRate"],
                ["paperChapterList"] = new JArray((level["paperChapterList"] ?? new JArray()).Select(chapter => new JObject
                {
                    ["chapterName"] = chapter["partName"], ["chapterScore"] = chapter["partScore"], ["chapterSequence"] = chapter["partNo"],
                    ["paperQuestionList"] = new JArray((chapter["paperQuestionList"] ?? new JArray()).Select(q => PaperQuestion(account, q))),
                })),
            }));
            return Set(reply, "paperList", new JArray(Clean(info)));
        }

        /// <summary>The kept question of the paper's entry (else the entry alone), with the entry's score and must-do.</summary>
        private JObject PaperQuestion(string account, JToken entry)
        {
            var question = (JObject)_kept.Find(account, "questions", "questionid", (string)entry["questionId"])?.DeepClone()
                ?? new JObject { ["questionid"] = entry["questionId"], ["typelevel"] = entry["typeLevel"], ["typelevelName"] = entry["typeLevelName"] };
            question["typeLevelLabelId"] = question["typelevellabelid"]; // the paper's question has both names, the kept one the lower-case
            question["defaultscore"] = entry["questionScore"];
            question["isEssential"] = entry["isEssential"];
            return question;
        }

        /// <summary>A kept paper saved again under its id (AddMyPaper keeps the id of the paper it is given), in its chapter unless the request names one.</summary>
        private JObject ModifyMyPaper(JObject req, JObject reply, string account)
        {
            var old = _kept.Find(account, "papers", "resourcesId", (string)req["paper"]?["paperId"]);
            req["catalogId"] = req["catalogId"] ?? old?["chapterId"];
            req["bookId"] = req["bookId"] ?? old?["bookId"];
            return AddMyPaper(req, reply, account);
        }
    }
}
