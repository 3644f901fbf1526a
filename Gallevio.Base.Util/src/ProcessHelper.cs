using System.Diagnostics;
using System.Management;

namespace Gallevio.Base.Util
{
    /// <summary>
    /// 关于进程相关的帮助函数
    /// </summary>
    public class ProcessHelper
    {
        /// <summary>
        /// 结束所有同名的进程，它们的权限必须为当前账号权限，否则无法结束
        /// </summary>
        /// <param name="processName">进程名称，不带有 ".exe" 后缀名</param>
        public static void KillAllProcess(string processName)
        {
            Process[] processes = Process.GetProcessesByName(processName);
            // The owner name of the current process is the reference. Only processes whose owner
            // name matches it are killed.
            string userName = GetUserByProcessID(Process.GetCurrentProcess().Id);
            for (int i = 0; i < processes.Length; i++)
            {
                // A process whose owner lookup throws is reported as "SYSTEM". It is killed only
                // if the current process also resolves to that name.
                if (GetUserByProcessID(processes[i].Id) == userName)
                {
                    // A process that has exited between listing and killing needs no killing, and
                    // the loop goes on to the others.
                    try
                    {
                        processes[i].Kill();
                    }
                    catch (System.InvalidOperationException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// 通过进程id，获取线程所在的用户名称，如果获取不到，则返回 “SYSTEM”
        /// </summary>
        /// <param name="processID"></param>
        /// <returns></returns>
        public static string GetUserByProcessID(int processID)
        {
            SelectQuery query = new SelectQuery("SELECT * FROM Win32_Process WHERE processID=" + processID.ToString());

            string userName = string.Empty;
            // The searcher and its results hold WMI resources until they are disposed.
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
            {
                try
                {
                    using (ManagementObjectCollection results = searcher.Get())
                    {
                        foreach (ManagementObject process in results)
                        {
                            ManagementBaseObject inPar = process.GetMethodParameters("GetOwner");
                            ManagementBaseObject outPar = process.InvokeMethod("GetOwner", inPar, null);

                            // Only the first matching WMI object is used.
                            userName = outPar["User"].ToString();
                            break;
                        }
                    }
                }
                catch
                {
                    userName = "SYSTEM";
                }
            }

            // If no process matches the ID, the result is an empty string, not "SYSTEM".
            return userName;
        }
    }
}
