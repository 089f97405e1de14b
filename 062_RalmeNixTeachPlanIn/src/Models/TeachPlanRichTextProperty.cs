/*
 * Rich-text property entry, typed RichTextProperty for its own template.
 */
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.TeachPlanIn.Enum;

namespace RalmeNix.TeachPlanIn.Models
{
    public class TeachPlanRichTextProperty : TeachPlanItemBase
    {
        public TeachPlanRichTextProperty()
        {
            this.ItemType = TeachPlanItemTypeEnum.RichTextProperty;
        }
    }
}
