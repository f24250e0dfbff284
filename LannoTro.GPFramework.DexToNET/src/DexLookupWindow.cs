/*
 * Wraps a lookup window so that a caller can open it and receive the field holding the chosen
 * value. A subclass calls Open with a callback. Open closes any showing instance, stores the
 * callback, and hooks the window's Closed event and the select button's ValueChanging event before
 * showing the window. Pressing the select button cancels that change, passes the select field to
 * the callback, disposes, and then closes the window. Closing the window any other way runs
 * OnClose, which in this class only disposes.
 */
namespace LannoTro.GPFramework
{
    using System;
    using Tamersoft.DexToNET;
    using Tamersoft.DexToNET.Handlers;

    public abstract class DexLookupWindow : IDisposable
    {
        protected readonly DexWindow _lookupWindow;
        protected readonly DexWindowField _selectButton;
        protected readonly DexWindowField _selectField;
        /// <summary>
        /// Callback stored by Open and set to null by Dispose. It starts out null, which is why
        /// OnSelect checks it before calling.
        /// </summary>
        protected LookupSelectHandler _selectHandler;

        public DexLookupWindow(DexWindow lookupWindow,
            DexWindowField selectButton,
            DexWindowField selectField)
        {
            // Ensure that our arguments are valid.
            if (lookupWindow == null)
            {
                throw new ArgumentNullException("lookupWindow");
            }

            if (selectButton == null)
            {
                throw new ArgumentNullException("selectButton");
            }

            if (selectField == null)
            {
                throw new ArgumentNullException("selectField");
            }

            _lookupWindow = lookupWindow;
            _selectButton = selectButton;
            _selectField = selectField;
        }

        public DexWindow LookupWindow
        {
            get { return _lookupWindow; }
        }

        public DexWindowField SelectButton
        {
            get { return _selectButton; }
        }

        public DexWindowField SelectField
        {
            get { return _selectField; }
        }

        public LookupSelectHandler SelectHandler
        {
            get { return _selectHandler; }
        }

        /// <summary>
        /// Nulls the callback first, so a later OnSelect finds nothing to call. It can run both
        /// from OnSelect and from OnClose for one lookup, since it only clears a field and calls
        /// UnMapEvents.
        /// </summary>
        public void Dispose()
        {
            _selectHandler = null;
            _lookupWindow.UnMapEvents(this);
        }

        protected void Open(LookupSelectHandler selectHandler)
        {
            // Ensure that the window is not already displayed.
            _lookupWindow.Close();

            // Register our event bindings.
            _selectHandler = selectHandler;
            _lookupWindow.Closed += lookupWindow_Closed;
            _selectButton.ValueChanging += selectButton_ValueChanging;

            // Fire off the lookup window.
            _lookupWindow.Open();
        }

        protected virtual void OnSelect()
        {
            // Fire off the delegate event and set the value of the caller's control.
            if (_selectHandler != null)
            {
                // The callback reads the chosen value from the select field here, before Dispose
                // clears the callback.
                _selectHandler(_selectField);
            }

            Dispose();
        }
        protected virtual void OnClose() {
            Dispose();
        }

        #region Event Handlers

        void lookupWindow_Closed(object sender, EventArgs e)
        {
            OnClose();
        }

        void selectButton_ValueChanging(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // We don't want this event to actually propigate to the backing window.
            e.Cancel = true;

            // The selection is reported and the wrapper disposed before the window is closed, so
            // the callback runs while the window is still open.
            OnSelect();

            _lookupWindow.Close();
        }

        #endregion
    }
}
