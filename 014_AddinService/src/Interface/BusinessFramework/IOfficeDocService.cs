using System;

namespace AddinService.Interface.BusinessFramework
{
    /// <summary>
    /// Declares Office document handling: writing Excel rows, opening, activating, closing and
    /// releasing documents by path, and closing them all.
    /// </summary>
    public interface IOfficeDocService
    {
        bool WriteExcel(string path, System.Collections.Generic.List<WritesInfo[]> content);
        /// <summary>
        /// The optional callback receives the path, the attached object, a ReturnVal and a bool, so
        /// results of opening arrive there rather than as a return value.
        /// </summary>
        void OpenDoc(string filepath, object attachObj, Action<string, object, ReturnVal, bool> onEmployChange = null, bool bAutoRemain = false);
        void ActiveDoc(string filepath, ActiveOpr opr = ActiveOpr.ActOprNone,bool bAnotherPpt = false);
        void CloseDoc(string filepath, bool bRemain = false);
        void FreeWatchDoc(string filepath);
        void CloseAllDocs();
    }

    /// <summary>
    /// Success is 0 and the remaining members follow in declaration order, so comparing with 0
    /// tests only Success.
    /// </summary>
    public enum ReturnVal
    {
        Success,
        ExecLoadFail,
        LoadHwndFail,
        ActiveWndFail,
        Closed,
        Fail,
        FileDamaged,
        GetTaskFail,
    }

    /// <summary>
    /// ActOprNone is the default operation in ActiveDoc.
    /// </summary>
    public enum ActiveOpr
    {
        ActOprNone,
        ActOprNext,
        ActOprPre,
        ActOprMini,
        Active,
        ActiveWindow,
        Edit,
        Max,
    }
}
