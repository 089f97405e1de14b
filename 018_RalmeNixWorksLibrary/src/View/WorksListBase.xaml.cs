/*
 * Partial class with an empty constructor; the code shown adds no behavior.
 */
using System.Windows.Controls;

namespace RalmeNix.WorksLibrary.View
{
    /// <summary>
    /// generic.xaml 的交互逻辑
    /// </summary>
    public partial class WorksListBase 
    {
        public WorksListBase()
        {
        }
        
    }
}
