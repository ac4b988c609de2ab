/*
 * Works on the tmGenerator table in the Advantage database at Globals.cUserPath: it prints the
 * checked entries into a new Word document, refreshes every entry from its source database and can
 * reload linked document files into the TXT column, and stores list checkbox changes in CHK. Each
 * method opens its own shared connection from Globals.cUserPath and Globals.AdsServerType and
 * closes it before it returns. PshUpdate_click asks for confirmation, runs the refresh and then
 * reloads the tab with FillTab1.
 */
using Advantage.Data.Provider;
using System;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;

namespace tManager
{
	partial class Form1
	{
		/// <summary>
		/// Reads only rows with CHK '1', ordered by SORT, and returns before Word is touched when
		/// there are none.
		/// </summary>
		private void GenerateNameList()
		{
			#region Variablendeklaration
			AdsConnection oConnection1 = new AdsConnection();
			AdsConnection oConnection = new AdsConnection();
			oConnection.ConnectionString =
				"data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			oConnection.Open();
			AdsCommand oCommand = oConnection.CreateCommand();
			oCommand.CommandText = "select * from tmGenerator WHERE CHK = '1' Order by SORT ";
			AdsDataReader oReader = oCommand.ExecuteReader();
			#endregion

			//-- Kein Datensatz
			if (!oReader.HasRows)
			{
				oConnection1.Close();
				GlobalMethods.CloseDataServer(oConnection, null, oCommand);
				return;
			}

			//-- Word Objekt
			dynamic oWord;
			try
			{
				// If no Word object is returned, or any of the document setup below throws, the
				// database objects are released and the method returns without printing.
				oWord = GlobalMethods.GetWordObjekt(true, this, tmEditor1);
				if (oWord == null)
				{
					oConnection.Close();
					GlobalMethods.CloseDataServer(oConnection1, oReader, oCommand);
					return;
				}
				//-- Neue Seite
				oWord.Documents.Add();

				oWord.Visible = true;
				//-- Überschriften
				oWord.Selection.Font.Grow();
				oWord.Selection.Font.Grow();

				oWord.Selection.TypeText(rm.GetString("cap_doc_header") + " " + vrlName.Text.TrimEnd());
				oWord.Selection.TypeParagraph();

				oWord.Selection.TypeParagraph();
			}
			catch
			{
				oWord = null;
				MessageBox.Show(
					rm.GetString("msg_no_word"),
					rm.GetString("msg_error"),
					MessageBoxButtons.OK, MessageBoxIcon.Warning,
					MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification
				);
				oConnection.Close();
				GlobalMethods.CloseDataServer(oConnection1, oReader, oCommand);
				return;
			}
			string cKurzbez = "";
			tmEditor1.NewDoc();
			string cName, cDatum;
			MsgInfo msg = ShowMessage(rm.GetString("msg_tb_transfer"));
			try
			{
				while (oReader.Read())
				{
					string cVrl = oReader["WORDVRL"].ToString().TrimEnd();
					// Only rows whose ART is "1" or empty are sent to the Word macro
					// tm_print_Baustein2 as name, short name and date, and rows of every other
					// kind are skipped.
					if (oReader["ART"].ToString() == "1" || oReader["ART"].ToString() == "")
					{
						cName = oReader["BEZ"].ToString().TrimEnd();
						cKurzbez = oReader["KURZBEZ"].ToString().TrimEnd();
						cDatum = oReader["DATUM"].ToString().TrimEnd();
						oWord.Run("tm_print_Baustein2", cName, cKurzbez, cDatum);
					}
				}
			}
			finally
			{
				// The progress message and the connections are released even when a macro call
				// throws.
				msg.Close();

				oConnection.Close();
				GlobalMethods.CloseDataServer(oConnection1, oReader, oCommand);
			}

			//-- Word freisetzen
			oWord = null;
			GlobalMethods.ShowWord();
		}

