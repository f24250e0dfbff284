// Stand-in of the host bridge (Tamersoft.DexToNET): test hook, no member of the bridge. The file dialogs that
// the add-ins show (WinForms' SaveFileDialog and OpenFileDialog, under Mono a managed modal form) are answered
// in the user's place, as DexMessageBox.Answers answers message boxes, so unattended runs don't block.
namespace Tamersoft.DexToNET
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    public static class FileDialogAnswers
    {
        private static readonly Queue<string> Answers = new Queue<string>();

        /// <summary>
        /// Answers the next file dialog: types the file name and presses its OK (Save/Open) button, or, for
        /// null, presses its Cancel button.
        /// </summary>
        public static void Enqueue(string fileName)
        {
            if (Answers.Count == 0)
            {
                Application.Idle += Answer;
            }

            Answers.Enqueue(fileName);
        }

        /// <summary>Drops the answers not used.</summary>
        public static void Clear()
        {
            Answers.Clear();
            Application.Idle -= Answer;
        }

        private static void Answer(object sender, EventArgs e)
        {
            Form dialog = Application.OpenForms.Cast<Form>()
                .FirstOrDefault(f => f.Modal && f.GetType().DeclaringType == typeof(CommonDialog));
            if (dialog == null || Answers.Count == 0)
            {
                return;
            }

            string fileName = Answers.Dequeue();
            if (Answers.Count == 0)
            {
                Application.Idle -= Answer;
            }

            if (fileName == null)
            {
                dialog.CancelButton.PerformClick();
                return;
            }

            // The file name box: the one editable plain combo box (the file type list is a drop-down list).
            ComboBox nameBox = Controls(dialog).OfType<ComboBox>()
                .First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
            nameBox.Text = fileName;
            dialog.AcceptButton.PerformClick();
        }

        private static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Controls(child))
                {
                    yield return grandChild;
                }
            }
        }
    }
}
