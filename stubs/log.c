/* Log part of the stand-in for the camera driver: the main log file of _WriteLog and
 * one Ex log (file or memory buffer) for each camera type (1 = U3V, 2 = GEV). */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <pthread.h>

#define LOG_SUCCESS             0
#define LOG_NOT_INITIALIZE      1
#define LOG_ALREADY_INITIALIZED 2
#define LOG_INVALID_PARAMETER   0x0D
#define LOG_NO_MEMORY           0x0F
#define LOG_FILE_OPEN_ERROR     0x2001
#define LOG_FILE_WRITE_ERROR    0x2002

enum { LOG_NONE, LOG_FILE, LOG_MEM };

typedef struct {
    int kind;           /* LOG_NONE, LOG_FILE or LOG_MEM */
    uint32_t level;     /* lines below this level are skipped */
    FILE *file;         /* LOG_FILE */
    char *buf;          /* LOG_MEM: ring buffer of cap bytes, len used from start */
    size_t cap, start, len;
} log_ex_t;

static pthread_mutex_t log_lock = PTHREAD_MUTEX_INITIALIZER;
static log_ex_t log_ex[3];  /* index = camera type 1 or 2 */

/* Formats "<level>: <text>\n" into a new malloc'ed string (NULL when out of memory). */
static char *log_line(uint32_t level, const char *text)
{
    static const char *names[] = { "Debug", "Info", "Warn", "Error", "Fatal" };
    char num[16];
    const char *name = num;
    size_t n;
    char *line;

    if (level < 5)
        name = names[level];
    else
        snprintf(num, sizeof num, "%u", (unsigned)level);
    n = strlen(name) + strlen(text) + 4;
    line = malloc(n);
    if (line)
        snprintf(line, n, "%s: %s\n", name, text);
    return line;
}

/* Writes len bytes to path ("a" or "w"), closed (and so flushed) on return. */
static int32_t log_to_path(const char *path, const char *mode, const char *data, size_t len)
{
    FILE *f = fopen(path, mode);
    int bad;

    if (!f)
        return LOG_FILE_OPEN_ERROR;
    bad = fwrite(data, 1, len, f) != len;
    bad |= fclose(f) != 0;
    return bad ? LOG_FILE_WRITE_ERROR : LOG_SUCCESS;
}

static int32_t log_to_main(const char *data, size_t len)
{
    char path[64];

    snprintf(path, sizeof path, "CalreviaCamApiLog_%ld.log", (long)getpid());
    return log_to_path(path, "a", data, len);
}

/* Copies the ring buffer's content, oldest byte first, into a new malloc'ed block. */
static char *log_mem_copy(const log_ex_t *e)
{
    char *out = malloc(e->len ? e->len : 1);
    size_t first;

    if (!out)
        return NULL;
    first = e->cap - e->start < e->len ? e->cap - e->start : e->len;
    memcpy(out, e->buf + e->start, first);
    memcpy(out + first, e->buf, e->len - first);
    return out;
}

/* Appends to the ring buffer; when full, the oldest bytes are overwritten. */
static void log_mem_put(log_ex_t *e, const char *data, size_t n)
{
    size_t i;

    if (n > e->cap) {           /* only the newest cap bytes survive */
        data += n - e->cap;
        n = e->cap;
    }
    for (i = 0; i < n; i++) {
        if (e->len < e->cap) {
            e->buf[(e->start + e->len) % e->cap] = data[i];
            e->len++;
        } else {
            e->buf[e->start] = data[i];
            e->start = (e->start + 1) % e->cap;
        }
    }
}

int32_t _WriteLog(uint32_t level, uint8_t toDebugger, const char *text)
{
    char *line;
    int32_t st;

    if (!text)
        return LOG_INVALID_PARAMETER;
    line = log_line(level, text);
    if (!line)
        return LOG_NO_MEMORY;
    pthread_mutex_lock(&log_lock);
    st = log_to_main(line, strlen(line));
    if (toDebugger)
        fputs(line, stderr);
    pthread_mutex_unlock(&log_lock);
    free(line);
    return st;
}

