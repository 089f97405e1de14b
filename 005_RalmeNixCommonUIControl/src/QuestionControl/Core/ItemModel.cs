/*
 * Option-row model for question editing and display: it extends Itemlist with view flags and an
 * option label whose stored form depends on Type. Setting Index parses the incoming string into an
 * Abcd value, an int or a RomanNumeral according to the current Type, so Type must be assigned
 * before Index. Index, IndexNum and GetIndex then read that one stored object back as text or a
 * number.
 */
using System;
using System.ComponentModel;
using static RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq;

namespace RalmeNix.CommonUIControl.QuestionControl.Core
{
    public class ItemModel : Itemlist, INotifyPropertyChanged
    {
        /// <summary>
        /// Boxed label value: an Abcd for Type 0 and any unknown Type, an int for Type 1, and a
        /// RomanNumeral for Type 2.
        /// </summary>
        private object index;
        private int type;

        /// <summary>
        /// 属性改变事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 触发属性改变事件
        /// </summary>
        public void FirePropertyChanged(string propertyName)
        {
            // Only Index and Type call this, so bindings to the plain auto-properties do not
            // refresh after a later assignment.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 解析分组名
        /// </summary>
        public string ThisGroupName { get; set; }

        /// <summary>
        /// 是否为已选中的
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// 备课--查看学生答案
        /// </summary>
        public bool IsPrepareLessonStudentAnswer { get; set; }

        /// <summary>
        /// 是否替换题目
        /// </summary>
        public bool IsChangeQuestion { get; set; }

        public bool IsQuestionDetail { get; set; }


        /// <summary>
        /// 题目选项提问框字体
        /// </summary>
        public string fontSize { get; set; }

        /// <summary>
        /// 是否是上课模式
        /// </summary>
        public bool isTeaching { get; set; }

        /// <summary>
        /// 选项序号
        /// </summary>
        public string Index
        {
            get { return index.ToString(); }
            set
            {
                switch (Type)
                {
                    case 0:
                        // Enum.Parse accepts a member name or a numeric string here, and any other
                        // text throws.
                        index = (Abcd)Enum.Parse(typeof(Abcd), value);
                        break;
                    case 1:
                        // Numeric labels are one-based: setting Index to "0" stores 1, Index then
                        // reads back "1", and GetIndex returns 1.
                        index = Convert.ToInt32(value) + 1;
                        break;
                    case 2:
                        index = (RomanNumeral)Enum.Parse(typeof(RomanNumeral), value);
                        break;
                    default:
                        index = (Abcd)Enum.Parse(typeof(Abcd), value);
                        break;
                }
                FirePropertyChanged("Index");
            }
        }

        public double ConnectionHeight { get; set; }

        public double ConnectionWidth { get; set; }

        /// <summary>
        /// 是否显示左边的东西
        /// </summary>
        public bool IsShowLeft { get; set; }

        /// <summary>
        /// 是否显示右边的东西
        /// </summary>
        public bool IsShowRight { get; set; }


        /// <summary>
        /// 题目类型标记（ABCD = 0、数字 = 1,罗马数字 = 2 ）
        /// </summary>
        public int Type
        {
            get { return type; }
            set
            {
                type = value;
                FirePropertyChanged("Type");
            }
        }

        /// <summary>
        /// 选项索引
        /// </summary>
        public int IndexNum
        {
            // Unboxes the stored label, and an enum label yields its underlying value.
            get { return (int)(index); }
        }

        /// <summary>
        /// 题目类型
        /// </summary>
        public string QuestionsType { get; set; }

        /// <summary>
        /// 获取选项 index (int 类型)
        /// </summary>
        public int GetIndex()
        {
            // Stays 0 for any Type other than 0, 1 or 2, even though the Index setter treats those
            // Types like Type 0.
            int indexInt = 0;
            switch (Type)
            {
                case 0:
                    // Format "d" writes the enum's underlying number, which is parsed back, so the
                    // result matches IndexNum.
                    indexInt = Convert.ToInt32((((Abcd)index)).ToString("d"));
                    break;
                case 1:
                    indexInt = Convert.ToInt32(Index);
                    break;
                case 2:
                    indexInt = Convert.ToInt32((((RomanNumeral)index)).ToString("d"));
                    break;
            }
            return indexInt;
        }

        /// <summary>
        /// 选项类型
        /// </summary>
        public ItemTypeEnum ItemType { get; set; }
    }
}
