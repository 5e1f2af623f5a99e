/*
 * Edits the attempt count and the send interval. The constructor loads the shared BD values into
 * two spinners, and Guardar writes them back to BD and then to the store picked by BD.aplicacion.
 * The form closes only after a successful save; otherwise it stays open and shows a message in
 * labelEstado.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace VelvaTro
{
    /// <summary>
    /// "Configuración Envío": the attempts per record and the send time, saved where the mode's
    /// leerConfig reads them (ws_config, or configuracion in sicom mode).
    /// </summary>
    public partial class FormIntentos : Form
    {
        public FormIntentos()
        {
            InitializeComponent();
            // Clamping keeps Value inside the spinner's 1–100 range, since an out-of-range Value
            // throws; a stored count of 0 shows as 1.
            numericUpDownIntentos.Value = Math.Max(numericUpDownIntentos.Minimum, Math.Min(numericUpDownIntentos.Maximum, BD.cantIntentosMax));
            // BD.tiempoEnvio holds milliseconds and the spinner shows seconds, so 45000 shows as
            // 45.
            numericUpDownTiempo.Value = Math.Max(numericUpDownTiempo.Minimum, Math.Min(numericUpDownTiempo.Maximum, BD.tiempoEnvio / 1000));
        }

        private void buttonGuardar_Click(object sender, EventArgs e)
        {
            // The shared values change before any write, so they stay changed in memory even when
            // saving fails.
            BD.cantIntentosMax = Convert.ToInt32(numericUpDownIntentos.Value);
            BD.tiempoEnvio = numericUpDownTiempo.Value * 1000;
            bool guardado = false;
            try
            {
                string aplicacion = BD.aplicacion.ToLower();
                if (aplicacion == "trans")
                    guardado = BDTrans.guardarConfig();
                if (aplicacion == "previsora" || aplicacion == "satrack")
                {
                    using (SqlConnection conexion = new SqlConnection(BD.cadenaConexion))
                    {
                        conexion.Open();
                        SqlCommand comando = new SqlCommand("update ws_config set cantIntentos = @cant, tiempo_envio = @tiempo", conexion);
                        comando.Parameters.AddWithValue("@cant", BD.cantIntentosMax);
                        comando.Parameters.AddWithValue("@tiempo", BD.tiempoEnvio);
                        comando.ExecuteNonQuery();
                    }
                    // BDSatrack.guardarConfig also writes previsora's user, password and start date.
                    guardado = aplicacion == "satrack" || BDSatrack.guardarConfig();
                }
                // Sicom mode stores only the attempt count.
                if (aplicacion == "sicom")
                {
                    Errores.BDActualizarCantidadIntentosConfiguracion(BD.cantIntentosMax);
                    guardado = true;
                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error guardando la configuración de envío: " + ex.Message);
            }

            // guardado stays false for an unmatched aplicacion or a caught exception, which keeps
            // the form open.
            if (guardado)
                Close();
            else
                labelEstado.Text = "No se pudo guardar la configuración de envío.";
        }

        private void buttonCancelar_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
