/*
 * Decides whether a resource can be pushed. It reads the extension and byte size from a bound
 * value array, passes them to the push resource service, and returns that service's PushSupport
 * result unchanged.
 */
using System.Windows;
using RalmeNix.BusinessCommon;

namespace RalmeNix.ResourceCenter.Converter
{
    static class PushConverter
    {
        public static AddinService.Enum.Business.PushSupport IsPushSupport(object[] values)
        {
            //检查参数是否符合条件
            if (values == null || values.Length < 2)
            {
                return AddinService.Enum.Business.PushSupport.FormatNotSupport;
            }

            if (values[0] == null || values[0] == DependencyProperty.UnsetValue ||
                values[1] == null || values[1] == DependencyProperty.UnsetValue)
            {
                return AddinService.Enum.Business.PushSupport.FormatNotSupport;
            }

            var extension = values[0].ToString();
            var size = 0L;
            // A size that does not parse becomes 0 and is still sent to the service.
            long.TryParse(values[1].ToString(), out size);

            return BusinessFactory.GetInstance().GetPushResourceService().IsPadSupportFormat(extension, size);
        }
    }
}
