/*
 * Record-level work for the main form on Advantage tables, with each method opening and closing
 * its own AdsConnection against Globals paths and reading its messages from the shared resource
 * manager rm. LogUser and UnlogUser claim and release an edit record by writing the Windows user
 * name into, or clearing, its BENUTZER field, so they are meant to run as a pair around an edit.
 * AddRecord and _AddRecord append tree records numbered from the running counter nAktTbNr, while
 * ReorgDatabase packs the main table and rebuilds its index. SelectLanguage and FillLanguage read
 * the language table into the toolbar combo, TMUSER.INI and Globals.cVkpPfad. InsertTL_LV adds the
 * selected tree node to the list view and then calls TbListe_Save, which finds the record through
 * the item's Tag and passes its fields on to TbListe_Save2.
 */
using System;
using System.Data;
using System.Windows.Forms;
using texManager;
using System.Text;
using Advantage.Data.Provider;
using System.Threading;
using AdvantageClientEngine;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Resources;


namespace tManager
{
	public partial class Form1 : System.Windows.Forms.Form
    {
        public void AttachTemplate(dynamic document, string templateFilePath)
		{
			// Wird das Dokument aus einer anderen Entwicklungsumgebung geöffnet, ist das Attribut
			// AttachedTemplate immer NULL und muss neu gesetzt bzw. vorher verlinkt werden.
			object oTemplate = templateFilePath;
			document.set_AttachedTemplate(ref oTemplate);

			// Runs after the template is set so that the document's styles are refreshed against
			// the newly attached template.
			document.UpdateStyles();
		}
		/// <summary>
		/// Returns false when another user already holds the record; if the field is empty or
		/// already holds the current user's name, the record is claimed (again) and true is
		/// returned.
		/// </summary>
		private bool LogUser(AdsExtendedReader reader)
		{
			// TrimEnd strips the blank padding of the fixed-width field, so a stored name with
			// trailing blanks still compares equal to Environment.UserName.
			string cUser = reader["BENUTZER"].ToString().TrimEnd();
			string me = Environment.UserName;
			if (!String.IsNullOrEmpty(cUser))
			{
				if (me != cUser)
				{
					// Daten sind noch von einem anderen gelocked.
					//
					MessageBox.Show(rm.GetString("msg_record_locked") + "\r\n" + cUser, rm.GetString("msg_information"));
					// Setting DialogResult on the form closes it when it is shown modally, so a
					// refused lock also ends the edit dialog.
					DialogResult = DialogResult.Cancel;
					return false;
				}
			}

			// Daten werden jetzt von mir gelocked.
			//
			try
			{
				// The name is placed in the field before the lock is taken; WriteRecord then sends
				// the changed record to the server.
				reader["BENUTZER"] = me;
				reader.LockRecord();
				reader.UnlockRecord();
				reader.WriteRecord();
			}
			catch
			{
				MessageBox.Show(rm.GetString("msg_no_lock"), rm.GetString("msg_attention"));
				DialogResult = DialogResult.Cancel;
				return false;
			}

			// Reached only after the name was written, so the caller must later call UnlogUser on
			// the same record to free it again.
			return true;
		}



