namespace VelvaTro
{
	/// <summary>
	/// Descripción breve de Formula.
	/// </summary>

	public class Formula
	{
		/// <summary>
		/// Plain name and value pair, filled by assigning the fields after construction.
		/// </summary>
		public string   Nombre;				      //--> Nombre del servicio
		public string   Valor;					      //--> Valor asociado en BD al nombre

		/// <summary>
		/// An empty constructor leaves both fields null until they are assigned.
		/// </summary>
		public Formula()
    {
    }
	}
}
