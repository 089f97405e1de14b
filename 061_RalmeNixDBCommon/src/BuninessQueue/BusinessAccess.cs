/*
 * Stores queued sync tasks for each user in the SQLite table T_BUSINESSQUEUE, and reads or removes
 * them. AddBusiness replaces any earlier queued task with the same request mode, previous sync id,
 * sub content type and user account, then returns the id of the new row. GetQueues loads every
 * task for one account as SyncTask objects, and Delete removes one row by QueueNo.
 */
using AddinService.Model.BusinessModel;
using RalmeNix.DBCommon;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Data.Common;

namespace RalmeNix.DBCommon.BuninessQueue
{
    class BusinessAccess
    {
        /// <summary>
        /// 新建业务队列记录
        /// </summary>
        /// <param name="businessQueue"></param>
        /// <returns></returns>
        internal long AddBusiness(SyncTask businessQueue)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            // The DELETE runs first in the same command, so a new task supersedes an older one
            // with the same four key values. For example, saving the same task twice for one user
            // leaves a single row, with a new id.
            sqlBuilder.Append("DELETE FROM T_BUSINESSQUEUE WHERE ReqModeType = @in_ReqModeType AND BeforeSyncId= @in_BeforeSyncId AND SubContentType=@in_SubContentType AND UserAccoount=@in_UserAccoount;");
            sqlBuilder.Append("INSERT  INTO T_BUSINESSQUEUE(");
            sqlBuilder.Append("ReqType,ReqTimeStamp,TargetInstance,MethodBase,Arguments,ReturnValue,ReqJson,");
            sqlBuilder.Append("ReqModeType,BeforeSyncId,BookId,CatalogId,PreparelogId,ScheduleId,CourseHourId,RespModeType,UserAccoount,SubContentType,Extension,ResourceName");
            sqlBuilder.Append(")");
            sqlBuilder.Append(" VALUES (");
            sqlBuilder.Append("@in_ReqType,@in_ReqTimeStamp,@in_TargetInstance,@in_MethodBase,@in_Arguments,@in_ReturnValue,@in_ReqJson,");
            sqlBuilder.Append("@in_ReqModeType,@in_BeforeSyncId,@in_BookId,@in_CatalogId,@in_PreparelogId,@in_ScheduleId,@in_CourseHourId,@in_RespModeType,@in_UserAccoount,@in_SubContentType,@in_Extension,@in_ResourceName");
            // last_insert_rowid() must follow the INSERT in this command because it reports the
            // rowid of the latest insert on the connection. It is aliased newid for the read
            // below.
            sqlBuilder.Append(");select last_insert_rowid() newid");

            SQLiteParameter[] parameters = {
					new SQLiteParameter("@in_ReqType", businessQueue.ReqType),
                    new SQLiteParameter("@in_ReqTimeStamp",DateTime.Now),
                    new SQLiteParameter("@in_TargetInstance", businessQueue.TargetInstance),
                    new SQLiteParameter("@in_MethodBase", businessQueue.MethodBase),
                    new SQLiteParameter("@in_Arguments", businessQueue.Arguments),
                    new SQLiteParameter("@in_ReturnValue", businessQueue.ReturnValue),
                    new SQLiteParameter("@in_ReqJson", businessQueue.ReqJson),
                    new SQLiteParameter("@in_ReqModeType", businessQueue.ReqModeType),
                    new SQLiteParameter("@in_BeforeSyncId", businessQueue.BeforeSyncId),
                    new SQLiteParameter("@in_BookId", businessQueue.BookId),
                    new SQLiteParameter("@in_CatalogId", businessQueue.CatalogId),
                    new SQLiteParameter("@in_PreparelogId", businessQueue.PreparelogId),
                    new SQLiteParameter("@in_ScheduleId", businessQueue.ScheduleId),
                    new SQLiteParameter("@in_CourseHourId", businessQueue.CourseHourId),
                    new SQLiteParameter("@in_RespModeType", businessQueue.RespModeType),
                    new SQLiteParameter("@in_UserAccoount", businessQueue.UserAccoount),
                    new SQLiteParameter("@in_SubContentType", businessQueue.SubContentType),
                    new SQLiteParameter("@in_Extension", businessQueue.Extension),
                    new SQLiteParameter("@in_ResourceName", businessQueue.ResourceName)
					};



            using (DataSet dataSet = SQLiteHelper.Query(sqlBuilder.ToString(), parameters))
            {
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    // GetLong gives a nullable long, so a null result falls through to the 0
                    // below.
                    long? ID = ObjectConvertHelper.GetLong(dataSet.Tables[0].Rows[0]["newid"]);
                    if (ID != null)
                        return ID.Value;
                }
            }

            // 0 is returned when the result has no table, no row, or a null newid.
            return 0;
        }
        /// <summary>
        /// 获取某一个特定用户下的队列信息
        /// </summary>
        /// <param name="userAccoount"></param>
        /// <returns></returns>
        internal IList<SyncTask> GetQueues(string userAccoount){
            StringBuilder sqlBuilder = new StringBuilder();
            // Returns all columns of the user's rows with no ordering, so tasks come back in
            // whatever order SQLite yields.
            sqlBuilder.Append("Select * FROM T_BUSINESSQUEUE Where UserAccoount = @in_UserAccoount");

            SQLiteParameter[] parameters = {
                    new SQLiteParameter("@in_UserAccoount", userAccoount) };



            using (DataSet dataSet = SQLiteHelper.Query(sqlBuilder.ToString(), parameters))
            {
                if (dataSet.Tables.Count > 0)
                {
                    // Rows of the first result table are mapped to SyncTask objects by
                    // DataSetToEntityList.
                    return  dataSet.DataSetToEntityList<SyncTask>(0);
                }
            }

            // Null only when the query returns no table at all.
            return null;
        }
        /// <summary>
        /// 根据队列主键删除
        /// </summary>
        /// <param name="queueNo"></param>
        internal void Delete(long queueNo)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            // Removes the row with this QueueNo. A number with no matching row deletes nothing and
            // raises no error.
            sqlBuilder.Append("Delete FROM T_BUSINESSQUEUE Where QueueNo = @in_QueueNo   ");

            SQLiteParameter[] parameters = {
                    new SQLiteParameter("@in_QueueNo", queueNo) };

            SQLiteHelper.Query(sqlBuilder.ToString(), parameters);
        }
    }
}
