/*
 * Rich-text entry; its ItemType is RichTextField, so it uses the rich-text-field template.
 */
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.TeachPlanIn.Enum;

namespace RalmeNix.TeachPlanIn.Models
{
    public class TeachPlanRichText : TeachPlanItemBase
    {
        public TeachPlanRichText()
        {
            this.ItemType = TeachPlanItemTypeEnum.RichTextField;
        }
    }
}
