/*
 * Builds the option-area control for a question type code and binds it to the given item list.
 * Rules are filtered to those whose questionType matches the code. The first match can set the
 * maximum item count and, for connection questions, whether a new column may be added. For single
 * and multiple choice the method also trims the passed collection in place, so the caller's list
 * loses its surplus items.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.Question.View.QuestionEditControl.ItemControl;
using RalmeNix.JsonModel.Game.getGameTemplate;
using MelroRex.LaunchUtils;
using System.Linq;
using System;

namespace RalmeNix.Question.View.QuestionEditControl.Items
{

    /// <summary>
    /// 问题控件工厂，创建问题包含的选项控件
    /// </summary>
    public static class ItemFactory
    {
        
        /// <summary>
        /// 创建问题选项控件
        /// </summary>
        /// <param name="type"></param>
        /// <param name="itemList"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static UserControl CreateItem(string type, ObservableCollection<ItemModel> itemList, List<GetGameTemplateRsp.QuestionRule> ruleList, ControlBase parent = null)
        {
            UserControl item=null;

           // When CollectionUtils.IsNotEmpty reports the rule list as empty, no rules match and
           // the defaults below apply.
           var list= CollectionUtils.IsNotEmpty(ruleList)?ruleList.Where(o=>o.questionType==type).ToList(): new List<GetGameTemplateRsp.QuestionRule>();

            switch (type)
            {
                case "1":  //单选题
                    // Without a rule itemCount the limit is 15, and surplus items are removed from
                    // the end. Example: 18 items with a limit of 15 remove the last three.
                    var itemMaxCount=(list.Any()&&!string.IsNullOrEmpty(list[0].itemCount))?Convert.ToInt32(list[0].itemCount):15;
                    if (itemList.Count > itemMaxCount)
                    {
                        var count = itemList.Count - itemMaxCount;
                        for (var i = 1; i <= count; i++)
                        {
                            itemList.Remove(itemList[itemList.Count-1]);
                        }
                    }

                    item = new RadioBox { MaxItemCount = itemMaxCount, DataContext = itemList };
                    break;
                case "2":  //多选题
                    var itemCount1 = (list.Any() && !string.IsNullOrEmpty(list[0].itemCount)) ? Convert.ToInt32(list[0].itemCount) : 15;
                    if (itemList.Count > itemCount1)
                    {
                        var count = itemList.Count - itemCount1;
                        for (var i = 1; i <= count; i++)
                        {
                            itemList.Remove(itemList[itemList.Count - 1]);
                        }
                    }
                    item = new ItemControl.CheckBox { MaxItemCount = itemCount1, DataContext = itemList };
                    break;
                case "3":  //判断题
                     // These controls get the list with no limit and no trimming.
                     item = new JudgeChoiceBox { DataContext = itemList };
                    break;
                case "4":  //填空题
                     item = new BlankFillingBox { DataContext = itemList };
                    break;
                case "5":  //简答题
                     // The short-answer box receives the parent control instead of the item list;
                     // parent defaults to null.
                     item = new ShortAnswerBox(parent);
                    break;
                case "6":   //听力理解
                     // Listening questions get a ComplexBox without a DataContext, unlike the
                     // reading questions below.
                     item = new ComplexBox();
                    break;
                case "7":  //阅读理解
                    item = new ComplexBox { DataContext = itemList };
                    break;
                case "8":  //连线题
                    var visibilityAddItemlabel = Visibility.Visible;//新建选项Label的现实状态
                    var maxItemCount = 15; //连线题默认最大值是15 
                    if (list.Any())
                    {
                        if (!string.IsNullOrEmpty(list[0].itemCount))
                        {
                            maxItemCount = Convert.ToInt32(list[0].itemCount);
                        }
                        // A rule with a columnCount of 2 or less hides the add-column label, so
                        // the question keeps its two columns. The rule's itemCount sets the cap,
                        // which is 15 when absent.
                        if (!string.IsNullOrEmpty(list[0].columnCount) && Convert.ToInt32(list[0].columnCount) <= 2)//如果创建连线题时指定只是两列就不能新建列
                        {
                            visibilityAddItemlabel = Visibility.Collapsed;
                        }
                    }
                    var connectionBox = new ConnectionBox { MaxItemCount = maxItemCount, DataContext = itemList};
                    //只是两组列的情况不可以新建列
                    connectionBox.AddNewLable.Visibility = visibilityAddItemlabel;
                    item = connectionBox;
                    break;
                case "9":  //语音回答题
                    // Voice questions get no control here: item stays null and null is returned.
                    break;
                default:
                    // Unknown codes get a RadioBox with no DataContext and no limit set here.
                    item = new RadioBox();
                    break;
            }
            return item;
        }
    }
}
