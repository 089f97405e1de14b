/*
 * Finds which student group sits at the top of a scrolled answer-result list, sorts a group's
 * students by their layout index, and switches one student's score and per-level result views on
 * or off. The three methods share no state and need no call order. They are used separately on
 * data the caller already holds.
 */
using RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult;
using RalmeNix.TaskRecord.Language;
using RalmeNix.UIResources.Controls;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MelroRex.LaunchUtils;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.TaskRecord.View.Papper
{
    public class PaperTaskRecordHelp
    {
        /// <summary>
        /// Returns the GroupInfo under a probe point at x = 80 and y = VerticalOffset + size, or
        /// null. For example, with offset 100 and size 30 it tests y = 130, then 160, 190 and so on
        /// while nothing is hit. It stops after the first test where size reaches ViewportHeight.
        /// </summary>
        public GroupInfo GetScrollViewerViewportContent(AiScrollViewer aiScrollViewer, AiListBox albStuGroup,
            double size = 30d)
        {
            //2016-5-23 用搜索到类目的下一级，遇上边缘裁切到的情况会判断不出来类目，扩大范围；
            double sizeDouble = size;
            Point point = albStuGroup.TranslatePoint(
                new Point(80d, aiScrollViewer.VerticalOffset + sizeDouble), albStuGroup);

            // The point is translated into the list box's own coordinates, so InputHitTest works
            // on the value as computed.
            var searchUiElement = albStuGroup.InputHitTest(point) as FrameworkElement;
            while (searchUiElement == null)
            {
                sizeDouble += 30d;
                Point pointTry = albStuGroup.TranslatePoint(
                new Point(80d, aiScrollViewer.VerticalOffset + sizeDouble), albStuGroup);
                searchUiElement = albStuGroup.InputHitTest(pointTry) as FrameworkElement;
                if (sizeDouble >= aiScrollViewer.ViewportHeight)
                    break;
            }
            if (searchUiElement == null)
            {
                return null;
            }

            //校正获取类目没有顺次连起来
            if (searchUiElement.DataContext is GroupInfo)
            {
                return searchUiElement.DataContext as GroupInfo;
            }
            else if (searchUiElement.DataContext is RalmeNix.TaskRecord.ViewModel.Papper.PapperAnswerResultViewModel)
            {
                if (sizeDouble >= aiScrollViewer.ViewportHeight)
                    return null;
                sizeDouble += 30d;
                return GetScrollViewerViewportContent(aiScrollViewer, albStuGroup, sizeDouble);
            }
            else
            {
                // For any other element, the code walks up the visual tree to the Grid named
                // "GdGroup" and takes that group's DataContext.
                Grid grid = MelroRex.LaunchUtils.VisualTreeUtils.GetParentObject<Grid>(searchUiElement, "GdGroup");
                if (null != grid)
                    return grid.DataContext as GroupInfo;
            }

            return null;
        }

        /// <summary>
        /// Sorts in place by ascending StudentIndex with pairwise swaps, so equal indexes may
        /// change order. For example, [3,1,2] becomes [1,3,2] after i=0 and [1,2,3] after i=1. Each
        /// indexer assignment raises a Replace change on the collection.
        /// </summary>
        public void StudentOrderBy(ObservableCollection<JsonModel.TaskRecord.getPaperAnswerResult.GroupStudent> groupStudentList)
        {
            if (groupStudentList == null)
                return;
            JsonModel.TaskRecord.getPaperAnswerResult.GroupStudent temp = null;
            for (int i = 0; i < groupStudentList.Count; i++)
            {
                for (int j = i + 1; j < groupStudentList.Count; j++)
                {
                    //根据学生结果布局编Index顺序排序
                    if (groupStudentList[j].StudentIndex < groupStudentList[i].StudentIndex)
                    {
                        temp = groupStudentList[j];
                        groupStudentList[j] = groupStudentList[i];
                        groupStudentList[i] = temp;
                    }
                }
            }
        }

        public void SetStudentResultStatus(JsonModel.TaskRecord.getPaperAnswerResult.GroupStudent student, Visibility roughlyVisibility, Visibility studentScoreVisibility)
        {
            // A student with no levels is left untouched, including its score visibility.
            if (student.paperLevelList == null || student.paperLevelList.Count <= 0)
            {
                return;
            }

            //设置学生分数隐藏显示
            student.StudentScoreVisibility = studentScoreVisibility;
            //设置题目解析隐藏显示
            foreach (var pa in student.paperLevelList)
            {
                pa.StudentResultRoughlyVisibility = roughlyVisibility;
                // Visibility.Visible is 0, so the detail view is collapsed exactly when the rough
                // view is visible. For Hidden or Collapsed the detail view is shown instead.
                pa.StudentResultDetailIsVisibility = (byte)roughlyVisibility == 0 ? Visibility.Collapsed : Visibility.Visible;
            }
        }
    }
}
