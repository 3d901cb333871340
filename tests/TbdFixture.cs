/*
 * Runs the in-process database server on a port the system picks. It is seeded from a temp copy of
 * tbd.xml, so test writes never touch the file next to the assembly. Connect opens a checked
 * TBDContents to it, Rows queries its tables under a lock, and Dispose stops the server before
 * deleting the copy.
 */
using System;
using System.Data;
using System.IO;

namespace PDFGrab.Tests
{
    /// <summary>
    /// The database stand-in in-process, on a free port, from a copy of its seed file.
    /// </summary>
    public class TbdFixture : IDisposable
    {
        public readonly TbdServer.Server Server;
        public readonly int Port;
        private readonly string seed = Path.GetTempFileName();

        public TbdFixture()
        {
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(TbdFixture).Assembly.Location), "tbd.xml"), seed, true);
            Server = new TbdServer.Server(seed, null);
            Port = Server.Start(0);
        }

        public TBDContents Connect(string user = "operator", string pass = "secret")
        {
            TBDContents tbd = new TBDContents { SERVER = "127.0.0.1," + Port, userName = user, userPass = pass };
            tbd.checkConnection();
            return tbd;
        }

        public DataRow[] Rows(string table, string filter)
        {
            // Locks the same DataSet object the server holds, so a query never overlaps any other
            // code holding that lock.
            lock (Server.Data)
                return Server.Data.Tables[table].Select(filter);
        }

        public void Dispose()
        {
            Server.Stop();
            File.Delete(seed);
        }
    }
}
