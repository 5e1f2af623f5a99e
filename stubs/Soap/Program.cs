// Stand-in for the Previsora, SICOM, RNDC and Satrack SOAP services (HTTP host, SOAP 1.1 helpers,
// accounts and the JSON-lines record files). Used for development and tests only.
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace SoapStandIn;

public static class Program
{
    static readonly object Candado = new object();
    static Dictionary<string, Servicio> servicios;

    public static int Main(string[] args)
    {
        if (args.Length < 2 || !int.TryParse(args[0], out int puerto))
        {
            Console.Error.WriteLine("uso: dotnet run --project stubs/Soap -- <puerto> <carpetaDatos>");
            return 2;
        }
        string datos = Path.GetFullPath(args[1]);
        Directory.CreateDirectory(datos);
        var cuentas = new Cuentas(Path.Combine(AppContext.BaseDirectory, "cuentas.json"));
        servicios = new Dictionary<string, Servicio>(StringComparer.OrdinalIgnoreCase)
        {
            ["/previsora/Service.asmx"] = new Previsora(new Registro(datos, "previsora.jsonl"), cuentas.De("previsora")),
            ["/sicom/services/ws"] = new Sicom(new Registro(datos, "sicom.jsonl"), cuentas.De("sicom")),
            ["/rndc/soap/IBPMServices"] = new Rndc(new Registro(datos, "rndc.jsonl"), cuentas.De("rndc")),
            ["/satrack/WSControlTrafico.asmx"] = new Satrack(new Registro(datos, "satrack.jsonl")),
        };
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{puerto}/");
        listener.Start();
        Console.WriteLine($"listening on 127.0.0.1:{puerto}");
        while (true)
        {
            var ctx = listener.GetContext();
            ThreadPool.QueueUserWorkItem(_ => Atender(ctx));
        }
    }

    static void Atender(HttpListenerContext ctx)
    {
        int estado = 200;
        string cuerpo, tipo = "text/xml; charset=utf-8";
        try
        {
            // The ASP.NET asmx services, such as Previsora and Satrack, also answer GET with their
            // WSDL and help pages. Here any method but POST gets 405, and no WSDL is served.
            if (!servicios.TryGetValue(ctx.Request.Url.AbsolutePath, out var servicio))
            {
                (estado, tipo, cuerpo) = (404, "text/plain; charset=utf-8", "No existe el servicio " + ctx.Request.Url.AbsolutePath);
            }
            else if (ctx.Request.HttpMethod != "POST")
            {
                (estado, tipo, cuerpo) = (405, "text/plain; charset=utf-8", "Solo se acepta POST (SOAP 1.1)");
            }
            else
            {
                XElement op;
                try { op = Soap.Operacion(XDocument.Load(ctx.Request.InputStream)); }
                catch (SoapFault) { throw; }
                catch (Exception ex) { throw new SoapFault("Client", "La solicitud no es XML válido: " + ex.Message); }
                string accion = (ctx.Request.Headers["SOAPAction"] ?? "").Trim().Trim('"');
                lock (Candado) cuerpo = servicio.Atender(op, accion);
            }
        }
        catch (SoapFault f) { (estado, cuerpo) = (500, Soap.Fault(f.Codigo, f.Message)); }
        catch (Exception ex) { (estado, cuerpo) = (500, Soap.Fault("Server", ex.Message)); }
        try
        {
            byte[] bytes = new UTF8Encoding(false).GetBytes(cuerpo);
            ctx.Response.StatusCode = estado;
            ctx.Response.ContentType = tipo;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
        catch (Exception ex) { Console.Error.WriteLine("error respondiendo: " + ex.Message); }
    }
}

/// <summary>One service behind one path: gets the operation element, returns the whole SOAP envelope.</summary>
public abstract class Servicio
{
    public abstract string Atender(XElement op, string soapAction);
}

public sealed class SoapFault : Exception
{
    public string Codigo { get; }
    public SoapFault(string codigo, string mensaje) : base(mensaje) { Codigo = codigo; }
}

public static class Soap
{
    public static readonly XNamespace Env = "http://schemas.xmlsoap.org/soap/envelope/";
    public static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";
    public static readonly XNamespace Xsd = "http://www.w3.org/2001/XMLSchema";
    const string Codificacion = "http://schemas.xmlsoap.org/soap/encoding/";

