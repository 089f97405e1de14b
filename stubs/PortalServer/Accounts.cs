// Stand-in for the business server ("portal"): its accounts, their login (getOrgListByUserName,
// prepareLogin) and classes, kept in Data/Accounts/<account>.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace PortalServer
{
    /// <summary>
    /// An account file holds the account's "password", its schools ("orgList": orgId, orgName) and the
    /// "UserInfo" fields of its own, which a good prepareLogin merges onto Data/prepareLogin.json with
    /// the chosen school. getOrgListByUserName lists a known account's schools (the password is checked
    /// by prepareLogin, whose refusal the login window shows); prepareLogin takes its fields DES-encrypted
    /// by a time getCurrentTime handed out, or as they are when its loginId was sent plain. "classList"
    /// holds the classes the account teaches, each with its "studentInfoList".
    /// </summary>
    internal sealed class Accounts
    {
        private const int UserNoExist = 172003;
        private const int UserIdOrPasswordError = 172005;

        private readonly string _folder;
        private readonly List<KeyValuePair<string, string>> _handedOut = new List<KeyValuePair<string, string>>();

        public Accounts(string folder)
        {
            _folder = folder;
        }

        /// <summary>The UserInfo fields an account has changed since (the skin's themeId), merged onto its good login; null for none.</summary>
        public Func<string, JObject> Changes { get; set; }

        /// <summary>The account of the last good prepareLogin: the one whose calls carry no user.</summary>
        public string SignedIn { get; private set; }

        public static bool Answers(string portalName) =>
            portalName.Equals("getOrgListByUserName", StringComparison.OrdinalIgnoreCase)
            || portalName.Equals("prepareLogin", StringComparison.OrdinalIgnoreCase);

        /// <summary>Remembers a loginId and the DES key its time gives ("ddHHmmss"), the last 100 of them.</summary>
        public void HandedOut(string loginId, DateTime time)
        {
            lock (_handedOut)
            {
                _handedOut.Add(new KeyValuePair<string, string>(loginId, time.ToString("ddHHmmss")));
                if (_handedOut.Count > 100)
                    _handedOut.RemoveAt(0);
            }
        }

        /// <summary>The reply to a login call: the data file's reply with the account's part, or a refusal.</summary>
        public JObject Answer(string portalName, JObject req, JObject reply)
        {
            if (portalName.Equals("getOrgListByUserName", StringComparison.OrdinalIgnoreCase))
            {
                var named = Find((string)req["userName"]);
                if (named == null)
                    return Refusal(UserNoExist, "no such user");
                reply["orgList"] = Read(named)["orgList"];
                return reply;
            }

            var key = KeyOf((string)req["loginId"]);
            var file = Find(Plain((string)req["userId"], key));
            if (file == null)
                return Refusal(UserNoExist, "no such user");
            var account = Read(file);
            if (Plain((string)req["staticPassword"], key) != (string)account["password"])
                return Refusal(UserIdOrPasswordError, "wrong user name or password");
            var orgs = account["orgList"].Children<JObject>().ToList();
            var orgId = Plain((string)req["orgId"], key);
            var org = orgs.FirstOrDefault(o => (string)o["orgId"] == orgId) ?? orgs.First();
            reply["loginId"] = SignedIn = Path.GetFileNameWithoutExtension(file);
            reply.Merge(new JObject { ["UserInfo"] = account["UserInfo"] });
            reply.Merge(new JObject { ["UserInfo"] = new JObject { ["orgId"] = org["orgId"], ["schoolId"] = org["orgId"], ["schoolName"] = org["orgName"] } });
            var changed = Changes?.Invoke(SignedIn);
            if (changed != null)
                reply.Merge(new JObject { ["UserInfo"] = changed });
            return reply;
        }

        /// <summary>The account's own UserInfo field; null for an unknown account.</summary>
        public string UserInfo(string account, string field)
        {
            var file = Find(account);
            return file == null ? null : (string)Read(file)["UserInfo"]?[field];
        }

        /// <summary>The classes the account teaches (none for an unknown account).</summary>
        public IEnumerable<JObject> Classes(string account)
        {
            var file = Find(account);
            return file == null ? Enumerable.Empty<JObject>() : Read(file)["classList"]?.Children<JObject>() ?? Enumerable.Empty<JObject>();
        }

        /// <summary>A class by its id: the account's own, else any account's; null when none teaches it.</summary>
        public JObject Class(string account, string classId)
        {
            var accounts = new[] { account }.Concat(Directory.Exists(_folder) ? Directory.GetFiles(_folder, "*.json").Select(Path.GetFileNameWithoutExtension) : new string[0]);
            return accounts.SelectMany(Classes).FirstOrDefault(c => (string)c["classId"] == classId);
        }

        private static JObject Refusal(int code, string message) =>
            new JObject { ["serverResult"] = new JObject { ["resultCode"] = code, ["resultMessage"] = message } };

        /// <summary>The account's file, the name's case ignored; null when there is none.</summary>
        private string Find(string account) =>
            Directory.Exists(_folder) && !string.IsNullOrEmpty(account)
                ? Directory.GetFiles(_folder, "*.json").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), account, StringComparison.OrdinalIgnoreCase))
                : null;

        private static JObject Read(string file) => JObject.Parse(File.ReadAllText(file, Encoding.UTF8));

        /// <summary>The key of the handed-out loginId this one is, encrypted by it; null when none is.</summary>
        private string KeyOf(string loginId)
        {
            lock (_handedOut)
                return _handedOut.Where(h => Decrypt(loginId, h.Value) == h.Key).Select(h => h.Value).FirstOrDefault();
        }

        private static string Plain(string value, string key) => key == null ? value : Decrypt(value, key);

        /// <summary>
        /// The client's DES (CBC, key and IV the key's first 8 ASCII bytes padded with '0', zero padding,
        /// upper-case hex cipher text), its NUL padding trimmed; null when the text is not such cipher text.
        /// </summary>
        private static string Decrypt(string cipherText, string key)
        {
            if (cipherText == null || cipherText.Length % 16 != 0 || !cipherText.All(Uri.IsHexDigit))
                return null;
            var bytes = new byte[cipherText.Length / 2];
            for (var i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(cipherText.Substring(i * 2, 2), 16);
            var keyBytes = Encoding.ASCII.GetBytes(key.PadRight(8, '0').Substring(0, 8));
            using (var des = DES.Create())
            {
                des.Mode = CipherMode.CBC;
                des.Padding = PaddingMode.Zeros;
                using (var decryptor = des.CreateDecryptor(keyBytes, keyBytes))
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length)).TrimEnd('\0');
            }
        }
    }
}
