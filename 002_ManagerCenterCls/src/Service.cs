/*
 * Reads, filters, adds and deletes rows of the record table through the MySQL helper, building
 * each SQL statement as text with quoted values passed through Escape. RecordSv maps a DataRow to
 * a Record, and its List methods return an empty DataTable rather than null when nothing matches.
 * ServiceWrap<T> runs a query and maps every row with a caller-supplied ITable<T>, and the
 * non-generic ServiceWrap creates that mapper from its type.
 */
using System;
using System.Data;
using Reasee.Data;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


namespace ManagerCenter.Cls
{
    /// <summary>
    /// 事件记录
    /// </summary>
    [Serializable]
    public class RecordSv
    {
        public Record GetRecordByDr(DataRow dr)
        {
            if (dr == null)
                return null;

            Record cr = new Record();
            // ID, Event_Type and Operate_Type have no DBNull check, so a null or non-numeric value
            // there throws; Number, Comment and AccountName turn DBNull into an empty string.
            cr.ID = int.Parse(dr["ID"].ToString());
            cr.Event_Type = int.Parse(dr["Event_Type"].ToString());
            cr.Operate_Type = int.Parse(dr["Operate_Type"].ToString());
            cr.Number = dr["Number"].ToString();
            cr.Comment = dr["Comment"].ToString();
            // Validity, State and RecordTime keep their defaults when the column is DBNull.
            if (!(dr["Validity"] is DBNull))
                cr.Validity = DateTime.Parse(dr["Validity"].ToString());
            if (!(dr["State"] is DBNull))
                cr.State = int.Parse(dr["State"].ToString());
            cr.AccountName = dr["AccountName"].ToString();
            if (!(dr["RecordTime"] is DBNull))
                cr.RecordTime = DateTime.Parse(dr["RecordTime"].ToString());
            return cr;
        }

        /// <summary>
        /// 列表查询
        /// </summary>
        /// <returns></returns>
        public static DataTable List()
        {
            string sql = "select * from record";
            DataSet ds = MySQL.QueryMySql(sql);
            // A non-null DataSet is assumed to hold at least one table; zero rows yields a new
            // column-less DataTable.
            if (ds != null)
                if (ds.Tables[0].Rows.Count > 0)
                    return ds.Tables[0];
            return new DataTable();
        }

        /// <summary>
        /// 记录查询
        /// </summary>
        /// <returns></returns>
        public DataTable List(int? eventype, int? operatetype, string strType, string strBuilding, string strUnit, 
            string Num,string Comment, int State, DateTime starttime, DateTime endtime)
        {
            string eventypestr = eventype.HasValue ? " and Event_Type=" + eventype : "";
            string operatestr = operatetype.HasValue ? " and Operate_Type=" + operatetype : "";
            // Only State 0 or 1 adds a filter; any other value, such as -1, leaves State
            // unfiltered.
            string keyuseingstr = State == 1 ||
                    State == 0 ? " and State=" + State : "";
            // The range covers whole days, from midnight of the start date to 23:59:59 of the end
            // date, whatever times the arguments carry.
            string stime = starttime.ToString("yyyy-MM-dd 00:00:00");
            string etime = endtime.ToString("yyyy-MM-dd 23:59:59");
            string timestr = string.Empty;
            // The four parts join into one LIKE pattern for Number; when the join equals exactly
            // the literal shown, the Number filter is dropped.
            string wherestr = string.Format("{0}", string.Equals(strType + strBuilding + strUnit + Num, "%%%%%%____") ? string.Empty : strType + strBuilding + strUnit + Num);
            timestr = " and RecordTime>='" + stime + "'";
            timestr = timestr + " and RecordTime<='" + etime + "'";
            // Every optional clause starts with " and ", so the first slot must be a full
            // condition, the constant 1 when there is no Number filter; Escape leaves % and _ as
            // wildcards.
            string sql = string.Format("select * from record where {0} {1} {2} {3} {4} {5} order by ID desc",
                string.Format("{0}", string.Equals(wherestr,string.Empty) ? "1" : string.Format(" Number like  '{0}'",Escape(wherestr))),
                eventypestr, operatestr,
                (Comment != string.Empty && Comment != null) ? string.Format(" and Comment like '%{0}%' ", Escape(Comment)) : string.Empty,
                keyuseingstr, timestr);
            DataSet ds = MySQL.QueryMySql(sql);
            if (ds != null)
                if (ds.Tables[0].Rows.Count > 0)
                    return ds.Tables[0];
            return new DataTable();
        }
         /// <summary>
        /// 记录添加
        /// </summary>
        /// <param name="obj"></param>
         public void Add(Record obj)
         {
             // Null Number, Comment, Validity and State become SQL null, but AccountName is always
             // quoted, so a null one is stored as an empty string because string.Format renders
             // null as empty.
             string sql = string.Format
                 ("insert into record(Event_Type,Operate_Type,Number,Comment,Validity,State,AccountName,RecordTime)" +
                 " values({0},{1},{2},{3},{4},{5},{6},{7})",
                 obj.Event_Type, obj.Operate_Type, obj.Number!=null? string.Format("'{0}'",Escape(obj.Number)) : "null",
                 obj.Comment != null ? string.Format("'{0}'", Escape(obj.Comment)) : "null",
                 obj.Validity.HasValue ? string.Format("'{0}'", obj.Validity.Value.ToString("yyyy-MM-dd HH:mm:ss")) : "null",
                 obj.State.HasValue ? obj.State.ToString() : "null", string.Format("'{0}'", Escape(obj.AccountName)),
                 string.Format("'{0}'", obj.RecordTime.ToString("yyyy-MM-dd HH:mm:ss")));
             MySQL.OperateMySql(sql); 
         }
        /// <summary>
        /// 记录删除
        /// </summary>
        /// <param name="record"></param>
        public void Del(Record record)
        {
            // Only record.ID selects the row.
            string sql = string.Format("delete from record where ID={0}",record.ID);
            MySQL.OperateMySql(sql);
        }

        private static string Escape(string value)
        {
            // Doubles backslashes and single quotes so the value stays inside a single-quoted
            // literal, e.g. a'b becomes a''b; null stays null.
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
    //----------------------------------Service Base------------------

    /// <summary>
    /// 数据层对象包装
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ServiceWrap<T>
    {
        /// <summary>
        /// 得到数据集对象
        /// </summary>
        /// <param name="obj">返回对象</param>
        /// <param name="sql">sql语句</param>
        /// <returns></returns>
        public static List<T> Get(ITable<T> obj,string sql)
        {
            // Returns null only when no DataSet comes back; an empty result gives an empty list.
            DataSet ds = MySQL.QueryMySql(sql);
            if (ds != null)
            {
                List<T> list = new List<T>();
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    list.Add(obj.GetEquipmentByDr(dr)); 
                }
                return list;
            }
            return null;
        }
    }

    /// <summary>
    /// 数据层对象包装：由业务类类型创建ITable对象
    /// </summary>
    public class ServiceWrap
    {
        /// <summary>
        /// TSv needs a parameterless constructor; a new instance is made on each call just to map
        /// rows.
        /// </summary>
        public static List<T> Get<TSv, T>(string sql) where TSv : ITable<T>, new()
        {
            return ServiceWrap<T>.Get(new TSv(), sql);
        }
    }
}
