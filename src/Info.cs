/*
 * About dialog whose label is filled after InitializeComponent from Globals.texVersion and the
 * product version.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace tManager
{
    /// <summary>
    /// About box: product and version.
    /// </summary>
    public class Info : Form
    {
        private Label lblProduct;
        private Button PshOk;

        public Info()
        {
            InitializeComponent();
            lblProduct.Text = Globals.texVersion + "\r\n\r\nVersion " + Application.ProductVersion;
        }

        private void InitializeComponent()
        {
            this.lblProduct = new System.Windows.Forms.Label();
            this.PshOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lblProduct.Location = new System.Drawing.Point(12, 12);
            this.lblProduct.Size = new System.Drawing.Size(296, 80);
            this.lblProduct.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.PshOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.PshOk.Location = new System.Drawing.Point(122, 100);
            this.PshOk.Size = new System.Drawing.Size(75, 25);
            this.PshOk.Text = "OK";
            this.AcceptButton = this.PshOk;
            this.ClientSize = new System.Drawing.Size(320, 137);
            this.Controls.Add(this.lblProduct);
            this.Controls.Add(this.PshOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Info";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Info";
            this.ResumeLayout(false);
        }
    }
}
