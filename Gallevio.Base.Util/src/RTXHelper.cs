/*
 * Wraps an RTX server API COM root object and its user and department managers. All three are
 * fetched once in the constructor and reused by every call. Query methods pass a name or identity
 * to the server and either return its answer directly or parse the XML it returns into model
 * objects by fixed node positions. Sending methods first normalise the receiver list through
 * GetReceivers, which lowercases names, drops duplicates and unknown users, and makes one
 * existence query per new name. Uin-based methods first resolve the number to a user name and
 * treat the server's user-not-found COM error as false.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RTXSAPILib;
using System.Xml;
using System.Runtime.InteropServices;

namespace Gallevio.Base.Util
{
    /// <summary>
    /// RTX帮助类
    /// </summary>
    public class RTXHelper
    {
        /// <summary>
        /// Root COM object. The managers below come from it, and its ServerIP and ServerPort decide
        /// which server every call reaches.
        /// </summary>
        private RTXSAPIRootObj rootObj;
        private RTXSAPIUserManager userManagerObj;
        private RTXSAPIDeptManager deptManagerObj;

        /// <summary>
        /// RTXHelper构造包含默认的RTX服务器的IP地址和端口号
        /// </summary>
        /// <param name="ServerIP">RTX服务器IP</param>
        /// <param name="ServerPort">RTX服务器端口号</param>
        public RTXHelper(string ServerIP, int ServerPort)
        {
            rootObj = new RTXSAPIRootObjClass();
            userManagerObj = rootObj.UserManager;
            deptManagerObj = rootObj.DeptManager;
            rootObj.ServerIP = ServerIP;
            // The cast keeps only the low 16 bits, so a port above 32767 becomes negative; for
            // example, 40000 turns into -25536.
            rootObj.ServerPort = (short)ServerPort;
        }

        #region 权限
        /// <summary>
        /// 获取RTX企业信息
        /// </summary>
        /// <returns></returns>
        public RTXEnterpriseMOD GetEnterpriseModel()
        {
            XmlDocument xml = new XmlDocument();
            // The attributes are read from the document's second top-level node. If an attribute
            // is absent, its indexer gives null and reading Value throws NullReferenceException.
            xml.LoadXml(rootObj.GetEnterpriseInfo());
            return new RTXEnterpriseMOD()
            {
                EnterpriseNumber = xml.ChildNodes[1].Attributes["EnterpriseNumber"].Value,
                EnterpriseName = xml.ChildNodes[1].Attributes["EnterpriseName"].Value,
                EnterpriseShortName = xml.ChildNodes[1].Attributes["EnterpriseShortName"].Value,
                EnterprisePhone = xml.ChildNodes[1].Attributes["EnterprisePhone"].Value,
                EnterpriseAddress = xml.ChildNodes[1].Attributes["EnterpriseAddress"].Value,
                EnterpriseEmail = xml.ChildNodes[1].Attributes["EnterpriseEmail"].Value
            };
        }
        /// <summary>
        /// 获取RTX权限
        /// </summary>
        /// <returns></returns>
        public RTXPermissionMOD GetPermissionModel(string Identity)
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(rootObj.GetRightInfo(Identity));
            // Fields are read by position from the first six children of the first top-level node,
            // so the order here must match the server's XML. Tag and DefaultAllow must be integer
            // text, or Convert.ToInt64 throws.
            return new RTXPermissionMOD()
            {
                Identity = xml.ChildNodes[0].ChildNodes[0].InnerText,
                Name = xml.ChildNodes[0].ChildNodes[1].InnerText,
                Tag = Convert.ToInt64(xml.ChildNodes[0].ChildNodes[2].InnerText),
                ExtensionInfo = xml.ChildNodes[0].ChildNodes[3].InnerText,
                Description = xml.ChildNodes[0].ChildNodes[4].InnerText,
                DefaultAllow = Convert.ToInt64(xml.ChildNodes[0].ChildNodes[5].InnerText)
            };
        }
        /// <summary>
        /// 查询某个用户的所有权限列表
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public IList<RTXUserPermissionMOD> GetUserPermissionList(string UserName)
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(rootObj.GetUserRightList(UserName));
            IList<RTXUserPermissionMOD> list = new List<RTXUserPermissionMOD>();
            // Builds one RTXUserPermissionMOD per child of the first top-level node, in document
            // order. A node with no children gives an empty list, not null.
            for (int i = 0; i < xml.ChildNodes[0].ChildNodes.Count; i++)
            {
                RTXUserPermissionMOD userPermissionMOD = new RTXUserPermissionMOD();
                userPermissionMOD.Identity = xml.ChildNodes[0].ChildNodes[i].Attributes["Identity"].Value;
                // Convert.ToBoolean accepts only "True" or "False" text, in any case; any other
                // Allow value, such as "1", throws FormatException.
                userPermissionMOD.IsAllow = Convert.ToBoolean(xml.ChildNodes[0].ChildNodes[i].Attributes["Allow"].Value);
                list.Add(userPermissionMOD);
            }
            return list;
        }
        /// <summary>
        /// 判断指定用户是否有某功能的的权限
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="Identity"></param>
        /// <returns></returns>
        public bool HasPermission(string UserName, string Identity)
        {
            return rootObj.CheckRightAllow(UserName, Identity);
        }
        #endregion

        #region 其他

        public string GetVersion()
        {
            return rootObj.GetVersion();
        }
        #endregion

        #region 应用身份验证

        /// <summary>
        /// RTX应用身份验证
        /// </summary>
        /// <param name="UserName">登录账户名称</param>
        /// <param name="Password">登录账户密码</param>
        /// <returns></returns>
        public bool LoginAuthentication(string UserName, string Password)
        {
            //服务器对用户进行认证，成功返回0，验证失败需要区分具体的错误原因
            return rootObj.Login(UserName, Password) == 0;
        }
        /// <summary>
        /// RTX应用身份验证
        /// </summary>
        /// <param name="Uin">登录账户UIN</param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public bool LoginAuthentication(int Uin, string Password)
        {
            //验证账户是否存在
            string UserName = null;
            // The Uin is resolved to a name first, because the password check below works by user
            // name.
            try
            {
                UserName = GetUserNameByUin(Uin);
            }
            catch (COMException ce)
            {
                // Only a COM error with exactly this message means the user is missing and returns
                // false; every other exception propagates to the caller.
                if (ce.Message == "应用SDK:用户不存在")
                {
                    return false;
                }
                else
                {
                    throw ce;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            // UserName is always assigned by this point, since every catch path above either
            // returns or throws.
            return LoginAuthentication(UserName, Password);
        }

        #endregion

        #region 即时通信
        #region 用户状态
        /// <summary>
        /// 查询指定用户的状态：空闲、忙碌、电话、离开、离线
        /// <para></para>
        /// 若指定的用户不存在，则抛出异常
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public string GetUserStatus(string UserName)
        {
            return rootObj.QueryUserState(UserName);
        }
        /// <summary>
        /// 查询指定状态下的用户
        /// </summary>
        /// <param name="Status"></param>
        /// <returns></returns>
        public string[] GetUserNamesByStatus(string Status)
        {
            string userNames = rootObj.QueryUsersByState(Status);
            // The server returns names joined by ';'. Empty entries are dropped, so "a;b;" gives
            // ["a", "b"] and an empty reply gives an empty array.
            return userNames.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }
        #endregion

        #region 消息提示
        /// <summary>
        /// 发送用户即时通信消息
        /// </summary>
        /// <param name="SenderName"></param>
        /// <param name="SenderPwd"></param>
        /// <param name="Receivers"></param>
        /// <param name="Message"></param>
        /// <param name="SessionID"></param>
        public void SendIM(string SenderName, string SenderPwd, string Receivers, string Message, Guid SessionID)
        {
            //将发送人加入接收人
            Receivers = Receivers + ";" + SenderName;
            //然后判断用户是否正确，正确则去掉无效用户，然后将所有的用户名变为小写
            Receivers=GetReceivers(Receivers);
            // By this point Receivers is never null or empty, even when null was passed in,
            // because the sender was appended; it holds only existing users. The session id is the
            // hyphenated Guid text wrapped in braces, as in
            // {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}.
            string SID = "{" + SessionID.ToString() + "}";
            //为了不报错，如果是空，则定为1个空格
            if (string.IsNullOrEmpty(Message))
            {
                Message = " ";
            }
            //发送即时消息
            rootObj.SendIM(SenderName, SenderPwd, Receivers, Message, SID);
        }
        /// <summary>
        /// 发送通知提醒，Title和Message不能为空,DelayTime只取绝对值
        /// </summary>
        /// <param name="Receivers"></param>
        /// <param name="Title"></param>
        /// <param name="Message"></param>
        /// <param name="DelayTime"></param>
        public void SendNotify(string Receivers, string Title, string Message, int DelayTime)
        {
            // Title and Message are checked before any server call, so bad input costs no
            // existence queries.
            if (string.IsNullOrEmpty(Title))
            {
                throw new ArgumentException("消息提醒标题不能为空");
            }
            if (string.IsNullOrEmpty(Message))
            {
                throw new ArgumentException("消息提醒内容不能为空");
            }
            // A negative delay is made positive, so -30 and 30 behave the same.
            DelayTime = Math.Abs(DelayTime);

            // Unlike in SendIM, an empty Receivers string passes through GetReceivers unchanged
            // and reaches the server as it is.
            Receivers = GetReceivers(Receivers);
            rootObj.SendNotify(Receivers, Title, DelayTime, Message);
        }

        private string GetReceivers(string Receivers)
        {
            // Null is rejected, but an empty string returns early below without validation, so
            // only a non-empty list can throw for having no valid names.
            if (Receivers == null)
            {
                throw new ArgumentException("接收人不能为空");
            }
            //当收件人参数为空时不进行处理
            if (Receivers == String.Empty)
            {
                return String.Empty;
            }
            // Lowercasing happens before the duplicate check, so "Bob" and "bob" count as one
            // receiver.
            Receivers = Receivers.ToLower();
            string[] names = Receivers.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> receiverNames = new List<string>();
            for (int i = 0; i < names.Length; i++)
            {
                // Duplicates are filtered before the server query, so each accepted name is
                // queried once. A missing name that repeats is queried again, because it never
                // enters the list. For example, "Bob;alice;;bob" becomes "bob;alice;" when both
                // users exist.
                if (!receiverNames.Contains(names[i]))
                {
                    if (IsUserExist(names[i]))
                    {
                        receiverNames.Add(names[i]);
                    }
                }
            }
            // When none of the names exists on the server, the call fails rather than sending to
            // nobody.
            if (receiverNames.Count == 0)
            {
                throw new ArgumentException("没有合法的接收人");
            }
            StringBuilder sb = new StringBuilder(Receivers.Length);
            for (int i = 0; i < receiverNames.Count; i++)
            {
                // Each name gets a trailing ';', so the result always ends with one.
                sb.Append(receiverNames[i]).Append(";");
            }
            return sb.ToString();
        }
        #endregion
        #endregion

        #region 用户管理
        /// <summary>
        /// 判断指定的用户在RTX服务器上是否存在
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public bool IsUserExist(string UserName)
        {
            return userManagerObj.IsUserExist(UserName);
        }
        /// <summary>
        /// 判断指定的用户在RTX服务器上是否存在
        /// </summary>
        /// <param name="Uin"></param>
        /// <returns></returns>
        public bool IsUserExist(int Uin)
        {
            //验证账户是否存在
            string UserName = null;
            try
            {
                // Same pattern as LoginAuthentication(int): a Uin with no user returns false, and
                // other errors propagate.
                UserName = GetUserNameByUin(Uin);
            }
            catch (COMException ce)
            {
                if (ce.Message == "应用SDK:用户不存在")
                {
                    return false;
                }
                else
                {
                    throw ce;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            // A name found for the Uin is then checked again by name, which costs a second server
            // call.
            return IsUserExist(UserName);
        }
        /// <summary>
        /// 将指定的用户名转换为相应的数字Uin
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public int GetUinByUserName(string UserName)
        {
            return userManagerObj.UserNameToUin(UserName);
        }
        /// <summary>
        /// 将指定的Uin装换为相应的用户名
        /// </summary>
        /// <param name="Uin"></param>
        /// <returns></returns>
        public string GetUserNameByUin(int Uin)
        {
            return userManagerObj.UinToUserName(Uin);
        }
        /// <summary>
        /// 获取指定的用户模型
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public RTXUserMOD GetUserModel(string UserName)
        {
            string FullName; int Sex; string Mobile; string Email;
            string Phone; int IsLocalType;

            // Basic and detailed info come from two separate server calls. Both fill out
            // parameters, which are copied into one RTXUserMOD.
            userManagerObj.GetUserBasicInfo(UserName, out FullName, out Sex, out Mobile, out Email, out Phone, out IsLocalType);

            RTXUserMOD tempUserMOD = new RTXUserMOD();
            tempUserMOD.UserName = UserName;
            tempUserMOD.Name = FullName;
            // Sex 0 maps to 'M' and any other value to 'F'; IsLocalType is true only when the
            // server returns 0.
            tempUserMOD.Sex = Sex == 0 ? 'M' : 'F';
            tempUserMOD.Mobile = Mobile;
            tempUserMOD.Email = Email;
            tempUserMOD.Phone = Phone;
            tempUserMOD.IsLocalType = IsLocalType == 0;

            int Birthday; short BloodType; short Constellation;
            string College;
            string HomePage;
            string Fax;
            string Address;
            string PostCode;
            string Country;
            string Province;
            string City;
            string Street;
            string Position;
            int UserLevel;
            string ExValue1;
            string ExValue2;

            userManagerObj.GetUserDetailInfoEx(UserName, out Birthday, out BloodType, out Constellation,
                out College, out HomePage, out Fax, out Address, out PostCode, out Country,
                out Province, out City, out Street, out Position, out UserLevel, out ExValue1, out ExValue2);

            // Birthday is expected as a yyyymmdd number, and 0 leaves the property unset. For
            // example, 19900115 becomes "1990-01-15", which Convert.ToDateTime parses with the
            // current culture.
            if (Birthday!=0)
            {
                string birthdayText=Birthday.ToString();
                birthdayText = birthdayText.Substring(0, 4) + "-" + birthdayText.Substring(4, 2) + "-" + birthdayText.Substring(6);
                tempUserMOD.Birthday = Convert.ToDateTime(birthdayText); 
            }
            // Codes 0 to 5 map to the letters below; any other code leaves BloodType unset.
            switch (BloodType)
            {
                case 0: tempUserMOD.BloodType = 'A'; break;
                case 1: tempUserMOD.BloodType = 'B'; break;
                case 2: tempUserMOD.BloodType = 'O'; break;
                case 3: tempUserMOD.BloodType = 'C'; break;
                case 4: tempUserMOD.BloodType = 'X'; break;
                case 5: tempUserMOD.BloodType = 'N'; break;
            }
            tempUserMOD.Constellation = Constellation;
            tempUserMOD.College = College;
            tempUserMOD.HomePage = HomePage;
            tempUserMOD.Fax = Fax;
            tempUserMOD.Address = Address;
            tempUserMOD.PostCode = PostCode;
            tempUserMOD.Country = Country;
            tempUserMOD.Province = Province;
            tempUserMOD.City = City;
            tempUserMOD.Street = Street;
            tempUserMOD.Position = Position;
            tempUserMOD.UserLevel = UserLevel;
            tempUserMOD.ExValue1 = ExValue1;
            tempUserMOD.ExValue2 = ExValue2;
            return tempUserMOD;
        }

        /// <summary>
        /// 获取用户在部门中的职位
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="DeptName"></param>
        /// <returns></returns>
        public string GetExPosition(string UserName, string DeptName)
        {
            string pos;
            // The position comes back through an out parameter and is returned unchanged.
            userManagerObj.GetUserDeptExPosition(UserName, DeptName, out pos);
            return pos;
        }
        #endregion
    }
}
