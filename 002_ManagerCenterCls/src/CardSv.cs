/*
 * Reads and writes rows of the MySQL card table and turns a card's CARD_BELONG code into display
 * text. Inserts and lookups build SQL text with string.Format and escape string inputs with
 * DBHelper.Escape. Update and Del instead send parameters through DBHelper.ExecuteCommand. List
 * queries go through ServiceWrap<Card>.Get, and GetEquipmentByDr maps each row to a Card.
 * CARD_BELONG has two layouts: ten characters for a building, unit and resident, or eight for a
 * department and manager. Several queries match its characters 3 to 6 against the last four
 * characters of an eight-character area_id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Reasee.Data;
using MySql.Data.MySqlClient;

namespace ManagerCenter.Cls
{
    /// <summary>
    /// 卡数据库操作类
    /// </summary>
    public class CardSv : ServiceBase<Card>, ITable<Card>
    {
        /// <summary>
        /// Text that GetBelong returns whenever a card's owner cannot be resolved. It is read once
        /// from the language resources when the class is first used.
        /// </summary>
        public static string str_notdistribute = ResxEdit.Lang.ReadResxBystrKey("CartList_String4");
        #region 增删改查
        /// <summary>
        /// 将车辆归属信息先转化成机构人员信息方便显示
        /// </summary>
        /// <param name="managers"></param>
        /// <param name="card"></param>
        /// <returns></returns>
        public static string GetBelong(List<Manager> managers, Card card)
        {
            string result;
            // CARD_BELONG must not be null here, because its Length is read directly. Cards mapped
            // by GetEquipmentByDr carry an empty string instead, which falls through to the final
            // else.
            if (card.CARD_BELONG.Length == 10)
            { 
                // Ten-character code: characters 2-3 and 4-5 go to GetBuildUnidName and characters
                // 6-9 go to GetResidentName, so "0101020003" passes 1, 2 and 3. The two names are
                // joined by ">>", and a non-digit character makes int.Parse throw.
                result = BuildUnid.GetBuildUnidName(int.Parse(card.CARD_BELONG.Substring(2, 2)), int.Parse(card.CARD_BELONG.Substring(4, 2))) + ">>" 
                    + BuildUnid.GetResidentName(int.Parse(card.CARD_BELONG.Substring(6, 4)));
            }
            else if (card.CARD_BELONG.Length == 8)
            {
                // Eight-character code: the first four digits must equal departmentID and the last
                // four must equal MANAGER_ID, so "00120034" selects department 12, manager 34.
                var mss = managers.Where(d => d.departmentID == int.Parse(card.CARD_BELONG.Substring(0, 4)))
                    .Where(d => d.MANAGER_ID == int.Parse(card.CARD_BELONG.Substring(4, 4))).ToList();
                Manager ma = null;
                // Only the first match is used; an empty list leaves ma null and yields the
                // unassigned text.
                foreach (var manager in mss)
                {
                    ma = manager;
                    break;
                }
                if (ma != null)
                {
                    result = ma.departmentName + ">>" + ma.ACCOUNT_NAME;
                }
                else
                {
                    result = str_notdistribute;
                }
            }
            else
            {
                result = str_notdistribute;
            }
            return result;
        }
        /// <summary>
        /// 增加一张卡
        /// </summary>
        /// <param name="obj"></param>
        public virtual void Add(Card obj)
        {
            // CARD_NUMBER and CARD_BELONG are escaped and quoted. An empty or null CARD_BELONG,
            // and a missing VALID_TIME, reminder or person_id, are written as SQL null rather than
            // as text. VALID_TIME keeps its full time of day.
            string sql = string.Format("insert into card(sequence,CARD_NUMBER,CARD_BELONG,card_type,valid_time,State,reminder,person_id) "
                + "values('{0}',{1},{2},'{3}',{4},'{5}',{6},{7})",
                obj.Sequence,
                string.Format("'{0}'", DBHelper.Escape(obj.CARD_NUMBER)),
                !(obj.CARD_BELONG == null || obj.CARD_BELONG == string.Empty) ? string.Format("'{0}'", DBHelper.Escape(obj.CARD_BELONG)) : "null",
                obj.CARD_TYPE,
                obj.VALID_TIME.HasValue ? string.Format("'{0}'", obj.VALID_TIME.Value.ToString("yyyy-MM-dd HH:mm:ss")) : "null",
                obj.State,
                obj.reminder.HasValue ? string.Format("'{0}'", obj.reminder.ToString()) : "null",
                obj.person_id.HasValue ? string.Format("'{0}'", obj.person_id.ToString()) : "null");
            // The result of OperateMySql is discarded, so the caller gets no sign of whether the
            // row was inserted.
            MySQL.OperateMySql(sql);
        }
        /// <summary>
        /// 更新卡信息
        /// </summary>
        /// <param name="obj"></param>
        public virtual bool Update(Card obj)
        {
            // Rows are matched on CARD_NUMBER, so this updates every other column but cannot
            // change the card number itself.
            string updateCards = "update card set Sequence=@Sequence,";
            updateCards += "CARD_BELONG=@CARD_BELONG,";
            updateCards += "CARD_TYPE=@CARD_TYPE,";
            updateCards += "VALID_TIME=@VALID_TIME,";
            updateCards += "State=@State,";
            updateCards += "reminder=@reminder,";
            updateCards += "person_id=@person_id";
            updateCards += " where CARD_NUMBER=@CARD_NUMBER";
            MySqlParameter[] parameters ={
                                            new MySqlParameter("@Sequence",MySqlDbType.Int32,11),
                                            new MySqlParameter("@CARD_NUMBER",MySqlDbType.VarChar,20),
                                            new MySqlParameter("@CARD_BELONG",MySqlDbType.VarChar,20),
                                            new MySqlParameter("@CARD_TYPE",MySqlDbType.Int32,11),
                                            new MySqlParameter("@VALID_TIME",MySqlDbType.Date,0),
                                            new MySqlParameter("@State",MySqlDbType.Int32,11),
                                            new MySqlParameter("@reminder",MySqlDbType.Int32,11),
                                            new MySqlParameter("@person_id", MySqlDbType.Int32, 11)
                                        };
            parameters[0].Value = obj.Sequence;
            parameters[1].Value = obj.CARD_NUMBER;
            // An empty CARD_BELONG is passed as null, matching Add, so the queries that test
            // card_belong is null also find this card.
            parameters[2].Value = string.IsNullOrEmpty(obj.CARD_BELONG) ? null : obj.CARD_BELONG;
            parameters[3].Value = obj.CARD_TYPE;
            parameters[4].Value = obj.VALID_TIME;
            parameters[5].Value = obj.State;
            parameters[6].Value = obj.reminder;
            parameters[7].Value = obj.person_id;

            DBHelper helper = new DBHelper();
            int result = helper.ExecuteCommand(updateCards, parameters);
            // ExecuteCommand returns -1 only after it catches and logs an exception, so a card
            // number that matches no row (0 affected) still returns true.
            return ((result == -1) ? false : true);
        }
        /// <summary>
        /// 删除一张卡（按卡号）
        /// </summary>
        public bool Del(Card obj)
        {
            DBHelper helper = new DBHelper();
            // Uses the same result rule as Update: deleting a card that does not exist returns
            // true.
            int result = helper.ExecuteCommand("delete from card where CARD_NUMBER=@CARD_NUMBER", new MySqlParameter("@CARD_NUMBER", obj.CARD_NUMBER));
            return result != -1;
        }
        /// <summary>
        /// 通过卡内序号查找是否包含该卡，返回该卡的讯息
        /// </summary>
        public virtual Card IsContainCard(uint card_num)
        {
            // Loads the whole card table and filters it in memory rather than querying by number.
            var list = GetList();
            Card result = null;
            // The serial is zero-padded to ten digits before comparison, so 12345 becomes
            // "0000012345". uint.MaxValue has ten digits, so every value yields exactly ten
            // characters.
            var arr = list.Where(card => string.Equals(card.CARD_NUMBER, card_num.ToString("D10"))).ToArray();
            if (arr.Length > 0)
            {
                result = arr[0];
            }
            return result;
        }
        /// <summary>
        /// Maps one card row to a Card and returns null for a null row. Sequence, State and
        /// CARD_TYPE go through int.Parse, so a NULL in any of those columns throws.
        /// </summary>
        public Card GetEquipmentByDr(DataRow dr)
        {
            if (dr == null) return null;
            Card car = new Card();
            car.Sequence = int.Parse(dr["Sequence"].ToString());
            car.CARD_NUMBER = dr["CARD_NUMBER"].ToString();
            // A NULL card_belong becomes an empty string here, not null.
            car.CARD_BELONG = dr["CARD_BELONG"].ToString();
            car.State = int.Parse(dr["State"].ToString());
            car.CARD_TYPE = int.Parse(dr["CARD_TYPE"].ToString());

            DateTime resultDatetime;
            // A parseable date has its time set to 23:59:59, so GetNormalOwerCardMethod treats the
            // card as valid until the end of that day. A NULL or unparseable value leaves
            // VALID_TIME null, and that check then passes the card.
            bool success = DateTime.TryParse(dr["VALID_TIME"].ToString(), out resultDatetime);
            if (success)
                car.VALID_TIME = DateTime.Parse(resultDatetime.ToString("yyyy-MM-dd 23:59:59"));
            else
                car.VALID_TIME = null;

            car.State = int.Parse(dr["State"].ToString());

            int result;
            // A NULL column gives an empty string, TryParse fails, and the nullable field is left
            // null.
            success = int.TryParse(dr["reminder"].ToString(), out result);
            if (success)
                car.reminder = result;
            else
                car.reminder = null;

            success = int.TryParse(dr["person_id"].ToString(), out result);
            if (success)
                car.person_id = result;
            else
                car.person_id = null;
            return car;
        }
        /// <summary>
        /// 获取卡列表
        /// </summary>
        /// <returns></returns>
        public List<Card> GetList()
        {
            string sql = "select * from card";
            return ServiceWrap<Card>.Get(this, sql);
        }

        /// <summary>
        /// 获取所有含有有效期的卡列表
        /// </summary>
        /// <returns></returns>
        public List<Card> GetListWhereValid_timeNotNull()
        {
            string sql = "select * from card where Valid_time is not null";
            return ServiceWrap<Card>.Get(this, sql);
        }
        /// <summary>
        /// 通过卡号查找
        /// </summary>
        /// <returns></returns>
        public Card GetByCARD_NUMBER(string CARD_NUMBER)
        {
            string sql = "select * from card where CARD_NUMBER='{0}'";
            sql = string.Format(sql, DBHelper.Escape(CARD_NUMBER));
            // QueryMySql comes from the base class. A null or empty result maps to null, and only
            // the first row is used.
            List<Card> cs = QueryMySql(sql);
            if (cs != null && cs.Count > 0) return cs[0]; else return null;
        }
        public List<Card> GetByCARD_BELONGAndState(string CARD_BELONG,int State)
        {
            string sql = "select * from card where CARD_BELONG='{0}' and State={1}";
            sql = string.Format(sql, DBHelper.Escape(CARD_BELONG), State);
            return QueryMySql(sql);
        }
        /// <summary>
        /// 模糊查询
        /// </summary>
        /// <param name="likecardnum"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public List<Card> GetListWhereLikeCardnum(string likecardnum, int? state)
        {
            // {1} is either empty or a state prefix: with state 1 and "123" the text becomes "...
            // where  state=1 and  Card_number like '%123%'". A null state searches all states.
            string sql = "select * from Card where {1} Card_number like '%{0}%'";
            sql = string.Format(sql, DBHelper.Escape(likecardnum), state == null ? string.Empty : string.Format(" state={0} and ", state));
            return ServiceWrap<Card>.Get(this, sql);
        }


        /// <summary>
        /// 模糊查询
        /// </summary>
        /// <param name="likecardnum"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public List<Card> GetListWhereLikeCardnumOr(string likecardnum, int? state)
        {
            // AND binds tighter than OR, so the state filter applies only to the number match.
            // Every card with a NULL card_belong is returned whatever its state or number.
            string sql = "select * from Card where {1} Card_number like '%{0}%' or card_belong is null";
            sql = string.Format(sql, DBHelper.Escape(likecardnum), state == null ? string.Empty : string.Format(" state={0} and ", state));
            return ServiceWrap<Card>.Get(this, sql);
        }
        /// <summary>
        /// 模糊查询
        /// </summary>
        /// <param name="likecardnum"></param>
        /// <param name="areaname"></param>
        /// <returns></returns>
        public List<Card> GetListWhereLikeCardnumAndAreaname(string likecardnum, string areaname)
        {
            // A card is linked to an area when area_id has eight characters and its characters 5-8
            // equal card_belong characters 3-6, e.g. area_id "00000102" and card_belong
            // "0101020003" both give "0102". Group By Card_Number keeps one row per card when
            // several areas share the name.
            string sql = "select Card.* from Card,area where area.name='{1}' and Card.Card_number like '%{0}%' and length(area.area_id)=8 and length(Card.card_belong)=10  and "
                + "SUBSTRING(area.area_id,5,4) like SUBSTRING(Card.card_belong,3,4) Group By Card_Number";
            sql = string.Format(sql, DBHelper.Escape(likecardnum), DBHelper.Escape(areaname));
            return ServiceWrap<Card>.Get(this, sql);
        }
        /// <summary>
        /// 模糊查询
        /// </summary>
        /// <param name="likecardnum"></param>
        /// <param name="areaname"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public List<Card> GetListWhereLikeCardnumAndAreaname(string likecardnum, string areaname, int? state)
        {
            // Same join as the overload above, but without the ten-character check on card_belong.
            // {2} appends an optional " and Card.state=N " filter.
            string sql = "select Card.* from Card,area where area.name='{1}' and Card.Card_number like '%{0}%' and length(area.area_id)=8  {2} "
                + " and SUBSTRING(area.area_id,5,4) like SUBSTRING(Card.card_belong,3,4) Group By Card_Number";
            sql = string.Format(sql, DBHelper.Escape(likecardnum), DBHelper.Escape(areaname), state == null ? string.Empty : string.Format(" and Card.state={0} ", state));
            return ServiceWrap<Card>.Get(this, sql);
        }
        /// <summary>
        /// 模糊查询
        /// </summary>
        /// <param name="likecardnum"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public List<Card> GetListWhereLikeCardnumAndNoBelongWhenNoArea(string likecardnum, int? state)
        {
            // Returns only unassigned cards; the optional state prefix goes before the NULL test.
            string sql = "select * from Card where {1} card_belong is null and Card_number like '%{0}%'";
            sql = string.Format(sql, DBHelper.Escape(likecardnum), state == null ? string.Empty : string.Format(" state={0}  and ", state));
            return ServiceWrap<Card>.Get(this, sql);
        }
        /// <summary>
        /// 模糊查询
        /// </summary>
        /// <param name="likecardnum"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public List<Card> GetListWhereLikeCardnumAndNoBelongWhenHaveArea(string likecardnum, int? state)
        {
            // First branch: cards whose characters 3-6 match no eight-character area_id, filtered
            // by number and the optional state. Second branch: unassigned cards matching the
            // number, with state fixed at 1. A NULL card_belong makes NOT IN yield NULL, so such
            // cards come only from the second branch.
            string sql = "select Card.* from Card where SUBSTRING(Card.card_belong,3,4) not in (select SUBSTRING(area.area_id,5,4) from area where length(area.area_id)=8) and Card.Card_number "
                + "like '%{0}%' {1}  or Card.card_belong is null and Card.Card_number like '%{0}%' and Card.state=1 Group By Card_Number";
            sql = string.Format(sql, DBHelper.Escape(likecardnum), state == null ? string.Empty : string.Format(" and state={0}  ", state));
            return ServiceWrap<Card>.Get(this, sql);
        }



        /// <summary>
        /// 模糊查询
        /// </summary>
        /// <param name="likecardnum"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public List<Card> GetListWhereLikeCardnumAndNoBelongWhenHaveArea2(string likecardnum, int? state)
        {
            // Differs from the method above only in its second branch, which returns every card
            // with a NULL card_belong, with no number or state filter.
            string sql = "select Card.* from Card where SUBSTRING(Card.card_belong,3,4) not in (select SUBSTRING(area.area_id,5,4) from area where length(area.area_id)=8) and Card.Card_number "
                + "like '%{0}%' {1}  or Card.card_belong is null Group By Card_Number";
            sql = string.Format(sql, DBHelper.Escape(likecardnum), state == null ? string.Empty : string.Format(" and Card.state={0}  ", state));
            return ServiceWrap<Card>.Get(this, sql);
        }

        /// <summary>
        /// 模糊查询
        /// </summary>
        /// <param name="likecardnum"></param>
        /// <param name="cardbelong1"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public List<Card> GetListWhereLikeCardnumAndBlong(string likecardnum, string cardbelong1, int? state)
        {
            // '__' skips the first two characters, so cardbelong1 must match from the third
            // character on; "0102" matches "0101020003".
            string sql = "select * from Card where {2}  Card_number like '%{0}%' and card_belong like '__{1}%'";
            sql = string.Format(sql, DBHelper.Escape(likecardnum), DBHelper.Escape(cardbelong1), state == null ? string.Empty : string.Format(" state={0} and  ", state));
            return ServiceWrap<Card>.Get(this, sql);
        }
        #endregion


        /// <summary>
        /// Hands this instance to the base class's itable field.
        /// </summary>
        protected override void SetITable()
        {
            itable = this;
        }

        /// <summary>
        /// Returns the stored copy of the card only when its type equals car.CARD_TYPE, its
        /// CARD_BELONG is a ten-character code, its State is 1, and VALID_TIME is null or not yet
        /// past. Any other case gives null, including a number not in the table. Each call creates
        /// a new CardSv and queries the database.
        /// </summary>
        public static Card GetNormalOwerCardMethod(Card car)
        {
            Card card;
            card = new CardSv().GetByCARD_NUMBER(car.CARD_NUMBER);
            if (card != null && card.CARD_TYPE == car.CARD_TYPE && card.CARD_BELONG != null && card.CARD_BELONG.Length == 10)
            {
                if (card.State == 1)
                {
                    // Because GetEquipmentByDr sets the time to 23:59:59, the card passes
                    // throughout its last day.
                    if (card.VALID_TIME != null && card.VALID_TIME.Value.CompareTo(DateTime.Now) < 0)
                    {
                        card = null;
                    }
                }
                else
                {
                    card = null;
                }
            }
            else
            {
                card = null;
            }
            return card;
        }
    }
}