    /// <summary>The first element of soap:Body (SOAP 1.1 only).</summary>
    public static XElement Operacion(XDocument doc)
    {
        // ASP.NET asmx services also accept SOAP 1.2 envelopes. This stub accepts only SOAP 1.1
        // and answers a 1.2 envelope with a VersionMismatch fault.
        if (doc.Root == null || doc.Root.Name != Env + "Envelope")
            throw new SoapFault("VersionMismatch", "Se esperaba un soap:Envelope de SOAP 1.1");
        var body = doc.Root.Element(Env + "Body") ?? throw new SoapFault("Client", "Falta soap:Body");
        return body.Elements().FirstOrDefault() ?? throw new SoapFault("Client", "soap:Body vacío");
    }

    /// <summary>Checks the operation's element name and, when the client sent one, its SOAPAction.</summary>
    public static void Exigir(XElement op, XNamespace ns, string nombre, string accion, string accionEsperada)
    {
        if (op.Name != ns + nombre)
            throw new SoapFault("Client", $"Operación desconocida: {{{op.Name.NamespaceName}}}{op.Name.LocalName}");
        if (accion != "" && accion != accionEsperada)
            throw new SoapFault("Client", $"SOAPAction '{accion}' no corresponde a {nombre}");
    }

    /// <summary>Text of a child parameter by local name; null when absent or xsi:nil.</summary>
    public static string Texto(XElement padre, string nombre)
    {
        var e = padre.Elements().FirstOrDefault(x => x.Name.LocalName == nombre);
        if (e == null || (string)e.Attribute(Xsi + "nil") == "true") return null;
        return e.Value;
    }

    public static string Sobre(XElement contenido, bool codificado = false)
    {
        var body = new XElement(Env + "Body", contenido);
        if (codificado) body.Add(new XAttribute(Env + "encodingStyle", Codificacion));
        var sobre = new XElement(Env + "Envelope",
            new XAttribute(XNamespace.Xmlns + "soap", Env.NamespaceName),
            new XAttribute(XNamespace.Xmlns + "xsi", Xsi.NamespaceName),
            new XAttribute(XNamespace.Xmlns + "xsd", Xsd.NamespaceName), body);
        return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + sobre.ToString(SaveOptions.DisableFormatting);
    }

    /// <summary>document/literal wrapped answer: &lt;opResponse xmlns=ns&gt;&lt;result&gt;valor&lt;/result&gt;.</summary>
    public static string Literal(XNamespace ns, string op, string resultado, string valor) =>
        Sobre(new XElement(ns + (op + "Response"), new XElement(ns + resultado, valor)));

    /// <summary>rpc/encoded answer: &lt;tns:opResponse&gt;&lt;return xsi:type="xsd:string"&gt;.</summary>
    public static string Rpc(XNamespace ns, string op, string parte, string valor) =>
        Sobre(new XElement(ns + (op + "Response"), new XAttribute(XNamespace.Xmlns + "NS1", ns.NamespaceName),
            new XElement(parte, new XAttribute(Xsi + "type", "xsd:string"), valor)), codificado: true);

    public static string Fault(string codigo, string mensaje) =>
        Sobre(new XElement(Env + "Fault", new XElement("faultcode", "soap:" + codigo), new XElement("faultstring", mensaje)));
}

/// <summary>user/password pairs per service, read from cuentas.json.</summary>
public sealed class Cuentas
{
    readonly JsonObject raiz;
    public Cuentas(string ruta) { raiz = JsonNode.Parse(File.ReadAllText(ruta)).AsObject(); }

    public Func<string, string, bool> De(string servicio)
    {
        var pares = (raiz[servicio] as JsonArray ?? new JsonArray())
            .Select(c => ((string)c["usuario"], (string)c["clave"])).ToList();
        return (u, c) => pares.Contains((u ?? "", c ?? ""));
    }
}

/// <summary>A service's records: one JSON object per line in &lt;dataFolder&gt;/&lt;file&gt;, reloaded at start.</summary>
public sealed class Registro
{
    static readonly JsonSerializerOptions Opciones = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    readonly string ruta;
    public List<JsonObject> Filas { get; } = new();

    public Registro(string carpeta, string archivo)
    {
        ruta = Path.Combine(carpeta, archivo);
        if (File.Exists(ruta))
            foreach (var linea in File.ReadAllLines(ruta))
                if (linea.Trim() != "") Filas.Add(JsonNode.Parse(linea).AsObject());
    }

    /// <summary>A new record with its "fecha" (local time, ISO 8601) as first member.</summary>
    public static JsonObject Nueva() => new JsonObject { ["fecha"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff") };

    public void Agregar(JsonObject fila)
    {
        File.AppendAllText(ruta, fila.ToJsonString(Opciones) + "\n");
        Filas.Add(fila);
    }
}
