/*
 * Builds a Word document from the checked rows of a generator table, reading the rows in SORT
 * order in two passes over one query. The first pass only checks each checked row's dependencies
 * through CheckDependence and stops before Word is touched if any are missing. When a Word
 * template is configured, a copy is edited in tmEditor1 through a DocEditor dialog, then opened in
 * a second Word instance so its checked checkbox controls can add rows via SyncGeneratorList. The
 * second pass inserts each row into the target Word application, runs row macros, copies
 * attachments and collects comments. The finish then differs: tbListe only shows Word, while other
 * tables get form data, document variables, a final macro, saving and a comment document.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Advantage.Data.Provider;
using Microsoft.Win32;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO;
using System.Drawing.Printing;
using System.Linq;
using Ini;
using Ionic.Zip;

namespace tManager {
   public partial class Form1: Form {
      #region GenerateDocuments
      /// <summary>
      /// cDatabase is the table that is queried; LV is used only for its item count and to colour
      /// rows, and oMain only for activation and its lDotmVrl flag.
      /// </summary>
      private void StarteGenerierung(string cDatabase, ListView LV, Form1 oMain) {
         int nItems = LV.Items.Count;
         string cNr, cPfad, cDbName, cVrl, cComment;
         Boolean lCloseDot = false;
         // An empty list returns before any connection is opened, so there is nothing to close.
         if (nItems == 0) {
            return;
         }
         string cReport = System.Environment.GetEnvironmentVariable("Temp") + "\\tm_Text.rtf";
         string cBez, cFile = "", cDokPfad, cAbhaeng, cRet, cSyncError = "", cMacro, cMissing = "";
         dynamic oWord = null, oDoc = null;
         // TrimEnd with an empty array trims trailing whitespace, the same as a plain TrimEnd().
         string cWordFile = WordForm.Text.TrimEnd(Array.Empty<Char>());
         string cExtension = Path.GetExtension(cWordFile);
         // The working copy keeps the template's extension, so a copy of a .dotx stays a .dotx.
         string cDocCreator = Globals.cUserPath + "\\tmdocCreator" + cExtension;
         AdsDataReader oReader;
         
         AdsConnection oConn = new AdsConnection();
         oConn.ConnectionString = "data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
         oConn.Open();
         AdsCommand oCmd = oConn.CreateCommand();
         // Both passes use this one command, so the SORT order decides the order in which text
         // blocks land in the document.
         oCmd.CommandText = "select * from [" + cDatabase + "] Order by SORT";
         oReader = oCmd.ExecuteReader();
         // A table with fewer columns than GeneratorFields is rejected as not being a generator
         // table, and the connection, reader and command are released together.
         if (oReader.FieldCount < GeneratorFields) {
            _ = MessageBox.Show(rm.GetString("msg_no_valid_db2"), rm.GetString("msg_error"),
                              MessageBoxButtons.OK, MessageBoxIcon.Warning,
                              MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
            GlobalMethods.CloseDataServer(oConn, oReader, oCmd);
            return;
         }
         AdsDataReader oDataR;
         Boolean lFirst = true;
         Boolean lVrl = false;
         while (oReader.Read()) {
            if (oReader["CHK"].ToString() != "1") {
               continue;
            }
            // VRL is read from the first checked row only; lVrl later decides whether a blank
            // document is added to Word.
            if (lFirst) {
               if (oReader["VRL"].ToString() == "1") {
                  lVrl = true;
               }
               lFirst = false;
            }
            cNr = oReader["NR"].ToString().TrimEnd(Array.Empty<Char>());
            cPfad = Globals.cQuellPfad;
            cDbName = oReader["DBNAME"].ToString().TrimEnd(Array.Empty<Char>());
            // In copy mode on tmGenerator the dependency comes from the generator row itself;
            // otherwise the row's text is looked up in its source database.
            if (Globals.lCopy && cDatabase.ToUpper() == "TMGENERATOR") {
               cAbhaeng = oReader["ABHAENG"].ToString().TrimEnd(Array.Empty<Char>());
            } else {
               oDataR = SearchTxtNr(cNr, cPfad, cDbName);
               // A row that cannot be found is skipped here without a message; the second pass
               // retries it by name and aborts if that fails too.
               if (oDataR == null || !oDataR.HasRows) {
                  if (oDataR != null) {
                     oDataR.Close();
                  }
                  continue;
               }
               oDataR.Read();
               cAbhaeng = oDataR["ABHAENG"].ToString().TrimEnd(Array.Empty<Char>());
               oDataR.Close();
            }
            // CheckDependence returns an empty string when the row's dependencies are met; any
            // other text is collected, one entry per line.
            cRet = CheckDependence(cAbhaeng, cDatabase);
            if (cRet != "") {
               cMissing = cMissing + cRet + "\r\n";
            }
         }
         // One missing dependency cancels the whole run before Word is started.
         if (cMissing != "") {
            _ = MessageBox.Show(rm.GetString("msg_missing_tb") + cMissing, rm.GetString("msg_error"),
                              MessageBoxButtons.OK, MessageBoxIcon.Warning,
                              MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
            oMain.Activate();
            GlobalMethods.CloseDataServer(oConn, oReader, oCmd);
            return;
         }
         // The info window stays open for the rest of the run and is closed on the exit paths
         // below.
         MsgInfo oInfo = new MsgInfo(rm.GetString("msg_generating"));
         oInfo.Show();
         dynamic oApp;
         byte nMakroArt;
         string cMakro, cSource, cDiffNr, cCommentData, cAnlagen;
         Boolean lDelError;
         
         // The template workflow runs only when no form creator is active, the template file
         // exists, nVersArt is above 2, and the table is not tbListe.
         if (!lFormDocCreator && cWordFile.Length > 0 && File.Exists(cWordFile) && Globals.nVersArt > 2 && cDatabase != "tbListe") {
            DocEditor oDocEditor = new DocEditor(this, false);
            richEdit.Hide();
            try {
               // The copy overwrites any earlier working copy; if copying fails, the run ends
               // before Word is started.
               File.Copy(cWordFile, cDocCreator, true);
            } catch {
               oInfo.Close();
               _ = MessageBox.Show(rm.GetString("msg_no_kopie"), "Error E 4056");    //Could not copy the template. Do you hav space on the hard drive?
               GlobalMethods.CloseDataServer(oConn, oReader, oCmd);
               return;
            } 
            Boolean lSync = false;
            // The user edits the copy in tmEditor1 while the modal DocEditor dialog is open; the
            // copy is opened in Word only if the dialog was accepted.
            tmEditor1.Open(cDocCreator);
            tmEditor1.Show();
            oDocEditor.ShowDialog();
            oInfo.Activate();
            if (oDocEditor.Accepted) {
               // lCloseDot records that oWord and oDoc exist, so later exits must quit that second
               // Word instance.
               lCloseDot = true;
               oWord = GlobalMethods.CreateWordApplication();
               oDoc = oWord.Documents.Open(cDocCreator);
               foreach (dynamic cc in oDoc.ContentControls) {
                  if (cc.Tag != null) {
                     string cType = cc.Type.ToString();
                     string cTag = cc.Tag.ToString().TrimEnd();
                     // Type 8 is Word's checkbox content control, which is why cc.Checked is read
                     // below.
                     if (cType == "8") {
                        lSync = true;
                        string cParam1;
                        // A leading "+" is dropped and only text after the first "|" is passed on,
                        // e.g. tag "+A|1234" becomes "A|1234" and then "1234"; unchecked boxes or
                        // tags without "|" are not synced.
                        if (cTag.Left(1) == "+") {
                           cParam1 = cTag.Substring(1);
                        } else {
                           cParam1 = cTag.TrimEnd(Array.Empty<Char>());
                        }
                        int n = cParam1.IndexOf("|");
                        if (cc.Checked && n != -1) {
                           cParam1 = cParam1.Substring(n+1);
                           cRet = SyncGeneratorList(cParam1);
                           // Any returned text longer than one character counts as an error and is
                           // collected for one message.
                           if (cRet.Length > 1) {
                              cSyncError += cRet;
                           }
                        }
                     }
                  }
               }
               if (lSync) {
                  // FillTab1 reloads the generator list, and the items from the old count onward
                  // are coloured blue; with 5 items before and 8 after, indices 5, 6 and 7 turn
                  // blue.
                  int nFrom = LV.Items.Count;
                  FillTab1("tmGenerator");
                  int nTo = LV.Items.Count;
                  for (int c = nFrom; c < nTo; c++) {
                     LV.Items[c].ForeColor = Color.Blue;
                  }
                  if (cSyncError.Length > 1) {
                     cSyncError = "Text blocks not found:\r\n" + cSyncError;
                     MessageBox.Show(cSyncError, "Synchronisation Error");
                  }
               }
            }
         }
         
         try {
            // GetWordObjekt supplies the Word application that receives the text; a null result
            // ends the run quietly.
            oApp = GlobalMethods.GetWordObjekt(true, this, tmEditor1);
            if (oApp == null) {
               GlobalMethods.CloseDataServer(oConn, oReader, oCmd);
               oInfo.Close();
               return;
            }
            // A blank document is added only when Word has none open and the first checked row
            // does not have VRL set.
            if (oApp.Documents.Count == 0 && !lVrl) {
               oApp.Documents.Add();
            }
            oApp.Visible = true;
         } catch {
            oApp = null;
            oInfo.Close();
            _ = MessageBox.Show(rm.GetString("msg_no_word"), rm.GetString("msg_error"),
                              MessageBoxButtons.OK, MessageBoxIcon.Warning,
                              MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
            GlobalMethods.CloseDataServer(oConn, oReader, oCmd);
            return;
         }
         // Screen updating stays off during insertion and is switched back on before oApp is
         // released on the cancel and error exits and at the end.
         oApp.ScreenUpdating = false;
         nPhInstanz = 0;
         // A data reader only moves forward, so the command is run again to restart at the first
         // row for the second pass.
         oReader.Close();
         oReader = oCmd.ExecuteReader();
         oDataR = null;
         cSource = "";
         cDiffNr = "";
         cCommentData = "";
         IniFile oIni = new IniFile(Globals.cUserPath + "\\TMUSER.INI");
         // ANLAGEN in TMUSER.INI names the attachment folder; an empty value turns off clearing
         // and copying attachments.
         cAnlagen = oIni.IniReadValue("PFADE", "ANLAGEN", "");
         lDelError = false;
         if (cAnlagen.Length > 0) {
            if (Directory.Exists(cAnlagen)) {
               // Every file in the folder is deleted so that it holds only this run's attachments;
               // files that cannot be deleted produce a single warning after the loop.
               foreach (string cDelFile in Directory.GetFiles(cAnlagen + "\\", "*.*")) {
                  try {
                     File.Delete(cDelFile);
                  } catch {
                     lDelError = true;
                  }
               }
               if (lDelError) {
                  MessageBox.Show("Attachment Delete Error!", rm.GetString("msg_attention"));
               }
            } else {
               MessageBox.Show("Directory " + cAnlagen + " not found!");
            }
         }
         
         while (oReader.Read()) {
            // DoEvents lets the form process input between rows, so a cancel that sets lEscape is
            // noticed here and the run stops.
            Application.DoEvents();
            oInfo.Activate();
            if (lEscape) {
               GlobalMethods.CloseDataServer(oConn, oReader, oCmd);
               oReader.Close();
               oInfo.Close();
               lEscape = false;
               oApp.ScreenUpdating = true;
               oApp = null;
               if (lCloseDot) {
                  oWord.Quit();
               }
               return;
            }
            if (oReader["CHK"].ToString() != "1") {
               continue;
            }
            cNr = oReader["NR"].ToString().TrimEnd(Array.Empty<Char>());
            cBez = oReader["BEZ"].ToString().TrimEnd(Array.Empty<Char>());
            cPfad = Globals.cQuellPfad;
            cDbName = oReader["DBNAME"].ToString().TrimEnd(Array.Empty<Char>());
            cDokPfad = oReader["DOKPFAD"].ToString().TrimEnd(Array.Empty<Char>());
            // VRL is passed to TextEinfuegen as "3" when set and "2" otherwise.
            if (oReader["VRL"].ToString() == "1") {
               cVrl = "3";
            } else {
               cVrl = "2";
            }
            // ART 7 rows insert the file named by DOKPFAD directly and skip export, macros and
            // comments; with lNoLF one character before the insertion point is removed after the
            // insert.
            if (oReader["ART"].ToString().TrimEnd(Array.Empty<Char>()) == "7") {
               cFile = GlobalMethods.GetVkpDatei(cDokPfad);
               try {
                  oApp.Selection.InsertFile(cFile, "", false, false, false);
                  if (Globals.lNoLF) {
                     oApp.Selection.TypeBackspace();
                  }
               } catch {
                  _ = MessageBox.Show(rm.GetString("msg_no_word"), rm.GetString("msg_error"),
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                    MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
               }
               continue;
            }
            // cSource records where the row's text came from, which decides below whether macro
            // and comment are read from the generator row or the main database row.
            if (Globals.lCopy && cDatabase.ToUpper() == "TMGENERATOR") {
               cFile = ExportFromTmGenerator(oReader);
               cSource = "GENERATOR";
            } else {
               cSource = "MAIN";
               // The previous row's search reader is closed before a new search replaces it.
               if (oDataR != null) {
                  oDataR.Close();
               }
               oDataR = SearchTxtNr(cNr, cPfad, cDbName);
               // A null search result is fatal; a result with no rows falls back to a search by
               // the BEZ name, and the run aborts only if that also finds nothing.
               if (oDataR == null || !oDataR.HasRows) {
                  if (oDataR == null) {
                     oInfo.Close();
                     MessageBox.Show("Search Error 3333", "Fatal Error");
                     GlobalMethods.CloseDataServer(oConn, oReader, oCmd);
                     oApp.ScreenUpdating = true;
                     oApp = null;
                     if (lCloseDot) {
                        oWord.Quit();
                     }
                     return;
                  }
                  oDataR.Close();
                  oDataR = SearchTbName(cBez, cPfad, cDbName);
                  if (!oDataR.HasRows) {
                     oInfo.Close();
                     _ = MessageBox.Show(rm.GetString("msg_file_not_found") + " " + cBez, "Fatal Error 3332",
                                       MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                       MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
                     oDataR.Close();
                     GlobalMethods.CloseDataServer(oConn, oReader, oCmd);
                     oApp.ScreenUpdating = true;
                     oApp = null;
                     if (lCloseDot) {
                        oWord.Quit();
                     }
                     return;
                  }
               }
               oDataR.Read();
               // When the name search finds a text with a different number, "BEZ / NR" is
               // recorded, e.g. "Intro / 0042", and all such entries are reported once at the end.
               if (oDataR["NR"].ToString().TrimEnd(Array.Empty<Char>()) != cNr) {
                  cDiffNr = cDiffNr + cBez + " / " + cNr + "\r\n";
               }
               cFile = ExportFromMainDb2(oDataR, cNr, cPfad, cDbName);
               // An export is treated as failed when it returns nothing or text starting with
               // "ERROR"; that row is skipped and generation continues.
               if (string.IsNullOrEmpty(cFile) || cFile.Left(5) == "ERROR") {
                  _ = MessageBox.Show(rm.GetString("msg_no_export"), "Error-Main: " + cBez,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                    MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
                  continue;
               }
            }
            // Both branches follow the same steps and differ only in which reader supplies
            // WORDMAKRO and COMMENT.
            if (cSource == "MAIN") {
               cMakro = oDataR["WORDMAKRO"].ToString().TrimEnd(Array.Empty<Char>());
               // MakroArt takes the macro name by reference and classifies it; types 1 and 3 run
               // the macro with the exported file, and type 3 replaces the text insertion, so the
               // comment for that row is skipped too.
               nMakroArt = GlobalMethods.MakroArt(ref cMakro);
               if (nMakroArt == 1 || nMakroArt == 3) {
                  StartMacro(cMakro, cFile, ref oApp);
                  if (nMakroArt == 3) {
                     continue;
                  }
               }
               TextEinfuegen(oDataR, cFile, oApp, cDokPfad, oMain, cVrl, true, cDbName);
               try {
                  cComment = oDataR["COMMENT"].ToString().TrimEnd(Array.Empty<Char>());
               } catch {
                  // If COMMENT cannot be read, a note naming the row takes its place and is
                  // collected like a normal comment.
                  cComment = "Error in Comment: " + oReader["BEZ"].ToString().TrimEnd(Array.Empty<Char>());
               }
               // A comment that ends in "|" triggers CopyAttachments, and only when an attachment
               // folder is configured.
               if (cComment.Right(1) == "|" && cAnlagen != "") {
                  CopyAttachments(cAnlagen, cComment);
               }
               // Each comment is collected as "BEZ:" on one line followed by the comment and a
               // blank line, to be written into a separate document later.
               if (lPrintComment && !string.IsNullOrEmpty(cComment)) {
                  cCommentData = cCommentData + oReader["BEZ"].ToString().TrimEnd(Array.Empty<Char>()) + ":\r\n";
                  cCommentData = cCommentData + cComment + " \r\n\r\n";
               }
            } else {
               cMakro = oReader["WORDMAKRO"].ToString().TrimEnd(Array.Empty<Char>());
               nMakroArt = GlobalMethods.MakroArt(ref cMakro);
               if (nMakroArt == 1 || nMakroArt == 3) {
                  StartMacro(cMakro, cFile, ref oApp);
                  if (nMakroArt == 3) {
                     continue;
                  }
               }
               TextEinfuegen(oReader, cFile, oApp, cDokPfad, oMain, cVrl, true, cDbName);
               try {
                  cComment = oReader["COMMENT"].ToString().TrimEnd(Array.Empty<Char>());
               } catch {
                  cComment = "Error in Comment: " + oReader["BEZ"].ToString().TrimEnd(Array.Empty<Char>());
               }
               if (cComment.Right(1) == "|" && cAnlagen != "") {
                  CopyAttachments(cAnlagen, cComment);
               }
               if (lPrintComment && !string.IsNullOrEmpty(cComment)) {
                  cCommentData = cCommentData + oReader["BEZ"].ToString().TrimEnd(Array.Empty<Char>()) + ":\r\n";
                  cCommentData = cCommentData + cComment + " \r\n\r\n";
               }
            }
         }
         
         // tbListe runs finish here, without form data, document variables, the final macro or
         // saving.
         if (cDatabase == "tbListe") {
            // With lDotmVrl the run ends after insertion, without showing Word or writing the
            // comment document.
            if (oMain.lDotmVrl) {
               if (oDataR != null) {
                  oDataR.Close();
               }
               oInfo.Close();
               GlobalMethods.CloseDataServer(oConn, oReader, oCmd);
               oApp.ScreenUpdating = true;
               oApp = null;
               return;
            }
            oApp.Visible = true;
            oApp.ScreenUpdating = true;
            if (oDataR != null) {
               oDataR.Close();
            }
            GlobalMethods.CloseDataServer(oConn, oReader, oCmd);
            GlobalMethods.ShowWord();
            if (!string.IsNullOrEmpty(cDiffNr)) {
               _ = MessageBox.Show(rm.GetString("msg_differnet_no") + "\r\n" + cDiffNr, rm.GetString("msg_error"),
                                 MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                 MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
            }
            // The comments go through richEdit into an RTF file that is inserted into a new
            // document, based on COMTEMPLATE when one is set, after which the generated document
            // is made active again.
            if (cCommentData.Length > 0) {
               richEdit.Text = cCommentData;
               try {
                  richEdit.SaveFile(Globals.cTempPfad + "\\tm_comment.rtf");
                  IniFile oIniCom = new IniFile(Globals.cUserPath + "\\TMUSER.INI");
                  string cComTemplate = oIniCom.IniReadValue("PFADE", "COMTEMPLATE", "");
                  dynamic oActDoc = oApp.ActiveDocument;
                  if (cComTemplate.Length > 0) {
                     oApp.Documents.Add(cComTemplate);
                  } else {
                     oApp.Documents.Add();
                  }
                  oApp.Selection.InsertFile(Globals.cTempPfad + "\\tm_comment.rtf");
                  oActDoc.Activate();
                  oActDoc = null;
               } catch {
                  MessageBox.Show("No comment was written!", "Write Problem");
                  cCommentData = "";
               }
            }
            oInfo.Close();
            oApp.ScreenUpdating = true;
            oApp = null;
            return;
         }
         
         // The macro from vrlMacro is also passed to InsertFormData and runs once more after all
         // rows are inserted.
         cMacro = vrlMacro.Text.TrimEnd(Array.Empty<Char>());
         if (oDataR != null) {
            oDataR.Close();
         }
         // Form data is inserted only for tmGenerator and only when a form is selected in cbForm.
         if (cDatabase == "tmGenerator" && cbForm.SelectedValue != null && cbForm.SelectedValue.ToString().Length > 0) {
            InsertFormData(oApp, cbForm.SelectedValue.ToString(), cMacro);
         }
         GlobalMethods.CloseDataServer(oConn, oReader, oCmd);
         // This repeats the template workflow's start condition, and lCloseDot limits it to runs
         // where the DocEditor dialog was accepted.
         if (!lFormDocCreator && cWordFile.Length > 0 && File.Exists(cWordFile) && Globals.nVersArt > 2) {
            if (lCloseDot) {
               oInfo.Activate();
               Thread.Sleep(2000);
               // InsertDocVars takes the edited template copy as its second argument and the
               // generated document as its first; the copy is then closed and the second Word
               // instance quit.
               InsertDocVars(oApp.ActiveDocument, oDoc);
               try {
                  oDoc.Close();
               } catch {
                  MessageBox.Show("No Close!");
               }
               oWord.Quit();
               oWord = null;
            }
         }
         oApp.ScreenUpdating = true;
         // The final macro is skipped when the selected form text ends in " VB".
         if (!string.IsNullOrEmpty(cMacro) && cbForm.Text.ToString().TrimEnd(Array.Empty<Char>()).Right(3) != " VB") {
            StartMacro(cMacro, cFile, ref oApp);
         }
         oApp.Activate();
         // With lDotmVrl the generated document is detached from its template by clearing
         // AttachedTemplate.
         if (oMain.lDotmVrl) {
            oApp.ActiveDocument.AttachedTemplate = "";
         }
         if (!Globals.lSaveNoDok && cDatabase.TrimEnd(Array.Empty<Char>()).ToUpper() != "TBLISTE") {
            // Without a global document path the run ends here and the document stays open and
            // unsaved.
            if (string.IsNullOrEmpty(Globals.cDocPfad)) {
               oInfo.Close();
               _ = MessageBox.Show("No global document path for saving was specified", rm.GetString("msg_attention"),
                                 MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                 MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
               oApp = null;
               return;
            }
            string cDocName = vrlName.Text.TrimEnd(Array.Empty<Char>());
            // The extension of the name in vrlName is replaced by cDocEndung, e.g. "Offer.doc"
            // with "docx" saves as "Offer.docx" under cDocPfad; an empty name skips saving without
            // a message.
            if (!string.IsNullOrEmpty(cDocName) && Globals.cDocPfad.Length > 0) {
               string cBaseName = Path.GetFileNameWithoutExtension(cDocName);
               string cSaveFile = Globals.cDocPfad + "\\" + cBaseName + "." + Globals.cDocEndung;
               if (File.Exists(cSaveFile)) {
                  // Answering No leaves the document unsaved and skips the comment document,
                  // ShowWord and the number report.
                  DialogResult dlgResult = MessageBox.Show(rm.GetString("msg_doc_overwrite"), rm.GetString("msg_attention"), MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                   MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification | MessageBoxOptions.DefaultDesktopOnly);
                  if (dlgResult == DialogResult.No) {
                     oInfo.Close();
                     oApp = null;
                     return;
                  }
               }
               try {
                  oApp.ActiveDocument.SaveAs(cSaveFile);
               } catch {
                  oInfo.Close();
                  MessageBox.Show(rm.GetString("msg_worddoc") + " " + cSaveFile + " " + rm.GetString("msg_no_angelegt") + "\r\n" + rm.GetString("msg_proof_samename"),
                                  rm.GetString("msg_write_error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                  oApp = null;
                  return;
               }
            }
         }
         oApp.Visible = true;
         // The comment document is created after saving, so the document that was saved is the
         // generated one, which is made active again afterwards.
         if (cCommentData.Length > 0) {
            richEdit.Text = cCommentData;
            try {
               richEdit.SaveFile(Globals.cTempPfad + "\\tm_comment.rtf");
               IniFile oIniCom = new IniFile(Globals.cUserPath + "\\TMUSER.INI");
               string cComTemplate = oIniCom.IniReadValue("PFADE", "COMTEMPLATE", "");
               dynamic oActDoc = oApp.ActiveDocument;
               if (cComTemplate.Length > 0) {
                  oApp.Documents.Add(cComTemplate);
               } else {
                  oApp.Documents.Add();
               }
               oApp.Selection.InsertFile(Globals.cTempPfad + "\\tm_comment.rtf");
               oActDoc.Activate();
               oActDoc = null;
            } catch {
               MessageBox.Show("No comment was written!", "Write Problem");
               cCommentData = "";
            }
         }
         oInfo.Close();
         oApp = null;
         GlobalMethods.ShowWord();
         // Pooled Advantage connections are released once the run is over.
         AdsConnection.FlushConnectionPool();
         if (!string.IsNullOrEmpty(cDiffNr)) {
            _ = MessageBox.Show(rm.GetString("msg_differnet_no") + "\r\n" + cDiffNr, rm.GetString("msg_error"),
                              MessageBoxButtons.OK, MessageBoxIcon.Warning,
                              MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
         }
      }
      #endregion
   }
}
