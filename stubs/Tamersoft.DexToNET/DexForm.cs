// Stand-in of the host bridge (Tamersoft.DexToNET): host forms, windows, scrolling windows and fields,
// looked up by name and made on first use. Events are raised when the host acts: a window opens or closes,
// a field's change script runs (OnChange: a button pressed, a value typed in).
namespace Tamersoft.DexToNET
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using Tamersoft.DexToNET.Controls;

    public class DexForm
    {
        internal DexForm(DexProduct product, string name)
        {
            Product = product;
            Name = name;
            Windows = new DexNamedCollection<DexWindow>(n => new DexWindow(this, n));
            ScrollingWindows = new DexNamedCollection<DexScrollingWindow>(n => new DexScrollingWindow(this, n));
            MenuItems = new DexMenuItemCollection(this);
        }

        public event EventHandler Closed;

        public DexProduct Product { get; private set; }
        public string Name { get; private set; }
        public DexNamedCollection<DexWindow> Windows { get; private set; }
        public DexNamedCollection<DexScrollingWindow> ScrollingWindows { get; private set; }
        public DexMenuItemCollection MenuItems { get; private set; }

        public bool IsOpen
        {
            get { return Windows.Any(w => w.IsOpen); }
        }

        internal void OnWindowClosed()
        {
            if (!IsOpen && Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class DexWindow
    {
        private HostWindowForm _hostForm;

        internal DexWindow(DexForm form, string name)
        {
            Form = form;
            Name = name;
            Fields = new DexWindowFieldCollection(this);
        }

        public event EventHandler Loaded;
        public event CancelEventHandler Closing;
        public event EventHandler Closed;

        public DexForm Form { get; private set; }
        public string Name { get; private set; }
        public DexWindowFieldCollection Fields { get; private set; }
        public bool IsOpen { get; private set; }

        /// <summary>The native handle of the window while it shows in the host window; zero otherwise.</summary>
        public IntPtr WindowHandle
        {
            get { return _hostForm != null && _hostForm.IsHandleCreated ? _hostForm.Handle : IntPtr.Zero; }
        }

        private bool _closeAborted;

        /// <summary>Opens the window (shown as a plain form in the host window when one runs) and raises Loaded.</summary>
        public void Open()
        {
            if (IsOpen)
            {
                return;
            }

            IsOpen = true;
            Form mainWindow = Form.Product.Application.MainWindow;
            if (mainWindow != null)
            {
                _hostForm = new HostWindowForm(this) { MdiParent = mainWindow };
                _hostForm.Show();
            }

            if (Loaded != null)
            {
                Loaded(this, EventArgs.Empty);
            }
        }

        /// <summary>Closes the window when open: Closing (which may abort it), then Closed.</summary>
        public void Close()
        {
            if (!IsOpen)
            {
                return;
            }

            _closeAborted = false;
            var args = new CancelEventArgs();
            if (Closing != null)
            {
                Closing(this, args);
            }

            if (args.Cancel || _closeAborted)
            {
                return;
            }

            IsOpen = false;
            if (_hostForm != null)
            {
                HostWindowForm hostForm = _hostForm;
                _hostForm = null;
                hostForm.Close();
            }

            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }

            Form.OnWindowClosed();
        }

        /// <summary>Called from a Closing handler: the window stays open.</summary>
        public void AbortClose()
        {
            _closeAborted = true;
        }

        /// <summary>Removes every handler of <paramref name="target"/> from the window's and its fields' events.</summary>
        public void UnMapEvents(object target)
        {
            Loaded = DexEvents.Without(Loaded, target);
            Closing = DexEvents.Without(Closing, target);
            Closed = DexEvents.Without(Closed, target);
            foreach (DexWindowField field in Fields)
            {
                field.UnMapEvents(target);
            }

            foreach (DexScrollingWindow scrollingWindow in Form.ScrollingWindows)
            {
                foreach (DexWindowField field in scrollingWindow.Fields)
                {
                    field.UnMapEvents(target);
                }
            }
        }

        internal void OnHostFormClosed()
        {
            _hostForm = null;
            Close();
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class DexScrollingWindow
    {
        internal DexScrollingWindow(DexForm form, string name)
        {
            Form = form;
            Name = name;
            Fields = new DexWindowFieldCollection(null);
        }

        public DexForm Form { get; private set; }
        public string Name { get; private set; }
        public DexWindowFieldCollection Fields { get; private set; }
    }

    public class DexWindowFieldCollection : DexNamedCollection<DexWindowField>
    {
        internal DexWindowFieldCollection(DexWindow window)
            : base(n => new DexWindowField(window, n))
        {
        }
    }

    public class DexWindowField
    {
        private object _value;

        internal DexWindowField(DexWindow window, string name)
        {
            Window = window;
            Name = name;
        }

        public event CancelEventHandler ValueChanging;
        public event EventHandler ValueChanged;

        internal event EventHandler ValueSet;

        public DexWindow Window { get; private set; }
        public string Name { get; private set; }

        public object Value
        {
            get { return _value; }
            set
            {
                _value = value;
                if (ValueSet != null)
                {
                    ValueSet(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Runs the field's change script, as when the user presses the button or changes the value:
        /// ValueChanging (a handler may cancel it), then ValueChanged.
        /// </summary>
        public void OnChange()
        {
            var args = new CancelEventArgs();
            if (ValueChanging != null)
            {
                ValueChanging(this, args);
            }

            if (!args.Cancel && ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }

        public void Focus()
        {
        }

        internal void UnMapEvents(object target)
        {
            ValueChanging = DexEvents.Without(ValueChanging, target);
            ValueChanged = DexEvents.Without(ValueChanged, target);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
