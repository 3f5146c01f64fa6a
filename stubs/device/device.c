/*
 * device.c - stand-in for the DFS400 device driver "device.wtq".
 *
 * A native library with the DFS* entry points of PelbeNor.DFS400 (PelbeNor/DFS400.cs, all Cdecl)
 * that the program calls, written from those callers and from the SDK types in
 * PelbeNor/Mivoza.DFS.SDK100.cs. There is no hardware: the library simulates one analyzer per
 * handle (a malloc'ed struct; the handle is its address).
 *
 * Build: gcc -shared -fPIC -O2 -Wall -o device.wtq device.c -lpthread -lm
 *
 * Behaviour in short
 *  - DFSInit(cb) makes a device and calls cb(1) from a short-lived thread after about 100 ms.
 *  - DFSStartTestEx plays the ECG pattern through the output callback (250 points/s, paced in
 *    real time, time in s, amplitude in mV), then "receives" a defibrillator pulse of the type
 *    named by DFS_STUB_WAVEFORM into the load resistance, samples it at 100000 samples/s as
 *    int32 ADC counts (volts = count * gain + offset, gain 0.1 V/count, offset 0, clipped to a
 *    16-bit range), measures it from those samples and calls the result callback with the
 *    TEST_RESULT_* struct of that type. The struct and its samples stay valid until the next
 *    pulse or DFSFree.
 *  - Variable ECG waveforms live in one process-wide "flash" store (it survives DFSFree/DFSInit
 *    within a process, not a restart). Usage rule: every waveform is counted as resampled to
 *    1000 samples/s and stored as 2-byte samples, plus an 80-byte header:
 *        bytes = 80 + 2 * ceil(size * 1000 / rate);  percent = floor(100 * sum / 2000000).
 *    The samples themselves are kept as given (doubles at their own rate) and read back unchanged.
 *  - The licence check is always false; a written key is stored and read back, nothing else.
 *
 * Units of the measured values (as the C# handlers print them): voltages in V (phase 2 values of
 * a biphasic pulse are negative; Max/Min are the samples of largest/smallest magnitude),
 * Time/T10/T50/Tr/TDelta/Duration in s, Tilt and ChargeRatio as fractions, Slope in V/ms. Only
 * TEST_RESULT_PBW differs: its Duration is in ms, DutyCycle in %, Frequency in Hz, because
 * PulseGraphPBWHandler prints those three unscaled.
 *
 * Environment (read when used):
 *  DFS_STUB_SERIAL    serial number (int, default 123456)
 *  DFS_STUB_DEMO      "1" => DEMO_SETTING.isDemoMode true
 *  DFS_STUB_LOAD      initial load resistance in ohm (default 50)
 *  DFS_STUB_RANGE     initial energy measurement range (0 adult, 1 child; default 0)
 *  DFS_STUB_OVERTEMP  "1" => DFSIsOverTemperature true
 *  DFS_STUB_WAVEFORM  pulse type: MDP MUD MTE BTE PBW RBW ABW SAW or 1..8 (default BTE)
 *  DFS_STUB_JOULE     pulse energy target in J (default 200 J adult / 50 J child, +-1% random)
 *  DFS_STUB_PLAY_MS   ECG play time before the pulse, ms (default 1000)
 */
#define _GNU_SOURCE
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <math.h>
#include <time.h>
#include <errno.h>
#include <pthread.h>

/* ------------------------------------------------------------------ types shared with C# -- */

typedef struct {                 /* MODEL_INFORMATION, 12 bytes */
    char ProductName[2];         /* 0 */
    uint8_t GenerationNumber;    /* 2 */
    uint8_t ModelNumber;         /* 3 */
    int32_t Year;                /* 4 */
    int32_t SerialNumber;        /* 8 */
} MODEL_INFORMATION;

typedef struct {                 /* TEST_RESULT, 32 bytes */
    double J;                    /* 0 */
    int32_t *data;               /* 8: int32 ADC counts */
    uint32_t size;               /* 16 */
    int32_t WaveformType;        /* 20 */
    int32_t StartPosition;       /* 24 */
    int32_t EndPosition;         /* 28 */
} TEST_RESULT;

typedef struct { double Max, Min, Avg, Time, Tilt, Slope; } PHASE_POINT;   /* 48 bytes */

typedef struct { TEST_RESULT TestResult; double VMax, T10, T50, Tr; } TEST_RESULT_MDP;        /* 64 */
typedef struct { TEST_RESULT TestResult; double V1Max, V2Max, T10, T50, Tr; } TEST_RESULT_MUD; /* 72 */
typedef struct { TEST_RESULT TestResult; PHASE_POINT Phase; } TEST_RESULT_MTE;                /* 80 */
typedef struct {
    TEST_RESULT TestResult; PHASE_POINT Phase[2]; double TDelta, Duration, ChargeRatio;
} TEST_RESULT_BTE;                                                                             /* 152 */
typedef struct {
    TEST_RESULT TestResult; PHASE_POINT Phase[2];
    double TDelta, DutyCycle, Frequency, Duration, ChargeRatio;
} TEST_RESULT_PBW;                                                                             /* 168 */
typedef struct {
    TEST_RESULT TestResult; PHASE_POINT PhaseOne;
    double PhaseTwoMax, PhaseTwoT10, PhaseTwoT50, TDelta;
} TEST_RESULT_ABW;                                                                             /* 112 */

typedef struct {                 /* VARIABLE_ECG_WAVEFORM, 80 bytes */
    char Name[64];               /* 0: ANSI, NUL-terminated within 64 */
    int32_t SampleRate;          /* 64 */
    int32_t Size;                /* 68 */
    double *Data;                /* 72 */
} VARIABLE_ECG_WAVEFORM;

typedef struct {                 /* DEMO_SETTING, 56 bytes */
    uint8_t isDemoMode, AnalysisKey, UserDefineECGKey, BarcodeKey, LoadEnable; /* 0..4 */
    int32_t DefibWaitTime;       /* 8 */
    char DefibDataPath[32];      /* 12 */
    int32_t DefibTimerMode;      /* 44 */
    int32_t ShowMoreLeftData;    /* 48 */
    int32_t ShowMoreRightData;   /* 52 */
} DEMO_SETTING;

