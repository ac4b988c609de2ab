/*
 * Previews and inserts text blocks read from an Advantage database table. Each record is found
 * with SearchTxtNr. Its content is written to a file, either copied from the template named by
 * GlobalMethods.GetVkpDatei or exported from the TXT blob. That file is then loaded into the
 * richEdit control (fast preview) or the tmEditor1 editor. Each call remembers its preview file in
 * tempVorschau or temp2Vorschau and deletes the previous call's file. Other methods run Word
 * macros on a document, pick a database and record it in TMUSER.INI, merge a zipped block list
 * into tmGenerator, and check the runtime version.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Media;
using System.Resources;
using System.Security.Principal;
using System.Web;
using System.Windows.Forms;

using Advantage.Data.Provider;
using AxEDWordLib;

using Ini;
using Ionic.Zip;

using static System.Collections.Specialized.BitVector32;

namespace tManager
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shows the COMMENT text of the record the reader is positioned on as lines in a modal,
        /// topmost KombiList dialog, then brings Word to the front after the dialog closes.
        /// </summary>
        public void InsertDropDown(AdsDataReader oReadQuelle)
        {
            string cDatei = oReadQuelle["COMMENT"].ToString();
            var kbList = new KombiList(this);
            kbList.FillKbLwithLines(cDatei);
            kbList.TopMost = true;
            kbList.ShowDialog();
            GlobalMethods.ShowWord();
        }

        /// <summary>
        /// Opens cDatei in the given Word instance and runs cMakro if one is set, then saves and
        /// closes the document. When a form name is given and the record is not ART 4,
        /// tm_DotmVrl.dotm from the user path is loaded as an add-in first. For every record other
        /// than ART 4, that add-in is unloaded and its file deleted at the end. ShowTb writes its
        /// ART 4 previews to the same file name.
        /// </summary>
        private void RunVBAFormular(string cDatei, string cFormular, string cMakro, AdsDataReader oReadQuelle, dynamic oWord)
        {
            bool lVariable = false;
            // ART 4 records neither load nor remove the add-in.
            if (oReadQuelle["ART"].ToString() == "4")
            {
                lVariable = true;
            }

            // Open Wordfile

            dynamic oDoc = oWord.Documents.Open(cDatei);

            // Insert Formular ------------------------------------
            if (!string.IsNullOrEmpty(cFormular) & !lVariable)
            {
                // The second argument true installs the add-in at once, so its macros are
                // available to the Run call below.
                oWord.AddIns.Add(Globals.cUserPath + "\\tm_DotmVrl.dotm", true);
            }

            if (!string.IsNullOrEmpty(cMakro))
            {
                try
                {
                    // Word is shown and the document activated before Run, so a macro that works
                    // on the active document sees this one.
                    GlobalMethods.ShowWord();
                    oDoc.Activate();
                    oWord.Run(cMakro);
                }
                catch
                {
                    // A macro failure is only reported, so the document is still saved and closed
                    // afterwards.
                    MessageBox.Show("Macro Error!");
                }
            }

            // Save and Close

            oDoc.Save();
            oDoc.Close();

            if (!lVariable)
            {
                try
                {
                    // The add-in is unloaded before its file is deleted; a failure in either step
                    // only shows a message naming the file.
                    oWord.AddIns.Item(Globals.cUserPath + "\\tm_DotmVrl.dotm").Installed = false;
                    File.Delete(Globals.cUserPath + "\\tm_DotmVrl.dotm");
                }
                catch
                {
                    MessageBox.Show("Delete Error: " + Globals.cUserPath + "\\tm_DotmVrl.dotm", "Error");
                }
            }
        }

        // Run Macro ---------------------------------------------------------------
        private void RunMacro(object oApp, object[] oRunArgs)
        {
            // Calls a member named Run on oApp through reflection with oRunArgs as its arguments,
            // which works on a late-bound COM object without a typed reference.
            oApp.GetType().InvokeMember("Run", System.Reflection.BindingFlags.InvokeMethod
                | System.Reflection.BindingFlags.Default, null, oApp, oRunArgs);
        }

        // Show Textblock in Viewfenster
        // ------------------------------------
        public void ShowTb(string cTxtNr, bool lShow)
        {
            // In generator mode no preview is built at all.
            if (Globals.nGeneratorMode == 1)
                return;
            AdsDataReader oReadQuelle = SearchTxtNr(cTxtNr, Globals.cQuellPfad, Globals.ctmDatabase);
            string cDatei;
            string cCopyFile = "";
            string cVorschauFile = "";
            while (oReadQuelle.Read())
            {
                bool lFormular = false;
                if (oReadQuelle["ART"].ToString() == "4")
                    lFormular = true;
                // Fast preview does not show ART 4 (VBA) records: the RTF view is cleared and the
                // method ends.
                if (lFastPreview & lFormular)
                {
                    // nur für VBA;
                    richEdit.Clear();
                    oReadQuelle.Close();
                    return;
                }
                // Only records with TXTFLD "X" whose ART is neither 2 nor 3 get a preview; other
                // records are skipped.
                if (oReadQuelle["TXTFLD"].ToString() == "X" & oReadQuelle["ART"].ToString() != "3" & oReadQuelle["ART"].ToString() != "2")
                {
                    string cVkpDatei = oReadQuelle["WORDVRL"].ToString().TrimEnd();
                    // Status prefix: KUERZEL "AB" gives "Kurzbez: AB / ", and an empty or blank
                    // KUERZEL gives "".
                    string ckbFeld = ((oReadQuelle["KUERZEL"].ToString().TrimEnd()).Length <= 0) ? "" : ("Kurzbez: " + oReadQuelle["KUERZEL"].ToString().TrimEnd() + " / ");
                    // A non-empty WORDVRL means the content is a separate file that gets copied;
                    // otherwise the TXT blob of the record is exported.
                    if (cVkpDatei.Length > 0)
                    {
                        cDatei = GlobalMethods.GetVkpDatei(cVkpDatei);
                        StatusInfo.Text = ckbFeld + "Vkp: " + cDatei;
                        // GetVkpDatei reports failure by a result starting with "ERROR". The
                        // status line already shows that text, and no preview is built.
                        if (ControlExtensions.Left(cDatei, 5) == "ERROR")
                        {
                            oReadQuelle.Close();
                            return;
                        }

                        if (lFormular == true)
                        {
                            // ART 4 previews go to a fixed .dotm in the user path. If the editor
                            // already has that file open, tm_DotmVrl2.dotm is used instead so the
                            // open file is not overwritten.
                            cVorschauFile = Globals.cUserPath + "\\tm_DotmVrl.dotm";
                            if (tmEditor1.GetDocumentFullName() == cVorschauFile)
                                cVorschauFile = Globals.cUserPath + "\\tm_DotmVrl2.dotm";
                        }
                        else
                            cVorschauFile = GetTempFileName(Path.GetExtension(cDatei));
                        try
                        {
                            // An existing file of the same name is overwritten; if the copy fails,
                            // the method ends with a message.
                            File.Copy(cDatei, cVorschauFile, true);
                        }
                        catch
                        {
                            MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
                            oReadQuelle.Close();
                            return;
                        }

                        cCopyFile = cVorschauFile;
                    }
                    else
                    {
                        // RTF Datei exportieren
                        if (lFormular == true)
                        {
                            cVorschauFile = Globals.cUserPath + "\\tm_DotmVrl.dotm";
                            if (tmEditor1.GetDocumentFullName() == cVorschauFile)
                                cVorschauFile = Globals.cUserPath + "\\tm_DotmVrl2.dotm";
                        }
                        else
                            cVorschauFile = GetTempFileName(".rtf");
                        // On export failure the editor is reset to an empty document, ignoring any
                        // error from that reset.
                        if (!ExportBlob(oReadQuelle, cVorschauFile, "TXT"))
                        {
                            MessageBox.Show("Textblock Export Error!", "Attention");
                            oReadQuelle.Close();
                            try { tmEditor1.NewDoc(); } catch { }
                            return;
                        }

                        cCopyFile = cVorschauFile;
                        StatusInfo.Text = ckbFeld; // Wird für HTML noch benötigt
                    }

                    // Vorschau

                    try
                    {
                        // lShow decides whether the target view is shown or hidden. In fast mode
                        // richEdit takes the place of tmEditor1; otherwise KbLV is hidden and
                        // tmEditor1 is shown.
                        if (lShow)
                        {
                            if (lFastPreview)
                            {
                                if (lWordPrvActive) tmEditor1.Hide();
                                richEdit.Show();
                            }
                            else
                            {
                                KbLV.Hide();
                                tmEditor1.Show();
                            }
                        }
                        else if (lFastPreview)
                            richEdit.Hide();
                        else 
                            tmEditor1.Hide();
                        if (lFastPreview)
                        {
                            // A copied template keeps its own extension, so for the RTF control
                            // the TXT blob is exported again to tm_preview.rtf in the temp path
                            // and loaded from there.
                            if (cVkpDatei.Length > 0)
                            {
                                cCopyFile = Globals.cTempPfad + "\\tm_preview.rtf";
                                if (!ExportBlob(oReadQuelle, cCopyFile, "TXT"))
                                {
                                    MessageBox.Show("Textblock PreView Error!", "Attention");
                                    tmEditor1.NewDoc();
                                }
                            }
                            try
                            {
                                richEdit.LoadFile(cCopyFile);
                            }
                            catch
                            {
                                MessageBox.Show("Load Error", "RTF-Viewer");
                            }
                            // Leaving Word preview for the RTF view empties the editor and clears
                            // lWordPrvActive.
                            if (lWordPrvActive)
                            {
                                tmEditor1.NewDoc();
                                lWordPrvActive = false;
                            }
                        }
                        else
                        {
                            tmEditor1.Open(cCopyFile.TrimEnd());
                            // Changing the form height by one and back triggers a resize and
                            // relayout of the hosted editor; on the first preview the editor's
                            // Left is nudged the same way.
                            this.Height -= 1;
                            this.Height += 1;
                            if (lFirstPreView)
                            {
                                tmEditor1.Left += 1;
                                tmEditor1.Left -= 1;
                                lFirstPreView = false;
                            }
                            // Returns focus to the form after the editor has opened the file.
                            this.Activate();
                        }
                    }
                    catch
                    {
                        MessageBox.Show(rm.GetString("msg_error_nopreview"), rm.GetString("msg_error"));
                        try { tmEditor1.NewDoc(); } catch { }
                    }

                    // delete temp files

                    if (!string.IsNullOrEmpty(tempVorschau))
                    {
                        // Only the previous call's preview file is removed. This call's file stays
                        // in tempVorschau until the next preview, and deletion errors are ignored.
                        try
                        {
                            File.Delete(tempVorschau);
                        }
                        catch
                        {
                        }
                    }

                    oReadQuelle.Close();
                    tempVorschau = cVorschauFile;
                }
            }

            oReadQuelle.Close();
        }

        /// <summary>
        /// Previews the first record for cTxtNr from another database in tmEditor1 on tabPage5. ART
        /// 7 records point to a document path resolved by GetVkpDatei. Other records are exported,
        /// through ExportFromTmGenerator when Globals.lCopy is set, or otherwise from the main
        /// database named in dbName using the record's NR.
        /// </summary>
        private void ExternPreview(string cTxtNr, string cPfad, string cDatabase)
        {
            // lesen aus cQuell
            AdsDataReader oReadQuelle = SearchTxtNr(cTxtNr, cPfad, cDatabase);
            string cDatei;
            string cVorschauFile = "";

            // No matching record: the user is informed and nothing is opened.
            if (oReadQuelle.HasRows != true)
            {
                MessageBox.Show(rm.GetString("msg_no_record"), "Information");
                oReadQuelle.Close();
                return;
            }

            oReadQuelle.Read();

            string cDbName = oReadQuelle["dbName"].ToString().TrimEnd();
            string cLocalPfad = Globals.cQuellPfad;
            if (oReadQuelle["ART"].ToString() == "7")
            {
                cDatei = GlobalMethods.GetVkpDatei(oReadQuelle["dokPfad"].ToString().TrimEnd());
            }
            else
            {
                if (Globals.lCopy)
                    cDatei = ExportFromTmGenerator(oReadQuelle);
                else
                {
                    // parent for copy

                    cTxtNr = oReadQuelle["NR"].ToString();
                    // An empty result means the export failed. The message is shown, and the empty
                    // name still reaches the editor, whose error is caught below.
                    cDatei = ExportFromMainDb(cTxtNr, cLocalPfad, cDbName, true);
                    if (string.IsNullOrEmpty(cDatei))
                        MessageBox.Show(rm.GetString("msg_no_export"), "Error-Main: " + cDatei);
                }

                // Only exported files are remembered for deletion; for ART 7 cVorschauFile stays
                // empty, so that document is opened in place and never deleted.
                cVorschauFile = cDatei;
            }

            // The editor is moved onto tabPage5, without toolbars and docked to fill it, only when
            // it is not yet a child of that tab.
            if (!tabPage5.Controls.Contains(tmEditor1))
            {
                tmEditor1.Show();
                tabPage5.Controls.Add(tmEditor1);
                tmEditor1.Toolbars = false;
                tmEditor1.Dock = DockStyle.Fill;
            }
                
            // Vorschau

            try
            {
                tmEditor1.Open(cDatei);
            }
            catch
            {
                MessageBox.Show(rm.GetString("msg_error_nopreview"), rm.GetString("msg_error"));
            }

            // delete Temp
            if (!string.IsNullOrEmpty(temp2Vorschau))
            {
                try
                {
                    File.Delete(temp2Vorschau);
                }
                catch
                {
                    MessageBox.Show(temp2Vorschau.TrimEnd() + " " + rm.GetString("msg_no_del"), rm.GetString("msg_error"));
                }
            }
            // Remembers this call's export so the next call deletes it after opening its own file.
            temp2Vorschau = cVorschauFile;

            oReadQuelle.Close();
        }

        // -------------------------------------
        // Öffnen/Exportieren einer Textblockdatenbank
        // -------------------------------------
        public bool OpenTb()
        {
            // Lets the user pick an .adt table, writes its folder and its name without extension
            // to TMUSER.INI under DATABASE, and makes that name Globals.ctmDatabase. Returns false
            // on cancel, on a name ending in _VS, or on an error.
            var openFileDialog1 = new OpenFileDialog
            {
                Title = rm.GetString("cap_path_tm"),
                InitialDirectory = Globals.cQuellPfad,
                Filter = "adt files (*.adt)|*.adt",
                FilterIndex = 2,
                RestoreDirectory = true,
                CheckFileExists = true
            };

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    if (openFileDialog1.FileName.Length > 0)
                    {
                        string cQuelle = Path.GetFileName(openFileDialog1.FileName);
                        // Drops the four-character extension, e.g. "Texte.adt" becomes "Texte",
                        // and "Texte_VS.adt" is then refused. A name shorter than three characters
                        // makes Substring throw, which ends in the catch below.
                        string cNeuDb = cQuelle.Substring(0, cQuelle.Length - 4);
                        // prevent opening a ViewServer file
                        if (cNeuDb.Substring(cNeuDb.TrimEnd().Length - 3) == "_VS")
                        {
                            MessageBox.Show(rm.GetString("msg_no_use"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            return false;
                        }

                        string cNeuPfad = Path.GetDirectoryName(openFileDialog1.FileName);

                        Ini.IniFile setIniFile1 = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");
                        setIniFile1.IniWriteValue("DATABASE", "SOURCEPATH", cNeuPfad);
                        setIniFile1.IniWriteValue("DATABASE", "Name", cNeuDb);
                        Globals.ctmDatabase = cNeuDb;
                    }
                }
                catch
                {
                    // Any failure here also closes the main form.
                    MessageBox.Show(rm.GetString("msg_tb_notopen"), "Error 1001");
                    this.Close();
                    return false;
                }
            }
            else
                return false;
            return true;
        }

        private bool CheckIfAProcessIsRunning(string processname)
        {
            // True when at least one process with that name, given without ".exe", is running.
            if (Process.GetProcessesByName(processname).Length == 0)
                return false;
            else
                return true;
        }

        // ----------------------------------------
        // Kombi-Block einfügen
        // ----------------------------------------
        private bool InsertKombi(TreeNode tvItem)
        {
            // The result is discarded: the call only makes a non-numeric Tag throw before any
            // database access.
            Convert.ToInt32(tvItem.Tag);
            AdsDataReader oReadQuelle = SearchTxtNr(tvItem.Tag.ToString(), Globals.cQuellPfad, Globals.ctmDatabase);
            if (oReadQuelle.HasRows != true)
            {
                MessageBox.Show(rm.GetString("msg_no_ds_found"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }

            oReadQuelle.Read();
            string cVkpDatei = oReadQuelle["WORDVRL"].ToString();

            // exportieren
            string cZipDatei = Globals.cUserPath + "\\tbListe.zip";
            try
            {
                // The TXT blob of this record is written as tbListe.zip in the user path, and
                // unzipTbListe must then leave tbListe.adt there, which is checked below. A false
                // result from either call ends the insert quietly.
                if (!ExportBlob(oReadQuelle, cZipDatei, "TXT") || !unzipTbListe(2, Globals.cUserPath))
                {
                    oReadQuelle.Close();
                    return false;
                }
            }
            catch
            {
                MessageBox.Show("Error exporting tbliste.zip");
                oReadQuelle.Close();
                return false;
            }

            if (!File.Exists(Globals.cUserPath + "\\tbListe.adt"))
            {
                MessageBox.Show(rm.GetString("msg_no_project"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                oReadQuelle.Close();
                return false;
            }


            oReadQuelle.Close();

            // eintragen in tmGenerator

            var tmAdsConnection1 = new AdsConnection();

            // Uses the user path as data source with shared access, so tbliste can be addressed
            // there as a table by name.
            tmAdsConnection1.ConnectionString = "data source=" + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            tmAdsConnection1.Open();
            AdsCommand myCommand = tmAdsConnection1.CreateCommand();
            // Appends every row of tbliste to tmGenerator; because of SELECT *, both tables need
            // the same column layout.
            myCommand.CommandText = "INSERT INTO tmGenerator Select * from tbliste";
            oReadQuelle = myCommand.ExecuteReader();

            oReadQuelle.Close();
            tmAdsConnection1.Close();
            myCommand.Unprepare();

            // refresh view
            FillTab1("tmGenerator");


            return true;
        }

        private bool FrameworkVersionsCheck()
        {
            string cVersion = Environment.Version.ToString();
            // The dots are removed and the digits compared as one number with 4.0.30319.269,
            // written as 4030319269. For example, 4.0.30319.42000 becomes 403031942000, which is
            // larger and passes, while 4.0.30319.1 becomes 40303191 and fails.
            if (Convert.ToUInt64(cVersion.Replace(".", "").TrimEnd()) < 4030319269)
            {

                string cMessage = rm.GetString("msg_wrong_framework") + "\r\n\r\n";
                cMessage += rm.GetString("msg_framework_found") + " " + cVersion.ToString() + "\r\n";
                cMessage += rm.GetString("msg_framework_need") + " 4.0.30319.269" + "\r\n\r\n";

                MessageBox.Show(cMessage,"Information");
                return false;
            }

            return true;

        }

        public static string GetTempFileName(string extension)
        {
            string tempFolder = Path.GetTempPath();
            // A new GUID makes each name unique, e.g. "tm_<guid>.rtf" in the user's temp folder.
            // The extension is expected with its dot, as Path.GetExtension returns it, and the
            // file itself is not created.
            string tempFileName = "tm_" + System.Guid.NewGuid().ToString() + extension;
            tempFileName = tempFileName.TrimEnd();
            return Path.Combine(tempFolder, tempFileName);
        }

    }
}
