/*
 * Tracks the resource panels shown in the teaching window as layers keyed by string and ordered by
 * z-index, with one collection for normal teaching and a separate one for desk mode, picked by the
 * teacher context's current state. GetNewZindex hands out an index and registers the panel through
 * InputItem; activation, refresh and deletion then reorder or remove entries. Each such change
 * shades or unshades the previous top layer, shows or hides the main window in desk mode, and
 * broadcasts the new top layer and its key to message colleagues. Courseware layers also carry ink
 * strokes, loaded from a file and saved back to a temporary file for submission. When class
 * finishes, both collections are cleared and the part removes itself from process control.
 */
using AddinService.Interface.ResourcePlayer.Component.Panel;
using System;
using System.Collections.Generic;
using System.Linq;
using static MelroRex.LaunchUtils.Log;
using AddinService.Message;
using System.Windows;
using AddinService.Interface.Resource.Other;
using MelroRex.LaunchUtils;
using AddinService.Interface.Resource.Panel;
using System.IO;
using System.Windows.Ink;
using RalmeNix.TeacherCenter.View;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.Utils;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using AddinService.Interface.Context;
using RalmeNix.BusinessCommon;
using System.Windows.Threading;
using System.Windows.Input;
using AddinService.Model.TeachLayer;
using AddinService.Interface.Runtime;
using AddinService.Enum;
using AddinService.Interface.TeachCenter;
using AddinService.Enum.Resource;
using AddinService.Model.Resource;
using AddinService.Interface.Courseware;
using System.Windows.Controls;
using Environment = AddinService.Model.TeachLayer.Environment;

namespace RalmeNix.TeacherCenter.Service
{
    public class LayerManager : PartBase, ILayerManagerService, IFinishClassPart
    {
        /// <summary>
        /// Window shown or hidden by OnChanged, whose EffectWindow is toggled around shading; it
        /// may be null, and each use checks for that.
        /// </summary>
        readonly MainWindow _mainWin;

        internal LayerManager(MainWindow mainWin)
        {
            _mainWin = mainWin;
        }

        /// <summary>
        /// Layers for normal teaching, keyed by each panel's ExtendKey; reached through
        /// LayerItemList unless the state is OnDesk.
        /// </summary>
        Dictionary<string, LayerItem> _layerItemList = new Dictionary<string, LayerItem>();
        /// <summary>
        /// Desk-mode layers. GetTopMainlayer(Environment) and GetLayersByType with bGetNormal reach
        /// a set directly, whatever the current state.
        /// </summary>
        Dictionary<string, LayerItem> _layerItemListDesk = new Dictionary<string, LayerItem>();
        /// <summary>
        /// The set is chosen at each read, so if the state changes between adding and removing a
        /// layer, the two calls work on different dictionaries.
        /// </summary>
        public Dictionary<string, LayerItem> LayerItemList
        {
            get
            {
                //桌面模式使用其它的图层集合管理
                if (TeacherCenterBootstrapper.TeacherContext.TeachState == RalmeNix.TeacherCenter.Enum.TeachState.OnDesk)
                {
                    return _layerItemListDesk;
                }
                return _layerItemList;
            }
        }

