/*
 * Translates between the codes used to classify resources: string sub-content-type codes, string
 * resource-type codes, old inputType codes, the HotType enum, ResourceCenterJoint values, and file
 * extensions or media-type strings mapped to FormatType. Each method is an independent switch with
 * its own fallback, and none touches shared state, so they can be called in any order. The
 * mappings are not inverses of one another: several codes collapse to one value, and the fallbacks
 * differ from method to method. GetResourceCenterJointByTaskType alone combines results, ORing the
 * flags for every task type given and substituting a default set when nothing was added.
 */
using AddinService.Enum.Resource;
using RalmeNix.BusinessCommon.RechTextServices;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Security.Principal;
using AddinService.Enum.TeachTask;

namespace RalmeNix.BusinessCommon.ResourceService
{
    class ResourceTypeService : AddinService.Interface.BusinessCommon.IResourceTypeService
    {
        /// <summary>
        /// 根据子内容类型  转换为  资源类型
        /// </summary>
        /// <param name="subContentType"></param>
        /// <returns></returns>
        public string SubContentTypeToResourceType(string subContentType)
        {
            // Several sub-content codes share one resource type, so this mapping cannot be
            // reversed exactly: "20002" through "20005" all give "17", and "60004" to "60006" all
            // give "-1". "60001" and "20001" return "3" explicitly, the same as the default, so an
            // unknown code, an empty string or null (a switch on a null string goes to default)
            // cannot be told apart from them by the result.
            switch (subContentType)
            {
                case "60006":
                case "60005":
                case "60004":
                    // ResourcesTypeToSubContentType has no case for "-1", so feeding this result
                    // back there goes through its default and returns the passed sub-content type,
                    // or the general-video type when that is empty.
                    return "-1";
                case "60002":
                    return "2";
                case "60001":
                    return "3";
                case "20001":
                    return "3";
                case "50006":
                    return "5";
                case "40014":
                    return "8";
                case "40013":
                    return "9";
                case "60003":
                    return "16";
                case "20002":
                case "20003":
                case "20004":
                case "20005":
                    return "17";
                case "70001":
                    return "18";
                case "110001":
                    return "19";
                case "70003":
                    return "20";
                case "10001":
                    return "21";
                case "60009":
                    return "22";
                default:
                    return "3";
            }
        }

        /// <summary>
        /// 资源类型转换为子内容类型
        /// </summary>
        /// <param name="resourcesType"></param>
        /// <returns></returns>
        public string ResourcesTypeToSubContentType(string resourcesType,string subContentType)
        {
            // Only "3" and unlisted values use subContentType; every other listed value returns a
            // fixed type and ignores it. Worked cases: ("17", "60001") gives the picture_book
            // string, ("3", "60001") gives "60001", and ("4", null) gives the vedio_general
            // string. "6" and "7" produce the same value.
            switch (resourcesType)
            {
                case "1":
                    // Each case returns the string that EnumUtils.EnumToString gives for a
                    // SubContentTypeEnum member, so the exact codes depend on that enum and helper
                    // rather than on literals in this file.
                    return EnumUtils.EnumToString(SubContentTypeEnum.Paper);//教案
                case "2":
                    return EnumUtils.EnumToString(SubContentTypeEnum.PRACTICE);//习题
                case "3":
                    return GetGeneralResourceSubContentType(resourcesType,subContentType);//通用型
                case "5":
                    return EnumUtils.EnumToString(SubContentTypeEnum.vedio_live);//视频(实景)
                case "6":
                    return EnumUtils.EnumToString(SubContentTypeEnum.vedio_general);//视频(通用)
                case "7":
                    return EnumUtils.EnumToString(SubContentTypeEnum.vedio_general);//视频(通用)
                case "8":
                    return EnumUtils.EnumToString(SubContentTypeEnum.document);//文本型
                case "9":
                    return EnumUtils.EnumToString(SubContentTypeEnum.templet);//模板
                case "16":
                    return EnumUtils.EnumToString(SubContentTypeEnum.web);//网页
                case "17":
                    return EnumUtils.EnumToString(SubContentTypeEnum.picture_book);//电子图册
                case "18":
                    return EnumUtils.EnumToString(SubContentTypeEnum.animation);//动画
                case "19":
                    return EnumUtils.EnumToString(SubContentTypeEnum.knowledge);//知识树
                case "20":
                    return EnumUtils.EnumToString(SubContentTypeEnum.COURSEWARE);//云课件
                case "21":
                    return EnumUtils.EnumToString(SubContentTypeEnum.courseware_studio);//课堂直播
                case "22":
                    return EnumUtils.EnumToString(SubContentTypeEnum.FILE);//文件
                default:
                    return GetGeneralResourceSubContentType(resourcesType,subContentType); ;//通用型
            }
        }

