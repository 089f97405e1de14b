using AddinService.Interface.Other.Service;
using RalmeNix.Other.View;
using System.Windows.Controls;

namespace RalmeNix.Other.Servive
{
  public partial class OtherService : IOtherService
  {
    /// <summary>
    /// A new other-task view each call; its caller sets the task info and class id before showing it.
    /// </summary>
    public UserControl GetOtherView()
    {
      return new OtherTaskView();
    }
  }
}
