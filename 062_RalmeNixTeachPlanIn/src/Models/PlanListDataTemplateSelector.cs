/*
 * Selects the data template for a teach-plan list entry from the entry's ItemType. The six
 * templates are assigned from outside, usually in XAML, and SelectTemplate maps each enum value to
 * one of them. The layer template is the fallback.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.TeachPlanIn.Enum;

namespace RalmeNix.TeachPlanIn.Models
{
    public class PlanListDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TemplateEmpty { get; set; }
        public DataTemplate TemplateLayer { get; set; }
        public DataTemplate TemplateProperty { get; set; }
        public DataTemplate TemplateRichTextProperty { get; set; }
        public DataTemplate TemplateRichTextField { get; set; }
        public DataTemplate TemplateResourceList { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var data = item as TeachPlanItemBase;
            if (data == null)
            {
                // Any item that is not a TeachPlanItemBase, null included, is shown with the layer
                // template.
                return TemplateLayer;
            }

            switch (data.ItemType)
            {
                case TeachPlanItemTypeEnum.None:
                    return TemplateEmpty;
                case TeachPlanItemTypeEnum.Layer:
                    return TemplateLayer;
                case TeachPlanItemTypeEnum.Property:
                    return TemplateProperty;
                case TeachPlanItemTypeEnum.RichTextProperty:
                    return TemplateRichTextProperty;
                case TeachPlanItemTypeEnum.RichTextField:
                    return TemplateRichTextField;
                case TeachPlanItemTypeEnum.ResourceList:
                    return TemplateResourceList;
                // An enum value without its own case also gets the layer template. If a template
                // property was never assigned, null is returned for that case.
                default:
                    return TemplateLayer;
            }
        }
    }
}
