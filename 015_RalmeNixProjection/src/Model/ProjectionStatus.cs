/*
 * Holds three socket-keyed tables of participants plus one standalone UserInfo, and ClearState
 * resets all four together. Only the user-info table is wrapped for synchronized access; the
 * application and student tables are plain Hashtables, so callers sharing them across threads must
 * do their own locking.
 */
using System.Collections;

namespace RalmeNix.Projection.Model
{
    public class ProjectionStatus
    {
        private readonly Hashtable _appList;      //key是socket，valude是userinfo
        /// <summary>
        /// 应用列表
        /// key是socket，valude是userinfo
        /// </summary>
        public Hashtable AppList { get { return _appList; } private set { }}

        private Hashtable _userInfoList;              //key是socket，valude是userinfo
        /// <summary>
        /// 正在投影的老师，所有人员的信息
        /// key是socket，valude是userinfo
        /// </summary>
        public Hashtable UserInfoList { get { return _userInfoList; } private set { } }

        private readonly Hashtable _studentList;      //key是socket，valude是userinfo
        /// <summary>
        /// 学生们的信息，学生们的信息
        /// key是socket，valude是userinfo
        /// </summary>
        public Hashtable StudentList { get { return _studentList; } private set { } }

        /// <summary>
        /// 获取webkit投影的userinfo
        /// </summary>
        public UserInfo SingleUserInfo { get; set; }

        /// <summary>
        /// 构造方法
        /// </summary>
        public ProjectionStatus()
        {
            _appList = new Hashtable();
            // Hashtable.Synchronized returns a wrapper that serialises single operations;
            // enumerating it still needs an external lock on its SyncRoot.
            _userInfoList = Hashtable.Synchronized(new Hashtable());
            _studentList = new Hashtable();
        }

        /// <summary>
        /// 清空系统保存的所有状态
        /// </summary>
        public void ClearState()
        {
            // The tables are emptied in place, not replaced, so references already taken from the
            // properties stay valid.
            _appList.Clear();
            _studentList.Clear();
            _userInfoList.Clear();
            SingleUserInfo = null;
        }


    }
}
