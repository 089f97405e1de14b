/*
 * Runs the start-class and finish-class passes, calling each live registered part in descending
 * priority order. Parts are held through WeakReference, so registering does not keep a part alive,
 * and dead entries are pruned at the start of each pass. While a pass runs, its flag is set, and
 * AddPart and RemovePart queue changes in the waiting lists instead of touching the list being
 * iterated. When the pass ends, it applies the queued removals and then the queued additions under
 * its lock. A part implementing both interfaces sits in both lists.
 */
using System;
using System.Collections.Generic;
using AddinService;
using AddinService.Interface.Context;
using AddinService.Interface.Runtime;
using AddinService.Model.Runtime;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using MelroRex.LaunchUtils;
using System.Linq;

namespace RalmeNix.BusinessCommon.PropcessControl
{
    public class TeachingProcessControl//上下课流程服务管理器
    {
        #region IStartTeachingPart

        readonly object _lockStartClassObj = new object();//上下课操作锁

        /// <summary>
        /// Set by StartClass for the length of its pass; AddPart and RemovePart read it to choose
        /// between changing the list directly and queuing.
        /// </summary>
        bool _isStartTeaching = false;//是否正在上课流程

        #endregion

        #region IFinishClassPart

        readonly object _lockFinishClassObj = new object();

        bool _isFinishClassing = false;//是否正在下课流程

        #endregion

        //上课提示情况改变
        public event AddinService.EventHandler.BusinessCommon.RunTimeProcessPart.StartTeachingTipChangedHandler StartTeachingTipChanged;
        public void OnStartTeachingTipChanged(StartTeachingTipChangedArgs args)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot make the call hit null.
            AddinService.EventHandler.BusinessCommon.RunTimeProcessPart.StartTeachingTipChangedHandler handler = StartTeachingTipChanged;
            if (handler != null)
                handler(args);
        }
        //------------------------------------------------

        public TeachingProcessControl()
        {
            _startTeachingParts.Clear();
            _finishClassParts.Clear();
        }
        //------------------------------------------------

        #region 上下课流程

        #region IStartTeachingPart
        List<WeakReference> _startTeachingParts = new List<WeakReference>();

        List<WeakReference> _finishClassParts = new List<WeakReference>();

        List<WeakReference> _waitremoveStartTeachingParts = new List<WeakReference>();
        List<WeakReference> _waitremoveFinishClassParts = new List<WeakReference>();

        List<WeakReference> _waitAddStartTeachingParts = new List<WeakReference>();
        List<WeakReference> _waitAddFinishClassParts = new List<WeakReference>();

        /// <summary>
        /// Skips the part if a live entry already targets an equal object, so registering the same
        /// object twice leaves one entry. Entries whose target has been collected are ignored in
        /// that check.
        /// </summary>
        void AddPart(ref List<WeakReference> parts, WeakReference part)
        {
            if (parts.Any(reference => reference.Target != null && reference.Target.Equals(part.Target)))
                return;
            parts.Add(part);
        }

        /// <summary>
        /// Collects matches first and removes them afterwards, because removing inside the foreach
        /// would invalidate the enumerator. Dead entries are always dropped; with part null, only
        /// pruning happens, which is how both passes start.
        /// </summary>
        void RemovePart(ref List<WeakReference> parts, WeakReference part = null)
        {
            var removingParts = new List<WeakReference>();
            foreach (var item in parts)
            {
                if (item.Target == null)
                {
                    removingParts.Add(item);
                    continue;
                }
                if (part == null)
                    continue;
                // Matching is by Equals on the targets, so every entry equal to part goes,
                // whichever WeakReference registered it.
                if (item.Target.Equals(part.Target))
                    removingParts.Add(item);
            }
            foreach (var item in removingParts)
            {
                parts.Remove(item);
            }
        }