typedef struct {                 /* the beat of the NSR and AF patterns, times in ms */
    double Frequency, Amplitude, TWave, PWave, STSegment;
    int32_t DCOffsetVariable, DCOffset, TimePeriod, PRInterval, QRSDuration, TDuration,
            QTInterval, PDuration;
} ECG_WAVEFORM;

typedef void (*ConnectedCallback)(int connected);
typedef void (*OutputSignalCallback)(double time, double amplitude);
typedef int (*TestResultCallback)(void *result);
typedef void (*FlashAccessProgressCallback)(void *handle, uint32_t bytes, uint32_t totalBytes);

_Static_assert(sizeof(MODEL_INFORMATION) == 12, "MODEL_INFORMATION");
_Static_assert(sizeof(TEST_RESULT) == 32, "TEST_RESULT");
_Static_assert(sizeof(TEST_RESULT_BTE) == 152, "TEST_RESULT_BTE");
_Static_assert(sizeof(TEST_RESULT_PBW) == 168, "TEST_RESULT_PBW");
_Static_assert(sizeof(TEST_RESULT_ABW) == 112, "TEST_RESULT_ABW");
_Static_assert(sizeof(VARIABLE_ECG_WAVEFORM) == 80, "VARIABLE_ECG_WAVEFORM");
_Static_assert(sizeof(DEMO_SETTING) == 56, "DEMO_SETTING");

enum { WF_UNKNOWN, WF_MDP, WF_MUD, WF_MTE, WF_BTE, WF_PBW, WF_RBW, WF_ABW, WF_SAW };

/* ---------------------------------------------------------------------------- constants -- */

#define SAMPLE_RATE     100000      /* pulse samples per second */
#define VOLT_GAIN       0.1         /* V per ADC count */
#define VOLT_OFFSET     0.0
#define ADC_MAX         32767
#define OUT_RATE        250         /* output signal points per second */
#define CAPACITANCE     100e-6      /* F, gives tau = R*C of the exponential pulses */
#define FLASH_BYTES     2000000u
#define FLASH_HEADER    80u
#define FLASH_RATE      1000        /* device rate the usage rule counts with */
#define MAX_WAVEFORMS   50
#define FIT_LIMIT_MV    5.0         /* custom waveform output range: +-5 mV */

/* ------------------------------------------------------------------------ device state -- */

typedef struct dev {
    struct dev *next;               /* registry of live handles */
    pthread_mutex_t mu;
    pthread_cond_t cv;
    int refs;                       /* 1 for the owner + 1 per live thread */
    int closing;
    int connected;
    int stop;                       /* read with LOAD() outside d->mu */
    int running;                    /* a test/output thread is live */
    pthread_t worker;               /* that thread, valid while running */
    ConnectedCallback conn_cb;

    int serial, load, range;
    double last_resistance, last_joule;
    unsigned seed;

    union {
        TEST_RESULT base; TEST_RESULT_MDP mdp; TEST_RESULT_MUD mud; TEST_RESULT_MTE mte;
        TEST_RESULT_BTE bte; TEST_RESULT_PBW pbw; TEST_RESULT_ABW abw;
    } result;
    int32_t *pulse;                 /* samples of the last pulse */

    double *readback[MAX_WAVEFORMS];/* copies handed out by DFSGetVariableECGWaveform */
    int nreadback;

    uint8_t licence[16];
    char serial_str[32];
} device_t;

#define LOAD(x) __atomic_load_n(&(x), __ATOMIC_SEQ_CST)
#define STORE(x, v) __atomic_store_n(&(x), (v), __ATOMIC_SEQ_CST)

static pthread_mutex_t g_mu = PTHREAD_MUTEX_INITIALIZER;
static device_t *g_devs;               /* live handles */

/* the flash store, process-wide */
typedef struct { char name[64]; int rate, size; double *data; } stored_wf;
static pthread_mutex_t g_flash_mu = PTHREAD_MUTEX_INITIALIZER;
static stored_wf g_flash[MAX_WAVEFORMS];
static int g_nflash;

static int env_int(const char *name, int def)
{
    const char *s = getenv(name);
    char *end;
    long v;
    if (!s || !*s) return def;
    v = strtol(s, &end, 10);
    return (end == s) ? def : (int)v;
}

static double env_double(const char *name, double def)
{
    const char *s = getenv(name);
    char *end;
    double v;
    if (!s || !*s) return def;
    v = strtod(s, &end);
    return (end == s) ? def : v;
}

/* Returns the device if the handle is live (and takes no reference). */
static device_t *dev_get(void *handle)
{
    device_t *d;
    if (!handle) return NULL;
    pthread_mutex_lock(&g_mu);
    for (d = g_devs; d && d != handle; d = d->next) ;
    pthread_mutex_unlock(&g_mu);
    return d;
}

static void dev_destroy(device_t *d)
{
    int i;
    for (i = 0; i < d->nreadback; i++) free(d->readback[i]);
    free(d->pulse);
    pthread_mutex_destroy(&d->mu);
    pthread_cond_destroy(&d->cv);
    free(d);
}

static void dev_unref(device_t *d)
{
    int left;
    pthread_mutex_lock(&d->mu);
    left = --d->refs;
    pthread_cond_broadcast(&d->cv);
    pthread_mutex_unlock(&d->mu);
    if (left == 0) dev_destroy(d);
}

/* Waits on d->cv (d->mu held) until *flag == value or ms pass. Returns 1 if reached. */
static int wait_flag(device_t *d, int *flag, int value, int ms)
{
    struct timespec until;
    clock_gettime(CLOCK_REALTIME, &until);
    until.tv_sec += ms / 1000;
    until.tv_nsec += (long)(ms % 1000) * 1000000L;
    if (until.tv_nsec >= 1000000000L) { until.tv_sec++; until.tv_nsec -= 1000000000L; }
    while (*flag != value)
        if (pthread_cond_timedwait(&d->cv, &d->mu, &until) == ETIMEDOUT) break;
    return *flag == value;
}

