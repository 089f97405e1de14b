namespace AddinService.Interface.TeachCenter
{
    /// <summary>
    /// 桌面小工具控件与IWB的交互接口
    /// </summary>
    public interface IDesktopTool
    {
        /// <summary>
        /// 当小工具变化时，通知桌面工具进行折叠
        /// </summary>
        /// <param name="bVisable">true：折叠；false：展开</param>
        void Collapse(bool? bVisable);

        /// <summary>
        /// 从序列或其他处打开此工具后，通知工具展开并处于激活状态
        /// </summary>
        /// <param name="param">额外参数</param>
        void ShowAndActive(object param);
    } 

    /// <summary>
    /// 浮动工具控件与IWB进行交互的接口
    /// </summary>
    public interface IFloatWindow
    {
        /// <summary>
        /// 浮动工具的句柄
        /// </summary>
        System.IntPtr WindowHandle { get; set; }

        /// <summary>
        /// 浮动工具的初始化，该函数会在工具的构造函数中进行调用
        /// </summary>
        void Register();

        /// <summary>
        /// 浮动工具的销毁，该函数会在工具的析构函数中进行调用
        /// </summary>
        void UnRegister();

        /// <summary>
        /// 浮动工具不受层控制的刷新接口
        /// </summary>
        void Refresh(bool bShow);

        /// <summary>
        /// 浮动工具影藏条件阵列
        /// </summary>
        AddinService.Enum.TeachCondition[] HideConditions { get; set; }
    }
}
