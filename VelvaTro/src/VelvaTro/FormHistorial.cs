/*
 * Read-only view of the alarm send log: the constructor fills one grid with sends to recipients
 * and another with sends to owners.
 */
using System;
using System.Windows.Forms;

namespace VelvaTro
{
    public partial class FormHistorial : Form
    {
        public FormHistorial()
        {
            InitializeComponent();

            // Left joins keep log rows whose alarm or recipient no longer exists, with null names;
            // ordering by id descending puts the latest send first.
            dataGridViewLog.DataSource = BD.leerDatosTabla("select l.fecha, a.nombre as alarma, d.nombre, d.email, l.enviado, l.cant_rep, l.inactivo, l.error from log_alarma l " +
                "left join alarma a on a.id = l.id_alarma left join destinatario_alarma d on d.id = l.id_dest order by l.id desc", "Historial de alarmas");
            dataGridViewLogProp.DataSource = BD.leerDatosTabla("select l.fecha, a.nombre as alarma, l.id_prop, l.nombre_prop, l.email_prop, l.enviado, l.cant_rep, l.inactivo, l.error from log_alarma_prop l " +
                "left join alarma a on a.id = l.id_alarma order by l.id desc", "Historial de alarmas de propietarios");
        }

        private void buttonCerrar_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
