/* Stand-in for the three private-profile (INI file) functions of Windows' kernel32.dll that
 * Galtebex.Utilities.IniFile calls: GetPrivateProfileInt, GetPrivateProfileString and
 * WritePrivateProfileString. Mono has no kernel32, so GaltebexUtilities.dll.config maps
 * Kernel32.dll to this library (libKernel32.so), built by 006_GaltebexUtilities' project.
 * Windows' rules: section and key names match whatever their case, values are trimmed,
 * a missing key gives the default, and a write replaces the key in place or appends it;
 * a file name may separate its folders with '\\' or '/'. */
#include <ctype.h>
#include <limits.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* Opens fn with its '\\' turned into '/'. */
static FILE *open_file(const char *fn, const char *mode)
{
    char *name = strdup(fn), *p;
    FILE *f;
    for (p = name; *p; p++)
        if (*p == '\\') *p = '/';
    f = fopen(name, mode);
    free(name);
    return f;
}

static char *read_file(const char *fn)
{
    FILE *f = open_file(fn, "rb");
    char *buf;
    long n;
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    n = ftell(f);
    fseek(f, 0, SEEK_SET);
    /* A folder opens too, and gives no size that can be read: taken as no file. */
    if (n < 0 || n == LONG_MAX || !(buf = malloc(n + 1))) { fclose(f); return NULL; }
    n = (long)fread(buf, 1, n, f);
    buf[n] = 0;
    fclose(f);
    return buf;
}

/* Copies [s, e) without surrounding blanks into out (size n). */
static void trim_copy(const char *s, const char *e, char *out, size_t n)
{
    size_t len;
    while (s < e && isspace((unsigned char)*s)) s++;
    while (e > s && isspace((unsigned char)e[-1])) e--;
    len = (size_t)(e - s) < n - 1 ? (size_t)(e - s) : n - 1;
    memcpy(out, s, len);
    out[len] = 0;
}

/* Walks the lines of text. For the key in section it sets *kstart/*kend to its line
 * and returns 1; otherwise *kstart is where a new key line goes (end of the section,
 * or NULL when the section is missing). */
static int find_key(const char *text, const char *section, const char *key,
                    const char **kstart, const char **kend, const char **vstart)
{
    const char *p = text, *eol, *eq;
    char name[512];
    int in_section = 0;
    *kstart = NULL;
    while (*p) {
        eol = strchr(p, '\n');
        if (!eol) eol = p + strlen(p);
        trim_copy(p, eol, name, sizeof name);
        if (name[0] == '[') {
            char *close = strchr(name, ']');
            if (close) *close = 0;
            trim_copy(name + 1, name + strlen(name), name, sizeof name);
            in_section = strcasecmp(name, section) == 0;
        } else if (in_section) {
            eq = memchr(p, '=', eol - p);
            if (eq) {
                trim_copy(p, eq, name, sizeof name);
                if (strcasecmp(name, key) == 0) {
                    *kstart = p;
                    *kend = *eol ? eol + 1 : eol;
                    *vstart = eq + 1;
                    return 1;
                }
            }
            if (name[0]) *kstart = *eol ? eol + 1 : eol;
        }
        if (in_section && !*kstart) *kstart = *eol ? eol + 1 : eol;
        p = *eol ? eol + 1 : eol;
    }
    return 0;
}

int GetPrivateProfileString(const char *section, const char *key, const char *dflt,
                            char *buf, int size, const char *fn)
{
    char *text;
    const char *ks, *ke, *vs, *ve;
    if (size <= 0) return 0;
    text = read_file(fn);
    if (text && find_key(text, section, key, &ks, &ke, &vs)) {
        ve = memchr(vs, '\n', ke - vs);
        trim_copy(vs, ve ? ve : ke, buf, (size_t)size);
    } else {
        trim_copy(dflt ? dflt : "", dflt ? dflt + strlen(dflt) : "", buf, (size_t)size);
    }
    free(text);
    return (int)strlen(buf);
}

int GetPrivateProfileInt(const char *section, const char *key, int dflt, const char *fn)
{
    char value[64];
    char *text = read_file(fn);
    const char *ks, *ke, *vs, *ve;
    int found = text && find_key(text, section, key, &ks, &ke, &vs);
    if (found) {
        ve = memchr(vs, '\n', ke - vs);
        trim_copy(vs, ve ? ve : ke, value, sizeof value);
    }
    free(text);
    return found ? (int)strtol(value, NULL, 10) : dflt;
}

/* A NULL value deletes the key. */
int WritePrivateProfileString(const char *section, const char *key, const char *val,
                              const char *fn)
{
    char *text = read_file(fn);
    const char *ks, *ke, *vs;
    FILE *f;
    size_t len;
    if (!text) text = calloc(1, 1);
    len = strlen(text);
    f = open_file(fn, "wb");
    if (!f) { free(text); return 0; }
    if (find_key(text, section, key, &ks, &ke, &vs)) {
        fwrite(text, 1, ks - text, f);
        if (val) fprintf(f, "%s=%s\r\n", key, val);
        fputs(ke, f);
    } else if (!val) {
        fputs(text, f);
    } else if (ks) {
        fwrite(text, 1, ks - text, f);
        if (ks > text && ks[-1] != '\n') fputs("\r\n", f);
        fprintf(f, "%s=%s\r\n", key, val);
        fputs(ks, f);
    } else {
        fputs(text, f);
        if (len && text[len - 1] != '\n') fputs("\r\n", f);
        fprintf(f, "[%s]\r\n%s=%s\r\n", section, key, val);
    }
    fclose(f);
    free(text);
    return 1;
}
