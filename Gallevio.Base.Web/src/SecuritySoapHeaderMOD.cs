namespace Gallevio.Base.Web
{
    /// <summary>
    /// 类：SecuritySoapHeaderMOD
    /// 描述：安全验证SOAP头的内容，调用时复制到WebService的SecuritySoapHeader中
    /// </summary>
    public class SecuritySoapHeaderMOD
    {
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }


        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }


        /// <summary>
        /// 附加数据
        /// </summary>
        public string Data { get; set; }
    }
}
