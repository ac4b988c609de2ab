/*
 * Fixed dialog with a notice and one button; only the button sets nArt before closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace tManager
{
    /// <summary>
    /// Demo notice shown by Form1.Check_Registration; nArt becomes its result (1 = go on).
    /// </summary>
    public class Hinweis : Form
    {
        /// <summary>
        /// Stays 0 when the dialog is closed another way, e.g. from its title bar.
        /// </summary>
        public byte nArt;
        private Label lblText;
        private Button PshOk;

        public Hinweis()
        {
            InitializeComponent();
        }

        private void PshOk_Click(object sender, EventArgs e)
        {
            nArt = 1;
            Close();
        }

        private void InitializeComponent()
        {
            this.lblText = new System.Windows.Forms.Label();
            this.PshOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lblText.Location = new System.Drawing.Point(12, 12);
            this.lblText.Size = new System.Drawing.Size(336, 70);
            this.lblText.Text = "This is a demo version of texManager.\r\nIt can be used for 30 days from the first start.";
            this.lblText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.PshOk.Location = new System.Drawing.Point(142, 90);
            this.PshOk.Size = new System.Drawing.Size(75, 25);
            this.PshOk.Text = "Continue";
            this.PshOk.Click += new System.EventHandler(this.PshOk_Click);
            this.AcceptButton = this.PshOk;
            this.ClientSize = new System.Drawing.Size(360, 127);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.PshOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Hinweis";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "texManager Demo";
            this.ResumeLayout(false);
        }
    }
}
