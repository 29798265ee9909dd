namespace iElecGeometryGenerator
{
    partial class ElecHemiNameRuleForm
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
            this.horizSplitContainer = new System.Windows.Forms.SplitContainer();
            this.leftRightSplitContainer = new System.Windows.Forms.SplitContainer();
            this.leftSuffixRadioButton = new System.Windows.Forms.RadioButton();
            this.leftPrefixRadioButton = new System.Windows.Forms.RadioButton();
            this.leftTextBox = new System.Windows.Forms.TextBox();
            this.leftDescripLabel = new System.Windows.Forms.Label();
            this.leftTitleLabel = new System.Windows.Forms.Label();
            this.rightTextBox = new System.Windows.Forms.TextBox();
            this.rightSuffixRadioButton = new System.Windows.Forms.RadioButton();
            this.rightPrefixRadioButton = new System.Windows.Forms.RadioButton();
            this.rightTitleLabel = new System.Windows.Forms.Label();
            this.rightDescripLabel = new System.Windows.Forms.Label();
            this.resetButton = new System.Windows.Forms.Button();
            this.saveChangesButton = new System.Windows.Forms.Button();
            this.nonLateralizedPossibleRadioButton = new System.Windows.Forms.RadioButton();
            this.rightRuleOnlyRadioButton = new System.Windows.Forms.RadioButton();
            this.leftRuleOnlyRadioButton = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.horizSplitContainer)).BeginInit();
            this.horizSplitContainer.Panel1.SuspendLayout();
            this.horizSplitContainer.Panel2.SuspendLayout();
            this.horizSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.leftRightSplitContainer)).BeginInit();
            this.leftRightSplitContainer.Panel1.SuspendLayout();
            this.leftRightSplitContainer.Panel2.SuspendLayout();
            this.leftRightSplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // horizSplitContainer
            // 
            this.horizSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.horizSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.horizSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.horizSplitContainer.Name = "horizSplitContainer";
            this.horizSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // horizSplitContainer.Panel1
            // 
            this.horizSplitContainer.Panel1.Controls.Add(this.leftRightSplitContainer);
            // 
            // horizSplitContainer.Panel2
            // 
            this.horizSplitContainer.Panel2.Controls.Add(this.resetButton);
            this.horizSplitContainer.Panel2.Controls.Add(this.saveChangesButton);
            this.horizSplitContainer.Panel2.Controls.Add(this.nonLateralizedPossibleRadioButton);
            this.horizSplitContainer.Panel2.Controls.Add(this.rightRuleOnlyRadioButton);
            this.horizSplitContainer.Panel2.Controls.Add(this.leftRuleOnlyRadioButton);
            this.horizSplitContainer.Size = new System.Drawing.Size(534, 271);
            this.horizSplitContainer.SplitterDistance = 131;
            this.horizSplitContainer.TabIndex = 0;
            // 
            // leftRightSplitContainer
            // 
            this.leftRightSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.leftRightSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftRightSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.leftRightSplitContainer.Name = "leftRightSplitContainer";
            // 
            // leftRightSplitContainer.Panel1
            // 
            this.leftRightSplitContainer.Panel1.Controls.Add(this.leftSuffixRadioButton);
            this.leftRightSplitContainer.Panel1.Controls.Add(this.leftPrefixRadioButton);
            this.leftRightSplitContainer.Panel1.Controls.Add(this.leftTextBox);
            this.leftRightSplitContainer.Panel1.Controls.Add(this.leftDescripLabel);
            this.leftRightSplitContainer.Panel1.Controls.Add(this.leftTitleLabel);
            // 
            // leftRightSplitContainer.Panel2
            // 
            this.leftRightSplitContainer.Panel2.Controls.Add(this.rightTextBox);
            this.leftRightSplitContainer.Panel2.Controls.Add(this.rightSuffixRadioButton);
            this.leftRightSplitContainer.Panel2.Controls.Add(this.rightPrefixRadioButton);
            this.leftRightSplitContainer.Panel2.Controls.Add(this.rightTitleLabel);
            this.leftRightSplitContainer.Panel2.Controls.Add(this.rightDescripLabel);
            this.leftRightSplitContainer.Size = new System.Drawing.Size(534, 131);
            this.leftRightSplitContainer.SplitterDistance = 258;
            this.leftRightSplitContainer.TabIndex = 0;
            // 
            // leftSuffixRadioButton
            // 
            this.leftSuffixRadioButton.AutoSize = true;
            this.leftSuffixRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.leftSuffixRadioButton.Location = new System.Drawing.Point(163, 84);
            this.leftSuffixRadioButton.Name = "leftSuffixRadioButton";
            this.leftSuffixRadioButton.Size = new System.Drawing.Size(62, 22);
            this.leftSuffixRadioButton.TabIndex = 5;
            this.leftSuffixRadioButton.Text = "Suffix";
            this.leftSuffixRadioButton.UseVisualStyleBackColor = true;
            // 
            // leftPrefixRadioButton
            // 
            this.leftPrefixRadioButton.AutoSize = true;
            this.leftPrefixRadioButton.Checked = true;
            this.leftPrefixRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.leftPrefixRadioButton.Location = new System.Drawing.Point(94, 84);
            this.leftPrefixRadioButton.Name = "leftPrefixRadioButton";
            this.leftPrefixRadioButton.Size = new System.Drawing.Size(63, 22);
            this.leftPrefixRadioButton.TabIndex = 6;
            this.leftPrefixRadioButton.TabStop = true;
            this.leftPrefixRadioButton.Text = "Prefix";
            this.leftPrefixRadioButton.UseVisualStyleBackColor = true;
            // 
            // leftTextBox
            // 
            this.leftTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.leftTextBox.Location = new System.Drawing.Point(15, 85);
            this.leftTextBox.Name = "leftTextBox";
            this.leftTextBox.Size = new System.Drawing.Size(73, 24);
            this.leftTextBox.TabIndex = 5;
            this.leftTextBox.Text = "L";
            // 
            // leftDescripLabel
            // 
            this.leftDescripLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.leftDescripLabel.Location = new System.Drawing.Point(12, 46);
            this.leftDescripLabel.Name = "leftDescripLabel";
            this.leftDescripLabel.Size = new System.Drawing.Size(238, 63);
            this.leftDescripLabel.TabIndex = 5;
            this.leftDescripLabel.Text = "Characters that indicate if an electrode lies in the left hemisphere";
            // 
            // leftTitleLabel
            // 
            this.leftTitleLabel.AutoSize = true;
            this.leftTitleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.leftTitleLabel.Location = new System.Drawing.Point(12, 9);
            this.leftTitleLabel.Name = "leftTitleLabel";
            this.leftTitleLabel.Size = new System.Drawing.Size(227, 25);
            this.leftTitleLabel.TabIndex = 1;
            this.leftTitleLabel.Text = "LEFT LATERALIZED";
            // 
            // rightTextBox
            // 
            this.rightTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rightTextBox.Location = new System.Drawing.Point(8, 84);
            this.rightTextBox.Name = "rightTextBox";
            this.rightTextBox.Size = new System.Drawing.Size(73, 24);
            this.rightTextBox.TabIndex = 3;
            this.rightTextBox.Text = "R";
            // 
            // rightSuffixRadioButton
            // 
            this.rightSuffixRadioButton.AutoSize = true;
            this.rightSuffixRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rightSuffixRadioButton.Location = new System.Drawing.Point(156, 84);
            this.rightSuffixRadioButton.Name = "rightSuffixRadioButton";
            this.rightSuffixRadioButton.Size = new System.Drawing.Size(62, 22);
            this.rightSuffixRadioButton.TabIndex = 2;
            this.rightSuffixRadioButton.Text = "Suffix";
            this.rightSuffixRadioButton.UseVisualStyleBackColor = true;
            // 
            // rightPrefixRadioButton
            // 
            this.rightPrefixRadioButton.AutoSize = true;
            this.rightPrefixRadioButton.Checked = true;
            this.rightPrefixRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rightPrefixRadioButton.Location = new System.Drawing.Point(87, 84);
            this.rightPrefixRadioButton.Name = "rightPrefixRadioButton";
            this.rightPrefixRadioButton.Size = new System.Drawing.Size(63, 22);
            this.rightPrefixRadioButton.TabIndex = 1;
            this.rightPrefixRadioButton.TabStop = true;
            this.rightPrefixRadioButton.Text = "Prefix";
            this.rightPrefixRadioButton.UseVisualStyleBackColor = true;
            // 
            // rightTitleLabel
            // 
            this.rightTitleLabel.AutoSize = true;
            this.rightTitleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rightTitleLabel.Location = new System.Drawing.Point(19, 9);
            this.rightTitleLabel.Name = "rightTitleLabel";
            this.rightTitleLabel.Size = new System.Drawing.Size(240, 25);
            this.rightTitleLabel.TabIndex = 0;
            this.rightTitleLabel.Text = "RIGHT LATERALIZED";
            // 
            // rightDescripLabel
            // 
            this.rightDescripLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rightDescripLabel.Location = new System.Drawing.Point(5, 46);
            this.rightDescripLabel.Name = "rightDescripLabel";
            this.rightDescripLabel.Size = new System.Drawing.Size(256, 63);
            this.rightDescripLabel.TabIndex = 4;
            this.rightDescripLabel.Text = "Characters that indicate if an electrode lies in the right hemisphere";
            // 
            // resetButton
            // 
            this.resetButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.resetButton.Location = new System.Drawing.Point(3, 98);
            this.resetButton.Name = "resetButton";
            this.resetButton.Size = new System.Drawing.Size(94, 33);
            this.resetButton.TabIndex = 4;
            this.resetButton.Text = "Reset";
            this.resetButton.UseVisualStyleBackColor = true;
            this.resetButton.Click += new System.EventHandler(this.resetButton_Click);
            // 
            // saveChangesButton
            // 
            this.saveChangesButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.saveChangesButton.Location = new System.Drawing.Point(449, 98);
            this.saveChangesButton.Name = "saveChangesButton";
            this.saveChangesButton.Size = new System.Drawing.Size(74, 33);
            this.saveChangesButton.TabIndex = 3;
            this.saveChangesButton.Text = "OK";
            this.saveChangesButton.UseVisualStyleBackColor = true;
            this.saveChangesButton.Click += new System.EventHandler(this.saveChangesButton_Click);
            // 
            // nonLateralizedPossibleRadioButton
            // 
            this.nonLateralizedPossibleRadioButton.AutoSize = true;
            this.nonLateralizedPossibleRadioButton.Checked = true;
            this.nonLateralizedPossibleRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nonLateralizedPossibleRadioButton.Location = new System.Drawing.Point(43, 68);
            this.nonLateralizedPossibleRadioButton.Name = "nonLateralizedPossibleRadioButton";
            this.nonLateralizedPossibleRadioButton.Size = new System.Drawing.Size(291, 22);
            this.nonLateralizedPossibleRadioButton.TabIndex = 2;
            this.nonLateralizedPossibleRadioButton.TabStop = true;
            this.nonLateralizedPossibleRadioButton.Text = "Some electrodes may be non-lateralized";
            this.nonLateralizedPossibleRadioButton.UseVisualStyleBackColor = true;
            this.nonLateralizedPossibleRadioButton.CheckedChanged += new System.EventHandler(this.nonLateralizedPossibleRadioButton_CheckedChanged);
            // 
            // rightRuleOnlyRadioButton
            // 
            this.rightRuleOnlyRadioButton.AutoSize = true;
            this.rightRuleOnlyRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rightRuleOnlyRadioButton.Location = new System.Drawing.Point(43, 40);
            this.rightRuleOnlyRadioButton.Name = "rightRuleOnlyRadioButton";
            this.rightRuleOnlyRadioButton.Size = new System.Drawing.Size(456, 22);
            this.rightRuleOnlyRadioButton.TabIndex = 1;
            this.rightRuleOnlyRadioButton.Text = "Assume all non-RIGHT lateralized electrodes are LEFT lateralized";
            this.rightRuleOnlyRadioButton.UseVisualStyleBackColor = true;
            this.rightRuleOnlyRadioButton.CheckedChanged += new System.EventHandler(this.rightRuleOnlyRadioButton_CheckedChanged);
            // 
            // leftRuleOnlyRadioButton
            // 
            this.leftRuleOnlyRadioButton.AutoSize = true;
            this.leftRuleOnlyRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.leftRuleOnlyRadioButton.Location = new System.Drawing.Point(43, 12);
            this.leftRuleOnlyRadioButton.Name = "leftRuleOnlyRadioButton";
            this.leftRuleOnlyRadioButton.Size = new System.Drawing.Size(456, 22);
            this.leftRuleOnlyRadioButton.TabIndex = 0;
            this.leftRuleOnlyRadioButton.Text = "Assume all non-LEFT lateralized electrodes are RIGHT lateralized";
            this.leftRuleOnlyRadioButton.UseVisualStyleBackColor = true;
            this.leftRuleOnlyRadioButton.CheckedChanged += new System.EventHandler(this.leftRuleOnlyRadioButton_CheckedChanged);
            // 
            // ElecHemiNameRuleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(534, 271);
            this.Controls.Add(this.horizSplitContainer);
            this.Name = "ElecHemiNameRuleForm";
            this.ShowIcon = false;
            this.Text = "iElectrode Laterality Naming Convention";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ElecHemiNameRuleForm_FormClosing);
            this.horizSplitContainer.Panel1.ResumeLayout(false);
            this.horizSplitContainer.Panel2.ResumeLayout(false);
            this.horizSplitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.horizSplitContainer)).EndInit();
            this.horizSplitContainer.ResumeLayout(false);
            this.leftRightSplitContainer.Panel1.ResumeLayout(false);
            this.leftRightSplitContainer.Panel1.PerformLayout();
            this.leftRightSplitContainer.Panel2.ResumeLayout(false);
            this.leftRightSplitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.leftRightSplitContainer)).EndInit();
            this.leftRightSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer horizSplitContainer;
        private System.Windows.Forms.RadioButton leftRuleOnlyRadioButton;
        private System.Windows.Forms.SplitContainer leftRightSplitContainer;
        private System.Windows.Forms.Label leftTitleLabel;
        private System.Windows.Forms.Label rightTitleLabel;
        private System.Windows.Forms.RadioButton nonLateralizedPossibleRadioButton;
        private System.Windows.Forms.RadioButton rightRuleOnlyRadioButton;
        private System.Windows.Forms.Label rightDescripLabel;
        private System.Windows.Forms.TextBox rightTextBox;
        private System.Windows.Forms.RadioButton rightSuffixRadioButton;
        private System.Windows.Forms.RadioButton rightPrefixRadioButton;
        private System.Windows.Forms.RadioButton leftSuffixRadioButton;
        private System.Windows.Forms.RadioButton leftPrefixRadioButton;
        private System.Windows.Forms.TextBox leftTextBox;
        private System.Windows.Forms.Label leftDescripLabel;
        private System.Windows.Forms.Button resetButton;
        private System.Windows.Forms.Button saveChangesButton;
    }
}
