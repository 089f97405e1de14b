/*
 * Connects script calls from an embedded EPUB reader page to the desktop host. Each JSHtmlCallBack
 * is bound to one Epub3PrepareLogView and reads that view's browser for the current URL and zoom
 * level, and uses it to host players. exePlugPlayer parses the resource type and JSON payload and
 * rewrites file paths against the reader's URL with GetRemoteFilePath. It then opens the resource
 * through the core player factory, either as a dialog or as a control embedded in the page. The
 * remaining members log text, report fixed reader values and ask the page to delete a note.
 */
using System;
using System.Windows;
using RalmeNix.Courseware.Model;
using MelroRex.LaunchUtils;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Panel;
using WpfWebControl.jscallback;
using WpfWebControl.model;

namespace RalmeNix.Courseware.View
{
    public class JSHtmlCallBack : JsHtmlCallBackBase
    {
        /// <summary>
        /// Set by the constructor and cleared by Dispose; pupToolbar skips its script call while
        /// this is null.
        /// </summary>
        private Epub3PrepareLogView _view;
        
        public JSHtmlCallBack(Epub3PrepareLogView epub3PrepareLogView)
        {
            _view = epub3PrepareLogView;
        }

        /// <summary>
        /// Takes the browser's URL, reads its filePath query value, and replaces every occurrence
        /// of that value's file name in the URL with path. For example, if the URL ends in
        /// ?filePath=book/a.epub and the name is a.epub, then path media/x.mp3 gives
        /// ?filePath=book/media/x.mp3. An empty URL or a missing filePath returns the URL
        /// unchanged.
        /// </summary>
        private string GetRemoteFilePath(string path)
        {
            string Url = _view.webBrowser.Url;
            if(!string.IsNullOrEmpty(Url))
            {
                string filePath = UriHelper.GetQueryString(Url)["filePath"];
                if (!string.IsNullOrEmpty(filePath))
                {
                    string fileName = FileUtils.GetFileName(filePath);
                    Url = Url.Replace(fileName, path);
                }
            }
            return Url;
        }

        /// <summary>
        /// 点击放打开插件 状态（播放状态、关闭状态 打开状态）
        /// </summary>
        /// <param name="type">放大打开类型</param>
        /// <param name="jsonStr">传入的参数（附属属性）</param>
        public void exePlugPlayer(string type, string jsonStr)
        {
            #region 参数数据
            // Enum.Parse throws when type is neither a member name nor a number of
            // EpubResourceType, so in that case nothing is shown.
            EpubResourceType currentType =(EpubResourceType) Enum.Parse(typeof(EpubResourceType), type);
            exePlugPlayerJson plug = JsonConvertUtils.JsonToObject<exePlugPlayerJson>(jsonStr);
            #endregion

            // Every player is created and shown inside DispatcherUtils.Invoke; only the parsing
            // above runs on the calling thread.
            DispatcherUtils.Invoke(() =>
            {
                switch (currentType)
                {
                    case EpubResourceType.player2:
                        #region 播放音频

                        plug.type = currentType;
                        if (plug.filePath != null)
                        {
                            // Audio payloads may list several files separated by ';'. Each
                            // non-empty entry is rewritten, the entries are rejoined and the final
                            // separator is trimmed, so "a;;b" becomes "A;B". When filePath is
                            // null, no player opens.
                            string[] item = plug.filePath.Split(';');
                            string itemNewStr = "";
                            foreach (string o in item)
                            {
                                if (!string.IsNullOrEmpty(o))
                                    itemNewStr += GetRemoteFilePath(o) + ";";
                            }
                            if (itemNewStr.Length > 0)
                                itemNewStr = itemNewStr.Remove(itemNewStr.Length - 1, 1);
                            plug.filePath = itemNewStr;
                            AddinService.Interface.CoreService.PlayerFactory.GetResourceLoader(plug, ResourceEnvironment.StudyOutside, ResourceShowType.None, null).ShowAsDialog(VisualTreeUtils.GetAncestor<Window>(_view), ResourceJoint.All, ResourceLevel.Tag);
                        }
                        #endregion
                        break;

                    case EpubResourceType.player5:
                    case EpubResourceType.player6:
                        #region 显示视频

                        // Any player already embedded in the page is removed before either branch
                        // opens a new one.
                        _view.webBrowser.RemovePlayer();
                        // With a position, the player is built as a user control in the Courseware
                        // environment and passed to the browser to place there. Without a
                        // position, it opens as a dialog like the other types.
                        if (plug.position != null)
                        {
                            plug.filePath = GetRemoteFilePath(plug.filePath);
                            Window w = System.Windows.Window.GetWindow(_view);
                            IResourcePanelView v = AddinService.Interface.CoreService.PlayerFactory.GetResourceLoader(plug, ResourceEnvironment.Courseware, ResourceShowType.None).ShowAsUserControl(w, ResourceJoint.None, ResourceLevel.Tag);
                            _view.webBrowser.PlayMedia(v,plug.position, currentType);
                        }
                        else
                        {
                            plug.filePath = GetRemoteFilePath(plug.filePath);
                            AddinService.Interface.CoreService.PlayerFactory.GetResourceLoader(plug, ResourceEnvironment.StudyOutside, ResourceShowType.None, null).ShowAsDialog(_view.GetAncestor<Window>(), ResourceJoint.All, ResourceLevel.Tag);
                        }
                        #endregion
                        break;
                    default:
                        #region 弹全屏
                        // Every other type opens its single rewritten file as a dialog over the
                        // view's ancestor window.
                        plug.filePath = GetRemoteFilePath(plug.filePath);
                        AddinService.Interface.CoreService.PlayerFactory.GetResourceLoader(plug, ResourceEnvironment.StudyOutside, ResourceShowType.None, null).ShowAsDialog(_view.GetAncestor<Window>(), ResourceJoint.All, ResourceLevel.Tag);
                        #endregion
                        break;
                }
            });
        }

        public override void saveLog(string logStr)
        {
            Log.Write(Log.LogType.Info, logStr, "","");
        }

        /// <summary>
        /// Fixed values reported to the page script: reader type "2" and window height "0".
        /// </summary>
        public override string getReaderType()
        {
            return "2";
        }

        public override string getViewWindowHeight()
        {
            return "0";
        }

        public override void Dispose()
        {
            // The view is released before the base class disposes its own state.
            _view = null;
            base.Dispose();
        }

        public string getViewWindowZoom()
        {
            return _view.webBrowser.Zoomlevel.ToString();
        }

        /// <summary>
        /// Deserializes the note and calls the page's noteDelete with the note id in double quotes;
        /// plugs is not read. Any exception, including bad JSON, is logged with its stack trace and
        /// does not reach the caller.
        /// </summary>
        public void pupToolbar(string plugs, string jsonStr)
        {
            try
            {
                Note note = JsonConvertUtils.JsonToObject<Note>(jsonStr);
                if (_view != null)
                {
                    //删除对应的笔记会话
                    _view.webBrowser.ExecuteScript("noteDelete(\"" + note.noteid + "\")");
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.StackTrace, "删除epub3笔记时发生错误", "");
            }
        }
      
    }
}
