namespace Gallevio.Base.Web.SMS
{
    /// <summary>
    /// 一个手机号的发送结果
    /// </summary>
    public class MessageResultMOD
    {
        /// <summary>
        /// 手机号码
        /// </summary>
        public string MobilePhone { get; set; }


        /// <summary>
        /// 网关是否接受了该号码的短信
        /// </summary>
        public bool IsSuccess { get; set; }


        /// <summary>
        /// 网关返回的信息
        /// </summary>
        public string Message { get; set; }
    }
}
