/* Stand-in for the modem lines of a serial port, as an LD_PRELOAD shim (see README.md).
 * A pseudo-terminal has no modem lines: since Linux 5.13 the TIOCM* ioctls fail there with ENOTTY,
 * and Mono 6.8 lets only EINVAL pass, so SerialPort.Open fails on the stand-in controller's port.
 * Where TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC fail with ENOTTY this reports success (TIOCMGET: DTR
 * and RTS set); every other call is passed on unchanged. */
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
    int rc;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    rc = real_ioctl(fd, request, arg);
    if (rc == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS;
        errno = 0;
        return 0;
    }
    return rc;
}
