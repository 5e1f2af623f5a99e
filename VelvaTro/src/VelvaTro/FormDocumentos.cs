using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.Mail;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace VelvaTro
{
    /// <summary>
    /// Genera los documentos de la selección que dejan en BD FormDocumentosPrincipal o FormLogEnvio
    /// (tipo, compañía, rango de números o fechas, periodo de nómina) y los envía por correo a cada
    /// cliente, o muestra el del primer cliente en vista previa. resultado 1: se enviaron todos.
    /// </summary>
    public class FormDocumentos : Form
    {
        public FormDocumentos()
        {
            //leer ruta de los reportes y formulas del xml
            AdminRep.leerConfigXMLDoc();
        }

        /// <summary>
        /// origen 1: documento (BD.listaDoc), 2: comprobante (BD.listaComprob), 3: comprobante de egreso (rep_tiposdoc_egr).
        /// enviar false: vista previa del documento del primer cliente, sin enviar.
        /// </summary>
        public void enviarDoc(bool enviar, int origen, ref int resultado, ref logRepClase log)
        {
            try
            {
                DataRow tipo = null;
                if (origen == 1) tipo = BD.listaDoc.Rows[BD.posLista];
                if (origen == 2) tipo = BD.listaComprob.Rows[BD.posLista];
                if (origen == 3) tipo = BDDocumentos.llenarConfigTipoEGRFromBD().Rows[0];
                BD.tipoDoc = tipo["codigo"].ToString().Trim();

                //si se eligieron fechas, el rango de números sale de ellas
                string selectMin = tipo["selectMin"].ToString(), selectMax = tipo["selectMax"].ToString();
                BDDocumentos.buscar_MinMax_BD(selectMin, selectMax);
                DataTable clientes = BDDocumentos.llenarListaClientesBD(tipo["selectCliente"].ToString(), selectMin, selectMax);
                string filtros = tipo["id"] + ";" + BD.tipoDoc + ";" + BD.idCia + ";" + BD.numIni + ";" + BD.numFin + ";" + BD.fechaIni + ";" + BD.fechaFin;
                enviarClientes(enviar, tipo, clientes, filtros, origen, ref resultado, ref log);
            }
            catch (Exception ex)
            {
                log.error = "Error enviando documentos. " + ex.Message;
                BD.listaSucesos.Add(log.error);
            }
        }

        /// <summary>
        /// Desprendibles de nómina del periodo BD.periodoNomina, con la configuración de rep_tiposdoc_nom.
        /// </summary>
        public void enviarNomina(bool enviar, ref int resultado, ref logRepClase log)
        {
            try
            {
                DataRow tipo = BD.leerDatosTabla("select top(1) * from rep_tiposdoc_nom", "rep_tiposdoc_nom").Rows[0];
                BD.tipoDoc = tipo["codigo"].ToString().Trim();
                string selectCliente = tipo["selectCliente"].ToString().Replace("@periodo", BD.periodoNomina).Replace("@mes", BD.mesNomina);
                enviarClientes(enviar, tipo, BDDocumentos.llenarListaClientesBD(selectCliente, "", ""), BD.periodoNomina, 4, ref resultado, ref log);
            }
            catch (Exception ex)
            {
                log.error = "Error enviando nómina. " + ex.Message;
                BD.listaSucesos.Add(log.error);
            }
        }

        /// <summary>
        /// Columnas de la consulta de clientes: 0 documento, 1 nombre, 2 correo(s) separados por coma.
        /// Con BD.idCliente (reenvío desde el log) solo va a ese cliente y el log lo actualiza quien llama.
        /// </summary>
        private void enviarClientes(bool enviar, DataRow tipo, DataTable clientes, string filtros, int origen, ref int resultado, ref logRepClase log)
        {
            int cantidad = 0, enviados = 0;
            string formato = BD.nombreFormato;
            if (formato == "")
            {
                DataTable formatos = BDDocumentos.buscarFormato(BD.tipoDoc, BD.idCia);
                formato = formatos.Rows.Count > 0 ? formatos.Rows[0]["Formato"].ToString().Trim() : tipo["nombreFormatoCR"].ToString().Trim();
            }
            string ruta = Path.Combine(Application.StartupPath, BD.rutaReportes, formato);
            if (!File.Exists(ruta))
            {
                log.error = "No existe el reporte " + ruta + ". No se enviaron correos.";
                BD.listaSucesos.Add(log.error);
                return;
            }

            for (int i = 0; i < clientes.Rows.Count; i++)
            {
                string idCliente = clientes.Rows[i][0].ToString().Trim();
                if (BD.idCliente != "" && idCliente != BD.idCliente)
                    continue;
                cantidad++;
                log = new logRepClase(0, idCliente, clientes.Rows[i][2].ToString().Trim(), clientes.Rows[i][1].ToString().Trim(), DateTime.Today, 1, false, "", false, 1,
                    DateTime.Now.ToString(), filtros, formato, origen == 3 ? BD.codigoCompEGR : "", origen == 4 ? 4 : 0);

                ReportDocument reporte = prepararReporte(tipo, ruta, idCliente);
                if (!enviar)
                {
                    new FormImpPrueba().imprimirReporte(reporte);
                    return;
                }
                if (ClassUtil.validar_email(log.email_cliente))
                {
                    string pdf = Path.Combine(Path.GetTempPath(), BD.tipoDoc + "_" + idCliente + ".pdf");
                    reporte.ExportToDisk(ExportFormatType.PortableDocFormat, pdf);

                    //correo con la cuenta de emailClass (BDAlarmas.leerConfigEmail) y el pdf adjunto
                    email correo = ClaseAlarmas.llenarDatosCorreoGenerales(new email("", "", "", "", tipo["asuntoCorreo"].ToString(), tipo["cuerpoCorreo"].ToString(), 0, false, false, "", log.email_cliente, ""));
                    using (MailMessage mensaje = ClaseAlarmas.crearCorreo(correo))
                    using (Attachment adjunto = new Attachment(pdf))
                    {
                        if (mensaje != null) mensaje.Attachments.Add(adjunto);
                        log.enviado = ClaseAlarmas.enviarMensage(correo, mensaje);
                    }
                    log.error = BD.listaSucesos[BD.listaSucesos.Count - 1];
                }
                else
                {
                    log.error = "El cliente " + idCliente + " no tiene un correo electrónico válido: " + log.email_cliente;
                    BD.listaSucesos.Add(log.error);
                }
                reporte.Dispose();

                if (log.enviado) enviados++;
                if (BD.idCliente == "")
                    BDDocumentos.insert_updateLogRep(log, "I");
            }

            if (cantidad > 0 && enviados == cantidad)
                resultado = 1;
        }

        /// <summary>
        /// Carga el reporte con los parámetros del tipo (nombres en parametros, genéricos en parametrosGen),
        /// las formulas del xml y de la BD, y la conexión a la BD.
        /// </summary>
        private ReportDocument prepararReporte(DataRow tipo, string ruta, string idCliente)
        {
            bool error = false;
            ReportDocument reporte = AdminRep.cargarRutaReporte(new ReportDocument(), ruta);
            List<Parametro> genericos = new List<Parametro> {
                new Parametro("", BD.tipoDoc, "tipodoc"), new Parametro("", BD.idCia, "cia"), new Parametro("", BD.numIni.ToString(), "ini"),
                new Parametro("", BD.numFin.ToString(), "fin"), new Parametro("", BD.fechaIni, "fechaini"), new Parametro("", BD.fechaFin, "fechafin"),
                new Parametro("", BD.codigoCompEGR, "egr"), new Parametro("", BD.periodoNomina, "periodo"), new Parametro("", BD.mesNomina, "mes"),
                new Parametro("", idCliente, "cliente") };
            reporte = AdminRep.cargarParametros(AdminRep.llenarValoresParametros(genericos, tipo["parametros"].ToString(), tipo["parametrosGen"].ToString()), reporte, ref error);

            string formulas = tipo["formulas"].ToString();
            if (formulas != "")
            {
                List<Formula> listaFormulas = AdminRep.llenarValoresFormulasXML(formulas);
                listaFormulas.AddRange(AdminRep.llenarValoresFormulasBD(formulas, BD.tipoDoc, BD.idCia));
                reporte = AdminRep.cargarFormulas(reporte, tipo["sp_formato"].ToString(), listaFormulas);
            }
            reporte = AdminRep.conectarReporte(reporte);
            return AdminRep.conectarReporteSub(reporte);
        }
    }
}
