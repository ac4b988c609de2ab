/*
 * Serves the main form with helpers for text-block records: choosing a tree icon from a record's
 * flags, moving BLOB fields between data readers and files in 2048-byte chunks, zipping and
 * unzipping the table files that hold combination lists, and checking or upgrading the text-block
 * table. CheckDatabase drives the upgrade path. When the table has fewer columns than MainFields,
 * it backs up the table files, copies in new ones, bulk-inserts the old rows, rebuilds the index,
 * and then calls UpdateOldKombiTexte and UpdateOldDocLink. UpdateOldKombiTexte reads each old list
 * with ExportBlob, fills a tbListe table, packs it with zipTbListe and writes the zip back with
 * ImportBlob. The methods share state through Globals, such as cTempPfad, cLastExport, cVkpPfad
 * and the ADS server type used in every connection string.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using System.Media;
using System.Resources;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using Advantage.Data.Provider;
using Ionic.Zip;
using Ini;

namespace tManager
{
	public partial class Form1 : Form
	{
		// For setting the item Icons
		public void SetItemIcon(AdsDataReader reader, TreeNode TvNode)
		{
			int IconIndex = TvNode.ImageIndex;
			string cExitChar = reader["TXTFLD"].ToString();
			string wordMakroName = reader["WORDMAKRO"].ToString().TrimEnd(Array.Empty<char>());
			int FormVar = 0;
			// An empty FORM value counts as 0. A non-empty, non-numeric value makes
			// Convert.ToInt32 throw, and nothing in this method catches it.
			if (string.IsNullOrEmpty(reader["FORM"].ToString()))
			{
				FormVar = 0;
			}
			else
			{
				FormVar = Convert.ToInt32(reader["FORM"]);
			}

			// This assignment replaces the node's previous ImageIndex, so the icon depends only on
			// the record. Each later check may override the value, so the last matching rule wins.
			IconIndex = cExitChar == "X" ? 2 : 0; // Exit Text?
			if (FormVar > 0)
			{
				IconIndex = 14; // Standard Form
			}

			// cExitChar is reused here for the trimmed ART code. TrimEnd with an empty array
			// strips trailing whitespace, such as the padding of fixed-width fields.
			cExitChar = reader["ART"].ToString().TrimEnd(Array.Empty<char>());
			switch (cExitChar)
			{
				case "2":
					IconIndex = 4; // Textkombination
					if (!string.IsNullOrEmpty(wordMakroName))
					{
						// Worked example: ART "2" with WORDMAKRO "M", VRL "0", empty WORDVRL and
						// DL "1" gets 7 here. The link branches below are skipped because the
						// macro branch excludes 7, and the mail check then turns it into 11.
						IconIndex = 7; // Textkombination mit Makro                                                                     
                    }
					break;
				case "3":
					IconIndex = 5; // Textvariable
					break;
				case "4":
					IconIndex = 12; // Tabellenvorlage
                    break;
			}

			// Standard Document Link?
            if (reader["VRL"].ToString() == "1" && reader["WORDMAKRO"].ToString().TrimEnd(Array.Empty<char>()).Length > 0)
			{
				// The linked-and-record case takes precedence over the other two branches of this
				// chain. The mail and search-field checks below can still replace it.
				IconIndex = 8; // Textkombination(link) und aufzeichnen
            }
            else if (GetVkpCheck(reader["WORDVRL"].ToString(), reader["VRL"].ToString())) // Verknüpfung
            {
                // GetVkpCheck is also true when VRL is "1". That case only reaches this branch
                // when WORDMAKRO is empty, because the first branch catches it otherwise.
                IconIndex = 6; // Textkombination (Vorlagenabhaengig)                                
            }
            else if (reader["WORDMAKRO"].ToString().TrimEnd(Array.Empty<char>()) != "" && IconIndex != 7 && IconIndex != 12) // Makro
            {
                // Icons 7 and 12 are excluded so that a combination with a macro or a table
                // template keeps its more specific icon.
                IconIndex = 3; // Nur Makro
            }

            // Mail Link?
            if (reader["DL"].ToString().TrimEnd(Array.Empty<char>()) == "1")
			{
				// This uses the macro name trimmed at the start of the method, so a WORDMAKRO made
				// only of spaces counts as empty.
				if (!string.IsNullOrEmpty(wordMakroName))
				{
					IconIndex = 11; // Mail Text and Record
				}
				else
				{
					IconIndex = 10; // Mail Text Block
				}
			}

			// Searchfield?
            if (reader["ART"].ToString().TrimEnd(Array.Empty<char>()) == "6")
            {
                // A search field (ART "6") always ends with icon 13, whatever was chosen above.
                IconIndex = 13; // Suchfeld
            }

            // The node is written once, after all the rules have run.
            TvNode.ImageIndex = IconIndex;
		}

		/// <summary>
		/// Looks up a text number and, only for a search-field record (ART "6"), returns the path
		/// of tmdocCreator.docx in the user folder. The return value is "" when no row is found,
		/// when the record is another kind, when the copy fails or when any exception occurs. With
		/// an empty WORDVRL the path is returned without copying anything to it.
		/// </summary>
		public string WordFormSearch(string cTxtNr, string cDatabase)
		{
			AdsDataReader reader;
			reader = SearchTxtNr(cTxtNr, Globals.cQuellPfad, cDatabase);
			if (!reader.HasRows) return "";
			try
			{
				reader.Read();
				if (reader["ART"].ToString() == "6")
				{
					string cVorlage = reader["WORDVRL"].ToString().TrimEnd(Array.Empty<char>());
					string tempdotx = Globals.cUserPath + @"\tmdocCreator.docx";
					if (!string.IsNullOrEmpty(cVorlage))
					{
						// The stored template name is passed through GlobalMethods.GetVkpDatei,
						// and its result is used as the source path of the copy.
						cVorlage = GlobalMethods.GetVkpDatei(cVorlage);
						try
						{
							// Overwrite is enabled, so a tmdocCreator.docx left from an earlier
							// call is replaced.
							File.Copy(cVorlage, tempdotx, true);
						}
						catch
						{
							MessageBox.Show(rm.GetString("msg_no_kopie"), "Error 120013");
							return "";
						}
					}
					return tempdotx;
				}
			}
			catch
			{
				// ignored
			}
            return "";
		}

		/// <summary>
		/// Returns true when the VRL flag is "1" or the template name starts with "X" or "$".
		/// Examples: ("$a","0") gives true, ("a","0") gives false, ("","0") gives false, and ("",
		/// "1") gives true before Length is checked. A null cVorlage throws unless the flag is "1".
		/// </summary>
		public bool GetVkpCheck(string cVorlage, string cVrlFlag)
		{
			if (cVrlFlag == "1") return true;
			if (cVorlage.Length == 0) return false;
			bool returnValue;
			string cKey = cVorlage.Substring(0, 1);
			if (cKey == "X" || cKey == "$" || cVrlFlag == "1")
			{
				returnValue = true;
			}
			else
			{
				returnValue = false;
			}
			return returnValue;
        }


        /// <summary>
        /// Returns true only for a template name starting with "+" or "$", and false for an empty
        /// name. The single | evaluates both comparisons, which gives the same result as || here.
        /// </summary>
        public bool GetVkpPfadCheck(string cVorlage)
        {
            if (cVorlage.Length == 0) return false;
            bool returnValue;
            string cKey = cVorlage.Substring(0, 1);
            if (cKey == "+" | cKey == "$")
            {
                returnValue = true;
            }
            else
            {
                returnValue = false;
            }
            return returnValue;
        }

        /// <summary>
        /// Copies one BLOB field of the current row into a file and returns false when the field's
        /// text is empty or the file or first read cannot be set up. An empty Output selects
        /// tm_Text.rtf in the temp folder. The reader must already be positioned on a row.
        /// </summary>
        public static bool ExportBlob(AdsDataReader reader, string Output, string cField)
		{
			const int BUFFER_SIZE = 2048;
			long retVal;
			long startIndex = 0;
			var buffer = new byte[BUFFER_SIZE];
			string cFile;

			if (reader[cField].ToString().Length == 0) return false;
			if (Output.Length == 0)
			{
				cFile = string.Concat(Globals.cTempPfad, "\\tm_Text.rtf");
			}
			else
			{
				cFile = Output;
			}

			// cLastExport is set before the file is opened, so it holds the target path even when
			// the export then fails.
			Globals.cLastExport = cFile.TrimEnd(Array.Empty<char>());
			FileStream outStream;
			BinaryWriter SQLWriter;
			int fieldOrdinal;
			try
			{
				// FileMode.Create truncates any existing file of that name.
				outStream = new FileStream(cFile, FileMode.Create, FileAccess.Write);
				SQLWriter = new BinaryWriter(outStream);
				startIndex = 0;
				fieldOrdinal = reader.GetOrdinal(cField);
				retVal = reader.GetBytes(fieldOrdinal, startIndex, buffer, 0, BUFFER_SIZE);
			}
			catch
			{
				MessageBox.Show("Error exporting text block", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
				return false;
			}
			// A full 2048-byte read means more data may follow, and the first short read ends the
			// loop. Example: a 5000-byte field is read as 2048, 2048 and 904 bytes. A field of
			// exactly 4096 bytes ends with a read of 0.
			while (retVal == BUFFER_SIZE)
			{
				SQLWriter.Write(buffer);
				SQLWriter.Flush();
				startIndex += BUFFER_SIZE;
				retVal = reader.GetBytes(fieldOrdinal, startIndex, buffer, 0, BUFFER_SIZE);
			}
			// Only the valid part of the last read is written. A final read of 0 bytes writes
			// nothing, so stale buffer contents never reach the file.
			SQLWriter.Write(buffer, 0, (int)retVal);
			SQLWriter.Flush();
			SQLWriter.Close();
			outStream.Close();
			return true;
		}

		/// <summary>
		/// Uses the same chunked algorithm as ExportBlob, but for any IDataReader, with a plain
		/// message box on failure.
		/// </summary>
		public static bool ExportSqlBlob(IDataReader reader, string Output, string cField)
		{
			const int BUFFER_SIZE = 2048;
			long retVal;
			long startIndex = 0;
			var buffer = new byte[BUFFER_SIZE];
			string cFile;
			if (reader[cField].ToString().Length == 0)
			{
				return false;
			}
			if (Output.Length == 0)
			{
				cFile = Globals.cTempPfad + @"\tm_Text.rtf";

			}
			else
			{
				cFile = Output;
			}
			Globals.cLastExport = cFile.TrimEnd(Array.Empty<char>());
			FileStream outStream;
			BinaryWriter SqlWriter;
			int fieldOrdinal;
			try
			{
				outStream = new FileStream(cFile, FileMode.Create, FileAccess.Write);
				SqlWriter = new BinaryWriter(outStream);
				startIndex = 0;
				fieldOrdinal = reader.GetOrdinal(cField);
				retVal = reader.GetBytes(fieldOrdinal, startIndex, buffer, 0, BUFFER_SIZE);
			}
			catch
			{
				MessageBox.Show("Error exporting text block", "Error");
				return false;
			}
			while (retVal == BUFFER_SIZE)
			{
				SqlWriter.Write(buffer);
				SqlWriter.Flush();
				startIndex += BUFFER_SIZE;
				retVal = reader.GetBytes(fieldOrdinal, startIndex, buffer, 0, BUFFER_SIZE);
			}
			SqlWriter.Write(buffer, 0, (int)retVal);
			SqlWriter.Flush();
			SqlWriter.Close();
			outStream.Close();
			return true;
		}

		public void ImportSqlBlob(IDataReader reader, string Filename, string Field)
		{
			int FileSize = 0;

			const int BUFFER_SIZE = 2048;
			var buffer = new byte[BUFFER_SIZE];
			FileStream inStream = new FileStream(Filename, FileMode.Open, FileAccess.Read);
			BinaryReader SqlReader = new BinaryReader(inStream);
			Convert.ToInt32(inStream.Length);
			int fieldOrdinal = reader.GetOrdinal(Field);
			buffer = SqlReader.ReadBytes(BUFFER_SIZE);

			while (buffer.Length == BUFFER_SIZE)
			{
				buffer = SqlReader.ReadBytes(BUFFER_SIZE);
				FileSize += BUFFER_SIZE;
			}
			SqlReader.Close();
			inStream.Close();
		}

		/// <summary>
		/// Reads the whole file into one array. The length is cast to int, so the file has to fit
		/// in a single byte array.
		/// </summary>
		public byte[] GetSQLBlob(IDataReader reader, string Filename, string Field)
		{
			FileStream inStream = new FileStream(Filename, FileMode.Open, FileAccess.Read);
			BinaryReader SqlReader = new BinaryReader(inStream);
			byte[] aBlob = SqlReader.ReadBytes((int)inStream.Length);
			SqlReader.Close();
			inStream.Close();
			return aBlob;
		}

        /// <summary>
        /// File.Create replaces an existing file. Any exception while creating or writing yields
        /// false.
        /// </summary>
        protected bool SaveData(string FileName, byte[] Data)
        {
            try
            {
                BinaryWriter bw = new BinaryWriter(File.Create(FileName));
                bw.Write(Data);
                bw.Flush();
                bw.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

		/// <summary>
		/// With nArt 1 the four tmGenerator files are added, otherwise the three tbListe files. All
		/// of them are taken from the directory of cDatei and stored at the archive root, because
		/// the directory-in-archive argument is empty. Any exception, such as a missing file,
		/// returns false.
		/// </summary>
		public bool zipTbListe(string cDatei, byte nArt)
		{
			string cPath = Path.GetDirectoryName(cDatei);
			try
			{
				using (ZipFile zip = new ZipFile())
				{
					if (nArt == 1) // TMGenerator
					{
						zip.AddFile(cPath + @"\tmGenerator.adt", "");
						zip.AddFile(cPath + @"\tmGenerator.adm", "");
						zip.AddFile(cPath + @"\tmGenerator.adi", "");
						zip.AddFile(cPath + @"\tmGenerator.xml", "");
						zip.Save(cDatei);
					}
					else
					{
						zip.AddFile(cPath + @"\tbListe.adt", "");
						zip.AddFile(cPath + @"\tbListe.adm", "");
						zip.AddFile(cPath + @"\tbListe.adi", "");
						zip.Save(cDatei);
					}
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// cPath is joined directly to names that start with a backslash, so it must not end with a
		/// separator. Leftover .tmp files are removed before extraction, and any failure to delete
		/// them aborts with false.
		/// </summary>
		public bool unzipTbListe(byte nArt, string cPath)
		{
			string cDatei;
			string cZTemp;
			string cZTemp2;
			if (nArt == 1) // Von Tm Generator
			{
				cDatei = @"\tmGenerator.zip";
				cZTemp = @"\tmGenerator.adt.tmp";
				cZTemp2 = @"\tmGenerator.xml.tmp";
			}
			else
			{
				cDatei = @"\tbListe.zip";
				cZTemp = @"\tbListe.adt.tmp";
				cZTemp2 = @"\tbListe.xml.tmp";
			}

			if (!File.Exists(cPath + cDatei))
			{
				MessageBox.Show("No Zip file found!");
				return false;
			}

			if (File.Exists(cPath + cZTemp))
			{
				try
				{
					// Sicherstellen dass TMP-Datei gelöescht wird
					File.Delete(cPath + cZTemp);
				}
				catch
				{
					MessageBox.Show("Can't delete temporary file");
					return false;
				}
			}

			if (File.Exists(cPath + cZTemp2))
			{
				try
				{
					// Sicherstellen dass TMP-Datei gelöescht wird
					File.Delete(cPath + cZTemp2);
				}
				catch
				{
					MessageBox.Show("Can't delete temporary file 2");
					return false;
				}
			}


			// Every entry is extracted into cPath, replacing existing files. The first entry that
			// fails to extract stops the loop and returns false.
			using (ZipFile zip = ZipFile.Read(cPath + cDatei))
			{
				foreach (ZipEntry f in zip)
				{
					try
					{
						f.Extract(cPath, ExtractExistingFileAction.OverwriteSilently);
					}
					catch
					{
						MessageBox.Show("Extract Error: " + cPath + cDatei);
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Uses the same extraction as unzipTbListe for an arbitrary zip path, extracting into that
		/// zip's own directory. Only the tmGenerator.adt.tmp leftover is removed first.
		/// </summary>
		public bool unzipFile(string cFile)
		{
			string cZip = cFile;
			string cPath = Path.GetDirectoryName(cFile);
			string cZTemp = cPath + @"\tmGenerator.adt.tmp";
			if (!File.Exists(cFile))
			{
				MessageBox.Show("No Zip file found!");
				return false;
			}

			if (File.Exists(cZTemp))
			{
				try
				{
					// Sicherstellen dass TMP-Datei gelöescht wird
					File.Delete(cZTemp);
				}
				catch
				{
					MessageBox.Show("Can't delete temporary file");
					return false;
				}
			}

			using (ZipFile zip = ZipFile.Read(cFile))
			{
				foreach (ZipEntry f in zip)
				{
					try
					{
						f.Extract(cPath, ExtractExistingFileAction.OverwriteSilently);
					}
					catch
					{
						MessageBox.Show("Extract Error: " + cZip);
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Writes a file into a BLOB field of the current extended-reader row in 2048-byte chunks,
		/// passing the total file size on every SetBytes call.
		/// </summary>
		public void ImportBlob(AdsExtendedReader reader, string Filename, string Field)
		{
			int FileSize = 0;
			int BytePos = 0;

			const int BUFFER_SIZE = 2048;
			var buffer = new byte[BUFFER_SIZE];
			FileStream inStream = new FileStream(Filename, FileMode.Open, FileAccess.Read);
			BinaryReader SqlReader = new BinaryReader(inStream);
			FileSize = Convert.ToInt32(inStream.Length);
			int fieldOrdinal = reader.GetOrdinal(Field);
			buffer = SqlReader.ReadBytes(BUFFER_SIZE);

			// Example: a 5000-byte file is written as 2048 bytes at 0, 2048 at 2048, and then the
			// final 904 at 4096 after the loop. For a 4096-byte file, the final call writes 0
			// bytes at 4096.
			while (buffer.Length == BUFFER_SIZE)
			{
				reader.SetBytes(fieldOrdinal, BytePos, FileSize, buffer, 0, BUFFER_SIZE);
				buffer = SqlReader.ReadBytes(BUFFER_SIZE);
				BytePos += BUFFER_SIZE;
			}
			reader.SetBytes(fieldOrdinal, BytePos, FileSize, buffer, 0, buffer.Length);
			SqlReader.Close();
			inStream.Close();
		}

		/// <summary>
		/// Returns false when the .adt file is missing, when the user declines the upgrade, or when
		/// any upgrade step fails. When the table has at least MainFields columns, it only
		/// recreates a missing index.
		/// </summary>
		private bool CheckDatabase(string cPath, string cTable)
		{
			string cDbFile = cPath + @"\" + cTable + ".adt";
			if (!File.Exists(cDbFile))
			{
				MessageBox.Show(rm.GetString("msg_file_not_found") + cDbFile, rm.GetString("msg_question"));
				return false;
			}
			AdsConnection Connect = new AdsConnection();
			Connect.ConnectionString = "data source= " + cPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			Connect.Open();
			AdsCommand command = Connect.CreateCommand();
			command.CommandText = "select * from [" + cTable + "]";
			AdsDataReader reader = command.ExecuteReader();
			int fieldcount = reader.FieldCount;
			// The first connection is opened only to count columns and is closed right away. The
			// same AdsConnection object is reopened later with the same connection string.
			GlobalMethods.CloseDataServer(Connect, reader, command);
			if (fieldcount < MainFields)
			{
				if (MessageBox.Show(rm.GetString("msg_no_valid_db"),
					rm.GetString("msg_question"),
					MessageBoxButtons.YesNo, MessageBoxIcon.Error) != DialogResult.Yes)
				{
					GlobalMethods.CloseDataServer(Connect, reader, command);
					return false;
				}
				else
				{
					// A companion _VS table gets its NR column changed to TBNR Integer, and then a
					// new AutoInc NR column is added, before the main table is touched.
					string cTblDbfFile = cPath + @"\" + cTable + "_VS.adt";
					Cursor.Current = Cursors.WaitCursor;
					MsgInfo frmMessage = ShowMessage("One Moment please...\r\nUpdate is running");
					if (File.Exists(cTblDbfFile))
					{
						// Altern NR kann nicht signed integer sein
						Connect.ConnectionString = "data source= " + cPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
						Connect.Open();
						command = Connect.CreateCommand();
						command.CommandTimeout = 0;
						command.CommandText = "Alter Table [" + cTable + "_vs] Alter Column NR TBNR Integer";
						reader = command.ExecuteReader();
						reader.Close();
						command.CommandText = "Alter Table [" + cTable + "_vs] Add Column NR AutoInc";
						reader = command.ExecuteReader();
						GlobalMethods.CloseDataServer(Connect, reader, command);
					}

					// The tmp_ copies must succeed before the originals are overwritten. The
					// INSERT further down reads all rows back from the tmp_ table.
					try
					{
						// Sicherheitskopie von #1.adt
						File.Copy(cPath + @"\" + cTable + ".adt", cPath + @"\tmp_" + cTable + ".adt", true);
						File.Copy(cPath + @"\" + cTable + ".adm", cPath + @"\tmp_" + cTable + ".adm", true);
						File.Copy(cPath + @"\" + cTable + ".adi", cPath + @"\tmp_" + cTable + ".adi", true);
					}
					catch
					{
						MessageBox.Show(rm.GetString("msg_no_kopie"), "Error 12009");
						GlobalMethods.CloseDataServer(Connect, reader, command);
						this.Cursor = Cursors.Default;
						frmMessage.Close();
						return false;
					}
					// Only the .adt and .adm come from tmnew in the current directory. The old
					// .adi is deleted next and rebuilt by CreateIndex after the data is copied
					// back.
					try
					{
						// Kopie der neuen von TM11.3 in Benutzerdir
						File.Copy(Directory.GetCurrentDirectory() + @"\tmnew.adt", cPath + @"\" + cTable + ".adt", true);
						File.Copy(Directory.GetCurrentDirectory() + @"\tmnew.adm", cPath + @"\" + cTable + ".adm", true);
					}
					catch
					{
						MessageBox.Show(rm.GetString("msg_no_kopie"), "Error 2010", MessageBoxButtons.OK, MessageBoxIcon.Error);
						this.Cursor = Cursors.Default;
						frmMessage.Close();
						return false;
					}

					// Löschen der Indexdatei
					string cDbIndex = cPath + @"\" + cTable + ".adi";
					if (File.Exists(cDbIndex))
					{
						try
						{
							File.Delete(cDbIndex);
						}
						catch
						{
							MessageBox.Show(rm.GetString("msg_no_file_delete"), "Error 2030", MessageBoxButtons.OK, MessageBoxIcon.Error);
							this.Cursor = Cursors.Default;
							frmMessage.Close();
							return false;
						}
					}

					frmMessage.SetText("Copying...");
					// Inhalt aus tmp DBF inkl. Memo in neue DBF schreiben
					Connect.ConnectionString = "data source= " + cPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
					Connect.Open();
					command = Connect.CreateCommand();
					command.CommandText = "select * from [tmp_" + cTable + "]";
					reader = command.ExecuteReader();
					int FieldCount = reader.FieldCount;
					// The column list comes from the old tmp_ table, so the new table must contain
					// each of those names. Example: columns NR and BEZ give "NR,BEZ".
					string cFields = "";

					// einmal Feldnamen holen
					for (int nFld = 0; nFld < FieldCount; nFld++)
					{
						if (nFld == 0)
						{
							cFields = reader.GetName(nFld);
						}
						else
						{
							cFields = cFields + "," + reader.GetName(nFld);
						}
					}

					command = Connect.CreateCommand();
					command.CommandTimeout = 0;
					// A single INSERT ... SELECT moves all rows, memo fields included.
					// CommandTimeout 0 lets a large table finish without a timeout.
					command.CommandText = "INSERT INTO [" + cTable + "] (" + cFields + ") SELECT " + cFields + " FROM [tmp_" + cTable + "]";
					reader = command.ExecuteReader();
					GlobalMethods.CloseDataServer(Connect, reader, command);

					// A failed index build stops the upgrade before the old combination lists and
					// doc links are converted.
					if (!CreateIndex(cPath, cTable))
					{
						this.Cursor = Cursors.Default;
						frmMessage.Close();
						return false;
					}

					// Alte Kombinationstexte importieren
					UpdateOldKombiTexte(cPath, cTable);
					// Alte DocLink Zugriffe
					UpdateOldDocLink(cPath, cTable);
					frmMessage.Close();
					// When a link path is already configured, the method returns here and the old
					// INI settings are not migrated.
					if (Globals.cVkpPfad.Length > 0)
					{
						// Version 7.3
						// Verknüpfung bzw. Verknüpfung ohne Abfrage hier aufnehmen
						this.Cursor = Cursors.Default;
						return true;
					}
					// Alte Verknüpfung in Userdir aufnehmen, falls vorhanden
					cPath = System.Environment.GetEnvironmentVariable("AppData") + @"\texManager 9";
					if (File.Exists(cPath + @"\tm.ini"))
					{
						IniFile Ini = new IniFile(cPath + @"\TM.INI");
						string cVkpPath = Ini.IniReadValue("PFADE", "VERKNUEPFUNG", "");
						string cDynLink = Ini.IniReadValue("OPTIONEN", "VKPDYN", "0");
						string cOlyVkp = Ini.IniReadValue("OPTIONEN", "VKPALL", "0");
						IniFile IniUser = new IniFile(Globals.cUserPath + @"\TMUSER.INI");
						IniUser.IniWriteValue("PFADE", "VERKNUEPFUNG", cVkpPath);
						IniUser.IniWriteValue("OPTIONEN", "DYNLINK", cDynLink);
						IniUser.IniWriteValue("OPTIONEN", "LINKONLY", cOlyVkp);
						Globals.cVkpPfad = cVkpPath;
						Globals.lDynPath = cDynLink == "1";

					}

				}
			}
			else
			{
				// An up-to-date table only needs its .adi index, which is rebuilt when missing.
				if (!File.Exists(cPath + @"\" + cTable + ".adi"))
				{
					if (!CreateIndex(cPath, cTable))
					{
						MessageBox.Show("Error creating Index " + cTable, "Attention");
						this.Cursor = Cursors.Default;
						return false;
					}
				}
			}
			this.Cursor = Cursors.Default;
			return true;
		}

		/// <summary>
		/// Tests whether a connection to cQuellPfad can be opened. On failure, the exception text
		/// is shown and false is returned.
		/// </summary>
		private bool CheckServer()
		{
			AdsConnection Connect = new AdsConnection();
			Connect.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			try
			{
				Connect.Open();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				Connect.Close();
				return false;
			}
			AdsCommand command = Connect.CreateCommand();
			Connect.Close();
			command.Unprepare();
			return true;
		}

		private void LoadLanguage()
		{
			// The stored language selection defaults to "Sprache" when TMUSER.INI has no TBLANG
			// entry.
			IniFile Ini = new IniFile(Globals.cUserPath + @"\TMUSER.INI");
			string cSel = Ini.IniReadValue("OPTIONEN", "TBLANG", "Sprache");
			Globals.lLanguage = false;
			// Not available in Free Version
			if (Globals.nVersArt < 3)
			{
				tSLangSel.Visible = false;
				return;
			}
			FillLanguage(cSel);
		}

		/// <summary>
		/// For every ART '2' row, the TXT field is exported and parsed as a combination list,
		/// loaded into a fresh tbListe table, zipped, and written back into the same row's TXT
		/// field.
		/// </summary>
		private void UpdateOldKombiTexte(string cPath, string cTable)
		{
			AdsConnection Connect = new AdsConnection();
			Connect.ConnectionString = "data source= " + cPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			Connect.Open();
			AdsCommand command = Connect.CreateCommand();
			command.CommandText = "select * from [" + cTable + "] where ART = '2'";
			AdsExtendedReader reader = command.ExecuteExtendedReader();
			if (!reader.HasRows)
			{
				GlobalMethods.CloseDataServer(Connect, reader, command);
				this.Cursor = Cursors.Default;
				return;
			}

			string cErrText = "";
			string cCheck = "";
			while (reader.Read())
			{
				if (ExportBlob(reader, Globals.cTempPfad + @"\tm_kombi.txt", "TXT"))
				{
					// The exported text is read with code page 437.
					string cInhalt = File.ReadAllText(Globals.cTempPfad + @"\tm_kombi.txt", Encoding.GetEncoding(437));
					// A list that is already a zip (converted by the update) is left as it is.
					if (cInhalt.Length > 0 && !cInhalt.StartsWith("PK\u0003\u0004", StringComparison.Ordinal))
					{
						try
						{
							File.Copy(Globals.WorkDir + @"\tbListe.adt", cPath + @"\tbListe.adt", true);
							File.Copy(Globals.WorkDir + @"\tbListe.adm", cPath + @"\tbListe.adm", true);
							File.Copy(Globals.WorkDir + @"\tbListe.adi", cPath + @"\tbListe.adi", true);
						}
						catch
						{
							MessageBox.Show(rm.GetString("msg_no_kopie"), "Error 120011");
							GlobalMethods.CloseDataServer(Connect, reader, command);
							return;
						}
						AdsConnection ConnectTemp = new AdsConnection();
						ConnectTemp.ConnectionString = "data source= " + cPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
						ConnectTemp.Open();
						AdsCommand command2 = ConnectTemp.CreateCommand();
						// Entries are separated by ';' and fields by '|'. The first field is the
						// name, and a leading '+' sets CHK to "1" and is removed. Each later field
						// overwrites cNrText, so the last one is the number. Example:
						// "+Brief|12;Anlage|7" yields (Brief, CHK "1", 12) and (Anlage, CHK "",
						// 7).
						string[] Liste = cInhalt.Split(';');
						string cNrText;
						string cKombi = "";
						byte nFld;
						foreach (string s in Liste)
						{
							string[] Liste2 = s.Split('|');
							cNrText = cKombi = "";
							nFld = 1;
							foreach (string s2 in Liste2)
							{
								if (nFld == 1)
								{
									cKombi = s2;
									if (cKombi.Length > 0 && cKombi.Substring(0, 1) == "+")
									{
										cCheck = "1";
										cKombi = cKombi.Substring(1);
									}
									else cCheck = "";
								}
								else cNrText = s2;
								nFld++;
							}
							int nNr = 0;
							if (!string.IsNullOrEmpty(cNrText))
							{
								try
								{
									nNr = Convert.ToInt32(cNrText);
								}
								catch
								{
									MessageBox.Show("Es ist ein Fehler beim Konvertieren der Kombinationstexte aufgetreten: " + reader["BEZ"].ToString().TrimEnd(Array.Empty<char>()));
									// This break leaves the loop over entries of this row, so the
									// remaining entries of that list are not inserted. The zip and
									// write-back below still run.
									break;
								}
								// Entries with no number or a number of 0 are skipped without an
								// error message.
								if (nNr > 0)
								{
									try
									{
										cKombi = cKombi.Replace("⌡", "§");
										// Single quotes are doubled because the values are built
										// into the SQL text.
										command2.CommandText = "INSERT INTO TbListe (NR, BEZ,DBPFAD,DBNAME,CHK) VALUES (" + nNr.ToString().TrimEnd(Array.Empty<char>()) + ",'" + cKombi.Replace("'", "''") + "','" + cPath.Replace("'", "''") + "','" + cTable.Replace("'", "''") + "','" + cCheck + "')";
										command2.ExecuteReader().Close();
										// VRL-Flag + Kategorie               
										command2.CommandText = "UPDATE tbListe SET tbListe.VRL = [" + cTable + "].VRL FROM tbListe INNER JOIN [" + cTable + "] ON tbListe.Nr = [" + cTable + "].nr WHERE tbListe.Nr = " + nNr.ToString().TrimEnd(Array.Empty<char>());
										command2.ExecuteReader().Close();
										// Sort update
										command2.CommandText = "UPDATE tbListe SET SORT = Recno()";
										command2.ExecuteReader().Close();
									}
									catch
									{
										// A failed insert or update is collected under its name
										// and reported after all rows are done, instead of
										// stopping the run.
										cErrText = cErrText + cKombi + ",";
									}
								}
							}
						}

						ConnectTemp.Close();
						command2.Unprepare();
						if (!zipTbListe(cPath + @"\tbListe.zip", 2))
						{
							MessageBox.Show("Zip Error: Kombitexte: " + cKombi, "Update Error");
							// This break leaves the loop over all rows, so later ART '2' rows are
							// not converted.
							break;
						}
						// The zip replaces the plain-text list in the TXT field of the row
						// currently being read.
						ImportBlob(reader, cPath + @"\tbListe.zip", "TXT");
						// This clears tbListe.* in the table folder, including the zip, so the
						// next row starts from fresh copies. Files that cannot be deleted are
						// skipped.
						foreach (string tFile in Directory.GetFiles(cPath + "\\", "tbListe.*"))
						{
							try
							{
								File.Delete(tFile);
							}
							catch
							{
								continue;
							}
						}
					}
				}
			}
			if (!string.IsNullOrEmpty(cErrText))
			{
				MessageBox.Show("Error List:\r\n" + cErrText, "Error");
			}

			GlobalMethods.CloseDataServer(Connect, reader, command);
		}

		/// <summary>
		/// Converts old marker values in WordMakro into flags, comparing case-insensitively through
		/// Upper. TM_DOCLINK becomes DL '1' and TM_PLACEHOLDER becomes PH '1', and both clear the
		/// macro. A failure in the first update is reported, and the second still runs.
		/// </summary>
		private void UpdateOldDocLink(string cPath, string cTable)
		{
			AdsConnection Connect = new AdsConnection();
			Connect.ConnectionString = "data source= " + cPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			Connect.Open();
			AdsCommand command = Connect.CreateCommand();
			command.CommandText = "Update [" + cTable + "] set Wordmakro = '', DL = '1' where Upper(WordMakro) = 'TM_DOCLINK'";
			AdsExtendedReader reader = null;
			try
			{
				reader = command.ExecuteExtendedReader();
			}
			catch
			{
				MessageBox.Show("Error while replacing docLink");
			}

			// Change Old Placeholder Marker in Wordmacro Field
			command.CommandText = "Update [" + cTable + "] set Wordmakro = '', PH = '1' where Upper(WordMakro) = 'TM_PLACEHOLDER'";
			reader = null;
			try
			{
				reader = command.ExecuteExtendedReader();
			}
			catch
			{
				MessageBox.Show("Error while replacing Placeholder Fields");
			}
			GlobalMethods.CloseDataServer(Connect, reader, command);
		}

		/// <summary>
		/// Refreshes each tbListe row in the user folder from its source record, found by NR in the
		/// table named by DBNAME under cQuellPfad.
		/// </summary>
		private void UpdateTbListe(object sender, EventArgs e)
		{
			AdsExtendedReader tmReader;
			AdsConnection Connect = new AdsConnection();
			Connect.ConnectionString = "data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
			Connect.Open();
			AdsCommand command = Connect.CreateCommand();
			command.CommandText = "Select * from tbListe";
			tmReader = command.ExecuteExtendedReader();
			if (!tmReader.HasRows)
			{
				GlobalMethods.CloseDataServer(Connect, tmReader, command);
				MessageBox.Show("No Data found!", "Attention");
				return;
			}
			while (tmReader.Read())
			{
				// Rows with NR "0" and a document path are skipped, because they have no source
				// text record to refresh from.
				if ((tmReader["NR"].ToString() == "0") && tmReader["DokPfad"].ToString().TrimEnd(Array.Empty<char>()).Length > 0) continue;
				{
					string cPfad = Globals.cQuellPfad;
					string cDBName = tmReader["DBNAME"].ToString().TrimEnd(Array.Empty<char>());
					AdsDataReader reader = SearchTxtNr(tmReader["NR"].ToString().TrimEnd(Array.Empty<char>()), cPfad, cDBName);
					if (reader.HasRows)
					{
						reader.Read();
						try
						{
							tmReader.LockRecord();
							// BEZ, ABHAENG, WORDMAKRO, WORDVRL, PH and DL are copied trimmed, and
							// FORM and COMMENT are copied as stored.
							tmReader["BEZ"] = reader["BEZ"].ToString().TrimEnd(Array.Empty<char>());
							tmReader["ABHAENG"] = reader["ABHAENG"].ToString().TrimEnd(Array.Empty<char>());
							tmReader["WORDMAKRO"] = reader["WORDMAKRO"].ToString().TrimEnd(Array.Empty<char>());
							tmReader["WORDVRL"] = reader["WORDVRL"].ToString().TrimEnd(Array.Empty<char>());
							tmReader["PH"] = reader["PH"].ToString().TrimEnd(Array.Empty<char>());
							tmReader["DL"] = reader["DL"].ToString().TrimEnd(Array.Empty<char>());
							tmReader["FORM"] = reader["FORM"];
							tmReader["COMMENT"] = reader["COMMENT"];
							tmReader.UnlockRecord();
							tmReader.WriteRecord();
						}
						catch
						{
							// The first failed write stops the whole refresh and closes both
							// readers.
							MessageBox.Show("Updating Error: " + tmReader["BEZ"].ToString().TrimEnd(Array.Empty<char>()), "Attention");
							reader.Close();
							GlobalMethods.CloseDataServer(Connect, tmReader, command);
							return;
						}

					}
					else
					{
						// A missing source record is only reported, and the loop moves on to the
						// next row.
						MessageBox.Show("Not Found: " + tmReader["BEZ"].ToString().TrimEnd(Array.Empty<char>()), "Attention");
					}
					reader.Close();
				}
			}
			GlobalMethods.CloseDataServer(Connect, tmReader, command);
		}

		/// <summary>
		/// Returns true without further checks when tmCPWordCtrl.dotm is present and
		/// tmWordCtrl.dotm is absent. Otherwise the result comes from PrepareWord.
		/// </summary>
		private bool CheckWordStartUp()
		{
			// Neuer tmWordCtrl.dotm hat einen anderen Dateinamen, eine alte kann es auch nicht mehr sein wenn
			// tmCPWordCtrl.dotm nicht vorhanden ist -> Update ist gelaufen. Somit kein weiterer Check und Prepare 
			// Überprüfung notwendig
			if (System.IO.File.Exists(Globals.cWordStartUpPfad + "\\tmCPWordCtrl.dotm")
				&& !System.IO.File.Exists(Globals.cWordStartUpPfad + "\\tmWordCtrl.dotm"))
			{
				// Fertig, MP2019 ist richtig configuriert
				return true;
			}
			// Alten texManager gefunden, neue Version prüft ob vorhanden. Bei 32Bit Version wird alte Datei umbenannt
			// damit sauberer Umstieg auf 64Bit funktioniert

			if (!PrepareWord())
			{
				return false;
			}
			// Mehr ist nicht notwendig, da beim ersten Start die tmWordCtrl.dotm geladen wird, dann kommt die Abfrage
			// ob man mit texManager 10 nun als Hauptprogramm arbeiten möchte.
			return true;
		}

	}
}
