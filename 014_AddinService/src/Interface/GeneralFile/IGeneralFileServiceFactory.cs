/*
 * Factory exposing the handwriting check service through a method and the scan capture service
 * through a property.
 */
using AddinService.Interface.GeneralFile.Service;
using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.GeneralFile
{
    public interface IGeneralFileServiceFactory : IServiceFactoryBase
    {
        IHandWriteCheckService GetHandWriteCheck();
        /// <summary>
        /// A property, unlike GetHandWriteCheck, which is a method.
        /// </summary>
        IScanCaptureService ScanCaptureService { get; }
    }
}
