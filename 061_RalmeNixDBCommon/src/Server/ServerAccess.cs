/*
 * Stores and looks up server portal addresses in the local SQLite table T_SERVER. SaveServerPortal
 * checks that a ServerPortal key is present, then writes the row with REPLACE INTO.
 * GetServerInfoByLocalPortal reads back the row whose ServerPortal equals the given value and
 * returns a ServerInfo, or null.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Text;
using AddinService.Model.ServerConfig;
using MelroRex.LaunchUtils;

namespace RalmeNix.DBCommon.Server
{
  internal class ServerAccess
  {
    /// <summary>
    /// Null input, or an empty ServerPortal, writes nothing.
    /// </summary>
    internal void SaveServerPortal(ServerInfo serverInfo)
    {
      if (serverInfo == null || string.IsNullOrEmpty(serverInfo.ServerPortal))
      {
        return;
      }

      AddServerPortal(serverInfo);
    }

    private void AddServerPortal(ServerInfo serverInfo)
    {
      #region sql

      StringBuilder sql = new StringBuilder();

      // REPLACE INTO deletes any existing row that conflicts on a unique constraint before
      // inserting, so saving again overwrites rather than fails.
      sql.Append("REPLACE INTO T_SERVER(");
      sql.Append("ServerPortal,Portal,Portal_WAN");
      sql.Append(")");
      sql.Append(" VALUES (");
      sql.Append("@in_ServerPortal,@in_Portal,@in_Portal_WAN");
      sql.Append(")");

      #endregion

      #region Parms
      SQLiteParameter[] parms ={
                                 new SQLiteParameter("@in_ServerPortal", serverInfo.ServerPortal),
                                 new SQLiteParameter("@in_Portal", serverInfo.Portal),
                                 new SQLiteParameter("@in_Portal_WAN", serverInfo.Portal_WAN)
                               };
      #endregion

      SQLiteHelper.ExecuteSql(sql.ToString(), parms);
    }

    ///  <summary>
    ///  获取本地已缓存的服务器信息
    ///  </summary>
    ///  <param name="localPortal"></param>
    /// <returns></returns>
    public ServerInfo GetServerInfoByLocalPortal(string localPortal)
    {
      // Returns null for an empty portal, and also when no row matches.
      if (string.IsNullOrEmpty(localPortal))
      {
        return null;
      }
      ServerInfo serverInfo = null;

      #region sql

      StringBuilder sql = new StringBuilder();

      sql.Append("SELECT * FROM T_SERVER ");
      sql.Append(" WHERE ServerPortal=@in_ServerPortal");

      #endregion

      #region Parms

      SQLiteParameter[] parms ={
                                 new SQLiteParameter("@in_ServerPortal", localPortal)};
      #endregion

      try
      {
        using (IDataReader reader = SQLiteHelper.ExecuteReader(sql.ToString(), parms))
        {
          // If several rows match, each one replaces the previous object, so the last row read is
          // returned.
          while (reader != null && reader.Read())
          {
            serverInfo = new ServerInfo();

            serverInfo.ServerPortal = ObjectConvertHelper.GetString(reader["ServerPortal"]);
            serverInfo.Portal = ObjectConvertHelper.GetString(reader["Portal"]);
            serverInfo.Portal_WAN = ObjectConvertHelper.GetString(reader["Portal_WAN"]);

          }

          if (reader != null)
          {
            reader.Close();
            reader.Dispose();
          }
        }
      }
      catch (Exception ex)
      {
        Log.Write(Log.LogType.Error, ex, "查询服务器出错", string.Empty);
      }

      return serverInfo;
    }
  }
}
