namespace VelvaTro
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    public partial class frmAgentes : Form
    {
        private System.ComponentModel.IContainer components = null;
        private NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem Salir;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem Conexion;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem consultaToolStripMenuItem;
        public Timer timer1;
        private Label label1;
        private ToolStripMenuItem configurarMenuToolStripMenuItem;
        private ToolStripMenuItem configurarBDToolStripMenuItem;
        private ToolStripMenuItem configurarCorreoToolStripMenuItem1;
        private ToolStripMenuItem cerrarToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem configurarAlarmasToolStripMenuItem;
        private ToolStripMenuItem historialDeAlarmasToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem autenticarToolStripMenuItem;
        private ToolStripMenuItem cambiarContraseñaToolStripMenuItem;
        public ContextMenuStrip contextMenuStripEmail;
        private ContextMenuStrip contextMenuStripDocumentos;
        private ToolStripMenuItem mostrarToolStripMenuItem;
        private ToolStripMenuItem salirToolStripMenuItem;
        private Button buttonCerrar;

        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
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
            label1 = new Label();
            this.contextMenuStripEmail = new ContextMenuStrip(this.components);
            this.configurarMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            configurarAlarmasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cambiarContraseñaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configurarCorreoToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.configurarBDToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            historialDeAlarmasToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem3 = new ToolStripSeparator();
            autenticarToolStripMenuItem = new ToolStripMenuItem();
            cerrarToolStripMenuItem = new ToolStripMenuItem();
            this.contextMenuStripDocumentos = new ContextMenuStrip(this.components);
            mostrarToolStripMenuItem = new ToolStripMenuItem();
            salirToolStripMenuItem = new ToolStripMenuItem();
            this.buttonCerrar = new Button();
            this.contextMenuStrip1.SuspendLayout();
            this.contextMenuStripEmail.SuspendLayout();
            this.contextMenuStripDocumentos.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "MeldeDor 1.5.4";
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
            this.contextMenuStrip1.Size = new System.Drawing.Size(187, 104);
            // 
            // consultaToolStripMenuItem
            // 
            this.consultaToolStripMenuItem.Enabled = false;
            this.consultaToolStripMenuItem.Name = "consultaToolStripMenuItem";
            this.consultaToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.consultaToolStripMenuItem.Text = "Consulta";
            this.consultaToolStripMenuItem.Click += new System.EventHandler(this.consultaToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(183, 6);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(186, 22);
            this.toolStripMenuItem1.Text = "Configuración Envío";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click_1);
            // 
            // Conexion
            // 
            this.Conexion.Name = "Conexion";
            this.Conexion.Size = new System.Drawing.Size(186, 22);
            this.Conexion.Text = "Conexión a Base de Datos";
            this.Conexion.Click += new System.EventHandler(this.Conexion_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(183, 6);
            // 
            // Salir
            // 
            this.Salir.Checked = true;
            this.Salir.CheckState = System.Windows.Forms.CheckState.Checked;
            this.Salir.Name = "Salir";
            this.Salir.Size = new System.Drawing.Size(186, 22);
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
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.Location = new System.Drawing.Point(104, 9);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(190, 24);
            label1.TabIndex = 1;
            label1.Text = "Cliente Web Services";
            // 
            // contextMenuStripEmail
            // 
            this.contextMenuStripEmail.Font = new Font("Segoe UI", 12F);
            this.contextMenuStripEmail.Items.AddRange(new ToolStripItem[] {
            this.configurarMenuToolStripMenuItem,
            this.toolStripMenuItem2,
            historialDeAlarmasToolStripMenuItem,
            toolStripMenuItem3,
            autenticarToolStripMenuItem,
            cerrarToolStripMenuItem});
            this.contextMenuStripEmail.Name = "contextMenuStripEmail";
            this.contextMenuStripEmail.ShowImageMargin = false;
            this.contextMenuStripEmail.Size = new System.Drawing.Size(204, 120);
            this.contextMenuStripEmail.Closed += new ToolStripDropDownClosedEventHandler(this.contextMenuStripEmail_Closed);
            this.contextMenuStripEmail.Opened += new EventHandler(this.contextMenuStripEmail_Opened);
            // 
            // configurarMenuToolStripMenuItem
            // 
            this.configurarMenuToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            configurarAlarmasToolStripMenuItem,
            this.cambiarContraseñaToolStripMenuItem,
            this.configurarCorreoToolStripMenuItem1,
            this.configurarBDToolStripMenuItem});
            this.configurarMenuToolStripMenuItem.Name = "configurarMenuToolStripMenuItem";
            this.configurarMenuToolStripMenuItem.Size = new System.Drawing.Size(203, 26);
            this.configurarMenuToolStripMenuItem.Text = "Configuración";
            // 
            // configurarAlarmasToolStripMenuItem
            // 
            configurarAlarmasToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            configurarAlarmasToolStripMenuItem.Name = "configurarAlarmasToolStripMenuItem";
            configurarAlarmasToolStripMenuItem.Size = new System.Drawing.Size(262, 26);
            configurarAlarmasToolStripMenuItem.Text = "Alarmas";
            configurarAlarmasToolStripMenuItem.Click += new EventHandler(this.alarmasToolStripMenuItem_Click);
            // 
            // cambiarContraseñaToolStripMenuItem
            // 
            this.cambiarContraseñaToolStripMenuItem.Name = "cambiarContraseñaToolStripMenuItem";
            this.cambiarContraseñaToolStripMenuItem.Size = new System.Drawing.Size(262, 26);
            this.cambiarContraseñaToolStripMenuItem.Text = "Cambiar Contraseña";
            this.cambiarContraseñaToolStripMenuItem.Click += new EventHandler(this.cambiarContraseñaToolStripMenuItem_Click);
            // 
            // configurarCorreoToolStripMenuItem1
            // 
            this.configurarCorreoToolStripMenuItem1.Name = "configurarCorreoToolStripMenuItem1";
            this.configurarCorreoToolStripMenuItem1.Size = new System.Drawing.Size(262, 26);
            this.configurarCorreoToolStripMenuItem1.Text = "Cuenta de Correo y Hora";
            this.configurarCorreoToolStripMenuItem1.Click += new EventHandler(this.configurarCorreoToolStripMenuItem1_Click);
            // 
            // configurarBDToolStripMenuItem
            // 
            this.configurarBDToolStripMenuItem.Name = "configurarBDToolStripMenuItem";
            this.configurarBDToolStripMenuItem.Size = new System.Drawing.Size(262, 26);
            this.configurarBDToolStripMenuItem.Text = "Base de Datos";
            this.configurarBDToolStripMenuItem.Click += new EventHandler(this.configurarCorreoToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(200, 6);
            // 
            // historialDeAlarmasToolStripMenuItem
            // 
            historialDeAlarmasToolStripMenuItem.Name = "historialDeAlarmasToolStripMenuItem";
            historialDeAlarmasToolStripMenuItem.Size = new System.Drawing.Size(203, 26);
            historialDeAlarmasToolStripMenuItem.Text = "Historial de alarmas";
            historialDeAlarmasToolStripMenuItem.Click += new EventHandler(this.historialDeEnvíosToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            toolStripMenuItem3.Name = "toolStripMenuItem3";
            toolStripMenuItem3.Size = new System.Drawing.Size(200, 6);
            // 
            // autenticarToolStripMenuItem
            // 
            autenticarToolStripMenuItem.Name = "autenticarToolStripMenuItem";
            autenticarToolStripMenuItem.Size = new System.Drawing.Size(203, 26);
            autenticarToolStripMenuItem.Text = "Autenticar";
            autenticarToolStripMenuItem.Click += new EventHandler(this.autenticarToolStripMenuItem_Click);
            // 
            // cerrarToolStripMenuItem
            // 
            cerrarToolStripMenuItem.Name = "cerrarToolStripMenuItem";
            cerrarToolStripMenuItem.Size = new System.Drawing.Size(203, 26);
            cerrarToolStripMenuItem.Text = "Salir";
            cerrarToolStripMenuItem.Click += new EventHandler(this.cerrarToolStripMenuItem_Click);
            // 
            // contextMenuStripDocumentos
            // 
            this.contextMenuStripDocumentos.Items.AddRange(new ToolStripItem[] {
            mostrarToolStripMenuItem,
            salirToolStripMenuItem});
            this.contextMenuStripDocumentos.Name = "contextMenuStripDocumentos";
            this.contextMenuStripDocumentos.Size = new System.Drawing.Size(153, 70);
            // 
            // mostrarToolStripMenuItem
            // 
            mostrarToolStripMenuItem.Name = "mostrarToolStripMenuItem";
            mostrarToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            mostrarToolStripMenuItem.Text = "Mostrar";
            mostrarToolStripMenuItem.Click += new EventHandler(this.mostrarToolStripMenuItem_Click);
            // 
            // salirToolStripMenuItem
            // 
            salirToolStripMenuItem.Name = "salirToolStripMenuItem";
            salirToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            salirToolStripMenuItem.Text = "Salir";
            salirToolStripMenuItem.Click += new EventHandler(this.salirToolStripMenuItem_Click);
            // 
            // buttonCerrar
            // 
            this.buttonCerrar.Location = new System.Drawing.Point(163, 54);
            this.buttonCerrar.Name = "buttonCerrar";
            this.buttonCerrar.Size = new System.Drawing.Size(75, 23);
            this.buttonCerrar.TabIndex = 3;
            this.buttonCerrar.Text = "Cerrar";
            this.buttonCerrar.UseVisualStyleBackColor = true;
            this.buttonCerrar.Click += new EventHandler(this.buttonCerrar_Click);
            // 
            // frmAgentes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(392, 89);
            this.Controls.Add(this.buttonCerrar);
            this.Controls.Add(label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmAgentes";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Agentes";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAgentes_FormClosing);
            this.Load += new System.EventHandler(this.frmAgentes_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.contextMenuStripEmail.ResumeLayout(false);
            this.contextMenuStripDocumentos.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
