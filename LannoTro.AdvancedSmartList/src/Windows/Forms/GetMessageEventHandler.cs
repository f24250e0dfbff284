using System;

namespace LannoTro.Windows.Forms
{
    /// <summary>
    /// Raised by <see cref="NativeWindowsHook"/> for each message the hooked thread takes from its
    /// queue. mustCallNextHook is true for negative hook codes, whose message always goes on to the
    /// next hook; removedFromQueue is false when the message was only peeked. A handler may change
    /// the message, and sets handled to return its own result instead of the next hook's.
    /// </summary>
    internal delegate IntPtr GetMessageEventHandler(NativeWindowsHook sender, bool mustCallNextHook, bool removedFromQueue, ref Win32API.MSG message, ref bool handled);
}
