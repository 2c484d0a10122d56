/*
 * Stand-in per le linee modem di una porta seriale: libreria LD_PRELOAD, non parte del programma.
 * Uno pseudo-terminale non ha linee modem, quindi TIOCMGET, TIOCMSET, TIOCMBIS e TIOCMBIC vi
 * falliscono con ENOTTY e SerialPort di Mono non apre la porta. Qui, solo in quel caso, la chiamata
 * riesce (TIOCMGET risponde nessuna linea attiva). Una porta seriale vera non passa mai di qui.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int r;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    r = real_ioctl(fd, request, arg);
    if (r == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return r;
}