        /// <summary>
        /// 获取默认次级内容类型
        /// </summary>
        /// <param name="resourcesType"></param>
        /// <returns></returns>
        private string GetGeneralResourceSubContentType(string resourcesType,string subContentType)
        {
            // A non-empty caller value is returned as is, without checking that it is a known
            // code; only null or empty falls back to the general-video type.
            if (!string.IsNullOrEmpty(subContentType))
            {
                return subContentType;
            }
            return EnumUtils.EnumToString(SubContentTypeEnum.vedio_general);
        }

        /// <summary>
        /// 根据次级内容类型 获取本地关联不同类型的HotType
        /// </summary>
        /// <param name="subContentType"></param>
        /// <returns></returns>
        public AddinService.Enum.Resource.HotType GetHotTypeBySubContentType(string subContentType)
        {
            // Unknown, empty and null codes all fall to Video, the same result as "20001", so a
            // Video result does not prove the code was "20001". "7003" and "70003" both give
            // BackupData, matching the pair listed under BackUpInfo in
            // GetSubContentTypeListByHotType. "60007" maps to Courseware here, while
            // SubContentTypeToResourceType has no case for it and returns its default "3".
            switch (subContentType)
            {
                case "40014":
                    return AddinService.Enum.Resource.HotType.SpecialObject;
                case "60005":
                case "60007":
                case "60004":
                case "60002":
                case "60006":
                    return AddinService.Enum.Resource.HotType.Courseware;
                case "60003":
                    return AddinService.Enum.Resource.HotType.Template;
                case "20001":
                    return AddinService.Enum.Resource.HotType.Video;
                case "20002":
                    return AddinService.Enum.Resource.HotType.Book;
                case "20003":
                    return AddinService.Enum.Resource.HotType.Animation;
                case "20004":
                    return AddinService.Enum.Resource.HotType.Image;
                case "20005":
                    return AddinService.Enum.Resource.HotType.Document;
                case "50006":
                    return AddinService.Enum.Resource.HotType.FileNote;
                case "40013":
                    return AddinService.Enum.Resource.HotType.TeachTree;
                case "70001":
                    return AddinService.Enum.Resource.HotType.Report;
                case "70002":
                    return AddinService.Enum.Resource.HotType.BackupFile;
                case "7003":
                case "70003":
                    return AddinService.Enum.Resource.HotType.BackupData;
                case "110001":
                    return AddinService.Enum.Resource.HotType.ProgramOutput;
                case "40019":
                    return AddinService.Enum.Resource.HotType.Task;
                case "10001":
                    return AddinService.Enum.Resource.HotType.CourseResource;
                case "60009":
                    return AddinService.Enum.Resource.HotType.LiveClassroom;
                default:
                    return AddinService.Enum.Resource.HotType.Video;
            }
        }

