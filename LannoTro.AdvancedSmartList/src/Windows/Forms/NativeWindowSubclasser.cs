using System;
using System.Windows.Forms;

namespace LannoTro.Windows.Forms
{
    /// <summary>
    /// Raised by <see cref="NativeWindowSubclasser"/> for each message of the subclassed window,
    /// before the window's own procedure. Setting messageHandled keeps the message from it.
    /// </summary>
    internal delegate void MessageEventHandler(NativeWindowSubclasser sender, ref Message message, ref bool messageHandled);

    /// <summary>
    /// Subclasses a native window that another part of the process owns (a host window) and
    /// raises its messages.
    /// </summary>
    internal class NativeWindowSubclasser : NativeWindow, IDisposable
    {
        private IntPtr _windowHandle;
        private MessageEventHandler _handler;
        private int _messageDepth = 0;
        private bool _releasePending = false;

        public NativeWindowSubclasser(IntPtr windowHandle)
        {
            _windowHandle = windowHandle;
        }

        /// <summary>
        /// Starts raising the window's messages to the handler.
        /// </summary>
        public void Subclass(MessageEventHandler handler)
        {
            _handler = handler;
            if (this.Handle == IntPtr.Zero)
            {
                AssignHandle(_windowHandle);
            }
        }

        protected override void WndProc(ref Message m)
        {
            bool handled = false;
            _messageDepth++;
            try
            {
                MessageEventHandler handler = _handler;
                if (handler != null)
                {
                    handler(this, ref m, ref handled);
                }
                if (!handled)
                {
                    base.WndProc(ref m);
                }
            }
            finally
            {
                _messageDepth--;
                // A handler that disposes the subclasser (on WM_DESTROY, say) still lets the
                // window's own procedure see that message; the old procedure is put back after.
                if (_messageDepth == 0 && _releasePending)
                {
                    _releasePending = false;
                    ReleaseHandle();
                }
            }
        }

        /// <summary>
        /// Stops raising messages and gives the window its own procedure back.
        /// </summary>
        public void Dispose()
        {
            _handler = null;
            if (this.Handle == IntPtr.Zero)
            {
                return;
            }
            if (_messageDepth > 0)
            {
                _releasePending = true;
            }
            else
            {
                ReleaseHandle();
            }
        }
    }
}
