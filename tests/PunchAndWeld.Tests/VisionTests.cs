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
        readonly StringWriter labels = new StringWriter();
        readonly TextWriter stdout = Console.Out;

        public VisionTests()
        {
            Station.Reset();
            Parts.Order("A2477900588-01");
            Setting("IsHaveVisual", "1");
            Console.SetOut(labels);
        }

        public void Dispose()
        {
            Console.SetOut(stdout);
            Setting("IsHaveVisual", "0");
            System.Data.SqlClient.SqlDependency.Stop(DBUtility.SqlHelper.SqlConnString);
        }

        /// <summary>
        /// Changes an appSetting in the configuration that the program has loaded (Mono builds
        /// ConfigurationManager.AppSettings anew from it on every read).
        /// </summary>
        public static void Setting(string key, string value)
        {
            object system = typeof(ConfigurationManager).GetProperty("ConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var config = (Configuration)system.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                .First(f => f.FieldType == typeof(Configuration)).GetValue(system);
            config.AppSettings.Settings[key].Value = value;
        }

        [Fact]
        public void ScannedPartIsPrintedWhenTheVisionSystemPassesIt()
        {
            using (FrmDoorSill form = Station.Open())
            {
                Station.Key(form, "textBox2", "A20261213");
                Station.Key(form, "textBox1", Parts.Barcode);
                Assert.Equal(1, Convert.ToInt32(Station.Scalar("select count(*) from tb_Punch_Code_Record where PrintTime is null")));
                Station.WaitFor(() => false);
                Assert.True(labels.ToString() == "", labels.ToString());

                Station.Sql("update tb_Punch_Code_Record set ToVisual = 0");
                Assert.True(Station.WaitFor(() => labels.ToString().Contains("[label aaa1.grf]")), labels.ToString());
                string serial = "A2477900588-01." + DateTime.Now.ToString("yyMMdd") + ".000001";
                Assert.Contains("SerialNo=" + serial, labels.ToString());
                Assert.Equal(serial, Station.Scalar("select SerialNo from tb_Punch_Code_Record where PrintTime is not null"));
                Assert.Equal(1, Convert.ToInt32(Station.Scalar("select CompleteCount from tb_Plan_Punch")));
                Assert.Equal("", Station.ErrorLog());
            }
        }
    }
}
