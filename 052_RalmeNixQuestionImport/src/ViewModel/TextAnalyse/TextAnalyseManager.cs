/*
 * Converts question text into a list of Question objects. Analyse has the finite state machine
 * parse the text into a Node tree under a new root, HandleBlanks gives blank markers placeholder
 * children, and BuildQuestions walks the tree, classifying each node with GetQuestionType and
 * passing it to the builder for brief, choice, fill-blank or true-false, or reading-comprehension
 * questions. Answer, analysis, score and difficulty nodes that stand alone attach to the question
 * built just before them, so node order matters. Difficulty names become ids through the
 * dictionary service, and building rewrites node Content and Children as it goes.
 */
namespace RalmeNix.QuestionImport.ViewModel.TextAnalyse
{
    using RalmeNix.BusinessCommon;
    using RalmeNix.CommonUIControl.QuestionControl.Core;
    using static RalmeNix.GlobalLanguage.LanguageFactory;
    using RalmeNix.JsonModel.Other.GetDictItemList;
    using RalmeNix.JsonModel.Question.QuestionManager;
    using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
    using MelroRex.LaunchUtils;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Holds no per-text data between calls except the state machine, and Analyse starts each call
    /// with a new root and a new result list.
    /// </summary>
    public class TextAnalyseManager
    {
        private const int SELECTIONINDEXSTART = 0;
        private const int SELECTIONINDEXEND = 2;
        /// <summary>
        /// Selector passed to GetConstIdByName. It is the only value that method resolves, and any
        /// other value gives an empty string.
        /// </summary>
        private const int QUESTIONDEGREEDICTNAMEID = 6;

        /// <summary>
        /// Reused across Analyse calls; Analyse reloads its patterns from the dictionary before
        /// every run, so each text is parsed with freshly loaded patterns.
        /// </summary>
        private readonly QuestionFiniteStateMachine _finiteStateMachine = new QuestionFiniteStateMachine();

        /// <summary>
        /// questionList is always a new list, and it is empty when the tree yields no questions.
        /// </summary>
        public void Analyse(string analyseText, out List<Question> questionList)
        {
            var root = Node.NewARootNode();
            this._finiteStateMachine.InitPatternAndIndexFromDict();
            // Run fills root with the parsed tree. HandleBlanks must come after it and before
            // BuildQuestions, because GetQuestionType recognises blank questions only by the
            // IndexType -1 children HandleBlanks adds.
            this._finiteStateMachine.Run(analyseText, root);
            HandleBlanks(root);
            questionList = new List<Question>();
            this.BuildQuestions(root, questionList);
        }