static void sleep_ms(int ms)
{
    struct timespec ts = { ms / 1000, (long)(ms % 1000) * 1000000L };
    while (nanosleep(&ts, &ts) == -1 && errno == EINTR) ;
}

/* Starts a detached thread that holds a reference on d. */
static int start_thread(device_t *d, void *(*fn)(void *), void *arg)
{
    pthread_t t;
    pthread_attr_t at;
    int rc;
    pthread_mutex_lock(&d->mu);
    d->refs++;
    pthread_mutex_unlock(&d->mu);
    pthread_attr_init(&at);
    pthread_attr_setdetachstate(&at, PTHREAD_CREATE_DETACHED);
    rc = pthread_create(&t, &at, fn, arg);
    pthread_attr_destroy(&at);
    if (rc != 0) { dev_unref(d); return 0; }
    return 1;
}

/* ------------------------------------------------------------------------- connection -- */

static void *connect_thread(void *arg)
{
    device_t *d = arg;
    int i, closing = 0;
    for (i = 0; i < 10 && !closing; i++) {        /* ~100 ms, leaving early on DFSFree */
        sleep_ms(10);
        pthread_mutex_lock(&d->mu);
        closing = d->closing;
        pthread_mutex_unlock(&d->mu);
    }
    if (!closing) {
        pthread_mutex_lock(&d->mu);
        STORE(d->connected, 1);
        pthread_cond_broadcast(&d->cv);
        pthread_mutex_unlock(&d->mu);
        if (d->conn_cb) d->conn_cb(1);
    }
    dev_unref(d);
    return NULL;
}

void *DFSInit(ConnectedCallback cb)
{
    device_t *d = calloc(1, sizeof *d);
    if (!d) return NULL;
    pthread_mutex_init(&d->mu, NULL);
    pthread_cond_init(&d->cv, NULL);
    d->refs = 1;
    d->conn_cb = cb;
    d->serial = env_int("DFS_STUB_SERIAL", 123456);
    d->load = env_int("DFS_STUB_LOAD", 50);
    if (d->load <= 0) d->load = 50;
    d->range = env_int("DFS_STUB_RANGE", 0) ? 1 : 0;
    d->last_resistance = d->load;
    d->seed = (unsigned)time(NULL) ^ (unsigned)(uintptr_t)d;
    snprintf(d->serial_str, sizeof d->serial_str, "DFS400-%06d", d->serial);

    pthread_mutex_lock(&g_mu);
    d->next = g_devs;
    g_devs = d;
    pthread_mutex_unlock(&g_mu);

    start_thread(d, connect_thread, d);
    return d;
}

void DFSFree(void *handle)
{
    device_t *d = dev_get(handle), **pp;
    if (!d) return;
    pthread_mutex_lock(&g_mu);
    for (pp = &g_devs; *pp; pp = &(*pp)->next)
        if (*pp == d) { *pp = d->next; break; }
    pthread_mutex_unlock(&g_mu);

    pthread_mutex_lock(&d->mu);
    d->closing = 1;
    STORE(d->stop, 1);
    /* Wait for the threads; one stuck in a callback frees the device itself when it ends. */
    {
        struct timespec until;
        clock_gettime(CLOCK_REALTIME, &until);
        until.tv_sec += 2;
        while (d->refs > 1)
            if (pthread_cond_timedwait(&d->cv, &d->mu, &until) == ETIMEDOUT) break;
    }
    pthread_mutex_unlock(&d->mu);
    dev_unref(d);
}

/* ------------------------------------------------------------------------ information -- */

unsigned char DFSGetDeviceInformation(void *handle, MODEL_INFORMATION *info)
{
    device_t *d = dev_get(handle);
    if (!info) return 0;
    memset(info, 0, sizeof *info);
    if (!d) return 0;
    info->ProductName[0] = 'D';
    info->ProductName[1] = '4';
    info->GenerationNumber = 4;
    info->ModelNumber = 0;
    info->Year = 2024;
    info->SerialNumber = d->serial;
    return 1;
}

const char *DFSGetSerialNumber(void *handle)
{
    device_t *d = dev_get(handle);
    return d ? d->serial_str : "";
}

void DFSGetDemoMode(void *handle, DEMO_SETTING *demo)
{
    const char *s = getenv("DFS_STUB_DEMO");
    (void)handle;
    if (!demo) return;
    memset(demo, 0, sizeof *demo);
    demo->isDemoMode = (s && strcmp(s, "1") == 0) ? 1 : 0;
}

int DFSGetLoadResistance(void *handle)
{
    device_t *d = dev_get(handle);
    int v;
    if (!d) return 0;
    pthread_mutex_lock(&d->mu);
    v = d->load;
    pthread_mutex_unlock(&d->mu);
    return v;
}

/* Resistance of the last pulse (the load it was fired into); the load before any pulse. */
double DFSGetResistance(void *handle)
{
    device_t *d = dev_get(handle);
    double v;
    if (!d) return 0;
    pthread_mutex_lock(&d->mu);
    v = d->last_resistance;
    pthread_mutex_unlock(&d->mu);
    return v;
}

unsigned char DFSGetEnergyMeasurementRange(void *handle, int *range)
{
    device_t *d = dev_get(handle);
    if (range) *range = 0;
    if (!d || !range) return 0;
    pthread_mutex_lock(&d->mu);
    *range = d->range;
    pthread_mutex_unlock(&d->mu);
    return 1;
}

int DFSGetSampleRate(void *handle)
{
    (void)handle;
    return SAMPLE_RATE;
}

void DFSGetRawToVoltageCalibrationData(void *handle, double *gain, double *offset)
{
    (void)handle;
    if (gain) *gain = VOLT_GAIN;
    if (offset) *offset = VOLT_OFFSET;
}

unsigned char DFSIsOverTemperature(void *handle)
{
    const char *s = getenv("DFS_STUB_OVERTEMP");
    (void)handle;
    return (s && strcmp(s, "1") == 0) ? 1 : 0;
}

/* ------------------------------------------------------------------------- licence -- */

unsigned char DFSCheckLicence(void *handle, int feature)
{
    (void)handle; (void)feature;
    return 0;
}

