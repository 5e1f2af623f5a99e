using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using System.Xml;
using CrystalDecisions.Shared;
using CrystalDecisions.Windows.Forms;

namespace VelvaTro
{
    public class AdminRep
    {
        /// <summary>
        /// Lee la configuración global de la aplicación: ruta de los reportes, formulas generales, etc
        /// </summary>
        public static void leerConfigXMLDoc()
        {
            //Carga fichero XML de configuración.
            XmlDocument docXML = new XmlDocument();
            // The list is reset before loading, so a failed read leaves it empty instead of
            // holding the previous configuration.
            BD.formulasDelXML = new List<Formula>();
            try
            {
                docXML.Load(Application.StartupPath + @"\Documentos\Doc.xml");

                //Obtenemos los nodos de Configuracion
                XmlNode nodo = docXML.SelectNodes("root/config").Item(0);

                //Guardamos configuraciones generales.
                BD.rutaReportes = nodo.SelectSingleNode("ruta").InnerText;

                //Obtenemos lista de todas las formulas disponibles.
                nodo = docXML.SelectNodes("root/formulas").Item(0);
                // Every child of root/formulas becomes a Formula named after its element, in
                // document order.
                foreach (XmlNode item in nodo)
                {
                    Formula formula = new Formula();
                    formula.Nombre = item.Name;
                    // The value is read again by element name from the parent, so when two
                    // children share a name every copy gets the first one's text.
                    formula.Valor = nodo.SelectSingleNode(item.Name).InnerText;
                    BD.formulasDelXML.Add(formula);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged. rutaReportes may stay unchanged and the formula list
                // may be partial.
                BD.listaSucesos.Add("Error leyendo Doc.XML: " + ex.Message);
            }
        }

        /// <summary>
        /// Carga parámetros genéricos en un ParamterFields en base a una lista de parámetros.
        /// </summary>
        /// <param name="listaParam">lista de parámetros</param>
        /// <returns>ParamterFields con los paráetros agregados</returns>
        public static ParameterFields cargarParametrosParaImprimir(List<Parametro> listaParam, List<Parametro> listaParamSub, string nombreSubReporte)
        {
            ParameterFields listaParametros = new ParameterFields();
            try
            {
                for (int i = 0; i < listaParam.Count; i++)
                {
                    ParameterField field = new ParameterField();
                    ParameterDiscreteValue values = new ParameterDiscreteValue();
                    field.Name = listaParam[i].Nombre;
                    values.Value = listaParam[i].Valor;
                    field.CurrentValues.Add(values);
                    listaParametros.Add(field);
                }

                // A null subreport list adds nothing. The main parameters go first and the
                // subreport ones follow, each tied to nombreSubReporte.
                if (listaParamSub != null) //Si hay subreporte
                {
                    for (int i = 0; i < listaParamSub.Count; i++)
                    {
                        ParameterField field = new ParameterField();
                        ParameterDiscreteValue values = new ParameterDiscreteValue();
                        field.Name = listaParamSub[i].Nombre;
                        field.ReportName = nombreSubReporte;
                        values.Value = listaParamSub[i].Valor;
                        field.CurrentValues.Add(values);
                        listaParametros.Add(field);
                    }
                }
            }
            catch (Exception ex)
            {
                // If an item throws, the fields added before it are still returned.
                BD.listaSucesos.Add("Error al cargar parámetros para impresión. " + ex.Message);
            }
            return listaParametros;
        }

        /// <summary>
        /// Llena las formulas en base a una cadena con sus nombres separados por , y leyendo la tabla formulas_xml del XML de configuración. Devuelve una lista con las formulas adecuadas.
        /// </summary>
        public static List<Formula> llenarValoresFormulasXML(string nombre_formulas)
        {
            List<Formula> listaFormulas = new List<Formula>();

            string[] listaNombres = nombre_formulas.Split(',');

            for (int i = 0; i < listaNombres.Length; i++)
            {
                for (int j = 0; j < BD.formulasDelXML.Count; j++)
                {
                    // Names are matched case-insensitively and trimmed only on the requested side,
                    // so a name with spaces in the XML never matches. Each hit adds an entry, so a
                    // name repeated in the request or in the XML adds the formula more than once.
                    if (BD.formulasDelXML[j].Nombre.ToUpper() == listaNombres[i].ToUpper().Trim())
                    {
                        Formula formula = new Formula();
                        formula.Nombre = BD.formulasDelXML[j].Nombre.ToUpper();
                        // The value is upper-cased as well as the name, so any lower-case text in
                        // the XML formula is printed in capitals.
                        formula.Valor = BD.formulasDelXML[j].Valor.ToUpper();
                        listaFormulas.Add(formula);
                    }
                }

            }
            return listaFormulas;
        }

        public static List<Formula> llenarValoresFormulasBD(string nombre_formulas, string tipoDoc, string idCia)
        {
            List<Formula> listaFormulas = new List<Formula>();
            try
            {
                BD.listaSucesos.Add("Formulas: " + nombre_formulas);

                string[] listaNombres = nombre_formulas.Split(',');

                // Split always returns at least one element, so this branch always runs. An empty
                // input gives a single empty name.
                if (listaNombres.Length > 0)
                {
                    for (int i = 0; i < listaNombres.Length; i++)
                    {
                        string nomForm = listaNombres[i].ToUpper().Trim();
                        string valor = "";

                        valor = BDDocumentos.leerDatoFormulaBD(nomForm, tipoDoc, idCia);
                        // Formulas the database has no value for are left out, so the list can be
                        // shorter than the names requested.
                        if (valor != "")
                        {
                            Formula formula = new Formula();
                            formula.Nombre = nomForm;
                            formula.Valor = valor;
                            listaFormulas.Add(formula);
                        }
                    }
                }
                else
                {
                    BD.listaSucesos.Add("No hay formulas");
                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error llenando valores formulas. " + ex.Message);
            }
            return listaFormulas;
        }

        public static List<Parametro> llenarValoresParametros(List<Parametro> parametrosInterfaz, string parametros, string parametrosGen)
        {
            try
            {
                // The shared BD.listaParametros is replaced on every call. The returned list is
                // that same object, so a later call discards its contents.
                BD.listaParametros = new List<Parametro>();
                string[] listaNombres = parametros.Split(',');
                string[] listaNombresGen = parametrosGen.Split(',');

                // A length mismatch is only logged and processing goes on, relying on the position
                // pairing below for the positions both lists have.
                if (listaNombres.Length != listaNombresGen.Length)
                {
                    BD.listaSucesos.Add("Error: Parametros y Genericos no definidos con igual cantidad de elementos en la BD");
                }

                for (int i = 0; i < parametrosInterfaz.Count; i++)
                {
                    for (int j = 0; j < listaNombresGen.Length; j++)
                    {
                        // The interface parameter is matched by its generic name, and the report
                        // name is taken from the same position j of the other list. A generic
                        // name beyond the names list has no report name and matches nothing.
                        if (j < listaNombres.Length && listaNombresGen[j].ToUpper().Trim() == parametrosInterfaz[i].NombreGen.ToUpper().Trim())
                        {
                            Parametro param = new Parametro("", "", "");
                            param.NombreGen = parametrosInterfaz[i].NombreGen.Trim();
                            param.Nombre = listaNombres[j].Trim();
                            param.Valor = parametrosInterfaz[i].Valor;
                            BD.listaParametros.Add(param);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error llenando valores parametros. " + ex.Message);
            }
            return BD.listaParametros;
        }

        /// <summary>
        /// Carga parámetros de la lista/genericos de la aplicación en el reporte a imprimir.
        /// </summary>
        public static ReportDocument cargarParametros(List<Parametro> listaParam, ReportDocument reporte, ref bool error)
        {
            try
            {
                BD.listaSucesos.Add("Cargando parametros...");
                if (listaParam != null)
                {
                    BD.listaSucesos.Add("cantidad de parametros a cargar: " + listaParam.Count);
                    for (int i = 0; i < listaParam.Count; i++)
                    {
                        try
                        {
                            // Parameters with an empty name or value are logged and skipped, and
                            // the report keeps its previous value for them.
                            if (listaParam[i].Valor != "" && listaParam[i].Nombre != "")
                            {
                                ParameterDiscreteValue values = new ParameterDiscreteValue();
                                values.Value = listaParam[i].Valor;
                                reporte.SetParameterValue(listaParam[i].Nombre, values);
                            }
                            else
                            {
                                BD.listaSucesos.Add("Error, intentando cargar un parametro con nombre o valor vacio. Nombre: " + listaParam[i].Nombre + " Valor: " + listaParam[i].Valor);
                            }
                        }
                        catch (Exception exx)
                        {
                            // The error flag is set only on this per-parameter failure. A failure
                            // outside the loop is logged without setting it.
                            error = true;
                            BD.listaSucesos.Add("Error al cargar parámetros #1. " + exx.Message);
                        }
                    }
                }
                else
                {
                    BD.listaSucesos.Add("Error, la lista de parametros está null.");
                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error al cargar parámetros #2. " + ex.Message);
            }
            return reporte;
        }

        public static ReportDocument cargarParametrosAdd(ReportDocument reporte, string nombre, string valor, ref bool error)
        {
            try
            {
                ParameterDiscreteValue values = new ParameterDiscreteValue();
                values.Value = valor;
                reporte.SetParameterValue(nombre, values);
            }
            catch (Exception exx)
            {
                error = true;
                BD.listaSucesos.Add("Error al cargar parámetro: "+nombre+" con valor: "+valor+". Error:" + exx.Message);
            }
            return reporte;
        }

        /// <summary>
        /// Carga parámetros de la lista/genericos de la aplicación en el subreporte del reporte a imprimir.
        /// </summary>
        public static ReportDocument cargarParametrosSubreporte(List<Parametro> listaParam, ReportDocument reporte, string nombreSubReporte, ref bool error)
        {
            try
            {
                BD.listaSucesos.Add("Cargando parametros subreporte...");
                if (listaParam != null)
                {
                    for (int i = 0; i < listaParam.Count; i++)
                    {
                        try
                        {
                            if (listaParam[i].Valor != "" && listaParam[i].Nombre != "")
                            {
                                ParameterDiscreteValue values = new ParameterDiscreteValue();
                                values.Value = listaParam[i].Valor;
                                try
                                {
                                    // Failures for this subreport parameter are discarded
                                    // silently, with no log entry and no error flag. This method
                                    // never sets the error flag.
                                    reporte.SetParameterValue(listaParam[i].Nombre, values, nombreSubReporte);
                                }
                                catch { }
                            }
                            else
                            {
                                BD.listaSucesos.Add("Error, intentando cargar un parametro con nombre o valor vacio. Nombre: " + listaParam[i].Nombre + " Valor: " + listaParam[i].Valor);
                            }
                        }
                        catch (Exception exx)
                        {
                            BD.listaSucesos.Add("Error al cargar parámetros #1. " + exx.Message);
                        }
                    }
                }
                else
                {
                    BD.listaSucesos.Add("Error, la lista de parametros está null.");
                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error al cargar parámetros #2. " + ex.Message);
            }
            return reporte;
        }

        /// <summary>
        /// Cargar reporte según el formato específico.
        /// </summary>
        public static ReportDocument cargarRutaReporte(ReportDocument reporte, string ruta)
        {
            try
            {
                // If the load fails, the error is logged and the same document is returned without
                // a report loaded, so callers cannot tell from the result that it failed.
                reporte.Load(ruta);
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error cargando reporte en la ruta " + ruta + ". Error: " + ex.Message);
            }
            return reporte;
        }

        /// <summary>
        /// Devuelve la cadena para agregar a el campo SelectQuery del reporte para los parámetros adicionales que se envien.    Ej salida: { CalvidorManifiestoCabecera.CODMANIESTO }='02' and { CalvidorManifiestoCabecera.FlagDM }=1
        /// </summary>
        public static string generarConsultaParametros(string NombreSP, List<Parametro> AdicionalParams)
        {
            string SQL = "";
            try
            {
                foreach (Parametro item in AdicionalParams)
                {
                    // The separator goes only between terms, so one parameter yields a single
                    // comparison with no leading " and ".
                    if (SQL != "") SQL += " and ";
                    // Each parameter becomes an equality test, joined with " and ", e.g. Nombre
                    // "FlagDM", Valor "1" on NombreSP "Cab" gives { Cab.FlagDM}='1'. Single quotes
                    // in the value are doubled and a null value compares against ''. An empty list
                    // returns "".
                    SQL += "{ " + NombreSP + "." + item.Nombre + "}='" + (item.Valor ?? "").Replace("'", "''") + "'";
                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error agregando parámetros adicionales. " + ex.Message);
            }
            return SQL;
        }

        /// <summary>
        /// Carga las formulas de la lista de formulas en el reporte.
        /// </summary>
        public static ReportDocument cargarFormulas(ReportDocument reporte, string NombreSP, List<Formula> formulas)
        {
            for (int i = 0; i < formulas.Count; i++)
            {
                try
                {
                    // The formula is looked up by its upper-cased name and its value is wrapped in
                    // single quotes, so it always becomes a text literal; quotes inside the value
                    // are doubled. A missing name is logged and the formulas after it are still set.
                    reporte.DataDefinition.FormulaFields[formulas[i].Nombre.ToUpper()].Text = "'" + (formulas[i].Valor ?? "").Replace("'", "''") + "'";
                }
                catch (Exception ex)
                {
                    BD.listaSucesos.Add("Error cargando formulas. " + ex.Message);
                }
            }
            return reporte;
        }

        /// <summary>
        /// Conecta el reporte con la BD, en varias tablas del mismo (Conexión legacy)
        /// </summary>
        public static ReportDocument conectarReporte(ReportDocument reporte)
        {
            try
            {
                // The logon is set on the report and then applied to each table as well, so every
                // table uses the shared BD server, database and credentials.
                reporte.SetDatabaseLogon(BD.usuarioBD, BD.passwordBD, BD.servidorBD, BD.nombreBD);
                //Reporte
                TableLogOnInfo tableLogOnInfo = new TableLogOnInfo();
                tableLogOnInfo.ConnectionInfo.ServerName = BD.servidorBD;
                tableLogOnInfo.ConnectionInfo.DatabaseName = BD.nombreBD;
                tableLogOnInfo.ConnectionInfo.UserID = BD.usuarioBD;
                tableLogOnInfo.ConnectionInfo.Password = BD.passwordBD;
                tableLogOnInfo.ConnectionInfo.IntegratedSecurity = false; //No se usa autenticación integrada de Windows. [Trusted Connection=False]
                foreach (CrystalDecisions.CrystalReports.Engine.Table table in reporte.Database.Tables)
                    table.ApplyLogOnInfo(tableLogOnInfo);
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error conectado reporte a BD. " + ex.Message);
            }
            return reporte;
        }

        /// <summary>
        /// Conecta los subreportes del reporte con la BD, en varias tablas de cada uno (Conexión legacy)
        /// </summary>
        public static ReportDocument conectarReporteSub(ReportDocument reporte)
        {
            try
            {
                //para cada objeto del reporte
                foreach (ReportObject reportObject in reporte.ReportDefinition.ReportObjects)
                {
                    //si el objeto es un subreporte                  
                    if (reportObject.Kind == ReportObjectKind.SubreportObject)
                    {
                        //determina el nombre del subreporte
                        string nombreSubReporte = ((SubreportObject)reportObject).SubreportName;
                        // The subreport is looked up by the name taken from its object, so each
                        // embedded subreport gets the same logon as the main report.
                        ReportDocument subReporte = reporte.Subreports[nombreSubReporte];
                        //ahora aplica la informacion de la conexión a todas las tablas del subreporte

                        subReporte.SetDatabaseLogon(BD.usuarioBD, BD.passwordBD, BD.servidorBD, BD.nombreBD);
                        TableLogOnInfo tableLogOnInfo = new TableLogOnInfo();
                        tableLogOnInfo.ConnectionInfo.ServerName = BD.servidorBD;
                        tableLogOnInfo.ConnectionInfo.DatabaseName = BD.nombreBD;
                        tableLogOnInfo.ConnectionInfo.UserID = BD.usuarioBD;
                        tableLogOnInfo.ConnectionInfo.Password = BD.passwordBD;
                        tableLogOnInfo.ConnectionInfo.IntegratedSecurity = false; //No se usa autenticación integrada de Windows. [Trusted Connection=False]

                        foreach (CrystalDecisions.CrystalReports.Engine.Table table in subReporte.Database.Tables)
                            table.ApplyLogOnInfo(tableLogOnInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error conectado Subreporte a BD. " + ex.Message);
            }
            return reporte;
        }

        /// <summary>
        /// Genera el reporte con todas sus configuraciones.
        /// </summary>
        public static int generarReporte()
        {
            // This always returns 0.
            return 0;
        }
    }
}
