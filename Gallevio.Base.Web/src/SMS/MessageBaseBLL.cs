using System.Collections.Generic;


namespace Gallevio.Base.Web.SMS
{
    /// <summary>
    /// 短信发送的基类，每个短信网关一个子类
    /// </summary>
    public abstract class MessageBaseBLL
    {
        /// <summary>
        /// 发送短信，每个手机号返回一个结果
        /// </summary>
        public abstract IList<MessageResultMOD> Send(MessageMOD model);
    }
}
