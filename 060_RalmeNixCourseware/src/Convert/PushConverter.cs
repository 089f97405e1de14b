/*
 * Decides from a format and a size whether an item can be pushed to a pad, delegating the decision
 * to the push resource service; fewer than two values, or a null or unset value, gives None.
 */
using System;
using System.Windows;
using AddinService.Enum.Business;
using RalmeNix.BusinessCommon;

namespace RalmeNix.Courseware.Convert
{
    internal static class PushConverter
    {
        public static PushSupport IsPushSupport(object[] values)
        {
            if (values == null || values.Length < 2) return PushSupport.None;
            if (values[0] == null || values[0] == DependencyProperty.UnsetValue || values[1] == null || values[1] == DependencyProperty.UnsetValue) return PushSupport.None;
            string format = values[0].ToString();
            // A size that fails to parse is left at 0 by TryParse, so "abc" is checked as size 0.
            long size; long.TryParse(values[1].ToString(), out size);
            return BusinessFactory.GetInstance().GetPushResourceService().IsPadSupportFormat(format, size);
        }
    }
}
