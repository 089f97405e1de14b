/*
 * Two-state flag whose zero default reads as Progress, and whose one means Compelete.
 */
using System;

namespace RalmeNix.TeachPlanIn.Utils
{
    public enum StateEnum
    {
        Progress = 0,
        Compelete =1,
    }
}
