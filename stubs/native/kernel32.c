/*
 * Stand-in for kernel32.dll's GetPrivateProfileString and WritePrivateProfileString (Windows INI
 * files), built as libkernel32.so so that Mono finds it for [DllImport("kernel32")] in
 * Gallevio.Base.Util's IniHelper. The strings are ANSI (no CharSet), which Mono passes as UTF-8.
 * Section and key names are matched without case and with surrounding blanks ignored; lines starting
 * with ';' are comments. Reading takes a section and a key (the listing forms for a null section or
 * key are not served: IniHelper never uses them). Writing sets a key (the section is added at the end
 * if missing), deletes a key (value null) or a whole section (key null); new lines end in CR LF.
 * Both return types are 64-bit, as IniHelper declares them (long).
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct
{
    const char *p;   /* start of the line */
    size_t len;      /* length without the line end */
    size_t full;     /* length with the line end */
} line_t;

/* The whole file, or NULL when it cannot be read (then there is nothing in it). */
static char *read_all(const char *path, size_t *n)
{
    FILE *f = fopen(path, "rb");
    char *buf = NULL;
    *n = 0;
    if (f == NULL)
        return NULL;
    if (fseek(f, 0, SEEK_END) == 0)
    {
        long size = ftell(f);
        if (size >= 0 && (buf = malloc((size_t)size + 1)) != NULL)
        {
            rewind(f);
            *n = fread(buf, 1, (size_t)size, f);
        }
    }
    fclose(f);
    return buf;
}

static size_t split(const char *buf, size_t n, line_t *lines)
{
    size_t count = 0, i = 0;
    while (i < n)
    {
        size_t start = i;
        while (i < n && buf[i] != '\n')
            i++;
        lines[count].p = buf + start;
        lines[count].len = i - start;
        if (lines[count].len > 0 && buf[i - 1] == '\r')
            lines[count].len--;
        if (i < n)
            i++;
        lines[count++].full = i - start;
    }
    return count;
}

static void trim(const char **s, size_t *len)
{
    while (*len > 0 && (**s == ' ' || **s == '\t'))
    {
        (*s)++;
        (*len)--;
    }
    while (*len > 0 && ((*s)[*len - 1] == ' ' || (*s)[*len - 1] == '\t'))
        (*len)--;
}

static int same(const char *s, size_t len, const char *name)
{
    const char *n = name;
    size_t nlen = strlen(name);
    trim(&n, &nlen);
    return len == nlen && strncasecmp(s, n, len) == 0;
}

/* 1 if the line is a section header, and then the trimmed name. */
static int header(const line_t *l, const char **name, size_t *nlen)
{
    const char *s = l->p;
    size_t len = l->len;
    trim(&s, &len);
    if (len == 0 || s[0] != '[')
        return 0;
    const char *end = memchr(s, ']', len);
    *name = s + 1;
    *nlen = end ? (size_t)(end - s - 1) : len - 1;
    trim(name, nlen);
    return 1;
}

/* 1 if the line sets the key, and then its trimmed value. */
static int key_line(const line_t *l, const char *key, const char **val, size_t *vlen)
{
    const char *s = l->p;
    size_t len = l->len;
    trim(&s, &len);
    const char *eq = memchr(s, '=', len);
    if (len == 0 || s[0] == ';' || eq == NULL)
        return 0;
    size_t klen = (size_t)(eq - s);
    trim(&s, &klen);
    if (!same(s, klen, key))
        return 0;
    *val = eq + 1;
    *vlen = (size_t)(l->p + l->len - *val);
    trim(val, vlen);
    return 1;
}

/* Finds the section's header line (*sec, -1 if none), the line after its last non-blank line
   (*end) and, if key is given, the key's line (*at, -1 if none). */
