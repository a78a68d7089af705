/* Stand-in for the Windows print spooler (winspool.drv) and the printer behind it, for Linux.
 * Only the seven functions that src/WinImports.cs imports. A printer is the file "<name>.prn",
 * opened for appending, so the bytes a job sends can be read back from that file. */
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* UTF-16 printer name to a UTF-8 file name with ".prn" appended. */
static char *file_name(const uint16_t *name)
{
    size_t n = 0;
    while (name[n])
        n++;
    size_t in_left = n * 2, out_left = n * 3;
    char *in = (char *)name, *out = malloc(out_left + 5), *p = out;
    iconv_t cd = iconv_open("UTF-8", "UTF-16LE");
    iconv(cd, &in, &in_left, &p, &out_left);
    iconv_close(cd);
    strcpy(p, ".prn");
    return out;
}

int OpenPrinterW(const uint16_t *name, void **printer, void *defaults)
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
