/*
 * Validates eight-character base-34 license and option keys against the C drive's volume serial
 * number. _decodeKey turns a key into decimal digits, unrotates them, checks a check digit with
 * _calc_mod10, and then stores the prefix, day count and mode or option bits in fields.
 * _isLicValid reads those fields, so it gives a meaningful answer only after a license decode has
 * succeeded. _lMode, _lX3Max and the option fields are static, so all instances share them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.Ports;
using TEAM_SD;

namespace TEAM_SD_Install
{ 
    public class cKLInstall
    {
        /// <summary>
        /// Editions that _isLicValid can check; none and team6SLP pass with no mode test.
        /// </summary>
        public enum LicenseType
        {
            none,
            team5,
            team5Enterprise,
            team6Desktop,
            team6Server,
            team6SLP
        }

        public enum _typOpt
        {
            none,
            iris,
            licgen,
            irisPro
        }

        AppGlobals g;
        cCypher crypt;

        public enum _typKey
        {
            license, 
            options
        }

        public string SerialPrefix = "";
        public string WorkstationId = "";
        public string _wsIDFormatted = "";
        /// <summary>
        /// Days from dtMin to expiry, as used by _expDt; 0 means no expiry (dtMax), and -1 before
        /// any decode makes _isLicValid fail.
        /// </summary>
        public double _lDays = -1;

        public DateTime _lDtExp;
        public DateTime _optDtExp;

        private static int _lMode = 0;
        private static int _lX3Max = 0; 

        private static string _optBin = "";
        private static int _optDays = 0;

        private string dtMinStr = "20030101";
        private string dtMaxStr = "20991231";

        public DateTime dtMin
        {
            get { return g.sToDt(dtMinStr); }
        }

        public DateTime dtMax
        {
            get { return g.sToDt(dtMaxStr); }
        }

        public cKLInstall(ref AppGlobals pG)
        {
            g = pG;
            crypt = new cCypher();
        }

        public string _snCDriveGetWithDashes()
        {
            cDrive d = new cDrive("C");
            string sn = d.SerialNumber;

            // Assumes a serial of at least ten characters, or Substring throws.
            return sn.Substring(0,4) + "-" + sn.Substring(4,4) + "-" + sn.Substring(8,2);
        }

        public string _snCDriveGet()
        {
            cDrive d = new cDrive("C");
            return d.SerialNumber;
        }

        public void softKeySet(string pSoftKey, string pDir)
        {
            g.FileWriteAllText(pDir + "key.text", crypt.EncryptValue(pSoftKey ));
        }

        /// <summary>
        /// The first decoded digit is a rotation count and the next eleven digits are kept; after
        /// unrotating, the last digit checks the other ten. A wrong length or a failed check
        /// returns false and leaves the fields unchanged.
        /// </summary>
        public bool _decodeKey(_typKey pKTyp, string pKey)
        {
            pKey = pKey.ToUpper().Trim();
            if (pKey.Length != 8) { return false; }

            string sTmp = "";
            int intKLoc = 0;
            string decKey = _b34Decode(pKey);

            // Eight base-34 symbols give at most thirteen digits; an invalid symbol gives "",
            // which fails here.
            if (decKey.Length < 12) { return false; }

            intKLoc = g.toInt(decKey.Substring(0, 1));
            decKey = decKey.Substring(1, 11); //remove cut digit

            if (intKLoc > 1) //no need to shift if single digit shift
            {
                // Moves the first intKLoc digits to the end, e.g. with 3, "12345678901" becomes
                // "45678901123".
                decKey = decKey.Substring(intKLoc) + decKey.Substring(0, intKLoc);
            }
            sTmp = decKey[decKey.Length-1].ToString();
            decKey = decKey.Substring(0, decKey.Length - 1); //remove mod 10 value

            if (_calc_mod10(decKey) != sTmp) { return false; }

            switch (pKTyp)
            {
                case _typKey.license:
                    SerialPrefix = g.left(decKey, 3);

                    // The workstation fields are set only when this machine's serial ends in the
                    // key's prefix; otherwise they keep their earlier values.
                    if (_snCDriveGet().EndsWith(SerialPrefix))
                    {
                        WorkstationId = _snCDriveGet();
                        _wsIDFormatted = WorkstationId.Substring(0, 4) + "-" + WorkstationId.Substring(4, 4) + "-" + WorkstationId.Substring(8, 2);
                    }

                    // Ten-digit payload: 3 prefix digits, 4 day digits, 2 digits for _lX3Max, then
                    // the mode digit.
                    _lDays = g.toInt(decKey.Substring(3, 4));
                    _lDtExp = g.dtFirst.AddDays(_lDays);
                        
                    _lX3Max = g.toInt(decKey.Substring(7, 2));
                    _lMode = g.toInt(g.right(decKey, 1));
                    break;

                case _typKey.options:
                    SerialPrefix = g.left(decKey, 2);

                    // The day digits start at index 1, overlapping the prefix; the last four
                    // digits become the binary option string.
                    _optDays = g.toInt(decKey.Substring(1, 4));
                    _optDtExp = g.sToDt(dtMinStr).AddDays(_optDays);

                    _optBin = g.intToBin(g.toInt(g.right(decKey, 4)));
                    break;
            }
            return true;
        }        

        /// <summary>
        /// Reads the string as a base-34 number whose digit values are positions in sVal, most
        /// significant first; "21" gives 1*34 + 0 = "34". Null, empty or over-eight-character
        /// input, or a bad symbol before the last, gives "".
        /// </summary>
        private string _b34Decode(string instr)
        {
            if (instr == null) { return ""; }
            int pLen = instr.Length;
            if (pLen > 8 || pLen < 1) { return ""; }
            string sVal = "123456789ABCDEFGHIJKLMNPQRSTUVWXYZ";
            for (int i = 0; i < pLen - 1; i++)
            {  //i will equal digits before the last one
                if (sVal.IndexOf(instr.Substring(i, 1)) < 0) { return ""; }
            }

            // narr[k] holds 34 to the power k+1, the weight of the symbol k+1 places from the
            // right.
            List<double> narr = new List<double>();
            narr.Add(34);
            narr.Add(34 * narr[0]);
            narr.Add(34 * narr[1]);
            narr.Add(34 * narr[2]);
            narr.Add(34 * narr[3]);
            narr.Add(34 * narr[4]);
            narr.Add(34 * narr[5]);

            double dTot = 0, dFactor = 0;
            string nxt = "";
            int intDig = 0;
            double tStr = 0;
            for (int i = 0; i < pLen - 1; i++)
            {
                tStr = pLen - i - 2;
                dFactor = narr[pLen - i - 2];

                nxt = instr.Substring(i, 1);
                intDig = sVal.IndexOf(nxt);
                tStr = intDig * dFactor;
                dTot += tStr;
            }

            return (dTot + sVal.IndexOf(instr.Substring(pLen - 1, 1))).ToString();
        }

        /// <summary>
        /// Weights the digits from length+1 down to 2 and returns the first character of length
        /// minus (sum mod length). For "1000000000" the sum is 11, giving 10-1 = "9"; a remainder
        /// of 0 gives "10" and so "1". A zero sum or any exception gives "", which never matches a
        /// check digit.
        /// </summary>
        private string _calc_mod10(string pSN)
        {
            string sOut;
            int intMod = 0, intNxt = 0;
            try
            {
                sOut = "";
                for (intNxt = 0; intNxt < pSN.Length; intNxt++)
                {
                    intMod += (g.toInt(pSN.Substring(intNxt, 1)) * (pSN.Length + 1 - intNxt));
                }
                if (intMod < 1) { return ""; }
                sOut = (pSN.Length - (intMod % pSN.Length)).ToString();
                sOut = sOut.Substring(0, 1);
            }
            catch
            {
                sOut = "";
            }
            return sOut;
        }

        /// <summary>
        /// Fails if the _expDt expiry is before today or the stored mode does not match the
        /// edition, then needs the key's prefix to match the last three characters of the C drive
        /// serial.
        /// </summary>
        public bool _isLicValid(LicenseType pLicTyp)
        {
            if (_expDt(_typKey.license) < DateTime.Today) { return false; }

            switch (pLicTyp)
            {
                case LicenseType.team5:
                    if (_lMode != 4) { return false; }
                    break;
                case LicenseType.team5Enterprise:
                    if (_lMode != 5) { return false; }
                    break;
                case LicenseType.team6Desktop:
                    if (_lMode != 8) { return false; }
                    break;
                case LicenseType.team6Server:
                    if (_lMode != 9) { return false; }
                    break;
            }

            //data values are correct; check sn of computer
            return SerialPrefix.EndsWith(g.right(_snCDriveGet(), 3));
        }

        private DateTime _expDt(_typKey pTyp)
        {
            switch (pTyp)
            {
                case _typKey.license:
                    if (_lDays == 0) { return dtMax; }
                    return dtMin.AddDays(_lDays);

                case _typKey.options:
                    if (_optDays == 0) { return dtMax; }
                    return dtMin.AddDays(_optDays);

                default:
                    return dtMin;
            }
        }
    }
}
