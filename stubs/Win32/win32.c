/*
 * Stand-in for kernel32.dll, user32.dll and ole32.dll: the functions the parts call by P/Invoke,
 * and the COM class factory Mono calls to create a [ComImport] class, for Mono on Linux. Built
 * into libwin32.so, to which the programs' dllmap entries send "kernel32", "kernel32.dll",
 * "Kernel32", "user32" and "ole32.dll":
 *     gcc -shared -fPIC -O2 -o libwin32.so win32.c -lpthread
 *
 * kernel32: GetStdHandle, GetConsoleMode, SetConsoleMode, SetConsoleCtrlHandler,
 *           GetCurrentThreadId, GetPrivateProfileStringW
 * user32:   RegisterWindowMessageA, PostMessageA
 * ole32:    CoCreateInstance, for urlmon's PersistentZoneIdentifier only
 *
 * The string functions carry Windows' export names with the A or W suffix, which Mono looks up
 * for a DllImport without ExactSpelling: the W name first for CharSet.Unicode, the A name after
 * the plain one for the default CharSet (whose strings Mono passes as UTF-8).
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <signal.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/syscall.h>
#include <termios.h>
#include <unistd.h>

typedef int BOOL;
typedef void *HANDLE;
typedef BOOL (*HANDLER_ROUTINE)(uint32_t ctrl_type);

#define INVALID_HANDLE_VALUE ((HANDLE)(intptr_t)-1)
#define HWND_BROADCAST 0xffff
#define CTRL_C_EVENT 0
#define CTRL_CLOSE_EVENT 2

/* ---- Console ---- */

/* The handle of standard input (-10), output (-11) or error (-12) is its descriptor plus one. */
HANDLE GetStdHandle(int n)
{
    if (n > -10 || n < -12)
        return INVALID_HANDLE_VALUE;
    return (HANDLE)(intptr_t)(-10 - n + 1);
}

static int handle_fd(HANDLE h)
{
    intptr_t fd = (intptr_t)h - 1;
    return fd >= 0 && fd <= 2 ? (int)fd : -1;
}

/* Quick edit (0x40) and extended flags (0x80) have no terminal setting; they are kept here,
   on at start like the Windows console's input mode. */
static uint32_t input_extra_mode = 0xC0;

/* Reads the mode from the handle's terminal. Input: 0x1 processed (ISIG), 0x2 line (ICANON),
   0x4 echo (ECHO). Output: 0x1 processed (OPOST), 0x2 wrap, always on. Fails when the handle
   is not a terminal, as for a redirected handle on Windows. */
BOOL GetConsoleMode(HANDLE h, uint32_t *mode)
{
    struct termios t;
    int fd = handle_fd(h);
    if (fd < 0 || tcgetattr(fd, &t) != 0)
        return 0;
    if (fd == 0)
        *mode = (t.c_lflag & ISIG ? 0x1 : 0) | (t.c_lflag & ICANON ? 0x2 : 0)
              | (t.c_lflag & ECHO ? 0x4 : 0) | input_extra_mode;
    else
        *mode = (t.c_oflag & OPOST ? 0x1 : 0) | 0x2;
    return 1;
}

/* Writes the mode to the handle's terminal, with the bits as in GetConsoleMode. */
BOOL SetConsoleMode(HANDLE h, uint32_t mode)
{
    struct termios t;
    int fd = handle_fd(h);
    if (fd < 0 || tcgetattr(fd, &t) != 0)
        return 0;
    if (fd == 0)
        t.c_lflag = (t.c_lflag & ~(ISIG | ICANON | ECHO)) | (mode & 0x1 ? ISIG : 0)
                  | (mode & 0x2 ? ICANON : 0) | (mode & 0x4 ? ECHO : 0);
    else
        t.c_oflag = (t.c_oflag & ~OPOST) | (mode & 0x1 ? OPOST : 0);
    if (tcsetattr(fd, TCSANOW, &t) != 0)
        return 0;
    if (fd == 0)
        input_extra_mode = mode & 0xC0;
    return 1;
}

