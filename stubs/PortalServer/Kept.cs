// Stand-in for the business server ("portal"): what the teachers save, kept per account in
// Kept/<account>.json beside the data files, so that it is answered back after a restart too.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace PortalServer
{
    /// <summary>
    /// An account's file holds one list per kind ("lessonPackages", "contents", "tasks", "papers",
    /// "questions", "prepareLogs", "storageBoxes", "bookHots", "teachingPlans", "votes", "mindMaps",
    /// "folders", "cloudResources", "books", "lastBooks", "themes", "pictures", "knowledgeBindings",
    /// "userInfo", "teachRecords"), newest first. Calls made before any login are kept under the
    /// empty account, in memory only.
    /// </summary>
    internal sealed class Kept
    {
        private readonly string _folder;
        private readonly Dictionary<string, JObject> _accounts = new Dictionary<string, JObject>();

        public Kept(string folder)
        {
            _folder = folder;
        }

        /// <summary>The account's items of a kind, read from its file the first time.</summary>
        public JArray Items(string account, string kind)
        {
            JObject all;
            if (!_accounts.TryGetValue(account, out all))
            {
                var file = FileOf(account);
                _accounts[account] = all = File.Exists(file) ? JObject.Parse(File.ReadAllText(file, Encoding.UTF8)) : new JObject();
            }
            return (JArray)(all[kind] ?? (all[kind] = new JArray()));
        }

        /// <summary>The item of a kind whose field has the value; null when none has.</summary>
        public JObject Find(string account, string kind, string field, string value) =>
            string.IsNullOrEmpty(value) ? null : Items(account, kind).Children<JObject>().FirstOrDefault(i => (string)i[field] == value);

        public void Save(string account)
        {
            if (account.Length == 0)
                return;
            Directory.CreateDirectory(_folder);
            File.WriteAllText(FileOf(account), _accounts[account].ToString(), Encoding.UTF8);
        }

        /// <summary>The account's file; its name keeps only letters, digits, '.', '-' and '_'.</summary>
        private string FileOf(string account) =>
            Path.Combine(_folder, new string(account.Where(c => char.IsLetterOrDigit(c) || c == '.' || c == '-' || c == '_').ToArray()) + ".json");
    }
}
