using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using Tamersoft.DexToNET;
using LannoTro.Windows.Forms;

using PInvokeAPI = LannoTro.Windows.Forms.Win32API;

namespace LannoTro.AdvancedSmartList
{

	internal class DexEmbeddedControl : System.Windows.Forms.Form
	{
		#region DexEmbeddedControl Constructors and Destructors
		public DexEmbeddedControl()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}
		#endregion
		#region DexEmbeddedControl Properties
		public DexApplication HostApplication
		{
			get
			{
				if (_containerWindow != null)
				{
					return _containerWindow.Form.Product.Application;
				}

				return null;
			}
		}

		public DexWindow ContainerWindow
		{
			get
			{
				return _containerWindow;
			}
		}

		public System.IntPtr ContainerWindowHandle
		{
			get
			{
				return _containerWindowHandle;
			}
		}
		#endregion
		#region DexEmbeddedControl Events
		private static readonly object _loadingInHostAppEvent = new object();
		public event EventHandler LoadingInHostApplication
		{
			add 
			{
				base.Events.AddHandler(_loadingInHostAppEvent, value);
			}
			remove 
			{
				base.Events.RemoveHandler(_loadingInHostAppEvent, value);
			}
		}

		private static readonly object _loadedInHostAppEvent = new object();
		public event EventHandler LoadedInHostApplication
		{
			add 
			{
				base.Events.AddHandler(_loadedInHostAppEvent, value);
			}
			remove 
			{
				base.Events.RemoveHandler(_loadedInHostAppEvent, value);
			}
		}
		#endregion
		#region DexEmbeddedControl Methods

