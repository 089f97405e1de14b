/*
 * Item for a combo box: shown text, bound value, an optional extra object and an optional child
 * list of items. Each constructor sets the text and the value, plus at most one of Other or the
 * child list. Whichever of those is not given stays null until its setter is used.
 */
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Question.QuestionManager
{
    public class ComboBoxItemcs
    {
        private object _value;
        private object _other;
        private string _text;
        private List<ComboBoxItemcs> comboBoxItemList;

        public ComboBoxItemcs(string text, object value)
        {
            this._value = value;
            this._text = text;
        }

        public ComboBoxItemcs(string text, object value, object other)
        {
            this._value = value;
            this._text = text;
            this._other = other;
        }

        /// <summary>
        /// The list is stored by reference and not copied, so later changes the caller makes to it
        /// show through ComboBoxItemList.
        /// </summary>
        public ComboBoxItemcs(string text, object value, List<ComboBoxItemcs> comboBoxitemlist)
        {
            this._value = value;
            this._text = text;
            this.comboBoxItemList = comboBoxitemlist;
        }

        /// <summary>
        /// 绑定的值
        /// </summary>
        public object Value
        {
            get { return this._value; }
            set { this._value = value; }
        }

        /// <summary>
        /// 要显示的文本
        /// </summary>
        public string Text
        {
            get { return this._text; }
            set { this._text = value; }
        }

        public Object Other
        {
            get
            {
                return _other;
            }
            set
            {
                _other = value;
            }
        }

        /// <summary>
        /// 相对应的列表集合
        /// </summary>
        public List<ComboBoxItemcs> ComboBoxItemList
        {
            get { return comboBoxItemList; }
            set { comboBoxItemList = value; }
        }

        /// <summary>
        /// Controls that draw items through ToString show Text. This returns null if the item was
        /// built with null text.
        /// </summary>
        public override string ToString()
        {
            return _text;
        }
    }
}
