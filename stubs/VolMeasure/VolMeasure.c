/* Stand-in for the volume-measure camera library VolMeasure.dll of 080 JalnoNor (built as libVolMeasure.so for Mono).
 * No camera here: the cameras and the parcels they measure are lines of a feed file (path in $VOLM_FEED, else
 * ./volm_feed.txt):
 *   camera SERIAL MAC           -> a camera on the network (MAC as 00:11:22:33:44:55), found by serial or MAC
 *   parcel SERIAL L W H         -> a parcel measured by that camera (mm), taken once the camera is started
 *   lost SERIAL                 -> the camera's link is lost: the exception callback is called
 * Error codes: 0x80011000 no or closed handle, 0x80011001 bad parameter, 0x80011002 no such camera, 0x80011003 call
 * order (not started), 0x80011004 no parcel measured since the last get.
 */
#define _GNU_SOURCE
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define E_HANDLE 0x80011000
#define E_PARAMETER 0x80011001
#define E_NODEVICE 0x80011002
#define E_CALLORDER 0x80011003
#define E_NODATA 0x80011004
#define EXCEPTION_DEV_DISCONNECT 0x8001
#define MAXCAM 8
#define MAXQ 64

typedef struct { float fX, fY, fZ; } Point;
typedef struct {
    float volume, length, width, height, rectangularity; Point vertex_pnts[4], rgbvertex_pnts[4];
    int obj_id; unsigned short start_frm_id, end_frm_id; int result_is_valid; unsigned int nReserved[32];
} PackageInfo;
typedef struct {
    unsigned short nWidth, nHeight; unsigned int enPixelType; void *pData; unsigned int nFrameLen, nFrameNum,
    nDevTimeStampHigh, nDevTimeStampLow, nReserved0; long long nHostTimeStamp; unsigned int nReserved[8];
} FrameInfo;
typedef struct { int enPixelType, nWidth, nHeight; unsigned int nDataLen, nReserved[4]; void *pData; } ExtendInfo;
typedef struct {
    unsigned int nVolumeFlag; PackageInfo stVolumeInfo; unsigned int nImgFlag; FrameInfo stImage; ExtendInfo stExtendImage;
    unsigned int nReserved[8];
} ResultInfo;

typedef void (*ExceptionCB)(void *user, unsigned int cameraIndex, unsigned int msgType);
typedef struct { float l, w, h; } Parcel;
typedef struct {
    int closed, running, ncam, objId; char serial[MAXCAM][64]; unsigned int algorithm;
    char feed[1024]; long pos; pthread_t th; pthread_mutex_t mu;
    Parcel q[MAXQ]; int qHead, qLen; ExceptionCB cb; void *user;
} Handle;

static void feed_path(char *out, size_t n) { const char *f = getenv("VOLM_FEED"); snprintf(out, n, "%s", f && *f ? f : "volm_feed.txt"); }

/* Serial of the camera the feed names by serial or MAC (one of them given), or 0. */
static int find_camera(const char *serial, unsigned int macHigh, unsigned int macLow, char *out)
{
    char path[1024], line[512], s[64]; unsigned int m[6]; int found = 0;
    feed_path(path, sizeof path);
    FILE *fp = fopen(path, "r"); if (!fp) return 0;
    while (!found && fgets(line, sizeof line, fp))
        if (sscanf(line, "camera %63s %x:%x:%x:%x:%x:%x", s, &m[0], &m[1], &m[2], &m[3], &m[4], &m[5]) == 7)
            found = serial ? !strcmp(s, serial)
                           : macHigh == (m[0] << 8 | m[1]) && macLow == (m[2] << 24 | m[3] << 16 | m[4] << 8 | m[5]);
    fclose(fp);
    if (found) strcpy(out, s);
    return found;
}

static int camera_index(Handle *h, const char *serial)
{
    for (int i = 0; i < h->ncam; i++) if (!strcmp(h->serial[i], serial)) return i;
    return -1;
}

/* Takes the feed lines appended since the last read. */
static void drain(Handle *h)
{
    char line[512], s[64]; float l, w, ht; int i;
    pthread_mutex_lock(&h->mu);
    FILE *fp = fopen(h->feed, "r");
    if (fp) {
        fseek(fp, h->pos, SEEK_SET);
        while (fgets(line, sizeof line, fp) && strchr(line, '\n')) {
            h->pos = ftell(fp);
            if (sscanf(line, "parcel %63s %f %f %f", s, &l, &w, &ht) == 4 && camera_index(h, s) >= 0 && h->qLen < MAXQ)
                h->q[(h->qHead + h->qLen++) % MAXQ] = (Parcel){ l, w, ht };
            else if (sscanf(line, "lost %63s", s) == 1 && (i = camera_index(h, s)) >= 0 && h->cb)
                h->cb(h->user, i, EXCEPTION_DEV_DISCONNECT);
        }
        fclose(fp);
    }
    pthread_mutex_unlock(&h->mu);
}

