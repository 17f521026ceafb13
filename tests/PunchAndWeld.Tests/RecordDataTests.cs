/*
 * Tests the punch-record calls of ProScreenFunc on a freshly seeded order of five. Covered are the
 * save variants, lookups by barcode or serial, print state, deletion, pass and defect records, the
 * already-scanned check for several barcode forms, the vision retest, and the shared vision signal
 * row. The constructor resets the database and the logs. Every test ends by checking that no error
 * log was written.
 */
using System;
using System.Data;
using PunchAndWeld.DataSouce;
using Xunit;

namespace PunchAndWeld.Tests
{
    /// <summary>ProScreenFunc: punch records, their print state, and the vision signal.</summary>
    public class RecordDataTests
    {
        /// <summary>
        /// Short names for the seeded plan and the station.
        /// </summary>
        const string Plan = Parts.PlanID;
        const string Sid = Station.StationId;

        public RecordDataTests()
        {
            Station.Reset();
            Parts.Order("A2548850000");
        }

        /// <summary>
        /// Counts every row of the named table, with no filter.
        /// </summary>
        static int Count(string table)
        {
            return Convert.ToInt32(Station.Scalar("select count(*) from " + table));
        }

        [Fact]
        public void RecordsAreSavedFoundPrintedAndDeleted()
        {
            // The four save variants each write one record, for barcodes B1 to B4. B2 to B4 carry
            // serials 000001 to 000003, and B4 also takes the two extra barcodes C1 and C2.
            Assert.Equal(1, ProScreenFunc.SavePartAndProduct("B1", Parts.PartID, Parts.AssemblyID, "A1", "A班", Plan, Sid, "门槛"));
            Assert.Equal(1, ProScreenFunc.SavePartAndProduct1("B2", Parts.PartID, Parts.AssemblyID, "A1", "A班", Plan, "A2548850000.261213.000001", Sid, "门槛"));
            Assert.Equal(1, ProScreenFunc.SavePartAndProduct2("B3", Parts.PartID, Parts.AssemblyID, "A1", "A班", Plan, "A2548850000.261213.000002", Sid, "门槛"));
            Assert.Equal(1, ProScreenFunc.SavePartAndProduct_New("B4", Parts.PartID, Parts.AssemblyID, "A1", "A班", Plan, "A2548850000.261213.000003",
                "C1", "C2", null, null, null, null, Sid, "门槛"));
            // The BF variant writes its copy to tb_Punch_Code_Record_BF, and that table is counted
            // next.
            Assert.Equal(1, ProScreenFunc.SavePartAndProductBF("B1", Parts.PartID, Parts.AssemblyID, "A1", "A班", Plan));
            Assert.Equal(1, Count("tb_Punch_Code_Record_BF"));
            DataTable b4 = ProScreenFunc.GetGh("B4");
            Assert.Equal("C2", b4.Rows[0]["barCode2"]);
            // The station description is expected back with an @ appended, and CreateTime as a
            // DateTime.
            Assert.Equal("门槛@", b4.Rows[0]["StationDescription"]);
            Assert.IsType<DateTime>(b4.Rows[0]["CreateTime"]);
            // B4 is moved far ahead in time before SerialNo is asked for the part's serial on date
            // 261213. A date with no serial gives an empty string.
            Station.Sql("update tb_Punch_Code_Record set CreateTime = '2099-01-01 00:00:00' where barcode = 'B4'");
            Assert.Equal("A2548850000.261213.000003", ProScreenFunc.SerialNo("A2548850000", "261213"));
            Assert.Equal("", ProScreenFunc.SerialNo("A2548850000", "261214"));
            Assert.Equal("B3", ProScreenFunc.barCode("A2548850000.261213.000002"));
            Assert.Equal(Plan, ProScreenFunc.GetPlanIDByBarcode("B1"));
            // B1 has no assembly number yet, so an empty string is expected.
            Assert.Equal("", ProScreenFunc.GetZcPartNo("B1"));
            Assert.True(ProScreenFunc.IsPunch("B1", "ZP80"));
            Assert.False(ProScreenFunc.IsPunch("B9", "ZP80"));
            Assert.True(ProScreenFunc.IsHigh("A2548850000"));

            // A stock row for B1 is added first. SaveZcCode is then expected to touch one row, and
            // StockZcCode to read the number back.
            Station.Sql("insert into tb_StockIn (barcode) values ('B1')");
            Assert.Equal(1, ProScreenFunc.SaveZcCode("B1", "A2548850000"));
            Assert.Equal("A2548850000", ProScreenFunc.StockZcCode("B1"));

            // B1's ID is taken while its record still exists, so it can be compared with the
            // deleted copy at the end.
            string id = ProScreenFunc.SearchIdByBarCode("B1");
            Assert.True(ProScreenFunc.HaveNotPrint(Sid));
            // Marks every other record as printed and B1 as unprinted with ToVisual 0, so B1 is
            // the only pending record for the print queries.
            Station.Sql("update tb_Punch_Code_Record set ToVisual = 0, PrintTime = getdate() where barcode <> 'B1'");
            Station.Sql("update tb_Punch_Code_Record set ToVisual = 0 where barcode = 'B1'");
            Assert.Equal("B1", ProScreenFunc.NotPrintBarCode(Sid).Rows[0]["barcode"]);
            DataTable pending = ProScreenFunc.HavePrint(Sid);
            Assert.Equal(id, pending.Rows[0]["ID"]);
            Assert.Equal("A2548850000", pending.Rows[0]["PartNo"]);
            // Stamping B1's print time empties both the not-printed check and the pending list.
            Assert.Equal(1, ProScreenFunc.UpdatePrintTime(id));
            Assert.False(ProScreenFunc.HaveNotPrint(Sid));
            Assert.Equal(0, ProScreenFunc.HavePrint(Sid).Rows.Count);
            // Writes a new serial onto the record with that ID, and GetGh then reads it back.
            Assert.Equal(1, ProScreenFunc.UpdateZcCodeTime(id, "A2548850000.261213.000009"));
            Assert.Equal("A2548850000.261213.000009", ProScreenFunc.GetGh("B1").Rows[0]["SerialNo"]);

            // AddDel is expected to report 2. Afterwards B1 is gone from the records but is found
            // in the deleted records under the same ID.
            Assert.Equal(2, ProScreenFunc.AddDel("B1"));
            Assert.Equal("", ProScreenFunc.SearchIdByBarCode("B1"));
            Assert.Equal(id, ProScreenFunc.DelInfoByBarCode("B1").Rows[0]["ID"]);
            Assert.Equal("", Station.ErrorLog());
        }

