using AddinService.Interface.Courseware;
using AddinService.Interface.Courseware.Service;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.Courseware.Service;

namespace RalmeNix.Courseware
{
    class CourcewareServiceFactory : ICourcewareServiceFactory
    {
        /// <summary>
        /// Static, so every factory instance shares the one courseware service created on first
        /// request.
        /// </summary>
        private static CourcewareService _courcewareService;
        public ICourcewareService GetCourcewareService()
        {
            return _courcewareService ?? (_courcewareService = new CourcewareService());
        }

        public IBookService GetBookService()
        {
            // A new book service is returned on each call; nothing is cached.
            return new BookService();
        }
    }
}
