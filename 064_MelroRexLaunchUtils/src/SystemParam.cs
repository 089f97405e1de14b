using System.IO;
using System.Xml;

namespace MelroRex.LaunchUtils
{
    /// <summary>Parameters of an XML settings file laid out as &lt;root&gt;&lt;section&gt;&lt;name&gt;value&lt;/name&gt;….</summary>
    public static class SystemParam
    {
        /// <summary>The text of root/section/name in the file; empty when the file or the element is missing.</summary>
        public static string ReadParam(string name, string xmlPath, string root, string section)
        {
            if (!File.Exists(xmlPath))
            {
                return string.Empty;
            }
            var document = new XmlDocument();
            document.Load(xmlPath);
            var node = document.SelectSingleNode(root + "/" + section + "/" + name);
            return node == null ? string.Empty : node.InnerText;
        }
    }
}
