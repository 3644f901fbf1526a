/*
 * Calls a SOAP web-service method chosen at runtime by URL, class name and method name. Excute
 * checks and normalises the URL, adds "?wsdl" and asks GetAssembly for a proxy assembly.
 * GetAssembly downloads the WSDL, generates C# proxy code and compiles it in memory, and caches
 * the result per URL in HistoryData unless IsRecompile is set. Excute then creates the named proxy
 * class by reflection, sets an optional security header and client certificates, invokes the
 * method and copies ref/out values back into model.Parameters.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services;
using System.Web.Services.Description;
using System.Xml.Serialization;


namespace Gallevio.Base.Web
{
    /// <summary>
    /// 类：WebServiceHelper
    /// 描述：WebService辅助类
    /// 功能：
    ///       1.通过WebService的URL地址获取到其相应的方法
    ///       2.调用WebService中的方法
    /// </summary>
    public class WebServiceHelper
    {
        /// <summary>
        /// 函数：GetAssembly
        /// 作用：通过URL取得程序集
        /// </summary>
        /// <param name="model">WebService调用信息</param>
        /// <param name="req">获取WSDL的请求</param>
        /// <returns></returns>
        private static Assembly GetAssembly(WebServiceMOD model, HttpWebRequest req)
        {
            Assembly asm = null;
            #region 取得程序集（优化，如果以前已经取过，则直接从内存中取）
            // With IsRecompile set, the cache is skipped and a freshly compiled assembly
            // overwrites this URL's entry. Nothing in this class removes entries, so a key found
            // by Contains is still there for the indexer read.
            if (!model.IsRecompile)
            {
                if (HistoryData.Keys.Contains(model.Url))
                {
                    asm = HistoryData[model.Url];
                }
            }
            if (asm == null)
            {
                // 验证对象是否定义过
                // TryAdd keeps the first lock object when two calls add one at the same time.
                Locker.TryAdd(model.Url, new object());


                ServiceDescription sd;
                // The WSDL request is sent only on a cache miss. On a cache hit, the request that
                // Excute built is never issued.
                using (Stream stream = req.GetResponse().GetResponseStream())
                {
                    // 获取WSDL
                    sd = ServiceDescription.Read(stream);
                }


                ServiceDescriptionImporter sdi = new ServiceDescriptionImporter();
                // 协议
                sdi.ProtocolName = "Soap";
                // 客户端
                sdi.Style = ServiceDescriptionImportStyle.Client;
                // GenerateNewAsync adds event-based XxxAsync methods alongside the synchronous
                // ones, so the proxy holds more method names than the WSDL operations.
                sdi.CodeGenerationOptions = CodeGenerationOptions.GenerateProperties | CodeGenerationOptions.GenerateNewAsync;
                sdi.AddServiceDescription(sd, null, null);


                // The generated proxy types go into this namespace. Excute looks types up as
                // "GallevioWebservice." + ClassName, so both names must stay in step.
                CodeNamespace cn = new CodeNamespace();
                cn.Name = "GallevioWebservice";


                CodeCompileUnit ccu = new CodeCompileUnit();
                ccu.Namespaces.Add(cn);


                // 产生代理代码
                ServiceDescriptionImportWarnings sdiWarning = sdi.Import(cn, ccu);


                // 产生C#的代码提供者
                CodeDomProvider icc = CodeDomProvider.CreateProvider("CSharp");


                // 设置编译参数
                CompilerParameters cplist = new CompilerParameters();
                cplist.GenerateExecutable = false;
                // The assembly is built in memory with no output file. The references give the
                // generated code the SOAP client and XML serialization types it uses.
                cplist.GenerateInMemory = true;
                cplist.ReferencedAssemblies.Add("System.dll");
                cplist.ReferencedAssemblies.Add("System.Xml.dll");
                cplist.ReferencedAssemblies.Add("System.Web.Services.dll");
                cplist.ReferencedAssemblies.Add("System.Data.dll");


                // 编译代理类
                CompilerResults cr = icc.CompileAssemblyFromDom(cplist, ccu);
                // All compiler error texts are joined, each followed by "\n", into one exception
                // message. Nothing is cached on failure, so the next call downloads and compiles
                // again.
                if (cr.Errors.HasErrors)
                {
                    string errStr = "";
                    for (int i = 0; i < cr.Errors.Count; i++)
                    {
                        errStr += cr.Errors[i].ErrorText + "\n";
                    }
                    throw new Exception("编译出错：" + errStr);
                }


                // If two calls for one URL both miss the cache, each compiles its own assembly.
                // The lock serialises their writes, the last one written stays in HistoryData, and
                // each call still uses the assembly it built.
                asm = cr.CompiledAssembly;


                //添加到历史记录中
                lock (Locker[model.Url])
                {
                    HistoryData[model.Url] = asm;
                }
            }
            #endregion
            return asm;
        }


        /// <summary>
        /// 函数：Excute
        /// 作用：执行方法
        /// 返回：方法返回值，引用或输出参数的值将通过数组参数传出
        /// </summary>
        public static object Excute(WebServiceMOD model)
        {
            // The checks run before trimming, so a value of only spaces passes here. It fails
            // later: the URL fails the prefix check, and a blank class or method name fails its
            // lookup.
            if (string.IsNullOrEmpty(model.Url)) throw new ArgumentNullException("WebService的URL地址不能为空！");
            if (string.IsNullOrEmpty(model.ClassName)) throw new ArgumentNullException("类名不能为空！");
            if (string.IsNullOrEmpty(model.FuncName)) throw new ArgumentNullException("方法名不能为空！");


            // The URL keeps its case: paths and queries may be case-sensitive on the server.
            model.Url = model.Url.Trim();
            model.ClassName = model.ClassName.Trim();
            model.FuncName = model.FuncName.Trim();


            #region 验证URL地址是否合法
            //URL可以带http://或者https://
            bool isHttp = false;
            if (model.Url.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                isHttp = true;
            }
            else if (model.Url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                isHttp = false;
            }
            else
            {
                throw new ArgumentException("WebService的URL地址必须以 http:// 或者 https:// 开头！");
            }


            if (!model.Url.EndsWith("?wsdl", StringComparison.OrdinalIgnoreCase))
            {
                //如果结尾没有?wsdl，则加上?wsdl
                model.Url = model.Url + "?wsdl";
            }
            #endregion


            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(model.Url);


            #region 配置
            // For https, the WSDL download itself carries the model's certificates.
            if (!isHttp)
            {
                //如果是https协议
                req.ClientCertificates = new X509CertificateCollection(model.ClientCertificates);
            }
            #endregion


            //获取程序集
            Assembly asm = GetAssembly(model, req);


            // 利用反射执行Web Service的方法
            // 取得指定Web Service的类的类型
            Type t = asm.GetType("GallevioWebservice." + model.ClassName);
            // Assembly.GetType returns null instead of throwing for an unknown name, and the name
            // is case-sensitive.
            if (t == null) throw new ArgumentException("类名不存在！");


            // A new proxy instance is created for every call.
            object obj = Activator.CreateInstance(t);


            // 取得特定的调用方法的信息对象 
            MethodInfo mInfo = t.GetMethod(model.FuncName);
            // GetMethod matches public methods by name only. An overloaded name throws
            // AmbiguousMatchException instead of returning null.
            if (mInfo == null) throw new ArgumentException("方法名不存在！");


            #region 安全WebService处理
            // SHeader is used only when the proxy has a SecuritySoapHeaderValue property and the
            // assembly has a GallevioWebservice.SecuritySoapHeader type. Otherwise it is ignored
            // without error. UserName, Password and Data must all exist on that type, or
            // GetProperty returns null and SetValue throws.
            if (model.SHeader != null)
            {
                //如果后台参数有安全验证
                PropertyInfo sHeaderInfo = t.GetProperty("SecuritySoapHeaderValue");
                if (sHeaderInfo != null)
                {
                    Type headerType = asm.GetType("GallevioWebservice.SecuritySoapHeader");
                    if (headerType != null)
                    {
                        object header = Activator.CreateInstance(headerType);
                        PropertyInfo headerProperty = headerType.GetProperty("UserName");
                        headerProperty.SetValue(header, model.SHeader.UserName, null);
                        headerProperty = headerType.GetProperty("Password");
                        headerProperty.SetValue(header, model.SHeader.Password, null);
                        headerProperty = headerType.GetProperty("Data");
                        headerProperty.SetValue(header, model.SHeader.Data, null);
                        sHeaderInfo.SetValue(obj, header, null);
                    }
                }
            }
            #endregion


            #region 添加https协议客户端证书
            // These certificates go on the proxy's own ClientCertificates, which the SOAP call
            // uses. On a cache hit this is the only place they are attached.
            if (!isHttp)
            {
                PropertyInfo propinfo = t.GetProperty("ClientCertificates");
                X509CertificateCollection items = propinfo.GetGetMethod().Invoke(obj, null) as X509CertificateCollection;
                for (int i = 0; i < model.ClientCertificates.Count; i++)
                {
                    items.Add(model.ClientCertificates[i]);
                }
            }
            #endregion


            // Invoke writes ref and out results back into the array it is given. Those values are
            // then copied back into model.Parameters by index. The argument count and types must
            // match the proxy method, and an exception from the service call arrives wrapped in a
            // TargetInvocationException.
            object[] InvokeParameter = model.Parameters.ToArray();
            //调用方法，获取返回值
            object FuncResult = mInfo.Invoke(obj, InvokeParameter);
            #region 输出参数及Ref参数
            for (int i = 0; i < InvokeParameter.Length; i++)
            {
                model.Parameters[i] = InvokeParameter[i];
            }
            #endregion
            return FuncResult;
        }


        /// <summary>
        /// 函数：Excute
        /// 作用：执行方法
        /// 返回：方法返回值
        /// </summary>
        public static object Excute(string Url, string ClassName, string FuncName, params object[] Parameters)
        {
            //传null后的类型转换是必须的，否则找不到对应的方法
            return Excute(Url, ClassName, FuncName, (X509Certificate)null, Parameters);
        }


        /// <summary>  
        /// 函数：Excute  
        /// 作用：执行方法  
        /// 返回：方法返回值  
        /// </summary>  
        public static object Excute(string Url, string ClassName, string FuncName, X509Certificate Certificate, params object[] Parameters)
        {
            // Each params value becomes one entry in model.Parameters, in order. A null
            // Certificate adds nothing, and only the URL prefix decides between http and https
            // handling.
            WebServiceMOD model = new WebServiceMOD();
            model.Url = Url;
            model.ClassName = ClassName;
            model.FuncName = FuncName;
            for (int i = 0; i < Parameters.Length; i++)
            {
                model.Parameters.Add(Parameters[i]);
            }
            if (Certificate != null)
            {
                model.ClientCertificates.Add(Certificate);
            }
            return Excute(model);
        }


        /// <summary>  
        /// 函数：GetCertificate
        /// 作用：取得客户端证书 
        /// </summary>  
        public static X509Certificate GetCertificate(string Keyword, StoreLocation Location)
        {
            // X509Store(StoreLocation) opens the personal ("My") store at that location. The
            // method returns the first certificate whose Subject contains Keyword as a
            // case-sensitive ordinal substring, so Keyword "Client" matches "CN=Client", and
            // returns null when none match.
            X509Store store = new X509Store(Location);
            store.Open(OpenFlags.ReadOnly);
            foreach (X509Certificate2 cert in store.Certificates)
            {
                if (cert.Subject.Contains(Keyword))
                {
                    return cert;
                }
            }
            return null;
        }


        #region 历史编译记录
        /// <summary>
        /// Both dictionaries are keyed by the normalised URL. Locker holds one lock object per URL,
        /// and that lock guards writes to HistoryData; both are concurrent dictionaries, so calls
        /// for different URLs may read and write them at the same time.
        /// </summary>
        private static ConcurrentDictionary<string, System.Reflection.Assembly> HistoryData = new ConcurrentDictionary<string, System.Reflection.Assembly>();
        /// <summary>
        /// Nothing here removes entries, so each distinct URL keeps its compiled assembly and its
        /// lock object for the life of the process.
        /// </summary>
        private static ConcurrentDictionary<string, object> Locker = new ConcurrentDictionary<string, object>();
        #endregion
    }
}
