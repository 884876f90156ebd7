/*
 * Reads, counts, inserts, updates and deletes rows of the MySQL person table and turns them into
 * Person objects. Reads come either as raw DataTables from MySQL.QueryMySql, which GetPersonList
 * converts row by row through GetEquipmentByDr, or as lists from the inherited QueryMySql. Writes
 * build parameterized commands whose parameter arrays are filled by position. Each write and count
 * creates its own DBHelper, and every count maps the helper's -1 result to 0. String values
 * written straight into SQL text pass through EscapeSqlValue, while integer values are formatted
 * in as numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MySql.Data.MySqlClient;
using System.Data;
using Reasee.Data;

namespace ManagerCenter.Cls
{
    /// <summary>
    /// Declares no fields of its own, so calls share no state here beyond what the base class keeps
    /// after SetITable hands it this instance.
    /// </summary>
    [Serializable]
    public class PersonSv : ServiceBase<Person>, ITable<Person>
    {
        /// <summary>
        /// 查询所有人员
        /// </summary>
        /// <returns></returns>
        public DataTable List()
        {
            // Selects every column because GetEquipmentByDr reads ID, Type, PICTURE and the
            // optional columns by name from each row.
            string strSqlComd = "select * from person";

            DataSet ds = MySQL.QueryMySql(strSqlComd);

            // Only the first table of the returned set is used, since a single select yields one
            // result table.
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询当前设备的人员
        /// </summary>
        /// <param name="equipment"></param>
        /// <returns></returns>
        public DataTable List(string equipment)
        {
            // A null equipment is passed through EscapeSqlValue as null, and string.Format renders
            // null as an empty string, so the query becomes equipment='' and matches only rows
            // with an empty value.
            string strSqlComd = string.Format("select * from person where equipment='{0}'", EscapeSqlValue(equipment));

            DataSet ds = MySQL.QueryMySql(strSqlComd);

            return ds.Tables[0];
        }

        /// <summary>
        /// 从DataTable 组成people集合
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public List<Person> GetPersonList(DataTable dt)
        {
            // A null table yields an empty list rather than null, so callers can always iterate
            // the result.
            if (dt == null)
                return new List<Person>();
            List<Person> lstPer = new List<Person>();
            Person per;
            foreach (DataRow dr in dt.Rows)
            {
                per = new Person();
                // Each row goes through GetEquipmentByDr, so a row whose ID or Type cannot be
                // parsed throws and aborts the whole list rather than being skipped.
                per = GetEquipmentByDr(dr);
                lstPer.Add(per);
            }
            return lstPer;
        }

        /// <summary>
        /// 从数据库载入人员集合
        /// </summary>
        /// <returns></returns>
        public List<Person> GetPersonListByEquipment(string equipment)
        {
            List<Person> lstPer = new List<Person>();
            DataTable dt = List(equipment);
            // A null or empty table leaves the fresh empty list in place, so callers never receive
            // null.
            if (dt != null && dt.Rows.Count > 0)
            {
                lstPer = GetPersonList(dt);
            }
            return lstPer;
        }

        /// <summary>
        /// 从数据库载入人员集合
        /// </summary>
        /// <returns></returns>
        public List<Person> GetPersonList()
        {
            List<Person> lstPer = new List<Person>();
            DataTable dt = List();
            if (dt != null && dt.Rows.Count > 0)
            {
                lstPer = GetPersonList(dt);
            }
            return lstPer;
        }

        public List<Person> GetPersonsByName(string name)
        {

            // Loads the whole table and filters in memory with an ordinal, case-sensitive
            // substring match. NAME is never null here because GetEquipmentByDr reads a NULL
            // column as an empty string. The name argument must not be null, since string.Contains
            // throws on null.
            List<Person> lst = GetPersonList();

            var ps = from per in lst
                     where per.NAME.Contains(name)
                     select per;


            return ps.ToList();
        
        }

        /// <summary>
        /// 新增人员
        /// </summary>
        /// <param name="obj"></param>
        public bool Add(Person obj)
        {

            // Empty certificate and mobile numbers are replaced by null before binding, so no
            // empty string is sent for these two columns; Add does not do this for Roomed, unlike
            // AddWithReturn and Update.
            if (string.IsNullOrEmpty(obj.CERTIFICATE_NUM))
                obj.CERTIFICATE_NUM = null;

            if (string.IsNullOrEmpty(obj.MOBIPHONE))
                obj.MOBIPHONE = null;

            // This insert writes neither Roomed nor PersonedId nor the three type-code columns;
            // only AddWithReturn and Update write those.
            string strSqlCmd =
                "insert into person(EQUIPMENT,Name,Type,SEX,BIRTH_DATE,ADDRESS,TELEPHONE,MOBIPHONE,CERTIFICATE_NUM,WORK_ADDR,RELATIONSHIP,OCCUPANCY_DATE,REMARKS,PICTURE)" +
                " values(@EQUIPMENT,@Name,@Type,@SEX,@BIRTH_DATE,@ADDRESS,@TELEPHONE,@MOBIPHONE,@CERTIFICATE_NUM,@WORK_ADDR,@RELATIONSHIP,@OCCUPANCY_DATE,@REMARKS,@PICTURE)";
            // Values are assigned below by position through i, so this array order must match the
            // assignment order exactly, or values land in the wrong columns.
            MySqlParameter[] parm = new MySqlParameter[]
            {
                new MySqlParameter("@EQUIPMENT",MySqlDbType.VarChar,20),
                new MySqlParameter("@Name",MySqlDbType.VarChar,20),
                new MySqlParameter("@Type",MySqlDbType.Int32,11),
                new MySqlParameter("@SEX",MySqlDbType.VarChar,20),
                new MySqlParameter("@BIRTH_DATE",MySqlDbType.Date),
                new MySqlParameter("@ADDRESS",MySqlDbType.VarChar,100),
                new MySqlParameter("@TELEPHONE",MySqlDbType.VarChar,20),
                new MySqlParameter("@MOBIPHONE",MySqlDbType.VarChar,20),
                new MySqlParameter("@CERTIFICATE_NUM",MySqlDbType.VarChar,50),
                new MySqlParameter("@WORK_ADDR",MySqlDbType.VarChar,50),
                new MySqlParameter("@RELATIONSHIP",MySqlDbType.VarChar,20),
                new MySqlParameter("@OCCUPANCY_DATE",MySqlDbType.Date),
                new MySqlParameter("@REMARKS",MySqlDbType.VarChar,100),
                new MySqlParameter("@PICTURE",MySqlDbType.Blob),

            };

            // i walks the array in declaration order; adding a column means inserting a parameter
            // and its assignment at the same position in both lists.
            int i = 0;
            parm[i++].Value = obj.EQUIPMENT;
            parm[i++].Value = obj.NAME;
            parm[i++].Value = obj.Type;
            parm[i++].Value = obj.SEX;
            parm[i++].Value = obj.BIRTH_DATE;
            parm[i++].Value = obj.ADDRESS;
            parm[i++].Value = obj.TELEPHONE;
            parm[i++].Value = obj.MOBIPHONE;
            parm[i++].Value = obj.CERTIFICATE_NUM;
            parm[i++].Value = obj.WORK_ADDR;
            parm[i++].Value = obj.RELATIONSHIP;
            parm[i++].Value = obj.OCCUPANCY_DATE;
            parm[i++].Value = obj.REMARKS;
            parm[i++].Value = obj.PICTURE;


            DBHelper helper = new DBHelper();
            int ret = helper.ExecuteCommand(strSqlCmd, parm);
            // Only -1 from ExecuteCommand counts as failure; any other result, including zero
            // affected rows, is reported as success.
            return (ret == -1) ? false : true;
        }
        /// <summary>
        /// 新增人员，并返回ID
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int AddWithReturn(Person obj)
        {
            if (string.IsNullOrEmpty(obj.CERTIFICATE_NUM))
                obj.CERTIFICATE_NUM = null;

            if (string.IsNullOrEmpty(obj.MOBIPHONE))
                obj.MOBIPHONE = null;

            // Unlike Add, this also turns an empty Roomed into null, matching what Update does.
            if (string.IsNullOrEmpty(obj.Roomed))
                obj.Roomed = null;

            string strSqlCmd =
                "insert into person(EQUIPMENT,Name,Type,SEX,BIRTH_DATE,ADDRESS,TELEPHONE,MOBIPHONE,CERTIFICATE_NUM,WORK_ADDR,RELATIONSHIP,OCCUPANCY_DATE"
                + ",REMARKS,PICTURE,Roomed,PersonedId,CredentialTypeCode,SourceTypeCode,EntranceTypeCode)" +
                " values(@EQUIPMENT,@Name,@Type,@SEX,@BIRTH_DATE,@ADDRESS,@TELEPHONE,@MOBIPHONE,@CERTIFICATE_NUM,@WORK_ADDR,@RELATIONSHIP,@OCCUPANCY_DATE"
                + ",@REMARKS,@PICTURE,@Roomed,@PersonedId,@CredentialTypeCode,@SourceTypeCode,@EntranceTypeCode)";

            // The last five parameters cover the extra columns Add leaves out, and they must stay
            // in step with the five assignments at the end of the list below.
            MySqlParameter[] parm = new MySqlParameter[]
            {
                new MySqlParameter("@EQUIPMENT",       MySqlDbType.VarChar,20),
                new MySqlParameter("@Name",            MySqlDbType.VarChar,20),
                new MySqlParameter("@Type",            MySqlDbType.Int32,  11),
                new MySqlParameter("@SEX",             MySqlDbType.VarChar,20),
                new MySqlParameter("@BIRTH_DATE",      MySqlDbType.Date),
                new MySqlParameter("@ADDRESS",         MySqlDbType.VarChar,100),
                new MySqlParameter("@TELEPHONE",       MySqlDbType.VarChar,20),
                new MySqlParameter("@MOBIPHONE",       MySqlDbType.VarChar,20),
                new MySqlParameter("@CERTIFICATE_NUM", MySqlDbType.VarChar,50),
                new MySqlParameter("@WORK_ADDR",       MySqlDbType.VarChar,50),
                new MySqlParameter("@RELATIONSHIP",    MySqlDbType.VarChar,20),
                new MySqlParameter("@OCCUPANCY_DATE",  MySqlDbType.Date),
                new MySqlParameter("@REMARKS",         MySqlDbType.VarChar,100),
                new MySqlParameter("@PICTURE",         MySqlDbType.Blob),
                new MySqlParameter("@Roomed",          MySqlDbType.VarChar,20),
                new MySqlParameter("@PersonedId",      MySqlDbType.Int32,  11),
                new MySqlParameter("@CredentialTypeCode", MySqlDbType.Int32,  11),
                new MySqlParameter("@SourceTypeCode", MySqlDbType.Int32,  11),
                new MySqlParameter("@EntranceTypeCode", MySqlDbType.Int32,  11)
            };

            int i = 0;
            parm[i++].Value = obj.EQUIPMENT;
            parm[i++].Value = obj.NAME;
            parm[i++].Value = obj.Type;
            parm[i++].Value = obj.SEX;
            parm[i++].Value = obj.BIRTH_DATE;
            parm[i++].Value = obj.ADDRESS;
            parm[i++].Value = obj.TELEPHONE;
            parm[i++].Value = obj.MOBIPHONE;
            parm[i++].Value = obj.CERTIFICATE_NUM;
            parm[i++].Value = obj.WORK_ADDR;
            parm[i++].Value = obj.RELATIONSHIP;
            parm[i++].Value = obj.OCCUPANCY_DATE;
            parm[i++].Value = obj.REMARKS;
            parm[i++].Value = obj.PICTURE;
            parm[i++].Value = obj.Roomed;
            parm[i++].Value = obj.PersonedId;
            parm[i++].Value = obj.CredentialTypeCode;
            parm[i++].Value = obj.SourceTypeCode;
            parm[i++].Value = obj.EntranceTypeCode;

            DBHelper helper = new DBHelper();

            // The helper's result is returned unchecked, so whatever value it uses to signal
            // failure reaches the caller unchanged.
            int ret = helper.GetScalarsWithLastInsertedId(strSqlCmd, parm);

            return ret;
        }
        /// <summary>
        /// 根据ID修改
        /// 一定要有该人员的ID
        /// </summary>
        /// <param name="obj"></param>
        public bool Update(Person obj)
        {
            if (string.IsNullOrEmpty(obj.CERTIFICATE_NUM))
                obj.CERTIFICATE_NUM = null;

            if (string.IsNullOrEmpty(obj.MOBIPHONE))
                obj.MOBIPHONE = null;

            if (string.IsNullOrEmpty(obj.Roomed))
                obj.Roomed = null;

            // Every column is overwritten, so any field left at its default on obj replaces the
            // stored value; callers should load the full person (for example with GetPersonByID)
            // and change only what they need.
            string strSqlCmd = "update person set ";
            strSqlCmd += "EQUIPMENT=@EQUIPMENT,";
            strSqlCmd += "Name=@Name,";
            strSqlCmd += "Type=@Type,";
            strSqlCmd += "SEX=@SEX,";
            strSqlCmd += "BIRTH_DATE=@BIRTH_DATE,";
            strSqlCmd += "ADDRESS=@ADDRESS,";
            strSqlCmd += "TELEPHONE=@TELEPHONE,";
            strSqlCmd += "MOBIPHONE=@MOBIPHONE,";
            strSqlCmd += "CERTIFICATE_NUM=@CERTIFICATE_NUM,";
            strSqlCmd += "WORK_ADDR=@WORK_ADDR,";
            strSqlCmd += "RELATIONSHIP=@RELATIONSHIP,";
            strSqlCmd += "OCCUPANCY_DATE=@OCCUPANCY_DATE,";
            strSqlCmd += "REMARKS=@REMARKS,";
            strSqlCmd += "PICTURE=@PICTURE,";
            strSqlCmd += "Roomed=@Roomed,";
            strSqlCmd += "PersonedId=@PersonedId,";
            strSqlCmd += "CredentialTypeCode=@CredentialTypeCode,";
            strSqlCmd += "SourceTypeCode=@SourceTypeCode,";
            strSqlCmd += "EntranceTypeCode=@EntranceTypeCode";
            // The ID is the only filter, so obj.ID must hold the stored row's ID; an unknown ID
            // updates nothing.
            strSqlCmd += " where ID=@ID";

            // @ID comes first here although it is last in the SQL text; parameters bind by name,
            // but the positional assignments below must still start with obj.ID.
            MySqlParameter[] parm = new MySqlParameter[]
            {
                new MySqlParameter("@ID",              MySqlDbType.Int32,  11),
                new MySqlParameter("@EQUIPMENT",       MySqlDbType.VarChar,20),
                new MySqlParameter("@Name",            MySqlDbType.VarChar,20),
                new MySqlParameter("@Type",            MySqlDbType.Int32,  11),
                new MySqlParameter("@SEX",             MySqlDbType.VarChar,20), 
                new MySqlParameter("@BIRTH_DATE",      MySqlDbType.Date),
                new MySqlParameter("@ADDRESS",         MySqlDbType.VarChar,100),
                new MySqlParameter("@TELEPHONE",       MySqlDbType.VarChar,20),
                new MySqlParameter("@MOBIPHONE",       MySqlDbType.VarChar,20),
                new MySqlParameter("@CERTIFICATE_NUM", MySqlDbType.VarChar,50),
                new MySqlParameter("@WORK_ADDR",       MySqlDbType.VarChar,50),
                new MySqlParameter("@RELATIONSHIP",    MySqlDbType.VarChar,20),
                new MySqlParameter("@OCCUPANCY_DATE",  MySqlDbType.Date),
                new MySqlParameter("@REMARKS",         MySqlDbType.VarChar,100),
                new MySqlParameter("@PICTURE",         MySqlDbType.Blob),
                new MySqlParameter("@Roomed",          MySqlDbType.VarChar, 20),
                new MySqlParameter("@PersonedId",      MySqlDbType.Int32, 11),
                new MySqlParameter("@CredentialTypeCode", MySqlDbType.Int32, 11),
                new MySqlParameter("@SourceTypeCode", MySqlDbType.Int32, 11),
                new MySqlParameter("@EntranceTypeCode", MySqlDbType.Int32, 11)
            };

            int i = 0;
            parm[i++].Value = obj.ID;
            parm[i++].Value = obj.EQUIPMENT;
            parm[i++].Value = obj.NAME;
            parm[i++].Value = obj.Type;
            parm[i++].Value = obj.SEX;
            parm[i++].Value = obj.BIRTH_DATE;
            parm[i++].Value = obj.ADDRESS;
            parm[i++].Value = obj.TELEPHONE;
            parm[i++].Value = obj.MOBIPHONE;
            parm[i++].Value = obj.CERTIFICATE_NUM;
            parm[i++].Value = obj.WORK_ADDR;
            parm[i++].Value = obj.RELATIONSHIP;
            parm[i++].Value = obj.OCCUPANCY_DATE;
            parm[i++].Value = obj.REMARKS;
            parm[i++].Value = obj.PICTURE;
            parm[i++].Value = obj.Roomed;
            parm[i++].Value = obj.PersonedId;
            parm[i++].Value = obj.CredentialTypeCode;
            parm[i++].Value = obj.SourceTypeCode;
            parm[i++].Value = obj.EntranceTypeCode;
            DBHelper helper = new DBHelper();

            int ret = helper.ExecuteCommand(strSqlCmd, parm);
            // An ID that matches no row still returns true, because only -1 is treated as failure.
            return (ret == -1) ? false : true;
        }
        /// <summary>
        /// 设置itable为自己
        /// </summary>
        protected override void SetITable()
        {
            // Supplies this instance to the base class as its ITable<Person>, so the inherited
            // members work through this class's implementation.
            itable = this;
        }
        /// <summary>
        /// 将数据行转换为一个人员
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public Person GetEquipmentByDr(DataRow dr)
        {
            Person person = new Person();
            // ID and Type are required: a NULL Type becomes "" through ToString, and
            // Convert.ToInt32("") throws a FormatException.
            person.ID = int.Parse(dr["ID"].ToString());
            person.EQUIPMENT = dr["equipment"].ToString();
            person.NAME = dr["Name"].ToString();
            person.Type = Convert.ToInt32(dr["Type"].ToString());
            person.SEX = dr["SEX"].ToString();
            // A NULL date leaves BIRTH_DATE at whatever default Person gives it; a non-null value
            // is turned into text and parsed back, so it depends on the current culture reading
            // its own format.
            if (dr["BIRTH_DATE"] != DBNull.Value)
            {
                person.BIRTH_DATE = DateTime.Parse(dr["BIRTH_DATE"].ToString());
            }
            person.ADDRESS = dr["ADDRESS"].ToString();
            person.TELEPHONE = dr["TELEPHONE"].ToString();
            person.MOBIPHONE = dr["MOBIPHONE"].ToString();
            person.CERTIFICATE_NUM = dr["CERTIFICATE_NUM"].ToString();
            person.WORK_ADDR = dr["WORK_ADDR"].ToString();
            person.RELATIONSHIP = dr["RELATIONSHIP"].ToString();
            if (dr["OCCUPANCY_DATE"] != DBNull.Value)
            {
                person.OCCUPANCY_DATE = DateTime.Parse(dr["OCCUPANCY_DATE"].ToString());
            }
            person.REMARKS = dr["REMARKS"].ToString();
            // A non-null PICTURE must come back from the reader as a byte array, otherwise the
            // cast throws.
            person.PICTURE = (dr["PICTURE"] == DBNull.Value) ? null : ((byte[])dr["PICTURE"]);

            //外检系统的字段
            try
            {
                // These columns may be absent from the row; a missing column makes the DataRow
                // indexer throw, and the empty catch leaves the defaults. A failure on Roomed also
                // skips PersonedId.
                person.Roomed = dr["Roomed"].ToString();
                if (dr["PersonedId"] != DBNull.Value)
                {
                    person.PersonedId = int.Parse(dr["PersonedId"].ToString());
                }
            }
            catch { }

            //考勤系统字段
            try
            { 
                // Each code is read only when non-null, but one missing or unparsable column skips
                // every code after it in this block, e.g. a bad CredentialTypeCode leaves
                // SourceTypeCode and EntranceTypeCode unset.
                if (dr["CredentialTypeCode"] != DBNull.Value)
                {
                    person.CredentialTypeCode = int.Parse(dr["CredentialTypeCode"].ToString());
                }
                if (dr["SourceTypeCode"] != DBNull.Value)
                {
                    person.SourceTypeCode = int.Parse(dr["SourceTypeCode"].ToString());
                }
                if (dr["EntranceTypeCode"] != DBNull.Value)
                {
                    person.EntranceTypeCode = int.Parse(dr["EntranceTypeCode"].ToString());
                }
            }
            catch { }

            return person;
        }

        /// <summary>
        /// 删除人员
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool Del(Person obj)
        {
            // Only obj.ID is used; the person's other fields play no part in which row is removed.
            string strSqlCmd = "delete from person where ID=@ID";

            MySqlParameter[] parm = new MySqlParameter[]
            {
               new MySqlParameter("@ID",MySqlDbType.Int32,11),
            };

            // An ID with no matching row deletes nothing, yet the method still returns true
            // because the helper result is not -1.
            parm[0].Value = obj.ID;

            DBHelper helper = new DBHelper();
            int ret = helper.ExecuteCommand(strSqlCmd, parm);
            return (ret == -1) ? false : true;
        }
        /// <summary>
        /// 获取全部人员列表(包括租户)
        /// </summary>
        /// <returns></returns>
        public List<Person> GetList()
        {
            // Same rows as List(), but returned as Person objects through the inherited QueryMySql
            // rather than as a DataTable.
            string sql = "select * from person";
            return QueryMySql(sql);
        }

        /// <summary>
        /// 根据条件查询
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public List<Person> GetList(int page, int pageSize)
        {
            // Pages count from 1. For example, page 3 with pageSize 10 gives "limit 20,10".
            string sql = string.Format("select * from person limit {0},{1}", (page - 1) * pageSize, pageSize);
            return QueryMySql(sql);
        }

        /// <summary>
        /// 根据条件查询
        /// </summary>
        /// <param name="type">1为业主，2为租户</param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public List<Person> GetList(int type, int page, int pageSize)
        {
            // type is the third format argument but fills the where clause; for example type 2,
            // page 1 and pageSize 20 gives "where type=2 limit 0,20".
            string sql = string.Format("select * from  person where type={2} limit {0},{1}", (page - 1) * pageSize, pageSize, type);
            return QueryMySql(sql);
        }

        /// <summary>
        /// 根据type和CERTIFICATE_NUM查询
        /// </summary>
        /// <param name="no"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<Person> GetListByTypeAndNo(int type, string no)
        {
            // Type is an int, so it is formatted in as a number, while the certificate number is
            // escaped and quoted.
            string sql = string.Format("select * from person where Type={0} and CERTIFICATE_NUM='{1}'", type, EscapeSqlValue(no));
            return QueryMySql(sql);
        }

        /// <summary>
        /// 根据CERTIFICATE_NUM查询所有人员信息  
        /// 因为身份证号具有唯一性，所以本方法不考虑业主和租户
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public Person GetPersonByCERTIFICATE_NUM(string no)
        {
            string sql = string.Format("select * from person where CERTIFICATE_NUM='{0}'", EscapeSqlValue(no));
            // FirstOrDefault gives null when nothing matches; if several rows match, whichever
            // comes first is used, since the query sets no order.
            return QueryMySql(sql).FirstOrDefault();
        }

        /// <summary>
        /// 根据业主类型（人员类型）搜索某个栋数的业主信息
        /// </summary>
        /// <param name="type"></param>
        /// <param name="build"></param>
        /// <returns></returns>
        public List<Person> GetOwerListByLikeBU(int type, int build, int unit)
        {
            // build and unit are padded to two digits and the four underscores each match one
            // character. For example, build 3 and unit 1 give the pattern '970301____', which
            // matches only ten-character values starting with 970301.
            string sql = string.Format("select * from person where Type={0} and EQUIPMENT like '97{1}{2}____'", type, build.ToString("D2"), unit.ToString("D2"));
            return QueryMySql(sql);
        }
        /// <summary>
        /// 根据ID号查询人员信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Person GetPersonByID(int id)
        {
            // id is an int, so plain concatenation yields a numeric literal; no row gives null.
            string sql = "select * from person where ID=" + id;
            return QueryMySql(sql).FirstOrDefault();
        }
        /// <summary>
        /// 查询person表中id最大的记录
        /// </summary>
        /// <returns></returns>
        public Person GetPersonWhereMaxID()
        {
            // On an empty table max(ID) is NULL, no row matches and the method returns null.
            string sql = "select * from person where ID=  (select max(ID) from person)";
            return QueryMySql(sql).FirstOrDefault();
        }

        /// <summary>
        /// 获取列表记录数
        /// </summary>
        /// <returns></returns>
        public int GetListCount()
        {
            string sql = "select count(*) from person";
            DBHelper helper = new DBHelper();
            int count = helper.GetScalar(sql);
            // -1 from GetScalar is treated as failure and reported as zero, so callers cannot tell
            // an error from an empty table.
            return count != -1 ? count : 0;
        }
        /// <summary>
        /// 获取列表记录数
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public int GetListCount(int type)
        {
            // type is an int, so concatenation produces a plain number in the where clause.
            string sql = "select count(*) from person where type=" + type;
            DBHelper helper = new DBHelper();
            int count = helper.GetScalar(sql);
            return count != -1 ? count : 0;
        }
        /// <summary>
        /// 获取某设备列表记录数
        /// </summary>
        /// <param name="equipment"></param>
        /// <returns></returns>
        public int GetListCountWhereEquipment(string equipment)
        {
            // count(equipment) counts non-null values, which here equals the row count because the
            // where clause already requires an equal value.
            string sql = "select count(equipment) from person where equipment='{0}'";
            sql = string.Format(sql, EscapeSqlValue(equipment));
            DBHelper helper = new DBHelper();
            int count = helper.GetScalar(sql);
            return count != -1 ? count : 0;
        }
        /// <summary>
        /// 获取列表记录数
        /// </summary>
        /// <returns></returns>
        public int GetListCountLikeEquipment(string likeEquipment)
        {
            // The pattern is used as given, so the caller supplies any % or _ wildcards; without
            // them this counts exact matches.
            string sql = "select count(*) from person where equipment like '{0}'";
            sql = string.Format(sql, EscapeSqlValue(likeEquipment));
            DBHelper helper = new DBHelper();
            int count = helper.GetScalar(sql);
            return count != -1 ? count : 0;
        }
        /// <summary>
        /// 获取列表记录数
        /// </summary>
        /// <returns></returns>
        public int GetListCountLikeEquipmentAndLikeName(string likeEquipment, string likeName)
        {
            // Both values are wrapped in % on each side, making them substring matches; an empty
            // value matches any non-null column, so two empty arguments count rows where both
            // columns are non-null.
            string sql = "select count(*) from person where equipment like '%{0}%' and Name like '%{1}%'";
            sql = string.Format(sql, EscapeSqlValue(likeEquipment), EscapeSqlValue(likeName));
            DBHelper helper = new DBHelper();
            int count = helper.GetScalar(sql);
            return count != -1 ? count : 0;
        }

        /// <summary>
        /// 根据区域名称查询人员的数量
        /// </summary>
        /// <param name="AreaName"></param>
        /// <returns></returns>
        public int GetListCountWhereAreaName(string AreaName)
        {
            string sql;
            if (string.IsNullOrEmpty(AreaName))//区域为空，则返回区域为空的人员列表信息
            {
                // A null or empty area name counts people whose equipment row has no area.
                sql = "Select count(distinct person.ID) from person ";
                // The right join keeps equipment rows without a person, but the where condition on
                // person.equipment drops them again, since a NULL never matches the like pattern.
                sql += " right join equipment on  person.equipment = equipment.equip_number ";
                // Both branches count each person once, however many equipment rows share the
                // number.
                sql += " where person.equipment like '97%' And equipment.area_id is null ";
            }
            else
            {
                // The three tables are joined through the where clause, so a person is counted
                // only when their equipment links to an area with exactly this name.
                sql = "select count(distinct person.ID) from person,equipment,area where area.name='{0}' and area.area_id=equipment.area_id and equipment.equip_number=person.equipment and person.equipment like '97%'";
                sql = string.Format(sql, EscapeSqlValue(AreaName));
            }
            DBHelper helper = new DBHelper();
            int count = helper.GetScalar(sql);
            return count != -1 ? count : 0;
        }

        /// <summary>
        /// 转义SQL字符串值中的特殊字符
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Null passes through unchanged; otherwise MySqlHelper.EscapeString escapes quote and
            // backslash characters, so the result is meant only for use inside a single-quoted SQL
            // literal.
            return value == null ? null : MySqlHelper.EscapeString(value);
        }
    }
}
