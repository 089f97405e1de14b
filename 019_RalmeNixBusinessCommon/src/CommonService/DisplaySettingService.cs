/*
 * Keeps RDGameServer.ini and the primary screen's resolution in line with a VNC setting, through
 * one shared instance; the file sits under Commom\RemoteDesk in the base directory.
 * ChangeScreenDisplay stores the current primary-screen size before switching to the VNC size.
 * RecoverScreenDisplay later switches back to that stored size, so the two must run in that order.
 * EnumDisplay lists the distinct resolutions the display reports.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AddinService.Interface.BusinessCommon;
using AddinService.Message;
using AddinService.Model.BusinessFramework;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.System.getVncInfo;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils.DllImportUtils;
using RalmeNix.Core;

namespace RalmeNix.BusinessCommon.CommonService
{
    class DisplaySettingService : IDisplaySettingService
    {
        private static DisplaySettingService _instance;
        public static DisplaySettingService GetInstance()
        {
            return _instance ?? (_instance = new DisplaySettingService());
        }
        private DisplaySettingService()
        {
        }
        public void WriteVncToIni(ObjVNC vnc)
        {
            if (vnc == null)
                return;

            string strGameServerIni = AppDomain.CurrentDomain.BaseDirectory + "Commom\\RemoteDesk\\RDGameServer.ini";//操作文件路径   
            if (!System.IO.File.Exists(strGameServerIni))
            {
                throw new Exception(LanguageFactory.LanguageKeys.GlobalLanguage_CanNotFindConfigurationFile + strGameServerIni);
            }
            // Width and height go to both the encode and screen sections, so the stream size
            // written here always equals the screen size written here.
            IniUtils.Write(strGameServerIni, "TotalInfo", "port", vnc.port.ToString());
            IniUtils.Write(strGameServerIni, "EncodeInfo", "encodeW", vnc.width.ToString());
            IniUtils.Write(strGameServerIni, "EncodeInfo", "encodeH", vnc.height.ToString());
            IniUtils.Write(strGameServerIni, "ScreenInfo", "screenW", vnc.width.ToString());
            IniUtils.Write(strGameServerIni, "ScreenInfo", "screenH", vnc.height.ToString());
        }

        public string ReadRDGameServerIni()
        {
            string strGameServerIni = AppDomain.CurrentDomain.BaseDirectory + "Commom\\RemoteDesk\\RDGameServer.ini";//操作文件路径

            // Joins the two raw INI values, so width 1920 and height 1080 give "1920 x 1080".
            string w = IniUtils.Read(strGameServerIni, "ScreenInfo", "screenW");
            string h = IniUtils.Read(strGameServerIni, "ScreenInfo", "screenH");
            return w + " x " + h;
        }

        /// <summary>
        /// 设置当前显示器
        /// </summary>
        /// <param name="vncInfo"></param>
        internal void ChangeScreenDisplay(ObjVNC vncInfo)
        {
            // The size is captured even when vncInfo is null, and it is what RecoverScreenDisplay
            // later restores.
            _srcWidth = Screen.PrimaryScreen.Bounds.Width;
            _srcHeight = Screen.PrimaryScreen.Bounds.Height;
            if (vncInfo != null)
            {
                if (_srcWidth != vncInfo.width || _srcHeight != vncInfo.height)
                {
                    ChangeRes(vncInfo.width, vncInfo.height);
                }
            }
        }

        /// <summary>
        /// 还原显示器
        /// </summary>
        internal void RecoverScreenDisplay()
        {
            int dstWidth = Screen.PrimaryScreen.Bounds.Width;
            int dstHeight = Screen.PrimaryScreen.Bounds.Height;
            // If ChangeScreenDisplay never ran, the stored size is 0 x 0, so this branch still
            // sends the notification but ChangeRes then returns without changing anything.
            if (_srcWidth != dstWidth || _srcHeight != dstHeight)
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemProcessMsg.MSG_FINISHCLASS_START___);
                ChangeRes(_srcWidth, _srcHeight);
            }
        }

        /// <summary>
        /// 改变分辨率
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        private void ChangeRes(int w, int h)
        {
            if (w <= 0 || h <= 0) return;
            User32ImportUtils.DEVMODE dm = new User32ImportUtils.DEVMODE();
            // dmSize must hold the structure's marshalled size for the Windows call to accept the
            // DEVMODE; dmFields marks which members the call should apply.
            dm.dmSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(typeof(User32ImportUtils.DEVMODE));
            dm.dmPelsWidth = w;
            dm.dmPelsHeight = h;
            dm.dmFields = 0x80000 | 0x100000;
            User32ImportUtils.ChangeDisplaySettings(ref dm, 1);
        }
        private int _srcWidth;
        private int _srcHeight;

        public IEnumerable<ScreenDisplayModel> EnumDisplay()
        {
            User32ImportUtils.DEVMODE1 dm = new User32ImportUtils.DEVMODE1();
            int i = 0;
            List<ScreenDisplayModel> resultStrList = new List<ScreenDisplayModel>();
            HashSet<string> s = new HashSet<string>();
            // Asks for mode 0, 1, 2 and so on until the call returns false, reusing one structure
            // for every mode.
            while (User32ImportUtils.EnumDisplaySettings(null, i++, ref dm))
            {
                // Modes that differ only in fields other than width and height collapse to one
                // width|height key, so they yield a single entry.
                s.Add(dm.dmPelsWidth + "|" + dm.dmPelsHeight);
            }
            foreach (var resolution in s)
            {
                string[] wh = resolution.Split('|');
                ScreenDisplayModel displayModel = new ScreenDisplayModel();
                displayModel.PelsWidth = int.Parse(wh[0]);
                displayModel.PelsHeight = int.Parse(wh[1]);
                // Inserting at index 0 reverses the set's enumeration order, which is not a sorted
                // order.
                resultStrList.Insert(0, displayModel);
            }
            return resultStrList;
        }
    }
}