		// PACK
		private void ReorgDatabase()
		{
			// Packing physically removes deleted records and cannot be undone, hence the
			// confirmation; answering No leaves the tree and the table untouched.
			if (MessageBox.Show(rm.GetString("msg_ask_reorg"),
				rm.GetString("msg_question"), MessageBoxButtons.YesNo,
				MessageBoxIcon.Question) == DialogResult.No)
			{
				return;
			}

			// The tree is emptied before the table is opened and is filled again by FillTV at the
			// end, both after a success and after a failure caught below.
			TV.Nodes.Clear();
			AdsConnection conn = new AdsConnection();
			// Shared=FALSE opens the table exclusively, which packing requires; with
			// CommandType.TableDirect the command text is just the table name.
			conn.ConnectionString = "data source=" + Globals.cQuellPfad
				+ "; ServerType = " + Globals.AdsServerType 
				+ "; Shared=FALSE";
			conn.Open();

			AdsCommand cmd = new AdsCommand(Globals.ctmDatabase, conn);
			cmd.CommandType = CommandType.TableDirect;

			MsgInfo mg = new MsgInfo(rm.GetString("msg_reorg_run"));
			mg.Show();
			// Refresh paints the progress window at once, before the blocking pack starts.
			mg.Refresh();

			try
			{
				AdsExtendedReader rd = cmd.ExecuteExtendedReader();
				rd.PackTable();
				// The table is closed before its .adi index file is deleted, because an open table
				// still holds the file.
				GlobalMethods.CloseDataServer(conn, rd, cmd);

				string cFile = Globals.cQuellPfad + "\\" + Globals.ctmDatabase + ".adi";
				try
				{
					File.Delete(cFile);
				}
				catch
				{
					MessageBox.Show("Could nit delete File: +" + cFile);
					// This early return skips the index rebuild, closing the progress window and
					// refilling the tree.
					return;
				}

				// The index file was deleted after the pack, so every tag is created again.
				CreateIndex(Globals.cQuellPfad, Globals.ctmDatabase);

				mg.Close();
				MessageBox.Show(rm.GetString("msg_reorg_ok"), rm.GetString("msg_attention"));
			}
			catch
			{
				// Any failure in the pack, the delete or CreateIndex lands here; the connection is
				// closed directly because the reader may not exist yet.
				conn.Close();
				mg.Close();
				MessageBox.Show("The index could not be created!", rm.GetString("msg_attention"));
			}
			FillTV(TV);
		}
		private void CheckVsDatabase()
		{
			// The VS table is named after the main database with the suffix _VS, e.g. a database
			// tm gives tm_VS.adt in the source path.
			string cFile = Globals.cQuellPfad + "\\" + Globals.ctmDatabase + "_VS.adt";
			if (!File.Exists(cFile))
			{
				if (MessageBox.Show(rm.GetString("msg_ask_vscopy"),
					rm.GetString("msg_question"), MessageBoxButtons.YesNo,
					MessageBoxIcon.Question) == DialogResult.No)
				{
					// Declining the copy turns off gllVersion; when the file already exists,
					// nothing is asked and gllVersion keeps its value.
					gllVersion = false;
					return;
				}

				// Kopiere die Vorlagen ins Arbeitsverzeichnis
				// Erst mal die ADT's
				//
				try
				{
					String sourcePath = Globals.WorkDir + "\\tmNew_vs.adt";
					String targetPath = cFile;
					// To copy a file to another location and 
					// overwrite the destination file if it already exists.
					System.IO.File.Copy(sourcePath, targetPath, true);

					// The .adm memo file belongs to the .adt table and is copied under the same
					// renamed base name; a failure in either copy is reported but leaves
					// gllVersion unchanged.
					sourcePath = Globals.WorkDir + "\\tmNew_vs.adm";
					targetPath = Globals.cQuellPfad + "\\" + Globals.ctmDatabase + "_VS.adm";
					System.IO.File.Copy(sourcePath, targetPath, true);
				}
				catch
				{
					MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
				}
			}
		}
		/// <summary>
		/// Counterpart of LogUser: clears BENUTZER so other users can claim the record again; a
		/// failure is only reported and not returned.
		/// </summary>
		private void UnlogUser(AdsExtendedReader reader)
		{
			try
			{
				reader.LockRecord();
				reader["BENUTZER"] = "";
				reader.UnlockRecord();
				reader.WriteRecord();
			}
			catch
			{
				MessageBox.Show(rm.GetString("msg_no_lock"), rm.GetString("msg_attention"));
			}
		}





