/*
 * A Windows Forms dialog that shows a checkable list and inserts the chosen entries into an
 * automated editor. It works in one of two modes. In line mode, FillKbLwithLines fills the list
 * with plain text lines and the insert button types the ticked lines. In text-block mode, each
 * item's Tag holds a TBNR of the tbListe table; the insert button reads tbListe by SORT and
 * inserts a file for every row whose CHK is '1'. The up/down buttons and the checkboxes write SORT
 * and CHK back to tbListe only in text-block mode. An import button replaces the user's generator
 * data from a chosen archive.
 */
using Advantage.Data.Provider;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;

namespace tManager
{
  public class KombiList : Form
  {
    /// <summary>
    /// Gates LV_ItemCheck: while false, ticking an item writes nothing to tbListe. FillKbLwithLines
    /// clears it because its items carry no TBNR Tag.
    /// </summary>
    public bool llvCheckbox = true;
    private System.ComponentModel.IContainer components;
    public ResourceManager Resources;
    /// <summary>
    /// True selects line mode. Then InsertLines runs instead of InsertTbs, and the sort buttons
    /// stop after moving the item without touching the database.
    /// </summary>
    public bool NoTextBlocks;
    /// <summary>
    /// Set only by PshAbort_Click just before closing; nothing in this class resets it.
    /// </summary>
    public bool lAbort;
    /// <summary>
    /// Supplies the editor (tmEditor1) plus the zip, export and database helpers that insert and
    /// import rely on.
    /// </summary>
    private Form1 owForm1;
    private ColumnHeader Textbaustein;
    public Button PshInsert;
    private Button PshAbort;
    private Button PshSort;
    private Button Psh_SortDown;
    private Button Psh_SortUp;
    public ListView LV;
    private Button button1;
    private Button button2;

    public KombiList(Form1 oWin)
    {
      this.InitializeComponent();
      this.Resources = new ResourceManager(typeof (texManager.Ressourcen));
      this.owForm1 = oWin;
    }

    /// <summary>
    /// Splits the text on "/&gt;" and keeps only pieces longer than two characters. For
    /// "Ab/&gt;x/&gt;Hallo/&gt;" the pieces are "Ab", "x", "Hallo" and "", and only "Hallo" becomes
    /// an item.
    /// </summary>
    public void FillKbLwithLines(string cDropDown)
    {
      this.NoTextBlocks = true;
      foreach (ColumnHeader column in this.LV.Columns)
        column.Width = -2;
      // Cleared before the items are added, so later ticks never reach LV_ItemCheck's update,
      // which needs a TBNR Tag.
      this.llvCheckbox = false;
      this.LV.Items.Clear();
      foreach (string str in cDropDown.Split(new string[1]
      {
        "/>"
      }, StringSplitOptions.None))
      {
        if (str.Length > 2)
        {
          ListViewItem listViewItem = new ListViewItem();
          listViewItem.Text = str;
          this.LV.Items.Add(listViewItem);
        }
      }
      // On an empty result nothing is selected; otherwise the first line is preselected, so Insert
      // with no ticks takes it.
      if (this.LV.Items.Count <= 0)
        return;
      this.LV.Items[0].Selected = true;
      this.LV.Items[0].EnsureVisible();
      this.LV.Focus();
    }

