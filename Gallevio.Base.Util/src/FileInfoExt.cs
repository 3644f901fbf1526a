/*
 * Guesses what kind of file a FileInfo points to, in two stages. GetFileType first reads up to 256
 * leading bytes and asks urlmon's FindMimeFromData for a MIME type, and most types map straight to
 * a FileType value. For the MIME types that several formats share (executable, zip and generic
 * binary), it then asks the shell through SHGetFileInfo for the file's type name and chooses by
 * that text. For one of those names it also looks at the extension. The enums and the struct exist
 * only to feed that shell call.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
namespace Gallevio.Base.Util
{
    public static class FileInfoExt
    {
        /// <summary>
        /// Sniffs a MIME type from a byte buffer; the result comes back as a native string that the
        /// caller must free with FreeCoTaskMem.
        /// </summary>
        [DllImport("urlmon.dll", CharSet = CharSet.Auto)]
        private static extern uint FindMimeFromData(
            uint pBC,
            [MarshalAs(UnmanagedType.LPStr)] string pwzUrl,
            [MarshalAs(UnmanagedType.LPArray)] System.Byte[] pBuffer,
            uint cbSize,
            [MarshalAs(UnmanagedType.LPStr)] string pwzMimeProposed,
            uint dwMimeFlags,
            out IntPtr ppwzMimeOut,
            uint dwReserved
        );

        /// <summary>
        /// Win32 file attribute bits; only FILE_ATTRIBUTE_NORMAL is used, as the attributes assumed
        /// for the path.
        /// </summary>
        private enum FileAttributeFlags
        {
            FILE_ATTRIBUTE_READONLY = 0x1,
            FILE_ATTRIBUTE_HIDDEN = 0x2,
            FILE_ATTRIBUTE_SYSTEM = 0x4,
            FILE_ATTRIBUTE_DIRECTORY = 0x10,
            FILE_ATTRIBUTE_ARCHIVE = 0x20,
            FILE_ATTRIBUTE_DEVICE = 0x40,
            FILE_ATTRIBUTE_NORMAL = 0x80,
            FILE_ATTRIBUTE_TEMPORARY = 0x100,
            FILE_ATTRIBUTE_SPARSE_FILE = 0x200,
            FILE_ATTRIBUTE_REPARSE_POINT = 0x400,
            FILE_ATTRIBUTE_COMPRESSED = 0x800,
            FILE_ATTRIBUTE_OFFLINE = 0x1000,
            FILE_ATTRIBUTE_NOT_CONTENT_INDEXED = 0x2000,
            FILE_ATTRIBUTE_ENCRYPTED = 0x4000
        }
        /// <summary>
        /// Layout filled in by SHGetFileInfo; the two strings are fixed inline buffers of 260 and
        /// 80 characters, so the field order and sizes must stay as they are for the marshaller.
        /// </summary>
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public int dwAttributes;
            [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }
        /// <summary>
        /// SHGetFileInfo request flags; GetTypeName asks only for SHGFI_TYPENAME.
        /// </summary>
        private enum GetFileInfoFlags
        {
            SHGFI_ICON = 0x000000100,     // get icon 
            SHGFI_DISPLAYNAME = 0x000000200,     // get display name 
            SHGFI_TYPENAME = 0x000000400,     // get type name 
            SHGFI_ATTRIBUTES = 0x000000800,     // get attributes 
            SHGFI_ICONLOCATION = 0x000001000,     // get icon location 
            SHGFI_EXETYPE = 0x000002000,     // return exe type 
            SHGFI_SYSICONINDEX = 0x000004000,     // get system icon index 
            SHGFI_LINKOVERLAY = 0x000008000,     // put a link overlay on icon 
            SHGFI_SELECTED = 0x000010000,     // show icon in selected state 
            SHGFI_ATTR_SPECIFIED = 0x000020000,     // get only specified attributes 
            SHGFI_LARGEICON = 0x000000000,     // get large icon 
            SHGFI_SMALLICON = 0x000000001,     // get small icon 
            SHGFI_OPENICON = 0x000000002,     // get open icon 
            SHGFI_SHELLICONSIZE = 0x000000004,     // get shell size icon 
            SHGFI_PIDL = 0x000000008,     // pszPath is a pidl 
            SHGFI_USEFILEATTRIBUTES = 0x000000010,     // use passed dwFileAttribute 
            SHGFI_ADDOVERLAYS = 0x000000020,     // apply the appropriate overlays 
            SHGFI_OVERLAYINDEX = 0x000000040      // Get the index of the overlay 
        }
        /// <summary>
        /// Imported under the name GetFileInfo; its int result is not read, and psfi is filled in
        /// place.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHGetFileInfo")]
        private static extern int GetFileInfo(
               string pszPath, // The file spec.
               int dwFileAttributes, // File attribute.
               ref SHFILEINFO psfi,
               int cbFileInfo,
               int uFlags);

        /// <summary>
        /// Returns the sniffed MIME type of a file. A missing file throws FileNotFoundException
        /// before the try, so that exception reaches the caller. Only failures of the native lookup
        /// and marshalling become the text 未知, which matches no case in GetFileType and so yields
        /// FileType.Unknown.
        /// </summary>
        private static string GetMimeFromFile(string filename)
        {
            if (!File.Exists(filename))
                throw new FileNotFoundException(filename + " not found");

            // Only the first 256 bytes are examined; a shorter file leaves the rest of the buffer
            // zero, and 256 is still the size passed on.
            byte[] buffer = new byte[256];
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                if (fs.Length >= 256)
                    fs.Read(buffer, 0, 256);
                else
                    fs.Read(buffer, 0, (int)fs.Length);
            }
            try
            {
                System.IntPtr mimeTypePtr;
                // No URL and no proposed type are given, so the answer rests on the buffer alone.
                FindMimeFromData(0, null, buffer, 256, null, 0, out mimeTypePtr, 0);
                string mime = Marshal.PtrToStringUni(mimeTypePtr);
                // The native string is copied into a managed one first and only then freed.
                Marshal.FreeCoTaskMem(mimeTypePtr);
                return mime;
            }
            catch (Exception)
            {
                return "未知";
            }
        }

        /// <summary>
        /// Asks the shell for the display type name of the path, the text a file browser shows in
        /// its type column.
        /// </summary>
        private static string GetTypeName(string fileName)
        {
            SHFILEINFO psfi = new SHFILEINFO();
            // A normal file's attributes, and only the type name asked for: the file need not be
            // opened.
            GetFileInfo(fileName, (int)FileAttributeFlags.FILE_ATTRIBUTE_NORMAL, ref psfi, Marshal.SizeOf(psfi), (int)GetFileInfoFlags.SHGFI_TYPENAME);
            return psfi.szTypeName;
        }

        /// <summary>
        /// Maps a file to a FileType. Example: a PNG's bytes sniff as image/x-png and give
        /// FileType.PNG at once; a .docx sniffs as application/x-zip-compressed, since such files
        /// are zip archives, and only its shell type name then tells it apart from a plain ZIP. The
        /// names compared below are Chinese display names; any other text falls to the default of
        /// its branch.
        /// </summary>
        public static FileType GetFileType(this System.IO.FileInfo fi)
        {
            string mime = GetMimeFromFile(fi.FullName);
            switch (mime)
            {
                case "image/bmp":
                    return FileType.BMP;
                case "image/pjpeg":
                    return FileType.JPG;
                case "image/gif":
                    return FileType.GIF;
                case "image/x-png":
                    return FileType.PNG;
                case "text/richtext":
                    return FileType.RTF;
                case "application/pdf":
                    return FileType.PDF;
                case "text/html":
                    return FileType.HTML;
                case "application/x-msdownload":
                    // Executables and libraries share one MIME type, so the shell's type name
                    // decides; an unmatched name gives Unknown.
                    switch (GetTypeName(fi.FullName))
                    {
                        case "应用程序扩展":
                            return FileType.DLL;
                        case "应用程序":
                            return FileType.EXE;
                        default:
                            return FileType.Unknown;
                    }
                case "video/avi":
                    return FileType.AVI;
                case "text/xml":
                    return FileType.XML;
                case "application/x-zip-compressed":
                    // Any zip-based file whose type name is not listed here is treated as a plain
                    // ZIP.
                    switch (GetTypeName(fi.FullName))
                    {
                        case "Microsoft Word 文档":
                            return FileType.DOC;
                        case "PPTX 文件":
                            return FileType.PPT;
                        case "XLSX 文件":
                            return FileType.XLSX;
                        case "Microsoft Office Excel 工作表":
                            return FileType.XLSX;
                        case "Microsoft Office Excel 97-2003 工作表":
                            return FileType.XLSX;
                        default:
                            return FileType.ZIP;
                    }
                case "application/octet-stream":
                    // Generic binary data covers many formats, so this branch rests entirely on
                    // the type name and defaults to Unknown.
                    switch (GetTypeName(fi.FullName))
                    {
                        case "Microsoft Office Document Imaging 文件":
                            // This one type name is split further by extension, compared in upper
                            // case, so .tif and .TIF both give TIF; other extensions give
                            // UnknownImage.
                            switch (fi.Extension.ToUpper())
                            {
                                case ".TIF":
                                    return FileType.TIF;
                                default:
                                    return FileType.UnknownImage;
                            }
                        case "文本文档":
                            return FileType.TXT;
                        case "配置设置":
                            return FileType.INI;
                        case "WinRAR 压缩文件":
                            return FileType.RAR;
                        case "Microsoft Word 文档":
                            return FileType.DOC;
                        case "Microsoft PowerPoint 演示文稿":
                            return FileType.PPT;
                        case "Microsoft Excel 工作表":
                            return FileType.XLS;
                        case "Microsoft Office Excel 工作表":
                            return FileType.XLS;
                        case "Microsoft Office Excel 97-2003 工作表":
                            return FileType.XLS;
                        case "MP4 文件":
                            return FileType.MP4;
                        case "RMVB 文件":
                            return FileType.RMVB;
                        case "已编译的 HTML 帮助文件":
                            return FileType.CHM;
                        case "MP3 格式声音":
                            return FileType.MP3;
                        default:
                            return FileType.Unknown;
                    }
                default:
                    return FileType.Unknown;
            }
        }


    }
}
