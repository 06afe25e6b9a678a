/* Stand-in for the window functions of Windows' user32 that the game scripts import: no window of
   any name exists on this machine, so FindWindow finds none and ShowWindow does nothing. */
#include <stdint.h>

intptr_t FindWindow(const char *lpClassName, const char *lpWindowName) { return 0; }

int ShowWindow(intptr_t hwnd, int nCmdShow) { return 0; }
