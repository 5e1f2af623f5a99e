/*
 * Edits alarms in one grid and the recipients of the selected alarm in a second grid. Selecting an
 * alarm row reloads that alarm's recipients from BDAlarmas. Guardar writes added or modified
 * alarms, then the recipient changes for the current idAlarma. It then reloads the alarms, which
 * resets their row states.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace VelvaTro
{
    /// <summary>
    /// Las alarmas y los destinatarios de la alarma seleccionada se editan en las tablas; una alarma
    /// se desactiva con su columna inactivo y un destinatario borrando su fila. Guardar escribe los
    /// cambios de las dos tablas.
    /// </summary>
    public partial class FormConfigAlarmas : Form
    {
        /// <summary>
        /// destinatarios always belongs to the alarm in idAlarma.
        /// </summary>
        DataTable alarmas, destinatarios;
        /// <summary>
        /// 0 means no saved alarm is selected: either no row, or a new row whose id defaults to 0.
        /// </summary>
        int idAlarma = 0;

        public FormConfigAlarmas()
        {
            InitializeComponent();
            cargarAlarmas();
        }

        private void cargarAlarmas()
        {
            alarmas = BDAlarmas.leerAlarmas();
            if (alarmas == null)
                return;
            // Las filas nuevas empiezan con ceros en vez de nulos, como las lee cargarAlarma.
            foreach (DataColumn col in alarmas.Columns)
                if (col.DataType != typeof(string))
                    col.DefaultValue = Convert.ChangeType(0, col.DataType);
            dataGridViewAlarmas.DataSource = alarmas;
            // Column 0 holds the id and cannot be edited.
            dataGridViewAlarmas.Columns[0].ReadOnly = true;
        }

        private void dataGridViewAlarmas_SelectionChanged(object sender, EventArgs e)
        {
            idAlarma = 0;
            DataRowView fila = dataGridViewAlarmas.CurrentRow == null ? null : dataGridViewAlarmas.CurrentRow.DataBoundItem as DataRowView;
            if (fila != null)
                idAlarma = Convert.ToInt32(fila[0]);
            destinatarios = BDAlarmas.leerDestinatarios_Alarma(idAlarma);
            if (destinatarios != null)
                destinatarios.Columns[0].DefaultValue = 0;
            dataGridViewDestinatarios.DataSource = destinatarios;
            dataGridViewDestinatarios.Columns[0].ReadOnly = true;
            // Una alarma nueva recibe destinatarios después de guardarla.
            dataGridViewDestinatarios.Enabled = idAlarma != 0;
        }

        private void buttonGuardar_Click(object sender, EventArgs e)
        {
            bool resp = true;
            // Loops by index because cargarAlarma takes the table and a row position. Only Added
            // and Modified rows are written.
            for (int a = 0; a < alarmas.Rows.Count; a++)
                if (alarmas.Rows[a].RowState == DataRowState.Added || alarmas.Rows[a].RowState == DataRowState.Modified)
                    resp &= BDAlarmas.guardarAlarma(BDAlarmas.cargarAlarma(alarmas, a));

            if (destinatarios != null)
                foreach (DataRow fila in destinatarios.Rows)
                {
                    if (fila.RowState == DataRowState.Deleted)
                        resp &= BDAlarmas.desactivarDestinatario(Convert.ToInt32(fila[0, DataRowVersion.Original]));
                    else if (fila.RowState == DataRowState.Added || fila.RowState == DataRowState.Modified)
                        resp &= BDAlarmas.guardarDestinatario(Convert.ToInt32(fila[0]), idAlarma, fila[1].ToString(), fila[2].ToString());
                }

            if (resp)
                MessageBox.Show("Alarmas guardadas.", "Alarmas", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show("No se guardaron todos los cambios. " + BD.listaSucesos[BD.listaSucesos.Count - 1], "Alarmas", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // Reloading discards the grid edits and row states.
            cargarAlarmas();
        }

        private void buttonCerrar_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
