/*
 * Checks the lookups of ProScreenFunc against a station database that is rebuilt for every test.
 * The constructor resets it, places an order through Parts and adds one painted product, so each
 * test starts from the same rows. Each test adds the rows it needs with Station.Sql and then
 * asserts what the lookups return. Most tests end by asserting that Station.ErrorLog is empty, so
 * a lookup that fails quietly still fails the test.
 */
using PunchAndWeld.DataSouce;
using Xunit;

namespace PunchAndWeld.Tests
{
    /// <summary>ProScreenFunc: barcode and product lookups.</summary>
    public class BarcodeDataTests
    {
        /// <summary>
        /// Product ID of the painted product the constructor inserts; several tests expect codes
        /// carrying part number A2548857800-C1 to resolve to it.
        /// </summary>
        const string Painted = "77777777-7777-7777-7777-777777777777";

        /// <summary>
        /// xUnit creates a new instance for each test, so this reset runs before every test and no
        /// rows carry over from one test to the next.
        /// </summary>
        public BarcodeDataTests()
        {
            Station.Reset();
            Parts.Order("A2548850000");
            // Painted is passed as the value for @p0, giving the product a fixed ID that the
            // asserts can compare against.
            Station.Sql("insert into tb_Product (ProductID, PartNo, ProductName, StockNo) values (@p0, 'A2548857800-C1', '门槛-黑', '9999999999')", Painted);
        }

        [Fact]
        public void LookupsFindProductsPartsAndCodes()
        {
            // This stock-in row ties barcode S1 to a paint code and a Zc code, which the next
            // three lookups read back.
            Station.Sql("insert into tb_StockIn (barcode, paintCode, ZcCode, pass) values ('S1', 'A2548857800-C1', 'Z-1', 0)");
            Assert.Equal(Painted, ProScreenFunc.GetProductID("S1"));
            Assert.Equal("A2548857800-C1", ProScreenFunc.GetPaintCode("S1"));
            Assert.Equal("Z-1", ProScreenFunc.StockZcCode("S1"));
            // With a stock number and an empty second argument, the test expects the part ID
            // created by Parts.Order and not a stock-in product.
            Assert.Equal(Parts.PartID, ProScreenFunc.GetProductID("1234567890", ""));
            Assert.Equal(Parts.AssemblyID, ProScreenFunc.GetProductIDByPartNo("A2548850000"));
            Assert.Equal("P-1234567890", ProScreenFunc.GetPartNoByStockNo("1234567890"));
            Assert.Equal("A2548850000", ProScreenFunc.GetPartNoByID(Parts.AssemblyID));
            Assert.Equal("门槛", ProScreenFunc.GetPartNameByStock("1234567890"));
            ZcPrintLabel label = ProScreenFunc.GetZcPrintLabel(Parts.AssemblyID);
            Assert.Equal("A2548850000", label.zcPartNo);
            Assert.Equal("门槛总成", label.zcName);
            // The check depends on argument order: assembly then part holds, and the swapped order
            // is expected to fail.
            Assert.True(ProScreenFunc.CheckPartAndProduct(Parts.AssemblyID, Parts.PartID));
            Assert.False(ProScreenFunc.CheckPartAndProduct(Parts.PartID, Parts.AssemblyID));

            // The stored stock number has spaces around it and the expected list does not, so the
            // lookup is expected to return it trimmed.
            Station.Sql("insert into tb_SpcialStockNo (SpecialStockNo) values (' 1230003138 ')");
            Station.Sql("insert into tb_SpcialNotFacStockNo (NotFacStockNo) values ('1230003139')");
            Station.Sql("insert into tb_SpecialHybrid (SpecialPartNo) values ('A2948806000')");
            Assert.Equal(new[] { "1230003138" }, ProScreenFunc.GetSpecialStockNo());
            Assert.Equal(new[] { "1230003139" }, ProScreenFunc.GetSpcialNotFacStockNo());
            Assert.Equal(new[] { "A2948806000" }, ProScreenFunc.GetSpecialHybrid());

            // With this productInfo, IsYaoYanBlack is expected true. HaveInspect is true for I1
            // and false for S1, which has no inspection row.
            Station.Sql("insert into tb_InspectResult (barcode, productInfo) values ('I1', '曜岩黑，A，C1')");
            Assert.True(ProScreenFunc.IsYaoYanBlack("I1"));
            Assert.True(ProScreenFunc.HaveInspect("I1"));
            Assert.False(ProScreenFunc.HaveInspect("S1"));
            // B1 has two records and the later one is not OK; IsBad is expected true even though
            // the earlier record passed.
            Station.Sql("insert into tb_Punch_Code_Record2 (ID, barcode, isOK, createtime) values ('a', 'B1', 1, '2026-12-13 08:00:00')");
            Station.Sql("insert into tb_Punch_Code_Record2 (ID, barcode, isOK, createtime) values ('b', 'B1', 0, '2026-12-13 09:00:00')");
            Assert.True(ProScreenFunc.IsBad("B1"));
            // For the same first argument, IsFBC is expected to accept the code starting 0540 and
            // reject the one starting 0640.
            Assert.True(ProScreenFunc.IsFBC("1257", "0540-9197"));
            Assert.False(ProScreenFunc.IsFBC("1257", "0640-9197"));
            Assert.Equal("", Station.ErrorLog());
        }