    /// <summary>
    /// Moves the selected item one place up; an item already at index 0 stays put. In text-block
    /// mode it then lowers that row's SORT by one and raises the displaced neighbour's by one. For
    /// SORT values 3 and 4, the moved row goes from 4 to 3 and the neighbour from 3 to 4.
    /// </summary>
    private void Psh_SortUp_Click(object sender, EventArgs e)
    {
      if (this.LV.SelectedItems.Count == 0)
        return;
      ListViewItem selectedItem = this.LV.SelectedItems[0];
      int index = selectedItem.Index;
      if (index <= 0)
        return;
      // Removing and re-inserting the same ListViewItem keeps its Tag and Checked state.
      this.LV.SelectedItems[0].Remove();
      this.LV.Items.Insert(index - 1, selectedItem);
      this.LV.Focus();
      // Removing the item dropped its selection. Because MultiSelect is off, SelectedItems[0]
      // below is the moved item again.
      this.LV.Items[index - 1].Selected = true;
      // Loose lines (drop-down block) have no tbListe row: only the line moves.
      if (this.NoTextBlocks)
        return;
      ListViewItem listViewItem = this.LV.SelectedItems[0];
      int num = listViewItem.Index;
      string cTbNr = listViewItem.Tag.ToString();
      // The neighbour now sits directly below the moved item, so num + 1 is always in range here.
      string cNachbarNr = this.LV.Items[num + 1].Tag.ToString();
      AdsConnection adsConnection = new AdsConnection();
      adsConnection.ConnectionString = "data source=" + Globals.cTempPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
      adsConnection.Open();
      AdsCommand adsCommand = adsConnection.CreateCommand();
      adsCommand.CommandText = "UPDATE tbListe SET SORT = SORT-1 Where TBNR = " + Convert.ToInt32(cTbNr).ToString();
      // The UPDATE runs through ExecuteReader, and the reader is closed before the command text is
      // reused.
      adsCommand.ExecuteReader().Close();
      adsCommand.CommandText = "UPDATE tbListe SET SORT = SORT+1 Where TBNR = " + Convert.ToInt32(cNachbarNr).ToString();
      AdsDataReader adsDataReader2 = adsCommand.ExecuteReader();
      GlobalMethods.CloseDataServer(adsConnection, adsDataReader2, adsCommand);
    }

    /// <summary>
    /// Mirror of Psh_SortUp_Click: the last item stays put. The moved row's SORT rises by one and
    /// its new upper neighbour's SORT falls by one.
    /// </summary>
    private void Psh_SortDown_Click(object sender, EventArgs e)
    {
      if (this.LV.SelectedItems.Count == 0)
        return;
      ListViewItem selectedItem = this.LV.SelectedItems[0];
      int index = selectedItem.Index;
      if (index >= this.LV.Items.Count - 1)
        return;
      this.LV.SelectedItems[0].Remove();
      this.LV.Items.Insert(index + 1, selectedItem);
      this.LV.Focus();
      this.LV.Items[index + 1].Selected = true;
      if (this.NoTextBlocks)
        return;
      ListViewItem listViewItem = this.LV.SelectedItems[0];
      int num = listViewItem.Index;
      string cTbNr = listViewItem.Tag.ToString();
      // The item the moved one passed now sits directly above it, so num - 1 is in range.
      string cNachbarNr = this.LV.Items[num - 1].Tag.ToString();
      AdsConnection adsConnection = new AdsConnection();
      adsConnection.ConnectionString = "data source=" + Globals.cTempPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
      adsConnection.Open();
      AdsCommand adsCommand = adsConnection.CreateCommand();
      adsCommand.CommandText = "UPDATE tbListe SET SORT = SORT+1 Where TBNR = " + Convert.ToInt32(cTbNr).ToString();
      adsCommand.ExecuteReader().Close();
      adsCommand.CommandText = "UPDATE tbListe SET SORT = SORT-1 Where TBNR = " + Convert.ToInt32(cNachbarNr).ToString();
      AdsDataReader adsDataReader2 = adsCommand.ExecuteReader();
      GlobalMethods.CloseDataServer(adsConnection, adsDataReader2, adsCommand);
    }

    private void PshAbort_Click(object sender, EventArgs e)
    {
      this.lAbort = true;
      this.Close();
    }

    /// <summary>
    /// e.CurrentValue is the state before the click. An item that is Checked now is being unticked
    /// and gets CHK '', and any other item gets '1'. The row is found by the TBNR in the clicked
    /// item's Tag.
    /// </summary>
    private void LV_ItemCheck(object sender, ItemCheckEventArgs e)
    {
      if (!this.llvCheckbox)
        return;
      string str;
      if (e.CurrentValue.ToString() == "Checked")
      {
        str = "";
      }
      else
      {
        str = "1";
      }
      AdsConnection adsConnection = new AdsConnection();
      adsConnection.ConnectionString = "data source= " + Globals.cTempPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
      adsConnection.Open();
      AdsCommand adsCommand = adsConnection.CreateCommand();
      adsCommand.CommandText = "UPDATE tbListe SET CHK = '" + str + "' WHERE TBNR = " + Convert.ToInt32(this.LV.Items[e.Index].Tag).ToString();
      try
      {
        adsCommand.ExecuteExtendedReader().Close();
        adsConnection.Close();
        AdsConnection.FlushConnectionPool();
      }
      catch
      {
        // A failed update only shows a message.
        MessageBox.Show(this.Resources.GetString("msg_no_check"), this.Resources.GetString("msg_information"));
      }
    }

