/* Stand-in for the Windows registry functions of advapi32 that VkdllFunc imports, for REG_SZ
   values. Keys and values live in the plain text file "registry.txt" in the working directory,
   one line each: "key" for a key, "key\tname\tvalue" for a value. */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define REG_FILE "registry.txt"
#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_MORE_DATA 234
#define MAX_KEYS 64
#define LINE_LEN 1024

static char open_keys[MAX_KEYS][LINE_LEN];

static int is_open(intptr_t hkey)
{
    return hkey > 0 && hkey <= MAX_KEYS && open_keys[hkey - 1][0];
}

/* The full name of a key: a handle from RegCreateKeyEx or RegOpenKeyEx, or a root key. */
static void key_name(intptr_t hkey, const char *sub, char *out)
{
    if (is_open(hkey))
        snprintf(out, LINE_LEN, "%s\\%s", open_keys[hkey - 1], sub ? sub : "");
    else if ((int32_t)hkey == (int32_t)0x80000001)
        snprintf(out, LINE_LEN, "HKEY_CURRENT_USER\\%s", sub ? sub : "");
    else
        snprintf(out, LINE_LEN, "HKEY_%08x\\%s", (unsigned)hkey, sub ? sub : "");
    size_t n = strlen(out);
    if (n && out[n - 1] == '\\') out[n - 1] = 0;
}

/* Finds the line of key (name NULL) or of key's value name; copies its value to value. */
static int find_line(const char *key, const char *name, char *value)
{
    FILE *f = fopen(REG_FILE, "r");
    char line[3 * LINE_LEN];
    int found = 0;
    if (!f) return 0;
    while (!found && fgets(line, sizeof line, f)) {
        line[strcspn(line, "\n")] = 0;
        char *tab = strchr(line, '\t');
        if (tab) *tab = 0;
        if (strcmp(line, key) != 0) continue;
        if (!name) { found = 1; break; }
        if (!tab) continue;
        char *tab2 = strchr(tab + 1, '\t');
        if (!tab2) continue;
        *tab2 = 0;
        if (strcmp(tab + 1, name) == 0) { strcpy(value, tab2 + 1); found = 1; }
    }
    fclose(f);
    return found;
}

static int new_handle(const char *key, int *phk)
{
    for (int i = 0; i < MAX_KEYS; i++)
        if (!open_keys[i][0]) { strcpy(open_keys[i], key); *phk = i + 1; return ERROR_SUCCESS; }
    return ERROR_INVALID_HANDLE;
}

int RegCreateKeyEx(intptr_t hKey, const char *lpSubKey, int reserved, const char *lpClass, int options,
                   int samDesired, void *lpSecurityAttributes, int *phkResult, int *lpdwDisposition)
{
    char key[LINE_LEN];
    key_name(hKey, lpSubKey, key);
    *lpdwDisposition = 2; /* REG_OPENED_EXISTING_KEY */
    if (!find_line(key, NULL, NULL)) {
        FILE *f = fopen(REG_FILE, "a");
        if (!f) return ERROR_FILE_NOT_FOUND;
        fprintf(f, "%s\n", key);
        fclose(f);
        *lpdwDisposition = 1; /* REG_CREATED_NEW_KEY */
    }
    return new_handle(key, phkResult);
}

int RegOpenKeyEx(intptr_t hKey, const char *lpSubKey, int options, int samDesired, int *phkResult)
{
    char key[LINE_LEN];
    key_name(hKey, lpSubKey, key);
    if (!find_line(key, NULL, NULL)) return ERROR_FILE_NOT_FOUND;
    return new_handle(key, phkResult);
}

int RegCloseKey(intptr_t hKey)
{
    if (!is_open(hKey)) return ERROR_INVALID_HANDLE;
    open_keys[hKey - 1][0] = 0;
    return ERROR_SUCCESS;
}

/* Sets a value: the file is written anew without the value's old line, then the new line. */
int RegSetValueEx(intptr_t hKey, const char *lpValueName, int reserved, int dwType, const unsigned char *lpData,
                  int cbData)
{
    if (!is_open(hKey)) return ERROR_INVALID_HANDLE;
    const char *key = open_keys[hKey - 1];
    const char *name = lpValueName ? lpValueName : "";
    char old[1 << 16] = "", line[3 * LINE_LEN], prefix[2 * LINE_LEN + 2];
    snprintf(prefix, sizeof prefix, "%s\t%s\t", key, name);
    FILE *f = fopen(REG_FILE, "r");
    if (f) {
        while (fgets(line, sizeof line, f))
            if (strncmp(line, prefix, strlen(prefix)) != 0 && strlen(old) + strlen(line) < sizeof old)
                strcat(old, line);
        fclose(f);
    }
    f = fopen(REG_FILE, "w");
    if (!f) return ERROR_FILE_NOT_FOUND;
    fprintf(f, "%s%s%.*s\n", old, prefix, (int)strnlen((const char *)lpData, cbData), lpData);
    fclose(f);
    return ERROR_SUCCESS;
}

int RegQueryValueEx(intptr_t hKey, const char *lpValueName, int reserved, unsigned *lpType, char *lpData,
                    unsigned *lpcbData)
{
    if (!is_open(hKey)) return ERROR_INVALID_HANDLE;
    char value[LINE_LEN];
    if (!find_line(open_keys[hKey - 1], lpValueName ? lpValueName : "", value)) return ERROR_FILE_NOT_FOUND;
    unsigned need = (unsigned)strlen(value) + 1;
    *lpType = 1; /* REG_SZ */
    if (!lpData || *lpcbData < need) { *lpcbData = need; return ERROR_MORE_DATA; }
    memcpy(lpData, value, need);
    *lpcbData = need;
    return ERROR_SUCCESS;
}
