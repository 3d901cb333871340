// TbdServer: a stand-in for the Microsoft SQL Server that holds the tbd database, answering only
// what PDFGrab's TBDContents sends. This file holds the data (tbd.xml) and the procedures; Tds.cs
// speaks the wire protocol.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace TbdServer
{
    public class Server
    {
        internal const string LangQuery = "select asksrv.LANGUAGE.language from asksrv.LANGUAGE where actual > 0 order by weight desc";
        const string LogInsert = "insert into asktex.CONTENTS_GRAB_PROTOCOL (f050, id_method, id_error, p1, p2, p_text) " +
            "values (@sid, 67, @idError, @p1, @p2, @comment)";
        static readonly string[] TemplCols = { "weight", "ID_templ", "elements_Sequence", "author_templ", "author_param",
            "header_templ", "header_param", "page_templ", "page_param", "ignor_templ", "ignor_param" };

        public DataSet Data { get; } = new DataSet();
        readonly string saveFile;
        TcpListener listener;
        readonly List<TcpClient> clients = new List<TcpClient>();

        public Server(string seedFile, string saveFile)
        {
            Data.ReadXml(seedFile, XmlReadMode.ReadSchema);
            this.saveFile = saveFile;
        }

        public int Start(int port)
        {
            // Listens on the loopback address only, so unlike SQL Server it can't be reached from
            // another machine.
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            listener.Stop();
            lock (clients)
            {
                foreach (TcpClient c in clients)
                {
                    c.Close();
                }
                clients.Clear();
            }
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient c = listener.AcceptTcpClient();
                    lock (clients)
                    {
                        clients.Add(c);
                    }
                    new Thread(() =>
                    {
                        new Session(this, c.GetStream()).Run();
                        c.Close();
                        lock (clients)
                        {
                            clients.Remove(c);
                        }
                    }) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
            }
        }

        internal bool CheckLogin(string user, string pass)
        {
            lock (Data)
            {
                foreach (DataRow r in Data.Tables["LOGIN"].Rows)
                {
                    if ((string)r["login"] == user && (string)r["password"] == pass)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal DataTable Languages()
        {
            lock (Data)
            {
                return new DataView(Data.Tables["LANGUAGE"], "actual > 0", "weight desc", DataViewRowState.CurrentRows)
                    .ToTable(false, "language");
            }
        }

        // Runs one RPC. Output parameter values go to o; a result set, if any, to result.
        internal int Call(string proc, List<Param> a, Dictionary<string, object> o, string login, out DataTable result)
        {
            result = null;
            // All requests from all connections run one at a time under this lock on the DataSet,
            // where SQL Server runs sessions concurrently.
            lock (Data)
            {
                switch (proc.ToUpperInvariant())
                {
                    case "SP_EXECUTESQL":
                    case "#10":
                        // sp_executesql, sent by name or as procedure id 10, is accepted only with
                        // this one exact insert text, while SQL Server would execute any
                        // statement.
                        if (a.Count == 0 || Convert.ToString(a[0].Value) != LogInsert)
                        {
                            throw new InvalidOperationException("Statement not supported by the stand-in.");
                        }
                        Add("CONTENTS_GRAB_PROTOCOL", "f050", Arg(a, "@sid"), "id_method", 67, "id_error", Arg(a, "@idError"),
                            "p1", Arg(a, "@p1"), "p2", Arg(a, "@p2"), "p_text", Arg(a, "@comment"));
                        return 0;
                    case "TBD.ASKTEX.CONTENTS_PREP":
                        return Prep(a, o, login);
                    case "TBD.ASKTEX.CONTENTS_LOAD":
                        return Load(a, o);
                    case "TBD.ASKTEX.CONTENTS_GET_TEMPLS":
                        return Templs(a, o, out result);
                    case "TBD.ASKTEX.CONTENTS_FILENAME":
                        return FileName(a, o);
                }
            }
            // SQL Server uses this text for error 2812, but Session reports it, like every
            // exception, as error 50000.
            throw new InvalidOperationException("Could not find stored procedure '" + proc + "'.");
        }

        int Prep(List<Param> a, Dictionary<string, object> o, string login)
        {
            string sid = Convert.ToString(Arg(a, "@SID"));
            string mode = Convert.ToString(Arg(a, "@mode"));
            if (mode.EndsWith(@"\EXP"))
            {
                mode = mode.Substring(0, mode.Length - 4);
            }
            o["@UNM"] = 0;
            o["@LangBO"] = "";
            o["@errmsg"] = "";
            DataRow issue = Rows("ISSUE", "sid", sid).FirstOrDefault();
            if (issue == null)
            {
                o["@errmsg"] = "СИД " + sid + " не найден";
                return 1;
            }
            o["@UNM"] = issue["UNM"];
            o["@LangBO"] = issue["LangBO"];
            switch (mode.ToUpperInvariant())
            {
                case "LOCK":
                case "UNLOCK":
                    string holder = Convert.ToString(issue["lock_login"]);
                    if (holder != "" && holder != login)
                    {
                        o["@errmsg"] = "СИД " + sid + " заблокирован пользователем " + holder;
                        return 1;
                    }
                    issue["lock_login"] = mode.ToUpperInvariant() == "LOCK" ? (object)login : DBNull.Value;
                    break;
                case "COUNT":
                    o["@errmsg"] = "Записей: " + Rows("CONTENTS", "sid", sid).Count;
                    return 0;
                case "REC_INS":
                    if (Convert.ToInt32(Arg(a, "@num")) == 1)
                    {
                        Rows("CONTENTS", "sid", sid).ForEach(r => r.Delete());
                    }
                    Add("CONTENTS", "sid", sid, "num", Arg(a, "@num"), "f001", Arg(a, "@f001"), "f021", Arg(a, "@f021"),
                        "f043", Arg(a, "@f043"), "f141", Arg(a, "@f141"), "fchp", Arg(a, "@fchp"));
                    return 0;
                case "BRAK":
                    issue["defect"] = true;
                    break;
                default:
                    o["@errmsg"] = "Неизвестный режим " + mode;
                    return 1;
            }
            Save();
            return 0;
        }

        int Load(List<Param> a, Dictionary<string, object> o)
        {
            string sid = Convert.ToString(Arg(a, "@SID"));
            List<DataRow> rows = Rows("CONTENTS", "sid", sid);
            if (rows.Count == 0)
            {
                o["@errmsg"] = "Нет записей оглавления для СИД " + sid;
                return 1;
            }
            rows.ForEach(r => r["loaded"] = true);
            Save();
            o["@errmsg"] = "Загружено записей: " + rows.Count;
            return 0;
        }

        int Templs(List<Param> a, Dictionary<string, object> o, out DataTable result)
        {
            object unm = Arg(a, "@UNM");
            DataTable t = Data.Tables["TEMPL"].Clone();
            Rows("TEMPL", "UNM", unm).ForEach(t.ImportRow);
            result = new DataView(t, "", "weight desc", DataViewRowState.CurrentRows).ToTable(false, TemplCols);
            o["@errmsg"] = "";
            if (t.Rows.Count == 0)
            {
                o["@errmsg"] = "Нет шаблонов для УНМ " + unm;
                return 1;
            }
            return 0;
        }

        int FileName(List<Param> a, Dictionary<string, object> o)
        {
            object unm = Arg(a, "@UNM");
            DataRow issue = Rows("ISSUE", "UNM", unm).FirstOrDefault();
            o["@Fname"] = issue == null ? "" : issue["fname"];
            o["@SID"] = issue == null ? "" : issue["sid"];
            o["@errmsg"] = issue == null ? "УНМ " + unm + " не найден" : "";
            return issue == null ? 1 : 0;
        }

        static object Arg(List<Param> a, string name)
        {
            Param p = a.Find(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            return p == null ? null : p.Value;
        }

        List<DataRow> Rows(string table, string col, object val)
        {
            List<DataRow> rows = new List<DataRow>();
            foreach (DataRow r in Data.Tables[table].Rows)
            {
                if (r.RowState != DataRowState.Deleted && r[col].Equals(val))
                {
                    rows.Add(r);
                }
            }
            return rows;
        }

        void Add(string table, params object[] colsAndValues)
        {
            DataRow r = Data.Tables[table].NewRow();
            for (int i = 0; i < colsAndValues.Length; i += 2)
            {
                r[(string)colsAndValues[i]] = colsAndValues[i + 1] ?? DBNull.Value;
            }
            Data.Tables[table].Rows.Add(r);
            Save();
        }

        void Save()
        {
            // Each change is committed at once and the whole DataSet rewritten to the file; there
            // is no transaction or rollback as in SQL Server.
            Data.AcceptChanges();
            if (saveFile != null)
            {
                Data.WriteXml(saveFile, XmlWriteMode.WriteSchema);
            }
        }

        static void Main(string[] args)
        {
            Server s = new Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tbd.xml"), args.Length > 1 ? args[1] : null);
            int port = s.Start(args.Length > 0 ? int.Parse(args[0]) : 1433);
            Console.WriteLine("TbdServer (tbd stand-in) listening on 127.0.0.1," + port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