unsigned char DFSWriteLicenseKey(void *handle, const uint8_t *data, int size)
{
    device_t *d = dev_get(handle);
    if (!d || !data || size <= 0) return 0;
    pthread_mutex_lock(&d->mu);
    memset(d->licence, 0, sizeof d->licence);
    memcpy(d->licence, data, size > 16 ? 16 : (size_t)size);
    pthread_mutex_unlock(&d->mu);
    return 1;
}

unsigned char DFSReadLicenseKey(void *handle, uint8_t *data, int size)
{
    device_t *d = dev_get(handle);
    if (!d || !data || size <= 0) return 0;
    memset(data, 0, (size_t)size);
    pthread_mutex_lock(&d->mu);
    memcpy(data, d->licence, size > 16 ? 16 : (size_t)size);
    pthread_mutex_unlock(&d->mu);
    return 1;
}

/* --------------------------------------------------------------------- ECG patterns -- */


/* Half-sine bump of width w starting at s. */
static double bump(double t, double s, double w)
{
    return (w > 0 && t >= s && t < s + w) ? sin(M_PI * (t - s) / w) : 0.0;
}

/* Value of one beat at time t (s) since the beat start, from ECG_WAVEFORM parameters. */
static double beat_value(const ECG_WAVEFORM *w, double t)
{
    double A = w->Amplitude, ms = t * 1000.0, v = 0;
    double pr = w->PRInterval, qrs = w->QRSDuration, qt = w->QTInterval, td = w->TDuration;
    double qrs_end = pr + qrs, t_start = pr + qt - td;
    v += w->PWave * A * bump(ms, 0, w->PDuration);
    if (ms >= pr && ms < qrs_end) {                       /* Q - R - S */
        double x = (ms - pr) / qrs;
        if (x < 0.2) v += -0.1 * A * sin(M_PI * x / 0.2);
        else if (x < 0.8) v += A * (1.0 - fabs(x - 0.5) / 0.3);
        else v += -0.2 * A * sin(M_PI * (x - 0.8) / 0.2);
    }
    if (ms >= qrs_end && ms < t_start) v += w->STSegment * A;
    v += w->TWave * A * bump(ms, t_start, td);
    return v + w->DCOffset / 1000.0;
}

static double beat_period(const ECG_WAVEFORM *w)
{
    if (w->TimePeriod > 0) return w->TimePeriod / 1000.0;
    if (w->Frequency > 0) return 60.0 / w->Frequency;
    return 1.0;
}

static ECG_WAVEFORM nsr_params(int bpm, double amp)
{
    ECG_WAVEFORM w;
    double scale = 1.0, period = 60.0 / bpm;
    memset(&w, 0, sizeof w);
    if (period < 0.7) scale = period / 0.7;              /* squeeze the beat at high rates */
    w.Frequency = bpm;
    w.Amplitude = amp;
    w.TWave = 0.2;
    w.PWave = 0.2;
    w.STSegment = 0;
    w.TimePeriod = (int)lround(period * 1000);
    w.PRInterval = (int)lround(200 * scale);
    w.QRSDuration = (int)lround(80 * scale);
    w.TDuration = (int)lround(120 * scale);
    w.QTInterval = (int)lround(360 * scale);
    w.PDuration = (int)lround(120 * scale);
    return w;
}

typedef struct {
    int pattern;
    ECG_WAVEFORM ew;                /* beat parameters for NSR / AF */
    double beat_t0, beat_len;       /* AF: current irregular beat */
    unsigned k;
    double *cw; int cwn, cwrate;    /* custom waveform copy */
} player_t;

static double frac_hash(unsigned k)
{
    double x = sin(k * 12.9898 + 78.233) * 43758.5453;
    return x - floor(x);
}

static double vf(double t, double a)
{
    double env = 1.0 + 0.3 * sin(2 * M_PI * 0.4 * t);
    return a * env * (sin(2 * M_PI * 4.5 * t) + 0.5 * sin(2 * M_PI * 6.7 * t + 1.3)
                      + 0.3 * sin(2 * M_PI * 9.1 * t + 0.5)) / 1.8;
}

static double player_value(player_t *p, double t)
{
    double f = 1.0, ph, v = 0;        /* sine, square, triangle: 1 Hz, 1 mV */
    switch (p->pattern) {
    case 0:  /* VT, 180 bpm wide complexes */
    case 6:  /* VT plus, 240 bpm */
        f = (p->pattern == 0) ? 3.0 : 4.0;
        v = (p->pattern == 0 ? 1.0 : 1.2) * (0.85 * sin(2 * M_PI * f * t) + 0.25 * sin(4 * M_PI * f * t + 1.0));
        break;
    case 1: v = vf(t, 0.6); break;                     /* VF coarse */
    case 3: v = vf(t, 0.15); break;                    /* VF fine */
    case 2: v = beat_value(&p->ew, fmod(t, beat_period(&p->ew))); break;   /* NSR */
    case 4:  /* AF: irregular RR, no P wave, fibrillatory baseline */
        while (t >= p->beat_t0 + p->beat_len) {
            p->beat_t0 += p->beat_len;
            p->beat_len = 0.5 + 0.5 * frac_hash(++p->k);
        }
        {
            ECG_WAVEFORM w = p->ew;
            w.PWave = 0;
            v = beat_value(&w, t - p->beat_t0) + 0.05 * sin(2 * M_PI * 6.0 * t) * sin(2 * M_PI * 0.7 * t + 0.3);
        }
        break;
    case 5: v = 0; break;                              /* asystole */
    case 8: v = sin(2 * M_PI * f * t); break;
    case 9: v = (fmod(t * f, 1.0) < 0.5) ? 1 : -1; break;
    case 10:
        ph = fmod(t * f, 1.0);
        v = (ph < 0.25 ? 4 * ph : ph < 0.75 ? 2 - 4 * ph : 4 * ph - 4);
        break;
    default:
        if (p->pattern >= 17 && p->cw && p->cwn > 0 && p->cwrate > 0) {
            double pos = fmod(t * p->cwrate, (double)p->cwn);
            int i = (int)pos;
            double fr = pos - i, v0 = p->cw[i], v1 = p->cw[(i + 1) % p->cwn];
            v = v0 + (v1 - v0) * fr;
        } else v = 0;                                  /* unknown / empty pattern: flat */
    }
    return v;
}

