/*
 * Wraps a push-activity detail response in a three-level view model: the activity holds groups,
 * and each group holds students' mind maps. Each constructor stores the response object it is
 * given, and the two upper levels call Convert at once, so building the top object builds the
 * whole tree in one pass. The leaf level copies nothing; its properties read and write straight
 * through to the wrapped response object.
 */
using System;
using System.Linq;
using System.Text;
using RalmeNix.JsonModel.MindMap.getMindMapPushActivityDetail;
using System.Windows.Controls;
using RalmeNix.LaunchMVVM.ViewModel;
using System.Collections.ObjectModel;

namespace RalmeNix.MindMap.Model
{
    /// <summary>
    /// 思维导图详细类
    /// </summary>
    public class GetMindMapPushActivityDetailVM:IModelConverter
    {
        #region 必须属性

        public GetMindMapPushActivityDetailResp JsonModel
        {
            get;
            private set;
        }

        public GetMindMapPushActivityDetailVM(GetMindMapPushActivityDetailResp item)
        {
            this.JsonModel = item;
            this.Convert();
        }

        #endregion

        /// <summary>
        /// 小组集合
        /// </summary>
        public ObservableCollection<mindMapPushVM> pushMindMapList { get; set; }
        
        #region IModelConverter 成员

        public void Convert()
        {
            // A null or empty list leaves pushMindMapList null rather than an empty collection, so
            // bindings and callers must tolerate null.
            if (this.JsonModel.pushMindMapList != null && this.JsonModel.pushMindMapList.Count > 0)
            {
                var pushVMs = from item in this.JsonModel.pushMindMapList
                           select new mindMapPushVM(item);
                // The query is lazy. Passing it to the ObservableCollection constructor enumerates
                // it here, creating one mindMapPushVM per group in source order.
                this.pushMindMapList = new ObservableCollection<mindMapPushVM>(pushVMs);
            }
        }

        public void ConvertBack()
        {
            
        }
        #endregion

        
    }
    /// <summary>
    /// 思维导图小组
    /// </summary>
    public class mindMapPushVM : IModelConverter
    {
        #region 必须属性

        public mindMapPushRsp JsonModel
        {
            get;
            private set;
        }

        public mindMapPushVM(mindMapPushRsp item)
        {
            this.JsonModel = item;
            this.Convert();
        }

        #endregion

        /// <summary>
        /// 小组下学生思维导图集合
        /// </summary>
        public ObservableCollection<mindMapVM> mindMapList { get; set; }

        #region IModelConverter 成员

        public void Convert()
        {
            // The same null-or-empty rule as the top level applies: mindMapList stays null for a
            // group that has no maps.
            if (this.JsonModel.mindMapList != null && this.JsonModel.mindMapList.Count > 0)
            {
                mindMapList = new ObservableCollection<mindMapVM>();
                foreach (var item in this.JsonModel.mindMapList)
                {
                    mindMapList.Add(new mindMapVM(item));
                }

            }
        }

        public void ConvertBack()
        {
            
        }
        #endregion
    }
    /// <summary>
    /// 推送详情学生思维导图
    /// </summary>
    public class mindMapVM
    {
        #region 必须属性

        public mindMapRsp JsonModel
        {
            get;
            private set;
        }

        /// <summary>
        /// There is no Convert step, because this level has no child list to build.
        /// </summary>
        public mindMapVM(mindMapRsp _mindMapRsp)
        {
            this.JsonModel = _mindMapRsp;
        }

        #endregion

        /// <summary>
        /// 思维导图id
        /// </summary>
        public string mindMapId
        {
            // Writes go into the response object passed to the constructor, so edits made here
            // change that object too.
            get { return this.JsonModel.mindMapId; }
            set { this.JsonModel.mindMapId = value; }
        }

        /// <summary>
        /// 思维导图标题
        /// </summary>
        public string mindMapName
        {
            get { return this.JsonModel.mindMapName; }
            set { this.JsonModel.mindMapName = value; }
        }

        /// <summary>
        /// 思维导图路径
        /// </summary>
        public string sourceFilePath
        {
            get { return this.JsonModel.sourceFilePath; }
            set { this.JsonModel.sourceFilePath = value; }
        }
    }
}
