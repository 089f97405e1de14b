/*
 * Base model for every teach-plan entry (layer, property, rich text, resource list, empty). It
 * carries the shared name, content, id and flags that list templates bind to. Name, content and
 * enable changes raise PropertyChanged; the other properties are plain auto-properties. Subclasses
 * set ItemType in their constructors, and that value drives template selection and drag rules.
 */
using System;
using System.Text;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.TeachPlanIn.Enum;
using RalmeNix.LaunchMVVM.Utils;

namespace RalmeNix.TeachPlanIn.Models
{
    public class TeachPlanItemBase : ModelBase, ICloneable
    {
        private string _itemName;
        private string _itemContent;
        private bool _isEnable = true;

        public TeachPlanItemBase()
        {
            // Every new instance gets a fresh GUID string, including subclasses and clones. Code
            // that needs to keep an existing identity has to set ItemId after construction.
            this.ItemId = Guid.NewGuid().ToString();
        }

        public TeachPlanItemTypeEnum ItemType { get; set; }

        public string TypeName
        {
            get
            {
                // Worked out from ItemType on every read through TeachPlanTypeConvert; it has no
                // stored value of its own.
                return TeachPlanTypeConvert.GetString(ItemType);
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string ItemName
        {
            get { return _itemName; }

            set
            {
                // Assigning the current value returns early, so PropertyChanged is raised only for
                // real changes.
                if (_itemName == value)
                {
                    return;
                }
                _itemName = value;
                RaisePropertyChanged("ItemName");
            }
        }

        /// <summary>
        /// 内容
        /// </summary>
        public virtual string ItemContent
        {
            get { return _itemContent; }
            set
            {
                if (_itemContent == value)
                {
                    return;
                }
                _itemContent = value;
                RaisePropertyChanged("ItemContent");
            }
        }

        /// <summary>
        /// Id
        /// </summary>
        public string ItemId { get; set; }

        public bool IsEditable { get; set; }

        //若是自定义内容，避免触发改变状态，改用ModifyCheckHelper
        [IgnoreModifyCheck]
        public bool IsEnable
        {
            get { return _isEnable; }
            set
            {
                if (_isEnable == value)
                {
                    return;
                }
                _isEnable = value;
                RaisePropertyChanged("IsEnable");
            }
        }

        /// <summary>
        /// 关联类型:编辑文字，切换文档等
        /// </summary>
        public string LinkType { get; set; }

        public string FixFlag { get; set; }

        /// <summary>
        /// 是否自定义内容
        /// </summary>
        public bool IsCustomTool { get; set; }

        /// <summary>
        /// Always builds a plain TeachPlanItemBase, whatever the runtime type. ItemId is not
        /// copied, so the clone keeps the new GUID from its constructor. For a
        /// TeachPlanResourceList, ItemContent reads as JSON, so the clone holds that JSON as an
        /// ordinary string.
        /// </summary>
        public virtual object Clone()
        {
            return (new TeachPlanItemBase()
            {
                ItemType = this.ItemType,
                ItemName = this.ItemName,
                ItemContent = this.ItemContent,
                IsEditable = this.IsEditable,
                IsEnable = this.IsEnable,
                LinkType = this.LinkType,
                FixFlag = this.FixFlag
            });
        }
    }
}
