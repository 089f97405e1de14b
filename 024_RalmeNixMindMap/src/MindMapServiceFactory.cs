using AddinService.Interface.MindMap;
using RalmeNix.MindMap.Service;
using RalmeNix.Core.Interface.Addin;

namespace RalmeNix.MindMap
{
    /// <summary>
    /// Each call to GetMindMapService builds a new service, so callers never share one engine
    /// wrapper or its state.
    /// </summary>
    class MindMapServiceFactory : IMindMapServiceFactory
    {
        public AddinService.Interface.MindMap.Service.IMindMapService GetMindMapService()
        {
            return new MindMapService();
        }
    }
}
