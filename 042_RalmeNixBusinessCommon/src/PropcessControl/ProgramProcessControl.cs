/*
 * Keeps four weak-reference lists of parts, one each for initialization, loading, login and
 * logout, and runs a phase by sorting its list by the part's priority, highest first, then calling
 * each part's phase method in that order. The public AddPart puts an object into every list whose
 * interface it implements, and RemovePart takes it out again. While a phase runs, its flag is set.
 * Removals for that phase then go to a wait list that is applied after the loop. New logout parts
 * are queued the same way, while new parts for the other three phases are not added at all. Dead
 * weak references are pruned at the start of each phase. Each list has its own lock object, but
 * the flags and the sorts are used outside those locks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using MelroRex.LaunchUtils;
using AddinService.Interface.Context;
using RalmeNix.BusinessCommon.CommonService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessFramework.RemoteHelps;
using AddinService.Interface;
using System.Windows;
using RalmeNix.Core;
using RalmeNix.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.Runtime;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.BusinessCommon;
using RalmeNix.BusinessCommon.RecordCommonServices;

namespace RalmeNix.BusinessCommon.PropcessControl
{
    public class ProgramProcessControl
    {
        /// <summary>
        /// Each of these four flags is true only while its phase method runs. AddPart and
        /// RemovePart read them to decide whether to touch the live list directly or to queue or
        /// drop the change.
        /// </summary>
        private bool _isIniting = false;
        private bool _isLoading = false;
        private bool _isLogining = false;
        private bool _isLoginOuting = false;

        /// <summary>
        /// 初始化组件
        /// </summary>
        private List<WeakReference> _initializationParts = new List<WeakReference>();
        /// <summary>
        /// 加载组件
        /// </summary>
        private List<WeakReference> _loadingParts = new List<WeakReference>();
        /// <summary>
        /// 登陆组件
        /// </summary>
        private List<WeakReference> _loginParts = new List<WeakReference>();
        /// <summary>
        /// 登出组件
        /// </summary>
        private List<WeakReference> _loginOutParts = new List<WeakReference>();

        /// <summary>
        /// 等待移除 初始化组件
        /// </summary>
        private List<WeakReference> _waitremoveInitializationParts = new List<WeakReference>();
        /// <summary>
        /// 等待移除 加载组件
        /// </summary>
        private List<WeakReference> _waitremoveLoadingParts = new List<WeakReference>();
        /// <summary>
        /// 等待移除 登陆组件
        /// </summary>
        private List<WeakReference> _waitremoveLoginParts = new List<WeakReference>();
        /// <summary>
        /// 等待移除 登出组件
        /// </summary>
        private List<WeakReference> _waitremoveLoginOutParts = new List<WeakReference>();
        /// <summary>
        /// 等待添加 登出组件
        /// </summary>
        private List<WeakReference> _waitAddLoginOutParts = new List<WeakReference>();

        /// <summary>
        /// 初始化组件 的锁
        /// </summary>
        private readonly object _lockInitializationObj = new object();
        /// <summary>
        /// 加载组件 的锁
        /// </summary>
        private readonly object _lockLoadingObj = new object();
        /// <summary>
        /// 登陆组件 的锁
        /// </summary>
        private readonly object _lockLoginObj = new object();
        /// <summary>
        /// 登出组件 的锁
        /// </summary>
        private readonly object _lockLoginOutObj = new object();




        /// <summary>
        /// 构造函数
        /// </summary>
       public ProgramProcessControl()
        {
            // Leaves the four phase lists empty. The wait lists start empty from their
            // initializers.
            _initializationParts.Clear();
            _loadingParts.Clear();
            _loginParts.Clear();
            _loginOutParts.Clear();
        }

        /// <summary>
        /// 添加组件
        /// </summary>
        /// <param name="parts"></param>
        /// <param name="part"></param>
       private void AddPart(ref List<WeakReference> parts, WeakReference part)
       {
           // A part is added only if no live entry already targets an object that Equals the new
           // target. Collected entries (Target null) are skipped in the check, so they never block
           // an addition. Example: with entries for A and one collected object, adding A again
           // does nothing and adding B appends it. Equality is the target's own Equals, so an
           // override can make two distinct objects count as one part.
           if (!parts.Any(reference => reference.Target != null && reference.Target.Equals(part.Target)))
           {
               parts.Add(part);
           }
       }

        /// <summary>
        /// 移除组件
        /// </summary>
        /// <param name="parts"></param>
        /// <param name="part"></param>
        private void RemovePart(ref List<WeakReference> parts, WeakReference part = null)
        {
            // Matches are gathered into a separate list first, because removing from a List while
            // enumerating it with foreach throws. With part left null, only collected entries are
            // pruned. Otherwise, entries whose target Equals part's target are removed as well.
            List<WeakReference> removeParts = new List<WeakReference>();
            foreach (var waitRemovePart in parts)
            {
                if (waitRemovePart.Target == null)
                {
                    removeParts.Add(waitRemovePart);
                }
                else if (part != null && waitRemovePart.Target.Equals(part.Target))
                {
                    removeParts.Add(waitRemovePart);
                }
            }

            // List.Remove finds each gathered entry by reference, since WeakReference keeps
            // default object equality, so each gathered entry is removed exactly once.
            foreach (var waitRemovePart in removeParts)
            {
                parts.Remove(waitRemovePart);
            }
        }

        /// <summary>
        /// 清理等待移除的组件
        /// </summary>
        /// <param name="waitRemoveParts"></param>
        /// <param name="removeParts"></param>
        private void ClearWaitRemovePart(ref List<WeakReference> waitRemoveParts, ref List<WeakReference> removeParts)
        {
            // For each queued reference, every live entry whose target Equals the queued target is
            // removed. If the queued target has meanwhile been collected, its Target is null and
            // nothing matches it; the live entry is then also dead and is pruned at the start of
            // the next phase.
            foreach (var waitRemovePart in waitRemoveParts)
            {
                // FindAll returns a new list, so removing from removeParts inside this loop does
                // not disturb the enumeration.
                foreach (var weakReference in removeParts.FindAll(reference => reference.Target != null && reference.Target.Equals(waitRemovePart.Target)))
                {
                    removeParts.Remove(weakReference);
                }
            }
            // The queue is emptied after every run, so each queued removal is applied once.
            waitRemoveParts.Clear();
        }

        /// <summary>
        /// 添加等待添加的组件
        /// </summary>
        /// <param name="waitAddParts"></param>
        /// <param name="addParts"></param>
        private void AddWaitAddPart(ref List<WeakReference> waitAddParts, ref List<WeakReference> addParts)
        {
            // Queued additions go through the duplicate check of the private AddPart, so a part
            // already present is not added twice.
            foreach (var waitAddPart in waitAddParts)
            {
                AddPart(ref addParts, waitAddPart);
            }
            waitAddParts.Clear();
        }

        /// <summary>
        /// 添加部件
        /// </summary>
        /// <param name="part"></param>
        public void AddPart(object part)
        {
            // A null part is logged and ignored; nothing is registered.
            if (part == null)
            {
                Log.Write(Log.LogType.Error, "添加基础部件失败", "ProgramService.AddPart");
                return;
            }
            // One WeakReference is shared by every list the object fits. An object implementing
            // several phase interfaces, such as NotifyIconPart with initialization and logout,
            // lands in several lists.
            WeakReference reference = new WeakReference(part);
            // If initialization is running, the part is neither added nor queued, and the same
            // holds for loading and login below. Only logout has an add queue.
            if (part is IInitializationPart&&!_isIniting)
            {
                lock (_lockInitializationObj)
                {
                    AddPart(ref _initializationParts, reference);
                }
            }
            if (part is ILoadingPart&&!_isLoading)
            {
                lock (_lockLoadingObj)
                {
                    AddPart(ref _loadingParts, reference);
                }
            }
            if (part is ILoginPart&&!_isLogining)
            {
                lock (_lockLoginObj)
                {
                    AddPart(ref _loginParts, reference);
                }
            }
            // During a logout run the live list is being enumerated, so the new part is queued and
            // merged once the run ends.
            if (part is ILoginOutPart)
            {
                if (!_isLoginOuting)
                {
                    lock (_lockLoginOutObj)
                    {
                        AddPart(ref _loginOutParts, reference);
                    }
                }
                else
                {
                    _waitAddLoginOutParts.Add(reference);
                }
            }
        }

        /// <summary>
        /// 移除部件
        /// </summary>
        /// <param name="part"></param>
        public void RemovePart(object part)
        {
            // A null part is logged and ignored.
            if (part == null)
            {
                Log.Write(Log.LogType.Error, "移除上下课部件失败", "TeachingService.AddPart");
                return;
            }
            // A fresh WeakReference is enough, because matching is done on the target's Equals and
            // not on the stored WeakReference instances.
            WeakReference reference = new WeakReference(part);
            // While a phase runs, its list is being enumerated under its lock, so the removal is
            // queued and applied by ClearWaitRemovePart when the run ends.
            if (part is IInitializationPart)
            {
                if (!_isIniting)
                {
                    lock (_lockInitializationObj)
                    {
                        RemovePart(ref _initializationParts, reference);
                    }
                }
                else
                {
                    _waitremoveInitializationParts.Add(reference);
                }
            }
            if (part is ILoadingPart)
            {
                if (!_isLoading)
                {
                    lock (_lockLoadingObj)
                    {
                        RemovePart(ref _loadingParts, reference);
                    }
                }
                else
                {
                    _waitremoveLoadingParts.Add(reference);
                }
            }
            if (part is ILoginPart)
            {
                if (!_isLogining)
                {
                    lock (_lockLoginObj)
                    {
                        RemovePart(ref _loginParts, reference);
                    }
                }
                else
                {
                    _waitremoveLoginParts.Add(reference);
                }
            }
            if (part is ILoginOutPart)
            {
                if (!_isLoginOuting)
                {
                    lock (_lockLoginOutObj)
                    {
                        RemovePart(ref _loginOutParts, reference);
                    }
                }
                else
                {
                    _waitremoveLoginOutParts.Add(reference);
                }
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void InitService()
        {
            // Empties the four live lists only. The wait lists and the running flags are left as
            // they are.
            _initializationParts.Clear();
            _loadingParts.Clear();
            _loginParts.Clear();
            _loginOutParts.Clear();
        }

        /// <summary>
        /// 资源释放
        /// </summary>
       public void Dispose()
        {
           
        }


        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool Init(out string errorMessage)
        {
            // Collected entries are pruned first, so the sort and the loop start with live parts.
            // A part can still be collected afterwards, which is why the loop tests for null.
            RemovePart(ref _initializationParts);
            bool isSuccess = true;
            if (_initializationParts != null)
            {
                // The flag is set before sorting, so AddPart and RemovePart calls made from now
                // on, including from inside a part's PartInit, are dropped or queued instead of
                // changing the list being sorted and enumerated.
                _isIniting = true;
                // Sorting happens outside the lock. The comparer puts the higher priority first,
                // and equal priorities compare as equal; List.Sort is not stable, so the order
                // among equals is not fixed.
                _initializationParts.Sort(
                    (p1, p2) =>
                    {
                        // Null or collected entries compare as equal to anything, so they keep no
                        // defined position in the sorted order.
                        if (p1 == null || p2 == null || p1.Target == null || p2.Target == null)
                        {
                            return 0;
                        }
                        IInitializationPart initializationPart1 = p1.Target as IInitializationPart;
                        IInitializationPart initializationPart2 = p2.Target as IInitializationPart;
                        if (initializationPart1 != null && initializationPart2!=null)
                        {
                            if (initializationPart1.Equals(initializationPart2))
                            {
                                return 0;
                            }
                            // Example: priorities with enum values 3 and 1 give -1 here, so the
                            // part with 3 runs first; 1 against 3 reaches the next line and gives
                            // 1.
                            if (initializationPart1.InitializationPriority > initializationPart2.InitializationPriority)
                            {
                                return -1;
                            }
                            return initializationPart1.InitializationPriority < initializationPart2.InitializationPriority ? 1 : 0;
                        }
                        return 0;
                    });
                lock (_lockInitializationObj)
                {
                    // The list must not change during this foreach, or enumeration throws; the
                    // running flag routes removals to the wait list for that reason.
                    foreach (WeakReference weakReference in _initializationParts)
                    {
                        IInitializationPart part = weakReference.Target as IInitializationPart;
                        // A failing part is logged and marks the result false, but the loop goes
                        // on, so every later part is still initialized.
                        if (part != null && !part.PartInit(out errorMessage))
                        {
                            Log.Write(Log.LogType.Error, errorMessage, "ProgramService.Init");
                            isSuccess = false;
                        }
                    }
                }
            }
            lock (_lockInitializationObj)
            {
                // Removals requested during the run are applied now, under the same lock, before
                // the flag is cleared.
                ClearWaitRemovePart(ref _waitremoveInitializationParts, ref _initializationParts);
            }
            _isIniting = false;
            // The out value is reset here, so the caller always gets null; messages from failing
            // parts reach only the log.
            errorMessage = null;
            return isSuccess;
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool Loading(IContext context, out string errorMessage)
        {
            // Same prune, sort and run sequence as Init, for loading parts ordered by
            // LoadingPriority.
            RemovePart(ref _loadingParts);
            bool isSuccess = true;
            if (_loadingParts != null)
            {
                // From here until the end of the run, removals for loading parts are queued and
                // new loading parts are not added.
                _isLoading = true;
                _loadingParts.Sort(
                    (p1, p2) =>
                    {
                        if (p1 == null || p2 == null || p1.Target == null || p2.Target == null)
                        {
                            return 0;
                        }
                        ILoadingPart loadingPart1 = p1.Target as ILoadingPart;
                        ILoadingPart loadingPart2 = p2.Target as ILoadingPart;
                        if (loadingPart1 != null && loadingPart2 != null)
                        {
                            if (loadingPart1.Equals(loadingPart2))
                            {
                                return 0;
                            }
                            if (loadingPart1.LoadingPriority > loadingPart2.LoadingPriority)
                            {
                                return -1;
                            }
                            return loadingPart1.LoadingPriority < loadingPart2.LoadingPriority ? 1 : 0;
                        }
                        return 0;
                    });
                // Progress per part uses integer division of 100 by the count of pruned parts.
                // Example: 3 parts give 33 each, so the last event reports 99; 7 parts give 14,
                // ending at 98. With no parts, unit stays 100 but no event is raised.
                int unit = 100;
                if (_loadingParts.Any())
                {
                    unit = 100 / _loadingParts.Count;
                }
                int progress = 0;
                lock (_lockLoadingObj)
                {
                    foreach (WeakReference weakReference in _loadingParts)
                    {
                        ILoadingPart part = weakReference.Target as ILoadingPart;
                        // The first failing part stops the loop: later parts are not loaded and no
                        // progress event is raised for the failed one.
                        if (part != null && !part.PartLoading(context, out errorMessage))
                        {
                            Log.Write(Log.LogType.Error, errorMessage, "ProgramService.Loading");
                            isSuccess = false;
                            break;
                        }
                        // An event is raised for every entry, including one whose target was
                        // collected. Its Tip stays unset, but progress still advances.
                        LoadingTipChangedArgs loadingTipChangedArgs = new LoadingTipChangedArgs();
                        if (part != null)
                        {
                            loadingTipChangedArgs.Tip = part.LoadingTip;
                        }
                        progress += unit;
                        loadingTipChangedArgs.Progress = progress;
                        // The event is raised while the loading lock is held, so handlers run
                        // under it. Any loading-part removal they request is queued, because the
                        // loading flag is still set.
                        LauchProcessControl.OnLoadingTipChanged(loadingTipChangedArgs);
                    }
                }
            }
            // Queued removals are applied under the lock before the flag is cleared.
            lock (_lockLoadingObj)
            {
                ClearWaitRemovePart(ref _waitremoveLoadingParts, ref _loadingParts);
            }
            _isLoading = false;
            // The caller always receives an empty string here, even after a failure; the part's
            // message is only logged.
            errorMessage = string.Empty;
            return isSuccess;
        }

        /// <summary>
        /// 登陆
        /// </summary>
        /// <param name="context"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool Login(IContext context, out string errorMessage)
        {
            // Same prune, sort and run sequence, for login parts ordered by LoginPriority.
            RemovePart(ref _loginParts);
            // The message is set before the loop and not reset afterwards, so after a failure the
            // caller receives the failing part's own message.
            errorMessage = string.Empty;
            bool isSuccess = true;
            if (_loginParts != null)
            {
                _isLogining = true;
                _loginParts.Sort(
                    (p1, p2) =>
                    {
                        if (p1 == null || p2 == null || p1.Target == null || p2.Target == null)
                        {
                            return 0;
                        }
                        ILoginPart loginInp1 = p1.Target as ILoginPart;
                        ILoginPart loginInp2 = p2.Target as ILoginPart;
                        if (loginInp1 != null && loginInp2 != null)
                        {
                            if (loginInp1.Equals(loginInp2))
                            {
                                return 0;
                            }
                            if (loginInp1.LoginPriority > loginInp2.LoginPriority)
                            {
                                return -1;
                            }
                            return loginInp1.LoginPriority < loginInp2.LoginPriority ? 1 : 0;
                        }
                        return 0;
                    });
                lock (_lockLoginObj)
                {
                    foreach (WeakReference weakReference in _loginParts)
                    {
                        ILoginPart part = weakReference.Target as ILoginPart;
                        // The first failing login part stops the loop; later parts do not run.
                        if (part != null && !part.PartLogin(context, out errorMessage))
                        {
                            Log.Write(Log.LogType.Error, errorMessage, "ProgramService.Login");
                            isSuccess = false;
                            break;
                        }
                    }
                }
            }
            lock (_lockLoginObj)
            {
                // Queued login-part removals are applied under the lock, then the flag is cleared.
                ClearWaitRemovePart(ref _waitremoveLoginParts, ref _loginParts);
            }
            _isLogining = false;
            return isSuccess;
        }

        /// <summary>
        /// 登出
        /// </summary>
        /// <param name="context"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool LoginOut(IContext context, out string errorMessage)
        {
            // Same prune, sort and run sequence, for logout parts ordered by LoginOutPriority.
            RemovePart(ref _loginOutParts);
            bool isSuccess = true;
            if (_loginOutParts != null)
            {
                // From here on, logout-part additions and removals are both queued until the run
                // ends.
                _isLoginOuting = true;
                _loginOutParts.Sort(
                    (p1, p2) =>
                    {
                        if (p1 == null || p2 == null || p1.Target == null || p2.Target == null)
                        {
                            return 0;
                        }
                        ILoginOutPart loginOutPart1 = p1.Target as ILoginOutPart;
                        ILoginOutPart loginOutPart2 = p2.Target as ILoginOutPart;
                        if (loginOutPart1 != null && loginOutPart2 != null)
                        {
                            if (loginOutPart1.Equals(loginOutPart2))
                            {
                                return 0;
                            }
                            if (loginOutPart1.LoginOutPriority > loginOutPart2.LoginOutPriority)
                            {
                                return -1;
                            }
                            return loginOutPart1.LoginOutPriority < loginOutPart2.LoginOutPriority ? 1 : 0;
                        }
                        return 0;
                    });
                lock (_lockLoginOutObj)
                {
                    foreach (WeakReference weakReference in _loginOutParts)
                    {
                        ILoginOutPart part = weakReference.Target as ILoginOutPart;
                        // A failing logout part is logged and the result is false, but the loop
                        // goes on, so every later part still logs out.
                        if (part != null && !part.PartLoginOut(context, out errorMessage))
                        {
                            Log.Write(Log.LogType.Error, errorMessage, "ProgramService.LoginOut");
                            isSuccess = false;
                        }
                    }
                }
            }
            lock (_lockLoginOutObj)
            {
                // Removals are applied before additions. An object queued for both during one run
                // therefore ends up in the list, whichever call came last.
                ClearWaitRemovePart(ref _waitremoveLoginOutParts, ref _loginOutParts);
                AddWaitAddPart(ref _waitAddLoginOutParts, ref _loginOutParts);
            }
            _isLoginOuting = false;
            // The caller always receives an empty string here; failure messages go only to the
            // log.
            errorMessage = string.Empty;
            return isSuccess;
        }

    }
}