        /// <summary>
        /// For each queued removal, deletes every entry whose live target equals it, then empties
        /// the queue. A queued reference whose target has been collected matches nothing.
        /// </summary>
        void ClearWaitRemovePart(ref List<WeakReference> waitRemoveParts, ref List<WeakReference> removeParts)
        {
            for (int i = 0; i < waitRemoveParts.Count; i++)
            {
                var waitRemovePart = waitRemoveParts[i];
                var removingParts = removeParts.FindAll(reference => reference.Target != null && reference.Target.Equals(waitRemovePart.Target));
                for (int j = 0; j < removingParts.Count; j++)
                {
                    var weakReference = removingParts[j];
                    removeParts.Remove(weakReference);
                }
            }
            waitRemoveParts.Clear();
        }

        void AddWaitAddPart(ref List<WeakReference> waitAddParts, ref List<WeakReference> addParts)
        {
            foreach (var waitAddPart in waitAddParts)
            {
                // Going through AddPart means queued parts already present are not added a second
                // time.
                AddPart(ref addParts, waitAddPart);
            }
            waitAddParts.Clear();
        }

        /// <summary>
        /// 在使用本方法时需确保部件负责释放自身【强烈建议-实例化部件
        /// </summary>
        /// <param name="part"></param>
        public void AddPart(object part)
        {
            // A null part is logged and ignored.
            if (part == null)
            {
                Log.Write(Log.LogType.Error, "添加上下课部件失败", "TeachingService.AddPart", "");
                return;
            }

            // The same WeakReference is shared by both lists when the part implements both
            // interfaces.
            var weakRefrence = new WeakReference(part);

            // Each else binds to the inner if, so a part arriving during a running pass is queued
            // rather than dropped. Braces must keep that pairing.
            if (part is IStartTeachingPart)
                if (!_isStartTeaching)
                    lock (_lockStartClassObj)
                    {
                        AddPart(ref _startTeachingParts, weakRefrence);
                    }
                else
                    _waitAddStartTeachingParts.Add(weakRefrence);

            if (part is IFinishClassPart)
                if (!_isFinishClassing)
                    lock (_lockFinishClassObj)
                    {
                        AddPart(ref _finishClassParts, weakRefrence);
                    }
                else
                    _waitAddFinishClassParts.Add(weakRefrence);
        }

        /// <summary>
        /// 在使用本方法时需确保部件负责释放自身【强烈建议-实例化部件
        /// </summary>
        /// <param name="part"></param>
        public void RemovePart(object part)
        {
            if (part == null)
            {
                Log.Write(Log.LogType.Error, "移除上下课部件失败", "TeachingService.AddPart", "");
                return;
            }

            // A fresh WeakReference is enough, because removal matches by target equality, not by
            // reference identity.
            var weakRefrence = new WeakReference(part);

            if (part is IStartTeachingPart)
                if (!_isStartTeaching)
                    lock (_lockStartClassObj)
                    {
                        RemovePart(ref _startTeachingParts, weakRefrence);
                    }
                else
                    _waitremoveStartTeachingParts.Add(weakRefrence);

            if (part is IFinishClassPart)
                if (!_isFinishClassing)
                    lock (_lockFinishClassObj)
                    {
                        RemovePart(ref _finishClassParts, weakRefrence);
                    }
                else
                    _waitremoveFinishClassParts.Add(weakRefrence);
        }

        #endregion

        /// <summary>
        /// Drops every registration but leaves the waiting lists untouched.
        /// </summary>
        public void InitService()
        {
            _startTeachingParts.Clear();
            _finishClassParts.Clear();
        }

