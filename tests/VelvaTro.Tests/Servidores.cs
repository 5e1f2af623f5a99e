/*
 * Starts the SQL Server and SOAP programs under stubs and an aiosmtpd SMTP server as child
 * processes on free loopback ports. It does this once for the xUnit collection Servidores and
 * kills the processes on Dispose. NuevaBD creates a database and points BD at it, and Ejecutar,
 * Tabla and Escalar run SQL through BD.cadenaConexion. ApuntarServicio, FijarUrl and
 * ServicioQueResponde redirect the program's web service URL settings. BD and the settings are
 * static, so the test classes rely on the collection running its tests one at a time.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace VelvaTro.Tests
{
    /// <summary>
    /// Starts the stand-ins once for the tests that need them (SQL Server and SOAP stand-ins from
    /// stubs/, SMTP from Debian's python3-aiosmtpd), each on a free port, and stops them at the end.
    /// </summary>
    public class Servidores : IDisposable
    {
        /// <summary>
        /// Set by the constructor and read by the static helpers, so they hold for the whole run.
        /// </summary>
        public static int PuertoSql, PuertoSoap, PuertoSmtp;
        public static string Carpeta, CarpetaSoap, CarpetaCorreo;
        static Process sql, soap, smtp;

        public Servidores()
        {
            string raiz = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test output folder to the folder that holds VelvaTro.slnx, so the
            // stubs builds can be found beside it.
            while (!File.Exists(Path.Combine(raiz, "VelvaTro.slnx")))
                raiz = Path.GetDirectoryName(raiz);
            // A new temp folder for each run keeps databases, SOAP records and mail apart from
            // earlier runs. The SOAP server writes one .jsonl file per service in the soap folder.
            Carpeta = Path.Combine(Path.GetTempPath(), "velvatro-pruebas-" + Guid.NewGuid().ToString("N"));
            CarpetaSoap = Path.Combine(Carpeta, "soap");
            CarpetaCorreo = Path.Combine(Carpeta, "correo");
            Directory.CreateDirectory(Path.Combine(Carpeta, "sql"));
            Directory.CreateDirectory(CarpetaSoap);

            PuertoSql = PuertoLibre();
            sql = Iniciar("dotnet", "\"" + Path.Combine(raiz, "stubs/SqlServer/bin/Debug/net10.0/SqlServerStandIn.dll") + "\" " + PuertoSql + " \"" + Path.Combine(Carpeta, "sql") + "\"", PuertoSql);
            PuertoSoap = PuertoLibre();
            soap = Iniciar("dotnet", "\"" + Path.Combine(raiz, "stubs/Soap/bin/Debug/net10.0/SoapStandIn.dll") + "\" " + PuertoSoap + " \"" + CarpetaSoap + "\"", PuertoSoap);
            PuertoSmtp = PuertoLibre();
            // aiosmtpd's Mailbox handler stores each received message in the correo folder.
            smtp = Iniciar("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:" + PuertoSmtp + " -c aiosmtpd.handlers.Mailbox \"" + CarpetaCorreo + "\"", PuertoSmtp);

            // The program finds its schema and data files beside itself.
            CopiarCarpeta(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sql"), Path.Combine(Application.StartupPath, "sql"));
            CopiarCarpeta(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Documentos"), Path.Combine(Application.StartupPath, "Documentos"));
        }

        public void Dispose()
        {
            // Errors are ignored, because a process may exit between the HasExited check and Kill.
            foreach (Process p in new[] { sql, soap, smtp })
                try { if (p != null && !p.HasExited) p.Kill(); } catch { }
        }

        /// <summary>
        /// A new empty database for the mode: config.xml points at it, BD reads it as
        /// frmAgentes_Load does and the schema script creates its tables.
        /// </summary>
        public static string NuevaBD(string aplicacion, string extraConfig = "")
        {
            // A random name of 10 hex digits gives each test its own database.
            string nombre = "prueba" + Guid.NewGuid().ToString("N").Substring(0, 10);
            Entorno.ReiniciarListas();
            // The server is written as host,port, the SQL Server form for a port other than the
            // default.
            Entorno.EscribirConfig(aplicacion, "127.0.0.1," + PuertoSql, nombre, "x", "0", extraConfig);
            BD.leerConfigXML();
            // Runs after leerConfigXML so the script targets the new database. The assert then
            // fails the test if the script logged any event.
            ClassActualizarBDVersion.ejecutarScriptActualizacion();
            Assert.Empty(BD.listaSucesos);
            return nombre;
        }

        public static void Ejecutar(string sqlTexto)
        {
            // Each helper opens its own connection from BD.cadenaConexion, so it reaches whichever
            // database NuevaBD set last.
            using (SqlConnection conexion = new SqlConnection(BD.cadenaConexion))
            {
                conexion.Open();
                new SqlCommand(sqlTexto, conexion).ExecuteNonQuery();
            }
        }

        public static DataTable Tabla(string sqlTexto)
        {
            using (SqlConnection conexion = new SqlConnection(BD.cadenaConexion))
            {
                conexion.Open();
                DataTable tabla = new DataTable();
                // Load reads every row before the connection is disposed, so the returned table
                // stays usable.
                tabla.Load(new SqlCommand(sqlTexto, conexion).ExecuteReader());
                return tabla;
            }
        }

        public static object Escalar(string sqlTexto)
        {
            using (SqlConnection conexion = new SqlConnection(BD.cadenaConexion))
            {
                conexion.Open();
                // ExecuteScalar returns the first column of the first row, or null when there are
                // no rows.
                return new SqlCommand(sqlTexto, conexion).ExecuteScalar();
            }
        }

        /// <summary>What the SOAP stand-in recorded for a service (its servicio.jsonl; "" if nothing).</summary>
        public static string Registro(string servicio)
        {
            string archivo = Path.Combine(CarpetaSoap, servicio + ".jsonl");
            return File.Exists(archivo) ? File.ReadAllText(archivo) : "";
        }

        /// <summary>Points a service URL setting (App.config's applicationSettings) at the SOAP stand-in.</summary>
        public static void ApuntarServicio(string clave, string ruta)
        {
            FijarUrl(clave, "http://127.0.0.1:" + PuertoSoap + ruta);
        }

        public static void FijarUrl(string clave, string url)
        {
            // Properties.Settings is reached by reflection from BD's assembly. Setting the indexer
            // changes only the in-memory value, which lasts until it is set again.
            Type tipo = typeof(BD).Assembly.GetType("VelvaTro.Properties.Settings");
            var defecto = (System.Configuration.ApplicationSettingsBase)tipo.GetProperty("Default").GetValue(null);
            defecto[clave] = url;
        }

        /// <summary>
        /// A service that answers its requests with the given SOAP envelopes, one each, in turn;
        /// the URL setting points at it. Stop it when done.
        /// </summary>
        public static HttpListener ServicioQueResponde(string clave, params string[] sobresSoap)
        {
            // Uses its own listener on another free port, so the shared SOAP server is left
            // untouched.
            string url = "http://127.0.0.1:" + PuertoLibre() + "/";
            HttpListener servicio = new HttpListener();
            servicio.Prefixes.Add(url);
            servicio.Start();
            int atendidas = 0;
            AsyncCallback atender = null;
            // The variable is declared as null first so that the lambda can refer to itself when
            // it starts the next wait.
            atender = r =>
            {
                try
                {
                    HttpListenerContext c = servicio.EndGetContext(r);
                    // Each request takes the next envelope. The next BeginGetContext starts only
                    // after this reply is closed, so the counter is advanced by one request at a
                    // time.
                    byte[] cuerpo = System.Text.Encoding.UTF8.GetBytes(sobresSoap[atendidas++]);
                    c.Response.ContentType = "text/xml; charset=utf-8";
                    c.Response.OutputStream.Write(cuerpo, 0, cuerpo.Length);
                    c.Response.Close();
                    // Once the last envelope has been served, no further wait is started.
                    if (atendidas < sobresSoap.Length)
                        servicio.BeginGetContext(atender, null);
                }
                catch { }
            };
            servicio.BeginGetContext(atender, null);
            FijarUrl(clave, url);
            return servicio;
        }

        static int PuertoLibre()
        {
            // Binding to port 0 lets the OS choose a free port. The port is read and then released
            // for the child process to take.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int puerto = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return puerto;
        }

        static Process Iniciar(string programa, string argumentos, int puerto)
        {
            Process p = Process.Start(new ProcessStartInfo(programa, argumentos) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            // Output and error text are read and dropped so that the child never blocks on a full
            // pipe.
            p.OutputDataReceived += (s, e) => { };
            p.ErrorDataReceived += (s, e) => { };
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            // Tries a TCP connection up to 300 times, 100 ms apart, which is about 30 seconds. It
            // returns as soon as one connection succeeds.
            for (int i = 0; i < 300; i++)
            {
                try { using (new TcpClient("127.0.0.1", puerto)) return p; }
                catch { Thread.Sleep(100); }
            }
            throw new Exception("No arrancó: " + programa + " " + argumentos);
        }

        static void CopiarCarpeta(string origen, string destino)
        {
            Directory.CreateDirectory(destino);
            // Copies only the top-level files and overwrites copies left by earlier runs.
            foreach (string f in Directory.GetFiles(origen))
                File.Copy(f, Path.Combine(destino, Path.GetFileName(f)), true);
        }
    }

    /// <summary>
    /// xUnit creates one Servidores for every class marked Collection("Servidores") and disposes it
    /// after them. Tests in the same collection do not run in parallel.
    /// </summary>
    [CollectionDefinition("Servidores")]
    public class ServidoresColeccion : ICollectionFixture<Servidores> { }
}
