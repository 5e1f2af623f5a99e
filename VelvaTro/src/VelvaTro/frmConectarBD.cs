/*
 * Loads the four connection values from BD's static fields into the text boxes. On Guardar it
 * builds a SQL Server connection string from what was typed and opens a test connection with it. A
 * failed test writes the error to labelEstado and to BD.listaSucesos. A successful one copies the
 * values into BD and calls BD.modificarConfigXMLBD, and the form closes only when that call
 * returns true.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace VelvaTro
{
    /// <summary>
    /// Edits the database connection (config.xml, config_bd). It is saved only when a connection
    /// with it opens; otherwise the failure is shown and nothing changes.
    /// </summary>
    public partial class frmConectarBD : Form
    {
        public frmConectarBD()
        {
            InitializeComponent();
            textBoxServidor.Text = BD.servidorBD;
            textBoxBD.Text = BD.nombreBD;
            textBoxUsuario.Text = BD.usuarioBD;
            textBoxPassword.Text = BD.passwordBD;
        }

        private void buttonGuardar_Click(object sender, EventArgs e)
        {
            SqlConnectionStringBuilder conexionSB = new SqlConnectionStringBuilder();
            conexionSB["Data Source"] = textBoxServidor.Text;
            conexionSB["User Id"] = textBoxUsuario.Text;
            conexionSB["Password"] = textBoxPassword.Text;
            conexionSB["Initial Catalog"] = textBoxBD.Text;
            // The timeout is in seconds, so an unreachable server keeps the click handler, and
            // with it the form, waiting up to this long before the catch runs.
            conexionSB.ConnectTimeout = 15;
            try
            {
                using (SqlConnection conexion = new SqlConnection(conexionSB.ConnectionString))
                    conexion.Open();
            }
            catch (Exception ex)
            {
                labelEstado.Text = "No se pudo conectar con la base de datos: " + ex.Message;
                BD.listaSucesos.Add(labelEstado.Text);
                return;
            }

            // BD is updated before modificarConfigXMLBD is called, so when it returns false the
            // new values stay in BD and the form remains open.
            BD.servidorBD = textBoxServidor.Text;
            BD.nombreBD = textBoxBD.Text;
            BD.usuarioBD = textBoxUsuario.Text;
            BD.passwordBD = textBoxPassword.Text;
            if (BD.modificarConfigXMLBD())
                Close();
            else
                labelEstado.Text = "No se pudo guardar la conexión en config.xml.";
        }

        private void buttonCancelar_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
