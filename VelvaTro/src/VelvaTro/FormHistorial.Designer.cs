namespace VelvaTro
{
    partial class FormHistorial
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
            this.dataGridViewLog = new System.Windows.Forms.DataGridView();
            this.label2 = new System.Windows.Forms.Label();
            this.dataGridViewLogProp = new System.Windows.Forms.DataGridView();
            this.buttonCerrar = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLogProp)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Text = "Envíos a destinatarios";
            // 
            // dataGridViewLog
            // 
            this.dataGridViewLog.AllowUserToAddRows = false;
            this.dataGridViewLog.AllowUserToDeleteRows = false;
            this.dataGridViewLog.Location = new System.Drawing.Point(12, 28);
            this.dataGridViewLog.Name = "dataGridViewLog";
            this.dataGridViewLog.ReadOnly = true;
            this.dataGridViewLog.Size = new System.Drawing.Size(760, 220);
            this.dataGridViewLog.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 258);
            this.label2.Name = "label2";
            this.label2.Text = "Envíos a propietarios";
            // 
            // dataGridViewLogProp
            // 
            this.dataGridViewLogProp.AllowUserToAddRows = false;
            this.dataGridViewLogProp.AllowUserToDeleteRows = false;
            this.dataGridViewLogProp.Location = new System.Drawing.Point(12, 277);
            this.dataGridViewLogProp.Name = "dataGridViewLogProp";
            this.dataGridViewLogProp.ReadOnly = true;
            this.dataGridViewLogProp.Size = new System.Drawing.Size(760, 180);
            this.dataGridViewLogProp.TabIndex = 1;
            // 
            // buttonCerrar
            // 
            this.buttonCerrar.Location = new System.Drawing.Point(697, 467);
            this.buttonCerrar.Name = "buttonCerrar";
            this.buttonCerrar.Size = new System.Drawing.Size(75, 25);
            this.buttonCerrar.TabIndex = 2;
            this.buttonCerrar.Text = "Cerrar";
            this.buttonCerrar.Click += new System.EventHandler(this.buttonCerrar_Click);
            // 
            // FormHistorial
            // 
            this.ClientSize = new System.Drawing.Size(784, 502);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dataGridViewLog);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.dataGridViewLogProp);
            this.Controls.Add(this.buttonCerrar);
            this.Name = "FormHistorial";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Historial de alarmas";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLogProp)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView dataGridViewLog;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DataGridView dataGridViewLogProp;
        private System.Windows.Forms.Button buttonCerrar;
    }
}