static void player_init(player_t *p, int pattern)
{
    memset(p, 0, sizeof *p);
    p->pattern = pattern;
    p->ew = nsr_params(pattern == 4 ? 80 : 60, 1.0);
    p->beat_len = 0.75;
    if (pattern >= 17) {
        int idx = pattern - 17;
        pthread_mutex_lock(&g_flash_mu);
        if (idx < g_nflash && g_flash[idx].size > 0) {
            p->cw = malloc(sizeof(double) * g_flash[idx].size);
            if (p->cw) {
                memcpy(p->cw, g_flash[idx].data, sizeof(double) * g_flash[idx].size);
                p->cwn = g_flash[idx].size;
                p->cwrate = g_flash[idx].rate;
            }
        }
        pthread_mutex_unlock(&g_flash_mu);
    }
}

/* ------------------------------------------------------------------------ the pulse -- */

static int waveform_from_env(void)
{
    static const char *names[] = { "", "MDP", "MUD", "MTE", "BTE", "PBW", "RBW", "ABW", "SAW" };
    const char *s = getenv("DFS_STUB_WAVEFORM");
    int i;
    if (!s || !*s) return WF_BTE;
    for (i = 1; i <= 8; i++)
        if (strcasecmp(s, names[i]) == 0) return i;
    i = atoi(s);
    return (i >= 1 && i <= 8) ? i : WF_BTE;
}

/* Length of the pulse body in seconds. */
static double body_seconds(int type)
{
    switch (type) {
    case WF_MDP: return 0.025;
    case WF_MUD: return 0.015;
    case WF_MTE: return 0.008;
    case WF_RBW: return 0.006 + 0.00015 + 0.004;
    case WF_ABW: return 0.006 + 0.0005 + 0.0075;
    case WF_SAW: return 0.007 + 0.0003 + 0.005;
    default:     return 0.006 + 0.0005 + 0.004;     /* BTE, PBW */
    }
}

/* Unit-amplitude shape of the pulse at sample j after its start, into load R. */
static double unit_sample(int type, long j, double fs, double R)
{
    double t = j / fs, tau = R * CAPACITANCE;
    long n1 = lround(0.006 * fs), ng = lround(0.0005 * fs), n2 = lround(0.004 * fs);
    switch (type) {
    case WF_MDP: {                                   /* critically damped (Edmark) */
        double tp = 0.0025;
        return (t / tp) * exp(1.0 - t / tp);
    }
    case WF_MUD: {                                   /* under-damped: second lobe ~20 % */
        double half = 0.005, w = M_PI / half, a = log(5.0) / half;
        return exp(-a * t) * sin(w * t);
    }
    case WF_MTE:
        return (j < lround(0.008 * fs)) ? exp(-t / tau) : 0.0;
    case WF_BTE:
    case WF_PBW: {
        double v;
        long k;
        if (j < n1) { v = exp(-t / tau); k = j; }
        else if (j < n1 + ng) return 0.0;
        else if (j < n1 + ng + n2) { v = -exp(-(t - ng / fs) / tau); k = j - n1 - ng; }
        else return 0.0;
        if (type == WF_PBW) {                        /* chopped at 2.5 kHz, 60 % on */
            long per = lround(fs / 2500.0), on = lround(per * 0.6);
            if (k % per >= on) v = 0.0;
        }
        return v;
    }
    case WF_RBW: {                                   /* near-constant current, then exp */
        long gr = lround(0.00015 * fs);
        if (j < n1) return (1.0 + 0.25 * exp(-t / 0.0004)) * (1.0 - 0.1 * t / 0.006);
        if (j < n1 + gr) return 0.0;
        if (j < n1 + gr + n2) return -0.8 * exp(-(t - (n1 + gr) / fs) / tau);
        return 0.0;
    }
    case WF_ABW: {                                   /* truncated exp, then a decaying phase 2 */
        long n2a = lround(0.0075 * fs);
        if (j < n1) return exp(-t / tau);
        if (j < n1 + ng) return 0.0;
        if (j < n1 + ng + n2a) return -0.5 * exp(-(t - (n1 + ng) / fs) / 0.0015);
        return 0.0;
    }
    case WF_SAW: {                                   /* linear ramps */
        long s1 = lround(0.007 * fs), sg = lround(0.0003 * fs), s2 = lround(0.005 * fs);
        if (j < s1) return 1.0 - 0.55 * t / 0.007;
        if (j < s1 + sg) return 0.0;
        if (j < s1 + sg + s2) return -(0.55 - 0.35 * (t - (s1 + sg) / fs) / 0.005);
        return 0.0;
    }
    }
    return 0.0;
}

/* --- measurement helpers on the volt samples v[0..n) --- */

typedef struct { long s, e; } span_t;      /* inclusive sample indices, s < 0 => none */

/* Phase statistics over the samples of one sign above thr within [s, e]. */
static PHASE_POINT phase_stats(const double *v, span_t p, double thr, double fs)
{
    PHASE_POINT r;
    long i, n = 0, first = -1, last = -1;
    double sum = 0, maxmag = -1, minmag = INFINITY;
    memset(&r, 0, sizeof r);
    if (p.s < 0) return r;
    for (i = p.s; i <= p.e; i++) {
        double m = fabs(v[i]);
        if (m <= thr) continue;
        if (first < 0) first = i;
        last = i;
        n++;
        sum += v[i];
        if (m > maxmag) { maxmag = m; r.Max = v[i]; }
        if (m < minmag) { minmag = m; r.Min = v[i]; }
    }
    if (n == 0) return r;
    r.Avg = sum / n;
    r.Time = (p.e - p.s + 1) / fs;
    r.Tilt = (fabs(r.Max) - fabs(r.Min)) / fabs(r.Max);
    r.Slope = (last > first) ? (v[last] - v[first]) / ((last - first) / fs * 1000.0) : 0.0;
    return r;
}

/* Width (s) of the part of [s, e] where sign*v >= level: first to last such sample. */
static double width_at(const double *v, long s, long e, double level, int sign, double fs)
{
    long i, a = -1, b = -1;
    for (i = s; i <= e; i++)
        if (sign * v[i] >= level) { if (a < 0) a = i; b = i; }
    return a < 0 ? 0.0 : (b - a + 1) / fs;
}

