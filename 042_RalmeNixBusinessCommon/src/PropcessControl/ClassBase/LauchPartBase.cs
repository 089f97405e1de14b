/*
 * Registers each instance with LauchProcessControl on construction and unregisters it from the
 * finalizer, which runs only when the garbage collector collects the object.
 */
using RalmeNix.BusinessCommon.PropcessControl;

namespace RalmeNix.BusinessCommon.PropcessControl.ClassBase
{
    public class LauchPartBase
    {
        public LauchPartBase()
        {
            LauchProcessControl.AddPart(this);
        }
        ~LauchPartBase()
        {
            LauchProcessControl.RemovePart(this);
        }
    }

}
