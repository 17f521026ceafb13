/*
 * Holds one process-wide scan state in static fields: a result flag plus six numbered barcode and
 * part-number strings. They start as false and null and are shared by all callers without
 * synchronization.
 */
using System.Windows.Forms;

namespace PunchAndWeld.DataSouce
{
    public static class ScanAll
    {
        public static bool ScanResult;
        public static string barCode1;
        public static string barCode2;
        public static string barCode3;
        public static string barCode4;
        public static string barCode5;
        public static string barCode6;

        public static string partNo1;
        public static string partNo2;
        public static string partNo3;
        public static string partNo4;
        public static string partNo5;
        public static string partNo6;
    }
}
