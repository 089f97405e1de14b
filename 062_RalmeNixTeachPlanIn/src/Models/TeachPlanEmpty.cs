/*
 * A placeholder list entry whose ItemType is None, so it uses the empty template.
 */
using RalmeNix.TeachPlanIn.Enum;

namespace RalmeNix.TeachPlanIn.Models
{
    public class TeachPlanEmpty : TeachPlanItemBase
    {
        public TeachPlanEmpty()
        {
            this.ItemType = TeachPlanItemTypeEnum.None;
        }
    }
}
