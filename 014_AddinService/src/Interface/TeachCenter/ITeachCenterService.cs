/*
 * Declares the teach-center service contract. It exposes two WPF grids and a settable window
 * handle. Media can be loaded from a resource object, a metadata type or a ready-made control. It
 * also offers simulated loading, showing, hiding and stopping audio, and opening a task either
 * from a task-list record with a child index or by task id.
 */
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventHandler.Resource;
using AddinService.Model.ResourcePlayer;
using RalmeNix.Core.Interface.Addin;
using System;
using System.Windows.Controls;

namespace AddinService.Interface.TeachCenter
{
    public interface ITeachCenterService:IServiceFactoryBase
    {
        Grid ContentGrid { get; }

        Grid MainGrid { get; }

         IntPtr HandlerPtr { get; set; }
        /// <summary>
        /// With its defaults, a bare LoadMedia(resource) call means Browse display, no reserve
        /// object, ResourceJoint.All and ResourceLevel.Normal.
        /// </summary>
        void LoadMedia(object resource, ResourceShowType showType = ResourceShowType.Browse, object reserve = null,
            ResourceJoint joint = ResourceJoint.All, ResourceLevel level = ResourceLevel.Normal);

        void LoadMedia(ResourceMetaType resourceMetaType, object reserve, ResourceJoint joint = ResourceJoint.All,
                       ResourceLevel level = ResourceLevel.Normal);

        void LoadMedia(UserControl userControl, object reserve, ResourceJoint joint = ResourceJoint.All, string title=null,
            ResourceLevel level = ResourceLevel.Normal);

        /// <summary>
        /// There are two forms: this one takes an optional callback plus its argument, and the
        /// other returns an ILoadProcess to the caller.
        /// </summary>
        void FakeLoading(Action<object> loadCompleteAction = null, object actionObject = null, string strToolTip="");
        ILoadProcess FakeLoading(string strToolTip = "");

        void LoadJustFile(object resource, ResourceShowType showType = ResourceShowType.Browse, object reserve = null,
            ResourceJoint joint = ResourceJoint.All, ResourceLevel level = ResourceLevel.Normal);

        void SetMarkHOffset(double hOffset);
        
        /// <summary>
        /// This is a settable delegate property, not an event, so assigning it replaces any handler
        /// set before.
        /// </summary>
        ResourceCompletedEventHandler ResourcePrepareComplete { get; set; }

        void Hide();

        void Show();
        void StopAudio();

        ILayerManagerService LayerManagerService { get; }
        bool IsOnDeskTeach { get; }
        bool IsPadSync { get; }
        void LoadTask(RalmeNix.JsonModel.Task.QueryTaskList.Task teachTaskInfo, int childIndex);
        void LoadTask(string taskId);
    }
}
