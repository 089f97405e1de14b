/*
 * Starts the projection service for a Normal, Multimedia class and stops it at class end. Before
 * starting, it picks ports with SocketUtils and hands them to the service through SetPort.
 * StartClass runs only after the ports are set. Finishing calls FinishClass in every model, and
 * both steps report success.
 */
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.Context;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.Utils;

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    class ProjectPart : PartBase, IStartTeachingPart, IFinishClassPart
    {
        #region "StartTeaching"
        public AddinService.Enum.JobsPriority StartTeachingPriority
        {
            get { return AddinService.Enum.JobsPriority.Normal; }
            set { }
        }

        public bool PartStartTeaching(StartTeachingEventArgs args, out AddinService.Model.Runtime.RuntimeErrorInfo error)
        {
            error = new AddinService.Model.Runtime.RuntimeErrorInfo();
            if (args.Context.TeachModel == AddinService.Enum.TeachModel.Normal && args.Context.SystemModel == AddinService.Enum.SystemModels.Multimedia)
            {
                //开启投影服务
                int vncPort = SocketUtils.GetFirstAvailablePort(9101);
                if (vncPort < 9101)
                {
                    vncPort = 9101;
                }
                int grapcapturePort = SocketUtils.GetFirstAvailablePort1(9100);
                if (grapcapturePort > 9100)
                {
                    grapcapturePort = 9100;
                }
                // SetPort must come before StartClass so the service starts on the chosen ports.
                ProjectionFactory.GetProjectionService().SetPort(vncPort, grapcapturePort);
                ProjectionFactory.GetProjectionService().StartClass();
            }
            return true;
        }      
        #endregion
        public AddinService.Enum.JobsPriority FinishClassPriority
        {
            get { return AddinService.Enum.JobsPriority.Normal; }
            set { }
        }

        public bool PartFinishClass(IContext context, out string errorMessage)
        {
            //停止投影服务
            ProjectionFactory.GetProjectionService().FinishClass();
            errorMessage = string.Empty;
            return true;
        }
    }
}
