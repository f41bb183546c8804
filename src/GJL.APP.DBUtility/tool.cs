/*
 * Shared PostgreSQL access for the data layers, plus two encodings that pass between requests: a
 * City as URL-encoded JSON picks the database, and an Employee as Base64 JSON is the token. Each
 * query method builds a connection string from the city parameter and opens its own unpooled
 * connection. It binds an object's public properties as parameters and closes the connection
 * before returning. QueryList and QueryModel then copy each row onto a model by matching column
 * names to property names.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using GJL.APP.Domain;
using Npgsql;

namespace GJL.APP.DBUtility
{
    /// <summary>
    /// 城市参数、token 的编码，以及各 DAL 共用的数据库访问（PostgreSQL）
    /// </summary>
    public class tool
    {
        /// <summary>城市参数：City 的 JSON 再 URL 编码</summary>
        public static string ParasEncrypt(City city)
        {
            return HttpUtility.UrlEncode(new JavaScriptSerializer().Serialize(city));
        }

        public static City ParasDecrypt(string data)
        {
            // This reverses ParasEncrypt. Text that is not City JSON after URL-decoding makes the
            // serializer throw.
            return new JavaScriptSerializer().Deserialize<City>(HttpUtility.UrlDecode(data));
        }

        /// <summary>token：Employee 的 JSON，Base64 编码</summary>
        public static string serializerModel(Employee model)
        {
            // Unlike the city parameter, the token is UTF-8 bytes in Base64, not URL-encoded JSON;
            // deSerializerModel in the business layer reverses it.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(model)));
        }

        /// <summary>城市库的连接串；空的 dataSource/uid/pwd 取 Web.config 的 dbHost/dbUser/dbPwd</summary>
        public static string ConnectionString(string data)
        {
            // With no city parameter, every field of the new City is null, so all four settings
            // come from AppSettings. Otherwise each field falls back on its own: a city that sets
            // only database uses the configured host, user and password.
            City city = data == null ? new City() : ParasDecrypt(data);
            var b = new NpgsqlConnectionStringBuilder();
            b.Host = string.IsNullOrEmpty(city.dataSource) ? ConfigurationManager.AppSettings["dbHost"] : city.dataSource;
            b.Username = string.IsNullOrEmpty(city.uid) ? ConfigurationManager.AppSettings["dbUser"] : city.uid;
            b.Password = string.IsNullOrEmpty(city.pwd) ? ConfigurationManager.AppSettings["dbPwd"] : city.pwd;
            // An empty database name selects the mainDB setting, the same target a null city
            // parameter reaches.
            b.Database = string.IsNullOrEmpty(city.database) ? ConfigurationManager.AppSettings["mainDB"] : city.database;
            // Npgsql 4.1 pools mix up databases under Mono: connections are not pooled
            b.Pooling = false;
            // PGPORT, as libpq reads it, moves every database to another server port
            string port = Environment.GetEnvironmentVariable("PGPORT");
            // Without PGPORT the builder keeps the Npgsql default port. A non-numeric value makes
            // int.Parse throw on every connection attempt.
            if (!string.IsNullOrEmpty(port)) b.Port = int.Parse(port);
            return b.ConnectionString;
        }

        static NpgsqlCommand Command(NpgsqlConnection conn, string sql, object paras)
        {
            var cmd = new NpgsqlCommand(sql, conn);
            if (paras != null)
            {
                foreach (PropertyInfo p in paras.GetType().GetProperties())
                {
                    cmd.Parameters.AddWithValue(p.Name, p.GetValue(paras, null) ?? DBNull.Value);
                }
            }
            return cmd;
        }

        /// <summary>查询；data 为城市参数（null 为主库），paras 的属性即 @参数</summary>
        public static DataTable Query(string data, string sql, object paras = null)
        {
            // Disposing the connection closes it when the method returns. With pooling off, each
            // call opens a new server connection.
            using (var conn = new NpgsqlConnection(ConnectionString(data)))
            {
                conn.Open();
                var dt = new DataTable();
                using (var reader = Command(conn, sql, paras).ExecuteReader())
                {
                    // Load reads every row into memory before the connection closes, so the
                    // returned table stays usable afterwards.
                    dt.Load(reader);
                }
                return dt;
            }
        }

        public static int Execute(string data, string sql, object paras = null)
        {
            using (var conn = new NpgsqlConnection(ConnectionString(data)))
            {
                conn.Open();
                // Returns the number of rows affected, as the server reports it.
                return Command(conn, sql, paras).ExecuteNonQuery();
            }
        }

        public static object Scalar(string data, string sql, object paras = null)
        {
            using (var conn = new NpgsqlConnection(ConnectionString(data)))
            {
                conn.Open();
                object o = Command(conn, sql, paras).ExecuteScalar();
                // Both an empty result, where ExecuteScalar gives null, and an SQL NULL in the
                // first cell come back as null.
                return o == DBNull.Value ? null : o;
            }
        }

        /// <summary>查询并按列名（不分大小写）填入 T 的同名属性</summary>
        public static List<T> QueryList<T>(string data, string sql, object paras = null) where T : new()
        {
            var list = new List<T>();
            // The whole result is loaded into a DataTable first and then each row is mapped, so
            // both forms are in memory at once.
            DataTable dt = Query(data, sql, paras);
            foreach (DataRow row in dt.Rows)
            {
                list.Add(ToModel<T>(row));
            }
            return list;
        }

        public static T QueryModel<T>(string data, string sql, object paras = null) where T : new()
        {
            var list = QueryList<T>(data, sql, paras);
            // Every matching row is still read and mapped, but only the first is kept. No rows
            // gives default(T), which is null for class models.
            return list.Count > 0 ? list[0] : default(T);
        }

        public static T ToModel<T>(DataRow row) where T : new()
        {
            T model = new T();
            foreach (DataColumn col in row.Table.Columns)
            {
                // The case-insensitive lookup lets a lower-case PostgreSQL column such as emplid
                // fill EmplID.
                PropertyInfo p = typeof(T).GetProperty(col.ColumnName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                object v = row[col];
                // A skipped column leaves the property at its initializer, so empty-string
                // defaults on models survive SQL NULLs.
                if (p == null || !p.CanWrite || v == DBNull.Value) continue;
                // A Nullable property is converted to its underlying type; for example, int?
                // receives an int.
                Type t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                // Timestamp columns read into string properties become yyyy-MM-dd HH:mm:ss text,
                // so dates reach models in one fixed shape.
                if (t == typeof(string) && v is DateTime)
                    p.SetValue(model, ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss"), null);
                else
                    p.SetValue(model, t.IsEnum ? Enum.ToObject(t, v) : Convert.ChangeType(v, t), null);
            }
            return model;
        }
    }
}
