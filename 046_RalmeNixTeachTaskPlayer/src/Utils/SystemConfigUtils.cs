/*
 * Maps teach task types to system-config module keys and answers feature questions from the
 * PreparationConfig module settings held in ContextService.AddInDataCtx. GetModuleKey and
 * ModuleKeyToTeachTaskType are inverse switches over the same ten pairs, and each falls back to
 * CardTask. The feature checks first map a task type to its module key and then walk that module's
 * FunctionSettings dictionary, stopping at the first missing piece. The remaining checks depend
 * only on the task type or on the subject of the current lesson package.
 */
using AddinService.Enum;
using AddinService.Enum.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.TeachTaskPlayer.Service;
using System.Collections.Generic;

namespace RalmeNix.TeachTaskPlayer.Utils
{
    public static class SystemConfigUtils
    {
        /// <summary>
        /// 根据教学任务类型返回对应对象ModuleKey
        /// </summary>
        /// <param name="teachTaskType"></param>
        /// <returns></returns>
        public static AddinService.Model.SystemConfig.ModuleKey GetModuleKey(TeachTaskType teachTaskType)
        {
            // A task type outside the ten listed, such as TeachTask, maps to CardTask. Its
            // settings are therefore read from the CardTask module.
            switch (teachTaskType)
            {
                case TeachTaskType.CardTask:
                    return AddinService.Model.SystemConfig.ModuleKey.CardTask;
                case TeachTaskType.StudioCardTask:
                    return AddinService.Model.SystemConfig.ModuleKey.StudioCardTask;
                case TeachTaskType.Do:
                    return AddinService.Model.SystemConfig.ModuleKey.Do;
                case TeachTaskType.Answer:
                    return AddinService.Model.SystemConfig.ModuleKey.Answer;
                case TeachTaskType.Discuss:
                    return AddinService.Model.SystemConfig.ModuleKey.Discuss;
                case TeachTaskType.Topic:
                    // This is the only pair whose names differ: Topic maps to A_Topic, and the
                    // reverse switch maps A_Topic back to Topic.
                    return AddinService.Model.SystemConfig.ModuleKey.A_Topic;
                case TeachTaskType.Task:
                    return AddinService.Model.SystemConfig.ModuleKey.Task;
                case TeachTaskType.StudioTask:
                    return AddinService.Model.SystemConfig.ModuleKey.StudioTask;
                case TeachTaskType.Report:
                    return AddinService.Model.SystemConfig.ModuleKey.Report;
                case TeachTaskType.StudioReport:
                    return AddinService.Model.SystemConfig.ModuleKey.StudioReport;
                default:
                    return AddinService.Model.SystemConfig.ModuleKey.CardTask;
            }
        }

        public static TeachTaskType ModuleKeyToTeachTaskType(AddinService.Model.SystemConfig.ModuleKey moduleKey)
        {
            // Unknown keys fall back to CardTask. A round trip through GetModuleKey therefore
            // returns the original type only for the ten mapped types.
            switch (moduleKey)
            {
                case AddinService.Model.SystemConfig.ModuleKey.CardTask:
                    return TeachTaskType.CardTask;
                case AddinService.Model.SystemConfig.ModuleKey.StudioCardTask:
                    return TeachTaskType.StudioCardTask;
                case AddinService.Model.SystemConfig.ModuleKey.Do:
                    return TeachTaskType.Do;
                case AddinService.Model.SystemConfig.ModuleKey.Answer:
                    return TeachTaskType.Answer;
                case AddinService.Model.SystemConfig.ModuleKey.Discuss:
                    return TeachTaskType.Discuss;
                case AddinService.Model.SystemConfig.ModuleKey.A_Topic:
                    return TeachTaskType.Topic;
                case AddinService.Model.SystemConfig.ModuleKey.Task:
                    return TeachTaskType.Task;
                case AddinService.Model.SystemConfig.ModuleKey.StudioTask:
                    return TeachTaskType.StudioTask;
                case AddinService.Model.SystemConfig.ModuleKey.Report:
                    return TeachTaskType.Report;
                case AddinService.Model.SystemConfig.ModuleKey.StudioReport:
                    return TeachTaskType.StudioReport;
                default:
                    return TeachTaskType.CardTask;
            }
        }

