/*
 * A task player contract with three presentations over a parent window: plain show, modal dialog,
 * or a panel view tied to a layer key.
 */
using System.Windows;
using AddinService.Interface.TeachTask;

namespace AddinService.Interface.TeachTaskPlayer.Service
{
    public interface ITeachTaskPlayerService
    {
        void Show(Window parentWindow);
        void ShowAsDialog(Window parentWindow);
        /// <summary>
        /// 显示任务播放界面，以UserControl形式展示
        /// </summary>
        /// <returns></returns>
        ITeachTaskPanelView ShowAsUserControl(Window parentWindow, string layerKey);
    }
}
