/*
 * Edits one text-block record of the Globals.ctmDatabase table and its document through the
 * Advantage data provider, using the main form's tmEditor1 control as its editor. The constructor
 * reads the record for the tree node's tag, refuses it if another user's name is in BENUTZER,
 * claims it for the current user, fills the form combo and the controls, and moves the editor into
 * this form. Save writes the controls back, stores the document either in the TXT blob or in a
 * linked file, and for a new block appends the record, inserts its tree node and renumbers NF.
 * FormClosing may offer to save, then returns the editor to the main form, clears BENUTZER, closes
 * the connection and deletes temporary tm_* files. A side table with the suffix _VS holds saved
 * versions of each block.
 */
using Advantage.Data.Provider;
using Ini;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows.Forms;

namespace tManager
{
    /// <summary>
    /// Each instance works on the record whose NR is the tag of the tree node passed in. When lNeu
    /// is true that record only supplies the position and parent for a new block, and Save appends
    /// the new record.
    /// </summary>
    public class EditTb : Form
    {
        /// <summary>
        /// Opened in the constructor and kept open for the life of the form; Save creates new
        /// commands on it, and FormClosing closes it through GlobalMethods.CloseDataServer.
        /// </summary>
        private AdsConnection conn = new AdsConnection();
        private ResourceManager rm;
        private AdsCommand cmd;
        /// <summary>
        /// Sits on the opened record for most of the form's life. Save and FormClosing return to it
        /// through oBM, and Save replaces it for a new block after renumbering siblings.
        /// </summary>
        private AdsExtendedReader DsReader;
        private Form1 oMain;
        private bool lNew;
        /// <summary>
        /// Set by the dependency tab. Save writes cDepend to ABHAENG only when this flag is true,
        /// so an untouched dependency field is left as stored.
        /// </summary>
        private bool lDepSave;
        private string cDepend;
        /// <summary>
        /// The trimmed tag of the node. It keys the record query, the version table (TBNR) and the
        /// wrong-record check in Save.
        /// </summary>
        private string cTxtNr;
        /// <summary>
        /// Document name right after FillData loads the record; Click_PshLastVersion reopens it
        /// after an older version was shown.
        /// </summary>
        private string cDocName;
        private TreeNode oTvi;
        /// <summary>
        /// Position of the opened record, used to return to it after seeks and appends.
        /// </summary>
        private AdsBookmark oBM;
        /// <summary>
        /// True for a block stored as a .dotm (ART "4"). Save then writes ART "4" and saves the
        /// document to a .dotm file.
        /// </summary>
        private bool lDotm;
        /// <summary>
        /// Stops FillVersion from loading the version list twice when the version tab is selected
        /// again.
        /// </summary>
        private bool lVersionList;
        /// <summary>
        /// Heights saved when BtnMoreView collapses the tab control, used to restore the layout.
        /// </summary>
        private int nPanelHeight;
        private int ntabCtrlHeight;
        /// <summary>
        /// Set when construction fails or the user chooses not to save; it changes which reload
        /// FormClosing performs.
        /// </summary>
        public bool lAbort;
        /// <summary>
        /// Becomes true only through the Save and Abort buttons. While false, FormClosing always
        /// asks whether to save.
        /// </summary>
        public bool lNoCloseButton;
        /// <summary>
        /// Editor size inside the main form, restored when the editor is handed back in
        /// FormClosing.
        /// </summary>
        private int nOldHeight;
        private int nOldWidth;
        /// <summary>
        /// Set after a linked file was picked, so Save can take DATUM from EditDate when the editor
        /// is not dirty.
        /// </summary>
        private bool lVkpBtnPressed;
        /// <summary>
        /// Cleared when the form closes through Abort or after a new block was saved; FormClosing
        /// then skips the ShowTb call tied to it.
        /// </summary>
        private bool lShow = true;
        private IContainer components;
        private TabPage tabPage2;
        private TabPage tabPage1;
        private Label Txtnr;
        private GroupBox groupBox1;
        private CheckBox chkOnlyVkp;
        private CheckBox chkDyn;
        private CheckBox chkVorlage;
        private TextBox VkpDatei;
        private TextBox EditDate;
        private Label label7;
        private ComboBox Formular;
        private Label label6;
        private TextBox Makro;
        private Label label5;
        private TextBox Schlagwort;
        private Label label4;
        private Label label3;
        private TextBox Kurzbez;
        private Label label2;
        private Label label1;
        private TextBox Bez;
        private TabControl tabCtrl;
        private TabPage tabPage3;
        private Button PshSave;
        private Button PshDokListe;
        private Button PshVkp;
        private Button PshImport;
        private Button PshInsert;
        private Button PshAbort;
        private TabPage tabPage4;
        private Label label8;
        private CheckBox chkdocLink;
        private CheckBox chkPH;
        private GroupBox groupBox2;
        private TabPage tabPage5;
        private Label label11;
        private Label label10;
        private TextBox Revision;
        private TextBox GArtikel;
        private Label label9;
        private Button pshDelete;
        private Button PshActVersion;
        private Button PshImportActVersion;
        private ListView vsLV;
        private ColumnHeader Datum;
        private ColumnHeader Bearbeiter;
        private CheckBox chkDropDown;
        private Panel editPanel2;
        private Panel editPanel1;
        private Button BtnMoreView;
        private Button btnAnhang;
        public TextBox tbComment;
        private CheckBox chkWForm;

        public EditTb(TreeNode oTvi2, bool lNeu, Form1 oWin)
        {
            this.InitializeComponent();
            this.rm = new ResourceManager(typeof(texManager.Ressourcen));
            this.oMain = oWin;
            this.oTvi = oTvi2;
            this.lNew = lNeu;
            this.lDepSave = false;
            this.lAbort = false;
            this.lDotm = false;
            this.lNoCloseButton = false;
            // No node, or a node tagged "-1" with no children, only shows the message and sets
            // lAbort. Construction continues past this point when there is a node.
            if (oTvi2 == null || oTvi2.Tag.ToString() == "-1" && oTvi2.Nodes.Count < 1)
            {
                MessageBox.Show(this.rm.GetString("msg_new_categorie"));
                this.lAbort = true;
                if (oTvi2 == null)
                    return;
            }
            string userName = Environment.UserName;
            // The data source and server type come from Globals; this connection is not opened
            // with Shared=TRUE, unlike the ones used for versions.
            this.conn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType;
            this.conn.Open();
            this.cmd = this.conn.CreateCommand();
            // TrimEnd with an empty array trims trailing white space, so a tag such as "42 "
            // becomes "42".
            this.cTxtNr = oTvi2.Tag.ToString().TrimEnd(new char[0]);
            this.cmd.CommandText = "select *  from [" + Globals.ctmDatabase + "] Where NR = ?";
            // The NR value is passed as a parameter, as an integer when the tag parses as one.
            AddNrParameter(this.cmd, this.cTxtNr);
            try
            {
                // A failure to run the query shows error 3018 and closes the form with
                // DialogResult.Cancel and lAbort set.
                this.DsReader = this.cmd.ExecuteExtendedReader();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error 3018: No record found!", "Fatal Error");
                this.conn.Close();
                this.cmd.Unprepare();
                this.DialogResult = DialogResult.Cancel;
                this.lAbort = true;
                this.Close();
                return;
            }
            // No matching row also cancels the form, without a message.
            if (!this.DsReader.HasRows)
            {
                this.conn.Close();
                this.cmd.Unprepare();
                this.DialogResult = DialogResult.Cancel;
                this.lAbort = true;
                this.Close();
                return;
            }
            this.DsReader.Read();
            string str = this.DsReader["FORM"].ToString().TrimEnd(new char[0]);
            // Remembered here, before anything else moves the reader, so Save and FormClosing can
            // come back to this exact row.
            this.oBM = this.DsReader.GetBookmark();
            string cBenutzer = this.DsReader["BENUTZER"].ToString().TrimEnd(new char[0]);
            // A non-empty BENUTZER naming another user blocks editing; an entry with the current
            // user's own name is accepted.
            if (!string.IsNullOrEmpty(cBenutzer) && userName != cBenutzer)
            {
                MessageBox.Show(this.rm.GetString("msg_record_locked") + "\r\n" + cBenutzer, this.rm.GetString("msg_information"));
                GlobalMethods.CloseDataServer(this.conn, this.DsReader, this.cmd);
                this.DialogResult = DialogResult.Cancel;
                this.lAbort = true;
                this.Close();
                return;
            }
            // Only existing blocks are claimed with the user's name; for a new block the opened
            // record stays unchanged until Save appends.
            if (!this.lNew)
            {
                try
                {
                    // Any failure while claiming the record closes the data objects and cancels
                    // the form with the msg_no_lock message.
                    this.DsReader.LockRecord();
                    this.DsReader["BENUTZER"] = userName;
                    this.DsReader.UnlockRecord();
                    this.DsReader.WriteRecord();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this.rm.GetString("msg_no_lock"), this.rm.GetString("msg_attention"));
                    GlobalMethods.CloseDataServer(this.conn, this.DsReader, this.cmd);
                    this.DialogResult = DialogResult.Cancel;
                    this.lAbort = true;
                    this.Close();
                    return;
                }
            }
            // The editor belongs to the main form; its size there is kept so FormClosing can put
            // it back as it was.
            this.nOldHeight = this.oMain.tmEditor1.Height;
            this.nOldWidth = this.oMain.tmEditor1.Width;
            if (this.oMain.WindowState == FormWindowState.Maximized)
                this.WindowState = FormWindowState.Maximized;
            else
                this.Size = this.oMain.Size;
            // FillForm must run before FillData, because FillData sets Formular.SelectedValue,
            // which needs the data source bound first.
            this.FillForm();
            if (!this.lNew)
            {
                if (this.DsReader.HasRows)
                {
                    // The main form's editor control is moved into this form's panel and docked to
                    // fill it.
                    this.editPanel1.Controls.Add(this.oMain.tmEditor1);
                    this.oMain.tmEditor1.Dock = DockStyle.Fill;
                    this.oMain.tmEditor1.Toolbars = true;
                    this.FillData(this.DsReader);
                }
            }
            else
            {
                try
                {
                    // The empty SelectedValue picks the blank first row that FillForm adds.
                    this.Formular.SelectedValue = "";
                    this.oMain.tmEditor1.Show();
                    this.editPanel1.Controls.Add(this.oMain.tmEditor1);
                    // A TBTEMPLATE path under PFADE in the user's TMUSER.INI starts the new
                    // document from that file; an empty value gives a blank document.
                    Ini.IniFile iniFile = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");
                    string FileName = iniFile.IniReadValue("PFADE", "TBTEMPLATE", "");
                    this.oMain.tmEditor1.Dock = DockStyle.Fill;
                    this.oMain.tmEditor1.Toolbars = true;
                    if (string.IsNullOrEmpty(FileName))
                        this.oMain.tmEditor1.NewDoc();
                    else
                        this.oMain.tmEditor1.NewDoc(FileName, false);
                    if (!Globals.lLawVersion)
                        this.tabCtrl.TabPages.Remove(this.tabPage5);
                    // Linking options are offered only when a link folder is configured, and the
                    // INI values "1" under Optionen pre-check them.
                    if (!string.IsNullOrEmpty(Globals.cVkpPfad))
                    {
                        this.chkOnlyVkp.Enabled = true;
                        this.chkDyn.Enabled = true;
                        Ini.IniFile iniFile2 = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");
                        if (iniFile2.IniReadValue("Optionen", "LINKONLY") == "1")
                            this.chkOnlyVkp.Checked = true;
                        if (iniFile2.IniReadValue("Optionen", "DYNLINK") == "1")
                            this.chkDyn.Checked = true;
                    }
                }
                catch
                {
                    // Any failure in preparing the new document leaves the constructor early,
                    // before the BeforeDocumentSaved handler is attached.
                    MessageBox.Show(this.rm.GetString("msg_word_problem"), this.rm.GetString("msg_attention"));
                    return;
                }
            }
            // Save and FormClosing both detach this handler again.
            this.oMain.tmEditor1.BeforeDocumentSaved += new EventHandler(this.oMain.tmEditor1_BeforeDocumentSaved);
            this.ShowInTaskbar = true;
        }

