// Stand-in for the host's LMUtilRes11 library: a plain separator line.
using System.Drawing;
using System.Windows.Forms;

namespace LMUtilRes11
{
    public class LMShadowLine : Control
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, this.Width, 0);
        }
    }
}
