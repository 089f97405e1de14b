namespace AddinService.EventHandler.BusinessFramework
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// 设为不托管的委托
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] //设为不托管的委托，一般是为了给非托管代码使用
    // 参数：转换的文件路径、当前时间、总共时间、用户的参数
    public delegate void MediaConvertCallBackHandler(string pszFileFullPath, string pszCurDuration, string pszCountDuration, IntPtr pTag);
}
