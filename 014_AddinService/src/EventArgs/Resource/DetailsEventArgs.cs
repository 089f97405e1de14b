/*
 * Adds a ResourceInfo and an untyped OtherInfo object to the inherited ErrorInfo text.
 */
using AddinService.Model.Resource;
using System;

namespace AddinService.EventArgs.Resource
{
    public class DetailsEventArgs : ResourceEventArgsBase
    {
        public ResourceInfo ResourceInfo { get; set; }

        public object OtherInfo { get; set; }
    }
}
