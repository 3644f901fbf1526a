/*
 * Reads, writes and deletes entries in one INI file through the Windows profile functions in
 * kernel32, with the file path fixed at construction. Write and both deletes share
 * WritePrivateProfileString: a null value removes a key and a null key removes a whole section.
 * Both Read overloads end in GetPrivateProfileString.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Gallevio.Base.Util
{
    /// <summary>
    /// ini文件帮助类
    /// </summary>
    public class IniHelper
    {
        /// <summary>
        /// ini配置文件完整路径，包含文件名
        /// </summary>
        private string iniFilePath;
        /// <summary>
        /// ini配置文件完整路径，包含文件名
        /// </summary>
        public string FilePath
        {
            get { return iniFilePath; }
            private set { iniFilePath = value; }
        }

        /// <summary>
        /// No CharSet is given, so strings are marshaled as ANSI and the ANSI entry points are
        /// used.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// 创建新实例，并指定ini配置文件路径
        /// </summary>
        /// <param name="FilePath">ini文件路径(如：c:\test.ini)</param>
        public IniHelper(string FilePath)
        {
            // Null or empty paths are rejected here so that every later call has a file to name.
            if (string.IsNullOrEmpty(FilePath))
            {
                throw new ArgumentNullException("INI文件路径不能为空");
            }
            this.FilePath = FilePath;
        }

        /// <summary>
        /// 往ini写入内容
        /// </summary>
        /// <param name="Section">小节名称 参数不区分大小写</param>
        /// <param name="Key">项名或条目名 参数不区分大小写，不能为null</param>
        /// <param name="Value">值</param>
        /// <returns>true=成功</returns>
        public bool Write(string Section, string Key, string Value)
        {
            if (Section == null)
            {
                throw new ArgumentNullException("小节名称不能为空");
            }

            if (Key == null)
            {
                throw new ArgumentNullException("项名或条目名不能为空");
            }

            // A null value would reach the Win32 call as a delete request, so Write refuses it and
            // leaves deletion to DeleteKey.
            if (Value == null)
            {
                throw new ArgumentNullException("字串值不能为空");
            }

            // The Win32 call returns nonzero on success, which becomes true.
            return WritePrivateProfileString(Section, Key, Value, FilePath) != 0;
        }

        /// <summary>
        /// 删除ini文中指定小节中的某一项，没有指定项则删除整个小节
        /// </summary>
        /// <param name="Section">小节名，不可为空</param>
        /// <param name="Key">项名或条目名</param>
        /// <returns>true=成功，false=失败</returns>
        public bool DeleteKey(string Section, string Key)
        {
            // Passing null as the value removes this key. A null Key instead removes the whole
            // section, as DeleteSection does.
            return WritePrivateProfileString(Section, Key, null, FilePath) != 0;
        }

        /// <summary>
        /// 删除ini文中指定小节名的一个小节
        /// </summary>
        /// <param name="Section">小节名，不可为空</param>
        /// <returns></returns>
        public bool DeleteSection(string Section)
        {
            return WritePrivateProfileString(Section, null, null, FilePath) != 0;
        }

        /// <summary>
        /// 读取指定的Key的值
        /// </summary>
        /// <param name="Section">小节名，区分大小写，不可为空</param>
        /// <param name="Key">项名或条目名，区分大小写，不可为空</param>
        /// <param name="DefaultValue">在不存在时要返回的默认字符串</param>
        /// <param name="Buffer">用来接收值的内存区域</param>
        /// <param name="Size">Buffer的大小</param>
        /// <returns>true=成功，false=失败</returns>
        public bool Read(string Section, string Key, string DefaultValue, StringBuilder Buffer, int Size)
        {
            if (Section == null)
            {
                throw new ArgumentNullException("小节名称不能为空");
            }

            if (Key == null)
            {
                throw new ArgumentNullException("项名或条目名不能为空");
            }

            // GetPrivateProfileString returns the count of characters copied into Buffer. So a key
            // whose value is empty also returns false, just like a missing key with an empty
            // default.
            return GetPrivateProfileString(Section, Key, DefaultValue, Buffer, Size, FilePath) != 0;
        }

        /// <summary>
        /// 读取指定的Key的值
        /// </summary>
        /// <param name="Section">小节名，区分大小写，不可为空</param>
        /// <param name="Key">项名或条目名，区分大小写，不可为空</param>
        /// <returns></returns>
        public string Read(string Section, string Key)
        {
            //用来接收值的内存空间大小
            StringBuilder temp = new StringBuilder(255);
            // A 255-character buffer holds at most 254 characters plus the terminator, so longer
            // values come back cut short. Null is returned both for a missing key and for an empty
            // value, since both copy zero characters.
            if (Read(Section, Key, string.Empty, temp, 255))
            {
                return temp.ToString();
            }
            return null;
        }
    }
}
