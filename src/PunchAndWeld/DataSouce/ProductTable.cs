using System;

namespace PunchAndWeld.DataSouce
{
    /// <summary>
    /// Quantities are kept as strings, so any numeric check or arithmetic on them needs a parse
    /// first.
    /// </summary>
    public class OtherPart
    {
        public string productID3 { get; set; }
        public string qty3 { get; set; }
        public string productID4 { get; set; }
        public string qty4 { get; set; }
        public string productID5 { get; set; }
        public string qty5 { get; set; }
        public string productID6 { get; set; }
        public string qty6 { get; set; }
        public string productID7 { get; set; }
        public string qty7 { get; set; }
        public string productID8 { get; set; }
        public string qty8 { get; set; }


    }

    /// <summary>
    /// Holds only the part number and name that a label print needs.
    /// </summary>
    public class ZcPrintLabel
    {
        public string zcPartNo { get; set; }
        public string zcName { get; set; }
    }

    /// <summary>
    /// Printed-label record; PrintTime is a DateTime and Flag an int, while every other field,
    /// including the dates, is a string.
    /// </summary>
    public class Assembly1
    {
        public string ID { get; set; }
        public string PartNo { get; set; }
        public string PartName { get; set; }
        public string BatchNo { get; set; }
        public string Color { get; set; }
        public string ColorNo { get; set; }
        public string PartType { get; set; }
        public string TapeBatchNo { get; set; }
        public string Validity { get; set; }
        public string ValidityDate { get; set; }
        public DateTime PrintTime { get; set; }
        public string Des { get; set; }
        public int Flag { get; set; }
        public string BarCode { get; set; }
    }
}
