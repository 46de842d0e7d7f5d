/*
 * Runs an install from the command line: with --uninstall it clears the TEAM6 uninstall entry and
 * prints what values remain, otherwise it takes a key and a target directory. It reports the
 * workstation ID and whether the dongle driver is present, then tries the key as a licence key and
 * as an options key. It writes the encrypted soft key into the directory and records the directory
 * in the registry. One AppGlobals instance is passed by ref to both cRegistry and cKLInstall. It
 * ends by showing a window with a menu and a toolbar, returning 0 once that closes, or 1 on wrong
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace TEAM_SD_Install
{
    /// <summary>
    /// Installs as an installer would: Example.exe KEY DIR, or Example.exe --uninstall.
    /// </summary>
    public static class Program
    {
        const string Entry = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\TEAM6";

        [STAThread]
        public static int Main(string[] args)
        {
            AppGlobals g = new AppGlobals();
            cRegistry reg = new cRegistry(ref g);

            if (args.Length == 1 && args[0] == "--uninstall")
            {
                // After delete the entry holds no values, so a successful run prints nothing after
                // the colon.
                reg.delete();
                Console.WriteLine("Uninstall entry value names: " + string.Join(", ", reg.GetValueNames(Entry)));
                return 0;
            }
            if (args.Length != 2)
            {
                Console.WriteLine("Usage: Example.exe KEY DIR | Example.exe --uninstall");
                return 1;
            }

            string key = args[0];
            string dir = args[1];
            // The key file path is built by appending key.text straight to the directory, so a
            // missing separator is added first: "/opt/k" becomes "/opt/k/".
            if (!dir.EndsWith(Path.DirectorySeparatorChar.ToString())) { dir += Path.DirectorySeparatorChar; }

            cKLInstall kl = new cKLInstall(ref g);
            string wsId = kl._snCDriveGetWithDashes();
            Console.WriteLine("1. Workstation ID: " + wsId);
            Console.WriteLine("2. Dongle driver installed: " + new cUSB().isKeylokinstalled());

            bool isLic = kl._decodeKey(cKLInstall._typKey.license, key);
            Console.WriteLine("3. Licence key accepted: " + isLic);
            if (isLic)
            {
                List<string> valid = new List<string>();
                // Each LicenseType is tested on its own, so the list may hold several names or
                // none.
                foreach (cKLInstall.LicenseType t in Enum.GetValues(typeof(cKLInstall.LicenseType)))
                {
                    if (kl._isLicValid(t)) { valid.Add(t.ToString()); }
                }
                Console.WriteLine("   Expires " + kl._lDtExp.ToString("yyyy-MM-dd") + ", valid for: " + string.Join(", ", valid));
            }
            // The same key text is decoded a second time, now as an options key.
            bool isOpt = kl._decodeKey(cKLInstall._typKey.options, key);
            Console.WriteLine("   Options key accepted: " + isOpt + (isOpt ? ", expires " + kl._optDtExp.ToString("yyyy-MM-dd") : ""));

            kl.softKeySet(key, dir);
            Console.WriteLine("4. Soft key written: " + dir + "key.text");

            reg.WriteValue("DisplayName", "TEAM_SD_Install");
            reg.WriteValue("InstallLocation", dir);
            reg.setCurrentUser(@"Software\TEAM_SD_Install", "KeyDir", dir);
            Console.WriteLine("5. Uninstall entry value names: " + string.Join(", ", reg.GetValueNames(Entry)));

            Form f = new Form();
            f.Text = "TEAM_SD_Install";

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("File");
            file.DropDownItems.Add("Exit", null, (s, e) => f.Close());
            menu.Items.Add(file);

            ToolStrip tools = new ToolStrip();
            tools.Items.Add(new ToolStripLabel("Workstation " + wsId));

            // Each strip gets its own cTSRender, which gives it a flat professional renderer and
            // black text, as the tests check.
            new cTSRender().Apply(menu);
            new cTSRender().Apply(tools);

            // The control added last docks first, so the menu stands above the toolbar.
            f.Controls.Add(tools);
            f.Controls.Add(menu);
            f.MainMenuStrip = menu;

            Console.WriteLine("6. Window open; close it to end.");
            // Application.Run blocks until the form closes, so 0 is returned only after that.
            Application.Run(f);
            return 0;
        }
    }
}
