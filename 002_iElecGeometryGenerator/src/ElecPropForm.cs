/*
 * Copies one group with DeepCopy and fills the controls from the copy. On OK it checks the name,
 * writes every control's value into the copy and closes with OK. The implant's list is only read,
 * so on Cancel the copy goes unused and the list stays unchanged; the caller decides whether to
 * store _tempElecGroupInfo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SolsaTo;

namespace iElecGeometryGenerator
{
    /// <summary>
    /// Edits the properties of one electrode group of the implant's list, given by its index. The
    /// dialog works on a copy; the caller reads _tempElecGroupInfo after OK.
    /// </summary>
    public class ElecPropForm : Form
    {
        /// <summary>
        /// The only use case, and it changes just the window title.
        /// </summary>
        public enum UseCase { add };

        public ElecGroupInfo _tempElecGroupInfo;
        private List<ElecGroupInfo> _implantElecGroups;
        private int _groupIndex;

        private TextBox nameTextBox;
        private NumericUpDown rowsNumericUpDown;
        private NumericUpDown colsNumericUpDown;
        private NumericUpDown spacingNumericUpDown;
        private ComboBox hemisphereComboBox;
        private ComboBox typeComboBox;
        private NumericUpDown chansPerTrendNumericUpDown;

        public ElecPropForm(List<ElecGroupInfo> implantElecGroups, int groupindex, UseCase useCase)
        {
            PSLog.iElecGeoGen.Debug("Starting ElecPropForm: " + useCase);
            _implantElecGroups = implantElecGroups;
            _groupIndex = groupindex;
            _tempElecGroupInfo = implantElecGroups[groupindex].DeepCopy();
            InitializeComponent();
            if (useCase == UseCase.add)
                this.Text = "Add iEEG Electrode Group";

            nameTextBox.Text = _tempElecGroupInfo.Name;
            // The copy's values must lie within the ranges set in InitializeComponent, or the
            // assignment throws. Rows and columns run from 1 to 1000, and the other number boxes
            // from 0 to 1000.
            rowsNumericUpDown.Value = _tempElecGroupInfo.Dimensions[0];
            colsNumericUpDown.Value = _tempElecGroupInfo.Dimensions[1];
            spacingNumericUpDown.Value = (decimal)_tempElecGroupInfo.SpacingMm;
            hemisphereComboBox.Items.AddRange(Enum.GetNames(typeof(ElecHemLoc)));
            // The combo index is taken as the enum value, so the members must be numbered 0, 1, 2
            // in order.
            hemisphereComboBox.SelectedIndex = (int)_tempElecGroupInfo.Electrodes[0].CerebHemi;
            typeComboBox.Items.AddRange(Enum.GetNames(typeof(ElecType)));
            typeComboBox.SelectedIndex = (int)_tempElecGroupInfo.Type;
            chansPerTrendNumericUpDown.Value = _tempElecGroupInfo.MaxChansPerChanList;
        }

        private void InitializeComponent()
        {
            nameTextBox = new TextBox();
            nameTextBox.Name = "nameTextBox";
            rowsNumericUpDown = new NumericUpDown();
            rowsNumericUpDown.Minimum = 1;
            colsNumericUpDown = new NumericUpDown();
            colsNumericUpDown.Minimum = 1;
            spacingNumericUpDown = new NumericUpDown();
            spacingNumericUpDown.DecimalPlaces = 1;
            hemisphereComboBox = new ComboBox();
            hemisphereComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            typeComboBox = new ComboBox();
            typeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            chansPerTrendNumericUpDown = new NumericUpDown();

            // one label and its control per line
            string[] labels = { "Name", "Rows", "Columns", "Spacing (mm)", "Hemisphere", "Type", "Chans/Trend" };
            Control[] ctrls = { nameTextBox, rowsNumericUpDown, colsNumericUpDown, spacingNumericUpDown, hemisphereComboBox, typeComboBox, chansPerTrendNumericUpDown };
            for (int i = 0; i < labels.Length; i++)
            {
                Label label = new Label();
                label.Text = labels[i];
                label.Location = new Point(12, 15 + 30 * i);
                label.Size = new Size(100, 20);
                ctrls[i].Location = new Point(115, 12 + 30 * i);
                ctrls[i].Size = new Size(130, 22);
                if (ctrls[i] is NumericUpDown number)
                    number.Maximum = 1000;
                this.Controls.Add(label);
                this.Controls.Add(ctrls[i]);
            }

            Button okButton = new Button();
            okButton.Name = "okButton";
            okButton.Text = "OK";
            okButton.Location = new Point(89, 225);
            okButton.Size = new Size(75, 27);
            okButton.Click += new EventHandler(okButton_Click);

            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(170, 225);
            cancelButton.Size = new Size(75, 27);

            this.ClientSize = new Size(257, 262);
            this.Controls.Add(okButton);
            this.Controls.Add(cancelButton);
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "iEEG Electrode Group";
        }

        /// <summary>
        /// The window finds a group's row by its name, so the name must be given and differ from
        /// the other groups' names.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            string name = nameTextBox.Text.Trim();
            // The trimmed name is compared exactly with every other group's name, and the edited
            // group may keep its own. Renaming group 2 to group 0's name is refused, while leaving
            // group 2's name unchanged passes.
            if (name == "" || _implantElecGroups.Exists(g => g.Name == name && _implantElecGroups.IndexOf(g) != _groupIndex))
            {
                MessageBox.Show("Give the electrode group a name that no other group has.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                nameTextBox.Focus();
                return;
            }

            _tempElecGroupInfo.Name = name;
            _tempElecGroupInfo.SetDimensions((int)rowsNumericUpDown.Value, (int)colsNumericUpDown.Value);
            _tempElecGroupInfo.SpacingMm = (double)spacingNumericUpDown.Value;
            _tempElecGroupInfo.SetCerebHemisphere((ElecHemLoc)hemisphereComboBox.SelectedIndex);
            _tempElecGroupInfo.Type = (ElecType)typeComboBox.SelectedIndex;
            _tempElecGroupInfo.MaxChansPerChanList = (int)chansPerTrendNumericUpDown.Value;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
