namespace VelvaTro
{
	/// <summary>
	/// Descripción breve de Parametro.
	/// </summary>

	public class Parametro
	{
		public string   Nombre;				  //--> Nombre del Parámetro
		public string   Valor;					//--> Valor asociado en BD al nombre
		public string   NombreGen;			//--> CalvidorEmail
	
		/// <summary>
		/// Stores the three values as given, with no checks, so null or empty strings pass through
		/// unchanged.
		/// </summary>
		public Parametro(string aNombre, string aValor, string aNombreGen)
    {
			Nombre			 = aNombre;	
			Valor			   = aValor;
			NombreGen		 = aNombreGen;
		}
	}
}
