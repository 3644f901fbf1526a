// Stand-in for RTXSAPILib, the COM library of the RTX server SDK (Tencent RTX instant messaging and
// sign-in server), for tests and runs where there is no COM and no RTX server. Only the members
// RTXHelper calls. The "server" is an XML file read on every call, so a test or a run writes the
// server it needs:
//   AppDomain.CurrentDomain.BaseDirectory + "RTX_" + ServerIP + "_" + ServerPort + ".xml"
//   <RTXServer Version="...">
//     <Enterprise EnterpriseNumber="" EnterpriseName="" EnterpriseShortName="" EnterprisePhone=""
//                 EnterpriseAddress="" EnterpriseEmail="" />
//     <Right Identity="" Name="" Tag="0" ExtensionInfo="" Description="" DefaultAllow="0" />
//     <User Uin="10001" UserName="" Password="" State="" FullName="" Sex="0" Mobile="" Email=""
//           Phone="" IsLocalType="0" Birthday="19850312" BloodType="0" Constellation="0" College=""
//           HomePage="" Fax="" Address="" PostCode="" Country="" Province="" City="" Street=""
//           Position="" UserLevel="0" ExValue1="" ExValue2="">
//       <Right Identity="" Allow="True" />   (overrides the right's DefaultAllow for this user)
//       <Dept Name="" Position="" />
//     </User>
//   </RTXServer>
// Missing attributes read as "" or 0. User names are matched without case. SendIM and SendNotify
// append one XML element per call to the file of the same name ending in ".sent".
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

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

    public interface RTXSAPIDeptManager
    {
    }

    /// <summary>
    /// RTXHelper keeps the department manager but calls none of its members.
    /// </summary>
    public class RTXSAPIDeptManagerClass : RTXSAPIDeptManager
    {
    }

    public class RTXSAPIRootObjClass : RTXSAPIRootObj
    {
        private readonly RTXSAPIUserManagerClass userManager;

        public RTXSAPIRootObjClass()
        {
            userManager = new RTXSAPIUserManagerClass(this);
        }

        public string ServerIP { get; set; }
        public short ServerPort { get; set; }
        public RTXSAPIUserManager UserManager { get { return userManager; } }
        public RTXSAPIDeptManager DeptManager { get { return new RTXSAPIDeptManagerClass(); } }

        /// <summary>
        /// The data file of the server set in ServerIP and ServerPort.
        /// </summary>
        internal string DataFile
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RTX_" + ServerIP + "_" + ServerPort + ".xml"); }
        }

        internal XElement Load()
        {
            return XDocument.Load(DataFile).Root;
        }

        internal static COMException NotFound(string what)
        {
            return new COMException("应用SDK:" + what + "不存在");
        }

        internal static string Text(XElement e, string name)
        {
            return (string)e.Attribute(name) ?? "";
        }

        internal XElement User(string UserName)
        {
            XElement user = Load().Elements("User").FirstOrDefault(u => string.Equals(Text(u, "UserName"), UserName, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                throw NotFound("用户");
            }
            return user;
        }

        private XElement Right(XElement server, string Identity)
        {
            XElement right = server.Elements("Right").FirstOrDefault(r => Text(r, "Identity") == Identity);
            if (right == null)
            {
                throw NotFound("权限");
            }
            return right;
        }

        private bool Allowed(XElement user, XElement right)
        {
            XElement own = user.Elements("Right").FirstOrDefault(r => Text(r, "Identity") == Text(right, "Identity"));
            return own != null ? (bool)own.Attribute("Allow") : (long?)right.Attribute("DefaultAllow") > 0;
        }

        private void Record(XElement sent)
        {
            File.AppendAllText(Path.ChangeExtension(DataFile, "sent"), sent.ToString(SaveOptions.DisableFormatting) + Environment.NewLine);
        }

        public string GetEnterpriseInfo()
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Load().Element("Enterprise").ToString(SaveOptions.DisableFormatting);
        }

        public string GetRightInfo(string Identity)
        {
            XElement right = Right(Load(), Identity);
            return new XElement("Right", new[] { "Identity", "Name", "Tag", "ExtensionInfo", "Description", "DefaultAllow" }
                .Select(n => new XElement(n, Text(right, n)))).ToString(SaveOptions.DisableFormatting);
        }

        public string GetUserRightList(string UserName)
        {
            XElement user = User(UserName);
            return new XElement("Rights", Load().Elements("Right").Select(r => new XElement("Right",
                new XAttribute("Identity", Text(r, "Identity")), new XAttribute("Allow", Allowed(user, r))))).ToString(SaveOptions.DisableFormatting);
        }

        public bool CheckRightAllow(string UserName, string Identity)
        {
            return Allowed(User(UserName), Right(Load(), Identity));
        }

        public string GetVersion()
        {
            return Text(Load(), "Version");
        }

        public int Login(string UserName, string Password)
        {
            return Text(User(UserName), "Password") == Password ? 0 : 1;
        }

        public string QueryUserState(string UserName)
        {
            return Text(User(UserName), "State");
        }

        public string QueryUsersByState(string Status)
        {
            return string.Concat(Load().Elements("User").Where(u => Text(u, "State") == Status).Select(u => Text(u, "UserName") + ";"));
        }

        public void SendIM(string Sender, string Pwd, string Receivers, string Message, string SessionId)
        {
            if (Login(Sender, Pwd) != 0)
            {
                throw new COMException("应用SDK:密码错误");
            }
            Record(new XElement("IM", new XAttribute("Sender", Sender), new XAttribute("Receivers", Receivers),
                new XAttribute("SessionId", SessionId), new XAttribute("Message", Message)));
        }

        public void SendNotify(string Receivers, string Title, int DelayTime, string Message)
        {
            Record(new XElement("Notify", new XAttribute("Receivers", Receivers), new XAttribute("Title", Title),
                new XAttribute("DelayTime", DelayTime), new XAttribute("Message", Message)));
        }
    }
}
