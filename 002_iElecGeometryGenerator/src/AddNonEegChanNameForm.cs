/*
 * On OK the typed name is trimmed, stored in _newNonEegChanName, and the dialog closes with OK;
 * Cancel leaves the field as the empty string.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace iElecGeometryGenerator
{
    /// <summary>
    /// Asks for the name (prefix) of a channel to add to the non-EEG channels. The caller reads
    /// _newNonEegChanName after OK.
    /// </summary>
    public class AddNonEegChanNameForm : Form
    {
        public string _newNonEegChanName = "";
        private TextBox nameTextBox;

        public AddNonEegChanNameForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Label nameLabel = new Label();
            nameLabel.Text = "Non-EEG channel name:";
            nameLabel.Location = new Point(12, 12);
            nameLabel.Size = new Size(140, 20);

            nameTextBox = new TextBox();
            nameTextBox.Name = "nameTextBox";
            nameTextBox.Location = new Point(155, 9);
            nameTextBox.Size = new Size(150, 22);

            Button okButton = new Button();
            okButton.Name = "okButton";
            okButton.Text = "OK";
            okButton.Location = new Point(149, 42);
            okButton.Size = new Size(75, 27);
            okButton.Click += new EventHandler(okButton_Click);

            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(230, 42);
            cancelButton.Size = new Size(75, 27);

            this.ClientSize = new Size(317, 78);
            this.Controls.AddRange(new Control[] { nameLabel, nameTextBox, okButton, cancelButton });
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Add Non-EEG Channel";
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // A blank entry still closes with OK and leaves an empty name.
            _newNonEegChanName = nameTextBox.Text.Trim();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