        /// <summary>
        /// Returns false as soon as one part fails; error then carries what that part reported.
        /// </summary>
        public bool StartClass(StartTeachingEventArgs args, out RuntimeErrorInfo error)
        {
            // Prunes entries whose part has been collected before sorting and calling.
            RemovePart(ref _startTeachingParts);

            bool success = true;
            error = new RuntimeErrorInfo();

            if (_startTeachingParts != null)
            {
                _isStartTeaching = true;

                // Sorts by descending StartTeachingPriority; for example, priorities 5, 10 and 1
                // run as 10, 5, 1. Entries without a live target compare as equal to anything.
                _startTeachingParts.Sort((p1, p2) =>
                {
                    if (p1 == null || p2 == null || p1.Target == null || p2.Target == null)
                        return 0;
                    var part1 = p1.Target as IStartTeachingPart;
                    var part2 = p2.Target as IStartTeachingPart;
                    if (part1 != null && part2 != null)
                    {
                        if (part1.Equals(part2))
                            return 0;
                        // Ties compare as equal, and List.Sort is not stable, so it gives no
                        // fixed order among parts with equal priority.
                        if (part1.StartTeachingPriority > part2.StartTeachingPriority)
                            return -1;
                        if (part1.StartTeachingPriority < part2.StartTeachingPriority)
                            return 1;
                        return 0;
                    }
                    return 0;
                });


                lock (_lockStartClassObj)
                {
                    foreach (var startClassWeakRef in _startTeachingParts)
                    {
                        var startClassPart = startClassWeakRef.Target as IStartTeachingPart;
                        if (startClassPart != null)
                        {
                            // The first failure stops the pass, so lower-priority parts are not
                            // called.
                            if (!startClassPart.PartStartTeaching(args, out error))
                            {
                                Log.Write(Log.LogType.Error, error.ErrorMessage, "TeachingService.StartClass",
                                                      "");
                                success = false;
                                break;
                            }
                        }
                    }
                }
            }


            // Removals are applied before additions. So a part that was both queued for addition
            // and queued for removal during the pass ends up registered.
            lock (_lockStartClassObj)
            {
                ClearWaitRemovePart(ref _waitremoveStartTeachingParts, ref _startTeachingParts);
                AddWaitAddPart(ref _waitAddStartTeachingParts, ref _startTeachingParts);
            }
            _isStartTeaching = false;

            return success;
        }

        /// <summary>
        /// Unlike StartClass, a failing part does not stop the pass: every live part runs, and a
        /// failure only clears allSucceeded.
        /// </summary>
        public bool FinishClass(IContext context, out string errorMessage)
        {
            RemovePart(ref _finishClassParts);
            bool allSucceeded = true;

            if (_finishClassParts != null)
            {
                _isFinishClassing = true;
                // Same descending-priority order as StartClass, using FinishClassPriority.
                _finishClassParts.Sort((p1, p2) =>
                                          {
                                              if (p1 == null || p2 == null || p1.Target == null ||
                                                  p2.Target == null)
                                                  return 0;
                                              var part1 = p1.Target as IFinishClassPart;
                                              var part2 = p2.Target as IFinishClassPart;
                                              if (part1 != null && part2 != null)
                                              {
                                                  if (part1.Equals(part2))
                                                      return 0;
                                                  if (part1.FinishClassPriority > part2.FinishClassPriority)
                                                      return -1;
                                                  if (part1.FinishClassPriority < part2.FinishClassPriority)
                                                      return 1;
                                                  return 0;
                                              }
                                              return 0;
                                          });


                lock (_lockFinishClassObj)
                {
                    foreach (var finishClassWeakRef in _finishClassParts)
                    {
                        var finishClassPart = finishClassWeakRef.Target as IFinishClassPart;
                        if (finishClassPart != null)
                        {
                            // Each part's type name is logged before it runs, so the log shows how
                            // far the pass got.
                            Log.Write(Log.LogType.Info, finishClassPart.GetType().FullName, "下课流程");
                            if (!finishClassPart.PartFinishClass(context, out errorMessage))
                            {
                                Log.Write(Log.LogType.Error, errorMessage, finishClassPart.GetType().FullName,
                                          "TeachingService.FinishClass");
                                allSucceeded = false;
                            }
                        }
                    }
                }
            }

            lock (_lockFinishClassObj)
            {
                ClearWaitRemovePart(ref _waitremoveFinishClassParts, ref _finishClassParts);
                AddWaitAddPart(ref _waitAddFinishClassParts, ref _finishClassParts);
            }
            _isFinishClassing = false;

            // errorMessage is set to empty before returning, whatever the parts reported. Failures
            // are visible only through the return value and the error log.
            errorMessage = string.Empty;
            return allSucceeded;
        }

        #endregion


        public void Dispose()
        {

        }

    }
}
