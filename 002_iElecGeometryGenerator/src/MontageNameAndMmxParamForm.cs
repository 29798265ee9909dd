using System;
using System.IO;
using System.Windows.Forms;
using SolsaTo;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace iElecGeometryGenerator
{
    /// <summary>
    /// Dialog for naming the iEEG montages to generate and setting trend (mmx) parameters. Results
    /// are read from the public name fields and _tempMmxSettings after it closes.
    /// </summary>
    public class MontageNameAndMmxParamForm : Form
    {
        public string _implantName = "";
        public string _bipolarMontageName = "";
        public string _avgRefMontageName = "";
        public string _avgRefOlapMontageName = "";
        public string _referentialMontageName = "";
        public string _referentialOlapMontageName = "";
        public string _patientImagingRootDir = "";

        public bool _mmxSettingsChanged = false;
        public MmxSettings _tempMmxSettings = new MmxSettings();
        public MmxSettings _origMmxSettings = new MmxSettings();

        bool _formInitializing = true;
        List<string> _inRecordedContactNames = new List<string>();
        List<int> _possibleFreqResolutions = new List<int> { 1, 2, 4, 8, 16 };
        int _nRefChan = 0;
        int _nBiChan = 0;
        bool _gridsExist = false;
        List<Control> gridBiChanCtrls = new List<Control>();
        ImplantInfo _implant;

        #region DEFAULT DESIGNER CODE
        private System.ComponentModel.IContainer components;

        #region BUTTONS, TEXT BOXES, MENUS AND LABELS

        private System.Windows.Forms.TextBox bipolarMntgNameTextBox;
        private System.Windows.Forms.Label instructionsLabel;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button continueButton;
        private System.Windows.Forms.Button resetButton;
        private System.Windows.Forms.Label typeLabel;
        private System.Windows.Forms.CheckBox bipolarCheckBox;
        private System.Windows.Forms.CheckBox avgRefOlapCheckBox;
        private System.Windows.Forms.CheckBox refOlapCheckBox;
        private System.Windows.Forms.TextBox avgRefOlapMntgNameTextBox;
        private System.Windows.Forms.TextBox refOlapMntgNameTextBox;
        private System.Windows.Forms.TextBox refMntgNameTextBox;
        private System.Windows.Forms.CheckBox refCheckBox;
        private System.Windows.Forms.Label trendParams_label;
        private System.Windows.Forms.CheckBox genMmx_checkBox;
        private System.Windows.Forms.ComboBox ecgChanName_comboBox;
        private System.Windows.Forms.Label ecgChanName_label;
        private ToolTip toolTip1;
        private Label sgramEpochDur_label;
        private GroupBox mmxCtrls_groupBox;
        private Label sgramEpochStep_label;
        private TextBox sgramEpochStep_textBox;
        private NumericUpDown maxFreq_numericUpDown;
        private Label maxFreq_label;
        private ComboBox freqResolution_comboBox;
        private Label freqResolution_label;
        private Label mg2FileSize_label;
        private Label maxRecordDur_label;
        private Button fileSizeHelp_button;
        private RadioButton gridRows_radioButton;
        private RadioButton gridColumns_radioButton;
        private RadioButton gridRowsAndColumns_radioButton;
        private Label gridBipolarChans_label;
        private CheckBox avgRefCheckBox;
        private TextBox avgRefMntgNameTextBox;
        private Label mmxRef_label;
        private ComboBox mmxRef_comboBox;
        private ComboBox sgramEpochDur_comboBox;
        private CheckBox includeNonIntraChan_checkBox;
        private CheckBox addScalpTrends_checkBox;

        #endregion


        #endregion

        /// <summary>
        /// Builds the dialog from the parent's settings. _formInitializing stays true until the
        /// end, so the handlers that check it ignore the programmatic control changes made here.
        /// </summary>
        public MontageNameAndMmxParamForm(string implantName, string patientImagingRootDir, MmxSettings parentMmxSettings, ImplantInfo implant, List<string> nonIEegChanNames)
        {
            _formInitializing = true;
            InitializeComponent();  // You need this

            addScalpTrends_checkBox.Enabled = false;
            foreach (string chanName in nonIEegChanNames)
            {
                if (Settings.Is1020Chan(chanName))
                {
                    addScalpTrends_checkBox.Enabled = true;
                    break;
                }
            }
            // Scalp trend merging is only possible when at least one 10-20 channel was recorded.
            // It is cleared before the settings are cloned, so Reset cannot bring it back.
            if (!addScalpTrends_checkBox.Enabled)
                parentMmxSettings.MergeWithScalpMmx = false;
            addScalpTrends_checkBox.Checked = parentMmxSettings.MergeWithScalpMmx;

            _implant = implant;
            gridBiChanCtrls = new List<Control> { gridBipolarChans_label, gridColumns_radioButton, gridRows_radioButton, gridRowsAndColumns_radioButton };
            foreach (ElecGroupInfo elecGroupInfo in implant.HardwareElecGroupInfo)
            {
                if (elecGroupInfo.IsGrid())
                {
                    _gridsExist = true;
                    break;
                }
            }
            foreach (Control ctrl in gridBiChanCtrls)
                ctrl.Visible = _gridsExist;

            // The radio buttons are set while _formInitializing is true, so their handlers do not
            // recount bipolar channels yet.
            if (parentMmxSettings.GridNeighborType == GridNeighborTypes.Rows)                
                gridRows_radioButton.Checked = true;
            else if (parentMmxSettings.GridNeighborType == GridNeighborTypes.Columns)
                gridColumns_radioButton.Checked = true;
            else
                gridRowsAndColumns_radioButton.Checked = true;

            _implantName = implantName;
            _patientImagingRootDir = patientImagingRootDir;
            // Default names are filled in before the montage checkboxes are set. The checkbox
            // handlers run MontageNamesValid, which warns on an empty name box.
            SetDefaultMontageNames();

            bipolarCheckBox.Checked = parentMmxSettings.GenBipolarMntg;
            bipolarMntgNameTextBox.Enabled = bipolarCheckBox.Checked;
            avgRefCheckBox.Checked = parentMmxSettings.GenAvgRefMntg;
            avgRefMntgNameTextBox.Enabled = avgRefCheckBox.Checked;
            avgRefOlapCheckBox.Checked = parentMmxSettings.GenAvgRefOlapMntg;
            avgRefOlapMntgNameTextBox.Enabled = avgRefOlapCheckBox.Checked;
            refCheckBox.Checked = parentMmxSettings.GenRefMntg;
            refMntgNameTextBox.Enabled = refCheckBox.Checked;
            refOlapCheckBox.Checked = parentMmxSettings.GenRefOlapMntg;
            refOlapMntgNameTextBox.Enabled = refOlapCheckBox.Checked;

            includeNonIntraChan_checkBox.Checked = parentMmxSettings.IncludeNonIeegChans;

            // These settings are forced before the clone below, so the original copy holds them
            // too and Reset keeps them. The baseline epoch timing mirrors the spectrogram timing.
            parentMmxSettings.UseRhythmicity = false;
            parentMmxSettings.UseAeeg = false;
            parentMmxSettings.ShowSpikeEventDensityTrend = false;
            parentMmxSettings.OverlapFFTWindows = false;
            parentMmxSettings.UseFft = true;
            parentMmxSettings.VsBslnEpochDuration = parentMmxSettings.SpectrogramEpochDuration;
            parentMmxSettings.VsBslnEpochStep = parentMmxSettings.SpectrogramEpochStep;

            // After RestoreInitialMmxSettings runs below, _tempMmxSettings is replaced by a
            // CloneObject result of this copy. From then on, edits made in the form land in that
            // object, not in parentMmxSettings, and the caller reads them through the public
            // field.
            _origMmxSettings = (MmxSettings)FileMgmt.CloneObject(parentMmxSettings);
            _tempMmxSettings = parentMmxSettings;

            _inRecordedContactNames = implant.GetListOfInRecordedContacts();            

            // Both channel counts must exist before RestoreInitialMmxSettings below, because it
            // calls EstMaxTrendHours. Here the flag is still set, so ComputeNBipolarChans skips
            // its own estimate.
            ComputeNBipolarChans(_implant);
            _nRefChan = 0;
            foreach (ElecGroupInfo plane in implant.HardwareElecGroupInfo)
            {
                // Neighbors are derived for the current grid neighbor type before pairs are read,
                // so each count matches the radio button selection.
                plane.DeriveNeighbors(_tempMmxSettings.GridNeighborType);
                List<int[]> refPairs = plane.GetChanNames(_tempMmxSettings.GridNeighborType, Reference.Referential, implant, out List<string> chanNames, out List<string> chanLabels);
                _nRefChan += refPairs.Count();
            }

            // Items are added in enum order starting at 0, so a combo box index equals the integer
            // value of the Reference. SelectedIndex is cast to Reference and back on that basis.
            for (int i = 0; i < System.Enum.GetNames(typeof(Reference)).Length; i++)
            {
                Reference reference = (Reference)i;
                mmxRef_comboBox.Items.Add(PiwImageMetadata.GetEnumDescription(reference));
            }
            // Each fraction is formatted with exactly its own number of decimals, so the item text
            // matches SpectrogramEpochDuration.ToString() in the lookup in
            // RestoreInitialMmxSettings.
            sgramEpochDur_comboBox.Items.Add(string.Format("{0:N4}", 0.0625));
            sgramEpochDur_comboBox.Items.Add(string.Format("{0:N3}", 0.125));
            sgramEpochDur_comboBox.Items.Add(string.Format("{0:N2}", 0.25));
            sgramEpochDur_comboBox.Items.Add(string.Format("{0:N1}", 0.5));
            for (int sec = 1; sec < 10; sec++)
                sgramEpochDur_comboBox.Items.Add(sec.ToString());
            for (int sec = 10; sec <= 60; sec += 5)
                sgramEpochDur_comboBox.Items.Add(sec.ToString());
            // "None" takes index 0, so each recorded contact sits one place after its position in
            // _inRecordedContactNames.
            ecgChanName_comboBox.Items.Add("None");
            for (int i = 0; i < _inRecordedContactNames.Count(); i++)
                ecgChanName_comboBox.Items.Add(_inRecordedContactNames[i]);
            foreach (int freqResolution in _possibleFreqResolutions)
                freqResolution_comboBox.Items.Add(freqResolution.ToString());
            RestoreInitialMmxSettings();

            toolTip1.SetToolTip(bipolarCheckBox, "Bipolar channels; Each channel is allocated its own row");
            toolTip1.SetToolTip(avgRefCheckBox, "Average reference channels; Each channel is allocated its own row");
            toolTip1.SetToolTip(avgRefOlapCheckBox, "Average reference channels; Neighboring 3-4 channels share rows to maximize vertical channel density");
            toolTip1.SetToolTip(refCheckBox, "Channels referenced as recorded; Each channel is allocated its own row");
            toolTip1.SetToolTip(refOlapCheckBox, "Channels referenced as recorded; Neighboring 3-4 channels share rows to maximize vertical channel density");

            toolTip1.SetToolTip(includeNonIntraChan_checkBox, "If unchecked, only intracranial and ECG channels will be included in iEEG montages. Otherwise, all recorded channels will be visible in iEEG montages.");

            toolTip1.SetToolTip(genMmx_checkBox, "If checked, iEEG montage creation will also create an mmx file that defines trends for that montage.");
            toolTip1.SetToolTip(mmxRef_label, "The reference that will be used for trends.");
            toolTip1.SetToolTip(mmxRef_comboBox, "The reference that will be used for trends.");
            string ecgHelpStr = "If an electrocardiogram channel has been recorded, select it here for heart rate trend. Otherwise, select 'None'";
            toolTip1.SetToolTip(ecgChanName_comboBox, ecgHelpStr);
            toolTip1.SetToolTip(ecgChanName_label, ecgHelpStr);
            toolTip1.SetToolTip(sgramEpochDur_label, "The duration of the moving time window used to derive the spectrogram.");
            toolTip1.SetToolTip(sgramEpochDur_comboBox, "The duration of the moving time window used to derive the spectrogram.");
            toolTip1.SetToolTip(sgramEpochStep_textBox, "The time between the adjacent moving time windows used to derive the spectrogram. Smaller values=greater temporal resolution and computational demands.");
            toolTip1.SetToolTip(sgramEpochStep_label, "The time between the adjacent moving time windows used to derive the spectrogram. Smaller values=greater temporal resolution and computational demands.");
            toolTip1.SetToolTip(maxFreq_label, "The maximum frequency to include in the spectrogram.");
            toolTip1.SetToolTip(maxFreq_numericUpDown, "The maximum frequency to include in the spectrogram.");
            toolTip1.SetToolTip(freqResolution_label, "Smaller values=greater FFT frequency resolution and computational demands");
            toolTip1.SetToolTip(freqResolution_comboBox, "Smaller values=greater FFT frequency resolution and computational demands");
            string trendFileSizeWarning = "Estimated trend file (.mg2) size per 24 hours with current parameters in megabytes. Press '?' for more information.";
            toolTip1.SetToolTip(maxRecordDur_label, trendFileSizeWarning);
            toolTip1.SetToolTip(mg2FileSize_label, trendFileSizeWarning);
            toolTip1.SetToolTip(fileSizeHelp_button, "Press this button for information about trend file size estimates.");

            toolTip1.SetToolTip(gridBipolarChans_label, "Buttons determine how bipolar channels derived in the grid(s) in this implant.");
            toolTip1.SetToolTip(gridColumns_radioButton, "If checked, bipolar grid channels will be formed within grid columns");
            toolTip1.SetToolTip(gridRows_radioButton, "If checked, bipolar grid channels will be formed within grid rows");
            toolTip1.SetToolTip(gridRowsAndColumns_radioButton, "If checked, bipolar grid channels will be formed within grid rows AND columns");
            toolTip1.SetToolTip(addScalpTrends_checkBox, "If checked, default scalp EEG trends will be added to iEEG trends. This decreases the maximum duration of data that can be trended and prevents analysis above 150 Hz.");

            _formInitializing = false;
        }

        /// <summary>
        /// Recounts bipolar pairs for the current grid neighbor type. During initialization the
        /// size estimate is left to RestoreInitialMmxSettings.
        /// </summary>
        private void ComputeNBipolarChans(ImplantInfo implant)
        {
            _nBiChan = 0;
            foreach (ElecGroupInfo plane in implant.HardwareElecGroupInfo)
            {
                plane.DeriveNeighbors(_tempMmxSettings.GridNeighborType);
                List<int[]> biPairs = plane.GetChanNames(_tempMmxSettings.GridNeighborType, Reference.Bipolar, implant, out List<string> chanNames, out List<string> chanLabels);
                _nBiChan += biPairs.Count();
            }

            if (!_formInitializing)
                EstMaxTrendHours();
        }

        private void UpdateControlEnabling()
        {
            foreach (Control mmxCtrl in mmxCtrls_groupBox.Controls)
            {
                // The scalp trend box is skipped by its designer Name so its enabled state, set
                // from the presence of 10-20 channels, is kept. Renaming the control breaks this
                // match.
                if (mmxCtrl.Name != "addScalpTrends_checkBox")
                    mmxCtrl.Enabled = genMmx_checkBox.Checked;
            }
            // Spectrogram controls are re-enabled individually, since they depend on FFT and
            // rhythmicity settings as well as on the mmx check box.
            if (genMmx_checkBox.Checked)
                UpdateSgramParamCtrlEnabling();
        }

        /* Sets default montage names */
        private void SetDefaultMontageNames()
        {
            _bipolarMontageName = _implantName + "_bi";
            _avgRefMontageName = _implantName + "_avgRef";
            _avgRefOlapMontageName = _implantName + "_avgRefOlap";
            _referentialOlapMontageName = _implantName + "_refOlap";
            _referentialMontageName = _implantName + "_ref";
            avgRefMntgNameTextBox.Text = _avgRefMontageName;
            avgRefOlapMntgNameTextBox.Text = _avgRefOlapMontageName;
            bipolarMntgNameTextBox.Text = _bipolarMontageName;
            refOlapMntgNameTextBox.Text = _referentialOlapMontageName;
            refMntgNameTextBox.Text = _referentialMontageName;
        }

        /// <summary>
        /// Rebuilds the working settings from the original copy and pushes every value into its
        /// control. Callers set _formInitializing so that the change handlers do not apply or warn.
        /// </summary>
        private void RestoreInitialMmxSettings()
        {
            _tempMmxSettings = (MmxSettings)FileMgmt.CloneObject(_origMmxSettings);

            bipolarCheckBox.Checked = _tempMmxSettings.GenBipolarMntg;
            refCheckBox.Checked = _tempMmxSettings.GenRefMntg;
            refOlapCheckBox.Checked = _tempMmxSettings.GenRefOlapMntg;
            avgRefCheckBox.Checked = _tempMmxSettings.GenAvgRefMntg;
            avgRefOlapCheckBox.Checked = _tempMmxSettings.GenAvgRefOlapMntg;

            genMmx_checkBox.Checked = _tempMmxSettings.GenMmx;
            addScalpTrends_checkBox.Checked = _tempMmxSettings.MergeWithScalpMmx;
            includeNonIntraChan_checkBox.Checked = _tempMmxSettings.IncludeNonIeegChans;
            gridRows_radioButton.Checked = _tempMmxSettings.GridNeighborType == GridNeighborTypes.Rows;
            gridColumns_radioButton.Checked = _tempMmxSettings.GridNeighborType == GridNeighborTypes.Columns;
            gridRowsAndColumns_radioButton.Checked = _tempMmxSettings.GridNeighborType == GridNeighborTypes.RowsAndColumns;

            mmxRef_comboBox.SelectedIndex = (int)_tempMmxSettings.MmxReference;

            int selIdx = 0;
            for (int i = 0; i < _inRecordedContactNames.Count(); i++)
            {
                if (_inRecordedContactNames[i] == _tempMmxSettings.EcgChannelName)
                {
                    // The offset of one skips the "None" entry. A stored name that is not among
                    // the recorded contacts falls back to "None".
                    selIdx = 1 + i;
                    break;
                }
            }
            ecgChanName_comboBox.SelectedIndex = selIdx;

            selIdx = 0;
            for (int i = 0; i < sgramEpochDur_comboBox.Items.Count; i++)
            {
                if (sgramEpochDur_comboBox.Items[i].ToString() == _tempMmxSettings.SpectrogramEpochDuration.ToString())
                {
                    selIdx = i;
                    break;
                }
            }
            // If no item text equals the stored duration, the first entry is selected.
            sgramEpochDur_comboBox.SelectedIndex = selIdx;

            sgramEpochStep_textBox.Text = _tempMmxSettings.SpectrogramEpochStep.ToString();
            maxFreq_numericUpDown.Value = (decimal)_tempMmxSettings.MaxFreqInHz;
            for (int i = 0; i < freqResolution_comboBox.Items.Count; i++)
            {
                if (int.TryParse(freqResolution_comboBox.Items[i].ToString(), out int freqResVal))
                {
                    if (freqResVal == _tempMmxSettings.FftFreqResolutionInHz)
                    {
                        freqResolution_comboBox.SelectedIndex = i;
                        break;
                    }
                }
            }

            UpdateControlEnabling();
            // The bipolar count follows the restored grid neighbor type.
            ComputeNBipolarChans(_implant);
            EstMaxTrendHours();
            UpdateGridBiChanEnabling();
            // Restoring controls fires TextChanged and CheckedChanged handlers that enable Reset,
            // so it is disabled again last.
            resetButton.Enabled = false;
        }

        private void MontageNameForm_Load(object sender, EventArgs e)
        {
            /* Sets the bipolar montage name textbox */
            bipolarMntgNameTextBox.Text = _bipolarMontageName;
            resetButton.Enabled = false;   /* 'reset is disabled since the montage names haven't been modified */

            /* Sets label font sizes */
            resetButton.Font = new Font(Global.defaulPiwFontFamily, 10);
            continueButton.Font = new Font(Global.defaulPiwFontFamily, 10);
            cancelButton.Font = new Font(Global.defaulPiwFontFamily, 10);
            instructionsLabel.Font = new Font(Global.defaulPiwFontFamily, 12);
            typeLabel.Font = new Font(Global.defaulPiwFontFamily, 12);
            nameLabel.Font = new Font(Global.defaulPiwFontFamily, 12);
            bipolarCheckBox.Font = new Font(Global.defaulPiwFontFamily, 12);
            avgRefOlapCheckBox.Font = new Font(Global.defaulPiwFontFamily, 12);
            avgRefCheckBox.Font = new Font(Global.defaulPiwFontFamily, 12);
            refOlapCheckBox.Font = new Font(Global.defaulPiwFontFamily, 12);
            bipolarMntgNameTextBox.Font = new Font(Global.defaulPiwFontFamily, 12);
            avgRefOlapMntgNameTextBox.Font = new Font(Global.defaulPiwFontFamily, 12);
            refOlapMntgNameTextBox.Font = new Font(Global.defaulPiwFontFamily, 12);
            refMntgNameTextBox.Font = new Font(Global.defaulPiwFontFamily, 12);

            UpdateControlEnabling();
        }

        /* Checks to make sure each checked montage has a name and that the name has no illegal characters. */
        private bool MontageNamesValid()
        {
            /* Checks if a montage type is checked and a) that montage textbox has a name and b) that name does not have illegal characters. */
            if (bipolarCheckBox.Checked)
            {
                /* Checks to see if bipolar textbox is empty */
                if (!MontageNameValid(bipolarMntgNameTextBox, "bipolar"))
                    return false;
            }

            if (refOlapCheckBox.Checked)
            {
                /* Checks to see if referential-overlapped textbox is empty */
                if (!MontageNameValid(refOlapMntgNameTextBox, "referential-overlapped"))
                    return false;
            }

            if (refCheckBox.Checked)
            {
                /* Checks to see if referential textbox is empty */
                if (!MontageNameValid(refMntgNameTextBox, "referential"))
                    return false;
            }

            if (avgRefCheckBox.Checked)
            {
                /* Checks to see if average reference textbox is empty */
                if (!MontageNameValid(avgRefMntgNameTextBox, "avgref"))
                    return false;
            }

            if (avgRefOlapCheckBox.Checked)
            {
                /* Checks to see if average reference overlap textbox is empty */
                if (!MontageNameValid(avgRefOlapMntgNameTextBox, "avgref-overlapped"))
                    return false;
            }

            return true;
        }

        private bool MontageNameValid(TextBox myTextBox, String montageType)
        {
            // The first failing montage stops the checks, in the order bipolar,
            // referential-overlapped, referential, avgref, avgref-overlapped.
            if ((myTextBox.Text == null) || (myTextBox.Text.Length <= 0))
            {
                /* Displays error message if the montage textbox is empty */
                MessageBox.Show("You need to provide a " + montageType + " montage name.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                myTextBox.Focus();   /* The montage name textbox is focused with the cursor */
                return false;
            }

            // Any character from Path.GetInvalidFileNameChars fails the name.
            if (myTextBox.Text.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                /* Displays error message for illegal characters found in montage name(s) */
                MessageBox.Show("You need to remove illegal characters from the " + montageType + " montage name.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                myTextBox.Focus();   /* The montage name textbox is focused with the cursor */
                return false;
            }

            return true;
        }

        /* Checks scalp trend compatibility, that all checked montage names are filled in and have no illegal characters, 
         * and that the trend reference matches the generated montages before continuing */
        private void continueButton_Click(object sender, EventArgs e)
        {
            // Unchecking the box runs its handler, which now passes the check, clears
            // MergeWithScalpMmx and refreshes the size estimate. The dialog stays open so the user
            // sees the change before pressing OK again.
            if (!ScalpTrendInclusionAndMaxHzCompatible())
            {
                addScalpTrends_checkBox.Checked = false;
                return;
            }

            if (MontageNamesValid())
            {
                if (CheckMmxMontageConsistency())
                {
                    DialogResult = DialogResult.OK;     /* Sets dialog result to OK for popup/continue button */
                    Close();
                }
                else
                    mmxRef_comboBox.Focus();
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it, which runs the FormClosing handler.
            DialogResult = DialogResult.Cancel;     /* Sets dialog result to cancel for popup */
        }

        /* Resets montage names to original default montage names */
        private void resetButton_Click(object sender, EventArgs e)
        {
            // The flag keeps combo box and radio button handlers from applying values or warning
            // while defaults are restored. The montage checkbox handlers still run, but their
            // consistency check is suppressed.
            _formInitializing = true;
            SetDefaultMontageNames();
            RestoreInitialMmxSettings();

            _formInitializing = false;
        }

        private void montageNameTextBox_TextChanged(object sender, EventArgs e)
        {
            resetButton.Enabled = true;
        }

        private void refOlapMntgNameTextBox_TextChanged(object sender, EventArgs e)
        {
            resetButton.Enabled = true;
        }

        private void refMntgNameTextBox_TextChanged(object sender, EventArgs e)
        {
            resetButton.Enabled = true;
        }

        private void avgRefMntgNameTextBox_TextChanged(object sender, EventArgs e)
        {
            resetButton.Enabled = true;
        }

        private void avgRefOlapMntgNameTextBox_TextChanged(object sender, EventArgs e)
        {
            resetButton.Enabled = true;
        }

        private void bipolarCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _tempMmxSettings.GenBipolarMntg = bipolarCheckBox.Checked;
            // The return values are not used. These calls only show warnings, and the checkbox
            // change stands either way.
            MontageNamesValid();
            CheckMmxMontageConsistency();
            resetButton.Enabled = true;
            UpdateGridBiChanEnabling();
            bipolarMntgNameTextBox.Enabled = bipolarCheckBox.Checked;
        }

        private void refCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _tempMmxSettings.GenRefMntg = refCheckBox.Checked;
            MontageNamesValid();
            CheckMmxMontageConsistency();
            resetButton.Enabled = true;
            refMntgNameTextBox.Enabled = refCheckBox.Checked;
        }

        private void refOlapCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _tempMmxSettings.GenRefOlapMntg = refOlapCheckBox.Checked;
            MontageNamesValid();
            CheckMmxMontageConsistency();
            resetButton.Enabled = true;
            refOlapMntgNameTextBox.Enabled = refOlapCheckBox.Checked;
        }

        private void avgRefCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _tempMmxSettings.GenAvgRefMntg = avgRefCheckBox.Checked;
            MontageNamesValid();
            CheckMmxMontageConsistency();
            resetButton.Enabled = true;
            avgRefMntgNameTextBox.Enabled = avgRefCheckBox.Checked;
        }

        private void avgRefOlapCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _tempMmxSettings.GenAvgRefOlapMntg = avgRefOlapCheckBox.Checked;
            MontageNamesValid();
            CheckMmxMontageConsistency();
            resetButton.Enabled = true;
            avgRefOlapMntgNameTextBox.Enabled = avgRefOlapCheckBox.Checked;
        }

        private void includeNonIntraChan_checkBox_CheckedChanged(object sender, EventArgs e)
        {
            _tempMmxSettings.IncludeNonIeegChans = includeNonIntraChan_checkBox.Checked;
            _mmxSettingsChanged = _tempMmxSettings != _origMmxSettings;
            resetButton.Enabled = _mmxSettingsChanged;
        }

        /* Returns a List<string> of existing montage names in the patient */
        private List<string> GetExistingMntgNames(string patientImagingRootDir, out List<string> existingMntgFullFnameList)
        {
            List<string> existingMntgNames = new List<string>();
            existingMntgFullFnameList = new List<string>();

            /* Returns list of existing montages in patient by searching for .mntg, montage files, within patient dir */
            foreach (string implantDir in ImplantInfo.FindiLocDirs(patientImagingRootDir))
            {
                DirectoryInfo ieeg_rec_dir = new DirectoryInfo(implantDir);
                foreach (FileInfo mntgFile in ieeg_rec_dir.GetFiles("*.mntg"))
                {
                    /* For each montage file found, reads the montage file and adds it to the list. */
                    using XmlReader reader = XmlReader.Create(mntgFile.FullName);  /* Create a reader, closed also when reading a malformed file throws */
                    while (reader.Read())
                    {
                        if (reader.Name.Equals("Template") && (reader.NodeType == XmlNodeType.Element))
                        {
                            // GetAttribute gives null when the attribute is absent, and that null
                            // is stored as a name.
                            existingMntgNames.Add(reader.GetAttribute("Name"));  /* Adds montage. */
                            existingMntgFullFnameList.Add(mntgFile.FullName);
                        }
                    }
                    reader.Close();  /* Close the reader and move on to the next montage file found */
                }
            }

            return existingMntgNames;  /* Returns list of existing montages */
        }

        private void EraseMntgNames()
        {
            _bipolarMontageName = "";
            _referentialOlapMontageName = "";
            _referentialMontageName = "";
            _avgRefMontageName = "";
            _avgRefOlapMontageName = "";
        }

        /* On montage form close, checks if montages already exist, if user wants to overwrite them, and assigns new montages */
        private void MontageNameForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only an OK close reads the text boxes; unchecked montage types get empty names.
            if (this.DialogResult == DialogResult.OK)
            {
                /* Assigns potential montage names (to see if there are duplicates) */
                List<string> potentialMntgLists = new List<string>();
                if (bipolarCheckBox.Checked)
                {
                    _bipolarMontageName = bipolarMntgNameTextBox.Text;  /* New bipolar montage name */
                    potentialMntgLists.Add(_bipolarMontageName);
                }
                else
                    _bipolarMontageName = "";

                if (avgRefCheckBox.Checked)
                {
                    _avgRefMontageName = avgRefMntgNameTextBox.Text;  /* New average reference montage name */
                    potentialMntgLists.Add(_avgRefMontageName);
                }
                else
                    _avgRefMontageName = "";

                if (avgRefOlapCheckBox.Checked)
                {
                    _avgRefOlapMontageName = avgRefOlapMntgNameTextBox.Text;  /* New average reference overlap montage name */
                    potentialMntgLists.Add(_avgRefOlapMontageName);
                }
                else
                    _avgRefOlapMontageName = "";

                if (refOlapCheckBox.Checked)
                {
                    _referentialOlapMontageName = refOlapMntgNameTextBox.Text;  /* New referential overlapped montage name */
                    potentialMntgLists.Add(_referentialOlapMontageName);
                }
                else
                    _referentialOlapMontageName = "";

                if (refCheckBox.Checked)
                {
                    _referentialMontageName = refMntgNameTextBox.Text;  /* New referential montage name */
                    potentialMntgLists.Add(_referentialMontageName);
                }
                else
                    _referentialMontageName = "";

                /* Gets a list of existing montage names in the implant */
                List<string> existingMntgNames = GetExistingMntgNames(_patientImagingRootDir, out List<string> existingMntgFullFnameList);

                // Existing names and file paths are parallel lists: index i of one belongs to
                // index i of the other. The match is exact and case-sensitive.
                List<string> mntgNamesToOverwrite = new List<string>();
                List<string> mntgFullFnamesToOverwrite = new List<string>();

                string mntgNamesExistStr = "The following montage(s) already exist: ";
                /* Checks each existing montage name against the new names */
                for (int i = 0; i < existingMntgNames.Count; i++)
                {
                    if (potentialMntgLists.Contains(existingMntgNames[i]))
                    {
                        mntgNamesExistStr = mntgNamesExistStr + "\n" + existingMntgNames[i];
                        mntgNamesToOverwrite.Add(existingMntgNames[i]);
                        mntgFullFnamesToOverwrite.Add(existingMntgFullFnameList[i]);
                    }
                }

                /* If there are preexisting montages, asks user if they want to overwrite them */
                if (mntgNamesToOverwrite.Count > 0)
                {
                    // Yes deletes the matching montage files while the form is closing. No empties
                    // every montage name, including names that did not clash.
                    if (MessageBox.Show(mntgNamesExistStr + "\nDo you want to overwrite them?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        foreach (string fname in mntgFullFnamesToOverwrite)
                            FileMgmt.RmFile(fname, false);
                    }
                    else
                        EraseMntgNames();  /* If there are preexisting montages, user doesn't want to overwrite them, sets montage names to empty */
                }
            }
            else
                EraseMntgNames();

            _mmxSettingsChanged = _tempMmxSettings != _origMmxSettings;
        }

        private void gridRows_radioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (!_formInitializing && gridRows_radioButton.Checked)
            {
                _tempMmxSettings.GridNeighborType = GridNeighborTypes.Rows;
                ComputeNBipolarChans(_implant);
                resetButton.Enabled = true;
            }
        }

        private void gridColumns_radioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (!_formInitializing && gridColumns_radioButton.Checked)
            {
                _tempMmxSettings.GridNeighborType = GridNeighborTypes.Columns;
                ComputeNBipolarChans(_implant);
                resetButton.Enabled = true;
            }
        }

        private void gridRowsAndColumns_radioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (!_formInitializing && gridRowsAndColumns_radioButton.Checked)
            {
                _tempMmxSettings.GridNeighborType = GridNeighborTypes.RowsAndColumns;
                ComputeNBipolarChans(_implant);
                resetButton.Enabled = true;
            }
        }

        private void UpdateGridBiChanEnabling()
        {            
            // Grid neighbor choices matter only for bipolar channels, so they are enabled only
            // while a bipolar montage is selected. They are visible only when the implant contains
            // a grid.
            foreach (Control c in gridBiChanCtrls)            
                c.Enabled = bipolarCheckBox.Checked;            
        }

        private void genMmx_checkBox_CheckedChanged(object sender, EventArgs e)
        {
            _tempMmxSettings.GenMmx = genMmx_checkBox.Checked;
            UpdateControlEnabling();
            CheckMmxMontageConsistency();
            resetButton.Enabled = true;
        }

        private void mmxRef_comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_formInitializing)
            {
                // CheckMmxMontageConsistency reads the new combo index, while MmxReference still
                // holds the last accepted value, which makes the revert below possible.
                if (CheckMmxMontageConsistency())
                {
                    resetButton.Enabled = true;
                    _tempMmxSettings.MmxReference = (Reference)mmxRef_comboBox.SelectedIndex;
                }
                else
                {
                    /* Montage settings are inconsistent. Revert to previous setting. */
                    _formInitializing = true;
                    // The flag is raised so that the SelectedIndexChanged fired by this assignment
                    // is ignored and does not warn a second time.
                    mmxRef_comboBox.SelectedIndex = (int)_tempMmxSettings.MmxReference;
                    _formInitializing = false;
                }

                EstMaxTrendHours();
            }
        }

        private bool CheckMmxMontageConsistency()
        {
            bool consistency = true;
            // While initializing, or when no mmx file is generated, the reference is always
            // considered consistent and no message is shown.
            if (!_formInitializing)
            {
                if (genMmx_checkBox.Checked)
                {
                    // Indices 0, 1 and 2 are the bipolar, referential and average reference
                    // entries, as the messages state. Each one needs at least one montage of its
                    // kind to be generated. Other indices always pass.
                    if ((mmxRef_comboBox.SelectedIndex == 0) && !bipolarCheckBox.Checked)
                    {
                        MessageBox.Show("To use bipolar channels to compute trends, you need to generate a bipolar montage.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        consistency = false;
                    }
                    else if ((mmxRef_comboBox.SelectedIndex == 1) && (!refCheckBox.Checked && !refOlapCheckBox.Checked))
                    {
                        MessageBox.Show("To use referential channels to compute trends, you need to generate at least one referential montage.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        consistency = false;
                    }
                    else if ((mmxRef_comboBox.SelectedIndex == 2) && (!avgRefCheckBox.Checked && !avgRefOlapCheckBox.Checked))
                    {
                        MessageBox.Show("To use average referenced channels to compute trends, you need to generate at least one average reference montage.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        consistency = false;
                    }
                }
            }
            return consistency;
        }

        private void ecgChanName_comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_formInitializing)
            {
                string prevEcgChanName = _tempMmxSettings.EcgChannelName;
                // SelectedItem is stored as is, so choosing the first entry stores the string
                // "None" as the ECG channel name.
                _tempMmxSettings.EcgChannelName = (string)ecgChanName_comboBox.SelectedItem;
                resetButton.Enabled = prevEcgChanName != _tempMmxSettings.EcgChannelName;
            }
        }

        private void sgramEpochStep_textBox_Leave(object sender, EventArgs e)
        {
            UpdateSgramEpochStep();
        }

        private void sgramEpochStep_textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
                UpdateSgramEpochStep();
        }

        private void UpdateSgramEpochStep()
        {
            if (!_formInitializing)
            {
                bool rejected = true;
                // A step is accepted only if it is above 0 and no more than the epoch duration.
                // Example: with a 2 s duration, 0.5 is kept and 3 is rejected. A value that fails
                // to parse or lies out of range leaves the flag true.
                if (double.TryParse(sgramEpochStep_textBox.Text, out double epchStep))
                {
                    // Leave and Enter can both call this for the same text; an unchanged value is
                    // a no-op and shows no message.
                    if (epchStep == _tempMmxSettings.SpectrogramEpochStep) // If the value being entered is exactly the same as what is already there, do nothing.
                        rejected = false;
                    else if ((epchStep > 0) && (epchStep <= _tempMmxSettings.SpectrogramEpochDuration))
                    {
                        _tempMmxSettings.SpectrogramEpochStep = epchStep;
                        resetButton.Enabled = true;
                        rejected = false;
                    }
                }

                if (rejected)
                {
                    MessageBox.Show(string.Format("Epoch step size must be a number greater than 0 and less than or equal to epoch duration, {0}.", _tempMmxSettings.SpectrogramEpochDuration), "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    // The box is put back to the stored step, so the text never keeps a rejected
                    // value.
                    sgramEpochStep_textBox.Text = _tempMmxSettings.SpectrogramEpochStep.ToString();
                    sgramEpochStep_textBox.Focus();
                }

                EstMaxTrendHours();
            }
        }

        private void sgramEpochDur_comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_formInitializing)
            {
                if (double.TryParse(sgramEpochDur_comboBox.Text, out double epDur))
                {
                    _tempMmxSettings.SpectrogramEpochDuration = epDur;
                    resetButton.Enabled = true;
                    // The finest usable resolution is 1 / duration. Example: 0.25 s allows no
                    // finer than 4 Hz, and 0.0625 s allows no finer than 16 Hz. Durations of 1 s
                    // or more allow every listed value.
                    if (_tempMmxSettings.FftFreqResolutionInHz < (1 / epDur))
                    {
                        MessageBox.Show("FFT Frequency Resolution will be changed to accommodate new epoch duration (i.e., short epoch durations reduce frequency resolution).", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                        // Finds frequency resolution value that is closest to the computed minimum frequency resolution based on epoch duration.
                        double minFreqResNeeded = 1 / epDur;
                        // The closest listed value is found by absolute difference. Every listed
                        // duration gives a minimum of 16, 8, 4 or 2 Hz (all of them list entries)
                        // or one below 1 Hz.
                        double closestDiff = -1;
                        int closestIdx = freqResolution_comboBox.Items.Count - 1;
                        for (int i = 0; i < freqResolution_comboBox.Items.Count; i++)
                        {
                            if (double.TryParse(freqResolution_comboBox.Items[i].ToString(), out double freqRes))
                            {
                                double diff = Math.Abs(minFreqResNeeded - freqRes);
                                if ((closestDiff < 0) || (diff < closestDiff))
                                {
                                    closestIdx = i;
                                    closestDiff = diff;
                                }
                            }
                        }
                        // This fires the resolution handler. SpectrogramEpochDuration is already
                        // updated above, so that handler checks against the new duration.
                        freqResolution_comboBox.SelectedIndex = closestIdx;
                    }

                    if (_tempMmxSettings.SpectrogramEpochStep > epDur)
                    {
                        // If the spectrogram epoch step is greater than the current spectrogram epoch duration, then reset the step to be equal to the duration.
                        MessageBox.Show("Spectrogram Epoch Step needs to be less than or equal to Spectrogram Epoch Duration. Reducing Spectrogram Epoch Step...", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        // The step is set to the new duration and passed through the normal step
                        // validation, which accepts it because it equals the already-stored
                        // duration.
                        sgramEpochStep_textBox.Text = epDur.ToString();
                        UpdateSgramEpochStep();
                    }

                    EstMaxTrendHours();
                }
                else
                {
                    string errMsg = "Unable to convert the string " + sgramEpochDur_comboBox.SelectedItem.ToString() + " to a double numeric value.";
                    PSLog.iElecGeoGen.Error("UpdateEpochDurationValue: " + errMsg);
                    System.Windows.Forms.MessageBox.Show(errMsg, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    // The combo boxes are drop-down lists, so the text comes from the items. This
                    // restores the item whose numeric value equals the stored duration,
                    // re-entering this handler.
                    for (int i = 0; i < sgramEpochDur_comboBox.Items.Count; i++)
                    {
                        if (double.TryParse(sgramEpochDur_comboBox.Items[i].ToString(), out double epDurChk))
                        {
                            if (epDurChk == _tempMmxSettings.SpectrogramEpochDuration)
                            {
                                sgramEpochDur_comboBox.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                }
            }
        }

        private void maxFreq_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!_formInitializing)
            {
                if (ScalpTrendInclusionAndMaxHzCompatible())
                {
                    _tempMmxSettings.MaxFreqInHz = (double)maxFreq_numericUpDown.Value;
                    resetButton.Enabled = true;
                    EstMaxTrendHours();
                }
                else
                    maxFreq_numericUpDown.Value = (decimal)_tempMmxSettings.MaxFreqInHz;
            }
        }

        private void freqResolution_comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_formInitializing)
            {
                bool validVal = false;
                if (int.TryParse(freqResolution_comboBox.SelectedItem.ToString(), out int freqRes))
                {
                    double minFreqRes = 1 / _tempMmxSettings.SpectrogramEpochDuration;
                    // Example: with a 0.25 s duration the minimum is 4 Hz, so choosing 1 or 2
                    // warns and reverts.
                    if (freqRes < minFreqRes)
                    {
                        MessageBox.Show(string.Format("The smallest Hz resolution you can use for the current epoch duration is {0}.", minFreqRes), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        _tempMmxSettings.FftFreqResolutionInHz = freqRes;
                        resetButton.Enabled = true;
                        EstMaxTrendHours();

                        validVal = true;
                    }
                }
                if (!validVal)
                {
                    // Revert to the original FftFreqResolutionInHz setting.
                    for (int i=0; i<freqResolution_comboBox.Items.Count; i++)
                    {
                        if (int.TryParse(freqResolution_comboBox.Items[i].ToString(), out int freqResVal))
                        {
                            if (freqResVal == _tempMmxSettings.FftFreqResolutionInHz)
                            {
                                freqResolution_comboBox.SelectedIndex = i;
                            }
                        }
                    }
                }
            }
        }

        private void UpdateSgramParamCtrlEnabling()
        {
            bool enabled = _tempMmxSettings.UseFft || _tempMmxSettings.UseRhythmicity;
            sgramEpochDur_comboBox.Enabled = enabled;
            sgramEpochStep_textBox.Enabled = enabled;
            maxFreq_numericUpDown.Enabled = enabled;
            // Resolution applies only to FFT trends, while duration, step and max frequency also
            // serve rhythmicity. UseFft is forced true in the constructor, so with these settings
            // all four are enabled whenever an mmx file is generated.
            freqResolution_comboBox.Enabled = _tempMmxSettings.UseFft;
            if (enabled)
            {
                toolTip1.SetToolTip(sgramEpochDur_label, "The duration of the moving time window used to derive the spectrogram.");
                toolTip1.SetToolTip(sgramEpochStep_label, "The time between the adjacent moving time windows used to derive the spectrogram. Smaller values=greater temporal resolution and computational demands.");
                toolTip1.SetToolTip(maxFreq_label, "The maximum frequency to include in the spectrogram.");
            }
            else
            {
                string sgramHelpStr = "You must add FFT or rhythmicity spectrogram trends to use this parameter.";
                toolTip1.SetToolTip(sgramEpochDur_label, sgramHelpStr);
                toolTip1.SetToolTip(sgramEpochStep_label, sgramHelpStr);
                toolTip1.SetToolTip(maxFreq_label, sgramHelpStr);
                toolTip1.SetToolTip(freqResolution_label, sgramHelpStr);
            }

            if (_tempMmxSettings.UseFft)
                toolTip1.SetToolTip(freqResolution_label, "Smaller values=greater FFT frequency resolution and computational demands");
            else
                toolTip1.SetToolTip(freqResolution_label, "You must add FFT spectrogram trends to use this parameter.");
        }

        /// <summary>
        /// Linear hourly size model with a lower bound; nEpoch is epochs per minute.
        /// </summary>
        private double estTrendSizePerHour(int nChan, double slope, double intcpt, double floorVal, double nEpoch)
        {
            // The hourly size is linear in channel count and scaled by epochs per minute over 120,
            // so a 0.5 s step (120 epochs) uses the line as is. Example: 10 channels at 120 epochs
            // gives 10 * 1772.35 + 4059.33 = 21782.9, which is above the 4150 floor.
            double trendSize = (nEpoch / 120d) * (nChan * slope + intcpt);
            if (trendSize < floorVal)
                trendSize = floorVal;
            return trendSize;
        }

        private double estIncreasedSizeFromScalpTrends(int nChan)
        {
            // This term grows linearly with channel count and is added to the hourly total.
            // Example: 10 channels give 25080 + 54059 = 79139.
            return nChan * 2508.00522876 + 54058.985620915046;
        }

        private void EstMaxTrendHours()
        {            
            // The bipolar pair count is used only when trends are bipolar; referential and average
            // reference trends both use the referential count.
            int nChan = _nBiChan;
            if (_tempMmxSettings.MmxReference != Reference.Bipolar)
                nChan = _nRefChan;

            double estMinFileSize = 1;
            // Epochs per minute. A 0.5 s step gives 60 / 0.5 = 120; a 0.25 s step gives 240 and
            // doubles every step-scaled term.
            double nEpWin = 60 / _tempMmxSettings.SpectrogramEpochStep;

            if (_tempMmxSettings.UseAeeg)
                estMinFileSize += estTrendSizePerHour(nChan, 143.96595400000001, -2468.7206759, 3500, 120);

            if (_tempMmxSettings.UseFft)
            {
                // Frequency points are the max frequency rounded up to a power of two, divided by
                // the FFT resolution, plus one. At 50 Hz and 1 Hz resolution this gives 64 / 1 + 1
                // = 65, so the division by 65 leaves the FFT term unscaled; at 100 Hz and 2 Hz it
                // is 128 / 2 + 1 = 65 as well.
                double nFreqPnt = 1 + Math.Pow(2, Math.Ceiling(Math.Log(_tempMmxSettings.MaxFreqInHz, 2)))/_tempMmxSettings.FftFreqResolutionInHz;                
                estMinFileSize += estTrendSizePerHour(nChan, 1772.35293367, 4059.3338010204025, 4150, nEpWin)*nFreqPnt/65.0;
            }

            if (_tempMmxSettings.UseRhythmicity)
                estMinFileSize += estTrendSizePerHour(nChan, 1235.4279299999999, -15437.021868000001, 4150, nEpWin);

            if (_tempMmxSettings.MergeWithScalpMmx)
                estMinFileSize += estIncreasedSizeFromScalpTrends(nChan);

            // The hourly total is multiplied by 24 and divided by 1024, then rounded for the
            // label. Example: 10 bipolar channels, FFT only, 0.5 s step, 50 Hz, 1 Hz resolution
            // gives 1 + 21782.9 per hour, and 24 * 21783.9 / 1024 = 510.6, shown as "511 MB".
            double estTrendMbPer24h = Math.Round(24 * estMinFileSize / 1024.0);  // Convert back to MB
            mg2FileSize_label.Text = estTrendMbPer24h.ToString() + " MB";
        }

        private void maxRecordDur_button_Click(object sender, EventArgs e)
        {
            MessageBox.Show(this, "Lanrelor trend file size varies with the number of iEEG channels and spectrogram resolution. Here we estimate the trend file size in units of megabytes per 24 hours of continuous recording to help you manage your storage space. If the file size is too large, increase the epoch duration and epoch step, decrease the maximum frequency, or decrease the frequency resolution. Adding scalp EEG trends will also increase trend file size.", "iEEG Trend File Size Estimate Explained");
        }

        private void addScalpTrends_checkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!_formInitializing)
            {
                if (ScalpTrendInclusionAndMaxHzCompatible())
                {
                    _tempMmxSettings.MergeWithScalpMmx = addScalpTrends_checkBox.Checked;
                    _mmxSettingsChanged = _tempMmxSettings != _origMmxSettings;
                    resetButton.Enabled = true;
                    EstMaxTrendHours();
                }
                else
                    addScalpTrends_checkBox.Checked = _tempMmxSettings.MergeWithScalpMmx;
            }
        }

        private bool ScalpTrendInclusionAndMaxHzCompatible()
        {
            // Scalp trends and a max frequency above 150 Hz cannot be combined. Every path that
            // turns either one on checks this first.
            if (addScalpTrends_checkBox.Checked && (maxFreq_numericUpDown.Value > 150))
            {
                MessageBox.Show("If 'Include Scalp EEG Trends' is checked, 'Max Spectrogram Frequency (Hz)' needs to be 150 Hz or less.", "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code 

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bipolarMntgNameTextBox = new System.Windows.Forms.TextBox();
            this.instructionsLabel = new System.Windows.Forms.Label();
            this.nameLabel = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.continueButton = new System.Windows.Forms.Button();
            this.resetButton = new System.Windows.Forms.Button();
            this.typeLabel = new System.Windows.Forms.Label();
            this.bipolarCheckBox = new System.Windows.Forms.CheckBox();
            this.avgRefOlapCheckBox = new System.Windows.Forms.CheckBox();
            this.refOlapCheckBox = new System.Windows.Forms.CheckBox();
            this.avgRefOlapMntgNameTextBox = new System.Windows.Forms.TextBox();
            this.refOlapMntgNameTextBox = new System.Windows.Forms.TextBox();
            this.refMntgNameTextBox = new System.Windows.Forms.TextBox();
            this.refCheckBox = new System.Windows.Forms.CheckBox();
            this.trendParams_label = new System.Windows.Forms.Label();
            this.genMmx_checkBox = new System.Windows.Forms.CheckBox();
            this.ecgChanName_comboBox = new System.Windows.Forms.ComboBox();
            this.ecgChanName_label = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.sgramEpochDur_label = new System.Windows.Forms.Label();
            this.mmxCtrls_groupBox = new System.Windows.Forms.GroupBox();
            this.addScalpTrends_checkBox = new System.Windows.Forms.CheckBox();
            this.sgramEpochDur_comboBox = new System.Windows.Forms.ComboBox();
            this.mmxRef_label = new System.Windows.Forms.Label();
            this.mmxRef_comboBox = new System.Windows.Forms.ComboBox();
            this.fileSizeHelp_button = new System.Windows.Forms.Button();
            this.mg2FileSize_label = new System.Windows.Forms.Label();
            this.maxRecordDur_label = new System.Windows.Forms.Label();
            this.freqResolution_comboBox = new System.Windows.Forms.ComboBox();
            this.freqResolution_label = new System.Windows.Forms.Label();
            this.sgramEpochStep_label = new System.Windows.Forms.Label();
            this.sgramEpochStep_textBox = new System.Windows.Forms.TextBox();
            this.maxFreq_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.maxFreq_label = new System.Windows.Forms.Label();
            this.gridRows_radioButton = new System.Windows.Forms.RadioButton();
            this.gridColumns_radioButton = new System.Windows.Forms.RadioButton();
            this.gridRowsAndColumns_radioButton = new System.Windows.Forms.RadioButton();
            this.gridBipolarChans_label = new System.Windows.Forms.Label();
            this.avgRefCheckBox = new System.Windows.Forms.CheckBox();
            this.avgRefMntgNameTextBox = new System.Windows.Forms.TextBox();
            this.includeNonIntraChan_checkBox = new System.Windows.Forms.CheckBox();
            this.mmxCtrls_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maxFreq_numericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // bipolarMntgNameTextBox
            // 
            this.bipolarMntgNameTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.bipolarMntgNameTextBox.Location = new System.Drawing.Point(227, 70);
            this.bipolarMntgNameTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.bipolarMntgNameTextBox.Name = "bipolarMntgNameTextBox";
            this.bipolarMntgNameTextBox.Size = new System.Drawing.Size(482, 26);
            this.bipolarMntgNameTextBox.TabIndex = 0;
            this.bipolarMntgNameTextBox.TextChanged += new System.EventHandler(this.montageNameTextBox_TextChanged);
            // 
            // instructionsLabel
            // 
            this.instructionsLabel.AutoSize = true;
            this.instructionsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.instructionsLabel.Location = new System.Drawing.Point(7, 9);
            this.instructionsLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.instructionsLabel.Name = "instructionsLabel";
            this.instructionsLabel.Size = new System.Drawing.Size(472, 20);
            this.instructionsLabel.TabIndex = 1;
            this.instructionsLabel.Text = "Please select and name the iEEG montages you wish to generate";
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.nameLabel.Location = new System.Drawing.Point(407, 44);
            this.nameLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(151, 20);
            this.nameLabel.TabIndex = 2;
            this.nameLabel.Text = "MONTAGE NAME";
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F);
            this.cancelButton.Location = new System.Drawing.Point(685, 501);
            this.cancelButton.Margin = new System.Windows.Forms.Padding(2);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(76, 33);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // continueButton
            // 
            this.continueButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.continueButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F);
            this.continueButton.Location = new System.Drawing.Point(605, 501);
            this.continueButton.Margin = new System.Windows.Forms.Padding(2);
            this.continueButton.Name = "continueButton";
            this.continueButton.Size = new System.Drawing.Size(76, 33);
            this.continueButton.TabIndex = 4;
            this.continueButton.Text = "OK";
            this.continueButton.UseVisualStyleBackColor = true;
            this.continueButton.Click += new System.EventHandler(this.continueButton_Click);
            // 
            // resetButton
            // 
            this.resetButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.resetButton.Enabled = false;
            this.resetButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F);
            this.resetButton.Location = new System.Drawing.Point(11, 501);
            this.resetButton.Margin = new System.Windows.Forms.Padding(2);
            this.resetButton.Name = "resetButton";
            this.resetButton.Size = new System.Drawing.Size(76, 33);
            this.resetButton.TabIndex = 5;
            this.resetButton.Text = "Reset";
            this.resetButton.UseVisualStyleBackColor = true;
            this.resetButton.Click += new System.EventHandler(this.resetButton_Click);
            // 
            // typeLabel
            // 
            this.typeLabel.AutoSize = true;
            this.typeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.typeLabel.Location = new System.Drawing.Point(45, 44);
            this.typeLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.Size = new System.Drawing.Size(146, 20);
            this.typeLabel.TabIndex = 6;
            this.typeLabel.Text = "MONTAGE TYPE";
            // 
            // bipolarCheckBox
            // 
            this.bipolarCheckBox.AutoSize = true;
            this.bipolarCheckBox.Checked = true;
            this.bipolarCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.bipolarCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.bipolarCheckBox.Location = new System.Drawing.Point(11, 72);
            this.bipolarCheckBox.Name = "bipolarCheckBox";
            this.bipolarCheckBox.Size = new System.Drawing.Size(163, 24);
            this.bipolarCheckBox.TabIndex = 10;
            this.bipolarCheckBox.Text = "Bipolar, No Overlap";
            this.bipolarCheckBox.UseVisualStyleBackColor = true;
            this.bipolarCheckBox.CheckedChanged += new System.EventHandler(this.bipolarCheckBox_CheckedChanged);
            // 
            // avgRefOlapCheckBox
            // 
            this.avgRefOlapCheckBox.AutoSize = true;
            this.avgRefOlapCheckBox.Checked = true;
            this.avgRefOlapCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.avgRefOlapCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.avgRefOlapCheckBox.Location = new System.Drawing.Point(11, 192);
            this.avgRefOlapCheckBox.Name = "avgRefOlapCheckBox";
            this.avgRefOlapCheckBox.Size = new System.Drawing.Size(155, 24);
            this.avgRefOlapCheckBox.TabIndex = 11;
            this.avgRefOlapCheckBox.Text = "Avg. Ref., Overlap";
            this.avgRefOlapCheckBox.UseVisualStyleBackColor = true;
            this.avgRefOlapCheckBox.CheckedChanged += new System.EventHandler(this.avgRefOlapCheckBox_CheckedChanged);
            // 
            // refOlapCheckBox
            // 
            this.refOlapCheckBox.AutoSize = true;
            this.refOlapCheckBox.Checked = true;
            this.refOlapCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.refOlapCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.refOlapCheckBox.Location = new System.Drawing.Point(11, 134);
            this.refOlapCheckBox.Name = "refOlapCheckBox";
            this.refOlapCheckBox.Size = new System.Drawing.Size(168, 24);
            this.refOlapCheckBox.TabIndex = 12;
            this.refOlapCheckBox.Text = "Referential, Overlap";
            this.refOlapCheckBox.UseVisualStyleBackColor = true;
            this.refOlapCheckBox.CheckedChanged += new System.EventHandler(this.refOlapCheckBox_CheckedChanged);
            // 
            // avgRefOlapMntgNameTextBox
            // 
            this.avgRefOlapMntgNameTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.avgRefOlapMntgNameTextBox.Location = new System.Drawing.Point(227, 190);
            this.avgRefOlapMntgNameTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.avgRefOlapMntgNameTextBox.Name = "avgRefOlapMntgNameTextBox";
            this.avgRefOlapMntgNameTextBox.Size = new System.Drawing.Size(482, 26);
            this.avgRefOlapMntgNameTextBox.TabIndex = 13;
            this.avgRefOlapMntgNameTextBox.TextChanged += new System.EventHandler(this.avgRefOlapMntgNameTextBox_TextChanged);
            // 
            // refOlapMntgNameTextBox
            // 
            this.refOlapMntgNameTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.refOlapMntgNameTextBox.Location = new System.Drawing.Point(227, 132);
            this.refOlapMntgNameTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.refOlapMntgNameTextBox.Name = "refOlapMntgNameTextBox";
            this.refOlapMntgNameTextBox.Size = new System.Drawing.Size(482, 26);
            this.refOlapMntgNameTextBox.TabIndex = 14;
            this.refOlapMntgNameTextBox.TextChanged += new System.EventHandler(this.refOlapMntgNameTextBox_TextChanged);
            // 
            // refMntgNameTextBox
            // 
            this.refMntgNameTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.refMntgNameTextBox.Location = new System.Drawing.Point(227, 102);
            this.refMntgNameTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.refMntgNameTextBox.Name = "refMntgNameTextBox";
            this.refMntgNameTextBox.Size = new System.Drawing.Size(482, 26);
            this.refMntgNameTextBox.TabIndex = 15;
            this.refMntgNameTextBox.TextChanged += new System.EventHandler(this.refMntgNameTextBox_TextChanged);
            // 
            // refCheckBox
            // 
            this.refCheckBox.AutoSize = true;
            this.refCheckBox.Checked = true;
            this.refCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.refCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.refCheckBox.Location = new System.Drawing.Point(11, 104);
            this.refCheckBox.Name = "refCheckBox";
            this.refCheckBox.Size = new System.Drawing.Size(192, 24);
            this.refCheckBox.TabIndex = 16;
            this.refCheckBox.Text = "Referential, No Overlap";
            this.refCheckBox.UseVisualStyleBackColor = true;
            this.refCheckBox.CheckedChanged += new System.EventHandler(this.refCheckBox_CheckedChanged);
            // 
            // trendParams_label
            // 
            this.trendParams_label.AutoSize = true;
            this.trendParams_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.trendParams_label.Location = new System.Drawing.Point(29, 215);
            this.trendParams_label.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.trendParams_label.Name = "trendParams_label";
            this.trendParams_label.Size = new System.Drawing.Size(0, 20);
            this.trendParams_label.TabIndex = 17;
            // 
            // genMmx_checkBox
            // 
            this.genMmx_checkBox.AutoSize = true;
            this.genMmx_checkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.genMmx_checkBox.Location = new System.Drawing.Point(12, 296);
            this.genMmx_checkBox.Name = "genMmx_checkBox";
            this.genMmx_checkBox.Size = new System.Drawing.Size(336, 24);
            this.genMmx_checkBox.TabIndex = 18;
            this.genMmx_checkBox.Text = "Generate mmx file that defines iEEG trends";
            this.genMmx_checkBox.UseVisualStyleBackColor = true;
            this.genMmx_checkBox.CheckedChanged += new System.EventHandler(this.genMmx_checkBox_CheckedChanged);
            // 
            // ecgChanName_comboBox
            // 
            this.ecgChanName_comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ecgChanName_comboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ecgChanName_comboBox.FormattingEnabled = true;
            this.ecgChanName_comboBox.Location = new System.Drawing.Point(0, 55);
            this.ecgChanName_comboBox.Name = "ecgChanName_comboBox";
            this.ecgChanName_comboBox.Size = new System.Drawing.Size(121, 28);
            this.ecgChanName_comboBox.TabIndex = 21;
            this.ecgChanName_comboBox.SelectedIndexChanged += new System.EventHandler(this.ecgChanName_comboBox_SelectedIndexChanged);
            // 
            // ecgChanName_label
            // 
            this.ecgChanName_label.AutoSize = true;
            this.ecgChanName_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ecgChanName_label.Location = new System.Drawing.Point(125, 60);
            this.ecgChanName_label.Name = "ecgChanName_label";
            this.ecgChanName_label.Size = new System.Drawing.Size(153, 20);
            this.ecgChanName_label.TabIndex = 20;
            this.ecgChanName_label.Text = "ECG Channel Name";
            // 
            // sgramEpochDur_label
            // 
            this.sgramEpochDur_label.AutoSize = true;
            this.sgramEpochDur_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.sgramEpochDur_label.Location = new System.Drawing.Point(468, 27);
            this.sgramEpochDur_label.Name = "sgramEpochDur_label";
            this.sgramEpochDur_label.Size = new System.Drawing.Size(258, 20);
            this.sgramEpochDur_label.TabIndex = 23;
            this.sgramEpochDur_label.Text = "Spectrogram Epoch Duration (Sec)";
            // 
            // mmxCtrls_groupBox
            // 
            this.mmxCtrls_groupBox.Controls.Add(this.addScalpTrends_checkBox);
            this.mmxCtrls_groupBox.Controls.Add(this.sgramEpochDur_comboBox);
            this.mmxCtrls_groupBox.Controls.Add(this.mmxRef_label);
            this.mmxCtrls_groupBox.Controls.Add(this.mmxRef_comboBox);
            this.mmxCtrls_groupBox.Controls.Add(this.fileSizeHelp_button);
            this.mmxCtrls_groupBox.Controls.Add(this.mg2FileSize_label);
            this.mmxCtrls_groupBox.Controls.Add(this.maxRecordDur_label);
            this.mmxCtrls_groupBox.Controls.Add(this.freqResolution_comboBox);
            this.mmxCtrls_groupBox.Controls.Add(this.freqResolution_label);
            this.mmxCtrls_groupBox.Controls.Add(this.ecgChanName_comboBox);
            this.mmxCtrls_groupBox.Controls.Add(this.sgramEpochDur_label);
            this.mmxCtrls_groupBox.Controls.Add(this.ecgChanName_label);
            this.mmxCtrls_groupBox.Controls.Add(this.sgramEpochStep_label);
            this.mmxCtrls_groupBox.Controls.Add(this.sgramEpochStep_textBox);
            this.mmxCtrls_groupBox.Controls.Add(this.maxFreq_numericUpDown);
            this.mmxCtrls_groupBox.Controls.Add(this.maxFreq_label);
            this.mmxCtrls_groupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.mmxCtrls_groupBox.Location = new System.Drawing.Point(11, 321);
            this.mmxCtrls_groupBox.Name = "mmxCtrls_groupBox";
            this.mmxCtrls_groupBox.Size = new System.Drawing.Size(749, 165);
            this.mmxCtrls_groupBox.TabIndex = 29;
            this.mmxCtrls_groupBox.TabStop = false;
            this.mmxCtrls_groupBox.Text = "TREND PARAMETERS";
            // 
            // addScalpTrends_checkBox
            // 
            this.addScalpTrends_checkBox.AutoSize = true;
            this.addScalpTrends_checkBox.Enabled = false;
            this.addScalpTrends_checkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.addScalpTrends_checkBox.Location = new System.Drawing.Point(2, 94);
            this.addScalpTrends_checkBox.Name = "addScalpTrends_checkBox";
            this.addScalpTrends_checkBox.Size = new System.Drawing.Size(216, 24);
            this.addScalpTrends_checkBox.TabIndex = 48;
            this.addScalpTrends_checkBox.Text = "Include Scalp EEG Trends";
            this.addScalpTrends_checkBox.UseVisualStyleBackColor = true;
            this.addScalpTrends_checkBox.CheckedChanged += new System.EventHandler(this.addScalpTrends_checkBox_CheckedChanged);
            // 
            // sgramEpochDur_comboBox
            // 
            this.sgramEpochDur_comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sgramEpochDur_comboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.sgramEpochDur_comboBox.FormattingEnabled = true;
            this.sgramEpochDur_comboBox.Location = new System.Drawing.Point(387, 23);
            this.sgramEpochDur_comboBox.Name = "sgramEpochDur_comboBox";
            this.sgramEpochDur_comboBox.Size = new System.Drawing.Size(75, 28);
            this.sgramEpochDur_comboBox.TabIndex = 47;
            this.sgramEpochDur_comboBox.SelectedIndexChanged += new System.EventHandler(this.sgramEpochDur_comboBox_SelectedIndexChanged);
            // 
            // mmxRef_label
            // 
            this.mmxRef_label.AutoSize = true;
            this.mmxRef_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.mmxRef_label.Location = new System.Drawing.Point(221, 25);
            this.mmxRef_label.Name = "mmxRef_label";
            this.mmxRef_label.Size = new System.Drawing.Size(84, 20);
            this.mmxRef_label.TabIndex = 46;
            this.mmxRef_label.Text = "Reference";
            // 
            // mmxRef_comboBox
            // 
            this.mmxRef_comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mmxRef_comboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.mmxRef_comboBox.FormattingEnabled = true;
            this.mmxRef_comboBox.Location = new System.Drawing.Point(0, 21);
            this.mmxRef_comboBox.Name = "mmxRef_comboBox";
            this.mmxRef_comboBox.Size = new System.Drawing.Size(218, 28);
            this.mmxRef_comboBox.TabIndex = 45;
            this.mmxRef_comboBox.SelectedIndexChanged += new System.EventHandler(this.mmxRef_comboBox_SelectedIndexChanged);
            // 
            // fileSizeHelp_button
            // 
            this.fileSizeHelp_button.Location = new System.Drawing.Point(1, 124);
            this.fileSizeHelp_button.Name = "fileSizeHelp_button";
            this.fileSizeHelp_button.Size = new System.Drawing.Size(28, 28);
            this.fileSizeHelp_button.TabIndex = 39;
            this.fileSizeHelp_button.Text = "?";
            this.fileSizeHelp_button.UseVisualStyleBackColor = true;
            this.fileSizeHelp_button.Click += new System.EventHandler(this.maxRecordDur_button_Click);
            // 
            // mg2FileSize_label
            // 
            this.mg2FileSize_label.AutoSize = true;
            this.mg2FileSize_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Italic);
            this.mg2FileSize_label.Location = new System.Drawing.Point(245, 128);
            this.mg2FileSize_label.Name = "mg2FileSize_label";
            this.mg2FileSize_label.Size = new System.Drawing.Size(31, 20);
            this.mg2FileSize_label.TabIndex = 38;
            this.mg2FileSize_label.Text = "NA";
            // 
            // maxRecordDur_label
            // 
            this.maxRecordDur_label.AutoSize = true;
            this.maxRecordDur_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.maxRecordDur_label.Location = new System.Drawing.Point(26, 128);
            this.maxRecordDur_label.Name = "maxRecordDur_label";
            this.maxRecordDur_label.Size = new System.Drawing.Size(217, 20);
            this.maxRecordDur_label.TabIndex = 37;
            this.maxRecordDur_label.Text = "Est. Trend Size per 24 Hours:";
            // 
            // freqResolution_comboBox
            // 
            this.freqResolution_comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.freqResolution_comboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.freqResolution_comboBox.FormattingEnabled = true;
            this.freqResolution_comboBox.Location = new System.Drawing.Point(387, 125);
            this.freqResolution_comboBox.Name = "freqResolution_comboBox";
            this.freqResolution_comboBox.Size = new System.Drawing.Size(75, 28);
            this.freqResolution_comboBox.TabIndex = 32;
            this.freqResolution_comboBox.SelectedIndexChanged += new System.EventHandler(this.freqResolution_comboBox_SelectedIndexChanged);
            // 
            // freqResolution_label
            // 
            this.freqResolution_label.AutoSize = true;
            this.freqResolution_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.freqResolution_label.Location = new System.Drawing.Point(468, 128);
            this.freqResolution_label.Name = "freqResolution_label";
            this.freqResolution_label.Size = new System.Drawing.Size(231, 20);
            this.freqResolution_label.TabIndex = 31;
            this.freqResolution_label.Text = "FFT Frequency Resolution (Hz)";
            // 
            // sgramEpochStep_label
            // 
            this.sgramEpochStep_label.AutoSize = true;
            this.sgramEpochStep_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.sgramEpochStep_label.Location = new System.Drawing.Point(470, 60);
            this.sgramEpochStep_label.Name = "sgramEpochStep_label";
            this.sgramEpochStep_label.Size = new System.Drawing.Size(231, 20);
            this.sgramEpochStep_label.TabIndex = 30;
            this.sgramEpochStep_label.Text = "Spectrogram Epoch Step (Sec)";
            // 
            // sgramEpochStep_textBox
            // 
            this.sgramEpochStep_textBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.sgramEpochStep_textBox.Location = new System.Drawing.Point(387, 57);
            this.sgramEpochStep_textBox.Name = "sgramEpochStep_textBox";
            this.sgramEpochStep_textBox.Size = new System.Drawing.Size(75, 26);
            this.sgramEpochStep_textBox.TabIndex = 30;
            this.sgramEpochStep_textBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.sgramEpochStep_textBox_KeyPress);
            this.sgramEpochStep_textBox.Leave += new System.EventHandler(this.sgramEpochStep_textBox_Leave);
            // 
            // maxFreq_numericUpDown
            // 
            this.maxFreq_numericUpDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.maxFreq_numericUpDown.Location = new System.Drawing.Point(387, 89);
            this.maxFreq_numericUpDown.Maximum = new decimal(new int[] {
            250,
            0,
            0,
            0});
            this.maxFreq_numericUpDown.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.maxFreq_numericUpDown.Name = "maxFreq_numericUpDown";
            this.maxFreq_numericUpDown.Size = new System.Drawing.Size(75, 26);
            this.maxFreq_numericUpDown.TabIndex = 30;
            this.maxFreq_numericUpDown.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.maxFreq_numericUpDown.ValueChanged += new System.EventHandler(this.maxFreq_numericUpDown_ValueChanged);
            // 
            // maxFreq_label
            // 
            this.maxFreq_label.AutoSize = true;
            this.maxFreq_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.maxFreq_label.Location = new System.Drawing.Point(470, 91);
            this.maxFreq_label.Name = "maxFreq_label";
            this.maxFreq_label.Size = new System.Drawing.Size(247, 20);
            this.maxFreq_label.TabIndex = 30;
            this.maxFreq_label.Text = "Max Spectrogram Frequency (Hz)";
            // 
            // gridRows_radioButton
            // 
            this.gridRows_radioButton.AutoSize = true;
            this.gridRows_radioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.gridRows_radioButton.Location = new System.Drawing.Point(199, 225);
            this.gridRows_radioButton.Name = "gridRows_radioButton";
            this.gridRows_radioButton.Size = new System.Drawing.Size(115, 24);
            this.gridRows_radioButton.TabIndex = 30;
            this.gridRows_radioButton.TabStop = true;
            this.gridRows_radioButton.Text = "Within Rows";
            this.gridRows_radioButton.UseVisualStyleBackColor = true;
            this.gridRows_radioButton.CheckedChanged += new System.EventHandler(this.gridRows_radioButton_CheckedChanged);
            // 
            // gridColumns_radioButton
            // 
            this.gridColumns_radioButton.AutoSize = true;
            this.gridColumns_radioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.gridColumns_radioButton.Location = new System.Drawing.Point(340, 223);
            this.gridColumns_radioButton.Name = "gridColumns_radioButton";
            this.gridColumns_radioButton.Size = new System.Drawing.Size(137, 24);
            this.gridColumns_radioButton.TabIndex = 31;
            this.gridColumns_radioButton.TabStop = true;
            this.gridColumns_radioButton.Text = "Within Columns";
            this.gridColumns_radioButton.UseVisualStyleBackColor = true;
            this.gridColumns_radioButton.CheckedChanged += new System.EventHandler(this.gridColumns_radioButton_CheckedChanged);
            // 
            // gridRowsAndColumns_radioButton
            // 
            this.gridRowsAndColumns_radioButton.AutoSize = true;
            this.gridRowsAndColumns_radioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.gridRowsAndColumns_radioButton.Location = new System.Drawing.Point(503, 223);
            this.gridRowsAndColumns_radioButton.Name = "gridRowsAndColumns_radioButton";
            this.gridRowsAndColumns_radioButton.Size = new System.Drawing.Size(186, 24);
            this.gridRowsAndColumns_radioButton.TabIndex = 32;
            this.gridRowsAndColumns_radioButton.TabStop = true;
            this.gridRowsAndColumns_radioButton.Text = "Within Rows+Columns";
            this.gridRowsAndColumns_radioButton.UseVisualStyleBackColor = true;
            this.gridRowsAndColumns_radioButton.CheckedChanged += new System.EventHandler(this.gridRowsAndColumns_radioButton_CheckedChanged);
            // 
            // gridBipolarChans_label
            // 
            this.gridBipolarChans_label.AutoSize = true;
            this.gridBipolarChans_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.gridBipolarChans_label.Location = new System.Drawing.Point(5, 227);
            this.gridBipolarChans_label.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.gridBipolarChans_label.Name = "gridBipolarChans_label";
            this.gridBipolarChans_label.Size = new System.Drawing.Size(189, 20);
            this.gridBipolarChans_label.TabIndex = 33;
            this.gridBipolarChans_label.Text = "Bipolar Grid Channels:";
            // 
            // avgRefCheckBox
            // 
            this.avgRefCheckBox.AutoSize = true;
            this.avgRefCheckBox.Checked = true;
            this.avgRefCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.avgRefCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.avgRefCheckBox.Location = new System.Drawing.Point(11, 162);
            this.avgRefCheckBox.Name = "avgRefCheckBox";
            this.avgRefCheckBox.Size = new System.Drawing.Size(179, 24);
            this.avgRefCheckBox.TabIndex = 34;
            this.avgRefCheckBox.Text = "Avg. Ref., No Overlap";
            this.avgRefCheckBox.UseVisualStyleBackColor = true;
            this.avgRefCheckBox.CheckedChanged += new System.EventHandler(this.avgRefCheckBox_CheckedChanged);
            // 
            // avgRefMntgNameTextBox
            // 
            this.avgRefMntgNameTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.avgRefMntgNameTextBox.Location = new System.Drawing.Point(227, 160);
            this.avgRefMntgNameTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.avgRefMntgNameTextBox.Name = "avgRefMntgNameTextBox";
            this.avgRefMntgNameTextBox.Size = new System.Drawing.Size(482, 26);
            this.avgRefMntgNameTextBox.TabIndex = 35;
            this.avgRefMntgNameTextBox.TextChanged += new System.EventHandler(this.avgRefMntgNameTextBox_TextChanged);
            // 
            // includeNonIntraChan_checkBox
            // 
            this.includeNonIntraChan_checkBox.AutoSize = true;
            this.includeNonIntraChan_checkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.includeNonIntraChan_checkBox.Location = new System.Drawing.Point(11, 253);
            this.includeNonIntraChan_checkBox.Name = "includeNonIntraChan_checkBox";
            this.includeNonIntraChan_checkBox.Size = new System.Drawing.Size(352, 24);
            this.includeNonIntraChan_checkBox.TabIndex = 36;
            this.includeNonIntraChan_checkBox.Text = "Include non-intracranial channels in montages";
            this.includeNonIntraChan_checkBox.UseVisualStyleBackColor = true;
            this.includeNonIntraChan_checkBox.CheckedChanged += new System.EventHandler(this.includeNonIntraChan_checkBox_CheckedChanged);
            // 
            // MontageNameAndMmxParamForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(772, 545);
            this.Controls.Add(this.includeNonIntraChan_checkBox);
            this.Controls.Add(this.avgRefMntgNameTextBox);
            this.Controls.Add(this.avgRefCheckBox);
            this.Controls.Add(this.gridBipolarChans_label);
            this.Controls.Add(this.gridRowsAndColumns_radioButton);
            this.Controls.Add(this.gridColumns_radioButton);
            this.Controls.Add(this.gridRows_radioButton);
            this.Controls.Add(this.genMmx_checkBox);
            this.Controls.Add(this.trendParams_label);
            this.Controls.Add(this.refCheckBox);
            this.Controls.Add(this.refMntgNameTextBox);
            this.Controls.Add(this.refOlapMntgNameTextBox);
            this.Controls.Add(this.avgRefOlapMntgNameTextBox);
            this.Controls.Add(this.refOlapCheckBox);
            this.Controls.Add(this.avgRefOlapCheckBox);
            this.Controls.Add(this.bipolarCheckBox);
            this.Controls.Add(this.typeLabel);
            this.Controls.Add(this.resetButton);
            this.Controls.Add(this.continueButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.instructionsLabel);
            this.Controls.Add(this.bipolarMntgNameTextBox);
            this.Controls.Add(this.mmxCtrls_groupBox);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximumSize = new System.Drawing.Size(788, 584);
            this.MinimumSize = new System.Drawing.Size(788, 584);
            this.Name = "MontageNameAndMmxParamForm";
            this.ShowIcon = false;
            this.Text = "Create iEEG Montages & mmx File";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MontageNameForm_FormClosing);
            this.mmxCtrls_groupBox.ResumeLayout(false);
            this.mmxCtrls_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maxFreq_numericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
