/*
 * Delegate type whose handlers take a single ClockSettingsMode argument.
 */
using RalmeNix.TeacherCenter.Models;

namespace RalmeNix.TeacherCenter.View.ToolImpls
{
    public delegate void IsSettingsChangedHandler(ClockSettingsMode clockSettings);
}
