/*
 * A TreeView that swallows left-button double-click messages, so the base control never handles
 * them or toggles nodes.
 */
using System;
using System.Windows.Forms;

namespace tManager
{
    public class NewTreeView : TreeView
    {
        private const int WM_LBUTTONDBLCLK = 0x0203;

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_LBUTTONDBLCLK)
                m.Result = IntPtr.Zero;
            else base.WndProc(ref m);
        }
    }
}
