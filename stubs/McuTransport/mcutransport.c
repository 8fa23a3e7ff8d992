/*
 * Stand-in for the native MCU transport library RTCTransportWrapper.dll that McuWrapper.cs
 * (RtcFoundationNet) calls through DllImport. Built as libRTCTransportWrapper.so, which Mono finds
 * beside the program. It talks over TCP to the relay in stubs/McuRelay and reports back through
 * the caller's callbacks from one thread of its own, one at a time, after the call that caused
 * them has returned, with no lock held (callbacks call back into the library).
 *
 * Framing shared with McuRelay: a frame is a 4-byte big-endian length of what follows, one type
 * byte, then fields: u32 (4 bytes big-endian), str (UTF-8, NUL-terminated) and, last, a payload
 * (the rest of the frame). ch is a channel handle of the library, handed back by the relay.
 *   library -> relay                          relay -> library
 *   'S' listen  ch server group chanid         's' listen result  ch status
 *   'L' login   ch timeout user otp server     'l' login result   ch status
 *               group chanid                   'r' login request  ch user circuit otp
 *   'A' accept  ch status user circuit         'n' logout notice  ch status user circuit
 *   'O' logout  ch                             'o' logout result  ch status
 *   'N' logout answer  ch user circuit         'd' data           ch sender payload
 *   'D' send    ch nto to... nexcept except... payload
 */
#include <arpa/inet.h>
#include <errno.h>
#include <fcntl.h>
#include <netinet/in.h>
#include <netinet/tcp.h>
#include <poll.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <time.h>
#include <unistd.h>

#define PROTOCOL_TCP_IP 1u
#define FRAME_MAX (64u << 20)
#define DEFAULT_TIMEOUT 60000u
#define DISPATCH_LINGER_MS 300

typedef void (*create_cb)(void *conn, void *caller, int status, unsigned descriptor, int err);
typedef void (*status_cb)(void *handle, void *caller, int status, int err);
typedef void (*receive_cb)(void *ch, void *caller, const char *user, unsigned size, int err);
typedef void (*request_cb)(void *ch, void *caller, const char *user, const char *circuit,
                           const char *otp, int err);
typedef void (*notice_cb)(void *ch, void *caller, const char *user, const char *circuit,
                          int status, int err);

enum { CONNECTING, OPEN, CLOSED };

/* Settings of one protocol, as MCUSetConnectionAddress / MCUSetConnectionTimeout give them. */
struct protocol {
    char local[64], address[64];
    unsigned port_min, port_max, port, timeout;
    int has_address;
};

struct conn {
    int fd, state;
    struct protocol settings;
    void *caller;
    create_cb on_create;
    status_cb on_close;
    pthread_mutex_t wlock;
};

struct chan {
    struct conn *conn;
    void *caller;
    receive_cb on_receive;
    status_cb on_login, on_logout, on_listen;
    request_cb on_request;
    notice_cb on_notice;
};

/* Handles are indexes (from 1) into one table; entries are never freed, so a stale handle is
 * still safe to look up. */
struct handle {
    struct conn *conn;
    struct chan *chan;
};

enum { EV_CREATE, EV_STATUS, EV_RECEIVE, EV_REQUEST, EV_NOTICE };

struct event {
    struct event *next;
    int kind, status, err;
    void *fn, *handle, *caller;
    unsigned descriptor, size;
    char *s1, *s2, *s3;
    unsigned char *data;
};

struct wbuf {
    unsigned char *b;
    size_t n, cap;
};

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t g_cond = PTHREAD_COND_INITIALIZER;
static int g_dispatching;
static struct handle *g_handles;
static size_t g_count, g_cap;
static struct protocol g_tcp;
static struct event *g_head, *g_tail;
static __thread struct event *g_current; /* the OnReceive being dispatched, for MCUReceiveEx */
static __thread int g_last_error;

static pthread_mutex_t g_log_lock = PTHREAD_MUTEX_INITIALIZER;
static FILE *g_log;
static int g_log_level;

