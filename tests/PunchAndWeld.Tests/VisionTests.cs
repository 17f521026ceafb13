/*
 * Checks the door sill form when the vision system is enabled: each test opens the form through
 * Station, keys an order number and then a barcode, and reads printed labels from captured console
 * output and results from the database. The constructor calls Station.Reset and Parts.Order,
 * switches IsHaveVisual to 1 and then redirects the console, and Dispose undoes this in reverse.
 * PassVision stands in for a vision pass by clearing ToVisual on unprinted records, and the
 * program is expected to print a label in response.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace PunchAndWeld.Tests
{
    public class VisionTests : IDisposable
    {
        /// <summary>
        /// Collects everything the program writes to the console; the tests look for label blocks
        /// such as "[label aaa1.grf]" and key=value lines in it.
        /// </summary>
        readonly StringWriter labels = new StringWriter();
        /// <summary>
        /// Kept before the redirect so that Dispose can put the console back.
        /// </summary>
        readonly TextWriter stdout = Console.Out;

        public VisionTests()
        {
            Station.Reset();
            Parts.Order("A2477900588-01");
            Setting("IsHaveVisual", "1");
            // Done after the setup calls, so their console output does not reach labels.
            Console.SetOut(labels);
        }

        public void Dispose()
        {
            Console.SetOut(stdout);
            Setting("IsHaveVisual", "0");
            // Stops the SqlDependency listener for the current connection string.
            System.Data.SqlClient.SqlDependency.Stop(DBUtility.SqlHelper.SqlConnString);
        }

        /// <summary>
        /// Changes an appSetting in the configuration that the program has loaded (Mono builds
        /// ConfigurationManager.AppSettings anew from it on every read).
        /// </summary>
        public static void Setting(string key, string value)
        {
            // Reaches the non-public ConfigurationSystem, then its first non-public instance field
            // of type Configuration; a missing field or a missing key throws here.
            object system = typeof(ConfigurationManager).GetProperty("ConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var config = (Configuration)system.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                .First(f => f.FieldType == typeof(Configuration)).GetValue(system);
            config.AppSettings.Settings[key].Value = value;
        }

        static void PassVision()
        {
            // The condition never holds, so this waits out the whole period and gives the program
            // time to save the scanned record.
            Station.WaitFor(() => false, 2);
            Station.Sql("update tb_Punch_Code_Record set ToVisual = 0 where PrintTime is null");
        }

        [Fact]
        public void ScannedPartIsPrintedWhenTheVisionSystemPassesIt()
        {
            // Serial numbers take the form order.yyMMdd.counter, so on a given day the first is
            // "A2477900588-01.<day>.000001".
            string day = DateTime.Now.ToString("yyMMdd");
            using (FrmDoorSill form = Station.Open())
            {
                Station.Key(form, "textBox2", Parts.OrderNo);
                Station.Key(form, "textBox1", Parts.Barcode);
                // Before the vision pass the record exists but has no print time.
                Assert.Equal(DBNull.Value, Station.Scalar("select PrintTime from tb_Punch_Code_Record where barcode = @p0", Parts.Barcode));
                PassVision();
                Assert.True(Station.WaitFor(() => labels.ToString().Contains("[label aaa1.grf]")), labels.ToString());
                Assert.Contains("SerialNo=A2477900588-01." + day + ".000001", labels.ToString());
                Assert.Contains("Des=X247S", labels.ToString());
                Assert.Equal("A2477900588-01." + day + ".000001", Station.Scalar("select SerialNo from tb_Punch_Code_Record where PrintTime is not null"));
                Assert.Equal(1, Convert.ToInt32(Station.Scalar("select CompleteCount from tb_Plan_Punch")));

                // A second barcode is accepted once the first label is printed, and the counter
                // moves on to 000002.
                Station.Key(form, "textBox1", "1234567890KLMNOPQRST");
                PassVision();
                Assert.True(Station.WaitFor(() => labels.ToString().Contains(".000002")), labels.ToString());
                Assert.Equal(2, Convert.ToInt32(Station.Scalar("select CompleteCount from tb_Plan_Punch")));
                Assert.Equal("", Station.ErrorLog());
            }
        }

        [Fact]
        public void NextScanIsRefusedWhileARecordWaitsForItsLabel()
        {
            using (FrmDoorSill form = Station.Open())
            {
                Station.Key(form, "textBox2", Parts.OrderNo);
                Station.Key(form, "textBox1", Parts.Barcode);
                // Keys a second barcode while the first still waits for its label, answers each
                // dialog with Station.Ok and returns the texts shown.
                string[] texts = Station.Answer(() => Station.Key(form, "textBox1", "1234567890KLMNOPQRST"), Station.Ok);
                Assert.Equal(new[] { "存在未打印标签的产品，不允许扫描！" }, texts);
                // The refused scan leaves no record behind.
                Assert.Equal(1, Convert.ToInt32(Station.Scalar("select count(*) from tb_Punch_Code_Record")));
                Assert.Equal("", labels.ToString());

                PassVision();
                Assert.True(Station.WaitFor(() => labels.ToString().Contains("[label aaa1.grf]")), labels.ToString());
                // The refused barcode never reaches a label, even after the vision pass.
                Assert.DoesNotContain("oneBarCode=1234567890KLMNOPQRST", labels.ToString());
                Assert.Contains("oneBarCode=" + Parts.Barcode, labels.ToString());
            }
        }

        [Fact]
        public void NoticeThatComesWhileTheDatabaseIsUnreachableIsLogged()
        {
            // SqlConnString is a public static field, so changing it redirects every later
            // database call the program makes.
            FieldInfo connString = typeof(DBUtility.SqlHelper).GetField("SqlConnString");
            string reachable = DBUtility.SqlHelper.SqlConnString;
            using (FrmDoorSill form = Station.Open())
            {
                Station.Key(form, "textBox2", Parts.OrderNo);
                Station.Key(form, "textBox1", Parts.Barcode);
                // Waits for the scanned record to be saved before the database is cut off.
                Station.WaitFor(() => false, 2);
                // The database goes out of reach for the program once the record has been saved.
                connString.SetValue(null, reachable.Replace(",14330;", ",1;") + ";Connect Timeout=1");
                try
                {
                    // Uses the reachable string, so this update still lands and raises a change
                    // notification that the program must now handle without a database.
                    using (var conn = new System.Data.SqlClient.SqlConnection(reachable))
                    using (var cmd = new System.Data.SqlClient.SqlCommand("update tb_Punch_Code_Record set ToVisual = 0", conn))
                    {
                        conn.Open();
                        cmd.ExecuteNonQuery();
                    }
                    Assert.True(Station.WaitFor(() => Station.ErrorLog().Contains("SqlDependencyWatch")), Station.ErrorLog());
                }
                finally
                {
                    // Restored in finally, so Dispose and later tests use the working string.
                    connString.SetValue(null, reachable);
                }
            }
        }
    }
}
