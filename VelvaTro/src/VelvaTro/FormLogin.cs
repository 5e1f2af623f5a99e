/*
 * Password dialog: on a match with BD.passwordUsuario it sets both BDAlarmas flags and closes;
 * Cancel closes without touching them.
 */
using System;
using System.Windows.Forms;

namespace VelvaTro
{
    public partial class FormLogin : Form
    {
        public FormLogin()
        {
            InitializeComponent();
        }

        private void buttonAceptar_Click(object sender, EventArgs e)
        {
            // Empty input is always rejected, so an empty stored password can never authenticate.
            if (textBoxPassword.Text == "" || textBoxPassword.Text != BD.passwordUsuario)
            {
                MessageBox.Show("Contraseña incorrecta.", "Autenticación", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textBoxPassword.Text = "";
                return;
            }

            BDAlarmas.autenticado = true;
            BDAlarmas.administrador = true;
            Close();
        }

        private void buttonCancelar_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
