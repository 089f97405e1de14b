using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using RalmeNix.DBCommon.BuninessQueue;
using RalmeNix.DBCommon.CacheManager;
using RalmeNix.DBCommon.Resource.SqliteFunctions;

namespace RalmeNix.DBCommon
{
    /// <summary>
    /// Runs SQL against the local user database. InitDB names the file once; every call after it
    /// opens its own connection to that file and closes it when done (a reader closes it when the
    /// reader is closed).
    /// </summary>
    internal static class SQLiteHelper
    {
        private static string connectionString;

        /// <summary>
        /// Opens (or creates) the user database at dbPath, creates the tables it lacks and records
        /// the schema version given. Returns false when the file cannot be opened.
        /// </summary>
        internal static bool InitDB(string dbPath, string dbVersion)
        {
            try
            {
                string folder = Path.GetDirectoryName(dbPath);
                if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                SQLiteFunction.RegisterFunction(typeof(DeleteResource));
                SQLiteFunction.RegisterFunction(typeof(ReplaceCondition));
                SQLiteFunction.RegisterFunction(typeof(GetMaxVersionByCode));

                connectionString = new SQLiteConnectionStringBuilder { DataSource = dbPath }.ToString();
                ExecuteSql(Schema);
                int version;
                if (int.TryParse(dbVersion, out version))
                {
                    ExecuteSql("PRAGMA user_version = " + version);
                }
                return true;
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, ex);
                connectionString = null;
                return false;
            }
        }

        /// <summary>
        /// Runs one or more statements; returns the rows changed. Errors reach the caller.
        /// </summary>
        internal static int ExecuteSql(string sql, params SQLiteParameter[] cmdParms)
        {
            using (SQLiteConnection connection = Open())
            using (SQLiteCommand cmd = PrepareCommand(connection, null, sql, cmdParms))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns a reader over the first statement that yields rows; closing the reader closes
        /// its connection. A statement that fails is logged and gives null, which every caller
        /// reads as no rows.
        /// </summary>
        internal static DbDataReader ExecuteReader(string sql, params SQLiteParameter[] cmdParms)
        {
            SQLiteConnection connection = null;
            try
            {
                connection = Open();
                SQLiteCommand cmd = PrepareCommand(connection, null, sql, cmdParms);
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception ex)
            {
                connection?.Dispose();
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, ex, sql);
                return null;
            }
        }

