/* Stand-in for the camera vendor library dhnetsdk.dll (built as libdhnetsdk.so for Mono): the configuration calls only.
 * No camera here: CLIENT_PacketData writes a configuration as hex text, CLIENT_SetNewDevConfig keeps it per command
 * and CLIENT_GetNewDevConfig/CLIENT_ParseData give it back (a VideoWidget never set comes back empty, sizes filled;
 * the get fails as a network error while $DHNETSDK_GET_FAIL is set).
 * Each custom OSD title a VideoWidget set updates is appended to the log file ($DHNETSDK_OSD_LOG, else
 * ./dhnetsdk_osd.txt) as
 *   dahua CHANNEL SLOT LEFT TOP TEXT
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define NET_NETWORK_ERROR 0x80000002u
#define NET_ILLEGAL_PARAM 0x80000007u
#define NET_UNSUPPORTED 0x8000004Fu

typedef struct { int nStructSize, nRed, nGreen, nBlue, nAlpha; } Color;
typedef struct { int nStructSize, nLeft, nTop, nRight, nBottom; } Rect;
typedef struct { int nStructSize, bEncodeBlend; Color front, back; Rect rect; } Title;
typedef struct { int nStructSize, bEncodeBlend; Color front, back; Rect rect; char szText[1024]; int bUpdate; } CustomTitle;
typedef struct { int nStructSize, nSensorID; } Description;
typedef struct { int nStructSize, bEncodeBlend; Rect rect; int nDescriptionNum; Description desc[4]; } SensorInfo;
typedef struct {
    int nStructSize; Title channelTitle, timeTitle; int nCoverNum; Title covers[16]; int nCustomTitleNum; CustomTitle custom[8];
    int nSensorInfoNum; SensorInfo sensors[2]; Title gpsTitle, carNoTitle;
} VideoWidget;

typedef struct { char command[64]; int channel; unsigned int size; unsigned char *data; } Stored;
static Stored stored[32];
static unsigned int lastError;

static int fail(unsigned int e) { lastError = e; return 0; }
unsigned int CLIENT_GetLastError(void) { return lastError; }

static Stored *find(const char *command, int channel, int add)
{
    for (int i = 0; i < 32; i++) if (stored[i].data && stored[i].channel == channel && !strcmp(stored[i].command, command)) return &stored[i];
    for (int i = 0; add && i < 32; i++) if (!stored[i].data) { strncpy(stored[i].command, command, 63); stored[i].channel = channel; return &stored[i]; }
    return 0;
}

static int to_hex(const unsigned char *in, unsigned int size, char *out, unsigned int outSize)
{
    if (outSize < size * 2 + 1) return 0;
    for (unsigned int i = 0; i < size; i++) sprintf(out + i * 2, "%02x", in[i]);
    return 1;
}

static unsigned int from_hex(const char *in, unsigned char *out, unsigned int outSize)
{
    unsigned int n = 0, b;
    while (n < outSize && in[n * 2] && in[n * 2 + 1] && sscanf(in + n * 2, "%2x", &b) == 1) out[n++] = (unsigned char)b;
    return n;
}

static void empty_widget(VideoWidget *w)
{
    memset(w, 0, sizeof *w);
    w->nStructSize = sizeof *w; w->channelTitle.nStructSize = w->timeTitle.nStructSize = sizeof(Title);
    w->nCoverNum = 16; for (int i = 0; i < 16; i++) w->covers[i].nStructSize = sizeof(Title);
    w->nCustomTitleNum = 8; for (int i = 0; i < 8; i++) w->custom[i].nStructSize = sizeof(CustomTitle);
    w->nSensorInfoNum = 2; for (int i = 0; i < 2; i++) w->sensors[i].nStructSize = sizeof(SensorInfo);
    w->gpsTitle.nStructSize = w->carNoTitle.nStructSize = sizeof(Title);
}

int CLIENT_PacketData(const char *command, const void *in, unsigned int inSize, char *out, unsigned int outSize)
{
    if (!command || !in || !out) return fail(NET_ILLEGAL_PARAM);
    return to_hex(in, inSize, out, outSize) ? (lastError = 0, 1) : fail(NET_ILLEGAL_PARAM);
}

int CLIENT_ParseData(const char *command, const char *in, void *out, unsigned int outSize, void *reserved)
{
    if (!command || !in || !out) return fail(NET_ILLEGAL_PARAM);
    return from_hex(in, out, outSize) == outSize ? (lastError = 0, 1) : fail(NET_ILLEGAL_PARAM);
}

int CLIENT_SetNewDevConfig(void *login, const char *command, int channel, const char *in, unsigned int inSize, int *error, int *restart, int wait)
{
    if (!command || !in) return fail(NET_ILLEGAL_PARAM);
    Stored *s = find(command, channel, 1);
    if (!s) return fail(NET_ILLEGAL_PARAM);
    unsigned int len = strnlen(in, inSize) / 2;
    unsigned char *data = malloc(len ? len : 1);
    len = from_hex(in, data, len);
    free(s->data); s->data = data; s->size = len;
    if (!strcmp(command, "VideoWidget") && len == sizeof(VideoWidget)) {
        VideoWidget *w = (VideoWidget *)data;
        const char *f = getenv("DHNETSDK_OSD_LOG");
        FILE *fp = fopen(f && *f ? f : "dhnetsdk_osd.txt", "a");
        for (int i = 0; fp && i < 8; i++)
            if (w->custom[i].bUpdate) fprintf(fp, "dahua %d %d %d %d %.1024s\n", channel, i, w->custom[i].rect.nLeft, w->custom[i].rect.nTop, w->custom[i].szText);
        if (fp) fclose(fp);
    }
    if (error) *error = 0;
    if (restart) *restart = 0;
    lastError = 0; return 1;
}

int CLIENT_GetNewDevConfig(void *login, const char *command, int channel, char *out, unsigned int outSize, int *error, int wait, void *reserved)
{
    if (!command || !out) return fail(NET_ILLEGAL_PARAM);
    if (getenv("DHNETSDK_GET_FAIL")) return fail(NET_NETWORK_ERROR);
    Stored *s = find(command, channel, 0);
    if (s) return to_hex(s->data, s->size, out, outSize) ? (lastError = 0, 1) : fail(NET_ILLEGAL_PARAM);
    if (strcmp(command, "VideoWidget")) return fail(NET_UNSUPPORTED);
    VideoWidget w; empty_widget(&w);
    return to_hex((unsigned char *)&w, sizeof w, out, outSize) ? (lastError = 0, 1) : fail(NET_ILLEGAL_PARAM);
}