static void mcu_log(const char *fmt, ...)
{
    va_list ap;
    time_t now = time(NULL);
    char stamp[32];

    pthread_mutex_lock(&g_log_lock);
    if (g_log && g_log_level >= 4) {
        strftime(stamp, sizeof stamp, "%Y/%m/%d %H:%M:%S", localtime(&now));
        fprintf(g_log, "%s ", stamp);
        va_start(ap, fmt);
        vfprintf(g_log, fmt, ap);
        va_end(ap);
        fputc('\n', g_log);
        fflush(g_log);
    }
    pthread_mutex_unlock(&g_log_lock);
}

static void *as_handle(uintptr_t id) { return (void *)id; }

/* g_lock held. */
static uintptr_t new_handle(struct conn *c, struct chan *ch)
{
    if (g_count == g_cap) {
        size_t cap = g_cap ? g_cap * 2 : 64;
        struct handle *h = realloc(g_handles, cap * sizeof *h);
        if (!h)
            return 0;
        g_handles = h;
        g_cap = cap;
    }
    g_handles[g_count].conn = c;
    g_handles[g_count].chan = ch;
    return ++g_count;
}

/* g_lock held. */
static struct conn *find_conn(void *h)
{
    uintptr_t id = (uintptr_t)h;
    return id >= 1 && id <= g_count ? g_handles[id - 1].conn : NULL;
}

/* g_lock held. */
static struct chan *find_chan(void *h)
{
    uintptr_t id = (uintptr_t)h;
    return id >= 1 && id <= g_count ? g_handles[id - 1].chan : NULL;
}

static char *dup_str(const char *s) { return strdup(s ? s : ""); }

static void *dispatch_main(void *arg);

/* Queues a callback and starts the dispatcher if none runs; g_lock held. */
static struct event *push(int kind, void *fn, void *handle, void *caller, int status, int err)
{
    struct event *e = calloc(1, sizeof *e);
    if (!e)
        return NULL;
    e->kind = kind;
    e->fn = fn;
    e->handle = handle;
    e->caller = caller;
    e->status = status;
    e->err = err;
    if (g_tail)
        g_tail->next = e;
    else
        g_head = e;
    g_tail = e;
    pthread_cond_signal(&g_cond);
    if (!g_dispatching) {
        pthread_t t;
        if (pthread_create(&t, NULL, dispatch_main, NULL) == 0) {
            pthread_detach(t);
            g_dispatching = 1;
        }
    }
    return e;
}

static void run(struct event *e)
{
    switch (e->kind) {
    case EV_CREATE:
        ((create_cb)e->fn)(e->handle, e->caller, e->status, e->descriptor, e->err);
        break;
    case EV_STATUS:
        ((status_cb)e->fn)(e->handle, e->caller, e->status, e->err);
        break;
    case EV_RECEIVE:
        g_current = e;
        ((receive_cb)e->fn)(e->handle, e->caller, e->s1, e->size, e->err);
        g_current = NULL;
        break;
    case EV_REQUEST:
        ((request_cb)e->fn)(e->handle, e->caller, e->s1, e->s2, e->s3, e->err);
        break;
    case EV_NOTICE:
        ((notice_cb)e->fn)(e->handle, e->caller, e->s1, e->s2, e->status, e->err);
        break;
    }
}

/* The callbacks' thread. It runs while there is work and ends after a short idle time, so that
 * no thread of the library that the runtime has seen is left waiting when the program exits. */
static void *dispatch_main(void *arg)
{
    (void)arg;
    pthread_mutex_lock(&g_lock);
    for (;;) {
        struct event *e;
        struct timespec until;

        clock_gettime(CLOCK_REALTIME, &until);
        until.tv_nsec += DISPATCH_LINGER_MS * 1000000L;
        until.tv_sec += until.tv_nsec / 1000000000L;
        until.tv_nsec %= 1000000000L;
        while (!g_head && pthread_cond_timedwait(&g_cond, &g_lock, &until) == 0)
            ;
        if (!g_head) {
            g_dispatching = 0;
            pthread_mutex_unlock(&g_lock);
            return NULL;
        }
        e = g_head;
        g_head = e->next;
        if (!g_head)
            g_tail = NULL;
        pthread_mutex_unlock(&g_lock);
        if (e->fn)
            run(e);
        free(e->s1);
        free(e->s2);
        free(e->s3);
        free(e->data);
        free(e);
        pthread_mutex_lock(&g_lock);
    }
}

