/*
 * Fetches answer statistics and an answer ranking for one course record through two asynchronous
 * JSON requests, and exposes the results as bindable properties. RefreshPapperStatics builds both
 * requests from _currentRecord, and each callback applies its response through
 * DispatcherUtils.Invoke. InitTimer only creates the 3-second timer; something must start it.
 * AutoRefresh then stops it and refreshes while IsTaskInProgress returns true, and the rank
 * callback restarts it, so refreshes chain one after another instead of overlapping.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.TaskRecord.getQuestionAnswer;
using RalmeNix.JsonModel.TaskRecord.getQuestionAnswerRank;
using MelroRex.LaunchUtils;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
namespace RalmeNix.TaskRecord.ViewModel.Papper
{
    public class AnswerStaticsViewModel : ViewModelBase
    {
        /// <summary>
        /// Cleared at the start of each refresh; set true once the answer callback (left) or the
        /// rank callback (right) has run, whether or not it succeeded.
        /// </summary>
        private bool bLeftCallBack = false;
        private bool bRightCallBack = false;
        /// <summary>
        /// While null, RefreshPapperStatics returns without sending anything; ReSetRecord swaps it,
        /// and the next refresh uses the new record.
        /// </summary>
        public OutdatedCourseRecord _currentRecord = null;

        #region 属性

        private GetQuestionAnswerResp _questionAnswer;
        private ObservableCollection<PaperAnswerRankInfo> _paperRank;

        public GetQuestionAnswerResp QuestionAnswer
        {
            // Lazily creates an empty response, so bindings never read null before the first
            // successful callback.
            get { return _questionAnswer ?? (_questionAnswer = new GetQuestionAnswerResp()); }
            set
            {
                // Reference comparison: assigning the same instance again raises no change
                // notification.
                if (value != _questionAnswer)
                {
                    _questionAnswer = value;
                    RaisePropertyChanged("QuestionAnswer");
                }
            }
        }
        public ObservableCollection<PaperAnswerRankInfo> PaperRank
        {
            get { return _paperRank ?? (_paperRank = new ObservableCollection<PaperAnswerRankInfo>()); }
            set
            {
                if (value != _paperRank)
                {
                    _paperRank = value;
                    RaisePropertyChanged("PaperRank");
                }
            }
        }

        private Visibility _loadingVisiable = Visibility.Collapsed;
        public Visibility LoadingVisiable
        {
            get { return this._loadingVisiable; }
            set
            {
                this._loadingVisiable = value;
                this.RaisePropertyChanged("LoadingVisiable");
            }
        }

        public List<string> StudentsInRatioLib { get; set; }
        #endregion

        public AnswerStaticsViewModel(OutdatedCourseRecord record)
        {
            _currentRecord = record;
        }
        public void ReSetRecord(OutdatedCourseRecord record)
        {
            _currentRecord = record;
        }
        private ICommand _refreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                // Created once on first read; each execution runs the full two-request refresh.
                return _refreshCommand ?? (_refreshCommand = new RelayCommand(RefreshPapperStatics));
            }
        }
        /// <summary>
        /// Supplied by the owner. When null or returning false, ticks do nothing and the rank
        /// callback does not restart the timer.
        /// </summary>
        public System.Func<bool> IsTaskInProgress;
        public System.Timers.Timer RefreshTimer;
        /// <summary>
        /// When false during a running task, a tick skips the refresh but restarts the timer, so
        /// the flag is polled every 3 seconds.
        /// </summary>
        public bool AutoRefreshEnable = true;
        public void InitTimer()
        {
            if (RefreshTimer == null)
            {
                // Elapsed of System.Timers.Timer is raised on a thread-pool thread, which is why
                // the refresh takes a lock and the callbacks go through the dispatcher. The null
                // check keeps the handler from being attached twice.
                RefreshTimer = new System.Timers.Timer(3000);
                RefreshTimer.Elapsed += new System.Timers.ElapsedEventHandler(AutoRefresh);
            }
        }
        public void DisposeTimer()
        {
            if (RefreshTimer != null)
            {
                RefreshTimer.Stop();
                // With the field null, a rank callback still in flight sees RefreshTimer == null
                // and does not restart it.
                RefreshTimer = null;
            }
        }
        private void AutoRefresh(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopped first so no second tick fires while requests are pending. If the task is no
            // longer in progress, the timer stays stopped for good.
            RefreshTimer.Stop();
            if (IsTaskInProgress != null && IsTaskInProgress())
            {
                if (AutoRefreshEnable)
                {
                    RefreshPapperStatics();
                }
                else
                {
                    RefreshTimer.Start();
                }
            }
        }
        /// <summary>
        /// Serialises request building between timer threads and the UI command.
        /// </summary>
        private object objLock = new object();
        private void RefreshPapperStatics()
        {
            if (_currentRecord == null)
            {
                return;
            }
            lock (objLock)
            {
                bLeftCallBack = false;
                bRightCallBack = false;
                GetQuestionAnswerReq req = new GetQuestionAnswerReq()
                {
                    publishId = _currentRecord.courseRecordId,
                    contenttype = _currentRecord.ResType,
                    classId = ""
                };
                // classId stays an empty string unless the record carries one.
                if (!string.IsNullOrEmpty(_currentRecord.classId))
                {
                    req.classId = _currentRecord.classId;
                }
                // type is "" unless the record type string equals the Exercise enum string ("1")
                // or the Screenshot one ("3"). Any other non-empty type also leaves "".
                req.type = "";

                if (!string.IsNullOrEmpty(_currentRecord.courseRecordType))
                {
                    if (_currentRecord.courseRecordType == EnumUtils.EnumToString(RecordTypeEnum.Exercise))
                    {
                        req.type = "1";
                    }
                    else if (_currentRecord.courseRecordType == EnumUtils.EnumToString(RecordTypeEnum.Screenshot))
                    {
                        req.type = "3";
                    }
                }

                BusinessLaunchCommonFactory factory = BusinessLaunchCommonFactory.GetInstance();
                // Returns immediately; the callback runs when the response arrives.
                factory.GetJsonDataService<GetQuestionAnswerReq,
                    GetQuestionAnswerResp>().GetJsonData(req, (b, resp, er) =>
                    GetQuestionAnswerResultCallback(b, resp, er), true);

                // The rank request is built from the same fields, with the same classId and type
                // rules as the answer request.
                GetQuestionAnswerRankReq rankReq = new GetQuestionAnswerRankReq()
                {
                    publishId = _currentRecord.courseRecordId,
                    contenttype = _currentRecord.ResType,
                    classId = ""
                };
                if (!string.IsNullOrEmpty(_currentRecord.classId))
                {
                    rankReq.classId = _currentRecord.classId;
                }
                rankReq.type = "";
                if (!string.IsNullOrEmpty(_currentRecord.courseRecordType))
                {
                    if (_currentRecord.courseRecordType == EnumUtils.EnumToString(RecordTypeEnum.Exercise))
                    {
                        rankReq.type = "1";
                    }
                    else if (_currentRecord.courseRecordType == EnumUtils.EnumToString(RecordTypeEnum.Screenshot))
                    {
                        rankReq.type = "3";
                    }
                }
                // Both requests are in flight independently, so their callbacks can complete in
                // either order.
                factory.GetJsonDataService<GetQuestionAnswerRankReq,
                    GetQuestionAnswerRankResp>().GetJsonData(rankReq, (b, resp, er) =>
                    GetQuestionAnswerRankCallback(b, resp, er), true);
            }

        }
        public bool EvaluteClosed { get; set; }
        private string paperFullScore;
        public string PaperFullScore
        {
            get { return paperFullScore; }
            set { paperFullScore = value; RaisePropertyChanged("PaperFullScore"); }
        }
        private string fullNumber;
        public string FullNumber
        {
            get { return fullNumber; }
            set { fullNumber = value; RaisePropertyChanged("FullNumber"); }
        }
        private string averageScore;
        public string AverageScore
        {
            get { return averageScore; }
            set
            {
                averageScore = value;
                RaisePropertyChanged("AverageScore");
            }
        }
        public bool IsGameExercise { get; set; }
        private void GetQuestionAnswerRankCallback(bool isSuccess, GetQuestionAnswerRankResp resp, Exception arg3)
        {
            DispatcherUtils.Invoke(() =>
            {
                if (isSuccess == true)
                {
                    if (resp.getQuestionAnswerRankList != null)
                    {
                        // A null list keeps the previous ranking on screen.
                        PaperRank = resp.getQuestionAnswerRankList.ToObservableCollection<PaperAnswerRankInfo>();
                    }
                    // N2 gives two decimals with group separators, e.g. 1234.5 becomes "1,234.50"
                    // under an English culture. The other two values use default ToString.
                    PaperFullScore = string.Format("{0:N2}", resp.fullScore);
                    FullNumber = resp.fullNumber.ToString();
                    AverageScore = resp.averageScore.ToString();

                }
                // The timer restart below runs after failures too, so a failed rank request does
                // not end polling.
                bRightCallBack = true;
                if (IsTaskInProgress != null && IsTaskInProgress() && RefreshTimer != null)
                {
                    RefreshTimer.Start();
                }
            });
        }
        private void GetQuestionAnswerResultCallback(bool isSuccess, GetQuestionAnswerResp resp, Exception arg3)
        {
            DispatcherUtils.Invoke(() =>
            {
                if (isSuccess == true)
                {
                    // On failure the previous response stays bound.
                    QuestionAnswer = resp;
                }
                bLeftCallBack = true;
            });
        }
        public override void Dispose()
        {
            base.Dispose();
            // Clearing the predicate makes later ticks and pending rank callbacks skip refreshing
            // and restarting the timer.
            IsTaskInProgress = null;
        }
    }
}
