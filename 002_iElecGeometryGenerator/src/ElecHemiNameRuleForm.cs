/*
 * A dialog for editing the left and right hemisphere naming conventions and the laterality rule of
 * a Settings object. The constructor keeps one shallow copy of the incoming settings as the
 * original and another as the working copy. LoadSettings refreshes the working copy from the
 * original and pushes its values into the controls. The three rule radio buttons enable or disable
 * the left and right control groups. On closing with OK, the control values are written back into
 * _tempSettings.
 */
using System;
using System.Windows.Forms;
using SolsaTo;
using log4net;

namespace iElecGeometryGenerator
{
    public partial class ElecHemiNameRuleForm : Form
    {
        /// <summary>
        /// Holds the edited result after an OK close. Any other way of closing leaves it as the
        /// last copy taken from _origSettings.
        /// </summary>
        public Settings _tempSettings;
        /// <summary>
        /// The baseline that Reset returns to. It is never changed after the constructor.
        /// </summary>
        private Settings _origSettings;


        public ElecHemiNameRuleForm(Settings incomingSettings)
        {
            PSLog.iElecGeoGen.Debug("Starting ElecHemiNameRuleForm");

            InitializeComponent();
            _origSettings = incomingSettings.ShallowCopy();
            _tempSettings = incomingSettings.ShallowCopy();

            // Setting the rule radio buttons here fires their CheckedChanged handlers, so the
            // enabled state of the controls matches the loaded rule.
            this.LoadSettings();
        }

        private void leftRuleOnlyRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking a radio button also raises CheckedChanged, so only the button that became
            // checked reacts.
            if (this.leftRuleOnlyRadioButton.Checked)
            {
                this.ToggleLeftCtrls(true);
                this.ToggleRightCtrls(false);
            }
        }
        private void rightRuleOnlyRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rightRuleOnlyRadioButton.Checked)
            {
                this.ToggleLeftCtrls(false);
                this.ToggleRightCtrls(true);
            }
        }

        private void nonLateralizedPossibleRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (this.nonLateralizedPossibleRadioButton.Checked)
            {
                this.ToggleLeftCtrls(true);
                this.ToggleRightCtrls(true);
            }
        }
        private void ToggleLeftCtrls(bool enabled)
        {
            this.leftTextBox.Enabled = enabled;
            this.leftPrefixRadioButton.Enabled = enabled;
            this.leftSuffixRadioButton.Enabled = enabled;
            this.leftDescripLabel.Enabled = enabled;
        }
        private void ToggleRightCtrls(bool enabled)
        {
            this.rightTextBox.Enabled = enabled;
            this.rightPrefixRadioButton.Enabled = enabled;
            this.rightSuffixRadioButton.Enabled = enabled;
            this.rightDescripLabel.Enabled = enabled;
        }

        private void saveChangesButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void resetButton_Click(object sender, EventArgs e)
        {
            this.LoadSettings();
        }
        private void LoadSettings()
        {
            // Drops any edits by taking a fresh copy of the original, which is why Reset restores
            // the dialog's opening state.
            this._tempSettings = this._origSettings.ShallowCopy();

            this.leftTextBox.Text = this._tempSettings.LeftHemNameConvention;
            // The left and right Prefix/Suffix pairs sit in different panels, so each pair
            // switches on its own, apart from the rule buttons.
            if (this._tempSettings.LeftHemNameConventionIsPrefix)
            {
                this.leftPrefixRadioButton.Checked = true;
            }
            else
            {
                this.leftSuffixRadioButton.Checked = true;
            }

            this.rightTextBox.Text = this._tempSettings.RightHemNameConvention;
            if (this._tempSettings.RightHemNameConventionIsPrefix)
            {
                this.rightPrefixRadioButton.Checked = true;
            }
            else
            {
                this.rightSuffixRadioButton.Checked = true;
            }

            // Any rule value other than these two shows the non-lateralized option.
            if (this._tempSettings.HemNamingConventionRule == HemNamingConventionRules.IfNotLeftMustBeRight)
            {
                this.leftRuleOnlyRadioButton.Checked = true;
            }
            else if (this._tempSettings.HemNamingConventionRule == HemNamingConventionRules.IfNotRightMustBeLeft)
            {
                this.rightRuleOnlyRadioButton.Checked = true;
            }
            else
            {
                this.nonLateralizedPossibleRadioButton.Checked = true;
            }

            return;
        }

        private void ElecHemiNameRuleForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.DialogResult == DialogResult.OK)
            {
                // Text and prefix choices are copied even from disabled controls. The rule picked
                // below decides which of them matters.
                this._tempSettings.LeftHemNameConvention = this.leftTextBox.Text;
                // Prefix is stored as true. Suffix is stored as false.
                this._tempSettings.LeftHemNameConventionIsPrefix = this.leftPrefixRadioButton.Checked;
                this._tempSettings.RightHemNameConvention = this.rightTextBox.Text;
                this._tempSettings.RightHemNameConventionIsPrefix = this.rightPrefixRadioButton.Checked;

                if (this.leftRuleOnlyRadioButton.Checked)
                {
                    this._tempSettings.HemNamingConventionRule = HemNamingConventionRules.IfNotLeftMustBeRight;
                }
                else if (this.rightRuleOnlyRadioButton.Checked)
                {
                    this._tempSettings.HemNamingConventionRule = HemNamingConventionRules.IfNotRightMustBeLeft;
                }
                else
                {
                    this._tempSettings.HemNamingConventionRule = HemNamingConventionRules.NeitherRightNorLeftPossible;
                }

                PSLog.iElecGeoGen.Debug("ElecHemiNameRuleForm: Saving settings to " + Settings.permSettingsFullFname);

            }//!if saving

            return;
        }
    }
}
