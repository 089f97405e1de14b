/*
 * Class-time teach task player that supports only embedded display. Show and ShowAsDialog do
 * nothing, and ShowAsUserControl returns a new TeachTaskPanelForTeachView built from the stored
 * task, class id and child index.
 */
using AddinService.Interface.TeachTask;
using RalmeNix.TeachTaskPlayer.View.Panel;
using AddinService.Interface.TeachTaskPlayer.Service;
using System.Windows;
using AddinService.Model.TeachTask;

namespace RalmeNix.TeachTaskPlayer.Service
{
    /// <summary>
    /// 上课播放服务
    /// </summary>
    internal class TeachTaskPlayerTeachService : ITeachTaskPlayerService
    {
        private readonly TeachTaskInfo _teachTaskInfo;
        private readonly int _childIndex;
        private readonly string _classId;
        /// <summary>
        /// 上课播放服务
        /// </summary>
        /// <param name="teachTaskInfo"></param>
        public TeachTaskPlayerTeachService(TeachTaskInfo teachTaskInfo, string classId, int childIndex)
        {
            this._teachTaskInfo = teachTaskInfo;
            this._childIndex = childIndex;
            _classId = classId;
        }

        /// <summary>
        /// Calling this opens no window.
        /// </summary>
        public void Show(Window parentWindow)
        {
            
        }

        /// <summary>
        /// Calling this opens no dialog either.
        /// </summary>
        public void ShowAsDialog(Window parentWindow)
        {
           
        }

        public ITeachTaskPanelView ShowAsUserControl(Window parentWindow, string layerKey)
        {
            // Each call creates a new view, using the given layer key.
            return new TeachTaskPanelForTeachView(_teachTaskInfo, _classId, _childIndex, layerKey);
        }
    }
}
