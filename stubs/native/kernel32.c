/* Stand-in for the INI-file functions of Windows' kernel32 that the game scripts import:
   GetPrivateProfileString and GetPrivateProfileInt read the file as Windows does. Section and
   key names match without regard to case, blanks around names and values are trimmed, and the
   default stands where the file, the section or the key is missing. */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *trim(char *s)
{
    while (isspace((unsigned char)*s)) s++;
    char *end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1])) *--end = 0;
    return s;
}

/* The value of key in section, or NULL. */
static const char *find_value(const char *section, const char *key, const char *path, char *line, int len)
{
    FILE *f = path ? fopen(path, "r") : NULL;
    int in_section = 0;
    const char *value = NULL;
    if (!f) return NULL;
    while (!value && fgets(line, len, f)) {
        char *s = trim(line);
        if (*s == '[') {
            char *close = strchr(s, ']');
            if (close) *close = 0;
            in_section = strcasecmp(trim(s + 1), section) == 0;
        } else if (in_section) {
            char *eq = strchr(s, '=');
            if (!eq) continue;
            *eq = 0;
            if (strcasecmp(trim(s), key) == 0) value = trim(eq + 1);
        }
    }
    fclose(f);
    return value;
}

/* Copies at most size-1 characters of the value, or of the default, and returns how many. */
int GetPrivateProfileString(const char *section, const char *key, const char *def, char *retVal, int size,
                            const char *filePath)
{
    char line[4096];
    const char *value = find_value(section, key, filePath, line, sizeof line);
    if (!value) value = def ? def : "";
    if (size <= 0) return 0;
    int n = (int)strlen(value);
    if (n > size - 1) n = size - 1;
    memcpy(retVal, value, n);
    retVal[n] = 0;
    return n;
}

/* The value's leading digits as an int, or the default. */
int GetPrivateProfileInt(const char *section, const char *key, int def, const char *filePath)
{
    char line[4096];
    const char *value = find_value(section, key, filePath, line, sizeof line);
    return value ? (int)strtol(value, NULL, 10) : def;
}
