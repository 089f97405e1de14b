/* Stand-in for the answer-keypad kit's library SunVoteSDK.dll (a device's library, P/Invoked by 022's
   SunVoteImportUtils32 for 019's SunVoteService), with only the exports the code calls. It answers as
   a machine with no keypad base station does: Connect hands the connect callback the kit's "no
   station" answer "2" with no station id (-1), no station is ever connected, the licence is never
   granted, and every call that needs a station does nothing and answers 0. */
#ifdef _WIN32
#define EXPORT __declspec(dllexport)
#else
#define EXPORT __attribute__((visibility("default")))
#endif

typedef void (*ConnectEventCallBack)(int iBaseID, int iMode, const char *sInfo);

static ConnectEventCallBack connectCallBack;

EXPORT int License(int mode, const char *sInfo) { return 0; }
EXPORT int SetLogOn(int isEnable) { return 0; }
EXPORT void SetLogEventCallBack(void *cb) { }
EXPORT void SetConnectEventCallBack(ConnectEventCallBack cb) { connectCallBack = cb; }
EXPORT void SetHDParamEventCallBack(void *cb) { }
EXPORT void SetVoteEventCallBack(void *cb) { }
EXPORT void SetKeyEventCallBack(void *cb) { }

EXPORT int Connect(int iMode, const char *sParam)
{
    if (connectCallBack)
        connectCallBack(-1, iMode, "2");
    return 0;
}

EXPORT int CheckBaseConnection(void) { return 0; }
EXPORT int Disconnect(int baseId) { return 0; }
EXPORT int WriteHDParam(int baseId, int iMode, const char *sSetting) { return 0; }
EXPORT int ReadHDParam2(int baseId, int iMode, const char *sSetting) { return 0; }
EXPORT int VoteStart(int iMode, const char *sSetting) { return 0; }
EXPORT int VoteStop(void) { return 0; }
