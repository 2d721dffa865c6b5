/*
 * Extension methods that convert between objects, DataTables, JSON strings and Newtonsoft
 * JObject/JArray values. A null input gives null in every method. DataTables become JSON arrays
 * with one object per row. ToEntity builds on ToJson: it serializes a table to text and then
 * deserializes that text into a typed list.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;

namespace DORVILIO.UTILS
{
    public static class MtTypeConverter
    {
        /// <summary>
        /// 将对象转换为Json
        /// </summary>
        /// <param name="Obj">要转换的对象</param>
        public static string ToJson<T>(this T Obj) where T : class
        {
            if (Obj == null)
            {
                return null;
            }
            Type type = typeof(T);
            // The test uses the compile-time type T, not the runtime type. A string passed through
            // a variable typed object skips this branch, goes to SerializeObject below and comes
            // back wrapped in quotes.
            if (type == typeof(string) || type == typeof(JArray) || type == typeof(JObject) || type == typeof(JToken))
            {
                return Obj.ToString();
            }
            else if (Obj is DataTable)
            {
                var dat = Obj as DataTable;
                // Rows[0].Table is the table itself, so every row is serialized as one JSON array.
                // A table with no rows returns "[]" without calling the serializer.
                return dat.Rows.Count > 0 ? JsonConvert.SerializeObject(dat.Rows[0].Table) : "[]";
            }
            else
            {
                return JsonConvert.SerializeObject(Obj);
            }
        }

        public static JArray ToJarray(this string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }
            return JsonConvert.DeserializeObject<JArray>(json);
        }

        public static JArray ToJarray(this DataTable dataTable)
        {
            if (dataTable == null)
            {
                return null;
            }
            // An empty table gives an empty array rather than null, matching the "[]" that ToJson
            // returns for the same input.
            if (dataTable.Rows.Count == 0)
            {
                return new JArray();
            }
            return JArray.FromObject(dataTable.Rows[0].Table);
        }
        public static JObject ToJObject(this string json)
        {
            if (json == null)
            {
                return null;
            }
            return JsonConvert.DeserializeObject<JObject>(json);
        }

        public static JArray ToJarray<T>(this IEnumerable<T> list) where T : class
        {
            if (list == null)
            {
                return null;
            }
            return JArray.FromObject(list);
        }

        public static JObject ToJObject<T>(this T obj) where T : class
        {
            try
            {
                if (obj == null)
                {
                    return null;
                }
                return JObject.FromObject(obj);
            }
            catch (Exception e)
            {
                // Rethrows the innermost exception from the conversion, so callers see the root
                // cause instead of the wrapper around it.
                throw e.GetInnnerException();
            }
        }

        public static List<T> ToEntity<T>(this DataTable dataTable) where T : class,new()
        {
            if (dataTable == null)
            {
                return null;
            }
            else
            {
                // T is DataTable here, so ToJson takes its DataTable branch. An empty table yields
                // "[]", and that deserializes to an empty list, not null.
                var json = dataTable.ToJson();
                var list = JsonConvert.DeserializeObject<List<T>>(json);
                return list;
            }
        }

    }
}