		// ## DB-Methoden
		// 
		private bool AddRecord(string cBez, string cFile, Int32 nParNr, Int32 nSortNr, bool lCat)
		{
			// The new record number comes from the form counter nAktTbNr, not from the table; e.g.
			// with nAktTbNr = 41 the record gets NR 42 and the counter becomes 42, so the next
			// call yields 43.
			Int32 nNr;
			bool lRet = true;
			AdsConnection conn = new AdsConnection();
			conn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			conn.Open();
			AdsCommand cmd = conn.CreateCommand();
			cmd.CommandText = "select NR,ART,PARNR,TXTFLD,NF,BEZ,WORDVRL from [" + Globals.ctmDatabase + "]";
			AdsExtendedReader reader = cmd.ExecuteExtendedReader();
			nNr = nAktTbNr + 1;
			try
			{
				reader.AppendRecord();
				// The counter is advanced as soon as the append succeeds, so a failure while
				// setting the fields still uses up that number.
				nAktTbNr = nNr;  // für den Fall das vorher ein Lesen mit Indexseek geschieht!
				reader["NR"] = nNr;
				reader["PARNR"] = nParNr;
				if (!String.IsNullOrEmpty(cFile))
				{
					// A given template file is stored with a leading "-"; with an empty or null
					// cFile WORDVRL keeps its default.
					reader["WORDVRL"] = "-" + cFile;
				}
				// Only non-category records are marked as text blocks (TXTFLD "X") and given ART
				// "1"; categories keep the defaults of both fields.
				if (!lCat)
				{
					reader["TXTFLD"] = "X";
					reader["ART"] = "1";
				}

				reader["NF"] = nSortNr;
				reader["BEZ"] = cBez;
				reader.WriteRecord();
				reader.Close();
			}
			catch
			{
				MessageBox.Show("Import Error: " + cFile);
				reader.Close();
			}

			cmd.Unprepare();
			conn.CloseCachedTables();
			conn.Close();

			// lRet is never changed, so the result is true on both paths; a failed append is
			// reported only by the message box.
			return lRet;
		}
		/// <summary>
		/// Same as AddRecord except that ART is not in the column list, so a non-category record
		/// gets only the TXTFLD mark.
		/// </summary>
		private bool _AddRecord(string cBez, string cFile, Int32 nParNr, Int32 nSortNr, bool lCat)
		{
			Int32 nNr;
			bool lRet = true;
			AdsConnection conn = new AdsConnection();
			conn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			conn.Open();
			AdsCommand cmd = conn.CreateCommand();
			cmd.CommandText = "select NR,PARNR,TXTFLD,NF,BEZ,WORDVRL from [" + Globals.ctmDatabase + "]";
			AdsExtendedReader reader = cmd.ExecuteExtendedReader();
			nNr = nAktTbNr + 1;
			try
			{
				reader.AppendRecord();
				nAktTbNr = nNr;  // für den Fall das vorher ein Lesen mit Indexseek geschieht!
				reader["NR"] = nNr;
				reader["PARNR"] = nParNr;
				if (!String.IsNullOrEmpty(cFile))
				{
					reader["WORDVRL"] = "-" + cFile;
				}
				if (!lCat)
				{
					reader["TXTFLD"] = "X";
				}

				reader["NF"] = nSortNr;

				reader["BEZ"] = cBez;
				reader.WriteRecord();
				reader.Close();
			}
			catch
			{
				MessageBox.Show("Import Error: " + cFile);
				reader.Close();
			}

			cmd.Unprepare();
			conn.CloseCachedTables();
			conn.Close();

			return lRet;
		}

