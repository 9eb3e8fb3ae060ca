/*
 * Sends simulated keyboard input through user32 P/Invoke calls. Keys posts a WM_KEYDOWN/WM_KEYUP
 * pair for every character of a string to the current process's main window. PostEscToRevit brings
 * the Revit main window to the front and injects two Escape press-release pairs through
 * keybd_event. The mouse flag fields mirror Win32 constants; the shown code itself uses only
 * keybd_event, PostMessage, SetForegroundWindow and MapVirtualKey.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    public class Press
    {
        public enum KEYBOARD_MSG : uint
        {
            WM_KEYDOWN = 256u,
            WM_KEYUP = 257u
        }

        public enum MVK_MAP_TYPE : uint
        {
            VKEY_TO_SCANCODE,
            SCANCODE_TO_VKEY,
            VKEY_TO_CHAR,
            SCANCODE_TO_LR_VKEY
        }

        public enum WH_KEYBOARD_LPARAM : uint
        {
            KEYDOWN = 1u,
            KEYUP = 3221225473u
        }

        public static int MOUSEEVENTF_ABSOLUTE = 32768;

        public static int MOUSEEVENTF_LEFTDOWN = 2;

        public static int MOUSEEVENTF_LEFTUP = 4;

        public static int MOUSEEVENTF_MIDDLEDOWN = 32;

        public static int MOUSEEVENTF_MIDDLEUP = 64;

        public static int MOUSEEVENTF_MOVE = 1;

        public static int MOUSEEVENTF_RIGHTDOWN = 8;

        public static int MOUSEEVENTF_RIGHTUP = 16;

        [DllImport("USER32.DLL", CharSet = CharSet.Ansi, EntryPoint = "keybd_event", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

        [DllImport("USER32.DLL", CharSet = CharSet.Ansi, EntryPoint = "mouse_event", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int mouse_event(int dwFlags, int dx, int dy, int cButtons, int dwExtraInfo);

        [DllImport("USER32.DLL", CharSet = CharSet.Ansi, EntryPoint = "PostMessage", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);

        [DllImport("USER32.DLL", CharSet = CharSet.Ansi, EntryPoint = "SetForegroundWindow", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("USER32.DLL", CharSet = CharSet.Ansi, EntryPoint = "MapVirtualKey", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        private static extern uint MapVirtualKey(uint uCode, uint uMapType);

        /// <summary>
        /// An empty string posts nothing. PostMessage only queues each message and returns at once,
        /// so the keystrokes are handled later by the window's message loop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Keys(string command)
        {
            IntPtr mainWindowHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            for (int i = 0; i < command.Length; i++)
            {
                char keyChar = command[i];
                PostKeyMessage(mainWindowHandle, keyChar);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PostEscToRevit()
        {
            RevitOwnerWindowHandler revitOwnerWindowHandler = new RevitOwnerWindowHandler();
            SetForegroundWindow(revitOwnerWindowHandler.Handle);
            // Flag 0 presses the key and flag 2, KEYEVENTF_KEYUP, releases it; the press-release
            // pair is sent twice.
            keybd_event(27, 0, 0, 0);
            keybd_event(27, 0, 2, 0);
            keybd_event(27, 0, 0, 0);
            keybd_event(27, 0, 2, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void PostKeyMessage(IntPtr winHandle, char keyChar)
        {
            // Map type 0 is VKEY_TO_SCANCODE in the enum above, so the character code is treated
            // as a virtual key and the result is its scan code.
            uint virtualKeyCode = MapVirtualKey(keyChar, 0u);
            // The scan code is shifted into bits 16 to 23 above a repeat count of 1. The key-up
            // value ORs in the WH_KEYBOARD_LPARAM.KEYUP constant, which sets the previous-state
            // and transition bits 30 and 31.
            uint lParam = 1u | (virtualKeyCode << 16);
            uint lParam2 = 3221225473u | (virtualKeyCode << 16);
            PostMessage(winHandle, 256u, keyChar, lParam);
            PostMessage(winHandle, 257u, keyChar, lParam2);
        }
    }
}
