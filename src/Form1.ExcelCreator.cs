/*
 * Marks the tmGenerator entries that are selected in the active sheet of a running Excel instance,
 * then refreshes the list view. The sheet needs a header cell "TB-ID", whose column gives each
 * row's ID, and a header cell "TB-SELECT", whose column flags rows with 1 or X below it. Each
 * flagged ID is matched case-insensitively against KURZBEZ, and CHK is set to '1' on the matching
 * rows. IDs that match nothing and are not accepted by GenList_Save are collected and shown in one
 * message. Afterwards the workbook's first XML map, if there is one, is exported, and the COM
 * references are released.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using Advantage.Data.Provider;
using System.Data.Common;
using AxEDWordLib;

using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Text;
using n = tManager.GlobalMethods;

using Microsoft.Win32;

using Excel = Microsoft.Office.Interop.Excel;

namespace tManager
{
	/// <summary>
	/// Zusammenfassende Beschreibung für Form1.
	/// </summary>
	public partial class Form1 : System.Windows.Forms.Form
	{

		#region Event Handlers


		private void click_ExcelCreator(object sender, System.EventArgs e)
		{
			// **********************************************
			// mark the selected TB entries of the active Excel sheet in tmGenerator
			// **********************************************

			if (Globals.nVersArt < 3) return;

			dynamic m_excel;

			try
			{
				// Attaches to an Excel instance that is already running rather than starting one;
				// if none is running, GetActiveObject throws and the user is told.
				m_excel = Office.RunningObjects.GetActiveObject("Excel.Application");
			}
			catch (COMException)
			{
				MessageBox.Show(rm.GetString("msg_error_excel"), "Information");
				return;
			}

			Excel.Workbook owb = null;
			int iTBcol = 0;
			int iKzallColSelect = 0;
			int iKzallRowSelect = 0;
			int iKzAllEndLastRow = 0;
			int a, s;
			string sValue = "";
			string sDBstring = "";
			string no_tbs = "";

			MsgInfo aDlg = new MsgInfo(rm.GetString("msg_one_moment_excel"));
			aDlg.Show();

			try
			{
				owb = (Excel.Workbook)m_excel.ActiveWorkbook;
				if (owb == null)
				{
					m_excel = null;
					GC.Collect();
					aDlg.Close();
					return;
				}
				// Excel-Referenz auf aktives Sheet
				Excel.Worksheet osh = (Excel.Worksheet)owb.ActiveSheet;

				// Zelle <TB-ID> suchen und Spalte auslesen
				Excel.Range range = osh.Cells.Find("TB-ID", Type.Missing, Type.Missing, Type.Missing, Type.Missing, Excel.XlSearchDirection.xlNext, Type.Missing, Type.Missing, Type.Missing);

				if (range != null)
				{
					iTBcol = range.Column;
				}
				else
				{
					if (Marshal.IsComObject(osh)) Marshal.ReleaseComObject(osh);
					m_excel = null;
					GC.Collect();
					aDlg.Close();
					MessageBox.Show("<TB - ID> Item not found!");
					return;
				}


				// Select-Area holen
				range = osh.Cells.Find("TB-SELECT", Type.Missing, Type.Missing, Type.Missing, Type.Missing, Excel.XlSearchDirection.xlNext, Type.Missing, Type.Missing, Type.Missing);

				if (range != null)
				{
					range.Select();
				}
				else
				{
					if (Marshal.IsComObject(osh)) Marshal.ReleaseComObject(osh);
					m_excel = null;
					GC.Collect();
					aDlg.Close();
					MessageBox.Show("<TB - SELECT> Item not found!");
					return;
				}
				iKzallColSelect = range.Column;
				// Only rows below the TB-SELECT cell are read, so its row acts as the header row
				// and its column as the flag column.
				iKzallRowSelect = range.Row;

				// letzte Zeile
				int iLastXLrows = osh.Rows.Count;   // XL CONST max_rows= 1048576

				// Jumps up from the sheet's last row in column 1 to the last filled cell there, so
				// the loop ends at the last row that has a value in the first column, whatever the
				// flag column holds.
				iKzAllEndLastRow = osh.Cells[iLastXLrows, 1].End(Excel.XlDirection.xlUp).Row;

				AdsConnection conn = new AdsConnection();
				// Shared=TRUE opens the tables in the user path in shared mode.
				conn.ConnectionString = "data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
				conn.Open();
				AdsCommand aCmd = conn.CreateCommand();

				bool bLoop = true;
				int iRow = iKzallRowSelect + 1;

				while (bLoop)
				{
					if (iRow > iKzAllEndLastRow)
					{
						bLoop = false;
						continue;
					}

					// A row is processed only if its flag cell holds "1", "x" or "X"; an empty or
					// other value, a missing TB-ID, or any error while reading the cells moves on
					// to the next row.
					try
					{
						// nur ausgewählte Zeilen (1 oder X) verarbeiten
						if (osh.Cells[iRow, iKzallColSelect].Value == null
							|| (osh.Cells[iRow, iKzallColSelect].Value.ToString().ToUpper() != "1"
								&& osh.Cells[iRow, iKzallColSelect].Value.ToString().ToUpper() != "X"))
						{
							iRow++;
							continue;
						}

						sValue = osh.Cells[iRow, iKzallColSelect].Value.ToString().ToUpper();
						if (sValue.Contains("XXX"))
						{
							bLoop = false;
							continue;
						}
						if (sValue == "")
						{
							iRow++;
							continue;
						}

						//TB-ID
						if (osh.Cells[iRow, iTBcol].Value != null)
						{
							sDBstring = osh.Cells[iRow, iTBcol].Value.ToString();
							// The ID is upper-cased to fit the RTRIM(Upper(KURZBEZ)) comparison,
							// so a cell "ab12" matches a stored "AB12  ".
							sDBstring = sDBstring.ToUpper();
						}
						else
						{
							iRow++;
							continue;
						}
					}
					catch
					{
						iRow++;
						continue;
					}

					((DbCommand)aCmd).Parameters.Clear();
					// The same command is reused for every row, so its parameters are cleared
					// first; the ID goes in as a positional parameter and is not joined into the
					// SQL text.
					aCmd.CommandText = "UPDATE tmGenerator SET CHK = '1' WHERE RTRIM(Upper(KURZBEZ)) = ?";
					DbParameter pKurzBez = ((DbCommand)aCmd).CreateParameter();
					pKurzBez.Value = sDBstring;
					((DbCommand)aCmd).Parameters.Add(pKurzBez);
					try
					{
						// When the update changes no row, GenList_Save is tried with the ID; the
						// ID is listed for the message only if that also returns false, or if the
						// update throws.
						if (aCmd.ExecuteNonQuery() == 0 && !GenList_Save(sDBstring))
						{
							no_tbs = no_tbs + sDBstring + "\r\n";
						}
					}
					catch
					{
						no_tbs = no_tbs + sDBstring + "\r\n";
					}
					iRow++;
				}

				GlobalMethods.CloseDataServer(conn, null, aCmd);

				if (owb.XmlMaps.Count > 0)
				{
					// XmlMaps is 1-based, so index 1 is the first map; the second argument lets
					// the export overwrite an existing file.
					owb.XmlMaps[1].Export(Globals.cUserPath + @"\tmExportXmlData.xml", true);
				}

				if (no_tbs != "")
				{
					no_tbs = rm.GetString("msg_no_tbs") + " \r\n\r\n" + no_tbs;
					MessageBox.Show(no_tbs, rm.GetString("msg_attention"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					GlobalMethods.CloseDataServer(conn, null, aCmd);
					Application.UseWaitCursor = false;
					if (Marshal.IsComObject(range)) Marshal.ReleaseComObject(range);
					if (Marshal.IsComObject(osh)) Marshal.ReleaseComObject(osh);
				}
				else
				{
					if (Marshal.IsComObject(range)) Marshal.ReleaseComObject(range);
					if (Marshal.IsComObject(osh)) Marshal.ReleaseComObject(osh);
				}
				if (Marshal.IsComObject(owb)) Marshal.ReleaseComObject(owb);
				GlobalMethods.CloseDataServer(conn, null, aCmd);
			}
			catch
			{
				aDlg.Close();
				MessageBox.Show(rm.GetString("msg_generror_excel"));
			}

			// This runs after the outer try on every path except the early returns, including
			// after an error, so the process releases its hold on Excel.
			if (Marshal.IsComObject(m_excel)) Marshal.FinalReleaseComObject(m_excel);
			m_excel = null;

			aDlg.Close();
			// The item count before refilling marks where new entries start; for example, with 10
			// items before and 13 after, items 10 to 12 are coloured blue.
			int iCount = LV.Items.Count;
			FillTab1("tmGenerator");
			a = LV.Items.Count;
			s = iCount;
			if (iCount < a)
			{
				for (; s <= a - 1; s++)
				{
					LV.Items[s].ForeColor = Color.Blue;
				}
			}
			Application.UseWaitCursor = false;
		}
#endregion


}
}
