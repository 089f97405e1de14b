/*
 * Chooser state: two collapse flags, the selected plan id and a callback invoked with the
 * selection.
 */
using System;
namespace AddinService.Interface.TeachPlan
{


    /// <summary>
    /// “备课包面板中”选择教案的服务
    /// </summary>
    public interface IChooseTeachPlan
    {
        bool IsCollapsed { get; set; }
        bool IsbtnCollapsed { get; set; }
        Action<object> OnTeachPlanSelected { get; set; }
        string TeachingPlanId { get; set; }
    }
}
