/*
 * Builds a Word preview from the checked rows of a named Advantage table, read in SORT order. It
 * opens a reader on the table and gets a Word automation object, then re-runs the query and walks
 * the rows. For each row with CHK equal to "1" it inserts text at the Word selection, taken either
 * from a contract file, from the row itself, or from a main-database lookup by number and then by
 * title. The active document is saved as tmp_genPreview.docx and loaded into tmEditor1. It is then
 * either shown in a modal VorschauListe or copied to the clipboard before tmscript.exe is started.
 * Between rows the lEscape flag is polled so a run can be cancelled.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Advantage.Data.Provider;
using Ionic.Zip;

namespace tManager
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// cDatabase names the table to read, LV is only checked for having items, oMain is handed
        /// to TextEinfuegen and read for lDotmVrl, and lInsert chooses clipboard insertion over the
        /// preview dialog.
        /// </summary>
        private void GeneratePreView(string cDatabase, ListView LV, Form1 oMain, bool lInsert)
        {
            if (LV.Items.Count == 0) return;

            string cQ, cTitel, cQDir, cDb, cFr;

            string nr;

            AdsDataReader oQ;
            AdsConnection oCon = new AdsConnection();
            oCon.ConnectionString = "data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType +
                                    "; Shared=TRUE";
            oCon.Open();
            AdsCommand myCmd = oCon.CreateCommand();
            // Doubling every ']' keeps the name inside one bracketed identifier, so a]b becomes
            // [a]]b]; a null name gives empty brackets.
            myCmd.CommandText = "select * from [" + (cDatabase ?? "").Replace("]", "]]") + "] Order by SORT";
            oQ = myCmd.ExecuteReader();

            bool lFirstText = false;

            dynamic oWord;
            Application.UseWaitCursor = true;


            try
            {
                // Both a null result and an exception release the connection, reader and command
                // and reset the wait cursor before returning.
                oWord = GlobalMethods.GetWordObjekt(true, this, tmEditor1);

                if (oWord == null)
                {
                    GlobalMethods.CloseDataServer(oCon, oQ, myCmd);
                    Application.UseWaitCursor = false;
                    return;
                }

                // A blank document is added when Word has none, so the later Selection calls have
                // a target.
                if (oWord.Documents.Count == 0 && !lFirstText)
                {
                    oWord.Documents.Add();
                }
            }
            catch
            {
                oWord = null;
                MessageBox.Show(rm.GetString("msg_no_word"), rm.GetString("msg_error"), MessageBoxButtons.OK,
                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
                GlobalMethods.CloseDataServer(oCon, oQ, myCmd);
                Application.UseWaitCursor = false;
                return;
            }

            string cTextSource = "";

            nPhInstanz = 0;

            // The first reader was opened before Word was started; it is closed and the query
            // re-run so reading begins again at the first row.
            oQ.Close();
            oQ = myCmd.ExecuteReader();
            AdsDataReader oQuery = null;

            var ini = new Ini.IniFile(Globals.cUserPath + @"\TMUSER.INI");

            bool isFirstRun = true;
            while (oQ.Read())
            {
                // DoEvents lets the UI process messages between rows, so lEscape can change while
                // the loop runs.
                Application.DoEvents();

                if (lEscape)
                {
                    GlobalMethods.CloseDataServer(oCon, oQ, myCmd);
                    oQ.Close();
                    if (oQuery != null)
                    {
                        oQuery.Close();
                    }
                    lEscape = false;
                    Application.UseWaitCursor = false;
                    return;
                }

                if (oQ["CHK"].ToString() != "1") continue;

                nr = oQ["NR"].ToString().TrimEnd();
                cTitel = oQ["BEZ"].ToString().TrimEnd();

                cQDir = Globals.cQuellPfad;

                cDb = oQ["DBNAME"].ToString().TrimEnd();
                cFr = oQ["DOKPFAD"].ToString().TrimEnd();

                string cType;
                // VRL "1" gives type "3"; any other value gives type "2" and, on the first checked
                // row only, adds one more new document. isFirstRun is cleared after the first
                // checked row whatever its type.
                if (oQ["VRL"].ToString() == "1")
                {
                    cType = "3";
                }
                else
                {
                    cType = "2";
                    if (isFirstRun)
                    {
                        oWord.Documents.Add();
                    }
                }

                isFirstRun = false;

                // ART "7" inserts the file named by GetVkpDatei for DOKPFAD directly; with lNoLF
                // set, one backspace follows, and a failure only shows a warning before the next
                // row.
                if (oQ["ART"].ToString().TrimEnd() == "7")
                {
                    //Vertrag aus Vertrag-Export einfügen:
                    cQ = GlobalMethods.GetVkpDatei(cFr);

                    try
                    {
                        oWord.Selection.InsertFile(cQ, "", false, false, false);
                        if (Globals.lNoLF) oWord.Selection.TypeBackspace();
                    }
                    catch
                    {
                        MessageBox.Show(rm.GetString("msg_no_word"), rm.GetString("msg_error"), MessageBoxButtons.OK,
                            MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1,
                            MessageBoxOptions.ServiceNotification);
                    }
                }
                else
                {
                    // The table name is compared upper-cased, so any casing of TMGENERATOR takes
                    // the generator branch, which exports from the current row itself.
                    if (Globals.lCopy && cDatabase.ToUpper() == "TMGENERATOR")
                    {
                        cQ = ExportFromTmGenerator(oQ);
                        cTextSource = "GENERATOR";
                    }
                    else
                    {
                        cTextSource = "MAIN";
                        // The previous row's lookup reader is closed before it is replaced.
                        if (oQuery != null)
                        {
                            oQuery.Close();
                        }

                        oQuery = SearchTxtNr(nr, cQDir, cDb);
                        // A null lookup aborts the whole run and quits Word; a lookup with no rows
                        // leads to a second search by title, and if that is also empty the run
                        // aborts the same way.
                        if (oQuery == null || !oQuery.HasRows)
                        {
                            //einen zweiten Versuch über den Titel:
                            if (oQuery == null)
                                    {
                                        MessageBox.Show("Search Error 3333", "Fatal Error");

                                        GlobalMethods.CloseDataServer(oCon, oQ, myCmd);

                                        oWord.Quit();
                                        Application.UseWaitCursor = false;
                                        return;
                                    }

                            oQuery.Close();
                            oQuery = SearchTbName(cTitel, cQDir, cDb);
                            if (!oQuery.HasRows)
                            {
                                MessageBox.Show(rm.GetString("msg_file_not_found") + " " + cTitel, "Fatal Error 3332",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1,
                                    MessageBoxOptions.ServiceNotification);
                                oQuery.Close();
                                GlobalMethods.CloseDataServer(oCon, oQ, myCmd);

                                oWord.Quit();
                                Application.UseWaitCursor = false;
                                return;
                            }

                        }

                        // Read moves the lookup reader onto its first match before the export
                        // reads from it.
                        oQuery.Read();
                        cQ = ExportFromMainDb2(oQuery, nr, cQDir, cDb);
                        // An empty export or one starting with "ERROR" skips only this row, after
                        // a warning.
                        if (string.IsNullOrEmpty(cQ) || cQ.Left(5) == "ERROR")
                        {
                            MessageBox.Show(rm.GetString("msg_no_export"), "Error-Main: " + cTitel, MessageBoxButtons.OK,
                                MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1,
                                MessageBoxOptions.ServiceNotification);
                            continue;
                        }
                    }

                    // Generator text is inserted with the table row reader, main-database text
                    // with the lookup reader that produced it.
                    if (cTextSource == "MAIN")
                    {
                        TextEinfuegen(oQuery, cQ, oWord, cFr, oMain, cType, true, cDb);
                    }
                    else
                    {
                        TextEinfuegen(oQ, cQ, oWord, cFr, oMain, cType, true, cDb);
                    }
                }
            }

            if (oQuery != null)
            {
                oQuery.Close();
            }

            GlobalMethods.CloseDataServer(oCon, oQ, myCmd);

            // When oMain.lDotmVrl is set, the template attached to the active document is cleared
            // before saving.
            if (oMain.lDotmVrl)
            {
                oWord.ActiveDocument.AttachedTemplate="";
            }

            // The document is closed after saving so that tmEditor1 can open the same file.
            oWord.ActiveDocument.SaveAs(Globals.cUserPath + @"\tmp_genPreview.docx");
            oWord.ActiveDocument.Close();
            Application.UseWaitCursor = false;


            VorschauListe fPreview = new VorschauListe(this);
            tmEditor1.Open(Globals.cUserPath + @"\tmp_genPreview.docx");

            // Without lInsert the editor is hosted in the modal dialog, and Word is made visible
            // only after the dialog closes.
            if (!lInsert)
            {
                fPreview.Controls.Add(tmEditor1);
                tmEditor1.Show();
                fPreview.ShowDialog();
                oWord.visible = true;
            }
            else
            {
                // With lInsert the previewed content goes to the clipboard, the editor is reset to
                // a new document, focus returns to the form and tmscript.exe is launched.
                tmEditor1.CopyToClipboard();
                tmEditor1.NewDoc();
                Focus();
                Office.TmScript.Start(Globals.WorkDir + @"\tmscript.exe");

            }

            oWord = null;

        }
    }
}
