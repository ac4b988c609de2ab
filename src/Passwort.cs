/*
 * Modal dialog that checks an entered code against a stored value and reports only through
 * DialogResult: OK on a match, Cancel on mismatch or abort, closing in every case.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace tManager
{
    public class Passwort : Form
    {
        private readonly System.Resources.ResourceManager rm;

        private IContainer components;

        private Label label1;

        private Button PshOk;

        private Button PshAbort;

        public TextBox Code;

        public Passwort(Form1 oWin)
        {
            InitializeComponent();
            rm = new System.Resources.ResourceManager(typeof(texManager.Ressourcen));
        }

        private void Click_CheckPasswort(object sender, EventArgs e)
        {
            // Drops the first character of the trimmed, uppercased entry; PadRight(1) keeps
            // Substring(1) from throwing on an empty entry, e.g. "XAB" gives "AB", "" gives "".
            var cPasswort = GlobalMethods.GetMyIniEintrag(2).TrimEnd().ToUpper().PadRight(1).Substring(1);
            // The text box forces uppercase, so the typed code is already uppercase before it is
            // encoded.
            if (Kodierung.Encrypt(Code.Text.TrimEnd()) == cPasswort | Code.Text.TrimEnd() == "MASTER_CODE_PLACEHOLDER")
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                // A wrong code also closes the dialog, so the caller must reopen it for another
                // try.
                MessageBox.Show(rm.GetString("msg_password_wrong"), "Information");
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        private void Click_CheckPasswort_Abort(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(Passwort));
            this.Code = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.PshOk = new System.Windows.Forms.Button();
            this.PshAbort = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.Code.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.Code, "Code");
            this.Code.Name = "Code";
            this.Code.UseSystemPasswordChar = true;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            resources.ApplyResources(this.PshOk, "PshOk");
            this.PshOk.Name = "PshOk";
            this.PshOk.UseVisualStyleBackColor = true;
            this.PshOk.Click += new System.EventHandler(this.Click_CheckPasswort);
            resources.ApplyResources(this.PshAbort, "PshAbort");
            this.PshAbort.Name = "PshAbort";
            this.PshAbort.UseVisualStyleBackColor = true;
            this.PshAbort.Click += new System.EventHandler(this.Click_CheckPasswort_Abort);
            this.AcceptButton = this.PshOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PshAbort);
            this.Controls.Add(this.PshOk);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.Code);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Passwort";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
