/*
 * Holds a process's name, description text and numeric ID.
 */
namespace RalmeNix.Projection.Model
{
    public class ProcessInfo
    {
        public string ProcessName { get; set; }

        public string ProcessDescribtion { get; set; }

        public int ProcessId { get; set; }
    }
}
