// Stand-in of DevExpress WinForms (DevExpress.XtraEditors and its Controls, Repository and Mask
// namespaces): each editor is the WinForms control it resembles, its Properties are the settings
// the designers and the code set.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public enum ImageLocation { Default, TopCenter, TopLeft, TopRight, MiddleCenter, MiddleLeft, MiddleRight, BottomCenter, BottomLeft, BottomRight }

    public class StyleController : Component, ISupportInitialize
    {
        public StyleController() { }
        public StyleController(IContainer container) { container.Add(this); }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class TextEdit : TextBox
    {
        public TextEdit()
        {
            Properties = new RepositoryItemTextEdit { OwnerEdit = this };
        }

        public RepositoryItemTextEdit Properties { get; }
        public StyleController StyleController { get; set; }

        /// <summary>
        /// EditValue here reads back as the box's Text string, and null becomes an empty string,
        /// unlike DevExpress, whose EditValue keeps the object that was set.
        /// </summary>
        public object EditValue
        {
            get { return Text; }
            set { Text = value == null ? "" : value.ToString(); }
        }
    }

    /// <summary>
    /// A check box whose changes, by a click or by code, first raise EditValueChanging, which can
    /// cancel them.
    /// </summary>
    public class CheckEdit : CheckBox
    {
        public CheckEdit()
        {
            AutoCheck = false;
            Properties = new RepositoryItemCheckEdit { OwnerEdit = this };
        }

        public RepositoryItemCheckEdit Properties { get; }
        public event ChangingEventHandler EditValueChanging;

        public new bool Checked
        {
            get { return base.Checked; }
            set
            {
                if (value == base.Checked) return;
                ChangingEventArgs e = new ChangingEventArgs(base.Checked, value);
                if (EditValueChanging != null) EditValueChanging(this, e);
                if (!e.Cancel) base.Checked = value;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            Checked = !Checked;
            base.OnClick(e);
        }
    }

    /// <summary>
    /// A date picker whose EditValue may be empty (null or DateTime.MinValue); it then shows a blank field.
    /// </summary>
    public class DateEdit : DateTimePicker
    {
        private object _editValue;
        private bool _setting;

        public DateEdit()
        {
            Properties = new RepositoryItemDateEdit { OwnerEdit = this };
            Format = DateTimePickerFormat.Short;

            // Mono's drop-down calendar (a private field) changes no value when the day it opened on is picked:
            // on an empty edit that pick is taken here.
            var calendar = typeof(DateTimePicker).GetField("month_calendar", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(this) as MonthCalendar;
            if (calendar != null)
            {
                calendar.DateSelected += (s, e) => { if (Format == DateTimePickerFormat.Custom) OnValueChanged(EventArgs.Empty); };
            }
        }

        public RepositoryItemDateEdit Properties { get; }
        public StyleController StyleController { get; set; }

        public object EditValue
        {
            get { return _editValue; }
            set
            {
                _editValue = value;
                _setting = true;
                try
                {
                    if (value is DateTime && (DateTime)value != DateTime.MinValue)
                    {
                        DateTime date = (DateTime)value;
                        Value = date < MinDate ? MinDate : date > MaxDate ? MaxDate : date;
                        Format = DateTimePickerFormat.Short;
                    }
                    else
                    {
                        // Empty (no value, or the null date DateTime.MinValue): the calendar opens on the current month.
                        Value = DateTime.Today;
                        CustomFormat = " ";
                        Format = DateTimePickerFormat.Custom;
                    }
                }
                finally
                {
                    _setting = false;
                }
            }
        }

        public DateTime DateTime
        {
            get { return _editValue is DateTime ? (DateTime)_editValue : DateTime.MinValue; }
            set { EditValue = value; }
        }

        protected override void OnValueChanged(EventArgs eventargs)
        {
            if (!_setting)
            {
                _editValue = Value;
                Format = DateTimePickerFormat.Short;
            }
            base.OnValueChanged(eventargs);
        }
    }

    public class SimpleButton : Button
    {
        /// <summary>
        /// Kept as set but never applied: this stub does not place the button's image, unlike
        /// DevExpress, where ImageLocation positions the image on the button.
        /// </summary>
        public ImageLocation ImageLocation { get; set; }
    }

    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit()
        {
            Properties = new RepositoryItemComboBox(this);
        }

        public RepositoryItemComboBox Properties { get; }

        public object EditValue
        {
            get { return Text; }
            set { Text = value == null ? "" : value.ToString(); }
        }

        /// <summary>As in the suite: it matches EditValue, so a value typed in the edit box changes it too.</summary>
        public new object SelectedItem
        {
            get { return EditValue; }
            set { EditValue = value; }
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, Ellipsis, Combo, Plus, Minus, Delete, OK, Undo }

    public enum CheckStyles { Standard, Radio }

    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }

    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; set; }
    }

    public class EditorButtonCollection : List<EditorButton> { }

    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }
        public object NewValue { get; set; }
    }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, Custom }

    /// <summary>Kept as set; the stand-in's text editors do not enforce a mask.</summary>
    public class MaskProperties
    {
        public MaskType MaskType { get; set; }
        public string EditMask { get; set; } = "";
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        /// <summary>The editor control these are the properties of; null for a grid's item.</summary>
        internal Control OwnerEdit;

        public string Name { get; set; }
        public bool AutoHeight { get; set; } = true;
        /// <summary>
        /// Kept as set but not applied to the owner editor, so this stub's editors stay editable,
        /// unlike DevExpress, where ReadOnly stops the user from changing the value.
        /// </summary>
        public bool ReadOnly { get; set; }
        public BorderStyles BorderStyle { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemCollection : List<RepositoryItem> { }

    public class RepositoryItemButtonEdit : RepositoryItem
    {
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private CharacterCasing _casing;
        private int _maxLength;

        public MaskProperties Mask { get; } = new MaskProperties();

        public CharacterCasing CharacterCasing
        {
            get { return _casing; }
            set
            {
                _casing = value;
                TextBox box = OwnerEdit as TextBox;
                if (box != null) box.CharacterCasing = value;
            }
        }

        public int MaxLength
        {
            get { return _maxLength; }
            set
            {
                _maxLength = value;
                TextBox box = OwnerEdit as TextBox;
                if (box != null) box.MaxLength = value > 0 ? value : 32767;
            }
        }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string _caption;

        /// <summary>
        /// Kept as set only: the check box is drawn the same for either style in this stub, unlike
        /// DevExpress, where Radio draws a radio button glyph.
        /// </summary>
        public CheckStyles CheckStyle { get; set; }

        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value;
                if (OwnerEdit != null) OwnerEdit.Text = value;
            }
        }
    }

    public class RepositoryItemDateEdit : RepositoryItemButtonEdit
    {
        public RepositoryItemButtonEdit VistaTimeProperties { get; } = new RepositoryItemButtonEdit();
    }

    /// <summary>
    /// A grid column's lookup: a cell shows the DisplayMember of the DataSource item whose
    /// ValueMember equals the cell's value.
    /// </summary>
    public class RepositoryItemLookUpEdit : RepositoryItemButtonEdit
    {
        public object DataSource { get; set; }
        public string ValueMember { get; set; }
        public string DisplayMember { get; set; }

        internal bool TryGetDisplayText(object value, out string text)
        {
            text = null;
            System.Collections.IEnumerable items = DataSource as System.Collections.IEnumerable;
            if (items == null || string.IsNullOrEmpty(ValueMember) || value == null || value is DBNull) return false;
            foreach (object item in items)
            {
                object itemValue = PropertyValue(item, ValueMember);
                if (itemValue == null) continue;
                object cellValue;
                try
                {
                    cellValue = Convert.ChangeType(value, itemValue.GetType());
                }
                catch (Exception)
                {
                    continue;
                }
                if (itemValue.Equals(cellValue))
                {
                    object display = string.IsNullOrEmpty(DisplayMember) ? item : PropertyValue(item, DisplayMember);
                    text = display == null ? "" : display.ToString();
                    return true;
                }
            }
            return false;
        }

        private static object PropertyValue(object item, string name)
        {
            PropertyDescriptor property = TypeDescriptor.GetProperties(item)[name];
            return property == null ? null : property.GetValue(item);
        }
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        /// <summary>
        /// Only a ComboBoxEdit can create this stub's item, and Items is its owner's list, unlike
        /// DevExpress, whose RepositoryItemComboBox has a public constructor and its own Items
        /// collection, so it can also serve as a grid column's editor.
        /// </summary>
        internal RepositoryItemComboBox(ComboBox owner)
        {
            OwnerEdit = owner;
        }

        public ComboBox.ObjectCollection Items
        {
            get { return ((ComboBox)OwnerEdit).Items; }
        }
    }
}
