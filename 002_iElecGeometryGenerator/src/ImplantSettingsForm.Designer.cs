namespace iElecGeometryGenerator
{
    partial class ImplantSettingsForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImplantSettingsForm));
            this.nonEegChanListBox = new System.Windows.Forms.CheckedListBox();
            this.currentUserLabel = new System.Windows.Forms.Label();
            this.defaultElecTypeLabel = new System.Windows.Forms.Label();
            this.defaultElecSpacingLabel = new System.Windows.Forms.Label();
            this.ignore1020CheckBox = new System.Windows.Forms.CheckBox();
            this.editLateralityNameRulesButton = new System.Windows.Forms.Button();
            this.currentUserTextBox = new System.Windows.Forms.TextBox();
            this.elecTypeComboBox = new System.Windows.Forms.ComboBox();
            this.spacingTextBox = new System.Windows.Forms.TextBox();
            this.nonEegChanLabel = new System.Windows.Forms.Label();
            this.toggleSelectAllButton = new System.Windows.Forms.Button();
            this.addNonEegChanButton = new System.Windows.Forms.Button();
            this.deleteNonEegChanButton = new System.Windows.Forms.Button();
            this.resetDefaultNonEegChanButton = new System.Windows.Forms.Button();
            this.continueButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.nChansPerTrendNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.logSeverityAllLabel = new System.Windows.Forms.Label();
            this.logSeverityAllComboBox = new System.Windows.Forms.ComboBox();
            this.logSettingsDisabled = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.usePercentOfChans_radioButton = new System.Windows.Forms.RadioButton();
            this.useNchans_radioButton = new System.Windows.Forms.RadioButton();
            this.pcntChansPerTrendNumUpDown = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.nChansPerTrendNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcntChansPerTrendNumUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // nonEegChanListBox
            // 
            this.nonEegChanListBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nonEegChanListBox.FormattingEnabled = true;
            this.nonEegChanListBox.Location = new System.Drawing.Point(16, 322);
            this.nonEegChanListBox.Name = "nonEegChanListBox";
            this.nonEegChanListBox.Size = new System.Drawing.Size(241, 151);
            this.nonEegChanListBox.TabIndex = 0;
            // 
            // currentUserLabel
            // 
            this.currentUserLabel.AutoSize = true;
            this.currentUserLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.currentUserLabel.Location = new System.Drawing.Point(12, 18);
            this.currentUserLabel.Name = "currentUserLabel";
            this.currentUserLabel.Size = new System.Drawing.Size(116, 24);
            this.currentUserLabel.TabIndex = 1;
            this.currentUserLabel.Text = "Current User";
            // 
            // defaultElecTypeLabel
            // 
            this.defaultElecTypeLabel.AutoSize = true;
            this.defaultElecTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.defaultElecTypeLabel.Location = new System.Drawing.Point(12, 54);
            this.defaultElecTypeLabel.Name = "defaultElecTypeLabel";
            this.defaultElecTypeLabel.Size = new System.Drawing.Size(205, 24);
            this.defaultElecTypeLabel.TabIndex = 2;
            this.defaultElecTypeLabel.Text = "Default iElectrode Type";
            // 
            // defaultElecSpacingLabel
            // 
            this.defaultElecSpacingLabel.AutoSize = true;
            this.defaultElecSpacingLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.defaultElecSpacingLabel.Location = new System.Drawing.Point(12, 98);
            this.defaultElecSpacingLabel.Name = "defaultElecSpacingLabel";
            this.defaultElecSpacingLabel.Size = new System.Drawing.Size(280, 24);
            this.defaultElecSpacingLabel.TabIndex = 3;
            this.defaultElecSpacingLabel.Text = "Default iElectrode Spacing (mm)";
            // 
            // ignore1020CheckBox
            // 
            this.ignore1020CheckBox.AutoSize = true;
            this.ignore1020CheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ignore1020CheckBox.Location = new System.Drawing.Point(16, 216);
            this.ignore1020CheckBox.Name = "ignore1020CheckBox";
            this.ignore1020CheckBox.Size = new System.Drawing.Size(430, 28);
            this.ignore1020CheckBox.TabIndex = 4;
            this.ignore1020CheckBox.Text = "Record includes scalp and intracranial channels";
            this.ignore1020CheckBox.UseVisualStyleBackColor = true;
            // 
            // editLateralityNameRulesButton
            // 
            this.editLateralityNameRulesButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.editLateralityNameRulesButton.Location = new System.Drawing.Point(12, 249);
            this.editLateralityNameRulesButton.Name = "editLateralityNameRulesButton";
            this.editLateralityNameRulesButton.Size = new System.Drawing.Size(390, 37);
            this.editLateralityNameRulesButton.TabIndex = 5;
            this.editLateralityNameRulesButton.Text = "Edit iEEG Laterality Naming Rules";
            this.editLateralityNameRulesButton.UseVisualStyleBackColor = true;
            this.editLateralityNameRulesButton.Click += new System.EventHandler(this.editLateralityNameRulesButton_Click);
            // 
            // currentUserTextBox
            // 
            this.currentUserTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.currentUserTextBox.Location = new System.Drawing.Point(310, 12);
            this.currentUserTextBox.Name = "currentUserTextBox";
            this.currentUserTextBox.Size = new System.Drawing.Size(241, 29);
            this.currentUserTextBox.TabIndex = 6;
            // 
            // elecTypeComboBox
            // 
            this.elecTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.elecTypeComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.elecTypeComboBox.FormattingEnabled = true;
            this.elecTypeComboBox.Location = new System.Drawing.Point(310, 51);
            this.elecTypeComboBox.Name = "elecTypeComboBox";
            this.elecTypeComboBox.Size = new System.Drawing.Size(121, 32);
            this.elecTypeComboBox.TabIndex = 7;
            // 
            // spacingTextBox
            // 
            this.spacingTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.spacingTextBox.Location = new System.Drawing.Point(310, 98);
            this.spacingTextBox.Name = "spacingTextBox";
            this.spacingTextBox.Size = new System.Drawing.Size(122, 29);
            this.spacingTextBox.TabIndex = 8;
            this.spacingTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.spacingTextBox_KeyDown);
            this.spacingTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.spacingTextBox_KeyUp);
            this.spacingTextBox.Leave += new System.EventHandler(this.spacingTextBox_Leave);
            // 
            // nonEegChanLabel
            // 
            this.nonEegChanLabel.AutoSize = true;
            this.nonEegChanLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nonEegChanLabel.Location = new System.Drawing.Point(32, 292);
            this.nonEegChanLabel.Name = "nonEegChanLabel";
            this.nonEegChanLabel.Size = new System.Drawing.Size(207, 24);
            this.nonEegChanLabel.TabIndex = 9;
            this.nonEegChanLabel.Text = "NON-EEG CHANNELS";
            // 
            // toggleSelectAllButton
            // 
            this.toggleSelectAllButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toggleSelectAllButton.Location = new System.Drawing.Point(271, 322);
            this.toggleSelectAllButton.Name = "toggleSelectAllButton";
            this.toggleSelectAllButton.Size = new System.Drawing.Size(267, 33);
            this.toggleSelectAllButton.TabIndex = 10;
            this.toggleSelectAllButton.Text = "Toggle Select All";
            this.toggleSelectAllButton.UseVisualStyleBackColor = true;
            this.toggleSelectAllButton.Click += new System.EventHandler(this.selectAllButton_Click);
            // 
            // addNonEegChanButton
            // 
            this.addNonEegChanButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.addNonEegChanButton.Location = new System.Drawing.Point(272, 362);
            this.addNonEegChanButton.Name = "addNonEegChanButton";
            this.addNonEegChanButton.Size = new System.Drawing.Size(267, 33);
            this.addNonEegChanButton.TabIndex = 11;
            this.addNonEegChanButton.Text = "Add Non-EEG Channel";
            this.addNonEegChanButton.UseVisualStyleBackColor = true;
            this.addNonEegChanButton.Click += new System.EventHandler(this.addNonEegChanButton_Click);
            // 
            // deleteNonEegChanButton
            // 
            this.deleteNonEegChanButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.deleteNonEegChanButton.Location = new System.Drawing.Point(271, 401);
            this.deleteNonEegChanButton.Name = "deleteNonEegChanButton";
            this.deleteNonEegChanButton.Size = new System.Drawing.Size(267, 33);
            this.deleteNonEegChanButton.TabIndex = 12;
            this.deleteNonEegChanButton.Text = "Delete Selected Channels";
            this.deleteNonEegChanButton.UseVisualStyleBackColor = true;
            this.deleteNonEegChanButton.Click += new System.EventHandler(this.deleteNonEegChanButton_Click);
            // 
            // resetDefaultNonEegChanButton
            // 
            this.resetDefaultNonEegChanButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.resetDefaultNonEegChanButton.Location = new System.Drawing.Point(271, 440);
            this.resetDefaultNonEegChanButton.Name = "resetDefaultNonEegChanButton";
            this.resetDefaultNonEegChanButton.Size = new System.Drawing.Size(267, 33);
            this.resetDefaultNonEegChanButton.TabIndex = 13;
            this.resetDefaultNonEegChanButton.Text = "Reset to Default Channels";
            this.resetDefaultNonEegChanButton.UseVisualStyleBackColor = true;
            this.resetDefaultNonEegChanButton.Click += new System.EventHandler(this.resetDefaultNonEegChanButton_Click);
            // 
            // continueButton
            // 
            this.continueButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.continueButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.continueButton.Location = new System.Drawing.Point(319, 553);
            this.continueButton.Name = "continueButton";
            this.continueButton.Size = new System.Drawing.Size(107, 33);
            this.continueButton.TabIndex = 14;
            this.continueButton.Text = "OK";
            this.continueButton.UseVisualStyleBackColor = true;
            this.continueButton.Click += new System.EventHandler(this.continueButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cancelButton.Location = new System.Drawing.Point(432, 553);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(119, 33);
            this.cancelButton.TabIndex = 15;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // nChansPerTrendNumericUpDown
            // 
            this.nChansPerTrendNumericUpDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nChansPerTrendNumericUpDown.Location = new System.Drawing.Point(370, 140);
            this.nChansPerTrendNumericUpDown.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.nChansPerTrendNumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nChansPerTrendNumericUpDown.Name = "nChansPerTrendNumericUpDown";
            this.nChansPerTrendNumericUpDown.Size = new System.Drawing.Size(59, 29);
            this.nChansPerTrendNumericUpDown.TabIndex = 17;
            this.nChansPerTrendNumericUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // logSeverityAllLabel
            // 
            this.logSeverityAllLabel.AutoSize = true;
            this.logSeverityAllLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.logSeverityAllLabel.Location = new System.Drawing.Point(12, 490);
            this.logSeverityAllLabel.Name = "logSeverityAllLabel";
            this.logSeverityAllLabel.Size = new System.Drawing.Size(97, 24);
            this.logSeverityAllLabel.TabIndex = 18;
            this.logSeverityAllLabel.Text = "Log Level:";
            // 
            // logSeverityAllComboBox
            // 
            this.logSeverityAllComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.logSeverityAllComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.logSeverityAllComboBox.FormattingEnabled = true;
            this.logSeverityAllComboBox.Location = new System.Drawing.Point(113, 487);
            this.logSeverityAllComboBox.Name = "logSeverityAllComboBox";
            this.logSeverityAllComboBox.Size = new System.Drawing.Size(121, 32);
            this.logSeverityAllComboBox.TabIndex = 19;
            // 
            // logSettingsDisabled
            // 
            this.logSettingsDisabled.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.logSettingsDisabled.ForeColor = System.Drawing.Color.Red;
            this.logSettingsDisabled.Location = new System.Drawing.Point(240, 487);
            this.logSettingsDisabled.Name = "logSettingsDisabled";
            this.logSettingsDisabled.Size = new System.Drawing.Size(301, 45);
            this.logSettingsDisabled.TabIndex = 22;
            this.logSettingsDisabled.Text = "To change the Log Level, run this application as administrator.";
            this.logSettingsDisabled.Visible = false;
            // 
            // usePercentOfChans_radioButton
            // 
            this.usePercentOfChans_radioButton.AutoSize = true;
            this.usePercentOfChans_radioButton.Checked = true;
            this.usePercentOfChans_radioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.usePercentOfChans_radioButton.Location = new System.Drawing.Point(16, 179);
            this.usePercentOfChans_radioButton.Name = "usePercentOfChans_radioButton";
            this.usePercentOfChans_radioButton.Size = new System.Drawing.Size(352, 28);
            this.usePercentOfChans_radioButton.TabIndex = 23;
            this.usePercentOfChans_radioButton.TabStop = true;
            this.usePercentOfChans_radioButton.Text = "Default to this % of Channels per Trend";
            this.usePercentOfChans_radioButton.UseVisualStyleBackColor = true;
            this.usePercentOfChans_radioButton.CheckedChanged += new System.EventHandler(this.usePercentOfChans_radioButton_CheckedChanged);
            // 
            // useNchans_radioButton
            // 
            this.useNchans_radioButton.AutoSize = true;
            this.useNchans_radioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.useNchans_radioButton.Location = new System.Drawing.Point(16, 141);
            this.useNchans_radioButton.Name = "useNchans_radioButton";
            this.useNchans_radioButton.Size = new System.Drawing.Size(352, 28);
            this.useNchans_radioButton.TabIndex = 24;
            this.useNchans_radioButton.Text = "Default to this # of Channels per Trend:";
            this.useNchans_radioButton.UseVisualStyleBackColor = true;
            this.useNchans_radioButton.CheckedChanged += new System.EventHandler(this.useNchans_radioButton_CheckedChanged);
            // 
            // pcntChansPerTrendNumUpDown
            // 
            this.pcntChansPerTrendNumUpDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pcntChansPerTrendNumUpDown.Location = new System.Drawing.Point(370, 180);
            this.pcntChansPerTrendNumUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.pcntChansPerTrendNumUpDown.Name = "pcntChansPerTrendNumUpDown";
            this.pcntChansPerTrendNumUpDown.Size = new System.Drawing.Size(59, 29);
            this.pcntChansPerTrendNumUpDown.TabIndex = 25;
            this.pcntChansPerTrendNumUpDown.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // ImplantSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(559, 589);
            this.Controls.Add(this.pcntChansPerTrendNumUpDown);
            this.Controls.Add(this.nChansPerTrendNumericUpDown);
            this.Controls.Add(this.useNchans_radioButton);
            this.Controls.Add(this.usePercentOfChans_radioButton);
            this.Controls.Add(this.logSettingsDisabled);
            this.Controls.Add(this.logSeverityAllComboBox);
            this.Controls.Add(this.logSeverityAllLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.continueButton);
            this.Controls.Add(this.resetDefaultNonEegChanButton);
            this.Controls.Add(this.deleteNonEegChanButton);
            this.Controls.Add(this.addNonEegChanButton);
            this.Controls.Add(this.toggleSelectAllButton);
            this.Controls.Add(this.nonEegChanLabel);
            this.Controls.Add(this.spacingTextBox);
            this.Controls.Add(this.elecTypeComboBox);
            this.Controls.Add(this.currentUserTextBox);
            this.Controls.Add(this.editLateralityNameRulesButton);
            this.Controls.Add(this.ignore1020CheckBox);
            this.Controls.Add(this.defaultElecSpacingLabel);
            this.Controls.Add(this.defaultElecTypeLabel);
            this.Controls.Add(this.currentUserLabel);
            this.Controls.Add(this.nonEegChanListBox);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ImplantSettingsForm";
            this.Text = "Edit Implant Settings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ImplantSettingsForm_FormClosing);
            this.Load += new System.EventHandler(this.ImplantSettingsForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nChansPerTrendNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcntChansPerTrendNumUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckedListBox nonEegChanListBox;
        private System.Windows.Forms.Label currentUserLabel;
        private System.Windows.Forms.Label defaultElecTypeLabel;
        private System.Windows.Forms.Label defaultElecSpacingLabel;
        private System.Windows.Forms.CheckBox ignore1020CheckBox;
        private System.Windows.Forms.Button editLateralityNameRulesButton;
        private System.Windows.Forms.TextBox currentUserTextBox;
        private System.Windows.Forms.ComboBox elecTypeComboBox;
        private System.Windows.Forms.TextBox spacingTextBox;
        private System.Windows.Forms.Label nonEegChanLabel;
        private System.Windows.Forms.Button toggleSelectAllButton;
        private System.Windows.Forms.Button addNonEegChanButton;
        private System.Windows.Forms.Button deleteNonEegChanButton;
        private System.Windows.Forms.Button resetDefaultNonEegChanButton;
        private System.Windows.Forms.Button continueButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.NumericUpDown nChansPerTrendNumericUpDown;
        private System.Windows.Forms.Label logSeverityAllLabel;
        private System.Windows.Forms.ComboBox logSeverityAllComboBox;
        private System.Windows.Forms.Label logSettingsDisabled;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.RadioButton usePercentOfChans_radioButton;
        private System.Windows.Forms.RadioButton useNchans_radioButton;
        private System.Windows.Forms.NumericUpDown pcntChansPerTrendNumUpDown;
    }
}