        /// <summary>
        /// Turns answer text into Abcd member numbers. Tags are removed first, so letters inside
        /// markup such as &lt;b&gt; are not read as answers. Each remaining ASCII letter is then
        /// parsed case-insensitively as an Abcd member, and repeats are dropped while first-seen
        /// order is kept. Example: "&lt;b&gt;a&lt;/b&gt;, C, A" becomes "a, C, A" and yields the
        /// numbers for A and then C.
        /// </summary>
        private static IEnumerable<int> GetAnswers(string content)
        {
            var strRegex = @"<.*?>";
            var reg = new Regex(strRegex);
            content = reg.Replace(content, "");

            const string letterPattern = @"[A-Za-z]";
            var reg1 = new Regex(letterPattern);
            var matches = reg1.Matches(content);
            var answerList = new List<int>();
            foreach (Match match in matches)
            {
                var abcd = 
                    (Abcd)Enum.Parse(
                    typeof( Abcd),
                    match.Value,
                    true);

                // The member's hash code serves as its answer number; callers compare it with the
                // option count as a zero-based option index.
                var iAnswer = abcd.GetHashCode();
                var bSame = false;

                // Linear duplicate check. bSame stops a letter that appears twice from adding its
                // number again.
                foreach (var iChosenAnswer in answerList)
                {
                    if (iChosenAnswer == iAnswer)
                    {
                        bSame = true;
                    }
                }

                if (!bSame)
                {
                    answerList.Add(iAnswer);
                }
            }

            return answerList;
        }
        /// <summary>
        /// Used on difficulty text before its dictionary lookup. It removes both &lt;br/&gt;
        /// spellings but leaves other tags and whitespace, and null or empty input gives an empty
        /// string.
        /// </summary>
        private string GetNoBrContent(string strContent)
        {
            if (string.IsNullOrEmpty(strContent))
            {
                return string.Empty;
            }

            return strContent.Replace("<br/>", "").Replace("<br />", "");
        }
        /// <summary>
        /// Walks the children of a node in order. Answer, Analysis, Score and Difficulty nodes do
        /// not create a question. They are applied to the question added last, and are ignored
        /// when none has been added yet. Default nodes are treated as section headings and
        /// searched recursively.
        /// </summary>
        private void BuildQuestions(Node node, List<Question> list)
        {
            foreach (var child in node.Children)
            {
                switch (GetQuestionType(child))
                {
                    case QuestionType.Brief:
                        var briefQuestion = this.BuildBrief(child);
                        list.Add(briefQuestion);
                        break;
                    case QuestionType.Choice:
                        var choiceQuestion = this.BuildChoice(child);
                        list.Add(choiceQuestion);
                        break;
                    case QuestionType.BlankJudge:
                        var fillBlank = this.BuildFillBlank(child);
                        list.Add(fillBlank);
                        break;
                    case QuestionType.Answer:
                        this.FillAnswer(child, list);
                        break;
                    case QuestionType.Default:
                        this.BuildQuestions(child, list);
                        break;
                    case QuestionType.Analysis:
                        if (list.Count == 0) break;
                        list[list.Count - 1].note = child.Content;
                        break;
                    case QuestionType.Score:
                        if (list.Count == 0) break;
                        var question4 = list[list.Count - 1];
                        // Takes the first number with up to two decimals from the score text. "5.5
                        // points" gives 5.5 and "10.375" gives 10.37, and text with no digit
                        // leaves the score unchanged.
                        var reg4 = new Regex("\\d+(\\.\\d{1,2})?", RegexOptions.Singleline);
                        var match1 = reg4.Match(child.Content);
                        if (match1.Success)
                        {
                            question4.defaultscore = Convert.ToDouble(match1.Value);
                        }
                        break;
                    case QuestionType.Difficulty:
                        if (list.Count == 0) break;
                        var question = list[list.Count - 1];

                        question.degreename = GetNoBrContent(child.Content);
                        // degreename keeps the text even when the lookup finds no entry; in that
                        // case degree becomes an empty string.
                        question.degree = GetConstIdByName(question.degreename, QUESTIONDEGREEDICTNAMEID);
                        break;
                    case QuestionType.QuestionStem:
                        // A stem node becomes one reading-comprehension question whose children
                        // are built inside BuildChildQuestions, so its sub-nodes are not searched
                        // again here.
                        var stem = this.BuildChildQuestions(child);
                        list.Add(stem);
                        break;
                }
            }
        }

