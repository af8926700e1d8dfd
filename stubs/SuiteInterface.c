/*
 * Stand-in for a suite's native selective-download interface, SuiteInterface.dll, on Linux.
 * It exports the two functions that SuiteInterface calls. A distribution counts as downloaded when its
 * package GUID stands on a line of downloaded.txt in the folder that holds this library.
 * Linked with the soname SuiteInterface.dll, so that DllImport("SuiteInterface.dll") binds to the copy
 * that LoadLibraryEx has loaded.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>

/* Whether SDOpen has been called already. */
static int isOpen = 0;

/* Opens the interface: 0 on the first call, -4 once it is already open. */
int SDOpen(void)
{
    if (isOpen)
    {
        return -4;
    }

    isOpen = 1;
    return 0;
}

/* 1 when the distribution with this package GUID is downloaded, else 0. */
int IsDistDownloaded(const char *distPackageGuid)
{
    Dl_info info;
    char path[4096];
    char line[1024];
    const char *slash;
    FILE *file;
    int downloaded = 0;

    if (dladdr((void *)IsDistDownloaded, &info) == 0 || info.dli_fname == NULL)
    {
        return 0;
    }

    slash = strrchr(info.dli_fname, '/');
    if (slash == NULL)
    {
        snprintf(path, sizeof(path), "downloaded.txt");
    }
    else
    {
        snprintf(path, sizeof(path), "%.*s/downloaded.txt", (int)(slash - info.dli_fname), info.dli_fname);
    }

    file = fopen(path, "r");
    if (file == NULL)
    {
        return 0;
    }

    while (!downloaded && fgets(line, sizeof(line), file) != NULL)
    {
        line[strcspn(line, "\r\n")] = '\0';
        downloaded = strcmp(line, distPackageGuid) == 0;
    }

    fclose(file);
    return downloaded;
}
