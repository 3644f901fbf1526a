using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;


namespace Gallevio.Base.Web
{
    /// <summary>
    /// 类：WebServiceMOD
    /// 描述：WebService调用信息
    /// </summary>
    public class WebServiceMOD
    {
        /// <summary>
        /// WebService的URL地址（以 http:// 或者 https:// 开头）
        /// </summary>
        public string Url { get; set; }


        /// <summary>
        /// WebService的类名
        /// </summary>
        public string ClassName { get; set; }


        /// <summary>
        /// 要调用的方法名
        /// </summary>
        public string FuncName { get; set; }


        /// <summary>
        /// 是否重新编译代理类（不使用已缓存的程序集）
        /// </summary>
        public bool IsRecompile { get; set; }


        /// <summary>
        /// 方法参数，调用后引用或输出参数的值写回其中
        /// </summary>
        public IList<object> Parameters { get; private set; }


        /// <summary>
        /// https协议的客户端证书
        /// </summary>
        public X509CertificateCollection ClientCertificates { get; private set; }


        /// <summary>
        /// 安全验证的SOAP头，为null时不发送
        /// </summary>
        public SecuritySoapHeaderMOD SHeader { get; set; }


        /// <summary>
        /// A new model has empty parameter and certificate lists.
        /// </summary>
        public WebServiceMOD()
        {
            Parameters = new List<object>();
            ClientCertificates = new X509CertificateCollection();
        }
    }
}
