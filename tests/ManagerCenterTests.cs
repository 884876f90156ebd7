/*
 * Runs the ManagerCenter data services against a live MySQL-compatible database through one shared
 * static DBHelper. Each test first truncates the tables it uses and inserts the rows it needs.
 * Every expected ID, count and ordering is therefore traced from that fresh state alone. The
 * constructor sets up Lang before each test, because xUnit builds a new instance for every test.
 * Results are compared as comma-joined strings, so the expected row order is part of each
 * assertion.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using ManagerCenter.Cls;
using ManagerCenter.Data;
using MySql.Data.MySqlClient;
using ResxEdit;
using Xunit;
using Record = ManagerCenter.Cls.Record;

namespace Tests
{
    /// <summary>
    /// The data services of 002_ManagerCenterCls against the MariaDB that test.sh starts (tests/app.config).
    /// </summary>
    public class ManagerCenterTests
    {
        /// <summary>
        /// Shared by all tests; its connection settings come from the test's app.config.
        /// </summary>
        static readonly DBHelper Db = new DBHelper();

        public ManagerCenterTests()
        {
            // before any service that reads Lang (CardSv reads it when the type is first used)
            Lang.Init();
            // Language 1 gives the Chinese labels that the record type test expects first. Because
            // this runs before every test, that test's switch to language 0 does not carry over.
            Lang.languageflag = 1;
        }

        /// <summary>
        /// Takes table names separated by single spaces. In MySQL, truncate also resets
        /// auto-increment counters, which is why later tests can expect IDs to start at 1.
        /// </summary>
        static void Clear(string tables)
        {
            foreach (string table in tables.Split(' '))
                Db.ExecuteCommand("truncate table " + table);
        }

        static string Join<T>(IEnumerable<T> items, Func<T, object> value)
        {
            // Joins with a bare comma and no spaces, in the order the service returned the items.
            return string.Join(",", items.Select(value));
        }

        static string Col(string sql)
        {
            // Returns the first column of every row of the query, joined with commas.
            return Join(Db.GetDataSet(sql).Rows.Cast<DataRow>(), r => r[0]);
        }

        [Fact]
        public void M1_DBHelperRunsCommandsScalarsDataSetsAndReaders()
        {
            Clear("syspara department");
            // ExecuteCommand returns the number of affected rows, here 1.
            Assert.Equal(1, Db.ExecuteCommand("insert into syspara(Name,Value) values(@N,'1')", new MySqlParameter("@N", "a")));
            DbParameter value = new CreateVarCharParameter().CreatInstance("@V", 20);
            value.Value = "2";
            Assert.Equal(1, DbHelpFactory.ExecuteCommand("update syspara set Value=@V where Name='a'", new List<DbParameter> { value }));
            // Returns the auto-increment ID of the new row, which the next line checks against the
            // table's maximum.
            int id = Db.GetScalarsWithLastInsertedId("insert into department(NAME) values(@N)", new MySqlParameter("@N", "保安部"));
            Assert.Equal(id, Db.GetScalar("select max(DEPARTMENT_ID) from department"));
            Assert.Equal("2", Db.GetScalarString("select Value from syspara"));
            Assert.Equal("保安部", Db.GetDataSets("select NAME from department where DEPARTMENT_ID=@I", new MySqlParameter("@I", id)).Rows[0][0]);
            Assert.Equal("a", Db.GetDataSet2("select Name from syspara where Value=@V", new MySqlParameter("@V", "2")).Tables[0].Rows[0][0]);
            // The second argument names the filled table, so it can be looked up as "pic".
            Assert.Single(Db.GetDataSets("select * from syspara", "pic").Tables["pic"].Rows);
            // readers are read after GetReader has returned
            using (MySqlDataReader reader = Db.GetReader("select Name from syspara"))
                Assert.True(reader.Read() && reader.GetString(0) == "a");
            using (MySqlDataReader reader = Db.GetReader("select NAME from department where DEPARTMENT_ID=@I", new MySqlParameter("@I", id)))
                Assert.True(reader.Read() && reader.GetString(0) == "保安部");
            // A failing statement is expected to return -1 instead of throwing.
            Assert.Equal(-1, Db.ExecuteCommand("delete from nosuchtable"));
        }

        [Fact]
        public void M2_CardsAddUpdateSearchDelete()
        {
            Clear("card area");
            Db.ExecuteCommand("insert into area(AREA_ID,NAME) values('A0010102','东区')");
            CardSv sv = new CardSv();
            // Card 1 belongs to a resident code and card 2 has no owner;
            // GetListWhereLikeCardnumAndNoBelongWhenNoArea is expected to return only card 2.
            sv.Add(new Card { Sequence = 1, CARD_NUMBER = "0000000001", CARD_BELONG = "0001020003", CARD_TYPE = 1, State = 1 });
            sv.Add(new Card { Sequence = 2, CARD_NUMBER = "0000000002", CARD_TYPE = 1, State = 0, VALID_TIME = new DateTime(2031, 6, 30) });
            Assert.Equal(new DateTime(2031, 6, 30), sv.GetByCARD_NUMBER("0000000002").VALID_TIME.Value.Date);
            Card card = sv.GetByCARD_NUMBER("0000000001");
            Assert.Equal("0001020003", card.CARD_BELONG);
            card.State = 0;
            card.reminder = 5;
            Assert.True(sv.Update(card));
            Assert.Equal(5, sv.GetByCARD_NUMBER("0000000001").reminder);
            Assert.Equal("0000000001,0000000002", Join(sv.GetListWhereLikeCardnum("0000", 0), c => c.CARD_NUMBER));
            // The area row 'A0010102' named 东区 is expected to match card 1's CARD_BELONG
            // "0001020003".
            Assert.Equal("0000000001", Join(sv.GetListWhereLikeCardnumAndAreaname("0001", "东区"), c => c.CARD_NUMBER));
            Assert.Equal("0000000002", Join(sv.GetListWhereLikeCardnumAndNoBelongWhenNoArea("000", null), c => c.CARD_NUMBER));
            Assert.Equal("0000000001", Join(sv.GetListWhereLikeCardnumAndBlong("000", "0102", 0), c => c.CARD_NUMBER));
            // IsContainCard looks the card up by its Sequence, so 2 finds the second card.
            Assert.Equal("0000000002", sv.IsContainCard(2).CARD_NUMBER);
            Assert.True(sv.Del(card));
            // After deleting card 1, only card 2 remains in the table.
            Assert.Equal("0000000002", Col("select CARD_NUMBER from card"));
        }

        [Fact]
        public void GetBelongNamesResidentsAndManagersElseUnassigned()
        {
            List<Manager> managers = new List<Manager> { new Manager { MANAGER_ID = 5, departmentID = 12, departmentName = "保安部", ACCOUNT_NAME = "zhang" } };
            Assert.Equal("1栋2单元>>住户0003", CardSv.GetBelong(managers, new Card { CARD_BELONG = "0001020003" }));
            // The expected labels show the digit layout. "00120005" pairs department 12 with
            // manager ID 5, giving "保安部>>zhang". "00120006" names a manager who is not in the
            // list, so it counts as unassigned.
            Assert.Equal("保安部>>zhang", CardSv.GetBelong(managers, new Card { CARD_BELONG = "00120005" }));
            Assert.Equal(CardSv.str_notdistribute, CardSv.GetBelong(managers, new Card { CARD_BELONG = "00120006" }));
            Assert.Equal(CardSv.str_notdistribute, CardSv.GetBelong(managers, new Card { CARD_BELONG = "" }));
        }

        [Fact]
        public void NormalOwnerCardNeedsSameTypeResidentStateOneAndValidTime()
        {
            Clear("card");
            CardSv sv = new CardSv();
            // The valid time of today still counts as valid; the probes below carry only a number
            // and a type, so the stored row decides the result.
            sv.Add(new Card { CARD_NUMBER = "0000000003", CARD_BELONG = "0001020003", CARD_TYPE = 1, State = 1, VALID_TIME = DateTime.Today });
            Card probe = new Card { CARD_NUMBER = "0000000003", CARD_TYPE = 1 };
            Assert.NotNull(CardSv.GetNormalOwerCardMethod(probe));
            // A different card type finds nothing, even though the number matches.
            Assert.Null(CardSv.GetNormalOwerCardMethod(new Card { CARD_NUMBER = "0000000003", CARD_TYPE = 2 }));
            Card stored = sv.GetByCARD_NUMBER("0000000003");
            stored.VALID_TIME = DateTime.Today.AddDays(-1);
            sv.Update(stored);
            // Yesterday's valid time makes the card no longer normal.
            Assert.Null(CardSv.GetNormalOwerCardMethod(probe));
            stored.VALID_TIME = null;
            sv.Update(stored);
            // A null valid time counts as no expiry.
            Assert.NotNull(CardSv.GetNormalOwerCardMethod(probe));
            stored.State = 0;
            sv.Update(stored);
            // State 0 rejects the card even without an expiry date.
            Assert.Null(CardSv.GetNormalOwerCardMethod(probe));
        }

        [Fact]
        public void M3_CardRegistrationsAddUpdateListDelete()
        {
            Clear("card_reg");
            Card_regSv sv = new Card_regSv();
            Assert.True(sv.Add(new Card_reg { Sequence = 1, CARD_NUMBER = "0000000001", REG_EQUIP = "9701020201", lift = "3" }));
            // Both rows share card and sequence and differ only in equipment, so later lookups
            // tell them apart by REG_EQUIP.
            Assert.True(sv.Add(new Card_reg { Sequence = 1, CARD_NUMBER = "0000000001", REG_EQUIP = "5001020001" }));
            Assert.True(sv.UpdateIS_REGISTByCard_numberAndReg_equip("0000000001", "9701020201", 1));
            // "97%" is a LIKE pattern. Only the 97… registration has just been marked registered
            // with flag 1, so exactly one row is expected.
            Card_reg reg = Card_regSv.GetList(sv.ListByEquipment("97%", 1)).Single();
            Assert.Equal("3", reg.lift);
            reg.lift = "";
            reg.Sequence = 7;
            Assert.True(sv.Update(reg));
            // An empty lift string reads back as empty, giving "7:".
            Assert.Equal("7:", Join(sv.GetListByCardNumberAndRegEquip("0000000001", "9701020201"), r => r.Sequence + ":" + r.lift));
            Assert.True(sv.Del(reg));
            Assert.True(sv.DelByREG_EQUIP("5001020001"));
            Assert.Empty(sv.GetList());
        }

        [Fact]
        public void M4_RegistrationCodesOfBothServicesShareTheCodeTables()
        {
            Clear("code code_reg area");
            Db.ExecuteCommand("insert into area(AREA_ID,NAME) values('A0010102','东区')");
            CodeSv codes = new CodeSv();
            codes.AddByRegistKey("K1");
            codes.AddByRegistKey("K2");
            Code_regSv regs = new Code_regSv();
            regs.Add(new Code_reg { USER = "0001020003", REGIST_KEY = "K1" });
            // GetCount counts the two codes K1 and K2; the registration does not add a code.
            Assert.Equal(2, CodeSv.GetCount());
            // K1 is used by the registration, so only K2 is free; it is then renamed to K3,
            // keeping its ID.
            Code free = codes.GetListNotInCode_reg().Single();
            codes.ModRegistKeyByID(new Code { REGIST_KEY = "K3" }, free.ID);
            Assert.Equal(free.ID, codes.GetListByRegistKey("K3").Single().ID);
            // The full name prefixes the area name 东区 from 'A0010102' to the building, unit and
            // resident label.
            Assert.Equal("东区1栋2单元>>住户0003", regs.GetFullName(regs.GetListLikeUser("01", "02", "").Single()));
            Assert.True(regs.DelByUser("0001020003"));
            Assert.Empty(regs.GetList());

            DRAVEVIOCodeSv dcodes = new DRAVEVIOCodeSv();
            Assert.True(dcodes.Add(new DRAVEVIOCode { Account = "admin", REGIST_KEY = "K9" }));
            DRAVEVIOCode dcode = dcodes.GetListByAccount("admin").Single();
            Assert.Equal("K9", dcode.REGIST_KEY);
            Assert.True(dcodes.Del(dcode));
            // After K9 is deleted, DRAVEVIOCodeSv lists K1 and K3, so it reads the same code table
            // as CodeSv.
            Assert.Equal("K1,K3", Join(dcodes.GetList(), c => c.REGIST_KEY));
            regs.Add(new Code_reg { USER = "0001020004", REGIST_KEY = "K3" });
            DRAVEVIOCode_regSv dregs = new DRAVEVIOCode_regSv();
            // Deleting through DRAVEVIOCode_regSv removes the K3 registration that Code_regSv
            // added, which the next line confirms.
            Assert.True(dregs.Del(dregs.GetList().Single()));
            Assert.Empty(regs.GetList());
        }

        [Fact]
        public void M5_DepartmentsAddRenameFindDelete()
        {
            Clear("department");
            DepartmentSv.Add(new Department { NAME = "保安部" });
            Department dep = DepartmentSv.GetListByName("保安部").Single();
            // Mod takes the new values first and the stored department second.
            DepartmentSv.Mod(new Department { NAME = "物业部" }, dep);
            Assert.Equal("物业部", DepartmentSv.GetListByID(dep.DEPARTMENT_ID).Single().NAME);
            // Uses the instance through the ITable interface for the generic Del and GetList.
            ITable<Department> sv = new DepartmentSv();
            Assert.True(sv.Del(sv.GetList().Single()));
            Assert.Empty(sv.GetList());
        }

        [Fact]
        public void M6_EquipmentAddNameFindModifyDelete()
        {
            Clear("equipment");
            EquipmentSv.AddIS(1, 2, 201, 0);
            EquipmentSv.AddOS(1, 2, 1);
            EquipmentSv.AddByNumAndIP("9701020401", "10.1.34.41");
            Equipment room = EquipmentSv.GetListByNumber("9701020201").Single();
            Assert.Equal("10.1.32.21", room.IP);
            // The third octet 34 is read back as No5 2; for indoor numbers that octet is 32 plus
            // No5.
            Assert.Equal(2, EquipmentSv.GetListByNumber("9701020401").Single().No5);
            room.NAME = "客厅";
            new EquipmentSv().UpdateDevName(room);
            Assert.Equal("9701020201,9701020401", Join(EquipmentSv.GetListByTypeAndBU(Device.Type.DEV_INDOOESTATION, 1, 2), e => e.EQUIP_NUMBER));
            Assert.Equal("1栋2单元>>住户0201", EquipmentSv.GetNormalBUDname(room));
            Assert.Equal("门口机 012-1", EquipmentSv.GetNormalBUDname(EquipmentSv.GetListByNumber("5001020001").Single()));
            EquipmentSv.Modify(new Equipment { EQUIP_NUMBER = "9701020201", IP = "10.1.32.21", No5 = 3 });
            // Modify with No5 3 gives Mark "970102020103": the ten-digit number followed by No5 as
            // two digits.
            Assert.Equal("970102020103", Col("select Mark from equipment where NAME='客厅'"));
            EquipmentSv.DelByEquipAndNo5("9701020201", 3);
            // Removes only the No5 3 row; the rest are listed in number order.
            Assert.Equal("5001020001,9701020401", Join(EquipmentSv.GetListAll(), e => e.EQUIP_NUMBER));
        }

        [Fact]
        public void GetIPByNumberPacksIndoorNo5AndFixesItForOtherTypes()
        {
            Assert.Equal("10.1.32.21", EquipmentSv.GetIPByNumber(new Equipment { EQUIP_NUMBER = "9701020201" }));
            // No5 1 raises the third octet from 32 to 33.
            Assert.Equal("10.1.33.21", EquipmentSv.GetIPByNumber(new Equipment { EQUIP_NUMBER = "9701020201", No5 = 1 }));
            // For door units No5 does not change the address: No5 4 still gives 10.1.33.1.
            Assert.Equal("10.1.33.1", EquipmentSv.GetIPByNumber(new Equipment { EQUIP_NUMBER = "5001020001", No5 = 4 }));
            // A number that fits no known layout gives null.
            Assert.Null(EquipmentSv.GetIPByNumber(new Equipment { EQUIP_NUMBER = "1005" }));
        }

        [Fact]
        public void AddGivesEachNumberLayoutItsOwnMark()
        {
            Clear("equipment");
            EquipmentSv.AddIS(1, 2, 201, 0);
            EquipmentSv.AddIS(1, 2, 301, 0);
            EquipmentSv.AddByNum("200102");
            EquipmentSv.ADD(new Equipment { EQUIP_NUMBER = "970102050107" });
            // Every Mark is 12 digits. Ten-digit indoor numbers get "00" appended, the six-digit
            // "200102" is padded with six zeros, and the 12-digit number is kept as given.
            Assert.Equal("200102000000,970102020100,970102030100,970102050107", Col("select Mark from equipment order by Mark"));
        }

        [Fact]
        public void M7_OnlineStateAddCountChangeDelete()
        {
            Clear("equipment equipment_online");
            EquipmentSv.AddIS(1, 2, 201, 0);
            EquipmentSv.AddIS(1, 2, 301, 0);
            Equipment_onlineSv.Add(new Equipment_online { EQUIPMENT = "9701020201", NOWSTATE = 1 });
            // 9701020501 has an online row but no equipment row; its FLAG of 2 is kept when its
            // state changes later.
            Equipment_onlineSv.Add(new Equipment_online { EQUIPMENT = "9701020501", FLAG = 2 });
            // One of the online rows is online; the total for building 1, unit 2 is expected to be
            // 2.
            Assert.Equal("1/2", Equipment_onlineSv.GetBUOnlineAcount(1, 2) + "/" + Equipment_onlineSv.GetBUAllAcount(1, 2));
            Equipment_onlineSv.ModNowstateByEquip(new Equipment { EQUIP_NUMBER = "9701020501" }, 1);
            // The online count includes 9701020501, even though it is not in the equipment table.
            Assert.Equal(2, Equipment_onlineSv.GetBUOnlineAcount(1, 2));
            Assert.Equal(2, Equipment_onlineSv.GetListByTypeAndBU(Device.Type.DEV_INDOOESTATION, 1, 2).Single(o => o.EQUIPMENT == "9701020501").FLAG);
            // 9701020301 is the only equipment with no online row.
            Assert.Equal("9701020301", Equipment_onlineSv.GetEquipListWhereNotInEquipOnline().Single().EQUIP_NUMBER);
            // Removes the online row of 9701020501, since it has no equipment row.
            Equipment_onlineSv.DelNotinEquipment();
            Assert.Equal("9701020201", Equipment_onlineSv.GetList().Single().EQUIPMENT);
            Equipment_onlineSv.DelAll();
            Assert.Empty(Equipment_onlineSv.GetList());
        }

        [Fact]
        public void M8_FaultRecordsDropARepeatedTypeAndPage()
        {
            Clear("hitch_record");
            DateTime time = new DateTime(2026, 1, 2, 10, 0, 0);
            // Type 1 is given twice for the same equipment. The later asserts show only two rows
            // stored: type 1 at 10:01 and type 2 at 10:03.
            foreach (int type in new[] { 1, 1, 2 })
            {
                time = time.AddMinutes(1);
                Hitch_recordSv.ADD(new Hitch_record { EQUIPMENT = "1005", HITCH_EQUIPMENT = "9701020201", HITCH_TYPE = type, HITCH_TIME = time });
            }
            // Newest first, and filtered by the "0102" part of the number.
            Assert.Equal("2,1", Join(Hitch_recordSv.GetListByStart(0, 10, "0102"), h => h.HITCH_TYPE));
            // The newest row for the equipment has the last time, 10:03.
            Assert.Equal(time, Hitch_recordSv.GetListNewestByEquip(new Equipment { EQUIP_NUMBER = "9701020201" }).Single().HITCH_TIME);
            // With offset 1 and this time window, the expected single row has type 1.
            Assert.Equal(1, Hitch_recordSv.GetListByStartAndTime(1, 10, time, time, null).Single().HITCH_TYPE);
            // The lowest ID is the type 1 row, so the type 2 row is what remains.
            Assert.True(Hitch_recordSv.DelByID(Hitch_recordSv.GetMinID()));
            Assert.Equal(2, new Hitch_recordSv().GetList().Single().HITCH_TYPE);
        }

        [Fact]
        public void M9_ManagersAndTheirPermissions()
        {
            Clear("department manager manager_authority authority");
            DepartmentSv.Add(new Department { NAME = "管理处" });
            int dep = DepartmentSv.GetListByName("管理处").Single().DEPARTMENT_ID;
            ManagerSv sv = new ManagerSv();
            Assert.True(sv.Add(new Manager { NAME = "超级管理员", DEPARTMENT = dep }));
            Assert.True(sv.Add(new Manager { NAME = "张三", ACCOUNT_NAME = "zhang", DEPARTMENT = dep, PICTURE = new byte[] { 1, 2 } }));
            Manager manager = sv.GetListByName("张三").Single();
            // departmentName is filled from the department table, not stored on the manager.
            Assert.Equal("管理处", manager.departmentName);
            manager.POSITION = "经理";
            Assert.True(sv.Mod(manager));
            // Finds the manager by position while leaving out the super manager.
            Assert.Equal("张三", sv.GetListNoSuperByKey("经理").Single().NAME);
            Assert.Equal(new byte[] { 1, 2 }, sv.GetListByNameAndAccount("张三", "zhang").Single().PICTURE);
            Manager_authoritySv auth = new Manager_authoritySv();
            auth.Add(new Manager_authority { ACCOUNT = "zhang", AUTHORITY_ID = 3 });
            // The second add of the same account and authority does not create a second row, so
            // Single succeeds.
            auth.Add(new Manager_authority { ACCOUNT = "zhang", AUTHORITY_ID = 3 });
            Assert.Equal(3, auth.GetListByAccount("zhang").Single().AUTHORITY_ID);
            // A raw insert with five values in table column order; Authority.GetList maps the
            // dataset's rows.
            Db.ExecuteCommand("insert into authority values(3,1,0,'卡管理','Card')");
            Assert.Equal("Card", Authority.GetList(Db.GetDataSet("select * from authority")).Single().EN_NAME);
            Manager_authoritySv.DelByAccount("zhang");
            Assert.True(sv.Del(manager));
            // DelByAccount cleared the permissions before the manager was deleted.
            Assert.Empty(auth.GetList());
            Assert.Equal("超级管理员", Join(sv.GetList(), m => m.NAME));
        }

        [Fact]
        public void M10_PersonsAddPageUpdateDelete()
        {
            Clear("person");
            PersonSv sv = new PersonSv();
            for (int i = 1; i <= 5; i++)
                Assert.Equal(i, sv.AddWithReturn(new Person { EQUIPMENT = "970102020" + i, NAME = "住户" + i, Type = i % 2 + 1, CERTIFICATE_NUM = "ID" + i }));
            // Page 2 with size 2 holds IDs 3 and 4.
            Assert.Equal("3,4", Join(sv.GetList(2, 2), p => p.ID));
            // The third argument filters type 2 (IDs 1, 3, 5); page 2 of size 2 leaves only 5.
            Assert.Equal("5", Join(sv.GetList(2, 2, 2), p => p.ID));
            Person person = sv.GetPersonByCERTIFICATE_NUM("ID3");
            person.REMARKS = "租户";
            person.BIRTH_DATE = new DateTime(1990, 1, 3);
            Assert.True(sv.Update(person));
            Assert.Equal(new DateTime(1990, 1, 3), sv.GetPersonByID(3).BIRTH_DATE);
            // All three type 2 persons live in building 1, unit 2.
            Assert.Equal(3, sv.GetOwerListByLikeBU(2, 1, 2).Count);
            Assert.Equal(2, sv.GetListCount(1));
            Assert.Equal("租户", sv.GetPersonsByName("住户3").Single().REMARKS);
            // Deletes person 5, which leaves four.
            Assert.True(sv.Del(sv.GetPersonWhereMaxID()));
            Assert.Equal(4, sv.GetListCount());
        }

        [Fact]
        public void PersonCountByAreaCountsEachPersonOnce()
        {
            Clear("person equipment area");
            Db.ExecuteCommand("insert into area(AREA_ID,NAME) values('A0010102','东区')");
            EquipmentSv.ADD(new Equipment { EQUIP_NUMBER = "9701020201", AREA_ID = "A0010102" });
            // A second row for the same number with No5 1 and the same area means a plain join
            // would count each resident twice.
            EquipmentSv.ADD(new Equipment { EQUIP_NUMBER = "9701020201", AREA_ID = "A0010102", No5 = 1 });
            EquipmentSv.AddIS(1, 2, 301, 0);
            PersonSv sv = new PersonSv();
            foreach (string equipment in new[] { "9701020201", "9701020201", "9701020201", "9701020301", "9701020301" })
                sv.AddWithReturn(new Person { EQUIPMENT = equipment, NAME = "住户" });
            // The three residents of 9701020201 count as 3, not 6.
            Assert.Equal(3, sv.GetListCountWhereAreaName("东区"));
            // An empty area name counts the two residents of 9701020301, whose equipment has no
            // area.
            Assert.Equal(2, sv.GetListCountWhereAreaName(""));
        }

        [Fact]
        public void M11_EventRecordsAddSearchDelete()
        {
            Clear("record");
            RecordSv sv = new RecordSv();
            sv.Add(new Record { Event_Type = (int)RecordType.EventType.Card, Operate_Type = 1, Number = "0000000001", Comment = "挂失", AccountName = "admin", RecordTime = DateTime.Now, Validity = new DateTime(2075, 6, 30) });
            sv.Add(new Record { Event_Type = (int)RecordType.EventType.Staffmgt, AccountName = "admin", RecordTime = DateTime.Now });
            // Of the filters, "挂" matches the comment of the card record and the date range is
            // today only; the expected single row is the card record.
            DataTable found = sv.List(null, null, "%%", "%%", "%%", "____", "挂", -1, DateTime.Today, DateTime.Today);
            Record record = sv.GetRecordByDr(found.Rows.Cast<DataRow>().Single());
            Assert.Equal("0000000001", record.Number);
            Assert.Equal(new DateTime(2075, 6, 30), record.Validity);
            // The static List without filters returns both records.
            Assert.Equal(2, RecordSv.List().Rows.Count);
            sv.Del(record);
            // After the card record is deleted, the staff management record is the only one left.
            Assert.Equal((int)RecordType.EventType.Staffmgt, sv.GetRecordByDr(RecordSv.List().Rows.Cast<DataRow>().Single()).Event_Type);
        }

        [Fact]
        public void RecordTypeLabelsFollowTheLanguage()
        {
            RecordType type = new RecordType { Event_Type = (int)RecordType.EventType.Card, Operate_Type = 1 };
            // The constructor set language 1, so the labels start in Chinese.
            Assert.Equal("门禁卡 修改有效期", type.str_Event_Type + " " + type.str_Operate_Type);
            Lang.languageflag = 0;
            Assert.Equal("Access card Modify Valid until", type.str_Event_Type + " " + type.str_Operate_Type);
            RecordType unknown = new RecordType { Event_Type = 99 };
            // Event type 99 gives "Unknown", and its operate label is expected to be empty, since
            // the joined text is just "Unknown".
            Assert.Equal("Unknown", unknown.str_Event_Type + unknown.str_Operate_Type);
        }

        [Fact]
        public void M12_SmsSendState()
        {
            Clear("sendmessage_record");
            // Truncate reset the counter, so the two rows get IDs 1 and 2.
            Db.ExecuteCommand("insert into sendmessage_record(IS_SUCCESS) values(0),(0)");
            SendMessage_RecordSv sv = new SendMessage_RecordSv();
            Assert.Equal(2, sv.GetMaxID());
            // Sets only row 2 to sent; row 1 keeps 0.
            sv.SetSendState("2", 1);
            Assert.Equal("0,1", sv.GetState("1") + "," + sv.GetState("2"));
        }

        [Fact]
        public void M13_SystemParameters()
        {
            Clear("syspara");
            SysparaSv sv = new SysparaSv();
            Assert.True(sv.Add(new Syspara { Name = "ServerIP", Value = "127.0.0.1" }));
            // Mod finds the row by Name and replaces its Value.
            sv.Mod(new Syspara { Name = "ServerIP", Value = "127.0.0.2" });
            Assert.Equal("127.0.0.2", sv.GetItemByName("ServerIP").Value);
            Assert.True(sv.Del(sv.GetList().Single()));
            // Looking up a missing name returns null instead of throwing.
            Assert.Null(sv.GetItemByName("ServerIP"));
        }
    }
}
