/*
 * Bindable paging state: a page size string, a one-based page index and a total count, each
 * raising a change notification on set, plus a write-only reset switch.
 */
using RalmeNix.LaunchMVVM.ViewModel;

namespace AddinService.Model.Pagination
{
    public class PaginationInfo : ViewModelBase
    {

        /// <summary>
        /// Kept as a string with default "20", so callers must parse it before doing arithmetic.
        /// </summary>
        private string _pageSize = "20";//固定size大小
        public string PageSize   //每页数目
        {
            get
            {
                return _pageSize;
            }
            set
            {
                _pageSize = value;
                RaisePropertyChanged("PageSize");
            }
        }
        private int _pageIndex = 1;//当前页,从1开始
        public int PageIndex  //当前加载页数
        {
            get
            {
                return _pageIndex;
            }
            set
            {
                _pageIndex = value;
                RaisePropertyChanged("PageIndex");
            }
        }
        private int totalNum = 0;
        public int TotalNum  //总页数
        {
            get
            {
                return totalNum;
            }
            set
            {
                totalNum = value;
                RaisePropertyChanged("TotalNum");
            }
        }

        /// <summary>
        /// 重载加载时(TotalNum=0 ; PageIndex=1)
        /// </summary>
        public bool IsReLoad
        {
            // Write-only: assigning true resets TotalNum to 0 and PageIndex to 1 through their
            // setters, raising both notifications; assigning false does nothing, and there is no
            // getter to read it back.
            set
            {
                if (value)//重载
                {
                    TotalNum = 0;
                    PageIndex = 1;
                }
            }
        }
    }
}
