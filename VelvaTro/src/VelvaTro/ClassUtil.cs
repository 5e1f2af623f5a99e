/*
 * Static helpers: checking email lists and integers, reading the program's file version, and
 * formatting dates as text. They catch their own errors and return a default value: false, 0, "0",
 * "" or the input unchanged. Some failures are also logged to BD.listaSucesos.
 */
using System;

namespace VelvaTro
{
    //clase para funciones
    public class ClassUtil
    {
        public static bool validar_email(string direccionesEmail)
        {
            //Esta función devuelve verdadero o falso dependiendo de si la dirección de correo es correcta en su sintaxis
            bool esCorrecta = false;
            try
            {
                string Email = "";
                string[] direcciones = null;
                // Addresses are separated by commas. An empty input gives one empty address, which
                // fails the pattern, so the result is false.
                direcciones = direccionesEmail.Split(',');
                for (int i = 0; i < direcciones.Length; i++)
                {
                    Email = direcciones[i].Trim();
                    string Expresion = null;
                    Expresion = "\\w+([-+.']\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*";
                    // Every address of the list must be valid: one that is not ends the check.
                    esCorrecta = false;
                    if (System.Text.RegularExpressions.Regex.IsMatch(Email, Expresion))
                    {
                        if (System.Text.RegularExpressions.Regex.Replace(Email, Expresion, String.Empty).Length == 0)
                        {
                            esCorrecta = true;
                        }

                    }
                    if (!esCorrecta)
                        break;
                }
            }
            catch (Exception me)
            {
                BD.listaSucesos.Add ("Dirrección de correo inválida: " + direccionesEmail + ". Error: " + me.Message);
                esCorrecta = false;
            }
            
            return esCorrecta;
        }


        public static bool validar_entero(string valor)
        {
            bool esEntero = false;
            try
            {
                // Anything Convert.ToInt64 accepts in the current culture and within the long
                // range counts as an integer; a bad format or an overflow ends in the empty catch.
                Convert.ToInt64(valor);
                esEntero = true;
            }
            catch
            {
                
            }
            return esEntero;
        }

        public static string versionPrograma()
        {
            try
            {
                string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
                return System.Diagnostics.FileVersionInfo.GetVersionInfo(path).FileVersion;
            }
            catch
            {
                return "";
            }
        }

        public static int versionPrograma_Control()
        {
            try
            {
                string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
                // Returns only the minor part of the file version, or 0 if it cannot be read.
                return System.Diagnostics.FileVersionInfo.GetVersionInfo(path).FileMinorPart;
            }
            catch
            {
                return 0;
            }
        }

        public static string devolverFechaEntero(DateTime fecha)
        {
            try
            {
                int anio = fecha.Year;
                int mesInt = fecha.Month;
                string mes = mesInt.ToString();
                // Month and day are padded to two digits: month 3 and day 5 become "03" and "05",
                // giving the year followed by "0305".
                if (mes.Length == 1) mes = "0" + mes;
                int diaInt = fecha.Day;
                string dia = diaInt.ToString();
                if (dia.Length == 1) dia = "0" + dia;
                string fechaInt = anio.ToString() + mes + dia;

                return fechaInt;
            }
            catch
            {
                return "0";
            }
        }

        public static string formatearFecha(string fecha)
        {
            string fechaFormato = "";
            try
            {
                if(!string.IsNullOrEmpty(fecha))
                {
                    DateTime X = Convert.ToDateTime(fecha);

                    int dd = X.Day;
                    string dia = dd.ToString();
                    if (dia.Length == 1) dia = "0" + dia;

                    int mm = X.Month;
                    string mes = mm.ToString();
                    if (mes.Length == 1) mes = "0" + mes;

                    string anio = X.Year.ToString();

                    // The default is day/month/year. Only the two exact BD.formatoFecha values
                    // checked below change the order.
                    fechaFormato = dia + "/" + mes + "/" + anio;
                    if(BD.formatoFecha == "mm/dd/yyyy")
                        fechaFormato = mes + "/" + dia + "/" + anio;
                    if(BD.formatoFecha == "yyyy-mm-dd")
                        fechaFormato = anio + "-" + mes + "-" + dia;
                }
                
            }
            catch (Exception me)
            {
                // Text that cannot be parsed is returned as it was given. Null or empty input
                // returns "".
                fechaFormato = fecha;
                BD.listaSucesos.Add("Error convirtiendo la fecha " + fecha + ". Error: " + me.Message);
            }

            return fechaFormato;
        }

