/*
 * Creates and fills text block databases. PshNewTb copies the template tmnew.adt/.adm under a
 * chosen name, and CreateIndex adds the index tags through the Advantage client engine. The new
 * database then becomes the current one in TMUSER.INI and Globals, and the language menu and tree
 * are rebuilt. SelectDocs and AddDocs add one record per chosen Word or RTF file under a category,
 * storing either the file contents in the TXT blob or only the file path as a link, then refresh
 * that part of the tree.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Advantage.Data.Provider;
using AdvantageClientEngine;

namespace tManager
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        // Creates the index file of the text block database with the six tags
        private bool CreateIndex(string cPath, string cTable)
        {
            AdsConnection conn = new AdsConnection();
            // Shared=FALSE opens the table exclusively while the index tags are created.
            conn.ConnectionString = "data source=" + cPath + "; ServerType = " + Globals.AdsServerType + "; Shared=FALSE";
            AdsCommand cmd = new AdsCommand(cTable, conn);
            // With TableDirect the command text is the table name itself, and the reader exposes
            // the table's native handle.
            cmd.CommandType = CommandType.TableDirect;
            AdsExtendedReader rd = null;
            try
            {
                conn.Open();
                rd = cmd.ExecuteExtendedReader();
                IntPtr hTable = rd.AdsHandle;
                IntPtr hIndex;    // Must be defined.
                uint res;
                // Each call adds one tag to the index file; res holds the return code, and only an
                // exception reaches the catch and makes the method return false.
                res = ACE.AdsCreateIndex61(hTable, null, "KURZ", "UPPER(KUERZEL)", "", "", ACE.ADS_DEFAULT, 1024, out hIndex);
                res = ACE.AdsCreateIndex61(hTable, null, "NR", "STR(NR,8,0)", "", "", ACE.ADS_DEFAULT, 1024, out hIndex);
                res = ACE.AdsCreateIndex61(hTable, null, "PARNR", "Str(PARNR,5,0);TXTFLD;Upper(BEZ)", "", "", ACE.ADS_DEFAULT, 1024, out hIndex);
                res = ACE.AdsCreateIndex61(hTable, null, "BEZ", "UPPER(BEZ)", "", "", ACE.ADS_DEFAULT, 1024, out hIndex);
                // The SORT tag orders by parent and then by NF, the same order in which
                // TV_AddChilds lists entries.
                res = ACE.AdsCreateIndex61(hTable, null, "SORT", "Str(PARNR,5,0);Str(NF,8,0)", "", "", ACE.ADS_DEFAULT, 1024, out hIndex);
                res = ACE.AdsCreateIndex61(hTable, null, "ART", "ART", "", "", ACE.ADS_DEFAULT, 1024, out hIndex);
            }
            catch
            {
                // The connection, reader and command are closed before the message so the table is
                // not left open.
                GlobalMethods.CloseDataServer(conn, rd, cmd);
                MessageBox.Show("The index could not be created!", rm.GetString("msg_attention"));
                return false;
            }
            GlobalMethods.CloseDataServer(conn, rd, cmd);
            return true;
        }

        // New, empty text block database from the template tmnew
        private void PshNewTb(object sender, EventArgs e)
        {
            SaveFileDialog FileDlg = new SaveFileDialog();
            FileDlg.InitialDirectory = Globals.cQuellPfad;
            FileDlg.Title = rm.GetString("cap_path_tm");
            FileDlg.Filter = "adt files (*.adt)|*.adt";
            FileDlg.DefaultExt = "adt";
            // The chosen path is split into folder and name without extension, and the name is
            // also used as the table name.
            if (FileDlg.ShowDialog(this) == DialogResult.OK)
                NewTbDatabase(Path.GetDirectoryName(FileDlg.FileName), Path.GetFileNameWithoutExtension(FileDlg.FileName));
        }

        private bool NewTbDatabase(string cPath, string cName)
        {
            try
            {
                // Both template files are copied with overwrite, so an existing database of that
                // name is replaced; if either copy fails, nothing else is changed.
                File.Copy(Globals.WorkDir + @"\tmnew.adt", cPath + @"\" + cName + ".adt", true);
                File.Copy(Globals.WorkDir + @"\tmnew.adm", cPath + @"\" + cName + ".adm", true);
            }
            catch
            {
                MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
                return false;
            }
            if (!CreateIndex(cPath, cName))
                return false;

            // The new database becomes the current one only after its index exists.
            Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + @"\TMUSER.INI");
            oIni.IniWriteValue("DATABASE", "SOURCEPATH", cPath);
            oIni.IniWriteValue("DATABASE", "Name", cName);
            oIni.IniWriteValue("OPTIONEN", "TBLANG", "");
            Globals.cQuellPfad = cPath;
            Globals.ctmDatabase = cName;
            // The language file name follows the database name, e.g. database Test gives
            // Test_LF.tmf.
            Globals.cLangFile = cName + "_LF.tmf";
            this.tSLangSel.Text = rm.GetString("cap_language");
            // The old language entries are cleared before LoadLanguage refills the menu for the
            // new database.
            this.tSLangSel.DropDownItems.Clear();
            LoadLanguage();
            FillTV(TV);
            if (gllVersion)
                CheckVsDatabase();
            return true;
        }

        // Import Word documents as text blocks or link them
        private void Psh_ImportDocs(object sender, EventArgs e)
        {
            SelectDocs(false);
        }

        private void Psh_LinkDocs(object sender, EventArgs e)
        {
            SelectDocs(true);
        }

        private void SelectDocs(bool lLink)
        {
            OpenFileDialog FileDlg = new OpenFileDialog();
            FileDlg.InitialDirectory = Globals.cQuellPfad;
            FileDlg.Filter = "doc(x) files (*.doc*)|*.doc*|rtf files (*.rtf)|*.rtf";
            FileDlg.Multiselect = true;
            FileDlg.Title = rm.GetString("msg_vkp_doc_title");
            if (FileDlg.ShowDialog(this) == DialogResult.OK)
                AddDocs(FileDlg.FileNames, lLink);
        }

        // One block per file under the selected category (beside a selected block)
        private void AddDocs(string[] aFiles, bool lLink)
        {
            TreeNode oNode = TV.SelectedNode ?? TV.Nodes[0];
            // ImageIndex 0 and 1 are the folder images from FillTV, so a higher index marks a
            // block, and its parent category is used instead.
            if (oNode.ImageIndex > 1)
                oNode = oNode.Parent;
            // The root's Tag is the integer -1 and the other nodes' Tags are NR strings;
            // Convert.ToInt32 accepts both.
            int nParNr = Convert.ToInt32(oNode.Tag);
            // The loop later reads the record whose NR equals nAktTbNr, so this relies on
            // AddRecord leaving nAktTbNr at the number of the record it created.
            nAktTbNr = NeueTbNr() - 1;

            AdsConnection conn = new AdsConnection();
            conn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            conn.Open();
            AdsCommand cmd = conn.CreateCommand();
            cmd.CommandText = "select count(*) from [" + Globals.ctmDatabase + "] where PARNR = :parnr";
            cmd.Parameters.Add(new AdsParameter("parnr", nParNr));
            // New records get NF values after the existing entries, e.g. 3 existing children give
            // NF 4 and 5 to two new files.
            int nNf = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.CommandText = "select NR, TXT from [" + Globals.ctmDatabase + "] where NR = :nr";
            foreach (string cFile in aFiles)
            {
                // A linked record keeps the full file path, and an imported one keeps an empty
                // path and receives the file contents below.
                AddRecord(Path.GetFileNameWithoutExtension(cFile), lLink ? cFile : "", nParNr, ++nNf, false);
                if (lLink)
                    continue;
                // The command is reused for each file, so the previous nr parameter is removed
                // first.
                cmd.Parameters.Clear();
                cmd.Parameters.Add(new AdsParameter("nr", nAktTbNr));
                AdsExtendedReader reader = cmd.ExecuteExtendedReader();
                if (reader.Read())
                {
                    ImportBlob(reader, cFile, "TXT");
                    // WriteRecord stores the blob loaded by ImportBlob into the current record.
                    reader.WriteRecord();
                }
                reader.Close();
            }
            GlobalMethods.CloseDataServer(conn, null, cmd);

            // Refresh the display
            TV.SelectedNode = oNode;
            // Files added to the root rebuild the whole tree; otherwise only this category's
            // children are reloaded.
            if (nParNr == -1)
            {
                FillTV(TV);
                return;
            }
            // TV_BuildChild adds under TV.SelectedNode, which was just set to oNode, so the
            // refreshed children land under this category.
            oNode.Nodes.Clear();
            TV_BuildChild(nParNr);
            oNode.Expand();
        }

        // Update an old text block database
        private void Psh_UpdateTextDb(object sender, EventArgs e)
        {
            UpdateTM8();
        }
    }
}
