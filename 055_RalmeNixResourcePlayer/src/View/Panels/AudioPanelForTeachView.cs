using AddinService.Model.Resource;

namespace RalmeNix.ResourcePlayer.View.Panels
{
    /// <summary>
    /// 授课区的音频面板（MP3、音乐）：与授课资源面板相同，只有音频播放条（普通音频不显示标题和底部条）；
    /// 授课中心把它居中放在工具栏上方的浮动窗里，按它的宽度定位。
    /// </summary>
    public class AudioPanelForTeachView : ResoucePanelForTeachView
    {
        public AudioPanelForTeachView(ResourceInfo resourceInfo, bool isMetaType, bool isJustFile)
            : base(resourceInfo, isMetaType, null, isJustFile)
        {
            // The width of the prepare centre's audio bar (GetResourceWindow).
            Width = 758;
        }
    }
}
