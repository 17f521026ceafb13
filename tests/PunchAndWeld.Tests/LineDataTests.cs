/*
 * Drives the writing calls of ProScreenFunc against a station database that is reset before each
 * test, where the constructor also places one order. Each test chains its calls, so later asserts
 * read back what earlier calls wrote, and the order of calls within a test is part of what it
 * checks. Most tests end by asserting that Station.ErrorLog is empty.
 */
using System;
using System.Data;
using System.Linq;
using PunchAndWeld.DataSouce;
using Xunit;

namespace PunchAndWeld.Tests
{
    /// <summary>ProScreenFunc: packing, laser scans, the rivet machine, WMS uploads and the 214 door-sill line.</summary>
    public class LineDataTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets a fresh database holding
        /// only this order.
        /// </summary>
        public LineDataTests()
        {
            Station.Reset();
            Parts.Order("A2548850000");
        }

        [Fact]
        public void PartsArePackedIntoBoxes()
        {
            // There are two production records but only B1 gets packed, so B2 is expected to
            // remain in NotPackList.
            Parts.Record("r1", "B1", "2026-12-13 08:00:00");
            Parts.Record("r2", "B2", "2026-12-13 08:00:00");
            Assert.Equal("", ProScreenFunc.boxNo("B1"));
            // boxNo for B1 is empty before AddBoxInfo and returns the box number right after it,
            // before AddPackInfo has run.
            Assert.Equal(1, ProScreenFunc.AddBoxInfo("A2548850000.001", 0, "A2548850000", "门槛总成", "261213", "6", "2027-06-13"));
            Assert.Equal("A2548850000.001", ProScreenFunc.boxNo("B1"));
            Assert.Equal("261213", ProScreenFunc.IsExsit("A2548850000.001").Rows[0]["BatchNo"]);
            Assert.Equal(1, ProScreenFunc.AddPackInfo("B1", "A2548850000.001"));
            Assert.True(ProScreenFunc.IsPack("B1"));
            Assert.False(ProScreenFunc.IsPack("B2"));
            Assert.Equal(1, ProScreenFunc.HavePackCount("A2548850000.001"));
            Assert.Equal("B1", ProScreenFunc.PackList("A2548850000.001").Rows[0]["BarCode"]);
            Assert.Equal(new object[] { 54, "门槛总成", "A2548850000" }, ProScreenFunc.ZCInfo("B1").Rows[0].ItemArray);
            // The station name selects which records and boxes appear: ZP80 lists B2 as unpacked,
            // and ZP79 sums the one box holding this part number.
            Assert.Equal(new object[] { "B2" }, ProScreenFunc.NotPackList("ZP80").Rows.Cast<DataRow>().Select(r => r[0]).ToArray());
            Assert.Equal(new object[] { 1, "A2548850000.001", "A2548850000", "门槛总成" }, ProScreenFunc.PackSum("ZP79").Rows[0].ItemArray);
            Assert.Equal("", Station.ErrorLog());
        }

        [Fact]
        public void OpenBoxesAreSummedByTheStationsPartNumbers()
        {
            // Three products with different part numbers, so the test can check which of them each
            // station name sums.
            Station.Sql("insert into tb_Product (ProductID, PartNo, ProductName) values ('p1', 'A2548809402-01', '甲')");
            Station.Sql("insert into tb_Product (ProductID, PartNo, ProductName) values ('p2', 'A2948808202', '乙')");
            Station.Sql("insert into tb_Product (ProductID, PartNo, ProductName) values ('p3', 'A2948806000', '丙')");
            // Four pack rows with fresh Guid barcodes go into three boxes; A2948806000.1 receives
            // two of them, hence qty 2 below.
            foreach (string box in new[] { "A2548809402-01.1", "A2948808202.1", "A2948806000.1", "A2948806000.1" })
                ProScreenFunc.AddPackInfo(Guid.NewGuid().ToString(), box);
            // Sixteen more rows go into box A2948808202.2, and that box is expected in no
            // station's sum, while boxes holding one or two are listed.
            for (int i = 0; i < 16; i++) ProScreenFunc.AddPackInfo(Guid.NewGuid().ToString(), "A2948808202.2");
            // Rows become BoxNo=qty strings and are sorted, so the asserts do not depend on the
            // row order PackSum returns.
            Func<string, string[]> boxes = s => ProScreenFunc.PackSum(s).Rows.Cast<DataRow>().Select(r => r["BoxNo"] + "=" + r["qty"]).OrderBy(x => x).ToArray();
            // ZP63 sums all three part numbers, ZP78 leaves out A2948806000 and ZP79 sums none of
            // them. For ZP80, PackSum returns null instead of an empty table.
            Assert.Equal(new[] { "A2548809402-01.1=1", "A2948806000.1=2", "A2948808202.1=1" }, boxes("ZP63"));
            Assert.Equal(new[] { "A2548809402-01.1=1", "A2948808202.1=1" }, boxes("ZP78"));
            Assert.Empty(boxes("ZP79"));
            Assert.Null(ProScreenFunc.PackSum("ZP80"));
        }

