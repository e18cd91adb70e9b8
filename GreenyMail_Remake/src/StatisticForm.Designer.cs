namespace GreenyMail_Remake
{
    partial class StatisticForm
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
            this.lbPaperSaved = new System.Windows.Forms.Label();
            this.lbPercentPage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbPaperSaved
            // 
            this.lbPaperSaved.AutoSize = true;
            this.lbPaperSaved.Location = new System.Drawing.Point(12, 20);
            this.lbPaperSaved.Name = "lbPaperSaved";
            this.lbPaperSaved.Size = new System.Drawing.Size(143, 13);
            this.lbPaperSaved.TabIndex = 0;
            this.lbPaperSaved.Text = "Paper saved by Greeny Mail:";
            // 
            // lbPercentPage
            // 
            this.lbPercentPage.AutoSize = true;
            this.lbPercentPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.lbPercentPage.Location = new System.Drawing.Point(170, 19);
            this.lbPercentPage.Name = "lbPercentPage";
            this.lbPercentPage.Size = new System.Drawing.Size(24, 16);
            this.lbPercentPage.TabIndex = 1;
            this.lbPercentPage.Text = "0%";
            // 
            // StatisticForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(254, 54);
            this.Controls.Add(this.lbPaperSaved);
            this.Controls.Add(this.lbPercentPage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "StatisticForm";
            this.Text = "Statistic";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lbPaperSaved;
        public System.Windows.Forms.Label lbPercentPage;
    }
}
