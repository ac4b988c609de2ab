/*
 * Fills a two-column list for one text block. It unpacks each generator list file's table to a
 * fixed temp file and queries it through the Advantage provider. Every file yields zero or more
 * rows, or a single "?" row when any step fails.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Advantage.Data.Provider;
using Ionic.Zip;

namespace tManager
{
    /// <summary>
    /// Lists the saved generator lists (*.gfil in [GENERATOR] GENLISTPATH) that use the text block
    /// cTxtNr of the current database. Each list's tmGenerator table is read from a copy in the
    /// temp folder, so the user's own tmGenerator stays untouched.
    /// </summary>
    public class DocListe : Form
    {
        private ListView LV;
        private Button PshClose;

        public DocListe(string cTxtNr, Form1 oWin)
        {
            InitializeComponent();
            Text = Text + " " + cTxtNr;
            Ini.IniFile ini = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");
            string cPath = ini.IniReadValue("GENERATOR", "GENLISTPATH");
            // No configured path, or a folder that does not exist, leaves the list empty.
            if (cPath.Length == 0 || !Directory.Exists(cPath))
                return;
            foreach (string cFile in Directory.GetFiles(cPath, "*.gfil"))
            {
                try
                {
                    // The same temp file is overwritten for every list; the using blocks close it
                    // before the connection opens it.
                    using (ZipFile zip = ZipFile.Read(cFile))
                    using (FileStream fs = File.Create(Globals.cTempPfad + "\\tm_DocListe.adt"))
                        zip["tmGenerator.adt"].Extract(fs);
                    AdsConnection conn = new AdsConnection();
                    conn.ConnectionString = "data source= " + Globals.cTempPfad + "; ServerType = " + Globals.AdsServerType;
                    conn.Open();
                    AdsCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "select BEZ from [tm_DocListe] where NR = :nr AND DBNAME = :db";
                    // A non-numeric cTxtNr throws here, so every file then shows "?".
                    cmd.Parameters.Add(new AdsParameter("nr", Convert.ToInt32(cTxtNr)));
                    cmd.Parameters.Add(new AdsParameter("db", Globals.ctmDatabase));
                    AdsDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                        LV.Items.Add(new ListViewItem(new string[] { Path.GetFileName(cFile), reader["BEZ"].ToString().TrimEnd() }));
                    // Closes the connection before the next file re-creates the temp table.
                    GlobalMethods.CloseDataServer(conn, reader, cmd);
                }
                catch
                {
                    LV.Items.Add(new ListViewItem(new string[] { Path.GetFileName(cFile), "?" }));
                }
            }
        }

        private void InitializeComponent()
        {
            this.LV = new System.Windows.Forms.ListView();
            this.PshClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.LV.Columns.Add("Generator list", 200);
            this.LV.Columns.Add("Entry", 250);
            this.LV.FullRowSelect = true;
            this.LV.Location = new System.Drawing.Point(12, 12);
            this.LV.Name = "LV";
            this.LV.Size = new System.Drawing.Size(476, 240);
            this.LV.View = System.Windows.Forms.View.Details;
            this.PshClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.PshClose.Location = new System.Drawing.Point(413, 260);
            this.PshClose.Size = new System.Drawing.Size(75, 25);
            this.PshClose.Text = "Close";
            this.CancelButton = this.PshClose;
            this.ClientSize = new System.Drawing.Size(500, 297);
            this.Controls.Add(this.LV);
            this.Controls.Add(this.PshClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DocListe";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Document list";
            this.ResumeLayout(false);
        }
    }
}
