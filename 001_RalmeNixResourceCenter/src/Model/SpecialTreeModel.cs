using System.Collections.ObjectModel;
using System.Linq;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.getThemeTree;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.ResourceCenter.Model
{
    /// <summary>
    /// 专辑树节点：专辑目录树（getThemeTree）的一个节点，子节点按需加载。
    /// </summary>
    public class SpecialTreeModel : ModelBase, ITheme
    {
        private ObservableCollection<SpecialTreeModel> _child;
        private bool _isSelected;

        public SpecialTreeModel(string name)
        {
            Name = name;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public string IsLeaf { get; set; }
        public string ShareRange { get; set; }
        public string ParentId { get; set; }
        public string Downloadstatus { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { UpdateProper(ref _isSelected, value, "IsSelected"); }
        }

        /// <summary>
        /// 子专辑；置空后读取得到一个新的空集合。
        /// </summary>
        public ObservableCollection<SpecialTreeModel> Child
        {
            get { return _child ?? (_child = new ObservableCollection<SpecialTreeModel>()); }
            set
            {
                _child = value;
                RaisePropertyChanged("Child");
            }
        }

        /// <summary>
        /// 加载本专辑的子专辑，子节点沿用本节点的共享范围和下载状态。
        /// </summary>
        public void GetChild()
        {
            GetThemeTreeReq req = new GetThemeTreeReq
            {
                parentthemeid = Id,
                themetype = "1", //0课程式练习专辑 1其他专辑
                shareRange = ShareRange
            };
            GetThemeTreeResp resp;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetThemeTreeReq, GetThemeTreeResp>().GetJsonData(req, out resp, true)
                && resp.serverResult.resultCode.Equals(0) && resp.themeList != null)
            {
                Child = resp.themeList.Select(theme => new SpecialTreeModel(theme.name)
                {
                    Id = theme.id,
                    Name = theme.name,
                    IsLeaf = "1",
                    ParentId = Id,
                    ShareRange = ShareRange,
                    Downloadstatus = Downloadstatus
                }).ToObservableCollection();
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
