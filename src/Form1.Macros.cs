/*
 * Loads form entries from an Advantage table into the cbForm combo box, sets a Word option in the
 * registry, and works out file names relative to Globals.cVkpPfad. It also picks list icon indexes
 * from record flags, finds and selects tree nodes by tag, and runs Word macros described by a code
 * string. The database methods open their own shared connection and hand it, with its reader and
 * command, to GlobalMethods.CloseDataServer when done. The macro runners use late binding on the
 * Word object the caller passes in.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Advantage.Data.Provider;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Win32;
using System.Linq;
using AxEDWordLib;
using DataRow = System.Data.DataRow;
using DataTable = System.Data.DataTable;
namespace tManager
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Reads the form records from Globals.ctmDatabase in Globals.cQuellPfad, sorted by BEZ,
		/// into a two-column table. It then binds the table to cbForm, showing BEZ and returning NR
		/// as the selected value.
		/// </summary>
		private void FillForm()
		{
			AdsConnection conn = new AdsConnection();
			conn.ConnectionString = "data source= " + Globals.cQuellPfad + "; " + "ServerType = " + Globals.AdsServerType + ";Shared=True";
			conn.Open();
			AdsCommand command;
			AdsDataReader reader;
			// When Globals.nVersArt is below 3, only ART '3' records are listed. From 3 upward,
			// ART '4' records are included as well.
			if ((Globals.nVersArt < 3))
			{
				command = conn.CreateCommand();
				command.CommandText = "select * from [" + Globals.ctmDatabase + "] Where ART = '3' order by bez";
				reader = command.ExecuteReader();
			}
			else
			{
				command = conn.CreateCommand();
				command.CommandText = "select * from [" + Globals.ctmDatabase + "] Where ART = '3' or ART = '4' order by bez";
				reader = command.ExecuteReader();
			}

			DataTable dt = new DataTable();
			dt.Columns.Add(new DataColumn("BEZ"));
			dt.Columns.Add(new DataColumn("NR"));
			// The empty row is added before any data, so the combo box always offers a blank
			// choice at the top, even when the query returns nothing.
			dt.Rows.Add("", "");
			if (reader.HasRows)
			{
				while (reader.Read())
				{
					// ART '4' entries get " VB" appended to the shown name, which tells them apart
					// from ART '3' entries. TrimEnd strips trailing spaces from both BEZ and NR.
					if ((reader["ART"].ToString() == "4"))
					{
						dt.Rows.Add(reader["BEZ"].ToString().TrimEnd() + " VB", reader["NR"].ToString().TrimEnd());
					}
					else
					{
						dt.Rows.Add(reader["BEZ"].ToString().TrimEnd(), reader["NR"].ToString().TrimEnd());
					}
				}
			}
			cbForm.DataSource = dt;
			this.cbForm.DisplayMember = "BEZ";
			this.cbForm.ValueMember = "NR";

			GlobalMethods.CloseDataServer(conn, reader, command);
		}
		/// <summary>
		/// Fills cbForm like FillForm, with these differences: it lists ART '3' records only, does
		/// not sort or trim them, and appends the blank row last.
		/// </summary>
		private void XXFillForm()
		{
			AdsConnection conn = new AdsConnection();
			conn.ConnectionString = "data source= " + Globals.cQuellPfad + "; " + "ServerType = " + Globals.AdsServerType + ";Shared=True";
			conn.Open();
			AdsCommand command = conn.CreateCommand();
			command.CommandText = "select * from [" + Globals.ctmDatabase + "] Where ART = '3'";
			AdsDataReader reader = command.ExecuteReader();
			DataTable dt = new DataTable();
			dt.Columns.Add(new DataColumn("BEZ"));
			dt.Columns.Add(new DataColumn("NR"));
			if (reader.HasRows)
			{
				while (reader.Read())
				{
					dt.Rows.Add(reader["BEZ"].ToString(), reader["NR"].ToString());
				}
			}
			dt.Rows.Add("", "");
			cbForm.DataSource = dt;
			this.cbForm.DisplayMember = "BEZ";
			this.cbForm.ValueMember = "NR";
			GlobalMethods.CloseDataServer(conn, reader, command);
		}
		/// <summary>
		/// Gets a Word object and reads its Version. It then writes ExportPictureWithMetafile = "0"
		/// under that version's WORD\Options key in HKEY_CURRENT_USER. The write is skipped when
		/// Version is empty.
		/// </summary>
		private void RepairRtfBug()
		{
			dynamic ow = GlobalMethods.GetWordObjekt(true, this);
			string key = ow.Version;
			if (!string.IsNullOrEmpty(key))
			{
				Registry.SetValue(@"HKEY_CURRENT_USER\SOFTWARE\Microsoft\Office\" + key + "\\WORD\\Options\\", "ExportPictureWithMetafile", "0", RegistryValueKind.String);
			}
			// Word is quit only when Globals.lDelWordInstance is set. The flag is cleared either
			// way, so the next caller starts from false.
			if ((Globals.lDelWordInstance))
			{
				ow.Quit();
			}
			Globals.lDelWordInstance = false;
			// Releases the runtime wrapper for the COM object so no reference to Word stays held
			// here.
			if (System.Runtime.InteropServices.Marshal.IsComObject(ow)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(ow);
			ow = null;
		}

		/// <summary>
		/// Returns the part of cDatei after cVkpPfad plus one separator character. Example:
		/// cVkpPfad "C:\V" and cDatei "C:\V\a.doc" give "a.doc". The Substring assumes cDatei
		/// starts with cVkpPfad. The check tests, ignoring case, that it starts with cVkpPfad and a
		/// separator, so a sibling folder such as "C:\V2" does not match.
		/// </summary>
		public string ExtractSubDateiName(string cDatei)
		{
			// The length test runs before the indexer, so cDatei[cVkpPfad.Length] is never out of
			// range. For example, cDatei equal to cVkpPfad shows the message and returns "".
			if (!cDatei.ToUpper().StartsWith(Globals.cVkpPfad.ToUpper()) || cDatei.Length <= Globals.cVkpPfad.Length || "\\/".IndexOf(cDatei[Globals.cVkpPfad.Length]) == -1)
			{
				MessageBox.Show(rm.GetString("msg_no_dynpath"), rm.GetString("msg_attention"));
				return "";
			}
			return cDatei.Substring(Globals.cVkpPfad.Length + 1);
		}
		/// <summary>
		/// Returns an icon index chosen by the first matching rule, checked in a fixed order. For
		/// example, VRL "0", ART "3", WORDMAKRO "X" and DL "0" give 3, while the same record with
		/// VRL "1" gives 8. An empty FORM counts as 0.
		/// </summary>
		public byte FillLvIcons(AdsDataReader reader)
		{
			byte result;
			int nFORM = 0;
			if (string.IsNullOrEmpty(reader["FORM"].ToString()))
			{
				nFORM = 0;
			}
			else
			{
				nFORM = Convert.ToInt32(reader["FORM"]);
			}
			if ((reader["VRL"].ToString() == "1") && ((reader["WORDMAKRO"].ToString().TrimEnd().Length) > 0))
			{
				result = 8;
			}
			else if ((reader["VRL"].ToString() == "1"))
			{
				result = 6;
			}
			else if (reader["ART"].ToString() == "4")
			{
				result = 12;
			}//VB
			else if (reader["ART"].ToString() == "7")
			{
				result = 9;
			}//VAR
			else if (((reader["WORDMAKRO"].ToString().TrimEnd().Length) > 0) & (reader["DL"].ToString().TrimEnd() != "1"))
			{
				result = 3;
			}//normaler Link mit Makro
			else if ((reader["DL"].ToString().TrimEnd() == "1"))
			{
				if (!(string.IsNullOrEmpty(reader["WORDMAKRO"].ToString().TrimEnd())))
				{
					result = 11;//Datenbank mit Makro
				}
				else
				{
					result = 10;
				}
			} //DB ohne Makro
			else if (nFORM > 0)
			{
				result = 14;
			} //Webform
			else
			{
				result = 2;
			}
			//normaler Link ohne Makro
			return result;
		}
		/// <summary>
		/// Searches only the given collection, without descending into child nodes, and compares
		/// each node's Tag text with cTxtNr. The first match is expanded, selected in TV and
		/// returned. With no match the result is null.
		/// </summary>
		private TreeNode SearchNodes(TreeNodeCollection nodes, string cTxtNr)
		{
			TreeNode retVal = null;
			foreach (TreeNode node in nodes)
			{
				if (node.Tag.ToString() == cTxtNr)
				{
					if (node == null)
					{
						return null;
					}
					node.Expand();
					retVal = node;
					TV.SelectedNode = node;
					break;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Parses cCode as NAME or NAME(a,b,c,d). With a parenthesis, the name is upper-cased. The
		/// text from "(" up to the last character is split on commas, and the piece count decides
		/// which pieces are passed to Word's Run together with cDatei. Example: "Fill(a,Bob,Hi)"
		/// gives the pieces "(a", "Bob" and "Hi", so the count is 3 and the call is Run("FILL",
		/// cDatei, "Bob", "Hi").
		/// </summary>
		public static void StartMacro(string cCode, string cDatei, ref object oWord)
		{
			string cUser = "";
			string cText = "";
			string cNr = "";
			int n;
			int cc = 0;

			string cCodeUpper = cCode.ToUpper().TrimEnd();
			string cMakro;
			string[] cStr = {};

			n = cCodeUpper.IndexOf("(");
			if (n == -1)
			{
				cMakro = cCode;
				cc = 0;
			}
			else
			{
				cMakro = cCodeUpper.Substring(0, n);
				// The first piece keeps the "(" and is never passed to Run. Only pieces 1 to 3
				// reach the macro.
				cStr = cCode.Substring(n, cCode.Length - n - 1).Split(",".ToCharArray());
				cc = cStr.Length;
			}
			try
			{
				switch (cc)
				{
					case 1:
						cUser = cStr.GetValue(0).ToString();
						((dynamic)oWord).Run(cMakro, cDatei);
						break;
					case 2:
						cUser = cStr.GetValue(1).ToString();
						((dynamic)oWord).Run(cMakro, cDatei, cUser);
						break;
					case 3:
						cUser = cStr.GetValue(1).ToString();
						cText = cStr.GetValue(2).ToString();
						((dynamic)oWord).Run(cMakro, cDatei, cUser, cText);
						break;
					case 4:
						cUser = cStr.GetValue(1).ToString();
						cText = cStr.GetValue(2).ToString();
						cNr = cStr.GetValue(3).ToString();
						((dynamic)oWord).Run(cMakro, cDatei, cUser, cText, cNr);
						break;
					// No parenthesis, or more than four pieces, runs the macro with no arguments.
					default:
						((dynamic)oWord).Run(cMakro);
						break;
				}

			}
			catch
			{
				MessageBox.Show(rm.GetString("msg_no_makro"), rm.GetString("msg_error"), MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
			}
			GC.Collect();
		}
		/// <summary>
		/// Uses the same parsing and argument dispatch as StartMacro, including the error message
		/// on failure.
		/// </summary>
		public static void StartoDocMacro(string cCode, string cDatei, ref object oWord)
		{
			string cUser = "";
			string cText = "";
			string cNr = "";
			int n;
			int cc = 0;

			string cCodeUpper = cCode.ToUpper().TrimEnd();
			string cMakro;
			string[] cStr = {};

			n = cCodeUpper.IndexOf("(");
			if (n == -1)
			{
				cMakro = cCode;
				cc = 0;
			}
			else
			{
				cMakro = cCodeUpper.Substring(0, n);
				cStr = cCode.Substring(n, cCode.Length - n - 1).Split(",".ToCharArray());
				cc = cStr.Length;
			}
			try
			{
				switch (cc)
				{
					case 1:
						cUser = cStr.GetValue(0).ToString();
						((dynamic)oWord).Run(cMakro, cDatei);
						break;
					case 2:
						cUser = cStr.GetValue(1).ToString();
						((dynamic)oWord).Run(cMakro, cDatei, cUser);
						break;
					case 3:
						cUser = cStr.GetValue(1).ToString();
						cText = cStr.GetValue(2).ToString();
						((dynamic)oWord).Run(cMakro, cDatei, cUser, cText);
						break;
					case 4:
						cUser = cStr.GetValue(1).ToString();
						cText = cStr.GetValue(2).ToString();
						cNr = cStr.GetValue(3).ToString();
						((dynamic)oWord).Run(cMakro, cDatei, cUser, cText, cNr);
						break;
					default:
						((dynamic)oWord).Run(cMakro);
						break;
				}

			}
			catch
			{
				MessageBox.Show(rm.GetString("msg_no_makro"), rm.GetString("msg_error"), MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
			}
			GC.Collect();
		}
		/// <summary>
		/// Classifies a macro string. "TM_DOCLINK" in any case and the empty string give 0. A
		/// trailing "+" gives 2, a leading "-" gives 3, a leading "+" gives 1, a leading "*" gives
		/// 4, and anything else gives 2.
		/// </summary>
		public byte MakroArt(string cMakro)
		{
			byte result = 0;
			int nn = cMakro.Length;
			if (cMakro.ToUpper() == "TM_DOCLINK")
			{
				cMakro = "";
				return result;
			}
			if (string.IsNullOrEmpty(cMakro))
			{
				return result;
			}
			// The Right(1) test for "+" comes before the Left(1) tests, so "+X+" is classed as 2,
			// not 1.
			if (cMakro.Right(1) == "+")
			{
				cMakro = cMakro.Left(nn - 1);
				result = 2;
			}
			else if (cMakro.Left(1) == "-")
			{
				cMakro = cMakro.Substring(2);
				result = 3;
			}
			else if (cMakro.Left(1) == "+")
			{
				cMakro = cMakro.Substring(2);
				result = 1;
			}
			else if (cMakro.Left(1) == "*")
			{
				cMakro = cMakro.Substring(2);
				result = 4;
			}
			else
			{
				result = 2;
			}
			return result;
		}
	}
}