        /// <summary>
        /// Runs on the dispatcher and acts only in desk mode. The window hides when there are no
        /// layers, when the only layer is not visible, or when there are fewer than three layers
        /// and the top is missing or native media; otherwise it is shown. Example: a book plus a
        /// native media on top hides it, while three layers show it.
        /// </summary>
        void OnChanged()
        {
            DispatcherUtils.Invoke(() =>
            {
                //桌面模式窗口收起放出
                if (TeacherCenterBootstrapper.TeacherContext.TeachState == RalmeNix.TeacherCenter.Enum.TeachState.OnDesk)
                {
                    if (LayerItemList.Count == 0)
                    {
                        if (_mainWin != null) _mainWin.Hide();//无图层时隐藏窗口
                        return;
                    }
                    LayerItem top = GetTopMainlayer();
                    // GetTopMainlayer honours visibility, so top is null when the single layer is
                    // hidden.
                    if (LayerItemList.Count == 1 && top == null)//当只有一个图层且为空时隐藏窗口
                    {
                        if (_mainWin != null) _mainWin.Hide();
                        return;
                    }
                    if (_mainWin != null)
                    {
                        // With three or more layers the window is shown even when the top is
                        // native media.
                        if (LayerItemList.Count < 3)//桌面模式下只有一个教材+一个多媒体或者只有一个教材的情况
                        {
                            //测试最顶层图层是否为透明，如果是隐藏窗口
                            if (top == null || top.IsNativeMedia)
                            {
                                _mainWin.Hide();
                                return;
                            };
                        }
                        _mainWin.Show();
                    }
                }
            }
            );
        }