        public void SelectLanguage(String cLanguage)
		{
			// In das Language-Verzeichnis wechseln. Ist keine Sprache
			// angegeben wird das Common Verzeichnis verwendet.
			//
			string cPath = "";
			
			AdsConnection conn = new AdsConnection();
			conn.ConnectionString = "data source=" + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType;
			conn.Open();
			AdsCommand cmd = conn.CreateCommand();
			cmd.CommandText = "select * from [" + Globals.cLangFile + "] where Language = :lang";
			// A null language is sent as an empty string, so the query still runs and simply finds
			// no matching row.
			cmd.Parameters.Add(new AdsParameter("lang", cLanguage ?? ""));
			AdsDataReader reader = cmd.ExecuteReader();

			if (String.IsNullOrEmpty(cLanguage))
			{
				// Without a language the common application-data documents folder of this version
				// is used and the combo text is cleared.
				cPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + Globals.texVersion  + "\\Documents";
				tSLangSel.Text = "";
            }
			else
			{
				if (reader.HasRows)
				{
					reader.Read();
					string cPfad = reader["PATH"].ToString().TrimEnd();
					// A "+" prefix makes the stored path relative to VERKNUEPFUNG from TMUSER.INI;
					// no separator is added, e.g. VERKNUEPFUNG "D:\Base\" and PATH "+Lang" give
					// "D:\Base\Lang".
					if (cPfad.StartsWith("+"))
					{
						Ini.IniFile ini = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");
						cPath = ini.IniReadValue("PFADE", "VERKNUEPFUNG") + cPfad.Substring(1).TrimEnd();
					}
					else
					{
						cPath = reader["PATH"].ToString().TrimEnd();
					}

					if (String.IsNullOrEmpty(cPath))
					{
						cPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + Globals.texVersion + "\\Documents";
					}

					tSLangSel.Text = cLanguage;
				}
			}

			// Reached with an empty path only when a language was given but not found in the
			// table; then nothing is changed.
			if (String.IsNullOrEmpty(cPath))
			{
				GlobalMethods.CloseDataServer(conn, reader, cmd);
				return;
			}

			if (!Directory.Exists(cPath))
			{
				// A missing directory is only warned about: the INI file is not written, yet
				// Globals.cVkpPfad still takes the path below.
				MessageBox.Show("Directory not found!", "Attention", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else
			{
				Ini.IniFile ini = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");
				ini.IniWriteValue("PFADE", "LANGUAGE", cPath);
				// The language is written as given, so selecting no language stores an empty
				// TBLANG.
				ini.IniWriteValue("OPTIONEN", "TBLANG", cLanguage);
			}

			Globals.cVkpPfad = cPath;

			GlobalMethods.CloseDataServer(conn, reader, cmd);
		}
        public void FillLanguage(String cLanguage)
		{
			// Without the language table the combo keeps its items and Globals.lLanguage is not
			// touched.
			if (!File.Exists(Globals.cQuellPfad + "\\" + Globals.cLangFile))
			{
				return;
			}

            AdsConnection conn = new AdsConnection();
			conn.ConnectionString = "data source=" + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType;
			conn.Open();
			AdsCommand cmd = conn.CreateCommand();
			cmd.CommandText = "select * from [" + Globals.cLangFile + "] order by Language";
			AdsDataReader reader = cmd.ExecuteReader();

			tSLangSel.DropDown.Items.Clear();
			while (reader.Read())
			{
				// Items come in Language order with their fixed-width padding removed, so they
				// match the texts SelectLanguage sets.
				tSLangSel.DropDown.Items.Add(reader["Language"].ToString().TrimEnd());
			}
			GlobalMethods.CloseDataServer(conn, reader, cmd);

			if (string.IsNullOrEmpty(cLanguage))
			{
				cLanguage = rm.GetString("cap_language");
			}

			tSLangSel.Text = cLanguage;

			// Language switching is enabled only for more than one entry; this method never sets
			// the flag back to false.
			if (tSLangSel.DropDownItems.Count > 1)
			{
				Globals.lLanguage = true;
			}
		}

        /// <summary>
        /// Trailing backslashes are removed first, then the text before the last backslash is
        /// returned: "C:\a\b\" and "C:\a\b" both give "C:\a", while "C:\" and "name" give "".
        /// </summary>
        public static string GetDirectoryFromPath(string path)
		{
			string sPath = path.TrimEnd('\\');
			int PosSlash = sPath.LastIndexOf('\\');
			if (PosSlash < 0) return "";
			return sPath.Substring(0, PosSlash);
		}
       

		/// <summary>
		/// Deletes the record behind the list item from the database in the user path, removes the
		/// item and rewrites the SORT values of the items that moved up; nothing happens without a
		/// selection.
		/// </summary>
		public static void DeleteTb_LV(ListViewItem LvItem, ListView LV, string cDatabase, ResourceManager rm)
		{
			if (LV.SelectedItems.Count > 0)
			{
				int nItemIndex = LvItem.Index;
				int tbNr;
				int akSt, nIndex;

				AdsConnection conn = new AdsConnection();
                conn.ConnectionString = "data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
                conn.Open();
				AdsCommand cmd = conn.CreateCommand();
				// Column order matters: SetValue(1, ...) below writes ordinal 1 of this list,
				// which is SORT.
				cmd.CommandText = "SELECT TBNR, SORT, BEZ,  NR FROM [" + cDatabase + "]";
				AdsExtendedReader reader = cmd.ExecuteExtendedReader();
				// The NR index lets Seek find a record by the number stored in each item's Tag.
				reader.ActiveIndex = "NR";

				nIndex = LvItem.Index;
                tbNr = Convert.ToInt32(LV.Items[nIndex].Tag.ToString());

                if (!reader.Seek(new object[] { tbNr }, AdsExtendedReader.SeekType.HardSeek))
                {
                    conn.CloseCachedTables();
                    conn.Close();
                    reader.Close();

					MessageBox.Show("Not Found!", "Fatal Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				try
				{
					reader.LockRecord(); // Lock record 
					reader.DeleteRecord(); // deletes the record on the server 
					reader.UnlockRecord();
				}
				catch
				{
					// When the record cannot be locked or deleted, the list item stays in place
					// and nothing is renumbered.
					GlobalMethods.CloseDataServer(conn, reader, cmd);
					MessageBox.Show(rm.GetString("msg_no_lock"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				akSt = LvItem.Index;
				LV.SelectedItems[0].Remove();

				// The item before the removed one is selected next; when the first item was
				// removed, the new first item is used for renumbering but not selected.
				if (akSt > 0)
				{
					LvItem = LV.Items[akSt - 1];
					LvItem.Selected = true;
				}
				else
				{
					if (LV.Items.Count == 0)
					{
						conn.CloseCachedTables();
						conn.Close();
						reader.Close();
						return;
					}
					LvItem = LV.Items[0];
				}
                tbNr = Convert.ToInt32(LvItem.Tag.ToString());

                nIndex = LvItem.Index;

				// Every item from the chosen one to the end gets its list position as SORT, e.g.
				// deleting index 3 of 6 selects index 2 and writes SORT 2, 3 and 4 for the
				// remaining items from there on; items that are not found are skipped and lock
				// failures only show a message.
				for (int i= LV.Items.Count; nIndex < i; nIndex++)
				{
                    tbNr = Convert.ToInt32(LV.Items[nIndex].Tag.ToString());

					if (reader.Seek(new object[] { tbNr }, AdsExtendedReader.SeekType.HardSeek))
                    {
                        try
                        {
							akSt = LV.Items[nIndex].Index;

                            reader.LockRecord(); // Lock record 
							reader.SetValue(1, akSt); // send new value to server 
							reader.UnlockRecord();
						}
						catch
						{
							MessageBox.Show(rm.GetString("msg_no_lock"), rm.GetString("msg_error"),
								MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				}

				conn.Close();
				LV.Focus();
			}
		}

        private void EditKombiText(bool lNew)
		{
			// Button_Edit für reinen KOMBITEXTBLOCK
			//
			Kombitext kt = new Kombitext(this, lNew, TV.SelectedNode, 1);
			// The editor opens modally in mode 1 for the selected tree node; its result is not
			// examined.
			kt.ShowDialog();
		}
       
        /// <summary>
        /// Copies the table, memo and index files between tmGenerator and tbListe in the user path;
        /// any value other than 1 copies in the list-to-generator direction.
        /// </summary>
        private bool CopyListe(byte nArt)
		{
			// 1 = tmGenerator -> Liste
			// 2 = Liste -> TmGenerator
			//
			string cFrom;
			string cTo;

			if (nArt == 1)
			{
				cFrom = Globals.cUserPath + "\\tmGenerator.adt";
				cTo = Globals.cUserPath + "\\tbListe.adt";
			}
			else
			{
				cFrom = Globals.cUserPath + "\\tbListe.adt";
				cTo = Globals.cUserPath + "\\tmGenerator.adt";
			}

			try
			{
				System.IO.File.Copy(cFrom, cTo, true);
			}
			catch
			{
				MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
				return false;
			}

			if (nArt == 1)
			{
				cFrom = Globals.cUserPath + "\\tmGenerator.adm";
				cTo = Globals.cUserPath + "\\tbListe.adm";
			}
			else
			{
				cTo = Globals.cUserPath + "\\tmGenerator.adm";
				cFrom = Globals.cUserPath + "\\tbListe.adm";
			}

			try
			{
				// Each copy overwrites its target, so a failure here or at the index copy returns
				// false after the earlier files were already replaced.
				System.IO.File.Copy(cFrom, cTo, true);
			}
			catch
			{
				MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
				return false;
			}


			if (nArt == 1)
			{
				cFrom = Globals.cUserPath + "\\tmGenerator.adi";
				cTo = Globals.cUserPath + "\\tbListe.adi";
			}
			else
			{
				cTo = Globals.cUserPath + "\\tmGenerator.adi";
				cFrom = Globals.cUserPath + "\\tbListe.adi";
			}

			try
			{
				System.IO.File.Copy(cFrom, cTo, true);
			}
			catch
			{
				MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
				return false;
			}
			return true;

		}

        private bool InsertTL_LV()
		{
			string cBez;
			bool lRet = false;

			if (TV.SelectedNode == null)
				return false;

			int nAktTab = tabControl1.SelectedIndex;

			// Nodes with image 4 or 7 replace the whole generator list instead of adding one
			// entry; every path in this branch returns, so image 4 never reaches the test further
			// down.
			if (TV.SelectedNode.ImageIndex == 4 || TV.SelectedNode.ImageIndex == 7)
			{
				if (Globals.lCopy)
				{
					MessageBox.Show(rm.GetString("msg_no_kbt_copy"), rm.GetString("msg_attention"));
					return false;
				}

				if (MessageBox.Show(rm.GetString("msg_replace_tbliste") , rm.GetString("msg_attention"), MessageBoxButtons.YesNo) == DialogResult.No)
				{
					return false;
				}

				// The list is filled from the node first and only then copied over tmGenerator, so
				// the copy carries the new content.
				if (!FillTbListe(TV.SelectedNode.Tag.ToString(), KbLV)) return false;
				if (!CopyListe(2)) return false;


				AdsConnection conn = new AdsConnection();
                conn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + ";Shared=True";
                conn.Open();
				AdsCommand cmd = conn.CreateCommand();
				cmd.CommandText = "select *  from [" + Globals.ctmDatabase + "] Where NR = " + TV.SelectedNode.Tag.ToString();
				// CloseConnection ties the connection's lifetime to the reader, which is closed in
				// CloseDataServer.
				AdsExtendedReader reader2 = cmd.ExecuteExtendedReader(CommandBehavior.CloseConnection);

				if (reader2.HasRows)
				{
					reader2.Read();

					vrlName.Text = reader2["BEZ"].ToString().TrimEnd();
					vrlShortName.Text = reader2["KUERZEL"].ToString().TrimEnd();
					vrlMacro.Text = reader2["WORDMAKRO"].ToString().TrimEnd();
					cbForm.SelectedValue = reader2["FORM"].ToString().TrimEnd();

					GlobalMethods.CloseDataServer(conn, reader2, cmd);
					// The form fields are filled from the node's record before Save_GenData, which
					// runs only when that record was found.
					Save_GenData();
				}
				FillTab1("tmGenerator");

				return true;
			}


            if (LV.Items.Count > 0 && LV.SelectedItems.Count < 1)
			{
				MessageBox.Show(rm.GetString("msg_no_lv_select"), rm.GetString("msg_error"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			int nImageIndex = TV.SelectedNode.ImageIndex;


			// Accepted images are 2, 3, 6 and 8 or higher except 13, e.g. 12 passes while 5 and 13
			// are rejected.
			if (!(nImageIndex == 2 || nImageIndex == 6 || nImageIndex == 3 || nImageIndex == 4 || nImageIndex >= 8) || nImageIndex == 13)
			{
				MessageBox.Show(rm.GetString("msg_no_selection"), "Information");
				return false;
			}

			if (tabGenerator.SelectedTab != tabPage3)
			{
				tabGenerator.SelectedTab = tabPage3;
			}

			cBez = TV.SelectedNode.Text.Trim();
			// With prefix search off, only an item or subitem whose text equals the node name
			// counts as a duplicate; Globals.lDoubleOk skips the question.
			if (!Globals.lDoubleOk && LV.Items.Count > 0 && LV.FindItemWithText(cBez, true, 0, false) != null)
			{
				if (MessageBox.Show(rm.GetString("msg_tb_vorhanden"), rm.GetString("msg_attention"),
					MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
				{
					return false;
				}
			}

			// The Tag carries the record NR that TbListe_Save uses to find the record.
			var LvItem = new ListViewItem(TV.SelectedNode.Text.TrimEnd()) { Tag = TV.SelectedNode.Tag, Checked = true };
			lRet = false;

			if (LV.Items.Count == 0 || LV.SelectedItems.Count == 0)
			{
				LV.Items.Add(LvItem);
			}
			else
			{
				// The new item goes directly after the selected item, or to the end when the list
				// is empty or nothing is selected.
				LV.Items.Insert(LV.SelectedItems[0].Index + 1, LvItem);
			}

			LV.Focus();
			LV.Items[0].Selected = true;

			ListViewItem SelectedItem = LV.SelectedItems[0];
			LV.Items[LvItem.Index].Selected = true;
			LV.Items[LvItem.Index].ImageIndex = TV.SelectedNode.ImageIndex;

			LV.Items[LvItem.Index].EnsureVisible();
			try
			{
				// The item is already in the list when saving starts; an exception here leaves it
				// there and returns false.
				lRet = TbListe_Save(LvItem);
			}
			catch
			{
				MessageBox.Show("Error 3010");
			}

			TV.Focus();

			return lRet;

		}

		/// <summary>
		/// Reads the record behind the item's Tag, adds source path, database and NR as subitems
		/// and passes the record values to TbListe_Save2, whose result is returned.
		/// </summary>
		public bool TbListe_Save(ListViewItem LvItem)
		{
			AdsDataReader reader;
			AdsConnection conn2 = new AdsConnection();
            conn2.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            conn2.Open();
			AdsCommand cmd2 = conn2.CreateCommand();
			cmd2.CommandText = "select * from [" + Globals.ctmDatabase + "] Where NR = " + LvItem.Tag?.ToString();
			reader = cmd2.ExecuteReader();

			if (!reader.HasRows)
			{
				MessageBox.Show(rm.GetString("msg_no_ds_found"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				GlobalMethods.CloseDataServer(conn2, reader, cmd2);
				return false;
			}

			reader.Read();


			string cMakro = reader["WORDMAKRO"].ToString().TrimEnd();
			string cVrl = reader["WordVrl"].ToString().TrimEnd();
            string cBlob = cVrl;
			string cArt = reader["ART"].ToString().TrimEnd();
			string cVkp = reader["VRL"].ToString().TrimEnd();
			bool lVorlage = false;
			bool lV = false;
			string cAbh = reader["ABHAENG"].ToString().TrimEnd();
			string cPh = reader["PH"].ToString().TrimEnd();
			string cDl = reader["DL"].ToString().TrimEnd();
			string cComment = reader["COMMENT"].ToString().TrimEnd();
			string cKurzel = reader["KUERZEL"].ToString().TrimEnd();
			string cDatum = reader["DATUM"].ToString().TrimEnd();

			int nForm;
			// An empty FORM becomes 0; any other value must convert to an integer.
			if (string.IsNullOrEmpty(reader["FORM"].ToString()))
			{
				nForm = 0;
			}
			else
			{
				nForm = Convert.ToInt32(reader["FORM"]);
			}

			if (GetVkpCheck(cBlob, reader["VRL"].ToString()))
			{
				lVorlage = true;
			}

			bool lPut;
			// lPut records whether the record names a template file in WordVrl.
			if (string.IsNullOrEmpty(cBlob))
			{
				lPut = false;
			}
			else
			{
				lPut = true;
			}

			if (!lPut)
			{
				if (Globals.lCopy)
				{
					// 1. AdsBlob erstellen in Non Tm directory
					//
					if (Globals.cLastExport == Globals.cTempPfad + "\\tm_export.rtf")
					{
						cBlob = Globals.cTempPfad + "\\tm_export2.rtf";
					}
					else
					{
						cBlob = Globals.cTempPfad + "\\tm_export.rtf";
					}

					ExportBlob(reader, cBlob, "TXT");
				}
			}
			else
			{
				// && binds tighter than ||: "X\abc" and anything starting with "ERROR" are
				// refused, while "X\\srv\x" passes because its third character is a backslash.
				if (cBlob.Substring(0, 2) == "X\\" && cBlob.Substring(0, 3) != "X\\\\" || cBlob.Substring(0, 5) == "ERROR")
				{

					LV.SelectedItems[0].Remove();
					TV.SelectedNode.Checked = false;
					GlobalMethods.CloseDataServer(conn2, reader, cmd2);
					return false;  // not saved 
				}
				cBlob = cVrl;
			}

			LvItem.SubItems.Add(Globals.cQuellPfad);
			LvItem.SubItems.Add(Globals.ctmDatabase);
			LvItem.SubItems.Add(reader["NR"].ToString().TrimEnd());
			LvItem.ToolTipText = reader["COMMENT"].ToString().TrimEnd();

			GlobalMethods.CloseDataServer(conn2, reader, cmd2);
			// lV is passed as false.
			return TbListe_Save2(cBlob, lVorlage, LvItem, cArt, cMakro, lV, cVkp, lPut, cAbh, cPh, cDl, cComment, nForm, cKurzel, cDatum);

		}
		
		
	}
}
