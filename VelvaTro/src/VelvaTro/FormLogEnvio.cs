/*
 * A window that lists send-log rows filtered by date range, client text, sort order and sent
 * state, and resends the failed ones. On load it reads the XML configuration and shows the last 30
 * days newest first; the Mostrar button runs the same query with the user's filters through
 * MostrarLog. Both store the result in the static listaLog table, which the resend button then
 * walks: it matches each unsent row to a document, voucher, retention voucher or payroll origin,
 * copies the row's data into shared BD fields and calls FormDocumentos to send. Successful resends
 * mark the log row as sent, and the grid is queried again at the end.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace VelvaTro
{
    public class FormLogEnvio : System.Windows.Forms.Form
    {        
        private System.Windows.Forms.GroupBox groupBoxOpciones;
        private System.Windows.Forms.CheckBox checkBoxOrden;
        private System.Windows.Forms.Button buttonMostrar;
        private System.Windows.Forms.DateTimePicker dateTimePicker2;
        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView dataGridViewLog;
        private System.Windows.Forms.Button buttonCerrar;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.CheckBox checkBoxEnviados;
        private System.Windows.Forms.Button buttonReenviar;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxCliente;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public FormLogEnvio()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Fixing both limits to the size set by InitializeComponent stops the user from
            // resizing the window; it must run after InitializeComponent or it would lock an unset
            // size.
            this.MaximumSize = this.Size;
            this.MinimumSize = this.Size;

            dataGridViewLog.AllowUserToAddRows = false;
            dataGridViewLog.AllowUserToDeleteRows = false;
            dataGridViewLog.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.StartPosition = FormStartPosition.CenterScreen;

            //icono del formulario
            try
            {
                // The icon file is looked up in the icon folder under the startup path. Any
                // failure, such as a missing file or a bad format, is swallowed so the form keeps
                // its default icon.
                this.Icon = new Icon(Application.StartupPath + "\\icon\\" + BD.nombreIcono);
            }
            catch { }

            // cargueInicial is static, so resetting it here means the first resend from every
            // newly opened log window reloads the lookup lists, even if an earlier window already
            // loaded them.
            cargueInicial = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxOpciones = new System.Windows.Forms.GroupBox();
            this.buttonReenviar = new System.Windows.Forms.Button();
            this.checkBoxEnviados = new System.Windows.Forms.CheckBox();
            this.checkBoxOrden = new System.Windows.Forms.CheckBox();
            this.buttonMostrar = new System.Windows.Forms.Button();
            this.dateTimePicker2 = new System.Windows.Forms.DateTimePicker();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.dataGridViewLog = new System.Windows.Forms.DataGridView();
            this.buttonCerrar = new System.Windows.Forms.Button();
            this.listView1 = new System.Windows.Forms.ListView();
            this.textBoxCliente = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBoxOpciones.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLog)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxOpciones
            // 
            this.groupBoxOpciones.Controls.Add(this.label3);
            this.groupBoxOpciones.Controls.Add(this.textBoxCliente);
            this.groupBoxOpciones.Controls.Add(this.buttonReenviar);
            this.groupBoxOpciones.Controls.Add(this.checkBoxEnviados);
            this.groupBoxOpciones.Controls.Add(this.checkBoxOrden);
            this.groupBoxOpciones.Controls.Add(this.buttonMostrar);
            this.groupBoxOpciones.Controls.Add(this.dateTimePicker2);
            this.groupBoxOpciones.Controls.Add(this.dateTimePicker1);
            this.groupBoxOpciones.Controls.Add(this.label2);
            this.groupBoxOpciones.Controls.Add(this.label1);
            this.groupBoxOpciones.Location = new System.Drawing.Point(12, 8);
            this.groupBoxOpciones.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxOpciones.Name = "groupBoxOpciones";
            this.groupBoxOpciones.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxOpciones.Size = new System.Drawing.Size(852, 119);
            this.groupBoxOpciones.TabIndex = 6;
            this.groupBoxOpciones.TabStop = false;
            this.groupBoxOpciones.Text = "Opciones de selección";
            // 
            // buttonReenviar
            // 
            this.buttonReenviar.Location = new System.Drawing.Point(286, 77);
            this.buttonReenviar.Name = "buttonReenviar";
            this.buttonReenviar.Size = new System.Drawing.Size(172, 31);
            this.buttonReenviar.TabIndex = 8;
            this.buttonReenviar.Text = "Reenviar fallidos";
            this.buttonReenviar.UseVisualStyleBackColor = true;
            this.buttonReenviar.Visible = false;
            this.buttonReenviar.Click += new System.EventHandler(this.buttonReenviar_Click);
            // 
            // checkBoxEnviados
            // 
            this.checkBoxEnviados.AutoSize = true;
            this.checkBoxEnviados.Location = new System.Drawing.Point(503, 81);
            this.checkBoxEnviados.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxEnviados.Name = "checkBoxEnviados";
            this.checkBoxEnviados.Size = new System.Drawing.Size(136, 22);
            this.checkBoxEnviados.TabIndex = 7;
            this.checkBoxEnviados.Text = "Ver No enviados";
            this.checkBoxEnviados.UseVisualStyleBackColor = true;
            this.checkBoxEnviados.CheckedChanged += new System.EventHandler(this.checkBoxEnviados_CheckedChanged);
            // 
            // checkBoxOrden
            // 
            this.checkBoxOrden.AutoSize = true;
            this.checkBoxOrden.Location = new System.Drawing.Point(672, 82);
            this.checkBoxOrden.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxOrden.Name = "checkBoxOrden";
            this.checkBoxOrden.Size = new System.Drawing.Size(149, 22);
            this.checkBoxOrden.TabIndex = 5;
            this.checkBoxOrden.Text = "Orden Ascendente";
            this.checkBoxOrden.UseVisualStyleBackColor = true;
            // 
            // buttonMostrar
            // 
            this.buttonMostrar.Location = new System.Drawing.Point(123, 77);
            this.buttonMostrar.Margin = new System.Windows.Forms.Padding(4);
            this.buttonMostrar.Name = "buttonMostrar";
            this.buttonMostrar.Size = new System.Drawing.Size(109, 34);
            this.buttonMostrar.TabIndex = 4;
            this.buttonMostrar.Text = "Mostrar";
            this.buttonMostrar.UseVisualStyleBackColor = true;
            this.buttonMostrar.Click += new System.EventHandler(this.buttonMostrar_Click);
            // 
            // dateTimePicker2
            // 
            this.dateTimePicker2.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePicker2.Location = new System.Drawing.Point(299, 35);
            this.dateTimePicker2.Margin = new System.Windows.Forms.Padding(4);
            this.dateTimePicker2.Name = "dateTimePicker2";
            this.dateTimePicker2.Size = new System.Drawing.Size(113, 24);
            this.dateTimePicker2.TabIndex = 3;
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePicker1.Location = new System.Drawing.Point(108, 35);
            this.dateTimePicker1.Margin = new System.Windows.Forms.Padding(4);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new System.Drawing.Size(112, 24);
            this.dateTimePicker1.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(246, 38);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 18);
            this.label2.TabIndex = 1;
            this.label2.Text = "hasta:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 38);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(97, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "Fecha desde:";
            // 
            // dataGridViewLog
            // 
            this.dataGridViewLog.AllowUserToAddRows = false;
            this.dataGridViewLog.AllowUserToDeleteRows = false;
            this.dataGridViewLog.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridViewLog.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.dataGridViewLog.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewLog.Location = new System.Drawing.Point(10, 133);
            this.dataGridViewLog.Margin = new System.Windows.Forms.Padding(4);
            this.dataGridViewLog.MultiSelect = false;
            this.dataGridViewLog.Name = "dataGridViewLog";
            this.dataGridViewLog.ReadOnly = true;
            this.dataGridViewLog.ShowEditingIcon = false;
            this.dataGridViewLog.Size = new System.Drawing.Size(854, 354);
            this.dataGridViewLog.TabIndex = 7;
            this.dataGridViewLog.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewLog_CellDoubleClick);
            // 
            // buttonCerrar
            // 
            this.buttonCerrar.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.buttonCerrar.Location = new System.Drawing.Point(388, 496);
            this.buttonCerrar.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.buttonCerrar.Name = "buttonCerrar";
            this.buttonCerrar.Size = new System.Drawing.Size(101, 37);
            this.buttonCerrar.TabIndex = 8;
            this.buttonCerrar.Text = "Cerrar";
            this.buttonCerrar.UseVisualStyleBackColor = true;
            this.buttonCerrar.Click += new System.EventHandler(this.buttonCerrar_Click);
            // 
            // listView1
            // 
            this.listView1.CheckBoxes = true;
            this.listView1.Location = new System.Drawing.Point(39, 240);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(591, 219);
            this.listView1.TabIndex = 9;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.Visible = false;
            // 
            // textBoxCliente
            // 
            this.textBoxCliente.Location = new System.Drawing.Point(500, 35);
            this.textBoxCliente.Name = "textBoxCliente";
            this.textBoxCliente.Size = new System.Drawing.Size(216, 24);
            this.textBoxCliente.TabIndex = 9;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(439, 38);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(57, 18);
            this.label3.TabIndex = 10;
            this.label3.Text = "Cliente:";
            // 
            // FormLogEnvio
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(873, 540);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.buttonCerrar);
            this.Controls.Add(this.groupBoxOpciones);
            this.Controls.Add(this.dataGridViewLog);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "FormLogEnvio";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Registro de Envíos";
            this.Load += new System.EventHandler(this.FormLogEnvio_Load);
            this.groupBoxOpciones.ResumeLayout(false);
            this.groupBoxOpciones.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLog)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        //-----------del formulario -------------------------
        public static DataTable listaLog = new DataTable();
        public static bool cargueInicial = false;
                
        /// <summary>
        /// Reads the filter controls, queries the log through BDDocumentos.leerLogGrid and binds
        /// the result to the grid. Failures are recorded in BD.listaSucesos and shown in a message
        /// box; listaLog then keeps its previous table.
        /// </summary>
        private void MostrarLog()
        {
            string msgError = "";
            string numReg = "";
            // 1 asks the query for all rows; it switches to 0 when "Ver No enviados" is checked.
            int estadoEnvio = 1;//mostrar todos

            try
            {
                string DESCACS = "DESC";
                int inactivo = 0;
                DateTime fechaDesde, fechaHasta;
                string textoCliente;

                if (checkBoxOrden.Checked == true)
                    DESCACS = "ASC";
                // This query always passes -1 here, while the initial load passes 0; what each
                // value selects is decided inside leerLogGrid.
                inactivo = -1;
                fechaDesde = dateTimePicker1.Value;
                // The picker values are passed as they are, with no check that the start date is
                // before the end date.
                fechaHasta = dateTimePicker2.Value;
                                
                if (checkBoxEnviados.Checked == true)
                    estadoEnvio = 0;
                                
                // A blank box yields an empty string, the same value the initial load passes.
                textoCliente = textBoxCliente.Text.Trim();
                

                //Leer datos del log
                listaLog = BDDocumentos.leerLogGrid(fechaDesde, fechaHasta, DESCACS, inactivo, estadoEnvio, textoCliente);     
        
                // Binding replaces the whole grid content with the new table.
                dataGridViewLog.DataSource = listaLog;
            }
            catch (Exception me)
            {
                // Concatenating InnerException uses its ToString text and adds nothing when it is
                // null.
                msgError = "Error mostrando log de envíos. " + me.Message + " " + me.InnerException + " Pos error: " + numReg;
                BD.listaSucesos.Add(msgError);
                System.Windows.Forms.MessageBox.Show(msgError, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Mostrar is disabled and relabeled while the query runs. Reenviar starts hidden from the
        /// designer and is shown only after a query, so a resend is offered only once Mostrar has
        /// been clicked.
        /// </summary>
        private void buttonMostrar_Click(object sender, EventArgs e)
        {
            buttonReenviar.Visible = false;
            buttonMostrar.Enabled = false;
            buttonMostrar.Text = "Consultando...";

            MostrarLog();
            
            buttonMostrar.Text = "Mostrar";
            buttonMostrar.Enabled = true;
            // Reenviar is shown even if the query failed, in which case it works on whatever
            // listaLog held before.
            buttonReenviar.Visible = true;
        }

        private void buttonCerrar_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Reads the XML configuration before querying, then loads the last 30 days in descending
        /// order with all send states and no client filter. Errors here go only to BD.listaSucesos,
        /// with no message box.
        /// </summary>
        private void FormLogEnvio_Load(object sender, EventArgs e)
        {
            string numReg = "";
            string msgError = "";

            try
            {
                //leer ruta del xml
                AdminRep.leerConfigXMLDoc();
                
                checkBoxEnviados.Checked = false;

                // Rango de fechas: los últimos 30 días
                DateTime fechaDesde = DateTime.Today.AddDays(-30);
                DateTime fechaHasta = DateTime.Today;

                // Setting the pickers to the same range means a later Mostrar click repeats this
                // window unless the user changes it.
                dateTimePicker1.Value = fechaDesde;
                dateTimePicker2.Value = fechaHasta;

                //Leer datos del log
                listaLog = BDDocumentos.leerLogGrid(fechaDesde, fechaHasta, "DESC", 0, 1, "");
                                
                if (listaLog != null)
                {
                    // An empty result leaves the grid unbound, but listaLog still holds the empty
                    // table, so a resend reports that no information is available.
                    if (listaLog.Rows.Count > 0)
                    {
                        //Mostrar el registro pincipal del log
                        dataGridViewLog.DataSource = listaLog;
                    }

                }
            }
            catch (Exception me)
            {
                msgError = "Error mostrando log de envíos. " + me.Message + " " + me.InnerException + " Pos error: " + numReg;
                BD.listaSucesos.Add(msgError);                
            }
        }

        /// <summary>
        /// Shows the full text of the selected cell in a message box. With MultiSelect off there is
        /// a single selected cell. A null cell value or an empty selection throws, and the catch
        /// discards it silently.
        /// </summary>
        private void dataGridViewLog_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            //mostrar datos de la celda
            try
            {
                int columna = dataGridViewLog.SelectedCells[0].ColumnIndex;
                int linea = dataGridViewLog.SelectedCells[0].RowIndex;
                string valor = dataGridViewLog.Rows[linea].Cells[columna].Value.ToString();
                System.Windows.Forms.MessageBox.Show(valor, "Contenido de la celda", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            catch { }
        }

        private void checkBoxEnviados_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Resends every log row whose Enviado value is "False", one row at a time on the UI
        /// thread, then requeries the grid and shows a summary.
        /// </summary>
        private void buttonReenviar_Click(object sender, EventArgs e)
        {
            buttonReenviar.Text = "Enviando...";
            buttonReenviar.Enabled = false;
            buttonMostrar.Enabled = false;


            #region Leer
            string enviado = "";
            string filtros = "";
            // Origin codes used below: 1 matched in BD.listaDoc, 2 matched in BD.listaComprob, 3
            // set by a non-empty codigo_egr, 4 payroll taken from the nomina column; 0 means no
            // match yet.
            int origen = 0;
            bool encontrado = false;
            int contEnviados = 0;
            int totalEnviar = 0;
            // Counters and lookup results are reset per row inside the loop; contEnviados and
            // totalEnviar feed the final summary, which treats equal counts as full success. With
            // nothing to resend there is no summary, only the warning.
            string resultado = "";

            // One FormDocumentos instance does every resend in this click and is disposed once the
            // loop ends, normally or through an exception.
            FormDocumentos f = new FormDocumentos();

            try
            {
                
                //leer cabecera de la base datos
                if(cargueInicial == false)
                {
                    // The lookup loaders run before any row is matched. cargueInicial is set only
                    // after all four return, so an exception in one makes the next click retry all
                    // of them.
                    BDDocumentos.llenarListTipoDocFromBD(true);
                    BDDocumentos.llenarListTipoDocFromBD(false);
                    BDDocumentos.llenarListaCia();
                    BDDocumentos.llenarListTipoCompEGRFromBD();
                    cargueInicial = true;
                }
                if(listaLog != null)
                {
                    if(listaLog.Rows.Count > 0)
                    {
                        // The first pass only counts. A boolean column renders as "False", while a
                        // DBNull value renders as "", so null rows are not counted. For example,
                        // 10 rows with 3 false gives totalEnviar 3 and the label "Enviando.. (3)".
                        for (int i = 0; i < listaLog.Rows.Count; i++)
                        {
                            enviado = listaLog.Rows[i]["Enviado"].ToString();
                            if(enviado == "False")
                            {
                                totalEnviar++;
                            }
                        }
                        // With nothing to send the loop below still runs but skips every row, and
                        // resultado stays empty, so only this warning appears.
                        if (totalEnviar == 0)
                            System.Windows.Forms.MessageBox.Show("No hay correos fallidos pendientes por enviar", "Información", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        
                        buttonReenviar.Text = "Enviando.. (" + totalEnviar.ToString() + ")";
                        // Refresh forces a repaint, because the loop keeps the UI thread busy and
                        // the label would otherwise not change until the end.
                        buttonReenviar.Refresh();
                        for (int i = 0; i < listaLog.Rows.Count; i++)
                        {
                            origen = 0;
                            encontrado = false;
                            enviado = listaLog.Rows[i]["Enviado"].ToString();
                            if(enviado == "False")
                            {
                                // filtros is split on semicolons. Field 0 is the list id (the
                                // period for payroll), 1 the code, 2 the company, 3 and 4 the
                                // integer range, and 5 and 6 the dates. A missing field throws to
                                // the outer catch and stops all remaining rows.
                                filtros = listaLog.Rows[i]["filtros"].ToString();
                                string[] datosFiltros = filtros.Split(';');
                                string idFiltro = datosFiltros[0];

                                //verificar si es documento
                                try
                                {
                                    // An empty or non-numeric nomina value throws, is caught and
                                    // leaves origin 0 so the list searches run. A value of 4 marks
                                    // payroll and skips them.
                                    origen = Convert.ToInt16(listaLog.Rows[i]["nomina"].ToString());
                                    if (origen == 4)
                                        encontrado = true;
                                }
                                catch
                                {
                                    origen = 0;
                                }
                                
                                //buscar en lista de documentos
                                if(encontrado == false)
                                { 
                                    // A linear search where a match needs an equal id and a
                                    // trimmed codigo equal to filter field 1. The matching index
                                    // goes into BD.posLista.
                                    for (int j = 0; j < BD.listaDoc.Rows.Count; j++)
                                    {
                                        string idDoc = BD.listaDoc.Rows[j]["id"].ToString();
                                        if (idDoc == idFiltro)
                                        {
                                            string codigoDoc = BD.listaDoc.Rows[j]["codigo"].ToString().Trim();
                                            string codigoDocAux = datosFiltros[1];
                                            if (codigoDoc == codigoDocAux)
                                            {
                                                origen = 1;
                                                encontrado = true;
                                                BD.posLista = j;
                                            }
                                        }
                                        // Setting j to the row count ends the loop after the first
                                        // match.
                                        if (encontrado == true)
                                            j = BD.listaDoc.Rows.Count;
                                    }
                                }                            
                                //si no se encontro, buscar en lista comprobantes
                                if(encontrado == false)
                                {
                                    // Same search over the voucher list, reached only when the
                                    // document list had no match; a match here gives origin 2.
                                    for (int j = 0; j < BD.listaComprob.Rows.Count; j++)
                                    {
                                        string idDoc = BD.listaComprob.Rows[j]["id"].ToString();
                                        if (idDoc == idFiltro)
                                        {
                                            string codigoDoc = BD.listaComprob.Rows[j]["codigo"].ToString().Trim();
                                            string codigoDocAux = datosFiltros[1];
                                            if (codigoDoc == codigoDocAux)
                                            {
                                                origen = 2;
                                                encontrado = true;
                                                BD.posLista = j;
                                            }
                                        }
                                        if (encontrado == true)
                                            j = BD.listaComprob.Rows.Count;
                                    }                               
                                }
                                //buscar en lista comprobantes de retencion
                                BD.codigoCompEGR = listaLog.Rows[i]["codigo_egr"].ToString();
                                // A non-empty codigo_egr overrides any earlier result, including a
                                // payroll origin 4. It forces origin 3 with posLista 1, so the row
                                // is then read through the filter fields as a non-payroll send.
                                if (BD.codigoCompEGR != "")
                                {
                                    origen = 3;
                                    encontrado = true;
                                    BD.posLista = 1;
                                }
                                if (encontrado == true)
                                {
                                    //leer los datos del log
                                    BD.idCliente = listaLog.Rows[i]["Documento"].ToString();
                                    BD.nombreFormato = listaLog.Rows[i]["formato"].ToString();
                                    if (origen < 4)
                                    {
                                        BD.idCia = datosFiltros[2];
                                        // A non-numeric range field throws to the outer catch,
                                        // ending the whole resend at this row.
                                        BD.numIni = Convert.ToInt32(datosFiltros[3]);
                                        BD.numFin = Convert.ToInt32(datosFiltros[4]);
                                        BD.fechaIni = datosFiltros[5];
                                        BD.fechaFin = datosFiltros[6];
                                    }
                                    if(origen == 4)
                                    {
                                        BD.periodoNomina = datosFiltros[0];
                                        // Takes the two characters at positions 6 and 7 of field
                                        // 0; a period shorter than 8 characters throws to the
                                        // outer catch.
                                        BD.mesNomina = BD.periodoNomina.Substring(6, 2);
                                    }

                                    //enviar documento----------------------------------
                                    logRepClase logRepGeneral = new logRepClase(0, "", "", "", DateTime.Today, 0, false, "", false, 0, "", "", "", "", 0);
                                    // Only a result of 1 counts as sent. The send call also fills
                                    // logRepGeneral, which is then reused for the log update.
                                    int resultadoEnvio = 0;
                                    if (origen < 4)
                                    {
                                        f.enviarDoc(true, origen, ref resultadoEnvio, ref logRepGeneral);
                                    }
                                    if(origen == 4)
                                    {
                                        f.enviarNomina(true, ref resultadoEnvio, ref logRepGeneral);
                                    }

                                    if (resultadoEnvio == 1)
                                    {
                                        contEnviados++;

                                        try
                                        {
                                            //actualizar log
                                            string idLog = listaLog.Rows[i]["id"].ToString();
                                            string detLog = listaLog.Rows[i]["Detalle"].ToString();
                                            logRepGeneral.id = Convert.ToInt32(idLog);
                                            // The log row keeps its previous detail text, with the
                                            // resend marker placed in front of it.
                                            logRepGeneral.error = "(Reenviando correctamente) " + detLog;
                                            BDDocumentos.actualizarEnviadoLog(logRepGeneral);
                                        }
                                        catch (Exception me)
                                        {
                                            // A failed log update is recorded but the row stays
                                            // counted as sent, because contEnviados was already
                                            // incremented.
                                            resultado = "Error actualizando enviado OK de cliente: " + BD.idCliente + ". " + me.Message;
                                            BD.listaSucesos.Add(resultado);
                                        }

                                        // Progress reads as sent over total, for example
                                        // "Enviando.. 2/3".
                                        buttonReenviar.Text = "Enviando.. " + contEnviados.ToString() + "/" + totalEnviar.ToString();
                                        buttonReenviar.Refresh();
                                    }
                                    //termina generación y envío de documento-------------
                                }
                                else
                                {
                                    //mensaje en log
                                    BD.listaSucesos.Add("Error: no fue encontrado los datos para el reenvío para los filtros:  " + filtros);
                                }
                            }
                            

                        }
                    }
                    else
                        System.Windows.Forms.MessageBox.Show("No hay información disponible para la operación", "Requisito", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                else
                    System.Windows.Forms.MessageBox.Show("No hay información disponible para la operación", "Requisito", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                
                

                // The summary text starts out as partial failure. It gets the hint appended when
                // short, and is replaced when every counted mail was sent.
                //fin-------------------------
                if (totalEnviar > 0)
                {
                    // With 2 of 3 sent, the text reports 2 of 3 and adds the hint to check the
                    // log; with 3 of 3 it is replaced by the full-success text.
                    resultado = "Algunos mensajes no se enviaron. Se enviaron correctamente " + contEnviados.ToString() + " mensajes de los " + totalEnviar.ToString() + " mensajes para enviar. ";
                    if (contEnviados < totalEnviar)
                        resultado += "Consulta el log para conocer los errores ocurridos.";
                    if (contEnviados == totalEnviar)
                        resultado = "Se enviaron todos los correos correctamente. Cantidad de enviados: " + contEnviados.ToString();
                }
            }
            catch (Exception me)
            {
                // An exception replaces any summary, so rows already resent are not reported in
                // the message.
                resultado = "Error reenviando. " + me.Message;
                BD.listaSucesos.Add(resultado);
            }
            finally
            {
                f.Dispose();
            }
            #endregion
            
            //mostrar mensaje
            MostrarLog();
            // The grid has just been queried again with the current filter controls, which
            // replaces listaLog and shows the resent rows' new state; only then is Mostrar enabled
            // again.
            buttonMostrar.Enabled = true;

            buttonReenviar.Text = "Reenviar fallidos";
            buttonReenviar.Enabled = true;
            buttonCerrar.Focus();
            // A log-update error written to resultado inside the loop never reaches this message,
            // because the summary or the exception text always overwrites it.
            if (resultado != "")
                System.Windows.Forms.MessageBox.Show(resultado, "Resultado del envío", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);


            
        }
    }
}
