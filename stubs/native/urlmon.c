/*
 * Stand-in for urlmon.dll's FindMimeFromData (Windows URL monikers), built as liburlmon.so so that
 * Mono finds it for [DllImport("urlmon.dll")] in Gallevio.Base.Util's FileInfoExt.
 * Only data sniffing is done: the MIME type is told from the first bytes of pBuffer; the URL, the
 * proposed type and the flags are not used (FileInfoExt passes none).
 * The type comes back in *ppwzMimeOut as a UTF-16 string (what Marshal.PtrToStringUni reads) from
 * malloc, which Mono's Marshal.FreeCoTaskMem releases with free() on Linux.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define S_OK 0
#define E_INVALIDARG 0x80070057u
#define E_OUTOFMEMORY 0x8007000Eu

static int starts(const unsigned char *b, uint32_t n, const char *sig, uint32_t len)
{
    return n >= len && memcmp(b, sig, len) == 0;
}

/* Whether an HTML tag from the known list opens anywhere in the buffer (case-insensitive). */
static int has_html_tag(const unsigned char *b, uint32_t n)
{
    static const char *tags[] = { "<html", "<head", "<title", "<body", "<script", "<table", "<a href",
        "<pre", "<img", "<plaintext", "<!doctype html", NULL };
    for (uint32_t i = 0; i < n; i++)
    {
        if (b[i] != '<')
            continue;
        for (int t = 0; tags[t]; t++)
        {
            size_t len = strlen(tags[t]);
            if (n - i >= len && strncasecmp((const char *)b + i, tags[t], len) == 0)
                return 1;
        }
    }
    return 0;
}

/* Text holds no control bytes but tab, line feed, form feed and carriage return; a zero byte
   (also the padding after a short file) makes the data binary. */
static int is_text(const unsigned char *b, uint32_t n)
{
    for (uint32_t i = 0; i < n; i++)
    {
        if (b[i] < 0x20 && b[i] != '\t' && b[i] != '\n' && b[i] != '\f' && b[i] != '\r')
            return 0;
    }
    return 1;
}

static const char *sniff(const unsigned char *b, uint32_t n)
{
    uint32_t i = 0;
    if (starts(b, n, "{\\rtf", 5))
        return "text/richtext";
    if (starts(b, n, "%PDF", 4))
        return "application/pdf";
    if (starts(b, n, "GIF87a", 6) || starts(b, n, "GIF89a", 6))
        return "image/gif";
    if (starts(b, n, "\x89PNG\r\n\x1a\n", 8))
        return "image/x-png";
    if (starts(b, n, "\xff\xd8", 2))
        return "image/pjpeg";
    if (starts(b, n, "BM", 2))
        return "image/bmp";
    if (starts(b, n, "RIFF", 4) && n >= 12 && memcmp(b + 8, "AVI ", 4) == 0)
        return "video/avi";
    if (starts(b, n, "MZ", 2))
        return "application/x-msdownload";
    if (starts(b, n, "PK\x03\x04", 4) || starts(b, n, "PK\x05\x06", 4))
        return "application/x-zip-compressed";
    while (i < n && (b[i] == ' ' || b[i] == '\t' || b[i] == '\r' || b[i] == '\n'))
        i++;
    if (starts(b + i, n - i, "<?xml", 5))
        return "text/xml";
    if (has_html_tag(b, n))
        return "text/html";
    return is_text(b, n) ? "text/plain" : "application/octet-stream";
}

uint32_t FindMimeFromData(uint32_t pBC, const char *pwzUrl, const unsigned char *pBuffer, uint32_t cbSize,
    const char *pwzMimeProposed, uint32_t dwMimeFlags, uint16_t **ppwzMimeOut, uint32_t dwReserved)
{
    (void)pBC; (void)pwzUrl; (void)pwzMimeProposed; (void)dwMimeFlags; (void)dwReserved;
    if (pBuffer == NULL || ppwzMimeOut == NULL)
        return E_INVALIDARG;
    const char *mime = sniff(pBuffer, cbSize);
    size_t len = strlen(mime);
    uint16_t *out = malloc((len + 1) * sizeof(uint16_t));
    if (out == NULL)
        return E_OUTOFMEMORY;
    for (size_t i = 0; i <= len; i++)
        out[i] = (unsigned char)mime[i];
    *ppwzMimeOut = out;
    return S_OK;
}
