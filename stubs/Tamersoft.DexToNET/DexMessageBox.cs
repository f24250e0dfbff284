// Stand-in of the host bridge (Tamersoft.DexToNET): the host's message box. A real MessageBox; every
// message is recorded (Shown), and an answer queued by a test or a try (Answers) is returned instead of
// showing the box, so unattended runs don't block; without a host window nothing is shown (answer None).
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
            if (owner == null)
            {
                return DialogResult.None;
            }

            return MessageBox.Show(owner, text, "GP", buttons, icon);
        }
    }
}
