/*
 * Holds two namespaces in one file: the factory and the service it returns, which supplies a view
 * as a UserControl.
 */
using System.Windows.Controls;

namespace AddinService.Interface.Other
{
    public interface IOtherServiceFactory : RalmeNix.Core.Interface.Addin.IServiceFactoryBase
    {
        Service.IOtherService GetOtherService();
    }
}
namespace AddinService.Interface.Other.Service
{
    public interface IOtherService
    {
        UserControl GetOtherView();
    }
}
