namespace Vendedores {
    partial class frmAgentes {
        /// <summary>
        /// Variable del diseñador requerida.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpiar los recursos que se estén utilizando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben eliminar; false en caso contrario.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de Windows Forms

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAgentes));
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.consultaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.Conexion = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.Salir = new System.Windows.Forms.ToolStripMenuItem();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.contextMenuStripEmail = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.configurarMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configurarAlarmasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cambiarContraseñaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configurarCorreoToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.configurarBDToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.historialDeAlarmasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.autenticarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cerrarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.contextMenuStripEmail.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "MeldeDor 1.5.3";
            this.notifyIcon1.Visible = true;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.consultaToolStripMenuItem,
            this.toolStripSeparator1,
            this.toolStripMenuItem1,
            this.Conexion,
            this.toolStripSeparator4,
            this.Salir});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.ShowImageMargin = false;
            this.contextMenuStrip1.Size = new System.Drawing.Size(185, 104);
            // 
            // consultaToolStripMenuItem
            // 
            this.consultaToolStripMenuItem.Enabled = false;
            this.consultaToolStripMenuItem.Name = "consultaToolStripMenuItem";
            this.consultaToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.consultaToolStripMenuItem.Text = "Consulta";
            this.consultaToolStripMenuItem.Click += new System.EventHandler(this.consultaToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(181, 6);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(184, 22);
            this.toolStripMenuItem1.Text = "Configuración Envío";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click_1);
            // 
            // Conexion
            // 
            this.Conexion.Name = "Conexion";
            this.Conexion.Size = new System.Drawing.Size(184, 22);
            this.Conexion.Text = "Conexión a Base de Datos";
            this.Conexion.Click += new System.EventHandler(this.Conexion_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(181, 6);
            // 
            // Salir
            // 
            this.Salir.Checked = true;
            this.Salir.CheckState = System.Windows.Forms.CheckState.Checked;
            this.Salir.Name = "Salir";
            this.Salir.Size = new System.Drawing.Size(184, 22);
            this.Salir.Text = "Salir";
            this.Salir.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 10;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(203, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(109, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Cliente Web Services";
            // 
            // contextMenuStripEmail
            // 
            this.contextMenuStripEmail.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.contextMenuStripEmail.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.configurarMenuToolStripMenuItem,
            this.toolStripMenuItem2,
            this.historialDeAlarmasToolStripMenuItem,
            this.toolStripMenuItem3,
            this.autenticarToolStripMenuItem,
            this.cerrarToolStripMenuItem});
            this.contextMenuStripEmail.Name = "contextMenuStripEmail";
            this.contextMenuStripEmail.ShowImageMargin = false;
            this.contextMenuStripEmail.Size = new System.Drawing.Size(194, 142);
            this.contextMenuStripEmail.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.contextMenuStripEmail_Closed);
            this.contextMenuStripEmail.Opened += new System.EventHandler(this.contextMenuStripEmail_Opened);
            // 
            // configurarMenuToolStripMenuItem
            // 
            this.configurarMenuToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.configurarAlarmasToolStripMenuItem,
            this.cambiarContraseñaToolStripMenuItem,
            this.configurarCorreoToolStripMenuItem1,
            this.configurarBDToolStripMenuItem});
            this.configurarMenuToolStripMenuItem.Name = "configurarMenuToolStripMenuItem";
            this.configurarMenuToolStripMenuItem.Size = new System.Drawing.Size(193, 26);
            this.configurarMenuToolStripMenuItem.Text = "Configuración";
            // 
            // configurarAlarmasToolStripMenuItem
            // 
            this.configurarAlarmasToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.configurarAlarmasToolStripMenuItem.Name = "configurarAlarmasToolStripMenuItem";
            this.configurarAlarmasToolStripMenuItem.Size = new System.Drawing.Size(252, 26);
            this.configurarAlarmasToolStripMenuItem.Text = "Alarmas";
            this.configurarAlarmasToolStripMenuItem.Click += new System.EventHandler(this.alarmasToolStripMenuItem_Click);
            // 
            // cambiarContraseñaToolStripMenuItem
            // 
            this.cambiarContraseñaToolStripMenuItem.Name = "cambiarContraseñaToolStripMenuItem";
            this.cambiarContraseñaToolStripMenuItem.Size = new System.Drawing.Size(252, 26);
            this.cambiarContraseñaToolStripMenuItem.Text = "Cambiar Contraseña";
            this.cambiarContraseñaToolStripMenuItem.Click += new System.EventHandler(this.cambiarContraseñaToolStripMenuItem_Click);
            // 
            // configurarCorreoToolStripMenuItem1
            // 
            this.configurarCorreoToolStripMenuItem1.Name = "configurarCorreoToolStripMenuItem1";
            this.configurarCorreoToolStripMenuItem1.Size = new System.Drawing.Size(252, 26);
            this.configurarCorreoToolStripMenuItem1.Text = "Cuenta de Correo y Hora";
            this.configurarCorreoToolStripMenuItem1.Click += new System.EventHandler(this.configurarCorreoToolStripMenuItem1_Click);
            // 
            // configurarBDToolStripMenuItem
            // 
            this.configurarBDToolStripMenuItem.Name = "configurarBDToolStripMenuItem";
            this.configurarBDToolStripMenuItem.Size = new System.Drawing.Size(252, 26);
            this.configurarBDToolStripMenuItem.Text = "Base de Datos";
            this.configurarBDToolStripMenuItem.Click += new System.EventHandler(this.configurarCorreoToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(190, 6);
            // 
            // historialDeAlarmasToolStripMenuItem
            // 
            this.historialDeAlarmasToolStripMenuItem.Name = "historialDeAlarmasToolStripMenuItem";
            this.historialDeAlarmasToolStripMenuItem.Size = new System.Drawing.Size(193, 26);
            this.historialDeAlarmasToolStripMenuItem.Text = "Historial de alarmas";
            this.historialDeAlarmasToolStripMenuItem.Click += new System.EventHandler(this.historialDeEnvíosToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(190, 6);
            // 
            // autenticarToolStripMenuItem
            // 
            this.autenticarToolStripMenuItem.Name = "autenticarToolStripMenuItem";
            this.autenticarToolStripMenuItem.Size = new System.Drawing.Size(193, 26);
            this.autenticarToolStripMenuItem.Text = "Autenticar";
            this.autenticarToolStripMenuItem.Click += new System.EventHandler(this.autenticarToolStripMenuItem_Click);
            // 
            // cerrarToolStripMenuItem
            // 
            this.cerrarToolStripMenuItem.Name = "cerrarToolStripMenuItem";
            this.cerrarToolStripMenuItem.Size = new System.Drawing.Size(193, 26);
            this.cerrarToolStripMenuItem.Text = "Salir";
            this.cerrarToolStripMenuItem.Click += new System.EventHandler(this.cerrarToolStripMenuItem_Click);
            // 
            // frmAgentes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(392, 89);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmAgentes";
            this.Text = "Agentes";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAgentes_FormClosing);
            this.Load += new System.EventHandler(this.frmAgentes_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.contextMenuStripEmail.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem Salir;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem Conexion;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem consultaToolStripMenuItem;
        public System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolStripMenuItem configurarMenuToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configurarBDToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configurarCorreoToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem cerrarToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem configurarAlarmasToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem historialDeAlarmasToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem autenticarToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cambiarContraseñaToolStripMenuItem;
        public System.Windows.Forms.ContextMenuStrip contextMenuStripEmail;
    }
}