        [Fact]
        public void SaveZcDataKeepsTheSerialOnTheRecordAndCountsThePlan()
        {
            ProScreenFunc.SavePartAndProduct("B1", Parts.PartID, Parts.AssemblyID, "A1", "A班", Plan, Sid, "门槛");
            // The plan and station are passed as named arguments. The call is expected to set the
            // record's serial and to raise the plan's complete count from 0 to 1.
            Assert.Equal(1, ProScreenFunc.SaveZcData_New("B1", "A2548850000", "A2548850000.261213.000001", PlanID: Plan, stationID: Sid));
            Assert.Equal("A2548850000.261213.000001", ProScreenFunc.GetGh("B1").Rows[0]["SerialNo"]);
            Assert.Equal("1", ProScreenFunc.GetCompleteCount(Plan));
            Assert.Equal("", Station.ErrorLog());
        }

        [Fact]
        public void PassAndDefectRecordsAreKeptApart()
        {
            // A pass record ("1") is saved now, and a defect row from 2020 is added for the same
            // barcode. GetBl is expected to find the defect and GetHG_New the pass, and IsBad is
            // expected to be false despite the older defect.
            Assert.Equal(1, ProScreenFunc.SaveRecord2("B1", "1", Plan));
            Station.Sql("insert into tb_Punch_Code_Record2 (ID, barcode, isOK, createtime) values ('old', 'B1', 0, '2020-01-01 00:00:00')");
            Assert.Equal("old", ProScreenFunc.GetBl("B1").Rows[0]["ID"]);
            Assert.Equal(1, Convert.ToInt32(ProScreenFunc.GetHG_New("B1").Rows[0]["isOK"]));
            Assert.False(ProScreenFunc.IsBad("B1"));
            Assert.Equal("", Station.ErrorLog());
        }

