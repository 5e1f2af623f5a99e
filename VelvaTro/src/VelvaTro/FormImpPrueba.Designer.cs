namespace VelvaTro
{
    using System;
    using System.Windows.Forms;
    using CrystalDecisions.CrystalReports.Engine;
    partial class FormImpPrueba
    {
        /// <summary>
        ///  Variable del diseñador necesaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Limpiar los recursos que se estén utilizando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben eliminar; false en caso contrario, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de Windows Forms

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.crystalReportViewer1 = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
            this.SuspendLayout();
            // 
            // crystalReportViewer1
            // 
            this.crystalReportViewer1.ActiveViewIndex = -1;
            this.crystalReportViewer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.crystalReportViewer1.Cursor = System.Windows.Forms.Cursors.Default;
            this.crystalReportViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.crystalReportViewer1.Location = new System.Drawing.Point(0, 0);
            this.crystalReportViewer1.Name = "crystalReportViewer1";
            this.crystalReportViewer1.Size = new System.Drawing.Size(720, 475);
            this.crystalReportViewer1.TabIndex = 0;
            // 
            // FormImpPrueba
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(720, 475);
            this.Controls.Add(this.crystalReportViewer1);
            this.Name = "FormImpPrueba";
            this.Text = "FormImpPrueba";
            this.ResumeLayout(false);

        }
      #region new
        public void imprimirReporte(CrystalDecisions.CrystalReports.Engine.ReportDocument reporte)
                {
            try
            {
                this.crystalReportViewer1.ReportSource = reporte;
                this.ShowDialog();
            }
            catch (Exception ex)
            {
                BD.listaLog.Add("No se pudieron cargar los datos de impresión. " + ex.Message);
                BD.listaSucesos.Add("No se pudieron cargar los datos de impresión. " + ex.Message);
                MessageBox.Show("No se pudieron cargar los datos de impresión. " + ex.Message + ". Inner Exception: " + ex.InnerException, "Error en impresión", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

       #endregion

        #endregion

        private CrystalDecisions.Windows.Forms.CrystalReportViewer crystalReportViewer1;



    }
}
