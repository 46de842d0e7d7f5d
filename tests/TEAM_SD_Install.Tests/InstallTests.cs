/*
 * Checks the installer classes with xUnit against the live machine. Key decoding must refuse
 * malformed keys, and licence types stay invalid without an accepted key. The workstation ID must
 * have ten digits with dashes after the fourth and eighth, and the soft key file must be Base64
 * rather than the plain key. Registry values must round-trip through the uninstall entry and a
 * current-user key. Each test builds its own objects, and the registry and file tests undo what
 * they create in finally blocks.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using TEAM_SD_Install;
using Xunit;

namespace TEAM_SD_Install.Tests
{
    public class InstallTests
    {
        const string Entry = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\TEAM6";

        static cKLInstall NewInstall()
        {
            AppGlobals g = new AppGlobals();
            return new cKLInstall(ref g);
        }

        [Theory]
        [InlineData(cKLInstall._typKey.license)]
        [InlineData(cKLInstall._typKey.options)]
        public void DecodeKey_RefusesMalformedKeys(cKLInstall._typKey typ)
        {
            cKLInstall kl = NewInstall();
            Assert.False(kl._decodeKey(typ, "ABCDEFG"));   // wrong length
            Assert.False(kl._decodeKey(typ, ""));
            Assert.False(kl._decodeKey(typ, "        "));
            Assert.False(kl._decodeKey(typ, "ZZZ0ZZZZ"));  // outside the digit set
            // Differs from the line above only by the letter O in place of zero, so both
            // characters must be refused.
            Assert.False(kl._decodeKey(typ, "ZZZOZZZZ"));
            Assert.False(kl._decodeKey(typ, "11111112"));  // decodes to fewer than 12 digits
            Assert.False(kl._decodeKey(typ, "zzzzzzzz"));  // check digit 9, computed 8
        }

        [Fact]
        public void IsLicValid_FalseWithoutAcceptedKey()
        {
            cKLInstall kl = NewInstall();
            kl._decodeKey(cKLInstall._typKey.license, "ZZZZZZZZ");
            foreach (cKLInstall.LicenseType t in Enum.GetValues(typeof(cKLInstall.LicenseType)))
            {
                Assert.False(kl._isLicValid(t));
            }
        }

        [Fact]
        public void WorkstationId_IsTenDigitsSplit442()
        {
            cKLInstall kl = NewInstall();
            // cDrive turns 8 hex digits into a 10-digit decimal, e.g. A4B2C3D1 becomes 2763178961,
            // whose dashed form must then be 2763-1789-61.
            string sn = kl._snCDriveGet();
            Assert.Matches(new Regex(@"^\d{10}$"), sn);
            Assert.Equal(sn.Substring(0, 4) + "-" + sn.Substring(4, 4) + "-" + sn.Substring(8), kl._snCDriveGetWithDashes());
        }

        [Fact]
        public void SoftKeySet_WritesEncryptedKeyText()
        {
            // A Guid-named folder keeps runs apart, and finally removes it with its contents even
            // when an assert fails.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            try
            {
                NewInstall().softKeySet("ABCD1234", dir + Path.DirectorySeparatorChar);
                string text = File.ReadAllText(Path.Combine(dir, "key.text"));
                // FromBase64String throws on text that is not Base64, so the decode itself is the
                // format check.
                Assert.NotEmpty(Convert.FromBase64String(text));
                Assert.NotEqual("ABCD1234", text);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void Registry_WritesReadsAndDeletesEntry()
        {
            AppGlobals g = new AppGlobals();
            cRegistry reg = new cRegistry(ref g);
            try
            {
                reg.WriteValue("DisplayName", "TEAM_SD_Install");
                Assert.Contains("DisplayName", reg.GetValueNames(Entry));

                reg.WriteValue("", "42");   // the entry's default value
                // ReadValue and getInt both read the default value written just above.
                Assert.Equal("42", reg.ReadValue(Entry));
                Assert.Equal(42, reg.getInt(Entry));
                reg.WriteValue("", "Yes");
                // "YES" matches the stored "Yes", so case is not compared.
                Assert.True(reg.check(Entry, "YES"));
                Assert.False(reg.check(Entry, "no"));

                // A key that does not exist gives an empty string and no names rather than an
                // exception.
                Assert.Equal("", reg.ReadValue(@"SOFTWARE\TEAM_SD_Install_NoSuchKey"));
                Assert.Empty(reg.GetValueNames(@"SOFTWARE\TEAM_SD_Install_NoSuchKey"));

                reg.setCurrentUser(@"Software\TEAM_SD_Install_Test", "KeyDir", "/opt/key");
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(@"Software\TEAM_SD_Install_Test"))
                {
                    Assert.Equal("/opt/key", k.GetValue("KeyDir"));
                }
            }
            finally
            {
                // Runs even when an assert fails; DeleteSubKeyTree with false does not throw when
                // the test key is already missing.
                reg.delete();
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\TEAM_SD_Install_Test", false);
            }
            Assert.Empty(reg.GetValueNames(Entry));
            // A second delete on the emptied entry must not throw.
            reg.delete();
        }

        [Fact]
        public void TSRender_AppliesFlatRenderer()
        {
            using (ToolStrip strip = new ToolStrip())
            {
                new cTSRender().Apply(strip);
                // IsType fails for subclasses too, so the renderer must be exactly
                // ToolStripProfessionalRenderer.
                ToolStripProfessionalRenderer r = Assert.IsType<ToolStripProfessionalRenderer>(strip.Renderer);
                Assert.False(r.RoundedEdges);
                Color flat = Color.FromArgb(250, 250, 250);
                ProfessionalColorTable c = r.ColorTable;
                // Colours are compared by ToArgb because Color equality also compares names, so
                // the named Color.Black would not equal the same ARGB value.
                Assert.Equal(flat.ToArgb(), c.ToolStripGradientBegin.ToArgb());
                Assert.Equal(flat.ToArgb(), c.ToolStripGradientMiddle.ToArgb());
                Assert.Equal(flat.ToArgb(), c.ToolStripGradientEnd.ToArgb());
                Assert.Equal(flat.ToArgb(), c.MenuStripGradientBegin.ToArgb());
                Assert.Equal(flat.ToArgb(), c.MenuStripGradientEnd.ToArgb());
                Assert.Equal(Color.Black.ToArgb(), strip.ForeColor.ToArgb());
            }
        }

        [Fact]
        public void USB_NoDongleDriverHere()
        {
            Assert.False(new cUSB().isKeylokinstalled());
        }
    }
}
