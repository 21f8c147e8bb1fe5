// Stand-in for LibVLCSharp.WPF.VideoView: the LibVLCSharp.WPF package is not served by the
// registry this project builds from, so this small replacement, written from MainWindow's calls,
// hosts a native child window in the WPF tree and hands its handle to the player, so that LibVLC
// draws the video there.
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using LibVLCSharp.Shared;

namespace LibVLCSharp.WPF
{
    public class VideoView : HwndHost
    {
        private const int WS_CHILD = 0x40000000;
        private const int WS_VISIBLE = 0x10000000;

        public MediaPlayer MediaPlayer { get; set; }

        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            IntPtr hwnd = CreateWindowEx(0, "static", "", WS_CHILD | WS_VISIBLE, 0, 0, 0, 0,
                hwndParent.Handle, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            if (MediaPlayer != null)
            {
                MediaPlayer.Hwnd = hwnd;
            }
            return new HandleRef(this, hwnd);
        }

        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            DestroyWindow(hwnd.Handle);
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateWindowEx(int exStyle, string className, string windowName, int style,
            int x, int y, int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);

        [DllImport("user32.dll")]
        private static extern bool DestroyWindow(IntPtr hwnd);
    }
}
