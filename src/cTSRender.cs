/*
 * Supplies a flat near-white color table for tool and menu strips: every gradient property returns
 * colMenu. Apply puts a renderer built on a fresh table onto a given strip.
 */
using System.Windows.Forms;
using System.Drawing;

namespace TEAM_SD_Install
{
    public class cTSRender : ProfessionalColorTable 
    {
        public Color colMenu
        {
            get { return Color.FromArgb(250, 250, 250); }
        }

        public override Color ToolStripGradientBegin
        {
            get { return colMenu; }
        }
        public override Color ToolStripGradientMiddle
        {
            get { return colMenu; }
        }
        public override Color ToolStripGradientEnd
        {
            get { return colMenu; }
        }

        public override Color MenuStripGradientBegin
        {
            get { return colMenu; }
        }

        public override Color MenuStripGradientEnd
        {
            get { return colMenu; }
        }

        public void Apply(ToolStrip ts)
        {
            // Built on a new instance, so only the class's own colors reach the renderer.
            ToolStripProfessionalRenderer t = new ToolStripProfessionalRenderer(new cTSRender());

            t.RoundedEdges = false;

            ts.Renderer = t;
            ts.ForeColor = Color.Black;
        }
    }
}
