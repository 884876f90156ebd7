/*
 * Gets MySQL connections through MySQL.ConnectMySQL and runs SQL for the service classes, and also
 * provides small factories for building parameters. Each execute or query method opens a
 * connection, runs one command and catches every exception. It then logs the SQL with
 * MySQL.LogWrightMethod and returns -1 or null instead of throwing, so callers must test those
 * values. Most methods close the connection with using, but GetReader leaves that to the returned
 * reader. strDbType is the shared switch that the parameter factories read.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Reasee.Data;
using MySql.Data.MySqlClient;


namespace ManagerCenter.Cls
{
    /// <summary>
    /// 用于操作数据库链接
    /// </summary>
    public class DBHelper
    {
        /// <summary>
        /// CreateIntParameter and CreateVarCharParameter read this value: "MySql" and "Sql" each
        /// pick a parameter class, and any other value makes them return null.
        /// </summary>
        public static string strDbType = "MySql";

        /// <summary>
        /// Each read calls MySQL.ConnectMySQL again; the caller opens the result and disposes it.
        /// </summary>
        public static MySqlConnection Connection
        {
            get
            {
                return MySQL.ConnectMySQL();
            }
        }

        /// <summary>
        /// 转义拼入sql语句的字符串
        /// </summary>
        /// <param name="value">原字符串</param>
        /// <returns>转义后的字符串</returns>
        internal static string Escape(string value)
        {
            // Null passes through as null, which string.Format then writes as nothing. Any other
            // value is escaped by MySqlHelper.EscapeString for use inside quotes.
            return value == null ? null : MySqlHelper.EscapeString(value);
        }


        #region 数据类型转换 —— 安全转换

        /// <summary>
        /// 执行语句
        /// </summary>
        /// <param name="safeSql">sql语句</param>
        /// <returns>返回值 
        /// 成功：如果该命令为插入或更新的话，返回所影响的行数 否则返回-1 ；
        /// 失败：返回-1</returns>
        public int ExecuteCommand(string safeSql)
        {
            try
            {
                using (MySqlConnection conn = Connection)
                {
                    conn.Open();
                    MySqlCommand cmd = new MySqlCommand(safeSql, conn);
                    return cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // 记录日志
                MySQL.LogWrightMethod(safeSql, ex);
                // Callers such as CardSv.Update treat -1 as failure and any other count, including
                // 0, as success.
                return -1;
            }

        }



        /// <summary>
        /// 执行语句
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="values">参数数组</param>
        /// <returns>返回值 
        /// 成功：如果该命令为插入或更新的话，返回所影响的行数 否则返回-1 ；
        /// 失败：返回-1</returns>
        public int ExecuteCommand(string sql, params MySqlParameter[] values)
        {
            try
            {
                using (MySqlConnection conn = Connection)
                {
                    conn.Open();
                    MySqlCommand cmd = new MySqlCommand(sql, conn);
                    // Parameters are bound by name, so the SQL must use the same @names as the
                    // array.
                    cmd.Parameters.AddRange(values);
                    return cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // 记录日志
                MySQL.LogWrightMethod(sql, ex);
                return -1;
            }

        }

        /// <summary>
        /// 获取单一数据(int)
        /// </summary>
        /// <param name="safeSql">sql语句</param>
        /// <returns>返回单一数值型数据库(int)</returns>
        public int GetScalar(string safeSql)
        {

            try
            {
                using (MySqlConnection conn = Connection)
                {
                    conn.Open();
                    MySqlCommand cmd = new MySqlCommand(safeSql, conn);
                    // A query with no rows gives a null scalar, which Convert.ToInt32 turns into
                    // 0. A NULL value throws instead and ends as -1.
                    return Convert.ToInt32(cmd.ExecuteScalar());
                }

            }
            catch (Exception ex)
            {
                // 记录日志
                MySQL.LogWrightMethod(safeSql, ex);
                return -1;
            }
        }

        /// <summary>
        /// 获取单一数据(string)
        /// </summary>
        /// <param name="safeSql">sql语句</param>
        /// <returns>返回单一数据(string)</returns>
        public string GetScalarString(string safeSql)
        {
            try
            {
                using (MySqlConnection conn = Connection)
                {
                    conn.Open();
                    MySqlCommand cmd = new MySqlCommand(safeSql, conn);
                    // Convert.ToString gives an empty string for a null or DBNull scalar, so a
                    // null result here means an exception was logged.
                    return Convert.ToString(cmd.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                // 记录日志
                MySQL.LogWrightMethod(safeSql, ex);
                return null;
            }
        }

        /// <summary>
        /// 执行条数据插入语句
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="values">参数数组</param>
        /// <returns>新插入记录的Id</returns>
        public int GetScalarsWithLastInsertedId(string sql, params MySqlParameter[] values)
        {
            try
            {
                using (MySqlConnection conn = Connection)
                {
                    conn.Open();
                    MySqlCommand cmd = new MySqlCommand(sql, conn);
                    cmd.Parameters.AddRange(values);
                    cmd.ExecuteScalar();
                    // The command is run only for its effect; LastInsertedId then gives the
                    // auto-increment id of the row it inserted, cast to int.
                    return Convert.ToInt32(cmd.LastInsertedId);
                }

            }
            catch (Exception ex)
            {
                // 记录日志
                MySQL.LogWrightMethod(sql, ex);
                return -1;
            }
        }
        #endregion


        #region 内部方法
        /// <summary>
        /// 返回DataReader
        /// </summary>
        /// <param name="safeSql">sql语句</param>
        /// <returns>返回只读一次的SqlDataReader</returns>
        public MySqlDataReader GetReader(string safeSql)
        {
            try
            {
                // There is no using here: CommandBehavior.CloseConnection makes closing the
                // returned reader close the connection, so the caller must dispose the reader.
                MySqlConnection conn = Connection;
                {
                    conn.Open();
                    MySqlCommand cmd = new MySqlCommand(safeSql, conn);
                    return cmd.ExecuteReader(CommandBehavior.CloseConnection);
                }
            }
            catch (Exception ex)
            {
                // 记录日志
                MySQL.LogWrightMethod(safeSql, ex);
                return null;
            }
        }

        /// <summary>
        /// 返回DataReader
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="values">参数数组</param>
        /// <returns>返回只读一次的SqlDataReader</returns>
        public MySqlDataReader GetReader(string sql, params MySqlParameter[] values)
        {
            try
            {
                MySqlConnection conn = Connection;
                {
                    conn.Open();
                    MySqlCommand cmd = new MySqlCommand(sql, conn);
                    cmd.Parameters.AddRange(values);
                    return cmd.ExecuteReader(CommandBehavior.CloseConnection);
                }
            }
            catch (Exception ex)
            {
                // 记录日志
                MySQL.LogWrightMethod(sql, ex);
                return null;
            }
        }

        /// <summary>
        /// 获取DataSet
        /// </summary>
        /// <param name="safeSql">sql语句</param>
        /// <returns>里边装有数据库记录的DataSet</returns>
        public DataTable GetDataSet(string safeSql)
        {
            try
            {
                using (MySqlConnection conn = Connection)
                {
                    conn.Open();
                    DataSet ds = new DataSet();
                    MySqlCommand cmd = new MySqlCommand(safeSql, conn);
                    MySqlDataAdapter adapter = new MySqlDataAdapter(cmd);
                    adapter.Fill(ds);
                    // Only the first result table is returned. A statement that yields no table
                    // throws on Tables[0] and ends as null.
                    return ds.Tables[0];
                }
            }
            catch (Exception ex)
            {
                // 记录日志
                MySQL.LogWrightMethod(safeSql, ex);
                return null;
            }

        }

        /// <summary>
        /// 获取DataSet
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="values">参数数组</param>
        /// <returns>里边装有数据库记录的DataSet</returns>
        public DataTable GetDataSets(string sql, params MySqlParameter[] values)
        {
            try
            {
                using (MySqlConnection conn = Connection)
                {
                    conn.Open();
                    DataSet ds = new DataSet();
                    MySqlCommand cmd = new MySqlCommand(sql, conn);
                    cmd.Parameters.AddRange(values);
                    MySqlDataAdapter adapter = new MySqlDataAdapter(cmd);
                    adapter.Fill(ds);
                    return ds.Tables[0];
                }
            }
            catch (Exception ex)
            {
                // 记录日志
                MySQL.LogWrightMethod(sql, ex);
                return null;
            }

        }

        /// <summary>
        /// 获取DataSet
        /// </summary>
        /// <param name="safeSql">sql语句</param>
        /// <param name="pic">对应图片</param>
        /// <returns></returns>
        public DataSet GetDataSets(string safeSql, string pic)
        {
            try
            {
                using (MySqlConnection conn = Connection)
                {
                    conn.Open();
                    DataSet ds = new DataSet();
                    MySqlCommand cmd = new MySqlCommand(safeSql, conn);
                    MySqlDataAdapter adapter = new MySqlDataAdapter(cmd);
                    // Rows go into a table named by pic, and the whole DataSet is returned.
                    adapter.Fill(ds, pic);
                    return ds;
                }
            }
            catch (Exception ex)
            {
                // 记录日志
                MySQL.LogWrightMethod(safeSql, ex);
                return null;
            }
        }

        /// <summary>
        /// 获取DataSet2
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="values">参数数组</param>
        /// <returns>里边装有数据库记录的DataSet</returns>
        public DataSet GetDataSet2(string sql, params MySqlParameter[] values)
        {
            try
            {
                using (MySqlConnection conn = Connection)
                {
                    conn.Open();
                    DataSet ds = new DataSet();
                    MySqlCommand cmd = new MySqlCommand(sql, conn);
                    cmd.Parameters.AddRange(values);
                    MySqlDataAdapter adapter = new MySqlDataAdapter(cmd);
                    adapter.Fill(ds);
                    return ds;
                }
            }
            catch (Exception ex)
            {
                // 记录日志
                MySQL.LogWrightMethod(sql, ex);
                return null;
            }

        }




        /// <summary>
        /// 创建一给存储过程输入是的参数实例
        /// </summary>
        /// <param name="ParamName">存储过程名称</param>
        /// <param name="Value">参数的实数值</param>
        /// <returns></returns>
        public static MySqlParameter MakeInParam(string ParamName, Object Value)
        {
            return new MySqlParameter(ParamName, Value);
        }

        /// <summary>
        /// 创建一给存储过程输入是的参数实例
        /// </summary>
        /// <param name="ParamName">存储过程名称</param>
        /// <param name="DbType">参数的数据类型</param>
        /// <param name="Size">参数的大小</param>
        /// <param name="Value">参数的数值</param>
        /// <returns></returns>
        public static MySqlParameter MakeInParam(string ParamName, MySqlDbType DbType, Int32 Size, object Value)
        {
            return MakeParam(ParamName, DbType, Size, ParameterDirection.Input, Value);
        }

        /// <summary>
        /// 创建一个输出参数的集合
        /// </summary>
        /// <param name="ParamName">存储过程名称</param>
        /// <param name="DbType">数据库中的参数类型</param>
        /// <param name="Size">参数的长度</param>
        /// <returns></returns>
        public static MySqlParameter MakeOutParam(string ParamName, MySqlDbType DbType, Int32 Size)
        {
            return MakeParam(ParamName, DbType, Size, ParameterDirection.Output, null);
        }
        /// <summary>
        /// 创建存储过程需要的参数
        /// </summary>
        /// <param name="ParamName">存储过程过程名称</param>
        /// <param name="DbType">存储过程中参数的类型</param>
        /// <param name="Size">存储过程中参数的大小</param>
        /// <param name="Direction">参数的传递状态</param>
        /// <param name="Value">参数的数值</param>
        /// <returns></returns>
        public static MySqlParameter MakeParam(string ParamName, MySqlDbType DbType, Int32 Size, ParameterDirection Direction, object Value)
        {
            MySqlParameter param;
            // A Size of 0 or less uses the constructor without a size.
            if (Size > 0)
                param = new MySqlParameter(ParamName, DbType, Size);
            else
                param = new MySqlParameter(ParamName, DbType);
            param.Direction = Direction;
            // Value stays unset only for an Output parameter given null; every other case assigns
            // Value, even when it is null.
            if (!(Direction == ParameterDirection.Output && Value == null))
                param.Value = Value;

            return param;
        }


        #endregion

    }



    /// <summary>
    /// 数据库操作工厂
    /// </summary>
    public class DbHelpFactory
    {
        /// <summary>
        /// Lets code that holds DbParameter objects run through DBHelper. Each parameter is cast
        /// with as, so one of another provider type becomes a null entry in the array.
        /// </summary>
        public static int ExecuteCommand(string sql, List<System.Data.Common.DbParameter> values)
        {
            List<MySqlParameter> parameters = new List<MySqlParameter>();
            foreach (System.Data.Common.DbParameter parameter in values)
            {
                parameters.Add(parameter as MySqlParameter);
            }
            DBHelper helper = new DBHelper();
            return helper.ExecuteCommand(sql, parameters.ToArray());
        }
    }

    /// <summary>
    /// 数据库参数抽象类
    /// </summary>
    public abstract class DbPara
    {
        /// <summary>
        /// Factories for an integer parameter and a text parameter of a given name and size.
        /// </summary>
        public abstract System.Data.Common.DbParameter ParameterInt(string para, int size);
        public abstract System.Data.Common.DbParameter ParameterVarChar(string para, int size);
    }


    /// <summary>
    /// 创建DbPara实例
    /// </summary>
    public class CreateIntParameter
    {
        /// <summary>
        /// Chooses the provider from DBHelper.strDbType on each call. An unknown value returns
        /// null, so callers must check the result.
        /// </summary>
        public System.Data.Common.DbParameter CreatInstance(string para, int size)
        {
            if (DBHelper.strDbType == "MySql")
                return new MySqlDbParameter().ParameterInt(para, size);
            else if (DBHelper.strDbType == "Sql")
            {
                return new SqlDbParameter().ParameterInt(para, size);
            }
            else
                return null;
        }
    }

    /// <summary>
    /// 创建DbPara实例
    /// </summary>
    public class CreateVarCharParameter
    {
        /// <summary>
        /// Makes the same provider choice as CreateIntParameter, but produces a text parameter.
        /// </summary>
        public System.Data.Common.DbParameter CreatInstance(string para, int size)
        {
            if (DBHelper.strDbType == "MySql")
                return new MySqlDbParameter().ParameterVarChar(para, size);
            else if (DBHelper.strDbType == "Sql")
            {
                return new SqlDbParameter().ParameterVarChar(para, size);
            }
            else
                return null;
        }
    }
}
