namespace VelvaTro
{
    partial class frmConectarBD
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
            this.labelServidor = new System.Windows.Forms.Label();
            this.labelBD = new System.Windows.Forms.Label();
            this.labelUsuario = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxServidor = new System.Windows.Forms.TextBox();
            this.textBoxBD = new System.Windows.Forms.TextBox();
            this.textBoxUsuario = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.buttonGuardar = new System.Windows.Forms.Button();
            this.buttonCancelar = new System.Windows.Forms.Button();
            this.labelEstado = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labels
            // 
            this.labelServidor.Location = new System.Drawing.Point(12, 15);
            this.labelServidor.Size = new System.Drawing.Size(90, 20);
            this.labelServidor.Text = "Servidor";
            this.labelBD.Location = new System.Drawing.Point(12, 45);
            this.labelBD.Size = new System.Drawing.Size(90, 20);
            this.labelBD.Text = "Base de datos";
            this.labelUsuario.Location = new System.Drawing.Point(12, 75);
            this.labelUsuario.Size = new System.Drawing.Size(90, 20);
            this.labelUsuario.Text = "Usuario";
            this.labelPassword.Location = new System.Drawing.Point(12, 105);
            this.labelPassword.Size = new System.Drawing.Size(90, 20);
            this.labelPassword.Text = "Contraseña";
            // 
            // text boxes
            // 
            this.textBoxServidor.Location = new System.Drawing.Point(110, 12);
            this.textBoxServidor.Size = new System.Drawing.Size(200, 20);
            this.textBoxBD.Location = new System.Drawing.Point(110, 42);
            this.textBoxBD.Size = new System.Drawing.Size(200, 20);
            this.textBoxUsuario.Location = new System.Drawing.Point(110, 72);
            this.textBoxUsuario.Size = new System.Drawing.Size(200, 20);
            this.textBoxPassword.Location = new System.Drawing.Point(110, 102);
            this.textBoxPassword.Size = new System.Drawing.Size(200, 20);
            this.textBoxPassword.UseSystemPasswordChar = true;
            // 
            // buttons
            // 
            this.buttonGuardar.Location = new System.Drawing.Point(110, 135);
            this.buttonGuardar.Size = new System.Drawing.Size(95, 25);
            this.buttonGuardar.Text = "Guardar";
            this.buttonGuardar.Click += new System.EventHandler(this.buttonGuardar_Click);
            this.buttonCancelar.Location = new System.Drawing.Point(215, 135);
            this.buttonCancelar.Size = new System.Drawing.Size(95, 25);
            this.buttonCancelar.Text = "Cancelar";
            this.buttonCancelar.Click += new System.EventHandler(this.buttonCancelar_Click);
            // 
            // labelEstado
            // 
            this.labelEstado.Location = new System.Drawing.Point(12, 170);
            this.labelEstado.Size = new System.Drawing.Size(300, 40);
            // 
            // frmConectarBD
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(324, 220);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.labelServidor, this.labelBD, this.labelUsuario, this.labelPassword, this.textBoxServidor, this.textBoxBD, this.textBoxUsuario, this.textBoxPassword, this.buttonGuardar, this.buttonCancelar, this.labelEstado });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "frmConectarBD";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Conexión a la base de datos";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label labelServidor;
        private System.Windows.Forms.Label labelBD;
        private System.Windows.Forms.Label labelUsuario;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxServidor;
        private System.Windows.Forms.TextBox textBoxBD;
        private System.Windows.Forms.TextBox textBoxUsuario;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Button buttonGuardar;
        private System.Windows.Forms.Button buttonCancelar;
        private System.Windows.Forms.Label labelEstado;
    }
}
