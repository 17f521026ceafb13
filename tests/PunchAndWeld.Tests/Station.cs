using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PunchAndWeld;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PunchAndWeld.Tests
{
    /// <summary>
    /// Drives FrmDoorSill as Program starts it, on the SQL Server stand-in, and answers the
    /// dialogs and message boxes that it opens.
    /// </summary>
    public static class Station
    {
        public const string StationId = "11111111-1111-1111-1111-111111111111";

        static readonly string LogDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");

        public static void Sql(string sql, params object[] values)
        {
            Scalar(sql, values);
        }

        public static object Scalar(string sql, params object[] values)
        {
            using (var conn = new SqlConnection(DBUtility.SqlHelper.SqlConnString))
            using (var cmd = new SqlCommand(sql, conn))
            {
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                conn.Open();
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>Empties every table and the logs, then puts in the station of App.config.</summary>
        public static void Reset()
        {
            foreach (string table in new[] { "tb_Station", "tb_Product", "tb_PunchAndStation", "tb_Plan_Punch", "tb_Plan_Punch_214",
                "tb_Punch_Code_Record", "tb_Punch_Code_Record_Del", "tb_Punch_Code_Record_BF", "tb_Punch_Code_Record2",
                "tb_Punch_Code_Record_DoorSill_214", "tb_StockIn", "tb_InspectResult", "tb_BarCode", "v_Code", "tb_Box_Record",
                "tb_Box_WheelBrow", "tb_ScanRecord_Laser", "tb_ScanRecord_LaserL", "tb_ToWmsRecord", "tb_Signal", "tb_SpecialVisual",
                "tb_SpecialHybrid", "tb_SpcialStockNo", "tb_SpcialNotFacStockNo", "tb_Assembly_254" })
                Sql("delete from " + table);
            Sql("insert into tb_Station (StationID, StationNo, Des) values (@p0, 'ZP80', '门槛冲孔')", StationId);
            if (Directory.Exists(LogDir)) Directory.Delete(LogDir, true);
        }

        /// <summary>What the error log holds: empty while no data call landed in its catch.</summary>
        public static string ErrorLog()
        {
            return Directory.Exists(LogDir) ? string.Concat(Directory.GetFiles(LogDir, "Err*").Select(File.ReadAllText)) : "";
        }

        public static FrmDoorSill Open()
        {
            var form = new FrmDoorSill();
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static T Get<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        public static void Call(object form, string method, params object[] args)
        {
            form.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
        }

        /// <summary>Types into a box and presses a key there, as the scanner does.</summary>
        public static void Key(Form form, string box, string text, Keys key = Keys.Return)
        {
            TextBox textBox = Get<TextBox>(form, box);
            textBox.Text = text;
            Call(form, box + "_KeyDown", textBox, new KeyEventArgs(key));
        }

        /// <summary>
        /// Runs an action; each dialog or message box that opens meanwhile gets the next answer.
        /// Returns the texts of the message boxes met, in order.
        /// </summary>
        public static string[] Answer(Action action, params Action<Form>[] answers)
        {
            var texts = new System.Collections.Generic.List<string>();
            var queue = new System.Collections.Generic.Queue<Action<Form>>(answers);
            var acting = new System.Collections.Generic.HashSet<Form>();
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !acting.Contains(f));
                if (top == null || queue.Count == 0) return;
                if (top.GetType().Name.Contains("MessageBox")) texts.Add(MessageText(top));
                Action<Form> answer = queue.Dequeue();
                acting.Add(top);
                // Answered from the message loop, not inside Tick: Mono fires no Tick while one runs,
                // and an answer may open the next dialog.
                top.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        answer(top);
                    }
                    finally
                    {
                        acting.Remove(top);
                    }
                }));
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            Assert.Empty(queue);
            return texts.ToArray();
        }

        static string MessageText(Form box)
        {
            FieldInfo field = box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).First(f => f.Name.Contains("msgbox_text"));
            return (string)field.GetValue(box);
        }

        /// <summary>Answers a message box with OK.</summary>
        public static readonly Action<Form> Ok = f => f.DialogResult = DialogResult.OK;

        public static readonly Action<Form> Cancel = f => f.DialogResult = DialogResult.Cancel;

        /// <summary>Types a text into the dialog's text box and presses Enter there.</summary>
        public static Action<Form> Type(string text)
        {
            return f =>
            {
                TextBox box = (TextBox)f.Controls.Find("textBox1", true)[0];
                box.Text = text;
                Call(f, "textBox1_KeyDown", box, new KeyEventArgs(Keys.Return));
            };
        }

        /// <summary>Closes a dialog without finishing it.</summary>
        public static readonly Action<Form> Close = f => f.Close();

        /// <summary>Pumps the window's messages until the condition holds or the seconds pass.</summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 10)
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return condition();
        }
    }
}
