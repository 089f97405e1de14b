/*
 * Declares media inspection and conversion to a standard format. The long conversion overload
 * takes a native context handle from GetIntPtrConvertContext and a progress callback.
 * StopIntPtrConvert and FreeConvertIntPtrContext accept that same handle.
 */
using System;
using AddinService.EventHandler.BusinessFramework;
using AddinService.Model.BusinessFramework;

namespace AddinService.Interface.BusinessFramework
{
    public interface IMediaConverterService
    {
        /// <summary>
        /// Returns an int status and hands back the details through the out parameter.
        /// </summary>
        int GetMediaDetail(string path, out MediaDetailInfo mediaDetail);
        bool ConverMediaToStandard(string sourcePath, string destinationPath);
        bool ConverMediaToStandard(string sourcePath, string destinationPath, string countDuration,
            IntPtr pConvertContext, MediaConvertCallBackHandler convertProgressCallback);
        IntPtr GetIntPtrConvertContext();
        bool StopIntPtrConvert(IntPtr pContext);
        void FreeConvertIntPtrContext(IntPtr pContext);
    }
}
