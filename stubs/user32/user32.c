/* Stand-in for the two user32.dll functions that src/FrmMain.cs imports, built to libuser32.so beside
   the exe, which Mono loads for "user32.dll". There are no native windows here: FindWindow finds none
   and SendMessage has nothing to deliver to. */
void *FindWindow(const char *className, const char *windowName) { return 0; }

void *SendMessage(void *hWnd, unsigned int msg, void *wParam, void *lParam) { return 0; }
