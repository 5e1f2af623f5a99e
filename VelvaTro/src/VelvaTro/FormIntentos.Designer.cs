namespace VelvaTro
{
    partial class FormIntentos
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
            this.labelIntentos = new System.Windows.Forms.Label();
            this.labelTiempo = new System.Windows.Forms.Label();
            this.numericUpDownIntentos = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownTiempo = new System.Windows.Forms.NumericUpDown();
            this.buttonGuardar = new System.Windows.Forms.Button();
            this.buttonCancelar = new System.Windows.Forms.Button();
            this.labelEstado = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIntentos)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTiempo)).BeginInit();
            this.SuspendLayout();
            // 
            // labels
            // 
            this.labelIntentos.Location = new System.Drawing.Point(12, 15);
            this.labelIntentos.Size = new System.Drawing.Size(150, 20);
            this.labelIntentos.Text = "Cantidad de intentos";
            this.labelTiempo.Location = new System.Drawing.Point(12, 45);
            this.labelTiempo.Size = new System.Drawing.Size(150, 20);
            this.labelTiempo.Text = "Tiempo de envío (segundos)";
            // 
            // numericUpDownIntentos
            // 
            this.numericUpDownIntentos.Location = new System.Drawing.Point(170, 12);
            this.numericUpDownIntentos.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownIntentos.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.numericUpDownIntentos.Size = new System.Drawing.Size(80, 20);
            // 
            // numericUpDownTiempo
            // 
            this.numericUpDownTiempo.Location = new System.Drawing.Point(170, 42);
            this.numericUpDownTiempo.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownTiempo.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
            this.numericUpDownTiempo.Size = new System.Drawing.Size(80, 20);
            // 
            // buttons
            // 
            this.buttonGuardar.Location = new System.Drawing.Point(70, 75);
            this.buttonGuardar.Size = new System.Drawing.Size(85, 25);
            this.buttonGuardar.Text = "Guardar";
            this.buttonGuardar.Click += new System.EventHandler(this.buttonGuardar_Click);
            this.buttonCancelar.Location = new System.Drawing.Point(165, 75);
            this.buttonCancelar.Size = new System.Drawing.Size(85, 25);
            this.buttonCancelar.Text = "Cancelar";
            this.buttonCancelar.Click += new System.EventHandler(this.buttonCancelar_Click);
            // 
            // labelEstado
            // 
            this.labelEstado.Location = new System.Drawing.Point(12, 108);
            this.labelEstado.Size = new System.Drawing.Size(240, 20);
            // 
            // FormIntentos
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(264, 135);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.labelIntentos, this.labelTiempo, this.numericUpDownIntentos, this.numericUpDownTiempo, this.buttonGuardar, this.buttonCancelar, this.labelEstado });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FormIntentos";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Configuración Envío";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIntentos)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTiempo)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label labelIntentos;
        private System.Windows.Forms.Label labelTiempo;
        private System.Windows.Forms.NumericUpDown numericUpDownIntentos;
        private System.Windows.Forms.NumericUpDown numericUpDownTiempo;
        private System.Windows.Forms.Button buttonGuardar;
        private System.Windows.Forms.Button buttonCancelar;
        private System.Windows.Forms.Label labelEstado;
    }
}
