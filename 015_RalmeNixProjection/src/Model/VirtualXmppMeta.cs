/*
 * Pairs a control source, fixed when constructed, with a destination string that can change later.
 */
using RalmeNix.Projection.Enum;

namespace RalmeNix.Projection.Model
{
    public class VirtualXmppMeta
    {
        public VirtualXmppMeta(ControlSourceEnum souce)
        {
            Source = souce;
        }

        public ControlSourceEnum Source { get; private set; }

        public string Destination { get; set; }

    }
}
