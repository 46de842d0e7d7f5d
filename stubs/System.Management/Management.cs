// Stand-in for Windows Management Instrumentation (WMI) on Linux. Only the members that cUSB and
// cDrive call. Win32_PnPEntity lists the devices under /sys/bus/*/devices/, Win32_LogicalDisk the
// root file system as C: with the first 8 hex digits of /etc/machine-id as its serial; any other
// class has no objects.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementBaseObject
    {
        private Dictionary<string, object> _props = new Dictionary<string, object>();

        internal ManagementBaseObject(params string[] pNameValues)
        {
            for (int i = 0; i < pNameValues.Length; i += 2)
            {
                _props[pNameValues[i]] = pNameValues[i + 1];
            }
        }

        /// <summary>
        /// A property name that is not present gives null here, whereas the real
        /// ManagementBaseObject throws a ManagementException.
        /// </summary>
        public object GetPropertyValue(string pName)
        {
            object val;
            return _props.TryGetValue(pName, out val) ? val : null;
        }
    }

    public class ManagementObjectCollection : IEnumerable<ManagementBaseObject>, IDisposable
    {
        private List<ManagementBaseObject> _items;

        internal ManagementObjectCollection(List<ManagementBaseObject> pItems)
        {
            _items = pItems;
        }

        public IEnumerator<ManagementBaseObject> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private string _class;

        public ManagementObjectSearcher(string pQuery)
        {
            // Only the word after From is kept, so any WHERE clause is ignored and every object of
            // the class is returned, unlike real WMI, which filters by it.
            string[] words = pQuery.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int i = Array.FindIndex(words, w => w.Equals("From", StringComparison.OrdinalIgnoreCase));
            _class = (i >= 0 && i + 1 < words.Length) ? words[i + 1] : "";
        }

        public ManagementObjectCollection Get()
        {
            List<ManagementBaseObject> items = new List<ManagementBaseObject>();

            if (_class.Equals("Win32_PnPEntity", StringComparison.OrdinalIgnoreCase) && Directory.Exists("/sys/bus"))
            {
                foreach (string bus in Directory.GetDirectories("/sys/bus"))
                {
                    string devDir = Path.Combine(bus, "devices");
                    if (!Directory.Exists(devDir)) { continue; }

                    foreach (string dev in Directory.GetFileSystemEntries(devDir))
                    {
                        string id = Path.GetFileName(bus) + "\\" + Path.GetFileName(dev);
                        items.Add(new ManagementBaseObject("DeviceID", id, "PNPDeviceID", id, "Description", describe(dev)));
                    }
                }
            }
            else if (_class.Equals("Win32_LogicalDisk", StringComparison.OrdinalIgnoreCase) && File.Exists("/etc/machine-id"))
            {
                string serial = File.ReadAllText("/etc/machine-id").Trim().Substring(0, 8).ToUpperInvariant();
                items.Add(new ManagementBaseObject("DeviceID", "C:", "VolumeSerialNumber", serial));
            }

            return new ManagementObjectCollection(items);
        }

        private static string describe(string pDev)
        {
            string product = Path.Combine(pDev, "product");
            if (File.Exists(product)) { return File.ReadAllText(product).Trim(); }

            string uevent = Path.Combine(pDev, "uevent");
            if (!File.Exists(uevent)) { return null; }
            foreach (string line in File.ReadAllLines(uevent))
            {
                if (line.StartsWith("DRIVER=")) { return line.Substring(7); }
            }
            return null;
        }

        public void Dispose()
        {
        }
    }
}