        /// <summary>
        /// Flattens a subtree into its top node's Content by appending, depth first, each child's
        /// IndexWord and gathered text, and then returns that Content. It mutates every inner node
        /// it visits, so a second call on the same node appends the text again. A leaf returns its
        /// own Content unchanged, so only a null node or a leaf with null Content yields null.
        /// </summary>
        private string GatherContent(Node node)
        {
            if (node == null)
            {
                return null;
            }
            if (node.Children == null || node.Children.Count ==0)
            {
                return node.Content;
            }

            foreach (var child in node.Children)
            {
                node.Content += child.IndexWord;
                node.Content += GatherContent(child);
            }
            return node.Content;
        }
        /// <summary>
        /// Builds a reading-comprehension question from a stem node. The stem's own text becomes
        /// the title, and each child becomes a sub-question in TmpChildQuestions. Children classed
        /// as QuestionStem or Default are first reshaped by one level, so the nested text under
        /// them collapses into a single node that is then classified again.
        /// </summary>
        private Question BuildChildQuestions(Node node)
        {
            var result = new Question
            {
                title = node.Content,

                typelevel = EnumUtils.EnumToString(QuestionLevelEnum.ReadingComprehension),
                typelevelname = LanguageKeys.GlobalLanguage_ReadingComprehension,

                childquestionlist = new ObservableCollection<Childquestionlist>(),
                TmpChildQuestions = new List<Question>()
            };

            foreach (var child in node.Children)
            {
                // Reshaping appends each grandchild's index word and text to the child's Content,
                // and the grandchild's own children replace the child's children. Example: a child
                // whose grandchild "1." has children A and B ends with its text plus "1." and
                // children A and B, so it can now classify as a choice.
                if (GetQuestionType(child) == QuestionType.QuestionStem || QuestionType.Default == GetQuestionType(child))
                {
                    var new1 = new List<Node>();
                    foreach (var stemChild in child.Children)
                    {
                        child.Content += stemChild.IndexWord;
                        child.Content += stemChild.Content;
                        if (stemChild.Children != null && stemChild.Children.Count >0)
                        {
                            foreach (var stemChildChild in stemChild.Children)
                            {
                                // The null test drops only leaves with null Content. As a side
                                // effect, the call also folds each kept node's subtree into that
                                // node's Content.
                                if (this.GatherContent(stemChildChild) != null)
                                {
                                    new1.Add(stemChildChild);
                                }
                            }
                        }
                    }
                    // Clear and AddRange run only after the loop over child.Children has finished,
                    // because changing that list while enumerating it would throw.
                    child.Children.Clear();
                    child.Children.AddRange(new1);
                }
                // The type is taken again after the reshape, because the new children decide it.
                switch (GetQuestionType(child))
                {
                    case QuestionType.Brief:
                        var briefQuestion = this.BuildBrief(child);
                        result.TmpChildQuestions.Add(briefQuestion);
                        break;
                    case QuestionType.Choice:
                        var choiceQuestion = this.BuildChoice(child);
                        result.TmpChildQuestions.Add(choiceQuestion);
                        break;
                    case QuestionType.BlankJudge:
                        var fillBlank = this.BuildFillBlank(child);
                        result.TmpChildQuestions.Add(fillBlank);
                        break;
                    case QuestionType.Answer:
                        this.FillAnswer(child, result.TmpChildQuestions);
                        break;
                    // Analysis attaches to the latest sub-question, while difficulty below is set
                    // on the whole reading question and not on a sub-question.
                    case QuestionType.Analysis:
                        result.TmpChildQuestions[result.TmpChildQuestions.Count - 1].note = child.Content;
                        break;
                    case QuestionType.Difficulty:
                        result.degreename = GetNoBrContent(child.Content);
                        result.degree = GetConstIdByName(result.degreename, QUESTIONDEGREEDICTNAMEID);
                        break;
                    // Score nodes fall here, as do children still classed as QuestionStem or
                    // Default after the reshape. They are logged and add nothing to the question.
                    default:
                        Log.Write(Log.LogType.Bug, "子试题里面不能有大题干");
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Decides a node's role from its first child that Node.CheckAnswerOrAnalysis rejects. The
        /// loop returns at that child, so later children never matter. Only a node with no such
        /// child is classified by its own IndexType, so a plain question that carries just an
        /// answer child comes out as Brief.
        /// </summary>
        private static QuestionType GetQuestionType(Node node)
        {
            foreach (var child in node.Children)
            {
                if (Node.CheckAnswerOrAnalysis(child.IndexType))
                {
                    continue;
                }
                // -1 marks the placeholder children HandleBlanks adds for "[_]" markers. A node
                // whose text holds blanks and which has no real sub-items therefore becomes a
                // fill-blank or true-false question.
                if (child.IndexType == -1)
                {
                    return QuestionType.BlankJudge;
                }
                if (child.IndexType >= 0 
                    && child.IndexType <= 2 
                    && node.Children.Count > 1 
                    && Node.GetBlankCount(child) == 0)
                {
                    return QuestionType.Choice;
                }

                // Second choice test: a node with one or two blanks in total, a zero
                // NodeCollectUtils.GetBlankNodeCount over its children and at least three children
                // is still a choice. This means a stem holding a blank followed by options is not
                // read as fill-in.
                var blankCount = Node.GetBlankCount(node);
                if (blankCount > 0 
                    && blankCount< 3
                    && NodeCollectUtils.GetBlankNodeCount( node.Children )== 0
                    && node.Children.Count > 2)
                {
                    return QuestionType.Choice;
                }
                // A node that UnHeaderLineJudge takes as a big title and NodeUtils does not take
                // as a stem, or one deeper than level 4, is treated as a heading to search.
                // Anything else with sub-items is a stem.
                if( (UnHeaderLineJudge.IsBigTitle(node) && !NodeUtils.SeemsTobeStem(node))
                    || NodeUtils.GetNodeLevelNum(node) > 4)
                {
                    return QuestionType.Default;
                }
                return QuestionType.QuestionStem;
            }
            // Reached only when every child is one Node.CheckAnswerOrAnalysis accepts, or when
            // there are no children; answer, analysis, score and difficulty leaves are then named
            // by their own index.
            if (node.IndexType == 3)
            {
                return QuestionType.Answer;
            }
            if (node.IndexType == 4)
            {
                return QuestionType.Analysis;
            }
            if (node.IndexType == 5)
            {
                return QuestionType.Score;
            }
            if (node.IndexType == 6)
            {
                return QuestionType.Difficulty;
            }
            return QuestionType.Brief;
        }
        /// <summary>
        /// Makes a response question from the node text. The first child with IndexType 3 becomes
        /// its single answer, 4 its note, 5 its score and 6 its difficulty. Further children with
        /// the same index are ignored, and a missing one leaves that field unset.
        /// </summary>
        private Question BuildBrief(Node node)
        {
            var question = new Question();
            question.title = node.Content;
            question.typelevel = EnumUtils.EnumToString(QuestionLevelEnum.Response);
            question.typelevelname = LanguageKeys.GlobalLanguage_AnalyseQuestion;
            var answers =
                node.Children.Where(node1 => node1.IndexType == 3);
            // Materialising the filter lets Any and First run over one array instead of running
            // the Where twice.
            var answerNodes = answers as Node[] ?? answers.ToArray();
            if (answerNodes.Any())
            {
                question.answerlist = new Answerlist[1];
                question.answerlist[0] = new Answerlist
                {
                    content = answerNodes.First().Content,
                    sequenceno = "0"
                };
            }
            var analysis =
                node.Children.Where(node1 => node1.IndexType == 4);
            var analysisNodes = analysis as Node[] ?? analysis.ToArray();
            if (analysisNodes.Any())
            {
                question.note = analysisNodes.First().Content;
            }

            var scoreNodes = node.Children.Where(node1 => node1.IndexType == 5);
            var nodeList = scoreNodes as Node[] ?? scoreNodes.ToArray();
            if (nodeList.Any())
            {
                var score = nodeList.First().Content;
                Regex reg = new Regex("\\d+(\\.\\d{1,2})?", RegexOptions.Singleline);
                Match match = reg.Match(score);
                if (match.Success)
                {
                    question.defaultscore = Convert.ToDouble(match.Value);
                }
            }

            var degreeNodes = node.Children.Where(node1 => node1.IndexType == 6);
            var nodeList2 = degreeNodes as Node[] ?? degreeNodes.ToArray();
            if (nodeList2.Any())
            {
                question.degreename = GetNoBrContent( nodeList2.First().Content);
                question.degree = GetConstIdByName(question.degreename, QUESTIONDEGREEDICTNAMEID);
            }
            return question;
        }

        /// <summary>
        /// Makes a choice question whose options are the node's children that
        /// Node.CheckAnswerOrAnalysis rejects, numbered from "0" in tree order. Answer, note, score
        /// and difficulty are read from the children of the last child, not from the node itself.
        /// Several valid answer letters upgrade the question from single to multiple choice.
        /// </summary>
        private Question BuildChoice(Node node)
        {
            var question = new Question();
            question.title = node.Content;
            question.typelevel = EnumUtils.EnumToString(QuestionLevelEnum.SingleChoice);
            question.typelevelname = LanguageKeys.GlobalLanguage_Option;
            var contents =
                node.Children.Where(node1 => !Node.CheckAnswerOrAnalysis(node1.IndexType));
            var contentList = contents as IList<Node> ?? contents.ToList();
            var iItemCount = contentList.Count();
            var itemlist = contentList.ToList();
            question.itemlist = new Itemlist[itemlist.Count];
            for (var i = 0; i < iItemCount; i++)
            {
                question.itemlist[i] = new Itemlist
                                           {
                                               content = itemlist[i].Content,
                                               sequenceno = i.ToString(System.Globalization.CultureInfo.InvariantCulture)
                                           };
            }

            // GetQuestionType returns Choice only after finding a child, so Children is not empty
            // here and this index stays in range.
            var analysisIndex = node.Children[node.Children.Count - 1];
            var answers = analysisIndex.Children.Where(node1 => node1.IndexType == 3);

            var answerList = answers as IList<Node> ?? answers.ToList();
            if (answerList.Any())
            {
                // Example: with four options and GetAnswers yielding 0, 2 and 5, the 5 lies past
                // the last option and is dropped, leaving "0,2"; two parts make the question
                // multiple choice. With no valid letter the content is empty, Split gives one
                // part, and the question stays single choice.
                var answerNumbers = GetAnswers(answerList.First().Content);
                var strAnswerNumbers = "";
                foreach (var answerNumber in answerNumbers)
                {
                    int iAnswerNumber;
                    // For an int answer the string round trip always parses, so the bound against
                    // the option count is the test that decides.
                    if (
                        !string.IsNullOrEmpty(answerNumber.ToString(System.Globalization.CultureInfo.InvariantCulture))
                        && int.TryParse(
                            answerNumber.ToString(System.Globalization.CultureInfo.InvariantCulture), out iAnswerNumber)
                        &&  iAnswerNumber  <question.itemlist.Length)
                    {
                        strAnswerNumbers += answerNumber + ",";
                    }
                }
                if (!string.IsNullOrEmpty(strAnswerNumbers))
                {
                    // Drops the trailing comma the loop leaves.
                    strAnswerNumbers = strAnswerNumbers.Substring(0, strAnswerNumbers.Length-1);
                }
                question.answerlist = new Answerlist[]
                {
                    new Answerlist
                    {
                        content = strAnswerNumbers,
                        sequenceno = "0"
                    }
                };
                if (strAnswerNumbers.Split(',').Length > 1)
                {
                    question.typelevel = EnumUtils.EnumToString(QuestionLevelEnum.MutilChoice);
                    question.typelevelname = LanguageKeys.GlobalLanguage_Option;
                }
            }

            var analysis = analysisIndex.Children.Where(node1 => node1.IndexType == 4);

            var analysisList = analysis as IList<Node> ?? analysis.ToList();

            if (analysisList.Any())
            {
                question.note = analysisList.First().Content;
            }

            var scoreNodes = analysisIndex.Children.Where(node1 => node1.IndexType == 5);
            var nodeList = scoreNodes as Node[] ?? scoreNodes.ToArray();
            if (nodeList.Any())
            {
                var score = nodeList.First().Content;
                Regex reg = new Regex("\\d+(\\.\\d{1,2})?", RegexOptions.Singleline);
                Match match = reg.Match(score);
                if (match.Success)
                {
                    question.defaultscore = Convert.ToDouble(match.Value);
                }
            }

            var degreeNodes = analysisIndex.Children.Where(node1 => node1.IndexType == 6);
            var nodeList2 = degreeNodes as IList<Node> ?? degreeNodes.ToList();
            if (nodeList2.Any())
            {
                question.degreename = GetNoBrContent(nodeList2.First().Content);
                question.degree = GetConstIdByName(question.degreename, QUESTIONDEGREEDICTNAMEID);
            }
            return question;
        }

        /// <summary>
        /// Builds a fill-blank or true-false question. answerlist always has exactly one entry, an
        /// empty Answerlist when no IndexType 3 child exists, so the true-false code below can read
        /// answerlist[0] without a length check.
        /// </summary>
        private Question BuildFillBlank(Node node)
        {
            var question = new Question();
            question.title = node.Content;
            question.answerlist = new Answerlist[1];
            var answers = node.Children.Where(node1 => node1.IndexType == 3);
            var answerList = answers as IList<Node> ?? answers.ToList();
            if (answerList.Any())
            {
                question.answerlist[0] = new Answerlist
                                             {
                                                 content = answerList.First().Content,
                                                 sequenceno = "0"
                                             };
            }
            else
            {
                question.answerlist[0] = new Answerlist();
            }
            var analysis = node.Children.Where(node1 => node1.IndexType == 4);
            var analysisList = analysis as IList<Node> ?? analysis.ToList();
            if (analysisList.Any())
            {
                question.note = analysisList.First().Content;
            }

            var scoreNodes = node.Children.Where(node1 => node1.IndexType == 5);
            var nodeList = scoreNodes as Node[] ?? scoreNodes.ToArray();
            if (nodeList.Any())
            {
                var score = nodeList.First().Content;
                Regex reg = new Regex("\\d+(\\.\\d{1,2})?", RegexOptions.Singleline);
                Match match = reg.Match(score);
                if (match.Success)
                {
                    question.defaultscore = Convert.ToDouble(match.Value);
                }
            }

            var degreeNodes = node.Children.Where(node1 => node1.IndexType == 6);
            var nodeList2 = degreeNodes as IList<Node> ?? degreeNodes.ToList();
            if (nodeList2.Any())
            {
                question.degreename = GetNoBrContent(nodeList2.First().Content);
                question.degree = GetConstIdByName(question.degreename, QUESTIONDEGREEDICTNAMEID);
            }

            var blankCount = Node.GetBlankCount(node);
            // Exactly one blank plus a true-false keyword in the parent's text makes this a
            // judgement question with fixed options: Correct at "0" and Wrong at "1".
            if (blankCount == 1 && UnHeaderLineJudge._trueFalseDict.IsContainKeyWord(node.Parent.Content))
            {
                question.typelevel = EnumUtils.EnumToString(QuestionLevelEnum.TrueFalse);
                question.typelevelname = LanguageKeys.GlobalLanguage_JudgeQuestion;
                var correctItem =new Itemlist
                               {
                                   sequenceno = "0",
                                   content = LanguageKeys.GlobalLanguage_Correct
                               };
                Itemlist wrongItem= new Itemlist
                                    {
                                        sequenceno = "1",
                                        content = LanguageKeys.GlobalLanguage_Wrong
                                    };
                
                question.itemlist = new[] {correctItem,wrongItem};
                // The answer text is mapped to the option sequence numbers. Text that IsTrueAnswer
                // accepts becomes "0", text that IsFalseAnswer accepts becomes "1", and other text
                // is kept trimmed.
                if (!String.IsNullOrEmpty(question.answerlist[0].content))
                {
                    question.answerlist[0].content = question.answerlist[0].content.Trim();
                    if (UnHeaderLineJudge.IsTrueAnswer(question.answerlist[0].content))
                    {
                        question.answerlist[0].content = "0";
                    }
                    if (UnHeaderLineJudge.IsFalseAnswer(question.answerlist[0].content))
                    {
                        question.answerlist[0].content = "1";
                    }
                }
            }
            else
            {
                // Any other blank count, or a parent without the keyword, gives a plain fill-blank
                // question whose answer is the raw answer text.
                question.typelevel = EnumUtils.EnumToString(QuestionLevelEnum.FillBlank);
                question.typelevelname = LanguageKeys.GlobalLanguage_GapFilling;
            }
            return question;
        }

        /// <summary>
        /// Applies a stand-alone answer node to the question added last, replacing any answer it
        /// had; nothing happens when the list is empty. Only a question still typed SingleChoice
        /// has its letters turned into option numbers, as in BuildChoice, and may become multiple
        /// choice. Any other type, including one already made multiple choice, stores the raw text.
        /// </summary>
        private void FillAnswer(Node node, List<Question> list)
        {
            if (list.Count > 0)
            {
                var question = list[list.Count - 1];
                var answer = node.Content;
                if (question.typelevel == EnumUtils.EnumToString(QuestionLevelEnum.SingleChoice))
                {
                    var answerNumbers = GetAnswers(node.Content);
                    answer = "";
                    foreach (var answerNumber in answerNumbers)
                    {
                        int iAnswerNumber;
                        if (
                            !string.IsNullOrEmpty(answerNumber.ToString(System.Globalization.CultureInfo.InvariantCulture))
                            && int.TryParse(
                                answerNumber.ToString(System.Globalization.CultureInfo.InvariantCulture), out iAnswerNumber)
                            && iAnswerNumber < question.itemlist.Length)
                        {
                            answer += answerNumber + ",";
                        }
                    }
                    if (!string.IsNullOrEmpty(answer))
                    {
                        answer = answer.Substring(0, answer.Length - 1);
                    }
                    // An empty answer splits into one part, so the type changes only with two or
                    // more valid letters.
                    if (answer.Split(',').Length > 1)
                    {
                        question.typelevel = EnumUtils.EnumToString(QuestionLevelEnum.MutilChoice);
                        question.typelevelname = LanguageKeys.GlobalLanguage_Option;
                    }
                }
                question.answerlist = new[]
                                          {
                                              new Answerlist
                                                  {
                                                      content = answer,
                                                      sequenceno = "0"
                                                  }
                                          };
            }
        }

        /// <summary>
        /// Adds one empty IndexType -1 child, flagged IsManualAdded, for each "[_]" marker in a
        /// node's text. It does this only for nodes whose children are all ones
        /// Node.CheckAnswerOrAnalysis accepts; other nodes are searched further with an explicit
        /// stack. Example: a node "Water boils at [_] and freezes at [_]." with only an answer
        /// child gains two placeholders, and GetQuestionType then meets a -1 child first and
        /// classes the node BlankJudge.
        /// </summary>
        private static void HandleBlanks(Node root)
        {
            Regex reg = new Regex("\\[_\\]");
            Stack<Node> s = new Stack<Node>();
            s.Push(root);
            while (s.Count > 0)
            {
                var node = s.Pop();
                foreach (var child in node.Children)
                {
                    var blankCount = reg.Matches(child.Content).Count;
                    // A node given placeholders is not pushed, so its new children are never
                    // visited and it is not processed twice. A node with markers but real
                    // sub-items is searched deeper instead, and the root itself is only searched,
                    // never given placeholders.
                    if ( child.Children.Count(c => !Node.CheckAnswerOrAnalysis(c.IndexType)) == 0 && blankCount > 0)
                    {
                        for (var i = 0; i < blankCount; i++)
                        {
                            var added = new Node
                                            {
                                                Parent = child,
                                                Content = "",
                                                IndexType = -1,
                                                IsManualAdded = true
                                            };
                            child.Children.Add(added);
                        }
                    }
                    else
                    {
                        s.Push(child);
                    }
                }
            }
        }


        /// <summary>
        /// Looks a name up in the dictionary selected by iType and returns the entry's dictValue.
        /// Only QUESTIONDEGREEDICTNAMEID is handled, matching QUESTION_DEGREE entries by dictName
        /// while ignoring case. Null or blank names, unknown names and other iType values give an
        /// empty string.
        /// </summary>
        private string GetConstIdByName(string strName, int iType)
        {
            if (string.IsNullOrEmpty(strName))
            {
                return string.Empty;
            }

            // Only space characters are trimmed; tabs or line breaks around the name stay and take
            // part in the comparison.
            var strNamePure = strName.Trim(new Char[] { ' ' });

            if (string.IsNullOrEmpty(strNamePure))
            {
                return string.Empty;
            }
            switch (iType)
            {
                case QUESTIONDEGREEDICTNAMEID :
                    // The full dictionary list is requested again on every call.
                    var dictList = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary();
                    var dictResults =
                         dictList.Where(o => o.dictTypeId == "QUESTION_DEGREE").ToArray();
                    var tmpDict1 =
                        dictResults.FirstOrDefault(
                            o => string.Equals(o.dictName, strNamePure, StringComparison.OrdinalIgnoreCase));

                    if (tmpDict1 != null)
                    {
                        return tmpDict1.dictValue;
                    }
                    break;
            }

            return string.Empty;
        }
        /// <summary>
        /// The role a node plays when questions are built, as chosen by GetQuestionType. These
        /// numbers are separate from Node.IndexType: IndexType -1 means BlankJudge, not Default,
        /// and IndexType 5 and 6 map to Score and Difficulty.
        /// </summary>
        internal enum QuestionType
        {
            Default = -1,

            Choice = 0,

            BlankJudge = 1,

            Brief = 2,

            Answer = 3,

            Analysis = 4,

            QuestionStem = 5,

            Score = 6,

            Difficulty = 7
        }
    }
}
