/*
 * Edits the attachment list of a text block by round-tripping through the comment TextBox passed
 * in. The constructor parses that box's text into lbFiles, Add and Remove change the list, and OK
 * writes the list back into the same box. Cancel closes the dialog without touching the box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace tManager
{
    /// <summary>
    /// Picks the attachment files of a text block and writes them into its comment box: one path
    /// per line, each ending in "|" (Form1.CopyAttachments reads them back).
    /// </summary>
    public class Attachment : Form
    {
        private TextBox tbComment;
        private ListBox lbFiles;
        private Button PshAdd;
        private Button PshRemove;
        private Button PshOk;
        private Button PshAbort;

        public Attachment(TextBox oComment)
        {
            InitializeComponent();
            tbComment = oComment;
            // Text that does not end in "|" is not parsed, so the list starts empty and OK
            // replaces that text with the list.
            if (tbComment.Text.EndsWith("|"))
            {
                // Strips every "|" and splits on CR and LF separately, dropping empty pieces; for
                // example "a|\r\nb|" gives "a" and "b".
                foreach (string cFile in tbComment.Text.Replace("|", "").Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                    lbFiles.Items.Add(cFile);
            }
        }

        private void PshAdd_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Multiselect = true;
            if (dlg.ShowDialog() == DialogResult.OK)
                lbFiles.Items.AddRange(dlg.FileNames);
        }

        private void PshRemove_Click(object sender, EventArgs e)
        {
            if (lbFiles.SelectedIndex >= 0)
                lbFiles.Items.RemoveAt(lbFiles.SelectedIndex);
        }

        private void PshOk_Click(object sender, EventArgs e)
        {
            string cText = "";
            foreach (string cFile in lbFiles.Items)
                cText += (cText.Length > 0 ? "\r\n" : "") + cFile + "|";
            tbComment.Text = cText;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.lbFiles = new System.Windows.Forms.ListBox();
            this.PshAdd = new System.Windows.Forms.Button();
            this.PshRemove = new System.Windows.Forms.Button();
            this.PshOk = new System.Windows.Forms.Button();
            this.PshAbort = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lbFiles.Location = new System.Drawing.Point(12, 12);
            this.lbFiles.Name = "lbFiles";
            this.lbFiles.Size = new System.Drawing.Size(376, 160);
            this.PshAdd.Location = new System.Drawing.Point(12, 180);
            this.PshAdd.Name = "PshAdd";
            this.PshAdd.Size = new System.Drawing.Size(75, 25);
            this.PshAdd.Text = "Add...";
            this.PshAdd.Click += new System.EventHandler(this.PshAdd_Click);
            this.PshRemove.Location = new System.Drawing.Point(93, 180);
            this.PshRemove.Name = "PshRemove";
            this.PshRemove.Size = new System.Drawing.Size(75, 25);
            this.PshRemove.Text = "Remove";
            this.PshRemove.Click += new System.EventHandler(this.PshRemove_Click);
            this.PshOk.Location = new System.Drawing.Point(232, 180);
            this.PshOk.Name = "PshOk";
            this.PshOk.Size = new System.Drawing.Size(75, 25);
            this.PshOk.Text = "OK";
            this.PshOk.Click += new System.EventHandler(this.PshOk_Click);
            this.PshAbort.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.PshAbort.Location = new System.Drawing.Point(313, 180);
            this.PshAbort.Size = new System.Drawing.Size(75, 25);
            this.PshAbort.Text = "Cancel";
            this.CancelButton = this.PshAbort;
            this.ClientSize = new System.Drawing.Size(400, 217);
            this.Controls.Add(this.lbFiles);
            this.Controls.Add(this.PshAdd);
            this.Controls.Add(this.PshRemove);
            this.Controls.Add(this.PshOk);
            this.Controls.Add(this.PshAbort);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Attachment";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Attachments";
            this.ResumeLayout(false);
        }
    }
}
