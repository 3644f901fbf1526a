/*
 * Compresses and extracts archives in two ways: by running WinRAR as a hidden child process found
 * through the registry, or in-process as ZIP through SharpZipLib. The WinRAR pair builds a command
 * line from quoted arguments, waits for the process and turns a nonzero exit code into an
 * exception. Every public Zip overload ends in a private writer that adds entries to a
 * ZipOutputStream and then finishes and closes it. When the target is memory, IsStreamOwner is
 * cleared so the MemoryStream stays open and its bytes can be copied out. Unzipping wraps a file
 * or byte array in a stream and passes it to one of two readers: one writes entries under a
 * folder, checked by GetEntryPath to stay inside it, and the other joins all entry contents into
 * one byte array.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;
using Microsoft.Win32;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;

namespace Gallevio.Base.Util.Compress
{
    /// <summary>
    /// 压缩帮助类 压缩/解压缩.rar文件
    /// </summary>
    public class CompressHelper
    {
        #region 执行Rar.exe文件来压缩/解压缩文件

        /// <summary>
        /// 压缩文件。
        /// </summary>
        /// <param name="sourcePath">要压缩的文件</param>
        /// <param name="compFilePath">压缩后存储的文件</param>
        /// <param name="password">压缩密码</param>
        /// <param name="compType">压缩类型</param>
        public static void Compression(string sourcePath, string compFilePath, string password, CompressType compType)
        {
            // The enum value itself is passed to WinRAR as the -m number, so only values from
            // CompressType.Store through CompressType.Optimal are accepted; any other value throws
            // before any file is touched.
            int compRate = (int)compType;
            if (compRate < (int)CompressType.Store || compRate > (int)CompressType.Optimal)
            {
                throw new Exception("压缩类型错误！");
            }

            //压缩
            string sourceFileName = string.Empty;
            // WinRAR runs with fileSavePath as its working directory and is given only
            // sourceFileName, so the archive stores the item under its bare name rather than under
            // its full path.
            string fileSavePath = string.Empty;
            var folder = new DirectoryInfo(sourcePath);
            var file = new FileInfo(sourcePath);
            // A folder is checked before a file, so a path naming an existing folder is archived
            // as that folder; for C:\data\docs this gives sourceFileName docs and fileSavePath
            // C:\data.
            if (folder.Exists)
            {
                sourceFileName = folder.Name;
                fileSavePath = folder.Parent.FullName;
            }
            else
            {
                if (file.Exists)
                {
                    sourceFileName = file.Name;
                    fileSavePath = file.DirectoryName;
                }
                else
                {
                    throw new FileNotFoundException("指定要压缩的文件: " + sourcePath + " 不存在!");
                }
            }

            // Any existing archive is removed first so that WinRAR's A command builds a new
            // archive instead of adding to the old one; File.Delete does nothing when the file is
            // absent.
            System.IO.File.Delete(compFilePath);

            String winrarPath = GetWinRarPath();
            // With a password, the switch becomes one quoted argument such as "-psecret", built
            // from the trimmed password; with a null or empty password the switch is left out.
            String fileKey = string.IsNullOrEmpty(password) ? string.Empty : QuoteArgument("-p" + password.Trim());
            // For compFilePath D:\a.rar and folder docs the arguments read A "D:\a.rar" "docs" -m
            // followed by compRate, then the password switch if there is one; the quoting keeps a
            // path that contains spaces as one argument.
            string totalCmd = " A " + QuoteArgument(compFilePath) + " " + QuoteArgument(sourceFileName) + " -m" + compRate.ToString() + " " + fileKey;
            ProcessStartInfo info = new ProcessStartInfo();
            info.FileName = winrarPath;
            info.Arguments = totalCmd;
            info.WindowStyle = ProcessWindowStyle.Hidden;
            info.WorkingDirectory = fileSavePath;

            Process pro = new Process();
            pro.StartInfo = info;
            pro.StartInfo.UseShellExecute = true;
            pro.Start();
            // Blocks until WinRAR exits; a nonzero exit code means the archive was not made.
            pro.WaitForExit();
            if (pro.ExitCode != 0)
            {
                throw new Exception("WinRAR 压缩失败，退出码: " + pro.ExitCode);
            }
        }

        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="sourcePath">要压缩的文件</param>
        /// <param name="compFilePath">压缩后存储的文件</param>
        public static void Compression(string sourcePath, string compFilePath)
        {
            Compression(sourcePath, compFilePath, null, CompressType.Conventional);
        }

        /// <summary>
        /// 解压
        /// </summary>
        /// <param name="sourcePath">解压文件存储的目录</param>
        /// <param name="compFilePath">要解压的文件</param>
        /// <param name="password">解压密码</param>
        public static void Decompression(string sourcePath, string compFilePath, string password)
        {
            // Only the archive is checked before WinRAR starts; the output folder is not checked
            // here.
            if (!File.Exists(compFilePath))
            {
                throw new FileNotFoundException("指定要解压缩的文件: " + compFilePath + " 不存在!");
            }
            // WinRAR reads a destination that ends in a backslash as a folder, so one is added
            // when missing: D:\out becomes D:\out\.
            if (!sourcePath.EndsWith(@"\"))
            {
                sourcePath = sourcePath + @"\";
            }

            String winrarPath = GetWinRarPath();
            String fileKey = string.IsNullOrEmpty(password) ? string.Empty : QuoteArgument("-p" + password.Trim());
            // X extracts with the folder paths stored in the archive. No working directory is set
            // here, so relative paths resolve against the working directory that WinRAR inherits
            // from this process.
            string totalCmd = " X " + QuoteArgument(compFilePath) + " " + QuoteArgument(sourcePath) + " " + fileKey;

            ProcessStartInfo info = new ProcessStartInfo();
            info.FileName = winrarPath;
            info.Arguments = totalCmd;
            info.WindowStyle = ProcessWindowStyle.Hidden;

            Process pro = new Process();
            pro.StartInfo = info;
            pro.StartInfo.UseShellExecute = true;
            pro.Start();
            // Blocks until WinRAR exits; a nonzero exit code is raised as an exception.
            pro.WaitForExit();
            if (pro.ExitCode != 0)
            {
                throw new Exception("WinRAR 解压失败，退出码: " + pro.ExitCode);
            }
        }

        /// <summary>
        /// 解压
        /// </summary>
        /// <param name="sourcePath">解压文件存储的目录</param>
        /// <param name="compFilePath">要解压的文件</param>
        public static void Decompression(string sourcePath, string compFilePath)
        {
            Decompression(sourcePath, compFilePath, null);
        }

        /// <summary>
        /// 获取winRAR.exe程序的路径
        /// </summary>
        /// <returns>调用winRAR.exe的路径及文件名</returns>
        private static String GetWinRarPath()
        {
            // The WinRAR program is found through the open command registered under
            // HKEY_CLASSES_ROOT; if that key is missing, regkey is null and the next line throws a
            // NullReferenceException.
            RegistryKey regkey = Registry.ClassesRoot.OpenSubKey(@"Applications\WinRar.exe\Shell\Open\Command");
            string fullName = regkey.GetValue("").ToString();
            // Drops the last five characters of the registered command string and keeps the rest
            // as the program path used for ProcessStartInfo.FileName.
            fullName = fullName.Substring(0, fullName.Length - 5);
            regkey.Close();
            return fullName;
        }

        /// <summary>
        /// 将命令行参数加上引号并转义
        /// </summary>
        /// <param name="value">参数值</param>
        /// <returns>可安全用于命令行的参数</returns>
        private static string QuoteArgument(string value)
        {
            // Quotes one argument by the rules Windows programs use to split a command line:
            // backslashes stay literal unless a quote follows them; before a quote they are
            // doubled and one more is added to escape the quote.
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value ?? string.Empty)
            {
                // Backslashes are only counted here, because how many to write depends on whether
                // a quote comes after them.
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                // For a\"b, one backslash is counted before the quote, so 1 * 2 + 1 = 3
                // backslashes are written and then the quote, giving a\\\"b; before any other
                // character the counted backslashes are copied unchanged.
                sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                sb.Append(c);
                backslashes = 0;
            }
            // Trailing backslashes sit just before the closing quote, so they are doubled: C:\dir\
            // becomes "C:\dir\\". A null value gives an empty quoted argument.
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        #endregion 执行Rar.exe文件来压缩/解压缩文件

        #region 文件压缩

        /// <summary>
        /// 压缩文件夹下文件，目前不压缩
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="s"></param>
        /// <param name="parentFolderName"></param>
        /// <returns></returns>
        private static bool ZipFileDirectory(string sourcePath, ZipOutputStream s, string parentFolderName)
        {
            // Writes one folder level: an entry for the folder itself, then each file in it, then
            // a recursive call for each subfolder with this folder's name joined to
            // parentFolderName, so entry names follow the tree below the starting folder.
            bool res = true;
            string[] folders, filenames;
            ZipEntry entry = null;
            FileStream fs = null;
            // One Crc32 instance is reused for every file at this level and is reset before each
            // file.
            Crc32 crc = new Crc32();

            try
            {
                // The trailing slash marks the entry as a folder in the archive; with an empty
                // parentFolderName, C:\data\docs gives the entry docs/.
                entry = new ZipEntry(Path.Combine(parentFolderName, Path.GetFileName(sourcePath) + "/"));
                s.PutNextEntry(entry);

                s.Flush();

                filenames = Directory.GetFiles(sourcePath);
                foreach (string file in filenames)
                {
                    fs = File.OpenRead(file);
                    // Each file is read whole into memory, so the largest file sets how much
                    // memory is needed.
                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);
                    // File entries use the same folder prefix: C:\data\docs\a.txt at the top level
                    // becomes docs/a.txt.
                    entry = new ZipEntry(Path.Combine(parentFolderName, Path.GetFileName(sourcePath) + "/" + Path.GetFileName(file)));

                    // The entry time is the moment of compression, not the file's own timestamp.
                    entry.DateTime = DateTime.Now;
                    entry.Size = fs.Length;

                    fs.Close();

                    // Size and Crc are set on the entry from the bytes already in buffer, before
                    // PutNextEntry is called.
                    crc.Reset();
                    crc.Update(buffer);

                    entry.Crc = crc.Value;
                    s.PutNextEntry(entry);

                    s.Write(buffer, 0, buffer.Length);
                }
            }
            catch (Exception ex)
            {
                res = false;
                throw ex;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }
                if (entry != null)
                {
                    entry = null;
                }

                //防止内存溢出
                GC.Collect();
                GC.Collect(1);
            }
            // Subfolders are handled after this level's files and after the cleanup in finally; a
            // false from any subfolder ends the walk at once.
            folders = Directory.GetDirectories(sourcePath);
            foreach (string folder in folders)
            {
                if (!ZipFileDirectory(folder, s, Path.Combine(parentFolderName, Path.GetFileName(sourcePath))))
                {
                    return false;
                }
            }

            return res;
        }

        /// <summary>
        /// 压缩文件夹目录，压缩割分等级
        /// </summary>
        /// <param name="sourcePath">压缩目录的路径</param>
        /// <param name="password">压缩所需密码</param>
        /// <param name="compType">压缩类型</param>
        /// <param name="zipStream">压缩所使用的流</param>
        /// <returns>true：OK，false：Failure</returns>
        private static bool ZipFileDirectory(string sourcePath, string password, CompressType compType, ZipOutputStream zipStream)
        {
            // A missing folder returns false without touching the stream.
            if (!Directory.Exists(sourcePath))
            {
                return false;
            }

            // Level and password are set once before the first entry, so they apply to every entry
            // written during the recursive walk.
            zipStream.SetLevel((int)compType);
            zipStream.Password = password;

            // The walk starts with an empty prefix, so top-level entry names begin with the
            // folder's own name.
            bool res = ZipFileDirectory(sourcePath, zipStream, "");

            // Finish writes the archive's closing directory. Close then also closes the underlying
            // stream unless IsStreamOwner was cleared, as the byte-array Zip overloads do.
            zipStream.Finish();
            zipStream.Close();

            return res;
        }

        /// <summary>
        /// 压缩文件文件
        /// </summary>
        /// <param name="sourcePath">压缩文件的目录</param>
        /// <param name="password">压缩的密码</param>
        /// <param name="compType">压缩割分等级</param>
        /// <param name="zipStream">压缩所使用的流</param>
        /// <returns>true：OK，false：Failure</returns>
        private static bool ZipFile(string sourcePath, string password, CompressType compType, ZipOutputStream zipStream)
        {
            // Unlike the folder writer, this writer throws for a missing path instead of returning
            // false.
            if (!File.Exists(sourcePath))
            {
                throw new FileNotFoundException("指定要压缩的文件: " + sourcePath + " 不存在!");
            }

            FileStream fileStream = null;
            ZipEntry entry = null;
            bool res = true;

            try
            {
                // The whole file is read into buffer, and its handle is closed before any zip
                // entry is opened.
                fileStream = File.OpenRead(sourcePath);
                byte[] buffer = new byte[fileStream.Length];
                fileStream.Read(buffer, 0, buffer.Length);
                fileStream.Close();

                zipStream.Password = password;
                // The archive holds a single entry named by the file name alone, without its
                // folder.
                entry = new ZipEntry(Path.GetFileName(sourcePath));
                zipStream.PutNextEntry(entry);
                zipStream.SetLevel((int)compType);
                zipStream.Write(buffer, 0, buffer.Length);
            }
            catch (Exception ex)
            {
                res = false;
                throw ex;
            }
            finally
            {
                if (entry != null)
                {
                    entry = null;
                }
                if (zipStream != null)
                {
                    // zipStream is finished and closed here whether or not writing succeeded, so
                    // it takes no further entries after this call.
                    zipStream.Finish();
                    zipStream.Close();
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream = null;
                }

                //防止内存溢出
                GC.Collect();
                GC.Collect(1);
            }

            return res;
        }

        /// <summary>
        /// 压缩文件文件
        /// </summary>
        /// <param name="data">压缩数据</param>
        /// <param name="password">压缩的密码</param>
        /// <param name="compType">压缩割分等级</param>
        /// <param name="zipStream">压缩所使用的流</param>
        /// <returns>true：OK，false：Failure</returns>
        private static bool ZipFile(byte[] data, string password, CompressType compType, ZipOutputStream zipStream)
        {
            ZipEntry entry = null;
            bool res = true;

            try
            {
                zipStream.Password = password;
                // Raw bytes have no name, so the single entry gets a new GUID string as its name;
                // the byte-array UnZip ignores entry names and reads only contents.
                entry = new ZipEntry(Guid.NewGuid().ToString());
                zipStream.PutNextEntry(entry);
                zipStream.SetLevel((int)compType);
                zipStream.Write(data, 0, data.Length);
            }
            catch (Exception ex)
            {
                res = false;
                throw ex;
            }
            finally
            {
                if (entry != null)
                {
                    entry = null;
                }
                if (zipStream != null)
                {
                    zipStream.Finish();
                    zipStream.Close();
                }

                //防止内存溢出
                GC.Collect();
                GC.Collect(1);
            }

            return res;
        }

        /// <summary>
        /// 压缩Byte数组
        /// </summary>
        /// <param name="source">将要压缩的Byte数组</param>
        /// <param name="data">返回压缩后的Byte数组</param>
        /// <param name="password">压缩的密码</param>
        /// <param name="compType">压缩类型</param>
        /// <returns></returns>
        public static bool Zip(byte[] source, out byte[] data, string password, CompressType compType)
        {
            using (MemoryStream memStream = new MemoryStream())
            {
                using (ZipOutputStream zipStream = new ZipOutputStream(memStream))
                {
                    // Keeps memStream open when ZipFile closes zipStream, so its bytes can still
                    // be read below; the outer using disposes it afterwards.
                    zipStream.IsStreamOwner = false;
                    bool result = ZipFile(source, password, compType, zipStream);

                    if (result)
                    {
                        // Writing left the position at the end, so it is moved back to the start;
                        // Length then covers the whole archive.
                        memStream.Seek(0, SeekOrigin.Begin);

                        data = new byte[memStream.Length];
                        memStream.Read(data, 0, data.Length);
                    }
                    else
                    {
                        data = null;
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// 压缩Byte数组
        /// </summary>
        /// <param name="source">将要压缩的Byte数组</param>
        /// <param name="data">返回压缩后的Byte数组</param>
        /// <returns></returns>
        public static bool Zip(byte[] source, out byte[] data)
        {
            return Zip(source, out data, null, CompressType.Conventional);
        }

        /// <summary>
        /// 压缩文件（夹）到Byte数组
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool Zip(string sourcePath, out byte[] data, string password, CompressType compType)
        {
            using (MemoryStream memStream = new MemoryStream())
            {
                using (ZipOutputStream zipStream = new ZipOutputStream(memStream))
                {
                    zipStream.IsStreamOwner = false;
                    bool result = false;

                    // A path naming a folder is zipped as a tree and a file as a single entry; a
                    // path that is neither gives false with data set to null.
                    if (Directory.Exists(sourcePath))
                    {
                        result = ZipFileDirectory(sourcePath, password, compType, zipStream);
                    }
                    else if (File.Exists(sourcePath))
                    {
                        result = ZipFile(sourcePath, password, compType, zipStream);
                    }
                    else
                    {
                        result = false;
                    }

                    if (result)
                    {
                        memStream.Seek(0, SeekOrigin.Begin);

                        data = new byte[memStream.Length];
                        memStream.Read(data, 0, data.Length);
                    }
                    else
                    {
                        data = null;
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// 压缩文件（夹）
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="compFilePath"></param>
        /// <param name="password"></param>
        /// <param name="compType"></param>
        /// <returns></returns>
        public static bool Zip(string sourcePath, string compFilePath, string password, CompressType compType)
        {
            // compFilePath is created or truncated before sourcePath is checked, so a false result
            // still leaves that file in place.
            using (FileStream fStream = File.Create(compFilePath))
            {
                using (ZipOutputStream zipStream = new ZipOutputStream(fStream))
                {
                    // Here zipStream owns fStream, so the writers' Close also closes the output
                    // file.
                    if (Directory.Exists(sourcePath))
                    {
                        return ZipFileDirectory(sourcePath, password, compType, zipStream);
                    }
                    else if (File.Exists(sourcePath))
                    {
                        return ZipFile(sourcePath, password, compType, zipStream);
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// 压缩文件（夹）
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="compFilePath"></param>
        /// <returns></returns>
        public static bool Zip(string sourcePath, string compFilePath)
        {
            return Zip(sourcePath, compFilePath, null, CompressType.Conventional);
        }

        /// <summary>
        /// 压缩文件到Byte数组
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool Zip(string sourcePath, out byte[] data)
        {
            return Zip(sourcePath, out data, null, CompressType.Conventional);
        }

        #endregion 文件压缩

        #region 文件解压

        /// <summary>
        /// 解压缩文件
        /// </summary>
        /// <param name="sourcePath">解压文件存储的目录</param>
        /// <param name="compFilePath">要解压的文件</param>
        /// <param name="password">解压密码</param>
        public static void UnZip(string sourcePath, string compFilePath, string password)
        {
            // The existence check and the FileType.ZIP check both run before the file is opened,
            // so a missing or non-ZIP file throws before sourcePath is created.
            if (!File.Exists(compFilePath))
            {
                throw new FileNotFoundException("指定要解压的文件: " + compFilePath + " 不存在!");
            }

            var fileInfo = new FileInfo(compFilePath);
            if (fileInfo.GetFileType() != FileType.ZIP)
            {
                throw new Exception("指定要解压的文件不是ZIP格式");
            }

            // Closed here too, in case UnZip fails before its ZipInputStream takes the stream over.
            using (FileStream stream = File.OpenRead(compFilePath))
            {
                UnZip(sourcePath, stream, password);
            }
        }

        /// <summary>
        /// 解压缩文件
        /// </summary>
        /// <param name="sourcePath">解压文件存储的目录</param>
        /// <param name="data">要解压的数据</param>
        /// <param name="password">解压密码</param>
        public static void UnZip(string sourcePath, byte[] data, string password)
        {
            // The bytes are copied into a new stream and rewound, since ZipInputStream reads from
            // the stream's current position.
            MemoryStream stream = new MemoryStream();
            stream.Write(data, 0, data.Length);
            stream.Seek(0, SeekOrigin.Begin);

            UnZip(sourcePath, stream, password);
        }

        /// <summary>
        /// 解压缩数据为Byte数组
        /// </summary>
        /// <param name="sourceData">压缩转换成Byte数据</param>
        /// <param name="data">要解压的数据</param>
        /// <param name="password">解压密码</param>
        public static void UnZip(out byte[] sourceData, byte[] data, string password)
        {
            // Same copy and rewind as above, but the entries are read into memory instead of onto
            // disk.
            MemoryStream stream = new MemoryStream();
            stream.Write(data, 0, data.Length);
            stream.Seek(0, SeekOrigin.Begin);
            UnZip(out sourceData, stream, password);
        }

        /// <summary>
        /// 解压缩数据为Byte数组
        /// </summary>
        /// <param name="sourceData">压缩转换成Byte数据</param>
        /// <param name="data">要解压的数据</param>
        public static void UnZip(out byte[] sourceData, byte[] data)
        {
            UnZip(out sourceData, data, null);
        }

        /// <summary>
        /// 解压缩为byte数组
        /// </summary>
        /// <param name="sourceData">转为Byte数组</param>
        /// <param name="comStream"></param>
        /// <param name="password"></param>
        private static void UnZip(out byte[] sourceData, Stream comStream, string password)
        {
            ZipInputStream zipStream = null;
            ZipEntry entry = null;
            // sourceData stays null when the archive has no entry with a non-empty name.
            sourceData = null;
            // One buffer collects every entry in turn with no separator: entries holding abc and
            // de give abcde.
            MemoryStream output = new MemoryStream();

            try
            {
                zipStream = new ZipInputStream(comStream);
                // The password is set before the first GetNextEntry so that encrypted entries can
                // be read.
                zipStream.Password = password;
                while ((entry = zipStream.GetNextEntry()) != null)
                {
                    // Entries with an empty name are skipped, and their content is not copied.
                    if (entry.Name != string.Empty)
                    {
                        // Each named entry is read to its end, stored size or not, and appended
                        // after the entries before it.
                        zipStream.CopyTo(output);
                        // ToArray copies the whole buffer after each entry, so the copy made after
                        // the last named entry is the one returned.
                        sourceData = output.ToArray();
                    }
                }
            }
            finally
            {
                if (entry != null)
                {
                    entry = null;
                }
                if (zipStream != null)
                {
                    zipStream.Close();
                    zipStream = null;
                }

                //防止内存溢出
                GC.Collect();
                GC.Collect(1);
            }
        }

        /// <summary>
        /// 解压缩文件（流）
        /// </summary>
        /// <param name="sourcePath">解压文件存储的目录</param>
        /// <param name="comStream">压缩流</param>
        /// <param name="password">解压密码</param>
        private static void UnZip(string sourcePath, Stream comStream, string password)
        {
            // Directory.CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(sourcePath))
            {
                //如果路径不存在，则创建
                Directory.CreateDirectory(sourcePath);
            }

            ZipInputStream zipStream = null;
            ZipEntry entry = null;
            string pathName;
            FileStream stream = null;

            try
            {
                // ZipInputStream takes over comStream, so closing it in finally closes comStream
                // as well.
                zipStream = new ZipInputStream(comStream);
                zipStream.Password = password;
                while ((entry = zipStream.GetNextEntry()) != null)
                {
                    if (entry.Name != string.Empty)
                    {
                        // Each entry name is resolved under sourcePath and throws if it points
                        // outside, before anything is created for that entry.
                        pathName = GetEntryPath(sourcePath, entry.Name);

                        //如果entry是文件夹
                        if (pathName.EndsWith("/") || pathName.EndsWith(@"\"))
                        {
                            Directory.CreateDirectory(pathName);
                        }
                        else
                        {
                            // An archive need not hold an entry for each folder of its files.
                            Directory.CreateDirectory(Path.GetDirectoryName(pathName));
                            stream = File.Create(pathName);
                            // Copies in blocks of 2048 bytes; Read returns 0 at the end of the
                            // current entry, which ends the loop.
                            int len = 2048;
                            byte[] data = new byte[len];
                            while (true)
                            {
                                len = zipStream.Read(data, 0, data.Length);
                                if (len > 0)
                                {
                                    stream.Write(data, 0, len);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            // Each file is closed as soon as its entry is copied, so at most one
                            // output file is open at a time; the finally block closes one left
                            // open by an exception.
                            stream.Close();
                            stream = null;
                        }
                    }
                }
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
                if (entry != null)
                {
                    entry = null;
                }
                if (zipStream != null)
                {
                    zipStream.Close();
                    zipStream = null;
                }

                //防止内存溢出
                GC.Collect();
                GC.Collect(1);
            }
        }

        /// <summary>
        /// 获取压缩条目在解压目录下的完整路径，条目须位于解压目录之内
        /// </summary>
        /// <param name="basePath">解压文件存储的目录</param>
        /// <param name="entryName">压缩条目名称</param>
        /// <returns>条目的完整路径</returns>
        private static string GetEntryPath(string basePath, string entryName)
        {
            string baseFull = Path.GetFullPath(basePath);
            string baseRoot = baseFull.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            // Trimming and then adding back one separator makes D:\out and D:\out\ give the same
            // prefix D:\out\, and that separator keeps a sibling such as D:\outdoor from passing
            // the check.
            string basePrefix = baseRoot + Path.DirectorySeparatorChar;
            // With base D:\out, entry a/b.txt resolves to D:\out\a\b.txt and passes; entry
            // ../x.txt resolves to D:\x.txt and throws.
            string fullPath = Path.GetFullPath(Path.Combine(baseFull, entryName));
            string trimmed = fullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            // Both tests ignore case. The second test admits an entry that resolves to the base
            // folder itself, such as ., whose full path D:\out has no trailing separator and so
            // fails the prefix test.
            if (!fullPath.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(trimmed, baseRoot, StringComparison.OrdinalIgnoreCase))
            {
                throw new Exception("压缩包中的条目路径无效: " + entryName);
            }
            // A folder entry keeps its trailing separator in the returned path, which the caller
            // uses to tell folders from files.
            return fullPath;
        }

        /// <summary>
        /// 解压缩文件
        /// </summary>
        /// <param name="sourcePath">解压文件存储的目录</param>
        /// <param name="compFilePath">要解压的文件</param>
        public static void UnZip(string sourcePath, string compFilePath)
        {
            UnZip(sourcePath, compFilePath, null);
        }

        /// <summary>
        /// 解压缩为文件
        /// </summary>
        /// <param name="sourcePath">解压文件存储的目录</param>
        /// <param name="data">Byte数组数据</param>
        public static void UnZip(string sourcePath, byte[] data)
        {
            UnZip(sourcePath, data, null);
        }

        #endregion 文件解压
    }
}
