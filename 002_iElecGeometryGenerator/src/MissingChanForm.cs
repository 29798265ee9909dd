/*
 * Fills a checked list with one item per electrode of the group. An item is checked when its
 * electrode is enabled, and marked when the implant's as-recorded mapping has no entry with this
 * group name and contact number. OK writes each check back to the Enabled flag on the given group
 * object itself; Cancel writes nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SolsaTo;

namespace iElecGeometryGenerator
{
    /// <summary>
    /// Lists the contacts of one electrode group, checked when enabled, so the user can uncheck
    /// contacts that are missing or disconnected; such contacts are left out of the montages'
    /// channel lists. The group given is edited in place on OK.
    /// </summary>
    public class MissingChanForm : Form
    {
        private ElecGroupInfo _elecGroupInfo;
        private CheckedListBox contactsListBox;

        public MissingChanForm(ElecGroupInfo elecGroupInfo, ImplantInfo implant)
        {
            PSLog.iElecGeoGen.Debug("Starting MissingChanForm for " + elecGroupInfo.Name);
            _elecGroupInfo = elecGroupInfo;
            InitializeComponent();

            for (int i = 0; i < elecGroupInfo.Electrodes.Count; i++)
            {
                // Contacts the recording has no channel for are marked, e.g. "LA3 (not recorded)".
                int contactNum = i + 1;
                string contact = elecGroupInfo.Name + contactNum;
                if (!implant.AsRecordedChanNameMapping.Exists(c => c.ElecGroupName == elecGroupInfo.Name && c.ContactNum == contactNum))
                    contact += " (not recorded)";
                contactsListBox.Items.Add(contact, elecGroupInfo.Electrodes[i].Enabled);
            }
        }

        private void InitializeComponent()
        {
            Label instructionsLabel = new Label();
            instructionsLabel.Text = "Uncheck the contacts that are missing or disconnected.";
            instructionsLabel.Location = new Point(12, 9);
            instructionsLabel.Size = new Size(360, 20);

            contactsListBox = new CheckedListBox();
            contactsListBox.Name = "contactsListBox";
            contactsListBox.CheckOnClick = true;
            contactsListBox.MultiColumn = true;
            contactsListBox.ColumnWidth = 120;
            contactsListBox.Location = new Point(12, 32);
            contactsListBox.Size = new Size(360, 200);

            Button okButton = new Button();
            okButton.Name = "okButton";
            okButton.Text = "OK";
            okButton.Location = new Point(216, 240);
            okButton.Size = new Size(75, 27);
            okButton.Click += new EventHandler(okButton_Click);

            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(297, 240);
            cancelButton.Size = new Size(75, 27);

            this.ClientSize = new Size(384, 276);
            this.Controls.AddRange(new Control[] { instructionsLabel, contactsListBox, okButton, cancelButton });
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Contacts of " + _elecGroupInfo.Name;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Item i matches Electrodes[i] because the items were added in electrode order and the
            // list is never changed afterwards.
            for (int i = 0; i < contactsListBox.Items.Count; i++)
                _elecGroupInfo.Electrodes[i].Enabled = contactsListBox.GetItemChecked(i);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
