/*
 * Shows two radio choices and, on OK, stores in lAll whether the linked document is deleted along
 * with the entry.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace tManager
{
    /// <summary>
    /// Asks whether only the entry (rdTb) or the entry and its linked documents (rdDocument, lAll)
    /// are deleted. Cancel aborts.
    /// </summary>
    public class DelAuswahl : Form
    {
        public bool lAll;
        public RadioButton rdTb;
        public RadioButton rdDocument;
        private Button PshOk;
        private Button PshAbort;

        public DelAuswahl()
        {
            InitializeComponent();
        }

        private void PshOk_Click(object sender, EventArgs e)
        {
            // Runs before the OK button's DialogResult closes the form; Cancel never reaches here,
            // so lAll stays false.
            lAll = rdDocument.Checked;
        }

        private void InitializeComponent()
        {
            this.rdTb = new System.Windows.Forms.RadioButton();
            this.rdDocument = new System.Windows.Forms.RadioButton();
            this.PshOk = new System.Windows.Forms.Button();
            this.PshAbort = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.rdTb.Checked = true;
            this.rdTb.Location = new System.Drawing.Point(12, 12);
            this.rdTb.Name = "rdTb";
            this.rdTb.Size = new System.Drawing.Size(376, 24);
            this.rdTb.Text = "Delete the entry only";
            this.rdDocument.Location = new System.Drawing.Point(12, 40);
            this.rdDocument.Name = "rdDocument";
            this.rdDocument.Size = new System.Drawing.Size(376, 24);
            this.rdDocument.Text = "Delete the entry and its linked document";
            this.PshOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.PshOk.Location = new System.Drawing.Point(232, 76);
            this.PshOk.Name = "PshOk";
            this.PshOk.Size = new System.Drawing.Size(75, 25);
            this.PshOk.Text = "OK";
            this.PshOk.Click += new System.EventHandler(this.PshOk_Click);
            this.PshAbort.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.PshAbort.Location = new System.Drawing.Point(313, 76);
            this.PshAbort.Size = new System.Drawing.Size(75, 25);
            this.PshAbort.Text = "Cancel";
            this.AcceptButton = this.PshOk;
            this.CancelButton = this.PshAbort;
            this.ClientSize = new System.Drawing.Size(400, 113);
            this.Controls.Add(this.rdTb);
            this.Controls.Add(this.rdDocument);
            this.Controls.Add(this.PshOk);
            this.Controls.Add(this.PshAbort);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DelAuswahl";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Delete text block";
            this.ResumeLayout(false);
        }
    }
}
