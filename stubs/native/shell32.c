/*
 * Stand-in for shell32.dll's SHGetFileInfo (Windows shell), built as libshell32.so so that Mono
 * finds it for [DllImport("shell32.dll")] in Gallevio.Base.Util's FileInfoExt.
 * Only SHGFI_TYPENAME is served: szTypeName gets the name a Chinese Windows shows for the file's
 * type, found by its extension; an extension with no registered type is named "<EXT> 文件" and a
 * file with none "文件", as the shell does. Without SHGFI_USEFILEATTRIBUTES the file must exist.
 * The struct is the one FileInfoExt declares: no CharSet, so its strings are ANSI, which Mono
 * marshals as UTF-8 on Linux; the path comes in UTF-8 too.
 */
#include <ctype.h>
#include <stdint.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

#define SHGFI_TYPENAME 0x400
#define SHGFI_USEFILEATTRIBUTES 0x10

typedef struct
{
    void *hIcon;
    int iIcon;
    int dwAttributes;
    char szDisplayName[260];
    char szTypeName[80];
} SHFILEINFO;

/* The registered types FileInfoExt tells apart (a Chinese Windows with Office and WinRAR). */
static const char *types[][2] = {
    { "exe", "应用程序" },
    { "dll", "应用程序扩展" },
    { "txt", "文本文档" },
    { "ini", "配置设置" },
    { "rar", "WinRAR 压缩文件" },
    { "doc", "Microsoft Word 文档" },
    { "docx", "Microsoft Word 文档" },
    { "ppt", "Microsoft PowerPoint 演示文稿" },
    { "xls", "Microsoft Excel 工作表" },
    { "tif", "Microsoft Office Document Imaging 文件" },
    { "tiff", "Microsoft Office Document Imaging 文件" },
    { "chm", "已编译的 HTML 帮助文件" },
    { "mp3", "MP3 格式声音" },
};

int SHGetFileInfo(const char *pszPath, int dwFileAttributes, SHFILEINFO *psfi, int cbFileInfo, int uFlags)
{
    struct stat st;
    (void)dwFileAttributes;
    if (pszPath == NULL || psfi == NULL || cbFileInfo < (int)sizeof(SHFILEINFO))
        return 0;
    if (!(uFlags & SHGFI_USEFILEATTRIBUTES) && stat(pszPath, &st) != 0)
        return 0;
    if (!(uFlags & SHGFI_TYPENAME))
        return 1;
    const char *name = strrchr(pszPath, '/');
    const char *dot = strrchr(name ? name : pszPath, '.');
    if (dot == NULL || dot[1] == '\0')
    {
        strcpy(psfi->szTypeName, "文件");
        return 1;
    }
    for (size_t i = 0; i < sizeof(types) / sizeof(types[0]); i++)
    {
        if (strcasecmp(dot + 1, types[i][0]) == 0)
        {
            strcpy(psfi->szTypeName, types[i][1]);
            return 1;
        }
    }
    /* "<EXT> 文件": the extension in capitals, cut to fit the 80-byte field. */
    size_t n = 0;
    for (const char *p = dot + 1; *p && n < sizeof(psfi->szTypeName) - sizeof(" 文件"); p++)
        psfi->szTypeName[n++] = (char)toupper((unsigned char)*p);
    strcpy(psfi->szTypeName + n, " 文件");
    return 1;
}
