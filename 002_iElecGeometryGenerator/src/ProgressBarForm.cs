using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace iElecGeometryGenerator
{
    /// <summary>
    /// A modal window over long work: a running progress bar, the time taken so far and Cancel.
    /// </summary>
    public class ProgressBarForm : Form
    {
        private Label elapsedLabel;

        private ProgressBarForm(string title)
        {
            InitializeComponent();
            this.Text = title;
        }

        /// <summary>
        /// Runs the work on a worker thread while the window shows over the parent, and closes it
        /// when the work is done; an exception of the work is thrown here. Returns true when the
        /// user cancelled, in which case the work's results are not to be used.
        /// </summary>
        public static bool ProgressBarFormWrapper(Action work, string title, string units, Form parent)
        {
            ProgressBarForm form = new ProgressBarForm(title);
            DateTime start = DateTime.Now;
            Task task = Task.Run(work);
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += (s, e) =>
            {
                form.elapsedLabel.Text = string.Format("{0} {1}", (int)(DateTime.Now - start).TotalSeconds, units);
                if (task.IsCompleted)
                    form.DialogResult = DialogResult.OK;
            };
            timer.Start();
            bool cancelled = form.ShowDialog(parent) != DialogResult.OK;
            timer.Dispose();
            if (!cancelled)
                task.GetAwaiter().GetResult();
            return cancelled;
        }

        private void InitializeComponent()
        {
            ProgressBar progressBar = new ProgressBar();
            progressBar.Style = ProgressBarStyle.Marquee;
            progressBar.Location = new Point(12, 12);
            progressBar.Size = new Size(300, 23);

            elapsedLabel = new Label();
            elapsedLabel.Location = new Point(12, 45);
            elapsedLabel.Size = new Size(200, 20);

            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(237, 42);
            cancelButton.Size = new Size(75, 27);

            this.ClientSize = new Size(324, 78);
            this.Controls.AddRange(new Control[] { progressBar, elapsedLabel, cancelButton });
            this.CancelButton = cancelButton;
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
        }
    }
}
