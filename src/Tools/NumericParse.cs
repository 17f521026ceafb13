using System;

namespace Tools
{
    public static class NumericParse
    {
        /// <summary>
        /// null when the text is no date.
        /// </summary>
        public static DateTime? StringToDateTime(string text)
        {
            DateTime value;
            if (DateTime.TryParse(text, out value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// 0 when the text is no whole number.
        /// </summary>
        public static int StringToInt(string text)
        {
            int value;
            int.TryParse(text, out value);
            return value;
        }
    }
}
