/* Stand-in for kernel32's private-profile functions (GetPrivateProfileString, GetPrivateProfileInt,
 * WritePrivateProfileString), which TalsaNex.IniFile calls through [DllImport("kernel32")] and which
 * Linux lacks. Built into libkernel32.so beside the program, where Mono's DllImport finds it.
 * It reads and writes plain INI files: [section] lines, key=value lines, names matched without
 * regard to case, values trimmed and stripped of one pair of surrounding quotes.
 * Strings arrive as UTF-8 char* (Mono's marshalling of string and StringBuilder without a CharSet). */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct { char **lines; int count; } ini_t;

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s)) s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

static void ini_load(ini_t *ini, const char *path)
{
    FILE *f = fopen(path, "r");
    char buf[8192];
    ini->lines = NULL; ini->count = 0;
    if (!f) return;
    while (fgets(buf, sizeof buf, f)) {
        buf[strcspn(buf, "\r\n")] = 0;
        ini->lines = realloc(ini->lines, sizeof(char *) * (ini->count + 1));
        ini->lines[ini->count++] = strdup(buf);
    }
    fclose(f);
}

static void ini_free(ini_t *ini)
{
    for (int i = 0; i < ini->count; i++) free(ini->lines[i]);
    free(ini->lines);
}

/* The section name of a "[name]" line copied into out, or 0 when the line is no section header. */
static int section_of(const char *line, char *out, size_t size)
{
    char tmp[8192], *t;
    snprintf(tmp, sizeof tmp, "%s", line);
    t = trim(tmp);
    if (*t != '[' || !strchr(t, ']')) return 0;
    *strchr(t, ']') = 0;
    snprintf(out, size, "%s", trim(t + 1));
    return 1;
}

/* The key of a "key=value" line copied into out and a pointer to its value in line, or NULL. */
static const char *key_of(const char *line, char *out, size_t size)
{
    const char *eq = strchr(line, '=');
    char tmp[8192];
    if (!eq || (size_t)(eq - line) >= sizeof tmp) return NULL;
    memcpy(tmp, line, eq - line); tmp[eq - line] = 0;
    snprintf(out, size, "%s", trim(tmp));
    return eq + 1;
}

/* Index of the section's header line, or -1. */
static int find_section(ini_t *ini, const char *section)
{
    char name[8192];
    for (int i = 0; i < ini->count; i++)
        if (section_of(ini->lines[i], name, sizeof name) && strcasecmp(name, section) == 0) return i;
    return -1;
}

/* Index past the section's last line (the next header or the end of the file). */
static int section_end(ini_t *ini, int head)
{
    char name[8192];
    int i = head + 1;
    while (i < ini->count && !section_of(ini->lines[i], name, sizeof name)) i++;
    return i;
}

static int find_key(ini_t *ini, int head, const char *key)
{
    char name[8192];
    int end = section_end(ini, head);
    for (int i = head + 1; i < end; i++)
        if (key_of(ini->lines[i], name, sizeof name) && strcasecmp(name, key) == 0) return i;
    return -1;
}

/* Copies s into buf (size chars with the terminator), returning the number of chars copied. */
static int copy_out(char *buf, int size, const char *s)
{
    int n = (int)strlen(s);
    if (size <= 0) return 0;
    if (n > size - 1) n = size - 1;
    memcpy(buf, s, n); buf[n] = 0;
    return n;
}

/* Appends name and its terminator to a double-null-terminated list in buf. */
static void list_add(char *buf, int size, int *pos, const char *name)
{
    int n = (int)strlen(name);
    if (*pos + n + 2 > size) n = size - *pos - 2;
    if (n < 0) return;
    memcpy(buf + *pos, name, n);
    *pos += n;
    buf[(*pos)++] = 0;
    buf[*pos] = 0;
}

