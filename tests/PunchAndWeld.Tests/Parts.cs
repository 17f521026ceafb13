namespace PunchAndWeld.Tests
{
    /// <summary>An order of one assembly made from one scanned part at the station.</summary>
    public static class Parts
    {
        public const string PartID = "22222222-2222-2222-2222-222222222222";
        public const string AssemblyID = "33333333-3333-3333-3333-333333333333";
        public const string PlanID = "44444444-4444-4444-4444-444444444444";
        public const string Barcode = "1234567890ABCDEFGHIJ";

        public static void Order(string assemblyPartNo, int orderCount = 5)
        {
            Station.Sql("insert into tb_Product (ProductID, PartNo, ProductName, StockNo, IsHigh) values (@p0, 'P-1234567890', '门槛', '1234567890', 0)", PartID);
            Station.Sql("insert into tb_Product (ProductID, PartNo, ProductName, IsHigh) values (@p0, @p1, '门槛总成', 0)", AssemblyID, assemblyPartNo);
            Station.Sql("insert into tb_PunchAndStation (StationID, ProductID1, ProductID2) values (@p0, @p1, @p2)", Station.StationId, AssemblyID, PartID);
            Station.Sql("insert into tb_Plan_Punch (ID, OrderNo, Item, PartNo, OrderCount, CreateTime) values (@p0, 'A20261213', 1, @p1, @p2, '2026-12-13 08:00:00')",
                PlanID, assemblyPartNo, orderCount);
        }
    }
}
