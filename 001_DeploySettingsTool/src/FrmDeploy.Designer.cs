namespace DeploySettingsTool
{
    partial class FrmDeploy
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmDeploy));
            this.lFrom = new System.Windows.Forms.Label();
            this.tbFromPath = new System.Windows.Forms.TextBox();
            this.bFromPathBrowse = new System.Windows.Forms.Button();
            this.grDest = new System.Windows.Forms.GroupBox();
            this.cbPrefSource = new System.Windows.Forms.ComboBox();
            this.bSharePathBrowse = new System.Windows.Forms.Button();
            this.tbSharePath = new System.Windows.Forms.TextBox();
            this.cbShare = new System.Windows.Forms.CheckBox();
            this.bDestCurrent = new System.Windows.Forms.Button();
            this.bDestDefault = new System.Windows.Forms.Button();
            this.bDestPathBrowse = new System.Windows.Forms.Button();
            this.lPref = new System.Windows.Forms.Label();
            this.tbDestPath = new System.Windows.Forms.TextBox();
            this.lDefinitions = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabSettings = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.butDelete = new System.Windows.Forms.Button();
            this.butRename = new System.Windows.Forms.Button();
            this.butAdd = new System.Windows.Forms.Button();
            this.cbConfiguration = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lVersion = new System.Windows.Forms.Label();
            this.tbBatFile = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.bSave = new System.Windows.Forms.Button();
            this.cbOEM = new System.Windows.Forms.ComboBox();
            this.lOEM = new System.Windows.Forms.Label();
            this.bRun = new System.Windows.Forms.Button();
            this.tabLog = new System.Windows.Forms.TabPage();
            this.lWaitDone = new System.Windows.Forms.Label();
            this.cbAutoCloseType = new System.Windows.Forms.ComboBox();
            this.cbSysInfo = new System.Windows.Forms.ComboBox();
            this.bClose2 = new System.Windows.Forms.Button();
            this.cbSaveLogOnExit = new System.Windows.Forms.CheckBox();
            this.bSaveLog = new System.Windows.Forms.Button();
            this.bClearLog = new System.Windows.Forms.Button();
            this.tbLog = new System.Windows.Forms.TextBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.bImagingFolderBrowse = new System.Windows.Forms.Button();
            this.tbImagingPath = new System.Windows.Forms.TextBox();
            this.lImaging = new System.Windows.Forms.Label();
            this.grDest.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabSettings.SuspendLayout();
            this.tabLog.SuspendLayout();
            this.SuspendLayout();
            // 
            // lFrom
            // 
            this.lFrom.AutoSize = true;
            this.lFrom.Location = new System.Drawing.Point(5, 123);
            this.lFrom.Name = "lFrom";
            this.lFrom.Size = new System.Drawing.Size(107, 13);
            this.lFrom.TabIndex = 7;
            this.lFrom.Text = "Copy definitions from:";
            // 
            // tbFromPath
            // 
            this.tbFromPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbFromPath.Location = new System.Drawing.Point(119, 120);
            this.tbFromPath.Name = "tbFromPath";
            this.tbFromPath.Size = new System.Drawing.Size(387, 20);
            this.tbFromPath.TabIndex = 8;
            // 
            // bFromPathBrowse
            // 
            this.bFromPathBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bFromPathBrowse.Location = new System.Drawing.Point(512, 118);
            this.bFromPathBrowse.Name = "bFromPathBrowse";
            this.bFromPathBrowse.Size = new System.Drawing.Size(37, 23);
            this.bFromPathBrowse.TabIndex = 9;
            this.bFromPathBrowse.Text = "...";
            this.bFromPathBrowse.UseVisualStyleBackColor = true;
            this.bFromPathBrowse.Click += new System.EventHandler(this.bFromPathBrowse_Click);
            // 
            // grDest
            // 
            this.grDest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grDest.Controls.Add(this.lImaging);
            this.grDest.Controls.Add(this.bImagingFolderBrowse);
            this.grDest.Controls.Add(this.tbImagingPath);
            this.grDest.Controls.Add(this.cbPrefSource);
            this.grDest.Controls.Add(this.bSharePathBrowse);
            this.grDest.Controls.Add(this.tbSharePath);
            this.grDest.Controls.Add(this.cbShare);
            this.grDest.Controls.Add(this.bDestCurrent);
            this.grDest.Controls.Add(this.bDestDefault);
            this.grDest.Controls.Add(this.bDestPathBrowse);
            this.grDest.Controls.Add(this.lPref);
            this.grDest.Controls.Add(this.tbDestPath);
            this.grDest.Controls.Add(this.lDefinitions);
            this.grDest.Location = new System.Drawing.Point(8, 168);
            this.grDest.Name = "grDest";
            this.grDest.Size = new System.Drawing.Size(541, 215);
            this.grDest.TabIndex = 10;
            this.grDest.TabStop = false;
            this.grDest.Text = "Destination System Settings";
            // 
            // cbPrefSource
            // 
            this.cbPrefSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbPrefSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPrefSource.FormattingEnabled = true;
            this.cbPrefSource.Items.AddRange(new object[] {
            "Registry, current user (HKCU)",
            "Registry, local machine (HKLM)",
            "LanrelorPreferences.xml"});
            this.cbPrefSource.Location = new System.Drawing.Point(78, 83);
            this.cbPrefSource.Name = "cbPrefSource";
            this.cbPrefSource.Size = new System.Drawing.Size(187, 21);
            this.cbPrefSource.TabIndex = 0;
            // 
            // bSharePathBrowse
            // 
            this.bSharePathBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bSharePathBrowse.Location = new System.Drawing.Point(497, 139);
            this.bSharePathBrowse.Name = "bSharePathBrowse";
            this.bSharePathBrowse.Size = new System.Drawing.Size(37, 23);
            this.bSharePathBrowse.TabIndex = 9;
            this.bSharePathBrowse.Text = "...";
            this.bSharePathBrowse.UseVisualStyleBackColor = true;
            this.bSharePathBrowse.Click += new System.EventHandler(this.bSharePathBrowse_Click);
            // 
            // tbSharePath
            // 
            this.tbSharePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSharePath.Location = new System.Drawing.Point(91, 141);
            this.tbSharePath.Name = "tbSharePath";
            this.tbSharePath.Size = new System.Drawing.Size(400, 20);
            this.tbSharePath.TabIndex = 8;
            // 
            // cbShare
            // 
            this.cbShare.AutoSize = true;
            this.cbShare.Location = new System.Drawing.Point(5, 143);
            this.cbShare.Name = "cbShare";
            this.cbShare.Size = new System.Drawing.Size(80, 17);
            this.cbShare.TabIndex = 7;
            this.cbShare.Text = "Share from:";
            this.cbShare.UseVisualStyleBackColor = true;
            // 
            // bDestCurrent
            // 
            this.bDestCurrent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bDestCurrent.Location = new System.Drawing.Point(430, 82);
            this.bDestCurrent.Name = "bDestCurrent";
            this.bDestCurrent.Size = new System.Drawing.Size(105, 23);
            this.bDestCurrent.TabIndex = 6;
            this.bDestCurrent.Text = "Current...";
            this.bDestCurrent.UseVisualStyleBackColor = true;
            this.bDestCurrent.Click += new System.EventHandler(this.bDestCurrent_Click);
            // 
            // bDestDefault
            // 
            this.bDestDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bDestDefault.Location = new System.Drawing.Point(311, 82);
            this.bDestDefault.Name = "bDestDefault";
            this.bDestDefault.Size = new System.Drawing.Size(96, 23);
            this.bDestDefault.TabIndex = 5;
            this.bDestDefault.Text = "Default";
            this.bDestDefault.UseVisualStyleBackColor = true;
            this.bDestDefault.Click += new System.EventHandler(this.bDestDefault_Click);
            // 
            // bDestPathBrowse
            // 
            this.bDestPathBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bDestPathBrowse.Location = new System.Drawing.Point(497, 35);
            this.bDestPathBrowse.Name = "bDestPathBrowse";
            this.bDestPathBrowse.Size = new System.Drawing.Size(37, 23);
            this.bDestPathBrowse.TabIndex = 2;
            this.bDestPathBrowse.Text = "...";
            this.bDestPathBrowse.UseVisualStyleBackColor = true;
            this.bDestPathBrowse.Click += new System.EventHandler(this.bDestPathBrowse_Click);
            // 
            // lPref
            // 
            this.lPref.AutoSize = true;
            this.lPref.Location = new System.Drawing.Point(5, 87);
            this.lPref.Name = "lPref";
            this.lPref.Size = new System.Drawing.Size(67, 13);
            this.lPref.TabIndex = 3;
            this.lPref.Text = "Preferences:";
            // 
            // tbDestPath
            // 
            this.tbDestPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDestPath.Location = new System.Drawing.Point(70, 37);
            this.tbDestPath.Name = "tbDestPath";
            this.tbDestPath.Size = new System.Drawing.Size(421, 20);
            this.tbDestPath.TabIndex = 1;
            // 
            // lDefinitions
            // 
            this.lDefinitions.AutoSize = true;
            this.lDefinitions.Location = new System.Drawing.Point(5, 40);
            this.lDefinitions.Name = "lDefinitions";
            this.lDefinitions.Size = new System.Drawing.Size(59, 13);
            this.lDefinitions.TabIndex = 0;
            this.lDefinitions.Text = "Definitions:";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabSettings);
            this.tabControl1.Controls.Add(this.tabLog);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(568, 557);
            this.tabControl1.TabIndex = 0;
            // 
            // tabSettings
            // 
            this.tabSettings.Controls.Add(this.panel1);
            this.tabSettings.Controls.Add(this.butDelete);
            this.tabSettings.Controls.Add(this.butRename);
            this.tabSettings.Controls.Add(this.butAdd);
            this.tabSettings.Controls.Add(this.cbConfiguration);
            this.tabSettings.Controls.Add(this.label3);
            this.tabSettings.Controls.Add(this.label2);
            this.tabSettings.Controls.Add(this.lVersion);
            this.tabSettings.Controls.Add(this.tbBatFile);
            this.tabSettings.Controls.Add(this.label1);
            this.tabSettings.Controls.Add(this.bSave);
            this.tabSettings.Controls.Add(this.cbOEM);
            this.tabSettings.Controls.Add(this.lOEM);
            this.tabSettings.Controls.Add(this.bRun);
            this.tabSettings.Controls.Add(this.tbFromPath);
            this.tabSettings.Controls.Add(this.grDest);
            this.tabSettings.Controls.Add(this.lFrom);
            this.tabSettings.Controls.Add(this.bFromPathBrowse);
            this.tabSettings.Location = new System.Drawing.Point(4, 22);
            this.tabSettings.Name = "tabSettings";
            this.tabSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabSettings.Size = new System.Drawing.Size(560, 531);
            this.tabSettings.TabIndex = 0;
            this.tabSettings.Text = "Settings";
            this.tabSettings.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Location = new System.Drawing.Point(0, 98);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(559, 4);
            this.panel1.TabIndex = 6;
            // 
            // butDelete
            // 
            this.butDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.butDelete.Location = new System.Drawing.Point(491, 63);
            this.butDelete.Name = "butDelete";
            this.butDelete.Size = new System.Drawing.Size(59, 23);
            this.butDelete.TabIndex = 5;
            this.butDelete.Text = "Delete";
            this.butDelete.UseVisualStyleBackColor = true;
            this.butDelete.Click += new System.EventHandler(this.butDelete_Click);
            // 
            // butRename
            // 
            this.butRename.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.butRename.Location = new System.Drawing.Point(426, 63);
            this.butRename.Name = "butRename";
            this.butRename.Size = new System.Drawing.Size(59, 23);
            this.butRename.TabIndex = 4;
            this.butRename.Text = "Rename";
            this.butRename.UseVisualStyleBackColor = true;
            this.butRename.Click += new System.EventHandler(this.butRename_Click);
            // 
            // butAdd
            // 
            this.butAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.butAdd.Location = new System.Drawing.Point(361, 63);
            this.butAdd.Name = "butAdd";
            this.butAdd.Size = new System.Drawing.Size(59, 23);
            this.butAdd.TabIndex = 3;
            this.butAdd.Text = "Add";
            this.butAdd.UseVisualStyleBackColor = true;
            this.butAdd.Click += new System.EventHandler(this.butAdd_Click);
            // 
            // cbConfiguration
            // 
            this.cbConfiguration.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbConfiguration.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbConfiguration.FormattingEnabled = true;
            this.cbConfiguration.IntegralHeight = false;
            this.cbConfiguration.Location = new System.Drawing.Point(84, 65);
            this.cbConfiguration.Name = "cbConfiguration";
            this.cbConfiguration.Size = new System.Drawing.Size(253, 21);
            this.cbConfiguration.TabIndex = 2;
            this.cbConfiguration.SelectedIndexChanged += new System.EventHandler(this.cbConfiguration_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 68);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(72, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Configuration:";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(6, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(544, 37);
            this.label2.TabIndex = 0;
            this.label2.Text = "This tool installs settings that are required for Lanrelor to run properly. Please verify options below and select Run to load Lanrelor settings.";
            // 
            // lVersion
            // 
            this.lVersion.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.lVersion.AutoSize = true;
            this.lVersion.ForeColor = System.Drawing.Color.Silver;
            this.lVersion.Location = new System.Drawing.Point(228, 510);
            this.lVersion.Name = "lVersion";
            this.lVersion.Size = new System.Drawing.Size(87, 13);
            this.lVersion.TabIndex = 16;
            this.lVersion.Text = "Build 2019.08.05";
            // 
            // tbBatFile
            // 
            this.tbBatFile.Location = new System.Drawing.Point(118, 444);
            this.tbBatFile.Name = "tbBatFile";
            this.tbBatFile.Size = new System.Drawing.Size(426, 20);
            this.tbBatFile.TabIndex = 14;
            this.tbBatFile.Text = "lanrelorbackup\\ExtraDeploy.bat";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 447);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(97, 13);
            this.label1.TabIndex = 13;
            this.label1.Text = "Additional program:";
            // 
            // bSave
            // 
            this.bSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.bSave.Location = new System.Drawing.Point(9, 500);
            this.bSave.Name = "bSave";
            this.bSave.Size = new System.Drawing.Size(75, 23);
            this.bSave.TabIndex = 15;
            this.bSave.Text = "Save";
            this.bSave.UseVisualStyleBackColor = true;
            this.bSave.Click += new System.EventHandler(this.bSave_Click);
            // 
            // cbOEM
            // 
            this.cbOEM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOEM.FormattingEnabled = true;
            this.cbOEM.Location = new System.Drawing.Point(185, 406);
            this.cbOEM.Name = "cbOEM";
            this.cbOEM.Size = new System.Drawing.Size(168, 21);
            this.cbOEM.TabIndex = 12;
            // 
            // lOEM
            // 
            this.lOEM.AutoSize = true;
            this.lOEM.Location = new System.Drawing.Point(15, 409);
            this.lOEM.Name = "lOEM";
            this.lOEM.Size = new System.Drawing.Size(163, 13);
            this.lOEM.TabIndex = 11;
            this.lOEM.Text = "EEG system specific deployment:";
            // 
            // bRun
            // 
            this.bRun.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bRun.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bRun.Location = new System.Drawing.Point(469, 500);
            this.bRun.Name = "bRun";
            this.bRun.Size = new System.Drawing.Size(75, 23);
            this.bRun.TabIndex = 17;
            this.bRun.Text = "Run";
            this.bRun.UseVisualStyleBackColor = true;
            this.bRun.Click += new System.EventHandler(this.bRun_Click);
            // 
            // tabLog
            // 
            this.tabLog.Controls.Add(this.lWaitDone);
            this.tabLog.Controls.Add(this.cbAutoCloseType);
            this.tabLog.Controls.Add(this.cbSysInfo);
            this.tabLog.Controls.Add(this.bClose2);
            this.tabLog.Controls.Add(this.cbSaveLogOnExit);
            this.tabLog.Controls.Add(this.bSaveLog);
            this.tabLog.Controls.Add(this.bClearLog);
            this.tabLog.Controls.Add(this.tbLog);
            this.tabLog.Location = new System.Drawing.Point(4, 22);
            this.tabLog.Name = "tabLog";
            this.tabLog.Padding = new System.Windows.Forms.Padding(3);
            this.tabLog.Size = new System.Drawing.Size(560, 485);
            this.tabLog.TabIndex = 1;
            this.tabLog.Text = "Log";
            this.tabLog.UseVisualStyleBackColor = true;
            // 
            // lWaitDone
            // 
            this.lWaitDone.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lWaitDone.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lWaitDone.Location = new System.Drawing.Point(8, 3);
            this.lWaitDone.Name = "lWaitDone";
            this.lWaitDone.Size = new System.Drawing.Size(544, 23);
            this.lWaitDone.TabIndex = 7;
            this.lWaitDone.Text = "Please wait until the settings deployment is done...";
            this.lWaitDone.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cbAutoCloseType
            // 
            this.cbAutoCloseType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbAutoCloseType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAutoCloseType.FormattingEnabled = true;
            this.cbAutoCloseType.Items.AddRange(new object[] {
            "Do not close automatically",
            "Auto-close, if no errors",
            "Auto-close after run"});
            this.cbAutoCloseType.Location = new System.Drawing.Point(6, 456);
            this.cbAutoCloseType.Name = "cbAutoCloseType";
            this.cbAutoCloseType.Size = new System.Drawing.Size(165, 21);
            this.cbAutoCloseType.TabIndex = 2;
            // 
            // cbSysInfo
            // 
            this.cbSysInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cbSysInfo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSysInfo.FormattingEnabled = true;
            this.cbSysInfo.Items.AddRange(new object[] {
            "SysInfo",
            "-> txt",
            "-> nfo",
            "-> UI"});
            this.cbSysInfo.Location = new System.Drawing.Point(221, 456);
            this.cbSysInfo.Name = "cbSysInfo";
            this.cbSysInfo.Size = new System.Drawing.Size(71, 21);
            this.cbSysInfo.TabIndex = 3;
            this.cbSysInfo.SelectedIndexChanged += new System.EventHandler(this.cbSysInfo_SelectedIndexChanged);
            // 
            // bClose2
            // 
            this.bClose2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bClose2.Location = new System.Drawing.Point(479, 456);
            this.bClose2.Name = "bClose2";
            this.bClose2.Size = new System.Drawing.Size(75, 23);
            this.bClose2.TabIndex = 6;
            this.bClose2.Text = "Close";
            this.bClose2.UseVisualStyleBackColor = true;
            this.bClose2.Visible = false;
            this.bClose2.Click += new System.EventHandler(this.bClose2_Click);
            // 
            // cbSaveLogOnExit
            // 
            this.cbSaveLogOnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbSaveLogOnExit.AutoSize = true;
            this.cbSaveLogOnExit.Location = new System.Drawing.Point(8, 438);
            this.cbSaveLogOnExit.Name = "cbSaveLogOnExit";
            this.cbSaveLogOnExit.Size = new System.Drawing.Size(165, 17);
            this.cbSaveLogOnExit.TabIndex = 1;
            this.cbSaveLogOnExit.Text = "Automatically save log on exit";
            this.cbSaveLogOnExit.UseVisualStyleBackColor = true;
            // 
            // bSaveLog
            // 
            this.bSaveLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bSaveLog.Location = new System.Drawing.Point(308, 456);
            this.bSaveLog.Name = "bSaveLog";
            this.bSaveLog.Size = new System.Drawing.Size(75, 23);
            this.bSaveLog.TabIndex = 4;
            this.bSaveLog.Text = "Save";
            this.bSaveLog.UseVisualStyleBackColor = true;
            this.bSaveLog.Click += new System.EventHandler(this.bSaveLog_Click);
            // 
            // bClearLog
            // 
            this.bClearLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bClearLog.Location = new System.Drawing.Point(389, 456);
            this.bClearLog.Name = "bClearLog";
            this.bClearLog.Size = new System.Drawing.Size(75, 23);
            this.bClearLog.TabIndex = 5;
            this.bClearLog.Text = "Clear";
            this.bClearLog.UseVisualStyleBackColor = true;
            this.bClearLog.Click += new System.EventHandler(this.bClearLog_Click);
            // 
            // tbLog
            // 
            this.tbLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbLog.Location = new System.Drawing.Point(3, 29);
            this.tbLog.Multiline = true;
            this.tbLog.Name = "tbLog";
            this.tbLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbLog.Size = new System.Drawing.Size(554, 402);
            this.tbLog.TabIndex = 0;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // bImagingFolderBrowse
            // 
            this.bImagingFolderBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bImagingFolderBrowse.Location = new System.Drawing.Point(498, 179);
            this.bImagingFolderBrowse.Name = "bImagingFolderBrowse";
            this.bImagingFolderBrowse.Size = new System.Drawing.Size(37, 23);
            this.bImagingFolderBrowse.TabIndex = 12;
            this.bImagingFolderBrowse.Text = "...";
            this.bImagingFolderBrowse.UseVisualStyleBackColor = true;
            this.bImagingFolderBrowse.Click += new System.EventHandler(this.bImagingFolderBrowse_Click);
            // 
            // tbImagingPath
            // 
            this.tbImagingPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbImagingPath.Location = new System.Drawing.Point(140, 181);
            this.tbImagingPath.Name = "tbImagingFolder";
            this.tbImagingPath.Size = new System.Drawing.Size(352, 20);
            this.tbImagingPath.TabIndex = 11;
            // 
            // lImaging
            // 
            this.lImaging.AutoSize = true;
            this.lImaging.Location = new System.Drawing.Point(5, 184);
            this.lImaging.Name = "lImaging";
            this.lImaging.Size = new System.Drawing.Size(129, 13);
            this.lImaging.TabIndex = 13;
            this.lImaging.Text = "Lanrelor Imaging Directory:";
            // 
            // FrmDeploy
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(568, 557);
            this.Controls.Add(this.tabControl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmDeploy";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = Caption;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmDeploy_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.grDest.ResumeLayout(false);
            this.grDest.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabSettings.ResumeLayout(false);
            this.tabSettings.PerformLayout();
            this.tabLog.ResumeLayout(false);
            this.tabLog.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lFrom;
        private System.Windows.Forms.TextBox tbFromPath;
        private System.Windows.Forms.Button bFromPathBrowse;
        private System.Windows.Forms.GroupBox grDest;
        private System.Windows.Forms.Button bDestPathBrowse;
        private System.Windows.Forms.Label lPref;
        private System.Windows.Forms.TextBox tbDestPath;
        private System.Windows.Forms.Label lDefinitions;
        private System.Windows.Forms.Button bDestCurrent;
        private System.Windows.Forms.Button bDestDefault;
        private System.Windows.Forms.Button bSharePathBrowse;
        private System.Windows.Forms.TextBox tbSharePath;
        private System.Windows.Forms.CheckBox cbShare;
        private System.Windows.Forms.Label lImaging;
        private System.Windows.Forms.TextBox tbImagingPath;
        private System.Windows.Forms.Button bImagingFolderBrowse;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabSettings;
        private System.Windows.Forms.TabPage tabLog;
        private System.Windows.Forms.Button bRun;
        private System.Windows.Forms.TextBox tbLog;
        private System.Windows.Forms.ComboBox cbOEM;
        private System.Windows.Forms.Label lOEM;
        private System.Windows.Forms.Button bSave;
        private System.Windows.Forms.CheckBox cbSaveLogOnExit;
        private System.Windows.Forms.Button bSaveLog;
        private System.Windows.Forms.Button bClearLog;
        private System.Windows.Forms.Button bClose2;
        private System.Windows.Forms.ComboBox cbSysInfo;
        private System.Windows.Forms.TextBox tbBatFile;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lVersion;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ComboBox cbAutoCloseType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lWaitDone;
        private System.Windows.Forms.ComboBox cbPrefSource;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button butDelete;
        private System.Windows.Forms.Button butRename;
        private System.Windows.Forms.Button butAdd;
        private System.Windows.Forms.ComboBox cbConfiguration;
        private System.Windows.Forms.Label label3;
    }
}
