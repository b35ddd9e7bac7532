/* Stand-in for the few user32 window functions that PribeNex calls through
 * [DllImport("user32.dll")] (cFormSizeManager: ShowWindow, SetActiveWindow, PostMessage, SendMessage;
 * frmEmbeddableForm: SendMessage with WM_SETREDRAW), which Linux lacks. Mono's Windows Forms draws through
 * X11 and has no Win32 window messages, so this plain stand-in only lets those calls return: it changes
 * no window. Built into libuser32.so beside the program, where Mono's DllImport finds it. */
#include <stdint.h>

/* Win32 ShowWindow returns whether the window was visible before; the program only logs a false. */
int ShowWindow(void *hwnd, int cmd) { (void)hwnd; (void)cmd; return 1; }

void *SetActiveWindow(void *hwnd) { return hwnd; }

int PostMessage(void *hwnd, int msg, uint16_t wparam, uint32_t lparam)
{ (void)hwnd; (void)msg; (void)wparam; (void)lparam; return 1; }

int SendMessage(void *hwnd, int msg, intptr_t wparam, intptr_t lparam)
{ (void)hwnd; (void)msg; (void)wparam; (void)lparam; return 0; }
