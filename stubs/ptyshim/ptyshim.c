/* Stand-in for a serial port's modem lines: an LD_PRELOAD shim so that Mono's SerialPort opens a socat pseudo-terminal.
   A pty has no modem lines: TIOCMGET/SET/BIS/BIC fail with ENOTTY, and Mono's SerialPort.Open then throws.
   Here those four calls succeed (lines read as all low); every other ioctl goes to the C library unchanged.
   Build: cc -shared -fPIC -o ptyshim.so ptyshim.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real) real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int r = real(fd, request, arg);
    if (r == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg) *(int *)arg = 0;
        return 0;
    }
    return r;
}
