/*
 * Drives the FrmDoorSill window through its key and click handlers against a seeded order of five.
 * Scanning an order fills the plan and count lists. Scanning a part saves a punch record with a
 * serial and prints a label. Extra-part scans, the re-punch password and the reprint box are
 * answered through Station.Answer. Labels are read from Console.Out, which each test redirects
 * into a StringWriter before opening the window, and Dispose closes the window and restores the
 * console.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PunchAndWeld.Tests
{
    /// <summary>FrmDoorSill without a vision station: order scan, part scan, other parts, password and reprint.</summary>
    public class ScreenTests : IDisposable
    {
        /// <summary>
        /// Collects what is printed during a test; empty text means no label was printed.
        /// </summary>
        readonly StringWriter labels = new StringWriter();
        /// <summary>
        /// Kept so that Dispose can put the console back for later tests.
        /// </summary>
        readonly TextWriter stdout = Console.Out;
        readonly FrmDoorSill form;
        /// <summary>
        /// The expected first serial: the part number, today as yyMMdd, then 000001.
        /// </summary>
        readonly string serial1 = "A2548850000." + DateTime.Now.ToString("yyMMdd") + ".000001";

        /// <summary>
        /// The console is redirected before the window opens, so any output from opening also lands
        /// in labels.
        /// </summary>
        public ScreenTests()
        {
            Station.Reset();
            Parts.Order("A2548850000");
            Console.SetOut(labels);
            form = Station.Open();
        }

        public void Dispose()
        {
            form.Dispose();
            Console.SetOut(stdout);
        }

        /// <summary>
        /// Flattens each list row into its subitem texts joined by "|", for example order, part,
        /// count 5 and name for the plan list.
        /// </summary>
        static string[] Items(ListView list)
        {
            return list.Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray();
        }

        [Fact]
        public void OrderScanListsTheUnfinishedPlansAndEveryPlansCount()
        {
            // Adds a second plan to the order, with IsFinish 1 and another part number. Only the
            // seeded plan is expected in the plan list, while the count list shows both plans at
            // 0.
            Parts.Plan("p2", "A2548850200", 1, "2026-12-13 09:00:00");
            Station.Key(form, "textBox2", Parts.OrderNo);
            Assert.Equal(new[] { "A20261213|A2548850000|5|门槛总成" }, Items(Station.Get<ListView>(form, "listView1")));
            Assert.Equal(new[] { "A2548850000|0", "A2548850200|0" }, Items(Station.Get<ListView>(form, "listView2")));
        }

        [Fact]
        public void OrderScanRefusesAnEmptyBoxAnUnknownOrderAndAFinishedOne()
        {
            // A blank box, an unknown order and an order whose plans are all finished each raise
            // one message box, answered OK. The plan list stays empty.
            Assert.Equal(new[] { "订单号不能为空！" }, Station.Answer(() => Station.Key(form, "textBox2", " "), Station.Ok));
            Assert.Equal(new[] { "订单号不存在，请重新扫描！" }, Station.Answer(() => Station.Key(form, "textBox2", "NOORDER"), Station.Ok));
            Station.Sql("update tb_Plan_Punch set IsFinish = 1");
            Assert.Equal(new[] { "订单已完成，请扫描其他订单！" }, Station.Answer(() => Station.Key(form, "textBox2", Parts.OrderNo), Station.Ok));
            Assert.Empty(Station.Get<ListView>(form, "listView1").Items);
        }

        [Fact]
        public void PartScanSavesTheRecordCountsThePlanAndPrintsItsLabel()
        {
            // A part scan needs an order scan first, to fill the plans.
            Station.Key(form, "textBox2", Parts.OrderNo);
            Station.Key(form, "textBox1", Parts.Barcode);
            // The record must carry today's first serial, the seeded plan and order, and WorkClass
            // A班.
            Assert.Equal(serial1, Station.Scalar("select SerialNo from tb_Punch_Code_Record where barcode = @p0 and PlanID = @p1 and OrderNo = @p2 and WorkClass = 'A班'",
                Parts.Barcode, Parts.PlanID, Parts.OrderNo));
            // The first printed line names the layout file. The serial and the assembly name
            // follow as name=value lines.
            Assert.Equal("[label aaa.grf]", labels.ToString().Split('\n')[0].Trim());
            Assert.Contains("SerialNo=" + serial1, labels.ToString());
            Assert.Contains("zcName=门槛总成", labels.ToString());
            Assert.Equal(new[] { "A2548850000|1" }, Items(Station.Get<ListView>(form, "listView2")));
            // The scanned text is expected to stay selected in the part box.
            Assert.Equal(Parts.Barcode, Station.Get<TextBox>(form, "textBox1").SelectedText);
            Assert.Equal("", Station.ErrorLog());
        }

        [Fact]
        public void PartsOfTheTwoDesPrefixesGetTheSecondLayoutAndSerialsCountOn()
        {
            // Renames the assembly and its plan to A2477900000-01 and stores a record carrying
            // today's serial 000041. The scan is then expected to use layout aaa1.grf with
            // Des=H247S, no zcName, and serial 000042.
            Station.Sql("update tb_Product set PartNo = 'A2477900000-01' where PartNo = 'A2548850000'");
            Station.Sql("update tb_Plan_Punch set PartNo = 'A2477900000-01'");
            Parts.Record("old", "OLD", "2026-12-13 07:00:00", null, "A2477900000-01." + DateTime.Now.ToString("yyMMdd") + ".000041");
            Station.Key(form, "textBox2", Parts.OrderNo);
            Station.Key(form, "textBox1", Parts.Barcode);
            string text = labels.ToString();
            Assert.StartsWith("[label aaa1.grf]", text);
            Assert.Contains("Des=H247S", text);
            Assert.Contains("SerialNo=A2477900000-01." + DateTime.Now.ToString("yyMMdd") + ".000042", text);
            Assert.DoesNotContain("zcName", text);
        }

        [Fact]
        public void PartNotInTheOrderIsRefusedAndNothingSaved()
        {
            // The plan's part number no longer matches the scanned part's assembly, so the scan
            // must be refused, with nothing saved or printed.
            Station.Sql("update tb_Plan_Punch set PartNo = 'OTHER'");
            Station.Key(form, "textBox2", Parts.OrderNo);
            Assert.Equal(new[] { "订单中无此计划，请检查后再扫描" }, Station.Answer(() => Station.Key(form, "textBox1", Parts.Barcode), Station.Ok));
            Assert.Null(Station.Scalar("select ID from tb_Punch_Code_Record"));
            Assert.Equal("", labels.ToString());
        }

        [Fact]
        public void PunchedPartIsScannedAgainOnlyAfterTheRightPassword()
        {
            // An earlier record of the same barcode makes the scan ask whether to punch again.
            Parts.Record("old", Parts.Barcode, "2026-12-13 07:00:00");
            Station.Key(form, "textBox2", Parts.OrderNo);
            // Answers in order: OK to the question, a wrong password, OK to its error, then ADMIN.
            // After that the record is saved again and the password window is closed.
            string[] texts = Station.Answer(() => Station.Key(form, "textBox1", Parts.Barcode),
                Station.Ok, Station.Type("wrong"), Station.Ok, Station.Type("ADMIN"));
            Assert.Equal(new[] { "条码为" + Parts.Barcode + "的蒙皮已经冲孔，是否重新冲孔？", "密码错误,请重新输入！" }, texts);
            Assert.Equal(2, Convert.ToInt32(Station.Scalar("select count(*) from tb_Punch_Code_Record")));
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is FrmPassWord);

            // Cancelling the question leaves the two records untouched.
            Station.Answer(() => Station.Key(form, "textBox1", Parts.Barcode), Station.Cancel);
            Assert.Equal(2, Convert.ToInt32(Station.Scalar("select count(*) from tb_Punch_Code_Record")));
        }

        /// <summary>
        /// Puts K-1 in slot 3 and K-2 in slot 9 of the station link, each with a ten-character
        /// stock number, then scans the order.
        /// </summary>
        void NeedOtherParts()
        {
            Station.Sql("insert into tb_Product (ProductID, PartNo, StockNo) values ('k1', 'K-1', 'K000000001')");
            Station.Sql("insert into tb_Product (ProductID, PartNo, StockNo) values ('k2', 'K-2', 'K000000002')");
            Station.Sql("update tb_PunchAndStation set ProductID3 = 'k1', ProductID9 = 'k2'");
            Station.Key(form, "textBox2", Parts.OrderNo);
        }

        [Fact]
        public void OtherPartsAreScannedOneEachBeforeThePartIsSaved()
        {
            // The dialog takes K-2's barcode, refuses one that starts with neither stock number,
            // then takes K-1's. K-1's barcode lands in barCode1, K-2's in barCode4, and
            // ScanAll.partNo4 holds K-2.
            NeedOtherParts();
            string[] texts = Station.Answer(() => Station.Key(form, "textBox1", Parts.Barcode),
                Station.Type("K000000002ABCDEFGHIJ"), Station.Type("ZZZZZZZZZZZZZZZZZZZZ"), Station.Ok, Station.Type("K000000001ABCDEFGHIJ"));
            Assert.Equal(new[] { "条码ZZZZZZZZZZZZZZZZZZZZ不是待扫描的其他件，请重新扫描！" }, texts);
            Assert.Equal("K000000001ABCDEFGHIJ", Station.Scalar("select barCode1 from tb_Punch_Code_Record"));
            Assert.Equal("K000000002ABCDEFGHIJ", Station.Scalar("select barCode4 from tb_Punch_Code_Record"));
            Assert.Equal("K-2", DataSouce.ScanAll.partNo4);

            // With both slots cleared, a new barcode is saved without the dialog, and its barCode1
            // is empty.
            Station.Sql("update tb_PunchAndStation set ProductID3 = null, ProductID9 = null");
            Station.Key(form, "textBox1", "1234567890KLMNOPQRST");
            Assert.Equal("", Station.Scalar("select barCode1 from tb_Punch_Code_Record where barcode = '1234567890KLMNOPQRST'"));
        }

        [Fact]
        public void ClosingTheOtherPartsDialogEarlySavesNothing()
        {
            NeedOtherParts();
            // Closing the dialog after only one of the two parts must save no record and print no
            // label.
            Station.Answer(() => Station.Key(form, "textBox1", Parts.Barcode), Station.Type("K000000001ABCDEFGHIJ"), Station.Close);
            Assert.Null(Station.Scalar("select ID from tb_Punch_Code_Record"));
            Assert.Equal("", labels.ToString());
        }

        /// <summary>
        /// Clicks the reprint button, answers OK to the message and types admin as the password.
        /// The reprint box must then be visible.
        /// </summary>
        void OpenReprint()
        {
            Station.Answer(() => Station.Call(form, "button3_Click", form, EventArgs.Empty), Station.Ok, Station.Type("admin"));
            Assert.True(Station.Get<TextBox>(form, "textBox4").Visible);
        }

        [Fact]
        public void ReprintPrintsTheStoredSerialAfterThePassword()
        {
            // A record with a stored serial, plus a defect at 07:10 and a pass at 07:20 for the
            // same barcode. With both rows present, reprint is expected to go ahead.
            Parts.Record("r1", Parts.Barcode, "2026-12-13 07:00:00", null, "A2548850000.261213.000007");
            Station.Sql("insert into tb_Punch_Code_Record2 (ID, barcode, isOK, createtime) values ('bad', @p0, 0, '2026-12-13 07:10:00')", Parts.Barcode);
            Station.Sql("insert into tb_Punch_Code_Record2 (ID, barcode, isOK, createtime) values ('good', @p0, 1, '2026-12-13 07:20:00')", Parts.Barcode);
            OpenReprint();
            Station.Key(form, "textBox4", Parts.Barcode);
            Assert.StartsWith("[label aaa.grf]", labels.ToString());
            Assert.Contains("SerialNo=A2548850000.261213.000007", labels.ToString());
            Assert.Contains("oneBarCode=" + Parts.Barcode, labels.ToString());
            // Escape in the reprint box hides it again.
            Station.Key(form, "textBox4", "", Keys.Escape);
            Assert.False(Station.Get<TextBox>(form, "textBox4").Visible);
        }

        [Fact]
        public void ReprintRefusesUnassembledDefectiveAndUnnamedParts()
        {
            // The first try has no record for the barcode. After a refusal the box is hidden, so
            // it is reopened before each further try.
            OpenReprint();
            Assert.Equal(new[] { "未装配，不能补打标签！" }, Station.Answer(() => Station.Key(form, "textBox4", Parts.Barcode), Station.Ok));
            Assert.False(Station.Get<TextBox>(form, "textBox4").Visible);

            Parts.Record("r1", Parts.Barcode, "2026-12-13 07:00:00", null, "A2548850000.261213.000007");
            Station.Sql("insert into tb_Punch_Code_Record2 (ID, barcode, isOK, createtime) values ('bad', @p0, 0, '2026-12-13 07:10:00')", Parts.Barcode);
            OpenReprint();
            Assert.Equal(new[] { "产品不良，不能补打标签！" }, Station.Answer(() => Station.Key(form, "textBox4", Parts.Barcode), Station.Ok));

            Station.Sql("delete from tb_Punch_Code_Record2");
            // Deleting the assembly product removes the name the label needs.
            Station.Sql("delete from tb_Product where ProductID = @p0", Parts.AssemblyID);
            OpenReprint();
            Assert.Equal(new[] { "根据总成号找不到对应名称，请维护基础数据！" }, Station.Answer(() => Station.Key(form, "textBox4", Parts.Barcode), Station.Ok));
            // The double click and every refusal before it must leave the label output empty.
            Station.Call(form, "textBox4_DoubleClick", form, EventArgs.Empty);
            Assert.Equal("", labels.ToString());
        }
    }
}
