/*
 * Builds a modal dialog that edits a copy of the stored implant settings plus the local log level,
 * and writes them back only when the dialog closes with OK. The constructor loads the settings
 * twice from the settings file: _tempSettings receives every edit, while _origSettings stays as
 * loaded so the two can be compared on close. Button handlers change only the controls or
 * _tempSettings in memory. ImplantSettingsForm_FormClosing then copies every control value into
 * _tempSettings, sets _settingsChanged by comparing the XML of both objects, saves, and saves the
 * log level when PSLog allows it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.Linq;
using SolsaTo;

namespace iElecGeometryGenerator
{
    public partial class ImplantSettingsForm : Form
    {
        /// <summary>
        /// Set only when closing with OK, so a caller can read it after ShowDialog returns.
        /// </summary>
        public bool _settingsChanged = false;
        public SolsaTo.Settings _tempSettings = null;
        public SolsaTo.Settings _origSettings = null;
        private bool _selectAll = true;
        public SolsaTo.PSLog.Settings _localLogSettings = null;
        private bool _localLogSettingsCanBeSaved = false;

        public ImplantSettingsForm()
        {
            InitializeComponent();

            // (Temporarily) copy settings from those currently set in the Settings file.
            _tempSettings = SolsaTo.Settings.GetSettingsFromPermFile();
            // A second, separate load, so edits to _tempSettings never reach this baseline used
            // for the comparison on close.
            _origSettings = SolsaTo.Settings.GetSettingsFromPermFile();

            // Set up electrode type combobox widget.
            foreach (string name in Enum.GetNames(typeof(SolsaTo.ElecType)))
                this.elecTypeComboBox.Items.Add(name);

            this.currentUserTextBox.Text = _tempSettings.StudyCreator;
            this.elecTypeComboBox.SelectedIndex = (int)_tempSettings.DefaultElecType;
            this.spacingTextBox.Text = _tempSettings.DefaultElecSpacingMm.ToString();
            this.ignore1020CheckBox.Checked = _tempSettings.ignore10_20Chans;
            // The NumericUpDown setter throws if the stored value lies outside the control's 1 to
            // 1000 range.
            this.nChansPerTrendNumericUpDown.Value = _tempSettings.DefaultMaxChansPerChanList;
            UpdateNonEegChanListBox();

            //Set up radio buttons/boxes for setting the percentage of channels per electrode trend.
            this.usePercentOfChans_radioButton.Checked = _tempSettings.DivideGroupsByProportion;
            // Converts a proportion to a percent and rounds: 0.5 becomes 50, and 0.29 becomes 29
            // although 0.29 * 100 is 28.999…. Value must be between 1 and the control's maximum,
            // or the setter throws.
            this.pcntChansPerTrendNumUpDown.Value = (int)Math.Round(_tempSettings.DefaultProportionChansPerChanList * 100);
            // Enabled is set directly because the designer already checks this radio button, so
            // assigning true raises no CheckedChanged to do it.
            this.pcntChansPerTrendNumUpDown.Enabled = this.usePercentOfChans_radioButton.Checked;
            // Both buttons sit in the same container, so checking one unchecks the other and their
            // CheckedChanged handlers keep the matching up-down enabled.
            this.useNchans_radioButton.Checked = !_tempSettings.DivideGroupsByProportion;
            this.nChansPerTrendNumericUpDown.Enabled = this.useNchans_radioButton.Checked;

            // Now the one-of-a-kind for the local log severity level...
            _localLogSettings = PSLog.CurrentSettings;
            var sevLevs = PSLog.GetLogLevelNames();
            int defaultIndex = -1;
            foreach (var sv in sevLevs)
            {
                int n = this.logSeverityAllComboBox.Items.Add(sv);
                // Case-insensitive, and only the first matching name is used; with no match the
                // first level in the list is selected.
                if (defaultIndex < 0 && string.Compare(_localLogSettings.sLogLevelAll, sv, true) == 0)
                    defaultIndex = n;
            }
            this.logSeverityAllComboBox.SelectedIndex = (defaultIndex < 0) ? 0 : defaultIndex;
            // When false, the level is shown but locked, and FormClosing leaves the log settings
            // untouched.
            _localLogSettingsCanBeSaved = PSLog.CurrentSettingsCanBeSaved();
            if (!_localLogSettingsCanBeSaved)
            {
                this.logSettingsDisabled.Visible = true;
                this.logSeverityAllComboBox.Enabled = false;
                this.logSeverityAllLabel.Enabled = false;
            }
        }

        private void ImplantSettingsForm_Load(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(currentUserLabel, "Name of the user creating the implant study.");
            toolTip1.SetToolTip(currentUserTextBox, "Name of the user creating the implant study.");

            toolTip1.SetToolTip(defaultElecTypeLabel, "Default type of intracranial electrode.");
            toolTip1.SetToolTip(elecTypeComboBox, "Default type of intracranial electrode.");

            toolTip1.SetToolTip(defaultElecSpacingLabel, "Default intercontact spacing in millimeters.");
            toolTip1.SetToolTip(spacingTextBox, "Default intercontact spacing in millimeters.");

            toolTip1.SetToolTip(usePercentOfChans_radioButton, "If checked, each electrode group will be divided into subgroups for multi-channel trends based on the desired percentage of channels per subgroup.");
            toolTip1.SetToolTip(pcntChansPerTrendNumUpDown, "Default percentage of channels from each electrode group that will be averaged in multi-channel trends.");
            toolTip1.SetToolTip(useNchans_radioButton, "If checked, this is the default maximum number of channels from each electrode group that will be averaged in multi-channel trends.");
            toolTip1.SetToolTip(nChansPerTrendNumericUpDown, "Default maximum number of channels from each electrode group that will be averaged in multi-channel trends.");

            toolTip1.SetToolTip(ignore1020CheckBox, "If checked, electrodes with 10-20 names will be treated as scalp electrodes and not included in iEEG trends or localization.");

            toolTip1.SetToolTip(editLateralityNameRulesButton, "Click to view/edit the rules used to determine if an electrode is in the left or right hemisphere based on its name.");
            toolTip1.SetToolTip(spacingTextBox, "Default intercontact spacing in millimeters.");

            toolTip1.SetToolTip(nonEegChanLabel, "Names of non-EEG channels. Non-EEG channels will not be included in iEEG trends or localization.");
            toolTip1.SetToolTip(nonEegChanListBox, "If checked, that channel will not be included in iEEG trends or localization.");
            toolTip1.SetToolTip(toggleSelectAllButton, "Checks/Unchecks all channels in Non-EEG Channels.");
            toolTip1.SetToolTip(addNonEegChanButton, "Add a new channel to Non-EEG Channels.");
            toolTip1.SetToolTip(deleteNonEegChanButton, "Removes all checked non-EEG channels from the list of possible non-EEG channels.");
            toolTip1.SetToolTip(resetDefaultNonEegChanButton, "Resets the list of possible non-EEG channels to the default set.");

            toolTip1.SetToolTip(logSeverityAllComboBox, "The granularity of data recorded to the app log, which is useful for debugging.");
            toolTip1.SetToolTip(logSeverityAllLabel, "The granularity of data recorded to the app log, which is useful for debugging.");

            toolTip1.SetToolTip(continueButton, "Save changes and close form.");
            toolTip1.SetToolTip(cancelButton, "Close form without saving any changes.");
        }

        private void selectAllButton_Click(object sender, EventArgs e)
        {
            // _selectAll starts true and UpdateNonEegChanListBox sets it back to true, so the
            // first click unchecks every item and the next click checks them all again.
            _selectAll = !_selectAll;
            for (int i = 0; i < nonEegChanListBox.Items.Count; ++i)
                nonEegChanListBox.SetItemChecked(i, _selectAll);
        }

        private void resetDefaultNonEegChanButton_Click(object sender, EventArgs e)
        {
            ResetNonEegSettings();
        }

        private void spacingTextBox_Leave(object sender, EventArgs e)
        {
            CheckSpacingTextBoxValidity();
        }

        private void spacingTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Every key-up is marked handled; only Return triggers validation here, while leaving
            // the box validates through spacingTextBox_Leave.
            e.Handled = true;
            if (e.KeyCode == Keys.Return)
                CheckSpacingTextBoxValidity();
        }
        private void spacingTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Prevent the dame *bing* sound on return key.
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void editLateralityNameRulesButton_Click(object sender, EventArgs e)
        {
            // The rule dialog edits the settings object passed to it.
            ElecHemiNameRuleForm form = new ElecHemiNameRuleForm(_tempSettings);
            form.ShowDialog();
            // Whatever that dialog holds when it closes replaces _tempSettings; no dialog result
            // is checked.
            _tempSettings = form._tempSettings.ShallowCopy();
        }

        private void addNonEegChanButton_Click(object sender, EventArgs e)
        {
            AddNonEegChanNameForm form = new AddNonEegChanNameForm();
            form.ShowDialog();
            if (form.DialogResult == DialogResult.OK &&
                form._newNonEegChanName != "")
            {
                // New names start checked and are added as typed, without comparing them to the
                // existing items.
                nonEegChanListBox.Items.Add(form._newNonEegChanName, true);
            }
        }

        private void deleteNonEegChanButton_Click(object sender, EventArgs e)
        {
            // Checked items are gathered first and removed afterwards, because removing by index
            // inside the loop would shift the later indices and skip items.
            List<object> checkedNames = new List<object>();
            for (int i = 0; i < nonEegChanListBox.Items.Count; ++i)
                if (nonEegChanListBox.GetItemChecked(i))
                    checkedNames.Add(nonEegChanListBox.Items[i]);

            foreach (var chName in checkedNames)
            {
                nonEegChanListBox.Items.Remove(chName);
            }
        }

        private void continueButton_Click(object sender, EventArgs e)
        {
            // FormClosing reads this value, so it must be set before Close; any other way of
            // closing, the window's close box included, saves nothing.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// All writes happen here rather than in the OK handler, so they run after DialogResult is
        /// set and on any path that closes the form with OK.
        /// </summary>
        private void ImplantSettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.DialogResult == DialogResult.OK)
            {
                _tempSettings.StudyCreator = this.currentUserTextBox.Text;
                _tempSettings.DefaultElecType = (ElecType)this.elecTypeComboBox.SelectedIndex;
                // Parsed with the current culture, the same as in CheckSpacingTextBoxValidity, so
                // whether "2.5" or "2,5" is accepted depends on the regional setting. A spacing that
                // is no number gets the same warning and leaves the stored one.
                if (Double.TryParse(this.spacingTextBox.Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out double spacingMm))
                    _tempSettings.DefaultElecSpacingMm = spacingMm;
                else
                    CheckSpacingTextBoxValidity();
                _tempSettings.ignore10_20Chans = this.ignore1020CheckBox.Checked;
                _tempSettings.DefaultMaxChansPerChanList = (int)this.nChansPerTrendNumericUpDown.Value;
                // Turns the percent back into a proportion: 50 becomes 0.5.
                _tempSettings.DefaultProportionChansPerChanList = (double)this.pcntChansPerTrendNumUpDown.Value / 100;

                // The stored list is rebuilt from checked items only, so a name left unchecked is
                // dropped from the settings and is absent the next time the form opens.
                _tempSettings.NonEegChanPrefixes.Clear();
                for (int i = 0; i < nonEegChanListBox.Items.Count; ++i)
                    if (nonEegChanListBox.GetItemChecked(i))
                        _tempSettings.NonEegChanPrefixes.Add(nonEegChanListBox.Items[i].ToString());

                _tempSettings.DivideGroupsByProportion = this.usePercentOfChans_radioButton.Checked;

                // (Re)save the new settings.
                string origSettingsStr = FileMgmt.Object2Xml(_origSettings);
                string tempSettingsStr = FileMgmt.Object2Xml(_tempSettings);
                // Any field that serializes differently, down to a name's order in the list,
                // counts as a change; the settings are saved either way.
                _settingsChanged = !origSettingsStr.Equals(tempSettingsStr);
                _tempSettings.SaveSettings();

                if (_localLogSettingsCanBeSaved)
                {
                    // Text is one of the level names added in the constructor, because the combo
                    // box is a drop-down list.
                    _localLogSettings.sLogLevelAll = this.logSeverityAllComboBox.Text;
                    PSLog.CurrentSettingSaveIfDifferent(_localLogSettings, false);
                }
            }
        }

        /// <summary>
        /// Only reports a bad spacing and puts focus back on the box; it writes nothing to
        /// _tempSettings.
        /// </summary>
        private void CheckSpacingTextBoxValidity()
        {
            bool valid = true;
            try
            {
                // Double.Parse without explicit styles accepts the same Float and AllowThousands
                // forms as the TryParse in FormClosing, so both agree on what counts as valid.
                Double.Parse(spacingTextBox.Text, CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                Nothing.NoOp(ex);
                valid = false;
            }
            if (!valid)
            {
                MessageBox.Show("Illegal value for Default iElectrode Spacing.", "",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                spacingTextBox.Focus();
            }
        }

        /// <summary>
        /// Pending adds and deletes in the list are discarded, because the list is rebuilt from the
        /// defaults just set on _tempSettings.
        /// </summary>
        private void ResetNonEegSettings()
        {
            _tempSettings.ResetNonEegChannelsToDefaults();
            UpdateNonEegChanListBox();
        }

        private void UpdateNonEegChanListBox()
        {
            // Every name is shown checked, matching _selectAll set back to true; an empty list
            // leaves _selectAll as it was.
            nonEegChanListBox.Items.Clear();
            foreach (var pfx in _tempSettings.NonEegChanPrefixes)
            {
                _selectAll = true;
                nonEegChanListBox.Items.Add(pfx, _selectAll);
            }
        }

        private void useNchans_radioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps only the up-down whose mode is selected editable; FormClosing still saves both
            // values.
            this.nChansPerTrendNumericUpDown.Enabled = useNchans_radioButton.Checked;
        }

        private void usePercentOfChans_radioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.pcntChansPerTrendNumUpDown.Enabled = this.usePercentOfChans_radioButton.Checked;
        }
    }
}
