/* Stand-in for the vendor "vslb" code-reader library LogisticsBase64.dll (built as libLogisticsBase64.so for Mono).
 * No camera here: after vslbRun it reads lines a user appends to a feed file (path in $VSLB_FEED, else ./vslb_feed.txt)
 * and hands them to the registered callbacks:
 *   code KEY CODE [CODE...]     -> run-result callback (one package read by camera KEY)
 *   offline KEY / online KEY    -> camera state; offline also calls the camera-disconnect callback
 *   image KEY W H FILE          -> real-image callback with the 8-bit grey bytes of FILE
 *   weight GRAMS                -> weight callback
 *   volume L W H                -> volume callback
 */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>
#include <sys/time.h>

#define STR 256
#define MAXN 100

#pragma pack(push, 1)
typedef struct { char szStr[MAXN * STR]; unsigned int strNum; } VslbStringArray;
typedef struct { char key[STR]; char deviceUserID[STR]; int isOnline; } VslbCameraTags;
typedef struct { VslbCameraTags cameraTags[MAXN]; int tagsNum; int totalCameraNum; } VslbCameraTagsArray;
typedef struct { char f[6][STR]; } VslbCameraInfos;
typedef struct { VslbCameraInfos cameraInfos[MAXN]; int cameraNum; } VslbCameraInfosArray;
typedef struct { void *ImageData; int dataSize, width, height, type; unsigned int img_idx; } VslbImage;
typedef struct { double length, width, height, volume; float planeness, planenessHightDif; long long volTimeStamp; double reserved[20]; } VslbVolumeInfo;
#pragma pack(pop)
typedef struct { double szPoint[4][2]; int pointNum; } VslbRectArea;
typedef struct { VslbRectArea szArea[100]; int areaNum; } VslbRectAreaArray;
typedef struct {
    void *image, *codes, *resultAreas; int steadyWeight; void *waybillImage; long long codeTimeStamp;
    void *volumeInfo; int outputResult; void *outCodeInfos, *bagTimeInfo, *VslbWeightData; double reserved[17];
} VslbRunResult;

typedef void (*RunResultCB)(const char *picKey, VslbRunResult *r);
typedef void (*DisconnectCB)(VslbCameraTags tags);
typedef void (*ImageCB)(const char *key, const char *ip, VslbImage *img);
typedef void (*VolumeCB)(VslbVolumeInfo *v);
typedef void (*WeightCB)(int w);
typedef void (*AnyCB)(void);

typedef struct {
    char feed[1024]; long pos; volatile int running; pthread_t th;
    RunResultCB run; DisconnectCB disc; ImageCB img; VolumeCB vol; WeightCB wgt; AnyCB err, allc, ipc, code;
    VslbCameraTagsArray tags; int exposure[MAXN], gain[MAXN], contrast[MAXN], frameRate[MAXN];
    int weight; double vx, vy; int serialCmd, ioCmd;
} App;

static long long now_ms(void) { struct timeval t; gettimeofday(&t, 0); return (long long)t.tv_sec * 1000 + t.tv_usec / 1000; }

static VslbCameraTags *tag_of(App *a, const char *key)
{
    for (int i = 0; i < a->tags.tagsNum; i++) if (!strcmp(a->tags.cameraTags[i].key, key)) return &a->tags.cameraTags[i];
    if (a->tags.tagsNum >= MAXN) return 0;
    VslbCameraTags *t = &a->tags.cameraTags[a->tags.tagsNum++];
    memset(t, 0, sizeof *t); strncpy(t->key, key, STR - 1); strncpy(t->deviceUserID, key, STR - 1); t->isOnline = 1;
    a->tags.totalCameraNum = a->tags.tagsNum;
    return t;
}

static void handle(App *a, char *line)
{
    char *save, *verb = strtok_r(line, " \t\r\n", &save), *key;
    if (!verb) return;
    if (!strcmp(verb, "code") && (key = strtok_r(0, " \t\r\n", &save))) {
        static VslbStringArray codes; static VslbRectAreaArray areas; VslbRunResult r;
        memset(&codes, 0, sizeof codes); memset(&areas, 0, sizeof areas); memset(&r, 0, sizeof r);
        char *c; while ((c = strtok_r(0, " \t\r\n", &save)) && codes.strNum < MAXN) strncpy(codes.szStr + STR * codes.strNum++, c, STR - 1);
        tag_of(a, key)->isOnline = 1;
        r.codes = &codes; r.resultAreas = &areas; r.steadyWeight = a->weight; r.codeTimeStamp = now_ms(); r.outputResult = codes.strNum > 0;
        if (a->run) a->run(key, &r);
    } else if ((!strcmp(verb, "offline") || !strcmp(verb, "online")) && (key = strtok_r(0, " \t\r\n", &save))) {
        VslbCameraTags *t = tag_of(a, key); if (!t) return;
        t->isOnline = verb[1] == 'n';
        if (!t->isOnline && a->disc) a->disc(*t);
    } else if (!strcmp(verb, "image") && (key = strtok_r(0, " \t\r\n", &save))) {
        char *w = strtok_r(0, " \t\r\n", &save), *h = strtok_r(0, " \t\r\n", &save), *f = strtok_r(0, " \t\r\n", &save);
        FILE *fp = f ? fopen(f, "rb") : 0; if (!fp || !w || !h) { if (fp) fclose(fp); return; }
        VslbImage img; memset(&img, 0, sizeof img); img.width = atoi(w); img.height = atoi(h); img.dataSize = img.width * img.height;
        img.ImageData = calloc(1, img.dataSize > 0 ? img.dataSize : 1); fread(img.ImageData, 1, img.dataSize, fp); fclose(fp);
        if (a->img) a->img(key, key, &img);
        free(img.ImageData);
    } else if (!strcmp(verb, "weight") && (key = strtok_r(0, " \t\r\n", &save))) {
        a->weight = atoi(key); if (a->wgt) a->wgt(a->weight);
    } else if (!strcmp(verb, "volume")) {
        VslbVolumeInfo v; memset(&v, 0, sizeof v); char *p;
        if ((p = strtok_r(0, " \t\r\n", &save))) v.length = atof(p);
        if ((p = strtok_r(0, " \t\r\n", &save))) v.width = atof(p);
        if ((p = strtok_r(0, " \t\r\n", &save))) v.height = atof(p);
        v.volume = v.length * v.width * v.height; v.volTimeStamp = now_ms();
        if (a->vol) a->vol(&v);
    }
}