        public static long devolver_entero(string valorString, decimal valorDecimal)
        {
            //Devuelve un valor entero a partir de una cadena string o decimal
            bool hayError = false;
            decimal valorAux = 0;
            long valorRetorno = 0;

            try
            {
                // An empty string means the decimal argument supplies the value; otherwise the
                // string is parsed in the current culture and valorDecimal is ignored.
                if (valorString != "")
                {
                    valorAux = Convert.ToDecimal(valorString);
                }

                if (valorString == "")
                {
                    valorAux = valorDecimal;
                    valorString = valorAux.ToString();
                }

                // Math.Round without a mode rounds halves to even, so 2.5 gives 2.
                valorRetorno = Convert.ToInt64(Math.Round(valorAux, 0));


                // From here on, hayError means the digit walk below is skipped. It becomes false
                // again only when the input without separators has as many characters as the
                // rounded result; for "123", "123" matches "123".
                hayError = true;

                string valorStrReplace = valorString.Replace(".", "");
                valorStrReplace = valorStrReplace.Replace(",", "");
                string numLong = valorRetorno.ToString();
                // "12.6" parsed as 12.6 rounds to 13, and "126" is longer than "13", so 13 is
                // kept. If the culture reads "." as a group separator and parses 126, the lengths
                // match and the digit walk runs instead.
                if (valorStrReplace.Length == numLong.Length)
                {
                    hayError = false;
                }
            }
            catch (Exception me)
            {
                BD.listaSucesos.Add("Error convirtiendo valor a entero. Valor: " + valorString + ". Error: " + me.Message);
            }

            try
            {
                // This also runs when the parsing above threw before hayError was set. In that
                // case a non-numeric string fails again below and the method returns 0.
                if (hayError == false)
                {
                    string valorAString = valorString;
                    int ii = 0;
                    int numCarac = valorAString.Length;
                    bool existePto = false;
                    string valorNuevo = "";
                    ii = 0;
                    // Digits are copied until the first "." or ",". Only the digit right after the
                    // separator decides the rounding: "12.6" gives 13 and "12.4" gives 12.
                    while (ii < numCarac)
                    {
                        string valIndice = valorString.Substring(ii, 1);
                        if (existePto == false)
                        {

                            if (valIndice == "," || valIndice == ".")
                            {
                                existePto = true;

                                //verificar redondeo desde la segunda posición     
                                try
                                {
                                    if (ii + 1 < numCarac)
                                    {
                                        string valIndiceAux = valorString.Substring(ii + 1, 1);
                                        int valIndiceProx = Convert.ToInt32(valIndiceAux);
                                        // A separator at the start leaves valorNuevo empty, so
                                        // this conversion throws and the empty catch skips the
                                        // rounding.
                                        int valorNuevoInt = Convert.ToInt32(valorNuevo);
                                        if (valIndiceProx >= 5) valorNuevoInt++;
                                        valorNuevo = valorNuevoInt.ToString();
                                    }
                                }
                                catch { }

                            }

                            if (existePto == false)
                            {
                                valorNuevo = valorNuevo + valIndice;
                            }
                        }

                        ii++;
                    }
                    // If this conversion fails, the empty catch keeps the earlier rounded value.
                    valorRetorno = Convert.ToInt64(valorNuevo);
                }
            }
            catch { }

            return valorRetorno;
        }
    }
}
