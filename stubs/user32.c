/*
 * Stand-in for the two functions of Windows' user32.dll that ShowMsg calls, for machines
 * without Windows. It is built as libuser32.dll.so beside the program (user32.targets), where
 * Mono finds it for [DllImport("user32.dll")]. Windows are X windows of Mono's WinForms.
 */
#include <stdint.h>
#include <string.h>
#include <X11/Xlib.h>

/* Depth-first search below w for a window whose WM_NAME equals name. */
static Window find_named(Display *d, Window w, const char *name)
{
    char *wname = NULL;
    Window root, parent, *children = NULL, found = 0;
    unsigned int n, i;

    if (XFetchName(d, w, &wname) && wname) {
        int same = strcmp(wname, name) == 0;
        XFree(wname);
        if (same)
            return w;
    }
    if (!XQueryTree(d, w, &root, &parent, &children, &n))
        return 0;
    for (i = 0; i < n && !found; i++)
        found = find_named(d, children[i], name);
    if (children)
        XFree(children);
    return found;
}

/* The window whose name is windowName; 0 when there is none. The class name is not used. */
intptr_t FindWindow(const char *className, const char *windowName)
{
    Display *d;
    Window w;

    (void)className;
    if (!windowName || !(d = XOpenDisplay(NULL)))
        return 0;
    w = find_named(d, DefaultRootWindow(d), windowName);
    XCloseDisplay(d);
    return (intptr_t)w;
}

/* Asks the window to close as a window manager does, with WM_DELETE_WINDOW. */
int EndDialog(intptr_t hwnd, intptr_t *result)
{
    Display *d;
    XEvent ev;

    if (result)
        *result = 0;
    if (!hwnd || !(d = XOpenDisplay(NULL)))
        return 0;
    memset(&ev, 0, sizeof ev);
    ev.xclient.type = ClientMessage;
    ev.xclient.window = (Window)hwnd;
    ev.xclient.message_type = XInternAtom(d, "WM_PROTOCOLS", False);
    ev.xclient.format = 32;
    ev.xclient.data.l[0] = (long)XInternAtom(d, "WM_DELETE_WINDOW", False);
    ev.xclient.data.l[1] = CurrentTime;
    XSendEvent(d, (Window)hwnd, False, NoEventMask, &ev);
    XCloseDisplay(d);
    return 1;
}
