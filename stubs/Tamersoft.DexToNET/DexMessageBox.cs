// Stand-in of the host bridge (Tamersoft.DexToNET): the host's message box. A real MessageBox; every
// message is recorded (Shown), and an answer queued by a test or a try (Answers) is returned instead of
// showing the box, so unattended runs don't block; without a host window nothing is shown (answer None),
// unless the program runs for a person (ShowWithoutHostWindow).
namespace Tamersoft.DexToNET
{
    using System.Collections.Generic;
    using System.Windows.Forms;

    public static class DexMessageBox
    {
        /// <summary>Every message shown since the host started (test hook; the host stand-in clears it on start).</summary>
        public static readonly List<string> Shown = new List<string>();

        /// <summary>Answers to give in turn instead of showing the box (test hook).</summary>
        public static readonly Queue<DialogResult> Answers = new Queue<DialogResult>();

        /// <summary>
        /// Set by the host program (GPHost.exe): a message shown while the host has no window (an add-in's start)
        /// is shown without an owner. Tests leave it unset.
        /// </summary>
        public static bool ShowWithoutHostWindow;

        public static DialogResult Show(DexApplication application, string text)
        {
            return Show(application, text, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(DexApplication application, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Shown.Add(text);
            if (Answers.Count > 0)
            {
                return Answers.Dequeue();
            }

            // Without a host window (a test with nothing queued) no user is there to answer.
            Form owner = application != null ? application.MainWindow : null;
            if (owner == null && !ShowWithoutHostWindow)
            {
                return DialogResult.None;
            }

            return MessageBox.Show(owner, text, "GP", buttons, icon);
        }
    }
}