        [Fact]
        public void ProductOfABarcodeComesFromItsInspectionResultOrItsShape()
        {
            // The first ten characters of the scanned barcode, A254885780, match this StockNo.
            // With inspection colour C1 the test expects the painted product A2548857800-C1 and
            // the paint code suffix -C1.
            Station.Sql("insert into tb_Product (ProductID, PartNo, StockNo) values ('base', 'A2548857800-P', 'A254885780')");
            Station.Sql("insert into tb_InspectResult (barcode, productInfo) values ('A254885780XYZ123456', '黑，A，C1')");
            Assert.Equal(Painted, ProScreenFunc.GetProductID("A254885780XYZ123456"));
            Assert.Equal("-C1", ProScreenFunc.GetPaintCode("A254885780XYZ123456"));
            Assert.Equal(Parts.PartID, ProScreenFunc.GetProductID(Parts.Barcode));
            // A part number with a slash suffix is expected to resolve to the painted product as
            // well.
            Assert.Equal(Painted, ProScreenFunc.GetProductID("A2548857800-C1/0001"));
            Assert.Equal(Parts.AssemblyID, ProScreenFunc.GetProductID("A2548850000"));
            // An unknown code is expected to yield an empty product ID but the paint code "0", not
            // an empty string.
            Assert.Equal("", ProScreenFunc.GetProductID("NOPART"));
            Assert.Equal("0", ProScreenFunc.GetPaintCode("NOPART"));
            Assert.Equal("", Station.ErrorLog());
        }

        [Fact]
        public void DottedCodesBecomeTheirOneCodeThroughTheBarCodeTableElseTheLinkedView()
        {
            // One code is only in tb_BarCode and the other only in v_Code, so the two calls
            // exercise the table and the view in turn.
            Station.Sql("insert into tb_BarCode (BarCode, OneBarCode) values ('A2548857800-C1.601', '11111111112222222222')");
            Station.Sql("insert into v_Code (BarCode, OneBarCode) values ('A2548857800-C1.602', '33333333334444444444')");
            Assert.Equal("11111111112222222222", ProScreenFunc.UniteBarCodeToOne("A2548857800-C1.601"));
            Assert.Equal("33333333334444444444", ProScreenFunc.TransToBarCodeOne("A2548857800-C1.602"));
            // A dotted code found in neither place comes back unchanged, as does a code with no
            // dot. GetProductID is still expected to return the painted product for it.
            Assert.Equal("A2548857800-C1.603", ProScreenFunc.TransToBarCodeOne("A2548857800-C1.603"));
            Assert.Equal("NODOT", ProScreenFunc.UniteBarCodeToOne("NODOT"));
            Assert.Equal(Painted, ProScreenFunc.GetProductID("A2548857800-C1.603"));
            Assert.Equal("", Station.ErrorLog());
        }

        [Fact]
        public void CodeIsSplitIntoStockBatchAndPartNumber()
        {
            string stock, batch, part;
            // For the slash form, the expected stock number is the first ten characters, the batch
            // is the next six (0-A/21) and the part number stays empty.
            ProScreenFunc.GetCode("A2548857800-A/21860114001083210001", out stock, out batch, out part);
            Assert.Equal(new[] { "A254885780", "0-A/21", "" }, new[] { stock, batch, part });
            // For the dotted form, the expected part number is the text before the dot, the batch
            // runs from after the dot up to the semicolon, and the stock number stays empty.
            ProScreenFunc.GetCode("A2548856401-A.601-001-1000;x", out stock, out batch, out part);
            Assert.Equal(new[] { "", "601-001-1000", "A2548856401-A" }, new[] { stock, batch, part });
        }

        [Fact]
        public void FactoryCodeCountsAsUsedOnceStockedInAndPassed()
        {
            // Only the passed row counts, so the unpassed code and the unknown code are expected
            // false. SHORT has no row at all, yet unlike the twenty-character codes it is expected
            // true.
            Station.Sql("insert into tb_StockIn (barcode, pass) values ('11111111112222222222', 1)");
            Station.Sql("insert into tb_StockIn (barcode, pass) values ('11111111113333333333', 0)");
            Assert.True(ProScreenFunc.SjBarCodeIsInStockIn("11111111112222222222"));
            Assert.False(ProScreenFunc.IsBarCodeExsit214("11111111113333333333"));
            Assert.False(ProScreenFunc.SjBarCodeIsInStockIn("11111111114444444444"));
            Assert.True(ProScreenFunc.SjBarCodeIsInStockIn("SHORT"));
            Assert.Equal("", Station.ErrorLog());
        }
    }
}
