/*
 * Empty event data: the raised event itself is the whole signal.
 */
using System;

namespace AddinService.EventArgs.BusinessCommon.RunTimeProcessPart
{
    public class LoginOutEventArgs:System.EventArgs
    {
    }
}
