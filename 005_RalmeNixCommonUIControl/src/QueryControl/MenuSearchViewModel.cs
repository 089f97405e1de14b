/*
 * Holds the search conditions for a resource query: a keyword, a set of work types and one date
 * range, each work type or range being a CommboDataModel whose IsChecked the view can toggle. The
 * option lists are built fresh by the static factory methods when an instance is created.
 * SelectedWorkTypeId, StartTime and EndTime turn the checked entries into query values each time
 * they are read. SubCheckedCommand only signals that the conditions changed, and subscribers to
 * SearchConditonChanged then read those properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using AddinService.Interface.BusinessCommon;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.CommonUIControl.QueryControl
{
    public class MenuSearchViewModel : ViewModelBase
    {


        private string _keyWord;
        public string KeyWord
        {
            get { return _keyWord; }
            set
            {
                _keyWord = value;
                RaisePropertyChanged("KeyWord");
            }
        }


        /// <summary>
        /// Builds a new list on every read from the Value of each checked work type, in list order.
        /// No change notification is raised, so callers read it when the conditions change; with
        /// nothing checked the list is empty.
        /// </summary>
        public List<string> SelectedWorkTypeId
        {
            get { return ComListToStringList(_workTypeList); }
        }

        public string StartTime
        {
            get
            {


                // Takes the first checked date option; with none checked there is no lower bound
                // and an empty string is returned.
                var dateType = DateTypeList.FirstOrDefault(p => p.IsChecked);
                if (dateType == null)
                {
                    return "";
                }
                // Value must hold the integer text of a GetDataDateType member, as
                // GetDateTypeComboList writes it. The parse runs outside the try in
                // GetDataTypeStartTimes, so other text throws here.
                var number = (GetDataDateType)int.Parse(dateType.Value);
                var startTime = GetDataTypeStartTimes(number);

                return startTime;

            }
        }
        public string EndTime
        {
            get
            {
                // The end of the range is the current day from the time service, with the time of
                // day fixed by the format string, whatever the current hour is.
                return _timeService.GetNow().ToString("yyyy-MM-dd 23:59:59");
            }
        }


        #region 查询条件发生改变事件

        public delegate void SearchConditonChangedHandle();

        /// <summary>
        ///  查询条件发生改变时 ，调用方法委托方法
        /// </summary>
        public event SearchConditonChangedHandle SearchConditonChanged;

        /// <summary>
        ///  查询条件发生改变时 ，调用方法
        /// </summary>
        protected virtual void OnSearchConditonChanged()
        {
            // The raise is passed to the base class's DispatcherBeginInvoke, so subscribers run
            // from that callback rather than inside the command's execution. Copying the event to
            // a local keeps the null check and the call on the same delegate.
            base.DispatcherBeginInvoke(() =>
            {
                var handler = SearchConditonChanged;
                if (handler != null) handler();
            });
        }

        #endregion


        public ICommand SubCheckedCommand
        {
            get; set;
        }


        private readonly ISystemTimeService _timeService = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService();

        public ObservableCollection<CommboDataModel> WorkTypeList
        {
            get { return _workTypeList; }
            set
            {
                _workTypeList = value;
                RaisePropertyChanged("WorkTypeList");
            }
        }


        public ObservableCollection<CommboDataModel> DateTypeList
        {
            get { return _dateTypeList; }
            set
            {
                _dateTypeList = value;
                RaisePropertyChanged("DateTypeList");
            }
        }



        /// <summary>
        /// Field initializers call the static factories, so each instance starts with its own
        /// lists. Since IsChecked defaults to false, no work type or date option starts checked.
        /// </summary>
        private ObservableCollection<CommboDataModel> _workTypeList = GetWorkFileTypeComboList();
        

        private ObservableCollection<CommboDataModel> _dateTypeList = GetDateTypeComboList();
        

        public MenuSearchViewModel()
        {

            // Executing the command only raises SearchConditonChanged; its parameter is ignored.
            SubCheckedCommand = new RelayCommand<object>(SubCheckedCommand_Execute);
        }

        #region 私有方法

        private List<string> ComListToStringList(ObservableCollection<CommboDataModel> sourceList)
        {
            var targetList = new List<string>();
            if (sourceList != null)
            {
                foreach (var comboDataModel in sourceList)
                {
                    if (comboDataModel.IsChecked)
                    {
                        targetList.Add(comboDataModel.Value);
                    }
                }
            }
            return targetList;

        }

        /// <summary>
        /// Maps a date option to the start of its range as text, with midnight appended except in
        /// the 今天 case. It returns an empty string when there is no time service, for 全部, for any
        /// unmatched value, and when computing the date throws.
        /// </summary>
        private  string GetDataTypeStartTimes(GetDataDateType dateType)
        {
            var startTime = "";
            if (_timeService == null)
            {
                return string.Empty;
            }
            try
            {
                // Date drops the time of day, so every case counts whole days back from the
                // current day.
                var nowTime = _timeService.GetNow().Date;

                switch (dateType)
                {
                    case GetDataDateType.最近7天:
                        // The current day plus the six before it make seven days; if the current
                        // day is the 10th, the start is the 4th at 00:00:00.
                        startTime = nowTime.AddDays(-6).ToString("yyyy-MM-dd") + " 00:00:00";
                        break;
                    case GetDataDateType.今天:
                        // The start is the last second of the previous day, so the range begins
                        // just before the current day.
                        startTime = nowTime.AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59";
                        break;
                    case GetDataDateType.一月内:
                        // AddMonths keeps the day of month and clamps it to the length of the
                        // earlier month, so the 31st of a month that follows a 30-day month starts
                        // on the 30th.
                        startTime = nowTime.AddMonths(-1).ToString("yyyy-MM-dd") + " 00:00:00";
                        break;
                    case GetDataDateType.本周内:
                        var dayWe = (int)nowTime.DayOfWeek;
                        // DayOfWeek numbers Sunday as 0, so this counts days back to Monday.
                        // Wednesday (3) goes back 2 days, Sunday (0) goes back 6, and Monday (1)
                        // goes back 0.
                        var theweek = dayWe == 0 ? 6 : dayWe - 1;
                        startTime = nowTime.AddDays(-theweek).ToString("yyyy-MM-dd") + " 00:00:00"; ;
                        break;
                    case GetDataDateType.本月内:
                        // Subtracting one less than the day of month lands on the first; on the
                        // 15th it goes back 14 days.
                        startTime = nowTime.AddDays(-(nowTime.Day - 1)).ToString("yyyy-MM-dd") + " 00:00:00";
                        break;
                    case GetDataDateType.全部:
                        startTime = "";
                        break;
                    default:
                        break;

                }
            }
            catch (Exception)
            {

                // A failure yields the same empty start as 全部, so StartTime's readers cannot tell
                // the two apart.
                startTime = "";
            }
            return startTime;
        }



        private void SubCheckedCommand_Execute(object obj)
        {
            OnSearchConditonChanged();
        }

        #endregion

        /// <summary>
        /// Builds the work-type options. Each Value is the WorkResxType member's integer as text,
        /// which SelectedWorkTypeId passes on, and all six share one GroupName.
        /// </summary>
        public static ObservableCollection<CommboDataModel> GetWorkFileTypeComboList()
        {
            var cmDataModels = new ObservableCollection<CommboDataModel>()
            {  
                new CommboDataModel()
                {
                    Label = "图片",
                    Value = ((int) WorkResxType.Pictrue).ToString(),
                    GroupName="WorkResxType"
                },
                new CommboDataModel()
                {
                    Label = "画作",
                    Value = ((int) WorkResxType.Painting).ToString(),
                    GroupName="WorkResxType"
                },
                new CommboDataModel()
                {
                    Label = "微视频",
                    Value = ((int) WorkResxType.MicroVideo).ToString(),
                    GroupName="WorkResxType"
                },
                new CommboDataModel()
                {
                    Label = "音频",
                    Value = ((int) WorkResxType.MP3).ToString(),
                    GroupName="WorkResxType"
                },
                new CommboDataModel()
                {
                    Label = "思维导图",
                    Value = ((int) WorkResxType.MindMap).ToString(),
                    GroupName="WorkResxType"
                },
                new CommboDataModel()
                {
                    Label = "文档",
                    Value = ((int) WorkResxType.Word).ToString(),
                    GroupName="WorkResxType"
                },
               
                
            };

            return cmDataModels;
        }

        public static ObservableCollection<CommboDataModel> GetDateTypeComboList()
        {
           
            var cmDataModels = new ObservableCollection<CommboDataModel>
            {
                new CommboDataModel()
                {
                    // Label is the enum member's name itself, so the displayed text comes from
                    // GetDataDateType. Value is its integer as text, which StartTime parses back.
                    Label = GetDataDateType.今天.ToString(),
                    Value = ((int) GetDataDateType.今天).ToString(),
                    GroupName="GetDataDateType"
                },

                new CommboDataModel()
                {
                    Label = GetDataDateType.最近7天.ToString(),
                    Value =  ((int) GetDataDateType.最近7天).ToString(),
                    GroupName="GetDataDateType"
                },
                

                new CommboDataModel()
                {
                    Label = GetDataDateType.一月内.ToString(),
                    Value =  ((int) GetDataDateType.一月内).ToString(),
                    GroupName="GetDataDateType"
                },
              
                
                  new CommboDataModel()
                {
                    Label = GetDataDateType.全部.ToString(),
                    Value =  ((int) GetDataDateType.全部).ToString(),
                    GroupName="GetDataDateType"
                },

              
            };
            return cmDataModels;
        }



    }

    /// <summary>
    /// 用于查询资源请求的参数的下拉列表数据  
    /// </summary>
    public class CommboDataModel : ViewModelBase
    {
        private bool _isChecked;
        private string _label;

        public string Label
        {
            get { return _label; }
            set
            {
                _label = value;
                RaisePropertyChanged("Label");
            }
        }


        private string _value;

        public string Value
        {
            get { return _value; }
            set
            {
                _value = value;
                RaisePropertyChanged("Value");
            }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }


        private string _GroupName = "";


        /// <summary>
        /// 组 名
        /// </summary>
        public string GroupName
        {
            get { return _GroupName; }
            set
            {
                _GroupName = value;
                RaisePropertyChanged("GroupName");

            }
        }

    }


}
