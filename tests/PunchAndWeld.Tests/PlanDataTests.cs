/*
 * Tests the plan-side calls of ProScreenFunc against a seeded order whose single plan has an order
 * count of 2. The calls covered are station lookups, which plan the screen shows, the complete and
 * bad counters, finishing a plan, stepping between plans, and order and other-part queries. Each
 * test starts from Station.Reset and Parts.Order. Most tests end by checking that no error log was
 * written.
 */
using System;
using System.Data;
using PunchAndWeld.DataSouce;
using Xunit;

namespace PunchAndWeld.Tests
{
    /// <summary>ProScreenFunc: stations, the plan screen, the counts, and the orders.</summary>
    public class PlanDataTests
    {
        /// <summary>
        /// Extra plan IDs; in the order test, Other is also used as a product ID.
        /// </summary>
        const string Other = "55555555-5555-5555-5555-555555555555";
        const string Third = "66666666-6666-6666-6666-666666666666";

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from a fresh database
        /// with an order count of 2. That count is why two completions are enough to finish the
        /// plan.
        /// </summary>
        public PlanDataTests()
        {
            Station.Reset();
            Parts.Order("A2548850000", 2);
        }

        [Fact]
        public void StationPlanScreenAndCountsAnswerFromTheDatabase()
        {
            Assert.Equal("门槛冲孔", ProScreenFunc.GetStation("ZP80"));
            Assert.Equal(Station.StationId, ProScreenFunc.GetStationId("ZP80"));
            Assert.Equal("ZP80", ProScreenFunc.GetResDataTable("select StationNo from tb_Station").Rows[0][0]);
            Assert.Equal(Parts.PlanID, ProScreenFunc.GetProScreen("ZP80").Rows[0]["ID"]);
            DataTable plan = ProScreenFunc.GetProScreenByPlanID(Parts.PlanID);
            Assert.Equal("门槛冲孔", plan.Rows[0]["Des"]);
            Assert.Equal(Parts.PartID, plan.Rows[0]["ProductID2"]);
            Assert.Single(ProScreenFunc.QueryPlanDetail("2026-12-13", "2026-12-13", "ZP80").Rows);
            Assert.Equal(new DateTime(2026, 12, 13, 8, 0, 0), ProScreenFunc.GetPlanTime(Parts.PlanID));

            // Each counter call is expected to return 1 here. After one add and one subtract of
            // the bad count, the complete count reads "1", and SubCompleteCount then brings it
            // back to 0.
            Assert.Equal(1, ProScreenFunc.AddCompleteCount(Parts.PlanID));
            Assert.Equal(1, ProScreenFunc.AddBadCount(Parts.PlanID));
            Assert.Equal(1, ProScreenFunc.SubBadCount(Parts.PlanID));
            Assert.Equal("1", ProScreenFunc.GetCompleteCount(Parts.PlanID));
            Assert.Equal(1, ProScreenFunc.SubCompleteCount(Parts.PlanID));
            Assert.True(ProScreenFunc.CanScan(Parts.PlanID));
            // With OrderCount 2 and the complete count at 0, the first call brings it to 1 and
            // leaves the plan open. The second brings it to 2 and finishes the plan, after which
            // scanning is refused.
            ProScreenFunc.AddCompleteCountAndFinish(Parts.PlanID);
            Assert.False(ProScreenFunc.CheckPlanCompleted(Parts.PlanID));
            ProScreenFunc.AddCompleteCountAndFinish(Parts.PlanID);
            Assert.True(ProScreenFunc.CheckPlanCompleted(Parts.PlanID));
            Assert.False(ProScreenFunc.CanScan(Parts.PlanID));
            // The bad count went up once and down once, so it must end at 0.
            Assert.Equal(0, Convert.ToInt32(Station.Scalar("select BadCount from tb_Plan_Punch")));

            // Two records share one barcode, one stamped now and one in 2020. Only the one stamped
            // now is expected to be counted for the station.
            Parts.Record(Guid.NewGuid().ToString(), Parts.Barcode, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            Parts.Record(Guid.NewGuid().ToString(), Parts.Barcode, "2020-01-01 10:00:00");
            Assert.Equal(1, ProScreenFunc.CompleteQty(Station.StationId));
            Assert.Equal("", Station.ErrorLog());
        }

        [Fact]
        public void ScreenShowsTheRunningPlanElseTheWaitingElseTheLastFinished()
        {
            // Marks the seeded plan IsFinish 2. With no other plan present, it is still the one
            // shown.
            Station.Sql("update tb_Plan_Punch set IsFinish = 2");
            Assert.Equal(Parts.PlanID, ProScreenFunc.GetProScreen("ZP80").Rows[0]["ID"]);
            // Other is created an hour before the seeded plan yet is shown, so the choice follows
            // IsFinish and not creation time.
            Parts.Plan(Other, "A2548850000", 0, "2026-12-13 07:00:00");
            Assert.Equal(Other, ProScreenFunc.GetProScreen("ZP80").Rows[0]["ID"]);
            // The IsFinish 1 plan is shown over the waiting one even though it is the oldest of
            // the three.
            Parts.Plan(Third, "A2548850000", 1, "2026-12-13 06:00:00");
            Assert.Equal(Third, ProScreenFunc.GetProScreen("ZP80").Rows[0]["ID"]);
        }

        [Fact]
        public void PlanButtonsStepThroughThePlansByCreationTime()
        {
            // The plans are at 08:00 (seeded), 09:00 and 10:00. Next from 08:00 gives 09:00,
            // previous from 09:00 gives 08:00, and previous from the earliest plan gives no row.
            Parts.Plan(Other, "A2548850000", 0, "2026-12-13 09:00:00");
            Parts.Plan(Third, "A2548850000", 3, "2026-12-13 10:00:00");
            Assert.Equal(Other, ProScreenFunc.GetProScreenPlan(Parts.PlanID, "ZP80", "下一计划").Rows[0]["ID"]);
            Assert.Equal(Parts.PlanID, ProScreenFunc.GetProScreenPlan(Other, "ZP80", "上一计划").Rows[0]["ID"]);
            Assert.Equal(0, ProScreenFunc.GetProScreenPlan(Parts.PlanID, "ZP80", "上一计划").Rows.Count);
            Assert.Equal("A2548850000", ProScreenFunc.GetProScreenPlan(Third, "ZP80", "当前计划").Rows[0]["PartNo"]);
        }

        [Fact]
        public void SetPlanCompleteFinishesOnlyAPlanThatReachedItsOrderCount()
        {
            // After one completion of two, SetPlanComplete must leave the plan open. After the
            // second completion it must finish the plan.
            ProScreenFunc.AddCompleteCount(Parts.PlanID);
            ProScreenFunc.SetPlanComplete(Parts.PlanID);
            Assert.False(ProScreenFunc.CheckPlanCompleted(Parts.PlanID));
            ProScreenFunc.AddCompleteCount(Parts.PlanID);
            ProScreenFunc.SetPlanComplete(Parts.PlanID);
            Assert.True(ProScreenFunc.CheckPlanCompleted(Parts.PlanID));
            Assert.Equal("", Station.ErrorLog());
        }

        [Fact]
        public void OrdersListTheirPlansAndTheOtherPartsOfTheAssembly()
        {
            // Other becomes an extra product, placed in slots 3 and 9 of the station link with
            // quantities "2" and "1".
            Station.Sql("insert into tb_Product (ProductID, PartNo, ProductName) values (@p0, 'C-1', '卡扣')", Other);
            Station.Sql("update tb_PunchAndStation set ProductID3 = @p0, Qty3 = '2', ProductID9 = @p1, Qty9 = '1'", Other, Other);
            Assert.Equal("A2548850000", ProScreenFunc.GetZCPartInfo(Parts.PartID, "ZP80").Rows[0]["PartNo"]);
            DataTable plans = ProScreenFunc.GetPlanInfoByOrderNo(Parts.OrderNo);
            Assert.Equal("门槛总成", plans.Rows[0]["ProductName"]);
            Assert.Equal(0, Convert.ToInt32(plans.Rows[0]["CompleteCount"]));
            Assert.Equal(Parts.PlanID, ProScreenFunc.GetPlanIDByOrderNo(Parts.OrderNo, "A2548850000"));
            Assert.Equal(2, ProScreenFunc.DetailOrderNo(Parts.OrderNo).Rows[0]["OrderCount"]);

            // Expected row order: the scanned part from ProductID2 with quantity "1", then slot 3,
            // then slot 9.
            DataTable other = ProScreenFunc.GetOtherPart("ZP80", "A2548850000");
            Assert.Equal(new[] { "P-1234567890", "C-1", "C-1" }, new[] { other.Rows[0]["PartNo"], other.Rows[1]["PartNo"], other.Rows[2]["PartNo"] });
            Assert.Equal(new[] { "1", "2", "1" }, new[] { other.Rows[0]["Qty"], other.Rows[1]["Qty"], other.Rows[2]["Qty"] });
            Assert.Equal(3, other.Rows.Count);
            // A second call is expected to give the same three rows again.
            Assert.Equal(3, ProScreenFunc.GetOtherPart("ZP80", "A2548850000").Rows.Count);

            // Unset slots come back from HaveOtherPart as empty strings, not as null.
            OtherPart part = ProScreenFunc.HaveOtherPart("ZP80", Parts.AssemblyID);
            Assert.Equal(Other, part.productID3);
            Assert.Equal("", part.productID4);
            Assert.Equal(Other, part.productID6);
            Assert.Equal("", Station.ErrorLog());
        }
    }
}