/* Socket error codes as the callers know them (Windows Sockets numbering). */
static int socket_error(int e)
{
    switch (e) {
    case ECONNREFUSED: return 10061;
    case ETIMEDOUT: return 10060;
    case ENETUNREACH: return 10051;
    case EHOSTUNREACH: return 10065;
    case EADDRINUSE: return 10048;
    case EADDRNOTAVAIL: return 10049;
    case EAFNOSUPPORT: return 10047;
    case EMFILE: return 10024;
    case ENOBUFS: return 10055;
    case EINVAL: return 10022;
    default: return 10057;
    }
}

/* ---- frames ---- */

static int put(struct wbuf *w, const void *p, size_t n)
{
    if (w->n + n > w->cap) {
        size_t cap = (w->n + n) * 2 + 64;
        unsigned char *b = realloc(w->b, cap);
        if (!b)
            return -1;
        w->b = b;
        w->cap = cap;
    }
    memcpy(w->b + w->n, p, n);
    w->n += n;
    return 0;
}

static int put_u32(struct wbuf *w, uint32_t v)
{
    uint32_t be = htonl(v);
    return put(w, &be, 4);
}

static int put_str(struct wbuf *w, const char *s)
{
    s = s ? s : "";
    return put(w, s, strlen(s) + 1);
}

static void frame_begin(struct wbuf *w, char type)
{
    w->n = 0;
    put_u32(w, 0);
    put(w, &type, 1);
}

static int write_full(int fd, const unsigned char *p, size_t n)
{
    while (n > 0) {
        ssize_t k = send(fd, p, n, MSG_NOSIGNAL);
        if (k < 0 && errno == EINTR)
            continue;
        if (k <= 0)
            return -1;
        p += k;
        n -= (size_t)k;
    }
    return 0;
}

/* Sends a finished frame and frees the buffer; 0 on success. */
static int frame_send(struct conn *c, struct wbuf *w)
{
    int r = -1;
    uint32_t len;

    if (w->b && w->n >= 5) {
        len = htonl((uint32_t)(w->n - 4));
        memcpy(w->b, &len, 4);
        pthread_mutex_lock(&c->wlock);
        if (c->fd >= 0)
            r = write_full(c->fd, w->b, w->n);
        pthread_mutex_unlock(&c->wlock);
    }
    free(w->b);
    if (r != 0)
        g_last_error = 10057;
    return r;
}

static int read_full(int fd, unsigned char *p, size_t n)
{
    while (n > 0) {
        ssize_t k = recv(fd, p, n, 0);
        if (k < 0 && errno == EINTR)
            continue;
        if (k <= 0)
            return -1;
        p += k;
        n -= (size_t)k;
    }
    return 0;
}

struct rd {
    unsigned char *p, *end;
};

static uint32_t get_u32(struct rd *r)
{
    uint32_t v;
    if (r->end - r->p < 4) {
        r->p = r->end;
        return 0;
    }
    memcpy(&v, r->p, 4);
    r->p += 4;
    return ntohl(v);
}

static const char *get_str(struct rd *r)
{
    const char *s = (const char *)r->p;
    unsigned char *z = memchr(r->p, 0, (size_t)(r->end - r->p));
    if (!z)
        return "";
    r->p = z + 1;
    return s;
}

/* One frame from the relay, turned into the callback it stands for; g_lock held. */
static void handle_frame(struct conn *c, unsigned char type, struct rd *r)
{
    void *h = as_handle(get_u32(r));
    struct chan *ch = find_chan(h);
    struct event *e;
    uint32_t status;
    const char *user, *circuit;

    if (!ch || ch->conn != c)
        return;
    switch (type) {
    case 's':
    case 'l':
    case 'o':
        status = get_u32(r);
        mcu_log("%s result: channel %p status %u",
                type == 's' ? "listen" : type == 'l' ? "login" : "logout", h, status);
        push(EV_STATUS, type == 's' ? (void *)ch->on_listen
                        : type == 'l' ? (void *)ch->on_login : (void *)ch->on_logout,
             h, ch->caller, (int)status, 0);
        break;
    case 'r':
        user = get_str(r);
        circuit = get_str(r);
        e = push(EV_REQUEST, (void *)ch->on_request, h, ch->caller, 0, 0);
        if (e) {
            e->s1 = dup_str(user);
            e->s2 = dup_str(circuit);
            e->s3 = dup_str(get_str(r));
        }
        break;
    case 'n':
        status = get_u32(r);
        user = get_str(r);
        circuit = get_str(r);
        e = push(EV_NOTICE, (void *)ch->on_notice, h, ch->caller, (int)status, 0);
        if (e) {
            e->s1 = dup_str(user);
            e->s2 = dup_str(circuit);
        }
        break;
    case 'd':
        user = get_str(r);
        e = push(EV_RECEIVE, (void *)ch->on_receive, h, ch->caller, 0, 0);
        if (e) {
            e->s1 = dup_str(user);
            e->size = (unsigned)(r->end - r->p);
            e->data = malloc(e->size ? e->size : 1);
            if (e->data)
                memcpy(e->data, r->p, e->size);
            else
                e->err = 10055;
        }
        break;
    }
}

