/*
 * Exposes each plugin service factory as a static read-only property. Each getter asks the
 * CoreFactory singleton, obtained through GetInstance, for the factory of the requested interface
 * type. The lookup repeats on every read and this class caches nothing, so CoreFactory, not this
 * class, decides whether two reads return the same object. Every getter passes null as the single
 * argument of GetServiceFactory. Adding a service means adding one more property of the same
 * one-line form, with its interface as both property type and type argument.
 */
using AddinService.Interface.ClassTest;
using AddinService.Interface.Courseware;
using AddinService.Interface.ExamCenter;
using AddinService.Interface.Formula;
using AddinService.Interface.GeneralFile;
using AddinService.Interface.MindMap;
using AddinService.Interface.Paper;
using AddinService.Interface.PrepareCenter;
using AddinService.Interface.PrepareLesson;
using AddinService.Interface.Projection;
using AddinService.Interface.Question;
using AddinService.Interface.QuestionImport;
using AddinService.Interface.ResourceAddIn;
using AddinService.Interface.ResourceCenter;
using AddinService.Interface.ResourceFlow;
using AddinService.Interface.ResourcePlayer;
using AddinService.Interface.ResourcePush;
using AddinService.Interface.TaskRecord;
using AddinService.Interface.TeachCenter;
using AddinService.Interface.TeachPlan;
using AddinService.Interface.TeachPPT;
using AddinService.Interface.Vote;
using RalmeNix.Core;


namespace AddinService.Interface
{
    /// <summary>
    /// 向用户界面提供对外访问插件的接口，用户界面通过这个静态类得到操作插件的工厂，
    /// 然后再通过工厂得到具体功能的服务。每次使用都是单例。
    /// 这么设计的目的：
    /// 1.所有插件服务遵循统一的访问机制。
    /// 2.解耦，其它地方任何需要访问插件的地方都通过这个类进行，统一管理。
    /// 3.以后可以由统一的配置文件管理需要那些插件服务，用户界面不需要改动。
    /// </summary>
    public static class CoreService
    {
        /// <summary>
        /// A caller that needs a factory several times can keep the returned reference in a local.
        /// That avoids repeating the GetInstance and lookup calls on each property access.
        /// </summary>
        public static IResourceFlowFactory FlowFactory { get { return CoreFactory.GetInstance().GetServiceFactory<IResourceFlowFactory>(null); } }

        /// <summary>
        /// Property names do not always repeat the interface name; for instance CourcewareFactory
        /// returns ICourcewareServiceFactory. When tracing a service, search by the interface.
        /// </summary>
        public static ICourcewareServiceFactory CourcewareFactory { get { return CoreFactory.GetInstance().GetServiceFactory<ICourcewareServiceFactory>(null); } }

        public static IResourcePlayerServiceFactory PlayerFactory { get { return CoreFactory.GetInstance().GetServiceFactory<IResourcePlayerServiceFactory>(null); } }

        public static IQuestionServiceFactory QuestionFactory { get { return CoreFactory.GetInstance().GetServiceFactory<IQuestionServiceFactory>(null); } }

        public static IPrepareLessonServiceFactory PrepareLessonFactory { get { return CoreFactory.GetInstance().GetServiceFactory<IPrepareLessonServiceFactory>(null); } }

        public static IGeneralFileServiceFactory GeneralFileFactory { get { return CoreFactory.GetInstance().GetServiceFactory<IGeneralFileServiceFactory>(null); } }

        public static IProjectionServiceFactory ProjectionFactory { get { return CoreFactory.GetInstance().GetServiceFactory<IProjectionServiceFactory>(null); } }

        public static IVoteServiceFactory VoteFactory { get { return CoreFactory.GetInstance().GetServiceFactory<IVoteServiceFactory>(null); } }

        public static IQuestionImportServiceFactory QuestionImportFactory { get { return CoreFactory.GetInstance().GetServiceFactory<IQuestionImportServiceFactory>(null); } }

        //预设课程工厂类
        public static IPrepareCenterServiceFcatory PrepareCenterFactory { get { return CoreFactory.GetInstance().GetServiceFactory<IPrepareCenterServiceFcatory>(null); } }

        public static IExamCenterServiceFactory ExamCenterFactory { get { return CoreFactory.GetInstance().GetServiceFactory<IExamCenterServiceFactory>(null); } }

        public static IMindMapServiceFactory MindMapFactory { get { return CoreFactory.GetInstance().GetServiceFactory<IMindMapServiceFactory>(null); } }

        public static IFormulaServiceFactory FormulaFactory { get { return CoreFactory.GetInstance().GetServiceFactory<IFormulaServiceFactory>(null); } }

        public static IPaperServiceFactory PaperFactory { get { return CoreFactory.GetInstance().GetServiceFactory<IPaperServiceFactory>(null); } }

        /// <summary>
        /// ResourceCenterFactory and ResourceServiceFactory further down request different
        /// interfaces and so are separate lookups, even though both names mention resources.
        /// </summary>
        public static IResourceCenterServiceFactory ResourceCenterFactory { get { return CoreFactory.GetInstance().GetServiceFactory<IResourceCenterServiceFactory>(null); } }

        public static IResourcePushServiceFactory ResourcePushFactory { get { return CoreFactory.GetInstance().GetServiceFactory<IResourcePushServiceFactory>(null); } }

        public static ITaskRecordServiceFactory TaskRecordFactory { get { return CoreFactory.GetInstance().GetServiceFactory<ITaskRecordServiceFactory>(null); } }

        public static ITeachPowerPointServiceFactory TeachPowerPointFactory { get { return CoreFactory.GetInstance().GetServiceFactory<ITeachPowerPointServiceFactory>(null); } }

        public static ITeacherCenterServiceFactory TeacherCenterFactory { get { return CoreFactory.GetInstance().GetServiceFactory<ITeacherCenterServiceFactory>(null); } }

        /// <summary>
        /// This property and the two after it keep the ServiceFactory suffix in the property name;
        /// their lookup works the same way as the others.
        /// </summary>
        public static IResourceServiceFactory ResourceServiceFactory { get { return CoreFactory.GetInstance().GetServiceFactory<IResourceServiceFactory>(null); } }

        public static ITeachPlanServiceFactory TeachPlanServiceFactory { get { return CoreFactory.GetInstance().GetServiceFactory<ITeachPlanServiceFactory>(null); } }

        /// <summary>
        /// As with every property here, the returned value is not checked, so a null from
        /// GetServiceFactory would reach the caller unchanged.
        /// </summary>
        public static IClassTestServiceFactory ClassTestServiceFactory { get { return CoreFactory.GetInstance().GetServiceFactory<IClassTestServiceFactory>(null); } }
    }
}
