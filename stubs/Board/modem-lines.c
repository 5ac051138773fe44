/* Stand-in for a serial port's modem lines (DTR, RTS, ...), which a pseudo-terminal has not: the
 * board stand-in's port is a pty, where SerialPort's DtrEnable fails with "Inappropriate ioctl for
 * device". Preloaded into the app (LD_PRELOAD), it lets TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC
 * succeed where the device refuses them, keeping the lines that were set for each descriptor. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines[4096];

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, ...);
	va_list args;
	va_start(args, request);
	void *argument = va_arg(args, void *);
	va_end(args);
	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
	int result = real_ioctl(fd, request, argument);
	int modem_request = request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC;
	if (result == 0 || errno != ENOTTY || !modem_request || fd < 0 || fd >= 4096)
		return result;
	int *bits = argument;
	if (request == TIOCMGET)
		*bits = lines[fd];
	else if (request == TIOCMSET)
		lines[fd] = *bits;
	else if (request == TIOCMBIS)
		lines[fd] |= *bits;
	else
		lines[fd] &= ~*bits;
	return 0;
}
