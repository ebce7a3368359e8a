// Stand-in for SQL Server, the database the agent's SQL path (Microsoft.Data.SqlClient) reads: a TDS listener
// on 127.0.0.1 without TLS (clients use Encrypt=False) that answers from a SQLite database.
// Usage: SqlServerStandIn <database.sql | database.db> [port, default 1433] [database name, default the file's name]
using System.Net;
using System.Net.Sockets;
using SqlServerStandIn;

if (args.Length == 0)
{
    Console.Error.WriteLine("usage: SqlServerStandIn <database.sql|database.db> [port] [database name]");
    return 2;
}
int port = args.Length > 1 ? int.Parse(args[1]) : 1433;
var engine = new Engine(args[0], args.Length > 2 ? args[2] : Path.GetFileNameWithoutExtension(args[0]));
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in: database '{engine.Name}' on 127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}");
await Server.ServeAsync(listener, engine);
return 0;
