/*
 * Loads the outgoing mail account and the alarm schedule into the controls, writes them back and
 * saves them when asked, and can send a test message. The constructor first has
 * BDAlarmas.leerConfigEmail fill the static fields of emailClass and BDAlarmas, then copies those
 * fields into the controls. Saving copies the controls back into the same fields and persists them
 * through BDAlarmas.actualizarConfigEmail. The test uses only what is typed in the form, so it can
 * be run before saving. On failure, both actions show the last entry of BD.listaSucesos.
 */
using System;
using System.Windows.Forms;

namespace VelvaTro
{
    public partial class FormConfigCorreo : Form
    {
        public FormConfigCorreo()
        {
            InitializeComponent();

            // Must run before the assignments below, which read the static fields this call fills.
            BDAlarmas.leerConfigEmail();
            textBoxRemitente.Text = emailClass.remitente;
            textBoxNombreRemitente.Text = emailClass.nombre_remitente;
            textBoxServidor.Text = emailClass.servidor;
            // The stored port must lie within the control's Minimum and Maximum, or assigning
            // Value throws.
            numericUpDownPuerto.Value = emailClass.puerto;
            textBoxUsuario.Text = emailClass.usuario;
            textBoxPass.Text = emailClass.pass;
            checkBoxSSL.Checked = emailClass.ssl;
            // A stored date at or below MinDate leaves the picker on its default value, because
            // assigning a Value below MinDate would throw.
            if (BDAlarmas.fechaEjecucion > dateTimePickerHora.MinDate)
                dateTimePickerHora.Value = BDAlarmas.fechaEjecucion;
            checkBoxEnviarAlEjecutarse.Checked = BDAlarmas.enviarAlEjecutarse;
        }

        private void buttonGuardar_Click(object sender, EventArgs e)
        {
            emailClass.remitente = textBoxRemitente.Text;
            emailClass.nombre_remitente = textBoxNombreRemitente.Text;
            emailClass.servidor = textBoxServidor.Text;
            emailClass.puerto = (int)numericUpDownPuerto.Value;
            emailClass.usuario = textBoxUsuario.Text;
            emailClass.pass = textBoxPass.Text;
            emailClass.ssl = checkBoxSSL.Checked;
            BDAlarmas.fechaEjecucion = dateTimePickerHora.Value;
            BDAlarmas.enviarAlEjecutarse = checkBoxEnviarAlEjecutarse.Checked;

            // The failure text assumes actualizarConfigEmail added its error as the last entry of
            // BD.listaSucesos.
            if (BDAlarmas.actualizarConfigEmail())
                MessageBox.Show("Configuración guardada.", "Cuenta de correo", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show("No se pudo guardar la configuración. " + BD.listaSucesos[BD.listaSucesos.Count - 1], "Cuenta de correo", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Envía un mensaje de prueba al remitente con los datos escritos en el formulario.
        /// </summary>
        private void buttonProbar_Click(object sender, EventArgs e)
        {
            // The test message goes to the sender address itself, using the unsaved form values.
            email correo = new email(textBoxRemitente.Text, textBoxServidor.Text, textBoxUsuario.Text, textBoxPass.Text, "Mensaje de prueba", "Mensaje de prueba de alarmas por email.",
                (int)numericUpDownPuerto.Value, false, checkBoxSSL.Checked, "", textBoxRemitente.Text, textBoxNombreRemitente.Text);

            if (ClaseAlarmas.enviarMensajePrueba(correo))
                MessageBox.Show("Mensaje de prueba enviado a " + textBoxRemitente.Text, "Cuenta de correo", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show(BD.listaSucesos[BD.listaSucesos.Count - 1], "Cuenta de correo", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void buttonCerrar_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
