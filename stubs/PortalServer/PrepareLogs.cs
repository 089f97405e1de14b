// Stand-in for the business server ("portal"): a courseware's new file, its save-as and its storage box
// (the resources and folders beside it), the teaching plan of a courseware, and a resource's update.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PortalServer
{
    /// <summary>
    /// Kept per account with the others: a courseware's box under "storageBoxes" (its coursewareId, the
    /// folders as catalogList, the resources as storageResourcesList, catalogId "0" for the root), the
    /// plans under "teachingPlans", each naming its courseware (coursewareId).
    /// </summary>
    internal sealed partial class Business
    {
        /// <summary>A slide saved ("2") gives its courseware and the packages' slides of it the new file; one deleted ("3") leaves the package.</summary>
        private JObject UpdatePreparelogInfo(JObject req, JObject reply, string account)
        {
            var id = (string)req["preparelogId"];
            if ((string)req["operateType"] == "3")
                _kept.Find(account, "lessonPackages", "lessonPackageId", (string)req["lessonPackageId"])?["resourceList"]
                    .Children<JObject>().Where(r => (string)r["resourceId"] == id).ToList().ForEach(r => r.Remove());
            else
            {
                var log = _kept.Find(account, "prepareLogs", "preparelogId", id);
                if (log != null)
                {
                    log["pptURL"] = req["pptUrl"] ?? log["pptURL"];
                    log["pptMD5"] = req["pptMD5"] ?? log["pptMD5"];
                    log["preparelogName"] = req["preparelogName"] ?? log["preparelogName"];
                    log.Remove("resourcesName"); // the name's twin, which the client reads after it
                    log["lastUpdateTime"] = Now;
                }
                foreach (var slide in Items(account, "lessonPackages").SelectMany(p => p["resourceList"].Children<JObject>()).Where(r => (string)r["resourceId"] == id))
                {
                    var file = (JObject)(slide["file"] ?? (slide["file"] = new JObject()));
                    file["filePath"] = req["pptUrl"] ?? file["filePath"];
                    file["fileMd5"] = req["pptMD5"] ?? file["fileMd5"];
                    file["lastmodifyTime"] = Now;
                }
            }
            _kept.Save(account);
            return reply;
        }

        /// <summary>A new courseware like the old one, with the name, file, box and hot spots sent; the box's folders get new ids.</summary>
        private JObject SaveAsPreparelog(JObject req, JObject reply, string account)
        {
            var sent = (JObject)req["prepareLogInfo"] ?? new JObject();
            var oldId = (string)sent["oldPreparelogId"];
            var log = (JObject)_kept.Find(account, "prepareLogs", "preparelogId", oldId)?.DeepClone() ?? new JObject();
            foreach (var field in sent.Properties().Where(p => p.Value.Type != JTokenType.Array && p.Name != "oldPreparelogId"))
                log[field.Name] = field.Value;
            log.Remove("resourcesName"); // the name's twin, which the client reads after it
            log["preparelogId"] = log["resourceCode"] = NewId();
            log["courseHourId"] = req["lessonPackageId"] ?? log["courseHourId"];
            log["creatorId"] = log["teacherId"] = account;
            log["createUserName"] = _accounts.UserInfo(account, "userName");
            log["createTime"] = log["lastUpdateTime"] = Now;
            Keep(account, "prepareLogs", log);

            var old = _kept.Find(account, "storageBoxes", "coursewareId", oldId)?["storageResourcesList"]?.Children<JObject>().ToList() ?? new List<JObject>();
            var catalogs = new JArray();
            var resources = new JArray();
            AddToBox(resources, sent["storageResourcesList"], "0", old);
            foreach (var folder in sent["storageCatalogList"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
            {
                var catalog = new JObject { ["catalogId"] = NewId(), ["catalogName"] = folder["catalogName"], ["sortNo"] = folder["sortNo"] };
                catalogs.Add(catalog);
                AddToBox(resources, folder["storageResourcesList"], (string)catalog["catalogId"], old);
            }
            Keep(account, "storageBoxes", Clean(new JObject
            {
                ["coursewareId"] = log["preparelogId"], ["courseHourId"] = log["courseHourId"], ["catalogList"] = catalogs, ["storageResourcesList"] = resources,
            }));
            BatchInsertBookHot(new JObject { ["prepareLogId"] = log["preparelogId"], ["bookId"] = log["bookId"], ["bookHotList"] = sent["bookHotList"] }, new JObject(), account);
            reply["prepareLogId"] = log["preparelogId"];
            return Set(reply, "courseHourId", log["courseHourId"]);
        }

        /// <summary>The resources save-as names, into a folder, with what the old box knew of each.</summary>
        private static void AddToBox(JArray resources, JToken sent, string catalogId, List<JObject> old)
        {
            foreach (var resource in sent?.Children<JObject>() ?? Enumerable.Empty<JObject>())
            {
                var copy = (JObject)old.FirstOrDefault(r => (string)r["storageResourceId"] == (string)resource["storageResourceId"])?.DeepClone() ?? new JObject();
                copy.Merge(resource);
                copy["catalogId"] = catalogId;
                resources.Add(copy);
            }
        }

        /// <summary>The box as the teacher left it: it replaces the courseware's box.</summary>
        private JObject BatchAddStorageResources(JObject req, JObject reply, string account)
        {
            _kept.Find(account, "storageBoxes", "coursewareId", (string)req["coursewareId"])?.Remove();
            Keep(account, "storageBoxes", new JObject
            {
                ["coursewareId"] = req["coursewareId"], ["courseHourId"] = req["courseHourId"],
                ["catalogList"] = req["catalogList"] ?? new JArray(), ["storageResourcesList"] = req["storageResourcesList"] ?? new JArray(),
            });
            return reply;
        }

        /// <summary>The courseware's box: the root's resources, and each folder with its own; a resource the teacher uploaded with its file.</summary>
        private JObject GetStorageResourcesList(JObject req, JObject reply, string account)
        {
            var box = _kept.Find(account, "storageBoxes", "coursewareId", (string)req["coursewareId"]) ?? new JObject();
            var resources = box["storageResourcesList"]?.Children<JObject>().Select(r =>
            {
                var shown = (JObject)r.DeepClone();
                var content = _kept.Find(account, "contents", "contentId", (string)r["storageResourceId"]);
                var file = content?["fileList"]?.FirstOrDefault() ?? new JObject();
                foreach (var field in new Dictionary<string, JToken>
                {
                    ["resourceCode"] = content?["contentNo"], ["contentType"] = content?["contentType"], ["subMediaFormat"] = content?["subMediaFormat"],
                    ["localPath"] = file["localPath"], ["size"] = file["size"], ["isStreamFile"] = file["isStreamFile"], ["fileId"] = file["fileId"],
                })
                    shown[field.Key] = shown[field.Key] ?? field.Value;
                return Clean(shown);
            }).ToList() ?? new List<JObject>();
            reply["rootCatalogId"] = "0";
            reply["totalNum"] = resources.Count.ToString();
            reply["rootStorageResourceList"] = new JArray(resources.Where(r => (string)r["catalogId"] == "0"));
            return Set(reply, "storageCatalogList", new JArray(box["catalogList"]?.Children<JObject>().Select(c =>
            {
                var inside = resources.Where(r => (string)r["catalogId"] == (string)c["catalogId"]).ToList();
                return new JObject { ["catalogId"] = c["catalogId"], ["catalogName"] = c["catalogName"], ["sortNo"] = c["sortNo"], ["totalNum"] = inside.Count.ToString(), ["storageResourceList"] = new JArray(inside) };
            }) ?? Enumerable.Empty<JObject>()));
        }

        // Teaching plans: one a courseware, its Word file uploaded first.
        private JObject AddTeachingPlan(JObject req, JObject reply, string account)
        {
            var plan = Clean(req["teachingPlan"] ?? new JObject());
            plan["teachingPlanId"] = NewId();
            plan["createUserId"] = plan["createUserId"] ?? account;
            plan["createDate"] = plan["createDate"] ?? Now;
            plan["lastModifyTime"] = Now;
            Keep(account, "teachingPlans", plan);
            return Set(reply, "teachingPlanId", plan["teachingPlanId"]);
        }

        private JObject ModifyTeachingPlan(JObject req, JObject reply, string account)
        {
            var sent = Clean(req["teachingPlan"] ?? new JObject());
            var plan = _kept.Find(account, "teachingPlans", "teachingPlanId", (string)sent["teachingPlanId"]);
            if (plan == null)
                return AddTeachingPlan(req, reply, account);
            foreach (var field in sent.Properties().Where(p => p.Name != "createDate"))
                plan[field.Name] = field.Value;
            plan["lastModifyTime"] = Now;
            _kept.Save(account);
            return Set(reply, "teachingPlanId", plan["teachingPlanId"]);
        }

        /// <summary>A resource saved again: its kept content takes the fields sent (the stand-in holds no one else's).</summary>
        private JObject UpdateMyContent(JObject req, JObject reply, string account)
        {
            var sent = Clean(req["content"] ?? new JObject());
            var content = _kept.Find(account, "contents", "contentId", (string)sent["contentId"]);
            if (content == null)
                return Set(reply, "contentId", sent["contentId"]);
            foreach (var field in sent.Properties().Where(p => p.Name != "contentNo" && p.Name != "createTime"))
                content[field.Name] = field.Value;
            content["lastUpdateTime"] = Now;
            _kept.Save(account);
            return Set(reply, "contentId", content["contentId"]);
        }
    }
}