/* ---- connections ---- */

/* Returns 0 or a socket error code; the socket is stored in c->fd. */
static int do_connect(struct conn *c)
{
    struct protocol *s = &c->settings;
    struct sockaddr_in to, from;
    struct pollfd pfd;
    int fd, err = 0, one = 1;
    socklen_t len = sizeof err;

    memset(&to, 0, sizeof to);
    to.sin_family = AF_INET;
    to.sin_port = htons((uint16_t)s->port);
    if (inet_pton(AF_INET, s->address, &to.sin_addr) != 1)
        return 10049;
    fd = socket(AF_INET, SOCK_STREAM, 0);
    if (fd < 0)
        return socket_error(errno);
    pthread_mutex_lock(&g_lock);
    if (c->state == CLOSED) {
        pthread_mutex_unlock(&g_lock);
        close(fd);
        return 10057;
    }
    c->fd = fd;
    pthread_mutex_unlock(&g_lock);

    if (s->local[0]) {
        memset(&from, 0, sizeof from);
        from.sin_family = AF_INET;
        if (inet_pton(AF_INET, s->local, &from.sin_addr) != 1)
            return 10049;
        err = EADDRINUSE;
        for (unsigned p = s->port_min; err && p <= (s->port_min ? s->port_max : 0); p++) {
            from.sin_port = htons((uint16_t)p);
            err = bind(fd, (struct sockaddr *)&from, sizeof from) == 0 ? 0 : errno;
        }
        if (err)
            return socket_error(err);
    }
    setsockopt(fd, IPPROTO_TCP, TCP_NODELAY, &one, sizeof one);
    fcntl(fd, F_SETFL, fcntl(fd, F_GETFL) | O_NONBLOCK);
    if (connect(fd, (struct sockaddr *)&to, sizeof to) != 0) {
        if (errno != EINPROGRESS)
            return socket_error(errno);
        pfd.fd = fd;
        pfd.events = POLLOUT;
        if (poll(&pfd, 1, (int)(s->timeout ? s->timeout : DEFAULT_TIMEOUT)) <= 0)
            return 10060;
        if (getsockopt(fd, SOL_SOCKET, SO_ERROR, &err, &len) != 0 || err)
            return socket_error(err ? err : errno);
    }
    fcntl(fd, F_SETFL, fcntl(fd, F_GETFL) & ~O_NONBLOCK);
    return 0;
}

static void *conn_main(void *arg)
{
    uintptr_t id = (uintptr_t)arg;
    struct conn *c;
    struct event *e;
    unsigned char hdr[4], *frame;
    uint32_t len;
    int err;

    pthread_mutex_lock(&g_lock);
    c = find_conn(as_handle(id));
    pthread_mutex_unlock(&g_lock);
    err = do_connect(c);

    pthread_mutex_lock(&g_lock);
    mcu_log("connect %s:%u: %d", c->settings.address, c->settings.port, err);
    if (c->state == CLOSED) {
        err = -1;
    } else if (err) {
        c->state = CLOSED;
        e = push(EV_CREATE, (void *)c->on_create, as_handle(id), c->caller, err, err);
        if (e)
            e->descriptor = PROTOCOL_TCP_IP;
    } else {
        c->state = OPEN;
        e = push(EV_CREATE, (void *)c->on_create, as_handle(id), c->caller, 0, 0);
        if (e)
            e->descriptor = PROTOCOL_TCP_IP;
    }
    pthread_mutex_unlock(&g_lock);

    while (!err) {
        if (read_full(c->fd, hdr, 4) != 0)
            break;
        memcpy(&len, hdr, 4);
        len = ntohl(len);
        if (len == 0 || len > FRAME_MAX || !(frame = malloc(len)))
            break;
        if (read_full(c->fd, frame, len) == 0) {
            struct rd r = { frame + 1, frame + len };
            pthread_mutex_lock(&g_lock);
            handle_frame(c, frame[0], &r);
            pthread_mutex_unlock(&g_lock);
            free(frame);
        } else {
            free(frame);
            break;
        }
    }

    pthread_mutex_lock(&g_lock);
    if (c->state != CLOSED) {
        /* The relay went away. */
        c->state = CLOSED;
        mcu_log("connection %p dropped", as_handle(id));
        push(EV_STATUS, (void *)c->on_close, as_handle(id), c->caller, 10053, 10053);
    }
    pthread_mutex_unlock(&g_lock);
    pthread_mutex_lock(&c->wlock);
    if (c->fd >= 0)
        close(c->fd);
    c->fd = -1;
    pthread_mutex_unlock(&c->wlock);
    return NULL;
}

