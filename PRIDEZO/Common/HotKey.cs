using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PRIDEZO.Common
{
    /// <summary>
    /// Global hotkeys through user32. Where user32 does not exist (Linux), the calls throw.
    /// </summary>
    public class HotKey
    {
        [Flags]
        public enum KeyModifiers
        {
            None = 0,
            Alt = 1,
            Ctrl = 2,
            Shift = 4,
            Windows = 8
        }

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool RegisterHotKey(IntPtr hWnd, int id, KeyModifiers fsModifiers, Keys vk);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnregisterHotKey(IntPtr hWnd, int id);
    }
}
