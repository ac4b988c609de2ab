/*
 * Keeps the generator list and its template data for the main form, and inserts the selected text
 * entry into a document. The list lives in the Advantage table tmGenerator under
 * Globals.cUserPath: psh_NewList empties it, and SyncGeneratorList marks entries by short name or
 * adds them through GenList_Save. The generator file path goes to TMUSER.INI. The name, short
 * name, macro, Word form and form fields are written to tmGenerator.xml and read back from it, and
 * that file is first copied from Globals.WorkDir. InsertInDoc reads one entry by glcTxtNr and, by
 * its tree node image and its VRL, ART, FORM and macro columns, runs macros, a form server or
 * TextEinfuegen.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using Advantage.Data.Provider;
using Microsoft.Win32;
using Ini;
using System.IO;
using System.Text;
using System.Xml;
using System.Data;
using System.Dynamic;
using Ionic.Zip;

namespace tManager
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Empties the generator list after confirmation, then clears the stored generator path
        /// and, if configured, the template fields before saving them again.
        /// </summary>
        public void psh_NewList(object sender, System.EventArgs e)
        {
            // Answering No returns before the table, the list view or any setting is touched.
            if (MessageBox.Show(rm.GetString("msg_del_entry"), rm.GetString("msg_question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No) return;

            AdsConnection oTmConn = new AdsConnection();
            // Opened with Shared=FALSE, unlike the Shared=TRUE connection in SyncGeneratorList,
            // because the whole table is emptied here.
            oTmConn.ConnectionString = "data source=" + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=FALSE";
            oTmConn.Open();
            AdsCommand oTmCommand = new AdsCommand(@"tmgenerator", oTmConn);
            oTmCommand.CommandType = CommandType.TableDirect;

            AdsExtendedReader oTmDataReader = oTmCommand.ExecuteExtendedReader();
            // ZapTable removes every record of tmgenerator at once.
            oTmDataReader.ZapTable();

            GlobalMethods.CloseDataServer(oTmConn, oTmDataReader, oTmCommand);

            this.LV.Items.Clear();
            // With an empty path TMGENERATOR is written empty, ZIPPATH keeps its old value and the
            // file label shows nothing.
            Save_GeneratorPath("");

            IniFile MyIni = new IniFile(Globals.cUserPath + "\\TMUSER.INI");
            // The template fields are cleared only when the key is exactly "1"; any other value
            // keeps them.
            if (MyIni.IniReadValue("GENERATOR", "TEMPLATEDATADEL") == "1")
            {
                vrlName.Text = "";
                vrlShortName.Text = "";
                vrlMacro.Text = "";
                cbForm.Text = "";
                WordForm.Text = "";
            }
            // Runs in both cases, so the XML file always matches what the fields show now.
            Save_GenData();
        }

        private void Click_InsertTL(object sender, System.EventArgs e)
        {
            // With check boxes in the tree and query mode "1", the tree is walked recursively;
            // otherwise InsertTL_LV runs.
            if (this.TV.CheckBoxes && cQueryMode == "1")
            {
                CallRecursive(this.TV);
            }
            else
                InsertTL_LV();
        }

        // SAVE GENERATOR
        private void Save_GeneratorPath(string cPath)
        {
            // Example: "D:\lists\a.zip  " is trimmed, stored as TMGENERATOR "D:\lists\a.zip" with
            // ZIPPATH "D:\lists", and the label shows "a.zip".
            IniFile MyIni = new IniFile(Globals.cUserPath + "\\" + "TMUSER.INI");
            MyIni.IniWriteValue("Pfade", "TMGENERATOR", cPath.TrimEnd());
            if (!string.IsNullOrEmpty(cPath))
                MyIni.IniWriteValue("Pfade", "ZIPPATH", Path.GetDirectoryName(cPath.TrimEnd()));
            MyIni = null;
            File_tmGenerator.Text = Path.GetFileName(cPath.TrimEnd());
        }
        //==============

        private void Save_GenData()
        {
            //Save XML
            try
            {
                File.Copy(Globals.WorkDir + "\\tmGenerator.xml", Globals.cUserPath + "\\tmGenerator.xml", true);
                // Writes one Data element whose five attributes carry the trimmed field values;
                // Load_GenData reads them back by these names.
                XmlWriter writer = XmlWriter.Create(Globals.cUserPath + "\\tmGenerator.xml");
                writer.WriteStartDocument();
                writer.WriteStartElement("Data");
                writer.WriteAttributeString("LongName", vrlName.Text.TrimEnd());
                writer.WriteAttributeString("ShortName", vrlShortName.Text.TrimEnd());
                writer.WriteAttributeString("Macro", vrlMacro.Text.TrimEnd());
                writer.WriteAttributeString("WordForm", WordForm.Text.TrimEnd());
                // SelectedIndex -1 means nothing is chosen, so an empty Form attribute is written
                // and later loads as empty.
                if (cbForm.SelectedIndex != -1)
                {
                    writer.WriteAttributeString("Form", cbForm.SelectedValue.ToString().TrimEnd());
                }
                else
                {
                    writer.WriteAttributeString("Form", "");
                }

                // WriteEndDocument also closes the still open Data element.
                writer.WriteEndDocument();
                writer.Close();
            }
            catch
            {
                // A failing copy or write ends with this message only; the fields keep their
                // values.
                MessageBox.Show("Error writing XML-File", "Error 4210");
            }
        }

        private void Load_GenData()
        {
            // The template is copied only when the user file is missing, so an existing user file
            // is never overwritten here.
            if (!File.Exists(Globals.cUserPath + "\\tmGenerator.xml"))
            {
                File.Copy(Globals.WorkDir + "\\tmGenerator.xml", Globals.cUserPath + "\\tmGenerator.xml");
            }
            // Created outside the try block, so an error while opening the file is not caught by
            // this method.
            XmlReader reader = XmlReader.Create(Globals.cUserPath + "\\tmGenerator.xml");

            try
            {
                // Fields are reset first, so a file without a Data element leaves them all empty.
                vrlName.Text = "";
                vrlShortName.Text = "";
                vrlMacro.Text = "";
                cbForm.SelectedValue = "";
                WordForm.Text = "";

                while (reader.Read())
                {
                    // Only detect start elements.
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // Every Data element with attributes overwrites the fields, so with
                        // several the last one wins.
                        if (reader.Name == "Data" && reader.HasAttributes)
                        {
                            vrlName.Text = reader.GetAttribute("LongName");
                            vrlShortName.Text = reader.GetAttribute("ShortName");
                            vrlMacro.Text = reader.GetAttribute("Macro");
                            // GetAttribute returns null when an attribute is missing; a missing
                            // Form or WordForm reads as empty.
                            cbForm.SelectedValue = (reader.GetAttribute("Form") ?? "").TrimEnd();
                            WordForm.Text = (reader.GetAttribute("WordForm") ?? "").TrimEnd();
                        }
                    }
                }

                reader.Close();
                // Set only after a full read; after an exception it is skipped.
                chkPrintComment.Checked = lPrintComment;
            }
            catch
            {
                // Any read error is swallowed, and the fields keep what had been assigned up to
                // that point.
                reader.Close();
            }
        }

        //SyncGeneratorList
        private string SyncGeneratorList(string cSearch)
        {
            // Returns the short names from the comma list that could be neither marked nor added,
            // each followed by a line break; an empty result means every name was handled.
            AdsConnection oTmConn = new AdsConnection();
            // Shared=TRUE lets other users keep the table open while rows are marked.
            oTmConn.ConnectionString = "data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            oTmConn.Open();

            string cResult = "", cKurzbez = "";

            var oCommand = oTmConn.CreateCommand();

            Array cSearchArray = cSearch.Split(",".ToCharArray());

            if (cSearchArray.Length > 0)
            {
                foreach (String s in cSearchArray)
                {
                    cKurzbez = s.ToString().Trim();
                    // Blanks around a name are dropped, and empty items from doubled or trailing
                    // commas are skipped, so "A, ,B ," checks only A and B.
                    if (cKurzbez == "")
                        continue;

                    // Matched without case, as GenList_Save looks the short name up.
                    oCommand.CommandText = @"UPDATE tmGenerator SET CHK = '1' WHERE RTRIM(Upper(KURZBEZ)) = :cKurzbez";
                    // The one command is reused for each name, so the previous parameter must be
                    // removed first.
                    oCommand.Parameters.Clear();
                    oCommand.Parameters.Add(new AdsParameter("cKurzbez", cKurzbez.ToUpper()));
                    try
                    {
                        // ExecuteNonQuery returns the number of updated rows; 0 means no entry has
                        // this short name, so it is added. Example: for "A,B" where A exists and
                        // adding B fails, the result is "B\r\n".
                        if (oCommand.ExecuteNonQuery() == 0)
                        {
                            if (!GenList_Save(cKurzbez))
                                cResult = cResult + cKurzbez + "\r\n";
                        }
                    }
                    catch
                    {
                        // A failing update counts the name as unresolved without trying to add it.
                        cResult = cResult + cKurzbez + "\r\n";
                    }
                }
            }

            GlobalMethods.CloseDataServer(oTmConn, null, oCommand);
            return cResult;
        }

        private void Click_Registrierung(System.Object sender, System.EventArgs e)
        {
            // Shown modally, so the form waits until the registration dialog closes.
            Registrierung tmReg = new Registrierung();
            tmReg.ShowDialog();
        }

        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit Dispose, not from the finalizer path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InsertInDoc()
        {
            bool lInsertAsWord = false;
            string cDocument = "";
            AdsDataReader oDr;
            byte nMakroArt = 2;
            string cFormResult = "";
            // Reset on every call before any early return.
            nPhInstanz = 0;

            // Nothing happens without a selected text number or while the tree is not active.
            if (glcTxtNr == "") return;

            if (!lTvAktiv) { return; }

            if (tabControl1.SelectedTab != tabPage2)
                tabControl1.SelectTab(tabPage2);

            // Looks up the entry by glcTxtNr in the source path and database; an empty result
            // closes the reader and stops.
            oDr = SearchTxtNr(glcTxtNr, Globals.cQuellPfad, Globals.ctmDatabase);
            if (!oDr.HasRows)
            {
                oDr.Close();
                return;
            }

            oDr.Read();

            // Programm Ein-/Ausgeschalet
            if (oDr["VRL"].ToString() == "1") lInsertAsWord = true;

            // For nodes with image 4 no additional template is used; otherwise WORDVRL, when set,
            // is resolved through GetVkpDatei.
            string cAddMacro;
            if (TV.SelectedNode.ImageIndex == 4)
                cAddMacro = "";
            else
            {
                cAddMacro = oDr["WORDVRL"].ToString().TrimEnd();
                if (!string.IsNullOrEmpty(cAddMacro))
                    cAddMacro = GlobalMethods.GetVkpDatei(cAddMacro);
            }
            string cMacro = oDr["WORDMAKRO"].ToString().TrimEnd();

            // MakroArt gets cMacro by reference, so it can change the macro text as well as return
            // its kind.
            nMakroArt = GlobalMethods.MakroArt(ref cMacro);

            object objWordApp = null;

            // Nodes with image 4 or 7 are handled completely in this branch and always return, so
            // the code below never runs for them.
            if (TV.SelectedNode.ImageIndex == 4 || TV.SelectedNode.ImageIndex == 7)
            {
                if (cMacro.ToUpper() == "TMALLPRG")
                {
                    // The TMALLPRG macro builds a preview from KbLV; the macro is then cleared and
                    // its kind computed again for the empty text.
                    GeneratePreView("tbListe", this.KbLV, this, true);
                    cMacro = "";
                    nMakroArt = GlobalMethods.MakroArt(ref cMacro);
                }
                else
                    docInsertKombi(glcTxtNr);

                if (oDr["FORM"].ToString().Length > 0)
                {
                    if (System.Convert.ToInt32(oDr["FORM"].ToString()) > 0)
                    {
                        dynamic doc = GlobalMethods.GetWordObjekt(true, this, tmEditor1);
                        // A result of "VBA" from InsertFormData keeps the macro below from
                        // running.
                        cFormResult = InsertFormData(doc, oDr["FORM"].ToString(), cMacro);
                    }
                }

                // 1 = vor Dateiinhalt
                if (nMakroArt > 0 && cFormResult != "VBA")
                {
                    objWordApp = GlobalMethods.GetWordObjekt(true, this, tmEditor1);
                    StartMacro(cMacro, cDocument, ref objWordApp);
                    objWordApp = null;
                    // Bei nur einem Makro beenden
                    if (nMakroArt == 3)
                    {
                        oDr.Close();
                        return;
                    }
                }
                // Only this path and the end of the method flush the connection pool; the other
                // returns just close the reader.
                oDr.Close(); AdsConnection.FlushConnectionPool(); return;
            }
            else if (lFastPreview)
            {
                cDocument = tempVorschau;
                // With fast preview, entries of ART "4" are refused.
                if (oDr["ART"].ToString() == "4")
                {
                    MessageBox.Show(rm.GetString("msg_no_FPDotm"), "Information", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    oDr.Close();
                    return;
                }
            }
            else
                cDocument = tmEditor1.GetDocumentFullName();

            // Kinds 1 and 3 run the macro before any content is inserted.
            if (nMakroArt == 1 || nMakroArt == 3)
            {
                objWordApp = GlobalMethods.GetWordObjekt(true, this, tmEditor1);
                StartMacro(cMacro, cDocument, ref objWordApp);
                objWordApp = null;
                // Bei nur einem Makro beenden
                if (nMakroArt == 3) { oDr.Close(); return; }
            }


            // Formular einfügen Ende =============================
            if (oDr["ART"].ToString() == "6")
            {
                MessageBox.Show(rm.GetString("msg_no_form_insert"), "Information");
                oDr.Close();
                return;
            }


            if (oDr["ART"].ToString() == "3")
            {
                // ART "3" entries first export their field data to tm_form.wdf; if that fails
                // nothing is inserted.
                if (!ExportBlob(oDr, Globals.cUserPath + @"\tm_form.wdf", "TXT"))
                {
                    MessageBox.Show("Error exporting form fields", "Error");
                    oDr.Close();
                    return;
                }

                // Cross-thread checks are off while the COM form server works with Word, and are
                // set back on both the LOK and the failing path.
                CheckForIllegalCrossThreadCalls = false;
                objWordApp = GlobalMethods.GetWordObjekt(true, this, tmEditor1);

                dynamic instance;

                // The form server is created by its ProgID tmFormular.Server and gets the Word
                // object to insert the form into.
                instance = Activator.CreateInstance(Office.RunningObjects.GetTypeFromProgID("tmFormular.Server"));

                instance.InsertForm((dynamic)objWordApp);

                if (!instance.LOK)
                {
                    instance.Ende();
                    CheckForIllegalCrossThreadCalls = true;
                    objWordApp = null;
                    oDr.Close();
                    return;
                }

                instance.Ende();
                objWordApp = null;

                CheckForIllegalCrossThreadCalls = true;

                oDr.Close(); return;
            }

            // VRL "1" inserts with mode "3" into the document chosen above and then shows Word.
            if (lInsertAsWord)
            {
                try
                {
                    objWordApp = GlobalMethods.GetWordObjekt(true, this, tmEditor1);
                    TextEinfuegen(oDr, cDocument, (dynamic)objWordApp, "", this, "3", false, Globals.ctmDatabase);
                    GlobalMethods.ShowWord();
                }
                catch
                {
                    MessageBox.Show("Error Word Automation");
                    oDr.Close();
                    return;
                }
                objWordApp = null;
            }
            else if (cAddMacro.Length > 0)
            {
                objWordApp = GlobalMethods.GetWordObjekt(true, this, tmEditor1);
                // With DL "1" the text goes into the additional template file with mode "2";
                // otherwise into the preview file with mode "1".
                if (oDr["DL"].ToString() == "1")
                {
                    TextEinfuegen(oDr, cAddMacro, (dynamic)objWordApp, cAddMacro, this, "2", false, Globals.ctmDatabase);
                }
                else
                    TextEinfuegen(oDr, tempVorschau, (dynamic)objWordApp, tempVorschau, this, "1", false, Globals.ctmDatabase);
                ((dynamic)objWordApp).Visible = true;
                objWordApp = null;
            }
            else
                TextEinfuegen(oDr, tempVorschau, null, tempVorschau, this, "1", false, Globals.ctmDatabase);

            oDr.Close();
            // The pool is flushed after the reader closes, so the connection of this lookup is
            // released.
            AdsConnection.FlushConnectionPool();
        }
    }
}
