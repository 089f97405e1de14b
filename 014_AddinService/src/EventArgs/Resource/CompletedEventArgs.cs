/*
 * Outcome of a resource operation. Nothing ties the fields together, so IsSuccess may be false
 * while both error fields are null.
 */
using AddinService.Model.Resource;
using System;

namespace AddinService.EventArgs.Resource
{
    public class CompletedEventArgs:System.EventArgs
    {

        public bool IsSuccess { get; set; }

        public string ErrorMessage { get; set; }

        public Exception ExceptionInfo { get; set; }

        public ResourceInfo ResourceInfo { get; set; }

    }
}
