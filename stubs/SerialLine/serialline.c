/* Serial line stand-in: an LD_PRELOAD library that lets Mono's SerialPort open one end of a
 * pseudo-terminal pair (made by socat) as if it were a COM port. A pty has no modem lines, so
 * the modem-line ioctls that SerialPort.Open issues for DTR and RTS (TIOCMGET, TIOCMSET,
 * TIOCMBIS, TIOCMBIC) fail there with ENOTTY. When they do on a terminal, this library answers
 * them from a per-descriptor record of the lines: DTR and RTS as last set, and CTS, DSR and
 * carrier on, as a null-modem cable to a device that is switched on would show them.
 * Every other call, and these calls on a real serial port, go to the C library unchanged.
 * Built as libSerialLine.so by 012_GaltebexSerialLibrary's project; the README says how to
 * start the program with it. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>
#include <unistd.h>

#define MAXFD 1024

static int lines[MAXFD];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int ret, *bits;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    ret = real_ioctl(fd, request, arg);
    if (ret == 0 || errno != ENOTTY || fd < 0 || fd >= MAXFD || !isatty(fd))
        return ret;
    bits = arg;
    switch (request) {
    case TIOCMGET:
        *bits = lines[fd] | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR;
        return 0;
    case TIOCMSET:
        lines[fd] = *bits & (TIOCM_DTR | TIOCM_RTS);
        return 0;
    case TIOCMBIS:
        lines[fd] |= *bits & (TIOCM_DTR | TIOCM_RTS);
        return 0;
    case TIOCMBIC:
        lines[fd] &= ~*bits;
        return 0;
    }
    errno = ENOTTY;
    return ret;
}
