/*
 * Holds one user's profile: identity, contact, personal and address details, a level and two free
 * extension values. The constructor and every setter are internal, so code outside this assembly
 * can only receive and read instances, never create or change them. Code inside the assembly
 * creates an empty instance and fills it through the setters.
 */
using System;
using System.Data.OracleClient;
namespace Gallevio.Base.Util
{
    public class RTXUserMOD
    {
        /// <summary>
        /// Every field starts at its type's default until it is set: null for the strings, '\0' for
        /// the char fields, 0 for the numbers, false for the flag and null for the birthday.
        /// </summary>
        private string userName;
        private string name;
        /// <summary>
        /// Sex is kept as a single character; nothing here limits which characters are allowed.
        /// </summary>
        private char sex;
        private string mobile;
        private string email;
        private string phone;
        /// <summary>
        /// Set only from inside the assembly; a user whose flag was never set reads as false.
        /// </summary>
        private bool isLocalType;
        /// <summary>
        /// Nullable, so a user without a known birthday reads as null rather than a default date.
        /// </summary>
        private Nullable<DateTime> birthday;
        /// <summary>
        /// A single character, like Sex; if it was never set it reads as '\0'.
        /// </summary>
        private char bloodType;
        /// <summary>
        /// Stored as a short code; no range is checked here, and an unset value reads as 0.
        /// </summary>
        private short constellation;
        private string college;
        private string homePage;
        private string fax;
        private string address;
        private string postCode;
        private string country;
        private string province;
        private string city;
        private string street;
        private string position;
        /// <summary>
        /// No range is checked; an unset level reads as 0.
        /// </summary>
        private int userLevel;
        /// <summary>
        /// Two free-form text values whose meaning this class does not fix.
        /// </summary>
        private string exValue1;
        private string exValue2;

        /// <summary>
        /// Internal and without parameters: an instance starts with every field at its default.
        /// </summary>
        internal RTXUserMOD()
        { }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserName
        {
            get { return userName; }
            // The internal setters let code in this assembly fill an instance one property at a
            // time after construction; outside callers see read-only properties.
            internal set { userName = value; }
        }
        /// <summary>
        /// 用户名称
        /// </summary>
        public string Name
        {
            get { return name; }
            internal set { name = value; }
        }
        /// <summary>
        /// 性别
        /// </summary>
        public char Sex
        {
            get { return sex; }
            internal set { sex = value; }
        }
        /// <summary>
        ///手机号
        /// </summary>
        public string Mobile
        {
            get { return mobile; }
            internal set { mobile = value; }
        }
        /// <summary>
        ///电子邮箱
        /// </summary>
        public string Email
        {
            get { return email; }
            internal set { email = value; }
        }
        /// <summary>
        ///办公电话
        /// </summary>
        public string Phone
        {
            get { return phone; }
            internal set { phone = value; }
        }
        /// <summary>
        ///是否是域用户
        /// </summary>
        public bool IsLocalType
        {
            get { return isLocalType; }
            internal set { isLocalType = value; }
        }
        /// <summary>
        ///生日
        /// </summary>
        public Nullable<DateTime> Birthday
        {
            get { return birthday; }
            internal set { birthday = value; }
        }
        /// <summary>
        ///血型
        /// </summary>
        public char BloodType
        {
            get { return bloodType; }
            internal set { bloodType = value; }
        }
        /// <summary>
        ///星座
        /// </summary>
        public short Constellation
        {
            get { return constellation; }
            internal set { constellation = value; }
        }
        /// <summary>
        ///毕业院校
        /// </summary>
        public string College
        {
            get { return college; }
            internal set { college = value; }
        }
        /// <summary>
        ///个人主页
        /// </summary>		
        public string HomePage
        {
            get { return homePage; }
            internal set { homePage = value; }
        }
        /// <summary>
        ///传真
        /// </summary>
        public string Fax
        {
            get { return fax; }
            internal set { fax = value; }
        }
        /// <summary>
        ///地址
        /// </summary>
        public string Address
        {
            get { return address; }
            internal set { address = value; }
        }
        /// <summary>
        ///邮编
        /// </summary>
        public string PostCode
        {
            get { return postCode; }
            internal set { postCode = value; }
        }
        /// <summary>
        /// 国家
        /// </summary>
        public string Country
        {
            get { return country; }
            internal set { country = value; }
        }
        /// <summary>
        /// 省份
        /// </summary>
        public string Province
        {
            get { return province; }
            internal set { province = value; }
        }
        /// <summary>
        ///城市
        /// </summary>
        public string City
        {
            get { return city; }
            internal set { city = value; }
        }
        /// <summary>
        ///街道
        /// </summary>
        public string Street
        {
            get { return street; }
            internal set { street = value; }
        }
        /// <summary>
        ///职位
        /// </summary>
        public string Position
        {
            get { return position; }
            internal set { position = value; }
        }
        /// <summary>
        /// 等级
        /// </summary>
        public int UserLevel
        {
            get { return userLevel; }
            internal set { userLevel = value; }
        }
        /// <summary>
        ///自定义1
        /// </summary>
        public string ExValue1
        {
            get { return exValue1; }
            internal set { exValue1 = value; }
        }
        /// <summary>
        /// 自定义2
        /// </summary>
        public string ExValue2
        {
            get { return exValue2; }
            internal set { exValue2 = value; }
        }
    }
}
