/*
 * Stand-in for XLWarpDll.dll, the Xunlei (Thunder) download engine wrapper that 013's Downloader calls
 * through DllImport (WXL_*, cdecl, ANSI strings). Built by the test project (gcc) as XLWarpDll.dll.so,
 * the name the .NET runtime tries for "XLWarpDll.dll" on Linux.
 * Normal tasks really download over plain HTTP (HTTP/1.0, no redirects) into savePath + "\" + fileName,
 * through the temporary file <file>.dl and its task file <file>.dl.cfg, and report status, sizes, percent
 * (a fraction) and speed (bytes/s) through WXL_QueryTaskInfo. Pause keeps the temporary file; a start after
 * it downloads again from the beginning. BT tasks are a plain stand-in: they count the files the .torrent
 * names and change state on start and pause, but no peer is ever reached, so no data arrives.
 */
#include <netdb.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/socket.h>
#include <sys/time.h>
#include <unistd.h>

/* Task states of normal tasks (WXL_QueryTaskInfo). */
enum { TSC_NOITEM = 0, TSC_ERROR = 1, TSC_PAUSE = 2, TSC_DOWNLOAD = 3, TSC_COMPLETE = 4, TSC_STARTPENDING = 5, TSC_STOPPENDING = 6 };
/* Task states of BT tasks (WXL_QueryBTTaskInfo). */
enum { BT_RUNNING = 0, BT_PAUSED = 10, BT_FINISHED = 11, BT_FAILED = 12 };

#define MAX_TASKS 4096

typedef struct { int lTaskStatus; int bFileCreated; unsigned long long ullRecvBytes; } BTTaskInfo;

typedef struct {
    int used, is_bt, file_count;
    char url[2048], path[4096];
    volatile int status, fail_code, stop, running, file_created;
    volatile long long total, done;
    volatile int speed;
} Task;

static Task tasks[MAX_TASKS + 1];
static int next_handle = 1;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static volatile int limit_kbps = 0, upload_tcp_kbps = 0, upload_other_kbps = 0;
/* Calls of WXL_QueryTaskInfo so far (XLStub_QueryCount, not in the real engine): the tests see a caller polling without pause. */
static volatile long long query_count = 0;

static double now(void)
{
    struct timeval tv;
    gettimeofday(&tv, NULL);
    return tv.tv_sec + tv.tv_usec / 1e6;
}

static Task *get(int h)
{
    return h > 0 && h <= MAX_TASKS && tasks[h].used ? &tasks[h] : NULL;
}

static void join_path(char *out, size_t size, const char *savePath, const char *fileName)
{
    size_t n = strlen(savePath);
    int sep = n > 0 && (savePath[n - 1] == '\\' || savePath[n - 1] == '/');
    snprintf(out, size, "%s%s%s", savePath, sep ? "" : "\\", fileName);
}

static int new_task(int is_bt)
{
    pthread_mutex_lock(&lock);
    int h = next_handle <= MAX_TASKS ? next_handle++ : 0;
    if (h) {
        memset(&tasks[h], 0, sizeof(Task));
        tasks[h].used = 1;
        tasks[h].is_bt = is_bt;
    }
    pthread_mutex_unlock(&lock);
    return h;
}

/* Connects to the URL's host and sends the request; returns the socket or -1. */
static int open_url(const char *url)
{
    char host[256], port[16] = "80";
    const char *p = url + 7, *slash, *colon;
    if (strncasecmp(url, "http://", 7) != 0)
        return -1;
    slash = strchr(p, '/');
    if (!slash)
        slash = p + strlen(p);
    colon = memchr(p, ':', slash - p);
    size_t hl = (colon ? colon : slash) - p;
    if (hl == 0 || hl >= sizeof(host))
        return -1;
    memcpy(host, p, hl);
    host[hl] = 0;
    if (colon)
        snprintf(port, sizeof(port), "%.*s", (int)(slash - colon - 1), colon + 1);
    struct addrinfo hints = {0}, *res;
    hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(host, port, &hints, &res) != 0)
        return -1;
    int s = socket(res->ai_family, res->ai_socktype, res->ai_protocol);
    if (s >= 0 && connect(s, res->ai_addr, res->ai_addrlen) != 0) {
        close(s);
        s = -1;
    }
    freeaddrinfo(res);
    if (s < 0)
        return -1;
    struct timeval tv = {30, 0};
    setsockopt(s, SOL_SOCKET, SO_RCVTIMEO, &tv, sizeof(tv));
    char request[2600];
    int n = snprintf(request, sizeof(request), "GET %s HTTP/1.0\r\nHost: %s\r\nConnection: close\r\n\r\n", *slash ? slash : "/", host);
    if (send(s, request, n, 0) != n) {
        close(s);
        return -1;
    }
    return s;
}