/* The value of section/key into val (trimmed, quotes removed); returns 1 when found. */
static int lookup(const char *path, const char *section, const char *key, char *val, size_t size)
{
    ini_t ini;
    int head, line, found = 0;
    char name[8192];
    ini_load(&ini, path);
    head = find_section(&ini, section);
    if (head >= 0 && (line = find_key(&ini, head, key)) >= 0) {
        char tmp[8192], *v;
        snprintf(tmp, sizeof tmp, "%s", key_of(ini.lines[line], name, sizeof name));
        v = trim(tmp);
        size_t n = strlen(v);
        if (n >= 2 && (v[0] == '"' || v[0] == '\'') && v[n - 1] == v[0]) { v[n - 1] = 0; v++; }
        snprintf(val, size, "%s", v);
        found = 1;
    }
    ini_free(&ini);
    return found;
}

/* A null section lists the section names, a null key the section's keys (double-null terminated);
 * otherwise the key's value, or defaultValue (trimmed) when the key is missing. */
int GetPrivateProfileString(const char *section, const char *key, const char *defaultValue,
                            char *returnValue, int size, const char *filePath)
{
    char val[8192], name[8192];
    if (!returnValue || size <= 0) return 0;
    if (!section || !key) {
        ini_t ini;
        int pos = 0, head;
        returnValue[0] = 0;
        if (size > 1) returnValue[1] = 0;
        ini_load(&ini, filePath);
        head = section ? find_section(&ini, section) : -1;
        if (!section) {
            for (int i = 0; i < ini.count; i++)
                if (section_of(ini.lines[i], name, sizeof name)) list_add(returnValue, size, &pos, name);
        } else if (head >= 0) {
            int end = section_end(&ini, head);
            for (int i = head + 1; i < end; i++)
                if (key_of(ini.lines[i], name, sizeof name)) list_add(returnValue, size, &pos, name);
        }
        ini_free(&ini);
        return pos;
    }
    if (lookup(filePath, section, key, val, sizeof val)) return copy_out(returnValue, size, val);
    snprintf(val, sizeof val, "%s", defaultValue ? defaultValue : "");
    return copy_out(returnValue, size, trim(val));
}

/* The key's value read as a whole number (its leading digits); defaultValue when the key is missing. */
int GetPrivateProfileInt(const char *section, const char *key, int defaultValue, const char *filePath)
{
    char val[8192];
    if (!section || !key || !lookup(filePath, section, key, val, sizeof val)) return defaultValue;
    return (int)strtol(val, NULL, 10);
}

/* Sets section/key to value, adding the section or key when missing; a null value deletes the key,
 * a null key the whole section. Returns nonzero on success. */
long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *filePath)
{
    ini_t ini;
    FILE *f;
    int head, line, from = -1, to = -1;
    char *add = NULL;
    if (!section || !filePath) return 0;
    ini_load(&ini, filePath);
    head = find_section(&ini, section);
    if (!key) {
        if (head >= 0) { from = head; to = section_end(&ini, head); }
    } else if (head >= 0 && (line = find_key(&ini, head, key)) >= 0) {
        from = line; to = line + 1;
    }
    if (key && value) {
        add = malloc(strlen(key) + strlen(value) + 2);
        sprintf(add, "%s=%s", key, value);
    }
    f = fopen(filePath, "w");
    if (!f) { ini_free(&ini); free(add); return 0; }
    int added = 0;
    for (int i = 0; i < ini.count; i++) {
        if (i == from && add) { fprintf(f, "%s\n", add); added = 1; }
        if (i >= from && i < to) continue;
        fprintf(f, "%s\n", ini.lines[i]);
        /* a new key goes at the end of its section, before any blank lines that close it */
        if (add && !added && head >= 0 && from < 0) {
            int end = section_end(&ini, head), last = end - 1;
            while (last > head && ini.lines[last][strspn(ini.lines[last], " \t")] == 0) last--;
            if (i == last) { fprintf(f, "%s\n", add); added = 1; }
        }
    }
    if (add && !added) fprintf(f, "[%s]\n%s\n", section, add);
    fclose(f);
    ini_free(&ini);
    free(add);
    return 1;
}
