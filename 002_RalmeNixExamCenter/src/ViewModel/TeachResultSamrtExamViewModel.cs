/*
 * Loads the exam papers the teacher published for the current class, 12 per page, and exposes them
 * with paging and empty-state flags for binding. The constructor fetches the first page at once.
 * To append a page, IsGetMore and ExamPageIndex must be set before calling GetSmartExamInfo again,
 * as this class never advances the index itself. The callback resets or extends ExamInfoList and
 * updates the total and the more-button flag.
 */
using AddinService.Attributes.Resource;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows;
using AddinService.Interface.Resource.Panel;
using AddinService.Model.Resource;
using AddinService.Enum.Resource;
using RalmeNix.LaunchMVVM.ViewModel;
using AddinService.EventHandler.Resource;
using RalmeNix.JsonModel.ExamCenter.GetTeacherPublishedThemePaper;
using RalmeNix.BusinessCommon;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.GlobalLanguage;
using MelroRex.LaunchUtils;
using RalmeNix.ExamCenter.Service;

namespace RalmeNix.ExamCenter.ViewModel
{
	[ResourceContract(TypeHot = AddinService.Enum.Resource.HotType.Judge, ShowType = AddinService.Enum.Resource.ResourceShowType.Initself, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.Prepare)] // 011 smart-exam toolbar button: the class's exam reports, loaded by the teaching window with Prepare
	public class TeachResultSamrtExamViewModel : ViewModelBase, IResourceViewModel
	{
	    private int _pageSize=12;
        private int _examPageIndex = 1;

        private ResourceInfo _resourceInfo;
		private ObservableCollection<ExamInfo> _examInfoList;

		private int _examTotalNum;
        private Visibility _nodataVisible = Visibility.Collapsed;

        private Visibility _showMoreExam = Visibility.Hidden;

	    public ObservableCollection<ExamInfo> ExamInfoList
	    {
            get { return _examInfoList ?? (_examInfoList = new ObservableCollection<ExamInfo>()); }
	        set
	        {
	            _examInfoList = value;
                RaisePropertyChanged("ExamInfoList");
	        }
	    }

	    public bool IsGetMore { get; set; }

	    public int ExamPageIndex
	    {
	        get { return _examPageIndex; }
	        set
	        {
	            _examPageIndex = value;
                RaisePropertyChanged("ExamPageIndex");
	        }
	    }

	    public int ExamTotalNum
	    {
	        get { return _examTotalNum; }
	        set
	        {
	            _examTotalNum = value;
                RaisePropertyChanged("ExamTotalNum");
	        }
	    }

	    public Visibility NodataVisible
	    {
	        get { return _nodataVisible; }
	        set
	        {
	            _nodataVisible = value;
                RaisePropertyChanged("NodataVisible");
	        }
	    }

        public Visibility ShowMoreExam
        {
            get { return _showMoreExam; }
            set
            {
                _showMoreExam = value;
                RaisePropertyChanged("ShowMoreExam");
            }
        }

		public event CloseEventHandler CloseEvent;

		public TeachResultSamrtExamViewModel()
		{
			// Runs the first request during construction, so ContextService.AddInDataCtx.VncInfo
			// must already be set, or reading classId throws.
			GetSmartExamInfo();
		}

		public void GetSmartExamInfo()
		{
			GetTeacherPublishedThemePaperReq getTeacherPublishedThemePaperReq = new GetTeacherPublishedThemePaperReq();
			getTeacherPublishedThemePaperReq.pageSize = _pageSize;
			getTeacherPublishedThemePaperReq.pageStart = 1;
			getTeacherPublishedThemePaperReq.classId = ContextService.AddInDataCtx.VncInfo.classId;

			// pageStart is sent as a page number: 1 for a fresh load, ExamPageIndex when
			// appending.
			if (IsGetMore)
			{
				getTeacherPublishedThemePaperReq.pageStart = ExamPageIndex;
			}

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTeacherPublishedThemePaperReq, GetTeacherPublishedThemePaperResp>().GetJsonData(getTeacherPublishedThemePaperReq, GetUserPublishedPapeCallBack, true);
		}

		private void GetUserPublishedPapeCallBack(bool result, GetTeacherPublishedThemePaperResp obj, Exception ex)
		{

            if (ExamInfoList == null)
            {
                ExamInfoList = new ObservableCollection<ExamInfo>();
            }

			// A fresh load replaces the collection instead of clearing it; the setter notifies
			// twice, first with null and then with the new empty collection.
			if (!IsGetMore)
			{
			    if (ExamInfoList != null)
			    {
			        ExamInfoList = null;

                    ExamInfoList = new ObservableCollection<ExamInfo>();
			    }
			}

			// The empty-state panel shows when the response has no list or an empty one, but is
			// forced hidden while appending, since earlier pages stay listed.
			NodataVisible = obj == null || obj.TeacherPublishedThemePaperList == null || obj.TeacherPublishedThemePaperList.Count < 1 ? Visibility.Visible : Visibility.Collapsed;

			if (IsGetMore)
			{
				NodataVisible = Visibility.Collapsed;
			}
            // The flag is cleared before the failure check, so a failed append still returns the
            // view model to fresh-load mode.
            IsGetMore = false;

			if (result == false || obj == null || obj.TeacherPublishedThemePaperList == null)
			{
				return;
			}

		    // The setter raises change notification on every assignment, so this pair notifies
		    // twice, ending with the server's total.
		    ExamTotalNum = 0;
            ExamTotalNum = obj.totalNum;

		    // Only the append and the ShowMoreExam update run inside DispatcherUtils.Invoke; the
		    // assignments above run on whatever thread delivered the callback.
		    DispatcherUtils.Invoke(() =>
            {
                ExamInfoList.AddRange(obj.TeacherPublishedThemePaperList);
                // With 30 exams in total and pages of 12, page 1 gives 30 > 12 and page 2 gives 30
                // > 24, so the button shows; on page 3, 30 > 36 fails and the button collapses.
                if (obj.totalNum > _pageSize * ExamPageIndex)
                {
                    ShowMoreExam = Visibility.Visible;
                }
                else
                {
                    ShowMoreExam = Visibility.Collapsed;
                }
            });
		}

		public bool IsNeedDownload()
		{
			return false;
		}

		public void SetResourceInfo(ResourceInfo resourceInfo)
		{
			// This LanguageFactory resolves to the one in RalmeNix.GlobalLanguage, not the exam
			// center's. The passed ResourceInfo is titled before it is stored, so a null argument
			// throws here.
			resourceInfo.Title = LanguageFactory.GetStringByKey("GlobalLanguage_SmartExam");
			_resourceInfo = resourceInfo;
		}

		public void Closing(object sender, CancelEventArgs e)
		{

		}

        #region 关闭按钮命令

        private ICommand _closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                return this._closeCommand ?? (this._closeCommand = new RelayCommand(this.CloseCommand_Excute));
            }
        }

        /// <summary>
        /// Does nothing until SetResourceInfo has stored a ResourceInfo.
        /// </summary>
        private void CloseCommand_Excute()
        {
            if (_resourceInfo != null)
            {
                _resourceInfo.Close();
            }
        }

        #endregion
    }
}
