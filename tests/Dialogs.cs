using System;
using System.Linq;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Finding controls and answering message boxes in the window tests.
    /// </summary>
    static class Dialogs
    {
        /// <summary>
        /// Answers the next message box shown on this thread; the function gives its caption, or null
        /// while none came.
        /// </summary>
        public static Func<string> AnswerNextBox(DialogResult answer)
        {
            string caption = null;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box == null) return;
                timer.Dispose();
                caption = box.Text;
                box.DialogResult = answer;
            };
            timer.Start();
            return () => caption;
        }

        public static T C<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static Action Click(Control parent, string button)
        {
            return () => C<Button>(parent, button).PerformClick();
        }
    }
}
