/*
 * Keeps locally remembered login users in the SQLite table T_USER. AddLocalUser writes a full row
 * with REPLACE INTO, storing the password DES-encrypted with the class constant Key.
 * GetLocalUserInfos reads every row back, decrypts the password with the same Key and skips rows
 * flagged as deleted. UpdateThemeInfo changes only the ThemeId column of one account's existing
 * row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Text;
using RalmeNix.JsonModel.Other.PrepareLogin;

namespace RalmeNix.DBCommon.User
{
  internal class UserAccess
  {
    /// <summary>
    /// The same key must be used by AddLocalUser to encrypt and by GetLocalUserInfos to decrypt;
    /// changing it makes passwords already stored unreadable.
    /// </summary>
    private const string Key = "CHANGEME";

    /// <summary>
    /// 获取本地已登录过的用户信息
    /// </summary>
    /// <returns></returns>
    internal List<UserInfo> GetLocalUserInfos()
    {
      #region sql
      StringBuilder sql = new StringBuilder();

      sql.Append("SELECT * FROM T_USER");
      #endregion

      List<UserInfo> userInfos = new List<UserInfo>();
      using (DbDataReader reader = SQLiteHelper.ExecuteReader(sql.ToString(), null))
      {
        while (reader != null && reader.Read())
        {
          #region user

          var userInfo = new UserInfo();

          // 账户
          userInfo.userAccount = ObjectConvertHelper.GetString(reader["UserAccoount"]);

          // 登录帐号
          userInfo.loginAccount = ObjectConvertHelper.GetString(reader["LoginAccount"]);

          // 用户姓名
          userInfo.userName = ObjectConvertHelper.GetString(reader["UserName"]);

          // 用户登录密码
          try
          {
            // Trailing NUL characters are trimmed off the decrypted text. If decryption throws,
            // the error is swallowed and userPass stays unset while the rest of the user still
            // loads.
            userInfo.userPass =
              MelroRex.LaunchUtils.DesUtils.DecryptDes(ObjectConvertHelper.GetString(reader["UserPassword"]), Key).TrimEnd('\0');
          }
          catch
          {
          }

          // 性别
          userInfo.gender = ObjectConvertHelper.GetString(reader["Gender"]);

          // 用户类型
          userInfo.userType = ObjectConvertHelper.GetString(reader["UserType"]);

          // 用户身份
          userInfo.orgType = ObjectConvertHelper.GetString(reader["OrgType"]);

          // 机构ID
          userInfo.orgId = ObjectConvertHelper.GetString(reader["OrgID"]);

          // 是否上级单位类型为教委
          var isParentOrgTypeDistrict = ObjectConvertHelper.GetInt(reader["IsParentOrgTypeDistrict"]);
          userInfo.isParentOrgTypeDistrict = isParentOrgTypeDistrict == 1;

          // 学校ID
          userInfo.schoolId = ObjectConvertHelper.GetString(reader["SchoolId"]);

          // 学校名称
          userInfo.schoolName = ObjectConvertHelper.GetString(reader["SchoolName"]);

          // 如果是家长身份，则该值为班级名称
          userInfo.className = ObjectConvertHelper.GetString(reader["ClassName"]);

          // 人像图片的URL
          userInfo.portraitUrl = ObjectConvertHelper.GetString(reader["ProtraitUrl"]);

          // 人像图片本地路径
          userInfo.faceLocalPath = ObjectConvertHelper.GetString(reader["FaceLocalPath"]);

          // 人像图片MD5
          userInfo.faceMd5Code = ObjectConvertHelper.GetString(reader["FaceMd5Code"]);

          // 班级中学生数量
          userInfo.studentAmount = ObjectConvertHelper.GetString(reader["StudentAmount"]);

          // 班级中家长数量
          userInfo.parentAmount = ObjectConvertHelper.GetString(reader["ParentAmount"]);

          // 班级中老师数量
          userInfo.teacherAmount = ObjectConvertHelper.GetString(reader["TeacherAmount"]);

          // 主题ID
          userInfo.themeId = ObjectConvertHelper.GetString(reader["ThemeId"]);

          DateTime lastLoginDate;
          // When the stored date cannot be parsed, TryParse leaves DateTime.MinValue, and that
          // value is assigned.
          DateTime.TryParse(ObjectConvertHelper.GetString(reader["LastLoginDate"]), out lastLoginDate);
          userInfo.lastLogTime = lastLoginDate;
          var isDeleteInt = ObjectConvertHelper.GetInt(reader["IsDeleted"]);

          userInfo.IsDeleted = isDeleteInt == 1;

          var isRemeberInt = ObjectConvertHelper.GetInt(reader["IsRememberPass"]);
          userInfo.IsRemeberPass = isRemeberInt == 1;

          userInfo.PortalUrl = ObjectConvertHelper.GetString(reader["ServerPortal"]);
          userInfo.PortalUrl_WAN = ObjectConvertHelper.GetString(reader["ServerPortal_WAN"]);

          var autoLogin = ObjectConvertHelper.GetInt(reader["IsAutoLogin"]);
          userInfo.IsAutoLogin = autoLogin == 1;
          // IsOld is always false for users loaded from this table.
          userInfo.IsOld = false;

          #endregion

          // Rows with IsDeleted = 1 are read but left out of the result.
          if (!userInfo.IsDeleted)
          {
            userInfos.Add(userInfo);
          }
        }

        if (reader != null)
        {
          reader.Close();
          reader.Dispose();
        }
      }

      return userInfos;
    }

    /// <summary>
    /// Null input, or an empty userAccount, writes nothing.
    /// </summary>
    internal void SaveLocalUser(UserInfo userInfo)
    {
      if (userInfo == null || string.IsNullOrEmpty(userInfo.userAccount))
      {
        return;
      }

      AddLocalUser(userInfo);
    }

    private void AddLocalUser(UserInfo userInfo)
    {
      #region sql

      StringBuilder sql = new StringBuilder();

      // ClassId is written here but not read back by GetLocalUserInfos.
      sql.Append("REPLACE INTO T_USER(");

      sql.Append("UserAccoount,LoginAccount,UserName,UserPassword,Gender,UserType,");
      sql.Append("OrgType,OrgID,IsParentOrgTypeDistrict,SchoolId,SchoolName,ClassId,");
      sql.Append("ClassName,ProtraitUrl,FaceLocalPath,FaceMd5Code,StudentAmount,ParentAmount,");
      sql.Append("TeacherAmount,ThemeId,LastLoginDate,IsDeleted,IsRememberPass,ServerPortal,ServerPortal_WAN,IsAutoLogin");

      sql.Append(")");
      sql.Append(" VALUES (");

      sql.Append("@in_UserAccoount,@in_LoginAccount,@in_UserName,@in_UserPassword,@in_Gender,@in_UserType,");
      sql.Append("@in_OrgType,@in_OrgID,@in_IsParentOrgTypeDistrict,@in_SchoolId,@in_SchoolName,@in_ClassId,");
      sql.Append("@in_ClassName,@in_ProtraitUrl,@in_FaceLocalPath,@in_FaceMd5Code,@in_StudentAmount,@in_ParentAmount,");
      sql.Append("@in_TeacherAmount,@in_ThemeId,@in_LastLoginDate,@in_IsDeleted,@in_IsRememberPass,@in_ServerPortal,@in_ServerPortal_WAN,@in_IsAutoLogin");

      sql.Append(")");

      #endregion   

      #region Parms

      // Booleans are stored as 1 or 0 to match the == 1 checks on read.
      SQLiteParameter[] parms ={
                               new SQLiteParameter("@in_UserAccoount", userInfo.userAccount),
                               new SQLiteParameter("@in_LoginAccount", userInfo.loginAccount),
                               new SQLiteParameter("@in_UserName", userInfo.userName),
                               new SQLiteParameter("@in_UserPassword", null),
                               new SQLiteParameter("@in_Gender", userInfo.gender),
                               new SQLiteParameter("@in_UserType", userInfo.userType),
                               new SQLiteParameter("@in_OrgType", userInfo.orgType),
                               new SQLiteParameter("@in_OrgID", userInfo.orgId ),
                               //是上级单位是否为教委
                               new SQLiteParameter("@in_IsParentOrgTypeDistrict", userInfo.isParentOrgTypeDistrict ? 1 : 0),                                                             
                               new SQLiteParameter("@in_SchoolId", userInfo.schoolId),
                               new SQLiteParameter("@in_SchoolName", userInfo.schoolName),
                               new SQLiteParameter("@in_ClassId", userInfo.classId),
                               new SQLiteParameter("@in_ClassName", userInfo.className),
                               new SQLiteParameter("@in_ProtraitUrl", userInfo.portraitUrl),
                               new SQLiteParameter("@in_FaceLocalPath", userInfo.faceLocalPath),
                               new SQLiteParameter("@in_FaceMd5Code", userInfo.faceMd5Code),
                               new SQLiteParameter("@in_StudentAmount",userInfo.studentAmount),
                               new SQLiteParameter("@in_ParentAmount", userInfo.parentAmount),
                               new SQLiteParameter("@in_TeacherAmount", userInfo.teacherAmount),
                               new SQLiteParameter("@in_ThemeId", userInfo.themeId),
                               new SQLiteParameter("@in_LastLoginDate", userInfo.lastLogTime),
                               new SQLiteParameter("@in_IsDeleted", userInfo.IsDeleted ? 1 : 0),
                               new SQLiteParameter("@in_IsRememberPass", userInfo.IsRemeberPass ? 1 : 0),
                               new SQLiteParameter("@in_ServerPortal", userInfo.PortalUrl),
                               new SQLiteParameter("@in_ServerPortal_WAN", userInfo.PortalUrl_WAN),
                               new SQLiteParameter("@in_IsAutoLogin", userInfo.IsAutoLogin ? 1 : 0)
                             };

      string desJiami = MelroRex.LaunchUtils.DesUtils.EncryptDes(userInfo.userPass, Key);
      // Index 3 is the UserPassword entry; the encrypted value overwrites the null placeholder
      // there, so that entry has to stay fourth in the array.
      parms[3] = new SQLiteParameter("@in_UserPassword", desJiami);

      #endregion

      SQLiteHelper.ExecuteSql(sql.ToString(), parms);
    }

    /// <summary>
    /// 更新用户主题
    /// </summary>
    /// <param name="userAccount">用户账户</param>
    /// <param name="themeId">主题ID</param>
    internal void UpdateThemeInfo(string userAccount, string themeId)
    {
      #region sql

      StringBuilder sql = new StringBuilder();

      sql.Append("UPDATE  T_USER SET ThemeId = @in_ThemeId WHERE UserAccoount = @in_UserAccoount");

      #endregion

      #region Parms
      SQLiteParameter[] parms ={
                                  new SQLiteParameter("@in_ThemeId", themeId),
                                  new SQLiteParameter("@in_UserAccoount", userAccount)
                                };
      #endregion

      SQLiteHelper.ExecuteSql(sql.ToString(), parms);
    }
  }

}
