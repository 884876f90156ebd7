/*
 * Data access for the card_reg table, which records a card number against a registration equipment
 * together with a registration state, a sequence and a lift value. Reads either return a raw
 * DataTable (ListByEquipment) or go through the inherited QueryMySql to produce Card_reg lists,
 * while GetList and GetEquipmentByDr map rows to objects. Writes use parameterized statements run
 * through DBHelper, except Add, which builds provider-neutral parameters and runs them through
 * DbHelpFactory. Every write returns true unless the helper returns -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace ManagerCenter.Cls
{
    [Serializable]
    public class Card_regSv:ServiceBase<Card_reg>,ITable<Card_reg>
    {
        /// <summary>
        /// Assigns this instance to the inherited itable field, giving the base class this class's
        /// ITable&lt;Card_reg&gt; implementation.
        /// </summary>
        protected override void SetITable()
        {
            itable = this;
        }


        /// <summary>
        /// Builds the query text directly: equipment is escaped and compared with LIKE, and when
        /// state is null the IS_REGIST filter is left out entirely. For example, equipment "E1" and
        /// state 1 give select * from card_reg where REG_EQUIP like 'E1' and IS_REGIST=1 order by
        /// IS_REGIST. A null equipment becomes an empty pattern. Only the first table of the
        /// returned DataSet is used.
        /// </summary>
        public DataTable ListByEquipment(string equipment, int? state)
        {
            string sql = string.Format("select * from card_reg where {0} {1} order by IS_REGIST", string.Format("REG_EQUIP like '{0}'", MySql.Data.MySqlClient.MySqlHelper.EscapeString(equipment ?? "")), state == null ? "" : string.Format("and IS_REGIST={0}", state.Value));
            DataSet ds = Reasee.Data.MySQL.QueryMySql(sql);
            return ds.Tables[0];
        }
        #region  以下2个方法，用于从查询结果中实例化各个实例

        /// <summary>
        /// 返回对应List
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<Card_reg> GetList(DataTable dt)
        {
            // A null table returns an empty list. Each row is mapped through the GetEquipmentByDr
            // of a single Card_regSv instance, keeping table order.
            if (dt == null) { return new List<Card_reg>(); }
            List<Card_reg> list = new List<Card_reg>();
            Card_regSv card_regsv = new Card_regSv();
            Card_reg card_reg;
            foreach (DataRow dr in dt.Rows)
            {
                card_reg = new Card_reg();
                card_reg = card_regsv.GetEquipmentByDr(dr);
                list.Add(card_reg);
            }
            return list;
        }

        /// <summary>
        /// 实例化类
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public Card_reg GetEquipmentByDr(DataRow dr)
        {
            // ID, Sequence and IS_REGIST are parsed from their string form, so a NULL in any of
            // them makes int.Parse throw, because DBNull prints as an empty string. Lift and the
            // other text columns become empty strings instead.
            return new Card_reg
            {
                ID = int.Parse(dr["ID"].ToString()),
                Sequence = int.Parse(dr["Sequence"].ToString()),
                CARD_NUMBER = dr["CARD_NUMBER"].ToString(),
                REG_EQUIP = dr["REG_EQUIP"].ToString(),
                IS_REGIST = int.Parse(dr["IS_REGIST"].ToString()),
                lift = dr["lift"].ToString()
            };
        }
        #endregion

        #region  以下是对数据库的增删改

        public bool Update(Card_reg obj)
        {
            DBHelper dbhelper = new DBHelper();
            // Overwrites every column except ID on the row whose ID equals obj.ID. The order of
            // the parameter array must match the index assignments below.
            string sql = "update card_reg set Sequence=@Sequence,CARD_NUMBER=@CARD_NUMBER,REG_EQUIP=@REG_EQUIP,IS_REGIST=@IS_REGIST,lift=@lift where ID=@ID";
            MySql.Data.MySqlClient.MySqlParameter[] parameter = {
				 new MySql.Data.MySqlClient.MySqlParameter("@Sequence",MySql.Data.MySqlClient.MySqlDbType.Int32,11),					 new MySql.Data.MySqlClient.MySqlParameter("@CARD_NUMBER",MySql.Data.MySqlClient.MySqlDbType.VarChar,20),					 new MySql.Data.MySqlClient.MySqlParameter("@REG_EQUIP",MySql.Data.MySqlClient.MySqlDbType.VarChar,20),					 new MySql.Data.MySqlClient.MySqlParameter("@IS_REGIST",MySql.Data.MySqlClient.MySqlDbType.Int32,11),					 new MySql.Data.MySqlClient.MySqlParameter("@lift",MySql.Data.MySqlClient.MySqlDbType.VarChar,20),					 new MySql.Data.MySqlClient.MySqlParameter("@ID",MySql.Data.MySqlClient.MySqlDbType.Int32,11)
            };
            parameter[0].Value = obj.Sequence;
            parameter[1].Value = obj.CARD_NUMBER;
            parameter[2].Value = obj.REG_EQUIP;
            parameter[3].Value = obj.IS_REGIST;
            // A null or empty lift is sent as a null parameter value instead of an empty string.
            if (string.IsNullOrEmpty(obj.lift))
            {
                parameter[4].Value = null;
                 
            }
            else
            {
                parameter[4].Value = obj.lift;
            }
            parameter[5].Value = obj.ID;
            int result = dbhelper.ExecuteCommand(sql, parameter);
            // Success is any result other than -1, so an update that matches no row still returns
            // true.
            return result != -1 ? true : false;
        }


        /// <summary>
        /// Sets the registration state only on rows that match both the card number and the
        /// equipment.
        /// </summary>
        public bool UpdateIS_REGISTByCard_numberAndReg_equip(string CARD_NUMBER, string REG_EQUIP, int IS_REGIST)
        {
            DBHelper dbhelper = new DBHelper();
            string sql = "update card_reg set IS_REGIST=@IS_REGIST where CARD_NUMBER=@CARD_NUMBER And REG_EQUIP=@REG_EQUIP";

            MySql.Data.MySqlClient.MySqlParameter[] parameter = {
				 new MySql.Data.MySqlClient.MySqlParameter("@CARD_NUMBER",MySql.Data.MySqlClient.MySqlDbType.VarChar,20),
					 new MySql.Data.MySqlClient.MySqlParameter("@REG_EQUIP",MySql.Data.MySqlClient.MySqlDbType.VarChar,20),
					 new MySql.Data.MySqlClient.MySqlParameter("@IS_REGIST",MySql.Data.MySqlClient.MySqlDbType.Int32,11)
            };
            parameter[0].Value = CARD_NUMBER;
            parameter[1].Value = REG_EQUIP;
            parameter[2].Value = IS_REGIST;
            int result = dbhelper.ExecuteCommand(sql, parameter);
            return result != -1 ? true : false;
        }


        /// <summary>
        /// Changes IS_REGIST on every row with this card number, whatever equipment it is
        /// registered to.
        /// </summary>
        public bool UpdateIS_REGISTByCard_number(string CARD_NUMBER, int IS_REGIST)
        {
            DBHelper dbhelper = new DBHelper();
            string sql = "update card_reg set IS_REGIST=@IS_REGIST where CARD_NUMBER=@CARD_NUMBER";

            MySql.Data.MySqlClient.MySqlParameter[] parameter = {
				 new MySql.Data.MySqlClient.MySqlParameter("@CARD_NUMBER",MySql.Data.MySqlClient.MySqlDbType.VarChar,20),
					 new MySql.Data.MySqlClient.MySqlParameter("@IS_REGIST",MySql.Data.MySqlClient.MySqlDbType.Int32,11)
            };
            parameter[0].Value = CARD_NUMBER;
            parameter[1].Value = IS_REGIST;
            int result = dbhelper.ExecuteCommand(sql, parameter);
            return result != -1 ? true : false;
        }


        /// <summary>
        /// Sets Sequence on every row that carries this card number.
        /// </summary>
        public bool UpdateSequenceByCard_number(string CARD_NUMBER, int Sequence)
        {
            DBHelper dbhelper = new DBHelper();
            string sql = "update card_reg set Sequence=@Sequence where CARD_NUMBER=@CARD_NUMBER";

            MySql.Data.MySqlClient.MySqlParameter[] parameter = {
				 new MySql.Data.MySqlClient.MySqlParameter("@CARD_NUMBER",MySql.Data.MySqlClient.MySqlDbType.VarChar,20),
					 new MySql.Data.MySqlClient.MySqlParameter("@Sequence",MySql.Data.MySqlClient.MySqlDbType.Int32,11)
            };
            parameter[0].Value = CARD_NUMBER;
            parameter[1].Value = Sequence;
            int result = dbhelper.ExecuteCommand(sql, parameter);
            return result != -1 ? true : false;
        }

        public bool Add(Card_reg obj)
        {
            // ID is not among the inserted columns, so obj.ID plays no part in the insert.
            string sql = "insert into card_reg (Sequence,CARD_NUMBER,REG_EQUIP,IS_REGIST,lift)values (@Sequence,@CARD_NUMBER,@REG_EQUIP,@IS_REGIST,@lift)";

            // Parameters come from the CreateIntParameter and CreateVarCharParameter factories
            // with the same sizes used elsewhere (11 for integers, 20 for text). They are handed
            // to DbHelpFactory as a list.
            System.Data.Common.DbParameter[] parameter = {
				 new CreateIntParameter().CreatInstance("@Sequence",11),
					 new CreateVarCharParameter().CreatInstance("@CARD_NUMBER",20),
					 new CreateVarCharParameter().CreatInstance("@REG_EQUIP",20),
					 new CreateIntParameter().CreatInstance("@IS_REGIST",11),
					 new CreateVarCharParameter().CreatInstance("@lift",20),
					 new CreateIntParameter().CreatInstance("@ID",11)
            };
            parameter[0].Value = obj.Sequence;
            parameter[1].Value = obj.CARD_NUMBER;
            parameter[2].Value = obj.REG_EQUIP;
            parameter[3].Value = obj.IS_REGIST;
            // As in Update, an empty or null lift is sent as a null parameter value.
            if (string.IsNullOrEmpty(obj.lift))
            {
                parameter[4].Value = null;    
            }
            else
            {
                parameter[4].Value = obj.lift;
            }

            int result = DbHelpFactory.ExecuteCommand(sql, parameter.ToList());
            return result != -1 ? true : false;
        }


        public bool Del(Card_reg obj)
        {
            DBHelper dbhelper = new DBHelper();
            // Removes the row or rows whose ID equals obj.ID; @ID is the only parameter the
            // statement names.
            string sql = "delete from card_reg where ID=@ID";
            MySql.Data.MySqlClient.MySqlParameter[] parameter = {
				 new MySql.Data.MySqlClient.MySqlParameter("@ID",MySql.Data.MySqlClient.MySqlDbType.Int32,11),					 new MySql.Data.MySqlClient.MySqlParameter("@Sequence",MySql.Data.MySqlClient.MySqlDbType.Int32,11),					 new MySql.Data.MySqlClient.MySqlParameter("@CARD_NUMBER",MySql.Data.MySqlClient.MySqlDbType.VarChar,20),					 new MySql.Data.MySqlClient.MySqlParameter("@REG_EQUIP",MySql.Data.MySqlClient.MySqlDbType.VarChar,20),					 new MySql.Data.MySqlClient.MySqlParameter("@IS_REGIST",MySql.Data.MySqlClient.MySqlDbType.Int32,11),					 new MySql.Data.MySqlClient.MySqlParameter("@lift",MySql.Data.MySqlClient.MySqlDbType.VarChar,20)
            };
            parameter[0].Value = obj.ID;

            parameter[1].Value = obj.Sequence;
            parameter[2].Value = obj.CARD_NUMBER;
            parameter[3].Value = obj.REG_EQUIP;
            parameter[4].Value = obj.IS_REGIST;
            int result = dbhelper.ExecuteCommand(sql, parameter);
            return result != -1 ? true : false;
        }
        public bool DelByREG_EQUIP(string REG_EQUIP)
        {
            DBHelper dbhelper = new DBHelper();
            // Deletes every registration tied to this equipment, across all cards. Only
            // @REG_EQUIP, at index 3, receives a value.
            string sql = "delete from card_reg where REG_EQUIP=@REG_EQUIP";
            MySql.Data.MySqlClient.MySqlParameter[] parameter = {
				 new MySql.Data.MySqlClient.MySqlParameter("@ID",MySql.Data.MySqlClient.MySqlDbType.Int32,11),					 new MySql.Data.MySqlClient.MySqlParameter("@Sequence",MySql.Data.MySqlClient.MySqlDbType.Int32,11),					 new MySql.Data.MySqlClient.MySqlParameter("@CARD_NUMBER",MySql.Data.MySqlClient.MySqlDbType.VarChar,20),					 new MySql.Data.MySqlClient.MySqlParameter("@REG_EQUIP",MySql.Data.MySqlClient.MySqlDbType.VarChar,20),					 new MySql.Data.MySqlClient.MySqlParameter("@IS_REGIST",MySql.Data.MySqlClient.MySqlDbType.Int32,11),					 new MySql.Data.MySqlClient.MySqlParameter("@lift",MySql.Data.MySqlClient.MySqlDbType.VarChar,20)
            };
            parameter[3].Value = REG_EQUIP;
            int result = dbhelper.ExecuteCommand(sql, parameter);
            return result != -1 ? true : false;
        }
        #endregion

        #region  以下是各种列出列表的方法






        /// <summary>
        /// 列出列表.
        /// </summary>
        public List<Card_reg> GetList()
        {
            // Returns all rows, mapped to objects by the inherited QueryMySql.
            string sql = "select * from card_reg";
            return QueryMySql(sql);
        }




        public List<Card_reg> GetListByCardNumber(string card_number)
        {
            // The card number is escaped with MySqlHelper.EscapeString and quoted into the text.
            // Null is treated as an empty string, which matches only rows whose CARD_NUMBER is
            // empty.
            string sql = "select * from card_reg where CARD_NUMBER='{0}'";
            sql = string.Format(sql, MySql.Data.MySqlClient.MySqlHelper.EscapeString(card_number ?? ""));
            return QueryMySql(sql);
        }




        public List<Card_reg> GetListByCardNumberAndRegEquip(string card_number,string reg_equip)
        {
            // Both values are escaped and quoted the same way. The list is empty when no row has
            // this card on this equipment.
            string sql = "select * from card_reg where CARD_NUMBER='{0}' and REG_EQUIP='{1}'";
            sql = string.Format(sql, MySql.Data.MySqlClient.MySqlHelper.EscapeString(card_number ?? ""), MySql.Data.MySqlClient.MySqlHelper.EscapeString(reg_equip ?? ""));
            return QueryMySql(sql);
        }
        #endregion
    }
}
