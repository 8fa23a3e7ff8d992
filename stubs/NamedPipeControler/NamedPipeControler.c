/*
 * Stand-in for NamedPipeControler.dll, the pipe library that SoftphoneConnector
 * calls through DllImport with CharSet.Unicode. Built by NamedPipeControler.csproj into
 * build/libNamedPipeControler.so, which Mono finds for DllImport("NamedPipeControler.dll").
 *
 * The pipe name (\\.\pipe\<name>) becomes the Unix socket <folder>/<name>; the folder is
 * $DATAMEETING_PIPE_DIR (set by the softphone, one folder per softphone user), else
 * /tmp/datameeting-<uid>. OpenPipe connects to the softphone, which listens there, and starts a
 * reader thread that hands every received document to the callback. Strings are UTF-16LE, two
 * bytes a character, NUL-terminated. A frame is a 4-byte big-endian byte length, then the
 * UTF-16LE text without the NUL. Every call returns 0 on success.
 *
 * The reader thread calls into managed code, and Mono waits at shutdown for such threads, so the
 * thread ends on EOF and on ClosePipe (which shuts the socket down; the thread closes it).
 */
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/un.h>
#include <unistd.h>

#define FRAME_MAX (64u << 20)

typedef void (*read_callback)(const uint16_t *xml);

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static read_callback g_callback;
static int g_fd = -1;   /* the socket writes go to; -1 once closed or ended */
static int g_open;      /* between a successful OpenPipe and ClosePipe */

static int read_all(int fd, unsigned char *p, size_t n)
{
    while (n > 0) {
        ssize_t r = read(fd, p, n);
        if (r < 0 && errno == EINTR)
            continue;
        if (r <= 0)
            return -1;
        p += r;
        n -= (size_t)r;
    }
    return 0;
}

static int write_all(int fd, const unsigned char *p, size_t n)
{
    while (n > 0) {
        ssize_t r = send(fd, p, n, MSG_NOSIGNAL);
        if (r < 0 && errno == EINTR)
            continue;
        if (r <= 0)
            return -1;
        p += r;
        n -= (size_t)r;
    }
    return 0;
}

static void *reader(void *arg)
{
    int fd = (int)(intptr_t)arg;
    unsigned char head[4];

    while (read_all(fd, head, 4) == 0) {
        uint32_t len = (uint32_t)head[0] << 24 | (uint32_t)head[1] << 16 | (uint32_t)head[2] << 8 | head[3];
        unsigned char *bytes = NULL;
        uint16_t *text = NULL;
        read_callback callback;

        if (len > FRAME_MAX || !(bytes = malloc(len + 1)) || !(text = malloc((len / 2 + 1) * 2))
            || read_all(fd, bytes, len) != 0) {
            free(bytes);
            free(text);
            break;
        }
        for (uint32_t i = 0; i < len / 2; i++)
            text[i] = (uint16_t)(bytes[2 * i] | bytes[2 * i + 1] << 8);
        text[len / 2] = 0;
        free(bytes);

        pthread_mutex_lock(&g_lock);
        callback = g_callback;
        pthread_mutex_unlock(&g_lock);
        if (callback)
            callback(text);
        free(text);
    }

    pthread_mutex_lock(&g_lock);
    if (g_fd == fd)
        g_fd = -1;
    pthread_mutex_unlock(&g_lock);
    close(fd);
    return NULL;
}

void SetOnReadCallback(void *callback)
{
    pthread_mutex_lock(&g_lock);
    g_callback = (read_callback)callback;
    pthread_mutex_unlock(&g_lock);
}

int OpenPipe(const uint16_t *pname)
{
    struct sockaddr_un addr;
    const uint16_t *name = pname;
    const char *dir = getenv("DATAMEETING_PIPE_DIR");
    char folder[64];
    size_t n;
    int fd, result = -1;
    pthread_t thread;
    pthread_attr_t attr;

    /* The last part of the pipe name, as UTF-8, is the socket's file name. */
    for (const uint16_t *p = pname; *p; p++)
        if (*p == '\\')
            name = p + 1;
    if (!dir || !*dir) {
        snprintf(folder, sizeof folder, "/tmp/datameeting-%u", (unsigned)getuid());
        dir = folder;
    }
    memset(&addr, 0, sizeof addr);
    addr.sun_family = AF_UNIX;
    n = (size_t)snprintf(addr.sun_path, sizeof addr.sun_path, "%s/", dir);
    for (; *name && n + 4 < sizeof addr.sun_path; name++) {
        unsigned c = *name;
        if (c < 0x80) {
            addr.sun_path[n++] = (char)c;
        } else if (c < 0x800) {
            addr.sun_path[n++] = (char)(0xC0 | c >> 6);
            addr.sun_path[n++] = (char)(0x80 | (c & 0x3F));
        } else {
            addr.sun_path[n++] = (char)(0xE0 | c >> 12);
            addr.sun_path[n++] = (char)(0x80 | (c >> 6 & 0x3F));
            addr.sun_path[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    if (*name || n >= sizeof addr.sun_path)
        return -1;

    pthread_mutex_lock(&g_lock);
    if (!g_open && (fd = socket(AF_UNIX, SOCK_STREAM, 0)) >= 0) {
        pthread_attr_init(&attr);
        pthread_attr_setdetachstate(&attr, PTHREAD_CREATE_DETACHED);
        if (connect(fd, (struct sockaddr *)&addr, sizeof addr) == 0
            && pthread_create(&thread, &attr, reader, (void *)(intptr_t)fd) == 0) {
            g_fd = fd;
            g_open = 1;
            result = 0;
        } else {
            close(fd);
        }
        pthread_attr_destroy(&attr);
    }
    pthread_mutex_unlock(&g_lock);
    return result;
}

int ClosePipe(void)
{
    int result = -1;

    pthread_mutex_lock(&g_lock);
    if (g_open) {
        if (g_fd >= 0)
            shutdown(g_fd, SHUT_RDWR);
        g_fd = -1;
        g_open = 0;
        result = 0;
    }
    pthread_mutex_unlock(&g_lock);
    return result;
}

int WriteToPipe(const uint16_t *xml)
{
    size_t len = 0, bytes;
    unsigned char *frame;
    int result = -1;

    while (xml[len])
        len++;
    bytes = len * 2;
    if (bytes > FRAME_MAX || !(frame = malloc(4 + bytes)))
        return -1;
    frame[0] = (unsigned char)(bytes >> 24);
    frame[1] = (unsigned char)(bytes >> 16);
    frame[2] = (unsigned char)(bytes >> 8);
    frame[3] = (unsigned char)bytes;
    for (size_t i = 0; i < len; i++) {
        frame[4 + 2 * i] = (unsigned char)(xml[i] & 0xFF);
        frame[5 + 2 * i] = (unsigned char)(xml[i] >> 8);
    }

    pthread_mutex_lock(&g_lock);
    if (g_fd >= 0)
        result = write_all(g_fd, frame, 4 + bytes);
    pthread_mutex_unlock(&g_lock);
    free(frame);
    return result;
}
