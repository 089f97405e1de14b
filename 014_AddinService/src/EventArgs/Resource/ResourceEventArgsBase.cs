/*
 * Base event data giving derived resource events a shared ErrorInfo string.
 */
using System;

namespace AddinService.EventArgs.Resource
{
    public class ResourceEventArgsBase : System.EventArgs
    {
        public string ErrorInfo { get; set; }       
    }
}
