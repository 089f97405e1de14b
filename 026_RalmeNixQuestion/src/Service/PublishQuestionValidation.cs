/*
 * Checks a question before it is submitted, showing a prompt box for the first rule it breaks and
 * returning false, or returning true when every rule passes. Validate applies the share-range and
 * knowledge checks, then either checks one question in full through ValidateBase or, for video and
 * composite-listening questions, checks the parent without items and each converted child with
 * items. ValidateBase runs a fixed order of checks: question type, attachment counts, video loop
 * count, title and analysis, score, then options and answers. Those checks measure rich-text
 * length with ComputeContentLength and AnalysisTable, limit table cells with ValidateTd, and
 * reject disallowed markup with ValidateFontOrUnderline.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using AddinService.Enum.Question;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.Converts.QuestionConvert;
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.CommonUIControl.QuestionControl.QuestionInfo;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Question;
using static RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq;
using RalmeNix.Question.Language;
using RalmeNix.Question.View.QuestionEditControl.Items;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using HtmlService = RalmeNix.BusinessCommon.HtmlService;

namespace RalmeNix.Question.Service
{
    /// <summary>
    /// 提交试题校验
    /// </summary>
    public class PublishQuestionValidation
    {
        /// <summary>
        /// Returns true only if every check passes; each failed check shows its prompt first, and
        /// later checks are not reached.
        /// </summary>
        public static bool Validate(Questionlist qs, bool isExamModifyQuestion)
        {
            #region 通用校验
            // A question must have a share range before any other rule is checked.
            if (string.IsNullOrEmpty(qs.shareRange))
            {
                MsgBoxService.ShowMsg(LanguageKeys.GlobalLanguage_QuestionShare, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                return false;
            }
            // Knowledge points are required only when the PaperKnowledgeSetting config value
            // equals "1"; any other value, or none, skips this check.
            if (Equals(BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(ConfigKeyEnum.PaperKnowledgeSetting),"1"))
            {
                if (CollectionUtils.IsEmpty(qs.knowledgelist))
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SetQuestionKnowledge"), MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                    return false;
                }
            }
            #endregion

            // Video and composite-listening questions are containers: the parent is validated
            // without options or answers, and each child question then carries its own items.
            if (qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.Video) || qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.CompositeListening))
            {
                // Passing validateItem false skips the whole Item region for the parent, so only
                // its type, attachments, title, analysis and score are checked here.
                if (!ValidateBase(qs, false,false,-1)) return false;
                if (qs.childquestionlist == null || qs.childquestionlist.Length < 1)
                {
                    MsgBoxService.ShowMsg(LanguageKeys.GlobalLanguage_SubQuestionNull, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                    return false;
                }
                // Children are rebuilt from the parent's detail as standalone Questionlist
                // objects, so each one can go through ValidateBase like a top-level question.
                List<Questionlist> childs = QuestionConvertToView.ConvertQuestionAddDetailToQuestion(qs);
                if (childs.Count > 0)
                {
                    // Child numbering starts at 1, so the first child's messages say it is
                    // sub-question 1.
                    int index = 1;
                    foreach (Questionlist item in childs)
                    {
                        if (!ValidateBase(item, true, true, index)) { return false; };
                        index++;
                    }
                }
            }
            else
            {
                // All other types are validated directly with their options and answers, and that
                // result is returned as is.
                return ValidateBase(qs, true,false,-1);
            }
            return true;
        }

        /// <summary>
        /// validateItem turns the option and answer checks on or off. isChild and childIndex only
        /// build the message prefix and relax the title rule for children. The first failing check
        /// shows its message, prefixed for children, and returns false.
        /// </summary>
        public static bool ValidateBase(Questionlist qs, bool validateItem,bool isChild, int childIndex)
        {
            string childPrefix = string.Empty;
            if (isChild)
            {
                // For childIndex 3 the prefix is GlobalLanguage_Di + "3" +
                // GlobalLanguage_SubQestion, and it is put in front of most messages below so the
                // user can tell which sub-question failed.
                childPrefix = LanguageKeys.GlobalLanguage_Di + childIndex + LanguageKeys.GlobalLanguage_SubQestion;
            }
            #region #typelevel
            // A missing type label always fails. The message depends on why: no question types are
            // set up for the subject and section, the question is a child, or the question is
            // top-level.
            if (string.IsNullOrEmpty(qs.typelevellabelid))
            {
                if (!string.IsNullOrEmpty(qs.subjectid) && !string.IsNullOrEmpty(qs.paragraphid))
                {
                    // When the subject and section have no question types at all, the prompt names
                    // the subject's dictionary name and the type name, pointing the user to set up
                    // types rather than pick one.
                    if (qs.QuestionTypeLevelList == null || qs.QuestionTypeLevelList.Count <= 0)
                    {
                        PropertyInfoModel pInfo = ResourcePropertyControl.GetPropertyInfoModel(qs.subjectid, PropertyFactorEnum.SubjectFactor, qs.paragraphid);
                        MsgBoxService.ShowMsg(string.Format(LanguageFactory.LanguageKeys.Question_ManagerAddQuestionType, pInfo.DictName, qs.typelevelName),
                        MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                        return false;
                    }
                }
                if (isChild)
                {
                    string shownPrefix = childPrefix;
                    if (shownPrefix.LastIndexOf(":", StringComparison.Ordinal) != 0)
                    {
                        shownPrefix = shownPrefix.Remove(shownPrefix.LastIndexOf(":", StringComparison.Ordinal));
                    }
                    MsgBoxService.ShowMsg(string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_NoQuestionType"), shownPrefix), MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                }
                else
                {
                    MsgBoxService.ShowMsg(LanguageKeys.GlobalLanguage_PleaseSelectQuestionType, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                }

                return false;
            }
            #endregion

            #region 允许附件最大数量
            // The same limit, read from global config, caps both the question's files and its
            // analysis files. For example, with a limit of 3, a fourth file fails.
            int resMaxCount = BusinessCommon.BusinessFactory.GetInstance().GetGlobalConfigService().AttachLimitNormalRes;
            // Video questions skip the file count limit on filelist; their noteFileList is still
            // checked below.
            if (qs.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.Video))
            {
                if (qs.filelist != null && qs.filelist.Count >  resMaxCount)
                {
                    string resStr = string.Format(LanguageFactory.LanguageKeys.Question_AddFileMostThree, resMaxCount);
                    MsgBoxService.ShowMsg(childPrefix + resStr, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                    return false;
                }
            }
            if (qs.noteFileList != null && qs.noteFileList.Count > resMaxCount)
            {
                string noteResStr = string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_AnnexResolutionSelect"), resMaxCount);
                MsgBoxService.ShowMsg(childPrefix + noteResStr, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                return false;
            }
            #endregion

            #region 视频校验
            if (qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.Video))
            {
                // These checks run only when loop playback is turned on: a video must be attached
                // and the loop count must be a whole number from 1 to 100.
                if (qs.CycleNumSetting)
                {
                    if (qs.filelist == null || qs.filelist.Count <= 0)
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_AddVideoFirst"), MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                        return false;
                    }
                    int outInt;
                    // The loop count is turned into invariant-culture text and parsed as an int.
                    // Text that is not a whole number within int range fails here before the range
                    // check.
                    if (!int.TryParse(qs.cycleNum.ToString(CultureInfo.InvariantCulture), out outInt))
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_InputAgain"), MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                        return false;
                    }
                    if (outInt <= 0 || outInt > 100)
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_Play1To100"), MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                        return false;
                    }
                }
            }
            #endregion

            #region title和note

            // A title is required for every top-level question, but for a child only when it is a
            // blank or listening-skill question. A title equal to the INPUT placeholder flag
            // counts as empty.
            if (!isChild || qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion) ||
                qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.Listenskills))
            {
                if (StringUtils.IsEmpty(qs.title) || qs.title == HtmlService.QuestionFlag.INPUT)
                {
                    MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_Note3, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                    return false;
                }

                //校验英语书面表达试题
                if (!ValidateEnglishWritting(qs))
                    return false;

              
            }

            // Length is counted as visible text, not raw HTML. Listening-picture questions may
            // exceed 10000 and still pass, because their content gets its own checks below.
            if (ComputeContentLength(qs.title) > 10000)
            {
                if (qs.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.ListenPic))
                {
                    MsgBoxService.ShowMsg(string.Format(childPrefix + LanguageKeys.GlobalLanguage_LengthOverRange, 10000), MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                    return false;

                }
            }

            // Fails when any table cell in the title holds more than 200 characters of text.
            if (!ValidateTd(qs.title))
            {
                MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_UnitLengthOverRange, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                return false;
            }

            if (ComputeContentLength(qs.note) > 10000)
            {
                MsgBoxService.ShowMsg(string.Format(childPrefix + LanguageKeys.GlobalLanguage_AnalyseLengthOverRange, 10000), MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                return false;
            }




            //校验影音听力试题内容
            if (qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.ListenPic))
            {
                qs.title.TrimStart().TrimEnd();
                //高中语文，高中数学，高中英语科目影音听力所校验内容不相同
                if (qs.subjectid == "100000000003" || qs.subjectid == "110000000003" || qs.subjectid == "120000000003")
                {
                    // The checker is called with its own prompts turned off (isErrorMessageShow
                    // false) and in voice mode, so any image, font, italic or underline markup
                    // fails. This one general message is shown instead.
                    if (!ValidateFontOrUnderline(qs.title, childPrefix,false,true))
                    {
                        MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_ImagesFont, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                        return false;
                    }

                    //不能输入全汉语
                    if (qs.title.IsChineseLetter())
                    {
                        MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_pleaseChinese, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                        return false;
                    }

                    //影音只可输入英文特殊符号
                    string validateContent = qs.title;
                    // Symbols are converted first, then brackets, backslashes, hyphens and spaces
                    // are dropped. What remains may hold only ASCII letters, digits and , ( ) { }
                    // < > . : ' ? ! or a double quote, so "Hello, world!" passes but an accented
                    // letter fails.
                    validateContent = StringUtils.SpecialSignConvert.CharsToSign(validateContent).Replace("[", "").
                        Replace("]", "").Replace("\\", "").Replace("-", "").Replace(" ", "");
                    Regex regexTest = new Regex(@"^[a-zA-Z0-9,(){}<>\.\:'?!\""]*$",
                        RegexOptions.Compiled);
                    if (!regexTest.IsMatch(validateContent))
                    {
                        MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_pleaseSpecial,
                            MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                        return false;
                    }

                }
                else

                //其它所有科目必须关联文件
                if (qs.filelist == null || qs.filelist.Count <= 0)
                {
                    // For all other subjects, a listening-picture question needs at least one
                    // attached file.
                    MsgBoxService.ShowMsg(childPrefix + LanguageFactory.GetStringByKey("Question_SaveQuesInfo"), MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                    return false;
                }

            }


            //校验文本
            if (!ValidateTd(qs.note))
            {
                MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_AnalyseUnitLengthOverRange, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                return false;
            }
            #endregion

            #region 分数
            // Accepts one or two digits with up to two decimals, or exactly 100 or 0. For example
            // "7", "99.5" and "100" pass, while "100.0", "123" and "5.123" fail.
            const string regex = @"^(\d{1,2}(\.\d{1,2})?|100|0)$";
            // The local decimal separator is changed to '.' first, so a score typed as "2,5" on a
            // comma-decimal system is checked as "2.5".
            if (!Regex.IsMatch(qs.defaultscore.Replace(StringUtils.GetLocalSdecimal(), "."), regex))
            {
                MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_Note4, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                return false;
            }
            #endregion

            #region Item
            if (validateItem)
            {
                // Cloze options must each be non-empty (the INPUT placeholder counts as empty), at
                // most 1000 counted characters, and within the table-cell limit.
                if (qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.Cloze))
                {
                    if (qs.itemlist == null || qs.itemlist.Count < 1)
                    {
                        MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_InsertQuestion, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                        return false;
                    }
                    foreach (Itemlist item in qs.itemlist)
                    {
                        #region 选项
                        if (StringUtils.IsEmpty(item.content) || item.content == HtmlService.QuestionFlag.INPUT)
                        {
                            MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_ContentNull, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                            return false;
                        }
                        if (ComputeContentLength(item.content) > 1000)
                        {
                            MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_OptionLengthOverRange, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                            return false;
                        }

                        if (!ValidateTd(item.content))
                        {
                            MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_OptionUnitLengthOverRange, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                            return false;
                        }


                        #endregion
                    }
                }
                // Single and multiple choice need at least one option. Each option's length and
                // table cells are checked, but unlike cloze options an empty option is not
                // rejected here.
                if (qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion) ||
                    qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.MultipleQuestion))
                {
                    if (qs.itemlist == null || qs.itemlist.Count < 1)
                    {
                        MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_PleaseAddOptions, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                        return false;
                    }
                    foreach (Itemlist item in qs.itemlist)
                    {
                        #region 选项
                        if (ComputeContentLength(item.content) > 1000)
                        {
                            MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_OptionLengthOverRange, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                            return false;
                        }
                        if (!ValidateTd(item.content))
                        {
                            MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_OptionContentTooLong, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                            return false;
                        }
                        #endregion
                    }
                }
                // Every type except listening skills and listening pictures needs at least one
                // answer, and each answer must be non-empty.
                if (qs.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.Listenskills) &&
                    qs.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.ListenPic))
                {
                    if (qs.answerlist == null || qs.answerlist.Count < 1)
                    {
                        MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_NeedAnswer, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                        return false;
                    }
                    foreach (Answerlist ans in qs.answerlist)
                    {
                        #region 答案中不为空判断
                        if (StringUtils.IsEmpty(ans.content) || ans.content == HtmlService.QuestionFlag.INPUT)
                        {
                            MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_AnswerNull, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                            return false;
                        }
                        #endregion

                        #region 答案中填空题长度
                        // Auto-marked blank answers may not contain images unless typed "lt", nor
                        // font, italic or underline tags; that check shows its own prompt. Line
                        // breaks are then rejected separately.
                        if (qs.isautomark == "1" && qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion))
                        {
                            if (!ValidateFontOrUnderline(ans.content, childPrefix, true, false))
                            { return false; }


                            if (ans.content != null && ans.content.IndexOf("<br>", StringComparison.Ordinal) != -1)
                            {
                                MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_Note5, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                                return false;
                            }
                        }
                        #region 判断同有可能是简答题的时候
                        if (qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion))
                        {
                            // Blank answers are limited to 500 counted characters; answers of
                            // other types, checked in the else branch below, may reach 5000.
                            if (ComputeContentLength(ans.content) > 500)
                            {
                                MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_AnswerLengthOverRange, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                                return false;
                            }
                            #region 如果不是填空题映射，需要判断是否是同类填空题，如果是，则不通过进行重新设置(大于、等于比较)

                            // When sequenceRelated is "0", no two answers may match after
                            // BlankFillingHelp.ValidationBlankAnswerEqual normalises them; the
                            // first matching pair found stops validation.
                            if (qs.sequenceRelated == "0")
                            {



                                string newAnsContent = BlankFillingHelp.ValidationBlankAnswerEqual(ans.content);

                                foreach (var ansOther in qs.answerlist)
                                {
                                    //如果不是当前元素
                                    if (ansOther != ans)
                                    {
                                        if (!string.IsNullOrEmpty(ansOther.content))
                                        {
                                            string ansOtherContent = BlankFillingHelp.ValidationBlankAnswerEqual(ansOther.content);
                                            if (newAnsContent.Equals(ansOtherContent))
                                            {
                                                int itemIndex;
                                                string exceptionStr = childPrefix;
                                                if (!string.IsNullOrEmpty(childPrefix))
                                                {
                                                    // The last character of the child prefix is dropped
                                                    // before the duplicate-answer text is added.
                                                    exceptionStr = childPrefix.Substring(0, childPrefix.Length - 1);
                                                }
                                                // Sequence numbers are zero-based, so one is added
                                                // for display. A number that fails to parse stays 0
                                                // and is shown as 1.
                                                int.TryParse(ans.sequenceno, out itemIndex);
                                                itemIndex = itemIndex + 1;
                                                int itemIndex2;
                                                int.TryParse(ansOther.sequenceno, out itemIndex2);
                                                itemIndex2 = itemIndex2 + 1;
                                                // Answers in different blanks get a message naming
                                                // both blanks. For example, seqno "0" and "1" both
                                                // equal to "cat" report blanks 1 and 2.
                                                if (itemIndex != itemIndex2)
                                                {
                                                    exceptionStr += string.Format(LanguageFactory.GetStringByKey("Question_SameAnswerReset"), itemIndex, itemIndex2);
                                                }
                                                else
                                                {
                                                    // Answers in the same blank are alternatives. Their
                                                    // 1-based places among that blank's answers are
                                                    // reported, so the first and third alternative of
                                                    // seqno "2" show as blank 3, positions 1 and 3.
                                                    List<Answerlist> ansList =
                                                        qs.answerlist.Where(o => o.sequenceno == (itemIndex - 1).ToString())
                                                            .ToList();
                                                    int ansPosition = 0;
                                                    int ansOtherPosition = 0;
                                                    if (ansList.Any())
                                                    {
                                                        ansPosition = ansList.IndexOf(ans) + 1;
                                                        ansOtherPosition = ansList.IndexOf(ansOther) + 1;
                                                    }
                                                    exceptionStr += string.Format(LanguageFactory.GetStringByKey("Question_SameAnswerReset2"), itemIndex, ansPosition, ansOtherPosition);
                                                }
                                                MsgBoxService.ShowMsg(exceptionStr, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                                                return false;
                                            }
                                        }
                                    }

                                }

                            }

                            #endregion

                        }
                        else
                        {
                            if (ComputeContentLength(ans.content) > 5000)
                            {
                                MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_AnswerLengthOverRange, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                                return false;
                            }
                        }
                        #endregion
                        #endregion
                        #region 答案校验
                        if (!ValidateTd(ans.content))
                        {
                            MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_AnswerUnitLengthOverRange, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                            return false;
                        }
                        #endregion
                    }
                }
                else
                {
                    // Listening-skill answers get no required-answer prompt. A missing list, or
                    // reaching an empty or placeholder answer, returns true at once, so answers
                    // after that one are not checked.
                    if (qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.Listenskills))
                    {
                        if (qs.answerlist == null || qs.answerlist.Count < 1)
                        {
                            return true;
                        }
                        foreach (Answerlist ans in qs.answerlist)
                        {
                            if (StringUtils.IsEmpty(ans.content) || ans.content == HtmlService.QuestionFlag.INPUT)
                            {
                                return true;
                            }
                            if (ComputeContentLength(ans.content) > 10000)
                            {
                                MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_AnswerLengthOverRange, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                                return false;
                            }
                            if (!ValidateTd(ans.content))
                            {
                                MsgBoxService.ShowMsg(childPrefix + LanguageKeys.GlobalLanguage_AnswerUnitLengthOverRange, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                                return false;
                            }
                        }
                    }
                }
            }
            #endregion

            return true;
        }

        /// <summary>
        /// 字体校验
        /// </summary>
        /// <param name="item">字体</param>
        /// <param name="msgPrefix">前缀</param>
        ///  <param name="isErrorMessageShow">是否显示错误弹出框</param>
        public static bool ValidateFontOrUnderline(string item, string msgPrefix, bool isErrorMessageShow = true,bool isVoiceQuestion = true)
        {
            Regex reg = new Regex("<img[^>]+>", RegexOptions.IgnoreCase);
            MatchCollection imgs = reg.Matches(item);

            if (isVoiceQuestion)
            {
                if (imgs.Count > 0)
                {
                    if (isErrorMessageShow)
                    {
                        MsgBoxService.ShowMsg(msgPrefix + LanguageKeys.GlobalLanguage_Note6, MsgButton.OK,
                            LanguageKeys.GlobalLanguage_Prompt);
                    }
                    return false;
                }
            }
            else
            {
                if (imgs.Count > 0)
                {
                    for (int i = 0; i < imgs.Count; i++)
                    {
                        string typeContent = "";
                        // Only the first type attribute in the image tag is read. An image with no
                        // type attribute fails just like one with another type.
                        Regex regType = new Regex("type=\"([^\"]+)\"", RegexOptions.IgnoreCase);
                        MatchCollection matType = regType.Matches(imgs[i].Value);

                        if (matType.Count >= 1)
                        {
                            typeContent = matType[0].Groups[1].Value;
                        }
                        if (string.IsNullOrEmpty(typeContent) || typeContent.ToLower() != "lt")
                        {
                            if (isErrorMessageShow)
                            {
                                MsgBoxService.ShowMsg(msgPrefix + LanguageKeys.GlobalLanguage_Note6,
                                    MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                            }
                            return false;
                        }
                    }
                }
            }
          

            Regex regVersion = new Regex(@"<font[\s\S]*?>([\s\S]*?)</font>", RegexOptions.IgnoreCase);
            if (regVersion.Matches(item).Count > 0)
            {
                if (isErrorMessageShow)
                {
                    MsgBoxService.ShowMsg(msgPrefix + LanguageKeys.GlobalLanguage_Note7, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                }
                return false;
            }

            Regex regVersionI = new Regex(@"<i>([\s\S]*?)</i>", RegexOptions.IgnoreCase);
            if (regVersionI.Matches(item).Count > 0)
            {
                if (isErrorMessageShow)
                {
                    MsgBoxService.ShowMsg(msgPrefix + LanguageKeys.GlobalLanguage_Note8, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                }
                return false;
            }

            Regex regVersionU = new Regex(@"<u>([\s\S]*?)</u>", RegexOptions.IgnoreCase);
            if (regVersionU.Matches(item).Count > 0)
            {
                if (isErrorMessageShow)
                {
                    MsgBoxService.ShowMsg(msgPrefix + LanguageKeys.GlobalLanguage_Note9, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        ///校验英语书面表达试题
        /// </summary>
        public static bool ValidateEnglishWritting(Questionlist qs)
        {
            // Applies only to type label "7" in an English subject; any other question passes at
            // once. The first item must hold the word-count range as "min~max".
            if (!Equals(qs.typelevellabelid, "7")) return true;
            // 是否是英语学科
            if (!QuestionControlHelp.IsEnglishSubject(qs.subjectId)) return true;

            if (CollectionUtils.IsEmpty(qs.itemlist))
            {
                //请输入字数、要点信息
                MsgBoxService.ShowMsg("请输入字数、要点信息", MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                return false;
            }

            //获取字数
            string[] itemSpan = qs.itemlist.FirstOrDefault().content.Split('~');
            // A content such as "80" with no '~' gives fewer than two parts and fails. Text after
            // a second '~' is ignored.
            if (itemSpan.Length < 2)
            {
                //英语试题作文字数信息不完整
                MsgBoxService.ShowMsg("字数信息不完整", MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                return false;
            }

            //下界
            string minTextSpan = itemSpan[0];
            //上届
            string maxTextSpan = itemSpan[1];

            //转int
            int minTextInt = minTextSpan.ToInt();
            int maxTextint = maxTextSpan.ToInt();

            //小界不能小于10个字
            if (minTextInt < 10)
            {
                MsgBoxService.ShowMsg("字数最小不能小于10", MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                return false;
            }

            //上届不能小于下届
            if (maxTextint < minTextInt)
            {
                MsgBoxService.ShowMsg("字数信息不正确", MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                return false;
            }

            //上届不能大于999
            if (maxTextint > 999)
            {
                MsgBoxService.ShowMsg("字数最大不能大于999", MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false when any table cell holds more than 200 characters after its tags and
        /// #BLANK# markers are removed and symbols are converted by CharsToSign. Empty content, or
        /// content without a lowercase "&lt;table&gt;", passes without scanning.
        /// </summary>
        public static bool ValidateTd(string content)
        {
            if (string.IsNullOrEmpty(content)) { return true; }

            if (content.IndexOf("<table>", StringComparison.Ordinal) < 0) { return true; }
            MatchCollection mt = Regex.Matches(content, @"<td>([\s\S]*?)</td>", RegexOptions.IgnoreCase);
            if (mt.Count < 1) { return true; }
            foreach (object item in mt)
            {
                // Each match includes its own <td> tags, which the tag-stripping replace removes
                // along with any inner markup before the length is measured.
                if (SpecialSignConvert.CharsToSign(Regex.Replace(item.ToString(), "<.*?>", "").Replace("#BLANK#", "")).Length > 200)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 计算内容长度
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static int ComputeContentLength(string content)
        {
            int total = 0;
            if (content == null)
            {
                return total;
            }
            Regex regTable = new Regex("<Table>([\\s\\S]*?)</Table>", RegexOptions.IgnoreCase);
            foreach (object mat in regTable.Matches(content))
            {
                total += AnalysisTable(mat.ToString());
            }
            // Tables are removed after being counted so their text is not counted again in the
            // general pass below.
            content = Regex.Replace(content, "<Table>([\\s\\S]*?)</Table>", "", RegexOptions.IgnoreCase);

            Regex reg = new Regex("<img[^>]+>", RegexOptions.IgnoreCase);
            // Images are counted before being removed so each still adds exactly one to the total.
            MatchCollection mats = reg.Matches(content);
            content = Regex.Replace(content, "<img[^>]+>", "", RegexOptions.IgnoreCase);
            content = Regex.Replace(content, @"<font[\s\S]*?>([\s\S]*?)</font>", "$1", RegexOptions.IgnoreCase);
            content = Regex.Replace(content, @"<i>([\s\S]*?)</i>", "$1", RegexOptions.IgnoreCase);
            content = Regex.Replace(content, @"<u>([\s\S]*?)</u>", "$1", RegexOptions.IgnoreCase);
            content = content.Replace("<br>", "");
            content = content.Replace("#BLANK#", "");
            content = SpecialSignConvert.CharsToSign(content);
            total += content.Length + mats.Count;
            return total;
        }

        /// <summary>
        /// Sums, over every td cell, the cell's image count plus the length of its text after the
        /// td, font, italic and underline wrappers and &lt;br&gt; are removed. A table with no td
        /// cells counts as 1. For example, cells "&lt;td&gt;ab&lt;/td&gt;&lt;td&gt;&lt;img
        /// src=x&gt;c&lt;/td&gt;" give 2 + (1 + 1) = 4.
        /// </summary>
        public static int AnalysisTable(string tableContent)
        {
            int totalresult = 0;
            MatchCollection mts = Regex.Matches(tableContent, @"<td>([\s\S]*?)</td>", RegexOptions.IgnoreCase);
            if (mts.Count < 1)
            {
                totalresult = 1;
                return totalresult;
            }

            foreach (object item in mts)
            {
                string tdItem = item.ToString();
                Regex reg = new Regex("<img[^>]+>", RegexOptions.IgnoreCase);
                MatchCollection mats = reg.Matches(tdItem);
                tdItem = Regex.Replace(tdItem, "<img[^>]+>", "", RegexOptions.IgnoreCase);
                tdItem = Regex.Replace(tdItem, @"<td>([\s\S]*?)</td>", "$1", RegexOptions.IgnoreCase);
                tdItem = Regex.Replace(tdItem, @"<font[\s\S]*?>([\s\S]*?)</font>", "$1", RegexOptions.IgnoreCase);
                tdItem = Regex.Replace(tdItem, @"<i>([\s\S]*?)</i>", "$1", RegexOptions.IgnoreCase);
                tdItem = Regex.Replace(tdItem, @"<u>([\s\S]*?)</u>", "$1", RegexOptions.IgnoreCase);
                tdItem = tdItem.Replace("<br>", "");
                totalresult += mats.Count + tdItem.Length;
            }
            return totalresult;
        }
    }
}
