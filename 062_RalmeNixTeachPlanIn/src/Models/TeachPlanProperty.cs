/*
 * A single-value entry, marked with the Property item type so it gets the property template.
 */
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.TeachPlanIn.Enum;

namespace RalmeNix.TeachPlanIn.Models
{
    public class TeachPlanProperty : TeachPlanItemBase
    {
        public TeachPlanProperty()
        {
            this.ItemType = TeachPlanItemTypeEnum.Property;
        }
    }
}
