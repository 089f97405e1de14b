/*
 * Two-state enum whose zero default value is Unloaded, followed by Loaded.
 */
using System;

namespace RalmeNix.Projection.Enum
{
    public enum ViewLoadedStateEnum
    {
        Unloaded,
        Loaded
    }
}
