// TbdServer: the TDS 7.4 side of the stand-in for the Microsoft SQL Server that holds tbd, answering
// only what TBDContents sends. One Session serves one client connection: PRELOGIN (no encryption),
// LOGIN7, the language batch and the RPCs, written from the MS-TDS protocol documents.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace TbdServer
{
    class Param
    {
        public string Name;
        public bool Out;
        public bool Int;
        public object Value;
    }

    class Session
    {
        static readonly Encoding Ansi = Encoding.GetEncoding(1251);
        // SQL_Latin1_General_CP1251_CI_AS: LCID 0x0419, ignore case, kana and width, sort id 106.
        static readonly byte[] Collation = { 0x19, 0x04, 0xD0, 0x00, 106 };
        // VERSION 11.0.2100, ENCRYPTION = ENCRYPT_NOT_SUP, INSTOPT 0, MARS off.
        static readonly byte[] PreLogin = { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF,
            11, 0, 0x08, 0x34, 0, 0, 2, 0, 0 };

        readonly Server server;
        readonly Stream s;
        string login;
        int size = 4096;
        byte packetId;
        MemoryStream buf;
        BinaryWriter w;

        public Session(Server server, Stream s)
        {
            this.server = server;
            this.s = s;
        }

        public void Run()
        {
            try
            {
                bool open = true;
                while (open)
                {
                    int type;
                    byte[] p = Read(out type);
                    buf = new MemoryStream();
                    w = new BinaryWriter(buf);
                    try
                    {
                        // Only PRELOGIN (18), LOGIN7 (16), SQL batch (1) and RPC (3) requests are
                        // served; an attention, bulk load or transaction manager request gets an
                        // error reply here, unlike SQL Server.
                        if (type == 18)
                        {
                            w.Write(PreLogin);
                        }
                        else if (type == 16)
                        {
                            open = Login(p);
                        }
                        else if (login == null)
                        {
                            throw new InvalidOperationException("Login required.");
                        }
                        else if (type == 1)
                        {
                            Batch(p);
                        }
                        else if (type == 3)
                        {
                            Rpc(p);
                        }
                        else
                        {
                            throw new InvalidOperationException("Request type " + type + " is not supported by the stand-in.");
                        }
                    }
                    catch (Exception ex)
                    {
                        buf.SetLength(0);
                        // Every failure, whatever its cause, goes out as error 50000, class 16,
                        // with the exception's message, where SQL Server would send its own error
                        // number for each case.
                        Error(50000, 16, ex.Message);
                        Done(0xFD, 2, 0, 0);
                    }
                    Send(buf.ToArray());
                }
            }
            catch (Exception)
            {
            }
        }

        bool Login(byte[] p)
        {
            string user = Encoding.Unicode.GetString(p, BitConverter.ToUInt16(p, 40), BitConverter.ToUInt16(p, 42) * 2);
            int ib = BitConverter.ToUInt16(p, 44);
            byte[] pass = new byte[BitConverter.ToUInt16(p, 46) * 2];
            for (int i = 0; i < pass.Length; i++)
            {
                int b = p[ib + i] ^ 0xA5;
                pass[i] = (byte)(b << 4 | b >> 4);
            }
            if (!server.CheckLogin(user, Encoding.Unicode.GetString(pass)))
            {
                Error(18456, 14, "Login failed for user '" + user + "'.");
                Done(0xFD, 2, 0, 0);
                return false;
            }
            login = user;
            int packetSize = BitConverter.ToInt32(p, 8);
            EnvChange(1, "tbd", "master");
            Token(0xE3, t =>
            {
                t.Write((byte)7);
                t.Write((byte)5);
                t.Write(Collation);
                t.Write((byte)0);
            });
            EnvChange(4, packetSize.ToString(), size.ToString());
            Token(0xAD, t =>
            {
                t.Write((byte)1);
                t.Write(new byte[] { 0x74, 0, 0, 4 });
                BVar(t, "TbdServer");
                t.Write(new byte[] { 11, 0, 0x08, 0x34 });
            });
            if ((p[27] & 0x10) != 0)
            {
                // The client's feature extensions are acknowledged with an empty list, so none is
                // turned on, whereas SQL Server acknowledges the features it supports.
                w.Write(new byte[] { 0xAE, 0xFF });
            }
            Done(0xFD, 0, 0, 0);
            size = packetSize;
            return true;
        }

        void Batch(byte[] p)
        {
            int headers = BitConverter.ToInt32(p, 0);
            // Only this one exact query text is accepted as a batch; SQL Server would run any
            // statement.
            if (Encoding.Unicode.GetString(p, headers, p.Length - headers).Trim() != Server.LangQuery)
            {
                throw new InvalidOperationException("Only the language query is supported by the stand-in.");
            }
            DataTable t = server.Languages();
            Table(t);
            Done(0xFD, 0x10, 0xC1, t.Rows.Count);
        }

        void Rpc(byte[] p)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(p));
            r.ReadBytes(r.ReadInt32() - 4);
            int n = r.ReadUInt16();
            string name = n == 0xFFFF ? "#" + r.ReadUInt16() : Encoding.Unicode.GetString(r.ReadBytes(n * 2));
            r.ReadUInt16();
            List<Param> a = new List<Param>();
            while (r.BaseStream.Position < p.Length)
            {
                Param x = new Param { Name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2)) };
                x.Out = (r.ReadByte() & 1) != 0;
                byte type = r.ReadByte();
                // Only int (0x26) and varchar or nvarchar (0xA7, 0xE7) parameters are parsed; any
                // other type is refused, while SQL Server accepts all RPC parameter types.
                x.Int = type == 0x26;
                if (x.Int)
                {
                    r.ReadByte();
                    int len = r.ReadByte();
                    x.Value = len == 0 ? null : (object)BitConverter.ToInt32(r.ReadBytes(len), 0);
                }
                else if (type == 0xA7 || type == 0xE7)
                {
                    bool plp = r.ReadUInt16() == 0xFFFF;
                    r.ReadBytes(5);
                    byte[] v = Bytes(r, plp);
                    x.Value = v == null ? null : (type == 0xA7 ? Ansi : Encoding.Unicode).GetString(v);
                }
                else
                {
                    throw new InvalidOperationException("Parameter type 0x" + type.ToString("X2") + " is not supported by the stand-in.");
                }
                a.Add(x);
            }

            Dictionary<string, object> o = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            DataTable result;
            int rc = server.Call(name, a, o, login, out result);
            if (result != null)
            {
                Table(result);
                Done(0xFF, 0x10, 0xC1, result.Rows.Count);
            }
            w.Write((byte)0x79);
            w.Write(rc);
            for (int i = 0; i < a.Count; i++)
            {
                if (a[i].Out)
                {
                    object v;
                    o.TryGetValue(a[i].Name, out v);
                    w.Write((byte)0xAC);
                    w.Write((ushort)i);
                    BVar(w, a[i].Name);
                    w.Write((byte)1);
                    w.Write(0);
                    w.Write((ushort)1);
                    Type(a[i].Int);
                    Value(v, a[i].Int);
                }
            }
            Done(0xFE, 0, 0, 0);
        }

        static byte[] Bytes(BinaryReader r, bool plp)
        {
            if (!plp)
            {
                int len = r.ReadUInt16();
                return len == 0xFFFF ? null : r.ReadBytes(len);
            }
            if (r.ReadUInt64() == ulong.MaxValue)
            {
                return null;
            }
            MemoryStream m = new MemoryStream();
            for (int c; (c = r.ReadInt32()) != 0; )
            {
                m.Write(r.ReadBytes(c), 0, c);
            }
            return m.ToArray();
        }

        void Table(DataTable t)
        {
            w.Write((byte)0x81);
            w.Write((ushort)t.Columns.Count);
            foreach (DataColumn c in t.Columns)
            {
                w.Write(0);
                w.Write((ushort)1);
                Type(c.DataType == typeof(int));
                BVar(w, c.ColumnName);
            }
            foreach (DataRow row in t.Rows)
            {
                w.Write((byte)0xD1);
                foreach (DataColumn c in t.Columns)
                {
                    Value(row[c], c.DataType == typeof(int));
                }
            }
        }

        /// <summary>
        /// Result columns and output parameters are always described as a 4-byte int or as
        /// varchar(8000) in the CP1251 collation, not with the column's real type as SQL Server
        /// would.
        /// </summary>
        void Type(bool isInt)
        {
            if (isInt)
            {
                w.Write((byte)0x26);
                w.Write((byte)4);
                return;
            }
            w.Write((byte)0xA7);
            w.Write((ushort)8000);
            w.Write(Collation);
        }

        void Value(object v, bool isInt)
        {
            if (v == null || v is DBNull)
            {
                if (isInt)
                {
                    w.Write((byte)0);
                }
                else
                {
                    w.Write((ushort)0xFFFF);
                }
            }
            else if (isInt)
            {
                w.Write((byte)4);
                w.Write(Convert.ToInt32(v));
            }
            else
            {
                byte[] b = Ansi.GetBytes(Convert.ToString(v));
                w.Write((ushort)b.Length);
                w.Write(b);
            }
        }

        void Error(int number, byte cls, string msg)
        {
            Token(0xAA, t =>
            {
                t.Write(number);
                t.Write((byte)1);
                t.Write(cls);
                t.Write((ushort)msg.Length);
                t.Write(Encoding.Unicode.GetBytes(msg));
                BVar(t, "TbdServer");
                BVar(t, "");
                t.Write(0);
            });
        }

        void EnvChange(byte type, string newValue, string oldValue)
        {
            Token(0xE3, t =>
            {
                t.Write(type);
                BVar(t, newValue);
                BVar(t, oldValue);
            });
        }

        void Token(byte type, Action<BinaryWriter> body)
        {
            MemoryStream m = new MemoryStream();
            body(new BinaryWriter(m));
            w.Write(type);
            w.Write((ushort)m.Length);
            w.Write(m.ToArray());
        }

        void Done(byte token, int status, int cmd, long rows)
        {
            w.Write(token);
            w.Write((ushort)status);
            w.Write((ushort)cmd);
            w.Write(rows);
        }

        static void BVar(BinaryWriter t, string v)
        {
            t.Write((byte)v.Length);
            t.Write(Encoding.Unicode.GetBytes(v));
        }

        byte[] Read(out int type)
        {
            MemoryStream m = new MemoryStream();
            byte[] h;
            do
            {
                h = Fill(8);
                byte[] b = Fill((h[2] << 8 | h[3]) - 8);
                m.Write(b, 0, b.Length);
            }
            while ((h[1] & 1) == 0);
            type = h[0];
            return m.ToArray();
        }

        byte[] Fill(int n)
        {
            byte[] b = new byte[n];
            for (int k = 0, got; k < n; k += got)
            {
                if ((got = s.Read(b, k, n - k)) <= 0)
                {
                    throw new EndOfStreamException();
                }
            }
            return b;
        }

        void Send(byte[] data)
        {
            int off = 0;
            do
            {
                int n = Math.Min(size - 8, data.Length - off);
                // The SPID field is fixed at 51 for every connection, unlike SQL Server, which
                // gives each session its own.
                byte[] h = { 4, (byte)(off + n == data.Length ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 51, ++packetId, 0 };
                s.Write(h, 0, 8);
                s.Write(data, off, n);
                off += n;
            }
            while (off < data.Length);
        }
    }
}
