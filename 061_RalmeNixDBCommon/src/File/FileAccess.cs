/*
 * Reads and writes the cache rows in the SQLite table T_FILE, where each row is looked up by
 * Md5Code or RemotePath. Reads build one CacheFileInfo per row, and they return null on no match,
 * on empty input or on an exception, which is logged rather than rethrown. Writes go through
 * GetSaveFileInfoSql, an insert-then-update pair. CacheFile and CacheFiles pair that save with a
 * FileRefAccess row that links a resource to the Md5Code, and hand both statements to
 * SQLiteHelper.ExecuteSqlTran as one batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AddinService.Model;
using RalmeNix.DBCommon.FileRef;
using RalmeNix.DBCommon.Resource;
using RalmeNix.DBCommon.Resource.Condition;
using MelroRex.LaunchUtils;
using Log = MelroRex.LaunchUtils.Log;

namespace RalmeNix.DBCommon.File
{
	internal class FileAccess
	{
		/// <summary>
		/// Does nothing when GetSaveFileInfoSql rejects the file (null, or empty Md5Code);
		/// otherwise runs its two statements in one call.
		/// </summary>
		internal void SaveFileInfo(CacheFileInfo file)
		{
			string strSql;
			System.Data.SQLite.SQLiteParameter[] parms;
			if (!GetSaveFileInfoSql(file, out strSql, out parms))
			{
				return;
			}
			SQLiteHelper.ExecuteSql(strSql, parms);
		}

		/// <summary>
		/// Matches rows whose Md5Code is in md5List OR whose RemotePath is in the union of both
		/// path lists. The union drops duplicates, so the same path in both lists appears once in
		/// the condition. With no usable list the WHERE would be left empty, so the method logs and
		/// returns null instead of querying. Any match gives the full list; no match or an error
		/// gives null, not an empty list.
		/// </summary>
		internal List<CacheFileInfo> GetCacheFilesByMd5Codes(List<string> md5List, List<string> relativePathList1, List<string> relativePathList2)
		{
			List<CacheFileInfo> list = new List<CacheFileInfo>();
			StringBuilder sb = new StringBuilder();
			sb.Append("SELECT * FROM T_FILE ");
			sb.Append(" WHERE ");
			int num = 0;
			if (md5List != null && md5List.Count > 0)
			{
				num++;
				string inSql = CondtionOperatorUtils.GetInSql("Md5Code", md5List);
				sb.Append(inSql);
			}
			if ((relativePathList1 != null && relativePathList1.Count > 0) || (relativePathList2 != null && relativePathList2.Count > 0))
			{
				// The OR joins the path condition to the md5 condition only when an md5 condition
				// was written first.
				if (num > 0)
				{
					sb.Append(" OR ");
				}
				List<string> relativePathList;
				// A null list is skipped here, but an empty non-null list still passes through
				// Union and adds nothing.
				if (relativePathList1 == null)
				{
					relativePathList = relativePathList2;
				}
				else if (relativePathList2 == null)
				{
					relativePathList = relativePathList1;
				}
				else
				{
					relativePathList = relativePathList1.Union(relativePathList2).ToList();
				}
				num++;
				string inSql = CondtionOperatorUtils.GetInSql("RemotePath", relativePathList);
				sb.Append(inSql);
			}
			// num counts the conditions written; zero means the SQL still ends in a bare WHERE.
			if (num <= 0)
			{
				Log.Write(Log.LogType.FileLog, "md5 and remotePath and remotePath2 are empty");
				return null;
			}
			try
			{
				using (System.Data.Common.DbDataReader sdr = SQLiteHelper.ExecuteReader(sb.ToString()))
				{
					while (sdr != null && sdr.Read())
					{
						CacheFileInfo auth = new CacheFileInfo();
						auth.Md5Code = ObjectConvertHelper.GetString(sdr["Md5Code"]);
						auth.Name = ObjectConvertHelper.GetString(sdr["Name"]);
						auth.Reserve = ObjectConvertHelper.GetString(sdr["Reserve"]);
						auth.RemotePath = ObjectConvertHelper.GetString(sdr["RemotePath"]);
						auth.LocalPath = ObjectConvertHelper.GetString(sdr["LocalPath"]);
						auth.Size = ObjectConvertHelper.GetString(sdr["Size"]);
						auth.RefrenceCount = ObjectConvertHelper.GetInt(sdr["RefrenceCount"]);
						auth.FtpPath = ObjectConvertHelper.GetString(sdr["FtpPath"]);
						DateTime lastModifyTime;
						// When LastModifyTime is missing or unparsable, TryParse leaves
						// DateTime.MinValue in lastModifyTime.
						DateTime.TryParse(ObjectConvertHelper.GetString(sdr["LastModifyTime"]), out lastModifyTime);
						auth.LastModifyTime = lastModifyTime;
						list.Add(auth);
					}
					if (sdr != null)
					{
						sdr.Close();
						sdr.Dispose();
					}
				}
				if (list.Any())
				{
					return list;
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
		/// Looks up rows by exact Md5Code and returns the first one read. It returns null for an
		/// empty md5, for no row and on any exception.
		/// </summary>
		internal CacheFileInfo GetCacheFileByMd5Code(string md5)
		{
			List<CacheFileInfo> list = new List<CacheFileInfo>();
			if (string.IsNullOrEmpty(md5))
			{
				Log.Write(Log.LogType.FileLog, "md5 is empty");
				return null;
			}
			StringBuilder sb = new StringBuilder();
			sb.Append("SELECT * FROM T_FILE ");
			sb.Append(" WHERE Md5Code=@in_Md5Code");
			System.Data.SQLite.SQLiteParameter[] parms = new System.Data.SQLite.SQLiteParameter[]
			{
				new System.Data.SQLite.SQLiteParameter("@in_Md5Code", md5)
			};
			try
			{
				using (System.Data.Common.DbDataReader sdr = SQLiteHelper.ExecuteReader(sb.ToString(), parms))
				{
					while (sdr != null && sdr.Read())
					{
						CacheFileInfo auth = new CacheFileInfo();
						auth.Md5Code = ObjectConvertHelper.GetString(sdr["Md5Code"]);
						auth.Name = ObjectConvertHelper.GetString(sdr["Name"]);
						auth.Reserve = ObjectConvertHelper.GetString(sdr["Reserve"]);
						auth.RemotePath = ObjectConvertHelper.GetString(sdr["RemotePath"]);
						auth.LocalPath = ObjectConvertHelper.GetString(sdr["LocalPath"]);
						auth.Size = ObjectConvertHelper.GetString(sdr["Size"]);
						auth.RefrenceCount = ObjectConvertHelper.GetInt(sdr["RefrenceCount"]);
						auth.FtpPath = ObjectConvertHelper.GetString(sdr["FtpPath"]);
						DateTime lastModifyTime;
						DateTime.TryParse(ObjectConvertHelper.GetString(sdr["LastModifyTime"]), out lastModifyTime);
						auth.LastModifyTime = lastModifyTime;
						list.Add(auth);
					}
					if (sdr != null)
					{
						sdr.Close();
						sdr.Dispose();
					}
				}
				if (list.Any())
				{
					return list[0];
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
		/// Builds an OR of up to three equality tests and returns the first matching row, or null.
		/// The parameter array is sized to the number of tests, so each parameter must land at the
		/// next free slot. For example, with md5 empty and both paths set, num is 2, RemotePath
		/// goes to index 0 and RemotePath2 to index 1. With all three set they take 0, 1 and 2.
		/// </summary>
		internal CacheFileInfo GetCacheFileByMd5CodeOrRemotePath(string md5, string remotePath, string remotePath2)
		{
			List<CacheFileInfo> list = new List<CacheFileInfo>();
			StringBuilder sb = new StringBuilder();
			sb.Append("SELECT * FROM T_FILE ");
			sb.Append(" WHERE ");
			int num = 0;
			if (!string.IsNullOrEmpty(md5))
			{
				num++;
				sb.Append("Md5Code=@in_Md5Code");
			}
			if (!string.IsNullOrEmpty(remotePath))
			{
				if (num > 0)
				{
					sb.Append(" OR ");
				}
				num++;
				sb.Append("RemotePath=@in_RemotePath");
			}
			if (!string.IsNullOrEmpty(remotePath2))
			{
				if (num > 0)
				{
					sb.Append(" OR ");
				}
				num++;
				sb.Append("RemotePath=@in_RemotePath2");
			}
			if (num <= 0)
			{
				Log.Write(Log.LogType.FileLog, "md5 and remotePath and remotePath2 are empty");
				return null;
			}
			System.Data.SQLite.SQLiteParameter[] parms = new System.Data.SQLite.SQLiteParameter[num];
			if (!string.IsNullOrEmpty(md5))
			{
				parms[0] = new System.Data.SQLite.SQLiteParameter("@in_Md5Code", md5);
			}
			if (!string.IsNullOrEmpty(remotePath))
			{
				// Index 0 is taken here whenever md5 was not written: num 1 means this is the only
				// test, and num 2 with empty md5 means RemotePath2 follows.
				int index = 1;
				if (num == 1)
				{
					index = 0;
				}
				if (num == 2 && string.IsNullOrEmpty(md5))
				{
					index = 0;
				}
				parms[index] = new System.Data.SQLite.SQLiteParameter("@in_RemotePath", remotePath);
			}
			if (!string.IsNullOrEmpty(remotePath2))
			{
				// RemotePath2 is always the last test written, so its slot is num - 1: 0, 1 or 2.
				int index = 2;
				if (num == 1)
				{
					index = 0;
				}
				else if (num == 2)
				{
					index = 1;
				}
				parms[index] = new System.Data.SQLite.SQLiteParameter("@in_RemotePath2", remotePath2);
			}
			try
			{
				using (System.Data.Common.DbDataReader sdr = SQLiteHelper.ExecuteReader(sb.ToString(), parms))
				{
					while (sdr != null && sdr.Read())
					{
						CacheFileInfo auth = new CacheFileInfo();
						auth.Md5Code = ObjectConvertHelper.GetString(sdr["Md5Code"]);
						auth.Name = ObjectConvertHelper.GetString(sdr["Name"]);
						auth.Reserve = ObjectConvertHelper.GetString(sdr["Reserve"]);
						auth.RemotePath = ObjectConvertHelper.GetString(sdr["RemotePath"]);
						auth.LocalPath = ObjectConvertHelper.GetString(sdr["LocalPath"]);
						auth.Size = ObjectConvertHelper.GetString(sdr["Size"]);
						auth.RefrenceCount = ObjectConvertHelper.GetInt(sdr["RefrenceCount"]);
						auth.FtpPath = ObjectConvertHelper.GetString(sdr["FtpPath"]);
						DateTime lastModifyTime;
						DateTime.TryParse(ObjectConvertHelper.GetString(sdr["LastModifyTime"]), out lastModifyTime);
						auth.LastModifyTime = lastModifyTime;
						list.Add(auth);
					}
					if (sdr != null)
					{
						sdr.Close();
						sdr.Dispose();
					}
				}
				if (list.Any())
				{
					return list[0];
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
		/// Removes the T_FILE row for this Md5Code; an empty code runs nothing.
		/// </summary>
		internal void DeleteFile(string md5Code)
		{
			if (string.IsNullOrEmpty(md5Code))
			{
				return;
			}
			StringBuilder sbDelRelationSql = new StringBuilder();
			sbDelRelationSql.Append("DELETE FROM T_FILE ");
			sbDelRelationSql.Append(" WHERE Md5Code=@in_Md5Code");
			System.Data.SQLite.SQLiteParameter[] parms = new System.Data.SQLite.SQLiteParameter[]
			{
				new System.Data.SQLite.SQLiteParameter("@in_Md5Code", md5Code)
			};
			SQLiteHelper.ExecuteSql(sbDelRelationSql.ToString(), parms);
		}

		/// <summary>
		/// Produces two statements in one string. The INSERT OR IGNORE adds a row when there is no
		/// conflict, and the UPDATE then refreshes it. The UPDATE sets only the non-empty fields,
		/// so an empty value never clears a stored one. LastModifyTime is always set to the current
		/// time, which also keeps the SET list from being empty. RefrenceCount is never written.
		/// All eight parameters are always supplied because the INSERT uses each of them.
		/// </summary>
		internal bool GetSaveFileInfoSql(CacheFileInfo file, out string strSql, out System.Data.SQLite.SQLiteParameter[] parms)
		{
			if (file == null || string.IsNullOrEmpty(file.Md5Code))
			{
				strSql = string.Empty;
				parms = null;
				return false;
			}
			StringBuilder sb = new StringBuilder();
			sb.Append("INSERT OR IGNORE INTO T_FILE(");
			sb.Append("Md5Code,Name,Reserve,RemotePath,LocalPath,Size,LastModifyTime,FtpPath");
			sb.Append(")");
			sb.Append(" VALUES (");
			sb.Append("@in_Md5Code,@in_Name,@in_Reserve,@in_RemotePath,@in_LocalPath,@in_Size,@in_LastModifyTime,@in_FtpPath");
			sb.Append(")");
			sb.Append(";UPDATE T_FILE SET ");
			bool hasChangeValue = false;
			if (!string.IsNullOrEmpty(file.Name))
			{
				hasChangeValue = true;
				sb.Append("Name=@in_Name");
			}
			if (!string.IsNullOrEmpty(file.Reserve))
			{
				if (hasChangeValue)
				{
					sb.Append(",");
				}
				sb.Append("Reserve=@in_Reserve");
				hasChangeValue = true;
			}
			if (!string.IsNullOrEmpty(file.RemotePath))
			{
				if (hasChangeValue)
				{
					sb.Append(",");
				}
				sb.Append("RemotePath=@in_RemotePath");
				hasChangeValue = true;
			}
			if (!string.IsNullOrEmpty(file.LocalPath))
			{
				if (hasChangeValue)
				{
					sb.Append(",");
				}
				sb.Append("LocalPath=@in_LocalPath");
				hasChangeValue = true;
			}
			if (!string.IsNullOrEmpty(file.Size))
			{
				if (hasChangeValue)
				{
					sb.Append(",");
				}
				sb.Append("Size=@in_Size");
				hasChangeValue = true;
			}
			// The comma is added only after an earlier assignment, because LastModifyTime may be
			// the first item in SET.
			if (hasChangeValue)
			{
				sb.Append(",");
			}
			sb.Append("LastModifyTime=@in_LastModifyTime");
			string filePath;
			// FtpPath is overwritten only when it is non-empty and LocalFileUtils.IsLocalFtp
			// reports it as not local; the out filePath is unused.
			if (!string.IsNullOrEmpty(file.FtpPath) && !LocalFileUtils.IsLocalFtp(file.FtpPath, out filePath))
			{
				sb.Append(",");
				sb.Append("FtpPath=@in_FtpPath");
			}
			sb.Append(" WHERE Md5Code=@in_Md5Code");
			parms = new System.Data.SQLite.SQLiteParameter[]
			{
				new System.Data.SQLite.SQLiteParameter("@in_Md5Code", file.Md5Code),
				new System.Data.SQLite.SQLiteParameter("@in_Name", file.Name),
				new System.Data.SQLite.SQLiteParameter("@in_Reserve", file.Reserve),
				new System.Data.SQLite.SQLiteParameter("@in_RemotePath", file.RemotePath),
				new System.Data.SQLite.SQLiteParameter("@in_LocalPath", file.LocalPath),
				new System.Data.SQLite.SQLiteParameter("@in_Size", file.Size),
				new System.Data.SQLite.SQLiteParameter("@in_LastModifyTime", DateTime.Now),
				new System.Data.SQLite.SQLiteParameter("@in_FtpPath", file.FtpPath)
			};
			strSql = sb.ToString();
			return true;
		}

		/// <summary>
		/// Each file gets its own new Guid as the partition value for its reference row. Null
		/// entries are skipped, and an empty or null list runs nothing.
		/// </summary>
		internal void CacheFiles(string resourceId, string subContentType, List<CacheFileInfo> cacheFiles)
		{
			if (cacheFiles == null || cacheFiles.Count <= 0)
			{
				return;
			}
			// The keys are new HashSet instances, compared by reference, so identical SQL strings
			// from different files never collide on Add.
			Dictionary<HashSet<string>, System.Data.SQLite.SQLiteParameter[]> dictSaveSqlInfos = new Dictionary<HashSet<string>, System.Data.SQLite.SQLiteParameter[]>();
			foreach (CacheFileInfo cacheFile in cacheFiles)
			{
				if (cacheFile == null)
				{
					continue;
				}
				GetCacheFileSql(resourceId, subContentType, cacheFile, Guid.NewGuid().ToString(), ref dictSaveSqlInfos);
			}
			SQLiteHelper.ExecuteSqlTran(dictSaveSqlInfos);
		}

		internal void CacheFile(string resourceId, string subContentType, CacheFileInfo cacheFile, string partion)
		{
			if (cacheFile == null)
			{
				return;
			}
			Dictionary<HashSet<string>, System.Data.SQLite.SQLiteParameter[]> dictSaveSqlInfos = new Dictionary<HashSet<string>, System.Data.SQLite.SQLiteParameter[]>();
			GetCacheFileSql(resourceId, subContentType, cacheFile, partion, ref dictSaveSqlInfos);
			SQLiteHelper.ExecuteSqlTran(dictSaveSqlInfos);
		}

		/// <summary>
		/// Appends up to two statement/parameter pairs to the caller's dictionary. The reference
		/// row is added only when both resourceId and subContentType are non-empty, while the
		/// T_FILE save is always added. cacheFile must not be null, since its Md5Code is read
		/// first.
		/// </summary>
		internal void GetCacheFileSql(string resourceId, string subContentType, CacheFileInfo cacheFile, string partion, ref Dictionary<HashSet<string>, System.Data.SQLite.SQLiteParameter[]> dictionary)
		{
			if (!string.IsNullOrEmpty(resourceId) && !string.IsNullOrEmpty(subContentType))
			{
				FileRefAccess fileRefAccess = new FileRefAccess();
				string strFileRefSql;
				System.Data.SQLite.SQLiteParameter[] fileRefParms;
				fileRefAccess.GetSaveFileRefSql(resourceId, subContentType, cacheFile.Md5Code, partion,
					out strFileRefSql, out fileRefParms);
				HashSet<string> hashSet = new HashSet<string> { strFileRefSql };
				dictionary.Add(hashSet, fileRefParms);
			}
			//保存CacheFile记录
			string strFileSql;
			System.Data.SQLite.SQLiteParameter[] fileInfoParms;
			GetSaveFileInfoSql(cacheFile, out strFileSql, out fileInfoParms);
			HashSet<string> hashSetFile = new HashSet<string> { strFileSql };
			dictionary.Add(hashSetFile, fileInfoParms);
		}
	}
}
