/*
 * Its attribute declares a one-argument scalar SQLite function named ReplaceCondition, so SQL text
 * can call it with a SyncTask in JSON form. Invoke turns that JSON into a SyncTask, inserts it
 * into T_BUSINESSQUEUE through SQLiteHelper as a separate statement, and hands the new row id back
 * as the function's result. Unlike BusinessAccess.AddBusiness, it deletes no earlier matching
 * task, and this insert leaves Extension and ResourceName unset.
 */
using AddinService.Model.BusinessModel;
using RalmeNix.DBCommon;
using MelroRex.LaunchUtils;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Data.Common;

namespace RalmeNix.DBCommon.BuninessQueue
{
    /// <summary>
    /// 替换队列保存的值
    /// </summary>
    [SQLiteFunction(Name = "ReplaceCondition", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class ReplaceCondition : SQLiteFunction
    {
        /// <summary>
        /// SQLite scalar function that inserts a queue row from the SyncTask whose JSON text is its
        /// only argument and returns the new row id.
        /// </summary>
        public override object Invoke(object[] args)
        {
            // SQLite passes only text, numbers and blobs, so the task comes as its JSON text; an
            // argument that holds no task gives null and the parameter reads below throw.
            SyncTask businessQueue = JsonConvertUtils.JsonToObject<SyncTask>(args[0] as string);

            
            // Columns and parameters pair up by name, so a column added here needs its @in_
            // parameter added below as well.
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("INSERT  INTO T_BUSINESSQUEUE(");
            sqlBuilder.Append("ReqType,ReqTimeStamp,TargetInstance,MethodBase,Arguments,ReturnValue,ReqJson,");
            sqlBuilder.Append("ReqModeType,BeforeSyncId,BookId,CatalogId,PreparelogId,ScheduleId,CourseHourId,RespModeType,UserAccoount,SubContentType");
            sqlBuilder.Append(")");
            sqlBuilder.Append(" VALUES (");
            sqlBuilder.Append("@in_ReqType,@in_ReqTimeStamp,@in_TargetInstance,@in_MethodBase,@in_Arguments,@in_ReturnValue,@in_ReqJson,");
            sqlBuilder.Append("@in_ReqModeType,@in_BeforeSyncId,@in_BookId,@in_CatalogId,@in_PreparelogId,@in_ScheduleId,@in_CourseHourId,@in_RespModeType,@in_UserAccoount,@in_SubContentType");
            // The trailing select returns the rowid of this insert, aliased newid.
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
                    new SQLiteParameter("@in_SubContentType", businessQueue.SubContentType)
					};



            // The DataSet's first table holds the newid row from the trailing select.
            using (DataSet dataSet = SQLiteHelper.Query(sqlBuilder.ToString(), parameters))
            {
                if (dataSet.Tables.Count > 0)
                {
                    long? ID = ObjectConvertHelper.GetLong(dataSet.Tables[0].Rows[0]["newid"]);
                    if (ID != null)
                        return ID.Value;
                }
            }

            // 0 is the function's result when no table comes back or newid is null.
            return 0;

        }
    }
}
