/*
 * Simulates Windows keyboard input through user32 calls. Keys posts a key-down and key-up message
 * pair for each character directly to the current process's main window. PostEscToRevit instead
 * brings Revit's application window to the foreground and injects key events through keybd_event.
 * keybd_event goes to whichever window has focus, which is why the foreground switch comes first.
 * PostMessage only queues messages, so Keys returns before the window has handled them.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.Utils
{
    public class Press
    {
        public enum KEYBOARD_MSG : uint {
            WM_KEYDOWN = 256,
            WM_KEYUP = 257
        }

        /// <summary>
        /// Map types accepted by MapVirtualKey; PostKeyMessage passes 0, which is VKEY_TO_SCANCODE.
        /// </summary>
        public enum MVK_MAP_TYPE : uint
        {
            VKEY_TO_SCANCODE,
            SCANCODE_TO_VKEY,
            VKEY_TO_CHAR,
            SCANCODE_TO_LR_VKEY
        }

        /// <summary>
        /// Base lParam values for key messages: the low bits carry a repeat count of 1, and KEYUP
        /// also sets the high flag bits that mark a release.
        /// </summary>
        public enum WH_KEYBOARD_LPARAM : uint {
            KEYDOWN = 1,
            KEYUP = 3221225473
        }

        /// <summary>
        /// Flag values for mouse_event, assigned once in the static constructor.
        /// </summary>
        public static int MOUSEEVENTF_ABSOLUTE;

        public static int MOUSEEVENTF_LEFTDOWN;

        public static int MOUSEEVENTF_LEFTUP;

        public static int MOUSEEVENTF_MIDDLEDOWN;

        public static int MOUSEEVENTF_MIDDLEUP;

        public static int MOUSEEVENTF_MOVE;

        public static int MOUSEEVENTF_RIGHTDOWN;

        public static int MOUSEEVENTF_RIGHTUP;

        static Press()
        {
            MOUSEEVENTF_ABSOLUTE = 32768;
            MOUSEEVENTF_LEFTDOWN = 2;
            MOUSEEVENTF_LEFTUP = 4;
            MOUSEEVENTF_MIDDLEDOWN = 32;
            MOUSEEVENTF_MIDDLEUP = 64;
            MOUSEEVENTF_MOVE = 1;
            MOUSEEVENTF_RIGHTDOWN = 8;
            MOUSEEVENTF_RIGHTUP = 16;
        }

        [DllImport("USER32.DLL", EntryPoint = "keybd_event")]
        public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

        [DllImport("USER32.DLL", EntryPoint = "mouse_event")]
        public static extern int mouse_event(int dwFlags, int dx, int dy, int cButtons, int dwExtraInfo);

        /// <summary>
        /// Each character of command is sent in order as a down/up pair; an empty string posts
        /// nothing.
        /// </summary>
        public static void Keys(string command)
        {
            IntPtr mainWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            for (int i = 0; i < command.Length; i++)
            {
                char ch = command[i];
                Press.PostKeyMessage(mainWindowHandle, ch);
            }
        }

        [DllImport("USER32.DLL", EntryPoint = "MapVirtualKey")]
        private static extern uint MapVirtualKey(uint uCode, uint uMapType);

        [DllImport("USER32.DLL", EntryPoint = "PostMessage")]
        public static extern bool PostMessage(IntPtr hWnd, uint msg, uint wParam, uint lParam);

        /// <summary>
        /// Each keybd_event pair sends a press with flag 0 and a release with flag 2, the key-up
        /// flag, and the pair is sent twice.
        /// </summary>
        public static void PostEscToRevit()
        {
            RevitOwnerWindowHandler revitOwnerWindowHandler = new RevitOwnerWindowHandler();
            Press.SetForegroundWindow(revitOwnerWindowHandler.Handle);
            Press.keybd_event(27, 0, 0, 0);
            Press.keybd_event(27, 0, 2, 0);
            Press.keybd_event(27, 0, 0, 0);
            Press.keybd_event(27, 0, 2, 0);
        }

        /// <summary>
        /// The scan code from MapVirtualKey is shifted into bits 16 and up of lParam, and the
        /// character itself is passed as wParam for both messages.
        /// </summary>
        private static void PostKeyMessage(IntPtr winHandle, char keyChar)
        {
            uint uCode = Press.MapVirtualKey(keyChar, 0);
            uint downParam = 1u | uCode << 16;
            uint upParam = 3221225473u | uCode << 16;
            Press.PostMessage(winHandle, 256, keyChar, downParam);
            Press.PostMessage(winHandle, 257, keyChar, upParam);
        }

        [DllImport("USER32.DLL", EntryPoint = "SetForegroundWindow")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
