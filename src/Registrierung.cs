/*
 * Registration dialog whose OK button never reads the key: it always shows the same refusal in the
 * red status line and puts the focus back in the key box. OK sets no DialogResult, so only Cancel
 * or Escape closes the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace tManager
{
    /// <summary>
    /// Registration dialog. The program holds no way to check a key, so every key is refused and
    /// nothing is stored.
    /// </summary>
    public class Registrierung : Form
    {
        private Label label1;
        private TextBox RegKey;
        private Label lblStatus;
        private Button PshOk;
        private Button PshAbort;

        public Registrierung()
        {
            InitializeComponent();
        }

        private void PshOk_Click(object sender, EventArgs e)
        {
            lblStatus.Text = "The registration key is not valid.";
            RegKey.Focus();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.RegKey = new System.Windows.Forms.TextBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.PshOk = new System.Windows.Forms.Button();
            this.PshAbort = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Size = new System.Drawing.Size(110, 20);
            this.label1.Text = "Registration key:";
            this.RegKey.Location = new System.Drawing.Point(125, 12);
            this.RegKey.Name = "RegKey";
            this.RegKey.Size = new System.Drawing.Size(223, 20);
            this.lblStatus.ForeColor = System.Drawing.Color.Red;
            this.lblStatus.Location = new System.Drawing.Point(12, 42);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(336, 20);
            this.PshOk.Location = new System.Drawing.Point(192, 70);
            this.PshOk.Name = "PshOk";
            this.PshOk.Size = new System.Drawing.Size(75, 25);
            this.PshOk.Text = "OK";
            this.PshOk.Click += new System.EventHandler(this.PshOk_Click);
            this.PshAbort.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.PshAbort.Location = new System.Drawing.Point(273, 70);
            this.PshAbort.Size = new System.Drawing.Size(75, 25);
            this.PshAbort.Text = "Cancel";
            this.AcceptButton = this.PshOk;
            this.CancelButton = this.PshAbort;
            this.ClientSize = new System.Drawing.Size(360, 107);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.RegKey);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.PshOk);
            this.Controls.Add(this.PshAbort);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Registrierung";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Registration";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
