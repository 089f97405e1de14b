/*
 * Implements ITaskRecordService for the task-record module. It hands out the answer-statistics and
 * attachment controls and exports answer statistics to an Excel file chosen through a save dialog.
 * It also provides two internal helpers: one finds a child task's publish id for a class, and one
 * sends a set-sub-task-property request and tells the user when it fails. The export reads from an
 * AnswerStaticsViewModel and writes through the office document service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using AddinService.Model.Resource;
using AddinService.Model.TeachTask;
using RalmeNix.GlobalLanguage;
using System.Windows.Controls;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.TaskRecord.ViewModel.Papper;
using RalmeNix.TaskRecord.View.Papper.TeachCenter;
using RalmeNix.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using RalmeNix.TaskRecord.Converters;
using System.Windows.Forms;
using RalmeNix.JsonModel.TaskRecord.getQuestionAnswerRank;
using AddinService.Interface.TaskRecord;
using RalmeNix.JsonModel.Topic.GetTopicSuggestList;
using RalmeNix.TaskRecord.Controls.View;
using RalmeNix.JsonModel.Task.SetSubTaskProperty;
using RalmeNix.BusinessCommon.MsgBoxService;

namespace RalmeNix.TaskRecord.Service
{
    public class TaskRecordService : AddinService.Interface.TaskRecord.ITaskRecordService
    {
        /// <summary>
        /// A new AnswerStatics control is created per call. Note that layerKey and isTaskInProgress
        /// swap order between this signature and the constructor call.
        /// </summary>
        public System.Windows.Controls.UserControl GetAnswerStatics(OutdatedCourseRecord answerResultMode, Func<bool> isTaskInProgress, string layerKey)
        {
            return new AnswerStatics(answerResultMode, layerKey, isTaskInProgress);
        }

        /// <summary>
        /// Does nothing if the object is not an AnswerStaticsViewModel or the user cancels the
        /// dialog. Otherwise it builds a row grid, writes it, and pops up a success or failure
        /// message.
        /// </summary>
        public void ExportAnswerStatice(object answerStaticsVm, string taskTitle, string className)
        {
            AnswerStaticsViewModel answerStaticsViewModel = answerStaticsVm as AnswerStaticsViewModel;
            if (answerStaticsViewModel == null)
            {
                return;
            }
            string defaultFileName = string.Empty;
            // The default name joins the prefix, the title, an optional class name and a
            // minute-precision stamp; title "Unit 3" with class "1A" gives the prefix, then "Unit
            // 3-1A-", then twelve digits.
            defaultFileName += "作答统计-" + taskTitle + "-";
            if (className != null)
            {
                defaultFileName += className + "-";
            }
            defaultFileName += System.DateTime.Now.ToString("yyyyMMddHHmm");
            // Only ? and * are removed here; other invalid name characters are left to the
            // dialog's ValidateNames check.
            defaultFileName = defaultFileName.Replace("?", "").Replace("*", "");

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "(*.xls, *.xlsx)|*.xls;*.xlsx;";
            saveFileDialog.FileName = defaultFileName + ".xlsx";
            saveFileDialog.ValidateNames = true;
            saveFileDialog.Title = "作答统计";
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            string fileName = saveFileDialog.FileName;
            // Five fixed header rows come before one row per ranked paper, so 30 ranks give 35
            // rows, and every slot is filled below.
            WritesInfo[][] infoList = new WritesInfo[answerStaticsViewModel.PaperRank.Count + 5][];

            infoList[0] = new WritesInfo[1];
            // The title spans four columns; a null className still leaves the title ending in a
            // hyphen.
            infoList[0][0] = new WritesInfo() { crossColumns = 4, isBlod = true, text = taskTitle + "-" + className };

            infoList[1] = new WritesInfo[4];
            infoList[1][0] = new WritesInfo() { isBlod = true, text = "满分" };
            infoList[1][1] = new WritesInfo() { text = answerStaticsViewModel.PaperFullScore };
            infoList[1][2] = new WritesInfo() { isBlod = true, text = "平均分" };
            infoList[1][3] = new WritesInfo() { text = answerStaticsViewModel.AverageScore };

            infoList[2] = new WritesInfo[4];
            infoList[2][0] = new WritesInfo() { isBlod = true, text = "满分人数" };
            infoList[2][1] = new WritesInfo() { text = answerStaticsViewModel.FullNumber };
            infoList[2][2] = new WritesInfo() { text = "" };
            infoList[2][3] = new WritesInfo() { text = "" };

            // A blank four-column row separates the summary from the ranking table.
            infoList[3] = new WritesInfo[1];
            infoList[3][0] = new WritesInfo() { crossColumns = 4, text = "" };

            infoList[4] = new WritesInfo[4];
            infoList[4][0] = new WritesInfo() { isBlod = true, text = "排名" };
            infoList[4][1] = new WritesInfo() { isBlod = true, text = "姓名" };
            infoList[4][2] = new WritesInfo() { isBlod = true, text = "作答时间" };
            infoList[4][3] = new WritesInfo() { isBlod = true, text = "得分" };

            for (int i = 0; i < answerStaticsViewModel.PaperRank.Count; i++)
            {
                PaperAnswerRankInfo paperAnswerRankInfo = answerStaticsViewModel.PaperRank[i];
                infoList[5 + i] = new WritesInfo[4];
                infoList[5 + i][0] = new WritesInfo() { isBlod = true, text = paperAnswerRankInfo.rank };
                infoList[5 + i][1] = new WritesInfo() { text = paperAnswerRankInfo.answerUserName };
                // The duration goes through StringToTimeConverter with null type, parameter and
                // culture; appending "" turns a null result into an empty string.
                object convertValue = new StringToTimeConverter().Convert(paperAnswerRankInfo.answerDuration, null, null, null);
                infoList[5 + i][2] = new WritesInfo() { text = convertValue + "" };
                infoList[5 + i][3] = new WritesInfo() { text = paperAnswerRankInfo.totalScore };
            }

            List<WritesInfo[]> infoData = new List<WritesInfo[]>();

            // The jagged array becomes a list of rows for WriteExcel, whose bool result picks the
            // popup text.
            infoData.AddRange(infoList);
            bool dataWriteResult = BusinessCommon.BusinessFactory.GetInstance().GetOfficeDocService().WriteExcel(fileName, infoData);
            MsgBoxService.ShowPopupMsg(dataWriteResult ? "导出成功" : "导出失败", true);
        }

        public System.Windows.Controls.UserControl GetAddAttachControl(ObservableCollection<FileExt> fileList, bool bSetResMax = true)
        {
            // The caller's collection object itself is assigned to the control, not a copy.
            AddAttachControl view = new AddAttachControl(bSetResMax);
            view.FileList = fileList;
            return view;
        }
        /// <summary>
        /// Returns the PublishId of the first publish class whose ClassId equals classId, or an
        /// empty string when the list is null or nothing matches. teachChildTaskInfo itself must
        /// not be null.
        /// </summary>
        internal static string GetPublisthId(TeachChildTaskInfo teachChildTaskInfo, string classId)
        {
            if (teachChildTaskInfo.TeachTaskPublishClasses != null)
            {
                TeachTaskPublishClass teachTaskPublishClass = teachChildTaskInfo.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == classId);
                if (teachTaskPublishClass != null)
                {
                    return teachTaskPublishClass.PublishId;
                }
                else { return ""; }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// isAllow is sent as "1" or "0". On failure a localized retry message pops up and false is
        /// returned, and errorMessage and resp are not used either way.
        /// </summary>
        internal static bool SetSubTaskPropertyRequest(string subTaskId, string cId, string operateType, bool isAllow)
        {
            SetSubTaskPropertyReq setSubTaskPropertyReq = new SetSubTaskPropertyReq
            {
                subCourseTaskId = subTaskId,
                classId = cId,
                type = operateType,
                isAllow = isAllow ? "1" : "0"
            };
            string errorMessage;
            SetSubTaskPropertyResp resp;

            var isSuccess = BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SetSubTaskPropertyReq, SetSubTaskPropertyResp>()
                            .GetJsonData(setSubTaskPropertyReq, out resp, out errorMessage, true);

            if (!isSuccess)
            {
                MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_OperationFailRetry"), true);
            }

            return isSuccess;
        }
    }
}
