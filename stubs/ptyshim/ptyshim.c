/* Test aid, not part of any program: an LD_PRELOAD shim for the serial-port tests only.
 * Mono's SerialPort.Open sets the modem lines (TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC); a
 * pseudo-terminal has none and refuses them with ENOTTY, so the port cannot open. This shim
 * lets those four ioctls succeed on a pty, so that the real SerialPort can talk to a device
 * stand-in on the pty's other end. Every other ioctl goes to the C library untouched. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int rc;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    rc = real(fd, request, arg);
    if (rc == -1 && errno == ENOTTY && isatty(fd) &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR;
        errno = 0;
        return 0;
    }
    return rc;
}
