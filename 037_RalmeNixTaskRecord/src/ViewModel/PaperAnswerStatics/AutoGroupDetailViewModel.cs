/*
 * Loads the layered-grouping result for one course record and exposes it as a bindable property.
 * The constructor stores the record and then calls GetGroupRecordInfo, so GroupRecordInfo is
 * filled by the end of construction. It stays null when the record or its id is missing, and when
 * the request fails, in which case the server message is shown as a toast and logged.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Paper.GetAutoGropResult;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.TaskRecord.ViewModel.PaperAnswerStatics
{
    public class AutoGroupDetailViewModel : ViewModelBase
    {
       /// <summary>
       /// Backing field for GroupRecordInfo, which replaces it with the response's groupRecord each
       /// time a query succeeds.
       /// </summary>
       private GroupRecord _groupRecordInfo;
        public readonly OutdatedCourseRecord _currentRecord;
        /// <summary>
        /// Setting this raises PropertyChanged, so a binding view refreshes when GetGroupRecordInfo
        /// assigns a new result.
        /// </summary>
        public GroupRecord GroupRecordInfo
        {
            get { return _groupRecordInfo; }
            set
            {
                _groupRecordInfo = value;
                RaisePropertyChanged("GroupRecordInfo");
            }
        }

        public AutoGroupDetailViewModel(OutdatedCourseRecord record)
        {
            _currentRecord = record;
            GetGroupRecordInfo();
        }



        /// <summary>
        /// 查询分层结果
        /// </summary>
        public void GetGroupRecordInfo()
        {
            // Without a record id there is nothing to query, so the method returns and leaves the
            // current GroupRecordInfo as it is.
            if (_currentRecord == null || string.IsNullOrEmpty(_currentRecord.courseRecordId))
            {
                return;
            }
            var reg = new GetAutoGropResultReq()
            {
                publishId = _currentRecord.courseRecordId,
                resourceType = "2"//资源类型 [1=备课资料；2=微助教活动] 
            };
            GetAutoGropResultResp response;
            // The request completes inside this call; response comes back through the out
            // parameter, and a false result takes the error path.
            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetAutoGropResultReq, GetAutoGropResultResp>().GetJsonData(reg, out response))
            {
                // The server message is shown to the user and also logged with its result code.
                MsgBoxService.ShowMsg(response.serverResult.resultMessage, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                    ShowModes.Toast);
                Log.Write(Log.LogType.Error,
                        "获取分层学生作答结果失败",
                        string.Format("平台返回信息：code={0} message={1}",
                                              response.serverResult.resultCode,
                                              response.serverResult.resultMessage)
                );
                return;
            }
            // Going through the property instead of the field raises the change notification.
            GroupRecordInfo = response.groupRecord;
        }
    }
}
