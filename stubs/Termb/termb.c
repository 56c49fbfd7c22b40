/* Stand-in for the ID-card reader library Termb.dll (CVR_* calls): a reader on one port holding the card a user gives it.
   The card is a UTF-8 text file of key=value lines, named by $TERMB_CARD (default ./termb_card.txt):
     name, sex, nation, birthday, address, idcode, department, startdate, enddate  (text, handed out as GB2312)
     photo, front, back  (paths of jpg files: the photo as base64, front/back copied to $TMPDIR/chinaidcard on authenticate)
   No file means no card on the reader. The reader answers on port $TERMB_PORT (default 1001, the first USB port).
   Build: cc -shared -fPIC -o libTermb.so termb.c */
#include <iconv.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

static int opened, loaded;
static char card[16][2][1024];
static int nfields;

static const char *field(const char *key)
{
    for (int i = 0; i < nfields; i++) if (!strcmp(card[i][0], key)) return card[i][1];
    return NULL;
}

static int load_card(void)
{
    const char *path = getenv("TERMB_CARD");
    FILE *f = fopen(path && *path ? path : "termb_card.txt", "r");
    char line[1200];
    nfields = 0;
    if (!f) return 0;
    while (nfields < 16 && fgets(line, sizeof line, f)) {
        char *eq = strchr(line, '=');
        if (!eq) continue;
        *eq = 0;
        line[strcspn(line, "\r")] = 0;
        eq[1 + strcspn(eq + 1, "\r\n")] = 0;
        snprintf(card[nfields][0], 1024, "%s", line);
        snprintf(card[nfields][1], 1024, "%s", eq + 1);
        nfields++;
    }
    fclose(f);
    return 1;
}

static long read_file(const char *path, unsigned char **data)
{
    FILE *f = path ? fopen(path, "rb") : NULL;
    long n;
    if (!f) return -1;
    fseek(f, 0, SEEK_END); n = ftell(f); fseek(f, 0, SEEK_SET);
    *data = malloc(n + 1);
    n = (long)fread(*data, 1, n, f);
    fclose(f);
    return n;
}

static void copy_to_temp(const char *key, const char *name)
{
    unsigned char *data;
    long n = read_file(field(key), &data);
    const char *tmp = getenv("TMPDIR");
    char dir[1024], out[1100];
    FILE *f;
    if (n < 0) return;
    snprintf(dir, sizeof dir, "%s/chinaidcard", tmp && *tmp ? tmp : "/tmp");
    mkdir(dir, 0755);
    snprintf(out, sizeof out, "%s/%s", dir, name);
    if ((f = fopen(out, "wb"))) { fwrite(data, 1, n, f); fclose(f); }
    free(data);
}

int CVR_InitComm(int port)
{
    const char *p = getenv("TERMB_PORT");
    if (port != (p && *p ? atoi(p) : 1001)) return 2;
    opened = 1;
    return 1;
}

int CVR_CloseComm(void) { opened = loaded = 0; return 1; }

int CVR_GetStatus(void) { return opened ? 1 : 4; }

int CVR_Authenticate(void)
{
    if (!opened) return 4;
    loaded = load_card();
    if (!loaded) return 2;
    copy_to_temp("front", "front.jpg");
    copy_to_temp("back", "back.jpg");
    return 1;
}

int CVR_AuthenticateForNoJudge(void) { return CVR_Authenticate(); }

int CVR_Read_Content(int active) { return !opened ? 4 : loaded ? 1 : 0; }

static int get_text(const char *key, char *buf, int *len)
{
    const char *v = field(key);
    char *in, *out = buf;
    size_t inleft, outleft = *len > 0 ? (size_t)*len : 0;
    iconv_t cd;
    if (!loaded || !v) return 0;
    in = (char *)v; inleft = strlen(v);
    cd = iconv_open("GB2312", "UTF-8");
    if (cd == (iconv_t)-1) return 0;
    iconv(cd, &in, &inleft, &out, &outleft);
    iconv_close(cd);
    *len = (int)(out - buf);
    return 1;
}

int GetPeopleName(char *b, int *l) { return get_text("name", b, l); }
int GetPeopleSex(char *b, int *l) { return get_text("sex", b, l); }
int GetPeopleNation(char *b, int *l) { return get_text("nation", b, l); }
int GetPeopleBirthday(char *b, int *l) { return get_text("birthday", b, l); }
int GetPeopleAddress(char *b, int *l) { return get_text("address", b, l); }
int GetPeopleIDCode(char *b, int *l) { return get_text("idcode", b, l); }
int GetDepartment(char *b, int *l) { return get_text("department", b, l); }
int GetStartDate(char *b, int *l) { return get_text("startdate", b, l); }
int GetEndDate(char *b, int *l) { return get_text("enddate", b, l); }

int Getbase64JpgData(char *buf, int *len)
{
    static const char t[] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
    unsigned char *d;
    long n = loaded ? read_file(field("photo"), &d) : -1, i;
    int o = 0;
    if (n <= 0 || (n + 2) / 3 * 4 > *len) return 0;
    for (i = 0; i < n; i += 3) {
        unsigned v = d[i] << 16 | (i + 1 < n ? d[i + 1] << 8 : 0) | (i + 2 < n ? d[i + 2] : 0);
        buf[o++] = t[v >> 18 & 63];
        buf[o++] = t[v >> 12 & 63];
        buf[o++] = i + 1 < n ? t[v >> 6 & 63] : '=';
        buf[o++] = i + 2 < n ? t[v & 63] : '=';
    }
    free(d);
    *len = o;
    return 1;
}
