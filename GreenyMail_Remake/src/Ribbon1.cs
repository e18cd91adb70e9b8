/*
 * Adds a Greeny Mail tab to Outlook mail read windows. On its first load it sets up
 * ClassControlListMail, and its print buttons act on the GyM entry of the mail whose window was
 * last activated.
 */
using Microsoft.Office.Tools.Ribbon;
using System;

namespace GreenyMail_Remake
{
    public partial class Ribbon1 : RibbonBase
    {
        public Ribbon1()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        private void Ribbon1_Load(object sender, RibbonUIEventArgs e)
        {
            // Only the first load builds the controller, because the null test sees listGYM set
            // after that. It registers the current mail before hooking events, so that mail is
            // added directly and is not added again through NewInspector.
            if (ClassControlListMail.listGYM == null)
            {
                controlListMail = new ClassControlListMail();
                controlListMail.setFirstMailItem();
                controlListMail.createEvent();
            }
        }

        /// <summary>
        /// Holds the last entry looked up by any button.
        /// </summary>
        public static GyM gym;
        private ClassControlListMail controlListMail;
        public void btnPrint_Click(object sender, RibbonControlEventArgs e)
        {
            // Both print buttons stay disabled while printing and are re-enabled in finally, even
            // when an exception was shown.
            btnPrint.Enabled = false;
            btnPrintLast.Enabled = false;
            try
            {
                // Looks up the entry for the most recently activated mail; a missing key throws
                // and the user is told why nothing prints.
                gym = ClassControlListMail.listGYM[ClassControlListMail.conversionIndex];
                gym.Prints(0);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }finally{
                btnPrint.Enabled = true;
                btnPrintLast.Enabled = true;
            }
        }

        public void btnPrintLast_Click(object sender, RibbonControlEventArgs e)
        {
            btnPrint.Enabled = false;
            btnPrintLast.Enabled = false;
            try
            {
                // Same lookup as Print; only the argument given to Prints differs.
                gym = ClassControlListMail.listGYM[ClassControlListMail.conversionIndex];
                gym.Prints(2);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }finally{
                btnPrint.Enabled = true;
                btnPrintLast.Enabled = true;
            }
        }

        private void btnPrintFile_Click(object sender, RibbonControlEventArgs e)
        {

        }

        private void Ribbon1_Close(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The button is hidden in InitializeComponent, and any exception here is swallowed without
        /// a message.
        /// </summary>
        private void btnStatistic_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                gym = ClassControlListMail.listGYM[ClassControlListMail.conversionIndex];
                gym.CalculateStatic();
            }
            catch (Exception)
            {

            }
        }

        private void btnAdvance_Click(object sender, RibbonControlEventArgs e)
        {
            // Opens the settings form as a modal dialog; the button is hidden in
            // InitializeComponent.
            Setting setting = new Setting();
            setting.ShowDialog();
        }

        private System.ComponentModel.IContainer components;
        internal RibbonGroup grpGreenyMail;
        internal RibbonButton btnPrint;
        internal RibbonButton btnStatistic;
        internal RibbonTab tabGreenyMail;
        internal RibbonButton btnAdvance;
        internal RibbonButton btnPrintLast;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// RibbonType limits the tab to mail read windows; btnStatistic and btnAdvance are created
        /// but set invisible.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpGreenyMail = this.Factory.CreateRibbonGroup();
            this.btnStatistic = this.Factory.CreateRibbonButton();
            this.btnAdvance = this.Factory.CreateRibbonButton();
            this.tabGreenyMail = this.Factory.CreateRibbonTab();
            this.btnPrint = this.Factory.CreateRibbonButton();
            this.btnPrintLast = this.Factory.CreateRibbonButton();
            this.grpGreenyMail.SuspendLayout();
            this.tabGreenyMail.SuspendLayout();
            // 
            // grpGreenyMail
            // 
            this.grpGreenyMail.Items.Add(this.btnPrint);
            this.grpGreenyMail.Items.Add(this.btnPrintLast);
            this.grpGreenyMail.Items.Add(this.btnStatistic);
            this.grpGreenyMail.Items.Add(this.btnAdvance);
            this.grpGreenyMail.Label = "Greeny Mail";
            this.grpGreenyMail.Name = "grpGreenyMail";
            // 
            // btnStatistic
            // 
            this.btnStatistic.Label = "Statistic";
            this.btnStatistic.Name = "btnStatistic";
            this.btnStatistic.Visible = false;
            this.btnStatistic.Click += new RibbonControlEventHandler(this.btnStatistic_Click);
            // 
            // btnAdvance
            // 
            this.btnAdvance.Label = "Advance";
            this.btnAdvance.Name = "btnAdvance";
            this.btnAdvance.Visible = false;
            this.btnAdvance.Click += new RibbonControlEventHandler(this.btnAdvance_Click);
            // 
            // tabGreenyMail
            // 
            this.tabGreenyMail.Groups.Add(this.grpGreenyMail);
            this.tabGreenyMail.Label = "Greeny Mail";
            this.tabGreenyMail.Name = "tabGreenyMail";
            // 
            // btnPrint
            // 
            this.btnPrint.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnPrint.Description = " Print With Greeny-Mail";
            this.btnPrint.Image = global::GreenyMail_Remake.Properties.Resources.print_all;
            this.btnPrint.Label = " Print";
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.ShowImage = true;
            this.btnPrint.Click += new RibbonControlEventHandler(this.btnPrint_Click);
            // 
            // btnPrintLast
            // 
            this.btnPrintLast.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnPrintLast.Description = " Print with GyM (Last One)";
            this.btnPrintLast.Image = global::GreenyMail_Remake.Properties.Resources.print_last_1;
            this.btnPrintLast.Label = "Print Last";
            this.btnPrintLast.Name = "btnPrintLast";
            this.btnPrintLast.ShowImage = true;
            this.btnPrintLast.Click += new RibbonControlEventHandler(this.btnPrintLast_Click);
            // 
            // Ribbon1
            // 
            this.Name = "Ribbon1";
            this.RibbonType = "Microsoft.Outlook.Mail.Read";
            this.Tabs.Add(this.tabGreenyMail);
            this.Close += new EventHandler(this.Ribbon1_Close);
            this.Load += new RibbonUIEventHandler(this.Ribbon1_Load);
            this.grpGreenyMail.ResumeLayout(false);
            this.grpGreenyMail.PerformLayout();
            this.tabGreenyMail.ResumeLayout(false);
            this.tabGreenyMail.PerformLayout();
        }
    }
}
