/*
 * Groups integer result codes as public constants rather than as an enum, so they compare directly
 * with the int ServerResult.resultCode. The codes come from separate numeric ranges, and some
 * values sit close together.
 */
namespace RalmeNix.JsonModel.Public
{
    public class ResultCodeEnum
    {
        /// <summary>
        /// Both SuccessCode (0) and SuccessCode2 (200) carry success names, so any success test has
        /// to decide which of them it accepts.
        /// </summary>
        public const int SuccessCode = 0;

        public const int ServerInternalError = 9999;

        public const int TeachPlanNoExist = 111500; // 用于经典备课

        /// <summary>
        /// LocalFailed is the only negative code here, which keeps it apart from every server-range
        /// value.
        /// </summary>
        public const int LocalFailed = -1;

        /// <summary>
        /// 断网
        /// </summary>
        public const int NetError = 10010;

        /// <summary>
        /// 资源已经存在未提交成功
        /// </summary>
        public const int AlreadExist = 1;

        public const int SuccessCode2 = 200;

        /// <summary>
        /// 修改班级-该老师已经有这个班级
        /// </summary> 
        public const int SuccessWithoutResponeBody = 101033;

        /// <summary>
        /// 已开启过投屏
        /// </summary>
        public const int ClassTeaching = 101046;

        //班级不存在
        public const int ClassNotExist = 152201;

        public const int GameAlreadReleased = 101598;//重复开始抢答

        public const int StudentHasNoSeat = 121323;//学生无坐席

        /// <summary>
        /// Most login codes sit in the 172xxx range, but UserIsNotTeacher uses 111702 and
        /// TeacherNotIncumbency uses 173009, so a range check on 172xxx misses them.
        /// </summary>
        public const int UserIdOrPasswordError = 172005; // 老师用户名或者密码错

        public const int UserNoExist = 172003; // 该用户不存在
        public const int UserIsNotTeacher = 111702;//用户非老师用户

        public const int UserIsLockedRetry = 172006; // 用户被锁住，还剩 n 次机会

        public const int UserIsForbidden = 172007; // 你的账户被禁用

        public const int UserIsLocked = 172025; // 该用户已被锁定 请联系管理员

        public const int TeacherNotIncumbency = 173009; // 该老师未在职

        public const int ClassHasNoStudent = 102306; // 班级下无学生（删除班级接口）

        //班级内学科已经被设置过 
        public const int NotSetSubject = 132004;

        // 没有查询到对应的目录信息
        public const int NotExistCurriculum = 120003; // 教学资源集错误码：本地

        public const int ActivityEnd = 101667;//活动已经结束

        public const int NotFindData = 101036; // 没有已绑定的数据

        public const int CannotAddToMyCloudDisk = 111706;//资源不允许添加到个人云盘

        public const int ResourcExisted = 102305;//资源已存在

        //修改密码
        public const int WeakCipher = 170024; //密码强度不够

        public const int InCompleteInformation = 170025;//该用户信息不完整，请先完善信息 
        public const int LimitExceeded = 109002;
    }
}
