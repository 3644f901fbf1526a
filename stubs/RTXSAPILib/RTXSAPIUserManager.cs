// Stand-in for the user manager of RTXSAPILib, the COM library of the RTX server SDK, for tests and
// runs without COM or an RTX server. Answers from the <User> elements of the server's XML data file
// (see RTXSAPIRootObj.cs); an unknown user fails with COMException "应用SDK:用户不存在".
using System.Linq;
using System.Xml.Linq;

namespace RTXSAPILib
{
    public interface RTXSAPIUserManager
    {
        bool IsUserExist(string UserName);
        int UserNameToUin(string UserName);
        string UinToUserName(int Uin);
        void GetUserBasicInfo(string UserName, out string FullName, out int Sex, out string Mobile, out string Email, out string Phone, out int IsLocalType);
        void GetUserDetailInfoEx(string UserName, out int Birthday, out short BloodType, out short Constellation,
            out string College, out string HomePage, out string Fax, out string Address, out string PostCode, out string Country,
            out string Province, out string City, out string Street, out string Position, out int UserLevel, out string ExValue1, out string ExValue2);
        void GetUserDeptExPosition(string UserName, string DeptName, out string Position);
    }

    public class RTXSAPIUserManagerClass : RTXSAPIUserManager
    {
        private readonly RTXSAPIRootObjClass root;

        internal RTXSAPIUserManagerClass(RTXSAPIRootObjClass root)
        {
            this.root = root;
        }

        private static string S(XElement e, string name)
        {
            return RTXSAPIRootObjClass.Text(e, name);
        }

        private static int N(XElement e, string name)
        {
            return (int?)e.Attribute(name) ?? 0;
        }

        public bool IsUserExist(string UserName)
        {
            try
            {
                root.User(UserName);
                return true;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                return false;
            }
        }

        public int UserNameToUin(string UserName)
        {
            return N(root.User(UserName), "Uin");
        }

        public string UinToUserName(int Uin)
        {
            XElement user = root.Load().Elements("User").FirstOrDefault(u => N(u, "Uin") == Uin);
            if (user == null)
            {
                throw RTXSAPIRootObjClass.NotFound("用户");
            }
            return S(user, "UserName");
        }

        public void GetUserBasicInfo(string UserName, out string FullName, out int Sex, out string Mobile, out string Email, out string Phone, out int IsLocalType)
        {
            XElement u = root.User(UserName);
            FullName = S(u, "FullName"); Sex = N(u, "Sex"); Mobile = S(u, "Mobile");
            Email = S(u, "Email"); Phone = S(u, "Phone"); IsLocalType = N(u, "IsLocalType");
        }

        public void GetUserDetailInfoEx(string UserName, out int Birthday, out short BloodType, out short Constellation,
            out string College, out string HomePage, out string Fax, out string Address, out string PostCode, out string Country,
            out string Province, out string City, out string Street, out string Position, out int UserLevel, out string ExValue1, out string ExValue2)
        {
            XElement u = root.User(UserName);
            Birthday = N(u, "Birthday"); BloodType = (short)N(u, "BloodType"); Constellation = (short)N(u, "Constellation");
            College = S(u, "College"); HomePage = S(u, "HomePage"); Fax = S(u, "Fax"); Address = S(u, "Address");
            PostCode = S(u, "PostCode"); Country = S(u, "Country"); Province = S(u, "Province"); City = S(u, "City");
            Street = S(u, "Street"); Position = S(u, "Position"); UserLevel = N(u, "UserLevel");
            ExValue1 = S(u, "ExValue1"); ExValue2 = S(u, "ExValue2");
        }

        /// <summary>
        /// The user's position in that department; "" when the user is not in it.
        /// </summary>
        public void GetUserDeptExPosition(string UserName, string DeptName, out string Position)
        {
            XElement dept = root.User(UserName).Elements("Dept").FirstOrDefault(d => S(d, "Name") == DeptName);
            Position = dept == null ? "" : S(dept, "Position");
        }
    }
}
