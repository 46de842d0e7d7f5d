using System;
using System.Management;

namespace TEAM_SD
{
    public class cDrive
    {
        /// <summary>
        /// The volume serial as a 10-digit decimal number, or null when there is no such drive.
        /// </summary>
        public string SerialNumber;

        /// <summary>
        /// pDrive is the drive letter without its colon, e.g. "C".
        /// </summary>
        public cDrive(string pDrive)
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_LogicalDisk"))
            using (ManagementObjectCollection disks = searcher.Get())
            {
                foreach (var disk in disks)
                {
                    if ((string)disk.GetPropertyValue("DeviceID") == pDrive + ":")
                    {
                        // WMI gives 8 hex digits, e.g. "A4B2C3D1" becomes "2763178961".
                        SerialNumber = Convert.ToUInt32((string)disk.GetPropertyValue("VolumeSerialNumber"), 16).ToString("D10");
                    }
                }
            }
        }
    }
}
