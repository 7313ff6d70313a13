// Stand-in for SQL Server: the TDS endpoint that the program's own SqlClient code (SqlConnection,
// SqlCommand, SqlDataAdapter) talks to, answered from the program's SQLite file.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Brimemex.Stubs.SqlServer
{
    /// <summary>
    /// A small SQL Server: listens on 127.0.0.1:port and serves each SqlClient connection on its
    /// own thread. The login's database name picks the SQLite file in the data folder
    /// (Brimemex → brimemex.db); each statement is rewritten from T-SQL and run on that file.
    /// </summary>
    public sealed class TdsServer : IDisposable
    {
        private readonly int port;
        private readonly string dataFolder;
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private TcpListener listener;

        public TdsServer(int port, string dataFolder)
        {
            this.port = port;
            this.dataFolder = dataFolder;
        }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true, Name = "TDS listener" }.Start();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; } // the listener was stopped
                client.NoDelay = true;
                lock (clients) clients.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true, Name = "TDS connection" }.Start();
            }
        }

        /// <summary>
        /// Runs one connection until the client closes it. Anything unexpected is traced and ends
        /// only this connection, never the process.
        /// </summary>
        private void Serve(TcpClient client)
        {
            try
            {
                using (var session = new TdsSession(client.GetStream(), dataFolder))
                    session.Run();
            }
            catch (Exception e)
            {
                if (!(e is System.IO.IOException || e is SocketException || e is ObjectDisposedException))
                    Trace.WriteLine("TDS connection failed: " + e);
            }
            finally
            {
                lock (clients) clients.Remove(client);
                client.Close();
            }
        }

        public void Dispose()
        {
            listener?.Stop();
            lock (clients)
            {
                foreach (var client in clients) client.Close();
                clients.Clear();
            }
        }
    }
}