        /// <summary>
        /// Copies the record's fields into the controls, loads its document into the editor when
        /// needed, and hides tabs and buttons by version tier.
        /// </summary>
        private void FillData(AdsDataReader reader)
        {
            this.Bez.Text = reader["BEZ"].ToString().TrimEnd(new char[0]);
            this.Kurzbez.Text = reader["KUERZEL"].ToString().TrimEnd(new char[0]);
            this.Schlagwort.Text = reader["SW"].ToString().TrimEnd(new char[0]);
            this.Makro.Text = reader["WORDMAKRO"].ToString().TrimEnd(new char[0]);
            this.Txtnr.Text = reader["NR"].ToString().TrimEnd(new char[0]);
            this.lDotm = reader["ART"].ToString() == "4";
            this.chkDropDown.Checked = reader["ART"].ToString() == "5";
            string TemplDat;
            string cPH = reader["PH"].ToString().TrimEnd(new char[0]);
            // PH maps to the three-state check box: "1" checked, "2" indeterminate, anything else
            // unchecked; Save writes the same codes back.
            if (cPH == "1")
                this.chkPH.CheckState = CheckState.Checked;
            else if (cPH == "2")
                this.chkPH.CheckState = CheckState.Indeterminate;
            else
                this.chkPH.CheckState = CheckState.Unchecked;
            this.chkdocLink.Checked = reader["DL"].ToString().TrimEnd(new char[0]) == "1";
            this.tbComment.Text = this.DsReader["COMMENT"].ToString().TrimEnd(new char[0]);
            // A comment whose Right(1) is "|" is treated as an attachment list, as pshAnhang
            // produces, and is made read only.
            if (this.tbComment.Text.Right(1) == "|")
            {
                this.label8.Text = this.rm.GetString("cap_attachment");
                this.tbComment.ReadOnly = true;
            }
            // A non-empty WORDVRL is resolved to a file path by GlobalMethods.GetVkpDatei; with no
            // link the link controls are disabled.
            string cPfad = reader["WORDVRL"].ToString().TrimEnd(new char[0]);
            if (cPfad.Length > 0)
            {
                this.VkpDatei.Text = GlobalMethods.GetVkpDatei(cPfad);
                TemplDat = this.VkpDatei.Text.TrimEnd(new char[0]);
            }
            else
            {
                this.VkpDatei.Enabled = false;
                this.chkWForm.Enabled = false;
                this.chkWForm.Checked = false;
            }
            // ART "6" alone decides this check box, whatever the branch above set.
            this.chkWForm.Checked = reader["ART"].ToString().TrimEnd(new char[0]) == "6";
            // With language support and a linked file, the date comes from the record when the
            // language selector text contains "->"; otherwise the file's last write time is shown
            // in red, and a path whose Left(5) is "ERROR" disables Save.
            if (Globals.lLanguage && this.VkpDatei.TextLength > 0)
            {
                if (this.oMain.tSLangSel.Text.Contains("->"))
                    this.EditDate.Text = reader["DATUM"].ToString().TrimEnd(new char[0]);
                else if (this.VkpDatei.Text.Left(5) != "ERROR")
                {
                    this.EditDate.Text = File.GetLastWriteTime(this.VkpDatei.Text).ToString();
                    this.EditDate.Enabled = true;
                    this.EditDate.BackColor = this.EditDate.BackColor;
                    this.EditDate.ForeColor = Color.Red;
                    this.EditDate.ReadOnly = true;
                }
                else
                    this.PshSave.Enabled = false;
            }
            else
                this.EditDate.Text = reader["DATUM"].ToString().TrimEnd(new char[0]);
            if (reader["ART"].ToString() == "4")
                this.Formular.Enabled = false;
            // Both checks are made by the main form from the stored WORDVRL value.
            this.chkVorlage.Checked = this.oMain.GetVkpCheck(cPfad, reader["VRL"].ToString());
            this.chkDyn.Checked = this.oMain.GetVkpPfadCheck(cPfad);
            this.chkOnlyVkp.Checked = this.VkpDatei.Text.Length > 0;
            this.Formular.SelectedValue = reader["FORM"].ToString().TrimEnd(new char[0]);
            // The document is reloaded when the editor is dirty, the tree is not active,
            // placeholders are on or a form is selected. A linked file reopens the editor's
            // current document; otherwise the TXT blob is exported to a fresh temp file.
            if (this.oMain.tmEditor1.IsDirty() || !Form1.lTvAktiv || this.chkPH.Checked || this.Formular.SelectedIndex > -1)
            {
                string path = Path.GetRandomFileName();
                // GetRandomFileName returns an 8.3 name, so removing the last four characters
                // drops its extension: "k3j2lq0a.x1z" gives "<temp>\tm_k3j2lq0a.rtf".
                TemplDat = Globals.cTempPfad + "\\tm_" + path.Remove(path.Length - 4, 4) + ".rtf";
                if (this.VkpDatei.Text.Length > 0)
                    TemplDat = this.oMain.tmEditor1.GetDocumentFullName();
                else
                    Form1.ExportBlob(reader, TemplDat, "TXT");
                this.oMain.tmEditor1.Open(TemplDat);
            }
            // Taken after any reload, so it names what the editor showed when the form opened.
            this.cDocName = this.oMain.tmEditor1.GetDocumentFullName();
            if (Globals.lLawVersion)
            {
                this.GArtikel.Text = this.DsReader["GARTIKEL"].ToString().TrimEnd(new char[0]);
                string cMoJahr = reader["MOJAHR"].ToString().TrimEnd(new char[0]);
                if (cMoJahr.Length > 0)
                {
                    // MOJAHR is stored without the dot and shown with one after two characters,
                    // for example "1224" becomes "12.24"; Save removes the dot again.
                    this.Revision.Text = cMoJahr.Substring(0, 2) + "." + cMoJahr.Substring(2);
                }
            }
            else
                this.tabCtrl.TabPages.Remove(this.tabPage5);
            // Tiers below 3 lose the dependency tab and document-link options; tier 0 also loses
            // the version and comment tabs and the link buttons.
            if (Globals.nVersArt < 3)
            {
                this.tabCtrl.TabPages.Remove(this.tabPage3);
                this.tbComment.Enabled = false;
                this.chkdocLink.Enabled = false;
                this.tbComment.Enabled = false;
                this.PshDokListe.Enabled = false;
                if (Globals.nVersArt == 0)
                {
                    this.tabCtrl.TabPages.Remove(this.tabPage2);
                    this.tabCtrl.TabPages.Remove(this.tabPage4);
                    this.PshVkp.Enabled = false;
                    this.PshDokListe.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Fills the Formular combo from the same table, with BEZ shown and NR as the value.
        /// </summary>
        private void FillForm()
        {
            AdsCommand adsCommand = this.conn.CreateCommand();
            // Tier 3 and above also lists ART "4" and "6" records; lower tiers only ART "3".
            adsCommand.CommandText = Globals.nVersArt >= 3 ? "select * from [" + Globals.ctmDatabase + "] Where ART = '3' or ART = '4' or ART = '6' order by bez" : "select * from [" + Globals.ctmDatabase + "] Where ART = '3' order by bez";
            AdsDataReader adsDataReader = adsCommand.ExecuteReader();
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add(new DataColumn("BEZ"));
            dataTable.Columns.Add(new DataColumn("NR"));
            // A blank first row lets the user choose no form; Save stores FORM 0 for it.
            dataTable.Rows.Add("", "");
            if (adsDataReader.HasRows)
            {
                while (adsDataReader.Read())
                {
                    // ART "4" entries get " VB" and ART "6" entries " WF" appended to their shown
                    // name, for example "Letter" becomes "Letter VB".
                    if (adsDataReader["ART"].ToString() == "4")
                        dataTable.Rows.Add(adsDataReader["BEZ"].ToString().TrimEnd(new char[0]) + " VB", adsDataReader["NR"].ToString().TrimEnd(new char[0]));
                    else if (adsDataReader["ART"].ToString() == "6")
                        dataTable.Rows.Add(adsDataReader["BEZ"].ToString().TrimEnd(new char[0]) + " WF", adsDataReader["NR"].ToString().TrimEnd(new char[0]));
                    else
                        dataTable.Rows.Add(adsDataReader["BEZ"].ToString().TrimEnd(new char[0]), adsDataReader["NR"].ToString().TrimEnd(new char[0]));
                }
            }
            this.Formular.DataSource = dataTable;
            this.Formular.DisplayMember = "BEZ";
            this.Formular.ValueMember = "NR";
            adsDataReader.Close();
            adsCommand.Unprepare();
        }

        /// <summary>
        /// Closes only after a successful save; lNoCloseButton makes FormClosing prompt only if the
        /// editor is still dirty and lAbort is not set.
        /// </summary>
        private void PshSave_Click(object sender, EventArgs e)
        {
            if (!this.Save())
                return;
            this.lNoCloseButton = true;
            this.Close();
        }

        /// <summary>
        /// Writes the controls and editor content to the record. For a new block it appends the
        /// record, inserts its tree node and renumbers NF for the following siblings. Returns false
        /// when the save is refused or fails.
        /// </summary>
        private bool Save()
        {
            // nSort becomes the NF of the new record and the start value when following siblings
            // are renumbered.
            int nSort = 0;
            bool lSearchOk = true;
            // A block meant to be stored only as a linked file cannot be saved without a file name
            // and without a link folder.
            if (string.IsNullOrEmpty(this.VkpDatei.Text) && this.chkOnlyVkp.Checked && string.IsNullOrEmpty(Globals.cVkpPfad))
            {
                MessageBox.Show(this.rm.GetString("msg_no_save_vkp"), "Information");
                return false;
            }
            // Names with | or ; after the first character are refused.
            if (this.Bez.Text.IndexOf("|") > 0 | this.Bez.Text.IndexOf(";") > 0)
            {
                MessageBox.Show(this.rm.GetString("msg_no_chr"), this.rm.GetString("msg_attention"));
                return false;
            }
            // Detached before the SaveAs calls below, so those saves do not run the main form's
            // handler.
            this.oMain.tmEditor1.BeforeDocumentSaved -= new EventHandler(this.oMain.tmEditor1_BeforeDocumentSaved);
            if (!this.DsReader.HasRows)
            {
                MessageBox.Show(this.rm.GetString("msg_no_save"), this.rm.GetString("msg_attention"));
                return false;
            }
            // NR and NF are read from the reader's current row, the record opened by the
            // constructor.
            int nNr = this.DsReader.GetInt32(this.DsReader.GetOrdinal("NR"));
            nSort = this.DsReader.GetInt32(this.DsReader.GetOrdinal("NF"));
            // Under a node with ImageIndex 1 the new block goes first, so nSort is 1; otherwise it
            // follows the opened block, for example NF 4 gives nSort 5.
            if (this.oTvi.ImageIndex == 1)
                nSort = 1;
            else
                ++nSort;
            int nParNr;
            // nParNr becomes the opened record's own NR when the node has ImageIndex 1 and the
            // record's TXTFLD is not "X"; in every other case it is the record's PARNR.
            if (this.DsReader["TXTFLD"].ToString() != "X" && this.oMain.IsKatEmpty(nNr))
            {
                nParNr = this.oTvi.ImageIndex != 1 ? this.DsReader.GetInt32(this.DsReader.GetOrdinal("PARNR")) : nNr;
            }
            else
            {
                if (this.DsReader["TXTFLD"].ToString() == "X" | this.oTvi.ImageIndex != 1)
                    nParNr = this.DsReader.GetInt32(this.DsReader.GetOrdinal("PARNR"));
                else
                    nParNr = nNr;
            }
            // Duplicate names and short names are checked only for new blocks with a name, on a
            // reader over the whole table. Answering No cancels the save.
            if (!string.IsNullOrEmpty(this.Bez.Text) && this.lNew)
            {
                // A table-direct reader allows index seeks on the whole table without a query.
                AdsCommand oTblCmd = new AdsCommand(Globals.ctmDatabase, this.conn);
                oTblCmd.CommandType = CommandType.TableDirect;
                AdsExtendedReader oTbl = oTblCmd.ExecuteExtendedReader();
                // The name is upper-cased before the hard seek on the BEZ index, and the short
                // name before the seek on the KURZ index.
                string str = this.Bez.Text.TrimEnd(new char[0]).ToUpper();
                oTbl.ActiveIndex = "BEZ";
                if (oTbl.Seek(new object[1] { str }, AdsExtendedReader.SeekType.HardSeek))
                {
                    DialogResult dialogResult = MessageBox.Show(this.rm.GetString("msg_exist_another"), this.rm.GetString("msg_save_head"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dialogResult != DialogResult.Yes && dialogResult == DialogResult.No)
                    {
                        oTbl.Close();
                        return false;
                    }
                }
                oTbl.ActiveIndex = "KURZ";
                str = this.Kurzbez.Text.TrimEnd(new char[0]).ToUpper();
                if (!string.IsNullOrEmpty(str) && oTbl.Seek(new object[1] { str }, AdsExtendedReader.SeekType.HardSeek))
                {
                    DialogResult dialogResult = MessageBox.Show(this.rm.GetString("msg_exist_another"), this.rm.GetString("msg_save_head"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dialogResult != DialogResult.Yes && dialogResult == DialogResult.No)
                    {
                        oTbl.Close();
                        return false;
                    }
                }
                oTbl.Close();
                // The reader must still be on the opened record. A different NR aborts the form
                // instead of writing to the wrong row.
                this.DsReader.GotoBookmark(this.oBM);
                if (this.DsReader["NR"].ToString().TrimEnd(new char[0]) != this.cTxtNr)
                {
                    MessageBox.Show("Error 3019: Wrong Record", "Fatal Error");
                    this.lAbort = true;
                    this.Close();
                    return false;
                }
            }
            // The new NR comes from the main form; a result of 0 is changed to 1.
            if (this.lNew)
            {
                int nNewNr = this.oMain.NeueTbNr();
                if (nNewNr == 0)
                    nNewNr = 1;
                try
                {
                    // Appending moves the reader to the new row, so the field writes after this go
                    // to the new record, not the opened one.
                    this.DsReader.AppendRecord();
                    this.DsReader["NR"] = nNewNr;
                    this.DsReader["PARNR"] = nParNr;
                    this.DsReader["TXTFLD"] = "X";
                    this.DsReader["NF"] = nSort;
                    this.DsReader.WriteRecord();
                    // glcTxtNr is the block that FormClosing asks the main form to show.
                    Form1.glcTxtNr = nNewNr.ToString().TrimEnd(new char[0]);
                }
                catch
                {
                    MessageBox.Show(this.rm.GetString("msg_no_newtb"), this.rm.GetString("msg_attention"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
            }
            else
            {
                // An existing record is locked for the writes below; failure stops the save with
                // the msg_no_lock message.
                try
                {
                    this.DsReader.LockRecord();
                }
                catch
                {
                    MessageBox.Show(this.rm.GetString("msg_no_lock"), this.rm.GetString("msg_attention"));
                    return false;
                }
            }
            dynamic activeDocument = this.oMain.tmEditor1.ActiveDocument();
            // Indeterminate PH fills the document variables from the name fields before saving.
            if (this.chkPH.CheckState == CheckState.Indeterminate)
                this.ReplacePH_DV((object)activeDocument);
            // A version is stored only for an existing, dirty block with versions enabled and,
            // when language support is on, only while the language selector text contains "->". A
            // failed version only shows a message; the save continues.
            if (this.oMain.tmEditor1.IsDirty() && !this.lNew && Form1.gllVersion && (this.oMain.tSLangSel.Text.Contains("->") || !Globals.lLanguage) && !this.SaveVersion())
                MessageBox.Show(this.rm.GetString("msg_no_vs_save"), this.rm.GetString("msg_attention"));
            // With fast preview, the editor content goes through the clipboard into a RichTextBox,
            // is saved as tm_preview.rtf and imported into TXT. This replaces the clipboard's
            // content.
            if (this.chkOnlyVkp.Checked && this.oMain.lFastPreview)
            {
                this.oMain.tmEditor1.CopyToClipboard();
                RichTextBox richTextBox = new RichTextBox();
                richTextBox.Paste();
                richTextBox.SaveFile(Globals.cTempPfad + "\\tm_preview.rtf");
                this.oMain.ImportBlob(this.DsReader, Globals.cTempPfad + "\\tm_preview.rtf", "TXT");
            }
            this.DsReader["Bez"] = this.Bez.Text.TrimEnd(new char[0]);
            this.DsReader["KUERZEL"] = this.Kurzbez.Text.TrimEnd(new char[0]);
            this.DsReader["SW"] = this.Schlagwort.Text.TrimEnd(new char[0]);
            this.DsReader["WORDMAKRO"] = this.Makro.Text.TrimEnd(new char[0]);
            this.DsReader["COMMENT"] = this.tbComment.Text.TrimEnd(new char[0]);
            // DATUM is set to now only for a dirty document, and with language support only when
            // the selector text contains "->". Otherwise, after a linked file was picked, the date
            // shown in EditDate is written.
            if (this.oMain.tmEditor1.IsDirty())
            {
                if (!Globals.lLanguage)
                {
                    this.DsReader["DATUM"] = DateTime.Now;
                    this.oTvi.ForeColor = Color.Black;
                }
                else
                {
                    if (this.oMain.tSLangSel.Text.Contains("->"))
                        this.DsReader["DATUM"] = DateTime.Now;
                    this.oTvi.ForeColor = Color.Black;
                }
            }
            else if (this.lVkpBtnPressed)
                this.DsReader["DATUM"] = Convert.ToDateTime(this.EditDate.Text);
            // The dot added by ev_leave is removed: "12.24" becomes "1224". A value without a dot
            // at that place is stored unchanged.
            string cRevision = this.Revision.Text.TrimEnd(new char[0]);
            if (cRevision.Length > 0 && cRevision.Substring(2, 1) == ".")
                cRevision = cRevision.Remove(2, 1);
            this.DsReader["MOJAHR"] = cRevision;
            this.DsReader["GARTIKEL"] = this.GArtikel.Text.TrimEnd(new char[0]);
            // The blank combo row, or no selection, is stored as FORM 0; any other value is the
            // chosen record's NR.
            if (this.Formular.SelectedValue == null || this.Formular.SelectedValue.ToString() == "")
                this.DsReader["FORM"] = 0;
            else
                this.DsReader["FORM"] = Convert.ToInt32(this.Formular.SelectedValue);
            // A dependency string that the field cannot take shows a message, and the save goes on
            // without it.
            if (this.lDepSave)
            {
                try
                {
                    this.DsReader["ABHAENG"] = this.cDepend.TrimEnd(new char[0]);
                }
                catch
                {
                    MessageBox.Show("Dependency is too long");
                }
            }
            this.DsReader["VRL"] = !this.chkVorlage.Checked ? "0" : "1";
            if (this.chkPH.CheckState == CheckState.Checked)
                this.DsReader["PH"] = "1";
            else if (this.chkPH.CheckState == CheckState.Indeterminate)
                this.DsReader["PH"] = "2";
            else
                this.DsReader["PH"] = "";
            this.DsReader["DL"] = !this.chkdocLink.Checked ? "" : "1";
            // ART comes from the flags in this order: .dotm "4", drop-down "5", else "1"; a
            // checked chkWForm then overrides with "6".
            if (this.lDotm)
                this.DsReader["ART"] = "4";
            else if (this.chkDropDown.Checked)
                this.DsReader["ART"] = "5";
            else
                this.DsReader["ART"] = "1";
            if (this.chkWForm.Checked)
                this.DsReader["ART"] = "6";
            string cFile = string.Empty;
            // For full-text search the whole document text is written to tm_save.txt and later
            // imported into the SEARCH blob. A ProtectionType above -1 is taken as protected, and
            // the search text is skipped. Drop-down blocks also get the text as COMMENT unless the
            // comment is an attachment list.
            if (Form1.glSearch)
            {
                cFile = Globals.cTempPfad + "\\tm_save.txt";
                string cText = "";
                if (activeDocument.ProtectionType > -1)
                {
                    lSearchOk = false;
                    MessageBox.Show("Document is protected, no FullText-Search supported");
                }
                else
                {
                    activeDocument.ActiveWindow.Selection.WholeStory();
                    cText = activeDocument.ActiveWindow.Selection.Text;
                    File.WriteAllText(cFile, cText, Encoding.Default);
                    if (this.chkDropDown.Checked && this.tbComment.Text.Right(1) != "|")
                        this.DsReader["COMMENT"] = cText;
                }
            }
            // With no linked file the document is stored in the database: it is saved to a temp
            // file (.dotm for lDotm, .rtf otherwise), the editor gets a new empty document, and
            // the file is imported into TXT.
            if (string.IsNullOrEmpty(this.VkpDatei.Text) && !this.chkOnlyVkp.Checked)
            {
                this.oMain.tmEditor1.Visible = false;
                if (this.lDotm)
                {
                    cFile = Globals.cUserPath + "\\tm_EditDotmVrl.dotm";
                    activeDocument.SaveAs(cFile, 15);
                }
                else
                {
                    cFile = Globals.cTempPfad + "\\tm_Save.rtf";
                    activeDocument.SaveAs(cFile, 6);
                }
                activeDocument = null;
                this.oMain.tmEditor1.Visible = true;
                this.oMain.tmEditor1.NewDoc();
                this.oMain.ImportBlob(this.DsReader, cFile, "TXT");
            }
            else if (string.IsNullOrEmpty(this.VkpDatei.Text) && this.chkOnlyVkp.Checked)
            {
                // Block stored as a new linked file: the name is built from the link folder,
                // "VKP-", Bez with ":" and "/" replaced by "_" passed through Truncate(30), the NR
                // and glcDocFormat. For example "Offer: A/B" with NR 17 gives "VKP-Offer_ A_B17"
                // plus the format.
                string text = this.Bez.Text.Replace(":", "_").Replace("/", "_");
                cFile = Globals.cVkpPfad + "\\VKP-" + text.Truncate(30) + this.DsReader["NR"].ToString().TrimEnd(new char[0]) + Form1.glcDocFormat;
                this.VkpDatei.Text = cFile;
                try
                {
                    activeDocument.SaveAs(cFile);
                }
                catch
                {
                    MessageBox.Show(this.rm.GetString("msg_no_save"), this.rm.GetString("msg_attention"));
                    this.DsReader.UnlockRecord();
                    activeDocument = null;
                    return false;
                }
            }
            else
            {
                // An existing linked file is overwritten with the editor's document.
                cFile = this.VkpDatei.Text.TrimEnd(new char[0]);
                try
                {
                    activeDocument.SaveAs(cFile);
                    activeDocument = null;
                }
                catch
                {
                    MessageBox.Show(this.rm.GetString("msg_no_save"), this.rm.GetString("msg_attention"));
                    return false;
                }
            }
            if (Form1.glSearch & lSearchOk)
                this.oMain.ImportBlob(this.DsReader, Globals.cTempPfad + "\\tm_save.txt", "SEARCH");
            // WORDVRL encodes the link kind by its first character: "$" template with dynamic
            // path, "X" template with a fixed path, "+" dynamic path only, "-" plain file. Without
            // the link-only option it is emptied.
            if (this.chkOnlyVkp.Checked)
            {
                if (this.chkVorlage.Checked && this.chkDyn.Checked)
                {
                    // An empty result from ExtractSubDateiName disables Save and stops before the
                    // record is written.
                    cFile = this.oMain.ExtractSubDateiName(this.VkpDatei.Text.TrimEnd(new char[0]));
                    if (cFile == "")
                    {
                        this.PshSave.Enabled = false;
                        return false;
                    }
                    this.DsReader["WORDVRL"] = "$" + cFile;
                }
                else if (this.chkVorlage.Checked && !this.chkDyn.Checked)
                {
                    this.DsReader["VRL"] = "1";
                    // cFile here still holds the path used by the save branch above.
                    this.DsReader["WORDVRL"] = "X" + cFile;
                }
                else if (!this.chkVorlage.Checked && this.chkDyn.Checked)
                {
                    cFile = this.oMain.ExtractSubDateiName(this.VkpDatei.Text.TrimEnd(new char[0]));
                    if (cFile == "")
                    {
                        this.PshSave.Enabled = false;
                        return false;
                    }
                    this.DsReader["WORDVRL"] = "+" + cFile;
                }
                else if (!this.chkVorlage.Checked && !string.IsNullOrEmpty(this.VkpDatei.Text))
                    this.DsReader["WORDVRL"] = "-" + this.VkpDatei.Text;
            }
            else
                this.DsReader["WORDVRL"] = "";
            // A failed write shows a message and cancels the save; the tree stays as it was, and
            // a block kept in the database gets its saved document back in the emptied editor.
            try
            {
                this.DsReader.WriteRecord();
            }
            catch
            {
                MessageBox.Show(this.rm.GetString("msg_no_save"), this.rm.GetString("msg_attention"));
                if (string.IsNullOrEmpty(this.VkpDatei.Text) && !this.chkOnlyVkp.Checked)
                    this.oMain.tmEditor1.Open(cFile);
                return false;
            }
            // Default icon 2; templates get 6 and blocks with a macro 3, before SetItemIcon looks
            // at the record.
            int imageIndex = 2;
            if (this.chkVorlage.Checked)
                imageIndex = 6;
            else if (!string.IsNullOrEmpty(this.Makro.Text))
                imageIndex = 3;
            TreeNode treeNode = new TreeNode();
            treeNode.Text = this.Bez.Text.TrimEnd(new char[0]);
            treeNode.ImageIndex = imageIndex;
            treeNode.Tag = this.DsReader["NR"];
            this.oMain.SetItemIcon(this.DsReader, treeNode);
            // Releases the lock, then goes back to the opened record, which for a new block is the
            // sibling or parent it was added to.
            if (this.DsReader.IsRecordLocked())
                this.DsReader.UnlockRecord();
            this.DsReader.GotoBookmark(this.oBM);
            if (this.lNew)
            {
                TreeNode oNextNode;
                // A new block goes right after the opened node among its siblings, or first among
                // the children of a node with ImageIndex 1.
                if (this.oTvi.ImageIndex != 1)
                {
                    int index = this.oTvi.Index + 1;
                    this.oTvi.TreeView.SelectedNode.Parent.Nodes.Insert(index, treeNode);
                    nParNr = Convert.ToInt32(this.DsReader["PARNR"]);
                }
                else
                {
                    this.oTvi.TreeView.SelectedNode.Nodes.Insert(0, treeNode);
                    nParNr = Convert.ToInt32(this.DsReader["NR"]);
                }
                // The walk starts at the first child, with nSort 0, or at the node after the
                // opened one.
                if (this.oTvi.ImageIndex == 1)
                {
                    oNextNode = this.oTvi.FirstNode;
                    nSort = 0;
                }
                else
                    oNextNode = this.oTvi.NextNode;
                // The main reader is replaced by one over all records with this parent, ordered by
                // NF, with the NR index active for seeks by node tag.
                this.DsReader.Close();
                this.cmd = this.conn.CreateCommand();
                this.cmd.CommandText = "select *  from [" + Globals.ctmDatabase + "] Where Parnr = " + nParNr.ToString().TrimEnd(new char[0]) + " Order By NF";
                this.DsReader = this.cmd.ExecuteExtendedReader();
                this.DsReader.ActiveIndex = "NR";
                // Each node from oNextNode on gets the next NF in tree order: with nSort 5 the
                // walked nodes get 5, 6, 7. A lock failure is ignored, though the count still
                // advances, and a tag with no record shows msg_no_sortfound.
                while (oNextNode != null)
                {
                    int nNodeNr = Convert.ToInt32(oNextNode.Tag);
                    if (this.DsReader.Seek(new object[1] { nNodeNr }, AdsExtendedReader.SeekType.HardSeek))
                    {
                        try
                        {
                            this.DsReader.LockRecord();
                            this.DsReader["NF"] = nSort;
                            this.DsReader.UnlockRecord();
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        MessageBox.Show(this.rm.GetString("msg_no_sortfound"), this.rm.GetString("msg_attention"));
                    }
                    ++nSort;
                    oNextNode = oNextNode == null ? null : oNextNode.NextNode;
                }
                // Cleared so FormClosing does not reload the block through the lShow path; the new
                // node is selected in the tree instead.
                this.lShow = false;
                this.oMain.TV.SelectedNode = treeNode;
                this.oMain.TV.Focus();
            }
            else
            {
                // For an existing block only the node's text and icon change.
                this.oTvi.Text = this.Bez.Text.TrimEnd(new char[0]);
                this.oTvi.ImageIndex = imageIndex;
            }
            if (this.lNew)
                this.oTvi = treeNode;
            // The reader is moved to the new record so SetItemIcon and the later close work on it.
            if (this.lNew)
                this.DsReader.Seek(new object[1] { treeNode.Tag }, AdsExtendedReader.SeekType.HardSeek);
            this.oMain.SetItemIcon(this.DsReader, this.oTvi);
            this.oMain.TV.SelectedNode.SelectedImageIndex = this.oTvi.ImageIndex;
            // The comment becomes the node's tooltip.
            this.oTvi.ToolTipText = this.tbComment.Text.TrimEnd(new char[0]);
            return true;
        }

        /// <summary>
        /// Stores the current document as a version row in the _VS table, through its own shared
        /// connection.
        /// </summary>
        private bool SaveVersion()
        {
            bool lResult = true;
            bool lVkpDatei = false;
            // lVkpDatei is true when a linked file exists. The version then comes from a copy of that
            // file instead of the TXT blob.
            if (!string.IsNullOrEmpty(this.VkpDatei.Text))
                lVkpDatei = true;
            AdsConnection conn = new AdsConnection();
            // A separate connection opened with Shared=TRUE; it is closed on every return path.
            conn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            conn.Open();
            string cTable = Globals.ctmDatabase + "_VS";
            int nTbNr = Convert.ToInt32(this.cTxtNr);
            AdsCommand adsCommand = conn.CreateCommand();
            adsCommand.CommandText = "select * from [" + cTable + "] Where TBNR = ? order by Datum";
            AddNrParameter(adsCommand, this.cTxtNr);
            AdsExtendedReader extendedReader = adsCommand.ExecuteExtendedReader();
            try
            {
                // Fewer than ten rows for this block append a new one. Otherwise the first row in
                // Datum order, the earliest, is locked and overwritten, so at most ten rows are
                // added through this path.
                if (extendedReader.GetRecordCount(AdsExtendedReader.FilterOption.RespectFilters) < 10)
                    extendedReader.AppendRecord();
                else
                {
                    extendedReader.GotoTop();
                    extendedReader.LockRecord();
                }
                extendedReader["TBNR"] = nTbNr;
                extendedReader["DATUM"] = DateTime.Now;
                extendedReader["BENUTZER"] = Environment.UserName.TrimEnd(new char[0]);
            }
            catch
            {
                GlobalMethods.CloseDataServer(conn, null, adsCommand);
                return false;
            }
            string cDokument;
            // The linked file is copied to a temp name so the version is imported from the copy;
            // for a database block the TXT blob is exported to VS_TMEDIT2.RTF. Either failure
            // returns false without writing.
            if (lVkpDatei)
            {
                cDokument = this.VkpDatei.Text.TrimEnd(new char[0]);
                cDokument = this.CopyOldVersion(cDokument);
                if (cDokument == "")
                {
                    GlobalMethods.CloseDataServer(conn, extendedReader, adsCommand);
                    return false;
                }
            }
            else
            {
                cDokument = Globals.cTempPfad + "\\VS_TMEDIT2.RTF";
                if (!Form1.ExportBlob(this.DsReader, cDokument, "TXT"))
                {
                    GlobalMethods.CloseDataServer(conn, extendedReader, adsCommand);
                    return false;
                }
            }
            // A write failure shows a message and returns false, but the connection is still
            // closed.
            try
            {
                this.oMain.ImportBlob(extendedReader, cDokument, "TXT");
                extendedReader.UnlockRecord();
                extendedReader.WriteRecord();
            }
            catch
            {
                MessageBox.Show("Version Write Error!");
                lResult = false;
            }
            GlobalMethods.CloseDataServer(conn, extendedReader, adsCommand);
            return lResult;
        }

        /// <summary>
        /// Copies the file to VS_TMEDIT2 with the same extension in upper case in the temp folder,
        /// for example "a.docx" to "VS_TMEDIT2.DOCX". It returns "" when the copy fails.
        /// </summary>
        private string CopyOldVersion(string cDatei)
        {
            string cExtension = Path.GetExtension(cDatei).ToUpper();
            string cTarget = Globals.cTempPfad + "\\VS_TMEDIT2" + cExtension;
            try
            {
                File.Copy(cDatei, cTarget, true);
            }
            catch
            {
                MessageBox.Show("Copy Error: " + cTarget);
                return "";
            }
            return cTarget;
        }

        /// <summary>
        /// Closing through Abort skips the lShow reload; a dirty editor still triggers the save
        /// question unless lAbort is set.
        /// </summary>
        private void Psh_Abort(object sender, EventArgs e)
        {
            this.lShow = false;
            this.lNoCloseButton = true;
            this.Close();
        }

        /// <summary>
        /// Sets the document variables mdSNAME, mdLNAME and mdLASTREV from the short name, name and
        /// revision, each only when not empty. Errors while setting them are ignored, and the
        /// fields are then updated and locked.
        /// </summary>
        private void ReplacePH_DV(dynamic oDoc)
        {
            try
            {
                oDoc.Fields.Locked = false;
                if (!string.IsNullOrEmpty(Kurzbez.Text.TrimEnd(new char[0])))
                    oDoc.Variables("mdSNAME").Value = this.Kurzbez.Text.TrimEnd(new char[0]);
                if (!string.IsNullOrEmpty(Bez.Text.TrimEnd(new char[0])))
                    oDoc.Variables("mdLNAME").Value = this.Bez.Text.TrimEnd(new char[0]);
                if (!string.IsNullOrEmpty(Revision.Text.TrimEnd(new char[0])))
                    oDoc.Variables("mdLASTREV").Value = this.Revision.Text.TrimEnd(new char[0]);
            }
            catch { /* ignored */ }
            oDoc.Fields.Update();
            oDoc.Fields.Locked = true;
        }

        /// <summary>
        /// Pastes the clipboard into the editor; any failure is ignored.
        /// </summary>
        private void Click_InsertClp(object sender, EventArgs e)
        {
            try
            {
                this.oMain.tmEditor1.PasteFromClipboard();
            }
            catch { /* ignored */ }
        }

        /// <summary>
        /// Loads a document file into the editor, so it will be stored in the database, and takes
        /// the block name from the file name.
        /// </summary>
        private void Click_ImportTb(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.CheckFileExists = true;
            openFileDialog.DefaultExt = "*.DOC*";
            // Tiers below 3 cannot pick .dotm files.
            openFileDialog.Filter = Globals.nVersArt < 3 ? "Word Dokumente (*.doc;*.docx;*.rtf)|*.docx;*.doc;*.rtf" : "Word Dokumente (*.doc;*.docx;*.dotm;*.rtf)|*.docx;*.doc;*.dotm;*.rtf";
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog(this) == DialogResult.Cancel)
                return;
            try
            {
                this.oMain.tmEditor1.Open(openFileDialog.FileName);
                // Clearing the link path makes Save store the document in the TXT blob.
                this.VkpDatei.Text = "";
            }
            catch
            {
                MessageBox.Show(this.rm.GetString("msg_no_doc_open"), this.rm.GetString("msg_attention"));
            }
            string fileName = openFileDialog.FileName;
            string withoutExtension = Path.GetFileNameWithoutExtension(fileName);
            string cExtension = Path.GetExtension(fileName).ToUpper();
            // The name is set even when the file could not be opened.
            this.Bez.Text = withoutExtension.TrimEnd(new char[0]);
            // A .dotm file sets lDotm and disables the form choice; any other extension clears
            // lDotm.
            if (cExtension == ".DOTM")
            {
                this.lDotm = true;
                this.Formular.Enabled = false;
            }
            else
            {
                this.lDotm = false;
                this.Formular.Enabled = true;
            }
            // An imported document is stored in the database, so both link options are cleared.
            this.chkOnlyVkp.Checked = false;
            this.chkDyn.Checked = false;
        }

        /// <summary>
        /// When the revision field is left, a dot is inserted after two characters unless one is
        /// already there, for example "1224" becomes "12.24".
        /// </summary>
        private void ev_leave(object sender, EventArgs e)
        {
            string str = this.Revision.Text;
            if (str.Contains(".") || str.Length <= 0)
                return;
            Revision.Text = Revision.Text.Substring(0, 2) + "." + Revision.Text.Substring(2);
        }

        /// <summary>
        /// KeyPreview is on, so Escape reaches this handler from any control; closing still goes
        /// through FormClosing.
        /// </summary>
        private void ev_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Escape)
                return;
            this.Close();
        }

        /// <summary>
        /// A document link excludes a form and placeholders: turning it on clears and disables
        /// both, with a message if either was set, and turning it off enables them again.
        /// </summary>
        private void click_checked_dl(object sender, EventArgs e)
        {
            if (chkdocLink.Checked)
            {
                if (Formular.SelectedIndex != -1 || chkPH.Checked)
                {
                    MessageBox.Show(rm.GetString("msg_dl_only"), rm.GetString("msg_attention"));
                    chkPH.Checked = false;
                    chkPH.Enabled = false;
                    Formular.SelectedIndex = -1;
                    Formular.Enabled = false;
                }
                chkPH.Enabled = false;
                Formular.Enabled = false;
            }
            else
            {
                chkPH.Enabled = true;
                Formular.Enabled = true;
            }
        }

        /// <summary>
        /// Brings the form to the foreground once it is first shown.
        /// </summary>
        private void ev_Shown(object sender, EventArgs e)
        {
            this.Activate();
        }

        /// <summary>
        /// Picks a file to link to the block, opens it in the editor and sets the link options.
        /// </summary>
        private void Click_VkpDoc(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.CheckFileExists = true;
            openFileDialog.DefaultExt = "*.DOCX*";
            openFileDialog.Filter = Globals.nVersArt < 3 ? "Word Dokumente (*.doc;*.docx;*.docm;*.rtf)|*.docx;*.doc;*.docm;*.rtf" : "Word Dokumente (*.doc;*.docx;*.dotm;*.docm;*.rtf)|*.docx;*.doc;*.dotm;*.docm;*.rtf";
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog(this) == DialogResult.Cancel)
                return;
            string fileName = openFileDialog.FileName;
            string withoutExtension = Path.GetFileNameWithoutExtension(fileName);
            // Paths longer than 300 characters are refused with the msg_vkp_long message.
            if (fileName.Length > 300)
            {
                MessageBox.Show(this.rm.GetString("msg_vkp_long"), this.rm.GetString("msg_attention"));
            }
            else
            {
                try
                {
                    // A file that Check_FileLock rejects is not opened, and nothing else changes.
                    if (this.oMain.Check_FileLock(fileName))
                    {
                        this.oMain.tmEditor1.Open(fileName);
                        this.VkpDatei.Text = fileName;
                        // Marked dirty so Save treats the linked file's content as changed.
                        this.oMain.tmEditor1.MakeDirty();
                    }
                    else
                    {
                        MessageBox.Show(this.rm.GetString("msg_islocked"), this.rm.GetString("msg_attention"));
                        return;
                    }
                }
                catch
                {
                    MessageBox.Show(this.rm.GetString("msg_no_doc_open"), this.rm.GetString("msg_attention"));
                    return;
                }
                this.chkVorlage.Enabled = true;
                this.VkpDatei.Enabled = true;
                this.chkOnlyVkp.Checked = true;
                // EditDate shows the file's last write time, which Save writes to DATUM when the
                // editor is not dirty.
                this.EditDate.Text = File.GetLastWriteTime(this.VkpDatei.Text).ToString();
                this.lVkpBtnPressed = true;
                if (Globals.nVersArt < 3)
                    this.chkWForm.Enabled = false;
                // With dynamic paths enabled the dynamic option is switched on.
                if (Globals.lDynPath)
                {
                    this.chkDyn.Enabled = true;
                    this.chkDyn.Checked = true;
                }
                this.Bez.Text = withoutExtension.TrimEnd(new char[0]);
                // A .dotm link also sets lDotm and turns off the form choice and chkWForm.
                if (Path.GetExtension(fileName).ToUpper() == ".DOTM")
                {
                    this.lDotm = true;
                    this.Formular.Enabled = false;
                    this.chkWForm.Enabled = false;
                    this.chkWForm.Checked = false;
                }
                else
                {
                    this.lDotm = false;
                    this.Formular.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Asks about saving, hands the editor back, releases the record claim, closes the data
        /// objects and deletes temp files.
        /// </summary>
        private void FormClosing_Event(object sender, FormClosingEventArgs e)
        {
            // The question appears when the editor is dirty and lAbort is not set, or whenever the
            // form is closed other than through the Save or Abort button. Yes runs Save and keeps
            // the form open if it fails; No sets lAbort.
            if (this.oMain.tmEditor1.IsDirty() && !this.lAbort || !this.lNoCloseButton)
            {
                switch (MessageBox.Show(this.rm.GetString("msg_save"), this.rm.GetString("msg_attention"), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    case DialogResult.Yes:
                        if (!this.Save())
                        {
                            e.Cancel = true;
                            return;
                        }
                        break;
                    case DialogResult.No:
                        this.lAbort = true;
                        break;
                }
            }
            // The main view reloads glcTxtNr after a new block left unchanged, or after changes
            // were discarded.
            if (this.lNew && !this.oMain.tmEditor1.IsDirty() || this.oMain.tmEditor1.IsDirty() && this.lAbort)
                this.oMain.ShowTb(Form1.glcTxtNr, true);
            // The editor goes back to the main form's tab with its toolbars off, anchored on all
            // sides, at the size it had before.
            this.oMain.tabPage2.Controls.Add(this.oMain.tmEditor1);
            this.oMain.tmEditor1.Toolbars = false;
            this.oMain.tmEditor1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.oMain.tmEditor1.Size = new Size(this.nOldWidth, this.nOldHeight);
            // Existing blocks get BENUTZER cleared on the opened record, which ends the claim made
            // in the constructor.
            if (!this.lNew)
            {
                try
                {
                    this.DsReader.GotoBookmark(this.oBM);
                    this.DsReader.LockRecord();
                    this.DsReader["BENUTZER"] = "";
                    this.DsReader.UnlockRecord();
                    this.DsReader.WriteRecord();
                }
                catch
                {
                    MessageBox.Show(this.rm.GetString("msg_no_lock"), this.rm.GetString("msg_attention"));
                }
            }
            if (this.DsReader.IsRecordLocked())
                this.DsReader.UnlockRecord();
            // For a block without a linked file the main view is refreshed unless lShow was
            // cleared.
            if (this.VkpDatei.Text.Length == 0 && this.lShow)
                this.oMain.ShowTb(Form1.glcTxtNr, true);
            // The connection, reader and command are closed here; after this the form no longer
            // uses the database.
            GlobalMethods.CloseDataServer(this.conn, this.DsReader, this.cmd);
            if (this.oMain.lFastPreview)
                this.oMain.tmEditor1.Hide();
            this.oMain.tmEditor1.BeforeDocumentSaved -= new EventHandler(this.oMain.tmEditor1_BeforeDocumentSaved);
            // Every file matching tm_*.* in the temp folder is deleted, including the tm_ files
            // written here; a file that cannot be deleted is skipped.
            foreach (string file in Directory.GetFiles(Globals.cTempPfad + "\\", "tm_*.*"))
            {
                try
                {
                    File.Delete(file);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Opens the document list for this block, then creates tmGenerator.adt in the user folder
        /// if it does not exist.
        /// </summary>
        private void PshDokListe_Click(object sender, EventArgs e)
        {
            new DocListe(this.Txtnr.Text.TrimEnd(new char[0]), this.oMain).ShowDialog();
            if (File.Exists(Globals.cUserPath + "\\tmGenerator.adt"))
                return;
            GlobalMethods.New_tmGenerator();
        }

        /// <summary>
        /// Restores the document the form opened with, after an older version was shown.
        /// </summary>
        private void Click_PshLastVersion(object sender, EventArgs e)
        {
            this.oMain.tmEditor1.Open(this.cDocName);
        }

        /// <summary>
        /// Collapses the tab control into the editor panel or restores it. For example, with panel
        /// 400 and tabs 150, collapsing gives 0 and 550. Restoring gives 150 and 400 when the panel
        /// is still 550; after a resize to 600 it gives 150 and 450.
        /// </summary>
        private void BtnMoreView_Click(object sender, EventArgs e)
        {
            if (this.tabCtrl.Height == 0)
            {
                if (this.editPanel1.Height != this.nPanelHeight + this.ntabCtrlHeight)
                {
                    this.tabCtrl.Height = this.ntabCtrlHeight;
                    this.editPanel1.Height = this.editPanel1.Height - this.tabCtrl.Height;
                }
                else
                {
                    this.tabCtrl.Height = this.ntabCtrlHeight;
                    this.editPanel1.Height = this.nPanelHeight;
                }
                this.BtnMoreView.Image = texManager.Properties.Resources.GoToBottom_16x;
            }
            else
            {
                this.nPanelHeight = this.editPanel1.Height;
                this.ntabCtrlHeight = this.tabCtrl.Height;
                this.tabCtrl.Height = 0;
                this.editPanel1.Height = this.editPanel1.Height + this.ntabCtrlHeight;
                this.BtnMoreView.Image = texManager.Properties.Resources.GoToTop_16x;
            }
        }

        /// <summary>
        /// After the attachment dialog returns OK, the comment is treated as an attachment list and
        /// made read only, as FillData does for a comment ending in "|".
        /// </summary>
        private void pshAnhang(object sender, EventArgs e)
        {
            Attachment attachment = new Attachment(this.tbComment);
            attachment.ShowDialog();
            if (attachment.DialogResult != DialogResult.OK)
                return;
            this.label8.Text = this.rm.GetString("cap_attachment");
            this.tbComment.ReadOnly = true;
        }

        /// <summary>
        /// The dependency tab works like a button: selecting it jumps back to the first tab, opens
        /// the dependency dialog and marks the result for Save. The version tab loads its list when
        /// versions are enabled.
        /// </summary>
        private void Tab_Sel_Change(object sender, TabControlEventArgs e)
        {
            switch (e.TabPage.Name)
            {
                case "tabPage3":
                    tabCtrl.SelectedIndex = 0;
                    Dependence dependence = new Dependence(oMain, cDepend);
                    dependence.ShowDialog();
                    cDepend = dependence.cDepend;
                    lDepSave = true;
                    break;
                case "tabPage2":
                    if (!Form1.gllVersion)
                        break;
                    this.FillVersion(this.cTxtNr);
                    break;
            }
        }

        /// <summary>
        /// Lists this block's versions once per form, oldest first by Datum, each item with its
        /// date, user and the version row's NR as tag. An empty list leaves the import and delete
        /// buttons disabled.
        /// </summary>
        private void FillVersion(string cTxtNr)
        {
            if (this.lVersionList)
                return;
            string tableName = Globals.ctmDatabase + "_VS";
            AdsConnection adsConnection = new AdsConnection();
            adsConnection.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            adsConnection.Open();
            AdsCommand adsCommand = adsConnection.CreateCommand();
            adsCommand.CommandText = "select * from [" + tableName + "] where TBNR = ? order by Datum";
            AddNrParameter(adsCommand, cTxtNr);
            AdsDataReader adsDataReader;
            try
            {
                adsDataReader = adsCommand.ExecuteReader();
                if (!adsDataReader.HasRows)
                {
                    GlobalMethods.CloseDataServer(adsConnection, adsDataReader, adsCommand);
                    return;
                }
            }
            catch
            {
                MessageBox.Show("Error Version Management", "Error 7001");
                GlobalMethods.CloseDataServer(adsConnection, null, adsCommand);
                return;
            }
            this.PshImportActVersion.Enabled = true;
            this.pshDelete.Enabled = true;
            while (adsDataReader.Read())
            {
                ListViewItem listViewItem = new ListViewItem();
                listViewItem.Text = adsDataReader["Datum"].ToString().TrimEnd(new char[0]);
                listViewItem.Tag = adsDataReader["NR"].ToString().TrimEnd(new char[0]);
                listViewItem.SubItems.Add(adsDataReader["Benutzer"].ToString().TrimEnd(new char[0]));
                this.vsLV.Items.Add(listViewItem);
            }
            GlobalMethods.CloseDataServer(adsConnection, adsDataReader, adsCommand);
            this.lVersionList = true;
        }

        /// <summary>
        /// An NR that parses as an integer is passed as int, otherwise as the string: "42" gives
        /// 42, "A7" stays "A7".
        /// </summary>
        private static void AddNrParameter(AdsCommand command, string cNr)
        {
            DbParameter parameter = ((DbCommand)command).CreateParameter();
            int nNr;
            parameter.Value = int.TryParse(cNr, out nNr) ? (object)nNr : (object)cNr;
            ((DbCommand)command).Parameters.Add(parameter);
        }

        /// <summary>
        /// Deletes the selected version row by its NR in the _VS table; the list item is removed
        /// only when the delete succeeds.
        /// </summary>
        private void pshDelete_Click(object sender, EventArgs e)
        {
            if (this.vsLV.Items.Count == 0 || this.vsLV.SelectedItems.Count == 0)
                return;
            ListViewItem listViewItem = this.vsLV.SelectedItems[0];
            string cNr = listViewItem.Tag.ToString().TrimEnd(new char[0]);
            string tableName = Globals.ctmDatabase + "_VS";
            AdsConnection adsConnection = new AdsConnection();
            adsConnection.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            adsConnection.Open();
            AdsCommand adsCommand = adsConnection.CreateCommand();
            adsCommand.CommandText = "Delete from [" + tableName + "] where NR = ?";
            AddNrParameter(adsCommand, cNr);
            try
            {
                adsCommand.ExecuteReader().Close();
                listViewItem.Remove();
            }
            catch
            {
                MessageBox.Show(this.rm.GetString("msg_no_del_Tb"), this.rm.GetString("msg_attention"));
            }
            GlobalMethods.CloseDataServer(adsConnection, null, adsCommand);
        }

        /// <summary>
        /// Shows the selected version in the editor: its TXT blob is exported to a tm_vs_edit temp
        /// file and opened, and PshActVersion is enabled to go back.
        /// </summary>
        private void PshImportActVersion_Click(object sender, EventArgs e)
        {
            if (this.vsLV.Items.Count == 0 || this.vsLV.SelectedItems.Count == 0)
                return;
            ListViewItem listViewItem = this.vsLV.SelectedItems[0];
            string cNr = listViewItem.Tag.ToString().TrimEnd(new char[0]);
            string tableName = Globals.ctmDatabase + "_VS";
            AdsDataReader adsDataReader = Form1.SearchTxtNr(cNr, Globals.cQuellPfad, tableName);
            if (!adsDataReader.HasRows)
            {
                MessageBox.Show("No Record found!", "Fatal Error!");
            }
            else
            {
                string cVkp = this.VkpDatei.Text.TrimEnd(new char[0]);
                string cExtension = Path.GetExtension(cVkp).ToUpper();
                string cDokument;
                if (!string.IsNullOrEmpty(cVkp))
                    cDokument = Globals.cTempPfad + "\\tm_vs_edit." + cExtension;
                else
                    cDokument = Globals.cTempPfad + "\\tm_vs_edit.rtf";
                // The editor is hidden while it is emptied and reloaded, and shown again on every
                // path.
                this.oMain.tmEditor1.Hide();
                adsDataReader.Read();
                this.oMain.tmEditor1.NewDoc();
                try
                {
                    if (!Form1.ExportBlob(adsDataReader, cDokument, "TXT"))
                    {
                        adsDataReader.Close();
                        this.oMain.tmEditor1.Show();
                        return;
                    }
                }
                catch
                {
                    adsDataReader.Close();
                    this.oMain.tmEditor1.Show();
                    return;
                }
                adsDataReader.Close();
                try
                {
                    this.oMain.tmEditor1.Open(cDokument);
                }
                catch
                {
                    MessageBox.Show("Open Error!");
                }
                this.oMain.tmEditor1.Show();
                this.PshActVersion.Enabled = true;
            }
        }

        /// <summary>
        /// Disposes the designer components along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires their events: tab selection to Tab_Sel_Change, leaving the
        /// revision field to ev_leave, and the form's closing, shown and key events. KeyPreview
        /// lets Escape reach ev_KeyDown, and chkPH is three-state.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(EditTb));
            this.tabPage2 = new TabPage();
            this.pshDelete = new Button();
            this.PshActVersion = new Button();
            this.PshImportActVersion = new Button();
            this.vsLV = new ListView();
            this.Datum = new ColumnHeader();
            this.Bearbeiter = new ColumnHeader();
            this.tabPage1 = new TabPage();
            this.PshDokListe = new Button();
            this.Txtnr = new Label();
            this.PshVkp = new Button();
            this.PshImport = new Button();
            this.PshInsert = new Button();
            this.groupBox1 = new GroupBox();
            this.chkOnlyVkp = new CheckBox();
            this.chkDyn = new CheckBox();
            this.chkVorlage = new CheckBox();
            this.VkpDatei = new TextBox();
            this.EditDate = new TextBox();
            this.label7 = new Label();
            this.Formular = new ComboBox();
            this.label6 = new Label();
            this.Makro = new TextBox();
            this.label5 = new Label();
            this.Schlagwort = new TextBox();
            this.label4 = new Label();
            this.label3 = new Label();
            this.Kurzbez = new TextBox();
            this.label2 = new Label();
            this.label1 = new Label();
            this.Bez = new TextBox();
            this.tabCtrl = new TabControl();
            this.tabPage3 = new TabPage();
            this.tabPage4 = new TabPage();
            this.btnAnhang = new Button();
            this.groupBox2 = new GroupBox();
            this.chkWForm = new CheckBox();
            this.chkDropDown = new CheckBox();
            this.chkPH = new CheckBox();
            this.chkdocLink = new CheckBox();
            this.label8 = new Label();
            this.tbComment = new TextBox();
            this.tabPage5 = new TabPage();
            this.label11 = new Label();
            this.label10 = new Label();
            this.Revision = new TextBox();
            this.GArtikel = new TextBox();
            this.label9 = new Label();
            this.PshSave = new Button();
            this.PshAbort = new Button();
            this.editPanel2 = new Panel();
            this.BtnMoreView = new Button();
            this.editPanel1 = new Panel();
            this.tabPage2.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabCtrl.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.editPanel2.SuspendLayout();
            this.SuspendLayout();
            componentResourceManager.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.BackColor = SystemColors.Control;
            this.tabPage2.Controls.Add(this.pshDelete);
            this.tabPage2.Controls.Add(this.PshActVersion);
            this.tabPage2.Controls.Add(this.PshImportActVersion);
            this.tabPage2.Controls.Add(this.vsLV);
            this.tabPage2.Name = "tabPage2";
            componentResourceManager.ApplyResources(this.pshDelete, "pshDelete");
            this.pshDelete.Name = "pshDelete";
            this.pshDelete.UseVisualStyleBackColor = true;
            this.pshDelete.Click += new EventHandler(this.pshDelete_Click);
            componentResourceManager.ApplyResources(this.PshActVersion, "PshActVersion");
            this.PshActVersion.Name = "PshActVersion";
            this.PshActVersion.UseVisualStyleBackColor = true;
            this.PshActVersion.Click += new EventHandler(this.Click_PshLastVersion);
            componentResourceManager.ApplyResources(this.PshImportActVersion, "PshImportActVersion");
            this.PshImportActVersion.Name = "PshImportActVersion";
            this.PshImportActVersion.UseVisualStyleBackColor = true;
            this.PshImportActVersion.Click += new EventHandler(this.PshImportActVersion_Click);
            componentResourceManager.ApplyResources(this.vsLV, "vsLV");
            this.vsLV.Columns.AddRange(new ColumnHeader[2]
            {
        this.Datum,
        this.Bearbeiter
            });
            this.vsLV.FullRowSelect = true;
            this.vsLV.HideSelection = false;
            this.vsLV.MultiSelect = false;
            this.vsLV.Name = "vsLV";
            this.vsLV.ShowGroups = false;
            this.vsLV.Sorting = SortOrder.Descending;
            this.vsLV.UseCompatibleStateImageBehavior = false;
            this.vsLV.View = View.Details;
            componentResourceManager.ApplyResources(this.Datum, "Datum");
            componentResourceManager.ApplyResources(this.Bearbeiter, "Bearbeiter");
            componentResourceManager.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.BackColor = SystemColors.Control;
            this.tabPage1.Controls.Add(this.PshDokListe);
            this.tabPage1.Controls.Add(this.Txtnr);
            this.tabPage1.Controls.Add(this.PshVkp);
            this.tabPage1.Controls.Add(this.PshImport);
            this.tabPage1.Controls.Add(this.PshInsert);
            this.tabPage1.Controls.Add(this.groupBox1);
            this.tabPage1.Controls.Add(this.EditDate);
            this.tabPage1.Controls.Add(this.label7);
            this.tabPage1.Controls.Add(this.Formular);
            this.tabPage1.Controls.Add(this.label6);
            this.tabPage1.Controls.Add(this.Makro);
            this.tabPage1.Controls.Add(this.label5);
            this.tabPage1.Controls.Add(this.Schlagwort);
            this.tabPage1.Controls.Add(this.label4);
            this.tabPage1.Controls.Add(this.label3);
            this.tabPage1.Controls.Add(this.Kurzbez);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Controls.Add(this.Bez);
            this.tabPage1.Name = "tabPage1";
            componentResourceManager.ApplyResources(this.PshDokListe, "PshDokListe");
            this.PshDokListe.Name = "PshDokListe";
            this.PshDokListe.UseVisualStyleBackColor = true;
            this.PshDokListe.Click += new EventHandler(this.PshDokListe_Click);
            componentResourceManager.ApplyResources(this.Txtnr, "Txtnr");
            this.Txtnr.Name = "Txtnr";
            componentResourceManager.ApplyResources(this.PshVkp, "PshVkp");
            this.PshVkp.Name = "PshVkp";
            this.PshVkp.UseVisualStyleBackColor = true;
            this.PshVkp.Click += new EventHandler(this.Click_VkpDoc);
            componentResourceManager.ApplyResources(this.PshImport, "PshImport");
            this.PshImport.Name = "PshImport";
            this.PshImport.UseVisualStyleBackColor = true;
            this.PshImport.Click += new EventHandler(this.Click_ImportTb);
            componentResourceManager.ApplyResources(this.PshInsert, "PshInsert");
            this.PshInsert.Name = "PshInsert";
            this.PshInsert.UseVisualStyleBackColor = true;
            this.PshInsert.Click += new EventHandler(this.Click_InsertClp);
            componentResourceManager.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.chkOnlyVkp);
            this.groupBox1.Controls.Add(this.chkDyn);
            this.groupBox1.Controls.Add(this.chkVorlage);
            this.groupBox1.Controls.Add(this.VkpDatei);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            componentResourceManager.ApplyResources(this.chkOnlyVkp, "chkOnlyVkp");
            this.chkOnlyVkp.Name = "chkOnlyVkp";
            this.chkOnlyVkp.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.chkDyn, "chkDyn");
            this.chkDyn.Name = "chkDyn";
            this.chkDyn.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.chkVorlage, "chkVorlage");
            this.chkVorlage.Name = "chkVorlage";
            this.chkVorlage.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.VkpDatei, "VkpDatei");
            this.VkpDatei.Name = "VkpDatei";
            componentResourceManager.ApplyResources(this.EditDate, "EditDate");
            this.EditDate.Name = "EditDate";
            this.EditDate.ReadOnly = true;
            componentResourceManager.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            componentResourceManager.ApplyResources(this.Formular, "Formular");
            this.Formular.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Formular.FormattingEnabled = true;
            this.Formular.Name = "Formular";
            componentResourceManager.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            componentResourceManager.ApplyResources(this.Makro, "Makro");
            this.Makro.Name = "Makro";
            componentResourceManager.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            componentResourceManager.ApplyResources(this.Schlagwort, "Schlagwort");
            this.Schlagwort.Name = "Schlagwort";
            componentResourceManager.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            componentResourceManager.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            componentResourceManager.ApplyResources(this.Kurzbez, "Kurzbez");
            this.Kurzbez.Name = "Kurzbez";
            componentResourceManager.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            componentResourceManager.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            componentResourceManager.ApplyResources(this.Bez, "Bez");
            this.Bez.Name = "Bez";
            componentResourceManager.ApplyResources(this.tabCtrl, "tabCtrl");
            this.tabCtrl.Controls.Add(this.tabPage1);
            this.tabCtrl.Controls.Add(this.tabPage2);
            this.tabCtrl.Controls.Add(this.tabPage3);
            this.tabCtrl.Controls.Add(this.tabPage4);
            this.tabCtrl.Controls.Add(this.tabPage5);
            this.tabCtrl.Multiline = true;
            this.tabCtrl.Name = "tabCtrl";
            this.tabCtrl.SelectedIndex = 0;
            this.tabCtrl.Selected += new TabControlEventHandler(this.Tab_Sel_Change);
            componentResourceManager.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.BackColor = SystemColors.Control;
            this.tabPage3.Name = "tabPage3";
            componentResourceManager.ApplyResources(this.tabPage4, "tabPage4");
            this.tabPage4.BackColor = SystemColors.Control;
            this.tabPage4.Controls.Add(this.btnAnhang);
            this.tabPage4.Controls.Add(this.groupBox2);
            this.tabPage4.Controls.Add(this.label8);
            this.tabPage4.Controls.Add(this.tbComment);
            this.tabPage4.Name = "tabPage4";
            componentResourceManager.ApplyResources(this.btnAnhang, "btnAnhang");
            this.btnAnhang.Name = "btnAnhang";
            this.btnAnhang.UseVisualStyleBackColor = true;
            this.btnAnhang.Click += new EventHandler(this.pshAnhang);
            componentResourceManager.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.chkWForm);
            this.groupBox2.Controls.Add(this.chkDropDown);
            this.groupBox2.Controls.Add(this.chkPH);
            this.groupBox2.Controls.Add(this.chkdocLink);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            componentResourceManager.ApplyResources(this.chkWForm, "chkWForm");
            this.chkWForm.Name = "chkWForm";
            this.chkWForm.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.chkDropDown, "chkDropDown");
            this.chkDropDown.Name = "chkDropDown";
            this.chkDropDown.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.chkPH, "chkPH");
            this.chkPH.Name = "chkPH";
            this.chkPH.ThreeState = true;
            this.chkPH.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.chkdocLink, "chkdocLink");
            this.chkdocLink.Name = "chkdocLink";
            this.chkdocLink.UseVisualStyleBackColor = true;
            this.chkdocLink.Click += new EventHandler(this.click_checked_dl);
            componentResourceManager.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            componentResourceManager.ApplyResources(this.tbComment, "tbComment");
            this.tbComment.Name = "tbComment";
            componentResourceManager.ApplyResources(this.tabPage5, "tabPage5");
            this.tabPage5.BackColor = SystemColors.Control;
            this.tabPage5.Controls.Add(this.label11);
            this.tabPage5.Controls.Add(this.label10);
            this.tabPage5.Controls.Add(this.Revision);
            this.tabPage5.Controls.Add(this.GArtikel);
            this.tabPage5.Controls.Add(this.label9);
            this.tabPage5.Name = "tabPage5";
            componentResourceManager.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            componentResourceManager.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            componentResourceManager.ApplyResources(this.Revision, "Revision");
            this.Revision.Cursor = Cursors.Arrow;
            this.Revision.Name = "Revision";
            this.Revision.Leave += new EventHandler(this.ev_leave);
            componentResourceManager.ApplyResources(this.GArtikel, "GArtikel");
            this.GArtikel.Name = "GArtikel";
            componentResourceManager.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            componentResourceManager.ApplyResources(this.PshSave, "PshSave");
            this.PshSave.Name = "PshSave";
            this.PshSave.UseVisualStyleBackColor = true;
            this.PshSave.Click += new EventHandler(this.PshSave_Click);
            componentResourceManager.ApplyResources(this.PshAbort, "PshAbort");
            this.PshAbort.Name = "PshAbort";
            this.PshAbort.UseVisualStyleBackColor = true;
            this.PshAbort.Click += new EventHandler(this.Psh_Abort);
            componentResourceManager.ApplyResources(this.editPanel2, "editPanel2");
            this.editPanel2.Controls.Add(this.BtnMoreView);
            this.editPanel2.Controls.Add(this.tabCtrl);
            this.editPanel2.Controls.Add(this.PshAbort);
            this.editPanel2.Controls.Add(this.PshSave);
            this.editPanel2.Name = "editPanel2";
            componentResourceManager.ApplyResources(this.BtnMoreView, "BtnMoreView");
            this.BtnMoreView.Image = texManager.Properties.Resources.GoToBottom_16x;
            this.BtnMoreView.Name = "BtnMoreView";
            this.BtnMoreView.UseVisualStyleBackColor = true;
            this.BtnMoreView.Click += new EventHandler(this.BtnMoreView_Click);
            componentResourceManager.ApplyResources(this.editPanel1, "editPanel1");
            this.editPanel1.Name = "editPanel1";
            componentResourceManager.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.editPanel1);
            this.Controls.Add(this.editPanel2);
            this.KeyPreview = true;
            this.Name = "EditTb";
            this.ShowInTaskbar = false;
            this.FormClosing += new FormClosingEventHandler(this.FormClosing_Event);
            this.Shown += new EventHandler(this.ev_Shown);
            this.KeyDown += new KeyEventHandler(this.ev_KeyDown);
            this.tabPage2.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabCtrl.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            this.editPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
