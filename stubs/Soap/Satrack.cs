// Stand-in for the Satrack traffic-control web service (WSControlTrafico.asmx, AgregarItinerario).
// Used for development and tests only.
using System.Data;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace SoapStandIn;

public sealed class Satrack : Servicio
{
    static readonly XNamespace Ns = "http://tempuri.org/";
    // Colombian plates: ABC123 (cars, trucks) or ABC12D (motorbikes).
    static readonly Regex Placa = new("^[A-Z]{3}([0-9]{3}|[0-9]{2}[A-Z])$");
    readonly Registro registro;

    public Satrack(Registro registro) { this.registro = registro; }

    public override string Atender(XElement op, string soapAction)
    {
        Soap.Exigir(op, Ns, "AgregarItinerario", soapAction, "http://tempuri.org/AgregarItinerario");
        var (codigo, texto) = Agregar(op);
        var ds = new DataSet("NewDataSet");
        var tabla = ds.Tables.Add("Table");
        tabla.Columns.Add("Codigo", typeof(string));
        tabla.Columns.Add("Mensaje", typeof(string));
        tabla.Rows.Add(codigo, texto);
        // What asmx writes for a DataSet result: the xs:schema followed by the diffgr:diffgram.
        var diffgram = new StringWriter();
        ds.WriteXml(diffgram, XmlWriteMode.DiffGram);
        var resultado = new XElement(Ns + "AgregarItinerarioResult", XElement.Parse(ds.GetXmlSchema()), XElement.Parse(diffgram.ToString()));
        return Soap.Sobre(new XElement(Ns + "AgregarItinerarioResponse", resultado));
    }

    static int Entero(XElement op, string nombre) =>
        int.TryParse(Soap.Texto(op, nombre), out int n) ? n : throw new SoapFault("Client", $"{nombre} no es un entero válido");

    (string, string) Agregar(XElement op)
    {
        string placa = (Soap.Texto(op, "placa") ?? "").Trim().ToUpperInvariant();
        string codInt = (Soap.Texto(op, "codInt") ?? "").Trim();
        int eventos = Entero(op, "cantEventos"), rmk = Entero(op, "cantRmk");
        if (!Placa.IsMatch(placa)) return ("2", $"Formato de placa desconocido: '{placa}' (se espera ABC123 o ABC12D)");
        if (codInt == "") return ("4", "Falta el código del itinerario (codInt)");
        var previo = registro.Filas.FirstOrDefault(f => (string)f["codInt"] == codInt);
        if (previo != null) return ("3", $"El itinerario {codInt} ya está registrado (placa {previo["placa"]})");

        var fila = Registro.Nueva();
        fila["placa"] = placa;
        fila["codInt"] = codInt;
        fila["tipoItinerario"] = Soap.Texto(op, "tipoItinerario");
        fila["estado"] = Soap.Texto(op, "estado");
        fila["cantEventos"] = eventos;
        fila["cantRmk"] = rmk;
        fila["tmlJson"] = Soap.Texto(op, "tmlJson");
        registro.Agregar(fila);
        return ("1", $"Itinerario {codInt} registrado para la placa {placa}");
    }
}
