/*
 * Declares the user32 and kernel32 functions, structures and constants that the add-in's native
 * window code calls through P/Invoke. NativeWindowController uses GetClassName, GetWindowRect,
 * ScreenToClient and ShowWindow. The WH_GETMESSAGE declarations form one path: SetWindowsHookEx
 * installs a GetMsgProc, and the same MSG structure is passed by reference through the hook
 * procedure and on to CallNextHookEx. The structures use sequential layout so that the marshaler
 * lays their fields out in the order Windows expects.
 */
using System;
using System.Runtime.InteropServices;

namespace LannoTro.Windows.Forms
{
    /// <summary>
    /// The user32 and kernel32 calls, structures and values that the add-in's native window code
    /// uses. The values are those of the Windows headers.
    /// </summary>
    internal static class Win32API
    {
        #region Delegates
        /// <summary>
        /// The WH_GETMESSAGE hook procedure.
        /// </summary>
        internal delegate IntPtr GetMsgProc(int code, GetMsgProcRemoveOption removeOption, ref MSG m);

        /// <summary>
        /// The EnumChildWindows callback; returning false stops the enumeration.
        /// </summary>
        internal delegate bool EnumWindowsProc(IntPtr hwnd, IntPtr lParam);
        #endregion

        #region Structures
        /// <summary>
        /// ScreenToClient takes this point by reference and converts it in place, so the x and y
        /// set before the call come back in client coordinates.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct POINT
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// Holds edges, not a size: Rectangle.FromLTRB turns left 10 and right 110 into a width of
        /// 100.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>
        /// The hook receives this structure by reference, so a WH_GETMESSAGE procedure can change
        /// the message before the thread gets it. Any change must also be passed on through
        /// CallNextHookEx's ref argument.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct MSG
        {
            public IntPtr hwnd;
            public int msg;
            public IntPtr wParam;
            public IntPtr lParam;
            public int time;
            public POINT pt;
        }
        #endregion

        #region Enums
        /// <summary>
        /// WM_* message ids.
        /// </summary>
        internal enum WindowMessage
        {
            DESTROY = 0x0002,
            SIZE = 0x0005,
            ACTIVATE = 0x0006,
            SETFOCUS = 0x0007,
            PAINT = 0x000F,
            SETCURSOR = 0x0020,
            MOUSEACTIVATE = 0x0021,
            NEXTDLGCTL = 0x0028,
            NCACTIVATE = 0x0086,
            NCMOUSEMOVE = 0x00A0,
            NCLBUTTONDOWN = 0x00A1,
            NCLBUTTONUP = 0x00A2,
            NCLBUTTONDBLCLK = 0x00A3,
            NCRBUTTONDOWN = 0x00A4,
            NCRBUTTONUP = 0x00A5,
            NCRBUTTONDBLCLK = 0x00A6,
            NCMBUTTONDOWN = 0x00A7,
            NCMBUTTONUP = 0x00A8,
            NCXBUTTONDOWN = 0x00AB,
            NCXBUTTONUP = 0x00AC,
            NCXBUTTONDBLCLK = 0x00AD,
            KEYDOWN = 0x0100,
            KEYUP = 0x0101,
            SYSKEYDOWN = 0x0104,
            SYSKEYUP = 0x0105,
            UPDATEUISTATE = 0x0128,
            MOUSEMOVE = 0x0200,
            LBUTTONDOWN = 0x0201,
            LBUTTONUP = 0x0202,
            LBUTTONDBLCLK = 0x0203,
            RBUTTONDOWN = 0x0204,
            RBUTTONUP = 0x0205,
            RBUTTONDBLCLK = 0x0206,
            MBUTTONDOWN = 0x0207,
            MBUTTONUP = 0x0208,
            MBUTTONDBLCLK = 0x0209,
            MOUSEWHEEL = 0x020A,
            XBUTTONDOWN = 0x020B,
            XBUTTONUP = 0x020C,
            XBUTTONDBLCLK = 0x020D,
            CAPTURECHANGED = 0x0215,
            NCMOUSEHOVER = 0x02A0,
            MOUSEHOVER = 0x02A1,
            NCMOUSELEAVE = 0x02A2,
            MOUSELEAVE = 0x02A3
        }

