/*
 * Wraps the native SunVote SDK for managed callers through SunVoteImportBase. SunVoteImportUtils32
 * and SunVoteImportUtils64 carry identical P/Invoke declarations that differ only in the library
 * file they bind. Each overrides the _imp methods by passing arguments and return codes unchanged
 * to the native export of the same name. SunVoteImportUtilsDef supplies the enums whose integer
 * values cross the native boundary and the Cdecl delegate types the SDK calls back through. The
 * callback registration methods log the delegate before handing it over, but these classes keep no
 * reference to it, so the caller owns its lifetime.
 */
using System.Runtime.InteropServices;
using RalmeNix.BusinessFramework.BaseBusiness.SunVoteImport;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessFramework.Utils.SunVoteImport
{
    /// <summary>
    /// Binds the SDK build named by DllName below. DllImport needs a compile-time constant library
    /// name, so targeting the other DLL with the same signatures takes a second class.
    /// </summary>
    public class SunVoteImportUtils32 : SunVoteImportBase
    {
        /// <summary>
        /// The loader resolves this name on the first call to one of this class's externs, not when
        /// the class is constructed, so a missing file surfaces then as DllNotFoundException.
        /// </summary>
        private const string DllName = "SunVoteSDK.dll";

        /// <summary>
        /// No CharSet is given, so string arguments here and in every other extern marshal as
        /// null-terminated ANSI text, and characters outside the system code page do not reach the
        /// SDK intact.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int License(int mode, string sInfo);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int Connect(SunVoteImportUtilsDef.ConnectType iMode, string sParam);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int Disconnect(int baseId);

        /// <summary>
        /// ParamType goes across as a plain int, so the aliased members that share a value, such as
        /// the two named 12, look the same to the SDK.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int WriteHDParam(int baseId, SunVoteImportUtilsDef.ParamType iMode, string sSetting);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int ReadHDParam(int baseId, SunVoteImportUtilsDef.ParamType iMode);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int ReadHDParam2(int baseId, SunVoteImportUtilsDef.ParamType iMode, string sSetting);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int VoteStart(SunVoteImportUtilsDef.VoteType iMode, string sSetting);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int VoteStop();

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int VoteStopByMsg(string sInfo);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetMultiResultByID(string keyIDs, int resultType, int resultId);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetResultBySN(string keySn, int resultType, int resultId);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int ExitGetResult();

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int SetDemoMode(int isEnable, string keyIDs);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int SetLogOn(int isEnable);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int CheckBaseConnection();

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int SendExamMultiAnswer(string sInfo);

        /// <summary>
        /// The by-serial variants take iMode as int instead of ParamType, so callers cast the enum;
        /// for example, (int)ParamType.KeyPad_SN sends 22.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int WriteHDParamBySn(string keySn, int iMode, string sSetting);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int ReadHDParamBySn(string keySn, int iMode);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int KeypadFirmwareUpdate(int baseId, string filePath, string firmwareVer, int hardwareVer, int keyMode, string keys);
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int DeviceFirmwareUpdate(int baseId, string filePath, int deviceType);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int StopTaskAndFree();

        /// <summary>
        /// Each registration turns a delegate into a native Cdecl function pointer. If the SDK
        /// stores that pointer for later events, the delegate object must stay referenced on the
        /// managed side, or the garbage collector may reclaim it while the pointer is still in use.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern  void SetConnectEventCallBack(SunVoteImportUtilsDef.ConnectEventCallBack cb);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern  void SetVoteEventCallBack(SunVoteImportUtilsDef.VoteEventCallBack cb);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern  void SetKeyEventCallBack(SunVoteImportUtilsDef.KeyEventCallBack cb);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern  void SetLogEventCallBack(SunVoteImportUtilsDef.LogEventCallBack cb);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetHDParamEventCallBack(SunVoteImportUtilsDef.HDParamEventCallBack cb);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetHDParamBySnEventCallBack(SunVoteImportUtilsDef.HDParamBySnEventCallBack cb);

        /// <summary>
        /// Each _imp override below is a direct pass-through: the arguments go to the extern of the
        /// same name and its int result is returned untouched, so the caller interprets error
        /// codes, not this class.
        /// </summary>
        public override int SetLogOn_imp(int isEnable)
        {
            return SetLogOn(isEnable);
        }

        public override void SetLogEventCallBack_imp(SunVoteImportUtilsDef.LogEventCallBack cb)
        {
            // Concatenating the delegate calls its ToString, which logs the delegate type name,
            // such as
            // RalmeNix.BusinessFramework.Utils.SunVoteImport.SunVoteImportUtilsDef+LogEventCallBack,
            // rather than the target method. A null cb logs just the prefix, and the null is still
            // passed on.
            Log.Write(Log.LogType.Trace,"SetLogEventCallBack_imp:" + cb);
            SetLogEventCallBack(cb);
        }

        public override int License_imp(int iMode, string sInfo)
        {
            return License(iMode, sInfo);
        }

        public override void SetConnectEventCallBack_imp(SunVoteImportUtilsDef.ConnectEventCallBack cb)
        {
            // The trace runs before the native call, so the log entry appears even if the
            // registration call throws.
            Log.Write(Log.LogType.Trace,"SetConnectEventCallBack_imp:" + cb);
            SetConnectEventCallBack(cb);
        }
        public override void SetVoteEventCallBack_imp(SunVoteImportUtilsDef.VoteEventCallBack cb)
        {
            Log.Write(Log.LogType.Trace,"SetVoteEventCallBack_imp:" + cb);
            SetVoteEventCallBack(cb);
        }
        public override void SetHDParamEventCallBack_imp(SunVoteImportUtilsDef.HDParamEventCallBack cb)
        {
            Log.Write(Log.LogType.Trace, "SetHDParamEventCallBack_imp:" + cb);
            SetHDParamEventCallBack(cb);
        }

        public override int Connect_imp(SunVoteImportUtilsDef.ConnectType iMode, string sParam)
        {
            return Connect(iMode, sParam);
        }

        /// <summary>
        /// Unlike Disconnect and the HDParam calls, which address one base by its int id,
        /// CheckBaseConnection takes no base id.
        /// </summary>
        public override int CheckBaseConnection_imp()
        {
            return CheckBaseConnection();
        }

        public override int Disconnect_imp(int baseId)
        {
            return Disconnect(baseId);
        }

        public override int ReadHDParam_imp(int baseId, SunVoteImportUtilsDef.ParamType iMode)
        {
            return ReadHDParam(baseId, iMode);
        }

        /// <summary>
        /// ReadHDParam2 adds a setting string to the read. That string is forwarded without
        /// validation, like every string in these wrappers.
        /// </summary>
        public override int ReadHDParam2_imp(int baseId, SunVoteImportUtilsDef.ParamType iMode, string sSetting)
        {
            return ReadHDParam2(baseId, iMode, sSetting);
        }

        public override int WriteHDParam_imp(int baseId, SunVoteImportUtilsDef.ParamType iMode, string sSetting)
        {
            return WriteHDParam(baseId, iMode, sSetting);
        }

        /// <summary>
        /// VoteType becomes an int at the boundary. VoteType_Free is 0, so a VoteType field that
        /// was never assigned selects that mode.
        /// </summary>
        public override int VoteStart_imp(SunVoteImportUtilsDef.VoteType iMode, string sSetting)
        {
            return VoteStart(iMode, sSetting);
        }

        /// <summary>
        /// VoteStopByMsg and VoteStop are separate exports, and the message string is forwarded as
        /// it is.
        /// </summary>
        public override int VoteStopByMsg_imp(string sInfo)
        {
            return VoteStopByMsg(sInfo);
        }

        public override int VoteStop_imp()
        {
            return VoteStop();
        }

        public override void SetKeyEventCallBack_imp(SunVoteImportUtilsDef.KeyEventCallBack cb)
        {
            Log.Write(Log.LogType.Trace,"SetKeyEventCallBack_imp:" + cb);
             SetKeyEventCallBack(cb);
        }
    }

    /// <summary>
    /// Mirror of SunVoteImportUtils32 that differs only in DllName. Both classes override the same
    /// SunVoteImportBase members, so any signature added or changed in one must be repeated in the
    /// other.
    /// </summary>
    public class SunVoteImportUtils64 : SunVoteImportBase
    {
        /// <summary>
        /// A DLL loads only into a process of matching bitness, so calling into a mismatched build
        /// fails with BadImageFormatException on the first call.
        /// </summary>
        private const string DllName = "SunVoteSDK_x64.dll";

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int License(int mode, string sInfo);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int Connect(SunVoteImportUtilsDef.ConnectType iMode, string sParam);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int Disconnect(int baseId);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int WriteHDParam(int baseId, SunVoteImportUtilsDef.ParamType iMode, string sSetting);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int ReadHDParam(int baseId, SunVoteImportUtilsDef.ParamType iMode);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int ReadHDParam2(int baseId, SunVoteImportUtilsDef.ParamType iMode, string sSetting);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int VoteStart(SunVoteImportUtilsDef.VoteType iMode, string sSetting);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int VoteStop();

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int VoteStopByMsg(string sInfo);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetMultiResultByID(string keyIDs, int resultType, int resultId);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetResultBySN(string keySn, int resultType, int resultId);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int ExitGetResult();

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int SetDemoMode(int isEnable, string keyIDs);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int SetLogOn(int isEnable);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int CheckBaseConnection();

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int SendExamMultiAnswer(string sInfo);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int WriteHDParamBySn(string keySn, int iMode, string sSetting);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int ReadHDParamBySn(string keySn, int iMode);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int KeypadFirmwareUpdate(int baseId, string filePath, string firmwareVer, int hardwareVer, int keyMode, string keys);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int DeviceFirmwareUpdate(int baseId, string filePath, int deviceType);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int StopTaskAndFree();

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetConnectEventCallBack(SunVoteImportUtilsDef.ConnectEventCallBack cb);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetVoteEventCallBack(SunVoteImportUtilsDef.VoteEventCallBack cb);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetKeyEventCallBack(SunVoteImportUtilsDef.KeyEventCallBack cb);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetLogEventCallBack(SunVoteImportUtilsDef.LogEventCallBack cb);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetHDParamEventCallBack(SunVoteImportUtilsDef.HDParamEventCallBack cb);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetHDParamBySnEventCallBack(SunVoteImportUtilsDef.HDParamBySnEventCallBack cb);

        /// <summary>
        /// The overrides from here on match the 32-bit class one for one and forward to the externs
        /// declared above in this class.
        /// </summary>
        public override int SetLogOn_imp(int isEnable)
        {
            return SetLogOn(isEnable);
        }

        public override void SetLogEventCallBack_imp(SunVoteImportUtilsDef.LogEventCallBack cb)
        {
            Log.Write(Log.LogType.Trace,"SetLogEventCallBack_imp:" + cb);
            SetLogEventCallBack(cb);
        }

        public override int License_imp(int iMode, string sInfo)
        {
            return License(iMode, sInfo);
        }

        public override void SetConnectEventCallBack_imp(SunVoteImportUtilsDef.ConnectEventCallBack cb)
        {
            Log.Write(Log.LogType.Trace,"SetConnectEventCallBack_imp:" + cb);
            SetConnectEventCallBack(cb);
        }
        public override void SetVoteEventCallBack_imp(SunVoteImportUtilsDef.VoteEventCallBack cb)
        {
            Log.Write(Log.LogType.Trace,"SetVoteEventCallBack_imp:" + cb);
            SetVoteEventCallBack(cb);
        }
        public override void SetHDParamEventCallBack_imp(SunVoteImportUtilsDef.HDParamEventCallBack cb)
        {
            Log.Write(Log.LogType.Trace, "SetHDParamEventCallBack_imp:" + cb);
            SetHDParamEventCallBack(cb);
        }

        public override int Connect_imp(SunVoteImportUtilsDef.ConnectType iMode, string sParam)
        {
            return Connect(iMode, sParam);
        }

        public override int CheckBaseConnection_imp()
        {
            return CheckBaseConnection();
        }

        public override int Disconnect_imp(int baseId)
        {
            return Disconnect(baseId);
        }

        public override int ReadHDParam_imp(int baseId, SunVoteImportUtilsDef.ParamType iMode)
        {
            return ReadHDParam(baseId, iMode);
        }

        public override int ReadHDParam2_imp(int baseId, SunVoteImportUtilsDef.ParamType iMode, string sSetting)
        {
            return ReadHDParam2(baseId, iMode, sSetting);
        }

        public override int WriteHDParam_imp(int baseId, SunVoteImportUtilsDef.ParamType iMode, string sSetting)
        {
            return WriteHDParam(baseId, iMode, sSetting);
        }

        public override int VoteStart_imp(SunVoteImportUtilsDef.VoteType iMode, string sSetting)
        {
            return VoteStart(iMode, sSetting);
        }

        public override int VoteStopByMsg_imp(string sInfo)
        {
            return VoteStopByMsg(sInfo);
        }

        public override int VoteStop_imp()
        {
            return VoteStop();
        }

        public override void SetKeyEventCallBack_imp(SunVoteImportUtilsDef.KeyEventCallBack cb)
        {
            Log.Write(Log.LogType.Trace, "SetKeyEventCallBack_imp:" + cb);
            SetKeyEventCallBack(cb);
        }
    }

    /// <summary>
    /// Both import classes share these types, so the enum values and delegate signatures here must
    /// match what both DLL builds expect.
    /// </summary>
    public class SunVoteImportUtilsDef
    {
        /// <summary>
        /// Numbering starts at 1 and leaves 0 unnamed, so an unassigned ConnectType field holds a
        /// value that none of these names covers.
        /// </summary>
        public enum ConnectType
        {
            conn_type_usb = 1,
            conn_type_tcpip = 2,
            conn_type_ble = 3
        }

        /// <summary>
        /// This code never sends this enum to the SDK; it arrives only as the iMode argument of
        /// KeyEventCallBack.
        /// </summary>
        public enum KeypadResultType
        {
            KeyResult_info = 1,
            KeyResult_status = 2,
            KeyResult_loginInfo = 3,
            KeyResult_remoteControl = 4,
            KeyResult_match = 5,
            KeyResult_attendance = 6,
            KeyResult_end = 7
        }

        /// <summary>
        /// Members cross the native boundary as ints, so renumbering any of them changes which
        /// parameter the SDK reads or writes.
        /// </summary>
        public enum ParamType
        {
            BaseStation_RFPower = 1,
            BaseStation_Channel = 2,
            BaseStation_CommunicationChannels = 3,
            BaseStation_IP = 4,
            BaseStation_MAC = 5,
            BaseStation_SubnetMask = 6,
            BaseStation_Gateway = 7,
            BaseStation_Title = 8,
            BaseStation_ID = 9,
            BaseStation_SN = 10,
            BaseStation_Version = 11,
            /// <summary>
            /// PairCode and MatchCode share 12. With duplicate values, Enum.ToString returns one of
            /// the names with no guaranteed choice, so logs may show either.
            /// </summary>
            BaseStation_PairCode = 12,
            BaseStation_MatchCode = 12,
            SoftwareDongle_VerifyPWD = 13,
            SoftwareDongle_A_PWD = 14,
            SoftwareDongle_A_Zone = 15,
            SoftwareDongle_B_Zone = 16,
            KeyPad_Config = 17,
            KeyPad_ConnectionMode = 18,
            /// <summary>
            /// Another alias pair sits at 18, as do Keypad_MatchCode and KeyPad_PairCode at 24. A
            /// switch can use only one name per value, because duplicate case labels do not
            /// compile.
            /// </summary>
            Keypad_WorkingMode = 18,
            KeyPad_IdentificationMode = 19,
            KeyPad_ID = 20,
            KeyPad_UserID = 21,
            KeyPad_SN = 22,
            KeyPad_Version = 23,
            Keypad_MatchCode = 24,
            KeyPad_PairCode = 24,
            WiFi_SSID = 25,
            WiFi_WorkMode = 26,
            WiFi_Password = 27,
            Background_SignIn = 28,
            Keypad_AuthorizeByID = 29,
            Keypad_AuthorizeBySN = 30,
            BaseStation_ChannelInterference = 31,
            BaseStation_AutoChangeChannel = 32,
            BaseStation_Model = 33,
            Keypad_Model = 34,
            KeyPad_UserName = 35,
            Keypad_MonitorEnable = 36,
            Keypad_KeepPowerOn = 37,
            Keypad_SignalFrequence = 38,
            Keypad_SignalPower = 39,
            BaseStation_MatchPassword = 40,
            BaseStation_Time = 41,
            BaseStation_AttendanceRepeatFilter = 42,
            SoftwareDongle_C_Zone = 43,
            SoftwareDongle_D_Zone = 44,
            BaseStation_UID = 45,
            BaseStation_OEM = 46,
            Keypad_OEM = 47,
            BaseStation_WhiteList = 48,
            BaseStation_KeyEventSNAndID = 49,
            Device_FirmUpdateMode = 50,
            Device_FirmSendProgress = 51,
            Device_firmUpdateError = 52,
            Device_FirmUpdateProgress = 53,
            Keypad_FirmUpdateMode = 54,
            Keypad_FirmUpdateProgress = 55,
            Keypad_firmUpdateError = 56,
            Keypad_Shareholder = 57,
            Keypad_Shares = 58,
            /// <summary>
            /// The values jump from 58 to 222 here, and param_End is 223, one above this member.
            /// </summary>
            KeyPad_PowerOff = 222,
            param_End = 223
        }

        /// <summary>
        /// Used both to start a session through VoteStart and as the iMode reported by
        /// VoteEventCallBack. The values are sparse (there is no 3 and no 6 to 8), so casting an
        /// arbitrary int can yield an unnamed value.
        /// </summary>
        public enum VoteType
        {
            VoteType_Free = 0,
            VoteType_Signin = 1,
            VoteType_Vote = 2,
            VoteType_Number = 4,
            VoteType_TrueFalse = 5,
            VoteType_KeyPadTest = 9,
            VoteType_Choice = 10,
            VoteType_Sequence = 11,
            VoteType_FillBlanks = 12,
            VoteType_Quiz = 13,
            VoteType_Examination = 14,
            VoteType_Homework = 15,
            VoteType_KeyPadMatch = 40,
            VoteType_Continue = 100,
            VoteType_SubmitAndContinue = 101,
            VoteType_End = 102,
            /// <summary>
            /// Hands-up (019 SunVoteService.StartRaiseHand).
            /// </summary>
            VT_RaiseHand = 103
        }

        /// <summary>
        /// UnmanagedFunctionPointer with Cdecl must match how the SDK invokes the pointer. Each
        /// string parameter arrives as ANSI text and is converted to a new managed string on every
        /// call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void HDParamEventCallBack(int iBaseID, ParamType iMode, string sInfo);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void VoteEventCallBack(int iBaseID, VoteType iMode, string sInfo);

        /// <summary>
        /// Carries both the numeric keypad id and its serial string, along with a float time, so a
        /// handler can identify a keypad either way.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void KeyEventCallBack(int iBaseId, int KeyID, string KeySN, KeypadResultType iMode,
            float Time, string sInfo);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ConnectEventCallBack(int iBaseID, ConnectType iMode, string sInfo);

        /// <summary>
        /// Unlike HDParamEventCallBack, the mode arrives here as a plain int, matching
        /// WriteHDParamBySn and ReadHDParamBySn, so a handler casts it to ParamType to compare.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void HDParamBySnEventCallBack(string keySn, int iMode, string sInfo);

        /// <summary>
        /// Receives only the log text. It is registered through SetLogEventCallBack_imp, while
        /// SetLogOn_imp separately forwards an int flag to the SDK.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void LogEventCallBack(string sInfo);
    }
}