        [Fact]
        public void LaserScansAreRecordedAndCountedByShift()
        {
            // AddScanRecordNew writes to the table named in its last argument, so IsScan does not
            // find L2 and only IsScanNew with that table does.
            Assert.Equal(1, ProScreenFunc.AddScanRecord("L1"));
            Assert.Equal(1, ProScreenFunc.AddScanRecordNew("L2", "M1", "L", "tb_ScanRecord_LaserL"));
            Assert.True(ProScreenFunc.IsScan("L1"));
            Assert.False(ProScreenFunc.IsScan("L2"));
            Assert.True(ProScreenFunc.IsScanNew("L2", "tb_ScanRecord_LaserL"));
            // A null barcode filter returns both records, with Cfg expected as 高 for L1 and 低 for
            // L2. Filtering on L2 leaves a single row.
            DataTable all = ProScreenFunc.GetScanRecord_Lasers(DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1), null);
            Assert.Equal(new[] { "L1高", "L2低" }, all.Rows.Cast<DataRow>().Select(r => (string)r["BarCode"] + r["Cfg"]).ToArray());
            Assert.Single(ProScreenFunc.GetScanRecord_Lasers(DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1), "L2").Rows);

            // Clears the laser table so the shift counts below see only the three rows inserted
            // next.
            Station.Sql("delete from tb_ScanRecord_Laser");
            // Night time is 23:00 today when the clock is at or past 08:00, else 23:00 yesterday.
            // D1 is placed at 12:00 today.
            DateTime night = DateTime.Now.Hour >= 8 ? DateTime.Today.AddHours(23) : DateTime.Today.AddHours(-1);
            Station.Sql("insert into tb_ScanRecord_Laser (BarCode, ScanTime) values ('D1', @p0)", DateTime.Today.AddHours(12).ToString("yyyy-MM-dd HH:mm:ss"));
            Station.Sql("insert into tb_ScanRecord_Laser (BarCode, ScanTime) values ('N1', @p0)", night.ToString("yyyy-MM-dd HH:mm:ss"));
            Station.Sql("insert into tb_ScanRecord_Laser (BarCode, ScanTime) values ('N2', @p0)", night.ToString("yyyy-MM-dd HH:mm:ss"));
            // Counts come back as strings: one row for 白班 and two for 夜班.
            Assert.Equal("1", ProScreenFunc.GetScanCountByClass("白班"));
            Assert.Equal("2", ProScreenFunc.GetScanCountByClass("夜班"));
            Assert.Equal("D1", ProScreenFunc.GetScanRecord("白班").Rows[0]["BarCode"]);
            // The two night rows share one time, and N2 is expected in the first row.
            Assert.Equal("N2", ProScreenFunc.GetScanRecord("夜班").Rows[0]["BarCode"]);
            Assert.Equal("", Station.ErrorLog());
        }

        [Fact]
        public void RivetMachineChecksDevicesAndKeepsAssemblyLabels()
        {
            // The device check is expected to pass for D1 and fail for D2 at this station. D1 is
            // then checked against part number P-1234567890.
            Assert.True(ProScreenFunc.CheckDeviceNo("D1", Station.StationId));
            Assert.False(ProScreenFunc.CheckDeviceNo("D2", Station.StationId));
            Assert.True(ProScreenFunc.IsCheck("D1", "P-1234567890"));
            Assert.Equal("A2548850000", ProScreenFunc.ZcPartNo("P-1234567890").Rows[0]["PartNo"]);
            Assert.Equal("A2548850000", ProScreenFunc.GetProductInfo1(Parts.PartID, Station.StationId).Rows[0]["PartNo"]);
            Parts.Record("r1", "B1", "2026-12-13 08:00:00");
            // After one production record, the order's sum is expected as "1" and its plan count
            // as "5", both as strings.
            Assert.Equal("1", ProScreenFunc.SumByPartNo(Parts.OrderNo, "A2548850000"));
            Assert.Equal("5", ProScreenFunc.PlanCountByPartNo(Parts.OrderNo, "A2548850000"));

            // The label has Flag 0 and a PrintTime in whole seconds, which AssemblyInfo is
            // expected to return unchanged.
            var label = new Assembly1 { ID = "a1", PartNo = "A2548850000-0001", PartName = "Sill", BarCode = "X1", Flag = 0, PrintTime = new DateTime(2026, 12, 13, 9, 30, 0) };
            Assert.Equal(1, ProScreenFunc.AddAssembly(label));
            Assert.Equal(1, ProScreenFunc.UpdateAssembly(label));
            // LastNo is given the part number without the label suffix and is expected to return
            // the full PartNo stored on the label.
            Assert.Equal("A2548850000-0001", ProScreenFunc.LastNo("A2548850000"));
            DataTable info = ProScreenFunc.AssemblyInfo("X1");
            Assert.Equal(new DateTime(2026, 12, 13, 9, 30, 0), info.Rows[0]["PrintTime"]);
            Assert.Equal("Sill", info.Rows[0]["PartName"]);

            // IsToWms is expected to turn true only after SaveToWmsRecord for the same barcode.
            Assert.False(ProScreenFunc.IsToWms("X1"));
            Assert.Equal(1, ProScreenFunc.SaveToWmsRecord("X1"));
            Assert.True(ProScreenFunc.IsToWms("X1"));
            Assert.Equal("", Station.ErrorLog());
        }

        [Fact]
        public void DoorSill214LineRunsItsPlansAndRecords()
        {
            const string plan = "88888888-8888-8888-8888-888888888888";
            // A plan with OrderCount 1 and IsFinish 0, bound to this station through @p1; its
            // fixed ID lets later asserts compare against it.
            Station.Sql("insert into tb_Plan_Punch_214 (ID, OrderNo, PartNo, StationId, OrderCount, IsFinish, CreateTime) values (@p0, 'O1', 'A2548850000', @p1, 1, 0, '2026-12-13 08:00:00')",
                plan, Station.StationId);
            Assert.Equal(plan, ProScreenFunc.GetProScreen_1(Station.StationId).Rows[0]["ID"]);
            // With a single plan, 当前计划 returns that plan and 下一计划 returns no row.
            Assert.Equal(plan, ProScreenFunc.GetProScreenPlan_1(plan, "ZP80", "当前计划").Rows[0]["ID"]);
            Assert.Equal(0, ProScreenFunc.GetProScreenPlan_1(plan, "ZP80", "下一计划").Rows.Count);
            Assert.Single(ProScreenFunc.QueryPlanDetail_1("2026-12-13", "2026-12-13", "ZP80").Rows);
            Assert.Equal("A2548850000", ProScreenFunc.GetProScreenByPlanID_1(plan).Rows[0]["PartNo"]);
            Assert.True(ProScreenFunc.CheckPartAndProduct_1(Parts.AssemblyID, Parts.PartID, Station.StationId));
            Assert.Equal("", ProScreenFunc.HaveOtherPart_1(Station.StationId, Parts.AssemblyID).productID3);

            // Saves S1 under the plan with serial A2548850000.261213.000001 and K1 as its first
            // bar code; the five null arguments stay empty.
            Assert.Equal(1, ProScreenFunc.SavePartAndProduct_1("S1", Parts.PartID, Parts.AssemblyID, "O1", "O班", plan, "A2548850000.261213.000001",
                "K1", null, null, null, null, null, Station.StationId, 1));
            Assert.True(ProScreenFunc.HaveScan_1("S1"));
            Assert.True(ProScreenFunc.IsUsing("K1", "barCode1"));
            Assert.False(ProScreenFunc.IsUsing("K1", "barCode2"));
            Assert.Equal("A2548850000.261213.000001", ProScreenFunc.SerialNo_1("A2548850000", "261213"));
            string id = ProScreenFunc.SearchIdByBarCode_1("S1");
            // Each of these updates is expected to return 1, acting on the record saved above.
            // VisualReset_1 runs only after a tb_SpecialVisual row names the part number.
            Assert.Equal(1, ProScreenFunc.UpdateVisualFlag(Station.StationId));
            Assert.Equal(id, ProScreenFunc.HavePrint_1(Station.StationId).Rows[0]["ID"]);
            Station.Sql("insert into tb_SpecialVisual (SpecialPartNo) values ('A2548850000')");
            Assert.Equal(1, ProScreenFunc.VisualReset_1(Station.StationId));
            Assert.Equal(1, ProScreenFunc.UpdatePrintTime_1(id));
            // Flag 2 and a PrintTime that is now set are read back through GetZp.
            Assert.Equal(1, ProScreenFunc.UpdateFlag("S1", 2));
            DataTable record = ProScreenFunc.GetZp("S1");
            Assert.Equal(2, record.Rows[0]["Flag"]);
            Assert.IsType<DateTime>(record.Rows[0]["PrintTime"]);

            // With OrderCount 1, one completion makes the plan count as completed; AddBadCount_1
            // then takes the complete count back to "0".
            Assert.Equal(1, ProScreenFunc.AddCompleteCountAndFinish_1(plan));
            Assert.Equal("1", ProScreenFunc.GetCompleteCount_1(plan));
            Assert.True(ProScreenFunc.CheckPlanCompleted_1(plan));
            Assert.Equal(1, ProScreenFunc.AddBadCount_1(plan));
            Assert.Equal("0", ProScreenFunc.GetCompleteCount_1(plan));
            Assert.Equal("", Station.ErrorLog());
        }
    }
}
