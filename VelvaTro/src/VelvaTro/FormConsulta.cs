using System.Windows.Forms;

namespace VelvaTro
{
    /// <summary>
    /// Opened by the "Consulta" tray item, which both designers leave disabled.
    /// </summary>
    public partial class FormConsulta : Form
    {
        public FormConsulta()
        {
            InitializeComponent();
        }
    }
}