static void *create_connection(unsigned descriptor, void *caller, void *on_create, void *on_close)
{
    struct conn *c;
    uintptr_t id;
    pthread_t t;

    if (!(descriptor & PROTOCOL_TCP_IP)) {
        g_last_error = 10043; /* only TCP/IP is carried */
        return NULL;
    }
    pthread_mutex_lock(&g_lock);
    if (!g_tcp.has_address) {
        pthread_mutex_unlock(&g_lock);
        g_last_error = 10039;
        return NULL;
    }
    c = calloc(1, sizeof *c);
    id = c ? new_handle(c, NULL) : 0;
    if (!id) {
        pthread_mutex_unlock(&g_lock);
        free(c);
        g_last_error = 10055;
        return NULL;
    }
    c->fd = -1;
    c->state = CONNECTING;
    c->settings = g_tcp;
    c->caller = caller;
    c->on_create = (create_cb)on_create;
    c->on_close = (status_cb)on_close;
    pthread_mutex_init(&c->wlock, NULL);
    if (pthread_create(&t, NULL, conn_main, as_handle(id)) != 0) {
        c->state = CLOSED;
        pthread_mutex_unlock(&g_lock);
        g_last_error = 10055;
        return NULL;
    }
    pthread_detach(t);
    pthread_mutex_unlock(&g_lock);
    return as_handle(id);
}

/* Looks up an open connection; g_lock held. */
static struct conn *open_conn(void *h)
{
    struct conn *c = find_conn(h);
    if (!c || c->state != OPEN) {
        g_last_error = 10057;
        return NULL;
    }
    return c;
}

/* Makes a channel on an open connection; returns its handle or 0. */
static uintptr_t new_chan(void *connection, void *caller, struct conn **out)
{
    struct chan *ch;
    uintptr_t id = 0;

    pthread_mutex_lock(&g_lock);
    *out = open_conn(connection);
    if (*out && (ch = calloc(1, sizeof *ch))) {
        ch->conn = *out;
        ch->caller = caller;
        if (!(id = new_handle(NULL, ch)))
            free(ch);
    }
    pthread_mutex_unlock(&g_lock);
    return id;
}

/* Looks up a channel whose connection is open. */
static struct conn *chan_conn(void *h, struct chan **out)
{
    struct conn *c = NULL;

    pthread_mutex_lock(&g_lock);
    *out = find_chan(h);
    if (*out && (*out)->conn->state == OPEN)
        c = (*out)->conn;
    pthread_mutex_unlock(&g_lock);
    if (!c)
        g_last_error = 10057;
    return c;
}

/* ---- exports ---- */

int MCUInitialize(void)
{
    return 0;
}

int MCUStartLogger(const char *logFileName, int outLevel, int expire, int fileSizeMax,
                   int lineNoMax, int logMode, int queueSizeMax, int retryMax)
{
    char path[4096];
    FILE *f;

    (void)expire, (void)fileSizeMax, (void)lineNoMax, (void)queueSizeMax, (void)retryMax;
    if (!logFileName || !*logFileName)
        return -1;
    snprintf(path, sizeof path, "%s.mcu.log", logFileName);
    if (!(f = fopen(path, logMode ? "a" : "w")))
        return -1;
    pthread_mutex_lock(&g_log_lock);
    if (g_log)
        fclose(g_log);
    g_log = f;
    g_log_level = outLevel;
    pthread_mutex_unlock(&g_log_lock);
    return 0;
}

