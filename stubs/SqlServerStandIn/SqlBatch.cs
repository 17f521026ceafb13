// Stand-in for SQL Server's query engine: takes the program's T-SQL as written, rewrites what
// SQLite lacks (TOP, NOLOCK hints, dbo./linked-server prefixes, #temp tables, isnull, the
// DECLARE/SET/IF batch), runs it on the SQLite file and encodes the answers as TDS tokens,
// typed from the declared column types. It also plays Service Broker for SqlDependency:
// a SELECT that carries a notification request subscribes to its tables, and the next change
// to one of them queues a QueryNotification message for WAITFOR(RECEIVE ...).
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    class SqlBatch : IDisposable
    {
        static string dbPath;
        readonly SqliteConnection conn;
        // True once the client has sent more (an attention): a waiting RECEIVE then answers at once.
        readonly Func<bool> interrupted;
        const RegexOptions I = RegexOptions.IgnoreCase;

        public static void Open(string file, string schemaFile)
        {
            bool isNew = !File.Exists(file);
            dbPath = file;
            using (var b = new SqlBatch(() => false))
            {
                b.Scalar("PRAGMA journal_mode=WAL", null);
                if (isNew) b.Run(Split(Translate(File.ReadAllText(schemaFile))), new Dictionary<string, object>(), new TdsWriter(), new HashSet<string>());
            }
        }

        public SqlBatch(Func<bool> interrupted)
        {
            this.interrupted = interrupted;
            conn = new SqliteConnection("Data Source=" + dbPath + ";Default Timeout=30");
            conn.Open();
            // getdate yields text, so a bare SELECT getdate() column reaches the client as
            // nvarchar, whereas SQL Server sends datetime.
            conn.CreateFunction("getdate", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            conn.CreateFunction("newid", () => Guid.NewGuid().ToString());
            conn.CreateFunction("charindex", (string find, string text) => find == null || text == null ? 0L : text.IndexOf(find, StringComparison.OrdinalIgnoreCase) + 1L);
            // A negative length gives an empty string here, whereas SQL Server raises an error.
            conn.CreateFunction("substring", (string text, long start, long length) =>
            {
                if (text == null) return null;
                long from = Math.Max(start, 1), to = Math.Min(start + length, text.Length + 1);
                return to <= from ? "" : text.Substring((int)from - 1, (int)(to - from));
            });
        }

        public void Dispose() => conn.Dispose();

        public byte[] Execute(string sql, Dictionary<string, object> prms, List<string> outputs, string notifyId)
        {
            var w = new TdsWriter();
            try
            {
                if (!Broker(sql, prms, outputs, w))
                {
                    var read = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    Run(Split(Translate(sql)), prms, w, read);
                    if (notifyId != null) Notifications.Subscribe(notifyId, read);
                }
                w.Bytes(TdsSession.Done(0, 0, 0, false));
            }
            catch (Exception ex)
            {
                Program.Log("cannot run: " + sql.Trim() + Environment.NewLine + "  reason: " + ex.Message);
                w.Error(ex.Message);
                w.Bytes(TdsSession.Done(0x02, 0, 0, false));
            }
            return w.ToArray();
        }

        /// <summary>The Service Broker statements that SqlDependency.Start and its listener send.</summary>
        bool Broker(string sql, Dictionary<string, object> prms, List<string> outputs, TdsWriter w)
        {
            if (sql.Contains("is_broker_enabled"))
            {
                WriteResult(w, new[] { "is_broker_enabled" }, new[] { Col.Bit }, new List<object[]> { new object[] { 1L } });
            }
            else if (sql.Contains("WAITFOR(RECEIVE"))
            {
                // The queue named in the RECEIVE is ignored, so every connection takes from one
                // shared message queue.
                string xml = Notifications.Receive(Convert.ToInt32(prms["@p2"]), interrupted);
                var rows = new List<object[]>();
                if (xml != null) rows.Add(new object[] { "http://schemas.microsoft.com/SQL/Notifications/QueryNotification", Guid.NewGuid(), xml });
                WriteResult(w, new[] { "message_type_name", "conversation_handle", "message_body" }, new[] { Col.NVarChar, Col.Guid, Col.Xml }, rows);
            }
            else if (sql.Contains("BEGIN DIALOG"))
            {
                // Only hands back a fresh GUID as the output handle; no conversation exists behind
                // it.
                w.Byte(0xAC); w.UShort(2); w.BVarChar(outputs[0]); w.Byte(1); w.Int(0); w.UShort(0);
                w.Byte(0x24); w.Byte(16); w.Byte(16); w.Bytes(Guid.NewGuid().ToByteArray());
            }
            else if (!Regex.IsMatch(sql, @"\b(CREATE\s+PROCEDURE|DROP\s+(SERVICE|QUEUE|PROCEDURE)|END\s+CONVERSATION)\b", I))
            {
                return false;
            }
            // CREATE PROCEDURE, DROP SERVICE, DROP QUEUE, DROP PROCEDURE and END CONVERSATION also
            // land here and succeed without doing anything, whereas SQL Server would create or
            // drop the object.
            return true;
        }

        public static string Translate(string sql)
        {
            string s = Regex.Replace(sql, @"IF\s+OBJECT_ID\s*\(\s*'[^']*?#(\w+)'\s*\)\s+IS\s+NOT\s+NULL\s+DROP\s+TABLE\s+#\w+", "DROP TABLE IF EXISTS #$1;", I);
            s = Regex.Replace(s, @"\bcreate\s+table\s+#", "CREATE TEMP TABLE #", I);
            s = Regex.Replace(s, @"(?<![\w""'])#(\w+)", "\"#$1\"");
            s = Regex.Replace(s, @"\bWITH\s*\(\s*NOLOCK\s*\)", " ", I);
            s = Regex.Replace(s, @"(?:\[[^\]]*\]\s*\.\s*)*(?:\[dbo\]|\bdbo\b)\s*\.", "", I);
            s = Regex.Replace(s, @"\bisnull\s*\(", "ifnull(", I);
            s = Regex.Replace(s, @"\bint\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)\s*PRIMARY\s+KEY", "INTEGER PRIMARY KEY AUTOINCREMENT", I);
            s = Regex.Replace(s, @"DEFAULT\s*\(\s*getdate\s*\(\s*\)\s*\)", "DEFAULT (strftime('%Y-%m-%d %H:%M:%f','now','localtime'))", I);
            List<string> t = Tokens(s);
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].StartsWith("'")) t[i] = IsoDate(t[i]);
                if (!Is(t[i], "SELECT")) continue;
                int j = Next(t, i);
                if (j < 0 || !Is(t[j], "TOP")) continue;
                int k = Next(t, j), last = k;
                string n = t[k];
                if (n == "(") { n = t[Next(t, k)]; last = Next(t, Next(t, k)); }
                for (int x = j; x <= last; x++) t[x] = "";
                int depth = 0, e = last + 1;
                for (; e < t.Count; e++)
                {
                    if (t[e] == "(") depth++;
                    else if (t[e] == ")") { if (depth-- == 0) break; }
                    else if (depth == 0 && (t[e] == ";" || Regex.IsMatch(t[e], @"^(INSERT|UPDATE|DELETE|DECLARE|IF|CREATE|DROP|BEGIN|END|SELECT)$", I))) break;
                }
                t.Insert(e, " LIMIT " + n + " ");
            }
            return string.Concat(t);
        }

        /// <summary>Rewrites a date literal written in a culture's format (M/d/yyyy, yyyy/M/d) as yyyy-MM-dd HH:mm:ss.</summary>
        static string IsoDate(string literal)
        {
            string v = literal.Trim('\'');
            string[] formats = { "M/d/yyyy H:mm:ss", "M/d/yyyy h:mm:ss tt", "yyyy/M/d H:mm:ss", "d/M/yyyy H:mm:ss", "yyyy-MM-dd HH:mm:ss" };
            DateTime d;
            if (Regex.IsMatch(v, @"^\d{1,4}/\d{1,2}/\d{1,4} \d") && DateTime.TryParseExact(v, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return "'" + d.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            return literal;
        }

        static List<string> Tokens(string s)
        {
            return Regex.Matches(s, @"'(?:[^']|'')*'|""[^""]*""|\[[^\]]*\]|--[^\n]*|/\*.*?\*/|\s+|[\w@#$.]+|.", RegexOptions.Singleline)
                .Select(m => m.Value).ToList();
        }

        static bool Is(string token, string word) => string.Equals(token, word, StringComparison.OrdinalIgnoreCase);

        static int Next(List<string> t, int i)
        {
            for (int j = i + 1; j < t.Count; j++)
                if (t[j].Trim().Length > 0) return j;
            return -1;
        }

        /// <summary>Splits a batch into statements: at ';' and at each statement keyword at paren depth 0.</summary>
        public static List<string> Split(string s)
        {
            var list = new List<string>();
            var cur = new StringBuilder();
            string head = null, prev = "";
            bool insertHasSelect = false;
            int depth = 0, cases = 0;
            foreach (string tok in Tokens(s))
            {
                if (tok.StartsWith("--") || tok.StartsWith("/*")) continue;
                if (tok.Trim().Length == 0) { cur.Append(tok); continue; }
                string u = tok.ToUpperInvariant();
                bool start = false;
                if (tok == "(") depth++;
                else if (tok == ")") depth--;
                else if (depth == 0)
                {
                    if (tok == ";") { Flush(list, cur); head = null; prev = ""; continue; }
                    if (u == "CASE") cases++;
                    else if (u == "END" && cases > 0) cases--;
                    else if (u == "INSERT" || u == "UPDATE" || u == "DELETE" || u == "CREATE" || u == "DROP" || u == "DECLARE" || u == "BEGIN" || u == "END") start = true;
                    else if (u == "IF") start = prev != "TABLE";
                    else if (u == "SET") start = head != "UPDATE";
                    else if (u == "SELECT")
                    {
                        start = !(head == "INSERT" && !insertHasSelect) && prev != "UNION" && prev != "ALL";
                        insertHasSelect = true;
                    }
                }
                if (start || head == null)
                {
                    if (start) Flush(list, cur);
                    head = u;
                    insertHasSelect = false;
                }
                cur.Append(tok);
                prev = u;
            }
            Flush(list, cur);
            return list;
        }

        static void Flush(List<string> list, StringBuilder cur)
        {
            if (cur.ToString().Trim().Length > 0) list.Add(cur.ToString().Trim());
            cur.Clear();
        }

        /// <summary>Runs statements in order; DECLARE, SET @v = … and IF … BEGIN … END are interpreted here.</summary>
        void Run(List<string> stmts, Dictionary<string, object> prms, TdsWriter w, HashSet<string> read)
        {
            for (int i = 0; i < stmts.Count; i++)
            {
                string st = stmts[i];
                string head = Regex.Match(st, @"^\w+").Value.ToUpperInvariant();
                Match set = Regex.Match(st, @"^SET\s+(@\w+)\s*=\s*(.*)$", I | RegexOptions.Singleline);
                // Declares only the first variable named, and always as NULL. An initial value
                // such as DECLARE @n int = 5 is dropped, whereas SQL Server assigns it.
                if (head == "DECLARE") prms[Regex.Match(st, @"@\w+").Value] = DBNull.Value;
                else if (set.Success) prms[set.Groups[1].Value] = Scalar("SELECT " + set.Groups[2].Value, prms);
                else if (head == "IF")
                {
                    bool ok = Convert.ToInt64(Scalar("SELECT CASE WHEN " + st.Substring(2) + " THEN 1 ELSE 0 END", prms)) == 1;
                    int from = i + 1, to = i + 2;
                    if (from < stmts.Count && Is(stmts[from], "BEGIN"))
                    {
                        from++;
                        for (int level = 1; to < stmts.Count && level > 0; to++)
                        {
                            if (Is(stmts[to], "BEGIN")) level++;
                            if (Is(stmts[to], "END")) level--;
                        }
                    }
                    if (ok) Run(stmts.GetRange(from, Math.Max(0, Math.Min(to, stmts.Count) - from)), prms, w, read);
                    i = to - 1;
                }
                else if (head != "BEGIN" && head != "END") Statement(st, prms, w, read);
            }
        }

        SqliteCommand Command(string sql, Dictionary<string, object> prms)
        {
            SqliteCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            if (prms != null)
            {
                foreach (string name in Regex.Matches(sql, @"@\w+").Select(m => m.Value).Distinct())
                {
                    object v;
                    if (prms.TryGetValue(name, out v)) cmd.Parameters.AddWithValue(name, v);
                }
            }
            return cmd;
        }

        object Scalar(string sql, Dictionary<string, object> prms)
        {
            using (SqliteCommand cmd = Command(sql, prms))
            {
                return cmd.ExecuteScalar() ?? DBNull.Value;
            }
        }

        void Statement(string sql, Dictionary<string, object> prms, TdsWriter w, HashSet<string> read)
        {
            string head = Regex.Match(sql, @"^\w+").Value.ToUpperInvariant();
            using (SqliteCommand cmd = Command(sql, prms))
            {
                if (head == "SELECT")
                {
                    using (SqliteDataReader rd = cmd.ExecuteReader())
                    {
                        var names = new string[rd.FieldCount];
                        var decl = new string[rd.FieldCount];
                        var rows = new List<object[]>();
                        for (int c = 0; c < names.Length; c++) names[c] = rd.GetName(c);
                        while (rd.Read())
                        {
                            var row = new object[names.Length];
                            for (int c = 0; c < names.Length; c++)
                            {
                                row[c] = rd.GetValue(c);
                                // Declared types come from the first row only, so every column of
                                // an empty result is sent as nvarchar, whereas SQL Server sends
                                // the real types.
                                if (rows.Count == 0) decl[c] = rd.GetDataTypeName(c);
                            }
                            rows.Add(row);
                        }
                        var types = new Col[names.Length];
                        for (int c = 0; c < names.Length; c++) types[c] = TypeOf(decl[c], rows.Select(r => r[c]));
                        WriteResult(w, names, types, rows);
                    }
                    foreach (Match m in Regex.Matches(sql, @"\b(?:FROM|JOIN)\s+\[?(\w+)", I)) read.Add(m.Groups[1].Value);
                    return;
                }
                int count = cmd.ExecuteNonQuery();
                Match dml = Regex.Match(sql, @"^(INSERT\s+INTO|UPDATE|DELETE\s+FROM|DELETE)\s+\[?(\w+)", I);
                if (!dml.Success)
                {
                    w.Bytes(TdsSession.Done(0, 0, 0, true));
                    return;
                }
                ushort cmdCode = head == "INSERT" ? (ushort)0xC3 : head == "DELETE" ? (ushort)0xC4 : (ushort)0xC5;
                w.Bytes(TdsSession.Done(0x10, cmdCode, count, true));
                if (count > 0) Notifications.Changed(dml.Groups[2].Value, head.ToLowerInvariant());
            }
        }

        public enum Col { Int, BigInt, Bit, DateTime, Float, NVarChar, Guid, Xml }

        /// <summary>The SQL Server type of a column: from its declared type, else from its values.</summary>
        static Col TypeOf(string decl, IEnumerable<object> values)
        {
            string d = (decl ?? "").ToLowerInvariant();
            if (d == "bigint") return Col.BigInt;
            if (d.Contains("int")) return Col.Int;
            if (d == "bit") return Col.Bit;
            if (d.Contains("date") || d.Contains("time")) return Col.DateTime;
            // uniqueidentifier columns come back as nvarchar text, where SQL Server sends a Guid.
            // Decimal and money columns come back as float.
            if (d.Contains("char") || d.Contains("text") || d.Contains("unique")) return Col.NVarChar;
            if (d.Contains("real") || d.Contains("float") || d.Contains("dec") || d.Contains("num") || d.Contains("money")) return Col.Float;
            object v = values.FirstOrDefault(x => !(x is DBNull));
            if (v is long) return values.All(x => x is DBNull || ((long)x >= int.MinValue && (long)x <= int.MaxValue)) ? Col.Int : Col.BigInt;
            if (v is double) return Col.Float;
            return Col.NVarChar;
        }

        static void WriteResult(TdsWriter w, string[] names, Col[] types, List<object[]> rows)
        {
            w.Byte(0x81);
            w.UShort((ushort)names.Length);
            for (int c = 0; c < names.Length; c++)
            {
                w.Int(0);
                w.UShort(0x0001);
                switch (types[c])
                {
                    case Col.Int: w.Byte(0x26); w.Byte(4); break;
                    case Col.BigInt: w.Byte(0x26); w.Byte(8); break;
                    case Col.Bit: w.Byte(0x68); w.Byte(1); break;
                    case Col.DateTime: w.Byte(0x6F); w.Byte(8); break;
                    case Col.Float: w.Byte(0x6D); w.Byte(8); break;
                    case Col.Guid: w.Byte(0x24); w.Byte(16); break;
                    case Col.Xml: w.Byte(0xF1); w.Byte(0); break;
                    default: w.Byte(0xE7); w.UShort(8000); w.Bytes(TdsWriter.Collation); break;
                }
                w.BVarChar(names[c]);
            }
            foreach (object[] row in rows)
            {
                w.Byte(0xD1);
                for (int c = 0; c < names.Length; c++) WriteValue(w, types[c], row[c]);
            }
            w.Bytes(TdsSession.Done(0x10, 0xC1, rows.Count, true));
        }

        static void WriteValue(TdsWriter w, Col type, object v)
        {
            bool isNull = v == null || v is DBNull;
            switch (type)
            {
                case Col.Int: case Col.BigInt: case Col.Bit: case Col.Float: case Col.DateTime: case Col.Guid:
                    if (isNull) { w.Byte(0); return; }
                    break;
                case Col.Xml:
                    if (isNull) { w.Long(-1); return; }
                    byte[] xml = Encoding.Unicode.GetBytes((string)v);
                    w.Long(xml.Length); w.Int(xml.Length); w.Bytes(xml); w.Int(0);
                    return;
                default:
                    if (isNull) { w.UShort(0xFFFF); return; }
                    byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
                    // Text over 8000 bytes (4000 characters) is cut off, whereas SQL Server would
                    // send an nvarchar(max) value in full.
                    if (text.Length > 8000) Array.Resize(ref text, 8000);
                    w.UShort((ushort)text.Length); w.Bytes(text);
                    return;
            }
            switch (type)
            {
                case Col.Int: w.Byte(4); w.Int(Convert.ToInt32(v, CultureInfo.InvariantCulture)); break;
                case Col.BigInt: w.Byte(8); w.Long(Convert.ToInt64(v, CultureInfo.InvariantCulture)); break;
                case Col.Bit: w.Byte(1); w.Byte((byte)(Convert.ToInt64(v, CultureInfo.InvariantCulture) != 0 ? 1 : 0)); break;
                case Col.Float: w.Byte(8); w.Bytes(BitConverter.GetBytes(Convert.ToDouble(v, CultureInfo.InvariantCulture))); break;
                case Col.Guid: w.Byte(16); w.Bytes(((Guid)v).ToByteArray()); break;
                case Col.DateTime:
                    DateTime d = DateTime.Parse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    w.Byte(8);
                    w.Int((d.Date - new DateTime(1900, 1, 1)).Days);
                    w.Int((int)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
                    break;
            }
        }
    }

    /// <summary>Query-notification subscriptions and the Service Broker queue that delivers their messages.</summary>
    static class Notifications
    {
        static readonly object gate = new object();
        static readonly List<KeyValuePair<string, HashSet<string>>> subscriptions = new List<KeyValuePair<string, HashSet<string>>>();
        static readonly Queue<string> messages = new Queue<string>();

        public static void Subscribe(string id, HashSet<string> tables)
        {
            lock (gate) subscriptions.Add(new KeyValuePair<string, HashSet<string>>(id, tables));
        }

        public static void Changed(string table, string info)
        {
            lock (gate)
            {
                foreach (var sub in subscriptions.Where(s => s.Value.Contains(table)).ToList())
                {
                    subscriptions.Remove(sub);
                    // The id and database_id are fixed at 1 in every message, unlike SQL Server's
                    // real values.
                    messages.Enqueue("<qn:QueryNotification xmlns:qn=\"http://schemas.microsoft.com/SQL/Notifications/QueryNotification\" id=\"1\" type=\"change\" source=\"data\" info=\""
                        + info + "\" database_id=\"1\"><qn:Message>" + System.Security.SecurityElement.Escape(sub.Key) + "</qn:Message></qn:QueryNotification>");
                }
                Monitor.PulseAll(gate);
            }
        }

        public static string Receive(int timeoutMs, Func<bool> interrupted)
        {
            DateTime until = DateTime.Now.AddMilliseconds(timeoutMs);
            lock (gate)
            {
                while (messages.Count == 0)
                {
                    int left = (int)(until - DateTime.Now).TotalMilliseconds;
                    if (left <= 0 || interrupted()) return null;
                    Monitor.Wait(gate, Math.Min(left, 100));
                }
                return messages.Dequeue();
            }
        }
    }
}
