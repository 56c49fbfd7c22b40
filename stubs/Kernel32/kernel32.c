/* Stand-in for the kernel32.dll calls of 027 SharedMemory (named file mappings and named mutexes) and 053 RaltaTix
   (GetVersionEx) under Mono:
   a named mapping is a POSIX shared-memory object (shm_open, /dev/shm/<name>), a view is an mmap of it, a named
   mutex is a POSIX named semaphore; GetLastError gives ERROR_ALREADY_EXISTS (183) when the name was already there.
   Objects this process created are unlinked when it exits, as Windows drops a mapping with its last handle. */
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <semaphore.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_NOT_OWNER 288
#define ERROR_ALREADY_EXISTS 183
#define WAIT_OBJECT_0 0
#define WAIT_TIMEOUT 0x102
#define WAIT_FAILED 0xFFFFFFFF

enum { H_MAPPING = 1, H_MUTEX = 2 };

typedef struct handle {
    int type;
    int fd;        /* mapping */
    sem_t *sem;    /* mutex */
    int owned;     /* mutex held through this handle */
} handle;

typedef struct view { void *addr; size_t len; struct view *next; } view;

static __thread int last_error;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static view *views;
static char *created[64];
static int ncreated;

static void posix_name(char *out, size_t n, const char *prefix, const char *name)
{
    size_t i, j = strlen(prefix);
    memcpy(out, prefix, j);
    for (i = 0; name[i] && j < n - 1; i++)
        out[j++] = name[i] == '/' ? '_' : name[i];
    out[j] = 0;
}

static void remember(const char *posix)
{
    pthread_mutex_lock(&lock);
    if (ncreated < 64)
        created[ncreated++] = strdup(posix);
    pthread_mutex_unlock(&lock);
}

__attribute__((destructor)) static void unlink_created(void)
{
    int i;
    for (i = 0; i < ncreated; i++) {
        if (strncmp(created[i], "sem:", 4) == 0)
            sem_unlink(created[i] + 4);
        else
            shm_unlink(created[i]);
    }
}

int GetLastError(void) { return last_error; }

void *CreateFileMapping(int32_t hFile, void *attributes, uint32_t protect, uint32_t sizeHigh, uint32_t sizeLow,
                        const char *name)
{
    char posix[256];
    handle *h;
    int fd;
    (void)hFile; (void)attributes; (void)protect;
    posix_name(posix, sizeof posix, "/", name);
    fd = shm_open(posix, O_RDWR | O_CREAT | O_EXCL, 0600);
    if (fd >= 0) {
        if (ftruncate(fd, ((off_t)sizeHigh << 32) | sizeLow) != 0) {
            close(fd);
            shm_unlink(posix);
            last_error = errno;
            return NULL;
        }
        remember(posix);
        last_error = 0;
    } else if (errno == EEXIST && (fd = shm_open(posix, O_RDWR, 0600)) >= 0) {
        last_error = ERROR_ALREADY_EXISTS;   /* the size given does not resize it */
    } else {
        last_error = errno;
        return NULL;
    }
    h = calloc(1, sizeof *h);
    h->type = H_MAPPING;
    h->fd = fd;
    return h;
}

void *OpenFileMapping(int32_t access, int inherit, const char *name)
{
    char posix[256];
    handle *h;
    int fd;
    (void)access; (void)inherit;
    posix_name(posix, sizeof posix, "/", name);
    fd = shm_open(posix, O_RDWR, 0600);
    if (fd < 0) {
        last_error = ERROR_FILE_NOT_FOUND;
        return NULL;
    }
    h = calloc(1, sizeof *h);
    h->type = H_MAPPING;
    h->fd = fd;
    last_error = 0;
    return h;
}

