using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;

namespace RalmeNix.DBCommon
{
    /// <summary>
    /// Turns the values a reader or DataRow gives back (DBNull for an empty column, long for an
    /// INTEGER column) into the plain types the access classes fill their models with.
    /// </summary>
    internal static class ObjectConvertHelper
    {
        /// <summary>The value as text; null for an empty column.</summary>
        internal static string GetString(this object value)
        {
            if (value == null || value is DBNull)
            {
                return null;
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>The value as a whole number; 0 for an empty or non-numeric column.</summary>
        internal static int GetInt(this object value)
        {
            int result;
            int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
            return result;
        }

        /// <summary>The value as a long; null for an empty or non-numeric column.</summary>
        internal static long? GetLong(this object value)
        {
            long result;
            if (long.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }
            return null;
        }

        /// <summary>The value as a long; 0 for an empty or non-numeric column.</summary>
        internal static long GetLong1(this object value)
        {
            return GetLong(value) ?? 0;
        }

        /// <summary>
        /// One T per row of the table at tableIndex: each column fills the property of the same
        /// name, converted to its type; empty columns and columns without a property are skipped.
        /// </summary>
        internal static List<T> DataSetToEntityList<T>(this DataSet dataSet, int tableIndex) where T : new()
        {
            List<T> list = new List<T>();
            DataTable table = dataSet.Tables[tableIndex];
            foreach (DataRow row in table.Rows)
            {
                T entity = new T();
                foreach (DataColumn column in table.Columns)
                {
                    PropertyInfo property = typeof(T).GetProperty(column.ColumnName);
                    object value = row[column];
                    if (property == null || !property.CanWrite || value is DBNull)
                    {
                        continue;
                    }
                    Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    property.SetValue(entity, type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type, CultureInfo.InvariantCulture), null);
                }
                list.Add(entity);
            }
            return list;
        }
    }
}
