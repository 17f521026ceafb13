/*
 * A plain data holder for one product record. Every field is a string except PrintTime and Flag,
 * and nothing checks or converts the values.
 */
using System;

namespace PunchAndWeld.DataSouce
{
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
        /// <summary>
        /// Flag starts at 0 until it is set.
        /// </summary>
        public int Flag { get; set; }
        public string BarCode { get; set; }
    }
}
