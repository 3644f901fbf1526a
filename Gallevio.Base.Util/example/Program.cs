/*
 * Walks through the library the way a caller would use it. It hex-encodes a string and decodes it
 * back, checks a phone number and makes a letter code. It then masks a keyword, zips a file and
 * unpacks it again, and stores and reads an ini value. When a first argument is given, it also
 * lists that FTP folder. All files go under one folder in the temp directory;
 * Directory.CreateDirectory leaves that folder as it is if it already exists, so repeated runs
 * reuse it.
 */
using System;
using System.IO;
using System.Text;
using Gallevio.Base.Util;
using Gallevio.Base.Util.Compress;
using Gallevio.Base.Util.KeyWord;

namespace Gallevio.Base.Util.Example
{
    /// <summary>
    /// 示例：以用户的方式调用 Gallevio.Base.Util
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            string dir = Path.Combine(Path.GetTempPath(), "gallevio-util-example");
            Directory.CreateDirectory(dir);

            string hex = CodingHelper.StringToHex("你好", Encoding.UTF8);
            Console.WriteLine("hex: " + hex + " -> " + CodingHelper.HexToString(hex, Encoding.UTF8));
            Console.WriteLine("13800000000 is mobile: " + ValidateHelper.IsMobile("13800000000"));
            Console.WriteLine("verification code: " + RandomHelper.CreateLetterCode(6));

            KeyWordHelper keyWord = new KeyWordHelper();
            // The table is built with true, which makes matching ignore case, so "Secret" in the
            // sentence is masked although the list holds "secret".
            var words = KeyWordHelper.GetKeyWordArray(new[] { "secret" }, true);
            Console.WriteLine("filtered: " + keyWord.FilterSingleThread("a Secret word", words));

            string source = Path.Combine(dir, "note.txt");
            File.WriteAllText(source, "zipped and back");
            string zipFile = Path.Combine(dir, "note.zip");
            CompressHelper.Zip(source, zipFile);
            Console.WriteLine("note.zip is " + new FileInfo(zipFile).GetFileType());
            string target = Path.Combine(dir, "unzipped");
            // UnZip takes the target folder first and the archive second, the reverse of Zip's
            // order; the entry keeps its file name, so the text is read back from target/note.txt.
            CompressHelper.UnZip(target, zipFile);
            Console.WriteLine("unzipped: " + File.ReadAllText(Path.Combine(target, "note.txt")));

            IniHelper ini = new IniHelper(Path.Combine(dir, "settings.ini"));
            ini.Write("Server", "Port", "8080");
            Console.WriteLine("ini Server.Port = " + ini.Read("Server", "Port"));

            // 给出 FTP 目录地址时列出其内容和文件大小
            if (args.Length > 0)
            {
                // Each listed name is appended to the folder address from the command line to ask
                // the server for that file's size; directories are only marked and no size is
                // asked for them.
                foreach (FTPDetailMOD detail in FTPHelper.GetDetailList(args[0], Encoding.UTF8))
                {
                    Console.WriteLine("ftp: " + detail.Name + (detail.IsDirectory ? " <DIR>"
                        : " " + FTPHelper.GetFileSize(args[0] + "/" + detail.Name) + " bytes, " + detail.LastModified));
                }
            }
        }
    }
}
