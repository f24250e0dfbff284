// Stand-in of the host bridge (Tamersoft.DexToNET): how a host window that an add-in opens shows in the host
// stand-in's main window: a plain form with the window's fields (and its form's scrolling windows' fields)
// and buttons, so a user can type a value and press a button.
namespace Tamersoft.DexToNET
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    internal class HostWindowForm : Form
    {
        private readonly Dictionary<DexWindowField, TextBox> _boxes = new Dictionary<DexWindowField, TextBox>();

        internal HostWindowForm(DexWindow window)
        {
            Window = window;
            Text = window.Name;
            AutoScroll = true;
            ClientSize = new Size(420, 320);

            var fields = window.Fields.Concat(window.Form.ScrollingWindows.SelectMany(s => s.Fields)).ToList();
            int top = 10;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36 };
            foreach (DexWindowField field in fields)
            {
                if (field.Name.EndsWith("Button", StringComparison.OrdinalIgnoreCase))
                {
                    var button = new Button { Text = field.Name.Replace(" Button", ""), AutoSize = true };
                    DexWindowField pressed = field;
                    button.Click += (s, e) => pressed.OnChange();
                    buttons.Controls.Add(button);
                    continue;
                }

                Controls.Add(new Label { Text = field.Name, Left = 10, Top = top + 3, Width = 170 });
                var box = new TextBox { Left = 190, Top = top, Width = 200, Text = Convert.ToString(field.Value) };
                DexWindowField typed = field;
                box.Validated += (s, e) =>
                {
                    if (Convert.ToString(typed.Value) != box.Text)
                    {
                        typed.Value = box.Text;
                        typed.OnChange();
                    }
                };
                field.ValueSet += Field_ValueSet;
                _boxes.Add(field, box);
                Controls.Add(box);
                top += 28;
            }

            Controls.Add(buttons);
        }

        internal DexWindow Window { get; private set; }

        private void Field_ValueSet(object sender, EventArgs e)
        {
            var field = (DexWindowField)sender;
            _boxes[field].Text = Convert.ToString(field.Value);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            foreach (DexWindowField field in _boxes.Keys)
            {
                field.ValueSet -= Field_ValueSet;
            }

            base.OnFormClosed(e);
            Window.OnHostFormClosed();
        }
    }
}
