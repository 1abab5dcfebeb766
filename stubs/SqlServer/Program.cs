// Stand-in for SQL Server: a small TDS 7.4 server without encryption on 127.0.0.1, whose
// databases are the SQLite files <dataFolder>/<database>.db.
// Usage: mono sqlserver.exe [port] [dataFolder]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServer
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 1433;
            var folder = Path.GetFullPath(args.Length > 1 ? args[1] : ".");
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            Console.Out.Flush();
            while (true)
            {
                var session = new TdsSession(listener.AcceptTcpClient(), folder);
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }
    }
}
