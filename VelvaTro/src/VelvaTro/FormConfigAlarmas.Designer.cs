namespace VelvaTro
{
    partial class FormConfigAlarmas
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
            this.dataGridViewAlarmas = new System.Windows.Forms.DataGridView();
            this.label2 = new System.Windows.Forms.Label();
            this.dataGridViewDestinatarios = new System.Windows.Forms.DataGridView();
            this.buttonGuardar = new System.Windows.Forms.Button();
            this.buttonCerrar = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAlarmas)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewDestinatarios)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Text = "Alarmas (columna_fecha: posición de la fecha de vencimiento en la consulta; @PARAM: días de aviso + 7)";
            // 
            // dataGridViewAlarmas
            // 
            this.dataGridViewAlarmas.AllowUserToDeleteRows = false;
            this.dataGridViewAlarmas.Location = new System.Drawing.Point(12, 28);
            this.dataGridViewAlarmas.MultiSelect = false;
            this.dataGridViewAlarmas.Name = "dataGridViewAlarmas";
            this.dataGridViewAlarmas.Size = new System.Drawing.Size(760, 250);
            this.dataGridViewAlarmas.TabIndex = 0;
            this.dataGridViewAlarmas.SelectionChanged += new System.EventHandler(this.dataGridViewAlarmas_SelectionChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 288);
            this.label2.Name = "label2";
            this.label2.Text = "Destinatarios de la alarma seleccionada";
            // 
            // dataGridViewDestinatarios
            // 
            this.dataGridViewDestinatarios.Location = new System.Drawing.Point(12, 307);
            this.dataGridViewDestinatarios.Name = "dataGridViewDestinatarios";
            this.dataGridViewDestinatarios.Size = new System.Drawing.Size(760, 150);
            this.dataGridViewDestinatarios.TabIndex = 1;
            // 
            // buttonGuardar
            // 
            this.buttonGuardar.Location = new System.Drawing.Point(616, 467);
            this.buttonGuardar.Name = "buttonGuardar";
            this.buttonGuardar.Size = new System.Drawing.Size(75, 25);
            this.buttonGuardar.TabIndex = 2;
            this.buttonGuardar.Text = "Guardar";
            this.buttonGuardar.Click += new System.EventHandler(this.buttonGuardar_Click);
            // 
            // buttonCerrar
            // 
            this.buttonCerrar.Location = new System.Drawing.Point(697, 467);
            this.buttonCerrar.Name = "buttonCerrar";
            this.buttonCerrar.Size = new System.Drawing.Size(75, 25);
            this.buttonCerrar.TabIndex = 3;
            this.buttonCerrar.Text = "Cerrar";
            this.buttonCerrar.Click += new System.EventHandler(this.buttonCerrar_Click);
            // 
            // FormConfigAlarmas
            // 
            this.ClientSize = new System.Drawing.Size(784, 502);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dataGridViewAlarmas);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.dataGridViewDestinatarios);
            this.Controls.Add(this.buttonGuardar);
            this.Controls.Add(this.buttonCerrar);
            this.Name = "FormConfigAlarmas";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Alarmas";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAlarmas)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewDestinatarios)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView dataGridViewAlarmas;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DataGridView dataGridViewDestinatarios;
        private System.Windows.Forms.Button buttonGuardar;
        private System.Windows.Forms.Button buttonCerrar;
    }
}
