/*
 * Keeps one IContext per ContextType for the whole process and tracks which type is current. The
 * singleton holds each context only through a WeakReference, so a context stays reachable only
 * while something else holds it, and any lookup can yield null once it has been collected.
 * UpdateContext stores a context in its slot and makes that type current, and GetCurrentContext
 * then reads that slot. The broadcast Update methods walk all slots under the table's SyncRoot
 * lock and push shared settings, user data or the selected book into every live context.
 * FinishClass, CoursewareSyncCompleted and UpdateCurrentLessonPackage act on the current context
 * alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Context;
using AddinService.Model.SystemConfig;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.PrepareLog.Enums;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.BusinessFramework.RemoteHelps;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    internal class ContextManager:IContextManager
    {
        /// <summary>
        ///     单一实例必需字段
        /// </summary>
        private static readonly ContextManager Manger = new ContextManager();

        /// <summary>
        /// Maps each ContextType to a WeakReference whose Target is the registered context or null.
        /// The constructor gives every enum value a slot, and slots are never removed, only
        /// retargeted.
        /// </summary>
        private readonly Hashtable _contexts;
        /// <summary>
        /// The type GetCurrentContext reads. ChangeContext writes it without taking the SyncRoot
        /// lock.
        /// </summary>
        private ContextType _currentContentType;

        /// <summary>
        /// The static field initializer builds the instance once, when the type is first used, so
        /// all callers share the same slots and the same current type.
        /// </summary>
        internal static ContextManager Instance
        {
            get
            {
                return Manger;
            }
        }

        private ContextManager()
        {
            _contexts = new Hashtable();

            // Creating a slot for every enum value up front means ContainsKey in the lookup and
            // update paths holds for any defined ContextType. Each slot starts with a null target
            // until UpdateContext fills it.
            foreach (object enumValue in Enum.GetValues(typeof(ContextType)))
            {
                _contexts.Add((ContextType)enumValue, new WeakReference(null));
            }
            // Until ChangeContext or UpdateContext runs, GetCurrentContext reads the
            // PersonalLessonPrepare slot, which is null if no such context was registered.
            _currentContentType = ContextType.PersonalLessonPrepare;
        }

        /// <summary>
        /// Returns null when the type has no slot, when the slot is not a WeakReference, or when
        /// its context was never set or has been collected. Callers that dereference the result
        /// need a live context in that slot.
        /// </summary>
        private IContext GetContextByType(ContextType type)
        {
            IContext context = null;
            lock (_contexts.SyncRoot)
            {
                if (_contexts.ContainsKey(type))
                {
                    WeakReference referenceContex = _contexts[type] as WeakReference;
                    if (referenceContex != null)
                    {
                        context = referenceContex.Target as IContext;
                    }
                }
            }
            return context;
        }

        public IContext GetCurrentContext
        {
            get
            {
                return GetContextByType(_currentContentType);
            }
        }

        /// <summary>
        /// Registers context in its type's slot and switches to that type. context must not be
        /// null, because its ContextType is read before anything else.
        /// </summary>
        public void UpdateContext(IContext context)
        {
            var wp = new WeakReference(context);
            lock (_contexts.SyncRoot)
            {
                if (_contexts.ContainsKey(context.ContextType))
                {
                    WeakReference referenceContex = _contexts[context.ContextType] as WeakReference;
                    if (referenceContex != null)
                    {
                        // Only the target of the existing WeakReference is replaced, so the table
                        // keeps one reference object per type. The new WeakReference only passes
                        // context through as its Target.
                        referenceContex.Target = wp.Target;
                    }
                }
            }
            // Runs outside the lock, and it runs even when the type had no slot. An undefined
            // ContextType therefore still becomes current, and later reads of the current context
            // return null.
            ChangeContext(context.ContextType);
        }

        /// <summary>
        /// Only switches which slot GetCurrentContext reads. It does not check that the slot holds
        /// a live context.
        /// </summary>
        public void ChangeContext(ContextType type)
        {
            _currentContentType = type;
        }

        /// <summary>
        /// 课程结束
        /// </summary>
        public void FinishClass()
        {
            // The current context is read again through the slot for each assignment. A live
            // PreviewAndUpload context must already be registered, or the next line throws
            // NullReferenceException.
            ChangeContext(ContextType.PreviewAndUpload);
            this.GetCurrentContext.Environment = ResourceEnvironment.Downloaded;
            this.GetCurrentContext.TeachModel = TeachModel.Normal;
        }

        /// <summary>
        /// Gives every live context the same config instance. Collected or empty slots are skipped,
        /// and a context registered later does not receive the config from this call.
        /// </summary>
        public void UpdateSystemConfig(SystemConfigModel config)
        {
            lock (_contexts.SyncRoot)
            {
                foreach (object key in _contexts.Keys)
                {
                    WeakReference referenceContex = _contexts[key] as WeakReference;
                    if (referenceContex != null)
                    {
                        IContext context = referenceContex.Target as IContext;
                        if (context != null)
                            context.SystemConfig = config;
                    }
                }
            }
        }

        public void UpdateRunType(RunType runType)
        {
            lock (_contexts.SyncRoot)
            {
                foreach (object key in _contexts.Keys)
                {
                    WeakReference referenceContex = _contexts[key] as WeakReference;
                    if (referenceContex != null)
                    {
                        IContext context = referenceContex.Target as IContext;
                        if(context!=null)
                            context.RunType = runType;
                    }
                }
            }
            // Set after the lock is released. Linking to the service is allowed for every run type
            // except Offline.
            ServerLinkHelper.CanLinkToService = runType!=RunType.Offline ;
        }

        public void UpdateUserTeachInfos(List<UserInitInfo> userInitInfos)
        {
            GetUserInfoResp userTeachingInfo = null;
            // Only the first entry supplies the summary. For a null or empty list,
            // UserTeachingInfo becomes null while UserTeachingInfos is set to the list exactly as
            // given.
            if (userInitInfos != null && userInitInfos.Any())
            {
                userTeachingInfo = new GetUserInfoResp
                                       {
                                           subjectid = userInitInfos[0].subjectId,
                                           grade = userInitInfos[0].grade,
                                           term = userInitInfos[0].term,
                                           paragraphid = userInitInfos[0].paragraphId
                                       };
            }
            lock (_contexts.SyncRoot)
            {
                foreach (object key in _contexts.Keys)
                {
                    WeakReference referenceContex = _contexts[key] as WeakReference;
                    if (referenceContex != null)
                    {
                        IContext context = referenceContex.Target as IContext;
                        if (context != null)
                        {
                            context.UserTeachingInfos = userInitInfos;
                            context.UserTeachingInfo = userTeachingInfo;
                        }
                    }
                }
            }
        }
        
        public void CoursewareSyncCompleted(PrepareLogInfo currentCourseware, string oldPrepareLogId)
        {
            // Swaps in the synced courseware only when the current one still carries
            // oldPrepareLogId. A completion for a courseware the user has already left therefore
            // does not overwrite the one now open.
            if (this.GetCurrentContext.CurrentCourseware.preparelogId == oldPrepareLogId)
            {
                this.GetCurrentContext.CurrentCourseware = currentCourseware;
            }
        }

        /// 更新全局课件集合对象
        public void UpdateCurrentCatalog(BookInfo bookInfo, CatalogInfo catalogInfo)
        {
            // With no book, nothing changes. With a book, every live context gets its own new
            // LessonPackageInfo and PrepareLogInfo, replacing what it held.
            if (bookInfo == null)
            {
                return;
            }
            string epubType = bookInfo.epubType;
            // The courseware type is Textbook unless the book's epubType string equals the
            // AssessmentPlansEpub value, in which case it is Practice.
            string prepareType = EnumUtils.EnumToString(PreparelogTypeEnum.Textbook);
            if (epubType == EnumUtils.EnumToString(EpubTypeEnum.AssessmentPlansEpub))
            {
                prepareType = EnumUtils.EnumToString(PreparelogTypeEnum.Practice);
            }
            lock (_contexts.SyncRoot)
            {
                foreach (object key in _contexts.Keys)
                {
                    WeakReference referenceContex = _contexts[key] as WeakReference;
                    if (referenceContex != null)
                    {
                        IContext context = referenceContex.Target as IContext;
                        if (context != null)
                        {
                            // The book's paragraphId fills schoolSection. The catalog fields stay
                            // unset when catalogInfo is null, both here and on the courseware
                            // below.
                            context.CurrentLessonPackage =new LessonPackageInfo
                            {
                                bookName = bookInfo.bookName,
                                bookId = bookInfo.bookId,
                                isUserDefinedBook = bookInfo.isUserDefinedBook,
                                subjectId = bookInfo.subjectId,
                                termId = bookInfo.termId,
                                termName = bookInfo.termName,
                                schoolSection = bookInfo.paragraphId,
                                gradeId = bookInfo.gradeId,
                                contentId = bookInfo.contentId
                            };
                            if (catalogInfo != null)
                            {
                                context.CurrentLessonPackage.catalogId = catalogInfo.catalogId;
                                context.CurrentLessonPackage.catalogName = catalogInfo.catalogName;
                            }
                            context.CurrentCourseware = new PrepareLogInfo
                            {
                                bookId = bookInfo.bookId,
                                subjectId = bookInfo.subjectId,
                                termId = bookInfo.termId,
                                schoolSection = bookInfo.paragraphId,
                                gradeId = bookInfo.gradeId,
                                preparelogType = prepareType,
                                contentId = bookInfo.contentId
                            };
                            if (catalogInfo != null)
                            {
                                context.CurrentCourseware.catalogId = catalogInfo.catalogId;
                                context.CurrentCourseware.catalogName = catalogInfo.catalogName;
                            }
                        }
                    }
                }
            }
        }

        public void UpdateCurrentLessonPackage(LessonPackageInfo newLessonInfo)
        {
            // The old package is read before it is replaced so its base fields can be copied onto
            // the new one. A null argument is replaced by an empty LessonPackageInfo.
            LessonPackageInfo oldInfo = this.GetCurrentContext.CurrentLessonPackage;
            if (newLessonInfo != null)
            {
               this.GetCurrentContext.CurrentLessonPackage = newLessonInfo;
               // The copy runs after the assignment, so the old package's book, subject, term,
               // grade, content and catalog values win. For example, a new package with bookId B2
               // replacing one with B1 ends up with B1. Fields outside the copied set keep the new
               // package's values.
               BaseBusinessInfoCopy(oldInfo);
            }
            else
            {
                this.GetCurrentContext.CurrentLessonPackage = new LessonPackageInfo();
                BaseBusinessInfoCopy(oldInfo);
            }
        }

        void BaseBusinessInfoCopy(LessonPackageInfo oldInfo)
        {
            // With no previous package, nothing is copied and the new package is kept unchanged.
            if (oldInfo == null)
                return;
            this.GetCurrentContext.CurrentLessonPackage.bookId = oldInfo.bookId;
            this.GetCurrentContext.CurrentLessonPackage.bookName = oldInfo.bookName;
            this.GetCurrentContext.CurrentLessonPackage.subjectId = oldInfo.subjectId;
            this.GetCurrentContext.CurrentLessonPackage.termId = oldInfo.termId;
            this.GetCurrentContext.CurrentLessonPackage.termName = oldInfo.termName;
            this.GetCurrentContext.CurrentLessonPackage.schoolSection = oldInfo.schoolSection;
            this.GetCurrentContext.CurrentLessonPackage.gradeId = oldInfo.gradeId;

            this.GetCurrentContext.CurrentLessonPackage.contentId = oldInfo.contentId;
            this.GetCurrentContext.CurrentLessonPackage.catalogId = oldInfo.catalogId;
            this.GetCurrentContext.CurrentLessonPackage.catalogName = oldInfo.catalogName;
            this.GetCurrentContext.CurrentLessonPackage.isUserDefinedBook = oldInfo.isUserDefinedBook;

        }

        public void UpdateTeachContextBookContentId(string contentId)
        {
            lock (_contexts.SyncRoot)
            {
                foreach (object key in _contexts.Keys)
                {
                    WeakReference referenceContex = _contexts[key] as WeakReference;
                    if (referenceContex != null)
                    {
                        IContext context = referenceContex.Target as IContext;
                        // Only TeacherCenter contexts are touched, and their existing
                        // CurrentCourseware is edited in place. Each such context must therefore
                        // already hold a courseware.
                        if (context != null && context.ContextType == ContextType.TeacherCenter )
                        {
                            context.CurrentCourseware.contentId = contentId;
                        }
                    }
                }
            }
        }
    }
}
