/*
 * win32ex.c - stand-in for the kernel32.dll / user32.dll functions that Win32Ex.WindowAPI
 * imports, for Mono on Linux (MeldaRo.exe.config maps those DLL names here with <dllmap>).
 *
 *   LoadLibrary(path)          dlopen(path, RTLD_NOW); a path with '\' is retried with '/'
 *   GetProcAddress(lib, name)  dlsym
 *   GetWindowLong(hwnd, index) the value last stored for (hwnd, index), 0 if none
 *   SetWindowLong(hwnd, index, value) stores it and returns the previous value
 *   SetWindowPos(...)          nothing to move under this stand-in; returns 1
 *
 * The window-long table is a small per-process list of (hwnd, index, value); it only remembers
 * what was set (e.g. GWL_EXSTYLE bits), it does not change any real window.
 *
 * Build: gcc -shared -fPIC -O2 -Wall -o libwin32ex.so win32ex.c -ldl -lpthread
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <pthread.h>

void *LoadLibrary(const char *path)
{
    void *h;
    char *copy, *p;
    if (!path || !*path) return NULL;
    h = dlopen(path, RTLD_NOW);
    if (h || !strchr(path, '\\')) return h;
    copy = strdup(path);
    if (!copy) return NULL;
    for (p = copy; *p; p++) if (*p == '\\') *p = '/';
    h = dlopen(copy, RTLD_NOW);
    free(copy);
    return h;
}

void *GetProcAddress(void *module, const char *name)
{
    if (!module || !name) return NULL;
    return dlsym(module, name);
}

typedef struct { void *hwnd; int index; int value; } window_long;

static pthread_mutex_t g_mu = PTHREAD_MUTEX_INITIALIZER;
static window_long *g_table;
static size_t g_count, g_room;

static window_long *find(void *hwnd, int index)
{
    size_t i;
    for (i = 0; i < g_count; i++)
        if (g_table[i].hwnd == hwnd && g_table[i].index == index) return &g_table[i];
    return NULL;
}

int GetWindowLong(void *hwnd, int index)
{
    window_long *e;
    int v;
    pthread_mutex_lock(&g_mu);
    e = find(hwnd, index);
    v = e ? e->value : 0;
    pthread_mutex_unlock(&g_mu);
    return v;
}

int SetWindowLong(void *hwnd, int index, int value)
{
    window_long *e;
    int prev = 0;
    pthread_mutex_lock(&g_mu);
    e = find(hwnd, index);
    if (!e && g_count == g_room) {
        size_t room = g_room ? g_room * 2 : 32;
        window_long *t = realloc(g_table, room * sizeof *t);
        if (t) { g_table = t; g_room = room; }
    }
    if (!e && g_count < g_room) {
        e = &g_table[g_count++];
        e->hwnd = hwnd;
        e->index = index;
        e->value = 0;
    }
    if (e) { prev = e->value; e->value = value; }
    pthread_mutex_unlock(&g_mu);
    return prev;
}

int SetWindowPos(void *hwnd, void *insertAfter, int x, int y, int cx, int cy, unsigned flags)
{
    (void)hwnd; (void)insertAfter; (void)x; (void)y; (void)cx; (void)cy; (void)flags;
    return 1;
}
