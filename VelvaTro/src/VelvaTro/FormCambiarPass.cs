/*
 * Dialog that accepts a new password only when it is non-empty and matches its confirmation. It
 * stores the password in BD.passwordUsuario and persists it with BD.modificarConfigXML.
 */
using System;
using System.Windows.Forms;

namespace VelvaTro
{
    public partial class FormCambiarPass : Form
    {
        public FormCambiarPass()
        {
            InitializeComponent();
        }

        private void buttonAceptar_Click(object sender, EventArgs e)
        {
            // On failure the dialog stays open so the user can correct the entry.
            if (textBoxNueva.Text == "" || textBoxNueva.Text != textBoxConfirmar.Text)
            {
                MessageBox.Show("La contraseña está vacía o no coincide con la confirmación.", "Cambiar contraseña", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The in-memory value changes even if saving fails below.
            BD.passwordUsuario = textBoxNueva.Text;
            // On failure, the last BD.listaSucesos entry is shown as the reason.
            if (BD.modificarConfigXML())
                MessageBox.Show("La contraseña se cambió correctamente.", "Cambiar contraseña", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show("No se pudo guardar la contraseña. " + BD.listaSucesos[BD.listaSucesos.Count - 1], "Cambiar contraseña", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // Closes whether or not the save succeeded.
            Close();
        }

        private void buttonCancelar_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
