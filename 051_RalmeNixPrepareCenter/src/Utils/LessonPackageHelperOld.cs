/*
 * Maps lesson-package data between the service types and the older ActivitieResourceInfo and
 * OutdatedCourseRecord types, in both directions. ToLessonPackage and ToLessonPackageInfo turn
 * OutdatedCourseRecord items back into LessonResourceInfo entries with a nested LessonFileInfo.
 * ToResourceList and ToResourceInfo turn each LessonPackageInfo into an ActivitieResourceInfo,
 * filling localized labels and a publish-range caption. Its course-record collection is built
 * through ToOutdatedCourseRecordList and ToOutdatedCourseRecordInfo. The field mapping matches
 * LessonPackageHelper, adds epub, catalog and attachment fields, and stores no service reference.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.ActivitieResourceList;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.CommonUIControl.MainItemsControl;
using RalmeNix.PrepareCenter.Models;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;

namespace RalmeNix.PrepareCenter.Utils
{
    /// <summary>
    /// 备课中心目前展示的所有数据应该要保证是统一的数据转换类型，这样才可以接口统一
    /// 这里主要指的是备课中心的东西
    /// </summary>
    public class LessonPackageHelperOld
    {
        #region 转换成获取课件包转换成上层
        /// <summary>
        /// Keeps the order and count of sourceList. Each record maps on its own, so duplicates in
        /// the input give duplicate entries.
        /// </summary>
        public static List<LessonResourceInfo> ToLessonPackage(ObservableCollection<OutdatedCourseRecord> sourceList)
        {
            var list = new List<LessonResourceInfo>();
            foreach (var info in sourceList)
            {
                list.Add(ToLessonPackageInfo(info));
            }
            return list;
        }

        /// <summary>
        /// courseRecordId and courseRecordName become resourceId and resourceName, and
        /// encryptStatus becomes isEncrypt, which is the reverse of the mapping in
        /// ToOutdatedCourseRecordInfo.
        /// </summary>
        public static LessonResourceInfo ToLessonPackageInfo(OutdatedCourseRecord sourceInfo)
        {
            var result = new LessonResourceInfo();
            result.resourceId = sourceInfo.courseRecordId;
            result.resourceName = sourceInfo.courseRecordName;
            if (sourceInfo != null)
            {
                // A new LessonFileInfo is created for the resource and filled with the record's
                // path, format, MD5 and file id.
                result.file = new LessonFileInfo();
                result.file.filePath = sourceInfo.filePath;
                result.file.format = sourceInfo.format;
                result.file.fileMd5 = sourceInfo.fileMd5;
                result.file.fileId = sourceInfo.fileId;
            }
            result.isEncrypt = sourceInfo.encryptStatus;
            result.contentKey = sourceInfo.contentKey;
            return result;
        }
        #endregion 转换成获取课件包

        /// <summary>
        /// 转换成普通资源格式
        /// </summary>
        public static List<ActivitieResourceInfo> ToResourceList(List<LessonPackageInfo> sourceList)
        {
            var list = new List<ActivitieResourceInfo>();
            foreach (var info in sourceList)
            {
                // Each package is converted together with its own resourceList. When that list is
                // null, the result gets an empty course-record collection and publishStatus "0".
                list.Add(ToResourceInfo(info, info.resourceList));
            }
            return list;
        }

        public static ActivitieResourceInfo ToResourceInfo(LessonPackageInfo sourceInfo, List<LessonResourceInfo> lessonResourceList = null)
        {
            var result = new ActivitieResourceInfo();
            result.createTime = sourceInfo.updateTime;
            result.creator = sourceInfo.createUserId;
            result.createName = sourceInfo.createUserName;
            // Only a sourceId of "0" sets isRecommend to "1"; otherwise it is left unassigned.
            if (!string.IsNullOrEmpty(sourceInfo.sourceId) && sourceInfo.sourceId == "0")
            {
                result.isRecommend = "1";
            }
            result.lastUpdateTime = sourceInfo.updateTime;
            result.resourcesId = sourceInfo.lessonPackageId;
            result.resourcesName = sourceInfo.lessonPackageName;
            // The type code "1000" and status "1" are fixed for every package converted here.
            result.resourcesType = "1000";
            result.resourcesTypeName = LanguageFactory.GetStringByKey("PrepareCenter_Lessonpackage9");
            result.shareRange = sourceInfo.shareRange;
            result.shareRangeName = sourceInfo.shareRangeName;
            result.status = "1";
            result.statusName = LanguageFactory.GetStringByKey("GlobalLanguage_Normal");
            result.referTimes = sourceInfo.referTimes.ToString();
            result.clickTimes = sourceInfo.clickTimes.ToString();
            result.subjectId = sourceInfo.subjectId;
            result.subjectName = sourceInfo.subjectName;

            // attachmentList always starts empty here; the package's resources go into
            // courseRecordOfTeacherList instead.
            result.attachmentList = new List<Attachment>();

            #region 填充附件信息

            // publishStatus becomes "0" for a null list and "1" when at least one record was
            // produced. It is not assigned for a passed but empty list.
            if (lessonResourceList == null)
            {
                result.courseRecordOfTeacherList = new ObservableCollection<OutdatedCourseRecord>();
                result.publishStatus = "0";
            }
            else
            {
                if (result.courseRecordOfTeacherList == null)
                {
                    result.courseRecordOfTeacherList = new ObservableCollection<OutdatedCourseRecord>();
                }
                var list = ToOutdatedCourseRecordList(sourceInfo,lessonResourceList);
                result.courseRecordOfTeacherList = list.ToObservableCollection();
                if (result.courseRecordOfTeacherList.Count > 0)
                {
                    result.publishStatus = "1";
                }
            }
            #endregion

            result.isFavorite = sourceInfo.isRef;

            result.primaryObject = sourceInfo;
            // EpubId is set only when a prepare log is present. CatalogId falls back to an empty
            // string, so it is not null after conversion.
            if (sourceInfo.prepareLog != null)
            {
                result.EpubId = sourceInfo.prepareLog.preparelogId;
            }
            result.CatalogId = sourceInfo.catalogId ?? "";

            // The caption names at most the first two classes. For example, classes A and B give
            // "A、B" with a count of 2 through PublishedSomeClass, and one class uses PublishedTo.
            if (sourceInfo.classList != null && sourceInfo.classList.Count > 0)
            {
                var tempClassList = new List<string>();
                for (int j = 0; j < sourceInfo.classList.Count; j++)
                {
                    ClassInfo item = sourceInfo.classList[j];
                    if (j >= 2)
                    {
                        break;
                    }
                    tempClassList.Add(item.className);
                }
                var tempClassName = string.Join("、", tempClassList.ToArray());
                result.PublishRange = sourceInfo.classList.Count > 1 ? string.Format(LanguageFactory.GetStringByKey("PrepareCenter_PublishedSomeClass"), tempClassName, sourceInfo.classList.Count) : string.Format(LanguageFactory.GetStringByKey("PrepareCenter_PublishedTo"), tempClassName);
            }
            else
            {
                result.PublishRange = LanguageFactory.GetStringByKey("GlobalLanguage_UnPublish");
            }
            return result;
        }


        /// <summary>
        /// Enumerates sourceList directly, so it must be non-null. Every record produced shares the
        /// given package's contentId, createTime and subject.
        /// </summary>
        public static List<OutdatedCourseRecord> ToOutdatedCourseRecordList(LessonPackageInfo lessonPackageInfo,List<LessonResourceInfo> sourceList)
        {
            List<OutdatedCourseRecord> list = new List<OutdatedCourseRecord>();
            foreach (var sourceInfo in sourceList)
            {
                list.Add(ToOutdatedCourseRecordInfo(lessonPackageInfo, sourceInfo));
            }
            return list;
        }

        public static OutdatedCourseRecord ToOutdatedCourseRecordInfo(LessonPackageInfo lessonPackageInfo, LessonResourceInfo sourceInfo)
        {
            var result = new OutdatedCourseRecord();
            result.courseRecordId = sourceInfo.resourceId;
            result.contentId = lessonPackageInfo.lessonPackageId;
            result.courseRecordName = sourceInfo.resourceName;
            result.createTime = lessonPackageInfo.updateTime;
            // Without a file object, the path, format, MD5 and file id stay unassigned.
            if (sourceInfo.file != null)
            {
                result.filePath = sourceInfo.file.filePath;
                result.format = sourceInfo.file.format;
                result.fileMd5 = sourceInfo.file.fileMd5;
                result.fileId = sourceInfo.file.fileId;
            }
            result.subjectId = lessonPackageInfo.subjectId;
            result.subjectName = lessonPackageInfo.subjectName;
            result.encryptStatus = sourceInfo.isEncrypt;
            result.contentKey = sourceInfo.contentKey;
            // primaryObject keeps the source resource, so it can be reached from the converted
            // record.
            result.primaryObject = sourceInfo;
            return result;
        }
    }
}