        /// <summary>
        /// 根据归素  获取次级内容类型
        /// </summary>
        /// <param name="resourceCenterJoint"></param>
        /// <returns></returns>
        public List<string> GetSubContentTypeListByHotType(AddinService.Enum.ResourceCenter.ResourceCenterJoint resourceCenterJoint)
        {
            // Each call builds a new list, so callers may change the result without affecting
            // later calls. The switch compares the whole value against single members, so a value
            // that matches none of the cases, such as a combination of several flags with no
            // member of its own, gets an empty list rather than the union of their codes. The
            // Courseware list holds the same five codes that GetHotTypeBySubContentType maps to
            // Courseware.
            switch (resourceCenterJoint)
            {
                case AddinService.Enum.ResourceCenter.ResourceCenterJoint.TopicDiscussion://主题研讨结束
                    // The topic-discussion module maps to "40014", the code
                    // GetHotTypeBySubContentType turns into SpecialObject.
                    return new List<string>() { "40014" };
                case AddinService.Enum.ResourceCenter.ResourceCenterJoint.Courseware:
                    return new List<string> { "60002", "60004", "60005","60006","60007" };
                case AddinService.Enum.ResourceCenter.ResourceCenterJoint.Template:
                    return new List<string> { "60003" };
                // Video sub-content "20001" belongs to this list, while the other 2000x codes are
                // listed under BulidinHotServer.
                case AddinService.Enum.ResourceCenter.ResourceCenterJoint.ResourceRepository:
                    return new List<string>{"40001","50001","50002","50003","50004","60001","80001","90001","40015","40016", "40002", 
                                    "40003", "50005", "40012", "40004", "40005", "40006", "40007", "40008", "40009", "40010","40011" , "20001","50007" };
                case AddinService.Enum.ResourceCenter.ResourceCenterJoint.BulidinHotServer:
                    return new List<string> {"20002","20003","20004","20005"};
                case AddinService.Enum.ResourceCenter.ResourceCenterJoint.FileNote:
                    return new List<string> { "40013" };
                case AddinService.Enum.ResourceCenter.ResourceCenterJoint.Task:
                    return new List<string> { "70001" };
                case AddinService.Enum.ResourceCenter.ResourceCenterJoint.BackUpSetting:
                    return new List<string> { "70002" };
                case AddinService.Enum.ResourceCenter.ResourceCenterJoint.BackUpInfo:
                    // Both codes that GetHotTypeBySubContentType maps to BackupData are returned,
                    // whereas GetSubContentTypeByHotType produces only "70003".
                    return new List<string> { "70003", "7003" };
                case AddinService.Enum.ResourceCenter.ResourceCenterJoint.ProgramOutput:
                    return new List<string> { "110001" };
                case AddinService.Enum.ResourceCenter.ResourceCenterJoint.TaskInstParts:
                    return new List<string> { "40019" };
                case AddinService.Enum.ResourceCenter.ResourceCenterJoint.NonStandardMultiMessage:
                    return new List<string> { "60009" };
                default:
                    return new List<string>();
            }
        }

        /// <summary>
        /// 根据hotType  获取次级内容类型
        /// </summary>
        /// <param name="hotType"></param>
        /// <returns></returns>
        public string GetSubContentTypeByHotType(AddinService.Enum.Resource.HotType hotType)
        {
            // For each HotType listed here, passing the returned code to
            // GetHotTypeBySubContentType gives the same HotType back; for example Courseware gives
            // "60002", which maps back to Courseware, although the other four courseware codes are
            // never produced here. Any other value, including CourseResource, Text, File, Lession
            // and General, returns an empty string rather than null, and
            // GetHotTypeBySubContentType turns that empty string into Video.
            switch (hotType)
            {
                case AddinService.Enum.Resource.HotType.SpecialObject:
                    return "40014";
                case AddinService.Enum.Resource.HotType.Courseware:
                    return "60002";
                case AddinService.Enum.Resource.HotType.Template:
                    return "60003";
                case AddinService.Enum.Resource.HotType.Video:
                    return "20001";
                case AddinService.Enum.Resource.HotType.Book:
                    return "20002";
                case AddinService.Enum.Resource.HotType.Animation:
                    return "20003";
                case AddinService.Enum.Resource.HotType.Image:
                    return "20004";
                case AddinService.Enum.Resource.HotType.Document:
                    return "20005";
                case AddinService.Enum.Resource.HotType.FileNote:
                    return "50006";
                case AddinService.Enum.Resource.HotType.TeachTree:
                    return "40013";
                case AddinService.Enum.Resource.HotType.Report:
                    return "70001";
                case AddinService.Enum.Resource.HotType.BackupFile:
                    return "70002";
                case AddinService.Enum.Resource.HotType.BackupData:
                    return "70003";
                case AddinService.Enum.Resource.HotType.ProgramOutput:
                    return "110001";
                case AddinService.Enum.Resource.HotType.Task:
                    return "40019";
                case AddinService.Enum.Resource.HotType.LiveClassroom:
                    return "60009";
                default:
                    return "";
            }
        }

