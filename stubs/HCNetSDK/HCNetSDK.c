/* Stand-in for the camera vendor library HCNetSDK.dll (built as libHCNetSDK.so for Mono): the OSD calls only.
 * No camera here: the overlay strings set on a channel are kept (and read back by NET_DVR_GetDVRConfig, which fails
 * as a lost connection while $HCNETSDK_GET_FAIL is set), and each
 * shown string is appended to the log file ($HCNETSDK_OSD_LOG, else ./hcnetsdk_osd.txt) as
 *   hik CHANNEL SLOT X Y TEXT
 * The overlay capability query (ISAPI .../overlays/capabilities) answers TextOverlaySize max=$HCNETSDK_TEXT_MAX (44).
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_STRINGNUM_V30 8
#define NET_DVR_GET_SHOWSTRING_V30 1030
#define NET_DVR_SET_SHOWSTRING_V30 1031
#define NET_DVR_NETWORK_FAIL_CONNECT 7
#define NET_DVR_PARAMETER_ERROR 17
#define NET_DVR_NOSUPPORT 23
#define CHANNELS 64

typedef struct { unsigned short wShowString, wStringSize, wShowStringTopLeftX, wShowStringTopLeftY; char sString[44]; } NET_DVR_SHOWSTRINGINFO;
typedef struct { unsigned int dwSize; NET_DVR_SHOWSTRINGINFO struStringInfo[MAX_STRINGNUM_V30]; } NET_DVR_SHOWSTRING_V30;
typedef struct { unsigned int dwSize; char *lpRequestUrl; unsigned int dwRequestUrlLen; void *lpInBuffer; unsigned int dwInBufferSize, dwRecvTimeOut; } NET_DVR_XML_CONFIG_INPUT;
typedef struct { unsigned int dwSize; char *lpOutBuffer; unsigned int dwOutBufferSize, dwReturnedXMLSize; char *lpStatusBuffer; unsigned int dwStatusSize; } NET_DVR_XML_CONFIG_OUTPUT;

static NET_DVR_SHOWSTRING_V30 osd[CHANNELS];
static unsigned int lastError;

static int fail(unsigned int e) { lastError = e; return 0; }

unsigned int NET_DVR_GetLastError(void) { return lastError; }

int NET_DVR_GetDVRConfig(int user, unsigned int cmd, int channel, void *out, unsigned int size, unsigned int *returned)
{
    if (cmd != NET_DVR_GET_SHOWSTRING_V30) return fail(NET_DVR_NOSUPPORT);
    if (getenv("HCNETSDK_GET_FAIL")) return fail(NET_DVR_NETWORK_FAIL_CONNECT);
    if (channel < 0 || channel >= CHANNELS || !out || size < sizeof(NET_DVR_SHOWSTRING_V30)) return fail(NET_DVR_PARAMETER_ERROR);
    osd[channel].dwSize = sizeof(NET_DVR_SHOWSTRING_V30);
    memcpy(out, &osd[channel], sizeof osd[channel]);
    if (returned) *returned = sizeof osd[channel];
    lastError = 0; return 1;
}

int NET_DVR_SetDVRConfig(int user, unsigned int cmd, int channel, void *in, unsigned int size)
{
    if (cmd != NET_DVR_SET_SHOWSTRING_V30) return fail(NET_DVR_NOSUPPORT);
    if (channel < 0 || channel >= CHANNELS || !in || size < sizeof(NET_DVR_SHOWSTRING_V30)) return fail(NET_DVR_PARAMETER_ERROR);
    memcpy(&osd[channel], in, sizeof osd[channel]);
    const char *f = getenv("HCNETSDK_OSD_LOG");
    FILE *fp = fopen(f && *f ? f : "hcnetsdk_osd.txt", "a");
    for (int i = 0; fp && i < MAX_STRINGNUM_V30; i++) {
        NET_DVR_SHOWSTRINGINFO *s = &osd[channel].struStringInfo[i];
        if (s->wShowString && s->sString[0])
            fprintf(fp, "hik %d %d %u %u %.44s\n", channel, i, s->wShowStringTopLeftX, s->wShowStringTopLeftY, s->sString);
    }
    if (fp) fclose(fp);
    lastError = 0; return 1;
}

int NET_DVR_STDXMLConfig(int user, NET_DVR_XML_CONFIG_INPUT *in, NET_DVR_XML_CONFIG_OUTPUT *out)
{
    if (!in || !out || !in->lpRequestUrl || !out->lpOutBuffer) return fail(NET_DVR_PARAMETER_ERROR);
    if (!strstr(in->lpRequestUrl, "/overlays/capabilities")) return fail(NET_DVR_NOSUPPORT);
    const char *max = getenv("HCNETSDK_TEXT_MAX");
    int n = snprintf(out->lpOutBuffer, out->dwOutBufferSize,
        "<?xml version=\"1.0\" encoding=\"UTF-8\"?><VideoOverlay version=\"2.0\" xmlns=\"http://www.hikvision.com/ver20/XMLSchema\">"
        "<TextOverlayList size=\"%d\"/><TextOverlaySize min=\"0\" max=\"%s\"/></VideoOverlay>", MAX_STRINGNUM_V30, max && *max ? max : "44");
    out->dwReturnedXMLSize = n;
    lastError = 0; return 1;
}
