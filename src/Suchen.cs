/*
 * Runs a modal search dialog over the text-block table named by Globals.ctmDatabase, previews the
 * selected hit and hands its number back or pastes it into Word. The constructor reads search
 * options from TMUSER.INI, opens the Advantage connection and moves the main window's editor and
 * rich edit control into PrvwPanel. Each change to the search text, mode radio, exact checkbox or
 * range combo calls SqlSearch, which rebuilds a CONTAINS query from cFeld, lSearchKat and
 * cSearchCat and fills lvSuche. Selecting a hit stores its NR in cTbNr and calls PreViewTb, which
 * sets cActDocument and lVrl for PasteInWord. FormClosing returns both editor controls to
 * oMain.tabPage2 and closes the connection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Advantage.Data.Provider;

#nullable disable
namespace tManager;

public class Suchen : Form
{
    private ResourceManager rm;

    private SplitContainer splitContainer1;

    private TreeView oTV;

    private ListView lvSuche;

    private Label Statusanzeige;

    /// <summary>
    /// Column name spliced into the SQL by SqlSearch. ev_rd_chkChange overwrites it with a column
    /// name or BEZVOLL as soon as the constructor checks a radio button.
    /// </summary>
    private string cFeld = "rdBez";

    private Button btnAbort;

    private Button btnSelect;

    private ColumnHeader colHeader1;

    private ComboBox cbArt;

    /// <summary>
    /// When true, SqlSearch appends "AND parnr IN" with cSearchCat. It is set from the ACTCAT
    /// option or from the cbArt index.
    /// </summary>
    private bool lSearchKat = false;

    /// <summary>
    /// Parenthesised, comma-separated NR list built once by CreateCatList, such as "(12,15,17)". It
    /// is "()" when nothing matches and "" when no tree node is selected.
    /// </summary>
    private string cSearchCat;

    private Label label1;

    private RadioButton rdKurzBez;

    private RadioButton rdSchlag;

    private RadioButton rdVollTxt;

    private RadioButton rdBez;

    private Label label8;

    private ContextMenuStrip conMnu_TrefferLst;

    private ToolStripMenuItem toolStripMenuItem1;

    private IContainer components;

    private Button pshInsert;

    private CheckBox chkExactSearch;

    /// <summary>
    /// Single connection used by every SqlSearch query. It is opened in the constructor and closed
    /// in FormClosing_Event.
    /// </summary>
    private AdsConnection conn;

    private RadioButton rdArticle;

    private RadioButton rdRevision;

    private RadioButton rdBezVoll;

    private GroupBox grpSuchart;

    /// <summary>
    /// Public result. It is set to cTbNr only by the select button or a double click. It stays ""
    /// when the dialog closes through Abort, Escape or the close box.
    /// </summary>
    public string cBack_TxtNr;

    /// <summary>
    /// NR of the list item that was last selected singly, taken from the item's Tag.
    /// </summary>
    private string cTbNr;

    private Form1 oMain;

    /// <summary>
    /// Path of the file PreViewTb last loaded, after backslash doubling. PasteInWord opens or
    /// inserts this file.
    /// </summary>
    private string cActDocument;

    /// <summary>
    /// Taken from the VRL column of the previewed row. It makes PasteInWord open a new document
    /// from the file instead of inserting the file at the cursor.
    /// </summary>
    private bool lVrl;

    private bool lExtView;

    private bool lMarkText;

    private bool lClose;

    /// <summary>
    /// Size of tmEditor1 before it is docked into PrvwPanel. FormClosing_Event gives this size to
    /// both controls when it moves them back.
    /// </summary>
    private Size EditSize;

    public TextBox Suche;

    private Label Statusanzeige2;

    private Label label2;

    private Label Category;

    private Panel PrvwPanel;

    /// <summary>
    /// Field order matters here. The radio handlers wired in InitializeComponent fire when a radio
    /// is checked below, and the cbArt handler fires at SelectedIndex = 1. Both call SqlSearch
    /// before conn is opened, and no query runs only because Suche is still empty then.
    /// </summary>
    public Suchen(TreeView TV, Form1 oWnd)
    {
        InitializeComponent();
        rm = new ResourceManager(typeof(texManager.Ressourcen));
        Ini.IniFile iniFile = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");
        oTV = TV;
        // Built once from the node selected at open time, so a later tree change does not alter
        // the range restriction.
        cSearchCat = CreateCatList();
        // Set before the handler is attached on the next line, so this first assignment starts no
        // search.
        cbArt.SelectedIndex = 0;
        cbArt.SelectedValueChanged += new EventHandler(evSelectedValueChanged);
        // SUCHART values 1 to 4 pick short name, full text, keyword or name-plus-full-text. Any
        // other value, including a missing key, falls back to rdBez.
        switch (iniFile.IniReadValue("SEARCH", "SUCHART", ""))
        {
            case "1":
                rdKurzBez.Checked = true;
                break;
            case "2":
                rdVollTxt.Checked = true;
                break;
            case "3":
                rdSchlag.Checked = true;
                break;
            case "4":
                rdBezVoll.Checked = true;
                break;
            default:
                rdBez.Checked = true;
                break;
        }
        if (Globals.lLawVersion)
        {
            rdRevision.Visible = true;
            rdArticle.Visible = true;
        }
        lSearchKat = false;
        // The current-range combo is enabled only if RANGE is 1 and a tree node other than one
        // tagged "-1" is selected. ACTCAT is honoured only after that.
        if (iniFile.IniReadValue("SEARCH", "RANGE", "0") == "1" && oTV.SelectedNode != null && oTV.SelectedNode.Tag.ToString() != "-1")
        {
            cbArt.Enabled = true;
        }
        if (iniFile.IniReadValue("SEARCH", "ACTCAT", "0") == "1" && cbArt.Enabled)
        {
            cbArt.SelectedIndex = 1;
            lSearchKat = true;
        }
        if (iniFile.IniReadValue("SEARCH", "EXACT", "0") == "1")
        {
            chkExactSearch.Checked = true;
        }
        if (iniFile.IniReadValue("SEARCH", "INSERTCLOSE", "0") == "1")
        {
            lClose = true;
        }
        lExtView = iniFile.IniReadValue("SEARCH", "EXTVIEW") == "1";
        lMarkText = iniFile.IniReadValue("SEARCH", "MARKTEXT", "0") == "1";
        bool lMaxWin = iniFile.IniReadValue("SEARCH", "MAXWIN", "0") == "1";
        iniFile = null;
        cBack_TxtNr = "";
        cActDocument = "";
        cTbNr = "";
        oMain = oWnd;
        conn = new AdsConnection();
        oMain.ActivateInfront(false);
        // If the connection fails, the constructor returns before the editors are moved into the
        // dialog and before the edition limits below are applied; EditSize keeps their size for
        // FormClosing.
        try
        {
            // Uses the shared table path and server type from Globals. Shared=True opens the
            // tables in shared mode.
            conn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + ";Shared=True";
            conn.Open();
        }
        catch
        {
            // If the connection fails, the constructor returns before the editors are moved into
            // the dialog and before the edition limits below are applied. EditSize keeps their
            // size for FormClosing.
            EditSize = oMain.tmEditor1.Size;
            return;
        }
        // The main window's flag is saved here and restored at the end of the constructor. While
        // it is cleared, the check below always takes the else branch: tmEditor1 is shown and
        // richEdit is hidden.
        bool lFastPreview = oMain.lFastPreview;
        oMain.lFastPreview = false;
        if (oMain.lFastPreview)
        {
            oMain.tmEditor1.Hide();
            oMain.richEdit.Show();
        }
        else
        {
            oMain.tmEditor1.Show();
            oMain.richEdit.Hide();
        }
        // Adding a control to another container's Controls removes it from its old parent, so the
        // main window loses both editors until FormClosing_Event adds them back.
        PrvwPanel.Controls.Add(oMain.richEdit);
        EditSize = oMain.tmEditor1.Size;
        oMain.richEdit.Clear();
        oMain.richEdit.Dock = DockStyle.Fill;
        oMain.richEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
        oMain.tmEditor1.NewDoc();
        oMain.tmEditor1.Visible = true;
        PrvwPanel.Controls.Add(oMain.tmEditor1);
        oMain.tmEditor1.Dock = DockStyle.Fill;
        oMain.tmEditor1.Toolbars = false;
        oMain.tmEditor1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
        // Versions below 3 start with Insert disabled, and version 0 also locks the search-mode
        // radios. evSelectedIndexChanged can enable Insert again when nVersArt is above 0.
        if (Globals.nVersArt < 3)
        {
            pshInsert.Enabled = false;
            if (Globals.nVersArt == 0)
            {
                grpSuchart.Enabled = false;
            }
        }
        if (lMaxWin)
        {
            WindowState = FormWindowState.Maximized;
        }
        oMain.lFastPreview = lFastPreview;
    }

    /// <summary>
    /// Finds the category of the selected tree node and lists that category together with its
    /// category-type children, as input for "parnr IN".
    /// </summary>
    private string CreateCatList()
    {
        if (oTV.SelectedNode == null)
        {
            return "";
        }
        AdsDataReader adsDataReader = Form1.SearchTxtNr(oTV.SelectedNode.Tag.ToString(), Globals.cQuellPfad, Globals.ctmDatabase);
        if (!adsDataReader.HasRows)
        {
            adsDataReader.Close();
            AdsConnection.FlushConnectionPool();
            return "()";
        }
        // If the node's row is a text (TXTFLD "X"), its parent PARNR is the category. Otherwise
        // the row's own NR is used. The HasRows check above guarantees that Read succeeds here.
        int nCatNr = (adsDataReader.Read() && adsDataReader["TXTFLD"].ToString() == "X" ? Convert.ToInt32(adsDataReader["PARNR"]) : Convert.ToInt32(adsDataReader["NR"]));
        adsDataReader.Close();
        AdsConnection adsConnection = new AdsConnection();
        adsConnection.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + ";Shared=True";
        adsConnection.Open();
        AdsCommand adsCommand = adsConnection.CreateCommand();
        // Because AND binds tighter than OR, this reads as NR = n OR (PARNR = n AND TXTFLD empty).
        // The result is the category row itself plus its child rows whose TXTFLD is empty.
        adsCommand.CommandText = "select * from [" + Globals.ctmDatabase + "] Where NR = " + nCatNr.ToString().TrimEnd() + " OR PARNR = " + nCatNr.ToString().TrimEnd() + " AND (Empty(TXTFLD) or Length(TXTFLD) = 0)";
        AdsDataReader adsDataReader2 = adsCommand.ExecuteReader();
        if (!adsDataReader2.HasRows)
        {
            GlobalMethods.CloseDataServer(adsConnection, adsDataReader2, adsCommand);
            return "()";
        }
        adsDataReader2.Read();
        // Joins all NR values into one list. For example, rows 12, 15 and 17 give "(12,15,17)".
        string text = "(" + adsDataReader2["NR"].ToString().TrimEnd();
        while (adsDataReader2.Read())
        {
            text = text + "," + adsDataReader2["NR"].ToString().TrimEnd();
        }
        text += ")";
        GlobalMethods.CloseDataServer(adsConnection, adsDataReader2, adsCommand);
        return text;
    }

    /// <summary>
    /// Builds one of several CONTAINS queries and fills lvSuche with at most 100 hits. The query
    /// depends on the mode in cFeld, on whether the law version is active, on lSearchKat and on the
    /// exact checkbox.
    /// </summary>
    private void SqlSearch()
    {
        string cSuchText = "";
        string cLastFeld = "";
        string cSql = "";
        // Both comparison values start empty on every call. The query therefore runs whenever the
        // trimmed text is non-empty, or when cFeld is non-empty and the box holds any characters.
        if (!Suche.Text.ToUpper().TrimEnd().Equals(cSuchText.ToUpper()) || !cFeld.Equals(cLastFeld) && Suche.Text.Length > 0)
        {
            cLastFeld = cFeld;
            // Single quotes are doubled so the text can sit inside the quoted SQL literal.
            // Upper-casing matches the Upper(column) used in the generic branch.
            cSuchText = Suche.Text.ToUpper().TrimEnd().Replace("'", "''");
            // BEZVOLL searches the full-text column SEARCH together with BEZ and KUERZEL. The law
            // version adds GARTIKEL and MOJAHR. Exact mode wraps the term in double quotes.
            // Otherwise SEARCH gets leading and trailing asterisks and the other columns only a
            // trailing asterisk.
            if (cFeld == "BEZVOLL")
            {
                if (Globals.lLawVersion)
                {
                    cSql = ((!lSearchKat) ? ((!chkExactSearch.Checked) ? ("SELECT * FROM [" + Globals.ctmDatabase + "] where contains (SEARCH, '*" + cSuchText + "*') or contains (BEZ, '" + cSuchText + "*') or contains (KUERZEL, '" + cSuchText + "*') or contains (GARTIKEL, '" + cSuchText + "*') or contains (MOJAHR, '" + cSuchText + "*')") : ("SELECT * FROM [" + Globals.ctmDatabase + "]  where contains (SEARCH, '\"" + cSuchText + "\"') or contains (BEZ, '\"" + cSuchText + "\"') or contains (KUERZEL, '\"" + cSuchText + "\"') or contains (GARTIKEL, '\"" + cSuchText + "\"') or contains (MOJAHR, '\"" + cSuchText + "\"')")) : ((!chkExactSearch.Checked) ? ("SELECT * FROM [" + Globals.ctmDatabase + "] where (contains (SEARCH, '*" + cSuchText + "*') or contains (BEZ, '" + cSuchText + "*') or contains (KUERZEL, '" + cSuchText + "*') or contains (GARTIKEL, '" + cSuchText + "*') or contains (MOJAHR, '" + cSuchText + "*')) AND parnr IN " + cSearchCat) : ("SELECT * FROM [" + Globals.ctmDatabase + "]  where (contains (SEARCH, '\"" + cSuchText + "\"') or contains (BEZ, '\"" + cSuchText + "\"') or contains (KUERZEL, '\"" + cSuchText + "\"') or contains (GARTIKEL, '\"" + cSuchText + "\"') or contains (MOJAHR, '\"" + cSuchText + "\"')) AND parnr IN " + cSearchCat)));
                }
                else
                {
                    cSql = ((!lSearchKat) ? ((!chkExactSearch.Checked) ? ("SELECT * FROM [" + Globals.ctmDatabase + "] where contains (SEARCH, '*" + cSuchText + "*') or contains (BEZ, '" + cSuchText + "*') or contains (KUERZEL, '" + cSuchText + "*')") : ("SELECT * FROM [" + Globals.ctmDatabase + "] where contains (SEARCH, '\"" + cSuchText + "\"') or contains (BEZ, '\"" + cSuchText + "\"') or contains(KUERZEL, '\"" + cSuchText + "\"')")) : ((!chkExactSearch.Checked) ? ("SELECT * FROM [" + Globals.ctmDatabase + "] where (contains (SEARCH, '*" + cSuchText + "*') or contains (BEZ, '" + cSuchText + "*') or contains (KUERZEL, '" + cSuchText + "*')) AND parnr IN " + cSearchCat) : ("SELECT * FROM [" + Globals.ctmDatabase + "] where (contains (SEARCH, '\"" + cSuchText + "\"') or contains (BEZ, '\"" + cSuchText + "\"') or contains (KUERZEL, '\"" + cSuchText + "\"')) AND parnr IN " + cSearchCat)));
                }
            }
            else if (cFeld == "SEARCH")
            {
                cSql = ((!lSearchKat) ? ((!chkExactSearch.Checked) ? ("SELECT * FROM [" + Globals.ctmDatabase + "] where contains (SEARCH, '*" + cSuchText + "*')") : ("SELECT * FROM [" + Globals.ctmDatabase + "] where contains (SEARCH, '\"" + cSuchText + "\"')")) : ((!chkExactSearch.Checked) ? ("SELECT * from [" + Globals.ctmDatabase + "] WHERE (contains (SEARCH, '*" + cSuchText + "*')) AND parnr IN " + cSearchCat) : ("SELECT * from [" + Globals.ctmDatabase + "] WHERE (contains (SEARCH,'\"" + cSuchText + "\"')) AND parnr IN " + cSearchCat)));
            }
            else
            {
                // Any other mode searches the single column named in cFeld, upper-cased. For
                // example, cFeld "KUERZEL" with text "AB" gives contains (Upper(KUERZEL), '*AB*').
                cSql = ((!lSearchKat) ? ((!chkExactSearch.Checked) ? ("SELECT * FROM [" + Globals.ctmDatabase + "] where contains (Upper(" + cFeld + "), '*" + cSuchText + "*')") : ("SELECT * FROM [" + Globals.ctmDatabase + "] where contains (Upper(" + cFeld + "), '\"" + cSuchText + "\"')")) : ((!chkExactSearch.Checked) ? ("SELECT * FROM [" + Globals.ctmDatabase + "] where (contains (Upper(" + cFeld + "), '*" + cSuchText + "*')) AND parnr IN " + cSearchCat) : ("SELECT * FROM [" + Globals.ctmDatabase + "] where (contains (Upper(" + cFeld + "), '\"" + cSuchText + "\"')) AND parnr IN " + cSearchCat)));
            }
            Statusanzeige.Text = "Suche läuft...";
            lvSuche.Items.Clear();
            AdsDataReader adsDataReader;
            AdsCommand adsCommand = conn.CreateCommand();
            adsCommand.CommandText = cSql;
            try
            {
                adsDataReader = adsCommand.ExecuteReader();
            }
            catch
            {
                // A query error, such as a term the full-text engine rejects, shows a message and
                // leaves the list cleared.
                MessageBox.Show(rm.GetString("msg_no_search"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Statusanzeige.Text = null;
                return;
            }
            if (!adsDataReader.HasRows)
            {
                adsDataReader.Close();
                adsCommand.Unprepare();
                Statusanzeige.Text = null;
                return;
            }
            byte b = 1;
            string cAnzeige = "";
            string cArtikel = "";
            string cMoJahr = "";
            string cKuerzel = "";
            // b counts from 1, so at most 100 items are added. Read is still called once for row
            // 101 before the b check ends the loop.
            while (adsDataReader.Read() && b <= 100)
            {
                ListViewItem listViewItem = new ListViewItem();
                // ART 1 shows BEZ unchanged. Types 2 to 5 and blank get a two-letter prefix plus
                // ": ". evSelectedIndexChanged relies on the colon at index 2 to tell these rows
                // apart.
                switch (adsDataReader["ART"].ToString())
                {
                    case "1":
                        cAnzeige = adsDataReader["BEZ"].ToString().TrimEnd();
                        break;
                    case "2":
                        cAnzeige = "KT: " + adsDataReader["BEZ"].ToString().TrimEnd();
                        break;
                    case "3":
                        cAnzeige = "FO: " + adsDataReader["BEZ"].ToString().TrimEnd();
                        break;
                    case "4":
                        cAnzeige = "VB: " + adsDataReader["BEZ"].ToString().TrimEnd();
                        break;
                    case "5":
                        cAnzeige = "DD: " + adsDataReader["BEZ"].ToString().TrimEnd();
                        break;
                    case " ":
                        cAnzeige = "KA: " + adsDataReader["BEZ"].ToString().TrimEnd();
                        break;
                    case "":
                        cAnzeige = "KA: " + adsDataReader["BEZ"].ToString().TrimEnd();
                        break;
                    default:
                        cAnzeige = "not found";
                        break;
                }
                if (Globals.lLawVersion)
                {
                    cArtikel = adsDataReader["GARTIKEL"].ToString().TrimEnd();
                    cMoJahr = adsDataReader["MOJAHR"].ToString().TrimEnd();
                    if (!string.IsNullOrEmpty(cArtikel) || !string.IsNullOrEmpty(cMoJahr))
                    {
                        // A dot is inserted after the first two characters, so "1234" becomes
                        // "12.34". The item then reads "BEZ  / 12.34 / article".
                        if (cMoJahr.Length > 0)
                        {
                            cMoJahr = cMoJahr.Insert(2, ".");
                        }
                        cAnzeige += "  / ";
                        cAnzeige = cAnzeige + cMoJahr + " / " + cArtikel;
                    }
                }
                if (lExtView)
                {
                    // With EXTVIEW on, a non-empty short name is placed in front as "KURZ* text".
                    // This moves any type prefix away from index 2.
                    cKuerzel = adsDataReader["Kuerzel"].ToString().TrimEnd();
                    if (!string.IsNullOrEmpty(cKuerzel))
                    {
                        listViewItem.Text = cKuerzel + "* " + cAnzeige;
                    }
                    else
                    {
                        listViewItem.Text = cAnzeige;
                    }
                }
                else
                {
                    listViewItem.Text = cAnzeige;
                }
                // The NR is kept as a string in Tag. evSelectedIndexChanged reads it into cTbNr.
                listViewItem.Tag = adsDataReader["NR"].ToString();
                lvSuche.Items.Add(listViewItem);
                b++;
            }
            Statusanzeige.Text = null;
            adsDataReader.Close();
            adsCommand.Unprepare();
        }
    }

    /// <summary>
    /// Loads the row for cTxtNr and shows its document in the preview control. It records
    /// cActDocument and lVrl for pasting and shows the parent row's BEZ in Category.
    /// </summary>
    private void PreViewTb(string cTxtNr)
    {
        if (cTxtNr == "")
        {
            return;
        }
        AdsDataReader adsDataReader = Form1.SearchTxtNr(cTxtNr, Globals.cQuellPfad, Globals.ctmDatabase);
        string cTempDatei = "";
        adsDataReader.Read();
        // Rows of type 2, 3 or blank (the KT, FO and KA hits) have no document to preview and
        // return at once.
        if (adsDataReader["ART"].ToString() == "2" || adsDataReader["ART"].ToString() == "3" || string.IsNullOrEmpty(adsDataReader["ART"].ToString().TrimEnd()))
        {
            adsDataReader.Close();
            AdsConnection.FlushConnectionPool();
            return;
        }
        // In fast-preview mode, type 4 rows only clear the rich edit control.
        if (oMain.lFastPreview && adsDataReader["ART"].ToString() == "4")
        {
            oMain.richEdit.Clear();
            adsDataReader.Close();
            AdsConnection.FlushConnectionPool();
            return;
        }
        if (Globals.lLawVersion)
        {
            string cStatus = adsDataReader["MOJAHR"].ToString().TrimEnd();
            if (!string.IsNullOrEmpty(cStatus))
            {
                // The same two-character dot insertion as in the list, followed by three spaces
                // and GARTIKEL, with line breaks removed, for display in Statusanzeige2.
                cStatus = cStatus.Insert(2, ".") + "   ";
                cStatus += adsDataReader["GARTIKEL"].ToString().TrimEnd();
                cStatus = cStatus.Replace("\n", "").Replace("\r", "");
            }
            Statusanzeige2.Text = cStatus;
        }
        string cWordVrl = adsDataReader["WORDVRL"].ToString();
        string cDatei;
        // A non-empty WORDVRL means the document comes from a file. In fast preview the TXT blob
        // is exported to a fixed tm_preview.rtf and loaded at once. Otherwise GetVkpDatei resolves
        // the file. In both cases the file is copied to a temp file with the same extension, so
        // the preview never opens the source file.
        if (cWordVrl.TrimEnd().Length > 0)
        {
            if (oMain.lFastPreview)
            {
                cDatei = Globals.cTempPfad + "\\tm_preview.rtf";
                if (!Form1.ExportBlob(adsDataReader, cDatei, "TXT"))
                {
                    MessageBox.Show("Textblock PreVIew Error!", "Attention");
                }
                try
                {
                    oMain.richEdit.LoadFile(cDatei);
                }
                catch
                {
                    MessageBox.Show("Preview Error!");
                }
            }
            else
            {
                cDatei = GlobalMethods.GetVkpDatei(cWordVrl);
            }
            cTempDatei = Form1.GetTempFileName(Path.GetExtension(cDatei));
            try
            {
                File.Copy(cDatei, cTempDatei, overwrite: true);
                cDatei = cTempDatei;
            }
            catch
            {
                MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
                adsDataReader.Close();
                AdsConnection.FlushConnectionPool();
                return;
            }
        }
        else
        {
            // Without WORDVRL, the TXT blob is exported straight into a new temp .rtf file, and
            // the return value of ExportBlob is not checked.
            cTempDatei = Form1.GetTempFileName(".rtf");
            Form1.ExportBlob(adsDataReader, cTempDatei, "TXT");
            cDatei = cTempDatei;
        }
        // Paths that do not start with a backslash get each backslash doubled, so C:\a\b.rtf
        // becomes C:\\a\\b.rtf. Paths starting with a backslash are left as they are.
        cDatei = ((cDatei.Substring(0, 1) == "\\") ? cDatei : cDatei.Replace("\\", "\\\\"));
        if (Form1.lWordPrvActive)
        {
            oMain.tmEditor1.NewDoc();
            Form1.lWordPrvActive = false;
        }
        if (File.Exists(cDatei.TrimEnd()))
        {
            // When Check_FileLock returns false, the editor is reset and the method returns before
            // cActDocument and tempVorschau are updated.
            if (!oMain.Check_FileLock(cDatei))
            {
                oMain.tmEditor1.NewDoc();
                MessageBox.Show(rm.GetString("msg_islocked"), "Information");
                return;
            }
            try
            {
                if (oMain.lFastPreview)
                {
                    oMain.richEdit.Show();
                    oMain.richEdit.LoadFile(cDatei);
                    Form1.lWordPrvActive = false;
                }
                else
                {
                    oMain.tmEditor1.Open(cDatei.TrimEnd());
                }
            }
            catch
            {
                MessageBox.Show(rm.GetString("msg_error_nopreview"), rm.GetString("msg_error"));
            }
        }
        else
        {
            MessageBox.Show(rm.GetString("msg_no_document"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
        if (!string.IsNullOrEmpty(Form1.tempVorschau))
        {
            try
            {
                File.Delete(Form1.tempVorschau);
            }
            catch
            {
                MessageBox.Show(Form1.tempVorschau.TrimEnd() + " " + rm.GetString("msg_no_del"), rm.GetString("msg_error"));
            }
        }
        cActDocument = cDatei;
        lVrl = adsDataReader["VRL"].ToString() == "1";
        // cTxtNr is reused to hold PARNR, and the parent row's BEZ becomes the Category caption.
        cTxtNr = adsDataReader["PARNR"].ToString();
        adsDataReader.Close();
        Form1.tempVorschau = cTempDatei;
        adsDataReader = Form1.SearchTxtNr(cTxtNr, Globals.cQuellPfad, Globals.ctmDatabase);
        if (adsDataReader.HasRows)
        {
            adsDataReader.Read();
            Category.Text = adsDataReader["BEZ"].ToString().TrimEnd();
            adsDataReader.Close();
            AdsConnection.FlushConnectionPool();
        }
        if (lMarkText)
        {
            MarkSearch();
        }
    }

    /// <summary>
    /// Only the first character is checked. Suche upper-cases input, so the allowed set is digits,
    /// A to Z, Ä, Ö and Ü. Any other first character, including a double quote, replaces the whole
    /// text with one space instead of searching.
    /// </summary>
    private void evTextChanged(object sender, EventArgs e)
    {
        if (Suche.TextLength != 0)
        {
            string text = Suche.Text.Substring(0, 1);
            if (text.IndexOf('"', 0) >= 0)
            {
                Suche.Text = " ";
            }
            if ("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZÖÄÜ".IndexOf(text) == -1)
            {
                Suche.Text = " ";
            }
            else
            {
                SqlSearch();
            }
        }
    }

    private void evSelectedValueChanged(object sender, EventArgs e)
    {
        // Index 0 searches the whole table. Any other index restricts hits to cSearchCat.
        lSearchKat = cbArt.SelectedIndex != 0;
        SqlSearch();
    }

    /// <summary>
    /// Runs only for exactly one selected item. Insert is disabled for rows whose text has ':' at
    /// index 2, the prefixed non-text types. Otherwise Insert is enabled when nVersArt is above 0.
    /// The preview is then loaded and focus is returned to the list.
    /// </summary>
    private void evSelectedIndexChanged(object sender, EventArgs e)
    {
        if (lvSuche.SelectedItems.Count == 1)
        {
            cTbNr = lvSuche.SelectedItems[0].Tag.ToString();
            string text = lvSuche.SelectedItems[0].Text.TrimEnd();
            if (text.Length > 0)
            {
                if (text.Length > 2 && text.Substring(2, 1) == ":")
                {
                    pshInsert.Enabled = false;
                }
                else if (Globals.nVersArt > 0)
                {
                    pshInsert.Enabled = true;
                }
            }
            PreViewTb(cTbNr);
            lvSuche.Focus();
        }
    }

    /// <summary>
    /// Highlights the search term in the current preview. In fast preview the loop walks
    /// occurrences up to the last one. For example, "AB" in "xABxAB" has its last index at 4: the
    /// loop finds index 1, moves num to 2, finds index 4, moves num to 5 and stops. The Word branch
    /// calls HitHighlight on the editor's active document through late binding.
    /// </summary>
    private void MarkSearch()
    {
        if (oMain.lFastPreview)
        {
            string text = Suche.Text.TrimEnd().ToUpper();
            int textLength = oMain.richEdit.TextLength;
            int num = 0;
            int num2 = oMain.richEdit.Text.ToUpper().LastIndexOf(text);
            while (num < num2)
            {
                oMain.richEdit.Find(text, num, textLength, RichTextBoxFinds.None);
                oMain.richEdit.SelectionBackColor = Color.Yellow;
                num = oMain.richEdit.Text.ToUpper().IndexOf(text, num) + 1;
            }
        }
        else
        {
            dynamic obj = oMain.tmEditor1.ActiveDocument();
            obj.ActiveWindow.Selection.Find.HitHighlight(Suche.Text.TrimEnd(), 65535, 0);
            obj = null;
        }
    }

    private void Click_MarkSearch(object sender, EventArgs e)
    {
        MarkSearch();
    }

    /// <summary>
    /// Copies the selected NR into the public result before closing. MouseDbl_Click does the same.
    /// </summary>
    private void Click_Auswahl(object sender, EventArgs e)
    {
        cBack_TxtNr = cTbNr;
        Close();
    }

    private void evClick_Abort(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Moves both editor controls back to the main window's tab page and restores their size and
    /// docking. This has to happen before the form is disposed, because disposing a form also
    /// disposes the controls it contains. The connection is closed afterwards, and the control that
    /// matches the restored lFastPreview flag is shown.
    /// </summary>
    private void FormClosing_Event(object sender, FormClosingEventArgs e)
    {
        try
        {
            oMain.tabPage2.Controls.Add(oMain.tmEditor1);
            oMain.tmEditor1.Toolbars = false;
            oMain.tmEditor1.Size = EditSize;
            oMain.tmEditor1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            oMain.tmEditor1.Dock = DockStyle.None;
            oMain.tabPage2.Controls.Add(oMain.richEdit);
            oMain.richEdit.Size = EditSize;
            oMain.richEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            oMain.richEdit.Dock = DockStyle.None;
        }
        catch
        {
            MessageBox.Show("Error in PreView-Modul", "Error 5002");
        }
        conn.Close();
        AdsConnection.FlushConnectionPool();
        if (oMain.lFastPreview)
        {
            oMain.tmEditor1.Hide();
            oMain.richEdit.Show();
        }
        else
        {
            oMain.richEdit.Hide();
            oMain.tmEditor1.Show();
        }
    }

    /// <summary>
    /// With INSERTCLOSE set, the dialog closes after pasting and Word is brought forward. The
    /// return value of PasteInWord is ignored.
    /// </summary>
    private void Click_InsertText(object sender, EventArgs e)
    {
        PasteInWord();
        if (lClose)
        {
            Close();
            GlobalMethods.ShowWord();
        }
    }

    /// <summary>
    /// Returns false only for an empty search box or a failed VRL or insert automation call. If the
    /// Word object is null or the outer catch fires, it still returns true.
    /// </summary>
    private bool PasteInWord()
    {
        if (string.IsNullOrEmpty(Suche.Text))
        {
            return false;
        }
        try
        {
            // VRL rows open cActDocument as a new Word document, then move the selection to the
            // end with EndKey.
            if (lVrl)
            {
                try
                {
                    dynamic target = GlobalMethods.GetWordObjekt(true, this, oMain.tmEditor1);
                    target.Documents.Add(cActDocument);
                    target.Selection.EndKey(6);
                    return true;
                }
                catch
                {
                    MessageBox.Show("Error Word Automation", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
                    return false;
                }
            }
            dynamic wordObjekt = GlobalMethods.GetWordObjekt(true, this, oMain.tmEditor1);
            if (wordObjekt != null)
            {
                try
                {
                    // Inserts the previewed file at the Word cursor. With lNoLF set, one backspace
                    // follows the insert.
                    wordObjekt.Selection.InsertFile(cActDocument, "", false, false, false);
                    if (Globals.lNoLF)
                    {
                        wordObjekt.Selection.TypeBackspace();
                    }
                }
                catch
                {
                    MessageBox.Show("Insert Error", "Attention");
                    return false;
                }
            }
            lvSuche.Focus();
        }
        catch
        {
            MessageBox.Show(rm.GetString("msg_wrd_insert_error"), rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
        }
        return true;
    }

    private void MouseDbl_Click(object sender, MouseEventArgs e)
    {
        cBack_TxtNr = cTbNr;
        Close();
    }

    private void ev_Shown(object sender, EventArgs e)
    {
        Suche.Focus();
    }

    /// <summary>
    /// KeyPreview is set on the form, so Escape closes the dialog even when a child control has
    /// focus.
    /// </summary>
    private void ev_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Escape)
        {
            Close();
        }
    }

    private void Load_Event(object sender, EventArgs e)
    {
        Suche.Focus();
    }

    private void ev_ChkChanged(object sender, EventArgs e)
    {
        SqlSearch();
    }

    /// <summary>
    /// CheckedChanged fires both for the radio that is cleared and for the one that is checked, so
    /// this can run twice per switch. Each run reads the currently checked radio and maps its name
    /// to a column name or to BEZVOLL.
    /// </summary>
    private void ev_rd_chkChange(object sender, EventArgs e)
    {
        switch (grpSuchart.Controls.OfType<RadioButton>().FirstOrDefault((RadioButton r) => r.Checked).Name.TrimEnd().ToUpper())
        {
            case "RDBEZ":
                cFeld = "BEZ";
                break;
            case "RDKURZBEZ":
                cFeld = "KUERZEL";
                break;
            case "RDVOLLTXT":
                cFeld = "SEARCH";
                break;
            case "RDSCHLAG":
                cFeld = "SW";
                break;
            case "RDBEZVOLL":
                cFeld = "BEZVOLL";
                break;
            case "RDREVISION":
                cFeld = "MOJAHR";
                break;
            case "RDARTICLE":
                cFeld = "GARTIKEL";
                break;
            default:
                cFeld = "";
                break;
        }
        SqlSearch();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and lays out the controls from the form's resources. All seven radios share
    /// ev_rd_chkChange, and Enter triggers btnSelect through AcceptButton. The FormClosing, Shown
    /// and KeyDown handlers are attached here.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(tManager.Suchen));
        this.splitContainer1 = new System.Windows.Forms.SplitContainer();
        this.chkExactSearch = new System.Windows.Forms.CheckBox();
        this.pshInsert = new System.Windows.Forms.Button();
        this.lvSuche = new System.Windows.Forms.ListView();
        this.colHeader1 = new System.Windows.Forms.ColumnHeader();
        this.conMnu_TrefferLst = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
        this.Statusanzeige = new System.Windows.Forms.Label();
        this.btnAbort = new System.Windows.Forms.Button();
        this.btnSelect = new System.Windows.Forms.Button();
        this.cbArt = new System.Windows.Forms.ComboBox();
        this.label1 = new System.Windows.Forms.Label();
        this.grpSuchart = new System.Windows.Forms.GroupBox();
        this.rdBezVoll = new System.Windows.Forms.RadioButton();
        this.rdArticle = new System.Windows.Forms.RadioButton();
        this.rdRevision = new System.Windows.Forms.RadioButton();
        this.rdKurzBez = new System.Windows.Forms.RadioButton();
        this.rdSchlag = new System.Windows.Forms.RadioButton();
        this.rdVollTxt = new System.Windows.Forms.RadioButton();
        this.rdBez = new System.Windows.Forms.RadioButton();
        this.label8 = new System.Windows.Forms.Label();
        this.Suche = new System.Windows.Forms.TextBox();
        this.Category = new System.Windows.Forms.Label();
        this.PrvwPanel = new System.Windows.Forms.Panel();
        this.Statusanzeige2 = new System.Windows.Forms.Label();
        this.label2 = new System.Windows.Forms.Label();
        ((System.ComponentModel.ISupportInitialize)this.splitContainer1).BeginInit();
        this.splitContainer1.Panel1.SuspendLayout();
        this.splitContainer1.Panel2.SuspendLayout();
        this.splitContainer1.SuspendLayout();
        this.conMnu_TrefferLst.SuspendLayout();
        this.grpSuchart.SuspendLayout();
        base.SuspendLayout();
        resources.ApplyResources(this.splitContainer1, "splitContainer1");
        this.splitContainer1.Name = "splitContainer1";
        this.splitContainer1.Panel1.Controls.Add(this.chkExactSearch);
        this.splitContainer1.Panel1.Controls.Add(this.pshInsert);
        this.splitContainer1.Panel1.Controls.Add(this.lvSuche);
        this.splitContainer1.Panel1.Controls.Add(this.Statusanzeige);
        this.splitContainer1.Panel1.Controls.Add(this.btnAbort);
        this.splitContainer1.Panel1.Controls.Add(this.btnSelect);
        this.splitContainer1.Panel1.Controls.Add(this.cbArt);
        this.splitContainer1.Panel1.Controls.Add(this.label1);
        this.splitContainer1.Panel1.Controls.Add(this.grpSuchart);
        this.splitContainer1.Panel1.Controls.Add(this.label8);
        this.splitContainer1.Panel1.Controls.Add(this.Suche);
        this.splitContainer1.Panel2.Controls.Add(this.Category);
        this.splitContainer1.Panel2.Controls.Add(this.PrvwPanel);
        this.splitContainer1.Panel2.Controls.Add(this.Statusanzeige2);
        this.splitContainer1.Panel2.Controls.Add(this.label2);
        resources.ApplyResources(this.chkExactSearch, "chkExactSearch");
        this.chkExactSearch.Name = "chkExactSearch";
        this.chkExactSearch.UseVisualStyleBackColor = true;
        this.chkExactSearch.CheckedChanged += new System.EventHandler(ev_ChkChanged);
        resources.ApplyResources(this.pshInsert, "pshInsert");
        this.pshInsert.Name = "pshInsert";
        this.pshInsert.UseVisualStyleBackColor = true;
        this.pshInsert.Click += new System.EventHandler(Click_InsertText);
        resources.ApplyResources(this.lvSuche, "lvSuche");
        this.lvSuche.Columns.AddRange(new System.Windows.Forms.ColumnHeader[1] { this.colHeader1 });
        this.lvSuche.ContextMenuStrip = this.conMnu_TrefferLst;
        this.lvSuche.FullRowSelect = true;
        this.lvSuche.HideSelection = false;
        this.lvSuche.Name = "lvSuche";
        this.lvSuche.UseCompatibleStateImageBehavior = false;
        this.lvSuche.View = System.Windows.Forms.View.Details;
        this.lvSuche.SelectedIndexChanged += new System.EventHandler(evSelectedIndexChanged);
        this.lvSuche.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(MouseDbl_Click);
        resources.ApplyResources(this.colHeader1, "colHeader1");
        this.conMnu_TrefferLst.ImageScalingSize = new System.Drawing.Size(20, 20);
        this.conMnu_TrefferLst.Items.AddRange(new System.Windows.Forms.ToolStripItem[1] { this.toolStripMenuItem1 });
        this.conMnu_TrefferLst.Name = "conMnu_TrefferLst";
        resources.ApplyResources(this.conMnu_TrefferLst, "conMnu_TrefferLst");
        this.toolStripMenuItem1.Name = "toolStripMenuItem1";
        resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
        this.toolStripMenuItem1.Click += new System.EventHandler(Click_MarkSearch);
        resources.ApplyResources(this.Statusanzeige, "Statusanzeige");
        this.Statusanzeige.Name = "Statusanzeige";
        resources.ApplyResources(this.btnAbort, "btnAbort");
        this.btnAbort.Name = "btnAbort";
        this.btnAbort.UseVisualStyleBackColor = true;
        this.btnAbort.Click += new System.EventHandler(evClick_Abort);
        resources.ApplyResources(this.btnSelect, "btnSelect");
        this.btnSelect.Name = "btnSelect";
        this.btnSelect.UseVisualStyleBackColor = true;
        this.btnSelect.Click += new System.EventHandler(Click_Auswahl);
        this.cbArt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        resources.ApplyResources(this.cbArt, "cbArt");
        this.cbArt.FormattingEnabled = true;
        this.cbArt.Items.AddRange(new object[2]
        {
            resources.GetString("cbArt.Items"),
            resources.GetString("cbArt.Items1")
        });
        this.cbArt.Name = "cbArt";
        resources.ApplyResources(this.label1, "label1");
        this.label1.Name = "label1";
        this.grpSuchart.Controls.Add(this.rdBezVoll);
        this.grpSuchart.Controls.Add(this.rdArticle);
        this.grpSuchart.Controls.Add(this.rdRevision);
        this.grpSuchart.Controls.Add(this.rdKurzBez);
        this.grpSuchart.Controls.Add(this.rdSchlag);
        this.grpSuchart.Controls.Add(this.rdVollTxt);
        this.grpSuchart.Controls.Add(this.rdBez);
        resources.ApplyResources(this.grpSuchart, "grpSuchart");
        this.grpSuchart.Name = "grpSuchart";
        this.grpSuchart.TabStop = false;
        resources.ApplyResources(this.rdBezVoll, "rdBezVoll");
        this.rdBezVoll.Name = "rdBezVoll";
        this.rdBezVoll.TabStop = true;
        this.rdBezVoll.UseVisualStyleBackColor = true;
        this.rdBezVoll.CheckedChanged += new System.EventHandler(ev_rd_chkChange);
        resources.ApplyResources(this.rdArticle, "rdArticle");
        this.rdArticle.Name = "rdArticle";
        this.rdArticle.TabStop = true;
        this.rdArticle.UseVisualStyleBackColor = true;
        this.rdArticle.CheckedChanged += new System.EventHandler(ev_rd_chkChange);
        resources.ApplyResources(this.rdRevision, "rdRevision");
        this.rdRevision.Name = "rdRevision";
        this.rdRevision.TabStop = true;
        this.rdRevision.UseVisualStyleBackColor = true;
        this.rdRevision.CheckedChanged += new System.EventHandler(ev_rd_chkChange);
        resources.ApplyResources(this.rdKurzBez, "rdKurzBez");
        this.rdKurzBez.Name = "rdKurzBez";
        this.rdKurzBez.TabStop = true;
        this.rdKurzBez.UseVisualStyleBackColor = true;
        this.rdKurzBez.CheckedChanged += new System.EventHandler(ev_rd_chkChange);
        resources.ApplyResources(this.rdSchlag, "rdSchlag");
        this.rdSchlag.Name = "rdSchlag";
        this.rdSchlag.TabStop = true;
        this.rdSchlag.UseVisualStyleBackColor = true;
        this.rdSchlag.CheckedChanged += new System.EventHandler(ev_rd_chkChange);
        resources.ApplyResources(this.rdVollTxt, "rdVollTxt");
        this.rdVollTxt.Name = "rdVollTxt";
        this.rdVollTxt.TabStop = true;
        this.rdVollTxt.UseVisualStyleBackColor = true;
        this.rdVollTxt.CheckedChanged += new System.EventHandler(ev_rd_chkChange);
        resources.ApplyResources(this.rdBez, "rdBez");
        this.rdBez.Name = "rdBez";
        this.rdBez.TabStop = true;
        this.rdBez.UseVisualStyleBackColor = true;
        this.rdBez.CheckedChanged += new System.EventHandler(ev_rd_chkChange);
        resources.ApplyResources(this.label8, "label8");
        this.label8.Name = "label8";
        this.Suche.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
        resources.ApplyResources(this.Suche, "Suche");
        this.Suche.Name = "Suche";
        this.Suche.TextChanged += new System.EventHandler(evTextChanged);
        resources.ApplyResources(this.Category, "Category");
        this.Category.Name = "Category";
        resources.ApplyResources(this.PrvwPanel, "PrvwPanel");
        this.PrvwPanel.Name = "PrvwPanel";
        resources.ApplyResources(this.Statusanzeige2, "Statusanzeige2");
        this.Statusanzeige2.Name = "Statusanzeige2";
        resources.ApplyResources(this.label2, "label2");
        this.label2.Name = "label2";
        base.AcceptButton = this.btnSelect;
        resources.ApplyResources(this, "$this");
        base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        base.Controls.Add(this.splitContainer1);
        base.KeyPreview = true;
        base.Name = "Suchen";
        base.FormClosing += new System.Windows.Forms.FormClosingEventHandler(FormClosing_Event);
        base.Shown += new System.EventHandler(ev_Shown);
        base.KeyDown += new System.Windows.Forms.KeyEventHandler(ev_KeyDown);
        this.splitContainer1.Panel1.ResumeLayout(false);
        this.splitContainer1.Panel1.PerformLayout();
        this.splitContainer1.Panel2.ResumeLayout(false);
        this.splitContainer1.Panel2.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)this.splitContainer1).EndInit();
        this.splitContainer1.ResumeLayout(false);
        this.conMnu_TrefferLst.ResumeLayout(false);
        this.grpSuchart.ResumeLayout(false);
        this.grpSuchart.PerformLayout();
        base.ResumeLayout(false);
    }
}