int32_t _Log_InitializeFileEx(uint32_t camType, const char *file, uint8_t append, uint32_t level)
{
    log_ex_t *e;
    FILE *f;
    int32_t st = LOG_SUCCESS;

    if ((camType != 1 && camType != 2) || !file)
        return LOG_INVALID_PARAMETER;
    pthread_mutex_lock(&log_lock);
    e = &log_ex[camType];
    if (e->kind != LOG_NONE) {
        st = LOG_ALREADY_INITIALIZED;
    } else if (!(f = fopen(file, append ? "a" : "w"))) {
        st = LOG_FILE_OPEN_ERROR;
    } else {
        e->kind = LOG_FILE;
        e->level = level;
        e->file = f;
    }
    pthread_mutex_unlock(&log_lock);
    return st;
}

int32_t _Log_InitializeMemEx(uint32_t camType, uint32_t bufferSize, uint32_t level)
{
    log_ex_t *e;
    char *buf;
    int32_t st = LOG_SUCCESS;

    if ((camType != 1 && camType != 2) || bufferSize == 0)
        return LOG_INVALID_PARAMETER;
    pthread_mutex_lock(&log_lock);
    e = &log_ex[camType];
    if (e->kind != LOG_NONE) {
        st = LOG_ALREADY_INITIALIZED;
    } else if (!(buf = malloc(bufferSize))) {
        st = LOG_NO_MEMORY;
    } else {
        e->kind = LOG_MEM;
        e->level = level;
        e->buf = buf;
        e->cap = bufferSize;
        e->start = e->len = 0;
    }
    pthread_mutex_unlock(&log_lock);
    return st;
}

int32_t _Log_TerminateEx(uint32_t camType)
{
    log_ex_t *e;
    int32_t st = LOG_SUCCESS;

    if (camType != 1 && camType != 2)
        return LOG_INVALID_PARAMETER;
    pthread_mutex_lock(&log_lock);
    e = &log_ex[camType];
    if (e->kind == LOG_NONE)
        st = LOG_NOT_INITIALIZE;
    else if (e->kind == LOG_FILE && fclose(e->file) != 0)
        st = LOG_FILE_WRITE_ERROR;
    free(e->buf);
    memset(e, 0, sizeof *e);
    pthread_mutex_unlock(&log_lock);
    return st;
}

int32_t _Log_WriteEx(uint32_t camType, uint32_t level, const char *text)
{
    log_ex_t *e;
    char *line;
    size_t n;
    int32_t st = LOG_SUCCESS;

    if ((camType != 1 && camType != 2) || !text)
        return LOG_INVALID_PARAMETER;
    line = log_line(level, text);
    if (!line)
        return LOG_NO_MEMORY;
    n = strlen(line);
    pthread_mutex_lock(&log_lock);
    e = &log_ex[camType];
    if (e->kind == LOG_NONE)
        st = LOG_NOT_INITIALIZE;
    else if (level < e->level)
        st = LOG_SUCCESS;
    else if (e->kind == LOG_FILE)
        st = (fwrite(line, 1, n, e->file) != n || fflush(e->file) != 0)
            ? LOG_FILE_WRITE_ERROR : LOG_SUCCESS;
    else
        log_mem_put(e, line, n);
    pthread_mutex_unlock(&log_lock);
    free(line);
    return st;
}

int32_t _Log_MemFlushEx(uint32_t camType)
{
    log_ex_t *e;
    char *data;
    int32_t st = LOG_SUCCESS;

    if (camType != 1 && camType != 2)
        return LOG_INVALID_PARAMETER;
    pthread_mutex_lock(&log_lock);
    e = &log_ex[camType];
    if (e->kind != LOG_MEM) {
        st = LOG_NOT_INITIALIZE;
    } else if (e->len > 0) {
        if (!(data = log_mem_copy(e))) {
            st = LOG_NO_MEMORY;
        } else {
            st = log_to_main(data, e->len);
            free(data);
            if (st == LOG_SUCCESS)
                e->start = e->len = 0;
        }
    }
    pthread_mutex_unlock(&log_lock);
    return st;
}

int32_t _Log_OutMemToFileEx(uint32_t camType, const char *file)
{
    log_ex_t *e;
    char *data;
    int32_t st;

    if ((camType != 1 && camType != 2) || !file)
        return LOG_INVALID_PARAMETER;
    pthread_mutex_lock(&log_lock);
    e = &log_ex[camType];
    if (e->kind != LOG_MEM) {
        st = LOG_NOT_INITIALIZE;
    } else if (!(data = log_mem_copy(e))) {
        st = LOG_NO_MEMORY;
    } else {
        st = log_to_path(file, "w", data, e->len);
        free(data);
    }
    pthread_mutex_unlock(&log_lock);
    return st;
}
