/*
 * Dialog that either renames a category or adds a new category row to the main table and to the
 * tree. The constructor stores the node, the main window and the mode. Mode 0 fills the box with
 * the node's text; any other value is treated as adding. On OK, one connection runs either an
 * UPDATE by the node's number or an INSERT. The INSERT takes its number from oMain.NeueTbNr and
 * its NF from the siblings. The tree is changed only after the statement has run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Advantage.Data.Provider;

namespace tManager
{
    /// <summary>
    /// Name of a category: nMode 1 adds a new category under the selected one (beside a selected
    /// text block), nMode 0 renames the selected category. Writes the row and updates the tree.
    /// </summary>
    public class NewCat : Form
    {
        /// <summary>
        /// Selected tree node; its Tag holds the row's NR, which is read through Convert.ToInt32.
        /// </summary>
        private TreeNode oNode;
        private Form1 oMain;
        /// <summary>
        /// 0 renames oNode; every other value adds a child category.
        /// </summary>
        private byte nMode;
        private Label label1;
        private TextBox Bez;
        private Button PshOk;
        private Button PshAbort;

        public NewCat(TreeNode oTvi, Form1 oWin, byte nArt)
        {
            InitializeComponent();
            oNode = oTvi;
            oMain = oWin;
            nMode = nArt;
            if (nMode == 0)
                Bez.Text = oNode.Text;
            else
                Text = "New category";
        }

        private void PshOk_Click(object sender, EventArgs e)
        {
            // An empty name does nothing and leaves the dialog open.
            string cBez = Bez.Text.Trim();
            if (cBez.Length == 0)
                return;
            AdsConnection conn = new AdsConnection();
            conn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            conn.Open();
            AdsCommand cmd = conn.CreateCommand();
            // :bez is added before the branch because both the UPDATE and the INSERT use it.
            cmd.Parameters.Add(new AdsParameter("bez", cBez));
            if (nMode == 0)
            {
                cmd.CommandText = "UPDATE [" + Globals.ctmDatabase + "] SET BEZ = :bez WHERE NR = :nr";
                cmd.Parameters.Add(new AdsParameter("nr", Convert.ToInt32(oNode.Tag)));
                cmd.ExecuteNonQuery();
                oNode.Text = cBez;
            }
            else
            {
                // A node with ImageIndex below 2 receives the new category itself; for any other
                // node the category goes under that node's parent, as a sibling of it.
                TreeNode oParent = oNode.ImageIndex < 2 ? oNode : oNode.Parent;
                int nParNr = Convert.ToInt32(oParent.Tag);
                // The new row's NR comes from the main window, which is asked before the INSERT.
                int nNr = oMain.NeueTbNr();
                AdsCommand cmdNf = conn.CreateCommand();
                cmdNf.CommandText = "SELECT Max(NF) FROM [" + Globals.ctmDatabase + "] WHERE PARNR = :parnr";
                cmdNf.Parameters.Add(new AdsParameter("parnr", nParNr));
                object oMax = cmdNf.ExecuteScalar();
                cmd.CommandText = "INSERT INTO [" + Globals.ctmDatabase + "] (NR, PARNR, NF, TXTFLD, BEZ) VALUES (:nr, :parnr, :nf, '', :bez)";
                cmd.Parameters.Add(new AdsParameter("nr", nNr));
                cmd.Parameters.Add(new AdsParameter("parnr", nParNr));
                // NF is one more than the highest NF among the rows under the same PARNR, for
                // example siblings 1, 2 and 5 give 6. With no siblings the MAX is empty and NF
                // starts at 1.
                cmd.Parameters.Add(new AdsParameter("nf", oMax == null || oMax == DBNull.Value ? 1 : Convert.ToInt32(oMax) + 1));
                cmd.ExecuteNonQuery();
                TreeNode oNew = new TreeNode(cBez);
                // The Tag is stored as a string, like the Tag that mode 0 reads.
                oNew.Tag = nNr.ToString();
                // A branch that is not loaded yet still holds the placeholder (Tag -1) and reads
                // the new row when it is expanded.
                if (oParent.LastNode == null || oParent.LastNode.Tag.ToString() != "-1")
                    oParent.Nodes.Add(oNew);
                // Expanding the parent makes the new child visible at once.
                oParent.Expand();
            }
            conn.Close();
            // DialogResult is set before Close, so the code that opened the dialog sees OK only
            // after a successful write.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.Bez = new System.Windows.Forms.TextBox();
            this.PshOk = new System.Windows.Forms.Button();
            this.PshAbort = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Size = new System.Drawing.Size(80, 20);
            this.label1.Text = "Category:";
            this.Bez.Location = new System.Drawing.Point(95, 12);
            this.Bez.Name = "Bez";
            this.Bez.Size = new System.Drawing.Size(293, 20);
            this.PshOk.Location = new System.Drawing.Point(232, 45);
            this.PshOk.Name = "PshOk";
            this.PshOk.Size = new System.Drawing.Size(75, 25);
            this.PshOk.Text = "OK";
            this.PshOk.Click += new System.EventHandler(this.PshOk_Click);
            this.PshAbort.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.PshAbort.Location = new System.Drawing.Point(313, 45);
            this.PshAbort.Size = new System.Drawing.Size(75, 25);
            this.PshAbort.Text = "Cancel";
            this.AcceptButton = this.PshOk;
            this.CancelButton = this.PshAbort;
            this.ClientSize = new System.Drawing.Size(400, 82);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.Bez);
            this.Controls.Add(this.PshOk);
            this.Controls.Add(this.PshAbort);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewCat";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Category";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
