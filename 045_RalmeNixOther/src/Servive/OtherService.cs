using AddinService.Interface.Other.Service;
using System.Windows.Controls;

namespace RalmeNix.Other.Servive
{
  public partial class OtherService : IOtherService
  {
  }
}
