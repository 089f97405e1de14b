/*
 * Pairs one login's details with the list of files to open.
 */
using System.Collections.Generic;

namespace AddinService.Model.Xmpp
{
    public class OpenFileMessage
    {
        public LoginInfo loginInfo { get; set; }

        public List<OpenFileList> openFileList { get; set; }
    }
}
