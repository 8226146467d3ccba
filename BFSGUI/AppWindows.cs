/*
 * Brings a WPF window to the top of the Z-order through Win32 calls. For the length of one
 * SetWindowPos call, the thread that owns the foreground window has its input attached to the
 * thread that owns the target window, and the two are detached right after.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Interop;


namespace BFSGUI
{
    /// <summary>
    /// Helper methonds for showing windows on top.
    /// </summary>
    public static class AppWindows
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, IntPtr ProcessId);

        [DllImport("user32.dll")]
        private static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool fAttach);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
        private const UInt32 SWP_NOSIZE = 0x0001;
        private const UInt32 SWP_NOMOVE = 0x0002;
        private const UInt32 SWP_SHOWWINDOW = 0x0040;
        private const int SWP_NOACTIVATE = 0x0010;

        /// <summary>
        /// Makes the specified window display on top of all the others.
        /// </summary>
        /// <param name="w"> the window that must be displayed on top. </param>
        public static void ShowOnTop(this Window w)
        {
            WindowInteropHelper windowToShow = new WindowInteropHelper(w);

            uint windowThread = GetWindowThreadProcessId(windowToShow.Handle, IntPtr.Zero);
            IntPtr foreWindow = GetForegroundWindow();
            uint foreThread = GetWindowThreadProcessId(foreWindow, IntPtr.Zero);

            // Sharing input state with the thread that owns the current foreground window lets the
            // Z-order change take effect while another thread holds the foreground.
            AttachThreadInput(foreThread, windowThread, true);
            // An insert-after handle of 0 is HWND_TOP, and the flags keep the current position and
            // size, show the window and leave activation unchanged.
            SetWindowPos(windowToShow.Handle, new IntPtr(0), 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_SHOWWINDOW | SWP_NOACTIVATE);
            // Detaching right away returns both threads to separate input processing.
            AttachThreadInput(foreThread, windowThread, false);
            
        }
    }
}
