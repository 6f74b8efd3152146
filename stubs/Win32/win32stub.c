/* Stand-in for Windows' user32.dll and gdi32.dll, which Mono does not have. It holds only the
   three functions that CalsaVex calls. Each does nothing and returns success. */
#include <stdint.h>

intptr_t SendMessage(void *hWnd, int msg, intptr_t wParam, intptr_t lParam)
{
    return 0;
}

int ReleaseCapture(void)
{
    return 1;
}

int DeleteObject(void *hObject)
{
    return 1;
}