static long first_at(const double *v, long s, long e, double level)
{
    long i;
    for (i = s; i <= e; i++) if (v[i] >= level) return i;
    return -1;
}

static double charge(const double *v, span_t p)
{
    double q = 0;
    long i;
    if (p.s < 0) return 0;
    for (i = p.s; i <= p.e; i++) q += v[i];
    return q;
}

/* Splits a pulse into a positive phase 1 and a negative phase 2 by the samples above thr. */
static void split_phases(const double *v, long start, long end, double thr, span_t *p1, span_t *p2)
{
    long i;
    p1->s = start; p1->e = end;
    p2->s = p2->e = -1;
    for (i = start; i <= end; i++)
        if (v[i] < -thr) { p2->s = i; break; }
    if (p2->s < 0) return;
    for (i = end; i >= p2->s; i--)
        if (v[i] < -thr) { p2->e = i; break; }
    for (i = p2->s - 1; i >= start; i--)
        if (v[i] > thr) { p1->e = i; break; }
}

/* Generates and measures one pulse into d->result / d->pulse. Returns the result pointer. */
static void *fire_pulse(device_t *d)
{
    const double fs = SAMPLE_RATE;
    int type = waveform_from_env();
    double R, target, E1 = 0, A, thr, peak = 0, J = 0;
    long pre = lround(0.002 * fs), body = lround(body_seconds(type) * fs), post = lround(0.003 * fs);
    long n = pre + body + post, i, start = -1, end = -1;
    double *u = malloc(sizeof(double) * n), *v = malloc(sizeof(double) * n);
    int32_t *raw = malloc(sizeof(int32_t) * n);
    int range;
    span_t p1, p2;

    if (!u || !v || !raw) { free(u); free(v); free(raw); return NULL; }
    pthread_mutex_lock(&d->mu);
    R = d->load;
    range = d->range;
    pthread_mutex_unlock(&d->mu);

    /* shape, then the amplitude that gives the target energy into R */
    for (i = 0; i < n; i++) {
        u[i] = (i < pre || i >= pre + body) ? 0.0 : unit_sample(type, i - pre, fs, R);
        E1 += u[i] * u[i] / R / fs;
    }
    target = env_double("DFS_STUB_JOULE", -1);
    if (target <= 0) {
        target = range ? 50.0 : 200.0;
        target *= 1.0 + 0.01 * (2.0 * rand_r(&d->seed) / RAND_MAX - 1.0);
    }
    A = sqrt(target / E1);

    /* the ADC: counts with +-1 count of noise, clipped to 16 bits */
    for (i = 0; i < n; i++) {
        long c = lround((A * u[i] - VOLT_OFFSET) / VOLT_GAIN) + (long)(rand_r(&d->seed) % 3) - 1;
        if (c > ADC_MAX) c = ADC_MAX;
        if (c < -ADC_MAX) c = -ADC_MAX;
        raw[i] = (int32_t)c;
        v[i] = c * VOLT_GAIN + VOLT_OFFSET;
        J += v[i] * v[i] / R / fs;
        if (fabs(v[i]) > peak) peak = fabs(v[i]);
    }
    free(u);

    /* measurement, from the samples only */
    thr = 0.02 * peak;
    if (thr < 3 * VOLT_GAIN) thr = 3 * VOLT_GAIN;
    for (i = 0; i < n; i++) if (fabs(v[i]) > thr) { if (start < 0) start = i; end = i; }
    if (start < 0) start = end = 0;

    memset(&d->result, 0, sizeof d->result);
    switch (type) {
    case WF_MDP: {
        TEST_RESULT_MDP *r = &d->result.mdp;
        long pk = start, a10, a90;
        for (i = start; i <= end; i++) if (v[i] > v[pk]) pk = i;
        r->VMax = v[pk];
        r->T10 = width_at(v, start, end, 0.1 * r->VMax, 1, fs);
        r->T50 = width_at(v, start, end, 0.5 * r->VMax, 1, fs);
        a10 = first_at(v, start, pk, 0.1 * r->VMax);
        a90 = first_at(v, start, pk, 0.9 * r->VMax);
        r->Tr = (a10 >= 0 && a90 >= 0) ? (a90 - a10) / fs : 0.0;
        break;
    }
    case WF_MUD: {
        TEST_RESULT_MUD *r = &d->result.mud;
        long pk = start, lobe_end = end, a10, a90;
        for (i = start; i <= end; i++) if (v[i] > v[pk]) pk = i;
        for (i = pk; i <= end; i++) if (v[i] < 0) { lobe_end = i - 1; break; }
        r->V1Max = v[pk];
        for (i = lobe_end + 1; i <= end; i++) if (v[i] < r->V2Max) r->V2Max = v[i];
        r->T10 = width_at(v, start, lobe_end, 0.1 * r->V1Max, 1, fs);
        r->T50 = width_at(v, start, lobe_end, 0.5 * r->V1Max, 1, fs);
        a10 = first_at(v, start, pk, 0.1 * r->V1Max);
        a90 = first_at(v, start, pk, 0.9 * r->V1Max);
        r->Tr = (a10 >= 0 && a90 >= 0) ? (a90 - a10) / fs : 0.0;
        break;
    }
    case WF_MTE: {
        span_t p = { start, end };
        d->result.mte.Phase = phase_stats(v, p, thr, fs);
        break;
    }
    case WF_ABW: {
        TEST_RESULT_ABW *r = &d->result.abw;
        split_phases(v, start, end, thr, &p1, &p2);
        r->PhaseOne = phase_stats(v, p1, thr, fs);
        if (p2.s >= 0) {
            double m = 0;
            for (i = p2.s; i <= p2.e; i++) if (v[i] < m) m = v[i];
            r->PhaseTwoMax = m;
            r->PhaseTwoT10 = width_at(v, p2.s, p2.e, 0.1 * -m, -1, fs);
            r->PhaseTwoT50 = width_at(v, p2.s, p2.e, 0.5 * -m, -1, fs);
            r->TDelta = (p2.s - p1.e - 1) / fs;
        }
        break;
    }
    case WF_PBW: {
        TEST_RESULT_PBW *r = &d->result.pbw;
        long rises = 0, r0 = -1, rl = -1, on = 0;
        split_phases(v, start, end, thr, &p1, &p2);
        r->Phase[0] = phase_stats(v, p1, thr, fs);
        r->Phase[1] = phase_stats(v, p2, thr, fs);
        if (p2.s >= 0) {
            r->TDelta = (p2.s - p1.e - 1) / fs;
            r->Duration = (p2.e - p1.s + 1) / fs * 1000.0;           /* ms, see header */
            r->ChargeRatio = fabs(charge(v, p2)) / charge(v, p1);
        } else r->Duration = (p1.e - p1.s + 1) / fs * 1000.0;
        for (i = p1.s; i <= p1.e; i++)                               /* pulses of phase 1 */
            if (v[i] > thr && (i == p1.s || v[i - 1] <= thr)) { rises++; if (r0 < 0) r0 = i; rl = i; }
        if (rises >= 2) {
            for (i = r0; i < rl; i++) if (v[i] > thr) on++;
            r->Frequency = fs * (rises - 1) / (rl - r0);
            r->DutyCycle = 100.0 * on / (rl - r0);
        } else r->DutyCycle = 100.0;
        break;
    }
    default: {                                    /* BTE, RBW, SAW share TEST_RESULT_BTE */
        TEST_RESULT_BTE *r = &d->result.bte;
        split_phases(v, start, end, thr, &p1, &p2);
        r->Phase[0] = phase_stats(v, p1, thr, fs);
        r->Phase[1] = phase_stats(v, p2, thr, fs);
        if (p2.s >= 0) {
            r->TDelta = (p2.s - p1.e - 1) / fs;
            r->Duration = (p2.e - p1.s + 1) / fs;
            r->ChargeRatio = fabs(charge(v, p2)) / charge(v, p1);
        } else r->Duration = (p1.e - p1.s + 1) / fs;
        break;
    }
    }
    free(v);

    d->result.base.J = J;
    d->result.base.data = raw;
    d->result.base.size = (uint32_t)n;
    d->result.base.WaveformType = type;
    d->result.base.StartPosition = (int32_t)start;
    d->result.base.EndPosition = (int32_t)end;

    pthread_mutex_lock(&d->mu);
    free(d->pulse);
    d->pulse = raw;
    d->last_resistance = R;
    d->last_joule = J;
    pthread_mutex_unlock(&d->mu);
    return &d->result;
}

