/*
 * Stores exception records as XML, one file per calendar month under a log directory, and reads
 * them back. Writers load the whole month file, add or change one entry and save it again. All of
 * this runs under a single static lock shared by every instance and every directory, and readers
 * take the same lock while a file is loaded. The month file in use is held in the filePath field,
 * which each method sets itself before reading or writing. Each entry is found by the GUID it is
 * given when it is added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Gallevio.Base.Util.Log
{
    /// <summary>
    /// 异常日志 DAL
    /// </summary>
    internal class ExceptionLogDAL
    {
        /// <summary>
        /// One lock covers all instances and all directories, so writes to different log
        /// directories also wait for each other.
        /// </summary>
        static object locker = new object();
        /// <summary>
        /// 文件读取地址
        /// </summary>
        private string filePath;
        /// <summary>
        /// 文件夹路径地址
        /// </summary>
        private string path;

        /// <summary>
        /// 无异常参数的构造函数
        /// </summary>
        public ExceptionLogDAL()
        {
            // The default directory is LogFile/ under the application's base directory. It is
            // created when missing so that GetXElement can save a new month file there.
            this.path = AppDomain.CurrentDomain.BaseDirectory + "LogFile/";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// 有异常参数的构造函数
        /// </summary>
        /// <param name="path">日志输出文件地址</param>
        public ExceptionLogDAL(string path)
        {
            // A null or empty directory is refused before any directory or file work is done.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("日志文件所在目录地址不能为空");
            }
            this.path = path;
            if (!Directory.Exists(this.path))
            {
                Directory.CreateDirectory(this.path);
            }
        }

        /// <summary>
        /// 获取文件的 xml 对象
        /// </summary>
        /// <returns></returns>
        private XElement GetXElement()
        {
            var date = DateTime.Now;
            // The name uses the current year and month without zero padding, so the third month
            // gives "<year>-3.xml.webinfo". UpdateRemark, GetModels and GetModel build the same
            // name from their arguments, so they must be given the year and month in which the
            // entry was written.
            filePath = Path.Combine(path, date.Year + "-" + date.Month + ".xml.webinfo");
            if (!File.Exists(filePath))
            {
                //当日志文件不存在，创建文件
                XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "no"), new XElement("Main"));
                // A new month starts with a file holding only an empty Main root, so the load
                // below always finds a root element.
                doc.Save(filePath);
            }
            return XElement.Load(filePath);
        }

        /// <summary>
        /// 添加异常试题
        /// </summary>
        /// <param name="apeMod">异常日志</param>
        public void AddModel(ExceptionLogMOD apeMod)
        {
            lock (locker)
            {
                // GetXElement sets filePath and loads that file, and the save below writes back to
                // the same filePath. Keep the load and the save in this order, inside the lock.
                XElement element = GetXElement();
                // The child element names are read back by name elsewhere, and GUID must stay the
                // first child because UpdateRemark looks only there. The GUID is a new Guid with
                // its hyphens removed, which leaves 32 hex digits. The date is written in the
                // current culture's format and read back with Convert.ToDateTime, which also uses
                // the current culture.
                XElement pel = new XElement("AppcationError",
                    new XElement("GUID", Guid.NewGuid().ToString().Replace("-", "")),
                    new XElement("ExceptionType", apeMod.ExceptionType),
                    new XElement("ExceptionMessage", apeMod.ExceptionMessage),
                    new XElement("Date", DateTime.Now.ToString()),
                    new XElement("RequestURL", apeMod.RequestURL),
                    new XElement("RequestPath", apeMod.RequestPath),
                    new XElement("UserHostAddress", apeMod.UserHostAddress),
                    new XElement("User", apeMod.User),
                    new XElement("IsAuthenticated", apeMod.IsAuthenticated.ToString()),
                    new XElement("AuthenticationType", apeMod.AuthenticationType),
                    new XElement("StackTrace", apeMod.StackTrace),
                    new XElement("Argment", apeMod.Argment),
                    new XElement("Remark", apeMod.Remark));
                // Add appends, so the file keeps entries in the order they were written; GetModels
                // reverses that order.
                element.Add(pel);
                element.Save(filePath);
            }
        }

        /// <summary>
        /// 更新异常日志备注
        /// </summary>
        /// <param name="guid">主键</param>
        /// <param name="remark">要添加的备注</param>
        /// <param name="modifier">修改人</param>
        /// <param name="year">年</param>
        /// <param name="month">月</param>
        /// <returns>更新成功后的备注</returns>
        public string UpdateRemark(string guid, string remark, string modifier, int year, int month)
        {
            // The read, change and save happen under the same lock as AddModel, so they cannot
            // interleave with an add.
            lock (locker)
            {
                filePath = Path.Combine(path, year + "-" + month + ".xml.webinfo");
                if (!File.Exists(filePath))
                {
                    return "";
                }
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // With no resolver, loading the file does not fetch any external entity or DTD the
                // file refers to.
                doc.XmlResolver = null;
                doc.Load(filePath);
                System.Xml.XmlNodeList root = doc.SelectSingleNode("Main").ChildNodes;
                foreach (System.Xml.XmlNode xn in root)
                {
                    System.Xml.XmlElement xe = (System.Xml.XmlElement)xn;
                    System.Xml.XmlNodeList xnl = xe.ChildNodes;
                    foreach (System.Xml.XmlNode node in xnl)
                    {
                        System.Xml.XmlElement node1 = (System.Xml.XmlElement)node;
                        // Only the first child of each entry is checked. If it is not a GUID
                        // element with the wanted value, the break moves on to the next entry.
                        // AddModel writes GUID first, so that is where a match is found.
                        if (node1.Name == "GUID" && node1.InnerText == guid)
                        {
                            foreach (System.Xml.XmlNode node2 in xnl)
                            {
                                if (node2.Name == "Remark")
                                {
                                    // Remarks are appended, never replaced. Each call adds the
                                    // text, a newline, an indented "----" line with the current
                                    // time and the modifier, and another newline, then saves at
                                    // once and returns the whole accumulated remark.
                                    node2.InnerText += remark + "\n     ----" + DateTime.Now.ToString() + "  " + modifier + "\n";
                                    doc.Save(filePath);
                                    return node2.InnerText;
                                }
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                // An unknown GUID returns an empty string, as a missing month file does, not null.
                return "";
            }
        }

        /// <summary>
        /// 获取指定年月所有异常日志
        /// </summary>
        /// <param name="year">年</param>
        /// <param name="month">月</param>
        /// <returns></returns>
        public IList<ExceptionLogMOD> GetModels(int year, int month)
        {
            filePath = Path.Combine(path, year + "-" + month + ".xml.webinfo");
            if (!File.Exists(filePath))
            {
                // A missing month file gives null, not an empty list.
                return null;
            }
            System.Xml.XmlDataDocument xmlDataDoc = new System.Xml.XmlDataDocument();
            // The file is read under the writers' lock, so a save in progress is never read half
            // written.
            lock (locker)
            {
                // ReadXml infers tables from the XML. The repeated entry elements become the first
                // table, with one row per entry and one column per child element.
                xmlDataDoc.DataSet.ReadXml(filePath);
            }
            if (xmlDataDoc.DataSet.Tables.Count == 0)
            {
                // When no table is inferred, the method returns null, the same as for a missing
                // file.
                return null;
            }
            var dt = xmlDataDoc.DataSet.Tables[0];
            IList<ExceptionLogMOD> models = new List<ExceptionLogMOD>();
            // Rows are walked from last to first, so the newest entry comes first in the returned
            // list.
            for (int i = dt.Rows.Count - 1; i >= 0; i--)
            {
                ExceptionLogMOD mod = new ExceptionLogMOD();
                mod.Guid = dt.Rows[i]["GUID"].ToString();
                mod.ExceptionType = dt.Rows[i]["ExceptionType"].ToString();
                mod.ExceptionMessage = dt.Rows[i]["ExceptionMessage"].ToString();
                // Date and IsAuthenticated are parsed back from the text AddModel wrote. Text that
                // does not parse throws and fails the whole read.
                mod.Date = Convert.ToDateTime(dt.Rows[i]["Date"]);
                mod.RequestURL = dt.Rows[i]["RequestURL"].ToString();
                mod.RequestPath = dt.Rows[i]["RequestPath"].ToString();
                mod.UserHostAddress = dt.Rows[i]["UserHostAddress"].ToString();
                mod.User = dt.Rows[i]["User"].ToString();
                mod.IsAuthenticated = Convert.ToBoolean(dt.Rows[i]["IsAuthenticated"]);
                mod.AuthenticationType = dt.Rows[i]["AuthenticationType"].ToString();
                mod.StackTrace = dt.Rows[i]["StackTrace"].ToString();
                mod.Argment = dt.Rows[i]["Argment"].ToString();
                mod.Remark = dt.Rows[i]["Remark"].ToString();
                models.Add(mod);
            }
            return models;
        }

        /// <summary>
        /// 通过Guid获取一个实体
        /// </summary>
        /// <param name="guid">主键</param>
        /// <param name="year">年</param>
        /// <param name="month">月</param>
        /// <returns></returns>
        public ExceptionLogMOD GetModel(string guid, int year, int month)
        {
            filePath = Path.Combine(path, year + "-" + month + ".xml.webinfo");
            if (!File.Exists(filePath))
            {
                return null;
            }
            System.Xml.XmlDataDocument xmlDataDoc = new System.Xml.XmlDataDocument();
            lock (locker)
            {
                xmlDataDoc.DataSet.ReadXml(filePath);
            }
            // The file is read the same way as in GetModels; the first row whose GUID matches is
            // returned, or null when none does.
            var dt = xmlDataDoc.DataSet.Tables[0];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["GUID"].ToString() == guid)
                {
                    return new ExceptionLogMOD
                    {
                        Guid = dt.Rows[i]["GUID"].ToString(),
                        ExceptionType = dt.Rows[i]["ExceptionType"].ToString(),
                        ExceptionMessage = dt.Rows[i]["ExceptionMessage"].ToString(),
                        Date = Convert.ToDateTime(dt.Rows[i]["Date"]),
                        RequestURL = dt.Rows[i]["RequestURL"].ToString(),
                        RequestPath = dt.Rows[i]["RequestPath"].ToString(),
                        UserHostAddress = dt.Rows[i]["UserHostAddress"].ToString(),
                        User = dt.Rows[i]["User"].ToString(),
                        IsAuthenticated = Convert.ToBoolean(dt.Rows[i]["IsAuthenticated"]),
                        AuthenticationType = dt.Rows[i]["AuthenticationType"].ToString(),
                        StackTrace = dt.Rows[i]["StackTrace"].ToString(),
                        Argment = dt.Rows[i]["Argment"].ToString(),
                        Remark = dt.Rows[i]["Remark"].ToString()
                    };
                }
            }
            return null;
        }
    }
}
