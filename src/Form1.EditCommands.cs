/*
 * Handles three actions on the main form's tree view: editing the selected entry, duplicating a
 * text entry, and generating a document. Editing branches on the selected node's ImageIndex. Index
 * 5 exports the TXT blob to a file, hands it to an external designer object created from a ProgID,
 * then saves the returned name and reads the file back. Other indices open the list, category or
 * text dialogs. Duplication copies the source row under a new number, moves later siblings down
 * one position and inserts a matching tree node.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Text;
using System.Drawing;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using Advantage.Data.Provider;
using System.Drawing.Drawing2D;
using System.Data.Common;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.CSharp;
using System.Runtime.CompilerServices;

namespace tManager
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Exits at once unless lTvAktiv is set. Every branch reads TV.SelectedNode, so a node must
		/// be selected.
		/// </summary>
		private void Click_Edit_Edit(System.Object sender, System.EventArgs e)
		{
			if (! lTvAktiv) {return;}
			
			// Turning TopMost off lets the dialogs and the external designer appear above this
			// form, and the toolbar image is switched to match.
			if (TopMost) {
				TopMost = false;
				InfrontStripButton.Image = InfrontStripButton.Image = texManager.Properties.Resources.CabinetProject_32x;
			}
			
			// The check stays off through the designer and dialog calls and is set back to true
			// before every later return.
			CheckForIllegalCrossThreadCalls = false;
			
			if (TV.SelectedNode.ImageIndex == 5) {
				//-------- edit form --------------
				string txtNr = TV.SelectedNode.Tag.ToString();
				
				AdsConnection aConn = new AdsConnection();
				aConn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
				aConn.Open();
				AdsCommand aCmd = aConn.CreateCommand();
				// The node's Tag holds the record number and goes into the query unquoted, so it
				// must be numeric.
				aCmd.CommandText = "Select NR,TXT FROM [" + Globals.ctmDatabase + "] WHERE NR = " + txtNr;
				AdsExtendedReader aReader = aCmd.ExecuteExtendedReader();
				if (! aReader.HasRows) {
					GlobalMethods.CloseDataServer(aConn,aReader,aCmd);
					CheckForIllegalCrossThreadCalls = true;
					return;
				}
				aReader.Read();
				
				// tm_Form.wdf in the user path carries the form between the database and the
				// designer. It is read back into TXT after editing. If the export fails, nothing
				// is changed.
				if (! ExportBlob(aReader, Globals.cUserPath + "\\tm_Form.wdf", "TXT")) {
					GlobalMethods.CloseDataServer(aConn,aReader,aCmd);
					CheckForIllegalCrossThreadCalls = true;
					return;
				}
				aReader.Close();
				aConn.Close();
				
				// A null type means the ProgID is not registered, so the user is told and no edit
				// takes place.
				Type ta = Office.RunningObjects.GetTypeFromProgID("tmFormular.Server");
				if (ta == null) {
					MessageBox.Show(rm.GetString("msg_form_not_working"), rm.GetString("msg_information"));
					CheckForIllegalCrossThreadCalls = true;
					return;
				}
				
				dynamic dynFormDesigner = Activator.CreateInstance(ta);
				dynFormDesigner.EditForm(TV.SelectedNode.Text.TrimEnd());
				Application.DoEvents();
				dynFormDesigner.FormShow();
				// When LOK is false, the designer is shut down and the record is left unchanged.
				if (!dynFormDesigner.LOK) {
					dynFormDesigner.Ende();
					dynFormDesigner = null;
					
					aCmd.Unprepare();
					CheckForIllegalCrossThreadCalls = true;
					return;
				}
				
				// CFORMBEZ has to be read before Ende, because the designer is released right
				// after.
				string txtName = dynFormDesigner.CFORMBEZ;
				dynFormDesigner.Ende();
				dynFormDesigner = null;
				CheckForIllegalCrossThreadCalls = true;
				
				//----------------- update txt ------------
				aConn = new AdsConnection();
				aConn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
				aConn.Open();
				aCmd = aConn.CreateCommand();
				// Single quotes are doubled for the SQL literal, and a null name becomes empty.
				// For example, O'Neil is stored as 'O''Neil'.
				aCmd.CommandText = "Update [" + Globals.ctmDatabase + "] Set BEZ = '" + (txtName ?? "").Replace("'", "''") + "' WHERE NR = " + txtNr;
				aCmd.ExecuteReader().Close();
				
				aCmd.CommandText = "Select NR,TXT FROM [" + Globals.ctmDatabase + "] WHERE NR = " + txtNr;
				// The row is read again so that ImportBlob gets a reader on it and can load the
				// edited file into TXT.
				AdsExtendedReader aReader2 = aCmd.ExecuteExtendedReader();
				if (! aReader2.HasRows) {
					GlobalMethods.CloseDataServer(aConn,aReader2,aCmd);
					CheckForIllegalCrossThreadCalls = true;
					return;
				}
				try {
					aReader2.Read();
					ImportBlob(aReader2, Globals.cUserPath + "\\tm_Form.wdf", "TXT");
					// The node takes the new name only if the import did not throw.
					TV.SelectedNode.Text = txtName;
				} catch {
					MessageBox.Show("Blob Import Error", "Error 3044");
				}
				GlobalMethods.CloseDataServer(aConn,aReader2,aCmd);
				CheckForIllegalCrossThreadCalls = true;
				return;
			}
			
			tabControl1.SelectedIndex = 0;
			// ImageIndex 4 or 7 edits a list entry. cTblName is set to tbListe only for
			// EditKombiText and then set back.
			if (TV.SelectedNode.ImageIndex == 4 | TV.SelectedNode.ImageIndex == 7) {
				Globals.cTblName = "tbListe";
				EditKombiText(false);
				Globals.cTblName = "tmGenerator";
			} else if (TV.SelectedNode.ImageIndex < 2 && TV.SelectedNode.Tag.ToString() != "-1") {
				NewCat frmCat = new NewCat(TV.SelectedNode, this, 0);
				frmCat.ShowDialog();
			} else if (Convert.ToInt32(TV.SelectedNode.Tag) > 0) {
				//--- edit Textbaustein
				if (lFastPreview) {
					// With fast preview on, the preview file is built by ShowTb if it is missing,
					// and tmEditor1 then replaces richEdit as the visible viewer.
					if (!File.Exists(tempVorschau)) {
						ShowTb(glcTxtNr, false);
					}
					tmEditor1.Open(tempVorschau);
					richEdit.Hide();
					tmEditor1.Show();
				}
				EditTb frmTb = new EditTb(TV.SelectedNode, false, this);
				// The EditTb constructor can already leave DialogResult at Cancel, and in that
				// case the dialog is never shown.
				if (frmTb.DialogResult == DialogResult.Cancel) {
					CheckForIllegalCrossThreadCalls = true;
					return;
				}
				frmTb.ShowDialog();
				Refresh();
				// The preview is rebuilt after the dialog closes so that it shows the edits.
				ShowTb(glcTxtNr, true);
				TV.Focus();
			}
			
			CheckForIllegalCrossThreadCalls = true;
			AdsConnection.FlushConnectionPool();
		}

		/// <summary>
		/// Only rows with a non-empty TXTFLD can be duplicated. The copy gets a new NR from
		/// NeueTbNr and position NF+1 under the same PARNR.
		/// </summary>
		private void Click_Edit_DoubleEintrag(System.Object sender, System.EventArgs e)
		{
			TreeNode Knoten = TV.SelectedNode;
			if (Knoten == null) {
				MessageBox.Show(rm.GetString("msg_select_entry"), rm.GetString("msg_information"));
				return;
			}
			
			AdsDataReader Reader = SearchTxtNr(Knoten.Tag.ToString(), Globals.cQuellPfad, Globals.ctmDatabase);
			if (! Reader.HasRows) {
				Reader.Close();
				return;
			}
			Reader.Read();
			
			if (string.IsNullOrEmpty(Reader["TXTFLD"].ToString().Trim())) {
				MessageBox.Show(rm.GetString("msg_only_tbs"), rm.GetString("msg_information"));
				Reader.Close();
				return;
			}
			
			string cVkpDatei;
			// NF orders the entries within a parent. For example, if the original has NF 3,
			// siblings with NF 4 and 5 become 5 and 6, and the copy takes 4.
			int nnf = Convert.ToInt32(Reader["NF"].ToString());
			int nForm;
			string cForm = Reader["FORM"].ToString().TrimEnd();
			if (! string.IsNullOrEmpty(cForm) && cForm != "0") {
				int.TryParse(cForm, out nForm);
			} else {
				nForm = 0;
			}
			string vVkpPath = Reader["WORDVRL"].ToString().TrimEnd();
			string cBez = Reader["BEZ"].ToString().TrimEnd();
			int nNr;
			int.TryParse(Reader["NR"].ToString(), out nNr);
			int nParNummer;
			int.TryParse(Reader["PARNR"].ToString(), out nParNummer);
			
			int nNeueNf = nnf + 1;
			Reader.Close();
			
			int nTxtNr = NeueTbNr();
			
			if (! string.IsNullOrEmpty(vVkpPath)) {
				cVkpDatei = GlobalMethods.GetVkpDatei(vVkpPath);
				// The first character of WORDVRL is a marker and the rest is the template path.
				// The template copy is named VKP-, then BEZ shortened by Truncate(30), then the
				// new number and the extension. For example: VKP-Offer1234.dot.
				string cSingn = vVkpPath.Substring(0, 1);
				string ext = Path.GetExtension(vVkpPath.Substring(1));
				string cDatei = cBez.Truncate(30) + nTxtNr.ToString() + ext;
				string cNVorlage = Globals.cVkpPfad + "\\VKP-" + cDatei;
				try {
					File.Copy(cVkpDatei, cNVorlage, true);
					// With the marker + or $, only the file name is stored after the marker.
					// Otherwise the full path in cVkpPfad is stored.
					if (cSingn == "+" | cSingn == "$") {
						vVkpPath = cSingn + "VKP-" + cDatei;
					} else {
						vVkpPath = cSingn + cNVorlage;
					}
				} catch {
					MessageBox.Show("Copy Error!", "Attention", MessageBoxButtons.OK);
					// If the copy fails, the duplicate is saved with no template.
					vVkpPath = "";
				}
			}

			
			AdsConnection aConn = new AdsConnection();
			aConn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			aConn.Open();
			
			AdsCommand aCmd = aConn.CreateCommand();
			//-------- ein Zähler höher machen
			aCmd.CommandText = "Update [" + Globals.ctmDatabase + "] Set NF = NF+1 WHERE PARNR = " + nParNummer.ToString() + " AND NF > " + nnf.ToString();
			// Moves every sibling after the original down one place, which frees slot nnf+1 for
			// the copy.
			Reader = aCmd.ExecuteReader();
			Reader.Close();
			
			//------------ kopieren gemäß neuem Textbaustein
			aCmd.CommandText = "INSERT INTO [" + Globals.ctmDatabase + "] (NR,NF,NFEXP,PARNR,TXTFLD,BEZ,KUERZEL,TXT,WORDMAKRO,WORDVRL,ART,DATUM,FORM,SEARCH,SW,BENUTZER,ABHAENG,VRL,MOJAHR,GARTIKEL,COMMENT,HIDDEN,PH,DL) SELECT " + nTxtNr.ToString() + "," + nNeueNf.ToString() + ",NFEXP,PARNR,TXTFLD,BEZ,KUERZEL,TXT,WORDMAKRO, '" + vVkpPath.Replace("'", "''") + "' ,ART,DATUM,FORM,SEARCH,SW,BENUTZER,ABHAENG,VRL,MOJAHR,GARTIKEL,COMMENT,HIDDEN,PH,DL FROM [" + Globals.ctmDatabase + "]  where NR = " + nNr.ToString();
			// The INSERT…SELECT copies all listed columns from the original row but replaces NR,
			// NF and WORDVRL.
			try {
				Reader = aCmd.ExecuteReader();
				
				TreeNode objNewNode = new TreeNode();
				objNewNode.Text = cBez;
				objNewNode.ImageIndex = Knoten.ImageIndex;
				objNewNode.Tag = nTxtNr;
				
				// A node with ImageIndex 1 gets the copy as its first child. Any other node gets
				// the copy right after it under its parent, so that parent must exist.
				if (Knoten.ImageIndex != 1) {
					TV.SelectedNode.Parent.Nodes.Insert(Knoten.Index + 1, objNewNode);
				} else {
					TV.SelectedNode.Nodes.Insert(0, objNewNode);
				}
				
				TV.SelectedNode = objNewNode;
			} catch {
				MessageBox.Show(rm.GetString("msg_kopie_error"), rm.GetString("msg_error"));
			}
			
			GlobalMethods.CloseDataServer(aConn,Reader,aCmd);
		}

		private void Click_Generate(System.Object sender, System.EventArgs e)
		{
			GenerateDocument();
		}
		/// <summary>
		/// If vrlMacro is TMALLPRG in any letter case, a preview is run; otherwise the normal
		/// generation runs. KeyPreview is on only while generation runs.
		/// </summary>
		private void GenerateDocument()
		{
			AdsConnection.FlushConnectionPool();
			KeyPreview = true;
			if (vrlMacro.Text.ToUpper() == "TMALLPRG") {
				GeneratePreView("tmGenerator", LV, this,true);
			} else {
				StarteGenerierung("tmGenerator", LV, this);
			}
			lFormDocCreator = false;
			KeyPreview = false;
			// Removes tm_* temporary files. Errors are ignored, so files that are still in use
			// remain.
			foreach (string iDatei in Directory.GetFiles(Globals.cTempPfad + "\\","tm_*.*")) {
				try {
					File.Delete(iDatei);
				} catch {
				}
			}
		}
	}
}
