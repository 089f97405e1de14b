/*
 * Declares a few small types for the teaching layer: layer and environment enums, a two-counter
 * struct and a parameterless change-notification delegate.
 */
namespace AddinService.Model.TeachLayer
{
    public enum AddinLayer
    {
        Spotlight,
        Curtain,
        Magnify

    }

    /// <summary>
    /// Plain int counters with no rules enforced here.
    /// </summary>
    public struct ButtonStatu
    {
        public int EnableTick;
        public int CheckTick;
    }

    public delegate void ChangedEventHandler();
    public enum Environment
    {
        TeachNormal,
        TeachOnDesk

    }
    /// <summary>
    /// None of these members has an explicit value, so DeskTop is 0 and Water is 16; None is 5, not
    /// 0, which makes default(LayerType) DeskTop.
    /// </summary>
    public enum LayerType
    {
        DeskTop,              // 桌面状态
        DefaultNormal,        // 正常状态
        Book,
        Courseware,
        Hot,                  // 白板工具栏
        None,
        Blank,
        HeaderLayer,
        Layer,
        LayerMainLayerList,
        MainLayer,
        Point,
        Ppt,
        PrepareBuffer,
        ScreenShot,
        Stroke,
        Water,
    };
}
