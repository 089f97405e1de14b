/*
 * Chooses the browse DataTemplate for a child task according to its TeachTaskType, looking each
 * key up through the container's resource scope. A null item, an item that is not a
 * TeachChildTaskInfo, PrepareLesson and any unlisted enum value all use
 * "PrepareLessonBrowseDataTemplate". The result is null when the container is not a
 * FrameworkElement or when the key is not found.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.TeachTaskPlayer.Selector
{
    public class ChildTaskBrowseSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // TryFindResource is available only on FrameworkElement, so any other container makes
            // every branch return null.
            FrameworkElement element = container as FrameworkElement;
            DataTemplate dataTemplate = null;
            // An empty item still gets the PrepareLesson browse template instead of no template.
            if (item == null)
            {
                if (element != null)
                    dataTemplate =
                        element.TryFindResource("PrepareLessonBrowseDataTemplate") as DataTemplate;
                return dataTemplate;
            }

            // Objects of other types fall back to the PrepareLesson template instead of failing.
            var childTask = item as AddinService.Model.TeachTask.TeachChildTaskInfo;
            if (childTask == null)
            {
                if (element != null)
                    dataTemplate =
                        element.TryFindResource("PrepareLessonBrowseDataTemplate") as DataTemplate;
                return dataTemplate;
            }
            // Each case names a resource key that must be defined somewhere reachable from the
            // container. TryFindResource returns null for a missing key, and that null is returned
            // as the template.
            switch (childTask.TeachTaskType)
            {
                case AddinService.Enum.TeachTask.TeachTaskType.PrepareLesson:
                    if (element != null)
                        dataTemplate =
                            element.TryFindResource("PrepareLessonBrowseDataTemplate") as DataTemplate;

                    break;
                case AddinService.Enum.TeachTask.TeachTaskType.Resource:
                    if (element != null)
                        dataTemplate =
                            element.TryFindResource("ResourceBrowseDataTemplate") as DataTemplate;

                    break;
                case AddinService.Enum.TeachTask.TeachTaskType.MicroCurriclum:
                    if (element != null)
                        dataTemplate =
                            element.TryFindResource("MicroCurriclumBrowseDataTemplate") as DataTemplate;

                    break;
                case AddinService.Enum.TeachTask.TeachTaskType.Examination:
                    if (element!=null)
                        dataTemplate =
                            element.TryFindResource("ExaminationBrowseDataTemplate") as DataTemplate;

                    break;
                case AddinService.Enum.TeachTask.TeachTaskType.Vote:
                    if (element != null)
                        dataTemplate =
                            element.TryFindResource("VoteBrowseDataTemplate") as DataTemplate;

                    break;
                case AddinService.Enum.TeachTask.TeachTaskType.Topic:
                    if (element != null)
                        dataTemplate =
                            element.TryFindResource("TopicBrowseDataTemplate") as DataTemplate;

                    break;
                case AddinService.Enum.TeachTask.TeachTaskType.Production:
                    if (element != null)
                        dataTemplate =
                            element.TryFindResource("ProductionBrowseDataTemplate") as DataTemplate;

                    break;
                case AddinService.Enum.TeachTask.TeachTaskType.MindMap:
                    if (element != null)
                        dataTemplate =
                            element.TryFindResource("MindMapBrowseDataTemplate") as DataTemplate;

                    break;
                case AddinService.Enum.TeachTask.TeachTaskType.GeoPanel:
                    if (element != null)
                        dataTemplate =
                            element.TryFindResource("GeoPanelBrowseDataTemplate") as DataTemplate;

                    break;
                case AddinService.Enum.TeachTask.TeachTaskType.Other:
                    if (element != null)
                        dataTemplate =
                            element.TryFindResource("OtherBrowseDataTemplate") as DataTemplate;

                    break;
                // Enum values without their own case, including any added later, share the
                // PrepareLesson browse template.
                default:
                    if (element != null)
                        dataTemplate =
                            element.TryFindResource("PrepareLessonBrowseDataTemplate") as DataTemplate;
                    break;
            }
            // A single exit point returns whatever the switch chose, which may be null.
            return dataTemplate;
        }
    }
}
