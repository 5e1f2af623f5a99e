// Stand-in for the SICOM purchase-order web service (wsService: aceptarOP, aceptarOP_1,
// aceptarOPXCodigoAutorizacion, despacharOP, rechazarOP, anularOP). Used for development and tests only.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace SoapStandIn;

public sealed class Sicom : Servicio
{
    static readonly XNamespace Ns = "http://ws.ws.com";

    // operation -> (states the order may be in beforehand (null = never seen), state/answer word on success,
    // whether listProductos is required and checked)
    static readonly Dictionary<string, (string[] Desde, string Estado, bool Productos)> Operaciones = new()
    {
        ["aceptarOP"] = (new string[] { null }, "Aceptado", true),
        ["aceptarOP_1"] = (new string[] { null }, "Aceptado", false),
        ["aceptarOPXCodigoAutorizacion"] = (new string[] { null }, "Aceptado", false),
        ["despacharOP"] = (new[] { "Aceptado" }, "Despachado", true),
        ["rechazarOP"] = (new[] { null, "Aceptado" }, "Rechazado", false),
        ["anularOP"] = (new[] { "Aceptado" }, "Anulado", false),
    };

    readonly Registro registro;
    readonly Func<string, string, bool> cuentaValida;

    public Sicom(Registro registro, Func<string, string, bool> cuentaValida)
    {
        this.registro = registro;
        this.cuentaValida = cuentaValida;
    }

    public override string Atender(XElement op, string soapAction)
    {
        string nombre = op.Name.LocalName;
        if (op.Name.Namespace != Ns || !Operaciones.TryGetValue(nombre, out var regla))
            throw new SoapFault("Client", $"Operación desconocida: {{{op.Name.NamespaceName}}}{nombre}");
        return Soap.Literal(Ns, nombre, nombre + "Return", Operar(op, nombre, regla));
    }

    string Operar(XElement op, string nombre, (string[] Desde, string Estado, bool Productos) regla)
    {
        if (!cuentaValida(Soap.Texto(op, "loginUser"), Soap.Texto(op, "passwordWS")))
            return "Error: usuario o contraseña no válidos";
        string codigo = (Soap.Texto(op, "codigoAutorizacionOP") ?? "").Trim();
        if (codigo == "") return "Error: falta codigoAutorizacionOP";

        var ultima = registro.Filas.LastOrDefault(f => (string)f["codigoAutorizacionOP"] == codigo);
        string estado = (string)ultima?["estado"];
        if (!regla.Desde.Contains(estado))
        {
            string verbo = regla.Estado.ToLowerInvariant()[..^2] + "r"; // Aceptado -> aceptar
            string motivo = estado == null ? "no ha sido aceptada" : "ya fue " + estado.ToLowerInvariant()[..^1] + "a";
            return $"Error: no se puede {verbo} la orden {codigo}: {motivo}";
        }

        var fila = Registro.Nueva();
        fila["operacion"] = nombre;
        fila["codigoAutorizacionOP"] = codigo;
        fila["estado"] = regla.Estado;
        foreach (var e in op.Elements().Where(e => e.Name.LocalName is not ("listProductos" or "passwordWS" or "codigoAutorizacionOP")))
            fila[e.Name.LocalName] = Soap.Texto(op, e.Name.LocalName);
        if (regla.Productos)
        {
            var productos = new JsonArray();
            foreach (var p in op.Elements().Where(e => e.Name.LocalName == "listProductos"))
            {
                string cod = (Soap.Texto(p, "strCodigo") ?? "").Trim();
                bool ok = double.TryParse(Soap.Texto(p, "dblVolumen"), NumberStyles.Float, CultureInfo.InvariantCulture, out double vol);
                if (cod == "" || !ok || vol <= 0)
                    return $"Error: producto no válido (strCodigo '{cod}', dblVolumen '{Soap.Texto(p, "dblVolumen")}'): se requiere código y volumen mayor que 0";
                var prod = new JsonObject { ["strCodigo"] = cod, ["dblVolumen"] = vol };
                if (double.TryParse(Soap.Texto(p, "dblAPI"), NumberStyles.Float, CultureInfo.InvariantCulture, out double api))
                    prod["dblAPI"] = api;
                productos.Add(prod);
            }
            if (productos.Count == 0) return "Error: listProductos vacía: se requiere al menos un producto";
            fila["listProductos"] = productos;
        }
        registro.Agregar(fila);
        return regla.Estado;
    }
}
