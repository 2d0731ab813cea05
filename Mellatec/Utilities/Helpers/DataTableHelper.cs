/*
 * Maps DataTable rows onto new objects by matching column names to public instance properties,
 * ignoring case. ToEntity maps every row and keeps only the first result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Mellatec.Utilities.Helpers
{
    public static class DataTableHelper
    {
        /// <summary>
        /// 每行转为一个实体：列与属性按名称对应（不区分大小写），DBNull 取默认值
        /// </summary>
        public static List<T> ToList<T>(this DataTable dt) where T : new()
        {
            var list = new List<T>();
            foreach (DataRow row in dt.Rows)
            {
                var entity = new T();
                foreach (DataColumn column in dt.Columns)
                {
                    var property = typeof(T).GetProperty(column.ColumnName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    // Columns with no matching property or with a DBNull value are skipped,
                    // leaving that property at its constructor value.
                    if (property == null || row[column] == DBNull.Value)
                        continue;
                    var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    // Nullable properties convert to their underlying type, so a decimal 3.0
                    // column going into an int? property becomes int 3. A value that cannot
                    // convert throws.
                    property.SetValue(entity, Convert.ChangeType(row[column], type));
                }
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// 第一行转为实体，无行时返回默认值
        /// </summary>
        public static T ToEntity<T>(this DataTable dt) where T : new()
        {
            var list = dt.ToList<T>();
            return list.Count > 0 ? list[0] : default(T);
        }
    }
}
