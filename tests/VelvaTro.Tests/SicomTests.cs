/*
 * Tests the sicom order agents against a new database and the SOAP server's SICOM service. Each
 * test writes orders into Pedido and into the state tables (PedidoAceptado, PedidoDespachado,
 * PedidoAnulado, PedidoRechazado) and their product tables. It then runs Agentes' single-order
 * steps or AgentesMultipedido.ProcesarOPMultipedido one or more times. Afterwards it checks the
 * estado columns, attempt counts, Error rows and the JSON the server recorded for each operation
 * and authorization code. Single orders run with multipedido 0. Grouped orders run with
 * multipedido 1 and share one code in PedidoMultiple, whose flags and detalle record the group's
 * progress.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace VelvaTro.Tests
{
    [Collection("Servidores")]
    public class SicomTests
    {
        /// <summary>
        /// cantIntentos sets the attempt limit that some tests reach. User 1001 matches
        /// codigoAgente in Pedido, and motive 7 is the reason the rechazarOP request is expected to
        /// carry.
        /// </summary>
        static void Preparar(int multipedido, int cantIntentos = 3)
        {
            Servidores.NuevaBD("sicom");
            Servidores.Ejecutar("insert into configuracion (cantIntentos, multipedido) values (" + cantIntentos + ", " + multipedido + ")");
            Servidores.Ejecutar("insert into Usuario (usuario, passwordSicom) values ('1001', 'clave123')");
            Servidores.Ejecutar("insert into MotivoRechazo (codigo, descripcion) values (7, 'Sin cupo')");
            // As frmAgentes_Load does in sicom mode; the attempt limit is read again for each database.
            BD.listaLog = new List<string>();
            BD.idMultipedidoUltimo = 0;
            BD.multipedido = Errores.BDDevolverConfiguracionMultipedido();
            // Checks that the agent reads back the multipedido value just written.
            Assert.Equal(multipedido, BD.multipedido);
            // Zeroed together with listaLog and idMultipedidoUltimo, so values set while a
            // previous test's database was in use are not reused.
            BD.cantIntentosMax = 0;
            Servidores.ApuntarServicio("MeldeDor_ServicioWebOrdenPedido_wsService", "/sicom/services/ws");
        }

        // The stand-in keeps every order it saw for the whole run: each test uses its own codes.
        static string Codigo()
        {
            // Returns OP followed by 8 hex digits.
            return "OP" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        static void Pedido(long numero, string codigo)
        {
            // Both authorization columns get the same code, and agent 1001 is the user that
            // Preparar inserted.
            Servidores.Ejecutar("insert into Pedido (numeroOrdenPedido, codigoAutorizacionOP, numeroAutorizacionOP, codigoAgente) values (" + numero + ", '" + codigo + "', '" + codigo + "', 1001)");
        }

        /// <summary>
        /// Also inserts the Pedido row, so a later Despachado call for the same number needs no
        /// Pedido of its own. The estado argument defaults to ENVIAR.
        /// </summary>
        static void Aceptado(long numero, string codigo, int multi, string estado = "ENVIAR", int volumen = 1000)
        {
            Pedido(numero, codigo);
            Servidores.Ejecutar("insert into PedidoAceptado values (" + numero + ", '" + codigo + "', '" + estado + "', " + multi + ", 'P01', 'CARROTANQUE', 'ABC123', 'R45678')");
            Servidores.Ejecutar("insert into ProductoAceptado values (" + numero + ", 'GAS', " + volumen + ", 'ENVIAR')");
        }

        static void Despachado(long numero, string codigo, int multi, int volumen = 1000, string api = "30.5")
        {
            // Unlike Aceptado, this does not insert a Pedido row. The api value is written
            // unquoted, as a number.
            Servidores.Ejecutar("insert into PedidoDespachado values (" + numero + ", '" + codigo + "', 'ENVIAR', " + multi + ", 'CARROTANQUE', 'ABC123', 'R45678', 'AMBIENTE', 'C', '25', 'GUT1', '31/12/2030', 'F1')");
            Servidores.Ejecutar("insert into ProductoDespachado values (" + numero + ", 'GAS', " + volumen + ", " + api + ", 'ENVIAR')");
        }

        static string Estado(string tabla, long numero)
        {
            return Servidores.Escalar("select estadoOrdenPedido from " + tabla + " where numeroOrdenPedido = " + numero).ToString();
        }

        /// <summary>What the SICOM stand-in recorded for an operation on an order ("" if nothing).</summary>
        static string Registrado(string operacion, string codigo)
        {
            string archivo = Path.Combine(Servidores.CarpetaSoap, "sicom.jsonl");
            // Matches operacion and codigoAutorizacionOP only when they appear next to each other
            // in that order. Every matching line is joined into the result.
            string clave = "\"operacion\":\"" + operacion + "\",\"codigoAutorizacionOP\":\"" + codigo + "\"";
            return File.Exists(archivo) ? string.Concat(File.ReadAllLines(archivo).Where(l => l.Contains(clave))) : "";
        }

        static DataRow Multipedido(string codigo)
        {
            return Servidores.Tabla("select * from PedidoMultiple where codigoautorizacion = '" + codigo + "'").Rows[0];
        }

        static void NuevoMultipedido(string codigo, int cantOP)
        {
            // Creates a group with cantOP sub-orders, zero attempts, every flag at 0 and estado
            // CREADO.
            Servidores.Ejecutar("insert into PedidoMultiple (codigoautorizacion, cantOP, cantIntentos, aceptado, despachado, anulado, rechazado, proceso, estado) values ('" + codigo + "', " + cantOP + ", 0, 0, 0, 0, 0, 0, 'CREADO')");
        }

        [Fact]
        public void PedidosSimplesLleganASicomYQuedanEnSuEstadoFinal()
        {
            Preparar(0);
            string c = Codigo();
            // Order 1 was accepted (by code only) in an earlier tick and is annulled now.
            Aceptado(1, c + "1", 0, "ENVIARX");
            Agentes.AceptarOP(ref BD.mensajeRespuesta);
            Servidores.Ejecutar("insert into PedidoAnulado values (1, '" + c + "1', 'ENVIAR', 0)");
            Pedido(2, c + "2");
            Servidores.Ejecutar("insert into PedidoRechazado values (2, '" + c + "2', 'ENVIAR', 0, 7)");
            Aceptado(3, c + "3", 0);
            // With estado ENVIAR1, the order is expected to go through the aceptarOP_1 operation.
            // Order 4 is both accepted and dispatched within one tick.
            Aceptado(4, c + "4", 0, "ENVIAR1");
            Despachado(4, c + "4", 0);

            // One tick of frmAgentes in sicom mode with multipedido = 0.
            Agentes.AnularOP(ref BD.mensajeRespuesta);
            Agentes.RechazarOP(ref BD.mensajeRespuesta);
            Agentes.AceptarOP(ref BD.mensajeRespuesta);
            Agentes.DespacharOP(ref BD.mensajeRespuesta);

            Assert.Equal("ANULADO", Estado("PedidoAnulado", 1));
            Assert.Equal("RECHAZADO", Estado("PedidoRechazado", 2));
            Assert.Equal("ACEPTADO", Estado("PedidoAceptado", 3));
            Assert.Equal("ACEPTADO", Estado("PedidoAceptado", 4));
            Assert.Equal("DESPACHADO", Estado("PedidoDespachado", 4));
            // Every accepted product row must end as ACEPTADO.
            Assert.Equal(0, Convert.ToInt32(Servidores.Escalar("select count(*) from ProductoAceptado where estadoProducto <> 'ACEPTADO'")));
            Assert.Equal("DESPACHADO", Servidores.Escalar("select estadoProducto from ProductoDespachado"));
            Assert.NotEqual("", Registrado("aceptarOPXCodigoAutorizacion", c + "1"));
            Assert.NotEqual("", Registrado("anularOP", c + "1"));
            Assert.Contains("\"descripcionMotivo\":\"Sin cupo\"", Registrado("rechazarOP", c + "2"));
            Assert.Contains("\"listProductos\":[{\"strCodigo\":\"GAS\",\"dblVolumen\":1000}]", Registrado("aceptarOP", c + "3"));
            Assert.NotEqual("", Registrado("aceptarOP_1", c + "4"));
            Assert.Contains("\"dblAPI\":30.5", Registrado("despacharOP", c + "4"));
            // Expects no step to have written an Error row.
            Assert.Equal(0, Convert.ToInt32(Servidores.Escalar("select count(*) from Error")));
            Assert.Equal("", BD.mensajeRespuesta);
        }

        [Fact]
        public void DespachoQueSicomNoAceptoCuentaIntentosYPasadoElLimiteSeDescarta()
        {
            // Sets a limit of 1 attempt. The first failure keeps the order, and the second failure
            // goes past the limit.
            Preparar(0, 1);
            string c = Codigo();
            Pedido(5, c);
            // The order is dispatched without having been accepted, so the service is expected to
            // refuse it.
            Despachado(5, c, 0);

            Agentes.DespacharOP(ref BD.mensajeRespuesta);

            Assert.Equal("ENVIAR", Estado("PedidoDespachado", 5));
            // Dispatch attempts are counted in the CantIntentos row with tabla = 4.
            Assert.Equal(1, Convert.ToInt32(Servidores.Escalar("select cant from CantIntentos where numeroOrdenPedido = 5 and tabla = 4")));
            Assert.Contains("no ha sido aceptada", Servidores.Escalar("select descripcion from Error where numeroOrdenPedido = 5").ToString());
            Assert.Equal("", Registrado("despacharOP", c));

            Agentes.DespacharOP(ref BD.mensajeRespuesta);

            // A count of 2 exceeds the limit of 1, so both the order and its product are marked
            // DESCARTADO.
            Assert.Equal("DESCARTADO", Estado("PedidoDespachado", 5));
            Assert.Equal("DESCARTADO", Servidores.Escalar("select estadoProducto from ProductoDespachado"));
            Assert.Equal(2, Convert.ToInt32(Servidores.Escalar("select cant from CantIntentos where numeroOrdenPedido = 5 and tabla = 4")));

            // A discarded order is no longer read.
            Agentes.DespacharOP(ref BD.mensajeRespuesta);
            Assert.Equal(2, Convert.ToInt32(Servidores.Escalar("select cant from CantIntentos where numeroOrdenPedido = 5 and tabla = 4")));
        }

        [Fact]
        public void MultipedidoSeAceptaYLuegoSeDespachaConLosProductosSumados()
        {
            Preparar(1);
            string c = Codigo();
            NuevoMultipedido(c, 2);
            Aceptado(11, c, 1, "ENVIAR", 1000);
            // Two sub-orders share code c. Their 1000 and 500 of GAS should reach SICOM as one
            // product of 1500.
            Aceptado(12, c, 1, "ENVIAR", 500);

            AgentesMultipedido.ProcesarOPMultipedido(ref BD.mensajeRespuesta);

            DataRow m = Multipedido(c);
            Assert.Equal("ACEPTADO", m["estado"]);
            Assert.Equal(1, Convert.ToInt32(m["aceptado"]));
            Assert.Equal(0, Convert.ToInt32(m["despachado"]));
            // proceso stays 0 after acceptance, because the group still waits for its dispatch.
            Assert.Equal(0, Convert.ToInt32(m["proceso"]));
            Assert.Contains("Todos aceptados. Aceptado. Aceptado", m["detalle"].ToString());
            Assert.Equal("ACEPTADO", Estado("PedidoAceptado", 11));
            Assert.Equal("ACEPTADO", Estado("PedidoAceptado", 12));
            Assert.Contains("\"listProductos\":[{\"strCodigo\":\"GAS\",\"dblVolumen\":1500}]", Registrado("aceptarOP", c));

            Despachado(11, c, 1, 1000, "30.1");
            Despachado(12, c, 1, 500, "31.4");
            // The second run finds the dispatches for the group that is already accepted.
            AgentesMultipedido.ProcesarOPMultipedido(ref BD.mensajeRespuesta);

            m = Multipedido(c);
            Assert.Equal("DESPACHADO", m["estado"]);
            Assert.Equal(1, Convert.ToInt32(m["aceptado"]));
            Assert.Equal(1, Convert.ToInt32(m["despachado"]));
            // proceso becomes 1 once the group is dispatched, which finishes it.
            Assert.Equal(1, Convert.ToInt32(m["proceso"]));
            Assert.Contains("Todos despachados. Despachado. Despachado", m["detalle"].ToString());
            Assert.Equal("DESPACHADO", Estado("PedidoDespachado", 11));
            Assert.Equal("DESPACHADO", Estado("PedidoDespachado", 12));
            // The volumes again sum to 1500. The expected API is 31.4, which is order 12's value,
            // not a blend of 30.1 and 31.4.
            Assert.Contains("\"listProductos\":[{\"strCodigo\":\"GAS\",\"dblVolumen\":1500,\"dblAPI\":31.4}]", Registrado("despacharOP", c));
            Assert.Equal("", BD.mensajeRespuesta);
        }

        [Fact]
        public void MultipedidoTodoRechazadoSeRechazaYAnuladoMasRechazadoSeAnula()
        {
            Preparar(1);
            string a = Codigo(), b = Codigo();
            NuevoMultipedido(a, 2);
            Pedido(21, a);
            Pedido(22, a);
            // Both sub-orders of group a are rejected with motive 7, while both sub-orders of
            // group b are accepted.
            Servidores.Ejecutar("insert into PedidoRechazado values (21, '" + a + "', 'ENVIAR', 1, 7), (22, '" + a + "', 'ENVIAR', 1, 7)");
            NuevoMultipedido(b, 2);
            Aceptado(31, b, 1);
            Aceptado(32, b, 1);

            AgentesMultipedido.ProcesarOPMultipedido(ref BD.mensajeRespuesta);

            DataRow m = Multipedido(a);
            Assert.Equal("RECHAZADO", m["estado"]);
            Assert.Equal(1, Convert.ToInt32(m["rechazado"]));
            Assert.Equal(1, Convert.ToInt32(m["proceso"]));
            Assert.Equal("RECHAZADO", Estado("PedidoRechazado", 22));
            Assert.Contains("\"descripcionMotivo\":\"Sin cupo\"", Registrado("rechazarOP", a));
            // Group b has only been accepted, so it stays open for the next run.
            Assert.Equal("ACEPTADO", Multipedido(b)["estado"]);

            // Later one sub-order of b is annulled and the other rejected.
            Servidores.Ejecutar("insert into PedidoAnulado values (31, '" + b + "', 'ENVIAR', 1)");
            Servidores.Ejecutar("insert into PedidoRechazado values (32, '" + b + "', 'ENVIAR', 1, 7)");
            // With one sub-order annulled and the other rejected, the group is expected to be
            // annulled, and only anularOP is sent for b.
            AgentesMultipedido.ProcesarOPMultipedido(ref BD.mensajeRespuesta);

            m = Multipedido(b);
            Assert.Equal("ANULADO", m["estado"]);
            Assert.Equal(1, Convert.ToInt32(m["anulado"]));
            Assert.Equal(1, Convert.ToInt32(m["proceso"]));
            Assert.Equal("ANULADO", Estado("PedidoAnulado", 31));
            Assert.NotEqual("", Registrado("anularOP", b));
            Assert.Equal("", Registrado("rechazarOP", b));
        }

        [Fact]
        public void MultipedidoRehusadoCuentaIntentosYSinSubpedidosSeCierraSinEnviar()
        {
            Preparar(1, 1);
            string c = Codigo(), vacio = Codigo();
            // Dispatched in the database but never accepted at SICOM: the service refuses it.
            NuevoMultipedido(c, 2);
            Pedido(41, c);
            Pedido(42, c);
            Despachado(41, c, 1);
            Despachado(42, c, 1);
            // Creates a group with cantOP 0 and no sub-orders.
            NuevoMultipedido(vacio, 0);

            AgentesMultipedido.ProcesarOPMultipedido(ref BD.mensajeRespuesta);

            DataRow m = Multipedido(c);
            // The refusal counts one attempt, which does not pass the limit of 1. The group
            // therefore stays open as PROCESANDO with proceso 0, and its sub-orders keep estado
            // ENVIAR.
            Assert.Equal("PROCESANDO", m["estado"]);
            Assert.Equal(1, Convert.ToInt32(m["cantIntentos"]));
            Assert.Equal(0, Convert.ToInt32(m["proceso"]));
            Assert.Contains("no ha sido aceptada", m["detalle"].ToString());
            Assert.Equal("ENVIAR", Estado("PedidoDespachado", 41));
            m = Multipedido(vacio);
            // The empty group is closed with proceso 1 but keeps estado CREADO, and no operation
            // is sent for its code.
            Assert.Equal(1, Convert.ToInt32(m["proceso"]));
            Assert.Equal("CREADO", m["estado"]);
            Assert.Equal("", Registrado("rechazarOP", vacio) + Registrado("anularOP", vacio) + Registrado("aceptarOP", vacio) + Registrado("despacharOP", vacio));

            // On the second run the attempts reach 2, past the limit of 1, so the group is
            // discarded and closed.
            AgentesMultipedido.ProcesarOPMultipedido(ref BD.mensajeRespuesta);

            m = Multipedido(c);
            Assert.Equal("DESCARTADO", m["estado"]);
            Assert.Equal(2, Convert.ToInt32(m["cantIntentos"]));
            Assert.Equal(1, Convert.ToInt32(m["proceso"]));
        }
    }
}
