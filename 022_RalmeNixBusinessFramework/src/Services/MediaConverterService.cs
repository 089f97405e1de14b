/*
 * Wraps native media-converter calls from MediaConverterDllImportUtils. It reads media info as
 * UTF-8 JSON into MediaDetailInfo, converts files to standard MP4, and creates, stops and frees
 * native conversion contexts held as IntPtr. A caller gets a context from GetIntPtrConvertContext,
 * passes it to a conversion, can cancel that conversion with StopIntPtrConvert, and releases the
 * context with FreeConvertIntPtrContext. Both StopIntPtrConvert and FreeConvertIntPtrContext treat
 * a zero pointer as no context.
 */
using AddinService.EventHandler.BusinessFramework;
using AddinService.Interface.BusinessFramework;
using AddinService.Model.BusinessFramework;
using RalmeNix.BusinessFramework.Core;
using RalmeNix.BusinessFramework.Utils;
using MelroRex.LaunchUtils;
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace RalmeNix.BusinessFramework.Services
{
    class MediaConverterService : IMediaConverterService
    {
        /// <summary>
        /// Copies exactly len bytes from native memory and decodes them as UTF-8. It does not free
        /// that memory. A zero pointer throws, which GetMediaDetail catches.
        /// </summary>
        string IntPtrToString(IntPtr pStr, int len)
        {
            if (IntPtr.Zero == pStr)
            {
                throw new ArgumentNullException("pStr is zero");
            }
            byte[] bytes = new byte[len];
            Marshal.Copy(pStr, bytes, 0, len);
            return Encoding.UTF8.GetString(bytes);
        }

        public int GetMediaDetail(string path, out MediaDetailInfo mediaDetail)
        {
            var info = IntPtr.Zero;
            var len = 0;
            // The native return code is passed back unchanged whether or not the JSON parses.
            // mediaDetail is null when decoding throws, and may also be null when the JSON yields
            // no object.
            var ret = MediaConverterDllImportUtils.GetMediaInfo(path, out info, out len);
            try
            {
                string str = IntPtrToString(info, len);
                mediaDetail = JsonConvertUtils.JsonToObject<MediaDetailInfo>(str);
                if (mediaDetail == null)
                {
                    Log.Write(Log.LogType.Info, "获取不到媒体格式信息", str, "");
                }
            }
            catch (Exception ex)
            {
                mediaDetail = null;
                Log.Write(Log.LogType.Info, "GetMediaDetail", ex.Message, "");
            }
            return ret;
        }

        public bool ConverMediaToStandard(string sourcePath, string destinationPath)
        {
            // Only a native result of 1 counts as success.
            return MediaConverterDllImportUtils.ConvertMp4ToStandard(sourcePath, destinationPath) == 1;
        }

        public bool ConverMediaToStandard(string sourcePath, string destinationPath, string countDuration, IntPtr pConvertContext, MediaConvertCallBackHandler convertProgressCallback)
        {
            // The destination's directory is created first if it does not exist.
            var dir= new System.IO.DirectoryInfo(FileUtils.GetFilePath(destinationPath));
            if (!dir.Exists) {
                dir.Create();
            }
            Log.Write(Log.LogType.FileLog, "####ConverMediaToStandard:"+DateTime.Now.ToString("O"), "","");
            // ffmpeg.exe -vcodec libx264 -i movie_1.flv -r 24 -ac 2 -b 300000 -pix_fmt yuv420p -threads 3 -metadata:s:v:0 rotate=0 movie_1.mp4
           string moreParm = " -vcodec libx264 -r 24 -ac 2 -b 300000 -pix_fmt yuv420p -threads 3 -metadata:s:v:0 rotate=0";

          var i = MediaConverterDllImportUtils.ConvertFile2StandardMp4(sourcePath, destinationPath, countDuration, pConvertContext, convertProgressCallback, IntPtr.Zero, moreParm);
          // A result of -9 or -99 triggers exactly one retry. The current thread blocks for up to
          // 500 ms, then the conversion runs again with a freshly created context, which is freed
          // in the finally block whatever the outcome. The caller's original context is not freed
          // here.
          if (i == -9|| i==-99)
          {
              Log.Write(Log.LogType.FileLog, "####ConverMediaToStandard re:" + DateTime.Now.ToString("O")+",ret:"+i,"","");
              Thread.CurrentThread.Join(500);
              pConvertContext = GetIntPtrConvertContext();
              try
              {
                  i = MediaConverterDllImportUtils.ConvertFile2StandardMp4(sourcePath, destinationPath, countDuration, pConvertContext, convertProgressCallback, IntPtr.Zero, moreParm);
              }
              finally
              {
                  FreeConvertIntPtrContext(pConvertContext);
              }
              return i == 1;
          }
          else {
              Log.Write(Log.LogType.FileLog, "####ConverMediaToStandard:" + DateTime.Now.ToString("O") + ",ret:" + i, "", "");
          }

          // Any result other than 1, including all negative codes, is reported as false.
          return i == 1;
        }

        public bool StopIntPtrConvert(IntPtr pContext)
        {
            // A zero context means nothing is running, so it counts as stopped.
            if (pContext == IntPtr.Zero)
            {
                return true;
            }
            return MediaConverterDllImportUtils.StopConvert(pContext) == 1;
        }

        public IntPtr GetIntPtrConvertContext()
        {
            return MediaConverterDllImportUtils.GetConvertContext();
        }

        public void FreeConvertIntPtrContext(IntPtr pContext)
        {
            if (pContext == IntPtr.Zero)
            {
                return;
            }
            MediaConverterDllImportUtils.FreeConvertContext(pContext);
        }
    }
}
