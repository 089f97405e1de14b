using System.Collections.Generic;
using Newtonsoft.Json;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.JsonModel.Game.getGameTemplate
{
    /// <summary>
    /// 游戏模板列表返回
    /// </summary>
    [Portal(ProtalName = "getGameTemplate")]
    public class GetGameTemplateRsp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// 游戏模板列表
        /// </summary>
        public List<GameTemplate> gameTemplateList { get; set; }

        /// <summary>
        /// One game template; the JsonIgnore'd members are the picker's display state.
        /// </summary>
        public class GameTemplate : ModelBase
        {
            /// <summary>
            /// 模板ID
            /// </summary>
            public string templateId { get; set; }
            /// <summary>
            /// 模板名称
            /// </summary>
            public string templateName { get; set; }
            /// <summary>
            /// 模板描述
            /// </summary>
            public string description { get; set; }
            /// <summary>
            /// 封面图片路径
            /// </summary>
            public string coverPath { get; set; }
            /// <summary>
            /// 模板主体文件路径
            /// </summary>
            public string templatePath { get; set; }
            /// <summary>
            /// 是否支持分层，"1" 支持
            /// </summary>
            public string supportLevel { get; set; }
            /// <summary>
            /// 模板的题型要求规则
            /// </summary>
            public List<QuestionRule> ruleList { get; set; }

            private bool _isChecked;
            /// <summary>
            /// 是否选中
            /// </summary>
            [JsonIgnore]
            public bool IsChecked
            {
                get { return _isChecked; }
                set
                {
                    _isChecked = value;
                    RaisePropertyChanged("IsChecked");
                }
            }

            private string _gameSupportLayertInfo;
            /// <summary>
            /// 是否支持分层的显示文字
            /// </summary>
            [JsonIgnore]
            public string GameSupportLayertInfo
            {
                get { return _gameSupportLayertInfo; }
                set
                {
                    _gameSupportLayertInfo = value;
                    RaisePropertyChanged("GameSupportLayertInfo");
                }
            }

            private string _gameRuleInfo;
            /// <summary>
            /// 题型规则的显示文字
            /// </summary>
            [JsonIgnore]
            public string GameRuleInfo
            {
                get { return _gameRuleInfo; }
                set
                {
                    _gameRuleInfo = value;
                    RaisePropertyChanged("GameRuleInfo");
                }
            }
        }

        /// <summary>
        /// 试卷的题型要求规则
        /// </summary>
        public class QuestionRule
        {
            /// <summary>
            /// 规则ID
            /// </summary>
            public string ruleId { get; set; }
            /// <summary>
            /// 模板ID
            /// </summary>
            public string templateId { get; set; }
            /// <summary>
            /// 题型(选择题、填空题)
            /// </summary>
            public string questionType { get; set; }
            /// <summary>
            /// 题目数目
            /// </summary>
            public string itemCount { get; set; }
            /// <summary>
            /// 列数
            /// </summary>
            public string columnCount { get; set; }
        }
    }
}
