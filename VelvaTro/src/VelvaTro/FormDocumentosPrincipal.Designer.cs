namespace VelvaTro
{
    partial class FormDocumentosPrincipal
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            this.labelClase = new System.Windows.Forms.Label();
            this.comboBoxClase = new System.Windows.Forms.ComboBox();
            this.labelTipo = new System.Windows.Forms.Label();
            this.comboBoxTipo = new System.Windows.Forms.ComboBox();
            this.labelCia = new System.Windows.Forms.Label();
            this.comboBoxCia = new System.Windows.Forms.ComboBox();
            this.radioButtonNumeros = new System.Windows.Forms.RadioButton();
            this.textBoxNumIni = new System.Windows.Forms.TextBox();
            this.textBoxNumFin = new System.Windows.Forms.TextBox();
            this.radioButtonFechas = new System.Windows.Forms.RadioButton();
            this.dateTimePickerIni = new System.Windows.Forms.DateTimePicker();
            this.dateTimePickerFin = new System.Windows.Forms.DateTimePicker();
            this.labelPeriodo = new System.Windows.Forms.Label();
            this.textBoxPeriodo = new System.Windows.Forms.TextBox();
            this.buttonVistaPrevia = new System.Windows.Forms.Button();
            this.buttonEnviar = new System.Windows.Forms.Button();
            this.buttonLog = new System.Windows.Forms.Button();
            this.buttonCerrar = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelClase
            // 
            this.labelClase.Location = new System.Drawing.Point(12, 15);
            this.labelClase.Name = "labelClase";
            this.labelClase.Size = new System.Drawing.Size(90, 18);
            this.labelClase.TabIndex = 0;
            this.labelClase.Text = "Clase:";
            // 
            // comboBoxClase
            // 
            this.comboBoxClase.Location = new System.Drawing.Point(110, 12);
            this.comboBoxClase.Name = "comboBoxClase";
            this.comboBoxClase.Size = new System.Drawing.Size(320, 21);
            this.comboBoxClase.TabIndex = 1;
            this.comboBoxClase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxClase.Items.AddRange(new object[] { "Documentos", "Comprobantes", "Comprobantes de egreso", "Nómina" });
            this.comboBoxClase.SelectedIndexChanged += new System.EventHandler(this.comboBoxClase_SelectedIndexChanged);
            // 
            // labelTipo
            // 
            this.labelTipo.Location = new System.Drawing.Point(12, 45);
            this.labelTipo.Name = "labelTipo";
            this.labelTipo.Size = new System.Drawing.Size(90, 18);
            this.labelTipo.TabIndex = 2;
            this.labelTipo.Text = "Tipo:";
            // 
            // comboBoxTipo
            // 
            this.comboBoxTipo.Location = new System.Drawing.Point(110, 42);
            this.comboBoxTipo.Name = "comboBoxTipo";
            this.comboBoxTipo.Size = new System.Drawing.Size(320, 21);
            this.comboBoxTipo.TabIndex = 3;
            this.comboBoxTipo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // labelCia
            // 
            this.labelCia.Location = new System.Drawing.Point(12, 75);
            this.labelCia.Name = "labelCia";
            this.labelCia.Size = new System.Drawing.Size(90, 18);
            this.labelCia.TabIndex = 4;
            this.labelCia.Text = "Compañía:";
            // 
            // comboBoxCia
            // 
            this.comboBoxCia.Location = new System.Drawing.Point(110, 72);
            this.comboBoxCia.Name = "comboBoxCia";
            this.comboBoxCia.Size = new System.Drawing.Size(320, 21);
            this.comboBoxCia.TabIndex = 5;
            this.comboBoxCia.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // radioButtonNumeros
            // 
            this.radioButtonNumeros.Location = new System.Drawing.Point(12, 105);
            this.radioButtonNumeros.Name = "radioButtonNumeros";
            this.radioButtonNumeros.Size = new System.Drawing.Size(90, 18);
            this.radioButtonNumeros.TabIndex = 6;
            this.radioButtonNumeros.Checked = true;
            this.radioButtonNumeros.Text = "Números:";
            // 
            // textBoxNumIni
            // 
            this.textBoxNumIni.Location = new System.Drawing.Point(110, 104);
            this.textBoxNumIni.Name = "textBoxNumIni";
            this.textBoxNumIni.Size = new System.Drawing.Size(100, 20);
            this.textBoxNumIni.TabIndex = 7;
            // 
            // textBoxNumFin
            // 
            this.textBoxNumFin.Location = new System.Drawing.Point(220, 104);
            this.textBoxNumFin.Name = "textBoxNumFin";
            this.textBoxNumFin.Size = new System.Drawing.Size(100, 20);
            this.textBoxNumFin.TabIndex = 8;
            // 
            // radioButtonFechas
            // 
            this.radioButtonFechas.Location = new System.Drawing.Point(12, 135);
            this.radioButtonFechas.Name = "radioButtonFechas";
            this.radioButtonFechas.Size = new System.Drawing.Size(90, 18);
            this.radioButtonFechas.TabIndex = 9;
            this.radioButtonFechas.Text = "Fechas:";
            // 
            // dateTimePickerIni
            // 
            this.dateTimePickerIni.Location = new System.Drawing.Point(110, 134);
            this.dateTimePickerIni.Name = "dateTimePickerIni";
            this.dateTimePickerIni.Size = new System.Drawing.Size(100, 20);
            this.dateTimePickerIni.TabIndex = 10;
            this.dateTimePickerIni.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            // 
            // dateTimePickerFin
            // 
            this.dateTimePickerFin.Location = new System.Drawing.Point(220, 134);
            this.dateTimePickerFin.Name = "dateTimePickerFin";
            this.dateTimePickerFin.Size = new System.Drawing.Size(100, 20);
            this.dateTimePickerFin.TabIndex = 11;
            this.dateTimePickerFin.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            // 
            // labelPeriodo
            // 
            this.labelPeriodo.Location = new System.Drawing.Point(12, 165);
            this.labelPeriodo.Name = "labelPeriodo";
            this.labelPeriodo.Size = new System.Drawing.Size(95, 18);
            this.labelPeriodo.TabIndex = 12;
            this.labelPeriodo.Text = "Periodo nómina:";
            // 
            // textBoxPeriodo
            // 
            this.textBoxPeriodo.Location = new System.Drawing.Point(110, 164);
            this.textBoxPeriodo.Name = "textBoxPeriodo";
            this.textBoxPeriodo.Size = new System.Drawing.Size(100, 20);
            this.textBoxPeriodo.TabIndex = 13;
            this.textBoxPeriodo.Enabled = false;
            // 
            // buttonVistaPrevia
            // 
            this.buttonVistaPrevia.Location = new System.Drawing.Point(12, 205);
            this.buttonVistaPrevia.Name = "buttonVistaPrevia";
            this.buttonVistaPrevia.Size = new System.Drawing.Size(100, 30);
            this.buttonVistaPrevia.TabIndex = 14;
            this.buttonVistaPrevia.Text = "Vista previa";
            this.buttonVistaPrevia.Click += new System.EventHandler(this.buttonVistaPrevia_Click);
            // 
            // buttonEnviar
            // 
            this.buttonEnviar.Location = new System.Drawing.Point(120, 205);
            this.buttonEnviar.Name = "buttonEnviar";
            this.buttonEnviar.Size = new System.Drawing.Size(100, 30);
            this.buttonEnviar.TabIndex = 15;
            this.buttonEnviar.Text = "Enviar";
            this.buttonEnviar.Click += new System.EventHandler(this.buttonEnviar_Click);
            // 
            // buttonLog
            // 
            this.buttonLog.Location = new System.Drawing.Point(228, 205);
            this.buttonLog.Name = "buttonLog";
            this.buttonLog.Size = new System.Drawing.Size(100, 30);
            this.buttonLog.TabIndex = 16;
            this.buttonLog.Text = "Registro de envíos";
            this.buttonLog.Click += new System.EventHandler(this.buttonLog_Click);
            // 
            // buttonCerrar
            // 
            this.buttonCerrar.Location = new System.Drawing.Point(336, 205);
            this.buttonCerrar.Name = "buttonCerrar";
            this.buttonCerrar.Size = new System.Drawing.Size(100, 30);
            this.buttonCerrar.TabIndex = 17;
            this.buttonCerrar.Text = "Cerrar";
            this.buttonCerrar.Click += new System.EventHandler(this.buttonCerrar_Click);
            // 
            // FormDocumentosPrincipal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(450, 250);
            this.Controls.Add(this.labelClase);
            this.Controls.Add(this.comboBoxClase);
            this.Controls.Add(this.labelTipo);
            this.Controls.Add(this.comboBoxTipo);
            this.Controls.Add(this.labelCia);
            this.Controls.Add(this.comboBoxCia);
            this.Controls.Add(this.radioButtonNumeros);
            this.Controls.Add(this.textBoxNumIni);
            this.Controls.Add(this.textBoxNumFin);
            this.Controls.Add(this.radioButtonFechas);
            this.Controls.Add(this.dateTimePickerIni);
            this.Controls.Add(this.dateTimePickerFin);
            this.Controls.Add(this.labelPeriodo);
            this.Controls.Add(this.textBoxPeriodo);
            this.Controls.Add(this.buttonVistaPrevia);
            this.Controls.Add(this.buttonEnviar);
            this.Controls.Add(this.buttonLog);
            this.Controls.Add(this.buttonCerrar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FormDocumentosPrincipal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Envío de documentos";
            this.Load += new System.EventHandler(this.FormDocumentosPrincipal_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelClase;
        private System.Windows.Forms.ComboBox comboBoxClase;
        private System.Windows.Forms.Label labelTipo;
        private System.Windows.Forms.ComboBox comboBoxTipo;
        private System.Windows.Forms.Label labelCia;
        private System.Windows.Forms.ComboBox comboBoxCia;
        private System.Windows.Forms.RadioButton radioButtonNumeros;
        private System.Windows.Forms.TextBox textBoxNumIni;
        private System.Windows.Forms.TextBox textBoxNumFin;
        private System.Windows.Forms.RadioButton radioButtonFechas;
        private System.Windows.Forms.DateTimePicker dateTimePickerIni;
        private System.Windows.Forms.DateTimePicker dateTimePickerFin;
        private System.Windows.Forms.Label labelPeriodo;
        private System.Windows.Forms.TextBox textBoxPeriodo;
        private System.Windows.Forms.Button buttonVistaPrevia;
        private System.Windows.Forms.Button buttonEnviar;
        private System.Windows.Forms.Button buttonLog;
        private System.Windows.Forms.Button buttonCerrar;
    }
}
