// Stand-in for the business server ("portal"): the lesson packages a teacher creates (addLessonPackage)
// and their lists (getLessonPackageList), kept while the stand-in runs.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PortalServer
{
    /// <summary>
    /// addLessonPackage keeps the posted package under a new lessonPackageId and answers that id;
    /// getLessonPackageList answers the kept packages of the asked catalogue (and id, when one is
    /// asked). The packages other teachers share (shareing "0") are none: the stand-in has no others.
    /// </summary>
    internal sealed class LessonPackages
    {
        private readonly List<JObject> _packages = new List<JObject>();

        public static bool Answers(string portalName) =>
            portalName.Equals("addLessonPackage", StringComparison.OrdinalIgnoreCase)
            || portalName.Equals("getLessonPackageList", StringComparison.OrdinalIgnoreCase);

        public JObject Answer(string portalName, JObject req, JObject reply)
        {
            lock (_packages)
            {
                if (portalName.Equals("addLessonPackage", StringComparison.OrdinalIgnoreCase))
                {
                    var package = (JObject)req.DeepClone();
                    package["lessonPackageId"] = Guid.NewGuid().ToString("N");
                    _packages.Add(package);
                    reply["lessonPackageId"] = package["lessonPackageId"];
                    return reply;
                }
                var found = (string)req["shareing"] == "0"
                    ? new List<JObject>()
                    : _packages.Where(p => Asked(req, p, "catalogId") && Asked(req, p, "lessonPackageId")).ToList();
                reply["totalNum"] = found.Count;
                reply["lessonPackageList"] = new JArray(found);
                return reply;
            }
        }

        private static bool Asked(JObject req, JObject package, string name) =>
            string.IsNullOrEmpty((string)req[name]) || (string)req[name] == (string)package[name];
    }
}
