namespace PSDiagnostics
{
    partial class FormStart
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
            this.lSource = new System.Windows.Forms.Label();
            this.tbSource = new System.Windows.Forms.TextBox();
            this.bSourceBrowse = new System.Windows.Forms.Button();
            this.lResult = new System.Windows.Forms.Label();
            this.tbResult = new System.Windows.Forms.TextBox();
            this.bResultBrowse = new System.Windows.Forms.Button();
            this.lDescription = new System.Windows.Forms.Label();
            this.tbDescription = new System.Windows.Forms.TextBox();
            this.bRun = new System.Windows.Forms.Button();
            this.tbLog = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lSource
            // 
            this.lSource.AutoSize = true;
            this.lSource.Location = new System.Drawing.Point(12, 15);
            this.lSource.Name = "lSource";
            this.lSource.Size = new System.Drawing.Size(67, 13);
            this.lSource.TabIndex = 0;
            this.lSource.Text = "Source .mmx:";
            // 
            // tbSource
            // 
            this.tbSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSource.Location = new System.Drawing.Point(100, 12);
            this.tbSource.Name = "tbSource";
            this.tbSource.Size = new System.Drawing.Size(400, 20);
            this.tbSource.TabIndex = 1;
            // 
            // bSourceBrowse
            // 
            this.bSourceBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bSourceBrowse.Location = new System.Drawing.Point(506, 10);
            this.bSourceBrowse.Name = "bSourceBrowse";
            this.bSourceBrowse.Size = new System.Drawing.Size(37, 23);
            this.bSourceBrowse.TabIndex = 2;
            this.bSourceBrowse.Text = "...";
            this.bSourceBrowse.UseVisualStyleBackColor = true;
            this.bSourceBrowse.Click += new System.EventHandler(this.bSourceBrowse_Click);
            // 
            // lResult
            // 
            this.lResult.AutoSize = true;
            this.lResult.Location = new System.Drawing.Point(12, 41);
            this.lResult.Name = "lResult";
            this.lResult.Size = new System.Drawing.Size(64, 13);
            this.lResult.TabIndex = 3;
            this.lResult.Text = "Result .mmx:";
            // 
            // tbResult
            // 
            this.tbResult.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbResult.Location = new System.Drawing.Point(100, 38);
            this.tbResult.Name = "tbResult";
            this.tbResult.Size = new System.Drawing.Size(400, 20);
            this.tbResult.TabIndex = 4;
            // 
            // bResultBrowse
            // 
            this.bResultBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bResultBrowse.Location = new System.Drawing.Point(506, 36);
            this.bResultBrowse.Name = "bResultBrowse";
            this.bResultBrowse.Size = new System.Drawing.Size(37, 23);
            this.bResultBrowse.TabIndex = 5;
            this.bResultBrowse.Text = "...";
            this.bResultBrowse.UseVisualStyleBackColor = true;
            this.bResultBrowse.Click += new System.EventHandler(this.bResultBrowse_Click);
            // 
            // lDescription
            // 
            this.lDescription.AutoSize = true;
            this.lDescription.Location = new System.Drawing.Point(12, 67);
            this.lDescription.Name = "lDescription";
            this.lDescription.Size = new System.Drawing.Size(63, 13);
            this.lDescription.TabIndex = 6;
            this.lDescription.Text = "Description:";
            // 
            // tbDescription
            // 
            this.tbDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDescription.Location = new System.Drawing.Point(100, 64);
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.Size = new System.Drawing.Size(443, 20);
            this.tbDescription.TabIndex = 7;
            // 
            // bRun
            // 
            this.bRun.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bRun.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bRun.Location = new System.Drawing.Point(468, 90);
            this.bRun.Name = "bRun";
            this.bRun.Size = new System.Drawing.Size(75, 23);
            this.bRun.TabIndex = 8;
            this.bRun.Text = "Run";
            this.bRun.UseVisualStyleBackColor = true;
            this.bRun.Click += new System.EventHandler(this.bRun_Click);
            // 
            // tbLog
            // 
            this.tbLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbLog.Location = new System.Drawing.Point(12, 119);
            this.tbLog.Multiline = true;
            this.tbLog.Name = "tbLog";
            this.tbLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbLog.Size = new System.Drawing.Size(531, 230);
            this.tbLog.TabIndex = 9;
            // 
            // FormStart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(555, 361);
            this.Controls.Add(this.lSource);
            this.Controls.Add(this.tbSource);
            this.Controls.Add(this.bSourceBrowse);
            this.Controls.Add(this.lResult);
            this.Controls.Add(this.tbResult);
            this.Controls.Add(this.bResultBrowse);
            this.Controls.Add(this.lDescription);
            this.Controls.Add(this.tbDescription);
            this.Controls.Add(this.bRun);
            this.Controls.Add(this.tbLog);
            this.Name = "FormStart";
            this.Text = "PSDiagnostics - MMX Upgrade";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lSource;
        private System.Windows.Forms.TextBox tbSource;
        private System.Windows.Forms.Button bSourceBrowse;
        private System.Windows.Forms.Label lResult;
        private System.Windows.Forms.TextBox tbResult;
        private System.Windows.Forms.Button bResultBrowse;
        private System.Windows.Forms.Label lDescription;
        private System.Windows.Forms.TextBox tbDescription;
        private System.Windows.Forms.Button bRun;
        private System.Windows.Forms.TextBox tbLog;
    }
}
