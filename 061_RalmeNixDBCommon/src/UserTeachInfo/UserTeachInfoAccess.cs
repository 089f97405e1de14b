/*
 * Stores and reads a user's teaching selections (paragraph, subject, grade, term) in the local
 * SQLite table T_TEACHINFO. SaveUserInits first deletes all of the account's rows, then inserts
 * each item of the response through SaveUserInit. The stored set always mirrors the latest
 * response. GetUserInits reads the rows back and returns them as a serialized GetUserInitInfoResp
 * together with a result code.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Text;
using  RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using  RalmeNix.JsonModel.Public;
using MelroRex.LaunchUtils;

namespace RalmeNix.DBCommon.UserTeachInfo
{
  internal class UserTeachInfoAccess
  {
    /// <summary>
    /// 用户初始化数据信息
    /// </summary>
    /// <returns></returns>
    internal bool GetUserInits(string userAccount, out string json, out string msg)
    {
      var resp = new GetUserInitInfoResp()
                   {
                     userInitInfoList = new System.Collections.Generic.List<UserInitInfo>()
                   };

      if (string.IsNullOrEmpty(userAccount))
      {
        resp.serverResult = new ServerResult() { resultCode = -1, resultMessage = "用户ID为空" };
        json = resp.ObjToJson(false);
        msg = "用户ID为空";
        return false;
      }

      #region sql

      StringBuilder sql = new StringBuilder();

      sql.Append("SELECT * FROM T_TEACHINFO ");
      sql.Append(" WHERE UserAccoount=@in_UserAccoount");

      #endregion

      #region Parms
      SQLiteParameter[] parms ={
                                 new SQLiteParameter("@in_UserAccoount", userAccount)};
      #endregion

      try
      {
        using (IDataReader reader = SQLiteHelper.ExecuteReader(sql.ToString(), parms))
        {
          while (reader != null && reader.Read())
          {
            UserInitInfo item = new UserInitInfo();
            item.paragraphId = ObjectConvertHelper.GetString(reader["ParagraphId"]);
            // The column is named SubjedId in this table, and it maps to subjectId.
            item.subjectId = ObjectConvertHelper.GetString(reader["SubjedId"]);
            item.grade = ObjectConvertHelper.GetString(reader["Grade"]);
            item.term = ObjectConvertHelper.GetString(reader["Term"]);
            resp.userInitInfoList.Add(item);
          }

          if (reader != null)
          {
            reader.Close();
            reader.Dispose();
          }
        }
        resp.serverResult = new ServerResult() { resultCode = 0, resultMessage = "成功" };
        json = resp.ObjToJson(false);
        msg = "成功";
        return true;
      }
      catch (Exception ex)
      {
        resp.serverResult = new ServerResult() { resultCode = -1, resultMessage = ex.Message };
        msg = ex.Message;
      }

      json = resp.ObjToJson(false);
      return false;

    }

    internal void SaveUserInits(GetUserInitInfoResp resp, string userAccount)
    {
      // The delete runs before the null checks, so a null response or list clears the account's
      // rows and inserts none.
      DeleteOldUserInfo(userAccount);

      if (resp == null || resp.userInitInfoList == null)
      {
        return;
      }
      foreach (UserInitInfo userInit in resp.userInitInfoList)
      {
        // Null fields are changed to empty strings on the caller's own objects before they are
        // inserted.
        if (userInit.grade == null)
        {
          userInit.grade = string.Empty;
        }

        if (userInit.subjectId == null)
        {
          userInit.subjectId = string.Empty;
        }

        if (userInit.term == null)
        {
          userInit.term = string.Empty;
        }

        if (userInit.paragraphId == null)
        {
          userInit.paragraphId = string.Empty;
        }

        SaveUserInit(userInit, userAccount);
      }
    }

    private void DeleteOldUserInfo(string userAccount)
    {
      // An empty account deletes nothing, but SaveUserInits still goes on to insert rows for it.
      if (string.IsNullOrEmpty(userAccount))
      {
        return;
      }

      #region sql

      StringBuilder sql = new StringBuilder();

      sql.Append("DELETE  FROM T_TEACHINFO WHERE UserAccoount=@in_UserAccoount");

      #endregion

      #region Parms

      SQLiteParameter[] parms ={
                                 new SQLiteParameter("@in_UserAccoount", userAccount)
                               };

      #endregion

      SQLiteHelper.ExecuteSql(sql.ToString(), parms);
    }

    private void SaveUserInit(UserInitInfo userInit, string userAccount)
    {
      #region sql

      StringBuilder sql = new StringBuilder();

      sql.Append("REPLACE INTO T_TEACHINFO(");

      sql.Append("SubjedId,Grade,Term,ParagraphId,UserAccoount");

      sql.Append(")");
      sql.Append(" VALUES (");

      sql.Append("@in_SubjedId,@in_Grade,@in_Term,@in_ParagraphId,@in_UserAccoount");

      sql.Append(")");

      #endregion     

      #region Parms

      SQLiteParameter[] parms ={
                             new SQLiteParameter("@in_SubjedId", userInit.subjectId),
                             new SQLiteParameter("@in_Grade", userInit.grade),
                             new SQLiteParameter("@in_Term", userInit.term),
                             new SQLiteParameter("@in_ParagraphId", userInit.paragraphId),
                             new SQLiteParameter("@in_UserAccoount", userAccount)
                           };

      #endregion

      SQLiteHelper.ExecuteSql(sql.ToString(), parms);
    }
  }
}
