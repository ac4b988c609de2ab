/*
 * Top-most preview window that, when it closes, puts the main form's editor and rich-text control
 * back into its second tab page and clears the external-preview flag.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace tManager
{
    public class VorschauListe : Form
    {
        private Form1 oMain;
        private IContainer components;

        public VorschauListe(Form1 oWnd)
        {
            InitializeComponent();
            oMain = oWnd;

        }
        /// <summary>
        /// Adding each control to tabPage2 takes it out of whatever container held it. The flag is
        /// reset outside the try, so it is cleared even when re-adding fails.
        /// </summary>
        void ev_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                oMain.tabPage2.Controls.Add(oMain.tmEditor1);
                oMain.tmEditor1.Toolbars = false;
                oMain.tmEditor1.Dock = DockStyle.Fill;

                oMain.tabPage2.Controls.Add(oMain.richEdit);
                oMain.richEdit.Dock = DockStyle.Fill;
            }
            catch
            {
                MessageBox.Show("Error in PreView-Modul", "Error 5002");
            }
            Globals.lExternPreview = false;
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VorschauListe));
            this.SuspendLayout();
            this.AutoSize = true;
            // Mono gives WindowsDefaultBounds no size of its own, so the window starts at this size
            this.ClientSize = new Size(800, 600);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "VorschauListe";
            this.StartPosition = FormStartPosition.WindowsDefaultBounds;
            this.Text = "Vorschau";
            this.TopMost = true;
            this.FormClosing += new FormClosingEventHandler(ev_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
