using System;  
using System.Data;  
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using VelvaTro;

namespace Vendedores
{  
    /// <summary>
    /// Static helpers that prepare a Crystal Reports document. They read names and values from
    /// Doc.xml, match them to names kept in the database, then load, fill and connect the report.
    /// All state is in static fields, so every caller shares it.
    /// </summary>
    public class AdministrarReportes  
    {
        public static List<Formula> formulasDelXML;
        public static List<Parametro> listaParametros;

		public static DataTable
            listaDoc = new DataTable(),
            listaClientes = new DataTable(),
            listaCia = new DataTable();

		public static string rutaReportes = "";

		public AdministrarReportes()  {  }


        /// <summary>
        /// Lee el archivo Doc.xml y guarda las formulas en una lista formulaDelXML. 
        /// </summary>
        public static void leerConfigXML()
        {
            XmlDocument doc = new XmlDocument();
            // Created before the try, so after a failed read the list is empty or partial but
            // never null.
            formulasDelXML = new List<Formula>();

            try
            {
                // Expects root/config/ruta for the reports folder and one child of root/formulas
                // per formula. A missing node throws, and the error is only logged.
                doc.Load(Application.StartupPath + "\\Documentos\\"+ "Doc.xml");
                XmlNode node = doc.SelectNodes("root/config").Item(0);

                rutaReportes = node.SelectSingleNode("ruta").InnerText;
                

                node = doc.SelectNodes("root/formulas").Item(0);

                // Each element name becomes a formula name. SelectSingleNode returns the first
                // child with that name, so repeated element names all take the first one's value.
                foreach (XmlNode n in node)
                {
                    Formula formula = new Formula();
                    formula.Nombre = n.Name;
                    formula.Valor = node.SelectSingleNode(n.Name).InnerText;

                    formulasDelXML.Add(formula);
                }



            }
            catch (Exception ex)
            {

               BD.listaSucesos.Add("Error leyendo Doc.XML: " + ex.Message);
            }

        }

        /// <summary>
        /// Llena una lista de formulas definidas en la base de datos que tienen el mismo nombre en Doc.XML
        /// </summary>
        /// <param name="nombre_formulas"></param>
        /// <returns></returns>

        public static List<Formula> llenarValoresFormulas(string nombre_formulas)
        {
            // Requires leerConfigXML to have run first, since formulasDelXML is null before that.
            // Matching ignores case and trims the requested names but not the XML names. The
            // output follows the requested order and drops names absent from Doc.xml. Both name
            // and value come back upper-cased: "fecha, Total" with FECHA and TOTAL in the XML
            // yields FECHA then TOTAL.
            List<Formula> listaFormulas = new List<Formula>();

            string[] formulasInterfaz = nombre_formulas.Split(',');

            for (int i =0; i< formulasInterfaz.Length; i++)
            {
                for (int j= 0; j < formulasDelXML.Count; j++ )
                {
                    if (formulasDelXML[j].Nombre.ToUpper() == formulasInterfaz[i].ToUpper().Trim())
                    {
                        Formula formula = new Formula();
                        formula.Nombre = formulasDelXML[j].Nombre.ToUpper();
                        formula.Valor = formulasDelXML[j].Valor.ToUpper();

                        listaFormulas.Add(formula);
                    }
                }
            }


            return listaFormulas;

           
        }


        /// <summary>
        /// Llena una lista de parametros pasados por la interfaz que cuenten con la misma cantidad que los parametros genericos de la BD.
        /// </summary>
        /// <param name="parametrosInterfaz"></param>
        /// <param name="parametros"></param>
        /// <param name="parametrosGen"></param>
        /// <returns></returns>
        public static List<Parametro> llenarValoresParametros(List<Parametro> parametrosInterfaz, string parametros, string parametrosGen)
        {
            // Replaces the shared listaParametros on every call.
            listaParametros = new List<Parametro>();

            // The two lists pair by position: the j-th generic name maps to the j-th report
            // parameter name. A count mismatch is only logged, and processing continues with the
            // positions both lists have.
            string[] parametrosNombres = parametros.Split(',');
            string[] parametrosGenericos = parametrosGen.Split(',');

            if (parametrosNombres.Length != parametrosGenericos.Length)
            {
                BD.listaSucesos.Add("Error: Parametros y Genericos no definidos con igual cantidad de elementos en la BD");
            }

            // Interface parameters whose NombreGen matches no generic name are dropped. Matched
            // values are kept as given.
            for (int i = 0; i < parametrosInterfaz.Count; i++)
            {
                for (int j = 0; j < parametrosGenericos.Length; j++)
                {
                    if (j < parametrosNombres.Length && parametrosGenericos[j].ToUpper() == parametrosInterfaz[i].NombreGen.ToUpper().Trim())
                    {
                        Parametro parametro = new Parametro("", "", "");
                        parametro.NombreGen = parametrosInterfaz[i].NombreGen;
                        parametro.Nombre = parametrosNombres[j];
                        parametro.Valor = parametrosInterfaz[i].Valor;
                        listaParametros.Add(parametro);
                    }
                }
            }

            return listaParametros;


        }

