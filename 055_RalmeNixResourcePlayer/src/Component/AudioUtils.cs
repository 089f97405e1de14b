/*
 * Classifies a ResourceInfo by its TypeInfo's file format and hot type, and in one case by its
 * show type. The three static checks are independent of each other: each returns false when
 * TypeInfo is null, then filters by format before looking at the hot type. None of them looks at
 * any status of the resource.
 */
using AddinService.Enum.Resource;
using AddinService.Model.Resource;

namespace RalmeNix.ResourcePlayer.Component
{
    public class AudioUtils
    {
        /// <summary>
        /// 是否可以编辑的个性话音频资源。不检查状态。
        /// </summary>
        /// <param name="resourceInfo"></param>
        /// <returns></returns>
        public static bool IsEditAudio(ResourceInfo resourceInfo)
        {
            // A null resourceInfo is not guarded here, so this access throws a
            // NullReferenceException.
            if (resourceInfo.TypeInfo == null)
                return false;

            if (resourceInfo.TypeInfo.TypeFile != FormatType.MP3 && resourceInfo.TypeInfo.TypeFile != FormatType.WAV)
                return false;

            // An MP3 or WAV qualifies either when it is an Audio hot type shown as a Resource, or
            // when it is shown as PageInfo, whatever its hot type.
            if ((resourceInfo.TypeInfo.TypeHot == HotType.Audio && resourceInfo.ShowType == ResourceShowType.Resource) ||
                resourceInfo.ShowType == ResourceShowType.PageInfo)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// 是否为音频资源，不限个性化音频/音频修改/音频资源
        /// </summary>
        /// <param name="resourceInfo"></param>
        /// <returns></returns>
        public static bool IsAudio(ResourceInfo resourceInfo)
        {
            if (resourceInfo.TypeInfo == null)
                return false;

            if (resourceInfo.TypeInfo.TypeFile != FormatType.MP3 && resourceInfo.TypeInfo.TypeFile != FormatType.WAV)
                return false;

            // Unlike IsEditAudio, ShowType is ignored here, and the AudioRecord, Audio and
            // AudioEdit hot types all count.
            if (resourceInfo.TypeInfo.TypeHot == HotType.AudioRecord ||
                resourceInfo.TypeInfo.TypeHot == HotType.Audio ||
                resourceInfo.TypeInfo.TypeHot == HotType.AudioEdit)
                return true;

            return false;
        }


        /// <summary>
        /// Applies the same hot-type test as IsAudio, but requires the Zip format instead of MP3 or
        /// WAV.
        /// </summary>
        public static bool IsZip(ResourceInfo resourceInfo)
        {
            if (resourceInfo.TypeInfo == null)
                return false;

            if (resourceInfo.TypeInfo.TypeFile != FormatType.Zip)
                return false;

            if (resourceInfo.TypeInfo.TypeHot == HotType.AudioRecord ||
                resourceInfo.TypeInfo.TypeHot == HotType.Audio ||
                resourceInfo.TypeInfo.TypeHot == HotType.AudioEdit)
                return true;

            return false;
        }

    }
}
