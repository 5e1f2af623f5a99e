/// <summary>
/// Namespace del agente y métodos de envío y manejo de correo
/// con contraseña del usuario de dominio.
/// </summary>
namespace VelvaTro
{
	/// <summary>
	/// Clase de paso de parámetros del agente CalvidorEmail con clave
	/// </summary>
	internal class ClassParam
	{
    /// <summary>
    /// Holds no state, so it only exists as an empty parameter carrier.
    /// </summary>
    public ClassParam()
    {
    }
	}
}