        /// <summary>
        /// Pasa los parametros a los Parametros de Reporte en la aplicacion CrystalReport (Archivo RPT)
        /// </summary>
        /// <param name="listaParam"></param>
        /// <param name="reporte"></param>
        /// <returns></returns>
        public static ReportDocument cargarParametros(List<Parametro> listaParam, ReportDocument reporte)
        {
            // Each parameter is set in its own try, so an unknown name is logged and the rest are
            // still applied.
            for (int i = 0; i < listaParam.Count; i++)
            {
                try
                {
                    CrystalDecisions.Shared.ParameterDiscreteValue discreteValue = new CrystalDecisions.Shared.ParameterDiscreteValue();
                    
                    discreteValue.Value = listaParam[i].Valor;
                    reporte.SetParameterValue(listaParam[i].Nombre, discreteValue);
                }
                catch (Exception ex)
                {
                    
                    BD.listaSucesos.Add("Error al cargar parámetros. " + ex.Message);
                }

            }

            return reporte;

        }

        /// <summary>
        /// Cargar el reporte en una ruta específica
        /// </summary>
        /// <param name="reporte"></param>
        /// <param name="ruta"></param>
        /// <returns></returns>
        public static ReportDocument cargarRutaReporte(ReportDocument reporte, string ruta)
        {
            try
            {
                reporte.Load(ruta);
            }
            catch (Exception ex)
            {
               
                BD.listaSucesos.Add("Error cargando reporte en la ruta especificada. " + ex.Message);
            }

            return reporte;
        }


        /// <summary>
        /// Arma la formula de seleccion de registros con los parametros adicionales
        /// </summary>
        /// <param name="NombreSP"></param>
        /// <param name="AdicionalParams"></param>
        /// <returns></returns>

        public static string generarConsultaParametros(string NombreSP, List<Parametro> AdicionalParams)
        {
            // Joins one equality per parameter with "and". NombreSP "sp" with (a,1) and (b,2)
            // gives "{ sp.a}='1' and { sp.b}='2'". Single quotes in the value are doubled. An
            // empty list gives "", which sets no record filter.
            string consulta = "";
            foreach (Parametro subparam in AdicionalParams)
            {
                if (consulta != "") consulta += " and ";
                consulta += "{ " + NombreSP + "." + subparam.Nombre + "}='" +
                    (subparam.Valor ?? "").Replace("'", "''") + "'";
            }

            return consulta;  
        }

        /// <summary>
        /// Recibe los parametros y formulas del Frm Principal e internamente con ayuda de RPT los establece en el SP (Store Procedure).
        /// </summary>
        /// <param name="reporte"></param>
        /// <param name="NombreSP"></param>
        /// <param name="formulas"></param>
        /// <param name="AdicionalParams"></param>
        /// <returns></returns>

        public static ReportDocument cargarFormulas(ReportDocument reporte, string NombreSP, List<Formula> formulas, List<Parametro> AdicionalParams)
        {

            try
	        {

                // The selection formula is set before the formula fields, so if it throws, no
                // formula field is set.
                reporte.DataDefinition.RecordSelectionFormula = generarConsultaParametros(NombreSP, AdicionalParams);

		        for (int i = 0; i < formulas.Count; i++)
		        {
                    // Formula fields are looked up by upper-cased name. The value is wrapped in
                    // single quotes so the report reads it as a string literal.
                    reporte.DataDefinition.FormulaFields[formulas[i].Nombre.ToUpper()].Text = "'" + formulas[i].Valor + "'";
		        }
	        }
	        catch (Exception ex)
	        {
		        BD.listaSucesos.Add("Error cargando formulas. "+ ex.Message);
	        }

            return reporte;
        }

        /// <summary>
        /// Conecta el reporte a la base de datos.
        /// </summary>
        /// <param name="reporte"></param>
        /// <returns></returns>

        public static ReportDocument conectarReporte(ReportDocument reporte)
        {
            try
            {

                // Logon is applied to the report and then to each table, with SQL Server
                // authentication and the credentials held in BD.
                reporte.SetDatabaseLogon(BD.usuarioBD, BD.passwordBD, BD.servidorBD, BD.nombreBD);
                CrystalDecisions.Shared.TableLogOnInfo tbLogInfo = new CrystalDecisions.Shared.TableLogOnInfo();


                //Connection information
                tbLogInfo.ConnectionInfo.ServerName = BD.servidorBD;
                tbLogInfo.ConnectionInfo.DatabaseName = BD.nombreBD;
                tbLogInfo.ConnectionInfo.UserID = BD.usuarioBD;
                tbLogInfo.ConnectionInfo.Password = BD.passwordBD;
                tbLogInfo.ConnectionInfo.IntegratedSecurity = false;

                foreach (CrystalDecisions.CrystalReports.Engine.Table table in reporte.Database.Tables)
                {
                    table.ApplyLogOnInfo(tbLogInfo);
                }
                reporte.Database.Tables[0].ApplyLogOnInfo(tbLogInfo);

            }
            catch (Exception ex)
            {

                BD.listaSucesos.Add("Error conectado reporte a BD. " + ex.Message);
            }

            return reporte;
        }


        /// <summary>
        /// No funciona aun.
        /// </summary>
        /// <returns></returns>

        public static int generarReporte()
        {
            return 0;

        }

    }  

}  