    /// <summary>
    /// NoTextBlocks decides which insert path runs.
    /// </summary>
    private void PshInsert_Click(object sender, EventArgs e)
    {
      if (this.NoTextBlocks)
        this.InsertLines();
      else
        this.InsertTbs();
    }

    /// <summary>
    /// Gets the editor's automation object first and returns before any database work if there is
    /// none. With no ticked items, the selected item is ticked and marked in tbListe. Then every
    /// row with CHK '1' is inserted in SORT order, and the form closes.
    /// </summary>
    private void InsertTbs()
    {
      dynamic hostAutomationServer;
      string dataSource = "";
      string cExportFilePath = "";
      if (this.LV.Items.Count == 0)
      {
        MessageBox.Show(this.Resources.GetString("msg_no_entries"), "Information");
      }
      else
      {
        try
        {
          hostAutomationServer = this.owForm1.tmEditor1.GetApplication();
          if (hostAutomationServer == null)
          {
            MessageBox.Show("No automation server found!", "Automation Error 1299");
            return;
          }
        }
        catch
        {
          MessageBox.Show("No Editor object found!", "Error");
          return;
        }
        AdsConnection adsConnection = new AdsConnection();
        adsConnection.ConnectionString = "data source= " + Globals.cTempPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
        adsConnection.Open();
        AdsCommand adsCommand = adsConnection.CreateCommand();
        if (this.LV.CheckedItems.Count == 0)
        {
          if (this.LV.SelectedItems.Count == 0)
          {
            MessageBox.Show(this.Resources.GetString("msg_no_selection"), "Information");
            GlobalMethods.CloseDataServer(adsConnection, null, adsCommand);
            return;
          }
          // Setting Checked raises LV_ItemCheck as well. The explicit UPDATE below sets CHK '1'
          // whatever llvCheckbox is, so the select that follows finds the row.
          this.LV.SelectedItems[0].Checked = true;
          adsCommand.CommandText = "UPDATE tbListe SET CHK = '1' Where TBNR = " + Convert.ToInt32(this.LV.SelectedItems[0].Tag).ToString();
          AdsDataReader adsDataReader = adsCommand.ExecuteReader();
        }
        // SORT order makes the insertion order follow the order set with the up/down buttons.
        adsCommand.CommandText = "select * from tbListe Order by SORT";
        IDataReader dataReader = adsCommand.ExecuteReader();
        while (dataReader.Read())
        {
          if (dataReader["CHK"].ToString() == "1")
          {
            string cNr = dataReader["NR"].ToString().TrimEnd(new char[0]);
            string cBez = dataReader["BEZ"].ToString().TrimEnd(new char[0]);
            string cSourcePath = Globals.cQuellPfad;
            string cDbName = dataReader["DBNAME"].ToString().TrimEnd(new char[0]);
            dataSource = dataReader["DOKPFAD"].ToString().TrimEnd(new char[0]);
            // Rows of ART "7" take their file from GetVkpDatei on DOKPFAD. Every other row is
            // exported from the main database, and when that yields no path, a message names the
            // row's BEZ and the row is skipped.
            if (dataReader["ART"].ToString().TrimEnd(new char[0]) == "7")
            {
              cExportFilePath = GlobalMethods.GetVkpDatei(dataSource);
            }
            else
            {
              if (Globals.lCopy)
              {
                cExportFilePath = Form1.ExportFromMainDb(cNr, cSourcePath, cDbName, false);
                if (string.IsNullOrEmpty(cExportFilePath))
                {
                  MessageBox.Show(this.Resources.GetString("msg_no_export"), "Error-Main: " + cBez);
                  continue;
                }
              }
              else
              {
                cExportFilePath = Form1.ExportFromMainDb(cNr, cSourcePath, cDbName, false);
                if (string.IsNullOrEmpty(cExportFilePath))
                {
                  MessageBox.Show(this.Resources.GetString("msg_no_export"), "Error-Main: " + cBez);
                  continue;
                }
              }
            }
            if (cExportFilePath.Length > 0)
            {
              // Inserts the file at the editor's current selection, then sends one backspace after
              // each insertion.
              hostAutomationServer.ActiveWindow.Selection.InsertFile(cExportFilePath, "", false, false, false);
              hostAutomationServer.ActiveWindow.Selection.TypeBackspace();
            }
          }
        }
        GlobalMethods.CloseDataServer(adsConnection, (AdsDataReader) dataReader, adsCommand);
        this.Close();
      }
    }

