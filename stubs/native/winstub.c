/*
 * Stand-in for the Windows calls of the stage editor's test play, loaded by Mono through the
 * <dllmap> entries in WindowsApplication1's App.config: FindWindow and SetForegroundWindow
 * (user32) and DropMessage (filedd). This machine has no Windows windows, so no running game
 * window is ever found: FindWindow answers 0 and the editor starts the game itself.
 */
int FindWindow(const char *lpClassName, const char *lpWindowName)
{
    return 0;
}

int SetForegroundWindow(int hWnd)
{
    return hWnd != 0;
}

int DropMessage(int hWnd, const char *filename)
{
    return 0;
}
