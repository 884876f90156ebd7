/*
 * Holds one staff member's data in private fields behind public properties that read and write
 * them unchanged. Nullable fields can hold no value, and the rest start at 0 or null.
 */
using System;

namespace ManagerCenter.Cls
{
    /// <summary>
    /// 工作人员
    /// </summary>
    public class Manager
    {
        /// <summary>
        /// 工作人员ID
        /// </summary>
        private int manager_id;

        /// <summary>
        /// Plain int that starts at 0; nothing here makes it unique.
        /// </summary>
        public int MANAGER_ID
        {
            get { return manager_id; }
            set { manager_id = value; }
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
        /// 性别
        /// </summary>
        private string sex;

        public string SEX
        {
            get { return sex; }
            set { sex = value; }
        }

        /// <summary>
        /// 账户
        /// </summary>
        private string account_name;

        /// <summary>
        /// Stored as given; no trimming or case change is applied.
        /// </summary>
        public string ACCOUNT_NAME
        {
            get { return account_name; }
            set { account_name = value; }
        }

        /// <summary>
        /// 出生日期
        /// </summary>
        private DateTime? birth_date;

        /// <summary>
        /// Nullable, so a missing birth date stays null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? BIRTH_DATE
        {
            get { return birth_date; }
            set { birth_date = value; }
        }

        /// <summary>
        /// 证件号
        /// </summary>
        private string certificate;

        /// <summary>
        /// Stored as a string, so leading zeros and letters are kept.
        /// </summary>
        public string CERTIFICATE
        {
            get { return certificate; }
            set { certificate = value; }
        }

        /// <summary>
        /// 部门
        /// </summary>
        private int? department;

        /// <summary>
        /// Nullable int kept in a field separate from departmentID below; nothing here keeps the
        /// two in step.
        /// </summary>
        public int? DEPARTMENT
        {
            get { return department; }
            set { department = value; }
        }

        /// <summary>
        /// 职位
        /// </summary>
        private string position;

        public string POSITION
        {
            get { return position; }
            set { position = value; }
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
        /// 照片
        /// </summary>
        private byte[] picture;

        /// <summary>
        /// Returns and stores the same array reference, so changes any holder makes to the array
        /// show up here.
        /// </summary>
        public byte[] PICTURE
        {
            get { return picture; }
            set { picture = value; }
        }

        /// <summary>
        /// 部门名称
        /// </summary>
        private string departmentname;

        /// <summary>
        /// Only a name string; it is not derived from DEPARTMENT or departmentID.
        /// </summary>
        public string departmentName
        {
            get { return departmentname; }
            set { departmentname = value; }
        }

        /// <summary>
        /// 部门ID
        /// </summary>
        private int? departmentid;

        /// <summary>
        /// Nullable like DEPARTMENT but a separate field, so setting one leaves the other
        /// unchanged.
        /// </summary>
        public int? departmentID
        {
            get { return departmentid; }
            set { departmentid = value; }
        }
    }
}
