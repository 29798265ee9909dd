/*
 * Reads four settings from PsCommonSettings into public fields when the form is created and shows
 * each one in a read-only row. The caller reads the same fields after OK to take them over. Field
 * initializers run before the constructor body, so the rows show exactly the values held in the
 * fields. A null path, or a type below zero, shows as "(not set)".
 */
using System;
using System.Windows.Forms;

using JalveTia;

namespace DeploySettingsTool
{
    /// <summary>
    /// Shows the settings this PC uses now; OK takes them over. A value this PC does not have is
    /// null (paths) or -1 (types) and is kept as it is.
    /// </summary>
    public class FrmCurParams : Form
    {
        public string DefPath = PsCommonSettings.CurrentSupportFilePath;
        public int PrefType = PsCommonSettings.CurrentPrefStoreType;
        public int UseShare = PsCommonSettings.CurrentShareType;
        public string SharePath = PsCommonSettings.CurrentSharePath;

        public FrmCurParams()
        {
            AddRow(0, "Definitions:", DefPath);
            AddRow(1, "Preferences:", PrefType < 0 ? null : PrefType.ToString());
            // The share number is cast to ShareTypes so the row shows the member's name; a number
            // that matches no member shows as its digits.
            AddRow(2, "Share:", UseShare < 0 ? null : ((PsCommonSettings.ShareTypes)UseShare).ToString());
            AddRow(3, "Share from:", SharePath);

            Button bOK = new Button { Text = "Take over", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(236, 112) };
            Button bCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(317, 112) };

            Text = "Current settings of this PC";
            ClientSize = new System.Drawing.Size(404, 147);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            AcceptButton = bOK;
            CancelButton = bCancel;
            Controls.AddRange(new Control[] { bOK, bCancel });
        }

        /// <summary>
        /// Rows are 24 pixels apart, and each label sits 3 pixels lower than its box; row 2 puts
        /// the label at y 63 and the box at y 60.
        /// </summary>
        void AddRow(int row, string caption, string value)
        {
            Controls.Add(new Label { Text = caption, AutoSize = true, Location = new System.Drawing.Point(12, 15 + row * 24) });
            Controls.Add(new TextBox { Text = value ?? "(not set)", ReadOnly = true, Location = new System.Drawing.Point(90, 12 + row * 24), Size = new System.Drawing.Size(302, 20) });
        }
    }
}
