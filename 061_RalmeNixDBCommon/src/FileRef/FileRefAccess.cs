/*
 * Maintains T_FILEREF, which links a resource, a sub-content type and a partition string to a
 * file's Md5Code. Writes use REPLACE INTO, so a row that conflicts on a unique key in SQLite is
 * deleted and the new one inserted. Reads and deletes match all three keys exactly.
 * GetSaveFileRefSql is also used by FileAccess to batch the link with the file save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MelroRex.LaunchUtils;
using Log = MelroRex.LaunchUtils.Log;

namespace RalmeNix.DBCommon.FileRef
{
	internal class FileRefAccess
	{
		/// <summary>
		/// Runs the REPLACE with no checks on the arguments; null values are bound as they are.
		/// </summary>
		internal void SaveFileRef(string resourceId, string subContentType, string md5Code, string partionInfo)
		{
			string strSql;
			System.Data.SQLite.SQLiteParameter[] parms;
			GetSaveFileRefSql(resourceId, subContentType, md5Code, partionInfo, out strSql, out parms);
			SQLiteHelper.ExecuteSql(strSql, parms);
		}

		internal void GetSaveFileRefSql(string resourceId, string subContentType, string md5Code, string partionInfo, out string strSql, out System.Data.SQLite.SQLiteParameter[] parms)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("REPLACE INTO T_FILEREF(");
			sb.Append("Md5Code,ResourceId,SubContentType,PartInfo");
			sb.Append(")");
			sb.Append(" VALUES (");
			sb.Append("@in_Md5Code,@in_ResourceId,@in_SubContentType,@in_PartInfo");
			sb.Append(")");
			parms = new System.Data.SQLite.SQLiteParameter[]
			{
				new System.Data.SQLite.SQLiteParameter("@in_Md5Code", md5Code),
				new System.Data.SQLite.SQLiteParameter("@in_ResourceId", resourceId),
				new System.Data.SQLite.SQLiteParameter("@in_SubContentType", subContentType),
				new System.Data.SQLite.SQLiteParameter("@in_PartInfo", partionInfo)
			};
			strSql = sb.ToString();
		}

		/// <summary>
		/// Returns the Md5Code of the first matching row, or null for empty keys, no match or an
		/// exception. A null partionInfo matches no row, because equality with NULL is never true
		/// in SQL.
		/// </summary>
		internal string GetRefFileMd5Code(string resourceId, string subContentType, string partionInfo)
		{
			List<string> md5List = new List<string>();
			if (string.IsNullOrEmpty(resourceId) || string.IsNullOrEmpty(subContentType))
			{
				Log.Write(Log.LogType.FileLog, "GetRefFileMd5Code is empty");
				return null;
			}
			StringBuilder sb = new StringBuilder();
			sb.Append("SELECT * FROM T_FILEREF ");
			sb.Append(" WHERE ResourceId = @in_ResourceId AND SubContentType = @in_SubContentType AND PartInfo = @in_PartInfo");
			System.Data.SQLite.SQLiteParameter[] parms = new System.Data.SQLite.SQLiteParameter[]
			{
				new System.Data.SQLite.SQLiteParameter("@in_ResourceId", resourceId),
				new System.Data.SQLite.SQLiteParameter("@in_SubContentType", subContentType),
				new System.Data.SQLite.SQLiteParameter("@in_PartInfo", partionInfo)
			};
			try
			{
				using (System.Data.Common.DbDataReader sdr = SQLiteHelper.ExecuteReader(sb.ToString(), parms))
				{
					while (sdr != null && sdr.Read())
					{
						string md5 = ObjectConvertHelper.GetString(sdr["Md5Code"]);
						md5List.Add(md5);
					}
					if (sdr != null)
					{
						sdr.Close();
						sdr.Dispose();
					}
				}
				if (md5List.Any())
				{
					return md5List[0];
				}
				return null;
			}
			catch (Exception ex)
			{
				Log.Write(Log.LogType.FileLog, ex);
				return null;
			}
		}

		/// <summary>
		/// Deletes the link rows for the three keys; empty resourceId or subContentType runs
		/// nothing, and the T_FILE row itself is left in place.
		/// </summary>
		internal void DeleteFile(string resourceId, string subContentType, string partionInfo)
		{
			if (string.IsNullOrEmpty(resourceId) || string.IsNullOrEmpty(subContentType))
			{
				return;
			}
			StringBuilder sb = new StringBuilder();
			sb.Append("DELETE FROM T_FILEREF ");
			sb.Append(" WHERE ResourceId = @in_ResourceId AND SubContentType = @in_SubContentType AND PartInfo = @in_PartInfo");
			System.Data.SQLite.SQLiteParameter[] parms = new System.Data.SQLite.SQLiteParameter[]
			{
				new System.Data.SQLite.SQLiteParameter("@in_ResourceId", resourceId),
				new System.Data.SQLite.SQLiteParameter("@in_SubContentType", subContentType),
				new System.Data.SQLite.SQLiteParameter("@in_PartInfo", partionInfo)
			};
			SQLiteHelper.ExecuteSql(sb.ToString(), parms);
		}
	}
}