static void *download(void *arg)
{
    Task *t = arg;
    char temp[4200], cfg[4200], buf[65536];
    snprintf(temp, sizeof(temp), "%s.dl", t->path);
    snprintf(cfg, sizeof(cfg), "%s.dl.cfg", t->path);
    FILE *out = NULL;
    int s = open_url(t->url), code = 0;
    size_t have = 0;
    char *body = NULL;
    if (s < 0)
        goto fail;
    /* The reply's head: status line and Content-Length. */
    while (!body && have < sizeof(buf) - 1) {
        ssize_t n = recv(s, buf + have, sizeof(buf) - 1 - have, 0);
        if (n <= 0)
            goto fail;
        have += n;
        buf[have] = 0;
        body = strstr(buf, "\r\n\r\n");
    }
    if (!body || sscanf(buf, "HTTP/%*s %d", &code) != 1 || code != 200)
        goto fail;
    body += 4;
    for (char *line = strstr(buf, "\r\n"); line && line < body; line = strstr(line + 2, "\r\n"))
        if (strncasecmp(line + 2, "Content-Length:", 15) == 0)
            t->total = atoll(line + 17);
    FILE *c = fopen(cfg, "w");
    if (c) {
        fprintf(c, "%s\n", t->url);
        fclose(c);
    }
    out = fopen(temp, "wb");
    if (!out)
        goto fail;
    t->status = TSC_DOWNLOAD;
    double start = now(), window = start;
    long long window_bytes = 0;
    size_t n = have - (body - buf);
    memmove(buf, body, n);
    while (1) {
        if (n > 0) {
            fwrite(buf, 1, n, out);
            t->done += n;
            window_bytes += n;
        }
        double t_now = now();
        if (t_now - window >= 1.0) {
            t->speed = (int)(window_bytes / (t_now - window));
            window = t_now;
            window_bytes = 0;
        }
        /* WXL_LimitSpeed: no faster than limit KB/s since the start. */
        int limit = limit_kbps;
        if (limit > 0) {
            double due = start + t->done / (limit * 1024.0);
            if (due > t_now)
                usleep((useconds_t)((due - t_now) * 1e6));
        }
        if (t->stop) {
            fclose(out);
            close(s);
            t->speed = 0;
            t->status = TSC_PAUSE;
            t->running = 0;
            return NULL;
        }
        ssize_t r = recv(s, buf, sizeof(buf), 0);
        if (r < 0)
            goto fail;
        if (r == 0)
            break;
        n = r;
    }
    close(s);
    s = -1;
    fclose(out);
    out = NULL;
    if (t->total > 0 && t->done != t->total)
        goto fail;
    t->total = t->done;
    if (rename(temp, t->path) != 0)
        goto fail;
    remove(cfg);
    t->speed = 0;
    t->status = TSC_COMPLETE;
    t->running = 0;
    return NULL;
fail:
    if (out)
        fclose(out);
    if (s >= 0)
        close(s);
    t->fail_code = code;
    t->speed = 0;
    t->status = TSC_ERROR;
    t->running = 0;
    return NULL;
}

int WXL_Init(void)
{
    return 1;
}

int WXL_UnInit(void)
{
    for (int h = 1; h <= MAX_TASKS; h++)
        tasks[h].stop = 1;
    return 1;
}

int WXL_CreateNormalTask(const char *url, const char *savePath, const char *fileName)
{
    if (!url || !savePath || !fileName)
        return 0;
    int h = new_task(0);
    if (h) {
        snprintf(tasks[h].url, sizeof(tasks[h].url), "%s", url);
        join_path(tasks[h].path, sizeof(tasks[h].path), savePath, fileName);
        tasks[h].status = TSC_PAUSE;
    }
    return h;
}

