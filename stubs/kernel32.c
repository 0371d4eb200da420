/*
 * Stand-in for the five kernel32.dll calls DllLoader makes, for Mono outside Windows (App.config
 * maps kernel32.dll here). Paths arrive as UTF-16 (CharSet.Unicode); libraries are loaded with
 * dlopen, and the failing call sets errno, which Mono reports as the last Win32 error.
 */
#include <dlfcn.h>
#include <errno.h>
#include <stdint.h>
#include <stdlib.h>
#include <sys/stat.h>

/* UTF-16 to UTF-8; the caller frees the result. */
static char *utf16_to_utf8(const uint16_t *s)
{
    size_t n = 0;
    while (s[n])
        n++;
    char *out = malloc(n * 3 + 1), *p = out;
    if (!out)
        return NULL;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) {
            *p++ = (char)c;
        } else if (c < 0x800) {
            *p++ = (char)(0xC0 | c >> 6);
            *p++ = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            *p++ = (char)(0xE0 | c >> 12);
            *p++ = (char)(0x80 | (c >> 6 & 0x3F));
            *p++ = (char)(0x80 | (c & 0x3F));
        } else {
            *p++ = (char)(0xF0 | c >> 18);
            *p++ = (char)(0x80 | (c >> 12 & 0x3F));
            *p++ = (char)(0x80 | (c >> 6 & 0x3F));
            *p++ = (char)(0x80 | (c & 0x3F));
        }
    }
    *p = 0;
    return out;
}

int SetDefaultDllDirectories(uint32_t flags)
{
    (void)flags;
    return 1;
}

void *AddDllDirectory(const uint16_t *dir)
{
    static uintptr_t cookie;
    struct stat st;
    char *path = utf16_to_utf8(dir);
    int ok = path && stat(path, &st) == 0 && S_ISDIR(st.st_mode);
    free(path);
    if (!ok) {
        errno = ENOENT;
        return NULL;
    }
    return (void *)++cookie;
}

void *LoadLibrary(const uint16_t *file)
{
    char *path = utf16_to_utf8(file);
    void *h = path ? dlopen(path, RTLD_NOW) : NULL;
    free(path);
    if (!h)
        errno = ENOENT;
    return h;
}

int FreeLibrary(void *module)
{
    return dlclose(module) == 0;
}

void *GetProcAddress(void *module, const char *name)
{
    void *f = dlsym(module, name);
    if (!f)
        errno = ENOENT;
    return f;
}
