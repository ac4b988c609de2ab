using System;
using System.Drawing;
using System.Windows.Forms;

namespace SplitButtonDemo
{
    /// <summary>
    /// Button with a drop-down arrow at its right edge: a click on the arrow shows Menu below the
    /// button, a click elsewhere raises Click.
    /// </summary>
    public class SplitButton : Button
    {
        private const int nSplitWidth = 18;
        private bool lArrow;

        public ContextMenuStrip Menu { get; set; }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            lArrow = mevent.X >= Width - nSplitWidth;
            base.OnMouseDown(mevent);
        }

        protected override void OnClick(EventArgs e)
        {
            if (lArrow && Menu != null)
            {
                lArrow = false;
                Menu.Show(this, new Point(0, Height));
                return;
            }
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            int x = Width - nSplitWidth / 2;
            int y = Height / 2;
            pevent.Graphics.DrawLine(SystemPens.ButtonShadow, Width - nSplitWidth, 4, Width - nSplitWidth, Height - 5);
            pevent.Graphics.FillPolygon(SystemBrushes.ControlText, new Point[] { new Point(x - 4, y - 2), new Point(x + 5, y - 2), new Point(x, y + 3) });
        }
    }
}
