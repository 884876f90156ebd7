/*
 * SQL Server counterpart of the DbPara factory: ParameterInt and ParameterVarChar return SqlClient
 * parameters of type Int and VarChar with the given name and size.
 */
using System.Data.Common;
using System.Data.SqlClient;
using System.Data;
using System.Data.OleDb;

namespace ManagerCenter.Cls
{
    public class SqlDbParameter : DbPara
    {

        public override DbParameter ParameterInt(string para, int size)
        {
            return new SqlParameter(para, SqlDbType.Int, size);
        }
        public override DbParameter ParameterVarChar(string para, int size)
        {
            return new SqlParameter(para, SqlDbType.VarChar, size);
        }
    }
}
