/* Stand-in for Windows' KERNEL32, which these machines lack: only the SetCurrentDirectory that
   Program.cs calls. Like Windows, it returns non-zero on success and 0 on failure. */
#include <unistd.h>

int SetCurrentDirectory(const char *pPtrDirActual)
{
    return chdir(pPtrDirActual) == 0;
}
