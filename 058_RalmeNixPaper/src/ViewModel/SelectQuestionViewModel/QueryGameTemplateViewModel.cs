/*
 * Loads game templates from the platform, fills a bindable list and decides which template starts
 * out selected. GetGameTemplateList asks for all templates in one page. It reads the user's saved
 * template id from a per-account text file through GetGameTemplateId. Then, on the dispatcher, it
 * rebuilds GameTemplateList, checks one item and fills each item's display texts, with
 * GetQuestionRule turning each rule into a localized label. The selection state
 * (SelectGameTemplateInfo, GameTemplateName, IsSelectGameTemplate, IsGameSupportLayert) is shared
 * between the reload and the bound view. After the rebuild, the selected template is sent through
 * the messenger and the scroll callback runs.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Game.getGameTemplate;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.JsonModel.Public;
using RalmeNix.Paper.Language;
using RalmeNix.Paper.Service;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using RalmeNix.UIResources;
using GameTemplate = RalmeNix.JsonModel.Game.getGameTemplate.GetGameTemplateRsp.GameTemplate;
using QuestionRule = RalmeNix.JsonModel.Game.getGameTemplate.GetGameTemplateRsp.QuestionRule;

namespace RalmeNix.Paper.ViewModel.SelectQuestionViewModel
{
    public class QueryGameTemplateViewModel : ViewModelBase
    {
        public QueryGameTemplateViewModel()
        {
        }

        /// <summary>
        /// Backing field that stays null until the first successful load; later loads clear and
        /// refill the same instance.
        /// </summary>
        ObservableCollection<GameTemplate> _gameTemplateList;

        /// <summary>
        /// 游戏模板列表
        /// </summary>
        public ObservableCollection<GameTemplate> GameTemplateList
        {
            get { return _gameTemplateList; }
            // Raises the change notification on every assignment, even when the same collection is
            // set again.
            set
            {
                _gameTemplateList = value;
                RaisePropertyChanged("GameTemplateList");
            }

        }


        /// <summary>
        /// Current selection; GetGameTemplateList lets an existing selection with a non-empty
        /// templateId win over the saved per-user id.
        /// </summary>
        GameTemplate _selectgameTemplateInfo;

        public GameTemplate SelectGameTemplateInfo
        {
            get { return _selectgameTemplateInfo; }
            set
            {
                // Compares by reference, so assigning a different object with the same templateId
                // still raises the notification.
                if (_selectgameTemplateInfo != value)
                {
                    _selectgameTemplateInfo = value;
                    RaisePropertyChanged("SelectGameTemplateInfo");
                }
            }
        }


        /// <summary>
        /// Mirrors the templateName of the selected template; each reload refreshes it from the
        /// matching list item.
        /// </summary>
        private string _gameTemplateName;

        /// <summary>
        /// 选中的游戏模板名称
        /// </summary>
        public string GameTemplateName
        {
            get { return _gameTemplateName; }
            set
            {
                if (_gameTemplateName != value)
                {
                    _gameTemplateName = value;
                    RaisePropertyChanged("GameTemplateName");
                }
            }
        }

        /// <summary>
        /// Set to true when a template is chosen by the saved id or by the first-item fallback; the
        /// branch that keeps an existing selection does not touch it.
        /// </summary>
        private bool _isSelectGameTemplate;

        /// <summary>
        /// 是否选中游戏模板
        /// </summary>
        public bool IsSelectGameTemplate
        {
            get { return _isSelectGameTemplate; }
            set
            {
                _isSelectGameTemplate = value;
                RaisePropertyChanged("IsSelectGameTemplate");
            }
        }


        /// <summary>
        /// Derived from the selected template's supportLevel: true only when that value is exactly
        /// "1".
        /// </summary>
        bool _isGameSupportLayert = false;

        /// <summary>
        /// 游戏模板是否层层递进
        /// </summary>
        public bool IsGameSupportLayert
        {
            get { return _isGameSupportLayert; }
            set
            {
                _isGameSupportLayert = value;
                RaisePropertyChanged("IsGameSupportLayert");
            }
        }





        /// <summary>
        /// 游戏模板滚动条移到最左边
        /// </summary>
        public Action GameTemplateScrollToLeftEnd { get; set; }

        #region 选中游戏模板
        public ICommand SelectGameTemplateCommand { get; set; }
        #endregion


        /// <summary>
        /// 预览游戏练习
        /// </summary>
        public ICommand PreviewGameExercise { get; set; }


        /// <summary>
        /// 获取游戏模板列表
        /// </summary>
        public void GetGameTemplateList()
        {
            var getGameTemplateService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetGameTemplateReq, GetGameTemplateRsp>();

            GetGameTemplateReq getGameTemplateReq = new GetGameTemplateReq();
            // Asks for page 1 with a page size of 10000 so the whole template list arrives in one
            // response.
            getGameTemplateReq.pagination = new Pagination() { numPerPage = "10000", pageNo = "1" };

            getGameTemplateService.GetJsonData(getGameTemplateReq, (isok, resp, err) =>
            {
                // On failure, logs the server result code and message and leaves the list and the
                // selection untouched.
                if (!isok)
                {
                    Log.Write(Log.LogType.Error, "游戏模板查询失败", string.Format("平台返回信息：code={0} message={1}", resp.serverResult.resultCode, resp.serverResult.resultMessage), "");
                    return;
                }
                // Stays empty when no logged-in user account is available, which turns off the
                // saved-id match below.
                string gameTemplateId = "";
                if (ContextService.AddInDataCtx != null && ContextService.AddInDataCtx.CurrentLoginUser != null &&
                    ContextService.AddInDataCtx.CurrentLoginUser.UserInfo != null && !string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount))
                {
                    gameTemplateId = GetGameTemplateId(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount);
                }
                // A successful response without a gameTemplateList also leaves everything
                // unchanged, and no message is sent.
                if (resp != null && resp.gameTemplateList != null)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        // Reuses the existing collection when there is one, so views bound to it
                        // get Clear and Add notifications instead of a new instance.
                        if (GameTemplateList == null)
                        {
                            GameTemplateList = new ObservableCollection<GameTemplate>();
                        }
                        GameTemplateList.Clear();
                        // Records whether an item has been checked, so at most one item is checked
                        // and the first-item fallback runs only when nothing matched.
                        bool isCheckedGameTemple = false;
                        foreach (GameTemplate item in resp.gameTemplateList)
                        {
                            // Saved-id match. It applies only when there is no current selection
                            // or the selection has no templateId, and it then makes this item the
                            // selection.
                            if (!string.IsNullOrEmpty(gameTemplateId) && gameTemplateId == item.templateId)
                            {
                                if (SelectGameTemplateInfo == null || string.IsNullOrEmpty(SelectGameTemplateInfo.templateId))
                                {
                                    isCheckedGameTemple = true;
                                    item.IsChecked = true;
                                    GameTemplateName = item.templateName;
                                    IsSelectGameTemplate = true;
                                    if (SelectGameTemplateInfo == null)
                                    {
                                        this.SelectGameTemplateInfo = new GameTemplate();
                                    }
                                    this.SelectGameTemplateInfo = item;

                                    IsGameSupportLayert = false;
                                    if (!string.IsNullOrEmpty(item.supportLevel) && item.supportLevel == "1")
                                    {
                                        IsGameSupportLayert = true;
                                    }

                                }
                            }
                            // Keeps an existing selection. When its templateId matches this item,
                            // the name and layer flag are refreshed and the item is checked, but
                            // SelectGameTemplateInfo still refers to the previous object. The
                            // isCheckedGameTemple guard stops this branch from running again for
                            // the item the saved-id match just chose.
                            if (SelectGameTemplateInfo != null && SelectGameTemplateInfo.templateId == item.templateId && !isCheckedGameTemple)
                            {
                                GameTemplateName = item.templateName;
                                IsGameSupportLayert = false;
                                if (!string.IsNullOrEmpty(item.supportLevel) && item.supportLevel == "1")
                                {
                                    IsGameSupportLayert = true;
                                }
                                isCheckedGameTemple = true;
                                item.IsChecked = true;
                            }

                            // Each item gets the "No" text unless its supportLevel is "1", which
                            // switches it to "Yes".
                            item.GameSupportLayertInfo = GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_No1");
                            if (!string.IsNullOrEmpty(item.supportLevel) && item.supportLevel == "1")
                            {
                                item.GameSupportLayertInfo = GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Yes");
                            }
                            // Joins the label of each rule with a full-width semicolon; items
                            // without rules keep GameRuleInfo as received.
                            if (item.ruleList != null && item.ruleList.Count > 0)
                            {
                                item.GameRuleInfo = "";
                                foreach (QuestionRule rule in item.ruleList)
                                {
                                    item.GameRuleInfo = item.GameRuleInfo + GetQuestionRule(rule) + "；";
                                }
                                // Trims the trailing separator: rules labelled A and B build
                                // "A；B；" and end as "A；B". The loop always appends at least one
                                // separator, so the string is never empty here.
                                if (item.GameRuleInfo[(item.GameRuleInfo.Length - 1)].ToString() == "；")
                                {
                                    item.GameRuleInfo = item.GameRuleInfo.Substring(0, item.GameRuleInfo.Length - 1);
                                }
                            }
                            GameTemplateList.Add(item);
                        }
                        // Fallback when neither the saved id nor the current selection matched:
                        // the first template becomes checked and selected. With an empty list
                        // nothing is checked, and SelectGameTemplateInfo keeps its earlier value.
                        if (!isCheckedGameTemple && GameTemplateList.Count > 0)
                        {
                            GameTemplateList[0].IsChecked = true;
                            GameTemplateName = GameTemplateList[0].templateName;
                            IsSelectGameTemplate = true;
                            if (SelectGameTemplateInfo == null)
                            {
                                this.SelectGameTemplateInfo = new GameTemplate();
                            }
                            this.SelectGameTemplateInfo = GameTemplateList[0];

                            IsGameSupportLayert = false;
                            if (!string.IsNullOrEmpty(GameTemplateList[0].supportLevel) && GameTemplateList[0].supportLevel == "1")
                            {
                                IsGameSupportLayert = true;
                            }
                        }
                    });
                    // Issued after the rebuild, so the message carries the selection chosen above.
                    // That value may still be null if the list was empty and nothing had been
                    // selected before.
                    DispatcherUtils.Invoke(() =>
                    {
                        Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(AddinService.Message.PaperMsg.MSG_CHANAGEGAMETEMPLATE, SelectGameTemplateInfo);
                        // The callback is optional; it runs after each successful reload only when
                        // assigned.
                        if (GameTemplateScrollToLeftEnd != null)
                        {
                            GameTemplateScrollToLeftEnd();
                        }
                    });

                }
            }, true);
        }

        /// <summary>
        /// Returns the first line of a text file named after the account inside
        /// USERSELECTGAMETEMPLATE_PATH, or "" when the folder or the file is missing. An empty file
        /// yields null from ReadLine, which the caller's IsNullOrEmpty check treats the same as no
        /// saved id.
        /// </summary>
        private string GetGameTemplateId(string userId)
        {
            string gameTemplateId = "";
            if (!Directory.Exists(SystemConstValue.USERSELECTGAMETEMPLATE_PATH))
            {
                return gameTemplateId;
            }
            string filepath = SystemConstValue.USERSELECTGAMETEMPLATE_PATH + "\\" + userId + ".txt";
            if (!File.Exists(filepath))
            {
                return gameTemplateId;
            }
            using (StreamReader sr = new StreamReader(File.OpenRead(filepath)))
            {
                sr.BaseStream.Seek(0, SeekOrigin.Begin);
                gameTemplateId = sr.ReadLine();
            }
            return gameTemplateId;
        }


        /// <summary>
        /// 根据获取规则获取题型
        /// </summary>
        /// <param name="questionRule"></param>
        /// <returns></returns>
        public string GetQuestionRule(QuestionRule questionRule)
        {
            string result = "";
            // Looks up QUESTION_TYPE_LEVEL dictionary entries whose value equals the rule's
            // questionType, and uses the first match's name as the default label. That name is
            // kept for codes the switch does not handle and for count-based cases without an
            // itemCount. The full dictionary is read on each call, so a reload reads it once per
            // rule.
            List<DictInfo> dictInfoItem = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "QUESTION_TYPE_LEVEL" && o.dictValue == questionRule.questionType).ToList();
            if (dictInfoItem.Count > 0)
            {
                //根据值查询字典翻译
                result = dictInfoItem[0].dictName;

            }
            // Known codes replace the dictionary name with localized text. Codes 1, 2 and 4 format
            // itemCount into their template and keep the dictionary name when itemCount is empty.
            switch (questionRule.questionType)
            {
                case "1":
                    {
                        if (!string.IsNullOrEmpty(questionRule.itemCount))
                        {
                            result = string.Format(Language.LanguageFactory.LanguageKeys.obj_QuestionSingleOptions, questionRule.itemCount);
                        }
                        break;
                    }
                case "2":
                    {
                        if (!string.IsNullOrEmpty(questionRule.itemCount))
                        {
                            result = string.Format(Language.LanguageFactory.LanguageKeys.obj_QuestionMultipleOptions, questionRule.itemCount);
                        }
                        break;
                    }
                case "3":
                    {
                        result = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_JudgeQuestion;
                        break;
                    }
                case "4":
                    {
                        if (!string.IsNullOrEmpty(questionRule.itemCount))
                        {
                            result = string.Format(Language.LanguageFactory.LanguageKeys.obj_QuestionFillingOptions, questionRule.itemCount);
                        }
                        break;
                    }
                case "5":
                    {
                        result = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AnalyseQuestion;
                        break;
                    }
                case "6":
                    {
                        result = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_ListeningQuestion;
                        break;
                    }
                case "7":
                    {
                        result = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_ReadingComprehension;
                        break;
                    }
                case "8":
                    {

                        // Code 8 uses itemCount alone when columnCount is empty, or both values
                        // when columnCount is set; without an itemCount the dictionary name stays.
                        if (!string.IsNullOrEmpty(questionRule.itemCount))
                        {
                            if (string.IsNullOrEmpty(questionRule.columnCount))
                            {
                                result = string.Format(Language.LanguageFactory.LanguageKeys.obj_QuestionConnectionOptions, questionRule.itemCount);
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(questionRule.columnCount))
                                {
                                    result = string.Format(Language.LanguageFactory.LanguageKeys.obj_QuestionConnectionLine, questionRule.itemCount, questionRule.columnCount);
                                }
                            }
                        }

                        break;
                    }

                case "9":
                    {
                        result = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_ListenAndRepeat;
                        break;
                    }

            }
            // Returns "" when the code has no dictionary entry and no case assigns text.
            return result;
        }





        /// <summary>
        /// 预览游戏模板
        /// </summary>
        public void PreviewGameTemplate()
        {

        }
    }
}