		private void PshUpdate_click(System.Object sender, System.EventArgs e)
		{
			if (MessageBox.Show(rm.GetString("msg_tbl_update"), rm.GetString("msg_question"),
				MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) ==
				System.Windows.Forms.DialogResult.No)
			{
				return;
			}

			Update_tmGenerator();
			FillTab1("tmGenerator");
		}
		/// <summary>
		/// Uses an extended reader so that each tmGenerator row can be locked, changed and written
		/// back in place while it is read.
		/// </summary>
		private void Update_tmGenerator()
		{
			#region Variablendeklaration
			AdsConnection oConnection = new AdsConnection();
			oConnection.ConnectionString =
				"data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			oConnection.Open();
			AdsCommand oCommand = oConnection.CreateCommand();
			oCommand.CommandText = "Select * from tmGenerator";
			AdsExtendedReader oReader = oCommand.ExecuteExtendedReader();
			#endregion

			//-- Kein Datensatz
			if (!oReader.HasRows)
			{
				GlobalMethods.CloseDataServer(oConnection, oReader, oCommand);
				return;
			}
			tmEditor1.NewDoc();

			string txtpfad;
			string dbName;
			AdsDataReader serchReader;
			bool netwErr = false;
			while (oReader.Read())
			{
				// Reset for every row, so a redirected source path is written back only for the
				// row whose file was missing.
				netwErr = false;
				// External files (ART 7) have no source record; the pass below reloads them.
				if (oReader["ART"].ToString() == "7") continue;
				string txtNr = oReader["NR"].ToString().TrimEnd();
				txtpfad = oReader["DBPFAD"].ToString().TrimEnd();
				dbName = oReader["DBNAME"].ToString().TrimEnd();
				var dbFile = txtpfad + "\\" + dbName + ".adt";
				// The source file is DBPFAD + "\" + DBNAME + ".adt", e.g. "C:\Data" and "texts"
				// give "C:\Data\texts.adt". If it is missing, the user may switch to
				// Globals.cQuellPfad and Globals.ctmDatabase. Answering No keeps the original path
				// for the search.
				if (!File.Exists(dbFile))
				{
					if (MessageBox.Show(rm.GetString("msg_update_not_found") + "\r\n\r\n" + dbFile + " => "
						+ Globals.cQuellPfad + "\\" + Globals.ctmDatabase, rm.GetString("msg_error"),
						MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
					{
						txtpfad = Globals.cQuellPfad;
						dbName = Globals.ctmDatabase;
						netwErr = true;
					}
				}

				// Only the first row of the search result is used to overwrite the generator row.
				serchReader = SearchTxtNr(txtNr, txtpfad, dbName);
				if (serchReader != null && serchReader.HasRows)
				{
					serchReader.Read();

					try
					{
						oReader.LockRecord();
						oReader["BEZ"] = serchReader["BEZ"].ToString().TrimEnd();
						oReader["ABHAENG"] = serchReader["ABHAENG"].ToString().TrimEnd();
						oReader["WORDMAKRO"] = serchReader["WORDMAKRO"].ToString().TrimEnd();
						oReader["WORDVRL"] = serchReader["WORDVRL"].ToString().TrimEnd();
						oReader["PH"] = serchReader["PH"].ToString().TrimEnd();
						oReader["DL"] = serchReader["DL"].ToString().TrimEnd();
						oReader["FORM"] = serchReader["FORM"];
						oReader["COMMENT"] = serchReader["COMMENT"];
						oReader["TXT"] = serchReader["TXT"];
						oReader["VRL"] = serchReader["VRL"];
						// The source column KUERZEL feeds the generator column KURZBEZ.
						oReader["KURZBEZ"] = serchReader["KUERZEL"];
						oReader["DATUM"] = serchReader["DATUM"].ToString();
						// After a redirect, the new location is stored in the row so that later
						// runs look there directly.
						if (netwErr)
						{
							oReader["DBNAME"] = dbName;
							oReader["DBPFAD"] = txtpfad;
						}
						oReader.UnlockRecord();
						oReader.WriteRecord();
					}
					catch
					{
						MessageBox.Show("Updating Error", "Attention");
					}
				}
				else
				{
					MessageBox.Show("Not Found: " + oReader["BEZ"].ToString().TrimEnd(), "Attention");
				}
				// The search reader is closed for every row, whether or not a match was found.
				serchReader?.Close();
			}

			// The second pass, which reloads document files, runs only when Globals.lCopy is set.
			if (!Globals.lCopy)
			{
				GlobalMethods.CloseDataServer(oConnection, oReader, oCommand);
				return;
			}
			oReader.Close();
			// This query does not skip ART 7, so external files are reloaded here from their
			// DOKPFAD.
			oCommand.CommandText = "SELECT ART, DOKPFAD, TXT, Bez FROM tmGenerator where ifNull(DOKPFAD,'') <> ''";
			oReader = oCommand.ExecuteExtendedReader();

			string copyPath;
			string errors = "";
			if (oReader.HasRows)
			{
				while (oReader.Read())
				{
					try
					{
						copyPath = oReader["DOKPFAD"].ToString().TrimEnd();
						if (string.IsNullOrEmpty(copyPath))
							continue;
						// The stored path is first resolved through GetVkpDatei, and ImportBlob
						// then loads that file into the TXT column.
						copyPath = GlobalMethods.GetVkpDatei(copyPath);
						oReader.LockRecord();
						ImportBlob(oReader, copyPath, "TXT");
						oReader.UnlockRecord();
						oReader.WriteRecord();
					}
					catch
					{
						// Failing rows are collected by BEZ, each followed by CRLF. An empty BEZ
						// adds only "\r\n" (length 2), so the check below shows the list only when
						// at least one name is non-empty.
						errors = errors + oReader["BEZ"].ToString().TrimEnd() + "\r\n";
					}
				}
			}
			oReader.Close();
			oConnection.Close();
			AdsConnection.FlushConnectionPool();
			oCommand.Unprepare();
			if (errors.Length > 2)
				MessageBox.Show("Import errors:\r\n" + errors);
		}

		private void LV_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// Ignored while llvCheckbox is false, so programmatic filling of the list does not
			// write to the database.
			if (!llvCheckbox)
				return;
			string sItem;
			// CurrentValue holds the state before the click, so a checked item becomes ""
			// (unchecked) and any other state becomes "1".
			if (e.CurrentValue.ToString() == "Checked")
				sItem = "";
			else
				sItem = "1";

			AdsConnection oConnection = new AdsConnection();
			oConnection.ConnectionString =
				"data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			oConnection.Open();

			AdsCommand oCommand = oConnection.CreateCommand();
			oCommand.CommandText = "UPDATE tmGenerator SET CHK = '" + sItem + "' WHERE TBNR = :TBNR";
			// The row is identified by the TBNR kept in the list item's Tag and passed as a
			// parameter.
			oCommand.Parameters.Add(new AdsParameter("TBNR", LV.Items[e.Index].Tag));
			try
			{
				oCommand.ExecuteExtendedReader().Close();
				oConnection.Close();
				AdsConnection.FlushConnectionPool();
			}
			catch
			{
				// The event is not cancelled, so the list shows the new check state even when it
				// could not be stored.
				MessageBox.Show(rm.GetString("msg_no_check"), rm.GetString("msg_information"));
			}
		}

		private void Click_CopyClp(System.Object sender, System.EventArgs e)
		{
			tmEditor1.CopyToClipboard();
		}
		private void Click_InFront(System.Object sender, System.EventArgs e)
		{
			// Flips the window's always-on-top state by passing ActivateInfront the opposite of
			// the current TopMost.
			if (this.TopMost)
				ActivateInfront(false);
			else
				ActivateInfront(true);
		}
	}
}
