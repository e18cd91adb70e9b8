/*
 * Builds a fixed tool window that labels the saved-paper percentage, shown in a public label
 * callers set.
 */
using System.Windows.Forms;

namespace GreenyMail_Remake
{
    public partial class StatisticForm : Form
    {
        public StatisticForm()
        {
            InitializeComponent();
        }
    }
}
