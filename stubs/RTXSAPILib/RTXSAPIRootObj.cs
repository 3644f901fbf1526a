using System;

namespace RTXSAPILib
{
    public interface RTXSAPIRootObj
    {
        string ServerIP { get; set; }
        short ServerPort { get; set; }
        RTXSAPIUserManager UserManager { get; }
        RTXSAPIDeptManager DeptManager { get; }
        string GetEnterpriseInfo();
        string GetRightInfo(string Identity);
        string GetUserRightList(string UserName);
        bool CheckRightAllow(string UserName, string Identity);
        string GetVersion();
        int Login(string UserName, string Password);
        string QueryUserState(string UserName);
        string QueryUsersByState(string Status);
        void SendIM(string Sender, string Pwd, string Receivers, string Message, string SessionId);
        void SendNotify(string Receivers, string Title, int DelayTime, string Message);
    }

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

    public interface RTXSAPIDeptManager
    {
    }

    public class RTXSAPIRootObjClass : RTXSAPIRootObj
    {
        public string ServerIP { get; set; }
        public short ServerPort { get; set; }
        public RTXSAPIUserManager UserManager { get { throw new NotImplementedException(); } }
        public RTXSAPIDeptManager DeptManager { get { throw new NotImplementedException(); } }
        public string GetEnterpriseInfo() { throw new NotImplementedException(); }
        public string GetRightInfo(string Identity) { throw new NotImplementedException(); }
        public string GetUserRightList(string UserName) { throw new NotImplementedException(); }
        public bool CheckRightAllow(string UserName, string Identity) { throw new NotImplementedException(); }
        public string GetVersion() { throw new NotImplementedException(); }
        public int Login(string UserName, string Password) { throw new NotImplementedException(); }
        public string QueryUserState(string UserName) { throw new NotImplementedException(); }
        public string QueryUsersByState(string Status) { throw new NotImplementedException(); }
        public void SendIM(string Sender, string Pwd, string Receivers, string Message, string SessionId) { throw new NotImplementedException(); }
        public void SendNotify(string Receivers, string Title, int DelayTime, string Message) { throw new NotImplementedException(); }
    }
}