        /// <summary>
        /// 兼容旧资源inputType字段
        /// </summary>
        /// <param name="hotType"></param>
        /// <returns></returns>
        public AddinService.Enum.Resource.HotType FromPrepareLessonHotConverHotType(string hotType)
        {
            // Reads the old inputType codes, which use the same string style as resource-type
            // codes but are mapped on their own: here "3" means Video, whereas
            // ResourcesTypeToSubContentType treats resource type "3" as general. Codes with no
            // case, such as "17" or "21", and null return General, not the Video fallback used by
            // GetHotTypeBySubContentType.
            switch (hotType)
            {
                case "-1":
                    return AddinService.Enum.Resource.HotType.Text;
                case "-2":
                    return AddinService.Enum.Resource.HotType.File;
                case "1":
                    return AddinService.Enum.Resource.HotType.Lession;
                case "2":
                    return AddinService.Enum.Resource.HotType.Courseware;
                case "3":
                    return AddinService.Enum.Resource.HotType.Video;
                case "8"://paike_special_object
                    return AddinService.Enum.Resource.HotType.SpecialObject;
                case "9":
                    return AddinService.Enum.Resource.HotType.TeachTree; 
                case "16":
                    return AddinService.Enum.Resource.HotType.Template;
                case "18":
                    return AddinService.Enum.Resource.HotType.Report;
                case "19":
                    return AddinService.Enum.Resource.HotType.ProgramOutput;
                case "20":
                    return AddinService.Enum.Resource.HotType.BackupData;
                case "22":
                    return AddinService.Enum.Resource.HotType.LiveClassroom; 
                default:
                    return AddinService.Enum.Resource.HotType.General;
            }
        }

        /// <summary>
        /// 根据文件后缀名获取文件格式
        /// </summary>
        /// <param name="ext"></param>
        /// <returns></returns>
        public FormatType GetFormatTypeByExt(string ext)
        {
            // Matching is against the bare extension after lower-casing, so "MP4" and "mp4" both
            // give Video, but ".mp4" with its dot, or "file.mp4", matches nothing and stays
            // Unknown. Some cases are not real extensions, such as "audio", "image", "img",
            // "animation" and "online", and are matched the same way. There is no default branch:
            // any unlisted string keeps the Unknown set here.
            FormatType formatType = FormatType.Unknown;
            // Null or empty returns before ToLower, which would throw on null.
            if (string.IsNullOrEmpty(ext))
            {
                return formatType;
            }
            ext = ext.ToLower();
            switch (ext)
            {
                case "mp3":
                case "mid":
                case "audio":
                case "aac":
                case "wma":
                case "wav":
                    formatType = FormatType.Audio;
                    break;
                case "mp4":
                case "mov":
                case "mpg":
                case "wmv":
                case "avi":
                case "3gp":
                case "mkv":
                case "rmvb":
                case "rm"://彩铃手机专用格式 中移4G播放专用格式 
                case "flv":
                    formatType = FormatType.Video;
                    break;
                case "txt":
                    formatType = FormatType.Text;
                    break;
                case "xml":
                case "html":
                case "chm":
                case "mht":
                case "htm":
                    formatType = FormatType.Web;
                    break;
                // Only "zip" gives FolderZip; "zip_mm" is matched further down as its own ZipMM
                // type.
                case "zip":
                    formatType = FormatType.FolderZip;
                    break;
                case "swf":
                case "animation":
                    formatType = FormatType.Swf;
                    break;
                case "jpg":
                case "gif":
                case "png":
                case "img":
                case "image":
                case "jpeg":
                case "bmp":
                    formatType = FormatType.Picture;
                    break;
                case "doc":
                case "docx":
                    formatType = FormatType.Word;
                    break;
                case "ppt":
                case "pptx":
                    formatType = FormatType.Ppt;
                    break;
                case "xls":
                case "xlsx":
                    formatType = FormatType.Excel;
                    break;
                case "st4":
                    formatType = FormatType.St4;
                    break;
                case "dcf":
                    formatType = FormatType.Dcf;
                    break;
                case "zip_mm":
                    formatType = FormatType.ZipMM;
                    break;
                case "pdf":
                    formatType = FormatType.Pdf;
                    break;
                case "zhtml":
                    formatType = FormatType.ZHtml;
                    break;
                case "online":
                    formatType = FormatType.OnLine;
                    break;
                case "gsp":
                    formatType = FormatType.Gsp;
                    break;
            }
            return formatType;
        }
        
