/*
 * Maintains the list of text modules shown in the ListView LV and its backing Advantage tables.
 * New entries come either from a file path or from a source-database record found by its KUERZEL;
 * both append a record to the Globals.cTblName table in Globals.cUserPath, and with Globals.lCopy
 * set on a tmGenerator table they import the TXT blob from a file. FillTab1 and FillTblVorschau
 * rebuild a ListView from a table ordered by SORT. FillTab5 copies the selected row's fields into
 * the detail controls, and the two sort methods reorder TreeView node collections in place while
 * Globals.lVorschau is false. Each database step opens its own connection and releases it through
 * GlobalMethods.CloseDataServer.
 */
using Advantage.Data.Provider;
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Resources;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using texManager.Properties;

namespace tManager
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Appends one record for LvItem, then rewrites SORT for that item and every item after it,
		/// so the table order follows the ListView order after an insert. When lVkp is set, DOKPFAD
		/// keeps cDatei as passed, and cDatei is then replaced by GlobalMethods.GetVkpDatei's
		/// result before any blob import. The only return statement returns true; failures show
		/// message boxes or propagate as exceptions.
		/// </summary>
		private bool TbListe_Save2(string cDatei,
		bool lVorlage,
		ListViewItem LvItem,
		string cArt,
		string cMakro,
		bool dbTB,
		string cVrl,
		bool lVkp,
		string cDepend,
		string cPH,
		string cDL,
		string cComment,
		int nFormNr,
		string cShortName,
		string cDatum)
		{
			// Speichert Änderungen in tbListe
				AdsConnection ConnectionS;
				AdsCommand Command;
				AdsExtendedReader reader;
				// Tables are opened in shared mode on the user path, the same connection string
				// FillTab1 uses.
				string strSource = "data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";

				ConnectionS = new AdsConnection();
				ConnectionS.ConnectionString = strSource;
				ConnectionS.Open();
				Command = ConnectionS.CreateCommand();
				// Unlike the column list in GenList_Save, this one includes Datum, so cDatum is
				// stored here.
				Command.CommandText = "SELECT TBNR, SORT, BEZ, VORLAGE, DBPFAD, DBNAME, ART, DOKPFAD, WORDMAKRO, NR, CHK, VRL, TXT, ABHAENG, PH, DL, COMMENT, FORM, KURZBEZ, Datum FROM " + Globals.cTblName;

				reader = Command.ExecuteExtendedReader();

				// AppendRecord starts a blank record; the SetValue calls fill it and WriteRecord
				// commits it.
				reader.AppendRecord();
																											 
				if (lVkp)
				{
					// The stored path keeps any prefix the caller added (tbListe_Fill_Dateien adds
					// "-"), while the blob import below reads the file GetVkpDatei resolves.
					reader.SetValue("DOKPFAD", cDatei);
					cDatei = GlobalMethods.GetVkpDatei(cDatei);
				}
				else
				{
					reader.SetValue("DOKPFAD", "");
				}
				// SORT starts as the item's current ListView position; an item inserted at index 3
				// is stored with SORT 3.
				reader.SetValue("SORT", LvItem.Index);
				// Convert.ToInt32 of a null Tag yields 0, which is the NR stored for entries built
				// by tbListe_Fill_Dateien.
				reader.SetValue("NR", Convert.ToInt32(LvItem.Tag));
				reader.SetValue("BEZ", LvItem.Text.TrimEnd());
				// The TXT blob is imported only when copying is on and the table name is
				// tmGenerator in any letter case; if the import fails, a message is shown and the
				// record is still written without the blob.
				if (Globals.lCopy && Globals.cTblName.ToUpper() == "TMGENERATOR")
				{
					try
					{
						ImportBlob(reader, cDatei, "TXT");
					}
					catch
					{
						MessageBox.Show("Import Error");
					}
				}
				reader.SetValue("DBPFAD", Globals.cQuellPfad);
				reader.SetValue("DBNAME", Globals.ctmDatabase);
				reader.SetValue("ART", cArt);
				reader.SetValue("WORDMAKRO", cMakro);
				// CHK is stored as the text "1" or "0", which is what FillTab1 and FillTblVorschau
				// compare against.
				reader.SetValue("CHK", LvItem.Checked ? "1" : "0");

				reader.SetValue("VRL", cVrl);
				reader.SetValue("ABHAENG", cDepend);
				reader.SetValue("PH", cPH);
				reader.SetValue("DL", cDL);
				reader.SetValue("COMMENT", cComment);
				reader.SetValue("FORM", nFormNr);
				reader.SetValue("KURZBEZ", cShortName);
				reader.SetValue("Datum", cDatum);
				reader.WriteRecord();

				// After the write, the item's Tag becomes the new record's TBNR, the same key
				// FillTab1 puts into Tag.
				LvItem.Tag = reader["TBNR"];
				// The Seek calls below search the NR index selected here.
				reader.ActiveIndex = "NR";


			ListView lvTemp = LvItem.ListView;
			int c = LvItem.Index;
			int nCnt = lvTemp.Items.Count;
			int nNrInLv;
			int nSortInLv;
			// The insert shifted every following item down by one, so each item from here to the
			// end gets its current index written to SORT; inserting at index 2 in a list of 5
			// rewrites the items at 2, 3 and 4.
			for (; c < nCnt; c++)
			{
				nNrInLv = Convert.ToInt32(lvTemp.Items[c].Tag.ToString());
				nSortInLv = lvTemp.Items[c].Index;
				// Only when Seek reports a hit is the record locked, updated and written; a lock
				// or write failure shows msg_no_lock and the loop moves on to the next item.
				if (reader.Seek(new object[] { nNrInLv }, AdsExtendedReader.SeekType.SoftSeek))
				{
					try
					{
						nSortInLv = lvTemp.Items[c].Index;
						reader.LockRecord();
						reader.SetValue("SORT", nSortInLv);
						reader.UnlockRecord();
						reader.WriteRecord();
					}
					catch
					{
						MessageBox.Show(rm.GetString("msg_no_lock"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			}
			// Cached tables are closed before the connection, reader and command are released
			// together.
			ConnectionS.CloseCachedTables();
			GlobalMethods.CloseDataServer(ConnectionS, reader, Command);
			return true;
		}

		/// <summary>
		/// Adds a file as a new entry after the selected item, or at the end, and saves it through
		/// TbListe_Save2. If FindItemWithText already finds an item for cItem, the user must
		/// confirm; answering No returns false without changes.
		/// </summary>
		private bool tbListe_Fill_Dateien(string cItem)
		{
			if (LV.FindItemWithText(cItem) != null)
			{
				if (MessageBox.Show(rm.GetString("msg_tb_vorhanden"), rm.GetString("msg_attention"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
				{
					return false;
				}
			}
			ListViewItem SelectedLvIt;
			ListViewItem NewLv = new ListViewItem();
			// The visible text is the file name without its extension.
			string strFilename = System.IO.Path.GetFileNameWithoutExtension(cItem);
			string strFilenameX = System.IO.Path.GetFileName(cItem);
			NewLv.Text = strFilename;
			// Same sub-items as a row read from tmGenerator (its NR is 0).
			NewLv.SubItems.Add(Globals.cQuellPfad);
			NewLv.SubItems.Add(Globals.ctmDatabase);
			NewLv.SubItems.Add("0");
			// Without items or without a selection, the entry goes to the end; otherwise it goes
			// right after the first selected item.
			if (LV.Items.Count == 0 || LV.SelectedItems.Count == 0)
			{
				LV.Items.Add(NewLv);
			}
			else
			{
				SelectedLvIt = LV.SelectedItems[0];
				LV.Items.Insert(SelectedLvIt.Index + 1, NewLv);
			}
			LV.Focus();
			LV.Items[0].Selected = true;
			LV.SelectedItems[0].ToString();
			// The new entry ends up selected, gets image index 9 and is scrolled into view.
			LV.Items[NewLv.Index].Selected = true;
			LV.Items[NewLv.Index].ImageIndex = 9;
			LV.Items[NewLv.Index].EnsureVisible();

			// This prefix is stored in DOKPFAD; FillTab5 drops the first character when it shows
			// the path, so "-C:\a.doc" is shown as "C:\a.doc".
			cItem = "-" + cItem;

			// Saved with ART "7", no macro and lVkp true, so the path goes to DOKPFAD; FillTab5
			// shows no storage location for ART "7".
			TbListe_Save2(cItem, false, NewLv, "7", "",
				false, "", true, "", "", "", "", 0, "", "");

			LV.Focus();
			return true;
		}

		/// <summary>
		/// Copies the first source record whose KUERZEL matches cKBez, ignoring case, from table
		/// Globals.ctmDatabase in Globals.cQuellPfad. The copy becomes a new checked record in the
		/// user table, with SORT one above the current maximum. Returns false when no record
		/// matches and true after the append.
		/// </summary>
		public bool GenList_Save(string cKBez)
		{
			string cFile;
			string Action;
			string WordMekro;
			string WordVorlage, WordVorlage2;
			string ART;
			string VRL;
			string cDepend;
			string cPH;
			string cDL;
			string cComment;
			string cKuerzel;
			string cNr;
			string cBez;
			int nForm;

			AdsConnection ConnectionS;
			AdsCommand Command;
			AdsDataReader TblReader;
			AdsExtendedReader TmpReader;
			AdsConnection ConnectionAdd;
			AdsCommand CommandAdd;
			bool lVkp;
			string cMax;
			int nMax;

			ConnectionS = new AdsConnection();
			ConnectionS.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			ConnectionS.Open();
			Command = ConnectionS.CreateCommand();
			// The key is compared upper-cased on both sides through a bound parameter; the table
			// name is bracketed.
			Command.CommandText = "select * from [" + Globals.ctmDatabase + "] Where Upper(KUERZEL) = :kbez";
			Command.Parameters.Add(new AdsParameter("kbez", cKBez.ToUpper()));

			TblReader = Command.ExecuteReader();

			if (!TblReader.HasRows)
			{
				GlobalMethods.CloseDataServer(ConnectionS, TblReader, Command);
				return false;
			}
			// Only the first matching row is read, and all needed values are copied to locals so
			// the source reader can be closed before the user table is opened.
			TblReader.Read();

			WordMekro = TblReader["WORDMAKRO"].ToString().TrimEnd();
			WordVorlage = TblReader["WordVrl"].ToString().TrimEnd();
			WordVorlage2 = WordVorlage;
			ART = TblReader["ART"].ToString().TrimEnd();
			VRL = TblReader["VRL"].ToString().TrimEnd();
			cDepend = TblReader["ABHAENG"].ToString().TrimEnd();
			cPH = TblReader["PH"].ToString().TrimEnd();
			cDL = TblReader["DL"].ToString().TrimEnd();
			cComment = TblReader["COMMENT"].ToString().TrimEnd();
			cKuerzel = TblReader["KUERZEL"].ToString().TrimEnd();
			cNr = TblReader["NR"].ToString();
			cBez = TblReader["BEZ"].ToString().TrimEnd();
			// An empty FORM value, such as a DBNull, whose ToString is empty, gives form number 0.
			if (string.IsNullOrEmpty(TblReader["FORM"].ToString()))
			{
				nForm = 0;
			}
			else
			{
				nForm = Convert.ToInt32(TblReader["FORM"]);
			}

			GetVkpCheck(WordVorlage, TblReader["VRL"].ToString());
			// lVkp depends only on whether the WordVrl column is empty.
			if (string.IsNullOrEmpty(WordVorlage))
			{
				lVkp = false;
			}
			else
			{
				lVkp = true;
			}

			// Without a template and with copying on, the TXT blob goes to a temporary RTF, which
			// the import below reads back. The file name alternates: if Globals.cLastExport is
			// tm_export.rtf, this export writes tm_export2.rtf, and otherwise tm_export.rtf.
			if (!lVkp)
			{
				if (Globals.lCopy)
				{
					if (Globals.cLastExport == Globals.cTempPfad + "\\tm_export.rtf")
					{
						WordVorlage = Globals.cTempPfad + "\\tm_export2.rtf";
					}
					else
					{
						WordVorlage = Globals.cTempPfad + "\\tm_export.rtf";
					}
					ExportBlob(TblReader, WordVorlage, "TXT");
				}
			}
			else
			{
				WordVorlage = WordVorlage2;
			}

			GlobalMethods.CloseDataServer(ConnectionS, TblReader, Command);

			ConnectionAdd = new AdsConnection();
			ConnectionAdd.ConnectionString = "data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			ConnectionAdd.Open();

			CommandAdd = ConnectionAdd.CreateCommand();
			CommandAdd.CommandText = "SELECT Max([SORT]) FROM " + Globals.cTblName;
			// An empty Max result is treated as 1, so the first record in an empty table gets SORT
			// 2; with a maximum of 7 the new record gets 8.
			cMax = CommandAdd.ExecuteScalar().ToString();
			if (string.IsNullOrEmpty(cMax))
			{
				cMax = "1";
			}
			nMax = Convert.ToInt32(cMax);

			// Datum is not in this column list, so this method leaves it unset.
			CommandAdd.CommandText = "SELECT TBNR, SORT, BEZ, VORLAGE, DBPFAD, DBNAME, ART, DOKPFAD, WORDMAKRO, NR, CHK, VRL, TXT, ABHAENG, PH, DL, COMMENT, FORM, KURZBEZ FROM " + Globals.cTblName;
			TmpReader = CommandAdd.ExecuteExtendedReader();
			TmpReader.AppendRecord();

			// Same path handling as TbListe_Save2: DOKPFAD keeps the template path, and the blob
			// import reads the file GetVkpDatei resolves.
			if (lVkp)
			{
				TmpReader.SetValue("DOKPFAD", WordVorlage);
				WordVorlage = GlobalMethods.GetVkpDatei(WordVorlage);
			}
			else
			{
				TmpReader.SetValue("DOKPFAD", "");
			}
			TmpReader.SetValue("SORT", nMax + 1);
			TmpReader.SetValue("NR", Convert.ToInt32(cNr));
			TmpReader.SetValue("BEZ", cBez);

			if (Globals.lCopy && Globals.cTblName.ToUpper() == "TMGENERATOR")
			{

				try
				{
					// Reads either the temporary RTF exported above or the resolved template file,
					// depending on lVkp.
					ImportBlob(TmpReader, WordVorlage, "TXT");
				}
				catch
				{
					MessageBox.Show("Import Error");
				}
			}

			TmpReader.SetValue("DBPFAD", Globals.cQuellPfad);
			TmpReader.SetValue("DBNAME", Globals.ctmDatabase);
			TmpReader.SetValue("ART", ART);
			TmpReader.SetValue("WORDMAKRO", WordMekro);
			// Records added here are stored checked, and KURZBEZ below receives the source
			// KUERZEL.
			TmpReader.SetValue("CHK", "1");

			TmpReader.SetValue("VRL", VRL);
			TmpReader.SetValue("ABHAENG", cDepend);
			TmpReader.SetValue("PH", cPH);
			TmpReader.SetValue("DL", cDL);
			TmpReader.SetValue("COMMENT", cComment);
			TmpReader.SetValue("FORM", nForm);
			TmpReader.SetValue("KURZBEZ", cKuerzel);
			TmpReader.WriteRecord();
			TmpReader.ActiveIndex = "NR";

			ConnectionAdd.CloseCachedTables();
			GlobalMethods.CloseDataServer(ConnectionAdd, TmpReader, CommandAdd);

			return true;
		}

		private void Psh_SavePrj(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Loads table database from the user path into LV, ordered by SORT. If its .adt file is
		/// missing, the .adt, .adm and .adi files are first copied from the current directory,
		/// overwriting existing ones; if a copy fails, a message is shown and LV stays empty. A
		/// table with fewer than GeneratorFields columns is upgraded through UpdateGenDb and then
		/// reread. Afterwards the first item is selected and the tab control switches to page 1.
		/// </summary>
		public void FillTab1(string database)
		{
			bool lUpdate = false;
			if (!File.Exists(Globals.cUserPath + @"\" + database + ".adt"))
			{
				LV.Items.Clear();
				try
				{
					string cdestFile = Globals.cUserPath + @"\" + database + ".adt";
					File.Copy(System.IO.Directory.GetCurrentDirectory() + @"\" + database + ".adt", cdestFile, true);
					cdestFile = Globals.cUserPath + @"\" + database + ".adm";
					File.Copy(System.IO.Directory.GetCurrentDirectory() + @"\" + database + ".adm", cdestFile, true);
					cdestFile = Globals.cUserPath + @"\" + database + ".adi";
					File.Copy(System.IO.Directory.GetCurrentDirectory() + @"\" + database + ".adi", cdestFile, true);
				}
				catch
				{
					MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
					return;
				}
			}

			AdsConnection Connection = new AdsConnection();
			Connection.ConnectionString = "data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			Connection.Open();

			AdsCommand Command = Connection.CreateCommand();
			Command.CommandText = "select * from " + database + " Order by SORT";
			AdsDataReader reader = Command.ExecuteReader();

			// The field count shows whether the table still has an older layout that needs the
			// extra columns added.
			if(reader.FieldCount < GeneratorFields)
			{
				GlobalMethods.CloseDataServer(Connection, reader, Command);
				if(!UpdateGenDb(Globals.cUserPath, "tmGenerator"))
				{
					GlobalMethods.CloseDataServer(Connection, reader, Command);						
					MessageBox.Show(rm.GetString("msg_no_update"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}

				lUpdate = true;
			}

			LV.Items.Clear();
			// The order of these images fixes the indices that FillLvIcons returns, with the two
			// folder images at 0 and 1. FillTblVorschau builds the same list, so both places must
			// change together. The icon files are loaded by relative path from the current
			// directory.
			System.Windows.Forms.ImageList IL = new ImageList();
			IL.Images.Add("Book", Resources.FolderClosed_grey_16x);
			IL.Images.Add("oBook", Resources.FolderOpened_grey_16x);
			IL.Images.Add(new Icon("Blatt.ICO"));
			IL.Images.Add(new Icon("Macro.ICO"));
			IL.Images.Add(new Icon("Blatt3.ICO"));
			IL.Images.Add(new Icon("Blatt4.ICO"));
			IL.Images.Add(new Icon("Vorlage.ICO"));
			IL.Images.Add(new Icon("MacroundKbt.ICO"));
			IL.Images.Add(new Icon("VorlageMacro.ICO"));
			IL.Images.Add(new Icon("Blatt5.ICO"));
			IL.Images.Add(new Icon("Link.ICO"));
			IL.Images.Add(new Icon("LinkMacro.ICO"));
			IL.Images.Add(new Icon("VBA.ICO"));
			IL.Images.Add(new Icon("WFORM.ICO"));
			IL.Images.Add(new Icon("TBFORM.ICO"));
			LV.SmallImageList = IL;

			// The first reader was closed before the update, so the query is run again on a new
			// connection.
			if(lUpdate)
			{
				GlobalMethods.CloseDataServer(Connection, reader, Command);
				Connection = new AdsConnection();
				Connection.ConnectionString = "data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
				Connection.Open();
				Command = Connection.CreateCommand();
				Command.CommandText = "select * from " + database + " Order by SORT";
				reader = Command.ExecuteReader();
			}

			while (reader.Read())
			{
				// Item layout: text BEZ, Tag TBNR, then sub-items source path, DBNAME and NR;
				// FillTab5 reads NR back from SubItems[3].
				ListViewItem iTem = new ListViewItem(reader["BEZ"].ToString().TrimEnd());
				iTem.Tag = reader["TBNR"];
				iTem.Checked = (reader["CHK"].ToString() == "1") ? true : false;
				iTem.SubItems.Add(Globals.cQuellPfad);
				iTem.SubItems.Add(reader["DBNAME"].ToString().TrimEnd());
				iTem.SubItems.Add(reader["NR"].ToString().TrimEnd());
				iTem.ImageIndex = (int)FillLvIcons(reader);
				LV.Items.Add(iTem);
			}

			GlobalMethods.CloseDataServer(Connection, reader, Command);
			if (LV.Items.Count > 0)
			{
				LV.Items[0].Selected = true;
				LV.Items[0].EnsureVisible();
				LV.Focus();
			}

			tabControl1.SelectedIndex = 1;
		}



		/// <summary>
		/// Shows the selected LV entry in the detail controls and clears them when nothing is
		/// selected. The user's tmGenerator row is found by the item's Tag. Unless Globals.lCopy is
		/// set, the macro, form, flags, dependencies and comment are then read from the source
		/// table row found by the NR in SubItems[3].
		/// </summary>
		private void FillTab5()
		{
			System.IO.Directory.GetCurrentDirectory();

			if (LV.Items.Count == 0 || LV.SelectedItems.Count == 0)
			{
				Bez.Text = "";
				Pfad.Text = "";
				Makro.Text = "";
				SpeicherOrt.Text = "";
				tbListe.Text = "";
				Formular.Text = "";
				chkPH.Checked = false;
				chkDL.Checked = false;
				Com_Attach.Text = "";
				Datum.Text = "";

				return;
			}

			string cKuerzel;
			string cPath;
			
			cKuerzel = LV.SelectedItems[0].Tag.ToString();
			cPath = LV.SelectedItems[0].SubItems[3].Text;
			
			AdsDataReader dreader = SearchTxtNr(cKuerzel, Globals.cUserPath, "tmGenerator");

			if (dreader.Read())
			{
				Bez.Text = dreader["BEZ"].ToString();
				Kurzbez.Text = dreader["KURZBEZ"].ToString();
				Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + @"\TMUSER.INI");
				// The tbListe box shows the tmGenerator path from section Pfade of TMUSER.INI in
				// the user path, not a value from the row.
				string cGenPath = oIni.IniReadValue("Pfade", "tmGenerator").TrimEnd();
				
				tbListe.Text = cGenPath;
				Datum.Text = dreader["DATUM"].ToString();
				// Entries with ART "7", as written by tbListe_Fill_Dateien, have no storage
				// location to show.
				if (dreader["ART"].ToString() == "7")
				{
					SpeicherOrt.Text = "";
				}
				else
				{
					SpeicherOrt.Text = Globals.cQuellPfad + @"\" + dreader["DBNAME"].ToString().TrimEnd();
				}
				cGenPath = dreader["DOKPFAD"].ToString().TrimEnd();
				if (string.IsNullOrEmpty(cGenPath))
				{
					Pfad.Text = "";
				}
				else
				{
					// The first character of DOKPFAD is dropped, such as the "-" that
					// tbListe_Fill_Dateien writes before the path.
					Pfad.Text = dreader["DOKPFAD"].ToString().TrimEnd().Substring(1);
				}
				string _cPath = Globals.cQuellPfad;
				string _cTable = dreader["DBNAME"].ToString().TrimEnd();
				// With copying on, the remaining fields come from the user row already read;
				// otherwise that reader is closed and replaced by the source-table lookup.
				if (!Globals.lCopy)
				{
					dreader.Close();
					dreader = SearchTxtNr(cPath, _cPath, _cTable);
					// A null reader ends the method without touching the remaining controls.
					if (dreader == null)
					{
						return;
					}
					if (!dreader.HasRows)
					{
						MessageBox.Show(rm.GetString("msg_no_ds_found"), "ERROR");
						Makro.Text = "";
						Formular.Text = "";
						chkPH.Checked = false;
						chkDL.Checked = false;
						lbDepend.Items.Clear();
						Com_Attach.Text = "";
						Datum.Text = "";
						dreader.Close();

						AdsConnection.FlushConnectionPool();
						return;
					}
					dreader.Read();
				}

				Makro.Text = dreader["WORDMAKRO"].ToString();
				// Form number 0 is shown as an empty box.
				Formular.Text = (dreader["FORM"].ToString().TrimEnd() == "0") ? "" : dreader["FORM"].ToString().TrimEnd();
				chkPH.Checked = (dreader["PH"].ToString().TrimEnd() == "1") ? true : false;
				chkDL.Checked = (dreader["DL"].ToString().TrimEnd() == "1") ? true : false;
				Datum.Text = dreader["DATUM"].ToString();
				string sDepend = dreader["ABHAENG"].ToString().TrimEnd();
				lbDepend.Items.Clear();
				Com_Attach.Text = dreader["COMMENT"].ToString().TrimEnd();
				// ABHAENG holds "|"-separated values, and only those at even positions are listed:
				// "A|x|B|y" lists A and B.
				if (!string.IsNullOrEmpty(sDepend))
				{
					string[] iTms = sDepend.Split("|".ToCharArray());
					string cItem;
					bool lSkip = false;
					foreach (var iTm in iTms)
					{
						cItem = iTm.ToString();
						if (lSkip)
						{
							lSkip = false;
							continue;
						}
						lSkip = true;
						lbDepend.Items.Add(cItem);
					}
				}
			}
			dreader.Close();
			// The pool is flushed after the reader closes, on this exit and on the not-found exit
			// above.
			AdsConnection.FlushConnectionPool();
		}



		/// <summary>
		/// Fills oLv from tbliste.adt in cPath, ordered by sort, using the same item layout and
		/// image list as FillTab1. When the table file is missing, it shows msg_no_project and
		/// leaves oLv unchanged.
		/// </summary>
		public void FillTblVorschau(ListView oLv, string cPath)
		{
			if (!File.Exists(cPath + @"\tbListe.adt"))
			{
				MessageBox.Show(rm.GetString("msg_no_project"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			AdsConnection Connection = new AdsConnection();
			Connection.ConnectionString = "data source=" + cPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			Connection.Open();

			AdsCommand Command = Connection.CreateCommand();
			Command.CommandText = "select * from tbliste order by sort";
			AdsExtendedReader reader = Command.ExecuteExtendedReader();

			oLv.Items.Clear();
			ImageList IL = new ImageList();
			IL.Images.Add("Book", Resources.FolderClosed_grey_16x);
			IL.Images.Add("oBook", Resources.FolderOpened_grey_16x);
			IL.Images.Add(new Icon("Blatt.ICO"));
			IL.Images.Add(new Icon("Macro.ICO"));
			IL.Images.Add(new Icon("Blatt3.ICO"));
			IL.Images.Add(new Icon("Blatt4.ICO"));
			IL.Images.Add(new Icon("Vorlage.ICO"));
			IL.Images.Add(new Icon("MacroundKbt.ICO"));
			IL.Images.Add(new Icon("VorlageMacro.ICO"));
			IL.Images.Add(new Icon("Blatt5.ICO"));
			IL.Images.Add(new Icon("Link.ICO"));
			IL.Images.Add(new Icon("LinkMacro.ICO"));
			IL.Images.Add(new Icon("VBA.ICO"));
			IL.Images.Add(new Icon("WFORM.ICO"));
			IL.Images.Add(new Icon("TBFORM.ICO"));

			oLv.SmallImageList = IL;
			// A width of -2 makes the ListView size the first column automatically.
			oLv.Columns[0].Width = -2;
			while (reader.Read())
			{
				ListViewItem iTem = new ListViewItem { Text = (reader["BEZ"]).ToString().TrimEnd(), Tag = reader["TBNR"], ImageIndex = (int)FillLvIcons(reader) };
				iTem.SubItems.Add(Globals.cQuellPfad);
				iTem.SubItems.Add((reader["DBNAME"]).ToString().TrimEnd());
				iTem.SubItems.Add((reader["NR"]).ToString().TrimEnd());
				if ((reader["CHK"]).ToString() == "1")
				{
					iTem.Checked = true;
				}
				oLv.Items.Add(iTem);
			}
			GlobalMethods.CloseDataServer(Connection, reader, Command);
			if (oLv.Items.Count > 0)
			{
				oLv.Items[0].Selected = true;
				oLv.Items[0].EnsureVisible();
				oLv.Focus();
			}
		}


		/// <summary>
		/// Exports the TXT blob of source record cTxtNr to tbListe.zip in the user path, unpacks it
		/// with unzipTbListe and shows the resulting tbListe in lvTbl. cTxtNr must be numeric, or
		/// Convert.ToInt32 throws. A failed export or unzip returns false. An exception during
		/// export shows a message, calls GlobalMethods.New_TbListe and still fills the preview and
		/// returns true.
		/// </summary>
		private bool FillTbListe(string cTxtNr, ListView lvTbl)
		{
			int nTxtNr = Convert.ToInt32(cTxtNr);

			AdsDataReader dreader = SearchTxtNr(cTxtNr, Globals.cQuellPfad, Globals.ctmDatabase);
			if (!dreader.HasRows)
			{
				MessageBox.Show(rm.GetString("msg_no_ds_found"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			dreader.Read();

			string cTempFile = Globals.cUserPath + @"\tbListe.zip";
			try
			{
				if (ExportBlob(dreader, cTempFile, "TXT"))
				{
					dreader.Close();
					if (!unzipTbListe(2, Globals.cUserPath))
					{
						MessageBox.Show("Unzip Error tbListe.zip");
						return false;
					}
				}
				else
				{
					MessageBox.Show("Export Error tbListe.zip");
					return false;
				}
			}
			catch
			{
				dreader.Close();
				MessageBox.Show("Error exporting tbliste.zip");
				GlobalMethods.New_TbListe();
			}
			FillTblVorschau(lvTbl, Globals.cUserPath);
			return true;
		}

		/// <summary>
		/// Exports source record cTxtNr's TXT blob to tm_Text.txt and inserts one LV item for each
		/// ";"-separated entry. Each entry is "|"-separated: a marker character plus text, then the
		/// value stored in Tag. "+Brief|12" becomes a checked item "Brief" with Tag "12". Each
		/// entry needs non-empty text and a second field, or GetValue or Substring throws. New
		/// items take the image index of the selected TV node.
		/// </summary>
		private bool PreViewTbListe(string cTxtNr)
		{
			int nTxtNr = Convert.ToInt32(cTxtNr);

			AdsDataReader dreader = SearchTxtNr(cTxtNr, Globals.cQuellPfad, Globals.ctmDatabase);
			if (!dreader.HasRows)
			{
				dreader.Close();
				MessageBox.Show(rm.GetString("msg_no_ds_found"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			dreader.Read();

			string cWordVorlage = dreader["WORDVRL"].ToString();
			string cFilestring = Globals.cTempPfad + @"\tm_Text.txt";
			ExportBlob(dreader, cFilestring, "TXT");
			dreader.Close();

			// Encoding.Default reads the file with the system's ANSI code page.
			string[] lines = File.ReadAllText(cFilestring, Encoding.Default).Split(";".ToCharArray());
			Array anArray;
			ListViewItem SelectedLvIt;
			ListViewItem NewLv2 = new ListViewItem();
			LV.Focus();
			foreach (var line in lines)
			{
				anArray = line.ToString().Split("|".ToCharArray());
				NewLv2 = new ListViewItem();
				NewLv2.Text = anArray.GetValue(0).ToString();
				NewLv2.Tag = anArray.GetValue(1);
				if (NewLv2.Text.Substring(0, 1) == "+")
				{
					NewLv2.Checked = true;
				}
				NewLv2.Text = NewLv2.Text.Substring(1);
				if (LV.Items.Count == 0 || LV.SelectedItems.Count == 0)
				{
					LV.Items.Add(NewLv2);
				}
				else
				{
					SelectedLvIt = LV.SelectedItems[0];
					LV.Items.Insert(SelectedLvIt.Index + 1, NewLv2);
				}

				LV.Items[0].Selected = true;
				LV.Items[NewLv2.Index].Selected = true;
				LV.Items[NewLv2.Index].ImageIndex = TV.SelectedNode.ImageIndex;
				LV.Items[NewLv2.Index].EnsureVisible();
			}
			LV.Focus();
			return true;
		}

		/// <summary>
		/// Sorts NodesCollection in place by text, ascending or descending. An empty collection is
		/// replaced by the sibling nodes of TV's selected node; if there is no selection or no
		/// parent, the exception is caught and the method returns. Nodes with ImageIndex 0 or 1 are
		/// compared with "!" before their text, so they group ahead of text that starts with a
		/// letter or digit. Globals.lVorschau is false while nodes move.
		/// </summary>
		public void SortNodes(System.Windows.Forms.TreeNodeCollection NodesCollection, bool lAscending)
		{
			if (NodesCollection.Count == 0)
			{
				try
				{
					NodesCollection = TV.SelectedNode.Parent.Nodes;
				}
				catch
				{
					return;
				}
			}
			Globals.lVorschau = false;

			// Exchange sort: node i is compared with each node from the end down to i+1 and
			// swapped when out of order. Ascending [C,A,B] first swaps C and B to give [B,A,C],
			// then B and A to give [A,B,C].
			for (int i = 0; i <= NodesCollection.Count; i++)
			{
				int last = NodesCollection.Count;
				while (last > i)
				{
					last--;

					TreeNode firstNode = NodesCollection[i];
					TreeNode secondNode = NodesCollection[last];
					string cfirstNode;
					string csecondNode;
					if (firstNode.ImageIndex > 1)
					{
						cfirstNode = firstNode.Text;
					}
					else
					{
						cfirstNode = "!" + firstNode.Text;
					}
					if (secondNode.ImageIndex > 1)
					{
						csecondNode = secondNode.Text;
					}
					else
					{
						csecondNode = "!" + secondNode.Text;
					}
					// property Sorted has its shortcommings: Sorting "AA", "Aa", "aa" couldn't be done.
					int comp = cfirstNode.CompareTo(csecondNode);
					if ((lAscending && comp > 0) || (!lAscending && comp < 0))
					{
						// Both nodes are removed before reinserting; since i is less than last,
						// inserting at i and then at last puts each node at the other's former
						// position.
						NodesCollection.Remove(firstNode);
						NodesCollection.Remove(secondNode);
						NodesCollection.Insert(i, secondNode);
						NodesCollection.Insert(last, firstNode);
					}
				}
			}
			Globals.lVorschau = true;
		}

		/// <summary>
		/// Same exchange sort as SortNodes, including the fallback to the selected node's siblings
		/// and the lVorschau toggle, but it compares plain node text with no grouping by
		/// ImageIndex.
		/// </summary>
		public void SortCats(System.Windows.Forms.TreeNodeCollection NodesCollection, bool lAscending)
		{
			if (NodesCollection.Count == 0)
			{
				try
				{
					NodesCollection = TV.SelectedNode.Parent.Nodes;
				}
				catch
				{
					return;
				}
			}
			Globals.lVorschau = false;

			for (int i = 0; i <= NodesCollection.Count; i++)
			{
				int last = NodesCollection.Count;
				while (last > i)
				{
					last--;

					TreeNode firstNode = NodesCollection[i];
					TreeNode secondNode = NodesCollection[last];
					int comp = firstNode.Text.CompareTo(secondNode.Text);
					if ((lAscending && comp > 0) || (!lAscending && comp < 0))
					{
						NodesCollection.Remove(firstNode);
						NodesCollection.Remove(secondNode);
						NodesCollection.Insert(i, secondNode);
						NodesCollection.Insert(last, firstNode);
					}
				}
			}
			Globals.lVorschau = true;
		}
	}
}
