/* Stand-in for the Windows print spooler (winspool.drv) and the printer behind it, for Linux.
 * Only the seven functions that src/WinImports.cs imports. A printer is the file "<name>.prn",
 * opened for appending, so the bytes a job sends can be read back from that file. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

/* UTF-16 printer name to a UTF-8 file name with ".prn" appended. */
static char *file_name(const uint16_t *name)
{
    size_t n = 0;
    while (name[n])
        n++;
    char *out = malloc(n * 3 + 5), *p = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = name[i];
        if (c >= 0xD800 && c < 0xDC00 && name[i + 1] >= 0xDC00 && name[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (name[++i] - 0xDC00);
        if (c < 0x80) {
            *p++ = c;
        } else if (c < 0x800) {
            *p++ = 0xC0 | c >> 6;
            *p++ = 0x80 | (c & 0x3F);
        } else if (c < 0x10000) {
            *p++ = 0xE0 | c >> 12;
            *p++ = 0x80 | (c >> 6 & 0x3F);
            *p++ = 0x80 | (c & 0x3F);
        } else {
            *p++ = 0xF0 | c >> 18;
            *p++ = 0x80 | (c >> 12 & 0x3F);
            *p++ = 0x80 | (c >> 6 & 0x3F);
            *p++ = 0x80 | (c & 0x3F);
        }
    }
    sprintf(p, ".prn");
    return out;
}

int OpenPrinterW(const uint16_t *name, void **printer, int64_t defaults)
{
    (void)defaults;
    char *path = file_name(name);
    *printer = fopen(path, "ab");
    free(path);
    return *printer != NULL;
}

int ClosePrinter(void *printer)
{
    return fclose(printer) == 0;
}

int StartDocPrinterW(void *printer, int32_t level, void *docInfo)
{
    (void)printer; (void)level; (void)docInfo;
    return 1;
}

int EndDocPrinter(void *printer)
{
    (void)printer;
    return 1;
}

int StartPagePrinter(void *printer)
{
    (void)printer;
    return 1;
}

int EndPagePrinter(void *printer)
{
    (void)printer;
    return 1;
}

int WritePrinter(void *printer, const void *bytes, int32_t count, int32_t *written)
{
    *written = (int32_t)fwrite(bytes, 1, count, printer);
    return *written == count;
}
