/*
 * Reply for getTeachingPlanList: a page of TeachingPlan entries, a total count given as a string,
 * and the status block. Each TeachingPlan is a ModelBase that carries the plan's identity,
 * subject, grade, term and catalog ids with display names, owner and share flags, usage counts,
 * linked classes, its ordered links from the modifyTeachingPlan namespace and attached storage
 * resources. Flags and counts all arrive as text, so any numeric check needs parsing first.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.TeachPlan.getTeachingPlanList
{
    [Portal(ProtalName = "getTeachingPlanList")]
    public class GetTeachingPlanListResp : IRespBase
    {

        public ServerResult serverResult { get; set; }

        public List<TeachingPlan> teachingPlanList { get; set; }

        public string totalnum { get; set; }
    }

    /// <summary>
    /// Distinct from getMyTeachingPlanList.TeachingPlan even though the names match, and spellings
    /// differ between them, for example courseWareId here against coursewareId there.
    /// </summary>
    public class TeachingPlan:ModelBase
    {

        /// <summary>
        /// 教学计划ID
        /// </summary>
        public string teachingPlanId { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string issueTypeId { get; set; }

        /// <summary>
        /// 课件Id
        /// </summary>
        public string courseWareId { get; set; }

        /// <summary>
        /// 备课类型名
        /// </summary>
        public string issueTypeName { get; set; }

        /// <summary>
        /// 课时
        /// </summary>
        public string lesson { get; set; }

        /// <summary>
        /// 学科
        /// </summary>
        public string subjectId { get; set; }

        /// <summary>
        /// 学科
        /// </summary>
        public string subjectName { get; set; }

        /// <summary>
        /// 年级
        /// </summary>
        public string gradeId { get; set; }

        /// <summary>
        /// 年级
        /// </summary>
        public string gradeName { get; set; }

        /// <summary>
        /// 学期
        /// </summary>
        public string termId { get; set; }

        /// <summary>
        /// 学期
        /// </summary>
        public string termName { get; set; }
        /// <summary>
        /// The classes this plan is linked to, each a classId and className pair; the list stays
        /// null when the JSON omits it.
        /// </summary>
        public List<ClassList> classList { get; set; }

        /// <summary>
        /// 资源包id
        /// </summary>
        public string bookId { get; set; }

        /// <summary>
        /// 资源包名
        /// </summary>
        public string bookName { get; set; }


        /// <summary>
        /// 目录id
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 目录名
        /// </summary>
        public string catalogName { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public string createDate { get; set; }

        /// <summary>
        /// 创建老师id
        /// </summary>
        public string teacherId { get; set; }

        /// <summary>
        /// 创建老师姓名
        /// </summary>
        public string teacherName { get; set; }

        /// <summary>
        /// 备课课程名称(课件名称)
        /// </summary>
        public string issueName { get; set; }

        /// <summary>
        /// 是不是我自己的备课资料(0否 1是)
        /// </summary>
        public string isMyOwn
        {
            get;
            set;
        }
        /// <summary>
        /// createUserId and createUserName sit beside teacherId and teacherName; this type does not
        /// link or sync the two pairs.
        /// </summary>
        public string createUserId
        {
            get;
            set;
        }
        public string createUserName
        {
            get;
            set;
        }
        /// <summary>
        /// 是否系统推荐
        /// </summary>
        public string isRecommed { get; set; }

        /// <summary>
        /// Kept as text; this model does no parsing or format check on it.
        /// </summary>
        public string lastModifyTime { get; set; }

        /// <summary>
        /// 引用次数
        /// </summary>
        public string referTimes
        {
            get;
            set;
        }

        /// <summary>
        /// 点击次数
        /// </summary>
        public string clickTimes
        {
            get;
            set;
        }

        /// <summary>
        /// 课时ID
        /// </summary>
        public string courseHourId
        {
            get;
            set;
        }

        /// <summary>
        /// 分享范围 0私有资源/1共享资源/2成果资源
        /// </summary>
        public string shareRange
        {
            get;
            set;
        }

        /// <summary>
        /// title is separate from issueName and bookName, and each maps to its own JSON key.
        /// </summary>
        public string schoolSection { get; set; }

        public string title { get; set; }

        /// <summary>
        /// Lower-case teachingtype, as on TeachingPlanInfo, while the list request filter is named
        /// teachingType.
        /// </summary>
        public string teachingtype
        {
            get;
            set;
        }

        /// <summary>
        /// A string here but an int on TeachingPlanInfo, so copying between the two models needs a
        /// conversion, and a non-numeric value has no int form.
        /// </summary>
        public string usetime
        {
            get;
            set;
        }

        /// <summary>
        /// 课时是否历史(0否 1是)
        /// </summary>
        public string courseHoureIsHistory
        {
            get;
            set;
        }
        /// <summary>
        /// Uses the TeachingPlanLink type from the modifyTeachingPlan namespace, the same one
        /// TeachingPlanInfo holds, so link lists can pass between the two models unchanged.
        /// </summary>
        public List<modifyTeachingPlan.TeachingPlanLink> teachingPlanLinkList
        {
            get;
            set;
        }
        /// <summary>
        /// Attached stored resources, each with a number, name, type, content and format tags, an
        /// encryption flag and a file address.
        /// </summary>
        public List<StorageResource> storageResourcesList
        {
            get;
            set;
        }
        
    }

    /// <summary>
    /// A minimal class reference, separate from getAllClassList.ClassInfo, which adds grade,
    /// teacher and VNC details.
    /// </summary>
    public class ClassList
    {
        /// <summary>
        /// 班级ID
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 班级名称
        /// </summary>
        public string className { get; set; }
    }
    /// <summary>
    /// Every field is a string, isEncrypt included, and the model sets no rules on any of them.
    /// </summary>
    public class StorageResource
    {
        public string storageResourceNo { get; set; }

        public string type { get; set; }

        public string storageResourceName { get; set; }
        public string isEncrypt { get; set; }
        public string subContentType { get; set; }
        public string contentType { get; set; }
        public string format { get; set; }
        public string fileUrl { get; set; }
    }

}