        /// <summary>
        /// 根据文件路径获取文件格式
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public FormatType GetFormatTypeByPath(string path)
        {
            FormatType formatType = FormatType.Unknown;
            if (string.IsNullOrEmpty(path))
            {
                return formatType;
            }
            // The extension from FileUtils is handed to GetFormatTypeByExt, which matches only a
            // dotless extension, so the format depends on what GetFileExtNonePoint returns; a path
            // whose extension comes back empty stops here with Unknown.
            string extName = FileUtils.GetFileExtNonePoint(path);
            if (string.IsNullOrEmpty(extName))
            {
                return formatType;
            }
            return GetFormatTypeByExt(extName);
        }

        /// <summary>
        /// 将内置热区的hottype转化为资源格式
        /// </summary>
        /// <param name="strHotType"></param>
        /// <returns></returns>
        public FormatType BuildinHotCovertToFileType(string strHotType)
        {
            // Unlike GetFormatTypeByExt, this match does not lower-case its input, so "Video/MPEG"
            // gives Unknown while "video/mpeg" gives Video. "office" always maps to Word, whatever
            // the document kind, and "audio/highlight" gives MediaMarked, kept apart from plain
            // Audio. The explicit default sets the same Unknown the method started with.
            FormatType formatType = FormatType.Unknown;
            if (string.IsNullOrEmpty(strHotType))
            {
                return formatType;
            }
            switch (strHotType)
            {
                case "video/mpeg":
                    formatType = FormatType.Video;
                    break;
                case "audio/highlight":
                    formatType = FormatType.MediaMarked;
                    break;
                case "audio/mpeg":
                    formatType = FormatType.Audio;
                    break;
                case "webview/swf":
                    formatType = FormatType.Swf;
                    break;
                case "image/jpeg":
                    formatType = FormatType.Picture;
                    break;
                case "office":
                    formatType = FormatType.Word;
                    break;
                case "text/plain":
                    formatType = FormatType.Text;
                    break;
                case "application/x-practice":
                    formatType = FormatType.St4;
                    break;
                case "application/x-book":
                    formatType = FormatType.Picbook;
                    break;
                default:
                    formatType = FormatType.Unknown;
                    break;
            }
            return formatType;
        }


