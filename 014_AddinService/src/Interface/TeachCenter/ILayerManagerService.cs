using AddinService.Interface.Resource.Panel;
using AddinService.Model.TeachLayer;
using System.Collections.Generic;

namespace AddinService.Interface.TeachCenter
{
    /// <summary>
    /// 层管理服务接口
    /// </summary>
    public interface ILayerManagerService
    {
        /// <summary>
        /// 登记层的集合
        /// </summary>
        Dictionary<string, LayerItem> LayerItemList { get; }

        #region 设置顶部主屏的项

        /// <summary>
        /// 设置绘图白板的zindex，防止遮挡资料。
        /// 调顶部主屏时需要使用该function
        /// </summary>
        LayerItem GetTopMainlayer(bool bIgnoreVisibility = false);
        /// <summary>
        /// Same search, limited to the given environment.
        /// </summary>
        LayerItem GetTopMainlayer(Environment environment);

        /// <summary>
        /// 获取蹭铺层的Key
        /// </summary>
        string GetTopMainlayerKey();

        #endregion

        /// <summary>
        /// 获取指定类型的最顶层层项目
        /// </summary>
        LayerItem GetTopLayerByType(LayerType layerType);

        /// <summary>
        /// 获取指定类型的层集合
        /// </summary>
        /// <param name="layerType">层类型</param>
        /// <param name="bGetNormal">如果是false只取Visible=true的层，否则取所有</param>
        Dictionary<string, LayerItem> GetLayersByType(LayerType layerType, bool bGetNormal = false);

        /// <summary>
        /// 获取该层级Visible状态下Zindex最大的层
        /// </summary>
        LayerItem GetTopLayerByTypeIgnoreVisible(LayerType layerType);

        /// <summary>
        /// 获取最新的zIndex层
        /// </summary>
        /// <param name="layerType">层类型</param>
        int GetNewZindex(LayerType layerType, IResourcePanelView layer);

        /// <summary>
        /// 直接删除指定ZIndex的异形窗层的执行函数,防止
        /// "OutOfMemoryException"
        /// "Lock cannot be taken,bitmap locked for another operation"
        /// </summary>
        /// <param name="bActiveNext">是否删除后active下一个被遮盖的层</param>
        bool DeleteLayerItem(int zindex, bool bActiveNext = true);

        /// <summary>
        /// 激活一个指定状态的层
        /// </summary>
        /// <param name="key">指定层的key</param>
        /// <param name="reserve">保留字段</param>
        void ActiveLayer(string key, object reserve);

        /// <summary>
        /// 手动触发刷新消息
        /// </summary>
        void Refresh();

        /// <summary>
        /// 显示最上层媒体层
        /// </summary>
        void NotifyTopMainLayerMessage();

        #region 绘图白板相关方法

        /// <summary>
        /// 打开绘图白板时，设置文件路径
        /// </summary>
        void InitTeachMark(string strFilePath, int iCurPage, int iMarkPage, double dHeight, double dWidth);

        /// <summary>
        /// 绘图白板被隐藏时、鼠标处于打开状态，被触发！
        /// </summary>
        void TrySaveTeachMark();

        /// <summary>
        /// 课件是否有过标注
        /// </summary>
        bool IsCoursewareMarkChanged();

        #endregion
    }
}
