/*
 * plugin.c - the "AutoNumber" result-file-naming plugin (Plugins/AutoNumber.dll, a Linux shared
 * library), standing in for a native MeldaRo plugin loaded by MeldaRo.Plugin through
 * Win32Ex.WindowAPI.LoadLibrary/GetProcAddress.
 *
 * Exports (Cdecl), each given the program's PluginEngineHandler by reference:
 *   FormLoaded(h)     does nothing: the numbering goes on for as long as the program runs
 *   PulseReceived(h)  counts the pulse and hands back "AutoNumber_0001", "AutoNumber_0002", ...
 *                     through h->SetResultFileName (4 digits, wrapping after 9999)
 *
 * Build: gcc -shared -fPIC -O2 -Wall -o Plugins/AutoNumber.dll plugin.c
 */
#include <stdio.h>

typedef struct {
    void (*SetResultFileName)(const char *fileName);
} PluginEngineHandler;

static int g_counter;

void FormLoaded(PluginEngineHandler *h)
{
    (void)h;
}

void PulseReceived(PluginEngineHandler *h)
{
    char name[32];
    g_counter = g_counter % 9999 + 1;
    snprintf(name, sizeof name, "AutoNumber_%04d", g_counter);
    if (h && h->SetResultFileName) h->SetResultFileName(name);
}