        /// <summary>
        /// 任务类型转化为归素
        /// </summary>
        /// <param name="taskTypes"></param>
        /// <returns></returns>
        public AddinService.Enum.ResourceCenter.ResourceCenterJoint GetResourceCenterJointByTaskType(List<TeachTaskType> taskTypes)
        {
            // Starts from None and ORs in the set for each task type in turn, so the result is the
            // union over the whole list; order and repeats do not change it. A null list throws at
            // the foreach, and task types with no case add nothing.
            AddinService.Enum.ResourceCenter.ResourceCenterJoint resourceCenterJoint = AddinService.Enum.ResourceCenter.ResourceCenterJoint.None;
            foreach (TeachTaskType taskType in taskTypes)
            {
                switch (taskType)
                {
                    // SubjectWork adds the widest set here; FormativeAssessment below adds exactly
                    // the same eight flags, so the two task types give the same result in this
                    // method.
                    case TeachTaskType.SubjectWork:
                        resourceCenterJoint = resourceCenterJoint |
                           AddinService.Enum.ResourceCenter.ResourceCenterJoint.Courseware | AddinService.Enum.ResourceCenter.ResourceCenterJoint.ProgramOutput | AddinService.Enum.ResourceCenter.ResourceCenterJoint.BackUpInfo |
                            AddinService.Enum.ResourceCenter.ResourceCenterJoint.TeachingMaterial | AddinService.Enum.ResourceCenter.ResourceCenterJoint.TaskInstParts | AddinService.Enum.ResourceCenter.ResourceCenterJoint.ResourceRepository |
                            AddinService.Enum.ResourceCenter.ResourceCenterJoint.LocalFile | AddinService.Enum.ResourceCenter.ResourceCenterJoint.Template;
                        break;
                    case TeachTaskType.FormativeAssessment://形成性评价
                        resourceCenterJoint = resourceCenterJoint |
                            AddinService.Enum.ResourceCenter.ResourceCenterJoint.Courseware | AddinService.Enum.ResourceCenter.ResourceCenterJoint.ProgramOutput | AddinService.Enum.ResourceCenter.ResourceCenterJoint.BackUpInfo |
                            AddinService.Enum.ResourceCenter.ResourceCenterJoint.TeachingMaterial | AddinService.Enum.ResourceCenter.ResourceCenterJoint.TaskInstParts | AddinService.Enum.ResourceCenter.ResourceCenterJoint.ResourceRepository |
                            AddinService.Enum.ResourceCenter.ResourceCenterJoint.LocalFile | AddinService.Enum.ResourceCenter.ResourceCenterJoint.Template;
                        break;
                    // Discuss and TimeCountDiscuss share one case, and NewCourseLecture below adds
                    // the same five flags; NewCoursePresentation differs from them only by leaving
                    // out TaskInstParts.
                    case TeachTaskType.Discuss:
                    case TeachTaskType.TimeCountDiscuss:
                        resourceCenterJoint = resourceCenterJoint | AddinService.Enum.ResourceCenter.ResourceCenterJoint.ResourceRepository |
                            AddinService.Enum.ResourceCenter.ResourceCenterJoint.TaskInstParts | AddinService.Enum.ResourceCenter.ResourceCenterJoint.LocalFile | AddinService.Enum.ResourceCenter.ResourceCenterJoint.Template |
                            AddinService.Enum.ResourceCenter.ResourceCenterJoint.TeachingMaterial;
                        //新需求增加 新课授课==讨论
                        break;
                    // ProgramPractice adds the narrowest non-empty set, only Courseware and
                    // ProgramOutput.
                    case TeachTaskType.ProgramPractice:
                        resourceCenterJoint = resourceCenterJoint | AddinService.Enum.ResourceCenter.ResourceCenterJoint.Courseware |
                            AddinService.Enum.ResourceCenter.ResourceCenterJoint.ProgramOutput;
                        break;
                    case TeachTaskType.NewCoursePresentation://教学演示
                        resourceCenterJoint = resourceCenterJoint | AddinService.Enum.ResourceCenter.ResourceCenterJoint.ResourceRepository |
                            AddinService.Enum.ResourceCenter.ResourceCenterJoint.LocalFile | AddinService.Enum.ResourceCenter.ResourceCenterJoint.Template |
                            AddinService.Enum.ResourceCenter.ResourceCenterJoint.TeachingMaterial;
                        break;
                    // Adds the NewCoursePresentation set plus BackUpInfo.
                    case TeachTaskType.ClassroomExercise:
                        resourceCenterJoint = resourceCenterJoint | AddinService.Enum.ResourceCenter.ResourceCenterJoint.BackUpInfo |
                            AddinService.Enum.ResourceCenter.ResourceCenterJoint.ResourceRepository | AddinService.Enum.ResourceCenter.ResourceCenterJoint.LocalFile |
                            AddinService.Enum.ResourceCenter.ResourceCenterJoint.Template | AddinService.Enum.ResourceCenter.ResourceCenterJoint.TeachingMaterial;
                        break;
                    case TeachTaskType.NewCourseLecture://新课讲授
                        resourceCenterJoint = resourceCenterJoint | AddinService.Enum.ResourceCenter.ResourceCenterJoint.ResourceRepository |
                            AddinService.Enum.ResourceCenter.ResourceCenterJoint.TaskInstParts | AddinService.Enum.ResourceCenter.ResourceCenterJoint.LocalFile | AddinService.Enum.ResourceCenter.ResourceCenterJoint.Template |
                            AddinService.Enum.ResourceCenter.ResourceCenterJoint.TeachingMaterial;
                        break;
                    case TeachTaskType.TopicDiscussion:
                        // TopicDiscussion as a task type adds BackUpInfo, not the TopicDiscussion
                        // module; that module only appears through the default set below.
                        resourceCenterJoint |= AddinService.Enum.ResourceCenter.ResourceCenterJoint.BackUpInfo;
                        break;
                    case TeachTaskType.LearningProgram:
                        resourceCenterJoint |= AddinService.Enum.ResourceCenter.ResourceCenterJoint.BackUpSetting;
                        break;
                    // TeachingCorrection contributes only None, so a list of nothing but
                    // TeachingCorrection still ends as None and receives the default set below.
                    case TeachTaskType.TeachingCorrection:
                        resourceCenterJoint |= AddinService.Enum.ResourceCenter.ResourceCenterJoint.None;
                        break;
                }
            }

            //如果没有值  显示默认模块
            if (resourceCenterJoint == AddinService.Enum.ResourceCenter.ResourceCenterJoint.None)
            {
                // Reached for an empty list or one whose task types added nothing. Worked case:
                // [ProgramPractice, TopicDiscussion] gives Courseware | ProgramOutput | BackUpInfo
                // and skips this block, while [TeachingCorrection] or [] gets this set. It
                // includes modules that no task type adds, such as ClassroomSetting,
                // BulidinHotServer, FileNote, TopicDiscussion, Task and NonStandardMultiMessage;
                // Template appears twice, which OR leaves as one flag.
                resourceCenterJoint = AddinService.Enum.ResourceCenter.ResourceCenterJoint.ClassroomSetting | AddinService.Enum.ResourceCenter.ResourceCenterJoint.BulidinHotServer |
                                      AddinService.Enum.ResourceCenter.ResourceCenterJoint.Template | AddinService.Enum.ResourceCenter.ResourceCenterJoint.FileNote |
                                      AddinService.Enum.ResourceCenter.ResourceCenterJoint.Courseware | AddinService.Enum.ResourceCenter.ResourceCenterJoint.ProgramOutput |
                                      AddinService.Enum.ResourceCenter.ResourceCenterJoint.TopicDiscussion | AddinService.Enum.ResourceCenter.ResourceCenterJoint.BackUpInfo |
                                      AddinService.Enum.ResourceCenter.ResourceCenterJoint.BackUpSetting | AddinService.Enum.ResourceCenter.ResourceCenterJoint.Task |
                                      AddinService.Enum.ResourceCenter.ResourceCenterJoint.TaskInstParts | AddinService.Enum.ResourceCenter.ResourceCenterJoint.ResourceRepository |
                                      AddinService.Enum.ResourceCenter.ResourceCenterJoint.Template | AddinService.Enum.ResourceCenter.ResourceCenterJoint.LocalFile |
                                      AddinService.Enum.ResourceCenter.ResourceCenterJoint.NonStandardMultiMessage;
            }
            return resourceCenterJoint;
        }
    }
}
