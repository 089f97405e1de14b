/*
 * Wraps native FLSDK.dll capture functions for a single device id, CapId. Check treats a video
 * status of 1 or 2 as ready; otherwise it probes by initializing and, on success, uninitializing
 * at once. OpenVideo must come before any capture: it initializes the library, starts video into
 * the given window handles and enables auto-cut. CloseVideo stops and uninitializes, and
 * GetPicture saves a frame to a file path. GetPictureMem copies a frame into memory and decodes it
 * as a BitmapImage.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using AddinService.Interface.GeneralFile.Service;

namespace RalmeNix.GeneralFile.Service
{
    public class ScanCaptureService : IScanCaptureService
    {
        private static readonly int CapId = 1; //题外默认参数
        /// <summary>
        /// The InitDll return value that counts as success.
        /// </summary>
        private static readonly int InitOk = 1;
        private static readonly int AutoCut = 1; //false 打开开关，为1（题外会调用取景框），关闭开关，为0

        [DllImport("FLSDK.dll")]
        private static extern int InitDll(int nCapId);

        [DllImport("FLSDK.dll")]
        private static extern int UnInitDll(int nCapId);

        [DllImport("FLSDK.dll")]
        private static extern int GetLibInfo(char[] sInfo);

        [DllImport("FLSDK.dll")]
        private static extern int GetLastErrInfo(char[] sErrInfo);

        [DllImport("FLSDK.dll")]
        private static extern int ShowErrorBox(int nShow);

        [DllImport("FLSDK.dll")]
        private static extern int GetPicture(int nCapId, char[] sPath, int m_Percen);

        [DllImport("FLSDK.dll")]
        private static extern int BeginVideo(int nCapId, IntPtr pHwnd, IntPtr pMsgHwnd);

        [DllImport("FLSDK.dll")]
        private static extern int PauseVideo(int nCapId);

        [DllImport("FLSDK.dll")]
        private static extern int StopVideo(int nCapId);

        [DllImport("FLSDK.dll")]
        private static extern int GetVideoStatus(int nCapId);

        [DllImport("FLSDK.dll")]
        private static extern int SetVideo2(int nCapId);

        [DllImport("FLSDK.dll")]
        private static extern int SetVideo1(int nCapId);

        [DllImport("FLSDK.dll")]
        private static extern int SetTurn(int nCapId, int Turn);

        [DllImport("FLSDK.dll")]
        private static extern int SetPosi(int nCapId, int left, int top, int width, int hight);

        [DllImport("FLSDK.dll")]
        private static extern int SetPrest(int nCapId, int left, int top, int right, int bottom);

        [DllImport("FLSDK.dll")]
        private static extern int SetVFormat(int nCapId, int nw, int nh);

        [DllImport("FLSDK.dll")]
        private static extern int SetImageRote(int nCapId, int nRote);

        [DllImport("FLSDK.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern int GetPictureMem(int nCapId, byte[] sData, ref int nDataLen);

        [DllImport("FLSDK.dll")]
        private static extern void SetAutoCut(int nCapId, int bAutoCut);

        [DllImport("FLSDK.dll")]
        private static extern int GetAutoCut(int nCapId);

        [DllImport("FLSDK.dll")]
        private static extern int RotateCut(char[] sFile);

        #region IScanCaptureService 成员

        public bool Check()
        {
            bool bRead;
            // Status 1 or 2 counts as already running. Any other status leads to a trial
            // initialization that is released straight away, so Check leaves an idle device
            // uninitialized.
            int nRead = GetVideoStatus(CapId);
            if (nRead == 1 || nRead == 2)
                bRead = true;
            else
            {
                bRead = (InitDll(CapId) == InitOk);
                if (bRead)
                {
                    UnInitDll(CapId);
                }
            }
            return bRead;
        }

        public int OpenVideo(IntPtr pHwnd, IntPtr pMsgHwnd)
        {
            if (InitDll(CapId) == InitOk)
            {
                // The results of BeginVideo and SetAutoCut are ignored, so a return value of 1
                // means only that InitDll succeeded.
                BeginVideo(CapId, pHwnd, pMsgHwnd);
                SetAutoCut(CapId, AutoCut);
                return 1;
            }
            return 0;
        }

        public int CloseVideo()
        {
            // Always returns 1, whatever the native calls report.
            StopVideo(CapId);
            UnInitDll(CapId);
            return 1;
        }

        public int GetPicture(string sPath, int m_Percen = 100)
        {
            // The trailing '\0' ends the string for the native side. Example: "C:\a.jpg" becomes 9
            // characters, the last one '\0'. The percentage defaults to 100.
            return GetPicture(CapId, (sPath + "\0").ToCharArray(), m_Percen);
        }

        public BitmapImage GetPictureMem()
        {
            // Fixed buffer of 23,193,856 bytes, allocated on each call. The native call receives
            // nMemLen by reference, and its return value is ignored.
            int nMemLen = 23193856;
            var buff = new byte[nMemLen];
            GetPictureMem(CapId, buff, ref nMemLen);
            var ms = new MemoryStream(buff);
            // StreamSource is set between BeginInit and EndInit, and the stream stays open because the
            // bitmap refers to it.
            var bitmap = new BitmapImage();
            // StreamSource has to be set between BeginInit and EndInit. The MemoryStream is not
            // disposed here, so it remains the bitmap's source.
            bitmap.BeginInit();
            bitmap.StreamSource = ms;
            bitmap.EndInit();
            return bitmap;
        }
        #endregion
        /// <summary>
        /// The finalizer runs on the finalizer thread whenever an instance is collected. Because
        /// CapId is static, it stops and uninitializes the same device id that every other instance
        /// uses.
        /// </summary>
        ~ScanCaptureService()
        {
            CloseVideo();
        }
    }
}
