/*
 * Checks a paper before it is accepted. For the first rule it breaks it shows one prompt box and
 * returns false, and it returns true once every rule passes. The title is trimmed and required
 * first. Then it checks the share setting, the title length and, for game exercises, a game
 * template. After that it checks the question list, the layers and, outside game exercises, the
 * displayed questions.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Paper;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.UIResources.Enums;
using System;
using System.Linq;
using LanguageFactory = RalmeNix.GlobalLanguage.LanguageFactory;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using PaperLanguageFactory = RalmeNix.Paper.Language.LanguageFactory;
using MsgBoxService = RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService;

namespace RalmeNix.Paper.Function
{
    public class PaperValidate
    {

        /// <summary>
        /// isGameExercise switches in the game checks and skips the displayed-question check.
        /// isExamCentent allows at most one layer and takes its long-title message from the global
        /// keys. The trimmed title is written back to paper.title even when a later check fails.
        /// </summary>
        public static bool Validate(PaperModel paper, bool isGameExercise, bool isExamCentent = false)
        {
            //校验试卷名称
            paper.title = string.IsNullOrEmpty(paper.title) ? "" : paper.title.Trim();//去掉前后空白
            // A title of only spaces trims to "" and is rejected here, as is a null title mapped
            // to "" above.
            if (string.IsNullOrEmpty(paper.title))
            {
                MsgBoxService.ShowMsg(LanguageKeys.GlobalLanguage_EnterATitle, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt, ShowModes.SingleForm);
                return false;
            }
            //校验附加权限:atClass、atHome、private（至少一个）
            if (isGameExercise)
            {
                if (string.IsNullOrEmpty(paper.share))
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_AlertMsg109"), MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt, ShowModes.SingleForm);
                    return false;
                }
                // The limit applies to the trimmed title: exactly 50 characters passes, 51 fails.
                if (paper.title.Length > 50)
                {
                    MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_GameNameTooLong, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt, ShowModes.SingleForm);
                    return false;
                }

                // A template object without a templateId counts as no template.
                if (paper.gameTemplate == null || string.IsNullOrEmpty(paper.gameTemplate.templateId))
                {
                    MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_PleaseSelectGameTemplate, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt, ShowModes.SingleForm);
                    return false;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(paper.share))
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_AlertMsg103"), MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt, ShowModes.SingleForm);
                    return false;
                }

                if (isExamCentent)//考试内容
                {
                    if (paper.title.Length > 50)
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_PaperNameTooLong"), MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt, ShowModes.SingleForm);
                        return false;
                    }
                }
                else
                {
                    if (paper.title.Length > 50)
                    {
                        MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_PaperNameTooLong, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt, ShowModes.SingleForm);
                        return false;
                    }
                }
            }
            //校验题目
            if (paper.LevelQuestions == null || paper.LevelQuestions.Count == 0)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_AddQuestions, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt, ShowModes.SingleForm);
                return false;
            }
            //校验分层
            if (paper.paperLevelList != null)
            {

                // A null layer list skips this check and the per-layer check below.
                if (isExamCentent && paper.paperLevelList.Count > 1)
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_ExamTestNotSupportLayering"), "", ShowModes.SingleForm);
                    return false;

                }
                foreach (var level in paper.paperLevelList)
                {
                    // Questions match a layer when their LevelId equals the layer's levelOrder.
                    // For example, with layers of order 1 and 2 and questions only at LevelId 1,
                    // the second layer counts 0 and the paper fails.
                    var count = paper.LevelQuestions.Where(o => o.LevelId == level.levelOrder).ToList().Count;
                    if (count <= 0)
                    {
                        // Other interface languages get a sentence naming the paper title and the
                        // empty layer in full-width quotes. English gets the message followed by
                        // the layer name.
                        if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() != AddinService.Enum.LanguageType.en_US)
                        {//其它语言
                            string exercise = LanguageKeys.GlobalLanguage_Exercise;
                            MsgBoxService.ShowMsg(exercise + "“" + paper.title + "”" + PaperLanguageFactory.LanguageKeys.msg_In + "“" + level.levelName + "”" + LanguageFactory.GetStringByKey("Paper_NoQuestionSelected"), MsgButton.OK,
                                                    LanguageKeys.GlobalLanguage_Prompt, ShowModes.SingleForm);
                        }
                        else
                        {//英文
                            MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_NoQuestionSelected") + " " + level.levelName, MsgButton.OK,
                                                   LanguageKeys.GlobalLanguage_Prompt, ShowModes.SingleForm);
                        }
                        // Stops at the first empty layer, so later empty layers are not reported.
                        return false;
                    }
                };
            }
            //只有出卷校验出卷的题目大于1道
            if (!isGameExercise)
            {
                // LevelQuestions being non-empty is not enough here: the displayed list must also
                // hold at least one question.
                if (paper.DisplayQuestions == null || paper.DisplayQuestions.Count < 1)
                {
                    MsgBoxService.ShowMsg(LanguageKeys.GlobalLanguage_AddQuestions,
                        MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt, ShowModes.SingleForm);
                    return false;
                }
            }

            return true;
        }

    }


}
