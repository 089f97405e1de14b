/*
 * Extends the inherited search model with extra values kept in its GetValue and SetValue store.
 * Every property here is marked JsonIgnore, so Newtonsoft.Json leaves them out when serializing
 * and skips them when reading JSON.
 */
using RalmeNix.JsonModel.Question.QuestionManager.getSmartPaper;
using Newtonsoft.Json;

namespace RalmeNix.Paper.Model
{
    public class SmartOrganizeConditionModel : SmartPaperSearchModel
    {
        /// <summary>
        /// BookId
        /// </summary>
        [JsonIgnore]
        public string BookId
        {
            get
            {
                // The getter and setter pass the same key, the property's own name. A mismatch
                // would make reads miss what writes stored.
                return GetValue<string>("BookId");
            }
            set
            {
                SetValue("BookId", value);
            }
        }
        /// <summary>
        /// 内容信息
        /// </summary>
        [JsonIgnore]
        public string ContentInfo
        {
            get
            {
                return GetValue<string>("ContentInfo");
            }
            set
            {
                SetValue("ContentInfo", value);
            }
        }
        /// <summary>
        /// 题目类型名称
        /// </summary>
        [JsonIgnore]
        public string TypeLevelName
        {
            get
            {
                return GetValue<string>("TypeLevelName");
            }
            set
            {
                SetValue("TypeLevelName", value);
            }
        }
        /// <summary>
        /// 题目标签名称
        /// </summary>
        [JsonIgnore]
        public string LabelName
        {
            get
            {
                return GetValue<string>("LabelName");
            }
            set
            {
                SetValue("LabelName", value);
            }
        }
        /// <summary>
        /// 题目难度名称
        /// </summary>
        [JsonIgnore]
        public string DifficultName
        {
            get
            {
                return GetValue<string>("DifficultName");
            }
            set
            {
                SetValue("DifficultName", value);
            }
        }
        /// <summary>
        /// 题量
        /// </summary>
        [JsonIgnore]
        public int QuestionNumber
        {
            get
            {
                return GetValue<int>("QuestionNumber");
            }
            set
            {
                SetValue("QuestionNumber", value);
                // Because QuestionNumber is excluded from JSON, the setter also copies the count
                // into the inherited number member as text. Setting 20 stores 20 under
                // QuestionNumber and "20" in number. Writing number directly does not change what
                // the getter returns, since it reads only the QuestionNumber entry.
                this.number = value.ToString();
            }
        }
    }
}
