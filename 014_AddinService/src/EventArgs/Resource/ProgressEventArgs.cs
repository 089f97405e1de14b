/*
 * Progress data for a resource flow: a percentage, the current stage and an unsigned total step
 * count, none of them range-checked.
 */
using AddinService.Enum.ResourceFlow;
using System;

namespace AddinService.EventArgs.Resource
{
    public class ProgressEventArgs:System.EventArgs
    {
        public int ProgressPercentage { get; set; }

        public ResourceCurrentProcess CurrentProcess { get; set; }

        public uint TotalProcessNum { get; set; }
    }
}
