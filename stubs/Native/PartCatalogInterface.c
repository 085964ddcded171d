/* Stand-in for the host's PartCatalogInterface library: GetGlobalOptionsForSupplier answers the
   enterprise options the host keeps for a supplier, the INI file "<supplier>.ini" beside this
   library; none means empty. Strings are BSTRs as Mono passes them: UTF-16 after a 4-byte length. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <libgen.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t WCHAR;

static WCHAR *NewBstr(const unsigned char *text, size_t length)
{
    char *block = malloc(4 + (length + 1) * sizeof(WCHAR));
    WCHAR *chars = (WCHAR *)(block + 4);
    size_t count = 0;
    for (size_t i = 0; i < length; count++)
    {
        if (text[i] < 0x80)
        {
            chars[count] = text[i];
            i += 1;
        }
        else if ((text[i] & 0xE0) == 0xC0 && i + 1 < length)
        {
            chars[count] = ((text[i] & 0x1F) << 6) | (text[i + 1] & 0x3F);
            i += 2;
        }
        else if (i + 2 < length)
        {
            chars[count] = ((text[i] & 0x0F) << 12) | ((text[i + 1] & 0x3F) << 6) | (text[i + 2] & 0x3F);
            i += 3;
        }
        else
        {
            break;
        }
    }
    chars[count] = 0;
    *(uint32_t *)block = (uint32_t)(count * sizeof(WCHAR));
    return chars;
}

int GetGlobalOptionsForSupplier(const WCHAR *supplierName, WCHAR **data)
{
    Dl_info info;
    char path[4096];
    dladdr((void *)GetGlobalOptionsForSupplier, &info);
    char *self = strdup(info.dli_fname);
    int length = snprintf(path, sizeof(path) - 8, "%s/", dirname(self));
    free(self);
    for (const WCHAR *c = supplierName; *c && length < (int)sizeof(path) - 8; c++)
    {
        path[length++] = *c < 0x80 ? (char)*c : '_';
    }
    strcpy(path + length, ".ini");

    *data = NULL;
    FILE *file = fopen(path, "rb");
    if (file == NULL)
    {
        return 0;
    }
    fseek(file, 0, SEEK_END);
    long size = ftell(file);
    fseek(file, 0, SEEK_SET);
    unsigned char *text = malloc(size > 0 ? size : 1);
    size_t read = fread(text, 1, size, file);
    fclose(file);
    *data = NewBstr(text, read);
    free(text);
    return 0;
}
