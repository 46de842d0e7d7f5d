/*
 * Wraps Windows registry access: reads default values of keys under HKEY_LOCAL_MACHINE and writes
 * values to a fixed uninstall entry or to a current-user key. Each method opens and closes its own
 * key, so no handle is held between calls.
 */
using System;
using Microsoft.Win32;

namespace TEAM_SD_Install
{
    public class cRegistry
    {
        AppGlobals g;

        public cRegistry(ref AppGlobals pG)
        {
            g = pG;
        }
        
        public bool check(string pKey, string pVal)
        {
            // Compares case-insensitively; a missing key or value reads as "", so it matches only
            // an empty pVal.
            return ReadValue(pKey).ToLower() == pVal.ToLower();
        }

        public string[] GetValueNames(string pKey)
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(pKey, false);
            if (key == null) return new string[0];
            string[] names = key.GetValueNames();
            key.Close();
            return names;
        }
        
        public string ReadValue(string pKey)
        {
            // Read the stored (default) value of the key
            RegistryKey key = Registry.LocalMachine.OpenSubKey(pKey, false);
            // A missing key and an absent default value both give "", never null.
            if (key == null) return "";
            object regObj = key.GetValue( "" );
            key.Close();
            if (regObj == null) return "";
            return regObj.ToString();
        }

        public int getInt(string pKey)
        {
            return g.toInt(ReadValue(pKey));
        }
        
        public void delete()
        {
            string registryKeyName = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

            RegistryKey rk = Registry.LocalMachine.OpenSubKey(registryKeyName, true);
            if (rk == null) return;
            // false suppresses the error when the TEAM6 subkey does not exist.
            rk.DeleteSubKeyTree("TEAM6", false);
            rk.Close();
	    }
	    
        /// <summary>
        /// pKey is a value name inside the fixed TEAM6 uninstall key, which is created if it is
        /// absent.
        /// </summary>
        public void WriteValue(string pKey, string pVal)
        {
            string registryKeyName =
                        @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\TEAM6";
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(registryKeyName, true);

            if (rk == null)
            {
                rk = Registry.LocalMachine.CreateSubKey(registryKeyName);
            }

            rk.SetValue(pKey, pVal);

            // Close the Registry key.
            rk.Close();
        }

        /// <summary>
        /// Creates pSubKey under HKEY_CURRENT_USER if it is missing, then sets the string value.
        /// </summary>
        public void setCurrentUser( string pSubKey, string pKey, string pVal )
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(pSubKey, true);

            if (key == null)
            {
                key = Registry.CurrentUser.CreateSubKey(pSubKey);
            }

            key.SetValue(pKey, pVal);
            key.Close();
        }
    }
}
