/*
 * Dialog form that shows a report in its viewer. The constructor builds its controls.
 */
using System.Windows.Forms;

namespace VelvaTro
{
    public partial class FormImpPrueba : Form
    {
        public FormImpPrueba()
        {
            InitializeComponent();
        }
    }
}