        /// <summary>
        /// 为新图层分配层级索引并加入管理
        /// </summary>
        public int GetNewZindex(LayerType layerType, IResourcePanelView layer)
        {
            // The concrete panel type is stored on the new item.
            Type t = layer.GetType();
            var arr = LayerItemList.Where(o => o.Value.LayerType == layerType).ToList();
            int zIndex;
            if (arr.Count > 0)
            {
                // The next index continues the existing series of the same type: MainLayer entries
                // at 0 and 3 give 4. Indexes of other types are not consulted.
                zIndex = arr.Select(item => item.Value.LayerZindex).Concat(new[] { -1 }).Max() + 1;
            }
            else
            {
                // The first layer of a type starts at a fixed base, so a first Courseware layer at
                // 5000 sits above MainLayer entries still below 4000.
                switch (layerType)
                {
                    case LayerType.MainLayer: zIndex = 0; break;
                    case LayerType.LayerMainLayerList: zIndex = 4000; break;
                    case LayerType.Courseware: zIndex = 5000; break;
                    case LayerType.HeaderLayer: zIndex = 10000; break;
                    case LayerType.PrepareBuffer: zIndex = 20000; break;
                    // Any other type gets -1, which is returned without registering the layer.
                    default: zIndex = -1; break;
                }
            }
            // Only non-negative indexes are registered, so callers receive -1 for unsupported
            // types.
            if (zIndex > -1)
            {
                InputItem(layerType, t, zIndex, layer);
            }
            return zIndex;
        }
        /// <summary>
        ///获取顶级图层
        /// </summary>
        public LayerItem GetTopMainlayer(bool bIgnoreVisibility = false)
        {
            if (LayerItemList.Count == 0) return null;
            // Starts below every base index; if no layer qualifies, the value stays unmatched and
            // null is returned.
            int maxZIndex = -999999;
            foreach (var value in LayerItemList)
            {
                if (value.Value.LayerZindex > maxZIndex)
                {
                    //如果图层不可见，不取索引
                    if (bIgnoreVisibility || value.Value.Layer.GetVisible)
                    {
                        maxZIndex = value.Value.LayerZindex;
                    }
                }
            }
            // The match runs over all layers, hidden ones included, and on a tie the first entry
            // in dictionary enumeration order wins.
            var pageList = LayerItemList.Where(o => o.Value.LayerZindex == maxZIndex).ToList();
            if (pageList.Count == 0)//异常情况的处理
            {
                return null;
            }
            return pageList[0].Value;
        }
        /// <summary>
        /// Same search as above, but the dictionary comes from the environment argument rather than
        /// the current state, and visibility is always honoured.
        /// </summary>
        public LayerItem GetTopMainlayer(Environment environment)
        {
            if (environment == Environment.TeachOnDesk)
            {
                if (_layerItemListDesk.Count == 0) return null;
                int maxZIndex = -999999;
                foreach (var value in _layerItemListDesk)
                {
                    if (value.Value.LayerZindex > maxZIndex && value.Value.Layer.GetVisible)
                    {
                        maxZIndex = value.Value.LayerZindex;
                    }
                }
                var pageList = _layerItemListDesk.Where(o => o.Value.LayerZindex == maxZIndex).ToList();
                if (pageList.Count == 0)//异常情况的处理
                {
                    return null;
                }
                return pageList[0].Value;
            }
            else
            {
                if (_layerItemList.Count == 0) return null;
                int maxZIndex = -999999;
                foreach (var value in _layerItemList)
                {
                    if (value.Value.LayerZindex > maxZIndex && value.Value.Layer.GetVisible)
                    {
                        maxZIndex = value.Value.LayerZindex;
                    }
                }
                var pageList = _layerItemList.Where(o => o.Value.LayerZindex == maxZIndex).ToList();
                if (pageList.Count == 0)//异常情况的处理
                {
                    return null;
                }
                return pageList[0].Value;
            }
        }
        /// <summary>
        /// Returns the key of the visible top layer, or an empty string when none is visible;
        /// ActiveLayer compares this with its key.
        /// </summary>
        public string GetTopMainlayerKey()
        {
            if (LayerItemList.Count == 0) return string.Empty;
            int maxZIndex = -999999;
            foreach (var value in LayerItemList)
            {
                if (value.Value.LayerZindex > maxZIndex && value.Value.Layer.GetVisible)
                {
                    maxZIndex = value.Value.LayerZindex;
                }
            }
            var pageList = LayerItemList.Where(o => o.Value.LayerZindex == maxZIndex).ToList();
            if (pageList.Count == 0)//异常情况的处理
            {
                return string.Empty;
            }
            return pageList[0].Key;
        }
        /// <summary>
        /// 忽略可见性获取顶层图层
        /// </summary>
        /// <param name="layerType"></param>
        /// <returns></returns>
        public LayerItem GetTopLayerByTypeIgnoreVisible(LayerType layerType)
        {
            // The highest index is taken among layers of the given type regardless of visibility,
            // and the lookup then matches that index across all layers.
            if (LayerItemList.Count == 0) return null;
            int maxZIndex = -999999;
            foreach (var value in LayerItemList.Where(o => o.Value.LayerType == layerType))
            {
                if (value.Value.LayerZindex > maxZIndex)
                {
                    maxZIndex = value.Value.LayerZindex;
                }
            }
            var pageList = LayerItemList.Where(o => o.Value.LayerZindex == maxZIndex).ToList();
            if (pageList.Count == 0)//异常情况的处理
            {
                return null;
            }
            return pageList[0].Value;
        }
        public LayerItem GetTopLayerByType(LayerType layerType)
        {
            // As above, but only visible layers of the type can set the highest index.
            if (LayerItemList.Count == 0) return null;
            int maxZIndex = -999999;
            foreach (var value in LayerItemList.Where(o => o.Value.LayerType == layerType))
            {
                if (value.Value.LayerZindex > maxZIndex)
                {
                    //如果图层不可见，不取索引
                    if (value.Value.Layer.GetVisible)
                    {
                        maxZIndex = value.Value.LayerZindex;
                    }
                }
            }
            var pageList = LayerItemList.Where(o => o.Value.LayerZindex == maxZIndex).ToList();
            if (pageList.Count == 0)//异常情况的处理
            {
                return null;
            }
            return pageList[0].Value;
        }
        /// <summary>
        /// With bGetNormal the normal set is read whatever the state, and an empty dictionary comes
        /// back when nothing matches. Otherwise null is returned for an empty active set, and an
        /// empty dictionary when the set has entries but none of the type.
        /// </summary>
        public Dictionary<string, LayerItem> GetLayersByType(LayerType layerType, bool bGetNormal = false)
        {
            Dictionary<string, LayerItem> result = new Dictionary<string, LayerItem>();
            if (bGetNormal)
            {
                foreach (var item in _layerItemList)
                {
                    if (item.Value.LayerType == layerType)
                    {
                        result.Add(item.Key, item.Value);
                    }
                }
            }
            else
            {
                if (LayerItemList.Count == 0) return null;
                foreach (var item in LayerItemList)
                {
                    if (item.Value.LayerType == layerType)
                    {
                        result.Add(item.Key, item.Value);
                    }
                }
            }
            return result;
        }
        void InputItem(LayerType layerType, Type type, int layerzindex, IResourcePanelView layer)
        {
            // Shading runs before the new item is added, so GetTopMainlayer inside ResourceShadow
            // still sees the old top.
            ResourceShadow(layerzindex);

            LayerItem item = new LayerItem();
            item.LayerType = layerType;
            item.LayerZindex = layerzindex;
            item.Type = type;
            item.Layer = layer;
            // A key is built only once: a panel that already has an ExtendKey keeps it.
            if(string.IsNullOrEmpty(layer.ExtendKey))
            {
                string key = layer.Id;
                // NativeMarket and ToolBarNative panels get a fresh GUID, so registering the same
                // Id twice gives two keys.
                if (layer.GetResourceTypeInfo().TypeHot == HotType.NativeMarket ||
                    layer.GetResourceTypeInfo().TypeHot == HotType.ToolBarNative)
                {
                    key = Guid.NewGuid().ToString();
                }
                //备课推送唯一标识，例如教材时的bookid等等
                object reserve = layer.GetResourceReserve();
                string pushId = BusinessFactory.GetInstance().GeTeachService().GetPushIdByReverse(reserve);
                // The identifier falls back from the key (Id or GUID) to the Uri, then to the push
                // id derived from the resource reserve.
                string identify = string.IsNullOrEmpty(key) ? layer.Uri : key;
                identify = string.IsNullOrEmpty(identify) ? pushId : identify;
                // The union key combines hot type, file type, identifier, an empty string and show
                // type.
                string extendkey = HotFormatUnionKey.GetKey(layer.GetResourceTypeInfo().TypeHot, layer.GetResourceTypeInfo().TypeFile, identify, "", layer.ResourceShowType);
                //循环23 本地化 当本整体图层被双击时会用到，暂时这样临时处理，因为有Uri的时候肯定不是本地化视频了。
                if (extendkey == "NoneNoneEdit")
                {
                    extendkey = layer.GetUIObject().GetHashCode().ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                layer.ExtendKey = extendkey;
            }
            // On a duplicate key the existing item stays and the new one is dropped, yet the
            // window update and notification still run.
            if (!LayerItemList.ContainsKey(layer.ExtendKey))
            {
                LayerItemList.Add(layer.ExtendKey, item);
            }
            OnChanged();
            NotifyTopMainLayerMessage();
        }

        /// <summary>
        /// 添加的资源给下面的资源进行遮盖
        /// </summary>
        /// <param name="zindex">新图层的层级索引</param>
        void ResourceShadow(int zindex)
        {
            // The current visible top before any change, the layer that may need covering.
            LayerItem prev = GetTopMainlayer();
            if (prev == null || prev.Layer == null) return;
            // A previous top above the new index is left unshaded.
            if (prev.LayerZindex > zindex) return;//说明弹出的图层比站定的图层矮，如果再调用NativeViewBox下的ShadowedWinForm()会让系统图层自动下降
            //在大窗体模式下隐藏的方式进行处理
            if (_mainWin != null && _mainWin.EffectWindow != null)
            {
                IWinFormHostable winform = prev.Layer.GetUIContent() as IWinFormHostable;
                if (winform != null && winform.IsWinFormHostable())
                {
                    using (new ScopedUtils(
                        () => { _mainWin.EffectWindow.SetVisible(false); },
                        () => { _mainWin.EffectWindow.SetVisible(true); }
                        ))
                    {
                        prev.Layer.ShadowedWinForm(false);
                    }
                    return;
                }
            }
            prev.Layer.ShadowedWinForm(false);
        }
        /// <summary>
        ///  添加的资源产生遮盖后，上面资源遮盖消失，下面资源恢复正常
        /// </summary>
        void ResourceUnShadow(int zindex)
        {
            // Callers change the layer set or indexes first, so this finds the new top. It is
            // unshaded only when its index is not above zindex: after DeleteLayerItem(5001), a top
            // at 5000 is unshaded.
            LayerItem prev = GetTopMainlayer();
            if (prev == null) return;
            if (prev.LayerZindex > zindex) return;//说明弹出的图层比站定的图层矮，如果再调用NativeViewBox下的ShadowedWinForm()会让系统图层自动下降
            prev.Layer.UnShadowedWinForm();
        }
        /// <summary>
        /// 刷新：如果现在处于隐藏状态就显示，如果当前状态为置顶状态就刷新，否则激活下一位图层
        /// </summary>
        public void Refresh()
        {
            // The current top is unshaded (its own index always passes the guard), activated, and
            // then the window and listeners are updated.
            LayerItem prev = GetTopMainlayer();
            if (prev != null)
            {
                ResourceUnShadow(prev.LayerZindex);
            }
            ActivateTopLayer();
            OnChanged();
            NotifyTopMainLayerMessage();
        }
        /// <summary>
        /// 通过key激活一个图层保证其置顶
        /// </summary>
        public void ActiveLayer(string key, object reserve)
        {
            // Unknown keys are ignored.
            if (!LayerItemList.ContainsKey(key)) return;
            LayerItem item = LayerItemList[key];
            if (item == null) return;
            // The top is found ignoring visibility, so a hidden highest layer still sets the
            // target index, while the key check below uses the visible top.
            LayerItem top = GetTopMainlayer(true);
            if (top != null)
            {
                //当此键值为置顶图层的键值时，重新激活该图层
                if (GetTopMainlayerKey().Equals(key))
                {
                    var layer = item.Layer;
                    if (layer != null)
                        layer.Active(reserve);
                }
                //当此键值不是置顶图层的键值时，将此图层放到最顶端
                else
                {
                    // The item moves just above the top unless it is already higher: top 5002 and
                    // item 5000 give 5003.
                    UpdateItemZIndex(key, item.LayerZindex < (top.LayerZindex + 1) ? top.LayerZindex + 1 : item.LayerZindex, reserve);
                }
            }
        }
        /// <summary>
        /// 激活下一位图层
        /// </summary>
        internal void ActivateTopLayer()
        {
            // Activates the visible top with a null reserve; nothing happens when no layer is
            // visible.
            LayerItem top = GetTopMainlayer();
            if (top != null)
            {
                var layer = top.Layer;
                if (layer != null)
                    layer.Active(null);
            }
        }
        /// <summary>
        /// Sends the top item (possibly null) and then its key (possibly empty) under two separate
        /// messages.
        /// </summary>
        public void NotifyTopMainLayerMessage()
        {
            LayerItem top = GetTopMainlayer();
            string topKey = GetTopMainlayerKey();
            var messager = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messager.NotifyColleagues(TeachLayerMsg.MSG_TOPLAYERITEMCHANGED, top);
            messager.NotifyColleagues(TeachLayerMsg.MSG_TOPLAYERCHANGED, topKey);
        }
        void UpdateItemZIndex(string key, int newZIndex, object reserve)
        {
            if (!LayerItemList.ContainsKey(key)) return;

            // Shading happens before the move, while the old top is still on top.
            ResourceShadow(newZIndex);

            LayerItem item = LayerItemList[key];
            item.LayerZindex = newZIndex;
            item.Layer.SetZIndex(newZIndex);
            // The item is made visible with its new index, so the unshade below finds this item as
            // top and unshades it.
            item.Layer.SetVisible(true);

            ResourceUnShadow(newZIndex);

            var layer = item.Layer;
            if (layer != null)
                layer.Active(reserve);
            OnChanged();
            NotifyTopMainLayerMessage();
        }
        /// <summary>
        /// 清空管理
        /// </summary>
        public void ClearAllLayer()
        {
            // Both sets are cleared without OnChanged or a notification, so the window and
            // listeners are not updated here.
            _layerItemList.Clear();
            _layerItemListDesk.Clear();
        }

        /// <summary>
        /// 通过索引移除图层
        /// </summary>
        public bool DeleteLayerItem(int layerzindex, bool bActiveNext = true)
        {
            // Only the first layer holding the index is removed; if none holds it, false is
            // returned with no other effect.
            var layerItemS = LayerItemList.Where(o => o.Value.LayerZindex == layerzindex).ToList();
            if (layerItemS.Count > 0)
            {
                LayerItemList.Remove(layerItemS[0].Key);
            }
            else
            {
                return false;
            }

            // After removal, the next top is unshaded when its index is not above the removed one.
            ResourceUnShadow(layerzindex);
            //激活下一位图层
            if (bActiveNext)
                ActivateTopLayer();

            OnChanged();

            // With bActiveNext false, activation and notification are skipped, but OnChanged still
            // runs.
            if (bActiveNext)
                NotifyTopMainLayerMessage();

            return true;
        }

        /// <summary>
        /// 初始化备课笔记AI批注
        /// </summary>
        /// <param name="strFilePath">笔记文件的临时路径</param>
        /// <param name="iCurPage"> 当前页</param>
        /// <param name="iMarkPage"> 标注页</param>
        /// <param name="dHeight">标注高</param>
        /// <param name="dWidth">标注宽</param>
        public void InitTeachMark(string strFilePath, int iCurPage, int iMarkPage, double dHeight, double dWidth)
        {
            // Reads the normal set even in desk mode; only the first layer passing
            // IsCoursewareBook receives the strokes.
            var books = GetLayersByType(LayerType.Courseware, true);
            if (books.IsEmpty())
            {
                return;
            }
            Size resolution = ScreenUtils.ScreenResolution;
            double sysdpisize = ScreenUtils.SysDpiSize;
            foreach (LayerItem item in books.Values)
            {
                if (IsCoursewareBook(item))
                {
                    using (FileStream stream = new FileStream(strFilePath, FileMode.Open, FileAccess.Read))
                    {
                        // An empty file returns before any item is touched.
                        if (stream.Length == 0)
                        {
                            return;
                        }
                        StrokeCollection strokes = new StrokeCollection(stream);
                        item.Strokes = strokes;
                        item.ClientWidth = dWidth;
                        item.ClientHeight = dHeight;
                        // Page offsets are page number times screen width over the DPI size: page
                        // 3, width 1920 and size 1.5 give 3840.
                        item.HOffset = (iCurPage * resolution.Width) / sysdpisize;
                        item.HOldOffset = (iMarkPage * resolution.Width) / sysdpisize;
                        item.ManualRefresh = true;
                        // Listeners are told only when the updated book is the visible top, so
                        // they can read the new strokes.
                        if (item == GetTopMainlayer(false))
                            NotifyTopMainLayerMessage();
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// True only when a courseware is current, the layer is ToolBarNative or NativeMarket, the
        /// prepare-log type is notice or COURSEWARE, and the resource reserve is not an object
        /// array.
        /// </summary>
        static bool IsCoursewareBook(LayerItem item)
        {
            if (item == null || item.Layer == null || TeacherCenterBootstrapper.TeacherContext.CurrentCourseware == null)
            {
                return false;
            }
            var info = item.Layer.GetResourceTypeInfo();
            if (info.TypeHot != HotType.ToolBarNative && info.TypeHot != HotType.NativeMarket)
            {
                return false;
            }
            string preparelogType = TeacherCenterBootstrapper.TeacherContext.CurrentCourseware.preparelogType;
            if ((preparelogType == MelroRex.LaunchUtils.EnumUtils.EnumToString((RalmeNix.JsonModel.PrepareLog.Enums.PreparelogTypeEnum.notice)))
                || (preparelogType == MelroRex.LaunchUtils.EnumUtils.EnumToString((RalmeNix.JsonModel.PrepareLog.Enums.PreparelogTypeEnum.COURSEWARE))))
            {
                if (item.Layer.GetResourceReserve() as object[] != null)
                    return false;
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// 如果是自建备课，保存AI批注.
        /// </summary>
        public void TrySaveTeachMark()
        {
            //非备课模式  没有课件，老师本地登陆不保存批注
            if (TeacherCenterBootstrapper.TeacherContext.RunType == RunType.Normal ||
                TeacherCenterBootstrapper.TeacherContext.CurrentCourseware == null ||
                TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.scheduleId == BusinessCommon.ConstValue.SystemConstValue.DefaultScheduleId)
            {
                // Nothing is saved in Normal run type, without a current courseware, or when the
                // user's schedule id equals the default.
                return;
            }

            var books = GetLayersByType(LayerType.Courseware, true);
            if (books.IsEmpty())
            {
                return;
            }

            Size resolution = ScreenUtils.ScreenResolution;
            double sysdpisize = ScreenUtils.SysDpiSize;

            // Unlike InitTeachMark, every courseware book in the normal set is saved, each to its
            // own file.
            foreach (LayerItem item in books.Values)
            {
                if (IsCoursewareBook(item))
                {
                    // 获得文件路径
                    string strPath = AppUtils.GetAppPath() + "Temp\\" + Guid.NewGuid() + ".dat";
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // Strokes are serialized in memory first, then written out whole to a new
                        // GUID-named .dat file under the application's Temp folder.
                        item.Strokes.Save(stream);
                        stream.Position = 0;
                        using (Stream filestream = new FileStream(strPath, FileMode.OpenOrCreate))
                        {
                            filestream.Write(stream.ToArray(), 0, (int)stream.Length);
                        }

                    }
                    //保存win窗体绘制信息
                    var view = item.Layer.GetUIContent() as UserControl;
                    // Marks are submitted only when the view's DataContext is an IBook, with its
                    // current page and the screen size divided by the DPI size.
                    if (view != null && view.DataContext is IBook)
                    {
                        var vm = view.DataContext as IBook;
                        BusinessFactory.GetInstance().GeTeachService().SubmitMarks(TeacherCenterBootstrapper.TeacherContext.CurrentCourseware.preparelogId,
                            strPath,
                            vm.CurrentPageNum,
                            resolution.Height / sysdpisize, resolution.Width / sysdpisize //这里发现  item.Layer.ClientHeight 可能出现0，  使用resolution.Height 全屏高度
                            );
                    }
                }
            }
        }

        /// <summary>
        /// 课件批注是否有改动
        /// </summary>
        /// <returns></returns>
        public bool IsCoursewareMarkChanged()
        {
            // Reports the change flag of the first courseware book found; false when there is
            // none.
            var books = GetLayersByType(LayerType.Courseware, true);
            if (books == null || books.Values.Count == 0)
            {
                return false;
            }
            foreach (var item in books.Values)
            {
                if (IsCoursewareBook(item))
                {
                    return item.IsStrokeChanged;
                }
            }
            return false;
        }
        /// <summary>
        /// 获取下课优先级
        /// </summary>
        public JobsPriority FinishClassPriority
        {
            // Always Higher; the setter discards its value.
            get
            {
                return JobsPriority.Higher;
            }
            set
            {

            }
        }
        /// <summary>
        /// 结束班级
        /// </summary>
        public bool PartFinishClass(IContext context, out string errorMessage)
        {
            // Clears both layer sets, removes this part from process control and always reports
            // success with an empty message.
            ClearAllLayer();
            errorMessage = string.Empty;
            SystemProcessControl.RemovePart(this);
            return true;
        }
    }
}
