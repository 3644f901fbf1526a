/*
 * Holds one SMS request: the recipient numbers, the text and an optional send time. The
 * constructor creates an empty number list that callers add to, because the list's setter is
 * private.
 */
using System;
using System.Collections.Generic;
using System.Web;


namespace Gallevio.Base.Web.SMS
{
    public class MessageMOD
    {
        /// <summary>  
        /// 接受短信的手机号码  
        /// </summary>  
        public IList<string> MobilePhone { get; private set; }


        /// <summary>  
        /// 发送短信内容  
        /// </summary>  
        public string Msg { get; set; }


        /// <summary>  
        /// 发送时间  
        /// </summary>  
        public DateTime? SendTime { get; set; }


        public MessageMOD()
        {
            MobilePhone = new List<string>();
            Msg = string.Empty;
        }
    }
}
