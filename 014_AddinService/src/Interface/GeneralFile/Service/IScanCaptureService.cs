/*
 * Declares scan capture: a check, opening and closing video on window handles, and taking a
 * picture to a file or to memory.
 */
using System;
using System.Windows.Media.Imaging;

namespace AddinService.Interface.GeneralFile.Service
{
    public interface IScanCaptureService
    {
        bool Check();
        int OpenVideo(IntPtr pHwnd, IntPtr pMsgHwnd);
        int CloseVideo();
        /// <summary>
        /// m_Percen defaults to 100.
        /// </summary>
        int GetPicture(string sPath, int m_Percen = 100);
        BitmapImage GetPictureMem();
    }
}
