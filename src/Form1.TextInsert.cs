/*
 * Inserts a text block, described by the current row of an Advantage data reader, into Word or
 * into the form's editor. The row's ART, VRL, FORM, PH, DL and WORDMAKRO columns choose the path.
 * ART 5 goes to a dropdown insert. Macro-form templates run a macro and return early. Other forms
 * are filled through a COM form server or a web form, and placeholders are replaced and saved.
 * cModus then sends the result to the clipboard and tmscript.exe, inserts it at the Word cursor,
 * or opens it as a new document, before an optional WORDMAKRO is run.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Advantage.Data.Provider;
using System.Resources;
using System.Runtime.InteropServices;


namespace tManager
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		
		///<summary>
		///Baustein einfügen
		///</summary>
		public static void TextEinfuegen(AdsDataReader oReadQuelle, string cDatei, dynamic oWord, string cOrgDatei, Form1 oMain, string cModus, bool lLoad, string cdbName)
		{
			// cModus = 1 => In DocEditor einfügen
			// cModus = 2 => Ab aktueller Cursor einfügen evtl. als INCLUDETEXT
			
			bool lVerlErzwingen = false;
			// Set when a form or placeholders edited the block, so ShowTb is called for glcTxtNr
			// after insertion in every mode.
			bool lBaustein = false;
			
			// Dropdownliste ?
			
			if(oReadQuelle["ART"].ToString().TrimEnd() == "5"){
				// ART is trimmed before comparing, so a padded "5 " still counts, and dropdown
				// entries skip every later step.
				oMain.InsertDropDown(oReadQuelle);
				return;
			}
			
			// Verlauf automatisieren
			
			if(oReadQuelle["VRL"].ToString() == "1"){
				// VRL "1" makes the block open as a new Word document built from cDatei, instead
				// of being inserted into the current selection.
				lVerlErzwingen = true;
			}
			
			string cForm = "";
			bool lDotmVrl = false;
			
			// Makroformular
			
			if(oReadQuelle["ART"].ToString() == "4"){
				
				// ART "4" marks a macro form directly; otherwise FormularSuchen can still set
				// lDotmVrl through its ref parameter.
				lDotmVrl = true;
				
			} else if(oReadQuelle["FORM"].ToString().Length > 0 && Convert.ToInt32(oReadQuelle["FORM"].ToString()) > 0){
				
				cForm = oReadQuelle["FORM"].ToString();
				
				// A result of 0 stops here before anything is inserted.
				if(oMain.FormularSuchen(cForm, cdbName, ref lDotmVrl) == 0){
					return;
				}
			}
			
			// Dotm Vorlage für Verlaufsverfolgung
			
			if(lDotmVrl){
				
				// Macro-form templates are handled only when Globals.nVersArt is at least 3; below
				// that the call ends without inserting.
				if(Globals.nVersArt < 3){
					return;
				}
				
				oMain.WindowState = System.Windows.Forms.FormWindowState.Minimized;
				oMain.lDotmVrl = true;
				
				string cMakro = oReadQuelle["WORDMAKRO"].ToString().TrimEnd();
				
				// In load or fast-preview mode the macro runs through RunVBAFormular and the file
				// goes straight into oWord, so the add-in path below is skipped.
				if(lLoad || oMain.lFastPreview){
					
					if(!String.IsNullOrEmpty(cMakro)){
						oMain.RunVBAFormular(cDatei, cForm, cMakro, oReadQuelle, oWord);
					}
					
					if(lVerlErzwingen){
						oWord.Documents.Add(cDatei, false);
					} else {
						if(oReadQuelle["DL"].ToString() == "1"){
							// The fourth InsertFile argument is Word's Link flag, so DL "1"
							// inserts the file as a link rather than a copy.
							oWord.Selection.InsertFile(cDatei,"",false, true,false);
						} else {
							oWord.Selection.InsertFile(cDatei,"",false, false,false);
						}
						
						if(Globals.lNoLF){
							// With Globals.lNoLF one character before the cursor is removed after
							// the file is inserted.
							oWord.Selection.TypeBackspace();
						}
						
					}
					
					return;
				}
				
				// Erw.Vorlage für Makroformulare
				
				string cDotmPath = Globals.cUserPath + "\\tm_DotmVrl.dotm";
				
				// Records whether the template was loaded as an add-in, so that it is unloaded and
				// its file deleted afterwards.
				bool lAddAddIns = false;
				dynamic oEditorApp = oMain.tmEditor1.GetApplication();
				
				if(!String.IsNullOrEmpty(cMakro)){
					
					if(System.IO.File.Exists(cDotmPath)){
						// The macro runs in the editor's own Word application, with
						// tm_DotmVrl.dotm from the user path installed as an add-in so Run can
						// reach its macros.
						oEditorApp.AddIns.Add(Globals.cUserPath + "\\tm_DotmVrl.dotm" ,true);
						lAddAddIns = true;
					}
					
					if(!String.IsNullOrEmpty(cMakro)){
						
						try{
							oEditorApp.Run(cMakro);
						} catch{
							System.Windows.Forms.MessageBox.Show("Macro Error!");
						}
						
					}
				}
				
				if(lAddAddIns){
					// Unloads the add-in before the template file is deleted at the end of this
					// branch.
					oEditorApp.AddIns.Item(Globals.cUserPath + "\\tm_DotmVrl.dotm").Installed = false;
				}
				
				if(lVerlErzwingen){
					oWord.Documents.Add(cDatei, false);
					// The new document is detached from its template by setting AttachedTemplate
					// to an empty string.
					oWord.ActiveDocument.set_AttachedTemplate("");
				} else {
					try{
						// Otherwise the whole editor document goes to the clipboard before the
						// form takes focus and tmscript.exe is started.
						oEditorApp.Selection.WholeStory();
						oEditorApp.Selection.Copy();
						oEditorApp = null;
					} catch{
						System.Windows.Forms.MessageBox.Show("No automation server found!", "Automation Error 1299");
					}
				}
				
				oMain.Focus();
				
				Office.TmScript.Start(Globals.WorkDir + "\\tmscript.exe");
				
				if(lAddAddIns){
					try{
						System.IO.File.Delete(Globals.cUserPath + "\\tm_DotmVrl.dotm");
					} catch{
						System.Windows.Forms.MessageBox.Show("Delete Error: " + Globals.cUserPath + "\\tm_DotmVrl.dotm", "Error");
					}
				}
				
				return;
			}
			
			// Verläufe und Makroformulare
			
			short nFormRet = 0;
			
			if(oReadQuelle["FORM"].ToString().Length > 0 && Convert.ToInt32(oReadQuelle["FORM"].ToString()) > 0){
				
				cForm = oReadQuelle["FORM"].ToString();
				
				lBaustein = true;
				
				// In load or fast-preview mode the block is opened in the editor first so the form
				// fills that document. lWordPrvActive makes mode 1 copy from the editor instead of
				// richEdit.
				if(lLoad || oMain.lFastPreview){
					oMain.tmEditor1.Open(cDatei);
					lWordPrvActive = true;
				}
				
				// Results used below: 1 runs the COM form server, 6 the web form, and 0 stops. Any
				// other value falls through to the placeholder step.
				nFormRet = oMain.FormularSuchen(cForm, cdbName, ref lDotmVrl);
				
				if(nFormRet == 1){
					
					// Cross-thread checks stay off while the COM server works on the editor, and
					// are restored on both exits of this block, including the early return.
					System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = false;
					dynamic oFormular = Activator.CreateInstance(Office.RunningObjects.GetTypeFromProgID("tmFormular.Server"));
					
					oFormular.InsertForm(oMain.tmEditor1);
					
					// LOK false means the form was not confirmed, so the server is ended and
					// nothing is inserted.
					if(!oFormular.LOK){
						
						oFormular.Ende();
						
						System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = true;
						
						return;
					} else {
						oFormular.Ende();
					}
					
					System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = true;
					
					if(oMain.GetVkpCheck(cDatei, oReadQuelle["VRL"].ToString())){
						
						// When GetVkpCheck is true the filled document is saved as a temp copy,
						// tm_formbt.<glcDocFormat>, instead of over the open file. cDatei is
						// redirected so the later steps insert that copy.
						cDatei = Globals.cTempPfad + "tm_formbt." + glcDocFormat;
						
						if(!oMain.tmEditor1.SaveAs(cDatei)){
							MessageBox.Show("Saving VKP... Error", rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
							return;
						}
					} else {
						
						if(!oMain.tmEditor1.Save()){
							MessageBox.Show("Saving... Error", rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
							return;
						}
					}
				}
				
				// Webformulare
				
				if(nFormRet == 6){
					System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = false;
					
					// The editor shows tmdocCreator.docx for the DocEditor dialog. The original
					// form's path is kept so it can be reopened afterwards.
					string cWebForm = Globals.cUserPath + "\\tmdocCreator.docx";
					
					string cOrgFormFile = oMain.tmEditor1.GetDocumentFullName();
					
					DocEditor oDocEditor = new DocEditor(oMain,false);
					
					oMain.tmEditor1.Open(cWebForm);
					
					oMain.richEdit.Hide();
					oMain.tmEditor1.Show();
					
					oDocEditor.ShowDialog();
					
					oMain.tmEditor1.Toolbars = false;
					
					MsgInfo oMSG = ShowMessage(rm.GetString("msg_form_insert"));
					
					// A second Word instance, with screen updating off, opens both files for
					// InsertDocVars. The original form is then saved and closed without a prompt,
					// Close(0), and the second Word quits.
					dynamic oWord2 = GlobalMethods.CreateWordApplication();
					
					try{
						bool lWordScreenUpd = oWord2.ScreenUpdating;
					
						oWord2.ScreenUpdating = false;
					
						dynamic oFormDoc = oWord2.Documents.Open(cWebForm);
					
						dynamic oOrgFormDoc = oWord2.Documents.Open(cOrgFormFile);
					
						oMain.InsertDocVars(oOrgFormDoc, oFormDoc);
					
						// Hier wieder zurück in Original Formulardokument
						// Zweites Word schliessen
					
						oFormDoc.Close();
					
						// Neue Daten in Formular speichern.
					
						oOrgFormDoc.Save();
					
						oOrgFormDoc.Close(0);
					
						// Orginalformular öffnen
					
						oMain.tmEditor1.Open(cOrgFormFile);
					
						oFormDoc = null;
						oOrgFormDoc = null;
					
						oMSG.Close();
					
						// Word nach durchgeführter Formularausfüllung wieder sichtbar machen.
					
						oWord2.ScreenUpdating = lWordScreenUpd;
						oWord2.Quit();
						oWord2 = null;
					} catch {
						// On any failure the message and the second Word are closed and
						// cross-thread checks restored before the exception goes to the caller.
						oMSG.Close();
						oWord2.Quit();
						System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = true;
						throw;
					}
					
					System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = true;
				}
				
				// Baustein soll nicht eingefügt werden, falsches Passwort
				
				if(nFormRet == 0){
					// The reader is closed here, so callers must not read from it after this
					// return.
					oReadQuelle.Close();
					return;
				}
				
			}
			
			// Platzhalter ersetzen
			
			if(oReadQuelle["PH"].ToString() == "1"){
				
				// Placeholders follow the same open-in-editor rule as forms. Any exception from
				// Placeholder or Save is reported and aborts the insert.
				lBaustein = true;
				
				try{
					
					if(lLoad || oMain.lFastPreview){
						oMain.tmEditor1.Open(cDatei);
						lWordPrvActive = true;
					}
					
					oMain.Placeholder(true,oReadQuelle, cDatei);
					
					if(!oMain.tmEditor1.Save()){
						MessageBox.Show("Saving... Error", rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
						return;
					}
							
				} catch {
					MessageBox.Show("Error while generating document", rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
					return;
				}
			}
			
			// A cModus other than 1, 2 or 3 skips insertion and goes straight to the macro step.
			switch(cModus){
					
				// 1 = im Texteditor einfügen.
					
				case "1":
					
					// In fast preview the content is copied from the editor if a Word preview is
					// active, otherwise from the rich-edit control, then tmscript.exe is started
					// from the current directory.
					if(oMain.lFastPreview){
						
						if(lWordPrvActive){
							oMain.tmEditor1.CopyToClipboard();
						} else {
							oMain.richEdit.SelectAll();
							oMain.richEdit.Copy();
						}
						
						string cPath = System.IO.Directory.GetCurrentDirectory();
						
						if(lBaustein){
							oMain.ShowTb(glcTxtNr, true);
						}
						
						oMain.Focus();
						
						Office.TmScript.Start(cPath + "\\tmscript.exe");
					} else {
						
						string cPath = System.IO.Directory.GetCurrentDirectory();
						
						try{
							
							if(oMain.lOleInsert){
								oWord = GlobalMethods.GetWordObjekt(true, oMain, oMain.tmEditor1);
								oWord.Selection.InsertFile(cDatei,"",false, false,false);
								GlobalMethods.ShowWord();
								// oWord is cleared here, so the macro step below fetches a Word
								// object again, and break skips ShowTb and tmscript.exe.
								oWord = null;
								break;
							}
							
							// A failure while copying shows the no-Word message and returns, which
							// also skips the macro step.
							oMain.tmEditor1.CopyToClipboard();
							
						} catch {
							MessageBox.Show(rm.GetString("msg_no_word"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
							return;
						}
						
						if(lBaustein){
							oMain.ShowTb(glcTxtNr, true);
						}
						
						try{
							oMain.Focus();
							
							Office.TmScript.Start(cPath + "\\tmscript.exe");
						} catch {
							MessageBox.Show("Process could not be executed!");
						}
					}
					
					break;
					
				// 2 = an Cursorposition einfügen phys.
					
				case "2":
					
					try{
						
						if(oReadQuelle["DL"].ToString() == "1"){
							// Builds a field code and doubles each backslash for Word's field
							// syntax, e.g. C:\t\a.docx becomes INCLUDETEXT "C:\\t\\a.docx".
							cDatei = "INCLUDETEXT \"" + cDatei + "\"";
							cDatei = cDatei.Replace("\\","\\\\");
							
							oWord.ActiveWindow.View.ShowFieldCodes = true;
							
							// Type -1 is an empty field taking the code text as given. EndKey(5)
							// then moves to the end of the line, and field codes are hidden again
							// so the included text shows.
							oWord.Selection.Fields.Add(oWord.Selection.Range,-1,cDatei,true);
							oWord.Selection.EndKey(5);
							
							oWord.ActiveWindow.View.ShowFieldCodes = false;
							
							GlobalMethods.ShowWord();
							
						} else {
							oWord.Selection.InsertFile(cDatei,"",false, false,false);
						}
						
						if(Globals.lNoLF){
							oWord.Selection.TypeBackspace();
						}
						
						if(lBaustein){
							oMain.ShowTb(glcTxtNr, true);
						}
						
					} catch {
						MessageBox.Show(rm.GetString("msg_no_word"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
						return;
					}
					
					break;
					
				// 3 = an Cursorposition einfügen logisch.
					
				case "3":
					
					// Verläufe einfügen an Cursor
					
					if(lVerlErzwingen){
						
						// Mode 3 acts only for forced VRL blocks: cDatei opens as a new document
						// and the cursor moves to its end, EndKey(6). Errors show the BEZ
						// description but do not return, so the macro still runs.
						try{
							oWord.Documents.Add(cDatei);
							
							lVerlErzwingen = true;
							
							oWord.Selection.EndKey(6);
							
						} catch {
							MessageBox.Show("Error while creating the document: \r\n" + "Description: " + oReadQuelle["BEZ"].ToString().Trim() + "\r\n", rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
						}
						
						if(lBaustein){
							oMain.ShowTb(glcTxtNr, true);
						}
					}
					
					break;
			}
			
			// Dokument einem Makro übergeben
			
			string cWordMakro = oReadQuelle["WORDMAKRO"].ToString().TrimEnd();
			
			// MakroArt can rewrite cWordMakro through ref and returns its kind. Only kind 2 is run
			// here, after insertion.
			int nMakroModus = GlobalMethods.MakroArt(ref cWordMakro);
			
			if(!String.IsNullOrEmpty(cWordMakro) && nMakroModus == 2){
				
				if(oWord == null){
					oWord = GlobalMethods.GetWordObjekt(true, oMain, oMain.tmEditor1);
				}
				
				try{
					// The macro receives cOrgDatei, the path passed in, not cDatei, which the form
					// step may have redirected to the temp copy.
					StartMacro(cWordMakro, cOrgDatei, ref oWord);
				} catch{
					MessageBox.Show(rm.GetString("msg_no_makro"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
				}
			}
		}
		
	}
}
