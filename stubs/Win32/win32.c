/*
 * Stand-in for the Windows window manager (user32, uxtheme, kernel32 and gdi32) under Mono,
 * which has none: only the entries that PInvoke.PInvoker names, and MoveWindow for the host's
 * part. Windows are kept in a small table: handle, parent, rect and window procedure.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>

#define GWL_WNDPROC (-4)
#define WM_SIZE 0x05
#define SIZE_RESTORED 0

typedef intptr_t (*WNDPROC)(intptr_t hwnd, unsigned msg, intptr_t wparam, intptr_t lparam);
typedef struct { int left, top, right, bottom; } RECT;
typedef struct { intptr_t hwnd, parent; RECT rect; intptr_t proc; } WINDOW;

static WINDOW windows[64];
static int window_count;
/* window procedures, named by small tokens: a token is its index + 1 */
static WNDPROC procs[64];
static int proc_count;

static intptr_t default_proc(intptr_t hwnd, unsigned msg, intptr_t wparam, intptr_t lparam)
{
    return 0;
}

static intptr_t proc_token(WNDPROC proc)
{
    for (int i = 0; i < proc_count; i++)
        if (procs[i] == proc)
            return i + 1;
    if (proc_count == 64)
        return 0;
    procs[proc_count] = proc;
    return ++proc_count;
}

/* the window with that handle, made on first use; NULL when the table is full */
static WINDOW *find(intptr_t hwnd, int create)
{
    for (int i = 0; i < window_count; i++)
        if (windows[i].hwnd == hwnd)
            return &windows[i];
    if (!create || window_count == 64)
        return NULL;
    WINDOW *w = &windows[window_count++];
    w->hwnd = hwnd;
    w->proc = proc_token(default_proc);
    return w;
}

intptr_t CallWindowProc(intptr_t prev, intptr_t hwnd, unsigned msg, intptr_t wparam, intptr_t lparam)
{
    if (prev < 1 || prev > proc_count)
        return 0;
    return procs[prev - 1](hwnd, msg, wparam, lparam);
}

intptr_t SetParent(intptr_t child, int parent)
{
    WINDOW *w = find(child, 1);
    intptr_t old = w->parent;
    w->parent = parent;
    return old;
}

intptr_t GetParent(intptr_t hwnd)
{
    WINDOW *w = find(hwnd, 0);
    return w ? w->parent : 0;
}

int GetWindowRect(intptr_t hwnd, RECT *rect)
{
    WINDOW *w = find(hwnd, 0);
    if (!w)
        return 0;
    *rect = w->rect;
    return 1;
}

/* GWL_WNDPROC installs proc and returns a token for the previous procedure */
intptr_t SetWindowLong(intptr_t hwnd, int index, WNDPROC proc)
{
    WINDOW *w = find(hwnd, 1);
    if (index != GWL_WNDPROC)
        return 0;
    intptr_t old = w->proc;
    w->proc = proc_token(proc);
    return old;
}

/* the 64-bit name of the same call */
intptr_t SetWindowLongPtr(intptr_t hwnd, int index, WNDPROC proc)
{
    return SetWindowLong(hwnd, index, proc);
}

intptr_t SendMessage(intptr_t hwnd, int msg, int wparam, int lparam)
{
    WINDOW *w = find(hwnd, 0);
    return w ? CallWindowProc(w->proc, hwnd, msg, wparam, lparam) : 0;
}

int MoveWindow(intptr_t hwnd, int x, int y, int width, int height, int repaint)
{
    WINDOW *w = find(hwnd, 1);
    RECT r = { x, y, x + width, y + height };
    w->rect = r;
    SendMessage(hwnd, WM_SIZE, SIZE_RESTORED, (width & 0xFFFF) | (height << 16));
    return 1;
}

int SetWindowTheme(intptr_t hwnd, const void *app, const void *idlist)
{
    return 0;
}

void SetLastErrorEx(int code, int type)
{
    errno = code;
}

void OutputDebugString(const char *text)
{
    fprintf(stderr, "%s\n", text);
}

/* the host module's resources are not here: no image is found */
intptr_t LoadImage(intptr_t instance, const char *name, unsigned type, int cx, int cy, unsigned load)
{
    return 0;
}

int DeleteObject(intptr_t object)
{
    return 1;
}

int DestroyIcon(intptr_t icon)
{
    return 1;
}
