namespace GreenyMail_Remake
{
    partial class Setting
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbResizeFont = new System.Windows.Forms.CheckBox();
            this.txtMinSize = new System.Windows.Forms.MaskedTextBox();
            this.txtMaxSize = new System.Windows.Forms.MaskedTextBox();
            this.lbMinSize = new System.Windows.Forms.Label();
            this.lbMaxSize = new System.Windows.Forms.Label();
            this.cbChangeFontStyle = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnDefault = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbRemoveBlankLine = new System.Windows.Forms.ComboBox();
            this.lbRemoveBlankLine = new System.Windows.Forms.Label();
            this.gbAddress = new System.Windows.Forms.GroupBox();
            this.cbDirectAddress = new System.Windows.Forms.CheckBox();
            this.cbCC = new System.Windows.Forms.CheckBox();
            this.cbOther = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.gbAddress.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbResizeFont);
            this.groupBox1.Controls.Add(this.txtMinSize);
            this.groupBox1.Controls.Add(this.txtMaxSize);
            this.groupBox1.Controls.Add(this.lbMinSize);
            this.groupBox1.Controls.Add(this.lbMaxSize);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(168, 89);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Font Settings:";
            // 
            // cbResizeFont
            // 
            this.cbResizeFont.AutoSize = true;
            this.cbResizeFont.Location = new System.Drawing.Point(11, 19);
            this.cbResizeFont.Name = "cbResizeFont";
            this.cbResizeFont.Size = new System.Drawing.Size(82, 17);
            this.cbResizeFont.TabIndex = 3;
            this.cbResizeFont.Text = "Resize Font";
            this.cbResizeFont.UseVisualStyleBackColor = true;
            this.cbResizeFont.CheckedChanged += new System.EventHandler(this.cbResizeFont_CheckedChanged);
            // 
            // txtMinSize
            // 
            this.txtMinSize.Location = new System.Drawing.Point(60, 61);
            this.txtMinSize.Mask = "00";
            this.txtMinSize.Name = "txtMinSize";
            this.txtMinSize.Size = new System.Drawing.Size(26, 20);
            this.txtMinSize.TabIndex = 2;
            this.txtMinSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtMaxSize
            // 
            this.txtMaxSize.Location = new System.Drawing.Point(60, 36);
            this.txtMaxSize.Mask = "00";
            this.txtMaxSize.Name = "txtMaxSize";
            this.txtMaxSize.Size = new System.Drawing.Size(26, 20);
            this.txtMaxSize.TabIndex = 1;
            this.txtMaxSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lbMinSize
            // 
            this.lbMinSize.AutoSize = true;
            this.lbMinSize.Location = new System.Drawing.Point(9, 65);
            this.lbMinSize.Name = "lbMinSize";
            this.lbMinSize.Size = new System.Drawing.Size(53, 13);
            this.lbMinSize.TabIndex = 1;
            this.lbMinSize.Text = "Min Size: ";
            // 
            // lbMaxSize
            // 
            this.lbMaxSize.AutoSize = true;
            this.lbMaxSize.Location = new System.Drawing.Point(8, 40);
            this.lbMaxSize.Name = "lbMaxSize";
            this.lbMaxSize.Size = new System.Drawing.Size(56, 13);
            this.lbMaxSize.TabIndex = 0;
            this.lbMaxSize.Text = "Max Size: ";
            // 
            // cbChangeFontStyle
            // 
            this.cbChangeFontStyle.AutoSize = true;
            this.cbChangeFontStyle.Location = new System.Drawing.Point(202, 148);
            this.cbChangeFontStyle.Name = "cbChangeFontStyle";
            this.cbChangeFontStyle.Size = new System.Drawing.Size(113, 17);
            this.cbChangeFontStyle.TabIndex = 4;
            this.cbChangeFontStyle.Text = "Change Font Style";
            this.cbChangeFontStyle.UseVisualStyleBackColor = true;
            this.cbChangeFontStyle.Visible = false;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(279, 174);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnDefault
            // 
            this.btnDefault.Location = new System.Drawing.Point(100, 174);
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.Size = new System.Drawing.Size(75, 23);
            this.btnDefault.TabIndex = 2;
            this.btnDefault.Text = "Default";
            this.btnDefault.UseVisualStyleBackColor = true;
            this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(188, 173);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbRemoveBlankLine);
            this.groupBox2.Controls.Add(this.lbRemoveBlankLine);
            this.groupBox2.Location = new System.Drawing.Point(12, 112);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(168, 55);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Others:";
            // 
            // cbRemoveBlankLine
            // 
            this.cbRemoveBlankLine.FormattingEnabled = true;
            this.cbRemoveBlankLine.Items.AddRange(new object[] {
            "100%",
            "50%"});
            this.cbRemoveBlankLine.Location = new System.Drawing.Point(111, 26);
            this.cbRemoveBlankLine.Name = "cbRemoveBlankLine";
            this.cbRemoveBlankLine.Size = new System.Drawing.Size(52, 21);
            this.cbRemoveBlankLine.TabIndex = 1;
            // 
            // lbRemoveBlankLine
            // 
            this.lbRemoveBlankLine.AutoSize = true;
            this.lbRemoveBlankLine.Location = new System.Drawing.Point(6, 29);
            this.lbRemoveBlankLine.Name = "lbRemoveBlankLine";
            this.lbRemoveBlankLine.Size = new System.Drawing.Size(103, 13);
            this.lbRemoveBlankLine.TabIndex = 0;
            this.lbRemoveBlankLine.Text = "Remove Blank Line:";
            // 
            // gbAddress
            // 
            this.gbAddress.Controls.Add(this.cbDirectAddress);
            this.gbAddress.Controls.Add(this.cbCC);
            this.gbAddress.Controls.Add(this.cbOther);
            this.gbAddress.Location = new System.Drawing.Point(188, 12);
            this.gbAddress.Name = "gbAddress";
            this.gbAddress.Size = new System.Drawing.Size(190, 89);
            this.gbAddress.TabIndex = 5;
            this.gbAddress.TabStop = false;
            this.gbAddress.Text = "Addressing Zone:";
            // 
            // cbDirectAddress
            // 
            this.cbDirectAddress.AutoSize = true;
            this.cbDirectAddress.Location = new System.Drawing.Point(10, 43);
            this.cbDirectAddress.Name = "cbDirectAddress";
            this.cbDirectAddress.Size = new System.Drawing.Size(132, 17);
            this.cbDirectAddress.TabIndex = 3;
            this.cbDirectAddress.Text = "Display Direct Address";
            this.cbDirectAddress.UseVisualStyleBackColor = true;
            // 
            // cbCC
            // 
            this.cbCC.AutoSize = true;
            this.cbCC.Location = new System.Drawing.Point(10, 19);
            this.cbCC.Name = "cbCC";
            this.cbCC.Size = new System.Drawing.Size(71, 17);
            this.cbCC.TabIndex = 2;
            this.cbCC.Text = "Dislay CC";
            this.cbCC.UseVisualStyleBackColor = true;
            // 
            // cbOther
            // 
            this.cbOther.AutoSize = true;
            this.cbOther.Location = new System.Drawing.Point(95, 19);
            this.cbOther.Name = "cbOther";
            this.cbOther.Size = new System.Drawing.Size(89, 17);
            this.cbOther.TabIndex = 1;
            this.cbOther.Text = "Display Other";
            this.cbOther.UseVisualStyleBackColor = true;
            // 
            // Setting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(392, 206);
            this.Controls.Add(this.cbChangeFontStyle);
            this.Controls.Add(this.gbAddress);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnDefault);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "Setting";
            this.Text = "Setting";
            this.Load += new System.EventHandler(this.Advance_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.gbAddress.ResumeLayout(false);
            this.gbAddress.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lbMinSize;
        private System.Windows.Forms.Label lbMaxSize;
        private System.Windows.Forms.MaskedTextBox txtMaxSize;
        private System.Windows.Forms.MaskedTextBox txtMinSize;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnDefault;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label lbRemoveBlankLine;
        private System.Windows.Forms.ComboBox cbRemoveBlankLine;
        private System.Windows.Forms.CheckBox cbChangeFontStyle;
        private System.Windows.Forms.CheckBox cbResizeFont;
        private System.Windows.Forms.GroupBox gbAddress;
        private System.Windows.Forms.CheckBox cbDirectAddress;
        private System.Windows.Forms.CheckBox cbCC;
        private System.Windows.Forms.CheckBox cbOther;
    }
}