/* ------------------------------------------------------------------------ test thread -- */

typedef struct {
    device_t *d;
    int pattern, timeout_ms;
    OutputSignalCallback out;
    TestResultCallback res;
} job_t;

static void *test_thread(void *arg)
{
    job_t *job = arg;
    device_t *d = job->d;
    player_t pl;
    struct timespec t0, due;
    double play_s = env_int("DFS_STUB_PLAY_MS", 1000) / 1000.0;
    int timed_out = 0;
    long i;

    if (play_s < 0) play_s = 0;
    pthread_mutex_lock(&d->mu);
    d->worker = pthread_self();
    pthread_mutex_unlock(&d->mu);
    if (job->timeout_ms > 0 && job->timeout_ms / 1000.0 < play_s) {
        play_s = job->timeout_ms / 1000.0;       /* the shock would come after the timeout */
        timed_out = 1;
    }
    player_init(&pl, job->pattern);
    clock_gettime(CLOCK_MONOTONIC, &t0);
    for (i = 0; !LOAD(d->stop); i++) {
        double t = (double)i / OUT_RATE;
        if (t >= play_s) break;
        if (i % 5 == 0) {                         /* pace in 20 ms steps */
            long ns = (long)(t * 1e9);
            due.tv_sec = t0.tv_sec + ns / 1000000000L;
            due.tv_nsec = t0.tv_nsec + ns % 1000000000L;
            if (due.tv_nsec >= 1000000000L) { due.tv_sec++; due.tv_nsec -= 1000000000L; }
            while (clock_nanosleep(CLOCK_MONOTONIC, TIMER_ABSTIME, &due, NULL) == EINTR) ;
        }
        {
            double a = player_value(&pl, t);
            if (job->out && !LOAD(d->stop)) job->out(t, a);
        }
    }
    free(pl.cw);

    if (!LOAD(d->stop) && !timed_out) {
        void *r = fire_pulse(d);
        if (r && job->res && !LOAD(d->stop)) job->res(r);   /* the callback's answer is not used */
    }

    pthread_mutex_lock(&d->mu);
    d->running = 0;
    pthread_cond_broadcast(&d->cv);
    pthread_mutex_unlock(&d->mu);
    free(job);
    dev_unref(d);
    return NULL;
}

unsigned char DFSStartTestEx(void *handle, int pattern, int timeout_ms,
                             OutputSignalCallback out, TestResultCallback res)
{
    device_t *d = dev_get(handle);
    job_t *job;
    if (!d || !LOAD(d->connected)) return 0;
    pthread_mutex_lock(&d->mu);
    if (d->running) {                            /* a new test replaces a running one */
        STORE(d->stop, 1);
        if (!wait_flag(d, &d->running, 0, 1000)) { pthread_mutex_unlock(&d->mu); return 0; }
    }
    if (d->closing) { pthread_mutex_unlock(&d->mu); return 0; }
    d->running = 1;
    STORE(d->stop, 0);
    pthread_mutex_unlock(&d->mu);

    job = calloc(1, sizeof *job);
    if (job) {
        job->d = d;
        job->pattern = pattern;
        job->timeout_ms = timeout_ms;
        job->out = out;
        job->res = res;
    }
    if (!job || !start_thread(d, test_thread, job)) {
        free(job);
        pthread_mutex_lock(&d->mu);
        d->running = 0;
        pthread_mutex_unlock(&d->mu);
        return 0;
    }
    return 1;
}

