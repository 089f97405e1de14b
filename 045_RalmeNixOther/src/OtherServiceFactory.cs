/*
 * Hands out the Other service, creating it on the first request and returning that same instance
 * on later requests.
 */
using RalmeNix.Core.Interface.Addin;
using RalmeNix.Other.Servive;

namespace RalmeNix.Other
{
  class OtherServiceFactory : AddinService.Interface.Other.IOtherServiceFactory, IServiceFactoryBase
  {
    /// <summary>
    /// Static, so every factory instance shares one service.
    /// </summary>
    private static OtherService _otherService = null;
    public AddinService.Interface.Other.Service.IOtherService GetOtherService()
    {
      if (_otherService == null)
        _otherService = new OtherService();
      return _otherService;
    }
  }
}