void *MapViewOfFile(handle *h, uint32_t access, uint32_t offsetHigh, uint32_t offsetLow, uint32_t bytes)
{
    struct stat st;
    off_t offset = ((off_t)offsetHigh << 32) | offsetLow;
    void *addr;
    view *v;
    (void)access;
    if (!h || h->type != H_MAPPING) {
        last_error = ERROR_INVALID_HANDLE;
        return NULL;
    }
    if (fstat(h->fd, &st) != 0 || offset > st.st_size) {
        last_error = errno;
        return NULL;
    }
    if (bytes == 0)
        bytes = (uint32_t)(st.st_size - offset);
    if (offset + bytes > st.st_size) {     /* a view larger than the mapping fails, as on Windows */
        last_error = 8;                    /* ERROR_NOT_ENOUGH_MEMORY */
        return NULL;
    }
    addr = mmap(NULL, bytes, PROT_READ | PROT_WRITE, MAP_SHARED, h->fd, offset);
    if (addr == MAP_FAILED) {
        last_error = errno;
        return NULL;
    }
    v = malloc(sizeof *v);
    v->addr = addr;
    v->len = bytes;
    pthread_mutex_lock(&lock);
    v->next = views;
    views = v;
    pthread_mutex_unlock(&lock);
    last_error = 0;
    return addr;
}

int UnmapViewOfFile(void *addr)
{
    view **p, *v = NULL;
    pthread_mutex_lock(&lock);
    for (p = &views; *p; p = &(*p)->next)
        if ((*p)->addr == addr) {
            v = *p;
            *p = v->next;
            break;
        }
    pthread_mutex_unlock(&lock);
    if (!v) {
        last_error = 487;                  /* ERROR_INVALID_ADDRESS */
        return 0;
    }
    munmap(v->addr, v->len);
    free(v);
    return 1;
}

void *CreateMutex(void *attributes, int initialOwner, const char *name)
{
    char posix[256];
    handle *h;
    sem_t *sem;
    (void)attributes;
    posix_name(posix, sizeof posix, "/", name);
    h = calloc(1, sizeof *h);
    h->type = H_MUTEX;
    sem = sem_open(posix, O_CREAT | O_EXCL, 0600, initialOwner ? 0 : 1);
    if (sem != SEM_FAILED) {
        char mark[260] = "sem:";
        strncat(mark, posix, sizeof mark - 5);
        remember(mark);
        h->owned = initialOwner != 0;
        last_error = 0;
    } else if (errno == EEXIST && (sem = sem_open(posix, 0)) != SEM_FAILED) {
        last_error = ERROR_ALREADY_EXISTS;   /* not owned: the caller waits for it */
    } else {
        last_error = errno;
        free(h);
        return NULL;
    }
    h->sem = sem;
    return h;
}

int WaitForSingleObject(handle *h, int milliseconds)
{
    struct timespec until;
    if (!h || h->type != H_MUTEX) {
        last_error = ERROR_INVALID_HANDLE;
        return (int)WAIT_FAILED;
    }
    clock_gettime(CLOCK_REALTIME, &until);
    until.tv_sec += milliseconds / 1000;
    until.tv_nsec += (long)(milliseconds % 1000) * 1000000L;
    if (until.tv_nsec >= 1000000000L) {
        until.tv_sec++;
        until.tv_nsec -= 1000000000L;
    }
    while (sem_timedwait(h->sem, &until) != 0)
        if (errno != EINTR)
            return errno == ETIMEDOUT ? WAIT_TIMEOUT : (int)WAIT_FAILED;
    h->owned = 1;
    return WAIT_OBJECT_0;
}

int ReleaseMutex(handle *h)
{
    if (!h || h->type != H_MUTEX) {
        last_error = ERROR_INVALID_HANDLE;
        return 0;
    }
    if (!h->owned) {
        last_error = ERROR_NOT_OWNER;
        return 0;
    }
    h->owned = 0;
    sem_post(h->sem);
    return 1;
}

int CloseHandle(handle *h)
{
    if (!h) {
        last_error = ERROR_INVALID_HANDLE;
        return 0;
    }
    if (h->type == H_MAPPING)
        close(h->fd);
    else {
        if (h->owned)                      /* Windows hands an abandoned mutex on */
            sem_post(h->sem);
        sem_close(h->sem);
    }
    free(h);
    return 1;
}

void CopyMemory(void *destination, const void *source, int length)
{
    memmove(destination, source, (size_t)length);
}

/* 053 RaltaTix (OperatingSystemUtils.IsWin8OrNewer): there is no Windows version to give here; the call fails and
   leaves the structure as it was (the caller reads Environment.OSVersion). */
int GetVersionEx(void *versionInfo)
{
    (void)versionInfo;
    last_error = 50;                       /* ERROR_NOT_SUPPORTED */
    return 0;
}
