/*
 * Registers a two-argument scalar SQLite function named GetMaxVersionByCode with
 * System.Data.SQLite. Its Invoke reads both arguments as strings and returns null, which SQLite
 * receives as NULL.
 */
using System.Collections.Generic;
using System.Data.SQLite;

namespace RalmeNix.DBCommon.Resource.SqliteFunctions
{
    [SQLiteFunctionAttribute(Name = "GetMaxVersionByCode", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class GetMaxVersionByCode:SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            Dictionary<string, string> tempDic = new Dictionary<string, string> ();

            tempDic.Add("UserAccoount", args[0].ToString());
            tempDic["UserAccoount"] = args[1].ToString();

            return null;
        }
    }
}
