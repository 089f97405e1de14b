/*
 * Declares how the current context is read, replaced, switched by ContextType and updated piece by
 * piece, such as system config, run type, teaching infos, courseware, catalog and lesson package.
 */
using System.Collections.Generic;
using AddinService.Enum;
using AddinService.Model.SystemConfig;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;

namespace AddinService.Interface.Context
{
    public interface IContextManager
    {
        /// <summary>
        /// Although named like a method, this is a read-only property.
        /// </summary>
        IContext GetCurrentContext { get; }

        void UpdateContext(IContext context);

        void ChangeContext(ContextType type);

        void FinishClass();

        void UpdateSystemConfig(SystemConfigModel config);

        void UpdateRunType(RunType runType);

        void UpdateUserTeachInfos(List<UserInitInfo> userInitInfos);

        /// <summary>
        /// Takes the old prepare log id alongside the new courseware, so the previous id is
        /// available when the sync completes.
        /// </summary>
        void CoursewareSyncCompleted(PrepareLogInfo currentCourseware, string oldPrepareLogId);

        void UpdateCurrentCatalog(BookInfo bookInfo, CatalogInfo catalogInfo);

        void UpdateTeachContextBookContentId(string contentId);

        void UpdateCurrentLessonPackage(LessonPackageInfo newLessonInfo);
    }
}
