/*
 * Gives the upper limits on how many resources, videos, papers and mind maps a teach task of each
 * type may take. Only the general resource limit comes from configuration, read again on every
 * call; the others are fixed per type, and a type not named gets 0.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Enum;
using RalmeNix.TeachTaskPlayer.Service;
using AddinService.Enum.TeachTask;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeachTaskPlayer.Utils
{
    public static class TeachTaskResourceCountUtils
    {
        public static int GetMaxResourceCountByTeachTaskType(this TeachTaskType teachTaskType)
        {
            // Favorites, Preview and ClassTemplate are capped at one resource whatever the
            // configuration says.
            switch (teachTaskType)
            {
                case TeachTaskType.Favorites:
                case TeachTaskType.Preview:
                case TeachTaskType.ClassTemplate:
                    return 1;
                case TeachTaskType.Course:
                case TeachTaskType.Subject:
                case TeachTaskType.Shake:
                case TeachTaskType.Test:
                case TeachTaskType.Statistics:
                case TeachTaskType.Practice:
                case TeachTaskType.Vote:
                    // The configured template select amount is used as parsed, so zero or a
                    // negative number passes through; an unparsable value or an exception while
                    // reading falls back to 5, and the exception is logged as an error.
                    try
                    {
                        int count;
                        if (int.TryParse(BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigNecessaryValue(ConfigKeyEnum.teacherAssitantResourcePlayer_TempalteSelectAmount, false), out count))
                        {
                            return count;
                        }
                        else
                        {
                            return 5;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        MelroRex.LaunchUtils.Log.Write(Log.LogType.Error, ex.ToString(), string.Empty, string.Empty);
                        return 5;
                    }
            }
            return 0;
        }

        public static int GetMaxVideoCountByTeachTaskType(this TeachTaskType teachTaskType)
        {
            if (teachTaskType == TeachTaskType.Vote)
            {
                return 3;
            }
            return 0;
        }

        /// <summary>
        /// Course allows two papers and Vote one; every other type allows none.
        /// </summary>
        public static int GetMaxPaperCountByTeachTaskType(this TeachTaskType teachTaskType)
        {
            if (teachTaskType == TeachTaskType.Course)
            {
                return 2;
            }
            else if (teachTaskType == TeachTaskType.Vote)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 获取支持导入思维导图的教学任务支持数量
        /// </summary>
        /// <param name="teachTaskType"></param>
        /// <returns></returns>
        public static int GetMaxMindMapCountByTeachTaskType(this TeachTaskType teachTaskType)
        {
            // Only Course and Test accept a mind map, one each.
            if (teachTaskType == TeachTaskType.Course || teachTaskType == TeachTaskType.Test)
            {
                return 1;
            }
            return 0;
        }
    }
}
