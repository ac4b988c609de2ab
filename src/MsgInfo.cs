using System.Drawing;
using System.Windows.Forms;

namespace tManager
{
    /// <summary>
    /// Modeless wait window without buttons, shown while the caller keeps the UI thread busy.
    /// </summary>
    public class MsgInfo : Form
    {
        private Label lblMessage;

        public MsgInfo(string cMessage)
        {
            InitializeComponent();
            lblMessage.Text = cMessage;
        }

        /// <summary>
        /// Repaints at once, because the caller does not return to the message loop.
        /// </summary>
        public void SetText(string cMessage)
        {
            lblMessage.Text = cMessage;
            lblMessage.Refresh();
        }

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblMessage.Name = "lblMessage";
            this.ClientSize = new System.Drawing.Size(380, 90);
            this.Controls.Add(this.lblMessage);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "MsgInfo";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "texManager";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
