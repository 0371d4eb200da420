/*
 * Stand-in for SyncTS64.dll, which paces timestamp requests across processes. The time of the last
 * saved request lives in one file shared by every process (SYNCTS_STATE_FILE, default
 * /tmp/SyncTS64.last), guarded with flock. Clearance is granted once SYNCTS_INTERVAL_MS (default
 * 1000; 0 turns pacing off) has passed since that time. An invalid interval makes
 * TSCreateSyncContext return NULL.
 */
#include <errno.h>
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <time.h>
#include <unistd.h>

typedef struct {
    long long interval_ms;
    char path[4096];
} sync_context;

static long long now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_REALTIME, &ts);
    return (long long)ts.tv_sec * 1000 + ts.tv_nsec / 1000000;
}

void *TSCreateSyncContext(const char *label)
{
    (void)label;
    const char *interval = getenv("SYNCTS_INTERVAL_MS");
    const char *path = getenv("SYNCTS_STATE_FILE");
    long long ms = 1000;
    if (interval) {
        char *end;
        errno = 0;
        ms = strtoll(interval, &end, 10);
        if (errno || end == interval || *end || ms < 0)
            return NULL;
    }
    sync_context *ctx = calloc(1, sizeof *ctx);
    if (!ctx)
        return NULL;
    ctx->interval_ms = ms;
    snprintf(ctx->path, sizeof ctx->path, "%s", path && *path ? path : "/tmp/SyncTS64.last");
    return ctx;
}

/* Time of the last saved request, 0 when none was saved. */
static long long last_request(const sync_context *ctx)
{
    long long last = 0;
    int fd = open(ctx->path, O_RDONLY);
    if (fd < 0)
        return 0;
    char buf[32] = {0};
    flock(fd, LOCK_SH);
    if (read(fd, buf, sizeof buf - 1) > 0)
        last = strtoll(buf, NULL, 10);
    flock(fd, LOCK_UN);
    close(fd);
    return last;
}

int TSWaitForClearance(void *context, int timeout_ms)
{
    sync_context *ctx = context;
    if (!ctx)
        return 0;
    long long deadline = now_ms() + (timeout_ms > 0 ? timeout_ms : 0);
    for (;;) {
        long long now = now_ms();
        long long due = last_request(ctx) + ctx->interval_ms;
        if (ctx->interval_ms == 0 || now >= due)
            return 1;
        if (now >= deadline)
            return 0;
        long long wait = (due < deadline ? due : deadline) - now;
        usleep((useconds_t)(wait * 1000));
    }
}

void TSSaveRequestTime(void *context)
{
    sync_context *ctx = context;
    if (!ctx)
        return;
    int fd = open(ctx->path, O_WRONLY | O_CREAT, 0666);
    if (fd < 0)
        return;
    char buf[32];
    int n = snprintf(buf, sizeof buf, "%lld\n", now_ms());
    flock(fd, LOCK_EX);
    if (ftruncate(fd, 0) == 0 && write(fd, buf, (size_t)n) != n)
        perror("TSSaveRequestTime");
    flock(fd, LOCK_UN);
    close(fd);
}

void TSReleaseSyncContext(void *context)
{
    free(context);
}
