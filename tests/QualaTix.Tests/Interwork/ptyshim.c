/* Test aid, preloaded into the test host on Linux (see QualaTix.Tests.csproj).
 * Mono's SerialPort.Open sets DTR/RTS with TIOCMGET/TIOCMSET, which a pseudo-terminal refuses
 * (ENOTTY on kernels 5.13+; Mono 6.8 only lets EINVAL pass), so a pty from socat cannot be opened.
 * A pty has no modem lines, so a refused modem-line ioctl is reported as done; every other call
 * passes through unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real_ioctl(fd, request, arg);
    if (result == -1 && (errno == ENOTTY || errno == EINVAL) &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        return 0;
    }
    return result;
}