static void *feed_loop(void *p)
{
    Handle *h = p;
    while (h->running) { drain(h); usleep(20000); }
    return 0;
}

static int next_parcel(Handle *h, Parcel *p)
{
    if (!h || h->closed) return E_HANDLE;
    if (!h->running) return E_CALLORDER;
    drain(h);
    pthread_mutex_lock(&h->mu);
    int ret = h->qLen ? 0 : E_NODATA;
    if (h->qLen) { *p = h->q[h->qHead]; h->qHead = (h->qHead + 1) % MAXQ; h->qLen--; h->objId++; }
    pthread_mutex_unlock(&h->mu);
    return ret;
}

int VOLM_CreateHandle(Handle **handle)
{
    Handle *h = calloc(1, sizeof *h); pthread_mutexattr_t a;   /* recursive: the callback may call back in */
    pthread_mutexattr_init(&a); pthread_mutexattr_settype(&a, PTHREAD_MUTEX_RECURSIVE); pthread_mutex_init(&h->mu, &a);
    feed_path(h->feed, sizeof h->feed);
    *handle = h; return 0;
}

int VOLM_AddCamera(Handle *h, unsigned int macHigh, unsigned int macLow)
{
    char s[64];
    if (!h || h->closed) return E_HANDLE;
    if (!find_camera(0, macHigh, macLow, s)) return E_NODEVICE;
    if (camera_index(h, s) < 0 && h->ncam < MAXCAM) strcpy(h->serial[h->ncam++], s);
    return 0;
}

int VOLM_CreateHandleBySerial(Handle **handle, const char *serial)
{
    char s[64];
    if (!serial) return E_PARAMETER;
    if (!find_camera(serial, 0, 0, s)) return E_NODEVICE;
    VOLM_CreateHandle(handle); strcpy((*handle)->serial[(*handle)->ncam++], s);
    return 0;
}

int VOLM_CreateHandleByMacAddr(Handle **handle, unsigned int macHigh, unsigned int macLow)
{
    char s[64];
    if (!find_camera(0, macHigh, macLow, s)) return E_NODEVICE;
    VOLM_CreateHandle(handle); strcpy((*handle)->serial[(*handle)->ncam++], s);
    return 0;
}

int VOLM_SetAlgorithmType(Handle *h, unsigned int cameraType)
{
    if (!h || h->closed) return E_HANDLE;
    h->algorithm = cameraType; return 0;
}

int VOLM_RegisterExceptionCallBack(Handle *h, ExceptionCB cb, void *user)
{
    if (!h || h->closed) return E_HANDLE;
    pthread_mutex_lock(&h->mu); h->cb = cb; h->user = user; pthread_mutex_unlock(&h->mu);
    return 0;
}

int VOLM_Start(Handle *h)
{
    if (!h || h->closed) return E_HANDLE;
    if (!h->ncam) return E_NODEVICE;
    if (h->running) return 0;
    FILE *fp = fopen(h->feed, "r"); h->pos = 0;
    if (fp) { fseek(fp, 0, SEEK_END); h->pos = ftell(fp); fclose(fp); }
    h->qLen = 0; h->running = 1;
    return pthread_create(&h->th, 0, feed_loop, h) ? (h->running = 0, E_CALLORDER) : 0;
}

int VOLM_Stop(Handle *h)
{
    if (!h || h->closed) return E_HANDLE;
    if (h->running) { h->running = 0; pthread_join(h->th, 0); }
    return 0;
}

int VOLM_GetVolume(Handle *h, float *length, float *width, float *height)
{
    Parcel p; int ret = next_parcel(h, &p);
    if (!ret) { *length = p.l; *width = p.w; *height = p.h; }
    return ret;
}

int VOLM_GetResult(Handle *h, ResultInfo *r)
{
    Parcel p; int ret = next_parcel(h, &p);
    if (ret) return ret;
    PackageInfo *v = &r->stVolumeInfo;
    r->nVolumeFlag = 1; r->nImgFlag = 0;
    v->length = p.l; v->width = p.w; v->height = p.h; v->volume = p.l * p.w * p.h; v->rectangularity = 1;
    for (int i = 0; i < 4; i++)   /* top corners of the box, centred on the camera axis */
        v->vertex_pnts[i] = v->rgbvertex_pnts[i] = (Point){ (i == 1 || i == 2 ? 1 : -1) * p.l / 2, (i < 2 ? -1 : 1) * p.w / 2, p.h };
    v->obj_id = h->objId; v->start_frm_id = v->end_frm_id = (unsigned short)h->objId; v->result_is_valid = 1;
    return 0;
}

int VOLM_MV_CC_SetCommandValue(Handle *h, const char *key)
{
    if (!h || h->closed) return E_HANDLE;
    return key && *key ? 0 : E_PARAMETER;
}

/* The caller keeps the handle after this, so it is marked closed, not freed. */
int VOLM_DeInit(Handle *h)
{
    if (!h || h->closed) return E_HANDLE;
    VOLM_Stop(h); h->closed = 1; h->ncam = 0;
    return 0;
}
