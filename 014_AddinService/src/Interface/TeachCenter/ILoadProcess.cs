/*
 * Settable callbacks reporting load progress as a double and completion as a bool.
 */
using System;
namespace AddinService.Interface.TeachCenter
{
    public interface ILoadProcess
    {
        Action<double> LoadProcess { get; set; }
        Action<bool> LoadComplete { get; set; }
    }
}
