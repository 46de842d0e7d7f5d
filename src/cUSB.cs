/*
 * Detects a software protection dongle by listing every Plug and Play entity through WMI, non-USB
 * devices included. GetUSBDevices copies each entity's device ID, PnP ID and description into
 * USBDeviceInfo records, and isKeylokinstalled searches their descriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;  

namespace TEAM_SD_Install
{
  internal class USBDeviceInfo  
  {  
    public USBDeviceInfo(string deviceID, string pnpDeviceID, string description)  
    {  
      this.DeviceID = deviceID;  
      this.PnpDeviceID = pnpDeviceID;  
      this.Description = description;  
    }  
    public string DeviceID { get; private set; }  
    public string PnpDeviceID { get; private set; }  
    public string Description { get; private set; }  
  }  
    public class cUSB
    {
        public cUSB()
        {
        }

        private List<USBDeviceInfo> GetUSBDevices()  
        {  
          List<USBDeviceInfo> devices = new List<USBDeviceInfo>();  
          ManagementObjectCollection collection;

          using(ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_PnPEntity"))  
          {  
            collection = searcher.Get();
          }  

          foreach (var device in collection)  
          {  
            // Each property is cast to string, so a missing value stays null in the record.
            devices.Add(new USBDeviceInfo  
              (
              (string)device.GetPropertyValue("DeviceID"),  
              (string)device.GetPropertyValue("PNPDeviceID"),  
              (string)device.GetPropertyValue("Description")
              ));  
          }  

          collection.Dispose();  

          return devices;  
        }
        /// <summary>
        /// Returns true at the first description that contains "software protection device" in any
        /// letter case; an entity with no description throws inside the try and is skipped.
        /// </summary>
        public bool isKeylokinstalled()
        {
            foreach (USBDeviceInfo d in this.GetUSBDevices())  
            {
                try
                {
                    if (d.Description.ToLower().Contains("software protection device"))
                    {
                        return true;
                    }
                }
                catch { }
            }

            return false;
        }
    }
}
