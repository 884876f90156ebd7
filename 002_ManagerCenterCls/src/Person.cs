/*
 * Holds one resident's data in private fields behind public properties that read and write them
 * unchanged, with no validation. Nullable fields can hold no value, and the rest start at 0 or
 * null.
 */
using System;

namespace ManagerCenter.Cls
{
    /// <summary>
    /// 人员
    /// </summary>
    public class Person
    {
        /// <summary>
        /// 编号
        /// </summary>
        private int id;

        /// <summary>
        /// Plain int that starts at 0; nothing here makes it unique or ties it to PersonedId.
        /// </summary>
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// 装置号
        /// </summary>
        private string equipment;

        /// <summary>
        /// Stored as a string, so leading zeros in the device number are kept.
        /// </summary>
        public string EQUIPMENT
        {
            get { return equipment; }
            set { equipment = value; }
        }

        /// <summary>
        /// 姓名
        /// </summary>
        private string name;

        public string NAME
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// 类型：1为业主，2为租户
        /// </summary>
        private int type;

        /// <summary>
        /// No check limits the value to the two listed codes; a new Person holds 0, which is
        /// neither.
        /// </summary>
        public int Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// 性别
        /// </summary>
        private string sex;

        public string SEX
        {
            get { return sex; }
            set { sex = value; }
        }

        /// <summary>
        /// 出生日期
        /// </summary>
        private DateTime? birth_date;

        /// <summary>
        /// Nullable, so an unknown birth date stays null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? BIRTH_DATE
        {
            get { return birth_date; }
            set { birth_date = value; }
        }

        /// <summary>
        /// 地址
        /// </summary>
        private string address;

        public string ADDRESS
        {
            get { return address; }
            set { address = value; }
        }

        /// <summary>
        /// 电话
        /// </summary>
        private string telephone;

        public string TELEPHONE
        {
            get { return telephone; }
            set { telephone = value; }
        }

        /// <summary>
        /// 手机
        /// </summary>
        private string mobiphone;

        public string MOBIPHONE
        {
            get { return mobiphone; }
            set { mobiphone = value; }
        }

        /// <summary>
        /// 证件号
        /// </summary>
        private string certificate_num;

        /// <summary>
        /// Stored as a string, so leading zeros and letters are kept; CredentialTypeCode below is a
        /// separate field.
        /// </summary>
        public string CERTIFICATE_NUM
        {
            get { return certificate_num; }
            set { certificate_num = value; }
        }

        /// <summary>
        /// 工作单位
        /// </summary>
        private string work_addr;

        public string WORK_ADDR
        {
            get { return work_addr; }
            set { work_addr = value; }
        }

        /// <summary>
        /// 关系
        /// </summary>
        private string relationship;

        /// <summary>
        /// Free text; no list of allowed relationships is enforced here.
        /// </summary>
        public string RELATIONSHIP
        {
            get { return relationship; }
            set { relationship = value; }
        }

        /// <summary>
        /// 入住日期
        /// </summary>
        private DateTime? occupancy_date;

        /// <summary>
        /// Nullable like BIRTH_DATE; nothing here checks it against the birth date.
        /// </summary>
        public DateTime? OCCUPANCY_DATE
        {
            get { return occupancy_date; }
            set { occupancy_date = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string remarks;

        /// <summary>
        /// Free text with no length limit in this class.
        /// </summary>
        public string REMARKS
        {
            get { return remarks; }
            set { remarks = value; }
        }

        /// <summary>
        /// 照片
        /// </summary>
        private byte[] picture;

        /// <summary>
        /// Returns and stores the same array reference, so changes made through any holder show up
        /// here.
        /// </summary>
        public byte[] PICTURE
        {
            get { return picture; }
            set { picture = value; }
        }

        /// <summary>
        /// 房号
        /// </summary>
        private string roomed;

        /// <summary>
        /// Free string; it is not derived from EQUIPMENT.
        /// </summary>
        public string Roomed
        {
            get { return roomed; }
            set { roomed = value; }
        }

        /// <summary>
        /// 人员编号
        /// </summary>
        private int? personedid;

        /// <summary>
        /// Nullable and separate from ID; nothing here keeps the two in step.
        /// </summary>
        public int? PersonedId
        {
            get { return personedid; }
            set { personedid = value; }
        }

        /// <summary>
        /// 证件类型
        /// </summary>
        private int? credentialtypecode;

        /// <summary>
        /// Nullable code whose values are not defined in this class; null means none was set.
        /// </summary>
        public int? CredentialTypeCode
        {
            get { return credentialtypecode; }
            set { credentialtypecode = value; }
        }

        /// <summary>
        /// 来源类型
        /// </summary>
        private int? sourcetypecode;

        /// <summary>
        /// Same form as CredentialTypeCode: nullable and unchecked.
        /// </summary>
        public int? SourceTypeCode
        {
            get { return sourcetypecode; }
            set { sourcetypecode = value; }
        }

        /// <summary>
        /// 出入类型
        /// </summary>
        private int? entrancetypecode;

        /// <summary>
        /// Also a nullable, unchecked code that stays null until assigned.
        /// </summary>
        public int? EntranceTypeCode
        {
            get { return entrancetypecode; }
            set { entrancetypecode = value; }
        }
    }
}
