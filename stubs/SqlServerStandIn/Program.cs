// Stand-in for the plant's SQL Server: a small TDS 7.4 listener on 127.0.0.1 that the program's
// System.Data.SqlClient reaches unchanged through its connection string. It answers login, SQL
// batches, sp_executesql RPCs, transaction requests and the Service Broker statements of
// SqlDependency, and hands the SQL to SQLite through SqlBatch.
// Usage: SqlServerStandIn <port> <database file> <schema.sql> [log file]
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static string LogFile = "standin.log";

        public static int Main(string[] args)
        {
            int port = int.Parse(args[0]);
            string dbFile = args[1];
            if (args.Length > 3) LogFile = args[3];
            SqlBatch.Open(dbFile, args[2]);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                client.NoDelay = true;
                new Thread(() => new TdsSession(client).Run()) { IsBackground = true }.Start();
            }
        }

        public static void Log(string text)
        {
            lock (typeof(Program))
            {
                File.AppendAllText(LogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + text + Environment.NewLine);
            }
        }
    }

    /// <summary>One client connection: reads TDS messages and answers each with a token stream.</summary>
    class TdsSession
    {
        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly SqlBatch batch;
        int packetSize = 4096;
        /// <summary>
        /// Every session reports SPID 51, whereas SQL Server gives each connection its own.
        /// </summary>
        int spid = 51;

        public TdsSession(TcpClient client)
        {
            this.client = client;
            stream = client.GetStream();
            batch = new SqlBatch(() => client.Available > 0);
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte type;
                    byte[] msg = ReadMessage(out type);
                    if (msg == null) break;
                    switch (type)
                    {
                        case 0x12: Send(0x04, PreLogin()); break;
                        case 0x10: Send(0x04, Login(msg)); break;
                        case 0x01: Send(0x04, SqlText(msg)); break;
                        case 0x03: Send(0x04, Rpc(msg)); break;
                        case 0x0E: Send(0x04, Transaction(msg)); break;
                        // Attentions are read only after the current request ends, so unlike SQL
                        // Server a running batch is never cancelled. Only a waiting RECEIVE
                        // notices one, through client.Available.
                        case 0x06: Send(0x04, Done(0x20, 0, 0, false)); break;
                        default: Program.Log("unknown packet type " + type); break;
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is SocketException || ex is ObjectDisposedException)
            {
            }
            catch (Exception ex)
            {
                Program.Log("connection dropped: " + ex);
            }
            finally
            {
                batch.Dispose();
                client.Close();
            }
        }

        byte[] ReadMessage(out byte type)
        {
            type = 0;
            var ms = new MemoryStream();
            byte[] header = new byte[8];
            while (true)
            {
                if (!ReadExact(header, 8)) return null;
                type = header[0];
                int length = (header[2] << 8) | header[3];
                byte[] body = new byte[length - 8];
                if (!ReadExact(body, body.Length)) return null;
                ms.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0) return ms.ToArray();
            }
        }

        bool ReadExact(byte[] buf, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buf, read, count - read);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }

        void Send(byte type, byte[] data)
        {
            int max = packetSize - 8, offset = 0;
            byte id = 1;
            do
            {
                int len = Math.Min(max, data.Length - offset);
                bool last = offset + len >= data.Length;
                byte[] packet = new byte[len + 8];
                packet[0] = type;
                packet[1] = (byte)(last ? 1 : 0);
                packet[2] = (byte)((len + 8) >> 8);
                packet[3] = (byte)(len + 8);
                packet[4] = (byte)(spid >> 8);
                packet[5] = (byte)spid;
                packet[6] = id++;
                Array.Copy(data, offset, packet, 8, len);
                stream.Write(packet, 0, packet.Length);
                offset += len;
            } while (offset < data.Length);
        }

        static byte[] PreLogin()
        {
            // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, terminator.
            byte[][] values = { new byte[] { 16, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            var w = new TdsWriter();
            int offset = values.Length * 5 + 1;
            for (int i = 0; i < values.Length; i++)
            {
                w.Byte((byte)i);
                w.Byte((byte)(offset >> 8)); w.Byte((byte)offset);
                w.Byte(0); w.Byte((byte)values[i].Length);
                offset += values[i].Length;
            }
            w.Byte(0xFF);
            foreach (byte[] v in values) w.Bytes(v);
            return w.ToArray();
        }

        byte[] Login(byte[] msg)
        {
            // Only the packet size is read from the login; the credentials and the requested
            // database are ignored. Every login therefore succeeds and the session reports master,
            // whereas SQL Server would check the login and switch to that database.
            packetSize = BitConverter.ToInt32(msg, 8);
            if (packetSize < 512 || packetSize > 32767) packetSize = 4096;
            var w = new TdsWriter();
            w.EnvChange(1, "master", "master");
            w.Byte(0xE3); w.UShort(8); w.Byte(7); w.Byte(5); w.Bytes(TdsWriter.Collation); w.Byte(0);
            w.EnvChange(4, packetSize.ToString(), "4096");
            var ack = new TdsWriter();
            ack.Byte(1); ack.Bytes(new byte[] { 0x74, 0, 0, 4 }); ack.BVarChar("Microsoft SQL Server"); ack.Bytes(new byte[] { 16, 0, 0x07, 0xD0 });
            byte[] a = ack.ToArray();
            w.Byte(0xAD); w.UShort((ushort)a.Length); w.Bytes(a);
            w.Bytes(Done(0, 0, 0, false));
            return w.ToArray();
        }

        static int SkipHeaders(byte[] msg, out string notifyId)
        {
            notifyId = null;
            int total = BitConverter.ToInt32(msg, 0);
            int pos = 4;
            while (pos < total)
            {
                int len = BitConverter.ToInt32(msg, pos);
                ushort headerType = BitConverter.ToUInt16(msg, pos + 4);
                if (headerType == 1)
                {
                    int idLen = BitConverter.ToUInt16(msg, pos + 6);
                    notifyId = Encoding.Unicode.GetString(msg, pos + 8, idLen);
                }
                pos += len;
            }
            return total;
        }

        byte[] SqlText(byte[] msg)
        {
            string notifyId;
            int start = SkipHeaders(msg, out notifyId);
            string sql = Encoding.Unicode.GetString(msg, start, msg.Length - start);
            return batch.Execute(sql, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), null, notifyId);
        }

        byte[] Rpc(byte[] msg)
        {
            string notifyId;
            var r = new TdsReader(msg, SkipHeaders(msg, out notifyId));
            ushort nameLen = r.UShort();
            if (nameLen != 0xFFFF) r.Skip(nameLen * 2); else r.UShort();
            r.UShort();
            var values = new List<KeyValuePair<string, object>>();
            var outputs = new List<string>();
            while (!r.End)
            {
                string name = r.BVarChar();
                byte status = r.Byte();
                object value = r.TypedValue();
                values.Add(new KeyValuePair<string, object>(name, value));
                if ((status & 1) != 0) outputs.Add(name);
            }
            // Any RPC runs as sp_executesql whatever procedure it names. The first parameter is
            // taken as the SQL text, and the second, the declarations, is skipped.
            string sql = (string)values[0].Value;
            var prms = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (int i = 2; i < values.Count; i++) prms[values[i].Key] = values[i].Value;
            // Output parameters get a value only in the BEGIN DIALOG reply, whereas SQL Server
            // would return them for every statement that sets them.
            return batch.Execute(sql, prms, outputs, notifyId);
        }

        /// <summary>
        /// Transaction requests are only acknowledged, always with descriptor 1. Nothing begins,
        /// commits or rolls back in SQLite, so unlike SQL Server a rollback keeps the earlier
        /// changes.
        /// </summary>
        static byte[] Transaction(byte[] msg)
        {
            string notifyId;
            int pos = SkipHeaders(msg, out notifyId);
            ushort request = BitConverter.ToUInt16(msg, pos);
            var w = new TdsWriter();
            byte[] descriptor = BitConverter.GetBytes(1L);
            w.Byte(0xE3);
            w.UShort(11);
            if (request == 5)
            {
                w.Byte(8); w.Byte(8); w.Bytes(descriptor); w.Byte(0);
            }
            else
            {
                w.Byte((byte)(request == 7 ? 9 : 10)); w.Byte(0); w.Byte(8); w.Bytes(descriptor);
            }
            w.Bytes(Done(0, 0, 0, false));
            return w.ToArray();
        }

        public static byte[] Done(ushort status, ushort curCmd, long count, bool more)
        {
            var w = new TdsWriter();
            w.Byte(0xFD);
            w.UShort((ushort)(status | (more ? 1 : 0)));
            w.UShort(curCmd);
            w.Long(count);
            return w.ToArray();
        }
    }

    class TdsReader
    {
        readonly byte[] data;
        int pos;

        public TdsReader(byte[] data, int pos)
        {
            this.data = data;
            this.pos = pos;
        }

        public bool End => pos >= data.Length;
        public byte Byte() => data[pos++];
        public ushort UShort() { ushort v = BitConverter.ToUInt16(data, pos); pos += 2; return v; }
        public int Int() { int v = BitConverter.ToInt32(data, pos); pos += 4; return v; }
        public void Skip(int n) => pos += n;

        public string BVarChar()
        {
            int len = Byte();
            string s = Encoding.Unicode.GetString(data, pos, len * 2);
            pos += len * 2;
            return s;
        }

        byte[] Take(int n)
        {
            byte[] b = new byte[n];
            Array.Copy(data, pos, b, 0, n);
            pos += n;
            return b;
        }

        byte[] Plp()
        {
            ulong total = BitConverter.ToUInt64(data, pos);
            pos += 8;
            if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            int chunk;
            while ((chunk = Int()) != 0) ms.Write(Take(chunk), 0, chunk);
            return ms.ToArray();
        }

        /// <summary>Reads a parameter's TYPE_INFO and value: the strings, ints, dates and GUIDs that the program sends.</summary>
        public object TypedValue()
        {
            byte type = Byte();
            switch (type)
            {
                case 0xE7: case 0xA7:
                    {
                        ushort max = UShort();
                        Skip(5);
                        byte[] raw;
                        if (max == 0xFFFF) raw = Plp();
                        else
                        {
                            ushort len = UShort();
                            raw = len == 0xFFFF ? null : Take(len);
                        }
                        if (raw == null) return DBNull.Value;
                        return type == 0xE7 ? Encoding.Unicode.GetString(raw) : Encoding.Latin1.GetString(raw);
                    }
                case 0x63:
                    {
                        Int();
                        Skip(5);
                        int len = Int();
                        return len == -1 ? (object)DBNull.Value : Encoding.Unicode.GetString(Take(len));
                    }
                case 0x26: case 0x6F: case 0x24:
                    {
                        Byte();
                        int len = Byte();
                        if (len == 0) return DBNull.Value;
                        byte[] b = Take(len);
                        if (type == 0x26) return len == 8 ? BitConverter.ToInt64(b, 0) : len == 4 ? BitConverter.ToInt32(b, 0) : len == 2 ? BitConverter.ToInt16(b, 0) : (long)b[0];
                        if (type == 0x24) return new Guid(b).ToString();
                        return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToInt32(b, 4) * 10 / 3.0)).ToString("yyyy-MM-dd HH:mm:ss.fff");
                    }
                default:
                    // Other parameter types throw here, outside Execute's error handling, so the
                    // session logs the exception and drops the connection, whereas SQL Server
                    // would accept the value.
                    throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
            }
        }
    }

    class TdsWriter
    {
        // SQL_Latin1_General_CP1_CI_AS, the collation sent at login and with every string column.
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        readonly MemoryStream ms = new MemoryStream();

        public void Byte(byte b) => ms.WriteByte(b);
        public void Bytes(byte[] b) => ms.Write(b, 0, b.Length);
        public void UShort(ushort v) => Bytes(BitConverter.GetBytes(v));
        public void Int(int v) => Bytes(BitConverter.GetBytes(v));
        public void Long(long v) => Bytes(BitConverter.GetBytes(v));
        public byte[] ToArray() => ms.ToArray();

        public void BVarChar(string s)
        {
            Byte((byte)s.Length);
            Bytes(Encoding.Unicode.GetBytes(s));
        }

        public void UsVarChar(string s)
        {
            UShort((ushort)s.Length);
            Bytes(Encoding.Unicode.GetBytes(s));
        }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            var e = new TdsWriter();
            e.Byte(type); e.BVarChar(newValue); e.BVarChar(oldValue);
            byte[] b = e.ToArray();
            Byte(0xE3); UShort((ushort)b.Length); Bytes(b);
        }

        public void Error(string text)
        {
            var e = new TdsWriter();
            // Every error carries number 50000 whatever failed, so SqlException.Number never shows
            // SQL Server's own codes.
            e.Int(50000); e.Byte(1); e.Byte(16); e.UsVarChar(text); e.BVarChar("standin"); e.BVarChar(""); e.Int(1);
            byte[] b = e.ToArray();
            Byte(0xAA); UShort((ushort)b.Length); Bytes(b);
        }
    }
}
