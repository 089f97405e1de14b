/*
 * Converts lesson-package records from the service's list response into LocalLessonPackageModel
 * items for the prepare-center list, each carrying its resources as LocalLessonPackageAttachment
 * objects. ToResourceList walks the source list and passes each package, with its own
 * resourceList, to ToResourceInfo. ToResourceInfo copies the package fields and fills in localized
 * labels. It also builds the attachment collection through ToAttachmentList and ToAttachmentInfo,
 * and composes a publish-range caption. The same IListOperates service is stored as a weak
 * reference on every package and attachment built here.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RalmeNix.GlobalLanguage;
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
    public class LessonPackageHelper
    {
        /// <summary>
        /// Output keeps the order and count of sourceList. A package whose resourceList is null
        /// still yields an entry, with an empty attachment collection and publishStatus "0".
        /// </summary>
        public static List<LocalLessonPackageModel> ToResourceList(List<LessonPackageInfo> sourceList,
            UsageEnvironmentEnum usageEnvironment, IListOperates service)
        {
            var list = new List<LocalLessonPackageModel>();
            foreach (var info in sourceList)
            {
                list.Add(ToResourceInfo(info, usageEnvironment, service, info.resourceList));
            }
            return list;
        }

        private static LocalLessonPackageModel ToResourceInfo(
            LessonPackageInfo sourceInfo, UsageEnvironmentEnum usageEnvironment, IListOperates service, List<LessonResourceInfo> lessonResourceList = null)
        {

            var result = new LocalLessonPackageModel();
            result.UsageEnvironment = usageEnvironment;
            // WeakReference lets the model reach the service without keeping it alive, so a
            // consumer must check that its target still exists.
            result.BussinessService = new System.WeakReference(service);

            result.PrimaryObject = sourceInfo;
            // createTime takes the package's updateTime, so createTime and lastUpdateTime end up
            // holding the same value.
            result.createTime = sourceInfo.updateTime;
            result.creator = sourceInfo.createUserId;
            result.createName = sourceInfo.createUserName;
            // Only a sourceId of exactly "0" marks the package as recommended; for any other value
            // isRecommend is not assigned here.
            if (!string.IsNullOrEmpty(sourceInfo.sourceId) && sourceInfo.sourceId == "0")
            {
                result.isRecommend = "1";
            }
            result.lastUpdateTime = sourceInfo.updateTime;
            result.resourcesId = sourceInfo.lessonPackageId;
            result.resourcesName = sourceInfo.lessonPackageName;
            // Every package gets the fixed type code "1000" and status "1", whatever the source
            // record contains.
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

            #region 填充附件信息

            // publishStatus becomes "0" when no resource list was passed and "1" when the list
            // produced at least one attachment. It is not assigned when the list was passed but
            // empty.
            if (lessonResourceList == null)
            {
                result.courseRecordOfTeacherList = new ObservableCollection<LocalLessonPackageAttachment>();
                result.publishStatus = "0";
            }
            else
            {
                if (result.courseRecordOfTeacherList == null)
                {
                    result.courseRecordOfTeacherList = new ObservableCollection<LocalLessonPackageAttachment>();
                }
                var localLessonPackageAttachments = ToAttachmentList(sourceInfo,service, lessonResourceList);
                result.courseRecordOfTeacherList = localLessonPackageAttachments.ToObservableCollection();
                if (result.courseRecordOfTeacherList.Count > 0)
                {
                    result.publishStatus = "1";
                }
            }
            #endregion

            result.isFavorite = sourceInfo.isRef;

            // The caption names at most the first two classes, joined with "、". For example,
            // classes A, B and C give "A、B" and a count of 3 to the PublishedSomeClass format. A
            // single class A uses the PublishedTo format with "A", and a null or empty classList
            // gives the unpublished label.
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
        /// Builds one attachment per resource, in order. lessonResourceList must be non-null
        /// because the loop enumerates it directly.
        /// </summary>
        public static List<LocalLessonPackageAttachment> ToAttachmentList(LessonPackageInfo lessonPackageInfo, IListOperates service, List<LessonResourceInfo> lessonResourceList)
        {
            var result = new List<LocalLessonPackageAttachment>();
            foreach (var sourceInfo in lessonResourceList)
            {
                result.Add(ToAttachmentInfo(lessonPackageInfo, service, sourceInfo));
            }
            return result;
        }

        private static LocalLessonPackageAttachment ToAttachmentInfo(LessonPackageInfo lessonPackageInfo, IListOperates service, LessonResourceInfo sourceInfo)
        {
            var result = new LocalLessonPackageAttachment();
            result.BussinessService = new System.WeakReference(service);
            // Identity and file details come from the resource, while contentId, createTime and
            // subject come from the owning package, so all attachments of one package share those
            // values.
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
            // PrimaryObject keeps the source resource, so the service record stays reachable from
            // the attachment.
            result.PrimaryObject = sourceInfo;
            return result;
        }
    }
}