        [Fact]
        public void BarcodesOfTheTwoDevicePartsAndOthersAreCheckedInTheRecordsAndPartsStartingWith22InTheStock()
        {
            // 2200000057000001 is recorded and found, while 2200000058000001, one digit different,
            // is not. The assembly-style barcode is found in the records. Of the two stock
            // barcodes starting with 22, only the one with a ZcCode counts as scanned.
            Parts.Record("r1", "2200000057000001", "2026-12-13 08:00:00");
            Parts.Record("r2", "A2548857800000001", "2026-12-13 08:00:00");
            Station.Sql("insert into tb_StockIn (barcode, ZcCode) values ('2212345678000001', 'Z')");
            Station.Sql("insert into tb_StockIn (barcode) values ('2212345678000002')");
            Assert.True(ProScreenFunc.HaveScan("2200000057000001"));
            Assert.False(ProScreenFunc.HaveScan("2200000058000001"));
            Assert.True(ProScreenFunc.HaveScan("A2548857800000001"));
            Assert.True(ProScreenFunc.HaveScan("2212345678000001"));
            Assert.False(ProScreenFunc.HaveScan("2212345678000002"));
            Assert.Equal("", Station.ErrorLog());
        }

        [Fact]
        public void VisualRetestSendsTheNewestPassedSpecialPartBack()
        {
            // IsNeedVisual turns true once the part number is listed in tb_SpecialVisual.
            Assert.False(ProScreenFunc.IsNeedVisual("A2548850000"));
            Station.Sql("insert into tb_SpecialVisual (SpecialPartNo) values ('A2548850000')");
            Assert.True(ProScreenFunc.IsNeedVisual("A2548850000"));
            // Two records have ToVisual 0, with r2 an hour newer. VisualRetest is expected to
            // touch one row, setting ToVisual to 1 on r2 only.
            Parts.Record("r1", "B1", "2026-12-13 08:00:00", 0);
            Parts.Record("r2", "B2", "2026-12-13 09:00:00", 0);
            Assert.Equal(1, ProScreenFunc.VisualRetest("ZP80"));
            Assert.Equal(1, Convert.ToInt32(Station.Scalar("select ToVisual from tb_Punch_Code_Record where ID = 'r2'")));
            Assert.Equal(0, Convert.ToInt32(Station.Scalar("select ToVisual from tb_Punch_Code_Record where ID = 'r1'")));
            Assert.Equal("", Station.ErrorLog());
        }

        [Fact]
        public void VisionSignalIsOneSharedRow()
        {
            // While tb_Signal is empty, VisualState reads 0. The row inserted next is the single
            // row that every signal call works on.
            Assert.Equal(0, ProScreenFunc.VisualState());
            Station.Sql("insert into tb_Signal (IsHigh, State, IsFinish) values (0, 0, 0)");
            // VisualState is expected to return the State written here (2). After UpdateWriteDone,
            // the whole row is expected to read 1, 2, 2.
            Assert.Equal(1, ProScreenFunc.UpdateSignal(1, 2, 1));
            Assert.Equal(2, ProScreenFunc.VisualState());
            Assert.Equal(1, ProScreenFunc.UpdateWriteDone());
            DataTable signal = ProScreenFunc.GetSignal();
            Assert.Equal(new object[] { 1, 2, 2 }, signal.Rows[0].ItemArray);
            Assert.Equal("", Station.ErrorLog());
        }
    }
}