        /// <summary>
        /// 获取本系统中已加载的服务功能所对应的TeachTaskType
        /// </summary>
        /// <param name="currentTaskType"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<TeachTaskType> GetSystemTaskTypes(this TeachTaskType currentTaskType)
        {
            // The order of this list sets the order of the returned task types. A new task type
            // has to be added here and in both switches before it can appear in the result.
            System.Collections.Generic.List<AddinService.Model.SystemConfig.ModuleKey> allModuleKeys = new List<AddinService.Model.SystemConfig.ModuleKey>();
            allModuleKeys.Add(AddinService.Model.SystemConfig.ModuleKey.CardTask);
            allModuleKeys.Add(AddinService.Model.SystemConfig.ModuleKey.StudioCardTask);
            allModuleKeys.Add(AddinService.Model.SystemConfig.ModuleKey.Do);
            allModuleKeys.Add(AddinService.Model.SystemConfig.ModuleKey.Answer);
            allModuleKeys.Add(AddinService.Model.SystemConfig.ModuleKey.Discuss);
            allModuleKeys.Add(AddinService.Model.SystemConfig.ModuleKey.A_Topic);
            allModuleKeys.Add(AddinService.Model.SystemConfig.ModuleKey.Task);
            allModuleKeys.Add(AddinService.Model.SystemConfig.ModuleKey.StudioTask);
            allModuleKeys.Add(AddinService.Model.SystemConfig.ModuleKey.Report);
            allModuleKeys.Add(AddinService.Model.SystemConfig.ModuleKey.StudioReport);

            var taskTypes = new List<TeachTaskType>();
            var moduleConfig = RalmeNix.TeachTaskPlayer.Service.ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings;
            foreach (var item in allModuleKeys)
            {
                var type = ModuleKeyToTeachTaskType(item);
                // The caller's own type is added even if its module is missing or not loaded. For
                // example, with currentTaskType Discuss and only Do loaded, the result is [Do,
                // Discuss] in list order. A type outside the ten, such as TeachTask, never appears
                // in the result.
                if (type == currentTaskType)
                {
                    taskTypes.Add(type);
                }
                else
                {
                    // Any other type counts only when its module has an entry and that entry's
                    // IsLoad is true. The ContainsKey test runs before the indexer lookup.
                    if (moduleConfig.ContainsKey(item) && moduleConfig[item].IsLoad)
                    {
                        taskTypes.Add(type);
                    }
                }
            }
            return taskTypes;
        }

        public static bool IsSupportScoreVote()
        {
            var moduleConfig = RalmeNix.TeachTaskPlayer.Service.ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings;
            // Short-circuit chain: a missing Discuss module, a null FunctionSettings or a missing
            // ScoreVote entry each give false before the next lookup runs. The result is true only
            // when ScoreVote's IsLoad is set.
            return moduleConfig.ContainsKey(AddinService.Model.SystemConfig.ModuleKey.Discuss)
                && moduleConfig[AddinService.Model.SystemConfig.ModuleKey.Discuss].FunctionSettings != null
                && moduleConfig[AddinService.Model.SystemConfig.ModuleKey.Discuss].FunctionSettings.ContainsKey(AddinService.Model.SystemConfig.FunctionKey.ScoreVote)
                && moduleConfig[AddinService.Model.SystemConfig.ModuleKey.Discuss].FunctionSettings[AddinService.Model.SystemConfig.FunctionKey.ScoreVote].IsLoad;
        }

