namespace Gallevio.Base.Util
{
    /// <summary>  
    /// 文件类型的具体枚举
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// 未知，无法识别的
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// bmp格式的图片
        /// </summary>
        BMP = 1,

        /// <summary>
        /// jpg格式的图片
        /// </summary>
        JPG = 2,

        /// <summary>
        /// gif格式的图片
        /// </summary>
        GIF = 3,

        /// <summary>
        /// tif格式的图片
        /// </summary>
        TIF = 4,

        /// <summary>
        /// png格式的图片
        /// </summary>
        PNG = 5,

        /// <summary>
        /// 非知名图片格式类型
        /// </summary>
        UnknownImage = 6,

        /// <summary>
        /// 压缩文件.zip
        /// </summary>
        ZIP = 7,

        /// <summary>
        /// 压缩文件.rar后缀
        /// </summary>
        RAR = 8,

        /// <summary>
        /// 视频文件.avi
        /// </summary>
        AVI = 9,

        /// <summary>
        /// 音频文件.mp3
        /// </summary>
        MP3 = 10,

        /// <summary>
        /// 视频文件.mp4
        /// </summary>
        MP4 = 11,

        /// <summary>
        /// rm,rmvb格式文件
        /// </summary>
        RMVB = 12,

        /// <summary>
        /// 可执行文件.exe
        /// </summary>
        EXE = 13,

        /// <summary>
        /// 文本文件.txt
        /// </summary>
        TXT = 14,

        /// <summary>
        /// 配置文件.ini
        /// </summary>
        INI = 15,

        /// <summary>
        /// 富文本文档.rtf
        /// </summary>
        RTF = 16,

        /// <summary>
        /// 便携文档.pdf
        /// </summary>
        PDF = 17,

        /// <summary>
        /// 链接库文件.dll
        /// </summary>
        DLL = 18,

        /// <summary>
        /// 办公文档.doc
        /// </summary>
        DOC = 19,

        /// <summary>
        /// 演示文稿.ppt
        /// </summary>
        PPT = 20,

        /// <summary>
        /// excel表格.xls
        /// </summary>
        XLS = 21,

        /// <summary>
        /// excel表格.xlsx
        /// </summary>
        XLSX = 22,

        /// <summary>
        /// 编译后的帮助文件.chm
        /// </summary>
        CHM = 23,

        /// <summary>
        /// 网页文件.html
        /// </summary>
        HTML = 24,

        /// <summary>
        /// XML文档.xml
        /// </summary>
        XML = 25

    }
}
