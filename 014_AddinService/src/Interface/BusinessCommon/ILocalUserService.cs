namespace AddinService.Interface.BusinessCommon
{
    using AddinService.Model.BusinessModel;
    using RalmeNix.JsonModel.Other.PrepareLogin;
    using System.Collections.ObjectModel;

    /// <summary>
    /// 本地用户服务
    /// </summary>
    public interface ILocalUserService
    {
        /// <summary>
        /// 获取本地存储的第一个用户的账号或姓名
        /// </summary>
        /// <returns>第一个用户的账号或姓名</returns>
        string GetLocalFirstName();

        /// <summary>
        /// 获取本地用户的信息
        /// </summary>
        /// <returns>本地用户的信息的集合</returns>
        ObservableCollection<UserInfo> GetLocalUserInfos();
        /// <summary>
        /// 获取默认人脸头像路径
        /// </summary>
        string DefaultFacePath { get; set; }

        /// <summary>
        /// 删除指定姓名的所有授课用户
        /// </summary>
        /// <param name="userName">授课账号</param>
        void DeleteOldLocalUserByName(string userName);

        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="user">用户信息</param>
        void DeleteUser(UserInfo user);

        /// <summary>
        /// 获取本地旧版的备课用户列表
        /// </summary>
        /// <returns>本地旧版的备课用户列表</returns>
        ObservableCollection<LocalUserInfo> GetOldLocalUserInfos();

        /// <summary>
        /// 清空密码
        /// </summary>
        /// <param name="user">用户信息</param>
        void ClearPassword(UserInfo user);
        
        /// <summary>
        /// 切换用户
        /// </summary>
        /// <param name="user">备课用户</param>
        /// <param name="currentUser">当前用户</param>
        /// <param name="isSavePassWord">是否保存密码</param>
        /// <param name="isAutoLogin">是否是自动登录</param>
        /// <param name="needSaveLocal"></param>
        void ChangeUser(LoginResp user, string currentUser, bool isSavePassWord, bool isAutoLogin, bool needSaveLocal = true);
        /// <summary>
        /// 登出
        /// </summary>
        void Logout();
    }
}
