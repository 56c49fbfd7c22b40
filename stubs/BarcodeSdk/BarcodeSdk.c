/* Stand-in for the vendor barcode-reading camera library BarcodeSdk.dll used by 048 SyriVo (built as libBarcodeSdk.so).
 * No cameras here: while the read-code system runs it reads lines a user appends to a feed file (path in
 * $BARCODESDK_FEED, else ./barcodesdk_feed.txt) and hands them to the registered callbacks:
 *   code CAMERA CODE [CODE...]   -> one package read by CAMERA (package-result callbacks)
 *   state CAMERA 0|1             -> camera state callback
 *   weight KG                    -> weight put on the next package
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/time.h>
#include <unistd.h>

typedef struct {
    uint8_t Name[255]; void *ImageData; uint32_t DataLen, Id, PackId, FrameId, NameLen; int32_t imageType;
    int32_t width, height, hasCode; uint8_t originalName[512];
} IMAGE_INFO;
typedef struct {
    uint8_t cameraName[200]; int32_t nameLen; uint8_t strCode[4096]; int32_t nLen, enBarType, stCornerPt[8], nAngle;
    uint32_t nReserved[31];
} CODE_INFO;
typedef struct {
    float Length, Width, Height, Volume, Volume1; int64_t touchS, touchNs, leaveS, leaveNs; float dL, dR;
} VOLUME_RESULT;
#define PACKAGE_HEAD \
    int32_t codeNum; CODE_INFO stdCodeInfo[256]; int32_t imageNum; IMAGE_INFO stdImageInfo[256]; uint32_t Pack_Id; \
    double shelterPackTime; uint64_t timeSince; uint8_t PackResult[10]; VOLUME_RESULT VolumeResult; double Weight; \
    int32_t WeightPakcId, WeightDeviceState; uint32_t ReservedId; IMAGE_INFO ParanomaImage;
typedef struct { PACKAGE_HEAD } PACKAGE_INFO;
typedef struct { PACKAGE_HEAD IMAGE_INFO SelectedImage; uint32_t CarId; int32_t Distance_Left, Distance_Right; } PACKAGE_INFO_ALLIMAGES;
typedef struct { uint8_t name[200]; } NAME_STR;
typedef struct { NAME_STR names[32]; } SEARCHED_NAMES;

typedef void (*PtrCB)(void *data, void *user);
typedef void (*BoolCB)(int state, void *user);
typedef void (*StateCB)(int state, const char *name, int len, void *user);
typedef void (*AnyCB)(void);

static struct { void *fn, *user; } cb[32];
enum { C_LOSING, C_QS_PKG, C_PKG, C_CAMSTATE, C_DETAIL, C_PANOSTATE, C_PANOIMG, C_TRIGGER, C_SYSSTATE, C_ALLCAM,
       C_VOLSTATE, C_WEIGHTSTATE, C_FTPSTATE, C_TRIGTIME, C_DELAYIMG, C_PKG_ALL, C_QS_PKG_ALL, C_PACKUNIT, C_NOTFOUND, C_SAVEPATH };

static pthread_t th; static volatile int running, quick; static long pos; static char feed[1024];
static char cameras[32][200]; static int ncam; static uint32_t packId, triggerId; static double weight;
static unsigned short speed; static char lastNoread[256]; static int ruleCount; static int32_t compareTime;

static uint64_t now_ms(void) { struct timeval t; gettimeofday(&t, 0); return (uint64_t)t.tv_sec * 1000 + t.tv_usec / 1000; }
static void camera_seen(const char *name)
{
    for (int i = 0; i < ncam; i++) if (!strcmp(cameras[i], name)) return;
    if (ncam < 32) strncpy(cameras[ncam++], name, 199);
}

static void fill(void *p, int32_t *codeNum, CODE_INFO *codes, const char *camera, char **list, int n, uint32_t *id,
                 uint64_t *time, uint8_t *result, double *w)
{
    *codeNum = n;
    for (int i = 0; i < n; i++) {
        codes[i].nameLen = (int32_t)strlen(camera); memcpy(codes[i].cameraName, camera, codes[i].nameLen);
        codes[i].nLen = (int32_t)strlen(list[i]); memcpy(codes[i].strCode, list[i], codes[i].nLen);
        codes[i].nAngle = -1;
    }
    *id = ++packId; *time = now_ms(); *w = weight;
    strcpy((char *)result, n == 0 ? "NR" : n == 1 ? "GR" : "MR");
}

static void package(const char *camera, char **list, int n)
{
    camera_seen(camera);
    PACKAGE_INFO *a = calloc(1, sizeof *a);
    fill(a, &a->codeNum, a->stdCodeInfo, camera, list, n, &a->Pack_Id, &a->timeSince, a->PackResult, &a->Weight);
    a->WeightPakcId = weight > 0 ? (int32_t)a->Pack_Id : 0;
    int k = quick ? C_QS_PKG : C_PKG;
    if (cb[k].fn) ((PtrCB)cb[k].fn)(a, cb[k].user);
    PACKAGE_INFO_ALLIMAGES *b = calloc(1, sizeof *b);
    packId--;
    fill(b, &b->codeNum, b->stdCodeInfo, camera, list, n, &b->Pack_Id, &b->timeSince, b->PackResult, &b->Weight);
    b->WeightPakcId = a->WeightPakcId; b->CarId = triggerId;
    k = quick ? C_QS_PKG_ALL : C_PKG_ALL;
    if (cb[k].fn) ((PtrCB)cb[k].fn)(b, cb[k].user);
    free(a); free(b); weight = 0;
}

static void handle(char *line)
{
    char *save, *verb = strtok_r(line, " \t\r\n", &save), *cam;
    if (!verb) return;
    if (!strcmp(verb, "code") && (cam = strtok_r(0, " \t\r\n", &save))) {
        char *list[256]; int n = 0; char *c;
        while (n < 256 && (c = strtok_r(0, " \t\r\n", &save))) list[n++] = c;
        package(cam, list, n);
    } else if (!strcmp(verb, "state") && (cam = strtok_r(0, " \t\r\n", &save))) {
        char *v = strtok_r(0, " \t\r\n", &save);
        camera_seen(cam);
        if (cb[C_CAMSTATE].fn) ((StateCB)cb[C_CAMSTATE].fn)(v && atoi(v), cam, (int)strlen(cam), cb[C_CAMSTATE].user);
    } else if (!strcmp(verb, "weight") && (cam = strtok_r(0, " \t\r\n", &save))) {
        weight = atof(cam);
    }
}

static void *feed_loop(void *unused)
{
    char line[8192];
    while (running) {
        FILE *fp = fopen(feed, "r");
        if (fp) {
            fseek(fp, pos, SEEK_SET);
            while (running && fgets(line, sizeof line, fp) && strchr(line, '\n')) { pos = ftell(fp); handle(line); }
            fclose(fp);
        }
        usleep(20000);
    }
    return 0;
}

static int start(int quickScan)
{
    if (running) return 1;
    const char *f = getenv("BARCODESDK_FEED"); strncpy(feed, f && *f ? f : "barcodesdk_feed.txt", sizeof feed - 1);
    FILE *fp = fopen(feed, "r"); pos = 0; if (fp) { fseek(fp, 0, SEEK_END); pos = ftell(fp); fclose(fp); }
    quick = quickScan; running = 1;
    if (pthread_create(&th, 0, feed_loop, 0)) { running = 0; return 0; }
    if (cb[C_SYSSTATE].fn) ((BoolCB)cb[C_SYSSTATE].fn)(1, cb[C_SYSSTATE].user);
    return 1;
}
int BarcodeSdk_StartReadCodeSystem(void) { return start(0); }
int BarcodeSdk_StartReadCodeSystemForQuickScan(void) { return start(1); }
void BarcodeSdk_StopReadCodeSystem(void)
{
    if (!running) return;
    running = 0; pthread_join(th, 0);
    if (cb[C_SYSSTATE].fn) ((BoolCB)cb[C_SYSSTATE].fn)(0, cb[C_SYSSTATE].user);
}

#define REG(name, k) void name(void *fn, void *user) { cb[k].fn = fn; cb[k].user = user; }
REG(BarcodeSdk_RegisterDataLosingCallback, C_LOSING)
REG(BarcodeSdk_RegisterQuickScanEventPackageResultCallback, C_QS_PKG)
REG(BarcodeSdk_RegisterPackageResultCallback, C_PKG)
REG(BarcodeSdk_RegisterCameraStateCallback, C_CAMSTATE)
REG(BarcodeSdk_RegisterCameraReadRateDetailCallback, C_DETAIL)
REG(BarcodeSdk_RegisterPanoramaStateCallback, C_PANOSTATE)
REG(BarcodeSdk_RegisterPanoramaImageCallback, C_PANOIMG)
REG(BarcodeSdk_RegisterTriggerEventCallback, C_TRIGGER)
REG(BarcodeSdk_RegisterReadCodeSystemStateCallback, C_SYSSTATE)
REG(BarcodeSdk_ReigsterAllCameraInfoCallback, C_ALLCAM)
REG(BarcodeSdk_RegisterVolumeCameraStateCallback, C_VOLSTATE)
REG(BarcodeSdk_RegisterWeightDeviceStateCallback, C_WEIGHTSTATE)
REG(BarcodeSdk_RegisterFtpStateCallback, C_FTPSTATE)
REG(BarcodeSdk_RegisterTriggerEventWithTriggerTimeCallback, C_TRIGTIME)
REG(BarcodeSdk_RegisterReadCoderDelayImageCallback, C_DELAYIMG)
REG(BarcodeSdk_RegisterPackageResultWithAllImagesCallback, C_PKG_ALL)
REG(BarcodeSdk_RegisterQuickScanEventPackageResultNewMethodCallback, C_QS_PKG_ALL)
REG(BarcodeSdk_RegisterForPackUnitPackageResultCallback, C_PACKUNIT)
REG(BarcodeSdk_RegisterSomeCameraNotFoundCallback, C_NOTFOUND)
REG(BarcodeSdk_RegisterSaveImageFullPathCallback, C_SAVEPATH)

void BarcodeSdk_UpdateDNSpeed(unsigned short velocity, int reserved) { speed = velocity; }
void BarcodeSdk_ResolveSdkVersion(uint8_t *version) { memset(version, 0, 255); strcpy((char *)version, "BarcodeSdk stand-in 1.0"); }
void BarcodeSdk_SetTriggerId(uint32_t id) { triggerId = id; }
void Barcode_SetBarcodeRules(int32_t *rules) { ruleCount = rules[0]; }
void Barcode_SetBarcodeConfig(int32_t *config) { compareTime = config[(12 * 4 + 256 + 1024) / 4]; }
void BarcodeSdk_GetAllCameraNames(SEARCHED_NAMES *names, int *count)
{
    memset(names, 0, sizeof *names);
    for (int i = 0; i < ncam; i++) snprintf((char *)names->names[i].name, 200, "%.199s", cameras[i]);
    *count = ncam;
}
void BarcodeSdk_ResolveAllTaskCountToProcess(void) { printf("BarcodeSdk stand-in: 0 tasks to process\n"); fflush(stdout); }
void BarcodeSdk_SendNoreadTimespan(const char *timespan, int len)
{
    if (len > 255) len = 255;
    memcpy(lastNoread, timespan, len); lastNoread[len] = 0;
}