void DFSStopTest(void *handle)
{
    device_t *d = dev_get(handle);
    if (!d) return;
    pthread_mutex_lock(&d->mu);
    if (d->running) {
        STORE(d->stop, 1);
        /* bounded: a thread stuck in a callback ends later; no wait when called from a callback */
        if (!pthread_equal(d->worker, pthread_self())) wait_flag(d, &d->running, 0, 1000);
    }
    pthread_mutex_unlock(&d->mu);
}

/* ------------------------------------------------------------- variable ECG waveforms -- */

static uint32_t entry_bytes(int size, int rate)
{
    long long samples;
    if (size <= 0) return FLASH_HEADER;
    if (rate <= 0) rate = FLASH_RATE;
    samples = ((long long)size * FLASH_RATE + rate - 1) / rate;
    return FLASH_HEADER + (uint32_t)(2 * samples);
}

int DFSGetVariableECGWaveformUsagePercent(void *handle, int listSize, const int *sizes, const int *rates)
{
    unsigned long long total = 0;
    int i;
    (void)handle;
    if (listSize <= 0 || !sizes) return 0;
    for (i = 0; i < listSize; i++) total += entry_bytes(sizes[i], rates ? rates[i] : FLASH_RATE);
    return (int)(total * 100ull / FLASH_BYTES);
}

/* Reports progress over total bytes in 4 KB steps, ~1 ms each (a flash access). */
static void flash_progress(void *handle, FlashAccessProgressCallback cb, uint32_t done, uint32_t step, uint32_t total)
{
    uint32_t pos;
    if (!cb || total == 0) return;
    for (pos = done; pos < done + step; ) {
        uint32_t chunk = done + step - pos < 4096 ? done + step - pos : 4096;
        pos += chunk;
        sleep_ms(1);
        cb(handle, pos, total);
    }
}

unsigned char DFSSaveVariableECGWaveform(void *handle, const VARIABLE_ECG_WAVEFORM *wf, int count,
                                         FlashAccessProgressCallback cb)
{
    stored_wf fresh[MAX_WAVEFORMS];
    unsigned long long total = 0;
    uint32_t done = 0;
    int i;
    if (!dev_get(handle) || count < 0 || count > MAX_WAVEFORMS || (count > 0 && !wf)) return 0;
    for (i = 0; i < count; i++) {
        if (wf[i].Size <= 0 || wf[i].SampleRate <= 0 || !wf[i].Data) return 0;
        total += entry_bytes(wf[i].Size, wf[i].SampleRate);
    }
    if (total > FLASH_BYTES) return 0;                     /* does not fit */

    memset(fresh, 0, sizeof fresh);
    for (i = 0; i < count; i++) {
        size_t len = strnlen(wf[i].Name, sizeof wf[i].Name);
        if (len > 63) len = 63;
        memcpy(fresh[i].name, wf[i].Name, len);
        fresh[i].rate = wf[i].SampleRate;
        fresh[i].size = wf[i].Size;
        fresh[i].data = malloc(sizeof(double) * wf[i].Size);
        if (!fresh[i].data) {
            while (i-- > 0) free(fresh[i].data);
            return 0;
        }
        memcpy(fresh[i].data, wf[i].Data, sizeof(double) * wf[i].Size);
    }
    for (i = 0; i < count; i++) {                          /* the "write" */
        uint32_t b = entry_bytes(fresh[i].size, fresh[i].rate);
        flash_progress(handle, cb, done, b, (uint32_t)total);
        done += b;
    }
    pthread_mutex_lock(&g_flash_mu);
    for (i = 0; i < g_nflash; i++) free(g_flash[i].data);
    memcpy(g_flash, fresh, sizeof fresh);
    g_nflash = count;
    pthread_mutex_unlock(&g_flash_mu);
    return 1;
}

/* Fills up to count entries. loadAll: name, rate, size and Data (a copy owned by the handle,
 * valid until the next call or DFSFree). Otherwise only name and rate, Size 0 and Data NULL. */
int DFSGetVariableECGWaveform(void *handle, VARIABLE_ECG_WAVEFORM *out, int count, int loadAll,
                              FlashAccessProgressCallback cb)
{
    device_t *d = dev_get(handle);
    int i, n;
    uint32_t total = 0, done = 0;
    if (!d || !out || count <= 0) return 0;

    pthread_mutex_lock(&d->mu);
    for (i = 0; i < d->nreadback; i++) free(d->readback[i]);
    d->nreadback = 0;
    pthread_mutex_unlock(&d->mu);

    pthread_mutex_lock(&g_flash_mu);
    n = g_nflash < count ? g_nflash : count;
    for (i = 0; i < n; i++)
        total += loadAll ? entry_bytes(g_flash[i].size, g_flash[i].rate) : FLASH_HEADER;
    for (i = 0; i < n; i++) {
        VARIABLE_ECG_WAVEFORM *o = &out[i];
        memset(o, 0, sizeof *o);
        memcpy(o->Name, g_flash[i].name, sizeof g_flash[i].name);
        o->Name[63] = 0;
        o->SampleRate = g_flash[i].rate;
        if (loadAll) {
            double *copy = malloc(sizeof(double) * g_flash[i].size);
            if (copy) {
                memcpy(copy, g_flash[i].data, sizeof(double) * g_flash[i].size);
                o->Size = g_flash[i].size;
                o->Data = copy;
                pthread_mutex_lock(&d->mu);
                d->readback[d->nreadback++] = copy;
                pthread_mutex_unlock(&d->mu);
            }
        }
    }
    pthread_mutex_unlock(&g_flash_mu);

    for (i = 0; i < n; i++) {                          /* the "read", progress reported */
        uint32_t b = loadAll ? entry_bytes(out[i].Size, out[i].SampleRate) : FLASH_HEADER;
        flash_progress(handle, cb, done, b, total);
        done += b;
    }
    return n;
}

/* Scales data in place into +-5 mV when its peak exceeds that. */
void DFSVariableECGWaveformFitVoltageRange(void *handle, double *data, int size)
{
    double peak = 0;
    int i;
    (void)handle;
    if (!data || size <= 0) return;
    for (i = 0; i < size; i++) if (fabs(data[i]) > peak) peak = fabs(data[i]);
    if (peak > FIT_LIMIT_MV)
        for (i = 0; i < size; i++) data[i] *= FIT_LIMIT_MV / peak;
}