/* ---- Console control handlers ---- */

static pthread_mutex_t handler_lock = PTHREAD_MUTEX_INITIALIZER;
static HANDLER_ROUTINE *handlers;
static int handler_count;
static BOOL ignore_ctrl_c;
static int signal_pipe[2] = { -1, -1 };

/* Signal handler: only passes the signal number on to the dispatch thread. */
static void on_signal(int sig)
{
    int saved_errno = errno;
    unsigned char b = (unsigned char)sig;
    (void)write(signal_pipe[1], &b, 1);
    errno = saved_errno;
}

/* Runs one signal as a control event: SIGINT is CTRL_C_EVENT, SIGTERM and SIGHUP are
   CTRL_CLOSE_EVENT. The handlers are called last registered first until one returns TRUE. When
   none does, and after a close event in any case, the process ends by the signal as it would
   have without handlers. */
static void *run_handlers(void *arg)
{
    int sig = (int)(intptr_t)arg;
    uint32_t type = sig == SIGINT ? CTRL_C_EVENT : CTRL_CLOSE_EVENT;
    BOOL handled = 0;
    pthread_mutex_lock(&handler_lock);
    int n = handler_count;
    HANDLER_ROUTINE *list = malloc((n + 1) * sizeof *list);
    memcpy(list, handlers, n * sizeof *list);
    BOOL ignored = type == CTRL_C_EVENT && ignore_ctrl_c;
    pthread_mutex_unlock(&handler_lock);
    while (!ignored && !handled && n > 0)
        handled = list[--n](type);
    free(list);
    if (!ignored && (!handled || type == CTRL_CLOSE_EVENT)) {
        signal(sig, SIG_DFL);
        raise(sig);
    }
    return NULL;
}

/* Starts a new thread for each signal, as Windows does for each control event. The thread ends
   after the handlers: Mono attaches a foreign thread that runs a delegate and waits for it at
   exit, so a thread kept for all events would keep the process from ending. */
static void *dispatch_signals(void *arg)
{
    unsigned char sig;
    pthread_t thread;
    (void)arg;
    while (read(signal_pipe[0], &sig, 1) == 1)
        if (pthread_create(&thread, NULL, run_handlers, (void *)(intptr_t)sig) == 0)
            pthread_detach(thread);
    return NULL;
}

/* Adds or removes a handler; a NULL handler with add TRUE ignores Ctrl+C, with FALSE restores
   it. The first call that adds starts the dispatch thread and catches SIGINT, SIGTERM, SIGHUP. */
BOOL SetConsoleCtrlHandler(HANDLER_ROUTINE handler, BOOL add)
{
    BOOL ok = 1;
    pthread_mutex_lock(&handler_lock);
    if (add && signal_pipe[0] < 0) {
        struct sigaction sa;
        pthread_t thread;
        memset(&sa, 0, sizeof sa);
        sa.sa_handler = on_signal;
        sa.sa_flags = SA_RESTART;
        if (pipe2(signal_pipe, O_CLOEXEC) == 0 && pthread_create(&thread, NULL, dispatch_signals, NULL) == 0) {
            pthread_detach(thread);
            sigaction(SIGINT, &sa, NULL);
            sigaction(SIGTERM, &sa, NULL);
            sigaction(SIGHUP, &sa, NULL);
        }
    }
    if (handler == NULL)
        ignore_ctrl_c = add;
    else if (add) {
        handlers = realloc(handlers, (handler_count + 1) * sizeof *handlers);
        handlers[handler_count++] = handler;
    } else {
        int i = handler_count - 1;
        while (i >= 0 && handlers[i] != handler)
            i--;
        if ((ok = i >= 0))
            memmove(handlers + i, handlers + i + 1, (--handler_count - i) * sizeof *handlers);
    }
    pthread_mutex_unlock(&handler_lock);
    return ok;
}

