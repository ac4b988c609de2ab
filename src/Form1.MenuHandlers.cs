/*
 * Holds the main form's menu, toolbar and list handlers: they open the settings, edit, search and
 * template dialogs, save the window layout to the user INI file, write list checkbox states to
 * tbListe, switch the tree's checkbox mode, and import a directory of Word documents into the text
 * database and the tree. Several handlers share form state. The shared table name Globals.cTblName
 * is set to tbListe around template dialogs and then set back to tmGenerator. The llvCheckbox
 * flag, set and cleared by focus events, decides whether ItemCheck writes to the database. During
 * the import, nAktTbNr is read after each successful AddRecord to get the number of the record
 * just added.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Ini;
using Ionic.Zip;
using Advantage.Data.Provider;

namespace tManager
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Passing true keeps the form above other windows and shows the active variant of the
        /// button image; false restores the normal z-order and image.
        /// </summary>
        public void ActivateInfront(bool lOk)
        {
            if (lOk)
            {
                TopMost = true;
                InfrontStripButton.Image = texManager.Properties.Resources.CabinetProject_32xActiv;
            }
            else
            {
                TopMost = false;
                InfrontStripButton.Image = texManager.Properties.Resources.CabinetProject_32x;
            }
        }

        private void Click_Einstellungen(object sender, System.EventArgs e)
        {
            // Reads INI entry 2 and trims trailing blanks; an empty result stops here with a
            // message, before any dialog opens.
            string cEintrag = GlobalMethods.GetMyIniEintrag(2);
            cEintrag = cEintrag.TrimEnd();

            if (string.IsNullOrEmpty(cEintrag))
            {
                MessageBox.Show("Wrong or empty Passwort!");
                return;
            }

            // The first character is dropped before the comparison, so an entry of "Xabc" is
            // compared as "abc"; the empty check above ensures at least one character exists.
            cEintrag = cEintrag.Substring(1);

            // A blank remainder or any value other than the fixed master string requires the
            // password dialog. Cancelling it switches tabControl1 back to its first tab and opens
            // no settings. A matching entry opens the settings directly.
            if (cEintrag.TrimEnd().Length == 0 || cEintrag != "<MASTER_PASSWORD>")
            {
                Passwort PasswortForm = new Passwort(this);
                PasswortForm.ShowDialog();

                if (PasswortForm.DialogResult != DialogResult.OK)
                {
                    tabControl1.SelectedIndex = 0;
                    return;
                }
            }

            Einstellungen EinstellungenForm = new Einstellungen(this);
            EinstellungenForm.ShowDialog();
        }

        private void Click_NewTb(object sender, System.EventArgs e)
        {
            // With a node selected, EditTb is built for that node, and the dialog is shown only if
            // the constructor did not set lAbort.
            if (TV.SelectedNode != null)
            {
                EditTb EditForm = new EditTb(TV.SelectedNode, true, this);
                if (!EditForm.lAbort)
                {
                    EditForm.ShowDialog();
                }
            }
            else
            {
                // Without a selected node EditTb only asks for a category and sets lAbort.
                EditTb EditForm = new EditTb(null, false, this);
                if (!EditForm.lAbort)
                    EditForm.ShowDialog();
            }
        }

        private void Click_NewCategorie(object sender, System.EventArgs e)
        {
            // Does nothing when no tree node is selected.
            if (TV.SelectedNode != null)
            {
                NewCat EditCat = new NewCat(TV.SelectedNode, this, 1);
                EditCat.ShowDialog();
            }
        }


        private void Click_Search(object sender, System.EventArgs e)
        {
            // Searching needs a selected tree node; without one the dialog is not opened.
            if (TV.SelectedNode == null)
            {
                return;
            }

            Suchen SuchenForm = new Suchen(TV, this);
            SuchenForm.ShowDialog();

            // An empty cBack_TxtNr means the search returned nothing, so the text block in
            // glcTxtNr is shown again; either way focus returns to the tree.
            if (SuchenForm.cBack_TxtNr.Length > 0)
            {
                Tb_Suche_Show(SuchenForm.cBack_TxtNr);
            }
            else
            {
                ShowTb(glcTxtNr, true);
            }

            TV.Focus();
        }

        private void Mnu_New_Template(object sender, System.EventArgs e)
        {
            // The shared table name points to tbListe only while EditKombiText runs, and is set to
            // tmGenerator afterwards.
            Globals.cTblName = "tbListe";

            EditKombiText(true);
            Globals.cTblName = "tmGenerator";
        }

        private void Psh_KBTVorlage(object sender, System.EventArgs e)
        {
            // CopyListe(1) is evaluated first, so it runs even when nothing is selected. A false
            // result, no selection, or a node tagged "-1" all lead to the same no-selection
            // message.
            if (!CopyListe(1) || TV.SelectedNode == null || TV.SelectedNode.Tag.ToString() == "-1")
            {
                MessageBox.Show(rm.GetString("msg_no_select_pos"), "Information");
                return;
            }

            Globals.cTblName = "tbListe";

            Kombitext KombitextForm = new Kombitext(this, true, TV.SelectedNode, 2);
            KombitextForm.ShowDialog();

            Globals.cTblName = "tmGenerator";

            LV.Focus();

        }

        private void Click_PshChangeDb(object sender, System.EventArgs e)
        {
            // When the database change is not confirmed, the tree is left as it is; otherwise the
            // tree is refilled, and the database version check runs only while gllVersion is set.
            if (!Change_tm_DB())
            {
                return;
            }

            FillTV(TV);

            if (gllVersion)
            {
                CheckVsDatabase();
            }
        }

        private void Psh_CutEntry(object sender, System.EventArgs e)
        {
            TV_CutEntry();
        }

        private void Psh_PasteEntry(object sender, System.EventArgs e)
        {
            TV_PasteEntry();
        }


        private void Mnu_Info_Click(object sender, EventArgs e)
        {
            Info InfoFormular = new Info();
            InfoFormular.ShowDialog();
        }

        private void LocationSave_Click(object sender, EventArgs e)
        {
            SaveLocation();
        }

        private void SaveLocation()
        {
            // Layout goes to TMUSER.INI in the user path. The WINDOW section holds the state and
            // the size and position taken from Bounds. OPTIONEN/COMPACTVIEW holds 1 when the
            // second split panel is collapsed and 0 otherwise.
            Ini.IniFile ini = new Ini.IniFile(Globals.cUserPath + @"\TMUSER.INI");
            ini.IniWriteValue("WINDOW", "STATE", WindowState.ToString());
            ini.IniWriteValue("WINDOW", "WIDTH", Bounds.Width.ToString());
            ini.IniWriteValue("WINDOW", "HEIGHT", Bounds.Height.ToString());
            ini.IniWriteValue("WINDOW", "X-POS", Bounds.X.ToString());
            ini.IniWriteValue("WINDOW", "Y-POS", Bounds.Y.ToString());

            if (splitContainer1.Panel2Collapsed)
            {
                ini.IniWriteValue("OPTIONEN", "COMPACTVIEW", "1");
            }
            else
            {
                ini.IniWriteValue("OPTIONEN", "COMPACTVIEW", "0");
            }

            ini = null;
        }

        private void KbLV_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            // Only acts while llvCheckbox is true. KbLV gaining focus sets it, and KbLV or LV
            // losing focus clears it, so check changes that happen while the list has no focus are
            // not written.
            if (!llvCheckbox)
            {
                return;
            }

            string cAktValue;
            // CurrentValue is the state before the click, so an item going from checked to
            // unchecked stores an empty CHK and any other change stores "1".
            if (e.CurrentValue.ToString() == "Checked")
            {
                cAktValue = "";
            }
            else
            {
                cAktValue = "1";
            }

            AdsConnection oConnection = new AdsConnection();
            // Uses a shared Advantage connection on the user path, opened outside the try block.
            oConnection.ConnectionString = "data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            oConnection.Open();

            AdsCommand cmd = oConnection.CreateCommand();
            cmd.CommandText = "UPDATE tbListe SET CHK = :CHK WHERE TBNR = :TBNR";

            AdsParameter oChk = cmd.CreateParameter();
            oChk.ParameterName = "CHK";
            oChk.Value = cAktValue;
            cmd.Parameters.Add(oChk);

            AdsParameter oTbNr = cmd.CreateParameter();
            oTbNr.ParameterName = "TBNR";
            // The list item's Tag is the TBNR key; a null tag is sent as DBNull.
            oTbNr.Value = KbLV.Items[e.Index].Tag ?? DBNull.Value;
            cmd.Parameters.Add(oTbNr);

            try
            {
                // The UPDATE runs through an extended reader; on success the reader and connection
                // are closed and the connection pool is flushed.
                AdsExtendedReader oExtendedReader = cmd.ExecuteExtendedReader();
                oExtendedReader.Close();
                oConnection.Close();
                AdsConnection.FlushConnectionPool();

            }
            catch
            {
                // On failure only a message is shown; the event's new check value is not changed,
                // so the list keeps the new state.
                oConnection.Close();
                MessageBox.Show(rm.GetString("msg_no_check"), rm.GetString("msg_information"));
            }

        }

        private void KbLV_Enter_Focus(object sender, EventArgs e)
        {
            llvCheckbox = true;
        }

        private void KbLV_Leave_Focus(object sender, EventArgs e)
        {
            llvCheckbox = false;
        }

        private void LV_Leave_Focus(object sender, EventArgs e)
        {
            llvCheckbox = false;
        }
        private void ev_Editor_Enter(object sender, EventArgs e)
        {
            // While the editor has focus, the list buttons for insert, delete and sorting are
            // disabled and the edit button is enabled.
            InsertTbToLst.Enabled = false;
            DeleteTbFromLst.Enabled = false;
            Psh_SortUp.Enabled = false;
            Psh_SortDown.Enabled = false;
            PshBtnEdit.Enabled = true;

        }

        private void ev_Editor_Leave(object sender, EventArgs e)
        {
            // Leaving the editor re-enables the list buttons and turns the editor's toolbars off;
            // PshBtnEdit keeps whatever state it had.
            InsertTbToLst.Enabled = true;
            DeleteTbFromLst.Enabled = true;
            Psh_SortUp.Enabled = true;
            Psh_SortDown.Enabled = true;

            if (tabGenerator.SelectedTab == tabPage5)
            {
                tmEditor1.Toolbars = false;
            }
            else
            {
                tmEditor1.Toolbars = false;
            }

        }


        private void ev_MouseClick_richEdit(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // holt beim Aufruf einer der großen Tabs die Vorschau herein

            if (File.Exists(Form1.tempVorschau))
            {
                // Only when the preview temp file exists: the rich text box is hidden and emptied,
                // the editor is shown with that file loaded, and lWordPrvActive records that the
                // Word preview is active.
                richEdit.Hide();
                richEdit.Clear();
                tmEditor1.Show();
                tmEditor1.Open(Form1.tempVorschau);
                lWordPrvActive = true;
            }

        }
        private void ev_keydown(object sender, System.Windows.Forms.KeyEventArgs e)
        {

        }

        private void Click_DD_Selected(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            // The clicked item's trimmed text is the language name. The current text block is
            // redrawn and the tree refreshed only when a text number is loaded.
            string cCountry = e.ClickedItem.Text.TrimEnd();
            SelectLanguage(cCountry);
            if (!string.IsNullOrEmpty(glcTxtNr))
            {
                ShowTb(glcTxtNr, true);
                RefreshTV();
            }
        }

        private void Click_CpyClpb(object sender, System.EventArgs e)
        {
            tmEditor1.CopyToClipboard();
        }

        private void Click_CM_CpyClp(object sender, System.EventArgs e)
        {
            tmEditor1.CopyToClipboard();
        }

        private void CheckBoxButton_Click(object sender, EventArgs e)
        {
            CheckBoxOnOff();
        }

        private void CheckBoxOnOff()
        {
            // CheckBoxen in Variablenauswahl sichtbar oder nicht
            if (!TV.CheckBoxes)
            {
                // Turning the checkboxes on sets cQueryMode to "1", shows tabPage1 and subscribes
                // afterChk2. Both branches subscribe; lAfterCheckInit only records that this has
                // happened once. Each call flips TV.CheckBoxes, so every subscription here is
                // paired with the removal in the other branch.
                cQueryMode = "1";

                TV.CheckBoxes = true;
                tabControl1.SelectedTab = tabPage1;

                if (lAfterCheckInit)
                {
                    TV.AfterCheck += new TreeViewEventHandler(afterChk2);
                }
                else
                {
                    TV.AfterCheck += new TreeViewEventHandler(afterChk2);
                    lAfterCheckInit = true;
                }


                tbCheckBoxButton.Image = texManager.Properties.Resources.Checkbox_24x_aktiv;
                toolStripMenuCheckBox.Image = texManager.Properties.Resources.Checkbox_24x_aktiv;
            }
            else
            {
                cQueryMode = "";
                TV.CheckBoxes = false;
                TV.AfterCheck -= new TreeViewEventHandler(afterChk2);
                tbCheckBoxButton.Image = texManager.Properties.Resources.Checkbox_24x;
                toolStripMenuCheckBox.Image = texManager.Properties.Resources.Checkbox_24x;
            }

        }

        private void createFileSystem(DirectoryInfo dir)
        {

            // Diese Methode führt eine rekursive Recherche im Directory-Baum durch und legt vorhandene
            // Verzeichnisstruktur im TreeView an.

            int nLvl = 0;
            // The progress window is shown before the import and receives the path of each
            // directory and file as it is processed.
            oglMsg = new MsgInfo("Starting");
            oglMsg.Show();
            oglMsg.SetText("Start.....");
            int nParNr;
            int nChdNr;


            // vorhandene Einträge löschen
            AdsConnection oConnection = new AdsConnection();
            // Opens the source path non-shared and the table in Globals.ctmDatabase as
            // TableDirect, so ZapTable can empty it when it has rows.
            oConnection.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=FALSE";
            oConnection.Open();

            AdsCommand cmd = oConnection.CreateCommand();
            cmd = new AdsCommand(Globals.ctmDatabase, oConnection);
            cmd.CommandType = CommandType.TableDirect;
            AdsExtendedReader oExtendedReader;

            try
            {
                // Entry Zeugs löschen in TBLISTE
                oExtendedReader = cmd.ExecuteExtendedReader();

                if (oExtendedReader.HasRows)
                {
                    oExtendedReader.ZapTable();
                }
            }
            catch
            {
                // If emptying fails, the import stops before any tree node or record is added.
                oConnection.Close();
                MessageBox.Show("Can't delete database");
                return;
            }

            // The reader, command and connection are released before AddRecord writes the new
            // records.
            GlobalMethods.CloseDataServer(oConnection, oExtendedReader, cmd);

            // START Hauptverzeichnis
            TreeNode aNode = new TreeNode(dir.ToString());
            // The root node shows the directory path as given.
            TV.Nodes.Add(aNode);
            DirectoryInfo[] subDirs = dir.GetDirectories();

            // nChdNr numbers all of the root's children, subdirectories first and files after
            // them.
            nChdNr = 0;
            if (aNode.Tag != null)
            {
                MessageBox.Show(aNode.Tag.ToString());
            }


            string cDirName = dir.Name.ToString();
            // The root directory becomes a top-level category record (PARNR -1) with child number 0,
            // and its node Tag is 0.
            if (AddRecord($@"{cDirName}", "", -1, 0, true))
            {
                aNode.Tag = nParNr = 0;
            }

            // Subdirectories and files directly under the root are added with 1 as their level
            // argument.
            nLvl = 1;

            foreach (DirectoryInfo subDir in subDirs)
            {
                // TreeView it recursively.
                oglMsg.SetText(subDir.ToString());
                // After a successful AddRecord, nAktTbNr is passed on so the recursive call can
                // read the new directory record. nChdNr advances even when the add fails.
                if (AddRecord($@"{subDir.Name}", "", nLvl, nChdNr, true))
                {
                    nParNr = nAktTbNr;
                    createFileSystem(subDir, aNode, nParNr);
                }
                nChdNr += 1;
            }

            // Alle Word-Dokumente auslesen
            FileInfo[] files = dir.GetFiles("*.doc*");

            foreach (FileInfo file in files)
            {
                oglMsg.SetText(file.ToString());
                string cWord = file.Name;
                string cTxtNr = cWord.ToString();
                cTxtNr = cTxtNr = System.IO.Path.GetFileNameWithoutExtension(cWord);
                // Semicolons and vertical bars in the name become underscores, so "a;b|c.docx" is
                // stored as "a_b_c".
                cTxtNr = cTxtNr.Replace(";", "_");
                cTxtNr = cTxtNr.Replace("|", "_");
                string cPath = @file.DirectoryName + "\\" + file.Name;
                if (AddRecord($@"{cTxtNr}", cPath, nLvl, nChdNr, false))
                {
                    TreeNode oAktNode = new TreeNode(cWord);
                    // Root-level file nodes show the full file name with its extension, and nChdNr
                    // only advances when the record was added.
                    oAktNode.Tag = nAktTbNr;  // Auch die Word-Dokumente abspeichern und mit der Snr referenzieren.
                    aNode.Nodes.Add(oAktNode);
                    nChdNr += 1;
                }
            }

            nLvl += 1;
        }

        /// <summary>
        /// Adds one directory below the root: it creates its tree node under parentNode and
        /// recurses through its subdirectories, then adds its Word files.
        /// </summary>
        private void createFileSystem(DirectoryInfo dir, TreeNode parentNode, int nParNr)
        {
            // ab Ebene 2 des TreeView Directory
            int nLvl = nParNr;
            int nChdNr = 0;

            // The node text is the path's last segment with anything after its last dot removed,
            // so a folder named "v1.2" appears as "v1".
            TreeNode childNode = new TreeNode(System.IO.Path.GetFileNameWithoutExtension(dir.ToString()));
            parentNode.Nodes.Add(childNode);
            DirectoryInfo[] subDirs = dir.GetDirectories();

            // nAktTbNr still holds the record the caller just added for this directory; it becomes
            // both the parent number for children and the level argument.
            nLvl = nParNr = nAktTbNr;

            foreach (DirectoryInfo subDir in subDirs)
            {
                // TreeView it recursively.
                oglMsg.SetText(subDir.ToString());
                string cDirName = subDir.Name;
                if (AddRecord($@"{cDirName}", "", nLvl, nChdNr, true))
                {
                    // The saved nParNr is passed on unchanged, since each AddRecord inside the
                    // recursion changes nAktTbNr.
                    createFileSystem(subDir, childNode, nParNr);
                }
                nChdNr += 1;
            }

            FileInfo[] files = dir.GetFiles("*.doc*");
            // File child numbers at this level follow those of the subdirectories, from 1 when
            // there are none.
            nChdNr += 1;
            // Both branches give this directory's record number. With subdirectories, nAktTbNr has
            // moved on, so the saved nParNr is used; without them, nAktTbNr was not changed. With
            // three subdirectories, the files are numbered from 4.
            if (subDirs.Length != 0)
            {
                nLvl = nParNr;
            }
            else
            {
                nLvl = nAktTbNr;
            }

            foreach (FileInfo file in files)
            {
                oglMsg.SetText(file.ToString());
                string cWord = file.Name;
                string cTxtNr = cWord.ToString();
                cTxtNr = cTxtNr = System.IO.Path.GetFileNameWithoutExtension(cWord);
                string cFilePath = @file.DirectoryName + "\\" + file.Name;
                // Names at this depth keep their semicolons and vertical bars. Each node shows the
                // name without its extension, and nChdNr advances whether or not the record was
                // added.
                if (AddRecord($@"{cTxtNr}", cFilePath, nLvl, nChdNr, false))
                {
                    TreeNode oAktNode = new TreeNode(cTxtNr);
                    oAktNode.Tag = nAktTbNr;
                    childNode.Nodes.Add(oAktNode);

                }
                nChdNr += 1;

            }

        }
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            // Opens an Advantage client on the user path, reads a fixed file through
            // GetBlobFromFile, and inserts a fixed text value into the WORDVRL column of
            // ExampleDb.
            using (DbClient dbClient = new DbClient($@"Advantage.Data.Provider", $@"data source= {Globals.cUserPath}; ServerType = {Globals.AdsServerType}; Shared=TRUE"))
            {
                GetBlobFromFile(@"F:\Temp\kombitexte.docx");
                string cSql = "Insert Into ExampleDb (WORDVRL) Values('aaaaaaaaaaaaaaaaaa')";
                dbClient.ExecuteDataReader(CommandType.Text, cSql);


                dbClient.Dispose();

            }
        }

        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            // Opens a SqlClient connection, reads the ExampleDb rows with NR 138, shows each row's
            // first column and exports its TXT blob to a fixed RTF file.
            using (DbClient dbClient = new DbClient($@"System.Data.SqlClient", $@"Data Source=dbserver.example\SQLEXPRESS;Initial Catalog=SampleCatalog;Integrated Security=True;MultipleActiveResultSets=True"))
            {
                IDataReader IDataReader;

                if (dbClient.Provider == "Advantage.Data.Provider")
                {
                    IDataReader = dbClient.ExecuteDataReader(CommandType.Text, "SELECT * FROM ExampleDb where NR = 138");
                }
                else
                {
                    IDataReader = dbClient.ExecuteDataReader(CommandType.Text, "SELECT * FROM ExampleDb where NR = 138");
                }

                while (IDataReader.Read())
                {
                    MessageBox.Show(IDataReader.GetInt32(0).ToString());
                    dbClient.BlobImport(IDataReader, null, @"F:\TEMP\PACKEN\AA.rtf", "TXT");
                }

                dbClient.Dispose();
            }
        }

        private void ev_SortActCat(object sender, EventArgs e)
        {
            // Sorts the children of the selected tree node.
            SortNodes(TV.SelectedNode.Nodes, true);
        }
        private void ev_printCat(object sender, EventArgs e)
        {
            PrintCategory();
        }

        private void click_HelpCenter(object sender, EventArgs e)
        {
            // The three help links all open through StartUrl.
            StartUrl("https://help.example");
        }
        private void click_tmWebsite(object sender, EventArgs e)
        {
            StartUrl("https://www.product.example");
        }

        private void click_Support(object sender, EventArgs e)
        {
            StartUrl("https://www.product.example/support/support-anfrage");
        }

        // Under Mono the URL goes to xdg-open; Windows opens it through the shell as before
        private static void StartUrl(string cUrl)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start(new ProcessStartInfo("xdg-open", cUrl) { UseShellExecute = false });
            else
                Process.Start(cUrl);
        }

    }
}
