/*
 * Lets the user view and change stored display options in Properties.Settings.Default: font size
 * limits, a resize flag, address display flags and a blank-line removal level. When the form
 * loads, the controls are filled from the settings. OK checks the two sizes, writes every control
 * back, saves and closes. Cancel closes without writing anything. Default refills the controls,
 * then puts standard values into the two size boxes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GreenyMail_Remake
{
    public partial class Setting : Form
    {
        public Setting()
        {
            InitializeComponent();
        }

        private void Advance_Load(object sender, EventArgs e)
        {
            LoadOptionAdvance();
        }

        private void LoadOptionAdvance()
        {

            txtMaxSize.Text = Properties.Settings.Default.txtMaxSize;
            txtMinSize.Text = Properties.Settings.Default.txtMinSize;
            cbCC.Checked = Properties.Settings.Default.cbCC ;
            cbChangeFontStyle.Checked = Properties.Settings.Default.cbChangeFontStyle; 
            cbDirectAddress.Checked = Properties.Settings.Default.cbDirectAddress; 
            cbOther.Checked = Properties.Settings.Default.cbOther;
            cbResizeFont.Checked = Properties.Settings.Default.cbResizeFont ;
            // The combo's first item is 100% and its second is 50%, so a stored "100" selects
            // index 0 and "50" selects index 1; any other stored value leaves the selection as it
            // was.
            if (Properties.Settings.Default.cbRemoveBlankLine.Equals("100"))
            {
                cbRemoveBlankLine.SelectedIndex = 0;
            }
            else if (Properties.Settings.Default.cbRemoveBlankLine.Equals("50"))
            {
                cbRemoveBlankLine.SelectedIndex = 1;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Both sizes must be filled before anything is saved; the "00" masks admit only
            // digits, so int.Parse below gets a numeric string.
            if (!txtMaxSize.Text.Equals("") && !txtMinSize.Text.Equals(""))
            {
                // Equal sizes are accepted; for example, max 12 with min 20 is rejected, and the
                // dialog stays open with nothing saved.
                if (int.Parse(txtMaxSize.Text) < int.Parse(txtMinSize.Text))
                {
                    MessageBox.Show("The value of the Max Size should be larger than the Min Size");
                }
                else
                {
                    Properties.Settings.Default.txtMaxSize = txtMaxSize.Text;
                    Properties.Settings.Default.txtMinSize = txtMinSize.Text;
                    Properties.Settings.Default.cbCC = cbCC.Checked;
                    Properties.Settings.Default.cbChangeFontStyle = cbChangeFontStyle.Checked;
                    Properties.Settings.Default.cbDirectAddress = cbDirectAddress.Checked;
                    Properties.Settings.Default.cbOther = cbOther.Checked;
                    Properties.Settings.Default.cbResizeFont = cbResizeFont.Checked;
                    // With no item selected (index -1), the stored blank-line value is left
                    // unchanged.
                    if (cbRemoveBlankLine.SelectedIndex == 0)
                    {
                        Properties.Settings.Default.cbRemoveBlankLine = "100";
                    }
                    else if (cbRemoveBlankLine.SelectedIndex == 1)
                    {
                        Properties.Settings.Default.cbRemoveBlankLine = "50";
                    }    
                    // Save persists the values written above; only after that does the form close.
                    Properties.Settings.Default.Save();
                    this.Close();

                }
                
            }
            else
            {
                MessageBox.Show("Max Size and Min Size cannot be blank");
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes without writing to the settings, so any edits made in the controls are
            // dropped.
            this.Close();
        }

        private void btnDefault_Click(object sender, EventArgs e)
        {
            // Only the two size boxes are reset. The other controls are reloaded from their current
            // settings, and nothing is changed until OK.
            LoadOptionAdvance();
            txtMaxSize.Text = "20";
            txtMinSize.Text = "12";
        }

        private void btnStatictis_Click(object sender, EventArgs e)
        {
            Ribbon1.gym.CalculateStatic();
        }

        private void cbResizeFont_CheckedChanged(object sender, EventArgs e)
        {
            // The size boxes can be edited only while resizing is on, but OK still checks and
            // saves them either way.
            if (!cbResizeFont.Checked)
            {
                txtMaxSize.Enabled = false;
                txtMinSize.Enabled = false;
            }
            else
            {
                txtMaxSize.Enabled = true;
                txtMinSize.Enabled = true;
            }
        }
    }
}