/* ---- Threads ---- */

/* The kernel's id of the calling thread. */
uint32_t GetCurrentThreadId(void)
{
    return (uint32_t)syscall(SYS_gettid);
}

/* ---- Profile (INI) files ---- */

/* A new UTF-8 copy of a UTF-16 string. */
static char *to_utf8(const uint16_t *s)
{
    size_t n = 0;
    while (s[n])
        n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80)
            *p++ = (char)c;
        else if (c < 0x800) {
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

/* Copies a UTF-8 string into buf as UTF-16, at most size - 1 units and a NUL; returns the
   number of units copied. */
static uint32_t copy_utf16(uint16_t *buf, uint32_t size, const char *s)
{
    const unsigned char *p = (const unsigned char *)s;
    uint32_t n = 0;
    if (size == 0)
        return 0;
    while (*p && n < size - 1) {
        uint32_t c = *p++;
        int more = 0;
        if (c >= 0xF0)
            c &= 0x07, more = 3;
        else if (c >= 0xE0)
            c &= 0x0F, more = 2;
        else if (c >= 0xC0)
            c &= 0x1F, more = 1;
        while (more-- > 0 && (*p & 0xC0) == 0x80)
            c = c << 6 | (*p++ & 0x3F);
        if (c < 0x10000)
            buf[n++] = (uint16_t)c;
        else if (n + 1 < size - 1) {
            buf[n++] = (uint16_t)(0xD800 + ((c - 0x10000) >> 10));
            buf[n++] = (uint16_t)(0xDC00 + ((c - 0x10000) & 0x3FF));
        } else
            break;
    }
    buf[n] = 0;
    return n;
}

/* Cuts blanks from both ends of s, in place. */
static char *trim(char *s)
{
    char *e = s + strlen(s);
    while (*s == ' ' || *s == '\t')
        s++;
    while (e > s && (e[-1] == ' ' || e[-1] == '\t' || e[-1] == '\r' || e[-1] == '\n'))
        e--;
    *e = 0;
    return s;
}

/* Copies the value of key in [section] of the INI file into buf, or def when the file, the
   section or the key is missing. Names match without regard to case; blanks around the value
   and one pair of quotes around it are dropped. Only the first section of that name is read. */
uint32_t GetPrivateProfileStringW(const uint16_t *section, const uint16_t *key, const uint16_t *def,
                                  uint16_t *buf, uint32_t size, const uint16_t *file)
{
    char *path = to_utf8(file), *sect = to_utf8(section), *name = to_utf8(key);
    static const uint16_t empty[1];
    char *dflt = to_utf8(def ? def : empty), *line = NULL, *value = NULL;
    size_t cap = 0;
    BOOL in_section = 0, first = 1;
    FILE *f = fopen(path, "r");
    while (f && getline(&line, &cap, f) != -1) {
        char *s = line, *eq;
        if (first && strncmp(s, "\xEF\xBB\xBF", 3) == 0)
            s += 3;
        first = 0;
        s = trim(s);
        if (*s == '[') {
            if (in_section)
                break;
            if ((eq = strchr(s, ']')) != NULL)
                *eq = 0;
            in_section = strcasecmp(trim(s + 1), sect) == 0;
        } else if (in_section && (eq = strchr(s, '=')) != NULL) {
            *eq = 0;
            if (strcasecmp(trim(s), name) == 0) {
                size_t n;
                value = trim(eq + 1);
                n = strlen(value);
                if (n > 1 && (*value == '"' || *value == '\'') && value[n - 1] == *value) {
                    value[n - 1] = 0;
                    value++;
                }
                break;
            }
        }
    }
    uint32_t copied = copy_utf16(buf, size, value ? value : dflt);
    if (f)
        fclose(f);
    free(line);
    free(path);
    free(sect);
    free(name);
    free(dflt);
    return copied;
}

/* ---- Window messages (user32) ---- */

/* The same name gives the same id in every process, without regard to case, as Windows' atoms
   do: an FNV-1a hash of the lower-cased name in the registered range 0xC000..0xFFFF. */
uint32_t RegisterWindowMessageA(const char *name)
{
    uint32_t h = 2166136261u;
    if (name == NULL || *name == 0)
        return 0;
    for (; *name; name++) {
        unsigned char c = (unsigned char)*name;
        h = (h ^ (c >= 'A' && c <= 'Z' ? c + 32 : c)) * 16777619u;
    }
    return 0xC000 + h % 0x4000;
}

/* This process has no native windows and there are none of its session to post into, so a
   broadcast reaches every top-level window there is, none, and succeeds; any other window
   handle is not a window. */
BOOL PostMessageA(void *hwnd, int msg, intptr_t wparam, intptr_t lparam)
{
    (void)msg;
    (void)wparam;
    (void)lparam;
    return (intptr_t)hwnd == HWND_BROADCAST;
}

/* ---- COM objects (ole32) ---- */

/* urlmon's PersistentZoneIdentifier, the one class CoCreateInstance makes here: IPersistFile
   loads and saves a file's zone marker and IZoneIdentifier reads and changes the zone. Windows
   keeps the marker in the file's Zone.Identifier stream; here it is the file "<file>:Zone.Identifier"
   beside the file, with the same text ("[ZoneTransfer]", "ZoneId=<n>"). */

typedef int32_t HRESULT;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

#define S_OK 0
#define S_FALSE 1
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_POINTER ((HRESULT)0x80004003)
#define E_FAIL ((HRESULT)0x80004005)
#define E_UNEXPECTED ((HRESULT)0x8000FFFF)
#define E_OUTOFMEMORY ((HRESULT)0x8007000E)
#define CLASS_E_NOAGGREGATION ((HRESULT)0x80040110)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)
#define HRESULT_FROM_WIN32(e) ((HRESULT)(0x80070000 | (e)))
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_PATH_NOT_FOUND 3
#define ERROR_ACCESS_DENIED 5
#define ERROR_NOT_FOUND 1168
#define URLZONE_LOCAL_MACHINE 0

static const GUID IID_IUnknown = { 0x00000000, 0x0000, 0x0000, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IPersist = { 0x0000010C, 0x0000, 0x0000, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IPersistFile = { 0x0000010B, 0x0000, 0x0000, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IZoneIdentifier = { 0xCD45F185, 0x1B21, 0x48E2, { 0x96, 0x7B, 0xEA, 0xD7, 0x43, 0xA8, 0x91, 0x4E } };
static const GUID CLSID_PersistentZoneIdentifier = { 0x0968E258, 0x16C7, 0x4DBA, { 0xAA, 0x86, 0x46, 0x2D, 0xD6, 0x1E, 0x31, 0xA3 } };

typedef struct ZoneObject {
    const void *persist_file_vtbl; /* IUnknown and IPersistFile */
    const void *zone_vtbl;         /* IZoneIdentifier */
    int32_t refs;
    uint16_t *file;                /* the file loaded or saved with remember, UTF-16 */
    BOOL has_zone, dirty;
    uint32_t zone;
} ZoneObject;

#define FROM_ZONE(p) ((ZoneObject *)((char *)(p) - offsetof(ZoneObject, zone_vtbl)))

static BOOL same_guid(const GUID *a, const GUID *b)
{
    return memcmp(a, b, sizeof *a) == 0;
}

/* The HRESULT Windows returns for the errno of a failed file call. */
static HRESULT hresult_from_errno(int e)
{
    if (e == ENOENT)
        return HRESULT_FROM_WIN32(ERROR_FILE_NOT_FOUND);
    if (e == ENOTDIR)
        return HRESULT_FROM_WIN32(ERROR_PATH_NOT_FOUND);
    if (e == EACCES || e == EPERM || e == EROFS)
        return HRESULT_FROM_WIN32(ERROR_ACCESS_DENIED);
    return E_FAIL;
}

/* A new UTF-8 path of the marker of a UTF-16 file name. */
static char *marker_path(const uint16_t *file)
{
    char *name = to_utf8(file), *path = malloc(strlen(name) + sizeof ":Zone.Identifier");
    strcpy(path, name);
    strcat(path, ":Zone.Identifier");
    free(name);
    return path;
}

static uint16_t *copy_wide(const uint16_t *s)
{
    size_t n = 0;
    while (s[n])
        n++;
    uint16_t *out = malloc((n + 1) * sizeof *out);
    memcpy(out, s, (n + 1) * sizeof *out);
    return out;
}

static HRESULT zone_query_interface(ZoneObject *o, const GUID *iid, void **out);

static HRESULT pf_QueryInterface(void *self, const GUID *iid, void **out)
{
    return zone_query_interface(self, iid, out);
}

static uint32_t pf_AddRef(void *self)
{
    return (uint32_t)__atomic_add_fetch(&((ZoneObject *)self)->refs, 1, __ATOMIC_SEQ_CST);
}

static uint32_t pf_Release(void *self)
{
    ZoneObject *o = self;
    int32_t refs = __atomic_sub_fetch(&o->refs, 1, __ATOMIC_SEQ_CST);
    if (refs == 0) {
        free(o->file);
        free(o);
    }
    return (uint32_t)refs;
}

static HRESULT pf_GetClassID(void *self, GUID *clsid)
{
    (void)self;
    *clsid = CLSID_PersistentZoneIdentifier;
    return S_OK;
}

static HRESULT pf_IsDirty(void *self)
{
    return ((ZoneObject *)self)->dirty ? S_OK : S_FALSE;
}

/* Reads the zone from the file's marker, opened for reading or, with STGM_WRITE (1) or
   STGM_READWRITE (2), for reading and writing. A missing marker fails with the file-not-found
   error, as a missing stream does on Windows; a marker without a ZoneId line leaves no zone. */
static HRESULT pf_Load(void *self, const uint16_t *file, uint32_t mode)
{
    ZoneObject *o = self;
    char *path = marker_path(file), *line = NULL;
    size_t cap = 0;
    BOOL in_section = 0;
    int fd = open(path, mode & 3 ? O_RDWR : O_RDONLY);
    HRESULT hr = fd < 0 ? hresult_from_errno(errno) : S_OK;
    free(path);
    if (fd < 0)
        return hr;
    FILE *f = fdopen(fd, "r");
    o->has_zone = 0;
    while (getline(&line, &cap, f) != -1) {
        char *s = trim(line), *eq;
        if (*s == '[')
            in_section = strcasecmp(s, "[ZoneTransfer]") == 0;
        else if (in_section && (eq = strchr(s, '=')) != NULL) {
            *eq = 0;
            if (strcasecmp(trim(s), "ZoneId") == 0) {
                o->zone = (uint32_t)strtol(eq + 1, NULL, 10);
                o->has_zone = 1;
            }
        }
    }
    free(line);
    fclose(f);
    free(o->file);
    o->file = copy_wide(file);
    o->dirty = 0;
    return S_OK;
}

/* Writes the zone to the marker of the file given, or of the loaded file when it is NULL; the
   local machine zone, which Remove sets, deletes the marker. remember makes the file given the
   object's file. */
static HRESULT pf_Save(void *self, const uint16_t *file, BOOL remember)
{
    ZoneObject *o = self;
    const uint16_t *target = file ? file : o->file;
    HRESULT hr = S_OK;
    if (target == NULL)
        return E_UNEXPECTED;
    char *path = marker_path(target);
    if (!o->has_zone || o->zone == URLZONE_LOCAL_MACHINE) {
        if (unlink(path) != 0 && errno != ENOENT)
            hr = hresult_from_errno(errno);
    } else {
        FILE *f = fopen(path, "w");
        if (f == NULL)
            hr = hresult_from_errno(errno);
        else {
            fprintf(f, "[ZoneTransfer]\r\nZoneId=%u\r\n", o->zone);
            if (fclose(f) != 0)
                hr = E_FAIL;
        }
    }
    free(path);
    if (hr == S_OK && (file == NULL || remember)) {
        o->dirty = 0;
        if (file) {
            free(o->file);
            o->file = copy_wide(file);
        }
    }
    return hr;
}

static HRESULT pf_SaveCompleted(void *self, const uint16_t *file)
{
    (void)self;
    (void)file;
    return S_OK;
}

/* A copy of the object's file name, freed by the caller (CoTaskMemFree, which is free under Mono). */
static HRESULT pf_GetCurFile(void *self, uint16_t **file)
{
    ZoneObject *o = self;
    if (file == NULL)
        return E_POINTER;
    *file = o->file ? copy_wide(o->file) : NULL;
    return o->file ? S_OK : E_FAIL;
}

static HRESULT zi_QueryInterface(void *self, const GUID *iid, void **out)
{
    return zone_query_interface(FROM_ZONE(self), iid, out);
}

static uint32_t zi_AddRef(void *self)
{
    return pf_AddRef(FROM_ZONE(self));
}

static uint32_t zi_Release(void *self)
{
    return pf_Release(FROM_ZONE(self));
}

/* The zone loaded or set; ERROR_NOT_FOUND when there is none. */
static HRESULT zi_GetId(void *self, uint32_t *zone)
{
    ZoneObject *o = FROM_ZONE(self);
    if (!o->has_zone)
        return HRESULT_FROM_WIN32(ERROR_NOT_FOUND);
    *zone = o->zone;
    return S_OK;
}

static HRESULT zi_SetId(void *self, uint32_t zone)
{
    ZoneObject *o = FROM_ZONE(self);
    o->zone = zone;
    o->has_zone = o->dirty = 1;
    return S_OK;
}

/* Sets the zone to the local machine, as Windows does; the next Save deletes the marker. */
static HRESULT zi_Remove(void *self)
{
    return zi_SetId(self, URLZONE_LOCAL_MACHINE);
}

static const void *persist_file_vtbl[] = {
    pf_QueryInterface, pf_AddRef, pf_Release, pf_GetClassID,
    pf_IsDirty, pf_Load, pf_Save, pf_SaveCompleted, pf_GetCurFile,
};
static const void *zone_vtbl[] = {
    zi_QueryInterface, zi_AddRef, zi_Release, zi_GetId, zi_SetId, zi_Remove,
};

static HRESULT zone_query_interface(ZoneObject *o, const GUID *iid, void **out)
{
    if (same_guid(iid, &IID_IUnknown) || same_guid(iid, &IID_IPersist) || same_guid(iid, &IID_IPersistFile))
        *out = &o->persist_file_vtbl;
    else if (same_guid(iid, &IID_IZoneIdentifier))
        *out = &o->zone_vtbl;
    else {
        *out = NULL;
        return E_NOINTERFACE;
    }
    pf_AddRef(o);
    return S_OK;
}

/* Makes a PersistentZoneIdentifier and returns its interface iid; other classes are not
   registered here, and it cannot be aggregated. */
HRESULT CoCreateInstance(const GUID *clsid, void *outer, uint32_t context, const GUID *iid, void **out)
{
    (void)context;
    *out = NULL;
    if (!same_guid(clsid, &CLSID_PersistentZoneIdentifier))
        return REGDB_E_CLASSNOTREG;
    if (outer != NULL)
        return CLASS_E_NOAGGREGATION;
    ZoneObject *o = calloc(1, sizeof *o);
    if (o == NULL)
        return E_OUTOFMEMORY;
    o->persist_file_vtbl = persist_file_vtbl;
    o->zone_vtbl = zone_vtbl;
    o->refs = 1;
    HRESULT hr = zone_query_interface(o, iid, out);
    pf_Release(o);
    return hr;
}
