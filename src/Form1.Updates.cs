/*
 * Sends the entries of a tree category to Word through macros, and upgrades Advantage tables in
 * place. PrintCategory resolves the selected node to a record number, then reads its child rows
 * and passes each text block or heading to a Word macro. UpdateGenDb saves a table under tmp_
 * names, copies a new structure over it from the current directory, rebuilds its indexes through
 * CreateGenIndex and inserts the saved rows back. UpdateTM8 saves a chosen table as -DS80 files
 * and installs an empty tbListe through New_TBListe. It then turns the text list stored in each
 * ART '2' record into tbListe rows and stores that table back into the record as a zip.
 * UpdateTblStructure unpacks each such zip in the temp path, alters a column and repacks it. All
 * of these share the Globals paths, the resource manager rm and the blob export and import
 * helpers.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Security.Permissions;
using System.Windows.Forms;
using Ionic.Zip;
using Advantage.Data.Provider;
using System.Resources;
using System.Data.Common;
namespace tManager
{
    public partial class Form1 : System.Windows.Forms.Form
    {

        /// <summary>
        /// Only nodes with child nodes count as categories. The node's Tag is looked up to get its
        /// NR, then every row whose PARNR equals that NR is sent to Word in NF order.
        /// </summary>
        private void PrintCategory()
        {
            // A leaf node is rejected with a hint to pick a category instead.
            if (TV.SelectedNode.FirstNode == null)
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("msg_select_categorie"), rm.GetString("msg_information"));
                return;
            }
            // SearchTxtNr finds the record for the node's Tag. Only the NR of its first row is
            // used, and the reader is closed before the second query opens its own connection.
            AdsDataReader DataReader = SearchTxtNr(TV.SelectedNode.Tag.ToString(), Globals.cQuellPfad, Globals.ctmDatabase);
            if (DataReader.HasRows == false)
            {
                DataReader.Close();
                return;
            }
            DataReader.Read();
            int nTVorlNr = Convert.ToInt32(DataReader["NR"]);
            DataReader.Close();
            AdsConnection cn = new AdsConnection();
            // Shared=TRUE opens the table without locking out other users who have it open.
            cn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            cn.Open();
            AdsCommand cmd = cn.CreateCommand();
            // Children are found through their parent's number. For example, a parent with NR 12
            // selects all rows with PARNR = 12, sorted by NF, which sets the print order.
            cmd.CommandText = "select * from [" + Globals.ctmDatabase + "] Where PARNR = " + nTVorlNr.ToString() + " ORDER BY NF";
            DataReader = cmd.ExecuteReader();
            if (DataReader.HasRows == false)
            {
                GlobalMethods.CloseDataServer(cn, DataReader, cmd);
                return;
            }
            dynamic wordobjekt;
            try
            {
                // A null Word object ends the method quietly after the connection is closed.
                // Exceptions while starting Word or adding the document go to the catch below
                // instead.
                wordobjekt = GlobalMethods.GetWordObjekt(true, this, tmEditor1);
                if (wordobjekt == null)
                {
                    GlobalMethods.CloseDataServer(cn, DataReader, cmd);
                    return;
                }
                // The macros called in the loop write into this new blank document.
                wordobjekt.Documents.Add();
                wordobjekt.Visible = true;
            }
            catch
            {
                wordobjekt = null;
                // ServiceNotification shows the box even when the form is not in the foreground;
                // the reader and connection are closed before returning.
                System.Windows.Forms.MessageBox.Show(rm.GetString("msg_no_word"), rm.GetString("msg_error"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.ServiceNotification);
                GlobalMethods.CloseDataServer(cn, DataReader, cmd);
                return;
            }

            string cTmplFullName = "";
            string cBname;
            tmEditor1.NewDoc();
            // The finally block closes this progress message on every path out of the loop,
            // including exceptions.
            MsgInfo wmsg = ShowMessage(rm.GetString("msg_tb_transfer"));
            try
            {
                while (DataReader.Read())
                {
                    string cWordvorl = DataReader["WORDVRL"].ToString().TrimEnd();
                    // A row is a text block when TXTFLD is "X" and ART is not "2". Its content
                    // either comes from its TXT blob, exported to a temp RTF file, or from the
                    // template file that GetVkpDatei2 derives from WORDVRL.
                    if (DataReader["TXTFLD"].ToString() == "X" && DataReader["ART"].ToString() != "2")
                    {
                        if (cWordvorl.Length == 0)
                        {
                            // The same temp file is reused for every block, so each export
                            // overwrites the one before. The synchronous macro call below reads it
                            // before the next row is handled.
                            cTmplFullName = Globals.cTempPfad + "\\TVWTMP.RTF";
                            if (ExportBlob(DataReader, cTmplFullName, "TXT") == false)
                            {
                                // Returning here still runs the finally block, so the message and
                                // the connection get closed a second time there.
                                System.Windows.Forms.MessageBox.Show("Textblock Export Error!", "Attention");
                                DataReader.Close();
                                wmsg.Close();
                                return;
                            }
                        }
                        else
                        {
                            cTmplFullName = GlobalMethods.GetVkpDatei2(cWordvorl);
                        }
                    
                        // The name and the KUERZEL value are joined with a space and CRLF, so the
                        // macro receives them as two lines.
                        cBname = DataReader["BEZ"].ToString().TrimEnd() + " \r\n" + DataReader["KUERZEL"].ToString().TrimEnd();
                        wordobjekt.Run("tm_print_Baustein", cBname, cTmplFullName);
                    }
                    else if (DataReader["ART"].ToString().Trim().Length == 0 && DataReader["TXTFLD"].ToString().Trim().Length == 0)
                    {
                        cBname = DataReader["BEZ"].ToString().TrimEnd();
                        wordobjekt.Run("tm_print_NeuKat", cBname);
                    }
                }
            }
            finally
            {
                wmsg.Close();

                GlobalMethods.CloseDataServer(cn, DataReader, cmd);
            }
            // The late-bound reference is dropped before ShowWord brings Word forward.
            wordobjekt = null;
            GlobalMethods.ShowWord();
        }

       


        /// <summary>
        /// The whole file is read into one array. The length is cast to int, so files must stay
        /// under 2 GB. No exception is caught here, so open or read failures reach the caller.
        /// </summary>
        public static byte[] GetBlobFromFile(string filePath)
        {
            FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(stream);
            byte[] blob = reader.ReadBytes((int)stream.Length);
            reader.Close();
            stream.Close();
            return blob;
        }

        /// <summary>
        /// The table structure is replaced while its data is kept. The steps are: back up the
        /// table, memo and index files under tmp_ names; copy the new .adt and .adm over the
        /// originals; rebuild the indexes; insert every column of the backup into the new table.
        /// Each step that fails returns false, and true needs the final INSERT to succeed.
        /// </summary>
        public bool UpdateGenDb(string cPath,string cTable)
        {
            // With cPath "data" and cTable "TB", this checks "data\TB.adt"; the .adm and .adi
            // files are not checked before copying.
            string cFile = cPath + "\\" + cTable + ".adt";

            if (File.Exists(cFile) == false)
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("msg_file_not_found") + cFile, rm.GetString("msg_question"));
                return false;
            }

            try
            {
                // Existing tmp_ files are overwritten. The backup must be complete before the
                // originals are replaced below, because it is the only source of the rows that get
                // reinserted.
                System.IO.File.Copy(cPath + "\\" + cTable + ".adt", cPath + "\\tmp_" + cTable + ".adt", true);
                System.IO.File.Copy(cPath + "\\" + cTable + ".adm", cPath + "\\tmp_" + cTable + ".adm", true);

                System.IO.File.Copy(cPath + "\\" + cTable + ".adi", cPath + "\\tmp_" + cTable + ".adi", true);

            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("msg_no_kopie"), "Error 120011");
                return false;
            }
            //Aus dem Update-Verzeichnis die neue Tabelle einspielen

            try
            {
                // The new files come from the process's current working directory. No .adi is
                // copied, so CreateGenIndex builds a fresh index file for the new structure.
                // Because CreateGenIndex runs inside this try, a failure to open the table there
                // is also reported here.
                System.IO.File.Copy(System.IO.Directory.GetCurrentDirectory() + "\\" + cTable + ".adt", cPath + "\\" + cTable + ".adt", true);
                System.IO.File.Copy(System.IO.Directory.GetCurrentDirectory() + "\\" + cTable + ".adm", cPath + "\\" + cTable + ".adm", true);

                if (CreateGenIndex(cPath, cTable) == false)
                {
                    return false;
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("msg_no_kopie"), "Error 2010", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return false;
            }

            AdsConnection cn = new AdsConnection();
            cn.ConnectionString = "data source= " + cPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            cn.Open();
            AdsCommand cmd = cn.CreateCommand();
            cmd.CommandText = "select * from [tmp_" + cTable + "]";
            AdsDataReader DataReader = cmd.ExecuteReader();
            // The column list comes from the backup, not the new table. For example, columns NR,
            // BEZ, SORT give "NR,BEZ,SORT". Every old column must also exist in the new structure,
            // otherwise the INSERT throws and the method returns false.
            int nFieldCount = DataReader.FieldCount;
            string cFields = "";
            for (int i = 0; i < nFieldCount; i++)
            {
                if (i == 0)
                {
                    cFields = DataReader.GetName(i);
                }
                else
                {
                    cFields = cFields + "," + DataReader.GetName(i);
                }
            }
            DataReader.Close();
            cmd.CommandText = "INSERT INTO [" + cTable + "] (" + cFields + ") SELECT " + cFields + " FROM [tmp_" + cTable + "]";
            bool bRet = true;
            try
            {
                // ExecuteReader runs the INSERT ... SELECT statement. The success message appears
                // only when it does not throw.
                DataReader = cmd.ExecuteReader();
                System.Windows.Forms.MessageBox.Show(rm.GetString("msg_new_tablestructure"), "Information");
            }
            catch
            {
                bRet = false;
            }
            GlobalMethods.CloseDataServer(cn, DataReader, cmd); 
            return bRet;
        }

        /// <summary>
        /// Opens the table with Shared=false through TableDirect to create two index tags from the
        /// pairs ("SORT","SORT") and ("NR","TBNR"). Open errors are not caught here; an index error
        /// gives false after a message.
        /// </summary>
        private bool CreateGenIndex(string cPath, string cTable)
        {
            bool bRet = true;
            AdsConnection cn = new AdsConnection();
            cn.ConnectionString = "data source= " + cPath + "; ServerType=" + Globals.AdsServerType + "; Shared=false";
            cn.Open();
            AdsCommand cmd = new AdsCommand(cTable, cn);
            cmd.CommandType = System.Data.CommandType.TableDirect;
            AdsExtendedReader DataReader = cmd.ExecuteExtendedReader();
            try
            {
                DataReader.CreateIndex("SORT","SORT");
                DataReader.CreateIndex("NR","TBNR");
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("No index was created", "Serious Error");
                bRet = false;
            }
            GlobalMethods.CloseDataServer(cn, DataReader, cmd);
            return bRet;

        }

        // 11.02.17
        private void UpdateTM8()
        {
            // Hinweis.
            if (MessageBox.Show(rm.GetString("msg_update_table"), rm.GetString("msg_save_head"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            // Once the user confirms and picks an .adt file, the table is backed up as -DS80 and a
            // fresh tbListe is installed in the user path. Then, for each ART '2' record, its
            // semicolon-separated text list becomes tbListe rows, and the zipped tbListe replaces
            // the record's TXT blob.
            string cPath;
            string cFileName;
            string cName;
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.InitialDirectory = Globals.cQuellPfad;
            dlg.Title = rm.GetString("cap_path_tm");
            dlg.Filter = "adt files (*.adt)|*.adt";
            dlg.FilterIndex = 2;
            dlg.RestoreDirectory = true;
            dlg.CheckFileExists = true;

            // Open OpenFile dialog box
            if (dlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                cPath = Path.GetDirectoryName(dlg.FileName);
                cFileName = Path.GetFileName(dlg.FileName);
                // The last four characters, ".adt", are cut off; "Texte.adt" gives "Texte".
                cName = cFileName.Substring(0, cFileName.Length - 4);
            }
            else
                return;
            // tbListe itself is never converted, because it is the target table of this
            // conversion.
            if (cName.ToUpper() == "TBLISTE")
            {
                return;
            }
            string cStatus;
            // Save_Update_Data writes the -DS80 backup, so finding it means the table was already
            // converted, and a second run is refused.
            if (File.Exists(cPath + "\\" + cName + "-DS80.adt"))
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("msg_db_upgrade"), "Information");
                return;
            }

            if (New_TBListe() == false)
            {
                return;
            }
            if (Save_Update_Data(cPath, cName) == false)
            {
                return;
            }
            AdsConnection cnU = new AdsConnection();
            // tbListe is opened unshared through TableDirect, because it is emptied and rewritten
            // for each record.
            cnU.ConnectionString = "data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=FALSE";
            cnU.Open();
            AdsCommand cmdU = new AdsCommand("tbListe", cnU);
            cmdU.CommandType = System.Data.CommandType.TableDirect;
            AdsExtendedReader wrUpd = cmdU.ExecuteExtendedReader();

            AdsConnection cn = new AdsConnection();
            cn.ConnectionString = "data source= " + cPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            cn.Open();
            AdsCommand cmd = cn.CreateCommand();
            cmd.CommandText = "select * from [" + cName + "] Where ART = '2'";
            AdsExtendedReader DataReader = cmd.ExecuteExtendedReader();
            // Only tables with exactly 20 columns are processed; otherwise both connections are
            // closed and nothing changes.
            if (DataReader.FieldCount != 20)
            {
                System.Windows.Forms.MessageBox.Show("This no actual texManager database!");
                GlobalMethods.CloseDataServer(cn, DataReader, cmd);
                GlobalMethods.CloseDataServer(cnU, wrUpd, cmdU);
                return;
            }
            while (DataReader.Read())
            {
                try
                {
                    // Emptying tbListe makes each record's list start from nothing, so rows never
                    // carry over from one record to the next.
                    wrUpd.ZapTable();
                    string cTextFile = Globals.cTempPfad + "\\tm_Text.txt";
                    if (ExportBlob(DataReader, cTextFile, "TXT"))
                    {
                        string cLine, cEntry, cKey;
                        // The text is read with code page 437 and split on ';'; each entry has the
                        // form "name|number". For example, "+Intro|5" becomes BEZ "Intro", CHK
                        // "1", NR 5, ART "1". An entry without '|' throws at GetValue(1), and the
                        // catch below reports it, ending this record.
                        string[] entries = System.IO.File.ReadAllText(cTextFile, Encoding.GetEncoding(437)).Split(";".ToCharArray()); ;
                        string cExport = "";
                        if (entries.Length > 0)
                        {
                            foreach (string cItem in entries)
                            {
                                cLine = cItem.ToString();
                                cExport += cLine;
                                string[] para = cLine.Split("|".ToCharArray());
                                cKey = para.GetValue(1).ToString();
                                cEntry = para.GetValue(0).ToString();

                                wrUpd.AppendRecord();
                                if (cEntry.Substring(0, 1) == "+")
                                {
                                    wrUpd["BEZ"] = cEntry.Substring(1, cEntry.Length - 1);
                                    wrUpd["CHK"] = "1";
                                }
                                else
                                {
                                    wrUpd["BEZ"] = cEntry;
                                }
                                wrUpd["NR"] = Convert.ToInt32(cKey);
                                wrUpd["ART"] = "1";
                                //Kopfdaten
                                wrUpd["DBPFAD"] = cPath;
                                wrUpd["DBNAME"] = cName;
                                wrUpd.WriteRecord();
                            }

                            // tbListe is closed so that zipTbListe can pack its files; the reader
                            // is reopened below for the next record.
                            wrUpd.Close();
                            // zip Text wieder sichern
                            if (zipTbListe(Globals.cUserPath + "\\tbListe.zip", 2) == false)
                            {
                                System.Windows.Forms.MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
                                GlobalMethods.CloseDataServer(cn, DataReader, cmd);
                                GlobalMethods.CloseDataServer(cnU, wrUpd, cmdU);
                                return;
                            }
                            // Stores data via BLOB
                            ImportBlob(DataReader, Globals.cUserPath + "\\tbListe.zip", "TXT");
                            wrUpd = cmdU.ExecuteExtendedReader();
                        }
                    }
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show("Error converting combination list");
                }
            }
            GlobalMethods.CloseDataServer(cn, DataReader, cmd);
            GlobalMethods.CloseDataServer(cnU, wrUpd, cmdU);

        }

        /// <summary>
        /// Copies the table, memo and index files of tbListe from Globals.WorkDir into
        /// Globals.cUserPath, overwriting them. The first failed copy returns false, and files
        /// copied before it stay in place.
        /// </summary>
        private bool New_TBListe()
        {
            //Anwenderdatei ist dann die neue Tabelle
            string cToFile;
            string cFileFrom;

            cToFile = Globals.cUserPath + "\\tbListe.adt";
            cFileFrom = Globals.WorkDir + "\\tbListe.adt";
            try
            {
                System.IO.File.Copy(cFileFrom, cToFile, true);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
                return false;
            }
            cToFile = Globals.cUserPath + "\\tbListe.adm";
            cFileFrom = Globals.WorkDir + "\\tbListe.adm";
            try
            {
                System.IO.File.Copy(cFileFrom, cToFile, true);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
                return false;
            }
            cToFile = Globals.cUserPath + "\\tbListe.adi";
            cFileFrom = Globals.WorkDir + "\\tbListe.adi";
            try
            {
                System.IO.File.Copy(cFileFrom, cToFile, true);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// For each ART '2' record of the main database, its zipped list is exported and unpacked
        /// into the temp path. There the cDatabase table gets MAKRO renamed to WORDMAKRO as
        /// CHAR(40), and the table is zipped and written back. Names of records that fail are
        /// collected in cErr and shown together at the end.
        /// </summary>
        private void UpdateTblStructure(string cPath,string cDatabase)
        {
            string cErr = "";
            AdsConnection cnUpd = new AdsConnection();
            cnUpd.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=True";
            cnUpd.Open();

            AdsCommand cmdDbUpd = cnUpd.CreateCommand();
            cmdDbUpd.CommandText = "SELECT Bez, ART, TXT FROM  [" + Globals.ctmDatabase + "] where ART = '2'";
            AdsExtendedReader wrUpdDB = cmdDbUpd.ExecuteExtendedReader();
            if (wrUpdDB.HasRows == false)
            {
                GlobalMethods.CloseDataServer(cnUpd, wrUpdDB, cmdDbUpd);
                return;
            }
            while (wrUpdDB.Read())
            {
                try
                {
                    if (ExportBlob(wrUpdDB, Globals.cTempPfad + "\\tbListe.zip", "TXT"))
                    {
                        // The unpacked tables land in Globals.cTempPfad, which the connection
                        // below uses as its data source.
                        if (unzipTbListe(2, Globals.cTempPfad))
                        {
                            AdsConnection cn = new AdsConnection();
                            cn.ConnectionString = "data source= " + Globals.cTempPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=FALSE";
                            cn.Open();
                            AdsCommand cmd = cn.CreateCommand();
                            // Advantage's ALTER COLUMN form gives the old name, the new name and
                            // the type, so this renames and retypes in one step.
                            cmd.CommandText = "ALTER TABLE [" + cDatabase + "] ALTER COLUMN MAKRO WORDMAKRO CHAR(40)";
                            try
                            {
                                AdsDataReader DataReader = cmd.ExecuteReader();
                                // zip Text wieder sichern
                                if (zipTbListe(Globals.cTempPfad + "\\tbListe.zip", 2) == false)
                                {
                                    // A failed zip is recorded in cErr, but the code goes on to
                                    // import the temp zip file into the record.
                                    cErr += wrUpdDB["BEZ"].ToString().TrimEnd() + "\r\n";
                                    System.Windows.Forms.MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
                                }
                                // The record is locked around ImportBlob and WriteRecord saves it,
                                // so that the blob in the shared main table is replaced.
                                wrUpdDB.LockRecord();
                                // Stores data via BLOB
                                ImportBlob(wrUpdDB, Globals.cTempPfad + "\\tbListe.zip", "TXT");
                                wrUpdDB.UnlockRecord();
                                wrUpdDB.WriteRecord();
                                DataReader.Close();
                            }
                            catch
                            {
                                cErr += wrUpdDB["BEZ"].ToString().TrimEnd() + "\r\n";
                            }
                            // Each record's connection is closed so that the next record's unzip
                            // can overwrite the temp tables.
                            cn.Close();
                        }
                    }
                }
                catch
                {
                    cErr += wrUpdDB["BEZ"].ToString().TrimEnd() + "\r\n";
                }
            }
            // Pooled connections are flushed so that no cached connection keeps the temp tables
            // open after the loop.
            Advantage.Data.Provider.AdsConnection.FlushConnectionPool();

            GlobalMethods.CloseDataServer(cnUpd, wrUpdDB, cmdDbUpd);
            if (cErr.Length > 0)
            {
                // The listed names are the records whose lists were not updated completely.
                System.Windows.Forms.MessageBox.Show("Error 4510 while updating database <" + cDatabase + ".adt>: \r\n" + cErr, "Attention");
            }
        }

        /// <summary>
        /// Looks up the node's record by its Tag, exports its TXT blob to tm_Text.txt, reads it
        /// with the system default encoding and splits it on ';'. It calls
        /// GlobalMethods.New_TbListe, then splits each entry on '|' and shows a message box per
        /// entry. It returns false only when no record is found; a Tag that Convert.ToInt32 cannot
        /// read throws before the lookup.
        /// </summary>
        public bool ConvertOldKbT(TreeNode tvItem)
        {
            int nTVorlNr = Convert.ToInt32(tvItem.Tag);
            AdsDataReader DataReader = SearchTxtNr(tvItem.Tag.ToString(), Globals.cQuellPfad, Globals.ctmDatabase);
            if (DataReader.HasRows == false)
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("msg_no_ds_found"), rm.GetString("msg_error"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return false;
            }
            DataReader.Read();
            string cWordvorl = DataReader["WORDVRL"].ToString();

            string cTmplFullName;
            cTmplFullName = Globals.cTempPfad + "\\tm_Text.txt";
            ExportBlob(DataReader, cTmplFullName, "TXT");
            string[] entries = System.IO.File.ReadAllText(cTmplFullName, Encoding.Default).Split(";".ToCharArray());

            GlobalMethods.New_TbListe();

            foreach (string cItem in entries)
            {

                string[] para = cItem.ToString().Split("|".ToCharArray());

                try
                {
                    MessageBox.Show(para.ToString());
                }
                catch
                {
                }
            }
            // Focus goes back to the list view after the entries have been shown.
            LV.Focus();
            return true;
        }

        /// <summary>
        /// The names are swapped against their roles: each copy goes from cToFile, the original
        /// file, to cFileFrom, the "-DS80" backup in the same folder, overwriting it. The table,
        /// memo and index files are copied in turn, and the first failure returns false.
        /// </summary>
        private bool Save_Update_Data(string cPath, string cFileName)
        {
            //File must be closed!!!

            // Kopiere die Originaldatei in ein neue -DS80 Datei
            string cToFile = cPath + "\\" + cFileName + ".adt";
            string cFileFrom = cPath + "\\" + cFileName + "-DS80.adt";
            try
            {
                System.IO.File.Copy(cToFile, cFileFrom, true);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
                return false;
            }
            cToFile = cPath + "\\" + cFileName + ".adm";
            cFileFrom = cPath + "\\" + cFileName + "-DS80.adm";
            try
            {
                System.IO.File.Copy(cToFile, cFileFrom, true);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
                return false;
            }
            cToFile = cPath + "\\" + cFileName + ".adi";
            cFileFrom = cPath + "\\" + cFileName + "-DS80.adi";
            try
            {
                System.IO.File.Copy(cToFile, cFileFrom, true);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
                return false;
            }
            return true;
        }

    }
}
