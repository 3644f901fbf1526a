/*
 * Checks RTXHelper against an XML file it is expected to read, named after the host and port the
 * helper is built with. Each send is expected to append one XML element per line to a file beside
 * it with the extension sent. xUnit builds a new instance for every test, so the constructor
 * rewrites the data and removes earlier sends before each test. The enterprise, rights and users
 * written there are the only source of every expected value below.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Gallevio.Base.Util;
using Xunit;

namespace Gallevio.Base.Util.Tests
{
    public class RTXHelperTests
    {
        static readonly string Data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RTX_127.0.0.1_8009.xml");
        static readonly string Sent = Path.ChangeExtension(Data, "sent");
        readonly RTXHelper rtx = new RTXHelper("127.0.0.1", 8009);

        public RTXHelperTests()
        {
            // User 10001 overrides a right and has a department with a position. User 10002 denies
            // a right whose default allows it. User 10003 has no password and no other details.
            // The ampersand is escaped, so the department reads back as R&D.
            File.WriteAllText(Data, @"<RTXServer Version='2011.1'>
<Enterprise EnterpriseNumber='E01' EnterpriseName='Gallevio Ltd' EnterpriseShortName='GV' EnterprisePhone='010-1' EnterpriseAddress='Beijing' EnterpriseEmail='a@gv.cn'/>
<Right Identity='oa.read' Name='Read' Tag='7' ExtensionInfo='x' Description='read OA' DefaultAllow='1'/>
<Right Identity='oa.admin' Name='Admin' Tag='0' DefaultAllow='0'/>
<User Uin='10001' UserName='Alice' Password='pw1' State='Online' FullName='Alice Li' Sex='0' Mobile='139' Email='al@gv.cn' Phone='88' IsLocalType='0'
 Birthday='19850312' BloodType='2' Constellation='3' City='Beijing' Position='Dev' UserLevel='4' ExValue1='v1'>
 <Right Identity='oa.admin' Allow='True'/><Dept Name='R&amp;D' Position='Lead'/></User>
<User Uin='10002' UserName='bob' Password='pw2' State='Away' Sex='1' BloodType='5' IsLocalType='1'><Right Identity='oa.read' Allow='False'/></User>
<User Uin='10003' UserName='carol' State='Online'/>
</RTXServer>");
            File.Delete(Sent);
        }

        /// <summary>
        /// Only the final line is parsed, so a test sees just its own latest send.
        /// </summary>
        static XElement LastSent() { return XElement.Parse(File.ReadAllLines(Sent).Last()); }

        [Fact]
        public void EnterpriseAndVersion()
        {
            RTXEnterpriseMOD e = rtx.GetEnterpriseModel();
            Assert.Equal("E01|Gallevio Ltd|GV|010-1|Beijing|a@gv.cn", string.Join("|", e.EnterpriseNumber, e.EnterpriseName, e.EnterpriseShortName, e.EnterprisePhone, e.EnterpriseAddress, e.EnterpriseEmail));
            Assert.Equal("2011.1", rtx.GetVersion());
        }

        [Fact]
        public void Permissions()
        {
            RTXPermissionMOD p = rtx.GetPermissionModel("oa.read");
            Assert.Equal("oa.read|Read|7|x|read OA|1", string.Join("|", p.Identity, p.Name, p.Tag, p.ExtensionInfo, p.Description, p.DefaultAllow));
            // The lower-case name still finds user 10001, so lookups are expected to ignore case.
            // oa.read is allowed through its DefaultAllow of 1, and oa.admin through the user's
            // own Allow, which beats a DefaultAllow of 0. The rights come back in the order they
            // are declared.
            Assert.Equal(new[] { "oa.read:True", "oa.admin:True" }, rtx.GetUserPermissionList("alice").Select(r => r.Identity + ":" + r.IsAllow));
            Assert.True(rtx.HasPermission("Alice", "oa.admin"));
            // The user's Allow False overrides a DefaultAllow of 1.
            Assert.False(rtx.HasPermission("bob", "oa.read"));
        }

        [Theory]
        [InlineData("pw1", true)]
        [InlineData("pw2", false)]
        public void LoginByName(string pwd, bool ok)
        {
            Assert.Equal(ok, rtx.LoginAuthentication("Alice", pwd));
        }

        [Theory]
        [InlineData(10002, "pw2", true)]
        [InlineData(10002, "pw1", false)]
        [InlineData(99999, "pw2", false)]
        public void LoginByUin(int uin, string pwd, bool ok)
        {
            // An unknown Uin gives false rather than an exception, unlike an unknown name in
            // GetUserStatus.
            Assert.Equal(ok, rtx.LoginAuthentication(uin, pwd));
        }

        [Fact]
        public void UserStatus()
        {
            Assert.Equal("Away", rtx.GetUserStatus("bob"));
            Assert.Throws<COMException>(() => rtx.GetUserStatus("ghost"));
            Assert.Equal(new[] { "Alice", "carol" }, rtx.GetUserNamesByStatus("Online"));
            Assert.Empty(rtx.GetUserNamesByStatus("Busy"));
        }

        [Fact]
        public void SendIM()
        {
            Guid sid = Guid.NewGuid();
            // The unknown name is dropped and the two spellings of one user collapse to a single
            // entry in stored case. The sender is appended last and every name ends with a
            // semicolon. The empty message is recorded as a single space and the session id
            // appears in braces.
            rtx.SendIM("Alice", "pw1", "Bob;ghost;BOB;carol", "", sid);
            XElement m = LastSent();
            Assert.Equal("IM|Alice|bob;carol;alice;|{" + sid + "}| ", string.Join("|", m.Name, (string)m.Attribute("Sender"), (string)m.Attribute("Receivers"), (string)m.Attribute("SessionId"), (string)m.Attribute("Message")));
        }

        [Fact]
        public void SendNotify()
        {
            // The negative delay is expected as 30, and only the known receiver is kept.
            rtx.SendNotify("ghost;CAROL", "Hi", "Meeting", -30);
            XElement m = LastSent();
            Assert.Equal("Notify|carol;|Hi|30|Meeting", string.Join("|", m.Name, (string)m.Attribute("Receivers"), (string)m.Attribute("Title"), (string)m.Attribute("DelayTime"), (string)m.Attribute("Message")));
        }

        [Theory]
        [InlineData("bob", "", "m")]
        [InlineData("bob", "t", "")]
        [InlineData("ghost;nobody", "t", "m")]
        public void SendNotifyRefused(string receivers, string title, string message)
        {
            Assert.Throws<ArgumentException>(() => rtx.SendNotify(receivers, title, message, 1));
            // Refusal comes before anything is written, so the sent file is not even created.
            Assert.False(File.Exists(Sent));
        }

        [Fact]
        public void Users()
        {
            Assert.True(rtx.IsUserExist("ALICE"));
            Assert.False(rtx.IsUserExist("ghost"));
            Assert.True(rtx.IsUserExist(10003));
            Assert.False(rtx.IsUserExist(99999));
            Assert.Equal(10002, rtx.GetUinByUserName("bob"));
            Assert.Equal("carol", rtx.GetUserNameByUin(10003));
        }

        [Theory]
        [InlineData("Alice", "Alice Li|Dev|4", 'M', 'O', "1985-03-12", true)]
        [InlineData("bob", "||0", 'F', 'N', null, false)]
        public void UserModel(string name, string details, char sex, char blood, string birthday, bool local)
        {
            RTXUserMOD u = rtx.GetUserModel(name);
            // For 10001, Sex 0 gives M, BloodType 2 gives O, the yyyyMMdd birthday gives a date
            // and IsLocalType 0 gives true. For 10002, Sex 1 gives F, BloodType 5 gives N, the
            // missing birthday gives null and IsLocalType 1 gives false. Its missing name,
            // position and level join as empty, empty and 0.
            Assert.Equal(new object[] { name, details, sex, blood, birthday == null ? (DateTime?)null : DateTime.Parse(birthday), local },
                new object[] { u.UserName, u.Name + "|" + u.Position + "|" + u.UserLevel, u.Sex, u.BloodType, u.Birthday, u.IsLocalType });
        }

        [Fact]
        public void ExPosition()
        {
            Assert.Equal("Lead", rtx.GetExPosition("alice", "R&D"));
            // A user without that department gives an empty string, not null.
            Assert.Equal("", rtx.GetExPosition("bob", "R&D"));
        }
    }
}
