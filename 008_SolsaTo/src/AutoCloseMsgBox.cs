using System.Drawing;
using System.Windows.Forms;

namespace SolsaTo
{
    /// <summary>
    /// A message that the active window was copied to the clipboard, which closes itself after a
    /// second.
    /// </summary>
    public class AutoCloseMsgBox : Form
    {
        public AutoCloseMsgBox()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(260, 50);
            Controls.Add(new Label { Text = "Window copied to clipboard.", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            var timer = new Timer { Interval = 1000 };
            timer.Tick += (s, e) => { timer.Dispose(); Close(); };
            Shown += (s, e) => timer.Start();
        }
    }
}