        /// <summary>
        /// Same chain of checks as IsSupportScoreVote, for AllowClientReDo on the module of the
        /// given type.
        /// </summary>
        public static bool GetCanResubmit(TeachTaskType teachTaskType)
        {
            // The module comes from GetModuleKey. An unmapped type such as TeachTask therefore
            // reads the CardTask module's AllowClientReDo setting.
            var moduleKey = GetModuleKey(teachTaskType);
            var moduleConfig = RalmeNix.TeachTaskPlayer.Service.ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings;
            return moduleConfig.ContainsKey(moduleKey)
                && moduleConfig[moduleKey].FunctionSettings != null
                && moduleConfig[moduleKey].FunctionSettings.ContainsKey(AddinService.Model.SystemConfig.FunctionKey.AllowClientReDo)
                && moduleConfig[moduleKey].FunctionSettings[AddinService.Model.SystemConfig.FunctionKey.AllowClientReDo].IsLoad;
        }

        /// <summary>
        /// Uses the same guard chain on AllowClientBack for the module mapped from the type. It
        /// returns false if the module, its FunctionSettings or the entry is missing.
        /// </summary>
        public static bool GetAllowSendBack(TeachTaskType teachTaskType)
        {
            var moduleKey = GetModuleKey(teachTaskType);
            var moduleConfig = RalmeNix.TeachTaskPlayer.Service.ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings;
            return moduleConfig.ContainsKey(moduleKey)
                && moduleConfig[moduleKey].FunctionSettings != null
                && moduleConfig[moduleKey].FunctionSettings.ContainsKey(AddinService.Model.SystemConfig.FunctionKey.AllowClientBack)
                && moduleConfig[moduleKey].FunctionSettings[AddinService.Model.SystemConfig.FunctionKey.AllowClientBack].IsLoad;
        }

        /// <summary>
        /// Reads AllowClientAppraise through the same chain. Any missing step gives false rather
        /// than a lookup on an absent entry.
        /// </summary>
        public static bool GetIsAllowEval(TeachTaskType teachTaskType)
        {
            var moduleKey = GetModuleKey(teachTaskType);
            var moduleConfig = RalmeNix.TeachTaskPlayer.Service.ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings;
            return moduleConfig.ContainsKey(moduleKey)
                && moduleConfig[moduleKey].FunctionSettings != null
                && moduleConfig[moduleKey].FunctionSettings.ContainsKey(AddinService.Model.SystemConfig.FunctionKey.AllowClientAppraise)
                && moduleConfig[moduleKey].FunctionSettings[AddinService.Model.SystemConfig.FunctionKey.AllowClientAppraise].IsLoad;
        }

        /// <summary>
        /// 是否支持设置限时
        /// </summary>
        /// <param name="teachTaskType"></param>
        /// <returns></returns>
        public static bool IsSupportAnswerTime(TeachTaskType teachTaskType)
        {
            // This is a fixed list that ignores the config: only Answer, CardTask and Do return
            // true. Studio variants such as StudioCardTask return false.
            if (teachTaskType == TeachTaskType.Answer
                || teachTaskType == TeachTaskType.CardTask
                || teachTaskType == TeachTaskType.Do)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否支持生成错题
        /// </summary>
        /// <param name="teachTaskType"></param>
        /// <returns></returns>
        public static bool IsSupportGleanWrongQuestion(TeachTaskType teachTaskType)
        {
            // Only Answer returns true, and no module setting is consulted.
            return teachTaskType == TeachTaskType.Answer;
        }

        /// <summary>
        /// 是否英语教学通
        /// </summary>
        /// <returns></returns>
        public static bool IsEnglishSubject()
        {
            // With no lesson package or an empty subjectId, the method returns false without
            // calling the dictionary service.
            if (ContextService.CurrentLessonPackage == null
                || string.IsNullOrEmpty(ContextService.CurrentLessonPackage.subjectId))
            {
                return false;
            }
            else
            {
                // The subject id is resolved to a SubjectType through the dictionary constant
                // service, and only English returns true.
                var subject = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetSubjectTypeById(ContextService.CurrentLessonPackage.subjectId);
                if (AddinService.Enum.Business.SubjectType.English == subject)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
