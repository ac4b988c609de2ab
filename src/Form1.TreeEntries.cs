/*
 * Tree-view logic for the form's entry catalogue: it inserts checked entries, prepares form
 * templates, deletes entries and categories along with their files and database rows, and spreads
 * check state through the tree. Records are looked up by a node's Tag through SearchTxtNr against
 * the Advantage database at Globals.cQuellPfad, and each path through a method closes the reader
 * it got back. The check handlers afterChk and afterChk2 detach themselves from TV.AfterCheck and
 * clear lChkAktiv while they set other nodes' Checked state, so their own changes do not re-enter
 * them. CallRecursive detaches afterChk2 in the same way around TreeNodeRecursive. A node's
 * ImageIndex decides whether it is inserted, cascaded or searched.
 */
using System;
using System.IO;
using System.Timers;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.Resources;
using Advantage.Data.Provider;
using System.Text;
using Ionic.Zip;
using System.Collections.Generic;

namespace tManager
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Walks the tree depth-first, parent before children. InsertTL_LV takes no arguments, so
        /// each checked node with ImageIndex 2, 3 or 6 is made TV.SelectedNode before that call.
        /// </summary>
        private void InsertTvNodes(TreeNode treeNode)
        {
            if (treeNode.Checked == true && (treeNode.ImageIndex == 2 | treeNode.ImageIndex == 3 | treeNode.ImageIndex == 6))
            {
                TV.SelectedNode = treeNode;
                InsertTL_LV();
            }
            // The children are visited even when this node is unchecked or has another ImageIndex,
            // so a checked entry under an unchecked category is still inserted.
            foreach (TreeNode tn1 in treeNode.Nodes)
                InsertTvNodes(tn1);
        }


		/// <summary>
		/// Finds the record for cTxtNr and prepares its template in the user folder. It returns 0
		/// when no row is found or any step fails (after a message), 6 for ART "6", and 1
		/// otherwise, including for unhandled ART values. lDotm is set false for ART "3", set true
		/// for ART "4", and left unchanged for all other values.
		/// </summary>
		private byte FormularSuchen(string cTxtNr, string cDatabase, ref bool lDotm)
		{
			AdsDataReader reader = SearchTxtNr(cTxtNr, Globals.cQuellPfad, cDatabase);
			if (!reader.HasRows)
			{
				reader.Close();
				return 0;
			}
			try
			{
				reader.Read();
				// The three ART checks are separate ifs rather than else-ifs, but one value can
				// match only one of them.
				if (reader["ART"].ToString() == "3")
				{
					lDotm = false;
					// For ART "3" the form field definition comes from the record's TXT blob, not
					// from a file path.
					if (ExportBlob(reader, Globals.cUserPath + "\\tm_form.wdf", "TXT") == false)
					{
						MessageBox.Show("Error exporting form fields", "Error");
						reader.Close();
						return 0;
					}
				}
				if (reader["ART"].ToString() == "6")
				{
					// Calling TrimEnd with an empty array strips trailing whitespace, which
					// removes the padding from the fixed-width field.
					string cQuellDatei = reader["WORDVRL"].ToString().TrimEnd(Array.Empty<char>());
                    cQuellDatei = GlobalMethods.GetVkpDatei(cQuellDatei);
					string cZieldatei = Globals.cUserPath + "\\tmdocCreator.docx";
					// If the resolved path is empty, nothing is copied, but the method still
					// returns 6.
					if(!string.IsNullOrEmpty(cQuellDatei))
					{
						try
						{
							File.Copy(cQuellDatei, cZieldatei, true);
						}
						catch 
						{
							MessageBox.Show(rm.GetString("msg_nocopy_forms"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
							reader.Close();
							return 0;
						}
					}
					// The ART 6 branch returns before the final reader.Close, so it closes the
					// reader itself.
					reader.Close();
					return 6;
				}
				// For ART "4", a non-empty WORDVRL names a file that is copied to tm_DotmVrl.dotm.
				// Otherwise the TXT blob is exported to that same target. Example: ART "4" with a
				// blank WORDVRL and a successful export returns 1 with lDotm true.
				if (reader["ART"].ToString() == "4")
				{
					string cQuellDatei = reader["WORDVRL"].ToString().TrimEnd(Array.Empty<char>());
					lDotm = true;
					if (!string.IsNullOrEmpty(cQuellDatei))
					{
                        cQuellDatei = GlobalMethods.GetVkpDatei(cQuellDatei);
                        try
                        {
                            File.Copy(cQuellDatei, Globals.cUserPath + "\\tm_DotmVrl.dotm", true);
                        }
                        catch
                        {
                            MessageBox.Show(rm.GetString("msg_no_kopie"), "Error 120012");
                            reader.Close();
                            return 0;
                        }
                    }
					else if (ExportBlob(reader, Globals.cUserPath + "\\tm_DotmVrl.dotm", "TXT") == false)
					{
						MessageBox.Show("Error exporting vba form fields", "Error");
						reader.Close();
						return 0;
					}
				}
			}
			catch
			{
				MessageBox.Show("Error exporting form fields", "Error");
				reader.Close();
				return 0;
			}
			reader.Close();
			return 1;
		}

		// Copy Attachment Files
		private void CopyAttachments(string cPath, string cFiles)
		{
			// cFiles holds file paths separated by line breaks. Every "|" is removed first, then
			// the text is split on each of '\r' and '\n'. So "a\r\nb" gives "a", "", "b", and the
			// empty piece is skipped.
			string item, cFileName;
			var Filearray = cFiles.Replace("|", "").Split("\r\n".ToCharArray());
			try
			{
				if (Filearray.Length > 0)
				{
					foreach (var one_file in Filearray)
					{
						item = one_file.ToString();
						if (item != "")
						{
							cFileName = Path.GetFileName(item);
							if (File.Exists(item))
							{
								// The copy keeps the source file name, placed in cPath, and
								// overwrites any existing file.
								File.Copy(item, cPath + "\\" + cFileName, true);
							}
							else
							{
								// A missing file only produces a message and the loop goes on. Any
								// exception ends the loop for all the files after it.
								MessageBox.Show("File not found: " + item, "Copy Error");
							}
						}
					}
				}
			}
			catch
			{
				MessageBox.Show("Copy Error (Attachment)");
			}
		}

		/// <summary>
		/// Deletes the selected entry: optionally its document file, then its row, then its version
		/// rows. It returns early if the node is not selected, if no record exists, or if the user
		/// cancels.
		/// </summary>
		private void TV_Del_Eintrag(TreeNode treeNode)
		{
			if (!treeNode.IsSelected)
			{
				MessageBox.Show(rm.GetString("msg_no_entry_select"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			string cSuche = TV.SelectedNode.Tag.ToString().TrimEnd(Array.Empty<char>());
			AdsDataReader sqlReader = SearchTxtNr(cSuche, Globals.cQuellPfad, Globals.ctmDatabase);
			if (!sqlReader.HasRows)
			{
				MessageBox.Show(rm.GetString("msg_no_ds_found"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				sqlReader.Close();
				return;
			}
			sqlReader.Read();
			string cFile = sqlReader["WORDVRL"].ToString().TrimEnd(Array.Empty<char>());

			// The choice dialog is shown only when the record names a file. Without a file, a
			// confirmation is asked only if Globals.lChkDel is set.
			if (cFile.Length > 0)
			{
                DelAuswahl dlgDel = new DelAuswahl();
                if (DialogResult.Cancel == dlgDel.ShowDialog())
				{
					sqlReader.Close();
					return;
				}
				if (dlgDel.lAll)
				{
                    string cFilefull = GlobalMethods.GetVkpDatei(cFile);
                    try
					{
                        // For a linked path while Globals.lLanguage is on, the first character of
                        // the stored name is dropped and the rest is deleted under every language
                        // folder. Otherwise the single resolved file is deleted.
                        if (GetVkpPfadCheck(cFile) == true && Globals.lLanguage == true)
                        {
                            cFilefull = cFile.Substring(1);
                            TV_Del_TbLangVs(cFilefull);
                        }
                        else
                        {
                            File.Delete(cFilefull);
                        }
                    }
                    catch
                    {
						// If a file deletion fails, Yes continues with the row deletion and No
						// aborts the whole delete.
						if (MessageBox.Show(rm.GetString("msg_no_file_delete"), rm.GetString("msg_error"), MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.No)
						{
							sqlReader.Close();
							return;
						}
					}
                }
			}
			else if (Globals.lChkDel && MessageBox.Show(rm.GetString("msg_del_1entry"), rm.GetString("msg_attention"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
			{
				sqlReader.Close();
				return;
			}

			sqlReader.Close();
			//****Datenbank löschen
			AdsConnection sqlConnection = new AdsConnection();
			sqlConnection.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			sqlConnection.Open();
			AdsCommand sqlCommand = sqlConnection.CreateCommand();
			// The DELETE runs through ExecuteReader. The reader it returns is closed at once, and
			// the node is removed only after the statement succeeded.
			sqlCommand.CommandText = "Delete from [" + Globals.ctmDatabase + "] Where NR = " + cSuche;
			try
			{
				sqlReader = sqlCommand.ExecuteReader();
				sqlReader.Close();
				treeNode.Remove();
			}
			catch
			{
				MessageBox.Show(rm.GetString("msg_no_del_Tb"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				sqlConnection.CloseCachedTables();
				GlobalMethods.CloseDataServer(sqlConnection, null, sqlCommand);
				// Returning here leaves the version table untouched when the main row could not be
				// deleted.
				return;
			}

			sqlConnection.CloseCachedTables();
			GlobalMethods.CloseDataServer(sqlConnection, sqlReader, sqlCommand);


			//****Versionen löschen
			if (gllVersion == false) return;
			AdsConnection cn = new AdsConnection();
			cn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			string cDatabaseVs = Globals.ctmDatabase + "_VS";
			cn.Open();
			AdsCommand sqlCommand2 = cn.CreateCommand();
			// Version rows are linked to the entry through TBNR, in the table named after the main
			// table with "_VS" appended.
			sqlCommand2.CommandText = "Delete from [" + cDatabaseVs + "] Where TBNR = " + cSuche;
			try
			{
				AdsDataReader sqlReader2 = sqlCommand2.ExecuteReader();
				GlobalMethods.CloseDataServer(cn, sqlReader2, sqlCommand2);
			}
			catch
			{
				MessageBox.Show("Delete Error");
				GlobalMethods.CloseDataServer(cn, null, sqlCommand2);
				return;
			}
		}

		/// <summary>
		/// Deletes a category row together with its direct child rows and, if the user chooses so
		/// in the reused deletion dialog, the child documents.
		/// </summary>
		private void TV_Del_Kat(TreeNode oTno)
		{

			DelAuswahl dlgDel = new DelAuswahl();
			dlgDel.Text = rm.GetString("cap_cat_del");
			dlgDel.rdTb.Text = rm.GetString("cap_cat_text");
			dlgDel.rdDocument.Text = rm.GetString("cap_cat_text2");
			if (DialogResult.Cancel == dlgDel.ShowDialog())
			{
				return;
			}
            bool lFile = dlgDel.lAll;

			AdsDataReader sqlReader = SearchTxtNr(oTno.Tag.ToString().TrimEnd(Array.Empty<char>()), Globals.cQuellPfad, Globals.ctmDatabase);
			if (!sqlReader.HasRows)
			{
				MessageBox.Show(rm.GetString("msg_no_ds_found"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				sqlReader.Close();
				return;
			}
			sqlReader.Read();
			// The category's own NR is read from its record. That number is the PARNR value of its
			// children.
			string cParent = sqlReader["NR"].ToString().TrimEnd(Array.Empty<char>());
			sqlReader.Close();

			AdsConnection sqlConnection2 = new AdsConnection();
			sqlConnection2.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			sqlConnection2.Open();
			AdsCommand sqlCommand2 = sqlConnection2.CreateCommand();
			// Deletion is refused while any child row exists whose TXTFLD is null or not 'X'.
			// Children marked 'X' do not block it.
			sqlCommand2.CommandText = "select * from [" + Globals.ctmDatabase + "] where PARNR = " + cParent + " AND (TXTFLD IS NULL OR TXTFLD <> 'X')";
			sqlReader = sqlCommand2.ExecuteReader();
			if (sqlReader.HasRows)
			{
				MessageBox.Show(rm.GetString("msg_subcat_del"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				GlobalMethods.CloseDataServer(sqlConnection2, sqlReader, sqlCommand2);
				return;
			}
			sqlReader.Close();

			if (lFile == true)
			{
				// This file pass selects every child row, including the 'X' rows. A failure to
				// delete one file shows a message and moves on to the next row.
				sqlCommand2.CommandText = "select * from [" + Globals.ctmDatabase + "] where PARNR = " + cParent;
				try
				{
					sqlReader = sqlCommand2.ExecuteReader();
					string cFile;
					while (sqlReader.Read())
					{
						cFile = sqlReader["WORDVRL"].ToString().TrimEnd(Array.Empty<char>());
						if (cFile.Length > 0)
						{
							cFile = GlobalMethods.GetVkpDatei(cFile);
							//****Textbausteindatei löschen
							try
							{
								File.Delete(cFile);
							}
							catch
							{
								MessageBox.Show(rm.GetString("msg_no_del_Tb"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
							}
						}
					}
				}
				catch
				{
					MessageBox.Show("Delete Error File");
					GlobalMethods.CloseDataServer(sqlConnection2, sqlReader, sqlCommand2);
					return;
				}
				sqlReader.Close();
			}

			//****Datenbank löschen
			sqlCommand2.CommandText = "Delete from [" + Globals.ctmDatabase + "] Where PARNR = " + cParent + " OR NR = " + cParent;
			try
			{
				sqlReader = sqlCommand2.ExecuteReader();
			}
			catch
			{
				MessageBox.Show("Delete Error");
				GlobalMethods.CloseDataServer(sqlConnection2, sqlReader, sqlCommand2);
				return;
			}
			// The node is removed only after the DELETE statement succeeded.
			oTno.Remove();

			GlobalMethods.CloseDataServer(sqlConnection2, sqlReader, sqlCommand2);

		}

        /// <summary>
        /// Deletes cFile from the folder of each row in the language table, in Language order,
        /// skipping folders where the file does not exist.
        /// </summary>
        private void TV_Del_TbLangVs(string cFile)
        {
            AdsConnection conAds = new AdsConnection();
            conAds.ConnectionString = "data source=" + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType;
            conAds.Open();

            AdsCommand cmd = conAds.CreateCommand();
            cmd.CommandText = "select * from [" + Globals.cLangFile + "] order by Language";
            AdsDataReader drLang = cmd.ExecuteReader();
            string cPath, cFilePath;
            while (drLang.Read())
            {
                cPath = drLang["PATH"].ToString().TrimEnd(Array.Empty<char>());
                // A PATH starting with "+" is relative. The "+" is replaced by the VERKNUEPFUNG
                // value from the PFADE section of TMUSER.INI in the user folder.
                if(cPath.Substring(0,1) == "+")
                {
                    Ini.IniFile MyIni = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");
                    cPath = MyIni.IniReadValue("PFADE", "VERKNUEPFUNG") + cPath.Substring(1).TrimEnd(Array.Empty<char>());
                }
                else
                {
                    cPath = drLang["PATH"].ToString().TrimEnd(Array.Empty<char>());
                }
                cFilePath = cPath + "\\" + cFile;
                if (File.Exists(cFilePath))
                {
                    try
                    {
                        File.Delete(cFilePath);
                    }
                    catch
                    {
                        // When a deletion fails, answering No stops the remaining languages and
                        // Yes moves on to the next folder.
                        if (MessageBox.Show(rm.GetString("msg_no_tbdel") + "\r\n" + cFilePath, rm.GetString("msg_error"), MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.No)
                        {
                            break;
                        }
                    }
                }
            }
            GlobalMethods.CloseDataServer(conAds, drLang, cmd);
        }

        /// <summary>
        /// Makes siblings behave like radio buttons. Every sibling is unchecked and collapsed, then
        /// the event's node is checked, expanded and selected. Because it is always rechecked,
        /// unchecking a node by hand leaves it checked. Root nodes are ignored.
        /// </summary>
        private void afterChk(object sender, TreeViewEventArgs e)
        {
            if (!lChkAktiv) return;
            TreeNode tn1 = e.Node;
            if (tn1.Parent == null) return;
            TreeNodeCollection tnc1 = e.Node.Parent.Nodes;
            // Detaching the handler and clearing lChkAktiv keeps the Checked assignments below
            // from firing this handler again for each sibling.
            TV.AfterCheck -= new TreeViewEventHandler(afterChk);
            lChkAktiv = false;
            foreach (TreeNode tn2 in tnc1)
            {
                tn2.Checked = false;
                tn2.Collapse();
            }
            tn1.Checked = true;
            tn1.Expand();
            lChkAktiv = true;
            tn1.TreeView.SelectedNode = tn1;
            TV.AfterCheck += new TreeViewEventHandler(afterChk);
        }

        /// <summary>
        /// Spreads a node's new check state to its children and to the entries listed in their
        /// ABHAENG fields. It also updates the node's ToolTipText counter and can show a preview of
        /// the node. Globals.lVorschau stays false while this runs.
        /// </summary>
        private void afterChk2(object sender, TreeViewEventArgs e)
        {
            if (!lChkAktiv) return;

            AdsDataReader sqlReader;

            TreeNode tnAkt = e.Node;
            Boolean lStatus = tnAkt.Checked;
            if (tnAkt.Parent == null) return;

            //ToolTip
            CtrlCheckBox(tnAkt, lStatus);

            TV.AfterCheck -= new TreeViewEventHandler(afterChk2);

            tnAkt.Expand();
            TreeNodeCollection tnc = e.Node.Nodes;
            Globals.lVorschau = false;
            lChkAktiv = false;

            string cSuche, cAbhaengig;
            foreach (TreeNode tn in tnc)
            {
                // Children with ImageIndex 0, 1, 4 or 7 keep their own check state. They are still
                // collapsed, and their ABHAENG list is still applied.
                if (tn.ImageIndex > 1 && tn.ImageIndex != 4 && tn.ImageIndex != 7) tn.Checked = lStatus;
                tn.Collapse();
                cSuche = tn.Tag.ToString();
                sqlReader = SearchTxtNr(cSuche, Globals.cQuellPfad, Globals.ctmDatabase);
                if (sqlReader.HasRows)
                {
                    sqlReader.Read();
                    cAbhaengig = sqlReader["ABHAENG"].ToString();
                    // An ABHAENG value of one character or less is treated as having no
                    // dependencies.
                    if (cAbhaengig.Length > 1)
                    {
                        Set_CheckBox(cAbhaengig, lStatus);
                    }
                }
                sqlReader.Close();
            }
            lChkAktiv = true;

            cSuche = tnAkt.Tag.ToString();
            sqlReader = SearchTxtNr(cSuche, Globals.cQuellPfad, Globals.ctmDatabase);
            if (sqlReader.HasRows)
            {
                sqlReader.Read();
                cAbhaengig = sqlReader["ABHAENG"].ToString();
                // The node's own dependencies and preview are handled when it has an ABHAENG list
                // or is an ImageIndex 0 or 1 node. Its Checked is set again after Set_CheckBox, so
                // it ends in the state the event reported.
                if (cAbhaengig.Length > 1 || tnAkt.ImageIndex < 2)
                {
                    //TB-Vorschau
                    Set_CheckBox(cAbhaengig, lStatus);
                    tnAkt.Checked = lStatus;
                    TV.SelectedNode = tnAkt;
                    // The preview is shown only while the first tab is active.
                    if (tabControl1.SelectedIndex == 0) ShowTb(cSuche, true);
                }
            }
            lChkAktiv = true;
            sqlReader.Close();


            TV.AfterCheck += new TreeViewEventHandler(afterChk2);
            // The pool is flushed after the per-child lookups, each of which asked SearchTxtNr for
            // a reader.
            AdsConnection.FlushConnectionPool();
            Globals.lVorschau = true;
        }

        /// <summary>
        /// Inserts every checked node, using the same ImageIndex filter as the cascade in
        /// afterChk2. It then unchecks the node and clears its ToolTipText, which resets the
        /// counter kept by CtrlCheckBox.
        /// </summary>
        private void TreeNodeRecursive(TreeNode treeNode)
        {
            if (treeNode == null)
            {
                MessageBox.Show("Die entsprechenden Kategorien müssen geöffent sein!");
                return;
            }
            if (treeNode.Checked == true)
            {
                TV.SelectedNode = treeNode;
                if (treeNode.ImageIndex > 1 && treeNode.ImageIndex != 4 && treeNode.ImageIndex != 7) InsertTL_LV();
                treeNode.Checked = false;
                treeNode.ToolTipText = "";
            }
            foreach (TreeNode tn1 in treeNode.Nodes)
                TreeNodeRecursive(tn1);
        }

        private void CallRecursive(TreeView treeView)
        {
            // afterChk2 is detached so that unchecking nodes here does not cascade to their
            // children or dependencies.
            TV.AfterCheck -= new TreeViewEventHandler(afterChk2);
            foreach (TreeNode n in treeView.Nodes)
            {
                TreeNodeRecursive(n);
            }
            TV.AfterCheck += new TreeViewEventHandler(afterChk2);
        }

        /// <summary>
        /// Selects the node whose Tag equals cSuche. An ImageIndex 0 or 1 selection is searched
        /// among its own children, any other among its siblings. When several nodes match, the last
        /// one wins. It returns true whether or not a match was found, and it needs a selected
        /// node, and a parent when that node's ImageIndex is 2 or more.
        /// </summary>
        private Boolean TVSearchEinfach(string cSuche)
        {
            TreeNode tnAkt;
            if (TV.SelectedNode.ImageIndex < 2) tnAkt = TV.SelectedNode;
            else tnAkt = TV.SelectedNode.Parent;
            foreach (TreeNode tn in tnAkt.Nodes)
            {
                if (tn.Tag.ToString() == cSuche) TV.SelectedNode = tn;
            }
            return true;
        }

        public void CtrlCheckBox(TreeNode actNode, bool lChk)
        {
            int nIst;
            // ToolTipText holds a counter. Empty text, text longer than 8 characters or the value
            // 0 counts as 0. The 8-character limit keeps parsed values within Int32.
            if (actNode.ToolTipText == "" || actNode.ToolTipText.Length > 8 || Convert.ToInt32(actNode.ToolTipText) == 0) nIst = 0;
            else nIst = Convert.ToInt32(actNode.ToolTipText);
            // Checking adds one, so "3" becomes "4". Unchecking subtracts one but never goes below
            // zero, so "" and "0" stay unchanged.
            if (lChk)
            {
                nIst += 1;
                actNode.ToolTipText = nIst.ToString();
            }
            else
            {
                if (nIst > 0)
                {
                    nIst -= 1;
                    actNode.ToolTipText = nIst.ToString();
                }
            }
        }

        /// <summary>
        /// Scans every story range of the editor's active document for internal placeholders. It
        /// returns false only when no application is available while lTvAktiv is false, and true
        /// otherwise.
        /// </summary>
        public Boolean Placeholder(Boolean lInsert, AdsDataReader reader, String cQuellDatei)
        {
            dynamic oApp;
            if (lTvAktiv == false)
            {
                oApp = tmEditor1.GetApplication();
                if (oApp == null)
                {
                    return false;
                }
            }
            else
            {
                oApp = tmEditor1.GetApplication();
            }
            nTbInsert = 1;
            bool lAdvanceFieldPlace = false;
            foreach (dynamic oStoryRange in oApp.ActiveDocument.StoryRanges)
            {
                lAdvanceFieldPlace = ReplaceInternPlaceholder(oStoryRange);
                // lPhFound is a shared flag. It is cleared before the recursive call, which runs
                // the whole scan over all story ranges again with the same arguments.
                if (lPhFound == true)
                {
                    lPhFound = false;
                    Placeholder(lInsert, reader, cQuellDatei);
                }
                if (!lTvAktiv)
                {
                    // Clearing oApp does not end the loop, because foreach evaluated StoryRanges
                    // once before its first pass.
                    oApp = null;
                }
                bool lVorschau = GetVkpCheck(cQuellDatei, reader["VRL"].ToString());
            }
            // The pool is flushed once, after every story range has been scanned.
            AdsConnection.FlushConnectionPool();
            return true;
        }
    }
}
