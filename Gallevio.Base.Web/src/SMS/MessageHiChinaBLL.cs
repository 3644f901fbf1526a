/*
 * Sends one text to a list of phone numbers through a SOAP gateway. Send builds a WebServiceMOD
 * with the address and account taken from appSettings, runs it with WebServiceHelper.Excute and
 * turns each returned item into a MessageResultMOD. The returned items are read by property name
 * because their type is not known at compile time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;


namespace Gallevio.Base.Web.SMS
{
    /// <summary>
    /// 通过中国万网（HiChina）短信网关发送短信
    /// 网关的地址、账号和密码取自配置文件的appSettings：
    ///       HiChinaSMSUrl、HiChinaSMSAccount、HiChinaSMSPassword
    /// </summary>
    public class MessageHiChinaBLL : MessageBaseBLL
    {
        /// <summary>
        /// 网关的WebService类名
        /// </summary>
        private const string ClassName = "SmsGateway";


        /// <summary>
        /// 网关的发送方法：SendMessage(string[] mobiles, string msg, DateTime sendTime)，
        /// 账号和密码放在SecuritySoapHeader中，每个号码返回一个SmsResult（Mobile、Accepted、Message）
        /// </summary>
        private const string FuncName = "SendMessage";


        public override IList<MessageResultMOD> Send(MessageMOD model)
        {
            WebServiceMOD ws = new WebServiceMOD();
            ws.Url = ConfigurationManager.AppSettings["HiChinaSMSUrl"];
            ws.ClassName = ClassName;
            ws.FuncName = FuncName;
            ws.SHeader = new SecuritySoapHeaderMOD();
            ws.SHeader.UserName = ConfigurationManager.AppSettings["HiChinaSMSAccount"];
            ws.SHeader.Password = ConfigurationManager.AppSettings["HiChinaSMSPassword"];
            // Parameters are positional, so numbers, text and time must be added in the order of
            // the gateway method's signature.
            ws.Parameters.Add(model.MobilePhone.ToArray());
            ws.Parameters.Add(model.Msg);
            // 没有指定发送时间则立即发送
            ws.Parameters.Add(model.SendTime ?? DateTime.Now);


            IList<MessageResultMOD> results = new List<MessageResultMOD>();
            // 返回值是代理程序集中的SmsResult数组，按属性名读取
            foreach (object item in (IEnumerable)WebServiceHelper.Excute(ws))
            {
                Type t = item.GetType();
                MessageResultMOD result = new MessageResultMOD();
                // The casts expect Mobile and Message to be strings and Accepted to be a bool.
                result.MobilePhone = (string)t.GetProperty("Mobile").GetValue(item, null);
                result.IsSuccess = (bool)t.GetProperty("Accepted").GetValue(item, null);
                result.Message = (string)t.GetProperty("Message").GetValue(item, null);
                results.Add(result);
            }
            return results;
        }
    }
}
