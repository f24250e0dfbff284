using System;
using System.Drawing;
using System.Text;

namespace LannoTro.Windows.Forms
{
    /// <summary>
    /// Reads and drives a native window by its handle.
    /// </summary>
    internal class NativeWindowController
    {
        private IntPtr _handle;

        public NativeWindowController(IntPtr handle)
        {
            _handle = handle;
        }

        public IntPtr Handle
        {
            get { return _handle; }
        }

        /// <summary>
        /// The window's class name, e.g. "SysListView32".
        /// </summary>
        public string ClassName
        {
            get
            {
                StringBuilder className = new StringBuilder(256);
                int length = Win32API.GetClassName(_handle, className, className.Capacity);
                return className.ToString(0, length);
            }
        }

        /// <summary>
        /// The window's bounds in screen coordinates.
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                Win32API.RECT rect;
                Win32API.GetWindowRect(_handle, out rect);
                return Rectangle.FromLTRB(rect.left, rect.top, rect.right, rect.bottom);
            }
        }

        /// <summary>
        /// Converts a screen point into this window's client coordinates.
        /// </summary>
        public Point ScreenToClient(Point screenPoint)
        {
            Win32API.POINT point;
            point.x = screenPoint.X;
            point.y = screenPoint.Y;
            Win32API.ScreenToClient(_handle, ref point);
            return new Point(point.x, point.y);
        }

        public void Hide()
        {
            Win32API.ShowWindow(_handle, Win32API.ShowWindowCommand.HIDE);
        }
    }
}