        /// <summary>
        /// WS_* window styles.
        /// </summary>
        [Flags]
        internal enum WindowStyles : uint
        {
            /// <summary>
            /// These styles are combined and written with SetWindowLong at the STYLE offset.
            /// Because that call takes an int, the uint combination must be cast: CHILD | VISIBLE |
            /// CLIPSIBLINGS is 0x54000000.
            /// </summary>
            CLIPCHILDREN = 0x02000000,
            CLIPSIBLINGS = 0x04000000,
            VISIBLE = 0x10000000,
            CHILD = 0x40000000
        }

        /// <summary>
        /// GWL_* offsets of GetWindowLong and SetWindowLong.
        /// </summary>
        internal enum WindowValueOffsets
        {
            STYLE = -16
        }

        /// <summary>
        /// WH_* hook types of SetWindowsHookEx.
        /// </summary>
        internal enum WindowHookType
        {
            GETMESSAGE = 3
        }

        /// <summary>
        /// The wParam of a WH_GETMESSAGE hook: PM_NOREMOVE or PM_REMOVE.
        /// </summary>
        [Flags]
        internal enum GetMsgProcRemoveOption
        {
            NOREMOVE = 0x0000,
            REMOVE = 0x0001
        }

        /// <summary>
        /// VK_* virtual key codes.
        /// </summary>
        internal enum VirtualKeys
        {
            /// <summary>
            /// GetKeyState returns a short whose high bit is set while the key is down. So
            /// GetKeyState((int)VK_CONTROL) &lt; 0 means Control was held as of the last message
            /// read from the thread's queue.
            /// </summary>
            VK_CONTROL = 0x11
        }

        /// <summary>
        /// SW_* commands of ShowWindow.
        /// </summary>
        internal enum ShowWindowCommand
        {
            HIDE = 0
        }
        #endregion

        #region user32
        [DllImport("user32.dll", SetLastError = true)]
        internal static extern IntPtr SetWindowsHookEx(WindowHookType idHook, Delegate lpfn, IntPtr hMod, IntPtr dwThreadId);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern bool UnhookWindowsHookEx(IntPtr hhk);

        /// <summary>
        /// A hook procedure must return this call's result for any negative code, and otherwise
        /// unless it means to end the chain for the message.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, GetMsgProcRemoveOption wParam, ref MSG lParam);

        [DllImport("user32.dll")]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Enumerates every descendant, including children of child windows. The callback runs
        /// during the call, so the delegate only has to live until the call returns.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll")]
        internal static extern bool IsWindow(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        /// <summary>
        /// Returns the previous value at the offset, or 0 on failure.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        internal static extern int SetWindowLong(IntPtr hWnd, WindowValueOffsets nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        internal static extern short GetKeyState(int nVirtKey);

        [DllImport("user32.dll")]
        internal static extern bool TranslateMessage(ref MSG lpMsg);

        [DllImport("user32.dll")]
        internal static extern IntPtr DispatchMessage(ref MSG lpMsg);

        /// <summary>
        /// Returns the number of characters copied, without the terminating null, and 0 on failure.
        /// ClassName uses that count to cut the buffer.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern int GetClassName(IntPtr hWnd, System.Text.StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll")]
        internal static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        internal static extern bool ScreenToClient(IntPtr hWnd, ref POINT lpPoint);

        [DllImport("user32.dll")]
        internal static extern bool ShowWindow(IntPtr hWnd, ShowWindowCommand nCmdShow);
        #endregion

        #region kernel32
        [DllImport("kernel32.dll")]
        internal static extern IntPtr GetCurrentThreadId();
        #endregion
    }
}
