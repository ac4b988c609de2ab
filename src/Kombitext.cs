/*
 * Edits one record of the text-block table Globals.ctmDatabase under Globals.cQuellPfad, chosen by
 * the Tag of a node from the main window's tree, together with the ordered list of text blocks
 * that the record stores. The left tree is a copy of the main tree whose branches load from the
 * database as they expand. Entries picked from it go into the right list, whose order, check marks
 * and refreshes are written to the tbListe table under Globals.cUserPath. On save, the list is
 * zipped into the record's TXT blob, a new record is placed beside or under the selected tree
 * node, and the following siblings get new NF positions. Globals.cQuellPfad and
 * Globals.ctmDatabase are shared state: the database switch rewrites them, and saving and closing
 * put back the values captured when the dialog opened.
 */
using Advantage.Data.Provider;
using Ini;
using Microsoft.CSharp;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;

namespace tManager {
    /// <summary>
    /// Dialog opened by the main window (Form1). The constructor reads the record and fills the
    /// controls, and Load then turns on the check-mark handler.
    /// </summary>
    public class Kombitext : Form {
        private IContainer components;
        private TreeView TV;
        private ListView LV;
        private ColumnHeader Textbaustein;
        private Button Psh_SortDown;
        private Button Psh_SortUp;
        private Button InsertTbToLst;
        private Button DeleteTbFromLst;
        private Label label1;
        private Label label2;
        private Button pshSave;
        private Button PshNewList;
        private Button KbUpdate;
        private Button PshChangeDb;
        private Button button1;
        private Label label3;
        private TextBox Bez;
        private TextBox Kurzbez;
        private Label label4;
        private TextBox Makro;
        private Label label5;
        private ComboBox Formular;
        private Label label6;
        private CheckBox chkDialog;
        private Button UpdateAutoText;
        /// <summary>
        /// Connection to the source folder opened in the constructor. FillForm and the duplicate
        /// check in Save reuse it, and it is closed together with DsReader on FormClosing, because
        /// DsReader was opened with CommandBehavior.CloseConnection.
        /// </summary>
        private AdsConnection conn;
        /// <summary>
        /// Main window whose tree, list views and helper methods this dialog reads and updates.
        /// </summary>
        private Form1 oMain;
        private ResourceManager rm = new ResourceManager(typeof(texManager.Ressourcen));
        /// <summary>
        /// Node passed in by the main window. In Save, ImageIndex 1 (the open-folder image) makes
        /// the new record the first child of the selected node, and any other index makes it the
        /// next sibling.
        /// </summary>
        private TreeNode tvItem;
        private AdsCommand cmd;
        /// <summary>
        /// Reader positioned on the edited record; it stays open until the form closes.
        /// </summary>
        private AdsExtendedReader DsReader;
        /// <summary>
        /// True when the dialog creates a record instead of editing the one read at construction.
        /// </summary>
        private bool lNew;
        /// <summary>
        /// Values of the shared globals at construction. psh_Save and ev_FormClosing write them
        /// back because ChangeDatabase can point the globals at another table.
        /// </summary>
        private string cOldDatabase;
        private string cOldQuellPfad;
        /// <summary>
        /// ev_ItemCheck does nothing while this is false. ev_load sets it, so any ItemCheck raised
        /// while the constructor fills the list writes nothing.
        /// </summary>
        public bool lCheckbox = false;
        /// <summary>
        /// nArt 1 fills the list from the main window's KbLV and any other value from its LV. A new
        /// record gets that copy only for nArt 2; otherwise GlobalMethods.New_TbListe runs and the
        /// list here stays empty.
        /// </summary>
        public Kombitext(Form1 oWin, bool lNewRec, TreeNode tNode, byte nArt) {
            InitializeComponent();
            this.oMain = oWin;
            this.tvItem = tNode;
            this.lNew = lNewRec;
            this.conn = new AdsConnection();
            this.conn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + ";Shared=True";
            this.conn.Open();
            this.cmd = this.conn.CreateCommand();
            // The NR comes from the node's Tag through a named parameter. CloseConnection ties
            // conn's lifetime to DsReader.
            this.cmd.CommandText = "select *  from [" + Globals.ctmDatabase + "] Where NR = :nr";
            this.cmd.Parameters.Add(new AdsParameter("nr", tNode.Tag.ToString()));
            this.DsReader = this.cmd.ExecuteExtendedReader(CommandBehavior.CloseConnection);
            // If no row has that NR, HasRows stays false, so FillData is skipped and the fields
            // stay empty.
            this.DsReader.Read();
            this.cOldQuellPfad = Globals.cQuellPfad;
            this.cOldDatabase = Globals.ctmDatabase;
            // Versions below 3 can neither switch the source table nor update the AutoText file.
            if (Globals.nVersArt < (byte)3) {
                this.PshChangeDb.Enabled = false;
                this.UpdateAutoText.Enabled = false;
            }
            this.FillForm();
            // Selects the blank first row that FillForm puts in the combo, so a new or form-less
            // record shows no form. FillData may override it next.
            this.Formular.SelectedValue = "";
            if (!this.lNew && this.DsReader.HasRows)
                this.FillData(this.DsReader);
            // Index order matters: 0 is the closed folder, 1 the open folder, then the icons from
            // index 2 in the order added. This matches the tree's list in Fill_TV, so an
            // ImageIndex copied from a tree node shows the same icon in the list.
            ImageList imageList = new ImageList();
            imageList.Images.Add("Book", texManager.Properties.Resources.FolderClosed_grey_16x);
            imageList.Images.Add("oBook", texManager.Properties.Resources.FolderOpened_grey_16x);
            imageList.Images.Add(new Icon("Blatt.ICO"));
            imageList.Images.Add(new Icon("Macro.ICO"));
            imageList.Images.Add(new Icon("Blatt3.ICO"));
            imageList.Images.Add(new Icon("Blatt4.ICO"));
            imageList.Images.Add(new Icon("Vorlage.ICO"));
            imageList.Images.Add(new Icon("MacroundKbt.ICO"));
            imageList.Images.Add(new Icon("VorlageMacro.ICO"));
            imageList.Images.Add(new Icon("Blatt5.ICO"));
            imageList.Images.Add(new Icon("Link.ICO"));
            imageList.Images.Add(new Icon("LinkMacro.ICO"));
            imageList.Images.Add(new Icon("VBA.ICO"));
            imageList.Images.Add(new Icon("WFORM.ICO"));
            imageList.Images.Add(new Icon("TBFORM.ICO"));
            this.LV.SmallImageList = imageList;
            // Fill_TV must run before the Expand below, which needs the cloned root at Nodes[0].
            this.Fill_TV();
            if (!this.lNew || nArt == (byte)2)
                this.Fill_LV(nArt);
            else
                GlobalMethods.New_TbListe();
            // Expanding raises BeforeExpand, so TV_Expanded loads the records whose PARNR is -1
            // under the root.
            this.TV.Nodes[0].Expand();
            if (this.LV.Items.Count > 0)
                this.LV.Items[0].Selected = true;
        }
        /// <summary>
        /// Copies the stored fields into the controls, trimming trailing blanks. WORDVRL "1" checks
        /// chkDialog, and FORM selects the combo row whose NR matches.
        /// </summary>
        private void FillData(AdsDataReader reader) {
            this.Bez.Text = reader["BEZ"].ToString().TrimEnd();
            this.Kurzbez.Text = reader["KUERZEL"].ToString().TrimEnd();
            this.Makro.Text = reader["WORDMAKRO"].ToString().TrimEnd();
            this.chkDialog.Checked = reader["WORDVRL"].ToString().TrimEnd() == "1";
            this.Formular.SelectedValue = reader["FORM"].ToString().TrimEnd().ToString();
        }
        /// <summary>
        /// Checks that tbListe under the user path has at least oMain.GeneratorFields columns. If
        /// it does not, the main window is asked to upgrade it; if that fails, a message is shown
        /// and the list stays empty. The reader only serves this column count, because the items
        /// themselves are clones of a main-window list.
        /// </summary>
        private void Fill_LV(byte nArt) {
            AdsConnection adsConnection = new AdsConnection();
            adsConnection.ConnectionString = "data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            adsConnection.Open();
            AdsCommand adsCommand = adsConnection.CreateCommand();
            adsCommand.CommandText = "select * from tbListe Order by SORT";
            AdsDataReader adsDataReader = adsCommand.ExecuteReader();
            if (adsDataReader.FieldCount < this.oMain.GeneratorFields) {
                GlobalMethods.CloseDataServer(adsConnection, adsDataReader, adsCommand);
                if (!this.oMain.UpdateGenDb(Globals.cUserPath, "tbListe")) {
                    GlobalMethods.CloseDataServer(adsConnection, adsDataReader, adsCommand);
                    MessageBox.Show(this.rm.GetString("msg_no_update"), this.rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
            }
            // Clones are added so that removing or reordering items here leaves the main window's
            // items in place until psh_Save copies this list back.
            if (nArt == (byte)1) {
                this.LV.Items.AddRange(this.oMain.KbLV.Items.Cast<ListViewItem>().Select<ListViewItem, ListViewItem>(item => (ListViewItem)item.Clone()).ToArray<ListViewItem>());
            } else {
                this.LV.Items.AddRange(this.oMain.LV.Items.Cast<ListViewItem>().Select<ListViewItem, ListViewItem>(item => (ListViewItem)item.Clone()).ToArray<ListViewItem>());
            }
            GlobalMethods.CloseDataServer(adsConnection, adsDataReader, adsCommand);
        }
        /// <summary>
        /// Builds the tree's image list in the same order as the constructor's list and copies the
        /// main tree's first node with its subtree. Tag -1 on the root makes its expansion query
        /// the records with PARNR -1.
        /// </summary>
        private void Fill_TV() {
            new TreeNode("Root Node").Expand();
            ImageList imageList = new ImageList();
            imageList.Images.Add("Book", texManager.Properties.Resources.FolderClosed_grey_16x);
            imageList.Images.Add("oBook", texManager.Properties.Resources.FolderOpened_grey_16x);
            imageList.Images.Add(new Icon("Blatt.ICO"));
            imageList.Images.Add(new Icon("Macro.ICO"));
            imageList.Images.Add(new Icon("Blatt3.ICO"));
            imageList.Images.Add(new Icon("Blatt4.ICO"));
            imageList.Images.Add(new Icon("Vorlage.ICO"));
            imageList.Images.Add(new Icon("MacroundKbt.ICO"));
            imageList.Images.Add(new Icon("VorlageMacro.ICO"));
            imageList.Images.Add(new Icon("Blatt5.ICO"));
            imageList.Images.Add(new Icon("Link.ICO"));
            imageList.Images.Add(new Icon("LinkMacro.ICO"));
            imageList.Images.Add(new Icon("VBA.ICO"));
            imageList.Images.Add(new Icon("WFORM.ICO"));
            imageList.Images.Add(new Icon("TBFORM.ICO"));
            this.TV.ImageList = imageList;
            TreeNode node = (TreeNode)this.oMain.TV.Nodes[0].Clone();
            this.TV.Nodes.Add(node);
            this.TV.Nodes[0].Tag = -1;
        }
        /// <summary>
        /// Wired to BeforeCollapse: a collapsing branch shows the closed-folder image 0.
        /// </summary>
        private void TV_Collapsed(object sender, TreeViewCancelEventArgs e) {
            e.Node.SelectedImageIndex = (int)(byte)0;
            e.Node.ImageIndex = (int)(byte)0;
        }
        /// <summary>
        /// Wired to BeforeExpand: the branch shows the open-folder image 1, and its children are
        /// rebuilt from the database on every expansion. They are then sorted by the main window
        /// when oMain.lCatSort is set.
        /// </summary>
        private void TV_Expanded(object sender, TreeViewCancelEventArgs e) {
            e.Node.SelectedImageIndex = (int)(byte)1;
            e.Node.ImageIndex = (int)(byte)1;
            // The node loses its placeholder (the root: the level cloned from the main window)
            // here before its real children are loaded.
            e.Node.Nodes.Clear();
            // TV_BuildChild adds to TV.SelectedNode, so the expanding node must be selected first.
            this.TV.SelectedNode = e.Node;
            this.TV_BuildChild(Convert.ToInt32(e.Node.Tag.ToString()));
            if (!this.oMain.lCatSort || this.TV.SelectedNode == null)
                return;
            this.oMain.SortNodes(this.TV.SelectedNode.Nodes, true);
        }
        /// <summary>
        /// Adds one child under TV.SelectedNode for each record whose PARNR equals nNr, in NF
        /// order, with the record's NR as Tag and its icon set by oMain.SetItemIcon.
        /// </summary>
        private void TV_BuildChild(int nNr) {
            new ImageList();
            AdsConnection adsConnection = new AdsConnection();
            adsConnection.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + ";Shared=True";
            adsConnection.Open();
            AdsCommand adsCommand = adsConnection.CreateCommand();
            adsCommand.CommandText = "select * from [" + Globals.ctmDatabase + "] Where PARNR = " + Convert.ToString(nNr) + " Order by PARNR,NF";
            AdsDataReader adsDataReader = adsCommand.ExecuteReader();
            while (adsDataReader.Read()) {
                string cBez = adsDataReader["BEZ"].ToString();
                string s = adsDataReader["NR"].ToString();
                TreeNode node1 = new TreeNode();
                node1.Text = cBez;
                node1.Tag = s;
                node1.ImageIndex = 1;
                this.oMain.SetItemIcon(adsDataReader, node1);
                this.TV.SelectedNode.Nodes.Add(node1);
                // Records whose TXTFLD is not "X" get a blank placeholder child tagged -1, which
                // gives them an expand mark. Expanding one clears the placeholder and queries its
                // own NR; for example, a record NR 12 without "X" shows a mark, and opening it
                // runs the query with PARNR = 12.
                if (adsDataReader["TXTFLD"].ToString() != "X") {
                    TreeNode node2 = new TreeNode();
                    node2.Text = "";
                    node2.Tag = -1;
                    node1.Nodes.Add(node2);
                }
            }
            adsDataReader.Close();
            adsConnection.Close();
        }
        /// <summary>
        /// The selected image follows the normal one, so selecting a node does not swap its icon.
        /// </summary>
        private void TV_AfterSelect(object sender, TreeViewEventArgs e) {
            e.Node.SelectedImageIndex = e.Node.ImageIndex;
        }
        /// <summary>
        /// Adds the tree's selected node to the list right after the selected list item, or at the
        /// end if none is selected, and stores it through oMain.TbListe_Save.
        /// </summary>
        private void CopyToTbL() {
            if (this.TV.SelectedNode == null)
                return;
            int imageIndex = this.TV.SelectedNode.ImageIndex;
            // Accepted images are 2, 3, 6 and any index from 8 up except 13. Indexes 0, 1, 4, 5, 7
            // and 13 bring a message and nothing is added. Example: index 9 falls to default and
            // passes, because it is not below 8 and not 13.
            switch (imageIndex) {
                case 2:
                case 3:
                case 6:
                    break;
                default:
                    if (imageIndex < 8 || imageIndex == 13) {
                        MessageBox.Show(this.rm.GetString("msg_no_selection"), "Information");
                        return;
                    }
                    break;
            }
            ListViewItem listViewItem1 = new ListViewItem();
            listViewItem1.Text = this.TV.SelectedNode.Text.TrimEnd();
            listViewItem1.Tag = this.TV.SelectedNode.Tag;
            listViewItem1.ImageIndex = this.TV.SelectedNode.ImageIndex;
            if (this.LV.Items.Count == 0 || this.LV.SelectedItems.Count == 0)
                this.LV.Items.Add(listViewItem1);
            else
                this.LV.Items.Insert(this.LV.SelectedItems[0].Index + 1, listViewItem1);
            this.LV.Focus();
            // With MultiSelect off, selecting the new item after item 0 leaves only the new item
            // selected.
            this.LV.Items[0].Selected = true;
            this.LV.Items[listViewItem1.Index].Selected = true;
            this.LV.Items[listViewItem1.Index].ImageIndex = this.TV.SelectedNode.ImageIndex;
            this.LV.Items[listViewItem1.Index].EnsureVisible();
            this.LV.Refresh();
            // A failed store only shows a message; the item remains in the list.
            try {
                this.oMain.TbListe_Save(listViewItem1);
            }
            catch {
                MessageBox.Show("Error 3010");
            }
            // Focus returns to the tree so the next entry can be picked right away.
            this.TV.Focus();
        }
        /// <summary>
        /// Fills the Formular combo from the records with ART '3', plus ART '4' from version 3 on,
        /// the latter shown with a " VB" suffix. The display member is BEZ and the value is NR. It
        /// runs on conn, so the constructor calls it only after conn is open.
        /// </summary>
        private void FillForm() {
            AdsCommand adsCommand = this.conn.CreateCommand();
            adsCommand.CommandText = Globals.nVersArt >= (byte)3 ? "select * from [" + Globals.ctmDatabase + "] Where ART = '3' or ART = '4' order by bez" : "select * from [" + Globals.ctmDatabase + "] Where ART = '3' order by bez";
            AdsDataReader adsDataReader = adsCommand.ExecuteReader();
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add(new DataColumn("BEZ"));
            dataTable.Columns.Add(new DataColumn("NR"));
            // The blank first row lets a record have no form; Save stores 0 for it.
            dataTable.Rows.Add("", "");
            if (adsDataReader.HasRows) {
                while (adsDataReader.Read()) {
                    if (adsDataReader["ART"].ToString() == "4") {
                        dataTable.Rows.Add(adsDataReader["BEZ"].ToString().TrimEnd() + " VB", adsDataReader["NR"].ToString().TrimEnd());
                    } else {
                        dataTable.Rows.Add(adsDataReader["BEZ"].ToString().TrimEnd(), adsDataReader["NR"].ToString().TrimEnd());
                    }
                }
            }
            this.Formular.DataSource = dataTable;
            this.Formular.DisplayMember = "BEZ";
            this.Formular.ValueMember = "NR";
            adsDataReader.Close();
            adsCommand.Unprepare();
        }
        private void Psh_CopyTbl(object sender, EventArgs e) {
            this.CopyToTbL();
        }
        private void psh_Abort(object sender, EventArgs e) {
            this.Close();
        }
        /// <summary>
        /// Puts the globals back first, so the save goes to the table the dialog opened with even
        /// if the tree was switched to another one. The record is looked up by the Tag of the main
        /// tree's selected node. If none matches, the connection is closed and the dialog stays
        /// open without a message.
        /// </summary>
        private void psh_Save(object sender, EventArgs e) {
            Globals.cQuellPfad = this.cOldQuellPfad;
            Globals.ctmDatabase = this.cOldDatabase;
            AdsConnection adsConnection = new AdsConnection();
            adsConnection.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + ";Shared=True";
            adsConnection.Open();
            AdsCommand adsCommand = adsConnection.CreateCommand();
            string s = this.oMain.TV.SelectedNode.Tag.ToString().TrimEnd();
            adsCommand.CommandText = "select *  from [" + Globals.ctmDatabase + "] Where NR = :nr";
            adsCommand.Parameters.Add(new AdsParameter("nr", s));
            AdsExtendedReader adsExtendedReader = adsCommand.ExecuteExtendedReader();
            if (!adsExtendedReader.HasRows) {
                adsExtendedReader.Close();
                adsCommand.Unprepare();
                adsConnection.CloseCachedTables();
                adsConnection.Close();
            } else {
                // A refused or failed save keeps the dialog open with its entries.
                if (adsExtendedReader.Read() && !this.Save(adsExtendedReader)) {
                    GlobalMethods.CloseDataServer(adsConnection, adsExtendedReader, adsCommand);
                    return;
                }
                // After Save succeeds, the main window's KbLV is replaced by clones of this list
                // and the dialog closes.
                this.oMain.KbLV.Items.Clear();
                this.oMain.KbLV.Items.AddRange(this.LV.Items.Cast<ListViewItem>().Select<ListViewItem, ListViewItem>(item => (ListViewItem)item.Clone()).ToArray<ListViewItem>());
                GlobalMethods.CloseDataServer(adsConnection, adsExtendedReader, adsCommand);
                this.Close();
            }
        }
        /// <summary>
        /// Writes the dialog's fields and the zipped list into the record, appending a new record
        /// first when lNew is set. It then updates the main tree and, for a new record, the NF
        /// order of the following siblings. Returns false when the user turns down a duplicate, or
        /// when the append, lock or blob write fails.
        /// </summary>
        private bool Save(AdsExtendedReader Reader) {
            // The bookmark brings the reader back to the selected row after the append.
            AdsBookmark bookmark = Reader.GetBookmark();
            int nF = 0;
            if (Reader.HasRows) {
                int nNr = Reader.GetInt32(Reader.GetOrdinal("NR"));
                nF = Reader.GetInt32(Reader.GetOrdinal("NF"));
                // Position for a new record: one after the selected row's NF, or 1 when the
                // selected node shows image 1 and the record becomes a first child. Example: a
                // selected row with NF 4 and image 2 gives nF 5.
                nF = this.tvItem.ImageIndex != 1 ? nF + 1 : 1;
                // Parent for a new record: the selected row's PARNR when that row's TXTFLD is "X"
                // or the node's image is not 1; otherwise the selected row's own NR. Example: a
                // folder NR 12 shown with image 1 and a blank TXTFLD gives parent 12, and a text
                // whose PARNR is 12 also gives parent 12.
                int nNewParNr = Reader["TXTFLD"].ToString() == "X" || !this.oMain.IsKatEmpty(nNr) ? (Reader["TXTFLD"].ToString() == "X" | this.tvItem.ImageIndex != 1 ? Reader.GetInt32(Reader.GetOrdinal("PARNR")) : nNr) : (this.tvItem.ImageIndex != 1 ? Reader.GetInt32(Reader.GetOrdinal("PARNR")) : nNr);
                if (!string.IsNullOrEmpty(this.Bez.Text) && this.lNew) {
                    // The duplicate check runs only for new records with a name, against the
                    // uppercased BEZ and KURZ index keys of the whole table. Answering No aborts
                    // the save.
                    AdsCommand oCmd = new AdsCommand(Globals.ctmDatabase, this.conn);
                    oCmd.CommandType = CommandType.TableDirect;
                    AdsExtendedReader oTbl = oCmd.ExecuteExtendedReader();
                    string str = this.Bez.Text.TrimEnd().ToUpper().TrimEnd();
                    oTbl.ActiveIndex = "BEZ";
                    // Only the "No" answer stops the save; any other answer goes on to the KURZ
                    // check.
                    if (oTbl.Seek(new object[1] { str }, AdsExtendedReader.SeekType.SoftSeek)) {
                        switch (MessageBox.Show(this.rm.GetString("msg_exist_another"), this.rm.GetString("msg_save_head"), MessageBoxButtons.YesNo, MessageBoxIcon.Question)) {
                            case DialogResult.No:
                                oTbl.Close();
                                return false;
                        }
                    }
                    oTbl.ActiveIndex = "KURZ";
                    string s = this.Kurzbez.Text.TrimEnd().ToUpper().TrimEnd();
                    // An empty short name skips the KURZ seek.
                    if (!string.IsNullOrEmpty(s) && oTbl.Seek(new object[1] { s }, AdsExtendedReader.SeekType.SoftSeek)) {
                        MessageBox.Show(this.rm.GetString("msg_exist_another"), "Frage");
                        switch (MessageBox.Show(this.rm.GetString("msg_exist_another"), this.rm.GetString("msg_save_head"), MessageBoxButtons.YesNo, MessageBoxIcon.Question)) {
                            case DialogResult.Yes:
                                break;
                            case DialogResult.No:
                                oTbl.Close();
                                return false;
                            default:
                                break;
                        }
                    }
                    oTbl.Close();
                }
                if (this.lNew) {
                    int nNewNr = this.oMain.NeueTbNr();
                    // A result of 0 from NeueTbNr is replaced by 1, so a new record never gets NR
                    // 0.
                    if (nNewNr == 0)
                        nNewNr = 1;
                    try {
                        // The appended row is marked as a text (TXTFLD "X") with ART "2" and
                        // written once here. The shared fields below are set and written again
                        // after the blob import.
                        Reader.AppendRecord();
                        Reader["NR"] = nNewNr;
                        Reader["PARNR"] = nNewParNr;
                        Reader["TXTFLD"] = "X";
                        Reader["ART"] = "2";
                        Reader["NF"] = nF;
                        Reader.WriteRecord();
                        Form1.glcTxtNr = nNewNr.ToString().TrimEnd();
                    }
                    catch {
                        MessageBox.Show(this.rm.GetString("msg_no_newtb"), this.rm.GetString("msg_attention"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                    }
                } else {
                    try {
                        // An existing record is locked before its fields change; if the lock
                        // fails, nothing is written.
                        Reader.LockRecord();
                    }
                    catch {
                        MessageBox.Show(this.rm.GetString("msg_no_lock"), this.rm.GetString("msg_attention"));
                        return false;
                    }
                }
                Reader["Bez"] = this.Bez.Text.TrimEnd();
                Reader["KUERZEL"] = this.Kurzbez.Text.TrimEnd();
                Reader["WORDMAKRO"] = this.Makro.Text.TrimEnd();
                if (this.chkDialog.Checked)
                    Reader["WORDVRL"] = "1";
                else
                    Reader["WORDVRL"] = "";
                // A blank or missing combo value is stored as FORM 0; otherwise the selected NR is
                // stored as an integer.
                if (this.Formular.SelectedValue == null || this.Formular.SelectedValue.ToString() == "")
                    Reader["FORM"] = 0;
                else
                    Reader["FORM"] = Convert.ToInt32(this.Formular.SelectedValue);
                try {
                    // The list is zipped into tmEditTbl.zip under the user path and imported into
                    // the TXT blob before the final write. A failure in any of the three steps
                    // returns false.
                    this.oMain.zipTbListe(Globals.cUserPath + "\\tmEditTbl.zip", (byte)2);
                    this.oMain.ImportBlob(Reader, Globals.cUserPath + "\\tmEditTbl.zip", "TXT");
                    Reader.WriteRecord();
                }
                catch {
                    MessageBox.Show(this.rm.GetString("msg_no_save"), this.rm.GetString("msg_attention"));
                    return false;
                }
            }
            // The new tree node shows image 4 without a macro and image 7 with one. Its Tag is
            // read before GotoBookmark, so it is the NR of the row just written.
            byte imageIndex = string.IsNullOrEmpty(this.Makro.Text.TrimEnd()) ? (byte)4 : (byte)7;
            TreeNode treeNode = new TreeNode();
            treeNode.Text = this.Bez.Text.TrimEnd();
            treeNode.ImageIndex = (int)imageIndex;
            treeNode.Tag = Reader["NR"];
            if (Reader.IsRecordLocked())
                Reader.UnlockRecord();
            // Once back on the selected row, the PARNR or NR read below belong to that row, not to
            // the new record.
            Reader.GotoBookmark(bookmark);
            if (this.lNew) {
                int nParNr;
                TreeNode treeNode2;
                // tvItem's image decides where the new node goes in the main tree: after tvItem
                // among its siblings, or as first child of the selected node. nParNr is the parent
                // whose children get renumbered.
                if (this.tvItem.ImageIndex != 1) {
                    int insertIndex = this.tvItem.Index + 1;
                    this.tvItem.TreeView.SelectedNode.Parent.Nodes.Insert(insertIndex, treeNode);
                    nParNr = Convert.ToInt32(Reader["PARNR"]);
                } else {
                    this.tvItem.TreeView.SelectedNode.Nodes.Insert(0, treeNode);
                    nParNr = Convert.ToInt32(Reader["NR"]);
                }
                // treeNode2 starts the renumbering walk. For a folder it is the first child, with
                // nF reset to 0 so counting starts at 1; for a sibling it is the node after
                // tvItem.
                if (this.tvItem.ImageIndex == 1) {
                    treeNode2 = this.tvItem.FirstNode;
                    nF = 0;
                } else
                    treeNode2 = this.tvItem.NextNode;
                Reader.Close();
                AdsConnection adsConnection = new AdsConnection();
                adsConnection.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + ";Shared=True";
                adsConnection.Open();
                AdsCommand adsCommand = adsConnection.CreateCommand();
                adsCommand.CommandText = "select *  from [" + Globals.ctmDatabase + "] Where Parnr = " + nParNr.ToString().TrimEnd() + " Order By NF";
                Reader = adsCommand.ExecuteExtendedReader();
                Reader.ActiveIndex = "NR";
                // Each node from treeNode2 on is assigned counter as NF, rising by one: with nF 5
                // the nodes get 6, 7, 8 and so on. Records are found by NR through the NR index. A
                // missing one shows a message but still uses up a number, and a lock failure
                // silently keeps the old NF.
                int counter = nF + 1;
                while (treeNode2 != null) {
                    int num = Convert.ToInt32(treeNode2.Tag);
                    if (Reader.Seek(new object[1] { num }, AdsExtendedReader.SeekType.SoftSeek)) {
                        try {
                            Reader.LockRecord();
                            Reader["NF"] = counter;
                            Reader.UnlockRecord();
                        }
                        catch { }
                    } else {
                        MessageBox.Show(this.rm.GetString("msg_no_sortfound"), this.rm.GetString("msg_attention"));
                    }
                    ++counter;
                    treeNode2 = treeNode2 != null ? treeNode2.NextNode : null;
                }
                adsConnection.Close();
                Reader.Close();
                adsCommand.Unprepare();
                this.oMain.TV.SelectedNode = treeNode;
                this.oMain.TV.Focus();
            } else
                this.tvItem.Text = this.Bez.Text;
            return true;
        }
        private void MouseDbl_Click_TV(object sender, MouseEventArgs e) {
            this.CopyToTbL();
        }
        /// <summary>
        /// Closes conn, DsReader and cmd and restores the globals, so a table chosen with
        /// PshChangeDb does not outlast the dialog.
        /// </summary>
        private void ev_FormClosing(object sender, FormClosingEventArgs e) {
            GlobalMethods.CloseDataServer(this.conn, this.DsReader, this.cmd);
            Globals.cQuellPfad = this.cOldQuellPfad;
            Globals.ctmDatabase = this.cOldDatabase;
        }
        /// <summary>
        /// CurrentValue is the state before the click, so an item becoming checked writes CHK "1"
        /// and one becoming unchecked writes an empty CHK. The update targets the Globals.cTblName
        /// row whose TBNR equals the item's Tag, and a null Tag is sent as DBNull. A failed update
        /// shows a message while the check mark still changes.
        /// </summary>
        private void ev_ItemCheck(object sender, ItemCheckEventArgs e) {
            if (!this.lCheckbox)
                return;
            string str = e.CurrentValue.ToString() != "Checked" ? "1" : "";
            AdsConnection adsConnection = new AdsConnection();
            adsConnection.ConnectionString = "data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + ";Shared=True";
            adsConnection.Open();
            AdsCommand adsCommand = adsConnection.CreateCommand();
            adsCommand.CommandText = "UPDATE " + Globals.cTblName + " SET CHK = :chk WHERE TBNR = :tbnr";
            adsCommand.Parameters.Add(new AdsParameter("chk", str));
            adsCommand.Parameters.Add(new AdsParameter("tbnr", (object)this.LV.Items[e.Index].Tag?.ToString() ?? DBNull.Value));
            try {
                adsCommand.ExecuteExtendedReader().Close();
                adsConnection.Close();
                AdsConnection.FlushConnectionPool();
            }
            catch {
                MessageBox.Show(this.rm.GetString("msg_no_check"), this.rm.GetString("msg_information"));
            }
        }
        /// <summary>
        /// Runs after the constructor has filled the list, so only later check changes are saved.
        /// </summary>
        private void ev_load(object sender, EventArgs e) {
            this.lCheckbox = true;
        }
        /// <summary>
        /// Moves the selected item up one place and swaps the stored order: its SORT drops by 1 and
        /// the neighbour now below it rises by 1. Example: with items at SORT 3 and 4, the moved
        /// one goes from 4 to 3 and its neighbour from 3 to 4. List and table stay in step only
        /// while neighbouring SORT values differ by exactly 1. Nothing happens for the first item
        /// or with no selection.
        /// </summary>
        private void Psh_SortUp_Click(object sender, EventArgs e) {
            if (this.LV.SelectedItems.Count == 0)
                return;
            ListViewItem selectedItem = this.LV.SelectedItems[0];
            int index = selectedItem.Index;
            if (index <= 0)
                return;
            this.LV.SelectedItems[0].Remove();
            this.LV.Items.Insert(index - 1, selectedItem);
            this.LV.Focus();
            this.LV.Items[index - 1].Selected = true;
            ListViewItem listViewItem = this.LV.SelectedItems[0];
            int num = listViewItem.Index;
            string cTbNr = listViewItem.Tag.ToString();
            string cNachbarNr = this.LV.Items[num + 1].Tag.ToString();
            checked {
                AdsConnection adsConnection = new AdsConnection();
                adsConnection.ConnectionString = "data source=" + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + ";Shared=True";
                adsConnection.Open();
                AdsCommand adsCommand = adsConnection.CreateCommand();
                adsCommand.CommandText = "UPDATE " + Globals.cTblName + " SET SORT = SORT-1 Where TBNR = :tbnr";
                AdsParameter tbnrParameter = new AdsParameter("tbnr", cTbNr);
                adsCommand.Parameters.Add(tbnrParameter);
                adsCommand.ExecuteReader();
                adsCommand.CommandText = "UPDATE " + Globals.cTblName + " SET SORT = SORT+1 Where TBNR = :tbnr";
                tbnrParameter.Value = cNachbarNr;
                AdsDataReader adsDataReader = adsCommand.ExecuteReader();
                adsConnection.Close();
                adsDataReader.Close();
            }
        }
        /// <summary>
        /// Mirrors Psh_SortUp: the item moves down one place, its SORT rises by 1 and the neighbour
        /// now above it drops by 1. The last item stays put.
        /// </summary>
        private void Psh_SortDown_Click(object sender, EventArgs e) {
            if (this.LV.SelectedItems.Count == 0)
                return;
            ListViewItem selectedItem = this.LV.SelectedItems[0];
            int index = selectedItem.Index;
            if (index >= this.LV.Items.Count - 1)
                return;
            this.LV.SelectedItems[0].Remove();
            this.LV.Items.Insert(checked(index + 1), selectedItem);
            this.LV.Focus();
            this.LV.Items[index + 1].Selected = true;
            ListViewItem listViewItem = this.LV.SelectedItems[0];
            int num = listViewItem.Index;
            string cTbNr = listViewItem.Tag.ToString();
            string cNachbarNr = this.LV.Items[num - 1].Tag.ToString();
            checked {
                AdsConnection adsConnection = new AdsConnection();
                adsConnection.ConnectionString = "data source=" + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + ";Shared=True";
                adsConnection.Open();
                AdsCommand adsCommand = adsConnection.CreateCommand();
                adsCommand.CommandText = "UPDATE " + Globals.cTblName + " SET SORT = SORT+1 Where TBNR = :tbnr";
                AdsParameter tbnrParameter = new AdsParameter("tbnr", cTbNr);
                adsCommand.Parameters.Add(tbnrParameter);
                adsCommand.ExecuteReader();
                adsCommand.CommandText = "UPDATE " + Globals.cTblName + " SET SORT = SORT-1 Where TBNR = :tbnr";
                tbnrParameter.Value = cNachbarNr;
                AdsDataReader adsDataReader = adsCommand.ExecuteReader();
                adsConnection.Close();
                adsDataReader.Close();
            }
        }
        /// <summary>
        /// With no selection, SelectedItems[0] throws and the empty catch turns the click into a
        /// no-op. Errors from Form1.DeleteTb_LV are swallowed the same way.
        /// </summary>
        private void Click_DelLvItem(object sender, EventArgs e) {
            try {
                Form1.DeleteTb_LV(this.LV.SelectedItems[0], this.LV, "TBLISTE", this.rm);
                this.LV.Focus();
            }
            catch { }
        }
        /// <summary>
        /// The main window rebuilds the tree after ChangeDatabase, whether or not the globals
        /// changed.
        /// </summary>
        private void PshChangeDb_Click(object sender, EventArgs e) {
            this.ChangeDatabase(this.rm);
            this.oMain.FillTV(this.TV);
        }
        /// <summary>
        /// Points Globals.cQuellPfad and Globals.ctmDatabase at a chosen .adt file: the folder
        /// becomes the path, and the file name without its last four characters becomes the table.
        /// Names ending in "_VS" (case-sensitive, more than three characters) and TBLISTE in any
        /// case are refused with a message. Example: Texte.adt gives table Texte, while
        /// Texte_VS.adt is refused. Cancelling leaves the globals as they are.
        /// </summary>
        private void ChangeDatabase(ResourceManager rm) {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = Globals.cQuellPfad;
            openFileDialog.Title = rm.GetString("cap_path_tm");
            openFileDialog.Filter = "adt files (*.adt)|*.adt";
            openFileDialog.FilterIndex = 2;
            openFileDialog.RestoreDirectory = true;
            openFileDialog.CheckFileExists = true;
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;
            string directoryName = Path.GetDirectoryName(openFileDialog.FileName);
            string fileName = Path.GetFileName(openFileDialog.FileName);
            string str = fileName.Substring(0, fileName.Length - 4);
            if (str.Length > 3 && str.Substring(str.Length - 3) == "_VS" || str.TrimEnd().ToUpper() == "TBLISTE") {
                MessageBox.Show(rm.GetString("msg_no_use"), "Information", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            } else {
                Globals.cQuellPfad = directoryName;
                Globals.ctmDatabase = str;
            }
        }
        /// <summary>
        /// After confirmation, GlobalMethods.New_TbListe runs and the list is cleared; answering No
        /// keeps both.
        /// </summary>
        private void Psh_NewList(object sender, EventArgs e) {
            if (MessageBox.Show(this.rm.GetString("msg_del_entry"), this.rm.GetString("msg_question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                return;
            GlobalMethods.New_TbListe();
            this.LV.Items.Clear();
        }
        /// <summary>
        /// Adds each listed record that is found to the Word file named by AUTOTEXTFILE in section
        /// PFADE of TMUSER.INI under the user path, as a building block. The file must exist and
        /// must not be locked. The embedded editor's document is closed while Word works, and a new
        /// one is opened at the end.
        /// </summary>
        private void UpdateAutoText_Click(object sender, EventArgs e) {
            string file1 = "";
            string filename = new IniFile(Globals.cUserPath + "\\TMUSER.INI").IniReadValue("PFADE", "AUTOTEXTFILE");
            if (!File.Exists(filename)) {
                MessageBox.Show(Form1.rm.GetString("msg_no_AutoTextFile"));
            } else if (GlobalMethods.IsFileLocked(filename)) {
                MessageBox.Show("Text Block File is locked!\r\n" + filename, "STOP");
            } else {
                MsgInfo msgInfo = new MsgInfo(Form1.rm.GetString("msg_autotext_Update"));
                msgInfo.Show();
                AdsDataReader adsDataReader;
                dynamic winWord = GlobalMethods.CreateWordApplication();
                // If Word cannot be started, only the info window is closed.
                if (winWord == null) {
                    msgInfo.Close();
                } else {
                    this.oMain.tmEditor1.CloseDoc();
                    dynamic autoTextFile;
                    try {
                        autoTextFile = winWord.Documents.Open(filename);
                    }
                    catch {
                        // If the file cannot be opened, the editor gets a new document and the
                        // update stops.
                        MessageBox.Show("Open Error: " + filename);
                        autoTextFile = null;
                        winWord = null;
                        msgInfo.Close();
                        this.oMain.tmEditor1.NewDoc();
                        return;
                    }
                    foreach (ListViewItem listViewItem in this.LV.Items) {
                        // SubItems[3] holds the record's NR, as filled by Psh_UpdateLv; the lookup
                        // runs against the current source table.
                        adsDataReader = Form1.SearchTxtNr(listViewItem.SubItems[3].Text, Globals.cQuellPfad, Globals.ctmDatabase);
                        if (adsDataReader.HasRows) {
                            string file2;
                            try {
                                adsDataReader.Read();
                                file1 = adsDataReader["WORDVRL"].ToString().TrimEnd();
                            }
                            catch {
                                MessageBox.Show("Error AutoTextList Update", "Attention");
                                break;
                            }
                            // A non-empty WORDVRL names a file resolved by
                            // GlobalMethods.GetVkpDatei; otherwise the TXT blob is exported to
                            // tmExport.rtf under the user path.
                            if (file1.Length > 0)
                                file2 = GlobalMethods.GetVkpDatei(file1);
                            else {
                                file2 = Globals.cUserPath + "\\tmExport.rtf";
                                if (!Form1.ExportBlob(adsDataReader, file2, "TXT")) {
                                    MessageBox.Show("Textblock Export Error!", "Attention");
                                    adsDataReader.Close();
                                    break;
                                }
                            }
                            string str = adsDataReader["KUERZEL"].ToString().TrimEnd();
                            string bez = adsDataReader["BEZ"].ToString().TrimEnd();
                            // Names over 30 characters are cut to 25, followed by a space and the
                            // NR. Example: a 40-character KUERZEL on NR 117 becomes its first 25
                            // characters followed by " 117".
                            if (str.Length > 30)
                                str = ControlExtensions.Left(str, 25) + " " + adsDataReader["NR"].ToString().TrimEnd();
                            // The document is filled with the file's content, which is then
                            // selected and added as a building block. The dialog's Kurzbez is the
                            // category and BEZ the description. The document is emptied and saved
                            // after each entry.
                            winWord.Selection.WholeStory();
                            winWord.Selection.InsertFile(file2, "", false, false, false);
                            winWord.Selection.TypeBackspace();
                            winWord.Selection.WholeStory();
                            try {
                                winWord.Templates(1).BuildingBlockEntries.Add(str, 15, this.Kurzbez.Text.TrimEnd(), winWord.Selection.Range, bez);
                            }
                            catch {
                                MessageBox.Show("Updating Error Text Block: " + bez);
                            }
                            winWord.Selection.WholeStory();
                            winWord.Selection.Delete();
                            autoTextFile.Save();
                        }
                        adsDataReader.Close();
                    }
                    // This is reached after all items or after a break in the loop: the file is
                    // closed, Word quits, the editor gets a new document and the completion
                    // message is shown.
                    autoTextFile.Close();
                    winWord.Quit();
                    winWord = null;
                    msgInfo.Close();
                    this.oMain.tmEditor1.NewDoc();
                    MessageBox.Show("AutoText-Datei wurde aktualisiert: \r\n" + filename);
                }
            }
        }
        /// <summary>
        /// Refreshes every tbListe row from its source record, then reloads the list in SORT order.
        /// When a row's DBPFAD\DBNAME.adt file is missing, answering Yes looks the row up in the
        /// current source table and rewrites its DBNAME and DBPFAD. Answering No keeps the old
        /// location for the lookup.
        /// </summary>
        private void Psh_UpdateLv(object sender, EventArgs e) {
            AdsConnection adsConnection = new AdsConnection();
            adsConnection.ConnectionString = "data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            adsConnection.Open();
            AdsCommand adsCommand = adsConnection.CreateCommand();
            adsCommand.CommandText = "Select * from tbListe";
            AdsExtendedReader adsExtendedReader = adsCommand.ExecuteExtendedReader();
            if (!adsExtendedReader.HasRows) {
                GlobalMethods.CloseDataServer(adsConnection, adsExtendedReader, adsCommand);
            } else {
                bool flag = false;
                while (adsExtendedReader.Read()) {
                    flag = false;
                    string directoryName = adsExtendedReader["DBPFAD"].ToString().TrimEnd();
                    string str1 = adsExtendedReader["DBNAME"].ToString().TrimEnd();
                    string path = directoryName + "\\" + str1 + ".adt";
                    if (!File.Exists(path) && MessageBox.Show(this.rm.GetString("msg_update_not_found") + "\r\n\r\n" + path + " => " + Globals.cQuellPfad + "\\" + Globals.ctmDatabase, this.rm.GetString("msg_error"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                        directoryName = Globals.cQuellPfad;
                        str1 = Globals.ctmDatabase;
                        flag = true;
                    }
                    AdsDataReader reader = Form1.SearchTxtNr(adsExtendedReader["NR"].ToString().TrimEnd(), directoryName, str1);
                    if (reader != null && reader.HasRows) {
                        reader.Read();
                        // Copies BEZ, ABHAENG, WORDMAKRO, WORDVRL, PH, DL, FORM, COMMENT and VRL
                        // from the source record. A write failure shows a message and ends the
                        // whole update.
                        try {
                            adsExtendedReader.LockRecord();
                            adsExtendedReader["BEZ"] = reader["BEZ"].ToString().TrimEnd();
                            adsExtendedReader["ABHAENG"] = reader["ABHAENG"].ToString().TrimEnd();
                            adsExtendedReader["WORDMAKRO"] = reader["WORDMAKRO"].ToString().TrimEnd();
                            adsExtendedReader["WORDVRL"] = reader["WORDVRL"].ToString().TrimEnd();
                            adsExtendedReader["PH"] = reader["PH"].ToString().TrimEnd();
                            adsExtendedReader["DL"] = reader["DL"].ToString().TrimEnd();
                            adsExtendedReader["FORM"] = reader["FORM"];
                            adsExtendedReader["COMMENT"] = reader["COMMENT"];
                            adsExtendedReader["VRL"] = reader["VRL"];
                            if (flag) {
                                adsExtendedReader["DBNAME"] = str1;
                                adsExtendedReader["DBPFAD"] = directoryName;
                            }
                            adsExtendedReader.UnlockRecord();
                            adsExtendedReader.WriteRecord();
                        }
                        catch {
                            MessageBox.Show("Updating Error: " + adsExtendedReader["BEZ"].ToString().TrimEnd(), "Attention");
                            return;
                        }
                    } else {
                        MessageBox.Show("Not Found: " + adsExtendedReader["BEZ"].ToString().TrimEnd(), "Attention");
                    }
                    reader?.Close();
                }
                adsExtendedReader.Close();
                // Reload: Tag is TBNR, which ev_ItemCheck and the sort buttons use. The subitems
                // are the current source path, DBNAME and NR, and CHK "1" sets the check mark.
                this.LV.Items.Clear();
                adsCommand = adsConnection.CreateCommand();
                adsCommand.CommandText = "select * from tbListe Order by SORT";
                adsExtendedReader = adsCommand.ExecuteExtendedReader();
                while (adsExtendedReader.Read()) {
                    ListViewItem listViewItem = new ListViewItem(adsExtendedReader["BEZ"].ToString().TrimEnd()) {
                        Tag = adsExtendedReader["TBNR"],
                        Checked = (adsExtendedReader["CHK"].ToString() == "1")
                    };
                    listViewItem.SubItems.Add(Globals.cQuellPfad);
                    listViewItem.SubItems.Add(adsExtendedReader["DBNAME"].ToString().TrimEnd());
                    listViewItem.SubItems.Add(adsExtendedReader["NR"].ToString().TrimEnd());
                    listViewItem.ToolTipText = adsExtendedReader["COMMENT"].ToString().TrimEnd();
                    listViewItem.ImageIndex = (int)this.oMain.FillLvIcons(adsExtendedReader);
                    this.LV.Items.Add(listViewItem);
                }
                GlobalMethods.CloseDataServer(adsConnection, adsExtendedReader, adsCommand);
                if (this.LV.Items.Count > 0) {
                    this.LV.Items[0].Selected = true;
                    this.LV.Items[0].EnsureVisible();
                    this.LV.Focus();
                }
                MessageBox.Show(this.rm.GetString("msg_update_ok"), "Information");
            }
        }
        /// <summary>
        /// Disposes the designer components only; conn and the readers are closed in
        /// ev_FormClosing.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout. BeforeCollapse and BeforeExpand are wired to TV_Collapsed and
        /// TV_Expanded, and both the tree's double-click and InsertTbToLst run CopyToTbL. KbUpdate
        /// runs Psh_UpdateLv, and the list's checkboxes feed ev_ItemCheck.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Kombitext));
            this.TV = new TreeView();
            this.LV = new ListView();
            this.Textbaustein = new ColumnHeader();
            this.label1 = new Label();
            this.label2 = new Label();
            this.button1 = new Button();
            this.PshChangeDb = new Button();
            this.pshSave = new Button();
            this.PshNewList = new Button();
            this.KbUpdate = new Button();
            this.Psh_SortDown = new Button();
            this.Psh_SortUp = new Button();
            this.InsertTbToLst = new Button();
            this.DeleteTbFromLst = new Button();
            this.label3 = new Label();
            this.Bez = new TextBox();
            this.Kurzbez = new TextBox();
            this.label4 = new Label();
            this.Makro = new TextBox();
            this.label5 = new Label();
            this.Formular = new ComboBox();
            this.label6 = new Label();
            this.chkDialog = new CheckBox();
            this.UpdateAutoText = new Button();
            this.SuspendLayout();
            this.TV.AllowDrop = true;
            resources.ApplyResources(this.TV, "TV");
            this.TV.Name = "TV";
            this.TV.BeforeCollapse += new TreeViewCancelEventHandler(this.TV_Collapsed);
            this.TV.BeforeExpand += new TreeViewCancelEventHandler(this.TV_Expanded);
            this.TV.AfterSelect += new TreeViewEventHandler(this.TV_AfterSelect);
            this.TV.MouseDoubleClick += new MouseEventHandler(this.MouseDbl_Click_TV);
            this.LV.Activation = ItemActivation.OneClick;
            this.LV.AllowColumnReorder = true;
            resources.ApplyResources(this.LV, "LV");
            this.LV.CheckBoxes = true;
            this.LV.Columns.AddRange(new ColumnHeader[1] { this.Textbaustein });
            this.LV.Cursor = Cursors.Default;
            this.LV.FullRowSelect = true;
            this.LV.HideSelection = false;
            this.LV.MultiSelect = false;
            this.LV.Name = "LV";
            this.LV.UseCompatibleStateImageBehavior = false;
            this.LV.View = View.Details;
            this.LV.ItemCheck += new ItemCheckEventHandler(this.ev_ItemCheck);
            resources.ApplyResources(this.Textbaustein, "Textbaustein");
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.psh_Abort);
            resources.ApplyResources(this.PshChangeDb, "PshChangeDb");
            this.PshChangeDb.Name = "PshChangeDb";
            this.PshChangeDb.UseVisualStyleBackColor = true;
            this.PshChangeDb.Click += new EventHandler(this.PshChangeDb_Click);
            resources.ApplyResources(this.pshSave, "pshSave");
            this.pshSave.Name = "pshSave";
            this.pshSave.UseVisualStyleBackColor = true;
            this.pshSave.Click += new EventHandler(this.psh_Save);
            resources.ApplyResources(this.PshNewList, "PshNewList");
            this.PshNewList.Name = "PshNewList";
            this.PshNewList.UseVisualStyleBackColor = true;
            this.PshNewList.Click += new EventHandler(this.Psh_NewList);
            resources.ApplyResources(this.KbUpdate, "KbUpdate");
            this.KbUpdate.Name = "KbUpdate";
            this.KbUpdate.UseVisualStyleBackColor = true;
            this.KbUpdate.Click += new EventHandler(this.Psh_UpdateLv);
            resources.ApplyResources(this.Psh_SortDown, "Psh_SortDown");
            this.Psh_SortDown.Name = "Psh_SortDown";
            this.Psh_SortDown.UseVisualStyleBackColor = true;
            this.Psh_SortDown.Click += new EventHandler(this.Psh_SortDown_Click);
            resources.ApplyResources(this.Psh_SortUp, "Psh_SortUp");
            this.Psh_SortUp.Name = "Psh_SortUp";
            this.Psh_SortUp.UseVisualStyleBackColor = true;
            this.Psh_SortUp.Click += new EventHandler(this.Psh_SortUp_Click);
            resources.ApplyResources(this.InsertTbToLst, "InsertTbToLst");
            this.InsertTbToLst.Name = "InsertTbToLst";
            this.InsertTbToLst.UseVisualStyleBackColor = true;
            this.InsertTbToLst.Click += new EventHandler(this.Psh_CopyTbl);
            resources.ApplyResources(this.DeleteTbFromLst, "DeleteTbFromLst");
            this.DeleteTbFromLst.Name = "DeleteTbFromLst";
            this.DeleteTbFromLst.UseVisualStyleBackColor = true;
            this.DeleteTbFromLst.Click += new EventHandler(this.Click_DelLvItem);
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            resources.ApplyResources(this.Bez, "Bez");
            this.Bez.Name = "Bez";
            resources.ApplyResources(this.Kurzbez, "Kurzbez");
            this.Kurzbez.Name = "Kurzbez";
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            resources.ApplyResources(this.Makro, "Makro");
            this.Makro.Name = "Makro";
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            resources.ApplyResources(this.Formular, "Formular");
            this.Formular.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Formular.ForeColor = SystemColors.WindowText;
            this.Formular.FormattingEnabled = true;
            this.Formular.Name = "Formular";
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            resources.ApplyResources(this.chkDialog, "chkDialog");
            this.chkDialog.Name = "chkDialog";
            this.chkDialog.TabStop = false;
            this.chkDialog.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.UpdateAutoText, "UpdateAutoText");
            this.UpdateAutoText.Name = "UpdateAutoText";
            this.UpdateAutoText.UseVisualStyleBackColor = true;
            this.UpdateAutoText.Click += new EventHandler(this.UpdateAutoText_Click);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.UpdateAutoText);
            this.Controls.Add(this.chkDialog);
            this.Controls.Add(this.Formular);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.Makro);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.Kurzbez);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.Bez);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.PshChangeDb);
            this.Controls.Add(this.pshSave);
            this.Controls.Add(this.PshNewList);
            this.Controls.Add(this.KbUpdate);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.Psh_SortDown);
            this.Controls.Add(this.Psh_SortUp);
            this.Controls.Add(this.InsertTbToLst);
            this.Controls.Add(this.DeleteTbFromLst);
            this.Controls.Add(this.LV);
            this.Controls.Add(this.TV);
            this.Name = nameof(Kombitext);
            this.ShowInTaskbar = false;
            this.FormClosing += new FormClosingEventHandler(this.ev_FormClosing);
            this.Load += new EventHandler(this.ev_load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
