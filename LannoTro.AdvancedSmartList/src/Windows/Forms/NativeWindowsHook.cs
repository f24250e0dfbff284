using System;
using System.Linq;

namespace LannoTro.Windows.Forms
{
    /// <summary>
    /// Class that wraps a win32 32 bit hook 
    /// </summary>
    internal class NativeWindowsHook : IDisposable
    {
        private IntPtr _hookHandle = IntPtr.Zero;
        private Win32API.WindowHookType _hookType;
        private Delegate _hookHandler;
        private IntPtr _hModuleInstance;
        private IntPtr _threadId;
        private Delegate _hookProc;

        /// <summary>
        /// Create a new hook object and set the values we have been passed
        /// </summary>
        /// <param name="_hookHandler">Our delegate as defined above</param>
        /// <param name="_hModuleInstance">Handle instance for the thread to inject - normally not needed as you will attach to a thread </param>
        /// <param name="_threadId">ThreadID that we will attach to - we will add ourselves to its chain</param>
        public NativeWindowsHook(GetMessageEventHandler _hookHandler, IntPtr _hModuleInstance, IntPtr _threadId)
        {
            if (_hookHandler == null)
                throw new ArgumentNullException("_hookHandler");
            // Kept in a field so the delegate stays reachable while native code holds its pointer;
            // a collected delegate would leave the hook calling into freed memory.
            _hookProc = new Win32API.GetMsgProc(GetMessageProc);
            _hookType = Win32API.WindowHookType.GETMESSAGE;
            this._hookHandler = _hookHandler;
            this._hModuleInstance = _hModuleInstance;
            this._threadId = _threadId;
        }

        /// <summary>
        /// Create a new hook object and set the values we have been passed
        /// </summary>
        /// <param name="_hookHandler">Our delegate as defined above</param>
        /// <param name="threadID">ThreadID that we will attach to - we will add ourselves to its chain</param>
        public NativeWindowsHook(GetMessageEventHandler _hookHandler, IntPtr threadID)
            : this(_hookHandler, IntPtr.Zero, threadID)
        {
        }

        /// <summary>
        /// Create a new hook object with only the delegate set
        /// </summary>
        /// <param name="_hookHandler">Our delegate as defined above</param>
        public NativeWindowsHook(GetMessageEventHandler _hookHandler)
        {
            // No null check here; a null handler makes every message pass straight to the next
            // hook.
            _hookProc = new Win32API.GetMsgProc(GetMessageProc);
            _hookType = Win32API.WindowHookType.GETMESSAGE;
            this._hookHandler = _hookHandler;
        }

        /// <summary>
        /// Finalizer will automatically unhook the hook
        /// </summary>
        ~NativeWindowsHook()
        {
            Dispose(false);
        }

        /// <summary>
        /// Set the hook to be called
        /// </summary>
        public void SetHook()
        {
            // Failure leaves _hookHandle zero, which UnHook then ignores.
            _hookHandle = Win32API.SetWindowsHookEx(_hookType, _hookProc, _hModuleInstance, _threadId);
        }

        /// <summary>
        /// Remove the hook
        /// </summary>
        public void UnHook()
        {
            if (_hookHandle != IntPtr.Zero)
            {
                Win32API.UnhookWindowsHookEx(_hookHandle);
                // Zeroing makes repeated UnHook and Dispose calls harmless.
                _hookHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// This is the function that is passed to SetWindowsHookEx as our wrapper
        /// that is used to receive the GetMessage notifications
        /// </summary>
        /// <param name="code">The hook code - negative values must be passed straight on</param>
        /// <param name="removeOption">As passed from the hook message - wraps PM_NOREMOVE</param>
        /// <param name="m">As passed from the hook message - points to an MSG object</param>
        /// <returns>The handler's result if it handled the message, otherwise the result of the next hook in the chain</returns>
        private IntPtr GetMessageProc(int code, Win32API.GetMsgProcRemoveOption removeOption, ref Win32API.MSG m)
        {
            IntPtr returnValue = IntPtr.Zero;
            Boolean skipProcedure = (code < 0);
            // False means the message was only peeked and is still in the queue.
            Boolean removedFromQueue = ((removeOption & Win32API.GetMsgProcRemoveOption.REMOVE) == Win32API.GetMsgProcRemoveOption.REMOVE);
            Boolean returnFromProcedure = false;
            // _hookHandler is only ever assigned a GetMessageEventHandler, so this cast holds.
            GetMessageEventHandler eventHandler = (GetMessageEventHandler)_hookHandler;
            // Handler exceptions must not cross back into the native caller; after one, the
            // message continues down the chain unless returnFromProcedure was already set.
            try
            {
                if (eventHandler != null)
                    returnValue = eventHandler(this, skipProcedure, removedFromQueue, ref m, ref returnFromProcedure);
            }
            catch
            {}
            // Negative codes always go to the next hook, even though the handler still saw the
            // message; its result is then ignored.
            if (skipProcedure || !returnFromProcedure)
                return Win32API.CallNextHookEx(_hookHandle, code, removeOption, ref m);
            return returnValue;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(Boolean disposing)
        {
            // Unhooks on both paths, since the hook handle is unmanaged.
            UnHook();
        }
    }
}
