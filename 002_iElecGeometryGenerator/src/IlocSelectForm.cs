/*
 * Loads each folder's implant info to list its implant name with the folder name, adds a last
 * entry for a new implant and preselects the first item. OK or a double-click turns the selected
 * list index into _selectedFolder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SolsaTo;

namespace iElecGeometryGenerator
{
    /// <summary>
    /// Offers the patient's implant folders whose recorded channels match the received ones, and a
    /// new implant. After OK, _selectedFolder is the index of the chosen folder, or -1 for a new
    /// implant.
    /// </summary>
    public class IlocSelectForm : Form
    {
        public int _selectedFolder = -1;
        private ListBox implantsListBox;

        public IlocSelectForm(List<string> implantDirs)
        {
            InitializeComponent();

            // Listed in the order given, so a list index is a folder index; the new implant comes last.
            foreach (string implantDir in implantDirs)
                implantsListBox.Items.Add(ImplantInfo.LoadImplantInfo(implantDir).ImplantName + " (" + Path.GetFileName(implantDir) + ")");
            implantsListBox.Items.Add("Create a new implant");
            implantsListBox.SelectedIndex = 0;
        }

        private void InitializeComponent()
        {
            Label instructionsLabel = new Label();
            instructionsLabel.Text = "Implants matching the recorded channels exist. Select one to edit, or create a new implant.";
            instructionsLabel.Location = new Point(12, 9);
            instructionsLabel.Size = new Size(400, 36);

            implantsListBox = new ListBox();
            implantsListBox.Name = "implantsListBox";
            implantsListBox.Location = new Point(12, 48);
            implantsListBox.Size = new Size(400, 124);
            implantsListBox.DoubleClick += new EventHandler(okButton_Click);

            Button okButton = new Button();
            okButton.Name = "okButton";
            okButton.Text = "OK";
            okButton.Location = new Point(256, 180);
            okButton.Size = new Size(75, 27);
            okButton.Click += new EventHandler(okButton_Click);

            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(337, 180);
            cancelButton.Size = new Size(75, 27);

            this.ClientSize = new Size(424, 216);
            this.Controls.AddRange(new Control[] { instructionsLabel, implantsListBox, okButton, cancelButton });
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Select iEEG Implant";
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // With 3 folders the list has 4 items: index 1 gives 1 and index 3 gives -1. With no
            // selection, SelectedIndex is -1, which also yields -1.
            _selectedFolder = implantsListBox.SelectedIndex < implantsListBox.Items.Count - 1 ? implantsListBox.SelectedIndex : -1;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
