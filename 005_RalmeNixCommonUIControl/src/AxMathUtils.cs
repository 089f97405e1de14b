/*
 * Runs a native formula editor through a P/Invoke entry point and passes formula text and the
 * rendered image through files in a fresh temp directory. Where the native editor cannot run, it
 * falls back to a LaTeX dialog. GetAxMath is the entry point. It first asks EnvrimentCheck, which
 * trusts the static canUse flag and otherwise checks the OS version and then the registry through
 * CheckVcRedisInstall. If the check fails, it offers a runtime install, opens the LaTeX window, or
 * returns silently under NoWin. If the check passes, it writes any existing formula to L.txt,
 * calls OpenAxMath to run the editor and read L.txt and the image back, and URL-encodes the
 * result.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using MelroRex.LaunchUtils;
using Microsoft.Win32;
using RalmeNix.BusinessCommon.ConstValue;
using System.Web;
using System.Diagnostics;
using RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl;
using System.Drawing;
using System.Windows;

namespace RalmeNix.CommonUIControl
{
    public class AxMathUtils
    {
        /// <summary>
        /// Passed as an int to the native Opt parameter. GetAxMath also reads NoWin to suppress
        /// every dialog when the environment check fails.
        /// </summary>
        public enum MathOption
        {
           DefaultOpt = 0,
           Tip=1,
           NoWin=2
        }
        /// <summary>
        /// The ordinal (PNG=0 through BMP=4) is the picFmt value given to the native editor. Each
        /// member carries its file extension as its description.
        /// </summary>
        public enum ImgType
        {
            [EnumDescription(".png")]
            PNG,
            [EnumDescription(".jpg")]
            JPG,
            [EnumDescription(".gif")]
            GIF,
            [EnumDescription(".tiff")]
            TIFF,
            [EnumDescription(".bmp")]
            BMP
        }

        /// <summary>
        /// Shared by all calls. It is set true once the editor has run and both output files exist,
        /// and set false when OpenAxMath throws. While it is true, EnvrimentCheck skips the OS and
        /// registry checks.
        /// </summary>
        static bool canUse = false;

        /// <summary>
        /// The DLL is resolved from a relative path at the first call. The first argument is
        /// marshalled as an ANSI string buffer.
        /// </summary>
        [DllImport(@".\AxMathLite\AxMathLite.dll", EntryPoint = "__exp_EditEQ", CallingConvention = CallingConvention.Cdecl)]
        private static extern int __exp_EditEQ([MarshalAs(UnmanagedType.LPStr)] StringBuilder apr,int picFmt,int Opt);

        /// <summary>
        /// Sets mathCode to null before anything else, so the caller sees null on every failure.
        /// Returns true only when L.txt and the image file both exist and L.txt yields non-empty
        /// text.
        /// </summary>
        private static bool OpenAxMath(ref string mathCode,string dirPath, ImgType imgType=ImgType.PNG, MathOption opt=MathOption.DefaultOpt)
        {
            if (dirPath == null)
                throw new ArgumentNullException("dirPath");

            mathCode = null;
            try
            {
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                StringBuilder stringBuilder= new StringBuilder(65535);
                stringBuilder.Append(dirPath);
                // The native int return value is not checked. Success is judged only by the files
                // present afterwards.
                __exp_EditEQ(stringBuilder, (int)imgType,(int)opt);

                // With PNG the image is expected at dirPath + "\P" + the enum text for PNG. The
                // formula is always read from L.txt in the same directory.
                string imgFile = dirPath + "\\P" + EnumUtils.EnumToString(imgType);
                string mathFile = dirPath + "\\L.txt";

                if (File.Exists(mathFile) && File.Exists(imgFile))
                {
                    string mathText = string.Empty;
                    using (StreamReader stream = new StreamReader(mathFile, System.Text.Encoding.Default))
                    {
                       string line;			
				       while ((line = stream.ReadLine()) != null) 
				       {
					      // Lines that are "$$" after trimming are dropped and the rest are joined
					      // with no separator. For example, the lines "$$", "x^2+1", "$$" give
					      // "x^2+1".
					      if (line.Trim() != "$$")
					      {
						      mathText += line;
					      }
				       }	
                    }
                    if (!string.IsNullOrEmpty(mathText))
                    {
                        mathCode = mathText.Replace("\r\n", "");
                        mathCode = mathCode.Trim();
                        canUse = true;
                        return true;
                    }
                    // When both files exist but the text is empty, the editor still counts as
                    // usable, yet false is returned.
                    canUse = true;
                }
            }
            catch (Exception e)
            {
                // Any exception here, such as a failed directory creation, DLL load or file read,
                // clears canUse and is logged, and the method returns false.
                canUse = false;
                Log.Write(Log.LogType.Error,e, "OpenAxMath 打开公式报错");
            }          
            return false;
        }

        /// <summary>
        /// EnvrimentCheck returns only None, SystemNotSupport or VcRedisNotInstall.
        /// </summary>
        public enum AxMathErrEnum
        {
            [EnumDescription("")]
            None,
            [EnumDescription("SystemNotSupport")]
            SystemNotSupport,
            [EnumDescription("VcRedisNotInstall")]
            VcRedisNotInstall,
            [EnumDescription("Other")]
            Other
        }

        /// <summary>
        /// mathCode goes in and comes out URL-encoded, and imgPath receives the image file. The
        /// method returns true only when a formula was produced, whether by the native editor or by
        /// the LaTeX dialog.
        /// </summary>
        public static bool GetAxMath(ref string mathCode,ref string imgPath, ImgType imgType = ImgType.BMP, MathOption opt = MathOption.Tip)
        {

            AxMathErrEnum result = EnvrimentCheck();
            if (result != AxMathErrEnum.None)
            {
                if (opt == MathOption.NoWin)
                {
                    return false;
                }
                if (result == AxMathErrEnum.VcRedisNotInstall)
                {
                    var msgResult = BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg("请安装vcredist_x86_sp01"
                    , UIResources.Enums.MsgButton.OkCancel, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt
                    , UIResources.Enums.ShowModes.TopMost);
                    // If the user chooses OK, the installer is started elevated through the runas
                    // verb. Whether it starts or not, and also on Cancel, the method returns
                    // false, so the formula must be requested again.
                    if (msgResult == UIResources.Enums.MsgResult.OK)
                    {
                        // 启动安装进程并以管理员权限运行
                        ProcessStartInfo startInfo = new ProcessStartInfo();
                        startInfo.FileName = "vcredist_x86_sp1.exe";
                        startInfo.Verb = "runas"; // 以管理员权限运行
                        try
                        {
                            Process.Start(startInfo);
                        }
                        catch (Exception e)
                        {
                            Log.Write(Log.LogType.Error, e, "启动vcredist安装程序失败");
                        }
                        return false;
                    }
                }
                else if (result == AxMathErrEnum.SystemNotSupport)
                {
                    //离线环境无法使用AxMath，提示
                    if (ContextService.AddInDataCtx != null && ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.Offline)
                    {
                        var msgResult = BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_OffLineCanotUse
                              , UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt
                              , UIResources.Enums.ShowModes.TopMost);
                        return false;
                    }
                    // Outside offline mode the LaTeX window stands in for the native editor. Its
                    // result is used only when it was saved and both the LaTeX text and the base64
                    // image are non-empty.
                    LatexWindows dialog = new LatexWindows();
                    dialog.ShowDialog();

                    if (dialog.IsSave && !string.IsNullOrEmpty(dialog.LatexContent) && !string.IsNullOrEmpty(dialog.LatexBase64Content))
                    {
                        // The image is decoded from base64 and saved under a GUID name with a .bmp
                        // extension, whatever imgType is. The LaTeX text is URL-encoded, matching
                        // the native path's output form.
                        var formulaStream = new MemoryStream(Convert.FromBase64String(dialog.LatexBase64Content));
                        var formulaImage = new System.Drawing.Bitmap(formulaStream);
                        imgPath = BusinessCommon.ConstValue.SystemConstValue.TEMP_DATA_PATH + "\\" + System.Guid.NewGuid() + ".bmp";
                        formulaImage.Save(imgPath);
                        mathCode = System.Web.HttpUtility.UrlEncode(dialog.LatexContent);
                        return true;
                    }
                }
                return false;
            }
         
            // Each call gets a new GUID directory, so output from earlier edits cannot be picked
            // up. imgPath is assigned before the editor runs, so it is set even when false is
            // returned.
            string dirPath = SystemConstValue.TEMP_DATA_PATH + "\\AxMath\\" + System.Guid.NewGuid();
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            imgPath = dirPath + "\\P" + EnumUtils.EnumToString(imgType);
          
            if (!string.IsNullOrEmpty(mathCode))
            {
                // The incoming formula is URL-decoded and written in GB2312 for the editor to
                // load. The file is new in this directory, so append mode still gives a fresh
                // file.
                mathCode = System.Web.HttpUtility.UrlDecode(mathCode);

                string mathFile = dirPath + "\\L.txt";               

                using (StreamWriter stream = new StreamWriter(mathFile,true, System.Text.Encoding.GetEncoding("GB2312")))
                {
                    stream.Write(mathCode);
                    stream.Flush();
                }
            }
           
            // OpenAxMath overwrites mathCode, leaving it null whenever it returns false.
            bool ok = OpenAxMath(ref mathCode, dirPath, imgType, opt);

            if (ok&&!string.IsNullOrEmpty(mathCode))
            {
                mathCode = System.Web.HttpUtility.UrlEncode(mathCode);
            }

            return ok;
        }

        /// <summary>
        /// 环境检查
        /// </summary>
        /// <returns></returns>
        private static AxMathErrEnum EnvrimentCheck()
        {
            if (canUse)
            {
                return AxMathErrEnum.None;
            }
            // The OS check comes before the registry probe, so a system below Vista reports
            // SystemNotSupport even if the runtime is present.
            if (!WindowsVersion.IsAboveVista)
            {
                return AxMathErrEnum.SystemNotSupport;
            }
            if (!CheckVcRedisInstall())
            {
                return AxMathErrEnum.VcRedisNotInstall;
            }
            return AxMathErrEnum.None;
        }

        /// <summary>
        /// 检查是否安装vc redis 包
        /// </summary>
        /// <returns></returns>
        public static bool CheckVcRedisInstall()
        {
            string keyPath = @"";
            // On a 64-bit platform the key is looked up under Wow6432Node.
            if (WindowsVersion.IsPlatformX64())
            {
                keyPath = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{9A25302D-30C0-39D9-BD6F-21E6EC160475}";
            }
            else
            {
                keyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{9A25302D-30C0-39D9-BD6F-21E6EC160475}";
            }
            //支持win7Sp1,win8
            RegistryKey localMachine = Registry.LocalMachine;
            RegistryKey regKey;
            try
            {
                // Opened read-only. Any exception is logged and treated as "not installed".
                regKey = localMachine.OpenSubKey(keyPath, false);    
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error,e.Message,"vcredis读取注册表");  
                regKey = null;         
            }
            if (regKey != null)
            {
                // A key without a Version value counts as not installed.
                if (regKey.GetValue("Version") != null)
                {
                    regKey.Close();
                    return true;
                }
            }
            return false;
        }
    }    
}
