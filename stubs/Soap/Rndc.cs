// Stand-in for the RNDC web service of Colombia's Ministry of Transport (IBPMServices, AtenderMensajeBPM,
// rpc/encoded). Used for development and tests only.
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace SoapStandIn;

public sealed class Rndc : Servicio
{
    static readonly XNamespace Ns = "urn:BPMServicesIntf-IBPMServices";
    const string Empresa = "NUMNITEMPRESATRANSPORTE"; // required by every process

    // procesoid -> (name, required variables besides NUMNITEMPRESATRANSPORTE, key variables, whether a changed
    // re-send of the same key is an update). The key is the first required variable, except for 11
    // (NUMIDTERCERO + CODSEDETERCERO, the latter optional).
    static readonly Dictionary<int, (string Nombre, string[] Requeridas, string[] Clave, bool Actualizable)> Procesos = new()
    {
        [11] = ("tercero", new[] { "CODTIPOIDTERCERO", "NUMIDTERCERO", "NOMIDTERCERO" }, new[] { "NUMIDTERCERO", "CODSEDETERCERO" }, true),
        [12] = ("vehículo", new[] { "NUMPLACA" }, new[] { "NUMPLACA" }, true),
        [1] = ("información de carga", new[] { "CONSECUTIVOINFORMACIONCARGA" }, new[] { "CONSECUTIVOINFORMACIONCARGA" }, false),
        [2] = ("información de viaje", new[] { "CONSECUTIVOINFORMACIONVIAJE", "NUMPLACA" }, new[] { "CONSECUTIVOINFORMACIONVIAJE" }, false),
        [3] = ("remesa", new[] { "CONSECUTIVOREMESA" }, new[] { "CONSECUTIVOREMESA" }, false),
        [4] = ("manifiesto", new[] { "NUMMANIFIESTOCARGA", "NUMPLACA" }, new[] { "NUMMANIFIESTOCARGA" }, false),
        [5] = ("cumplido de remesa", new[] { "CONSECUTIVOREMESA" }, new[] { "CONSECUTIVOREMESA" }, false),
        [6] = ("cumplido de manifiesto", new[] { "NUMMANIFIESTOCARGA" }, new[] { "NUMMANIFIESTOCARGA" }, false),
        [7] = ("anulación de información de carga", new[] { "CONSECUTIVOINFORMACIONCARGA", "MOTIVOANULACIONINFOCARGA" }, new[] { "CONSECUTIVOINFORMACIONCARGA" }, false),
        [8] = ("anulación de información de viaje", new[] { "CONSECUTIVOINFORMACIONVIAJE", "MOTIVOANULACIONINFOVIAJE" }, new[] { "CONSECUTIVOINFORMACIONVIAJE" }, false),
        [9] = ("anulación de remesa", new[] { "CONSECUTIVOREMESA", "MOTIVOANULACIONREMESA" }, new[] { "CONSECUTIVOREMESA" }, false),
        [32] = ("anulación de manifiesto", new[] { "NUMMANIFIESTOCARGA", "MOTIVOANULACIONMANIFIESTO" }, new[] { "NUMMANIFIESTOCARGA" }, false),
    };

    readonly Registro registro;
    readonly Func<string, string, bool> cuentaValida;

    public Rndc(Registro registro, Func<string, string, bool> cuentaValida)
    {
        this.registro = registro;
        this.cuentaValida = cuentaValida;
    }

    public override string Atender(XElement op, string soapAction)
    {
        Soap.Exigir(op, Ns, "AtenderMensajeBPM", soapAction, "urn:BPMServicesIntf-IBPMServices#AtenderMensajeBPM");
        string solicitud = Soap.Texto(op, "Request") ?? throw new SoapFault("Client", "Falta la parte Request");
        return Soap.Rpc(Ns, "AtenderMensajeBPM", "return", Procesar(solicitud));
    }

    static string Respuesta(string elemento, object valor) =>
        "<?xml version=\"1.0\" encoding=\"ISO-8859-1\" ?>" + new XElement("root", new XElement(elemento, valor)).ToString(SaveOptions.DisableFormatting);

    static string Error(string texto) => Respuesta("ErrorMSG", texto);

    string Procesar(string solicitud)
    {
        XElement raiz;
        try { raiz = XElement.Parse(solicitud); }
        catch (Exception ex) { return Error("Error: la solicitud no es un XML válido: " + ex.Message); }
        var acceso = raiz.Element("acceso");
        string usuario = (string)acceso?.Element("username");
        if (!cuentaValida(usuario, (string)acceso?.Element("password")))
            return Error("Error: usuario o contraseña no válidos");
        string tipo = ((string)raiz.Element("solicitud")?.Element("tipo") ?? "").Trim();
        if (tipo != "1") return Error($"Error: tipo de solicitud '{tipo}' no soportado (solo 1, registrar)");
        string textoProceso = ((string)raiz.Element("solicitud")?.Element("procesoid") ?? "").Trim();
        if (!int.TryParse(textoProceso, out int procesoid) || !Procesos.TryGetValue(procesoid, out var proceso))
            return Error($"Error: procesoid '{textoProceso}' desconocido");

        var variables = new JsonObject();
        foreach (var e in raiz.Element("variables")?.Elements() ?? Enumerable.Empty<XElement>())
            variables[e.Name.LocalName.ToUpperInvariant()] = e.Value.Trim();
        foreach (var nombre in proceso.Requeridas.Prepend(Empresa))
            if (((string)variables[nombre] ?? "") == "")
                return Error($"Error: falta la variable {nombre} para {proceso.Nombre} (procesoid {procesoid})");

        string clave = string.Join("|", proceso.Clave.Select(n => (string)variables[n] ?? "").Where(v => v != ""));
        var previo = registro.Filas.LastOrDefault(f => (int)f["procesoid"] == procesoid && (string)f["clave"] == clave);
        if (previo != null && (!proceso.Actualizable || JsonNode.DeepEquals(previo["variables"], variables)))
            return Error($"Error: ya existe {proceso.Nombre} con {string.Join("+", proceso.Clave)} = {clave} (ingresoid {previo["ingresoid"]})");

        long ingresoid = registro.Filas.Select(f => (long)f["ingresoid"]).DefaultIfEmpty(0).Max() + 1;
        var fila = Registro.Nueva();
        fila["ingresoid"] = ingresoid;
        fila["procesoid"] = procesoid;
        fila["proceso"] = proceso.Nombre;
        fila["clave"] = clave;
        fila["actualizacion"] = previo != null;
        fila["username"] = usuario;
        fila["ambiente"] = (string)acceso.Element("ambiente");
        fila["variables"] = variables;
        registro.Agregar(fila);
        return Respuesta("ingresoid", ingresoid);
    }
}
