// Stand-in for the Previsora web service (Service.asmx, Manifiesto_Insercion). Used for development and tests only.
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace SoapStandIn;

public sealed class Previsora : Servicio
{
    static readonly XNamespace Ns = "http://tempuri.org/";
    static readonly string[] Campos = { "Transaccion", "Manifiesto", "Tipo_seguro", "Placa", "Usuario", "Clave" };
    readonly Registro registro;
    readonly Func<string, string, bool> cuentaValida;

    public Previsora(Registro registro, Func<string, string, bool> cuentaValida)
    {
        this.registro = registro;
        this.cuentaValida = cuentaValida;
    }

    public override string Atender(XElement op, string soapAction)
    {
        Soap.Exigir(op, Ns, "Manifiesto_Insercion", soapAction, "http://tempuri.org/Manifiesto_Insercion");
        var v = Campos.ToDictionary(c => c, c => (Soap.Texto(op, c) ?? "").Trim());
        return Soap.Literal(Ns, "Manifiesto_Insercion", "Manifiesto_InsercionResult", Insertar(v));
    }

    /// <summary>Answers the new PITT (year followed by a 6-digit sequence) or an error text.</summary>
    string Insertar(Dictionary<string, string> v)
    {
        foreach (var c in Campos)
            if (v[c] == "") return $"Error: falta el campo {c}";
        if (!cuentaValida(v["Usuario"], v["Clave"])) return "Error: usuario o clave no válidos";
        var previo = registro.Filas.FirstOrDefault(f => (string)f["Manifiesto"] == v["Manifiesto"]);
        if (previo != null) return $"Error: el manifiesto {v["Manifiesto"]} ya fue registrado con el PITT {previo["pitt"]}";

        long año = DateTime.Now.Year;
        long pitt = registro.Filas.Select(f => (long)f["pitt"]).Where(p => p / 1000000 == año)
            .DefaultIfEmpty(año * 1000000).Max() + 1;
        var fila = Registro.Nueva();
        fila["pitt"] = pitt;
        foreach (var c in Campos.Where(c => c != "Clave")) fila[c] = v[c];
        registro.Agregar(fila);
        return pitt.ToString();
    }
}
