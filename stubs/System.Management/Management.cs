// Stand-in for the .NET Framework's System.Management (the WMI client), whose Mono version throws
// NotImplementedException and whose WMI service these machines lack. It holds only what
// Gallevio.Base.Util.ProcessHelper calls: the query "SELECT * FROM Win32_Process WHERE processID=N"
// and that process's GetOwner "User", answered from /proc/N/status (the real uid) and /etc/passwd.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    /// <summary>
    /// WQL 查询，只认 "SELECT * FROM Win32_Process WHERE processID=N"
    /// </summary>
    public class SelectQuery
    {
        internal int ProcessId;

        public SelectQuery(string queryOrClassName)
        {
            Match m = Regex.Match(queryOrClassName, @"^\s*SELECT\s+\*\s+FROM\s+Win32_Process\s+WHERE\s+processID\s*=\s*(-?\d+)\s*$", RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                throw new NotSupportedException("Only SELECT * FROM Win32_Process WHERE processID=N is supported: " + queryOrClassName);
            }
            ProcessId = int.Parse(m.Groups[1].Value);
        }
    }

    /// <summary>
    /// WMI 对象的属性
    /// </summary>
    public class ManagementBaseObject
    {
        internal Dictionary<string, object> Properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object this[string propertyName] { get { return Properties[propertyName]; } }
    }

    /// <summary>
    /// 一个 Win32_Process 对象
    /// </summary>
    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(int processId)
        {
            Properties["ProcessId"] = processId;
        }

        /// <summary>
        /// GetOwner 没有输入参数，返回 null
        /// </summary>
        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            CheckMethod(methodName);
            return null;
        }

        /// <summary>
        /// GetOwner：进程的真实 uid 在 /etc/passwd 中的用户名（找不到时 User 为 null）
        /// </summary>
        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, object options)
        {
            CheckMethod(methodName);
            // Throws when the process has exited since the query, as WMI's GetOwner fails then.
            string uid = ManagementObjectSearcher.ReadStatus((int)Properties["ProcessId"])["Uid"].Split('\t')[0];
            ManagementBaseObject outPar = new ManagementBaseObject();
            outPar.Properties["User"] = null;
            foreach (string line in File.ReadAllLines("/etc/passwd"))
            {
                string[] fields = line.Split(':');
                if (fields.Length > 2 && fields[2] == uid)
                {
                    outPar.Properties["User"] = fields[0];
                    break;
                }
            }
            return outPar;
        }

        private static void CheckMethod(string methodName)
        {
            if (methodName != "GetOwner")
            {
                throw new NotSupportedException("Only the GetOwner method is supported: " + methodName);
            }
        }
    }

    /// <summary>
    /// 执行查询：该进程存在时得到一个对象，否则没有对象
    /// </summary>
    public class ManagementObjectSearcher : IDisposable
    {
        private SelectQuery query;

        public ManagementObjectSearcher(SelectQuery query)
        {
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            ManagementObjectCollection result = new ManagementObjectCollection();
            Dictionary<string, string> status = null;
            try
            {
                status = ReadStatus(query.ProcessId);
            }
            catch (IOException)
            {
            }
            // /proc/N also opens for a thread id N; only a process (thread group leader) matches.
            if (status != null && status["Tgid"] == query.ProcessId.ToString())
            {
                result.Add(new ManagementObject(query.ProcessId));
            }
            return result;
        }

        /// <summary>
        /// 查询不占用资源，没有要释放的
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// 读取 /proc/N/status 的各行，键为冒号前的名称
        /// </summary>
        internal static Dictionary<string, string> ReadStatus(int processId)
        {
            Dictionary<string, string> status = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines("/proc/" + processId + "/status"))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    status[line.Substring(0, colon)] = line.Substring(colon + 1).Trim();
                }
            }
            return status;
        }
    }

    /// <summary>
    /// 查询结果，只在内存中，没有要释放的
    /// </summary>
    public class ManagementObjectCollection : List<ManagementObject>, IDisposable
    {
        public void Dispose()
        {
        }
    }
}