		/// <summary>
		/// Maps the host window's Closing onto this form's Closing and FormClosing events.
		/// Cancelling either one cancels the host close and aborts it. The flag stops re-entry if
		/// AbortClose or a handler closes the host again while the events are still being raised.
		/// </summary>
		private void _containerWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (_beingClosedFromDex)
			{
				return;
			}
			_beingClosedFromDex = true;
			try
			{
				CancelEventArgs ce = new CancelEventArgs(false);
				OnClosing(ce);
				if (ce.Cancel)
				{
					if (_containerWindow != null)
					{
						e.Cancel = true;
						_containerWindow.AbortClose();
					}
				}

				FormClosingEventArgs fce = new FormClosingEventArgs(CloseReason.None, false);
				OnFormClosing(fce);
				if (fce.Cancel)
				{
					if (_containerWindow != null)
					{
						e.Cancel = true;
						_containerWindow.AbortClose();
					}
				}
			}
			finally
			{
				_beingClosedFromDex = false;
			}
		}

		/// <summary>
		/// When the host container window is destroyed, this form raises its closed events and then
		/// disposes itself. The finally block ensures cleanup happens even if a handler throws.
		/// </summary>
		private void _dexContainerSubclasser_Message(NativeWindowSubclasser sender, ref System.Windows.Forms.Message message, ref bool messageHandled)
		{
			if (message.HWnd != _containerWindowHandle)
			{
				return;
			}

			PInvokeAPI.WindowMessage wmsg = (PInvokeAPI.WindowMessage)message.Msg;
			switch (wmsg)
			{
				case PInvokeAPI.WindowMessage.DESTROY:
					try
					{
						OnClosed(EventArgs.Empty);
						OnFormClosed(new System.Windows.Forms.FormClosedEventArgs(CloseReason.None));
					}
					finally
					{
						ResourceDispose();
						Dispose();
					}
					break;
			}
		}

		private void DexEmbeddedControl_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			Help.ShowHelp(this, "ASL.chm");
		}

		/// <summary>
		/// Detaches from any previous container before attaching the new one. The actual embedding
		/// is queued to the host application, so it runs after the caller returns;
		/// LoadingInHostApplication fires before it, LoadedInHostApplication after.
		/// </summary>
		public void Show(DexWindow containerWindow)
		{
			UnSubclassDexWindows();

			if (containerWindow == null)
			{
				throw new System.ArgumentNullException("containerWindow");
			}

			_containerWindow = containerWindow;
			_containerWindow.Closing += new System.ComponentModel.CancelEventHandler(this._containerWindow_Closing);

			// Raise the LoadingInHostApplication event.
			EventHandler eh = (EventHandler) this.Events[_loadingInHostAppEvent];
			if (eh != null)
			{
				eh(this, EventArgs.Empty);
			}

			_containerWindow.Form.Product.Application.QueueInvoke(new MethodInvoker(InternalSetContainer), null);
		}

		protected virtual void InternalSetContainer()
		{
			if (_containerWindow == null)
			{
				throw new System.InvalidOperationException("DexContainerWindow is null");
			}
			DexApplication dexApp = _containerWindow.Form.Product.Application;

			// We cache the window handle of the container window only while it is open,
			// so we don't get it from a window that has already been closed.
			if (_containerWindow.IsOpen)
			{
				_containerWindowHandle = _containerWindow.WindowHandle;
			}
			if (_containerWindowHandle == IntPtr.Zero)
			{
				// The container window is already being closed. Don't create the embedded
				// control in this case.
				_containerWindow.UnMapEvents(this);
				_containerWindow = null;
				this.Close();
				return;
			}

			// This call force the creation of the native window.
			this.CreateControl();

			// Hook the Windows message queue for the control to work correctly.
			HookDex(this);

			// The text displayed on the original Dex window frame should not be repeated
			// on top of the ASL embedded control.
			this.Text = string.Empty;

			// Turn the form into a visible child window without a frame.
			PInvokeAPI.WindowStyles _windowStyles = PInvokeAPI.WindowStyles.CHILD | 
				PInvokeAPI.WindowStyles.VISIBLE | 
				PInvokeAPI.WindowStyles.CLIPSIBLINGS | 
				PInvokeAPI.WindowStyles.CLIPCHILDREN;
			// Replaces the whole style value, removing the caption, border and popup bits, so the
			// form renders as a frameless child.
			PInvokeAPI.SetWindowLong(this.Handle, PInvokeAPI.WindowValueOffsets.STYLE, (int)_windowStyles);

			if (dexApp.IsSDIMode)
			{
				// Form that contains _containerWindow
				Form f = Control.FromChildHandle(_containerWindowHandle).FindForm();
				if (f != null)
				{
					// Transfer the Dex menu to this form.
					this.MainMenuStrip = f.MainMenuStrip;
				}
			}

			// Sets the parent.
			PInvokeAPI.SetParent(this.Handle, _containerWindowHandle);

			// Enable subclassing of Dex windows.
			SubclassDexWindows();

			// Makes all controls visible.
			this.Show();

			// Change the background color.
			this.BackColor = dexApp.ColorConstantToValue(DexSystemColors.DX_CC_RGB_GRAY);

			// Change the background of all children controls from the standard 
			// "gray" to the Dex background.
			Queue myQ = new Queue(256);
			foreach (Control ctrl in this.Controls)
			{
				myQ.Enqueue(ctrl);
			}

			Control current;

			while (myQ.Count > 0)
			{
				current = (Control) myQ.Dequeue();

				if (current.BackColor == SystemColors.Control)
				{
					current.BackColor = dexApp.ColorConstantToValue(DexSystemColors.DX_CC_RGB_GRAY);
				}
				if (current.ForeColor == SystemColors.Control)
				{
					current.ForeColor = dexApp.ColorConstantToValue(DexSystemColors.DX_CC_RGB_GRAY);
				}

				foreach (Control child in current.Controls)
				{
					myQ.Enqueue(child);
				}
			}

			// Raise the LoadedInHostApplication event.
			EventHandler eh = (EventHandler) this.Events[_loadedInHostAppEvent];
			if (eh != null)
			{
				eh(this, EventArgs.Empty);
			}
		}

		protected virtual void SubclassDexWindows()
		{
			if (_containerWindowHandle != IntPtr.Zero)
			{
				_dexContainerSubclasser = new NativeWindowSubclasser(_containerWindowHandle);
				_dexContainerSubclasser.Subclass(new MessageEventHandler(_dexContainerSubclasser_Message));
			}
		}

		/// <summary>
		/// Safe to call repeatedly: every step checks for null and finally resets the handle to
		/// zero.
		/// </summary>
		protected virtual void UnSubclassDexWindows()
		{
			if (_dexContainerSubclasser != null)
			{
				_dexContainerSubclasser.Dispose();
				_dexContainerSubclasser = null;
			}
			if (_containerWindow != null)
			{
				_containerWindow.UnMapEvents(this);
				_containerWindow = null;
			}
			_containerWindowHandle = IntPtr.Zero;
		}

		/// <summary>
		/// Both steps swallow exceptions, so cleanup can run from Dispose and from the destroy
		/// handler in any order, even after a partial teardown.
		/// </summary>
		private void ResourceDispose()
		{
			try
			{
				UnSubclassDexWindows();
			}
			catch
			{
			}
			try
			{
				UnHookDex(this);
			}
			catch
			{
			}
		}
		#endregion
		#region Message Hook
		private static DexApplication _hookedDexApplication = null;
		private static System.Collections.Hashtable _aslFormsByForm = new System.Collections.Hashtable();
		private static NativeWindowsHook _dexGetMessageHook = null;
		private static System.Collections.Hashtable _windowTypeByHandle;

		protected delegate void ReleaseContainerWindowHandler(DexWindow containerWindow);

		/// <summary>
		/// Registers a form with the single process-wide GetMessage hook. The first call installs
		/// the hook for the current thread and ties it to one DexApplication. Later calls must come
		/// from windows of that same application or they throw. Registering the same form twice is
		/// harmless because the table is keyed by the form.
		/// </summary>
		private static void HookDex(DexEmbeddedControl form)
		{
			if (form == null)
			{
				throw new ArgumentNullException("form");
			}
			if (form.ContainerWindow == null)
			{
				return;
			}

			if (_hookedDexApplication == null)
			{
				_hookedDexApplication = form.ContainerWindow.Form.Product.Application;
				_windowTypeByHandle = new System.Collections.Hashtable();

				// We are hooking all GetMessage/PeekMessage calls.
				_dexGetMessageHook = new NativeWindowsHook(new GetMessageEventHandler(DexEmbeddedControl_GetMessage), PInvokeAPI.GetCurrentThreadId());
				_dexGetMessageHook.SetHook();

				// Fake Application.MessageLoop, so Dex knows we are running in a message loop.
				UpdateInternalMessageLoopCount(1);
			}
			else
			{
				if (!_hookedDexApplication.Equals(form.ContainerWindow.Form.Product.Application))
				{
					throw new Exception("DexEmbeddedControl.HookDex has already been called with a different DexApplication object.");
				}
			}
			_aslFormsByForm[form] = form;
		}

		/// <summary>
		/// The cache is emptied whenever a registered form leaves, since the handles of its
		/// windows can be reused. The hook and the cache are only torn down when the set of
		/// registered forms becomes empty. A form that was never registered only triggers teardown
		/// if the set is already empty.
		/// </summary>
		private static void UnHookDex(DexEmbeddedControl form)
		{
			if (_aslFormsByForm.ContainsKey(form))
			{
				_aslFormsByForm.Remove(form);
				_windowTypeByHandle.Clear();
			}

			if ((_aslFormsByForm.Count < 1) && (_hookedDexApplication != null))
			{
				_hookedDexApplication = null;
				UpdateInternalMessageLoopCount(-1);
				if (_dexGetMessageHook != null)
				{
					_dexGetMessageHook.Dispose();
					_dexGetMessageHook = null;
				}
				_windowTypeByHandle = null;
			}
		}

		/// <summary>
		/// Filters every message this thread pulls from its queue before the host dispatches it. A
		/// message is swallowed by zeroing its hwnd, msg, wParam and lParam, which turns it into a
		/// null message. Messages for windows that are not inside a registered form pass through
		/// untouched.
		/// </summary>
		private static IntPtr DexEmbeddedControl_GetMessage(NativeWindowsHook sender, bool mustCallNextHook, bool nativeMessageRemovedFromQueue, ref PInvokeAPI.MSG nativeMessage, ref bool nativeMessageHandled)
		{
			if (mustCallNextHook)
			{
				// The next hook is always a preference over us...
				return IntPtr.Zero;
			}

			if (!nativeMessageRemovedFromQueue)
			{
				// Let't simply ignore any message that hasn't been removed
				// from the queue - we're only interested in "PeekMessage" and
				// "GetMessage" calls with wRemoveMsg = PM_REMOVE.
				return IntPtr.Zero;
			}

			Control ctrl;


			// Process messages for ASL forms only.
			if (IsASLWindow(nativeMessage.hwnd, out ctrl))
			{
				// While the host shows a modal dialog, input, focus and activation messages aimed
				// at the embedded form are discarded so the form cannot be used behind the dialog.
				// Messages not in this list still flow, so painting and timers keep working.
				if (_hookedDexApplication.IsModalDialogActive)
				{
					PInvokeAPI.WindowMessage nativeWindowMessage = (PInvokeAPI.WindowMessage)nativeMessage.msg;
					switch (nativeWindowMessage)
					{
						case PInvokeAPI.WindowMessage.ACTIVATE:
						case PInvokeAPI.WindowMessage.SETFOCUS:
						case PInvokeAPI.WindowMessage.SETCURSOR:
						case PInvokeAPI.WindowMessage.MOUSEACTIVATE:
						case PInvokeAPI.WindowMessage.NEXTDLGCTL:
						case PInvokeAPI.WindowMessage.NCACTIVATE:
						case PInvokeAPI.WindowMessage.NCMOUSEMOVE:
						case PInvokeAPI.WindowMessage.NCLBUTTONDOWN:
						case PInvokeAPI.WindowMessage.NCLBUTTONUP:
						case PInvokeAPI.WindowMessage.NCLBUTTONDBLCLK:
						case PInvokeAPI.WindowMessage.NCRBUTTONDOWN:
						case PInvokeAPI.WindowMessage.NCRBUTTONUP:
						case PInvokeAPI.WindowMessage.NCRBUTTONDBLCLK:
						case PInvokeAPI.WindowMessage.NCMBUTTONDOWN:
						case PInvokeAPI.WindowMessage.NCMBUTTONUP:
						case PInvokeAPI.WindowMessage.NCXBUTTONDOWN:
						case PInvokeAPI.WindowMessage.NCXBUTTONUP:
						case PInvokeAPI.WindowMessage.NCXBUTTONDBLCLK:
						case PInvokeAPI.WindowMessage.KEYDOWN:
						case PInvokeAPI.WindowMessage.KEYUP:
						case PInvokeAPI.WindowMessage.SYSKEYDOWN:
						case PInvokeAPI.WindowMessage.SYSKEYUP:
						case PInvokeAPI.WindowMessage.UPDATEUISTATE:
						case PInvokeAPI.WindowMessage.MOUSEMOVE:
						case PInvokeAPI.WindowMessage.LBUTTONDOWN:
						case PInvokeAPI.WindowMessage.LBUTTONUP:
						case PInvokeAPI.WindowMessage.LBUTTONDBLCLK:
						case PInvokeAPI.WindowMessage.RBUTTONDOWN:
						case PInvokeAPI.WindowMessage.RBUTTONUP:
						case PInvokeAPI.WindowMessage.RBUTTONDBLCLK:
						case PInvokeAPI.WindowMessage.MBUTTONDOWN:
						case PInvokeAPI.WindowMessage.MBUTTONUP:
						case PInvokeAPI.WindowMessage.MBUTTONDBLCLK:
						case PInvokeAPI.WindowMessage.MOUSEWHEEL:
						case PInvokeAPI.WindowMessage.XBUTTONDOWN:
						case PInvokeAPI.WindowMessage.XBUTTONUP:
						case PInvokeAPI.WindowMessage.XBUTTONDBLCLK:
						case PInvokeAPI.WindowMessage.CAPTURECHANGED:
						case PInvokeAPI.WindowMessage.NCMOUSEHOVER:
						case PInvokeAPI.WindowMessage.MOUSEHOVER:
						case PInvokeAPI.WindowMessage.NCMOUSELEAVE:
						case PInvokeAPI.WindowMessage.MOUSELEAVE:
							nativeMessage.hwnd = IntPtr.Zero;
							nativeMessage.msg = 0;
							nativeMessage.wParam = IntPtr.Zero;
							nativeMessage.lParam = IntPtr.Zero;
							return IntPtr.Zero;
					}
				}

				// In SDI mode no message is pre-processed or re-dispatched here. They all reach
				// the host unchanged.
				if (!_hookedDexApplication.IsSDIMode)
				{
					System.Windows.Forms.Message m = System.Windows.Forms.Message.Create(nativeMessage.hwnd, nativeMessage.msg, nativeMessage.wParam, nativeMessage.lParam);

					// Allow standard Windows Form shortcuts to be executed.
					if (!ctrl.PreProcessMessage(ref m))
					{
						// If the Ctrl key is down, we let the child control receive the message.
						if ((nativeMessage.msg == (int)PInvokeAPI.WindowMessage.KEYDOWN &&
							PInvokeAPI.GetKeyState((int) PInvokeAPI.VirtualKeys.VK_CONTROL) < 0 &&
							(nativeMessage.wParam == (IntPtr)Keys.C ||
							nativeMessage.wParam == (IntPtr)Keys.X ||
							nativeMessage.wParam == (IntPtr)Keys.V ||
							nativeMessage.wParam == (IntPtr)Keys.Z ||
							nativeMessage.wParam == (IntPtr)Keys.A ||
							nativeMessage.wParam == (IntPtr)Keys.H ||
							nativeMessage.wParam == (IntPtr)Keys.L ||
							nativeMessage.wParam == (IntPtr)Keys.P ||
							nativeMessage.wParam == (IntPtr)Keys.T
							)) ||
							(nativeMessage.wParam == (IntPtr)Keys.F1 ||
							nativeMessage.wParam == (IntPtr)Keys.F5 ||
							nativeMessage.wParam == (IntPtr)Keys.F7 ||
							nativeMessage.wParam == (IntPtr)Keys.F8 ||
							nativeMessage.wParam == (IntPtr)Keys.F10)
							)
						{
							// The message is translated and dispatched here, then zeroed below, so
							// the host does not process the same key a second time.
							PInvokeAPI.TranslateMessage(ref nativeMessage);
							PInvokeAPI.DispatchMessage(ref nativeMessage);
						}
						else
						{
							return IntPtr.Zero;
						}
					}

					nativeMessage.hwnd = IntPtr.Zero;
					nativeMessage.msg = 0;
					nativeMessage.wParam = IntPtr.Zero;
					nativeMessage.lParam = IntPtr.Zero;
					return IntPtr.Zero;
				}
			}

			return IntPtr.Zero;
		}

		/// <summary>
		/// Caches the answer for each handle: a WeakReference when the handle belongs to a
		/// registered form, or the "OTHER" marker when it does not. A marker is never refreshed, so
		/// a handle first seen before its form was registered stays "OTHER" until UnHookDex
		/// empties the cache. A collected control yields false without re-checking.
		/// </summary>
		private static bool IsASLWindow(IntPtr handle, out Control control)
		{
			// Use _windowTypeByHandle as a cache.
			object obj = _windowTypeByHandle[handle];
			if (obj is WeakReference)
			{
				control = (obj as WeakReference).Target as Control;
				return (control != null);
			}

			if (obj is string)
			{
				// The handle is not a window we're interested in.
				// ("OTHER")
				control = null;
				return false;
			}
			
			control = Control.FromChildHandle(handle);
			if (control != null)
			{
				Form form = control.FindForm();
				if (form != null && _aslFormsByForm.ContainsKey(form))
				{
					_windowTypeByHandle[handle] = new WeakReference(control);
					return true;
				}
			}
			_windowTypeByHandle[handle] = "OTHER";
			control = null;
			return false;
		}

		/// <summary>
		/// By updating the ThreadContext.messageLoopCount field, we make sure 
		/// ap.MessageLoop (false) can return true, which makes sure
		/// ap.IsMessageLoopRunning(true) returns true.
		/// </summary>
		private static void UpdateInternalMessageLoopCount(int increment)
		{
			try
			{
				Assembly systemWindowsFormsAssembly = typeof(System.Windows.Forms.Application).Assembly;
				Type threadContextType = systemWindowsFormsAssembly.GetType("System.Windows.Forms.Application+ThreadContext");
				MethodInfo fromCurrentMethod = threadContextType.GetMethod("FromCurrent", BindingFlags.Static | BindingFlags.NonPublic);
				object threadContextInstance = fromCurrentMethod.Invoke(null, null);
				FieldInfo messageLoopCountField = threadContextType.GetField("messageLoopCount", BindingFlags.Instance | BindingFlags.NonPublic);
				messageLoopCountField.SetValue(threadContextInstance, ((int)messageLoopCountField.GetValue(threadContextInstance) + increment));
			}
			catch
			{
			}
		}
		#endregion

		#region DexEmbeddedControl Fields
		private DexWindow _containerWindow;
		private IntPtr _containerWindowHandle = IntPtr.Zero;
		private bool _beingClosedFromDex = false;
		private NativeWindowSubclasser _dexContainerSubclasser = null;
		private System.ComponentModel.IContainer components = null;
		#endregion
		#region DexEmbeddedControl Overrides
		protected override void Dispose( bool disposing )
		{
			// Runs on both the disposing and the finalizer path, so the static hook registration
			// is released even when the form is not disposed explicitly.
			ResourceDispose();

			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// DexEmbeddedControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Name = "DexEmbeddedControl";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
