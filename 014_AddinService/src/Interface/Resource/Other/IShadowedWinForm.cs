/*
 * Pairs a call that shadows WinForms content, with a flag saying whether capture is needed, and a
 * call that undoes it.
 */
namespace AddinService.Interface.Resource.Other
{
    /// <summary>
    ///     资源中可能包含有WinForm控件,其WinForm控件不被WPF窗口遮挡
    ///     此功能目前由框架在资源类型DLL开发语言为wpf保障,但在
    ///     黑板状态容器窗口仍是winform.
    /// </summary>
    public interface IShadowedWinForm
    {
        void ShadowedWinForm(bool needCapture);
        void UnShadowedWinForm();
    }
}
