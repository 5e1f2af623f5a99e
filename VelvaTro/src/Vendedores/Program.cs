using System;
using System.Windows.Forms;

namespace Vendedores {
    static class Program {
        /// <summary>
        /// Punto de entrada principal para la aplicación.
        /// </summary>
        [STAThread]
        static void Main() {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Closing frmAgentes ends the message loop and the application.
            Application.Run(new VelvaTro.frmAgentes());
        }
    }
}
