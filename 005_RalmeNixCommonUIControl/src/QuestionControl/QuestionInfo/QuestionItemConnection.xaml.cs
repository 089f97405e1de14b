/*
 * Shows a matching question. LoadData reads the Question in DataContext, converts each item's HTML
 * to XAML and its size to pixels, groups items by column number, and binds one ConnectionDataItem
 * row per index across the first two or three columns. After a forced layout pass, ShowLine draws
 * lines on myCanvas: either a student's pairs checked against the answer list, or the answer list
 * checked against each answer's RightContent. Pair strings are parsed the same way everywhere,
 * with a letter shift on some pairs so both sides compare in one form.
 */
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.Language;
using RalmeNix.CommonUIControl.QuestionControl.ConnectionLine;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using RalmeNix.CommonUIControl.Converts.QuestionConvert;
using RalmeNix.GlobalLanguage;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System;
using System.ComponentModel;
using System.Linq;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.CommonUIControl.QuestionControl.QuestionInfo
{
    public partial class QuestionItemConnection
    {
        /// <summary>
        /// Passed to HtmlToXamlConverter.ConvertHtmlToXaml for every item's content in LoadData; it
        /// has no other use here.
        /// </summary>
        public bool IsChangeQuestion { get; set; }

        /// <summary>
        /// Also forwarded to ConvertHtmlToXaml, next to IsChangeQuestion.
        /// </summary>
        public bool IsQuestionDetail { get; set; }

        /// <summary>
        /// Selects ShowLine's mode. True checks the pairs in MyAnswer[0] against the answer list;
        /// false checks each answer's own pairs against its RightContent.
        /// </summary>
        public bool IsStudentAnswer { get; set; }

        /// <summary>
        /// 是否显示连线
        /// </summary>
        public bool IsLineShow { get; set; }
       
        public QuestionItemConnection()
        {
            InitializeComponent(); 

        }

        /// <summary>
        /// Loaded can fire more than once in WPF, for example when the control is added to a tree
        /// again, and each time the rows and lines are rebuilt from the current DataContext.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        public void LoadData()
        {
            // Clearing first keeps repeated LoadData calls from stacking old lines. It also runs
            // before every early return below, so a missing or invalid DataContext leaves the
            // canvas empty.
            myCanvas.DeleteConnection();//清除所有连线  
            if (DataContext == null)
            {
                return;
            }
            // A DataContext of another type ends in the error branch, as does a Question without
            // itemlist. Both show the data-exception message and return with the bound rows
            // unchanged.
            var qs = DataContext as Question; //本题目的Model 
            if (qs == null || qs.itemlist == null)
            {
                MsgBoxService.ShowMsg(RalmeNix.CommonUIControl.Language.LanguageFactory.LanguageKeys.CommonUIControl_DataException, MsgButton.OK,
                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Error);

                return;
            }
            var itemList = new List<ItemModel>();
            //循环赋值
            if (qs.itemlist != null)
            {
                foreach (var o in qs.itemlist)
                {
                    // Each ItemModel copies the item's column number, sequence number and the
                    // question-wide font size. Height and width go through
                    // ImageSizeUtils.MillimetreConvertPixel after a cast to double.
                    var newItem = new ItemModel();
                    newItem.colNo = o.colNo; //组名
                    newItem.fontSize = qs.fontSize;
                    newItem.ThisGroupName = o.colNo;
                    // The HTML passes through QuestionConvertToEdit.GetImageHttpSrc and then
                    // through ConvertHtmlToXaml, which receives IsChangeQuestion and
                    // IsQuestionDetail.
                    newItem.content = HtmlToXamlConverter.ConvertHtmlToXaml(QuestionConvertToEdit.GetImageHttpSrc(o.content), true, false, IsChangeQuestion, IsQuestionDetail);
                    newItem.ConnectionHeight = ImageSizeUtils.MillimetreConvertPixel((double)o.height);
                    newItem.ConnectionWidth = ImageSizeUtils.MillimetreConvertPixel((double)o.width);
                    newItem.Index = o.sequenceno;  //序列号
                    newItem.sequenceno = o.sequenceno;  //序列号
                    itemList.Add(newItem);
                }
            }
            //当次题目的所有组
            var group = itemList.GroupBy(a => a.colNo).ToArray();

            // With fewer than two columns nothing is bound: the previous ItemsSource stays, and
            // ShowLine is not called, although the canvas was already cleared.
            if (group.Length < 2)
            {
                return;
            }

            // Three or more columns use only group[0] to group[2]; any further columns are not
            // shown.
            if (group.Length > 2) 
            {
                var cData = new List<ConnectionDataItem>();
                // The row count is the size of the largest column. Example: columns of 3, 5 and 4
                // items give 5 rows; rows 3 and 4 leave A hidden, and row 4 leaves C hidden.
                var maxNub = Math.Max(group[0].Count(), group[1].Count());
                maxNub = Math.Max(maxNub, group[2].Count());
                for (int i = 0; i < maxNub; i++)
                {
                    var nData = new ConnectionDataItem();
                    // Count() - 1 >= i means the column has an i-th item. The loop then walks the
                    // group to that position, because a grouping has no indexer.
                    if (group[0].Count() - 1 >= i)
                    {
                        int indexNb = 0;
                        foreach (var o in group[0])
                        {
                            if (indexNb == i)
                            {
                                nData.IsConnectionAVisibility = true;
                                nData.ConnectionItemA = o;
                                // The flags are set on the ItemModel object itself, and the first
                                // column offers only a right-side endpoint.
                                nData.ConnectionItemA.IsShowRight = true;
                            }
                            indexNb++;
                        }
                    }
                    if (group[1].Count() - 1 >= i)
                    {
                        int indexNb = 0;
                        foreach (var o in group[1])
                        {
                            if (indexNb == i)
                            {
                                nData.IsConnectionBVisibility = true;
                                nData.ConnectionItemB = o;
                                nData.ConnectionItemB.IsShowLeft = true;
                                //3组也允许双向连线
                                nData.ConnectionItemB.IsShowRight = true;//双向连线也允许
                            }
                            indexNb++;
                        }
                    }
                    if (group[2].Count() - 1 >= i)
                    {
                        int indexNb = 0;
                        foreach (var o in group[2])
                        {
                            if (indexNb == i)
                            {
                                nData.IsConnectionLastVisibility = true;
                                nData.ConnectionItemC = o;
                                // The last column offers only a left-side endpoint.
                                nData.ConnectionItemC.IsShowLeft = true;
                                nData.ConnectionItemC.IsShowRight = false;
                            }
                            indexNb++;
                        }
                    }
                    // Set on every row of the three-column layout. The two-column branch leaves it
                    // at its default false and sets IsConnectionLastVisibility to false instead.
                    nData.IsExistenceLastConnection = true;
                    cData.Add(nData);
                }

           
                // Nulling ItemsSource first drops the old rows before the new list is attached.
                itemConnection.ItemsSource = null;
                itemConnection.ItemsSource = cData;
            }
            else
            {
                var cData1 = new List<ConnectionDataItem>();
                var maxNub = Math.Max(group[0].Count(), group[1].Count());//取出最多的组为循环List
                for (int i = 0; i < maxNub; i++)
                {
                    var nData = new ConnectionDataItem();
                    if (group[0].Count() - 1 >= i)
                    {
                        int indexNb = 0;
                        foreach (var o in group[0])
                        {
                            if (indexNb == i)
                            {
                                nData.IsConnectionAVisibility = true;
                                nData.ConnectionItemA = o;
                                nData.ConnectionItemA.IsShowRight = true;
                            }
                            indexNb++;
                        }
                    }
                    if (group[1].Count() - 1 >= i)
                    {
                        int indexNb = 0;
                        foreach (var o in group[1])
                        {
                            if (indexNb == i)
                            {
                                nData.IsConnectionBVisibility = true;
                                nData.ConnectionItemB = o;
                                nData.ConnectionItemB.IsShowLeft = true;
                                // With two columns the second one ends the chain, so it gets only
                                // a left side, unlike the middle column of the three-column
                                // layout.
                                nData.ConnectionItemB.IsShowRight = false;
                            }
                            indexNb++;
                        }
                    }
                    nData.IsConnectionLastVisibility = false;
                    cData1.Add(nData);
                }
                itemConnection.ItemsSource = null;
                itemConnection.ItemsSource = cData1;
            }
            // UpdateLayout forces a synchronous measure and arrange, so the newly bound rows are
            // laid out before ShowLine adds connections to myCanvas.
            UpdateLayout();
            // IsLineShow is read only here, so it has to be set before LoadData runs, including
            // the run from Loaded, for lines to appear.
            if (IsLineShow)
            {
                ShowLine(qs);
            }

        }
        /// <summary>
        /// 显示正确答案连线
        /// </summary>
        /// <param name="qs"></param>
        private void ShowLine(Question qs)
        {
            // Once any answer yields parsed pairs this stays true for every later AddConnection in
            // the same ShowLine run; it is not reset for each answer.
            var isMyRight = false;
            // A null or empty answer list draws nothing.
            if (qs.answerlist != null && qs.answerlist.Length > 0)
            {
                if (IsStudentAnswer)
                {
                    // Student mode: rightData holds the pairs parsed from MyAnswer[0].content, and
                    // newData holds the pairs of the current answer-list entry. Each MyAnswer pair
                    // is drawn, with isRight true only if some answer-list pair matches both of
                    // its endpoints.
                    foreach (var o in qs.answerlist)
                    {
                        List<string[]> rightData = null;
                        // Only MyAnswer[0] is read, and it is read again on every pass; an empty
                        // array is skipped here.
                        if (qs.MyAnswer != null && qs.MyAnswer.Count > 0 && (!string.IsNullOrEmpty(qs.MyAnswer[0].content)))
                        {
                            rightData = GetLineRightAnswer(qs.MyAnswer[0].content);
                            isMyRight = true;
                        }
                        // An answer-list entry without '-' shows a warning with its text and ends
                        // ShowLine, so later answers are not drawn. In student mode MyAnswer[0]
                        // was already parsed for this entry, but no line is added.
                        if (!o.content.Contains("-"))
                        {
                            MsgBoxService.ShowMsg(RalmeNix.CommonUIControl.Language.LanguageFactory.LanguageKeys.CommonUIControl_Note10 + o.content, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Warning);
                            return;
                        }
                        var newData = new List<string>();
                        // Pairs are separated by commas, so "A1-B2,B3-C1" gives two strings. A
                        // trailing comma yields an empty string, which the '-' check below skips.
                        if (o.content.Contains(","))
                        {
                            newData.AddRange(o.content.Split(','));
                        }
                        else
                        {
                            newData.Add(o.content);
                        }
                        if (rightData != null)
                        {
                            // The same MyAnswer pairs are walked for each answer-list entry, so
                            // with several entries each pair is added to the canvas once per
                            // entry.
                            foreach (var rData in rightData)
                            {
                                //先设置为正确的连线，通过遍历操作的进行判断是否有一样的，如果有就判断是正确的，不存在的就是错误的 
                                var isRight = true;
                                bool isSame = false;
                                //循环操作的连线
                                foreach (var subdata in newData)
                                {
                                    if (!string.IsNullOrEmpty(subdata) && subdata.Contains("-"))
                                    {
                                        //操作的
                                        var endpoints = subdata.Split('-');
                                        // Only the first character of each endpoint is shifted,
                                        // and only the first two pieces of the split are used.
                                        // Example: "B1-C2" becomes "D1-E2". "A1-B2" keeps its form
                                        // because its left letter is below 'B', and "C1-A2" keeps
                                        // its form because its right letter is "A".
                                        char charA = char.Parse(endpoints[0].Substring(0, 1));

                                        if (charA >= char.Parse("B") && endpoints[1].Substring(0, 1) != "A")
                                        {
                                            charA = (char)(charA + 2);//转换成存储的

                                            char charB = char.Parse(endpoints[1].Substring(0, 1));
                                            charB = (char)(charB + 2);//转换成存储的

                                            endpoints[0] = charA.ToString() + endpoints[0].Substring(1);
                                            endpoints[1] = charB.ToString() + endpoints[1].Substring(1);
                                        }

                                        //和正确的连线进行比较 
                                        if (rData[0] == endpoints[0] && rData[1] == endpoints[1])
                                        {
                                            isSame = true;
                                        }
                                    }
                                }

                                //都没有存在的就是错误的连线
                                if (!isSame)
                                {
                                    isRight = false;
                                }

                                // The pair from MyAnswer is what gets drawn, and isRight reports
                                // whether an answer-list pair matched it.
                                myCanvas.AddConnection(rData, isRight, isMyRight);
                            }
                        }
                    }
                }
                else
                {
                    // Answer mode: each answer's own content is drawn, and RightContent, when
                    // present, decides each line's flag. With no RightContent, every line is
                    // passed as right.
                    foreach (var o in qs.answerlist)
                    {
                        List<string[]> rightData = null;
                        if (!string.IsNullOrEmpty(o.RightContent))
                        {
                            rightData = GetLineRightAnswer(o.RightContent);
                            isMyRight = true;
                        }
                        if (!o.content.Contains("-"))
                        {
                            MsgBoxService.ShowMsg(RalmeNix.CommonUIControl.Language.LanguageFactory.LanguageKeys.CommonUIControl_Note10 + o.content, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Warning);
                            return;
                        }
                        var newData = new List<string>();
                        if (o.content.Contains(","))
                        {
                            newData.AddRange(o.content.Split(','));
                        }
                        else
                        {
                            newData.Add(o.content);
                        }
                        foreach (var subdata in newData)
                        {
                            if (!string.IsNullOrEmpty(subdata) && subdata.Contains("-"))
                            {
                                //添加默认连线
                                var endpoints = subdata.Split('-');
                                char charA = char.Parse(endpoints[0].Substring(0, 1));

                                if (charA >= char.Parse("B") && endpoints[1].Substring(0, 1) != "A")
                                {
                                    charA = (char)(charA + 2);//转换成存储的

                                    char charB = char.Parse(endpoints[1].Substring(0, 1));
                                    charB = (char)(charB + 2);//转换成存储的

                                    endpoints[0] = charA.ToString() + endpoints[0].Substring(1);
                                    endpoints[1] = charB.ToString() + endpoints[1].Substring(1);
                                }

                                bool nowRight = true;
                                if (rightData != null)
                                {
                                    var isNotHave = false;
                                    // isNotHave turns true when any parsed RightContent pair
                                    // equals these shifted endpoints, and only then does the line
                                    // keep nowRight true.
                                    foreach (var cData in rightData)
                                    {
                                        if (cData[0] == endpoints[0] && cData[1] == endpoints[1])
                                        {
                                            isNotHave = true;
                                        }
                                    }
                                    if (!isNotHave)
                                    {
                                        nowRight = false;
                                    }
                                }
                                // The endpoints passed here are in the shifted form, the same form
                                // that GetLineRightAnswer gives the student branch.
                                myCanvas.AddConnection(endpoints, nowRight, isMyRight);
                            }
                        }
                    }
                }

            }
        }
        /// <summary>
        /// 面板模式，连线题 -- 解析答案
        /// </summary>
        /// <param name="content"></param>
        private List<string[]> GetLineRightAnswer(string content)
        {
            // Returns null for empty input, or for input without '-' after showing a warning.
            // Otherwise it returns one array per comma-separated piece that contains '-', with the
            // same letter shift as ShowLine. Example: "B1-C2,A3-B1" gives ["D1","E2"] and
            // ["A3","B1"].
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }
            //解析出正确答案
            if (!content.Contains("-"))
            {
                MsgBoxService.ShowMsg(RalmeNix.CommonUIControl.Language.LanguageFactory.LanguageKeys.CommonUIControl_Note10 + content, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Warning);
                return null;
            }
            var newData = new List<string>();
            if (content.Contains(","))
            {
                newData.AddRange(content.Split(','));
            }
            else
            {
                newData.Add(content);
            }
            List<string[]> subdatas = new List<string[]>();
            foreach (var subdata in newData)
            {
                // Empty pieces and pieces without '-' are dropped, so once the checks above pass
                // the list can be empty but not null.
                if (!string.IsNullOrEmpty(subdata) && subdata.Contains("-"))
                {
                    var endpoints = subdata.Split('-');
                    char charA = char.Parse(endpoints[0].Substring(0, 1));

                    if (charA >= char.Parse("B") && endpoints[1].Substring(0, 1) != "A")
                    {
                        charA = (char)(charA + 2);//转换成展示的

                        char charB = char.Parse(endpoints[1].Substring(0, 1));
                        charB = (char)(charB + 2);//转换成展示的

                        endpoints[0] = charA.ToString() + endpoints[0].Substring(1);
                        endpoints[1] = charB.ToString() + endpoints[1].Substring(1);
                    }

                    subdatas.Add(endpoints);
                }
            }
            return subdatas;
        }
        #region 右键时赋值事件
        /// <summary>
        /// Raised by the handler below, which passes on the sender and arguments it receives
        /// unchanged; with no subscribers nothing happens.
        /// </summary>
        public event MouseButtonEventHandler MyRichTextBoxMouseDown;
        private void MyGroupA_OnMyRichTextBoxMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (MyRichTextBoxMouseDown != null)
            {
                MyRichTextBoxMouseDown(sender, e);
            }
        }
        #endregion
    }

    /// <summary>
    /// One row of the matching layout, holding the items at the same index in the first, second and
    /// third column. Only the flag properties raise PropertyChanged; the ConnectionItem properties
    /// do not, and LoadData sets them before the row is bound.
    /// </summary>
    public class ConnectionDataItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name only when a handler is attached, and the name
        /// has to match the property for bindings to refresh.
        /// </summary>
        public void FirePropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public ItemModel ConnectionItemA { get; set; }
        public ItemModel ConnectionItemB { get; set; }

        public ItemModel ConnectionItemC { get; set; }

        private bool _IsConnectionLastVisibility;
        /// <summary>
        /// LoadData sets this true only when the third column has an item at this row's index, and
        /// sets it false in the two-column layout.
        /// </summary>
        public bool IsConnectionLastVisibility
        {
            get { return _IsConnectionLastVisibility; }
            set
            {
                _IsConnectionLastVisibility = value;
                FirePropertyChanged("IsConnectionLastVisibility");
            }
        }
        private bool _IsConnectionAVisibility;
        /// <summary>
        /// True only for rows where the first column has an item at this index; otherwise it keeps
        /// its default false.
        /// </summary>
        public bool IsConnectionAVisibility
        {
            get { return _IsConnectionAVisibility; }
            set
            {
                _IsConnectionAVisibility = value;
                FirePropertyChanged("IsConnectionAVisibility");
            }
        }

        private bool _IsConnectionBVisibility;
        public bool IsConnectionBVisibility
        {
            get { return _IsConnectionBVisibility; }
            set
            {
                _IsConnectionBVisibility = value;
                FirePropertyChanged("IsConnectionBVisibility");
            }
        }

        private bool _isExistenceLastConnection;
        /// <summary>
        /// True for every row of the three-column layout; two-column rows leave it false.
        /// </summary>
        public bool IsExistenceLastConnection
        {
            get { return _isExistenceLastConnection; }
            set
            {
                _isExistenceLastConnection = value;
                FirePropertyChanged("IsExistenceLastConnection");
            }
        }


    }
}
