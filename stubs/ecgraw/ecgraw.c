/*
 * ecgraw.c - stand-in for the ECG raw-file reader "ECGRawx86.dll".
 *
 * Built as a Linux shared library under that exact file name, for PelbeNor.ECGRaw
 * (PelbeNor/DFS400.cs, Cdecl, Ansi strings). It reads, for real, every RawFormat value:
 *
 *   RawFormat.MivoZa = 0, the "MivoZa format": a UTF-8/ASCII text file, comma separated.
 *     line 1: Time,<channel name>[,<channel name>...]        (header; a UTF-8 BOM is skipped)
 *     then one row per sample: time in seconds, then one value per channel in millivolts.
 *   Blank lines are skipped; CR/LF endings and spaces around fields are accepted; numbers always
 *   use '.' as the decimal point, whatever the process locale.
 *
 * ECGConfigSignalChannel(name) picks the channel column by header name, case-insensitive; a
 * NULL/empty/unknown name means the first channel. The choice holds for later reads.
 *
 * ECGGetWaveformRawData(format, path, startTime, endTime, &fs, &size) returns a malloc'ed array of
 * the chosen channel's samples with startTime <= t <= endTime (endTime <= 0: to the end),
 * fs = round(1 / (t1 - t0)) from the first two data rows of the file. It returns NULL with
 * size 0 on an unknown format, a missing file, a bad header or row, fewer than two rows,
 * non-increasing first times, or no sample in the window (fs is still set then).
 * ECGFreeMemory frees the array.
 *
 * Build: gcc -shared -fPIC -O2 -Wall -o ECGRawx86.dll ecgraw.c
 */
#define _GNU_SOURCE
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>
#include <math.h>
#include <locale.h>
#include <pthread.h>

enum { RAW_FORMAT_MIVOZA = 0 };

static pthread_mutex_t g_mu = PTHREAD_MUTEX_INITIALIZER;
static char g_channel[256];            /* empty: first channel */

void ECGConfigSignalChannel(const char *signal)
{
    pthread_mutex_lock(&g_mu);
    g_channel[0] = 0;
    if (signal) {
        strncpy(g_channel, signal, sizeof g_channel - 1);
        g_channel[sizeof g_channel - 1] = 0;
    }
    pthread_mutex_unlock(&g_mu);
}

void ECGFreeMemory(void *buffer)
{
    free(buffer);
}

/* Trims spaces, CR/LF and surrounding double quotes in place. */
static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s)) s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    if (e - s >= 2 && *s == '"' && e[-1] == '"') { e[-1] = 0; s++; }
    return s;
}

static int blank(const char *s)
{
    while (*s) if (!isspace((unsigned char)*s++)) return 0;
    return 1;
}

/* Parses one whole field as a number in the C locale. */
static int parse_num(char *field, double *out, locale_t c)
{
    char *end, *f = trim(field);
    if (!*f) return 0;
    *out = strtod_l(f, &end, c);
    return *end == 0 && isfinite(*out);
}

/* Splits line in place at commas; returns the field count (at most max). */
static int split(char *line, char **fields, int max)
{
    int n = 0;
    char *p = line;
    while (n < max) {
        fields[n++] = p;
        p = strchr(p, ',');
        if (!p) break;
        *p++ = 0;
    }
    return n;
}

#define MAX_COLS 256

static double *read_mivoza(const char *path, double start, double end, unsigned *fs, unsigned *size)
{
    FILE *f = fopen(path, "r");
    locale_t c = newlocale(LC_NUMERIC_MASK, "C", (locale_t)0);
    char *line = NULL, *fields[MAX_COLS], want[256];
    size_t cap = 0, n = 0, room = 0;
    double *data = NULL, t0 = 0, t1 = 0;
    int col = 1, ncols, rows = 0, ok = 0, i;

    if (!f || c == (locale_t)0) goto done;

    /* header */
    do {
        if (getline(&line, &cap, f) < 0) goto done;
    } while (blank(line));
    {
        char *h = line;
        if ((unsigned char)h[0] == 0xEF && (unsigned char)h[1] == 0xBB && (unsigned char)h[2] == 0xBF) h += 3;
        ncols = split(h, fields, MAX_COLS);
        if (ncols < 2 || strncasecmp(trim(fields[0]), "time", 4) != 0) goto done;
        pthread_mutex_lock(&g_mu);
        strcpy(want, g_channel);
        pthread_mutex_unlock(&g_mu);
        if (*trim(want))
            for (i = 1; i < ncols; i++)
                if (strcasecmp(trim(fields[i]), trim(want)) == 0) { col = i; break; }
    }

    /* rows */
    while (getline(&line, &cap, f) >= 0) {
        double t, v;
        if (blank(line)) continue;
        if (split(line, fields, MAX_COLS) <= col) goto done;
        if (!parse_num(fields[0], &t, c) || !parse_num(fields[col], &v, c)) goto done;
        if (rows == 0) t0 = t;
        else if (rows == 1) t1 = t;
        rows++;
        if (t < start || (end > 0 && t > end)) continue;
        if (n == room) {
            size_t nr = room ? room * 2 : 4096;
            double *nd = realloc(data, nr * sizeof *data);
            if (!nd) goto done;
            data = nd;
            room = nr;
        }
        data[n++] = v;
    }
    if (rows < 2 || !(t1 > t0)) goto done;
    *fs = (unsigned)lround(1.0 / (t1 - t0));
    ok = n > 0;

done:
    if (f) fclose(f);
    if (c != (locale_t)0) freelocale(c);
    free(line);
    if (!ok) { free(data); return NULL; }
    *size = (unsigned)n;
    return data;
}

double *ECGGetWaveformRawData(int format, const char *filePath, double startTime, double endTime,
                              unsigned *samplingFrequency, unsigned *dataSize)
{
    unsigned fs = 0, size = 0;
    double *data = NULL;
    if (format == RAW_FORMAT_MIVOZA && filePath)
        data = read_mivoza(filePath, startTime, endTime, &fs, &size);
    if (samplingFrequency) *samplingFrequency = fs;
    if (dataSize) *dataSize = data ? size : 0;
    return data;
}