int MCUSetConnectionAddress(unsigned descriptor, const char *localAddress, unsigned localPortMin,
                            unsigned localPortMax, const char *address, unsigned port)
{
    if (!address || strlen(address) >= sizeof g_tcp.address ||
        (localAddress && strlen(localAddress) >= sizeof g_tcp.local))
        return -1;
    if (descriptor != PROTOCOL_TCP_IP)
        return 0; /* other protocols are not carried */
    pthread_mutex_lock(&g_lock);
    snprintf(g_tcp.local, sizeof g_tcp.local, "%s", localAddress ? localAddress : "");
    snprintf(g_tcp.address, sizeof g_tcp.address, "%s", address);
    g_tcp.port_min = localPortMin;
    g_tcp.port_max = localPortMax;
    g_tcp.port = port;
    g_tcp.has_address = 1;
    pthread_mutex_unlock(&g_lock);
    return 0;
}

int MCUSetConnectionTimeout(unsigned descriptor, unsigned timeout)
{
    if (descriptor == PROTOCOL_TCP_IP) {
        pthread_mutex_lock(&g_lock);
        g_tcp.timeout = timeout;
        pthread_mutex_unlock(&g_lock);
    }
    return 0;
}

void *MCUCreateConnection(unsigned descriptor, void *caller, unsigned reconn_cnt,
                          void *OnMcuCreateConnection, void *OnMcuCloseConnection,
                          void *OnMcuSendReady, unsigned disconnectOnReconnectCount)
{
    (void)reconn_cnt, (void)OnMcuSendReady, (void)disconnectOnReconnectCount;
    return create_connection(descriptor, caller, OnMcuCreateConnection, OnMcuCloseConnection);
}

void *MCUCreateConnectionEx(unsigned descriptor, void *caller, unsigned reconn_cnt,
                            void *OnMcuCreateConnection, void *OnMcuCloseConnection,
                            void *OnMcuReconnectStatus, void *OnMcuSendReady,
                            unsigned disconnectOnReconnectCount)
{
    (void)reconn_cnt, (void)OnMcuReconnectStatus, (void)OnMcuSendReady;
    (void)disconnectOnReconnectCount;
    return create_connection(descriptor, caller, OnMcuCreateConnection, OnMcuCloseConnection);
}

int MCUCloseConnection(void *connection, unsigned timeout)
{
    struct conn *c;

    (void)timeout;
    pthread_mutex_lock(&g_lock);
    c = find_conn(connection);
    if (!c || c->state == CLOSED) {
        pthread_mutex_unlock(&g_lock);
        g_last_error = 10057;
        return -1;
    }
    c->state = CLOSED;
    if (c->fd >= 0)
        shutdown(c->fd, SHUT_RDWR);
    mcu_log("connection %p closed", connection);
    push(EV_STATUS, (void *)c->on_close, connection, c->caller, 0, 0);
    pthread_mutex_unlock(&g_lock);
    return 0;
}

void *MCULogin(const char *userID, const char *onetimePasswd, const char *serverID,
               const char *groupID, unsigned channelID, const char *media, void *connection,
               unsigned timeout, void *caller, void *OnMcuLogin, void *OnMcuLogout,
               void *OnMcuReceive)
{
    struct wbuf w = { 0 };
    struct conn *c;
    struct chan *ch;
    uintptr_t id = new_chan(connection, caller, &c);

    (void)media;
    if (!id)
        return NULL;
    pthread_mutex_lock(&g_lock);
    ch = find_chan(as_handle(id));
    ch->on_login = (status_cb)OnMcuLogin;
    ch->on_logout = (status_cb)OnMcuLogout;
    ch->on_receive = (receive_cb)OnMcuReceive;
    pthread_mutex_unlock(&g_lock);
    mcu_log("login %s to %s/%s/%u", userID, serverID, groupID, channelID);
    frame_begin(&w, 'L');
    put_u32(&w, (uint32_t)id);
    put_u32(&w, timeout);
    put_str(&w, userID);
    put_str(&w, onetimePasswd);
    put_str(&w, serverID);
    put_str(&w, groupID);
    put_u32(&w, channelID);
    return frame_send(c, &w) == 0 ? as_handle(id) : NULL;
}

