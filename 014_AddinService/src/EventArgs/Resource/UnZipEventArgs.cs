/*
 * Unzip event data: the zip file name and target path, plus the inherited ErrorInfo.
 */
using System;

namespace AddinService.EventArgs.Resource
{
    public class UnZipEventArgs:ResourceEventArgsBase
    {
        public string ZipFileName { get; set; }

        public string UnZipPath { get; set; }
    }
}