/* Counts the files a .torrent names: one "length" per file. */
int WXL_CreateBTTask(const char *torrentPath, const char *savePath, int *fileCount)
{
    FILE *f = fopen(torrentPath, "rb");
    if (!f)
        return 0;
    int count = 0, h;
    size_t matched = 0;
    const char *key = "6:lengthi";
    for (int ch; (ch = fgetc(f)) != EOF;) {
        matched = ch == key[matched] ? matched + 1 : (ch == key[0] ? 1 : 0);
        if (!key[matched]) {
            count++;
            matched = 0;
        }
    }
    fclose(f);
    h = new_task(1);
    if (h) {
        tasks[h].file_count = count;
        tasks[h].status = BT_PAUSED;
        snprintf(tasks[h].path, sizeof(tasks[h].path), "%s", savePath);
    }
    if (fileCount)
        *fileCount = count;
    return h;
}

int WXL_TaskStart(int hTask)
{
    Task *t = get(hTask);
    if (!t)
        return 0;
    if (t->is_bt) {
        t->status = BT_RUNNING;
        t->file_created = 1;
        return 1;
    }
    pthread_mutex_lock(&lock);
    if (t->running || t->status == TSC_COMPLETE) {
        pthread_mutex_unlock(&lock);
        return 1;
    }
    t->running = 1;
    t->stop = 0;
    t->done = 0;
    t->total = 0;
    t->fail_code = 0;
    t->status = TSC_STARTPENDING;
    pthread_mutex_unlock(&lock);
    pthread_t thread;
    if (pthread_create(&thread, NULL, download, t) != 0) {
        t->running = 0;
        t->status = TSC_ERROR;
        return 0;
    }
    pthread_detach(thread);
    return 1;
}

int WXL_TaskPause(int hTask)
{
    Task *t = get(hTask);
    if (!t)
        return 0;
    if (t->is_bt)
        t->status = BT_PAUSED;
    else if (t->running) {
        t->status = TSC_STOPPENDING;
        t->stop = 1;
    } else if (t->status != TSC_COMPLETE)
        t->status = TSC_PAUSE;
    return 1;
}

int WXL_TaskDelete(int hTask)
{
    Task *t = get(hTask);
    if (!t)
        return 0;
    t->stop = 1;
    t->used = 0;
    return 1;
}

void WXL_QueryTaskInfo(int hTask, int *status, int *failCode, long long *totalSize, long long *downloaded, float *percent, int *speed)
{
    Task *t = get(hTask);
    __sync_fetch_and_add(&query_count, 1);
    *status = t ? t->status : TSC_NOITEM;
    *failCode = t ? t->fail_code : 0;
    *totalSize = t ? t->total : 0;
    *downloaded = t ? t->done : 0;
    *percent = t && t->total > 0 ? (float)((double)t->done / t->total) : 0;
    *speed = t ? t->speed : 0;
}

long long XLStub_QueryCount(void)
{
    return query_count;
}

int WXL_QueryBTTaskInfo(int hTask, BTTaskInfo *info)
{
    Task *t = get(hTask);
    info->lTaskStatus = t && t->is_bt ? t->status : BT_FAILED;
    info->bFileCreated = t && t->is_bt ? t->file_created : 0;
    info->ullRecvBytes = 0;
    return t && t->is_bt;
}

void WXL_QueryBTFileInfo(int hTask, BTTaskInfo *info, int fileCount, unsigned long long *totalFileSize, unsigned long long *completeFileSize, double *percent)
{
    WXL_QueryBTTaskInfo(hTask, info);
    *totalFileSize = 0;
    *completeFileSize = 0;
    *percent = 0;
}

int WXL_DelTempFile(const char *url, const char *savePath, const char *fileName)
{
    char path[4096], temp[4200];
    join_path(path, sizeof(path), savePath, fileName);
    snprintf(temp, sizeof(temp), "%s.dl", path);
    remove(temp);
    snprintf(temp, sizeof(temp), "%s.dl.cfg", path);
    remove(temp);
    return 1;
}

void WXL_LimitSpeed(int speedKBps)
{
    limit_kbps = speedKBps;
}

/* No upload happens in this stand-in; the limits are only kept. */
void WXL_LimitUploadSpeed(int tcpSpeedKBps, int otherSpeedKBps)
{
    upload_tcp_kbps = tcpSpeedKBps;
    upload_other_kbps = otherSpeedKBps;
}
