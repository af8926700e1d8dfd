/*
 * Stand-in for Windows' kernel32.dll on Linux: only LoadLibraryEx, which SuiteInterface calls.
 * Built as libkernel32.dll.so into the output folder, where .NET's DllImport("kernel32.dll") finds it.
 * It converts the UTF-16 file name to UTF-8 and dlopen()s that file; the reserved pointer and the flags
 * have no meaning here.
 */
#include <dlfcn.h>
#include <iconv.h>
#include <stddef.h>
#include <stdint.h>

void *LoadLibraryEx(const uint16_t *fileName, void *reserved, uint32_t flags)
{
    char path[4096];
    char *in = (char *)fileName;
    char *out = path;
    size_t inLeft = 0;
    size_t outLeft = sizeof(path) - 1;
    iconv_t converter;
    size_t converted;

    (void)reserved;
    (void)flags;
    while (fileName[inLeft / 2] != 0)
    {
        inLeft += 2;
    }

    /* .NET passes UTF-16 in the machine's byte order, which is little-endian wherever it runs on Linux. */
    converter = iconv_open("UTF-8", "UTF-16LE");
    if (converter == (iconv_t)-1)
    {
        return NULL;
    }

    converted = iconv(converter, &in, &inLeft, &out, &outLeft);
    iconv_close(converter);
    if (converted == (size_t)-1)
    {
        return NULL;
    }

    *out = '\0';
    return dlopen(path, RTLD_NOW | RTLD_GLOBAL);
}
