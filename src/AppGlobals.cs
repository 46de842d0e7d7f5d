/*
 * Holds small helpers that the installer classes share through one instance: the fixed day 0 for
 * licence day counts, number parsing that tolerates bad text, clipped substrings, strict date
 * parsing, binary text and a plain file write.
 */
using System;
using System.Globalization;
using System.IO;

namespace TEAM_SD_Install
{
    public class AppGlobals
    {
        public AppGlobals()
        {
        }

        /// <summary>
        /// Day 0 of the licence key's day count.
        /// </summary>
        public DateTime dtFirst
        {
            get { return new DateTime(2003, 1, 1); }
        }

        /// <summary>
        /// The whole number the text holds, 0 when it holds none.
        /// </summary>
        public int toInt(string pVal)
        {
            int iOut = 0;
            // TryParse leaves 0 on failure, so "12a" and "" both give 0, while surrounding spaces
            // as in " 42 " are allowed.
            int.TryParse(pVal, out iOut);
            return iOut;
        }

        public string left(string pVal, int pLen)
        {
            if (pVal.Length <= pLen) { return pVal; }
            return pVal.Substring(0, pLen);
        }

        public string right(string pVal, int pLen)
        {
            if (pVal.Length <= pLen) { return pVal; }
            return pVal.Substring(pVal.Length - pLen);
        }

        /// <summary>
        /// Reads "yyyyMMdd".
        /// </summary>
        public DateTime sToDt(string pVal)
        {
            // Any other length, or eight digits that are not a real day, throws FormatException
            // instead of giving a default.
            return DateTime.ParseExact(pVal, "yyyyMMdd", CultureInfo.InvariantCulture);
        }

        public string intToBin(int pVal)
        {
            return Convert.ToString(pVal, 2);
        }

        public void FileWriteAllText(string pPath, string pText)
        {
            File.WriteAllText(pPath, pText);
        }
    }
}
