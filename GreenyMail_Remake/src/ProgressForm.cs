/*
 * Builds a fixed tool window, centred on screen, holding only one centred wait label.
 */
using System.Windows.Forms;

namespace GreenyMail_Remake
{
    public partial class ProgressForm : Form
    {
        public ProgressForm()
        {
            InitializeComponent();
        }
    }
}
