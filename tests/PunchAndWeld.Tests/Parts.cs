/*
 * Seeds one order into the database: a part with stock number and part number, the assembly made
 * from it, the station link that pairs them, and a punch plan for the assembly. Helpers add
 * further plans and punch records that reuse the same fixed IDs, so tests can compare query
 * results with these constants.
 */
namespace PunchAndWeld.Tests
{
    /// <summary>An order of one assembly made at the station from one scanned part.</summary>
    public static class Parts
    {
        public const string PartID = "22222222-2222-2222-2222-222222222222";
        public const string AssemblyID = "33333333-3333-3333-3333-333333333333";
        public const string PlanID = "44444444-4444-4444-4444-444444444444";
        public const string Barcode = "1234567890ABCDEFGHIJ";
        public const string OrderNo = "A20261213";

        /// <summary>
        /// Call after Station.Reset, which inserts the station row whose Station.StationId is used
        /// here. The assembly goes in ProductID1 and the part in ProductID2 of the link, and the
        /// plan is put at 08:00 on the order's date with IsFinish 0.
        /// </summary>
        public static void Order(string assemblyPartNo, int orderCount = 5)
        {
            Station.Sql("insert into tb_Product (ProductID, PartNo, ProductName, StockNo, IsHigh) values (@p0, 'P-1234567890', '门槛', '1234567890', 0)", PartID);
            Station.Sql("insert into tb_Product (ProductID, PartNo, ProductName, IsHigh, PackQty) values (@p0, @p1, '门槛总成', 1, 54)", AssemblyID, assemblyPartNo);
            Station.Sql("insert into tb_PunchAndStation (StationID, ProductID1, ProductID2, DeviceNo) values (@p0, @p1, @p2, 'D1')", Station.StationId, AssemblyID, PartID);
            Plan(PlanID, assemblyPartNo, 0, "2026-12-13 08:00:00", orderCount);
        }

        /// <summary>
        /// The default orderNo ties extra plans to the seeded order, so order-scoped queries see
        /// them. isFinish and createTime let a test decide which plan a screen query should pick.
        /// </summary>
        public static void Plan(string id, string partNo, int isFinish, string createTime, int orderCount = 5, string orderNo = OrderNo)
        {
            Station.Sql("insert into tb_Plan_Punch (ID, OrderNo, Item, PartNo, OrderCount, IsFinish, CreateTime) values (@p0, @p1, 1, @p2, @p3, @p4, @p5)",
                id, orderNo, partNo, orderCount, isFinish, createTime);
        }

        /// <summary>A punch record of the station for the assembly.</summary>
        public static void Record(string id, string barcode, string createTime, object toVisual = null, string serialNo = null)
        {
            // BcpID, ZcID, OrderNo and PlanID always come from the seeded order. A null toVisual
            // or serialNo reaches the database as DBNull through Station.Scalar.
            Station.Sql("insert into tb_Punch_Code_Record (ID, barcode, BcpID, ZcID, OrderNo, PlanID, SerialNo, StationId, ToVisual, CreateTime) " +
                "values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)", id, barcode, PartID, AssemblyID, OrderNo, PlanID, serialNo, Station.StationId, toVisual, createTime);
        }
    }
}
