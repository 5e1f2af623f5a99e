// Stand-in for SQL Server used for development and tests: a TDS server on 127.0.0.1 that hands
// each statement to SQLite (one file per database in the data folder). Not for production use.
// Usage: dotnet run --project stubs/SqlServer -- <port> <dataFolder>
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 2 || !int.TryParse(args[0], out int port))
        {
            Console.Error.WriteLine("usage: SqlServerStandIn <port> <dataFolder>");
            return 2;
        }
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        Session.DataDir = Path.GetFullPath(args[1]);
        Directory.CreateDirectory(Session.DataDir);
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"listening on 127.0.0.1:{port}");
        Console.Out.Flush();
        while (true)
        {
            var client = listener.AcceptTcpClient();
            client.NoDelay = true;
            new Thread(() =>
            {
                try { new Session(client.GetStream()).Run(); }
                catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { }
                catch (Exception e) { Console.Error.WriteLine("session failed: " + e); }
                finally { client.Dispose(); }
            }) { IsBackground = true }.Start();
        }
    }
}
