/*
 * Fetches one student's paper result as resource details. It builds a GetStudentPaperResultReq
 * from the ResourceInfo, plus a StudentResultParam when Reserve holds one. It then sends the
 * request through the JSON data service and hands back the service's success flag, response and
 * error message.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Paper.StudentPaperResult;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.Paper.Function;
using RalmeNix.UIResources;
using MelroRex.LaunchUtils;
using System;
using System.Windows;

namespace RalmeNix.Paper.ViewModel.StudentPaperResult
{
    /// <summary>
    /// 获取学生作答结果详情
    /// </summary>
    [ResourceContract(TypeHot = HotType.HOTTYPE_PAPERPLAYANSWER, ShowType = ResourceShowType.EXERCISE)]//习题发布我的作答详情（手机端）
    [ResourceContract(TypeHot = HotType.HOTTYPE_PAPERRESULT, ShowType = ResourceShowType.EXERCISE)]  //习题发布（班级发布详情）
    [ResourceContract(TypeHot = HotType.HOTTYPE_MACHINETUTOR, ShowType = ResourceShowType.EXERCISE)]//机辅批改（获取个人，汇总数据）
    [ResourceContract(TypeHot = HotType.HOTTYPE_STUDENTPAPERRESULT, ShowType = ResourceShowType.EXERCISE)]//学生作答统计
    [ResourceContract(TypeHot = HotType.HOTTYPE_PAPERANSWER, ShowType = ResourceShowType.EXERCISE)]//作业批改统计
    [ResourceContract(TypeHot = HotType.HOTTYPE_PAPERPLAYANSWER, ShowType = ResourceShowType.PADDETAILS)]//习题发布我的作答详情（平板端）
    public class PaperStudentResultDetials : IResourceDetails
    {
        /// <summary>
        /// Each attribute above maps a hot type and display kind to this details provider.
        /// </summary>
        public bool GetResourceInfo(ResourceInfo resourceInfo, out IRespBase resp, out string errorMessage)
        {
            // A service instance is obtained from the factory on every call.
            IService<GetStudentPaperResultReq, GetStudentPaperResultResp> studentPaperResultService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetStudentPaperResultReq, GetStudentPaperResultResp>();

            // 获取当前学生
            string currentStudentId = "";
            string type = null;
            string contentTpe = null;
            string publishId = string.Empty;
            // Without a StudentResultParam, studentId stays empty, type and contenttype stay null,
            // and the resource Id is used as publishId.
            if (resourceInfo.AddInfo.Reserve is AddinService.Model.Paper.StudentResultParam)
            {
                var studentResultParam = resourceInfo.AddInfo.Reserve as AddinService.Model.Paper.StudentResultParam;
                if (studentResultParam.CurrentStudent != null)
                {
                    currentStudentId = studentResultParam.CurrentStudent.studentId;
                }
                publishId = studentResultParam.PublishId;
                // A null SourceType is treated as an empty string. Class work maps to "1" and
                // out-of-class work to "3"; any other source leaves type null.
                string sourceType = studentResultParam.SourceType??"";
                if (Object.Equals(sourceType,EnumUtils.EnumToString(RecordTypeEnum.CLASS_WORK)))
                {
                    type = "1";
                }
                else if (Object.Equals(sourceType, EnumUtils.EnumToString(RecordTypeEnum.OUTCLASS_WORK)))
                {
                    type = "3";
                }
                contentTpe = studentResultParam.ContentType;
            }

            var searchParam = new GetStudentPaperResultReq()
            {
                publishId = string.IsNullOrEmpty(publishId)?resourceInfo.Id:publishId,
                studentId = currentStudentId,
                type = type,
                contenttype = contentTpe
            };
            GetStudentPaperResultResp result;
            var returnFlag = studentPaperResultService.GetJsonData(searchParam, out result, out errorMessage, true);
            // The response is passed out whether or not the call succeeded, so callers should
            // check the returned flag first.
            resp = result;

            return returnFlag;
        }
    }
}
