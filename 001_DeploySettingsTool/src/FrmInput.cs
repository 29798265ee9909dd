/*
 * A fixed dialog with one text box. OK and Cancel close it through their DialogResult, and Enter
 * and Esc reach them as the accept and cancel buttons. The caller may set Input before showing the
 * dialog to prefill the box, and reads it after OK; the text comes back as typed, untrimmed and
 * possibly empty.
 */
using System;
using System.Windows.Forms;

namespace DeploySettingsTool
{
    /// <summary>
    /// Asks for a configuration name.
    /// </summary>
    public class FrmInput : Form
    {
        TextBox tbInput = new TextBox();

        public FrmInput()
        {
            Button bOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(136, 38) };
            Button bCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(217, 38) };
            tbInput.Location = new System.Drawing.Point(12, 12);
            tbInput.Size = new System.Drawing.Size(280, 20);

            Text = "Configuration name";
            ClientSize = new System.Drawing.Size(304, 73);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            AcceptButton = bOK;
            CancelButton = bCancel;
            Controls.AddRange(new Control[] { tbInput, bOK, bCancel });
        }

        public string Input
        {
            get { return tbInput.Text; }
            set { tbInput.Text = value; }
        }
    }
}
