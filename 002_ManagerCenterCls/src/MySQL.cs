/*
 * Creates a fresh MySQL connection for each call to run a query, a statement or a scalar query.
 * Each method catches any exception, logs the SQL through LogWrite and returns a sentinel value
 * instead of throwing.
 */
using System;
using System.Configuration;
using System.Data;
using ManagerCenter.IO;
using MySql.Data.MySqlClient;

namespace Reasee.Data
{
    /// <summary>
    /// MySQL数据库访问。连接串取自程序 .config 文件的 connectionStrings 中的 ManagerCenter 项，没有时连接本机
    /// </summary>
    public class MySQL
    {
        /// <summary>
        /// 新建一个连接（未打开）
        /// </summary>
        public static MySqlConnection ConnectMySQL()
        {
            ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings["ManagerCenter"];
            // The connection is returned unopened, so callers must open it. The fallback local
            // connection string is used when the config entry is absent.
            return new MySqlConnection(setting != null ? setting.ConnectionString : "Server=localhost;Database=managercenter;Uid=root;CharSet=utf8mb4");
        }

        /// <summary>
        /// 查询，失败时返回null
        /// </summary>
        public static DataSet QueryMySql(string sql)
        {
            try
            {
                using (MySqlConnection conn = ConnectMySQL())
                {
                    DataSet ds = new DataSet();
                    // Fill opens the closed connection itself and closes it again, so no Open call
                    // is needed here.
                    new MySqlDataAdapter(sql, conn).Fill(ds);
                    return ds;
                }
            }
            catch (Exception ex)
            {
                LogWrightMethod(sql, ex);
                return null;
            }
        }

        /// <summary>
        /// 执行语句，返回影响的行数，失败时返回-1
        /// </summary>
        public static int OperateMySql(string sql)
        {
            try
            {
                using (MySqlConnection conn = ConnectMySQL())
                {
                    conn.Open();
                    // Returns the affected row count; the using block disposes the connection even
                    // when an error occurs.
                    return new MySqlCommand(sql, conn).ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                LogWrightMethod(sql, ex);
                return -1;
            }
        }

        /// <summary>
        /// 取单一数值，结果为空时返回0，失败时返回-1
        /// </summary>
        public static int ExecuteScalar(string sql)
        {
            try
            {
                using (MySqlConnection conn = ConnectMySQL())
                {
                    conn.Open();
                    object result = new MySqlCommand(sql, conn).ExecuteScalar();
                    // No row (null) and SQL NULL both map to 0, so they look the same as a real 0.
                    // A value too large for int throws OverflowException, which is caught below
                    // and returned as -1.
                    return (result == null || result == DBNull.Value) ? 0 : Convert.ToInt32(result);
                }
            }
            catch (Exception ex)
            {
                LogWrightMethod(sql, ex);
                return -1;
            }
        }

        /// <summary>
        /// 记录执行失败的语句
        /// </summary>
        public static void LogWrightMethod(string sql, Exception ex)
        {
            // Writes nothing unless LogWrite.enableflag is true, so failures leave no trace while
            // it is false.
            LogWrite.Add_log_unusual(string.Format("sql={0}\r\n{1}", sql, ex));
        }
    }
}
