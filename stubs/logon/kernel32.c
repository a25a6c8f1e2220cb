/* Stand-in for Windows' kernel32.dll, for the one call NasHandling makes: CloseHandle of the token
 * that the advapi32 stand-in's LogonUserW gives. Those tokens hold nothing, so closing one frees
 * nothing; a null handle is refused with ERROR_INVALID_HANDLE. */
#include <errno.h>

int CloseHandle(void *handle)
{
    if (handle == 0) {
        errno = 6; /* ERROR_INVALID_HANDLE */
        return 0;
    }
    return 1;
}
