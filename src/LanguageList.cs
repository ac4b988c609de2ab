/*
 * Keeps a table of language names and paths in the data folder and, when the dialog closes, asks
 * the main window to rebuild its language menu. The constructor creates the table if its file is
 * missing and then loads the list. Every change goes through Execute, which opens its own
 * connection for a single statement. Each change is followed by FillList, which reads all rows
 * again, sorted by language. Selecting a row copies its values into the two edit boxes, and Save
 * replaces the row for that language by deleting it and then inserting it again.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Advantage.Data.Provider;

namespace tManager
{
    /// <summary>
    /// Edits the language table Globals.cLangFile (LANGUAGE, PATH; a PATH starting with "+" is
    /// relative to [PFADE] VERKNUEPFUNG) and refills the language menu of the main window.
    /// </summary>
    public class LanguageList : Form
    {
        /// <summary>
        /// Main window that supplies the current language selection and whose FillLanguage runs
        /// when this dialog closes.
        /// </summary>
        private Form1 oMain;
        /// <summary>
        /// Column 0 holds the language and SubItems[1] the path, in the order FillList adds them.
        /// </summary>
        private ListView LV;
        private TextBox Language;
        private TextBox Pfad;
        private Label label1;
        private Label label2;
        private Button PshAdd;
        private Button PshDelete;
        private Button PshClose;

        public LanguageList(Form1 oWin)
        {
            // Must run before FillList, which fills LV.
            InitializeComponent();
            oMain = oWin;
            // The table is created only when its file is absent, so existing entries survive, and
            // FillList always has a table to read.
            if (!File.Exists(Globals.cQuellPfad + "\\" + Globals.cLangFile))
                Execute("CREATE TABLE [" + Globals.cLangFile + "] (LANGUAGE CHAR(20), PATH CHAR(254))", null, null);
            FillList();
        }

        /// <summary>
        /// A null cLanguage or cPath leaves out the :lang or :path parameter, so CREATE and DELETE
        /// need only the values they use.
        /// </summary>
        private void Execute(string cSql, string cLanguage, string cPath)
        {
            AdsConnection conn = new AdsConnection();
            conn.ConnectionString = "data source=" + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType;
            conn.Open();
            AdsCommand cmd = conn.CreateCommand();
            cmd.CommandText = cSql;
            if (cLanguage != null)
                cmd.Parameters.Add(new AdsParameter("lang", cLanguage));
            if (cPath != null)
                cmd.Parameters.Add(new AdsParameter("path", cPath));
            cmd.ExecuteNonQuery();
            conn.Close();
        }

        private void FillList()
        {
            // Clearing first keeps repeated calls after each change from listing rows twice.
            LV.Items.Clear();
            AdsConnection conn = new AdsConnection();
            conn.ConnectionString = "data source=" + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType;
            conn.Open();
            AdsCommand cmd = conn.CreateCommand();
            cmd.CommandText = "select * from [" + Globals.cLangFile + "] order by Language";
            AdsDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
                LV.Items.Add(new ListViewItem(new string[] { reader["LANGUAGE"].ToString().TrimEnd(), reader["PATH"].ToString().TrimEnd() }));
            GlobalMethods.CloseDataServer(conn, reader, cmd);
        }

        private void LV_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The event also fires when a selection is cleared, with no row selected; the boxes
            // then keep their text.
            if (LV.SelectedItems.Count == 0)
                return;
            Language.Text = LV.SelectedItems[0].Text;
            Pfad.Text = LV.SelectedItems[0].SubItems[1].Text;
        }

        /// <summary>
        /// Stores the path of the language, adding the language when it is new.
        /// </summary>
        private void PshAdd_Click(object sender, EventArgs e)
        {
            string cLanguage = Language.Text.Trim();
            if (cLanguage.Length == 0)
                return;
            // Delete then insert, so a language never gets a second row from this dialog: saving
            // "German" with path B over German/A leaves one row German/B. An empty path is stored
            // as given.
            Execute("DELETE FROM [" + Globals.cLangFile + "] WHERE Language = :lang", cLanguage, null);
            Execute("INSERT INTO [" + Globals.cLangFile + "] (LANGUAGE, PATH) VALUES (:lang, :path)", cLanguage, Pfad.Text.Trim());
            FillList();
        }

        private void PshDelete_Click(object sender, EventArgs e)
        {
            if (LV.SelectedItems.Count == 0)
                return;
            // The list text is already trimmed, so it matches the stored value and removes every
            // row of that language.
            Execute("DELETE FROM [" + Globals.cLangFile + "] WHERE Language = :lang", LV.SelectedItems[0].Text, null);
            FillList();
        }

        private void ev_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs on every way of closing, including the Close button and Escape, so the menu
            // reflects all saves and deletes made here.
            oMain.FillLanguage(Globals.lLanguage ? oMain.tSLangSel.Text : "");
        }

        /// <summary>
        /// PshClose is both the OK-result button and CancelButton, so Escape closes the form the
        /// same way. MultiSelect is off, so SelectedItems[0] is the only selected row.
        /// HideSelection is off, so the row stays marked while the boxes are edited.
        /// </summary>
        private void InitializeComponent()
        {
            this.LV = new System.Windows.Forms.ListView();
            this.label1 = new System.Windows.Forms.Label();
            this.Language = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.Pfad = new System.Windows.Forms.TextBox();
            this.PshAdd = new System.Windows.Forms.Button();
            this.PshDelete = new System.Windows.Forms.Button();
            this.PshClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.LV.Columns.Add("Language", 120);
            this.LV.Columns.Add("Path", 330);
            this.LV.FullRowSelect = true;
            this.LV.HideSelection = false;
            this.LV.Location = new System.Drawing.Point(12, 12);
            this.LV.MultiSelect = false;
            this.LV.Name = "LV";
            this.LV.Size = new System.Drawing.Size(476, 180);
            this.LV.View = System.Windows.Forms.View.Details;
            this.LV.SelectedIndexChanged += new System.EventHandler(this.LV_SelectedIndexChanged);
            this.label1.Location = new System.Drawing.Point(12, 203);
            this.label1.Size = new System.Drawing.Size(70, 20);
            this.label1.Text = "Language:";
            this.Language.Location = new System.Drawing.Point(85, 200);
            this.Language.Name = "Language";
            this.Language.Size = new System.Drawing.Size(120, 20);
            this.label2.Location = new System.Drawing.Point(12, 229);
            this.label2.Size = new System.Drawing.Size(70, 20);
            this.label2.Text = "Path:";
            this.Pfad.Location = new System.Drawing.Point(85, 226);
            this.Pfad.Name = "Pfad";
            this.Pfad.Size = new System.Drawing.Size(403, 20);
            this.PshAdd.Location = new System.Drawing.Point(251, 258);
            this.PshAdd.Name = "PshAdd";
            this.PshAdd.Size = new System.Drawing.Size(75, 25);
            this.PshAdd.Text = "Save";
            this.PshAdd.Click += new System.EventHandler(this.PshAdd_Click);
            this.PshDelete.Location = new System.Drawing.Point(332, 258);
            this.PshDelete.Name = "PshDelete";
            this.PshDelete.Size = new System.Drawing.Size(75, 25);
            this.PshDelete.Text = "Delete";
            this.PshDelete.Click += new System.EventHandler(this.PshDelete_Click);
            this.PshClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.PshClose.Location = new System.Drawing.Point(413, 258);
            this.PshClose.Size = new System.Drawing.Size(75, 25);
            this.PshClose.Text = "Close";
            this.CancelButton = this.PshClose;
            this.ClientSize = new System.Drawing.Size(500, 295);
            this.Controls.Add(this.LV);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.Language);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.Pfad);
            this.Controls.Add(this.PshAdd);
            this.Controls.Add(this.PshDelete);
            this.Controls.Add(this.PshClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LanguageList";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Languages";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ev_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
