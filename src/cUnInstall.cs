/*
 * Holds the shared application globals received at construction.
 */
using System.Windows.Forms;

namespace TEAM_SD_Install
{
    public class cUnInstall
    {
        AppGlobals g;

        public cUnInstall(ref AppGlobals pG)
        {
            g = pG;
        }

        public void driverInstall()
        {
        }
    }
}
