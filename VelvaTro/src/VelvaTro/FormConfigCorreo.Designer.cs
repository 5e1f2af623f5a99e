namespace VelvaTro
{
    partial class FormConfigCorreo
    {
        /// <summary>
        ///  Variable del diseñador necesaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Limpiar los recursos que se estén utilizando.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de Windows Forms

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxRemitente = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxNombreRemitente = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxServidor = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.numericUpDownPuerto = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxUsuario = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxPass = new System.Windows.Forms.TextBox();
            this.checkBoxSSL = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.dateTimePickerHora = new System.Windows.Forms.DateTimePicker();
            this.checkBoxEnviarAlEjecutarse = new System.Windows.Forms.CheckBox();
            this.buttonGuardar = new System.Windows.Forms.Button();
            this.buttonProbar = new System.Windows.Forms.Button();
            this.buttonCerrar = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "Remitente (email):";
            // 
            // textBoxRemitente
            // 
            this.textBoxRemitente.Location = new System.Drawing.Point(130, 12);
            this.textBoxRemitente.Name = "textBoxRemitente";
            this.textBoxRemitente.Size = new System.Drawing.Size(200, 20);
            this.textBoxRemitente.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 41);
            this.label2.Name = "label2";
            this.label2.Text = "Nombre remitente:";
            // 
            // textBoxNombreRemitente
            // 
            this.textBoxNombreRemitente.Location = new System.Drawing.Point(130, 38);
            this.textBoxNombreRemitente.Name = "textBoxNombreRemitente";
            this.textBoxNombreRemitente.Size = new System.Drawing.Size(200, 20);
            this.textBoxNombreRemitente.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 67);
            this.label3.Name = "label3";
            this.label3.Text = "Servidor SMTP:";
            // 
            // textBoxServidor
            // 
            this.textBoxServidor.Location = new System.Drawing.Point(130, 64);
            this.textBoxServidor.Name = "textBoxServidor";
            this.textBoxServidor.Size = new System.Drawing.Size(200, 20);
            this.textBoxServidor.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 93);
            this.label4.Name = "label4";
            this.label4.Text = "Puerto:";
            // 
            // numericUpDownPuerto
            // 
            this.numericUpDownPuerto.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.numericUpDownPuerto.Location = new System.Drawing.Point(130, 90);
            this.numericUpDownPuerto.Name = "numericUpDownPuerto";
            this.numericUpDownPuerto.Size = new System.Drawing.Size(200, 20);
            this.numericUpDownPuerto.TabIndex = 3;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 119);
            this.label5.Name = "label5";
            this.label5.Text = "Usuario:";
            // 
            // textBoxUsuario
            // 
            this.textBoxUsuario.Location = new System.Drawing.Point(130, 116);
            this.textBoxUsuario.Name = "textBoxUsuario";
            this.textBoxUsuario.Size = new System.Drawing.Size(200, 20);
            this.textBoxUsuario.TabIndex = 4;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 145);
            this.label6.Name = "label6";
            this.label6.Text = "Contraseña:";
            // 
            // textBoxPass
            // 
            this.textBoxPass.PasswordChar = '*';
            this.textBoxPass.Location = new System.Drawing.Point(130, 142);
            this.textBoxPass.Name = "textBoxPass";
            this.textBoxPass.Size = new System.Drawing.Size(200, 20);
            this.textBoxPass.TabIndex = 5;
            // 
            // checkBoxSSL
            // 
            this.checkBoxSSL.Text = "SSL";
            this.checkBoxSSL.Location = new System.Drawing.Point(130, 168);
            this.checkBoxSSL.Name = "checkBoxSSL";
            this.checkBoxSSL.Size = new System.Drawing.Size(200, 20);
            this.checkBoxSSL.TabIndex = 6;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 197);
            this.label7.Name = "label7";
            this.label7.Text = "Hora de envío:";
            // 
            // dateTimePickerHora
            // 
            this.dateTimePickerHora.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dateTimePickerHora.ShowUpDown = true;
            this.dateTimePickerHora.Location = new System.Drawing.Point(130, 194);
            this.dateTimePickerHora.Name = "dateTimePickerHora";
            this.dateTimePickerHora.Size = new System.Drawing.Size(200, 20);
            this.dateTimePickerHora.TabIndex = 7;
            // 
            // checkBoxEnviarAlEjecutarse
            // 
            this.checkBoxEnviarAlEjecutarse.Text = "Enviar al ejecutarse";
            this.checkBoxEnviarAlEjecutarse.Location = new System.Drawing.Point(130, 220);
            this.checkBoxEnviarAlEjecutarse.Name = "checkBoxEnviarAlEjecutarse";
            this.checkBoxEnviarAlEjecutarse.Size = new System.Drawing.Size(200, 20);
            this.checkBoxEnviarAlEjecutarse.TabIndex = 8;
            // 
            // buttonGuardar
            // 
            this.buttonGuardar.Location = new System.Drawing.Point(130, 252);
            this.buttonGuardar.Name = "buttonGuardar";
            this.buttonGuardar.Size = new System.Drawing.Size(62, 25);
            this.buttonGuardar.TabIndex = 9;
            this.buttonGuardar.Text = "Guardar";
            this.buttonGuardar.Click += new System.EventHandler(this.buttonGuardar_Click);
            // 
            // buttonProbar
            // 
            this.buttonProbar.Location = new System.Drawing.Point(199, 252);
            this.buttonProbar.Name = "buttonProbar";
            this.buttonProbar.Size = new System.Drawing.Size(62, 25);
            this.buttonProbar.TabIndex = 10;
            this.buttonProbar.Text = "Probar";
            this.buttonProbar.Click += new System.EventHandler(this.buttonProbar_Click);
            // 
            // buttonCerrar
            // 
            this.buttonCerrar.Location = new System.Drawing.Point(268, 252);
            this.buttonCerrar.Name = "buttonCerrar";
            this.buttonCerrar.Size = new System.Drawing.Size(62, 25);
            this.buttonCerrar.TabIndex = 11;
            this.buttonCerrar.Text = "Cerrar";
            this.buttonCerrar.Click += new System.EventHandler(this.buttonCerrar_Click);
            // 
            // FormConfigCorreo
            // 
            this.ClientSize = new System.Drawing.Size(344, 289);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxRemitente);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxNombreRemitente);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBoxServidor);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.numericUpDownPuerto);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.textBoxUsuario);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.textBoxPass);
            this.Controls.Add(this.checkBoxSSL);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.dateTimePickerHora);
            this.Controls.Add(this.checkBoxEnviarAlEjecutarse);
            this.Controls.Add(this.buttonGuardar);
            this.Controls.Add(this.buttonProbar);
            this.Controls.Add(this.buttonCerrar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormConfigCorreo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Cuenta de correo y hora de envío";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxRemitente;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxNombreRemitente;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxServidor;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown numericUpDownPuerto;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxUsuario;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBoxPass;
        private System.Windows.Forms.CheckBox checkBoxSSL;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.DateTimePicker dateTimePickerHora;
        private System.Windows.Forms.CheckBox checkBoxEnviarAlEjecutarse;
        private System.Windows.Forms.Button buttonGuardar;
        private System.Windows.Forms.Button buttonProbar;
        private System.Windows.Forms.Button buttonCerrar;
    }
}
