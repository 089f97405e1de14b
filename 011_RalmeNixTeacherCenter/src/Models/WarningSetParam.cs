/*
 * Carries a toolbar button and a warning flag as an IParameter payload.
 */
using AddinService.Enum.Business;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.TeacherCenter.Models
{
    public class WarningSetParam : IParameter
    {
        public ToolBarButtons ToolBarButton { get; set; }

        public bool IsWarning { get; set; }
    }
}
