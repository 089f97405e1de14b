/*
 * Holds a duration's name, type, and start and end times as plain strings.
 */
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.TeachPlanIn.ViewModel
{
    public class TeachDuration:ModelBase
    {

        public string DurationName { get; set; }

        public string DurationType { get; set; }
        /// <summary>
        /// Times stay unparsed text; nothing here checks their format or order.
        /// </summary>
        public string StartTime { get; set; }

        public string EndTime { get; set; }
    }
}
