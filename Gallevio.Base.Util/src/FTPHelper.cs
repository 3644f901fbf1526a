/*
 * Talks to an FTP server through FtpWebRequest: it lists a directory with the size, type and
 * last-modified time of each entry, reads a file's size and renames a file. Each public method
 * calls Connect first, which builds a new request into the thread-static slot fwr, and then sets
 * that request's Method and reads the response. The order matters because Connect replaces the
 * request. GetDetailList parses the listing text itself, then starts one thread per file. Each
 * thread runs GetLastModified on its own request and reports back through the FTPDetailMOD it was
 * handed, while the caller waits for all of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace Gallevio.Base.Util
{
    public class FTPHelper
    {
        /// <summary>
        /// ThreadStatic gives every thread its own request, so timestamp workers calling Connect at
        /// the same time do not replace each other's request or the caller's.
        /// </summary>
        [ThreadStatic]
        private static FtpWebRequest fwr;

        /// <summary>
        /// 从服务器获取文件的详细列表，包括是否是文件夹，文件大小
        /// </summary>
        /// <param name="serverPath">服务器目录，为空时表示登录后的根目录</param>
        /// <param name="encoding">服务器返回的编码格式</param>
        /// <param name="userName">用户名</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        public static IList<FTPDetailMOD> GetDetailList(string serverPath, Encoding encoding, string userName, string password)
        {

            IList<FTPDetailMOD> detailList = new List<FTPDetailMOD>();
            Connect(serverPath, userName, password);
            fwr.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
            // The whole listing response is read and parsed line by line before any timestamp
            // request starts.
            using (WebResponse wr = fwr.GetResponse())
            {
                using (StreamReader sr = new StreamReader(wr.GetResponseStream(), encoding))
                {
                    while (!sr.EndOfStream)
                    {
                        FTPDetailMOD detail = new FTPDetailMOD();

                        //获取文件详细信息
                        string line = sr.ReadLine();
                        // A blank line or a summary line such as "total 12" names no file.
                        if (line.Trim().Length == 0 || line.StartsWith("total "))
                        {
                            continue;
                        }
                        //判断首字符是不是数字，如果第一个字符是数字为windows样式，否则为unix样式文件
                        if (char.IsNumber(line[0]))//windows样式
                        {
                            // A line that starts with a digit is read as three space-separated
                            // fields: date, time, and then either a byte count or <DIR>. Both
                            // indexes start at -1 and are pre-incremented. After the third field,
                            // startIndex sits on the space that follows it, so the rest of the
                            // line, trimmed, is the name, with any inner spaces kept.
                            int startIndex = -1;
                            int endIndex = -1;

                            string sizeField = string.Empty;
                            //日期、时间、字节数或 <DIR> 三个参数
                            for (int i = 0; i < 3; i++)
                            {
                                while (line[++endIndex] == ' ') ;
                                startIndex = endIndex;
                                while (line[++endIndex] != ' ') ;
                                sizeField = line.Substring(startIndex, endIndex - startIndex).Trim();
                                startIndex = endIndex;
                            }
                            // <DIR> is compared without regard to case. For a file, the third
                            // field must parse as a long, or Convert.ToInt64 throws and the whole
                            // listing fails.
                            if (sizeField.ToLower() == "<dir>")
                            {
                                detail.IsDirectory = true;
                            }
                            else
                            {
                                detail.IsDirectory = false;
                                detail.Size = Convert.ToInt64(sizeField);
                            }
                            detail.Name = line.Substring(startIndex).Trim();
                        }
                        else//unix样式
                        {
                            // Any other line is read as a Unix-style listing with eight fields
                            // before the name: permissions, link count, owner, group, size, month,
                            // day, and time or year. Only field index 4, the size, is kept. For
                            // example, "-rw-r--r-- 1 u g 1024 m d t a b.txt" gives size 1024 and
                            // name "a b.txt".
                            int startIndex = -1;
                            int endIndex = -1;

                            string sizeField = string.Empty;
                            for (int i = 0; i < 8; i++)
                            {
                                while (line[++endIndex] == ' ') ;
                                startIndex = endIndex;
                                while (line[++endIndex] != ' ') ;
                                if (i == 4)
                                {
                                    sizeField = line.Substring(startIndex, endIndex - startIndex).Trim();
                                }
                                startIndex = endIndex;
                            }
                            detail.Name = line.Substring(startIndex).Trim();
                            //过滤掉 . 和 ..
                            if (detail.Name == "." || detail.Name == "..")
                            {
                                // "." and ".." are dropped before they are added, just as blank
                                // and "total" lines are dropped above.
                                continue;
                            }
                            // Only a 'd' as the first permissions character marks a directory.
                            // Every other entry, including a link, is treated as a file, and its
                            // size field must be numeric.
                            if (char.ToLower(line[0]) == 'd')
                            {
                                detail.IsDirectory = true;
                            }
                            else
                            {
                                detail.IsDirectory = false;
                                detail.Size = Convert.ToInt64(sizeField);
                            }
                        }
                        detailList.Add(detail);
                    }
                    sr.Close();
                }
                wr.Close();
            }

            //开启多线程查找最后修改时间
            foreach (FTPDetailMOD detail in detailList)
            {
                // Only files get a worker; directories keep LastModified null and the waiting loop
                // skips them. Each worker needs the path and credentials, so these are copied into
                // the entry's internal fields first. One thread is started per file, with no limit
                // on how many run at once.
                if (!detail.IsDirectory)
                {
                    detail.ServerPath = serverPath;
                    detail.userName = userName;
                    detail.password = password;
                    System.Threading.ParameterizedThreadStart ts = new System.Threading.ParameterizedThreadStart(FTPHelper.GetLastModified);
                    System.Threading.Thread t = new System.Threading.Thread(ts);
                    t.Start(detail);
                }
            }
            //等待所有线程执行完成
            bool finished = false;
            // Spins until every file has LastModified set or its worker has failed.
            while (!finished)
            {
                // Each pass first assumes everything is done and stops at the first file still
                // waiting; passes repeat with no pause until no file is left waiting.
                finished = true;
                foreach (FTPDetailMOD detail in detailList)
                {
                    if (!detail.IsDirectory && detail.LastModified == null && detail.error == null)
                    {
                        finished = false;
                        break;
                    }
                }
            }
            // A failed timestamp request fails the listing, as a failed list request does.
            foreach (FTPDetailMOD item in detailList)
            {
                // Errors are checked in list order, so only the first failed file's exception is
                // thrown.
                if (item.error != null)
                {
                    throw item.error;
                }
            }

            return detailList;
        }

        /// <summary>
        /// 从服务器获取文件的详细列表，包括是否是文件夹，文件大小
        /// </summary>
        /// <param name="serverPath">服务器目录，为空时表示登录后的根目录</param>
        /// <param name="encoding">服务器返回的编码格式</param>
        /// <returns></returns>
        public static IList<FTPDetailMOD> GetDetailList(string serverPath, Encoding encoding)
        {
            // Passes a null user name and password into the credential that Connect builds.
            return GetDetailList(serverPath, encoding, null, null);
        }

        /// <summary>
        /// 获取服务器上文件的大小
        /// </summary>
        /// <param name="serverFilename">服务器上文件名</param>
        /// <param name="userName">用户名</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        public static long GetFileSize(string serverFilename, string userName, string password)
        {
            long Size = 0;
            Connect(serverFilename, userName, password);
            fwr.Method = WebRequestMethods.Ftp.GetFileSize;
            using (FtpWebResponse wr = (FtpWebResponse)fwr.GetResponse())
            {
                // The answer to the size request is read from the response's ContentLength.
                Size = wr.ContentLength;
                wr.Close();
            }
            return Size;
        }

        /// <summary>
        /// 获取服务器上文件的大小
        /// </summary>
        /// <param name="serverFilename">服务器上文件名</param>
        /// <returns></returns>
        public static long GetFileSize(string serverFilename)
        {
            return GetFileSize(serverFilename, null, null);
        }

        /// <summary>
        /// 重命名服务器上文件名
        /// </summary>
        /// <param name="serverFilename">当前服务器上文件名</param>
        /// <param name="newFilename">新文件名</param>
        /// <param name="userName">用户名</param>
        /// <param name="password">密码</param>
        public static void Rename(string serverFilename, string newFilename, string userName, string password)
        {
            Connect(serverFilename, userName, password);
            fwr.Method = WebRequestMethods.Ftp.Rename;
            // The request URL names the file being renamed; RenameTo carries the new name.
            fwr.RenameTo = newFilename;
            using (FtpWebResponse wr = (FtpWebResponse)fwr.GetResponse())
            {
                wr.Close();
            }
        }

        private static void Connect(string serverPath, string userName, string password)
        {
            serverPath = serverPath.Trim().Replace(@"\", @"/");
            if (!serverPath.StartsWith("ftp://", StringComparison.OrdinalIgnoreCase))
            {
                serverPath = "ftp://" + serverPath;
            }
            fwr = (FtpWebRequest)WebRequest.Create(new Uri(serverPath));
            // Every request is set to binary transfer mode, with credentials built from the given
            // user name and password.
            fwr.UseBinary = true;
            fwr.Credentials = new NetworkCredential(userName, password);
        }

        /// <summary>
        /// Worker for GetDetailList; setting LastModified last, or error when the request fails, is
        /// what tells the waiting loop this file is done.
        /// </summary>
        private static void GetLastModified(object obj)
        {
            FTPDetailMOD detail = obj as FTPDetailMOD;
            try
            {
                // Runs on its own thread, so this Connect fills that thread's own fwr. The file's
                // URL is the listed directory, a "/", and the parsed name.
                Connect(detail.ServerPath + "/" + detail.Name, detail.userName, detail.password);
                fwr.Method = WebRequestMethods.Ftp.GetDateTimestamp;
                DateTime modifiedDate;
                using (FtpWebResponse wr = (FtpWebResponse)fwr.GetResponse())
                {
                    modifiedDate = wr.LastModified;
                    wr.Close();
                }
                // LastModified is assigned only after the response has been read, because the
                // waiting loop treats a non-null value as finished.
                detail.LastModified = modifiedDate;
            }
            catch (Exception ex)
            {
                // The exception is kept on the entry instead of escaping the thread. The waiting
                // loop counts a set error as finished, and GetDetailList then rethrows it.
                detail.error = ex;
            }
        }
    }

    /// <summary>
    /// One listing entry. Its internal fields carry the directory path and credentials to the
    /// timestamp worker and bring the worker's exception back; code outside the assembly cannot see
    /// them.
    /// </summary>
    public class FTPDetailMOD
    {

        internal string ServerPath;
        internal string userName;
        internal string password;
        internal Exception error;

        private string _name;
        public string Name//文件或文件夹名
        {
            get { return _name; }
            set { _name = value; }
        }
        private long _size;
        public long Size//文件大小
        {
            get { return _size; }
            set { _size = value; }
        }
        /// <summary>
        /// Null for directories, and for files until their worker finishes; the waiting loop reads
        /// null as "not done yet".
        /// </summary>
        private DateTime? _lastModified;
        public DateTime? LastModified//文件最后修改日期
        {
            get { return _lastModified; }
            set { _lastModified = value; }
        }
        private bool _isDirectory;
        public bool IsDirectory//是否是文件夹
        {
            get { return _isDirectory; }
            set { _isDirectory = value; }
        }
    }
}
