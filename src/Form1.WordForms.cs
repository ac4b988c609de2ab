/*
 * Event handlers of the main form for the text-block tree, the generator list and building a Word
 * document from a template. Linking a folder clears the tree, rebuilds it from the chosen
 * directory with createFileSystem, and redraws it with FillTV. RefreshTV rebuilds a node's
 * children with TV_BuildChild, using the number stored in the node's Tag. mnu_wordformact copies a
 * chosen template into the user folder and lets the user edit it in DocEditor. It then opens the
 * copy in Word, fills it through LookContentControls against the Advantage database, updates all
 * fields and brings Word to the front.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text;
using System.Threading;
using System.Resources;
using AxEDWordLib;
using Advantage.Data.Provider;
using System.Data;
using System.IO.Compression;
using Ionic.Zip;
using System.Linq;   // L_ALL

namespace tManager
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public partial class Form1 : System.Windows.Forms.Form
	{
		private void Psh_LinkDir(object sender, System.EventArgs e)
		{
			// The user must confirm first, because the existing tree is cleared before any folder
			// is chosen.
			if(MessageBox.Show(rm.GetString("ques_linkDir"), rm.GetString("msg_attention"),
				MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
				return;

			FolderBrowserDialog oFolder = new FolderBrowserDialog();
			oFolder.ShowNewFolderButton = false;
			oFolder.Description = rm.GetString("cap_selVz");
			if(oFolder.ShowDialog(this) != DialogResult.OK)
				return;

			//Textbausteinverzeichnis löschen
			TV.Nodes.Clear();

			string cTbDir = oFolder.SelectedPath;
			// The counter is reset before createFileSystem walks the selected folder.
			nAktTbNr = 0;
			createFileSystem(new DirectoryInfo(cTbDir));
			//Anzeige aktualisieren
			FillTV(TV);
			oglMsg.Close();
		}


		private void click_PrintTbListe(object sender, System.EventArgs e)
		{
		
			// The generator is updated only when Globals.lCopy is false; the name list is
			// generated in either case.
			if(!Globals.lCopy)
				Update_tmGenerator();
				
			GenerateNameList();
		}

		private void tsRefresh_Click(object sender, System.EventArgs e)
		{			
			RefreshTV();
		}

		private void RefreshTV()
		{
			// Nothing happens if the tree is inactive or nothing is selected. The root, tagged
			// "-1", is not refreshed either. Other nodes carry in their Tag the number that
			// TV_BuildChild expects.
			if(!lTvAktiv || TV.SelectedNode == null || TV.SelectedNode.Tag.ToString() == "-1")
				return;

			TreeNode tNode = TV.SelectedNode;
			int i = tNode.Index;

			// A selected leaf whose parent is not the root is refreshed by rebuilding the parent
			// and reselecting the child at its old index; if the rebuilt list is shorter, the
			// parent stays selected.
			if (tNode.Nodes.Count == 0 && tNode.Parent.Tag.ToString() != "-1")
			{
				TV.SelectedNode = tNode.Parent;
				tNode.Parent.Nodes.Clear();
				TV_BuildChild(Convert.ToInt32(TV.SelectedNode.Tag.ToString()));
				if (i < TV.SelectedNode.Nodes.Count) TV.SelectedNode = TV.SelectedNode.Nodes[i];
                return;
			} 
				TV.SelectedNode = tNode;
			
			// Erstmal alle alten Children löschen
			tNode.Nodes.Clear();

			// The children are rebuilt from the selected node's own number, after the old ones
			// were cleared.
			TV_BuildChild(Convert.ToInt32(TV.SelectedNode.Tag.ToString()));
		}

		public void tmEditor1_BeforeDocumentSaved(object sender, System.EventArgs e)
		{
		
			//L_Wird gebraucht
			string cFullPath = tmEditor1.GetDocumentFullName();
			string cAktExt   = Path.GetExtension(cFullPath).ToUpper();
			// The name is built from the upper-cased extension. For example, "doc.docx" gives
			// "_tmpTb.DOCX" in the user path, and that name is shown if the info window fails.
			string cCopyFile = Globals.cUserPath + "\\_tmpTb" + cAktExt;
			try
			{
				MsgInfo oT = new MsgInfo("");
				oT.Show();
				oT.SetText(cFullPath);
				
				// The path stays visible for two seconds, blocking the UI thread, before the
				// window closes.
				System.Threading.Thread.Sleep(2000);
				oT.Close();
			}
			catch { 	MessageBox.Show("Copy Error: " + cCopyFile); }

			return;
		}

		private void click_WordForm(object sender, System.EventArgs e)
		{
			// For version types below 3 the handler returns without showing a dialog.
			if(Globals.nVersArt < 3)
				return;

			OpenFileDialog oFile = new OpenFileDialog();
			oFile.CheckFileExists = true;
			oFile.DefaultExt = "*.DOC*";
			oFile.Filter = rm.GetString("cap_worddocs");
			oFile.RestoreDirectory = true;
	
			if(oFile.ShowDialog(this) == DialogResult.Cancel)
				return;

			// The chosen file path is kept as the text of WordForm.
			WordForm.Text = oFile.FileName;
		
			return;
		}


		// Pfadangabe für Auszugebende .DOC-Datei
		private void mnu_wordformact(object sender, System.EventArgs e)
		{
			//not supported for singleuser-progs
			if(Globals.nVersArt < 3)
				return;

			// TMUSER.INI remembers the last template folder under GENERATOR/WORDTMPPATH. Values of
			// two characters or fewer are ignored as the start directory.
			Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");
			string cPath = oIni.IniReadValue("GENERATOR","WORDTMPPATH");
			
			OpenFileDialog oFile = new OpenFileDialog();
			oFile.CheckFileExists = true;
			oFile.DefaultExt = "*.DOCX";
			if(cPath.Length > 2)
				oFile.InitialDirectory = cPath;

			oFile.Filter = rm.GetString("cap_worddocs");
			oFile.RestoreDirectory = true;
	
			if(oFile.ShowDialog(this) == DialogResult.Cancel)
			{
				oIni = null;
				return;
			}
			string cFile = oFile.FileName;

			//merken (Vz)
			cPath = Path.GetDirectoryName(cFile);
			oIni.IniWriteValue("GENERATOR","WORDTMPPATH", cPath);
			oIni = null;
		
			// copy Template in user-Dir
			try { File.Copy(cFile, Globals.cUserPath + "\\tmdocCreator.docx", true); }
			catch {
				// The copy overwrites the fixed file tmdocCreator.docx. If it fails, the error is
				// shown and nothing further is opened.
				MessageBox.Show(rm.GetString("msg_no_kopie"), "Error E 4055");
				Application.UseWaitCursor = false;
				return;
			}

			// ShowDialog is modal, so Word processing below waits until the user closes DocEditor
			// on the copy loaded into tmEditor1.
			DocEditor oDocE = new DocEditor(this, false);

			richEdit.Hide();
			tmEditor1.Open(Globals.cUserPath + "\\tmdocCreator.docx");
			tmEditor1.Show();

			// DocEditor anzeigen, Benutzereingaben erwarten
			oDocE.ShowDialog();

			Application.UseWaitCursor = true;
			MsgInfo oM1 = new MsgInfo(rm.GetString("msg_docCreator1"));
			oM1.Show();
			// mit diesem Template fortfahren
			cFile = Globals.cUserPath + "\\tmdocCreator.docx";
			// The copied template is opened in a Word instance created here. A running Word is
			// then looked up separately.
			dynamic oWord = GlobalMethods.CreateWordApplication();
			dynamic oWordDoc = oWord.Documents.Open(cFile);
			

			AdsConnection oAdsCo = new AdsConnection();

			dynamic oActiveObject;
			try
			{
				// If no Word is running, a new instance is created. The document opened above is
				// closed and that instance is quit.
				oActiveObject = Office.RunningObjects.GetActiveObject("Word.Application");
			}
			catch (COMException)
			{
				MsgInfo oM = new MsgInfo(rm.GetString("msg_no_word3"));
				oM.Show();
				oActiveObject = Activator.CreateInstance(Office.RunningObjects.GetTypeFromProgID("Word.Application"));
				oM.Close();
				try { oWordDoc.Close(); }	catch {	}
				oWord.Quit();
				oWord = null;
				Application.UseWaitCursor = false;
			}
			oAdsCo.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " +
				Globals.AdsServerType + "; Shared=TRUE";

			oAdsCo.Open();
			AdsCommand oAdsComm = oAdsCo.CreateCommand();

			// LookContentControls receives the active Word document, the opened copy and the open
			// database command. Only a true result leads to the field update and to showing Word.
			// Otherwise only the info window is closed and the Word reference is dropped.
			if (LookContentControls(oActiveObject.ActiveDocument, oWordDoc, oAdsCo, oAdsComm))
			{
				GlobalMethods.CloseDataServer(oAdsCo,null,oAdsComm);

                // StoryRanges yields only the first range of each story type. Following
                // NextStoryRange reaches the fields in every further header and footer section as
                // well.
                foreach (dynamic story in oActiveObject.ActiveDocument.StoryRanges)
                {  // MWord10B15 nur z.B in Fußzeile-> Fußzeile absuchen
                    story.Fields.Update();
                    var story2 = story;
                    while (story2 != null)
                    {
                        story2 = story2.NextStoryRange;
                        if (story2 != null)
                            story2.Fields.Update();
                    }
                }

				try { oWordDoc.Close(); } catch { }
				oM1.Close();
				oWord.Quit();
				oWord = null;
				
				Application.UseWaitCursor = false;
				this.ShowTb(glcTxtNr, true);
				//HIDE GENERATOR WINDOW SO IT CANNOT BE DRAGGED INTO WORD WINDOW
				this.WindowState = FormWindowState.Minimized;
				GlobalMethods.ShowWord();
				return;
			}
			oM1.Close();
			oWord = null;
		}

		// Textbaustein anzeigen
		private void geheZuTextbausteinToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			if (LV.SelectedItems.Count == 0 || LV.SelectedItems[0]==null)
				return;
			
			// Column 2 holds the database name and column 3 the entry number. The jump happens
			// only when that database matches the current one, ignoring case.
			string cdbf = LV.SelectedItems[0].SubItems[2].Text; //Database
			string cTbNr = LV.SelectedItems[0].SubItems[3].Text; //Number of input

			if (Globals.ctmDatabase.ToUpper() == cdbf.ToUpper())
			{
				Tb_Suche_Show(cTbNr);
				tabControl1.SelectedTab = tabPage2;
				TV.Focus();
			}
		}

		// tmlist.txt einlesen, Inhalt in Liste ausgeben
		private void click_LoadGenList(object sender, System.EventArgs e)
		{
			OpenDokument(false);
		}

		private void  cm_Checkbox(object sender, System.EventArgs e)
		{
			CheckBoxOnOff();
		}

	}
}
