/*
 * Holds the string fields deserialized from the JSON carried inside an answer's img tags.
 */
namespace RalmeNix.BusinessCommon.HtmlService
{
    /*扩展属性*/
    public class Extend
    {
        public string AttaPath { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string vs { get; set; }

    }
}
