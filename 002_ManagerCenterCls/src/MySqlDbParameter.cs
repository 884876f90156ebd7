/*
 * Supplies MySQL parameters for the DbPara factory methods, so callers holding a DbPara get Int32
 * or VarChar MySqlParameter objects of the given name and size.
 */
using System;
using System.Data.Common;
using MySql.Data.MySqlClient;

namespace ManagerCenter.Cls
{
    public class MySqlDbParameter:DbPara
    {
        public override DbParameter ParameterInt(string para, int size)
        {
            return new MySqlParameter(para,MySqlDbType.Int32,size);
        }
        public override DbParameter ParameterVarChar(string para, int size)
        {
            return new MySqlParameter(para, MySqlDbType.VarChar, size);
        }
    }
}
