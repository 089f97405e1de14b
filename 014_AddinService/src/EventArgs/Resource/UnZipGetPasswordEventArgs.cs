/*
 * Password lookup result for a zip: the password text and a success flag, plus the inherited
 * ErrorInfo.
 */
using System;

namespace AddinService.EventArgs.Resource
{
    public class UnZipGetPasswordEventArgs:ResourceEventArgsBase
    {
        public string ZipPassword { get; set; }

        public bool IsSuccess { get; set; }
    }
}