    /// <summary>
    /// Types every ticked line, in list order and with trailing whitespace trimmed, at the Word
    /// selection with no separator. Ticked lines "Hallo" and "Welt" give "HalloWelt". The form
    /// closes whether typing succeeds or not.
    /// </summary>
    private void InsertLines()
    {
      if (this.LV.CheckedItems.Count == 0)
      {
        if (this.LV.SelectedItems.Count == 0)
        {
          MessageBox.Show(this.Resources.GetString("msg_no_selection"), "Information");
          return;
        }
        // In line mode llvCheckbox is false, so this tick raises no database write.
        this.LV.SelectedItems[0].Checked = true;
      }
      dynamic wordObjekt = GlobalMethods.GetWordObjekt(true, this, this.owForm1.tmEditor1);
      try
      {
        foreach (ListViewItem listViewItem in this.LV.Items)
        {
          if (listViewItem.Checked)
          {
            string str = listViewItem.Text.TrimEnd(new char[0]);
            wordObjekt.Selection.TypeText(str);
          }
        }
      }
      catch
      {
        MessageBox.Show("No Word object found!", "Error");
        this.Close();
        return;
      }
      this.Close();
    }

    /// <summary>
    /// Lets the user pick an archive. If tmGenerator.adt exists, it is first zipped into
    /// tmGenerator-Sicherung.zip, and a failed backup stops the import. The pick is then copied
    /// over tmGenerator.zip and unpacked into the user path. The table tmGenerator is opened to
    /// compare its field count.
    /// </summary>
    private void Psh_Click_Import(object sender, EventArgs e)
    {
      OpenFileDialog openFileDialog = new OpenFileDialog();
      openFileDialog.CheckFileExists = true;
      openFileDialog.DefaultExt = "*.gfil";
      openFileDialog.Filter = this.Resources.GetString("dlg_select_projectdata");
      openFileDialog.RestoreDirectory = true;
      if (openFileDialog.ShowDialog(this) == DialogResult.Cancel)
        return;
      Cursor.Current = Cursors.WaitCursor;
      if (File.Exists(Globals.cUserPath + "\\tmGenerator.adt") && !this.owForm1.zipTbListe(Globals.cUserPath + "\\tmGenerator-Sicherung.zip", 1))
      {
        MessageBox.Show(this.Resources.GetString("msg_no_kopie"), this.Resources.GetString("msg_kopie_error"));
      }
      else
      {
        string sourceFileName = openFileDialog.FileName;
        string str = Globals.cUserPath + "\\tmGenerator.zip";
        try
        {
          File.Copy(sourceFileName, str, true);
        }
        catch
        {
          MessageBox.Show(this.Resources.GetString("msg_no_kopie"), this.Resources.GetString("msg_kopie_error"));
          return;
        }
        if (!this.owForm1.unzipTbListe(1, Globals.cUserPath))
        {
          MessageBox.Show(this.Resources.GetString("msg_no_kopie"), this.Resources.GetString("msg_kopie_error"));
        }
        else
        {
          AdsConnection adsConnection = new AdsConnection();
          adsConnection.ConnectionString = "data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
          adsConnection.Open();
          AdsCommand adsCommand = adsConnection.CreateCommand();
          adsCommand.CommandText = "select * from tmGenerator";
          try
          {
            AdsDataReader adsDataReader = adsCommand.ExecuteReader();
            // A table with fewer fields than owForm1.GeneratorFields is brought up to date by
            // UpdateGenDb. If that returns false, the connection is closed and the import stops.
            if (adsDataReader.FieldCount < this.owForm1.GeneratorFields)
            {
              if (!this.owForm1.UpdateGenDb(Globals.cUserPath, "tmGenerator"))
              {
                GlobalMethods.CloseDataServer(adsConnection, adsDataReader, adsCommand);
                return;
              }
              adsDataReader.Close();
            }
          }
          catch
          {
            // Any error from opening or updating the table closes the connection and ends
            // silently.
            adsConnection.Close();
            adsCommand.Unprepare();
            AdsConnection.FlushConnectionPool();
            return;
          }
          adsConnection.Close();
          adsCommand.Unprepare();
          Cursor.Current = Cursors.Default;
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the controls. LV is a single-select details list with checkboxes and full-row
    /// selection whose ItemCheck goes to LV_ItemCheck. button1 starts the import, and the insert,
    /// abort and sort buttons are wired to their handlers.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof (KombiList));
      this.LV = new System.Windows.Forms.ListView();
      this.Textbaustein = new System.Windows.Forms.ColumnHeader();
      this.PshInsert = new System.Windows.Forms.Button();
      this.PshAbort = new System.Windows.Forms.Button();
      this.PshSort = new System.Windows.Forms.Button();
      this.Psh_SortDown = new System.Windows.Forms.Button();
      this.Psh_SortUp = new System.Windows.Forms.Button();
      this.button1 = new System.Windows.Forms.Button();
      this.button2 = new System.Windows.Forms.Button();
      this.SuspendLayout();
      componentResourceManager.ApplyResources(this.LV, "LV");
      this.LV.Activation = System.Windows.Forms.ItemActivation.OneClick;
      this.LV.AllowColumnReorder = true;
      this.LV.CheckBoxes = true;
      this.LV.Columns.AddRange(new System.Windows.Forms.ColumnHeader[1]
      {
        this.Textbaustein
      });
      this.LV.Cursor = System.Windows.Forms.Cursors.Default;
      this.LV.FullRowSelect = true;
      this.LV.HideSelection = false;
      this.LV.MultiSelect = false;
      this.LV.Name = "LV";
      this.LV.UseCompatibleStateImageBehavior = false;
      this.LV.View = System.Windows.Forms.View.Details;
      this.LV.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.LV_ItemCheck);
      componentResourceManager.ApplyResources(this.Textbaustein, "Textbaustein");
      componentResourceManager.ApplyResources(this.PshInsert, "PshInsert");
      this.PshInsert.Name = "PshInsert";
      this.PshInsert.UseVisualStyleBackColor = true;
      this.PshInsert.Click += new System.EventHandler(this.PshInsert_Click);
      componentResourceManager.ApplyResources(this.PshAbort, "PshAbort");
      this.PshAbort.Name = "PshAbort";
      this.PshAbort.UseVisualStyleBackColor = true;
      this.PshAbort.Click += new System.EventHandler(this.PshAbort_Click);
      componentResourceManager.ApplyResources(this.PshSort, "PshSort");
      this.PshSort.Name = "PshSort";
      this.PshSort.UseVisualStyleBackColor = true;
      componentResourceManager.ApplyResources(this.Psh_SortDown, "Psh_SortDown");
      this.Psh_SortDown.Name = "Psh_SortDown";
      this.Psh_SortDown.UseVisualStyleBackColor = true;
      this.Psh_SortDown.Click += new System.EventHandler(this.Psh_SortDown_Click);
      componentResourceManager.ApplyResources(this.Psh_SortUp, "Psh_SortUp");
      this.Psh_SortUp.Name = "Psh_SortUp";
      this.Psh_SortUp.UseVisualStyleBackColor = true;
      this.Psh_SortUp.Click += new System.EventHandler(this.Psh_SortUp_Click);
      componentResourceManager.ApplyResources(this.button1, "button1");
      this.button1.Name = "button1";
      this.button1.UseVisualStyleBackColor = true;
      this.button1.Click += new System.EventHandler(this.Psh_Click_Import);
      componentResourceManager.ApplyResources(this.button2, "button2");
      this.button2.Name = "button2";
      this.button2.UseVisualStyleBackColor = true;
      componentResourceManager.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add((System.Windows.Forms.Control) this.button2);
      this.Controls.Add((System.Windows.Forms.Control) this.button1);
      this.Controls.Add((System.Windows.Forms.Control) this.Psh_SortDown);
      this.Controls.Add((System.Windows.Forms.Control) this.Psh_SortUp);
      this.Controls.Add((System.Windows.Forms.Control) this.PshSort);
      this.Controls.Add((System.Windows.Forms.Control) this.PshAbort);
      this.Controls.Add((System.Windows.Forms.Control) this.PshInsert);
      this.Controls.Add((System.Windows.Forms.Control) this.LV);
      this.Name = nameof (KombiList);
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);
    }
  }
}
