/* Stand-in for the Windows kernel32.dll calls the library imports (see README "Windows stand-in"):
 * GetPrivateProfileString / WritePrivateProfileString over real INI files (DaldeRex/IniFile.cs) and
 * GlobalLock / GlobalUnlock / GlobalSize / GlobalFree over real memory (PdfPrintingNet printing).
 * Mono passes C# strings as UTF-8 char* and a StringBuilder as a char buffer. */
#include <malloc.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* Windows paths: backslashes become slashes. Returns a malloc'd copy. */
static char *ini_path(const char *path)
{
    char *p = strdup(path), *c;
    for (c = p; *c; c++)
        if (*c == '\\')
            *c = '/';
    return p;
}

/* Whole file as a malloc'd string ("" when it does not exist), NULL on error. */
static char *read_all(const char *path)
{
    FILE *f = fopen(path, "rb");
    char *buf;
    long n;
    if (!f)
        return strdup("");
    fseek(f, 0, SEEK_END);
    n = ftell(f);
    fseek(f, 0, SEEK_SET);
    buf = malloc(n + 1);
    if (buf && fread(buf, 1, n, f) != (size_t)n) {
        free(buf);
        buf = NULL;
    }
    if (buf)
        buf[n] = 0;
    fclose(f);
    return buf;
}

/* Trims spaces and tabs from both ends of [*s, *e). */
static void trim(const char **s, const char **e)
{
    while (*s < *e && (**s == ' ' || **s == '\t'))
        (*s)++;
    while (*e > *s && ((*e)[-1] == ' ' || (*e)[-1] == '\t' || (*e)[-1] == '\r'))
        (*e)--;
}

static int same(const char *s, const char *e, const char *name)
{
    return (size_t)(e - s) == strlen(name) && strncasecmp(s, name, e - s) == 0;
}

/* Finds key in section (both matched case-insensitively). On success line..line_end spans the
 * whole key line and val..val_end the trimmed value. sect_end is set past the section's last
 * non-blank line, where a new key goes, and found_sect says whether the section exists. */
static int find_key(const char *text, const char *section, const char *key, const char **line,
                    const char **line_end, const char **val, const char **val_end,
                    const char **sect_end, int *found_sect)
{
    const char *p = text, *in_sect = NULL;
    *found_sect = 0;
    while (*p) {
        const char *end = strchr(p, '\n'), *s = p, *e, *eq;
        if (!end)
            end = p + strlen(p);
        e = end;
        trim(&s, &e);
        if (s < e && *s == '[') {
            const char *ns = s + 1, *ne = memchr(s, ']', e - s);
            if (in_sect)
                return 0;
            if (ne) {
                trim(&ns, &ne);
                if (same(ns, ne, section)) {
                    in_sect = p;
                    *found_sect = 1;
                    *sect_end = *end ? end + 1 : end;
                }
            }
        } else if (in_sect && s < e && *s != ';' && (eq = memchr(s, '=', e - s))) {
            const char *ks = s, *ke = eq, *vs = eq + 1, *ve = e;
            trim(&ks, &ke);
            trim(&vs, &ve);
            if (same(ks, ke, key)) {
                /* A value in matching quotes loses them, as on Windows. */
                if (ve - vs >= 2 && (*vs == '"' || *vs == '\'') && ve[-1] == *vs) {
                    vs++;
                    ve--;
                }
                *line = p;
                *line_end = *end ? end + 1 : end;
                *val = vs;
                *val_end = ve;
                return 1;
            }
        }
        p = *end ? end + 1 : end;
        if (in_sect && s < e)
            *sect_end = p;
    }
    return 0;
}

/* Copies the value of key in section, or def when it is absent, into buf (size chars with the
 * terminating NUL, truncated to fit); returns the number of chars copied without the NUL. Only the
 * form with a section and a key is served (the library never lists sections or keys). */
int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buf,
                            int size, const char *file)
{
    const char *src = def ? def : "", *src_end, *line, *line_end, *sect_end;
    char *path, *text = NULL;
    int found_sect, n;
    if (!buf || size <= 0)
        return 0;
    src_end = src + strlen(src);
    if (section && key && file) {
        path = ini_path(file);
        text = read_all(path);
        free(path);
        if (text)
            find_key(text, section, key, &line, &line_end, &src, &src_end, &sect_end, &found_sect);
    }
    n = src_end - src;
    if (n > size - 1)
        n = size - 1;
    memcpy(buf, src, n);
    buf[n] = 0;
    free(text);
    return n;
}

/* Sets key=value in section, adding the section and the key when missing, and writes the file
 * (creating it). Returns nonzero on success. The delete forms (NULL key or value) are not served. */
long WritePrivateProfileString(const char *section, const char *key, const char *value,
                               const char *file)
{
    const char *line, *line_end, *val, *val_end, *sect_end;
    char *path, *text;
    FILE *f;
    int found_sect, ok;
    if (!section || !key || !value || !file)
        return 0;
    path = ini_path(file);
    text = read_all(path);
    if (!text || !(f = fopen(path, "wb"))) {
        free(text);
        free(path);
        return 0;
    }
    if (find_key(text, section, key, &line, &line_end, &val, &val_end, &sect_end, &found_sect)) {
        fwrite(text, 1, line - text, f);
        fprintf(f, "%s=%s\n", key, value);
        fputs(line_end, f);
    } else if (found_sect) {
        /* New key after the section's last line. */
        const char *at = sect_end;
        fwrite(text, 1, at - text, f);
        if (at > text && at[-1] != '\n')
            fputc('\n', f);
        fprintf(f, "%s=%s\n", key, value);
        fputs(at, f);
    } else {
        fputs(text, f);
        if (*text && text[strlen(text) - 1] != '\n')
            fputc('\n', f);
        fprintf(f, "[%s]\n%s=%s\n", section, key, value);
    }
    ok = !ferror(f);
    ok = (fclose(f) == 0) && ok;
    free(text);
    free(path);
    return ok;
}

/* Memory here is fixed: a handle is the block's own address (as with GMEM_FIXED), so locking gives
 * the handle back and unlocking has nothing to do. Blocks come from malloc (Mono's
 * Marshal.AllocHGlobal), so GlobalSize asks the allocator for the block's size and GlobalFree
 * frees it. */
void *GlobalLock(void *mem)
{
    return mem;
}

/* 0: the block is no longer locked. */
intptr_t GlobalUnlock(void *mem)
{
    return 0;
}

size_t GlobalSize(void *mem)
{
    return mem ? malloc_usable_size(mem) : 0;
}

/* NULL: freed. */
void *GlobalFree(void *mem)
{
    free(mem);
    return NULL;
}