        /// <summary>
        /// Runs the statements and returns every result they yield, one table each. A statement
        /// that fails is logged and leaves the DataSet without its table.
        /// </summary>
        internal static DataSet Query(string sql, params SQLiteParameter[] cmdParms)
        {
            DataSet dataSet = new DataSet();
            try
            {
                using (SQLiteConnection connection = Open())
                {
                    Fill(connection, sql, cmdParms, dataSet);
                }
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, ex, sql);
            }
            return dataSet;
        }

        /// <summary>
        /// Runs each entry's statements with its parameters on one connection and returns one
        /// DataSet per entry, in the order the entries were added; null (logged) when one fails.
        /// </summary>
        internal static List<DataSet> Query(Dictionary<HashSet<string>, SQLiteParameter[]> sqlList)
        {
            List<DataSet> result = new List<DataSet>();
            try
            {
                using (SQLiteConnection connection = Open())
                {
                    foreach (KeyValuePair<HashSet<string>, SQLiteParameter[]> entry in sqlList)
                    {
                        DataSet dataSet = new DataSet();
                        foreach (string sql in entry.Key)
                        {
                            Fill(connection, sql, entry.Value, dataSet);
                        }
                        result.Add(dataSet);
                    }
                }
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, ex);
                return null;
            }
            return result;
        }

        /// <summary>
        /// Runs every entry's statements in one transaction: all are written or, on an error,
        /// none. Entries with empty SQL are skipped.
        /// </summary>
        internal static void ExecuteSqlTran(Dictionary<HashSet<string>, SQLiteParameter[]> sqlList)
        {
            using (SQLiteConnection connection = Open())
            using (SQLiteTransaction transaction = connection.BeginTransaction())
            {
                foreach (KeyValuePair<HashSet<string>, SQLiteParameter[]> entry in sqlList)
                {
                    foreach (string sql in entry.Key)
                    {
                        if (string.IsNullOrEmpty(sql))
                        {
                            continue;
                        }
                        using (SQLiteCommand cmd = PrepareCommand(connection, transaction, sql, entry.Value))
                        {
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                transaction.Commit();
            }
        }

        private static SQLiteConnection Open()
        {
            if (connectionString == null)
            {
                throw new InvalidOperationException("The user database is not initialised (SQLiteHelper.InitDB).");
            }
            SQLiteConnection connection = new SQLiteConnection(connectionString);
            connection.Open();
            return connection;
        }

        private static SQLiteCommand PrepareCommand(SQLiteConnection connection, SQLiteTransaction transaction, string sql, SQLiteParameter[] cmdParms)
        {
            SQLiteCommand cmd = new SQLiteCommand(sql, connection, transaction);
            if (cmdParms != null)
            {
                cmd.Parameters.AddRange(cmdParms);
            }
            return cmd;
        }

        private static void Fill(SQLiteConnection connection, string sql, SQLiteParameter[] cmdParms, DataSet dataSet)
        {
            using (SQLiteCommand cmd = PrepareCommand(connection, null, sql, cmdParms))
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd))
            {
                adapter.Fill(dataSet);
            }
        }

        /// <summary>
        /// The user database's tables, with the columns the access classes write and read.
        /// Times are DATETIME (bound and read as DateTime), flags and counters INTEGER, the rest
        /// TEXT; each key is the one its REPLACE / INSERT OR IGNORE statements rely on.
        /// </summary>
        private const string Schema = @"
CREATE TABLE IF NOT EXISTS T_RESOURCE (
  ResourceId TEXT, ResourceVersion INTEGER, ResourceCode TEXT, PortalName TEXT, ResourceName TEXT,
  ContentType TEXT, SubContentType TEXT, Extension TEXT, SectionId TEXT, GradeId TEXT, SubjectId TEXT,
  TermId TEXT, QusetionType TEXT, TypeLevelLabelName TEXT, JsonPath TEXT, RefrenceCount INTEGER,
  LastModifyTime DATETIME, SubmitState TEXT, ShareRange TEXT, CreatorId TEXT, IsCanQuery INTEGER,
  UserAccoount TEXT, LastAccessTime DATETIME, UnSyncTimes INTEGER DEFAULT 0, Reserve TEXT,
  CreatorName TEXT, LocalResourceId TEXT,
  UNIQUE (ResourceId, SubContentType));
CREATE TABLE IF NOT EXISTS T_FILE (
  Md5Code TEXT PRIMARY KEY, Name TEXT, Reserve TEXT, RemotePath TEXT, LocalPath TEXT, Size TEXT,
  RefrenceCount INTEGER DEFAULT 0, LastModifyTime DATETIME, FtpPath TEXT);
CREATE TABLE IF NOT EXISTS T_FILEREF (
  Md5Code TEXT, ResourceId TEXT, SubContentType TEXT, PartInfo TEXT,
  PRIMARY KEY (ResourceId, SubContentType, PartInfo));
CREATE TABLE IF NOT EXISTS T_BOOKREF (
  PrepareLogId TEXT, BookId TEXT,
  PRIMARY KEY (PrepareLogId, BookId));
CREATE TABLE IF NOT EXISTS T_BUSINESSQUEUE (
  QueueNo INTEGER PRIMARY KEY AUTOINCREMENT, ReqType INTEGER, ReqTimeStamp DATETIME,
  TargetInstance TEXT, MethodBase TEXT, Arguments TEXT, ReturnValue TEXT, ReqJson TEXT,
  ReqModeType TEXT, BeforeSyncId TEXT, BookId TEXT, CatalogId TEXT, PreparelogId TEXT,
  ScheduleId TEXT, CourseHourId TEXT, RespModeType TEXT, UserAccoount TEXT, SubContentType TEXT,
  Extension TEXT, ResourceName TEXT);
CREATE TABLE IF NOT EXISTS T_RESOURCEIDRELATION (
  OldResourceId TEXT, NewResourceId TEXT, UserAccoount TEXT,
  PRIMARY KEY (OldResourceId, UserAccoount));
CREATE TABLE IF NOT EXISTS T_USER (
  UserAccoount TEXT PRIMARY KEY, LoginAccount TEXT, UserName TEXT, UserPassword TEXT, Gender TEXT,
  UserType TEXT, OrgType TEXT, OrgID TEXT, IsParentOrgTypeDistrict INTEGER, SchoolId TEXT,
  SchoolName TEXT, ClassId TEXT, ClassName TEXT, ProtraitUrl TEXT, FaceLocalPath TEXT,
  FaceMd5Code TEXT, StudentAmount TEXT, ParentAmount TEXT, TeacherAmount TEXT, ThemeId TEXT,
  LastLoginDate DATETIME, IsDeleted INTEGER, IsRememberPass INTEGER, ServerPortal TEXT,
  ServerPortal_WAN TEXT, IsAutoLogin INTEGER);
CREATE TABLE IF NOT EXISTS T_TEACHINFO (
  SubjedId TEXT, Grade TEXT, Term TEXT, ParagraphId TEXT, UserAccoount TEXT,
  PRIMARY KEY (UserAccoount, SubjedId, Grade, Term, ParagraphId));
CREATE TABLE IF NOT EXISTS T_SERVER (
  ServerPortal TEXT PRIMARY KEY, Portal TEXT, Portal_WAN TEXT);
CREATE TABLE IF NOT EXISTS T_KNOWLEDGE (
  Portal TEXT, KnowledgeId TEXT, ParentKnowledgeId TEXT, KnowledgeName TEXT, SubjectId TEXT,
  IsLeaf TEXT,
  PRIMARY KEY (Portal, KnowledgeId));
CREATE TABLE IF NOT EXISTS T_KNOWLEDGEUPADATE (
  Portal TEXT PRIMARY KEY, UPDATETIME TEXT);";
    }
}
