/*
 * Main window of the repdoc mode. On load it fills the BD lists of document types, companies and
 * egress voucher types, and binds the combos to them. When the user previews or sends,
 * leerSeleccion copies the class, type, company and number, date or period range into static BD
 * fields. FormDocumentos then reads those fields, so leerSeleccion must run first. Classes 1 to 3
 * go to enviarDoc and payroll goes to enviarNomina. The outcome comes back through resultado and
 * log.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace VelvaTro
{
    /// <summary>
    /// Ventana principal del modo repdoc: selección de documentos a enviar, vista previa, envío y registro de envíos.
    /// </summary>
    public partial class FormDocumentosPrincipal : Form
    {
        public FormDocumentosPrincipal()
        {
            InitializeComponent();

            //icono del formulario
            try
            {
                // If the icon file is missing or unreadable, the exception is swallowed and the
                // form keeps its default icon.
                this.Icon = new Icon(Application.StartupPath + "\\icon\\" + BD.nombreIcono);
            }
            catch { }
        }

        private void FormDocumentosPrincipal_Load(object sender, EventArgs e)
        {
            //leer cabecera de la base datos
            BDDocumentos.llenarListTipoDocFromBD(true);
            BDDocumentos.llenarListTipoDocFromBD(false);
            BDDocumentos.llenarListaCia();
            BDDocumentos.llenarListTipoCompEGRFromBD();
            FormLogEnvio.cargueInicial = true;

            comboBoxCia.DataSource = BD.listaCia;
            comboBoxCia.DisplayMember = "compania";
            comboBoxCia.ValueMember = "idCia";
            // Setting SelectedIndex fires comboBoxClase_SelectedIndexChanged, so the lists above
            // must already be loaded.
            comboBoxClase.SelectedIndex = 0;
        }

        private void comboBoxClase_SelectedIndexChanged(object sender, EventArgs e)
        {
            //documentos, comprobantes, comprobantes de egreso; la nómina solo pide el periodo
            DataTable[] listas = { BD.listaDoc, BD.listaComprob, BD.listaComprobEGR, null };
            // The combo index picks from the four entries. Index 3 (Nómina) binds null, which
            // empties the type combo, and it is the only index that enables the period box.
            comboBoxTipo.DataSource = listas[comboBoxClase.SelectedIndex];
            comboBoxTipo.DisplayMember = "nombre";
            textBoxPeriodo.Enabled = comboBoxClase.SelectedIndex == 3;
        }

        /// <summary>
        /// Deja la selección en BD para FormDocumentos y devuelve el origen (1 a 4).
        /// </summary>
        private int leerSeleccion()
        {
            // Documentos gives 1, Comprobantes 2, Comprobantes de egreso 3 and Nómina 4.
            int origen = comboBoxClase.SelectedIndex + 1;
            // Empty values make enviarClientes send to every client, insert a log row for each,
            // and look up the report format itself.
            BD.idCliente = "";
            BD.nombreFormato = "";
            if (origen == 4)
            {
                //periodo de nómina, el mes en las posiciones 7 y 8
                BD.periodoNomina = textBoxPeriodo.Text.Trim();
                // Takes zero-based positions 6 and 7. A period shorter than 8 characters throws
                // here, and enviarDocumentos reports it as a selection error.
                BD.mesNomina = BD.periodoNomina.Substring(6, 2);
                return origen;
            }

            // enviarDoc uses this row index to pick the type from BD.listaDoc or BD.listaComprob.
            BD.posLista = comboBoxTipo.SelectedIndex;
            if (origen == 3)
                BD.codigoCompEGR = BD.listaComprobEGR.Rows[BD.posLista]["codigo"].ToString().Trim();
            // With no company selected, SelectedValue is null, and the exception is caught by
            // enviarDocumentos.
            BD.idCia = comboBoxCia.SelectedValue.ToString().Trim();
            // In date mode numIni and numFin keep their earlier values. enviarDoc derives the
            // number range from the dates.
            BD.fechaIni = "";
            BD.fechaFin = "";
            if (radioButtonFechas.Checked)
            {
                BD.fechaIni = ClassUtil.devolverFechaEntero(dateTimePickerIni.Value);
                BD.fechaFin = ClassUtil.devolverFechaEntero(dateTimePickerFin.Value);
            }
            else
            {
                // Empty or non-numeric text throws FormatException here, which enviarDocumentos
                // shows as "Revise la selección".
                BD.numIni = Convert.ToInt32(textBoxNumIni.Text);
                BD.numFin = Convert.ToInt32(textBoxNumFin.Text);
            }
            return origen;
        }

        private void enviarDocumentos(bool enviar)
        {
            int resultado = 0;
            // Created here so that error and enviado can still be read when the selection fails
            // before FormDocumentos replaces the log through ref.
            logRepClase log = new logRepClase(0, "", "", "", DateTime.Today, 0, false, "", false, 0, "", "", "", "", 0);
            try
            {
                int origen = leerSeleccion();
                FormDocumentos f = new FormDocumentos();
                if (origen < 4)
                    f.enviarDoc(enviar, origen, ref resultado, ref log);
                else
                    f.enviarNomina(enviar, ref resultado, ref log);
                f.Dispose();
            }
            catch (Exception ex)
            {
                log.error = "Revise la selección. " + ex.Message;
                BD.listaSucesos.Add(log.error);
            }

            // resultado is 1 only when every matching client was sent. Otherwise the last log's
            // error is appended, unless that last client did go out. In preview mode a message
            // appears only when there is an error.
            if (enviar)
                MessageBox.Show(resultado == 1 ? "Se enviaron todos los correos correctamente." : "No se enviaron todos los correos. " + (log.enviado ? "" : log.error) + " Consulta el registro de envíos.", "Resultado del envío", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            else if (log.error != "")
                MessageBox.Show(log.error, "Vista previa", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private void buttonEnviar_Click(object sender, EventArgs e)
        {
            buttonEnviar.Enabled = false;
            enviarDocumentos(true);
            buttonEnviar.Enabled = true;
        }

        private void buttonVistaPrevia_Click(object sender, EventArgs e)
        {
            // Preview builds and shows only the first matching client's report, and sends nothing.
            enviarDocumentos(false);
        }

        private void buttonLog_Click(object sender, EventArgs e)
        {
            new FormLogEnvio().ShowDialog();
        }

        private void buttonCerrar_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
