/*
 * A section-heading entry, marked with the Layer item type.
 */
using RalmeNix.TeachPlanIn.Enum;

namespace RalmeNix.TeachPlanIn.Models
{
    public class TeachPlanLayer : TeachPlanItemBase
    {
        public TeachPlanLayer()
        {
            this.ItemType = TeachPlanItemTypeEnum.Layer;
        }
    }
}
