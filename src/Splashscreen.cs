/*
 * Borderless, centred window that shows the title until its timer fires once after 2500 ms and
 * closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace tManager
{
    /// <summary>
    /// Start window; nobody keeps a reference to it, so it closes itself after a few seconds.
    /// </summary>
    public class Splashscreen : Form
    {
        private Label lblTitle;
        private Timer timer1;

        public Splashscreen()
        {
            InitializeComponent();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Stopping first keeps a later tick from calling Close again.
            timer1.Stop();
            Close();
        }

        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitle.Font = new System.Drawing.Font("Arial", 20F, System.Drawing.FontStyle.Bold);
            this.lblTitle.Text = "texManager";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.timer1.Interval = 2500;
            this.timer1.Tick += new System.EventHandler(this.Timer_Tick);
            this.timer1.Start();
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(400, 200);
            this.Controls.Add(this.lblTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Splashscreen";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
