/* Stand-in for Windows' advapi32.dll, for the one call NasHandling makes: LogonUserW, the check of
 * a Windows account. The accounts are the lines of the file named by the environment variable
 * STANDIN_ACCOUNTS: NAME, a tab, PASSWORD (UTF-8), where NAME is the user, or DOMAIN\user for an
 * account of another domain than ".". A listed name with its password gives true and a token;
 * anything else gives false with ERROR_LOGON_FAILURE as the last error. */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_LOGON_FAILURE 1326

/* Appends the NUL-terminated UTF-16LE string s to out as UTF-8; false when it does not fit. */
static int append_utf8(char *out, size_t size, const uint16_t *s)
{
    size_t n = strlen(out);
    for (; *s; s++) {
        uint32_t c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
        }
        if (n + 5 > size) {
            return 0;
        }
        if (c < 0x80) {
            out[n++] = (char)c;
        } else if (c < 0x800) {
            out[n++] = (char)(0xC0 | c >> 6);
            out[n++] = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            out[n++] = (char)(0xE0 | c >> 12);
            out[n++] = (char)(0x80 | (c >> 6 & 0x3F));
            out[n++] = (char)(0x80 | (c & 0x3F));
        } else {
            out[n++] = (char)(0xF0 | c >> 18);
            out[n++] = (char)(0x80 | (c >> 12 & 0x3F));
            out[n++] = (char)(0x80 | (c >> 6 & 0x3F));
            out[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[n] = 0;
    return 1;
}

int LogonUserW(const uint16_t *user, const uint16_t *domain, const uint16_t *password,
               int logonType, int logonProvider, void **token)
{
    static char handle;
    char account[4096] = "", line[8192];
    const char *path = getenv("STANDIN_ACCOUNTS");
    FILE *file;
    int found = 0;

    (void)logonType;
    (void)logonProvider;
    *token = 0;
    if (user && password && path && (file = fopen(path, "r")) != 0) {
        /* account becomes NAME<TAB>PASSWORD, the form of a line of the file */
        int ok = 1;
        if (domain && !(domain[0] == '.' && domain[1] == 0)) {
            ok = append_utf8(account, sizeof account - 1, domain) && strcat(account, "\\");
        }
        if (ok && append_utf8(account, sizeof account - 1, user) && strcat(account, "\t")
            && append_utf8(account, sizeof account, password)) {
            while (!found && fgets(line, sizeof line, file)) {
                line[strcspn(line, "\r\n")] = 0;
                found = strcmp(line, account) == 0;
            }
        }
        fclose(file);
    }
    if (!found) {
        errno = ERROR_LOGON_FAILURE;
        return 0;
    }
    *token = &handle;
    return 1;
}
