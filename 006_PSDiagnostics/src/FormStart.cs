/*
 * Lets the user pick a source and a result .mmx file and an optional description, then runs
 * MMXUpgrader on them. The form itself is the IDeployLog passed to Run, so the upgrader's
 * messages, the closing "Done" and the text of any exception all reach tbLog through LogString.
 */
using System;
using System.Windows.Forms;

using JalveTia;

namespace PSDiagnostics
{
    public partial class FormStart : Form, IDeployLog
    {
        public FormStart()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The dialog opens at the path already in the field; Cancel leaves the field as it was.
        /// </summary>
        private void bSourceBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Trend files (*.mmx)|*.mmx|All files (*.*)|*.*";
            dlg.FileName = tbSource.Text;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                tbSource.Text = dlg.FileName;
            }
        }

        private void bResultBrowse_Click(object sender, EventArgs e)
        {
            // Same as the source browse, but with a save dialog, so a file that does not exist yet
            // can be named.
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Trend files (*.mmx)|*.mmx|All files (*.*)|*.*";
            dlg.FileName = tbResult.Text;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                tbResult.Text = dlg.FileName;
            }
        }

        //-------------------------------------------------------------
        // Upgrade source .mmx to result .mmx, an empty field or missing file is logged as error
        private void bRun_Click(object sender, EventArgs e)
        {
            // Any exception from setting up or running the upgrader is caught and logged, so the
            // form stays usable; "Done" is logged only when Run returns normally.
            try
            {
                var upgrader = new MMXUpgrader();
                upgrader.SourceMMX = tbSource.Text;
                upgrader.ResultMMX = tbResult.Text;
                // no description keeps the one the file has
                upgrader.Description = tbDescription.Text == "" ? null : tbDescription.Text;
                upgrader.Run(this);
                Info("Done");
            }
            catch (Exception ex)
            {
                // The message goes in as an argument, not as the format, so braces in it are not
                // read as placeholders by string.Format.
                Error("{0}", ex.Message);
            }
        }

        #region Log Handling
        void LogString(bool error, string format, params object[] obj)
        {
            // string.Format throws FormatException when the format has a placeholder with no
            // matching argument, such as "{1}" with one argument.
            string msg = string.Format(format, obj);
            if (error) msg = "ERROR: " + msg;

            tbLog.Text = tbLog.Text + msg + "\r\n"; // do NOT use AppendText, it messes up character order!!
            tbLog.SelectionStart = tbLog.Text.Length; // Keeps it scrolled at bottom - track new log entries
        }

        public void Info(string format, params object[] obj)
        {
            LogString(false, format, obj);
        }

        /// <summary>
        /// Differs from Info only by the "ERROR: " prefix that LogString adds.
        /// </summary>
        public void Error(string format, params object[] obj)
        {
            LogString(true, format, obj);
        }
        #endregion
    }
}
