/* Stand-in for the three kernel32 calls SupplierPreferences makes, on top of dlopen; Mono maps
   kernel32.dll to this library through SupplierPreferences.dll.config. */
#include <dlfcn.h>
#include <stdlib.h>
#include <string.h>

void *LoadLibrary(const char *path)
{
    char *unixPath = strdup(path);
    for (char *c = unixPath; *c; c++)
    {
        if (*c == '\\')
        {
            *c = '/';
        }
    }
    void *module = dlopen(unixPath, RTLD_NOW);
    free(unixPath);
    return module;
}

void *GetProcAddress(void *module, const char *name)
{
    return dlsym(module, name);
}

int FreeLibrary(void *module)
{
    return dlclose(module) == 0;
}