void *MCUListen(const char *serverID, const char *groupID, unsigned channelID, const char *media,
                void *connection, unsigned timeout, void *caller, void *OnMcuReceive,
                void *OnMcuListen, void *OnMcuLoginRequest, void *OnMcuLogoutNotification)
{
    struct wbuf w = { 0 };
    struct conn *c;
    struct chan *ch;
    uintptr_t id = new_chan(connection, caller, &c);

    (void)media, (void)timeout;
    if (!id)
        return NULL;
    pthread_mutex_lock(&g_lock);
    ch = find_chan(as_handle(id));
    ch->on_receive = (receive_cb)OnMcuReceive;
    ch->on_listen = (status_cb)OnMcuListen;
    ch->on_request = (request_cb)OnMcuLoginRequest;
    ch->on_notice = (notice_cb)OnMcuLogoutNotification;
    pthread_mutex_unlock(&g_lock);
    mcu_log("listen %s/%s/%u", serverID, groupID, channelID);
    frame_begin(&w, 'S');
    put_u32(&w, (uint32_t)id);
    put_str(&w, serverID);
    put_str(&w, groupID);
    put_u32(&w, channelID);
    return frame_send(c, &w) == 0 ? as_handle(id) : NULL;
}

int MCUAccept(const char *userID, const char *circuitID, int statusID, void *channel)
{
    struct wbuf w = { 0 };
    struct chan *ch;
    struct conn *c = chan_conn(channel, &ch);

    if (!c)
        return -1;
    frame_begin(&w, 'A');
    put_u32(&w, (uint32_t)(uintptr_t)channel);
    put_u32(&w, (uint32_t)statusID);
    put_str(&w, userID);
    put_str(&w, circuitID);
    return frame_send(c, &w);
}

int MCULogoutAnswer(const char *userID, const char *circuitID, void *channel)
{
    struct wbuf w = { 0 };
    struct chan *ch;
    struct conn *c = chan_conn(channel, &ch);

    if (!c)
        return -1;
    frame_begin(&w, 'N');
    put_u32(&w, (uint32_t)(uintptr_t)channel);
    put_str(&w, userID);
    put_str(&w, circuitID);
    return frame_send(c, &w);
}

int MCULogout(void *channel)
{
    struct wbuf w = { 0 };
    struct chan *ch;
    struct conn *c = chan_conn(channel, &ch);

    if (!c)
        return -1;
    mcu_log("logout channel %p", channel);
    frame_begin(&w, 'O');
    put_u32(&w, (uint32_t)(uintptr_t)channel);
    return frame_send(c, &w);
}

int MCUSend(void *channel, char **to, char **except, unsigned dataSize,
            const unsigned char *data, void *OnMcuSend)
{
    struct wbuf w = { 0 };
    struct chan *ch;
    struct conn *c = chan_conn(channel, &ch);
    uint32_t n;

    if (!c)
        return -1;
    frame_begin(&w, 'D');
    put_u32(&w, (uint32_t)(uintptr_t)channel);
    for (n = 0; to && to[n]; n++)
        ;
    put_u32(&w, n);
    for (n = 0; to && to[n]; n++)
        put_str(&w, to[n]);
    for (n = 0; except && except[n]; n++)
        ;
    put_u32(&w, n);
    for (n = 0; except && except[n]; n++)
        put_str(&w, except[n]);
    if (dataSize)
        put(&w, data, dataSize);
    if (frame_send(c, &w) != 0)
        return -1;
    pthread_mutex_lock(&g_lock);
    push(EV_STATUS, OnMcuSend, channel, ch->caller, 0, 0);
    pthread_mutex_unlock(&g_lock);
    return 0;
}

unsigned MCUReceiveEx(unsigned char *buffer, unsigned bufferSize, void *channel)
{
    struct event *e = g_current;
    unsigned n;

    if (!e || e->handle != channel || !e->data) {
        g_last_error = 10022;
        return 0;
    }
    n = bufferSize < e->size ? bufferSize : e->size;
    memcpy(buffer, e->data, n);
    return n;
}

int MCUGetLastError(void)
{
    return g_last_error;
}
