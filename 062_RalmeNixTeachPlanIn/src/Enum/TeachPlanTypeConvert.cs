/*
 * Extension method that maps each plan item type to its LanguageKeys text for display.
 */
using RalmeNix.TeachPlanIn.Language;

namespace RalmeNix.TeachPlanIn.Enum
{
    public static class TeachPlanTypeConvert
    {
        public static string GetString(this TeachPlanItemTypeEnum teachPlanType)
        {
            switch (teachPlanType)
            {
                case TeachPlanItemTypeEnum.Layer: return LanguageFactory.LanguageKeys.TeachPlanIn_CustomLayer;
                case TeachPlanItemTypeEnum.Property: return LanguageFactory.LanguageKeys.TeachPlanIn_CustomAttribute;
                case TeachPlanItemTypeEnum.RichTextProperty: return LanguageFactory.LanguageKeys.TeachPlanIn_RichText;
                case TeachPlanItemTypeEnum.RichTextField: return LanguageFactory.LanguageKeys.TeachPlanIn_RichTextField;
                // None and any value not listed give an empty string.
                default: return "";
            }
        }
    }
}
