/*
 * Hands out the teach-task player services. The first construction fills a static
 * TeachTaskDeriveClassStorage from the host's manifest metadata, and later instances skip this
 * because the field is already set. Player services are chosen by usage environment: PrepareCenter
 * gets a prepare service, and any other environment gets a teach service when built from
 * TeachTaskInfo, or a localized exception when built from metadata. The converter and view
 * services are new on each call, while the class-student service comes from
 * ClassStudentService.GetInstance.
 */
using AddinService.Interface.TeachTask;
using AddinService.Interface.TeachTaskPlayer;
using AddinService.Interface.TeachTaskPlayer.Service;
using AddinService.Model.TeachTask;
using AddinService.Model.TeachTaskPlayer;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.TeachTaskPlayer.Component;
using RalmeNix.TeachTaskPlayer.Service;
using System;
using AddinService.Enum.TeachTask;

namespace RalmeNix.TeachTaskPlayer
{
    /// <summary>
    /// TeachTask服务工厂类
    /// </summary>
    internal class TeachTaskPlayerServiceFactory : ITeachTaskPlayerServiceFactory
    {
        /// <summary>
        /// Shared by every factory instance; a non-null value marks that the manifest read has
        /// already run.
        /// </summary>
        private static TeachTaskDeriveClassStorage _teachTaskDeriveClassStorage;
        /// <summary>
        /// 授课服务方法
        /// </summary>
        public TeachTaskPlayerServiceFactory()
        {
            if (_teachTaskDeriveClassStorage == null)
            {
                _teachTaskDeriveClassStorage = new TeachTaskDeriveClassStorage();
                // Read is static and is called on the type, so the instance stored above serves
                // here only as the done-marker.
                TeachTaskDeriveClassStorage.Read(CoreFactory.GetInstance().ManifestMetaProvide().GetManifestMetaList());
            }
        }

        /// <summary>
        /// 获取教学环节播放服务
        /// </summary>
        /// <param name="teachTaskInfo">教学环节信息</param>
        /// <param name="lessonPackage"></param>
        /// <returns>教学环节服务</returns>
        public ITeachTaskPlayerService GetTeachTaskPlayerService(TeachTaskInfo teachTaskInfo, LessonPackageInfo lessonPackage, string classId = "", int childIndex = 0)
        {
            if (teachTaskInfo.TeachTaskUsageEnvironment == TeachTaskUsageEnvironment.PrepareCenter)
            {
                return new TeachTaskPlayerPrepareService(teachTaskInfo, lessonPackage, classId, childIndex);
            }
            // Every environment other than PrepareCenter lands here; lessonPackage is not passed
            // on in this branch.
            return new TeachTaskPlayerTeachService(teachTaskInfo, classId, childIndex);
        }

        /// <summary>
        /// 获取教学环节播放服务
        /// </summary>
        /// <param name="metaData">教学环节数据</param>
        /// <param name="lessonPackage"></param>
        /// <returns>教学环节服务</returns>
        public ITeachTaskPlayerService GetTeachTaskPlayerService(TeachTaskMetaData metaData,LessonPackageInfo lessonPackage)
        {
            if (metaData.TeachTaskUsageEnvironment == TeachTaskUsageEnvironment.PrepareCenter)
            {
                return new TeachTaskPlayerPrepareService(metaData, lessonPackage);
            }
            // Metadata is accepted only for PrepareCenter; any other environment throws with a
            // message looked up by key.
            throw new Exception(LanguageFactory.GetStringByKey("TeachTaskPlayer_TeachingDotSupportNewTask"));
        }

        /// <summary>
        /// 获取模型转换服务
        /// </summary>
        /// <returns></returns>
        public ITaskModelConverterService GetTaskModelConverterService()
        {
            return new TaskModelConverterService();
        }

        /// <summary>
        /// 获取教学环节的viewService
        /// </summary>
        public ITeachTaskViewService GetTeachTaskViewService()
        {
            return new TeachTaskViewService();
        }

        /// <summary>
        /// 获取获取班级学生信息服务
        /// </summary>
        /// <returns></returns>
        public IClassStudentService GetClassStudentService()
        {
            return ClassStudentService.GetInstance();
        }
    }
}