static void *feed_loop(void *p)
{
    App *a = p; char line[8192];
    while (a->running) {
        FILE *fp = fopen(a->feed, "r");
        if (fp) {
            fseek(fp, a->pos, SEEK_SET);
            while (a->running && fgets(line, sizeof line, fp) && strchr(line, '\n')) { a->pos = ftell(fp); handle(a, line); }
            fclose(fp);
        }
        usleep(20000);
    }
    return 0;
}

void *vslbCreateBaseApp(void) { return calloc(1, sizeof(App)); }
int vslbInitBaseApp(App *a, const char *cfgPath, int handInMode)
{
    const char *f = getenv("VSLB_FEED"); strncpy(a->feed, f && *f ? f : "vslb_feed.txt", sizeof a->feed - 1);
    FILE *fp = fopen(a->feed, "r"); if (fp) { fseek(fp, 0, SEEK_END); a->pos = ftell(fp); fclose(fp); }
    return 0;
}
int vslbRun(App *a, RunResultCB cb)
{
    a->run = cb; if (a->running) return 0;
    a->running = 1; return pthread_create(&a->th, 0, feed_loop, a) ? -1 : 0;
}
int vslbStop(App *a) { if (a->running) { a->running = 0; pthread_join(a->th, 0); } return 0; }
int vslbFiniBaseApp(App *a) { return 0; }
void vslbDestroyBaseApp(App *a) { vslbStop(a); free(a); }
int vslbSetStopSignal(App *a, const char *barcode, int mode) { return 0; }

#define ATTACH(name, field, type) \
    int vslbAttach##name(App *a, type cb) { a->field = cb; return 0; } \
    int vslbDetach##name(App *a, type cb) { if (a->field == cb) a->field = 0; return 0; }
ATTACH(CameraDisconnectCB, disc, DisconnectCB)
ATTACH(RealImageCB, img, ImageCB)
ATTACH(RealVolumeCB, vol, VolumeCB)
ATTACH(RealWeightCB, wgt, WeightCB)
ATTACH(RealErrorInfoCB, err, AnyCB)
ATTACH(AllCameraCodeinfoCB, allc, AnyCB)
ATTACH(IpcCombineInfoCB, ipc, AnyCB)
ATTACH(RealCodeCB, code, AnyCB)

void *vslbGetWorkCameraKey(App *a, int indexCam, VslbCameraTagsArray *out) { *out = a->tags; return out; }
int vslbGetWorkCameraInfo(App *a, VslbCameraInfosArray *out)
{
    memset(out, 0, sizeof *out);
    for (int i = 0; i < a->tags.tagsNum; i++) {
        snprintf(out->cameraInfos[i].f[0], STR, "%d", i);
        strcpy(out->cameraInfos[i].f[1], "stand-in");
        strncpy(out->cameraInfos[i].f[2], a->tags.cameraTags[i].key, STR - 1);
    }
    out->cameraNum = a->tags.tagsNum; return 1;
}
int vslbGetWorkCameraCount(App *a) { return a->tags.tagsNum; }

#define PARAM(Name, arr) \
    int vslbSet##Name(App *a, int i, int v) { if (i < -1 || i >= MAXN) return -1; \
        for (int k = 0; k < MAXN; k++) if (i == -1 || k == i) a->arr[k] = v; \
        return 0; } \
    int vslbGet##Name(App *a, int i) { return i < 0 || i >= MAXN ? -1 : a->arr[i]; }
PARAM(ExposureTime, exposure)
PARAM(Gain, gain)
PARAM(Contrast, contrast)
PARAM(FrameRate, frameRate)

int vslbSetSerialPortCommand(App *a, int command) { a->serialCmd = command; return 0; }
int vslbSetCameraIoOutput(App *a, int command) { a->ioCmd = command; return 0; }
int vslbWndSendMsg(App *a, const char *filePath, const char *barcodeInfo, int sendMode) { return 0; }
int vslbSoftTrigger(App *a) { return 0; }
int vslbDrawImage(void *hwnd, void *imageBits, const char *indicator) { return 0; }
int vslbDrawRect(void *hwnd, void *area, int width, int height) { return 0; }
int vslbDrawRectEx(void *hwnd, void *area, int width, int height, int color) { return 0; }
int vslbUpdateSpeed(App *a, double *speed) { a->vx = speed[0]; a->vy = speed[1]; return 0; }
int vslbSetWorkCameraInfo(void *info, const char *cfgPath) { return 0; }