static void find(const line_t *lines, size_t count, const char *section, const char *key,
    long *sec, long *end, long *at)
{
    const char *name, *val;
    size_t nlen, vlen;
    *sec = *end = *at = -1;
    for (size_t i = 0; i < count; i++)
    {
        if (header(&lines[i], &name, &nlen))
        {
            if (*sec >= 0)
                return;
            if (same(name, nlen, section))
            {
                *sec = (long)i;
                *end = (long)i + 1;
            }
            continue;
        }
        if (*sec < 0)
            continue;
        const char *s = lines[i].p;
        size_t len = lines[i].len;
        trim(&s, &len);
        if (len > 0)
            *end = (long)i + 1;
        if (key != NULL && *at < 0 && key_line(&lines[i], key, &val, &vlen))
            *at = (long)i;
    }
}

uint32_t GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size,
    const char *path)
{
    size_t n, count, vlen;
    const char *val;
    long sec, end, at;
    char *buf;
    line_t *lines;
    if (ret == NULL || size <= 0)
        return 0;
    if (section == NULL || key == NULL)
    {
        ret[0] = '\0';
        return 0;
    }
    val = def ? def : "";
    vlen = strlen(val);
    while (vlen > 0 && (val[vlen - 1] == ' ' || val[vlen - 1] == '\t'))
        vlen--;
    buf = read_all(path, &n);
    lines = malloc((n + 1) * sizeof(line_t));
    if (buf != NULL && lines != NULL)
    {
        count = split(buf, n, lines);
        find(lines, count, section, key, &sec, &end, &at);
        if (at >= 0)
        {
            key_line(&lines[at], key, &val, &vlen);
            /* Matching quotes around a value are dropped. */
            if (vlen >= 2 && (val[0] == '"' || val[0] == '\'') && val[vlen - 1] == val[0])
            {
                val++;
                vlen -= 2;
            }
        }
    }
    if (vlen > (size_t)size - 1)
    {
        vlen = (size_t)size - 1;
        /* A UTF-8 character is not cut in two. */
        while (vlen > 0 && ((unsigned char)val[vlen] & 0xC0) == 0x80)
            vlen--;
    }
    memcpy(ret, val, vlen);
    ret[vlen] = '\0';
    free(lines);
    free(buf);
    return (uint32_t)vlen;
}

int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    size_t n, count, i;
    long sec, end, at;
    int ok;
    char *buf;
    line_t *lines;
    FILE *f;
    if (section == NULL)
        return 0;
    buf = read_all(path, &n);
    lines = malloc((n + 1) * sizeof(line_t));
    if (lines == NULL)
    {
        free(buf);
        return 0;
    }
    count = split(buf, n, lines);
    find(lines, count, section, key, &sec, &end, &at);
    /* Deleting what is not there leaves the file as it is. */
    if (value == NULL && (key == NULL ? sec < 0 : at < 0))
    {
        free(lines);
        free(buf);
        return 1;
    }
    f = fopen(path, "wb");
    if (f == NULL)
    {
        free(lines);
        free(buf);
        return 0;
    }
    for (i = 0; i < count; i++)
    {
        /* A null key drops the section's header and its lines; a null value drops the key's line. */
        if (key == NULL && sec >= 0 && (long)i >= sec && (long)i < end)
            continue;
        if ((long)i == at)
        {
            if (value != NULL)
                fprintf(f, "%s=%s%s", key, value, lines[i].full > lines[i].len ? "\r\n" : "");
            continue;
        }
        fwrite(lines[i].p, 1, lines[i].full, f);
        /* A new key goes after the section's last non-blank line. */
        if (key != NULL && value != NULL && at < 0 && (long)i == end - 1)
        {
            if (lines[i].full == lines[i].len)
                fputs("\r\n", f);
            fprintf(f, "%s=%s\r\n", key, value);
        }
    }
    if (key != NULL && value != NULL && sec < 0)
    {
        if (count > 0 && lines[count - 1].full == lines[count - 1].len)
            fputs("\r\n", f);
        fprintf(f, "[%s]\r\n%s=%s\r\n", section, key, value);
    }
    ok = fclose(f) == 0;
    free(lines);
    free(buf);
    return ok;
}
