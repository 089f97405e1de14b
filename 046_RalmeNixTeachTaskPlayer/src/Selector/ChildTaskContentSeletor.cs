/*
 * Chooses the content DataTemplate for a child task from its TeachTaskType. It uses the same
 * type-to-key scheme as the browse selector, but every key ends in "ContentDataTemplate". A null
 * item, an item that is not a TeachChildTaskInfo, PrepareLesson and unlisted types all use
 * "PrepareLessonContentDataTemplate". A container that is not a FrameworkElement, or a missing
 * key, gives a null template.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.TeachTaskPlayer.Selector
{
    public class ChildTaskContentSeletor : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Resource lookup needs a FrameworkElement; any other container leaves dataTemplate
            // null.
            FrameworkElement element = container as FrameworkElement;
            DataTemplate dataTemplate = null;
            // An empty item gets the PrepareLesson content template.
            if (item == null)
            {
                if (element != null)
                    dataTemplate =
                        element.TryFindResource("PrepareLessonContentDataTemplate") as DataTemplate;
                return dataTemplate;
            }

            // Items that are not child tasks fall back to the PrepareLesson content template.
            var childTask = item as AddinService.Model.TeachTask.TeachChildTaskInfo;
            if (childTask == null)
            {
                if (element != null)
                    dataTemplate =
                        element.TryFindResource("PrepareLessonContentDataTemplate") as DataTemplate;   
                return dataTemplate;
            }
            // Each case's key must exist in reachable resources. When a task type is added, it
            // needs a matching case here and in the browse selector, or both fall to the
            // PrepareLesson defaults.
            switch (childTask.TeachTaskType)
            {
                case AddinService.Enum.TeachTask.TeachTaskType.PrepareLesson:
                    if (element != null)
                        dataTemplate =
                            element.TryFindResource("PrepareLessonContentDataTemplate") as DataTemplate;
                    break;
                case AddinService.Enum.TeachTask.TeachTaskType.Resource:
                if (element != null)
                    dataTemplate =
                        element.TryFindResource("ResourceContentDataTemplate") as DataTemplate;

                break;
            case AddinService.Enum.TeachTask.TeachTaskType.MicroCurriclum:
                if (element != null)
                    dataTemplate =
                        element.TryFindResource("MicroCurriclumContentDataTemplate") as DataTemplate;

                break;
            case AddinService.Enum.TeachTask.TeachTaskType.Examination:
                if (element != null)
                    dataTemplate =
                        element.TryFindResource("ExaminationContentDataTemplate") as DataTemplate;

                break;
            case AddinService.Enum.TeachTask.TeachTaskType.Vote:
                if (element != null)
                    dataTemplate =
                        element.TryFindResource("VoteContentDataTemplate") as DataTemplate;

                break;
            case AddinService.Enum.TeachTask.TeachTaskType.Topic:
                if (element != null)
                    dataTemplate =
                        element.TryFindResource("TopicContentDataTemplate") as DataTemplate;

                break;
            case AddinService.Enum.TeachTask.TeachTaskType.Production:
                if (element != null)
                    dataTemplate =
                        element.TryFindResource("ProductionContentDataTemplate") as DataTemplate;

                break;
            case AddinService.Enum.TeachTask.TeachTaskType.MindMap:
                if (element != null)
                    dataTemplate =
                        element.TryFindResource("MindMapContentDataTemplate") as DataTemplate;

                break;
            case AddinService.Enum.TeachTask.TeachTaskType.GeoPanel:
                if (element != null)
                    dataTemplate =
                        element.TryFindResource("GeoPanelContentDataTemplate") as DataTemplate;

                break;
            case AddinService.Enum.TeachTask.TeachTaskType.Other:
                if (element != null)
                    dataTemplate =
                        element.TryFindResource("OtherContentDataTemplate") as DataTemplate;

                break;
            // Unlisted enum values use the PrepareLesson content template.
            default:
                if (element != null)
                    dataTemplate =
                        element.TryFindResource("PrepareLessonContentDataTemplate") as DataTemplate;
                break;
            }
            // The result may be null when the key was not found.
            return dataTemplate;
        }
    }
}
