using System.Data;
using System.IO;

namespace MelroRex.LaunchUtils
{
    public static class XmlUtils
    {
        /// <summary>Where the XML comes from.</summary>
        public enum XmlType
        {
            File,
            String,
        }

        /// <summary>The XML (a file's path or the text itself) read into a data set, one table per repeated element.</summary>
        public static DataSet GetDataSet(string source, XmlType type)
        {
            var dataSet = new DataSet();
            if (type == XmlType.File)
            {
                dataSet.ReadXml(source);
            }
            else
            {
                using (var reader = new StringReader(source))
                {
                    dataSet.ReadXml(reader);
                }
            }
            return dataSet;
        }
    }
}
