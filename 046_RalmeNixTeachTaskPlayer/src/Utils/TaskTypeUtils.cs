/*
 * Converts between teach task types and the string codes used for activity types, task types and
 * section types, and picks a display name for a task type by the current UI language.
 * GetActivityTypeByTeachTaskType and GetTeachTaskTypeByActivityType are inverses for the ten
 * listed types, so Vote gives "22" and "22" gives Vote back.
 */
using RalmeNix.BusinessCommon;
using AddinService.Enum;
using AddinService.Enum.TeachTask;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeachTaskPlayer.Utils
{
    public static class TaskTypeUtils
    {
        //根据移动端转换任务类型为教学助手任务类型
        public static string GetActivityTypeByTeachTaskType(this TeachTaskType teachTaskType)
        {
            // Any type not listed yields an empty string, which GetTeachTaskTypeByActivityType
            // turns into Course, so such a type does not survive a round trip.
            switch (teachTaskType)
            {
                case TeachTaskType.Favorites:
                    return "2";//导入收藏夹
                case TeachTaskType.Shake:
                    return "3";//摇一摇
                case TeachTaskType.Statistics:
                    return "8";//课堂统计
                case TeachTaskType.Test:
                    return "9";//测试
                case TeachTaskType.Course:
                    return "16";
                case TeachTaskType.ClassTemplate:
                    return "20";//思维导图 (024 publishes a mind map under this code)
                case TeachTaskType.Vote:
                    return "22";//投票
                case TeachTaskType.Subject:
                    return "24";//主题
                case TeachTaskType.Preview:
                    return "90";//预习
                case TeachTaskType.Practice:
                    return "99";
            }
            return string.Empty;
        }

        //根据移动端转换任务类型获取课件类型
        public static TeachTaskCategory GetTeachTaskCategoryByTaskType(this string taskType)
        {
            if (string.IsNullOrEmpty(taskType))
            {
                return TeachTaskCategory.Nomarl;
            }

            // Only code "2" is a lesson package; it is the same code
            // GetActivityTypeByTeachTaskType gives Favorites, so Favorites tasks fall in the
            // LessonPackage category.
            switch (taskType)
            {
                case "2":
                    return TeachTaskCategory.LessonPackage;
                default:
                    return TeachTaskCategory.Nomarl;
            }
        }

        //远程桌面获取培课通活动获取任务类型
        public static TeachTaskType GetTeachTaskTypeByActivityType(this string activityType)
        {
            // Null, empty and unknown codes all default to Course, the same result as code "16".
            if (string.IsNullOrEmpty(activityType))
            {
                return TeachTaskType.Course;
            }
            switch (activityType)
            {
                case "2":
                    return TeachTaskType.Favorites;
                case "3":
                    return TeachTaskType.Shake;
                case "8":
                    return TeachTaskType.Statistics;
                case "9":
                    return TeachTaskType.Test;
                case "16":
                    return TeachTaskType.Course;
                case "20":
                    return TeachTaskType.ClassTemplate;
                case "22":
                    return TeachTaskType.Vote;
                case "24":
                    return TeachTaskType.Subject;
                case "90":
                    return TeachTaskType.Preview;
                case "99":
                    return TeachTaskType.Practice;
            }
            return TeachTaskType.Course;
        }

        //获取任务类型所属的教学环节
        public static TeachTaskPart GetTeachTaskPartBySectionType(this string sectionType)
        {
            // Section codes "1" to "3" pick Preview, Evaluate and Expand; "4", null, empty or any
            // other code gives Course.
            if (string.IsNullOrEmpty(sectionType))
            {
                return TeachTaskPart.Course;
            }
            else
            {
                switch(sectionType)
                {
                    case "1":
                        return TeachTaskPart.Preview;
                    case "2":
                        return TeachTaskPart.Evaluate;
                    case "3":
                        return TeachTaskPart.Expand;
                    case "4":
                        return TeachTaskPart.Course;
                }
            }
            return TeachTaskPart.Course;
        }

        public static string GetTeachTaskNameByTeachTaskType(this TeachTaskType teachTaskType)
        {
            // Every language type other than zh_CN gets the English name, not only English itself.
            if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() != LanguageType.zh_CN)
            {
                return EnumUtils.EnumToEnglishString(teachTaskType);
            }
            else
            {
                return EnumUtils.EnumToString(teachTaskType);
            }
        }
    }
}
