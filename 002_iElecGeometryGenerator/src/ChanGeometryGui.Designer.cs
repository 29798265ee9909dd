using System.Windows.Forms;

namespace iElecGeometryGenerator
{
    partial class ChanGeometryGui
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChanGeometryGui));
            this.addNewGroupButton = new System.Windows.Forms.Button();
            this.undoChangesButton = new System.Windows.Forms.Button();
            this.doneButton = new System.Windows.Forms.Button();
            this.nameLabel = new System.Windows.Forms.Label();
            this.rowsLabel = new System.Windows.Forms.Label();
            this.columnsLabel = new System.Windows.Forms.Label();
            this.colorLabel = new System.Windows.Forms.Label();
            this.spacingLabel = new System.Windows.Forms.Label();
            this.typeLabel = new System.Windows.Forms.Label();
            this.waveformColorLabel = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.hemisphereLabel = new System.Windows.Forms.Label();
            this.chansPerTrendLabel = new System.Windows.Forms.Label();
            this.implantNameTextBox = new System.Windows.Forms.TextBox();
            this.implantNameLabel = new System.Windows.Forms.Label();
            this.settingsButton = new System.Windows.Forms.Button();
            this.helpButton = new System.Windows.Forms.Button();
            this.grpCtrlPanel = new System.Windows.Forms.Panel();
            this.deleteImplantButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // addNewGroupButton
            // 
            this.addNewGroupButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.addNewGroupButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.addNewGroupButton.Location = new System.Drawing.Point(402, 302);
            this.addNewGroupButton.Name = "addNewGroupButton";
            this.addNewGroupButton.Size = new System.Drawing.Size(89, 32);
            this.addNewGroupButton.TabIndex = 1;
            this.addNewGroupButton.Text = "Add Group";
            this.addNewGroupButton.UseVisualStyleBackColor = true;
            this.addNewGroupButton.Click += new System.EventHandler(this.addNewGroupButton_Click);
            // 
            // undoChangesButton
            // 
            this.undoChangesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.undoChangesButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.undoChangesButton.Location = new System.Drawing.Point(497, 302);
            this.undoChangesButton.Name = "undoChangesButton";
            this.undoChangesButton.Size = new System.Drawing.Size(109, 32);
            this.undoChangesButton.TabIndex = 4;
            this.undoChangesButton.Text = "Undo Changes";
            this.undoChangesButton.UseVisualStyleBackColor = true;
            this.undoChangesButton.Click += new System.EventHandler(this.undoChangesButton_Click);
            // 
            // doneButton
            // 
            this.doneButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.doneButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.doneButton.Location = new System.Drawing.Point(612, 302);
            this.doneButton.Name = "doneButton";
            this.doneButton.Size = new System.Drawing.Size(136, 32);
            this.doneButton.TabIndex = 6;
            this.doneButton.Text = "Create Montages...";
            this.doneButton.UseVisualStyleBackColor = true;
            this.doneButton.Click += new System.EventHandler(this.doneButton_Click);
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nameLabel.Location = new System.Drawing.Point(62, 35);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(51, 20);
            this.nameLabel.TabIndex = 7;
            this.nameLabel.Text = "Name";
            // 
            // rowsLabel
            // 
            this.rowsLabel.AutoSize = true;
            this.rowsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rowsLabel.Location = new System.Drawing.Point(150, 34);
            this.rowsLabel.Name = "rowsLabel";
            this.rowsLabel.Size = new System.Drawing.Size(49, 20);
            this.rowsLabel.TabIndex = 8;
            this.rowsLabel.Text = "Rows";
            this.toolTip1.SetToolTip(this.rowsLabel, "The number of rows in the electode group. For depths and strips, the number of row" +
        "s is 1.\nRows x Columns needs to equal the total number of electrodes in the grou" +
        "p.");
            // 
            // columnsLabel
            // 
            this.columnsLabel.AutoSize = true;
            this.columnsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.columnsLabel.Location = new System.Drawing.Point(217, 34);
            this.columnsLabel.Name = "columnsLabel";
            this.columnsLabel.Size = new System.Drawing.Size(71, 20);
            this.columnsLabel.TabIndex = 9;
            this.columnsLabel.Text = "Columns";
            this.toolTip1.SetToolTip(this.columnsLabel, "The number of columns in the electode group. Rows x Columns needs to equal the to" +
        "tal number of electrodes in the group.");
            // 
            // colorLabel
            // 
            this.colorLabel.AutoSize = true;
            this.colorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.colorLabel.Location = new System.Drawing.Point(290, 34);
            this.colorLabel.Name = "colorLabel";
            this.colorLabel.Size = new System.Drawing.Size(46, 20);
            this.colorLabel.TabIndex = 10;
            this.colorLabel.Text = "Imaging Color";
            this.toolTip1.SetToolTip(this.colorLabel, "Color that will be used to represent the location of the group in imaging data.");
            int lPadding = 25;
            // 
            // spacingLabel
            // 
            this.spacingLabel.AutoSize = true;
            this.spacingLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.spacingLabel.Location = new System.Drawing.Point(373 + lPadding, 34);
            this.spacingLabel.Name = "spacingLabel";
            this.spacingLabel.Size = new System.Drawing.Size(67, 20);
            this.spacingLabel.TabIndex = 11;
            this.spacingLabel.Text = "Spacing";
            this.toolTip1.SetToolTip(this.spacingLabel, "The distance between the center of neighboring contacts in millimeters.");
            // 
            // waveformColorLabel
            // 
            this.waveformColorLabel.AutoSize = true;
            this.waveformColorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.waveformColorLabel.Location = new System.Drawing.Point(593, 34);
            this.waveformColorLabel.Name = "waveformColorLabel";
            this.waveformColorLabel.Size = new System.Drawing.Size(43, 20);
            this.waveformColorLabel.TabIndex = 12;
            this.waveformColorLabel.Text = "Waveform Color";
            this.toolTip1.SetToolTip(this.waveformColorLabel, "iEEG waveform color");
            int typePadding = 90;
            // 
            // typeLabel
            // 
            this.typeLabel.AutoSize = true;
            this.typeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.typeLabel.Location = new System.Drawing.Point(618 + typePadding + lPadding, 34);
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.Size = new System.Drawing.Size(43, 20);
            this.typeLabel.TabIndex = 12;
            this.typeLabel.Text = "Type";
            this.toolTip1.SetToolTip(this.typeLabel, "Use \'Depth\' for electrodes that lie in the brain and \'Subdural\' for electrodes th" +
        "at lie on the brain surface.");
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cancelButton.Location = new System.Drawing.Point(754, 302);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 32);
            this.cancelButton.TabIndex = 13;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // hemisphereLabel
            // 
            this.hemisphereLabel.AutoSize = true;
            this.hemisphereLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.hemisphereLabel.Location = new System.Drawing.Point(455 + lPadding, 34);
            this.hemisphereLabel.Name = "hemisphereLabel";
            this.hemisphereLabel.Size = new System.Drawing.Size(95, 20);
            this.hemisphereLabel.TabIndex = 17;
            this.hemisphereLabel.Text = "Hemisphere";
            this.toolTip1.SetToolTip(this.hemisphereLabel, "The cerebral hemisphere most electrode contacts lie in or on.");
            // 
            // chansPerTrendLabel
            // 
            this.chansPerTrendLabel.AutoSize = true;
            this.chansPerTrendLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chansPerTrendLabel.Location = new System.Drawing.Point(720 + typePadding, 35);
            this.chansPerTrendLabel.Name = "chansPerTrendLabel";
            this.chansPerTrendLabel.Size = new System.Drawing.Size(100, 20);
            this.chansPerTrendLabel.TabIndex = 18;
            this.chansPerTrendLabel.Text = "Chans/Trend";
            this.toolTip1.SetToolTip(this.chansPerTrendLabel, "The desired number of channels per trend. If this value is less than the number o" +
        "f channels in the group,\nthe channels will be divided into n subgroups for trend" +
        "ing, where n=(channels in group)/(desired # of channels per trend).");
            // 
            // implantNameTextBox
            // 
            this.implantNameTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.implantNameTextBox.Location = new System.Drawing.Point(138, 9);
            this.implantNameTextBox.Name = "implantNameTextBox";
            this.implantNameTextBox.Size = new System.Drawing.Size(468, 22);
            this.implantNameTextBox.TabIndex = 14;
            this.implantNameTextBox.TextChanged += new System.EventHandler(this.implantNameTextBox_TextChanged);
            // 
            // implantNameLabel
            // 
            this.implantNameLabel.AutoSize = true;
            this.implantNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.implantNameLabel.Location = new System.Drawing.Point(12, 9);
            this.implantNameLabel.Name = "implantNameLabel";
            this.implantNameLabel.Size = new System.Drawing.Size(112, 20);
            this.implantNameLabel.TabIndex = 15;
            this.implantNameLabel.Text = "Implant Name:";
            // 
            // settingsButton
            // 
            this.settingsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.settingsButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.settingsButton.Location = new System.Drawing.Point(8, 302);
            this.settingsButton.Name = "settingsButton";
            this.settingsButton.Size = new System.Drawing.Size(120, 32);
            this.settingsButton.TabIndex = 19;
            this.settingsButton.Text = "Implant Settings";
            this.settingsButton.UseVisualStyleBackColor = true;
            this.settingsButton.Click += new System.EventHandler(this.settingsButton_Click);
            // 
            // helpButton
            // 
            this.helpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.helpButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpButton.Location = new System.Drawing.Point(130, 302);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new System.Drawing.Size(60, 32);
            this.helpButton.TabIndex = 20;
            this.helpButton.Text = "Help";
            this.helpButton.UseVisualStyleBackColor = true;
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // grpCtrlPanel
            // 
            this.grpCtrlPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpCtrlPanel.AutoScroll = true;
            this.grpCtrlPanel.Location = new System.Drawing.Point(12, 58);
            this.grpCtrlPanel.Name = "grpCtrlPanel";
            this.grpCtrlPanel.Size = new System.Drawing.Size(821, 238);
            this.grpCtrlPanel.TabIndex = 20;
            // 
            // deleteImplantButton
            // 
            this.deleteImplantButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.deleteImplantButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.deleteImplantButton.Location = new System.Drawing.Point(188 + typePadding, 302);
            this.deleteImplantButton.Name = "deleteImplantButton";
            this.deleteImplantButton.Size = new System.Drawing.Size(110, 32);
            this.deleteImplantButton.TabIndex = 21;
            this.deleteImplantButton.Text = "Delete Implant";
            this.deleteImplantButton.UseVisualStyleBackColor = true;
            this.deleteImplantButton.Click += new System.EventHandler(this.deleteImplantButton_Click);
            // 
            // ChanGeometryGui
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(841, 337);
            this.Controls.Add(this.deleteImplantButton);
            this.Controls.Add(this.grpCtrlPanel);
            this.Controls.Add(this.settingsButton);
            this.Controls.Add(this.helpButton);
            this.Controls.Add(this.chansPerTrendLabel);
            this.Controls.Add(this.hemisphereLabel);
            this.Controls.Add(this.implantNameLabel);
            this.Controls.Add(this.implantNameTextBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.typeLabel);
            this.Controls.Add(this.waveformColorLabel);
            this.Controls.Add(this.spacingLabel);
            this.Controls.Add(this.colorLabel);
            this.Controls.Add(this.columnsLabel);
            this.Controls.Add(this.rowsLabel);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.doneButton);
            this.Controls.Add(this.undoChangesButton);
            this.Controls.Add(this.addNewGroupButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "ChanGeometryGui";
            this.Text = "Edit iEEG Electrode Traits";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ChanGeometryGui_FormClosing);
            this.Load += new System.EventHandler(this.ChanGeometryGui_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private void SleepForDebugger(int ms)
        {
            MessageBox.Show("Waiting for someone to attach the debugger... Click OK to resume running the application.");
        }

        private Button addNewGroupButton;
        public Button undoChangesButton;
        private Button doneButton;
        private Label nameLabel;
        private Label rowsLabel;
        private Label columnsLabel;
        private Label colorLabel;
        private Label spacingLabel;
        private Label typeLabel;
        private Label waveformColorLabel;
        private Button cancelButton;
        private ToolTip toolTip1;
        private TextBox implantNameTextBox;
        private Label implantNameLabel;
        private Label hemisphereLabel;
        private Label chansPerTrendLabel;
        private Button settingsButton;
        private Button helpButton;
        private Panel grpCtrlPanel;
        private Button deleteImplantButton;
    }
}
