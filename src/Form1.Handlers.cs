/*
 * Event handlers for the main form. They splice the tbListe combination list into the tmGenerator
 * table of the user database and save an edited preview text back into a generator row. They also
 * store the print-comment option in TMUSER.INI and drive the tree view, the tab pages and the cut
 * and paste menu items. Database handlers open an Advantage connection on Globals.cUserPath and
 * hand connection, reader and command to GlobalMethods.CloseDataServer. Several handlers only
 * forward to other form methods such as InsertTL_LV, ReorgDatabase, TV_CutEntry or InsertInDoc.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;

using System.Resources;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.Serialization;

using Advantage.Data.Provider;

using AxEDWordLib;
using Ionic.Zip;

namespace tManager
{
    public partial class Form1 : Form
	{
		/// <summary>
		/// Reads the selected generator row and counts tbListe. When Globals.lCopy is set, it walks
		/// every tbListe row and looks up the matching text in Globals.ctmDatabase under
		/// Globals.cQuellPfad. It gets an RTF file for that text and inserts the file's bytes as a
		/// new TXT row into tmGenerator. Rows without a match are skipped.
		/// </summary>
		private void xtoolStripButton1_Click(object sender, EventArgs e)
		{
			if (LV.SelectedItems.Count == 0)
			{
				return;
			}
			int count = LV.Items.Count;
			// The selected index is always below Items.Count, so the increment undoes the
			// decrement. Selection 4 gives 3, then 4 again, so listViewItem is the selected item.
			int nIndex = LV.SelectedIndices[0] - 1;
			if (nIndex < count)
			{
				nIndex++;
			}
			ListViewItem listViewItem = LV.Items[nIndex];
			AdsDataReader adsDataReader = SearchTxtNr(LV.SelectedItems[0].Tag.ToString(), Globals.cUserPath, "tmGenerator");
			if (!adsDataReader.HasRows)
			{
				MessageBox.Show("No Record Found!", "Error 4510");
				adsDataReader.Close();
				return;
			}
			adsDataReader.Read();
			int nSort = Convert.ToInt32(adsDataReader["Sort"].ToString());
			adsDataReader.Close();
			AdsConnection adsConnection = new AdsConnection();
			adsConnection.ConnectionString = "data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			adsConnection.Open();
			AdsCommand adsCommand = adsConnection.CreateCommand();
			adsCommand.CommandText = "select COUNT ( * ) from tbListe";
			adsDataReader = adsCommand.ExecuteReader();
			if (!adsDataReader.HasRows)
			{
				GlobalMethods.CloseDataServer(adsConnection, adsDataReader, adsCommand);
				MessageBox.Show("No Record Found!", "Error 4511");
				return;
			}
			adsDataReader.Read();
			// The COUNT(*) result is read from the column the provider names EXPR.
			int nCount = Convert.ToInt32(adsDataReader["EXPR"].ToString());
			adsDataReader.Close();
			if (Globals.lCopy)
			{
				byte[] blob;
				// One parameter is created and added before the loop. Each iteration only sets its
				// type and value, and the name Blob binds it to :Blob in the insert.
				AdsParameter adsParameter = adsCommand.CreateParameter();
				adsCommand.CommandText = "select NR, BEZ, TXT from tbListe";
				adsDataReader = adsCommand.ExecuteReader();
				adsParameter.ParameterName = "Blob";
				adsCommand.Parameters.Add(adsParameter);
				while (adsDataReader.Read())
				{
					string cNr = adsDataReader["NR"].ToString();
					MessageBox.Show(adsDataReader["BEZ"].ToString());
					AdsDataReader adsDataReader2 = SearchTxtNr(cNr, Globals.cQuellPfad, Globals.ctmDatabase);
					if (!adsDataReader2.HasRows)
					{
						continue;
					}
					adsDataReader2.Read();
					string cFile = adsDataReader2["WORDVRL"].ToString().TrimEnd();
					bool lLinked;
					// An empty WORDVRL means the text is exported from the TXT blob. Otherwise the
					// value is resolved to an existing file through GetVkpDatei.
					if (string.IsNullOrEmpty(cFile))
					{
						lLinked = false;
					}
					else
					{
						lLinked = true;
					}
					if (!lLinked)
					{
						// Picks whichever of the two temp file names differs from
						// Globals.cLastExport as the target of the blob export.
						if (Globals.cLastExport == Globals.cTempPfad + "\\tm_export.rtf")
						{
							cFile = Globals.cTempPfad + "\\tm_export2.rtf";
						}
						else
						{
							cFile = Globals.cTempPfad + "\\tm_export.rtf";
						}
						ExportBlob(adsDataReader2, cFile, "TXT");
					}
					else
					{
						cFile = GlobalMethods.GetVkpDatei(cFile);
					}
					// Both branches end with a file path, and its whole content becomes the blob
					// for the insert.
					blob = GetBlobFromFile(cFile);
					adsCommand.CommandText = "Insert Into tmGenerator (TXT) Values (:Blob)";
					adsParameter.DbType = DbType.Binary;
					adsParameter.Value = blob;
					try
					{
						adsCommand.ExecuteNonQuery();
					}
					catch
					{
						MessageBox.Show("Import Error");
					}
				}
			}
		}

		private void xxx_toolStripButton1_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Inserts all of tbListe into tmGenerator directly after the selected row. It moves the
		/// later generator rows up, renumbers the tbListe rows into the gap, copies them over, then
		/// reloads the list and selects a row.
		/// </summary>
		private void xxtoolStripButton1_Click(object sender, EventArgs e)
		{
			if (LV.SelectedItems.Count == 0)
			{
				return;
			}
			ListViewItem listViewItem;
			int count = LV.Items.Count;
			int nIndex = LV.SelectedIndices[0] - 1;
			if (nIndex < count)
			{
				nIndex++;
			}
			listViewItem = LV.Items[nIndex];
			int nCount = 0;
			int nSort;
			int nOffset = 0;
			// The selected row's Sort becomes nSort, the position the combination list is inserted
			// after.
			AdsDataReader adsDataReader = SearchTxtNr(LV.SelectedItems[0].Tag.ToString(), Globals.cUserPath, "tmGenerator");
			if (!adsDataReader.HasRows)
			{
				MessageBox.Show("No Record Found!", "Error 4510");
				adsDataReader.Close();
				return;
			}
			adsDataReader.Read();
			// Sort is parsed from its text form, so a non-numeric value throws here.
			nSort = Convert.ToInt32(adsDataReader["Sort"].ToString());
			adsDataReader.Close();
			AdsConnection adsConnection = new AdsConnection();
			adsConnection.ConnectionString = "data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			adsConnection.Open();
			AdsCommand adsCommand = adsConnection.CreateCommand();
			adsCommand.CommandText = "select COUNT ( * ) from tbListe";
			adsDataReader = adsCommand.ExecuteReader();
			if (!adsDataReader.HasRows)
			{
				GlobalMethods.CloseDataServer(adsConnection, adsDataReader, adsCommand);
				MessageBox.Show("No Record Found!", "Error 4511");
				return;
			}
			adsDataReader.Read();
			nCount = Convert.ToInt32(adsDataReader["EXPR"].ToString());
			// With Sort 5 and 3 rows in tbListe, nOffset = 5 + 3 - 1 = 7.
			nOffset = nSort + nCount - 1;
			adsDataReader.Close();
			// Every generator row after the anchor moves up by nOffset to open room for the inserted
			// rows.
			adsCommand.CommandText = "Update tmGenerator set SORT = SORT + " + nOffset + " where SORT > " + nSort;
			// Each of the three statements only shows a message on failure, and the next statement
			// still runs.
			try
			{
				adsDataReader = adsCommand.ExecuteReader();
			}
			catch
			{
				MessageBox.Show("Error while updating generator list");
			}
			// With anchor Sort 5, nSort becomes 6, so tbListe rows with SORT 1, 2, 3 become 7, 8,
			// 9. This falls inside the gap left by the shift of 7.
			nSort++;
			adsDataReader.Close();
			adsCommand.CommandText = "Update tbListe set SORT = SORT + " + nSort;
			try
			{
				adsDataReader = adsCommand.ExecuteReader();
			}
			catch
			{
				MessageBox.Show("Error while updating combination list");
			}
			adsDataReader.Close();
			// SELECT * needs tbListe to have the same columns, in the same order, as tmGenerator.
			adsCommand.CommandText = "Insert Into tmGenerator SELECT * FROM tbListe";
			try
			{
				adsDataReader = adsCommand.ExecuteReader();
			}
			catch
			{
				MessageBox.Show("Error while appending combination list");
			}
			GlobalMethods.CloseDataServer(adsConnection, adsDataReader, adsCommand);
			// The list is rebuilt from tmGenerator before a row is selected by index.
			FillTab1("tmGenerator");
			_ = listViewItem.Index;
			// nOffset is used as a list index here. It only matches the new rows if the list order
			// follows SORT.
			LV.Items[nOffset].Selected = true;
		}

		private void click_AbortWForm(object sender, EventArgs e)
		{
			// Clears the caption of the Word form.
			WordForm.Text = "";
		}

		/// <summary>
		/// Expands the selected node and its whole subtree. BeginUpdate and EndUpdate make the tree
		/// repaint once. A node must be selected.
		/// </summary>
		private void Psh_ExpandAll(object sender, EventArgs e)
		{
			TreeNode selectedNode = TV.SelectedNode;
			TV.BeginUpdate();
			selectedNode.ExpandAll();
			TV.SelectedNode = selectedNode;
			selectedNode.EnsureVisible();
			TV.EndUpdate();
		}

		private void Psh_CollapseAll(object sender, EventArgs e)
		{
			TreeNode selectedNode = TV.SelectedNode;
			TV.BeginUpdate();
			selectedNode.Collapse();
			TV.SelectedNode = selectedNode;
			selectedNode.EnsureVisible();
			TV.EndUpdate();
		}

		private void tmEditor1_NotifyCtrlReady(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The if/else writes back the value the checkbox already has. Only the stored and mirrored
		/// values below change anything.
		/// </summary>
		private void Click_ChkPrintComment(object sender, EventArgs e)
		{
			if (chkPrintComment.Checked)
			{
				chkPrintComment.Checked = true;
			}
			else
			{
				chkPrintComment.Checked = false;
			}
			// Stored as "1" or "0" under OPTIONEN/PRINTCOMMENT in the user's TMUSER.INI and copied
			// into lPrintComment.
			string val = ((!chkPrintComment.Checked) ? "0" : "1");
			Ini.IniFile iniFile = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");
			iniFile.IniWriteValue("OPTIONEN", "PRINTCOMMENT", val);
			lPrintComment = chkPrintComment.Checked;
		}

		private void click_InsertGenerator(object sender, EventArgs e)
		{
			InsertTL_LV();
		}

		private void Click_Reorganisation(object sender, EventArgs e)
		{
			ReorgDatabase();
		}

		private void ev_printActTb(object sender, EventArgs e)
		{
			tmEditor1.PrintDialog();
		}

		/// <summary>
		/// Writes the file cDatei into the TXT blob of the tmGenerator row whose TBNR equals the
		/// selected item's Tag, and stamps DATUM with the current time as text. The record is
		/// locked while the blob is imported and the date is set, then written with WriteRecord.
		/// </summary>
		private void SavePrvGenerator(string cDatei)
		{
			if (LV.SelectedItems.Count == 0)
			{
				MessageBox.Show("Save Error, no selected Text Block!");
				return;
			}
			string cTbNr = LV.SelectedItems[0].Tag.ToString();
			AdsConnection adsConnection = new AdsConnection();
			adsConnection.ConnectionString = "data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			adsConnection.Open();
			AdsCommand adsCommand = adsConnection.CreateCommand();
			adsCommand.CommandText = "select TXT, DATUM from [tmGenerator] Where TBNR = :tbnr";
			AdsParameter tbnrParameter = adsCommand.CreateParameter();
			tbnrParameter.ParameterName = "tbnr";
			tbnrParameter.Value = cTbNr;
			adsCommand.Parameters.Add(tbnrParameter);
			AdsExtendedReader adsExtendedReader = adsCommand.ExecuteExtendedReader();
			if (!adsExtendedReader.HasRows)
			{
				MessageBox.Show("No record found");
				return;
			}
			adsExtendedReader.Read();
			try
			{
				adsExtendedReader.LockRecord();
				ImportBlob(adsExtendedReader, cDatei, "TXT");
				// Index 1 is DATUM, the second column in the select list.
				adsExtendedReader.SetValue(1, DateTime.Now.ToString());
				adsExtendedReader.UnlockRecord();
				adsExtendedReader.WriteRecord();
			}
			catch
			{
				MessageBox.Show("Write Error!");
			}
			GlobalMethods.CloseDataServer(adsConnection, adsExtendedReader, adsCommand);
		}

		private void ev_Enter_richEdit(object sender, EventArgs e)
		{
		}

		private void Click_Psh_Edit_PrvGen(object sender, EventArgs e)
		{
			PrvEditModusOn();
		}

		/// <summary>
		/// Switches to the preview tab and shows DocEditor modally. When the dialog is accepted,
		/// the editor's document file is stored into the selected generator row. Afterwards it
		/// always switches to tabPage3.
		/// </summary>
		private void PrvEditModusOn()
		{
			if (LV.Items.Count == 0)
			{
				return;
			}
			if (tabGenerator.SelectedTab != tabPage5)
			{
				tabGenerator.SelectedTab = tabPage5;
			}
			// The path is taken before the dialog opens, and SavePrvGenerator later reads the
			// saved document from it.
			string documentFullName = tmEditor1.GetDocumentFullName();
			DocEditor docEditor = new DocEditor(this, lEditor: true);
			richEdit.Hide();
			tmEditor1.Show();
			docEditor.ShowDialog();
			tmEditor1.Toolbars = false;
			if (docEditor.Accepted)
			{
				SavePrvGenerator(documentFullName);
			}
			tabGenerator.SelectedTab = tabPage3;
		}

		private void Click_Cnt_Menu_Vorschau(object sender, EventArgs e)
		{
			tabGenerator.SelectTab(tabPage5);
		}

		/// <summary>
		/// Leaving the template tab saves the generator data.
		/// </summary>
		private void Vorlage_Tab_Leave(object sender, EventArgs e)
		{
			Save_GenData();
		}

		/// <summary>
		/// Cut and paste toggle the two menu items, so after a cut only paste is enabled, and after
		/// a paste only cut is enabled.
		/// </summary>
		private void Click_TV_CutEntry(object sender, EventArgs e)
		{
			TV_CutEntry();
			ausschneidenToolStripMenuItem.Enabled = false;
			einfügenToolStripMenuItem.Enabled = true;
		}

		private void Click_TV_PasteEntry(object sender, EventArgs e)
		{
			TV_PasteEntry();
			ausschneidenToolStripMenuItem.Enabled = true;
			einfügenToolStripMenuItem.Enabled = false;
		}

		/// <summary>
		/// Flushes the Advantage connection pool, then generates from tbListe into KbLV. KeyPreview
		/// is switched on only while StarteGenerierung runs.
		/// </summary>
		private void docInsertKombi(string cTxtNr)
		{
			AdsConnection.FlushConnectionPool();
			KeyPreview = true;
			StarteGenerierung("tbListe", KbLV, this);
			KeyPreview = false;
		}

		private void Click_InsertInDoc(object sender, EventArgs e)
		{
			InsertInDoc();
		}
	}
}
