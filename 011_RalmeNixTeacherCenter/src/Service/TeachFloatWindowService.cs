/*
 * Keeps registered floating windows above other windows while teaching. Windows are held weakly in
 * a list ordered by index. A one-shot three-second timer runs TopMostExcute, which raises each
 * visible window in list order and then rearms the timer. Every public method takes the same lock
 * and stops the timer before changing the list or visibility, then restarts it, so a pass never
 * runs during a change. UpdateZIndex moves a window to the end of the list so that it is raised
 * last.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Timers;
using AddinService.Enum;
using AddinService.Interface.TeachCenter;
using RalmeNix.BusinessCommon;
using MelroRex.LaunchUtils;
using DllImportUtils = MelroRex.LaunchUtils.DllImportUtils;

namespace RalmeNix.TeacherCenter.Service
{
    public class TeachFloatWindowService : IFloatWindowService, IDisposable
    {
        /// <summary>
        /// 最新的索引值
        /// </summary>
        private int _iMaxIndex;
        /// <summary>
        /// When set, a running topmost pass stops raising further windows; StopTimer sets it and
        /// StartTimer clears it unless either is called with false.
        /// </summary>
        private bool _bStopTopMost;
        private readonly List<IndexedRefrence> _listWindowReferences = new List<IndexedRefrence>();
        /// <summary>
        /// One-shot: each pass restarts it when it ends, so passes never overlap and start at least
        /// three seconds apart.
        /// </summary>
        private readonly Timer _topMostTimer = new Timer(3 * 1000) { AutoReset = false };
        /// <summary>
        /// Hash code text of the window last passed to UpdateZIndex; a repeat call for that same
        /// window returns early.
        /// </summary>
        private string _lastUpdateWndGuid = string.Empty;

        protected object SyncRoot
        {
            get { return this; }
        }

        public TeachFloatWindowService()
        {
            _topMostTimer.Elapsed += (sender, args) =>
            {
                TopMostExcute();
            };
        }

        private void StopTimer(bool bStopTopmost = true)
        {
            if (_topMostTimer == null)
            {
                return;
            }

            _topMostTimer.Stop();
            if (bStopTopmost)
            {
                _bStopTopMost = true;
            }
        }

        /// <summary>
        /// The timer is started only when at least one window is registered, so with an empty list
        /// it stays idle until the next Register.
        /// </summary>
        private void StartTimer(bool bResetTopmost = true)
        {
            if (_topMostTimer == null)
            {
                return;
            }

            if (_listWindowReferences.Any())
            {
                _topMostTimer.Start();
            }

            if (bResetTopmost)
            {
                _bStopTopMost = false;
            }
        }

        private void SetTopMost(IntPtr windHandle)
        {
            if (windHandle != IntPtr.Zero)
            {
                // SWP_NOMOVE and SWP_NOSIZE leave position and size as they are, so only the
                // z-order changes.
                DllImportUtils.User32ImportUtils.SetWindowPos(windHandle, (int)SetWindowZOrderFlags.HWND_TOPMOST, 0, 0, 0, 0,
                    SetWindowPosFlags.SWP_NOMOVE| SetWindowPosFlags.SWP_NOSIZE);
            }
        }

        private void TopMostExcute()
        {
            lock (SyncRoot)
            {
                StopTimer(false);

                foreach (var indexedReferenceValue in _listWindowReferences)
                {
                    if (_bStopTopMost)
                    {
                        break;
                    }

                    // A collected window has a null Target and is skipped; hidden windows are left
                    // where they are.
                    var window = indexedReferenceValue.Reference.Target as IFloatWindow;
                    if (window != null && indexedReferenceValue.IsVisible == true)
                    {
                        SetTopMost(window.WindowHandle);
                    }
                }

                StartTimer(false);
            }
        }

        #region 接口实现
        public void Register(object floatWindow)
        {
            if (floatWindow == null)
            {
                return;
            }

            lock (SyncRoot)
            {
                StopTimer();

                var reference = new WeakReference(floatWindow);
                // Objects that do not implement IFloatWindow are ignored, and a window already
                // registered (compared with Equals) is not added twice.
                if (reference.Target is IFloatWindow)
                {
                    if (!_listWindowReferences.Any(o =>
                    {
                        var threadWindow = o.Reference.Target as IFloatWindow;
                        return threadWindow != null && threadWindow.Equals(reference.Target);
                    }))
                    {
                        // A new window gets the next index and is appended, so it is raised last
                        // in the next pass.
                        _listWindowReferences.Add(new IndexedRefrence { Index = ++_iMaxIndex, Reference = reference });
                        // Cleared so that the next UpdateZIndex call is not skipped as a repeat.
                        _lastUpdateWndGuid = string.Empty;
                    }
                }

                StartTimer();
            }
        }

        /// <summary>
        /// Also prunes every collected reference; with a null argument it only prunes.
        /// </summary>
        public void UnRegister(object floatWindow)
        {
            lock (SyncRoot)
            {
                StopTimer();
                var unreference = new List<IndexedRefrence>();
                foreach (var value in _listWindowReferences)
                {
                    if (value.Reference.Target == null)
                    {
                        unreference.Add(value);
                    }
                    else if (floatWindow != null && value.Reference.Target.Equals(floatWindow))
                    {
                        unreference.Add(value);
                    }
                }
                foreach (var item in unreference)
                {
                    _listWindowReferences.Remove(item);
                }
                StartTimer();
            }
        }

        public void Refresh(TeachCondition curCondition)
        {
            lock (SyncRoot)
            {
                StopTimer();
                foreach (var floatWndValue in _listWindowReferences)
                {
                    if (floatWndValue.Reference != null
                        && floatWndValue.Reference.Target is IFloatWindow)
                    {
                        var floatWnd = floatWndValue.Reference.Target as IFloatWindow;
                        // The window is hidden when curCondition AND any one of its hide
                        // conditions differs from Normal; its IsVisible flag then keeps
                        // TopMostExcute from raising it.
                        var bIsHideWindow = floatWnd.HideConditions.Any(condition => (curCondition & condition) != TeachCondition.Normal);

                        floatWndValue.IsVisible = !bIsHideWindow;
                        floatWnd.Refresh(!bIsHideWindow);
                    }
                }
                StartTimer();
                // Back to Normal applies topmost at once instead of waiting for the next 3 s tick.
                if (curCondition == TeachCondition.Normal)
                {
                    TopMostExcute();
                }
            }
        }

        public void UpdateZIndex(object floatWindow)
        {
            string updateWndGuid;
            // The hash code text is the key for skipping repeats, and this check runs before the
            // lock is taken.
            updateWndGuid = floatWindow.GetHashCode().ToString(CultureInfo.InvariantCulture);
            if (updateWndGuid == _lastUpdateWndGuid)
            {
                return;
            }
            lock (SyncRoot)
            {
                StopTimer();

                var refenceValue = _listWindowReferences.FirstOrDefault(o => floatWindow.Equals(o.Reference.Target));
                if (refenceValue != null)
                {
                    refenceValue.Index = ++_iMaxIndex;
                    // Sorting by index puts the moved window last, so the pass calls SetWindowPos
                    // on it after the others and it ends up on top.
                    _listWindowReferences.Sort((a, b) => a.Index < b.Index ? -1 : 1);
                    for (int i = 0; i < _listWindowReferences.Count; i++)
                    {
                        // Renumbers to 1..Count: for example, with indices 3, 5 and 9, the window
                        // at 3 is moved to 10, then 5, 9 and 10 become 1, 2 and 3, and the max
                        // index becomes 3.
                        _listWindowReferences[i].Index = i + 1;
                    }
                    _iMaxIndex = _listWindowReferences.Count;
                }

                StartTimer();
                // Recorded even when the window is not registered, so repeating that same call is
                // skipped too.
                _lastUpdateWndGuid = updateWndGuid;
            }
        }

        public void Dispose()
        {
            lock (SyncRoot)
            {
                _listWindowReferences.Clear();
                // After this the timer stays stopped and the stop flag stays set.
                StopTimer();
            }
        }
        #endregion
    }
}
