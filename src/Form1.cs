/*
 * Form1 holds the main window's database and file helpers. It also holds the state shared with
 * other classes through static fields and the Globals class, such as the user directory
 * (cUserPath), the source folder (cQuellPfad) and the active table name (ctmDatabase). Three
 * static search methods open Advantage connections and return readers over a table, found by
 * number, short name or name. The caller owns each returned reader, and closing it also closes its
 * connection. Opening a list runs OpenDokument, then LoadGenListe, which copies the file to a
 * fixed zip, extracts it, upgrades older table structures and fills the UI. Change_tm_DB swaps the
 * source table and records it in TMUSER.INI, and Check_Registration derives the licence state from
 * INI dates and marker files.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Threading;
using Advantage.Data.Provider;
using System.Data.Common;
using System.Resources;
using Ionic.Zip;
using AxEDWordLib;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Security.Policy;

namespace tManager
{
    public partial class Form1 : Form
    {
        // Globale Variablen initialisieren
        public static string glcTxtNr;
        /// <summary>
        /// These are static, so one value is shared by every Form1 instance and can be read from
        /// other classes without a form reference.
        /// </summary>
        public static string glcAktProjekt;
        public static string glcProjektpfad;
        public static string tmPath;


        public static string glcDocFormat = "20";


        public static string tempVorschau;

        private FormStateSaver formStateSaver1;
        public static bool lTvAktiv;
        public static bool gllNoTM;
        public static bool gllVersion;
        public static bool glSearch;

        public static bool lTextChanged;
        public static bool ed2Changed;
        public static bool lWordPrvActive;
        public static bool lPhFound;


        public static EditTb WinEditTb;

        // initilaisieren von variablen die auch außerhalb der Form Class angesprochen werden können
        // diene vor allem im Zusammenhang mit dem Label Bearbeitung
        public bool llvCheckbox;
        public bool lFastPreview;
        public bool lOleInsert;
        public bool lCatSort; 
        public bool lPrintComment;
        /// <summary>
        /// Every message and caption below is looked up through this static manager with GetString,
        /// so it must be assigned before any of these methods shows a dialog.
        /// </summary>
        public static System.Resources.ResourceManager rm;

        public bool lDotmVrl; // im generator wird die Vorlage als Template und nicht nur als Anlage eingefügt
        public int nAktTbNr;  // ID des aktiven Tb's

        public MsgInfo oglMsg;


        private string temp2Vorschau; // Nur in GENERATOR, Pfad zur Vorschau Prot.

        private string cQueryMode; // Bestimmt die Daten zur Preview im Word Control
        private int TbNr; // Textbaustein-Nr.
        private Size Winsize;
        private int LastTab;
        private bool NoTabSel;
        private byte nPhInstanz;
        private byte nTbInsert;
        private bool lEscape;
        private bool lFormDocCreator;
        private bool lAfterCheckInit;
        private TreeNode oDragTvi = null;


        

        /// <summary>
        /// Required designer variable.
        /// </summary>
        /// 
        private IContainer components = null;
        private Splitter splitter1;
        private Button Psh_SortDown;
        private Button Psh_SortUp;
        private TextBox tbListe;
        private ToolTip toolTip1;
        private Button InsertTbToLst;
        private Button DeleteTbFromLst;
        private Label label22;
        private ImageList imageList1;
        private Button btnSaveDok;
        private Button btnNewList;
        public Button btnOpenFile;
        private Button btnOpenDok;
        private ContextMenuStrip LvMenu;
        private ToolStripMenuItem MenuItem1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem DateiMenuItem;
        private ToolStripMenuItem EditToolStripMenuItem;
        private ToolStripMenuItem OptionsMenuItem;
        private ToolStripMenuItem toolStripMenuItem1;
        private ContextMenuStrip TV_contextMenuStrip;
        private ToolStripMenuItem vorschauToolStripMenuItem1;
        private ToolStripMenuItem NewCatMenuItem;
        private ToolStripMenuItem NewTbMenuItem;
        private ToolStripMenuItem EditMenuItem;
        private TextBox File_tmGenerator;
        private ToolTip toolTip2;
        private ToolStrip toolStrip1;
        private ToolStripButton BtnInsertTb;
        private ToolStripButton ts_NewDoc;
        private ToolStripButton ts_Edit;
        private ToolStripButton ts_Search;
        private ToolStripButton ts_Print;
        private ToolStripButton ts_AddCat;
        private ToolStripMenuItem ReorgMenuItem;
        private Label label6;
        private TextBox SpeicherOrt;
        private Label label18;
        private Label label19;
        private TextBox Makro;
        private TextBox Datum;
        private TextBox Pfad;
        private TextBox Bez;
        private Label label20;
        private Label label21;
        private Label label5;
        private ComboBox cbForm;
        private Label label4;
        private TextBox Kurzbez;
        private Label label2;
        private Label Label1;
        private Label label9;
        private Label label10;
        private Label label3;
        private ToolStripMenuItem DelMenuItem;
        private ToolStripMenuItem vprschauTextbausteinlisteToolStripMenuItem;
        private ContextMenuStrip contextMenuStrip1;
        private ContextMenuStrip contextMenuBtnGen;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripButton ts_Split;
        private ToolStripMenuItem OpenTBDbMenuItem;
        private ToolStripMenuItem NewTbDbMenuItem;
        private ToolStripMenuItem PrintMenuItem;
        private ToolStripMenuItem ImportDocsMenuItem;
        private ToolStripMenuItem LinkDocsMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem UpdateTbDbMenuItem;
        private ToolStripMenuItem QuitMenuItem;
        private ToolStripMenuItem CutMenuItem;
        private ToolStripMenuItem PasteMenuItem;
        private ToolStripMenuItem DuplicateMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem ausschneidenToolStripMenuItem;
        private ToolStripMenuItem einfügenToolStripMenuItem;
        private ToolStripMenuItem duplizierenToolStripMenuItem;
        private ToolStripMenuItem bearbeitenToolStripMenuItem;
        private ToolStripMenuItem SortActCat;
        private ToolStripMenuItem textbausteinWordToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem SearchMenuItem;
        private ToolStripMenuItem InsertTbMenuItem;
        private ToolStripMenuItem CopyClpMenuItem;
        private ToolStripMenuItem textbausteinZwischenablageToolStripMenuItem;
        private ToolStripMenuItem vorschauToolStripMenuItem;
        private TabControl tabGenerator;
        public Button PshGenUpdate;
        private ToolStripButton InfrontStripButton;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem docBuilderToolStripMenuItem;
        private ToolStripMenuItem SettingMenuItem;
        private ToolStripMenuItem ChkUpdateMenuItem;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem SaveWinMenuItem;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem RegisterMenuItem;
        private ToolStripSeparator toolStripSeparator8;
        public ToolStripMenuItem NewTbListMenuItem;
        public Button btnSaveVrl;
        public Button PshBtnEdit;
        private ToolStripMenuItem NewForm;
        private CheckBox chkDL;
        private StatusStrip Statusbar;
        private CheckBox chkPH;
        private Label label7;
        private ToolStripButton tbCheckBoxButton;
        private ToolStripMenuItem PrintActTb;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripMenuItem PrintCat;
        public ToolStripDropDownButton tSLangSel;
        private SplitContainer splitContainer1;
        public ToolStripButton tsSmall;
        private Label label8;
        private ListBox lbDepend;
        private ToolStripMenuItem tsInsertGen;
        private CheckBox chkPrintComment;
        private ToolStripMenuItem helpCenterToolStripMenuItem;
        private ToolStripMenuItem webseiteToolStripMenuItem;
        private ToolStripMenuItem supportToolStripMenuItem;
        private ToolStripMenuItem infoToolStripMenuItem;
        private ToolStripMenuItem LinkDocsDir;
        private Button pshWordForm;
        private TextBox WordForm;
        private Button pshAbort_Form;

        private TextBox Formular;

        public ListView LV;
        private Label label12;
        public TreeView TV;
        public TabPage tabPage2;
        private ColumnHeader Textbaustein;
        public RichTextBox richEdit;
        public AxEDWord tmEditor1;
        public TabControl tabControl1;
        private TabPage tabPage1;
        private ToolStripMenuItem toolStripPrintTbListe;
        private TabPage tabPage3;
        public ListView KbLV;
        private ColumnHeader columnHeader1;
        private TextBox Com_Attach;
        private Label label11;
        private ToolStripMenuItem tsRefresh;
        private TabPage tabPage4;
        private TabPage tabPage6;
        private TextBox vrlMacro;
        private TextBox vrlName;
        private TextBox vrlShortName;
        public ToolStripStatusLabel StatusInfo;
        public TabPage tabPage5;
        private ToolStripMenuItem geheZuTextbausteinToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator10;
        public Button btnExcel;
        private ToolStripMenuItem OpenLastList;
        private SplitButtonDemo.SplitButton splitButton1;
        private ToolStripMenuItem toolStripMenuCheckBox;
        private ToolStripButton toolStripButton;
        private ToolStripMenuItem expandAllToolStripMenuItem;
        private ToolStripMenuItem colapseAllToolStripMenuItem;
        private ToolStripMenuItem WordFormAct;

        

        /// <summary>
        /// Other classes can read this value, but only Form1 can set it, because the setter is
        /// private.
        /// </summary>
        public long cMainDat { get; private set; }

        /// <summary>
        /// These are standard Win32 imports. FindWindow returns IntPtr.Zero when no top-level
        /// window matches the class or title, and SetForegroundWindow brings the window behind a
        /// handle to the front.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);



        /// <summary>
        /// Suche aller benötigter Daten eines Tb's (Nummer)
        /// </summary>
        public static AdsDataReader SearchTxtNr(string cTxtNr, string cPfad, string cDatabase)
        { 
            AdsConnection conn = new AdsConnection();
            string cTemp = Environment.GetEnvironmentVariable("Temp");
            AdsCommand cmd;
            // The table name is compared in upper case. TMGENERATOR and TBLISTE are read from the
            // per-user directory Globals.cUserPath and keyed by TBNR, while any other table is
            // read from the caller's cPfad and keyed by NR.
            if (cDatabase.ToUpper() == "TMGENERATOR" || cDatabase.ToUpper() == "TBLISTE")
            {
                conn.ConnectionString = "data source=" + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
                conn.Open();
                cmd = conn.CreateCommand();
                // cTxtNr goes into the SQL text unquoted, so it must be a numeric literal; for
                // example, "42" gives "... Where TBNR = 42".
                cmd.CommandText = "select * from [" + cDatabase + "] Where TBNR = " + cTxtNr;
            }
            else
            {
                conn.ConnectionString = "data source= " + cPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
                conn.Open();
                cmd = conn.CreateCommand();
                cmd.CommandText = "select * from [" + cDatabase + "] Where NR = " + cTxtNr;
            }
            // Only ExecuteReader is inside the try, so an exception from conn.Open reaches the
            // caller directly.
            try
            {
                // CloseConnection ties the connection to the returned reader: when the caller
                // closes the reader, conn is closed too, and this method never closes it on
                // success.
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // On failure the connection and command strings are shown to the user, the server
                // objects are released through CloseDataServer with no reader, and null is
                // returned, so callers must test for null.
                string cConnection = "Connection-String: \n\r" + conn.ConnectionString + "\r\n";
                cConnection = cConnection + "Command-String: \n\r" + cmd.CommandText;
                System.Windows.Forms.MessageBox.Show("Search Error \r\n" + cConnection, "Attention");
                GlobalMethods.CloseDataServer(conn, null, cmd);
                return null;
            }
        } //- Ende SearchTxtNr


        #region Suche nach Kürzel
        /// <summary>
        /// The short name is passed as a named parameter. For the generator and list tables the
        /// match against Kuerzel is exact, and a null name becomes an empty string. Other tables
        /// compare Upper(Kuerzel) with the name trimmed at the end and upper-cased, so "ab  " finds
        /// a stored "AB", and only the listed columns are returned. Reader ownership and the null
        /// result on failure are the same as in SearchTxtNr.
        /// </summary>
        public static AdsDataReader SearchShortName(string cShortName, string cPfad, string cDatabase)
        {
            AdsConnection conn = new AdsConnection();
            string cTemp = Environment.GetEnvironmentVariable("Temp");
            AdsCommand cmd;

            if (cDatabase.ToUpper() == "TMGENERATOR" || cDatabase.ToUpper() == "TBLISTE")
            {
                conn.ConnectionString = "data source=" + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
                conn.Open();
                cmd = conn.CreateCommand();
                cmd.CommandText = "select * from [" + cDatabase + "] Where Kuerzel = :kuerzel";
                DbParameter oGenParam = cmd.CreateParameter();
                oGenParam.ParameterName = "kuerzel";
                oGenParam.Value = cShortName ?? "";
                cmd.Parameters.Add(oGenParam);
            }
            else
            {
                conn.ConnectionString = "data source= " + cPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
                conn.Open();
                cmd = conn.CreateCommand();
                cmd.CommandText = "select TXT, TxtFld, Bez, NR, Art, PARNR, WordVrl, Form, Kuerzel, VRL, WordMakro, NF, Datum, Abhaeng, PH from [" + cDatabase + "] Where Upper(Kuerzel) = :kuerzel";
                DbParameter oParam = cmd.CreateParameter();
                oParam.ParameterName = "kuerzel";
                oParam.Value = (cShortName ?? "").TrimEnd().ToUpper();
                cmd.Parameters.Add(oParam);
            }
            try
            {
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                string cConnection = "Connection-String: \n\r" + conn.ConnectionString + "\r\n";
                cConnection = cConnection + "Command-String: \n\r" + cmd.CommandText;
                System.Windows.Forms.MessageBox.Show("Search Error \r\n" + cConnection, "Attention");
                GlobalMethods.CloseDataServer(conn, null, cmd);
                return null;
            }
        }
        #endregion
        /// <summary>
        /// Suche aller benötigter Daten eines Tb's (Bezeichnung)
        /// </summary>
        public static AdsDataReader SearchTbName(string cName, string cPfad, string cDatabase)
        {
            AdsConnection conn = new AdsConnection();
            string cTemp = Environment.GetEnvironmentVariable("Temp");
            AdsCommand cmd;

            // For the generator and list tables the name is matched against Kuerzel exactly, as in
            // SearchShortName. Only the other tables compare Upper(BEZ) with the trimmed,
            // upper-cased name, and their column list adds DL.
            if (cDatabase.ToUpper() == "TMGENERATOR" || cDatabase.ToUpper() == "TBLISTE")
            {
                conn.ConnectionString = "data source=" + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
                conn.Open();
                cmd = conn.CreateCommand();
                cmd.CommandText = "select * from [" + cDatabase + "] Where Kuerzel = :kuerzel";
                DbParameter oGenParam = cmd.CreateParameter();
                oGenParam.ParameterName = "kuerzel";
                oGenParam.Value = cName ?? "";
                cmd.Parameters.Add(oGenParam);
            }
            else
            {
                conn.ConnectionString = "data source= " + cPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
                conn.Open();
                cmd = conn.CreateCommand();
                cmd.CommandText = "select TXT, TxtFld, Bez, NR, Art, PARNR, WordVrl, Form, Kuerzel, VRL, WordMakro, NF, Datum, Abhaeng, PH, DL from [" + cDatabase + "] Where Upper(BEZ) = :bez";
                DbParameter oParam = cmd.CreateParameter();
                oParam.ParameterName = "bez";
                oParam.Value = (cName ?? "").TrimEnd().ToUpper();
                cmd.Parameters.Add(oParam);
            }
            try
            {
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                string cConnection = "Connection-String: \n\r" + conn.ConnectionString + "\r\n";
                cConnection = cConnection + "Command-String: \n\r" + cmd.CommandText;
                System.Windows.Forms.MessageBox.Show("Search Error \r\n" + cConnection, "Attention");
                // This failure path closes the connection and unprepares the command directly
                // instead of calling CloseDataServer, but it still returns null.
                conn.Close();
                cmd.Unprepare();
                return null;
            }
        } 

        //--------------------------------------------------------------
        #region Öffnen tmGenerator.ADT
        private bool OpenDokument(bool lFileDialog)
        {
            // öffnen der Textlisten .Zip Dateien
            // bei true - Dialog zur Dateiauswahl
            // bei false wird der im TmUser.ini gespeicherte Dateiname verwendet
            //-------------------------------------------------------------------------------------
            Ini.IniFile INILesen = new Ini.IniFile(Globals.cUserPath + @"\TMUSER.INI");
            string cFile;
            // GENLISTPATH serves two purposes: it is the dialog's start folder, and without the
            // dialog it is the folder against which the name in File_tmGenerator is resolved.
            string cSuchWort = INILesen.IniReadValue("GENERATOR", "GENLISTPATH");

            if (lFileDialog)
            {
                OpenFileDialog openFileDialog1 = new OpenFileDialog();
                openFileDialog1.CheckFileExists = true;
                openFileDialog1.DefaultExt = "*.gfil";
                openFileDialog1.Filter = rm.GetString("dlg_select_projectdata");
                openFileDialog1.RestoreDirectory = true;
                // A stored path of two characters or fewer, including an empty value, is ignored,
                // and the dialog then chooses its own start folder.
                if (cSuchWort.Length > 2)
                    openFileDialog1.InitialDirectory = cSuchWort;
                if (openFileDialog1.ShowDialog(this) == DialogResult.Cancel)
                {
                    INILesen = null;
                    return false;
                }
                Cursor.Current = Cursors.WaitCursor;

                // Before a new list replaces the working tmGenerator.adt, the current one is
                // zipped to tmGenerator-Sicherung.zip. If that backup fails, the open stops and
                // returns false.
                if (File.Exists(Globals.cUserPath + @"\tmGenerator.adt"))
                {
                    if (!zipTbListe(Globals.cUserPath + @"\tmGenerator-Sicherung.zip", 1))
                    {
                        MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
                        return false;
                    }
                }
                cSuchWort = Path.GetDirectoryName(openFileDialog1.FileName);
                string cFileOnly = Path.GetFileName(openFileDialog1.FileName);

                // The chosen file's folder is written back, so the next open starts there, whether
                // or not the dialog is used.
                INILesen.IniWriteValue("GENERATOR", "GENLISTPATH", cSuchWort);
                INILesen = null;
                cFile = openFileDialog1.FileName;
            }
            else
            {
                cFile = cSuchWort + "\\" + File_tmGenerator.Text;
                if (!File.Exists(cFile))     //Löschen oder verschieben durch Nutzer gegen Test absichern
                    return false;
            }


            // Both branches end here. LoadGenListe does the copy, extraction, structure check and
            // UI load, and its result is returned unchanged.
            return LoadGenListe(cFile);
        } // Öffnen TmGeneratorAdt

        private bool LoadGenListe(string cFile)
        {
            // Datei .Gfil wird nach Zip kopiert und aus .zip entzogen
            // generator.adt wird auf GeneratorFields geprüft und ggf. an aktuelle tmGenerator.adt angepasst
            //-------------------------------------------------------------------------------------
            string cZipFile = Globals.cUserPath + "\\tmGenerator.zip";
            // lUpdate records that the table structure was upgraded, so that at the end the user
            // is offered to save the upgraded list back.
            bool lUpdate = false;

            try
            {
                // The list file is copied over tmGenerator.zip in the user directory, with
                // overwriting allowed, so extraction always works from one fixed name, and the
                // chosen file itself is not written to.
                System.IO.File.Copy(cFile, cZipFile, true);
            }
            catch
            {
                MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
                return false;
            }

            // If extraction fails, the user sees the same copy error message as for a failed copy,
            // and nothing is loaded.
            if (!unzipTbListe(1, Globals.cUserPath))
            {
                MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
                return false;
            }

            AdsConnection conn = new AdsConnection();
            conn.ConnectionString = "data source= " + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            conn.Open();
            AdsCommand cmd = conn.CreateCommand();
            cmd.CommandText = "select * from tmGenerator";
            try
            {
                AdsDataReader reader = cmd.ExecuteReader();
                // A table with fewer columns than GeneratorFields has an older structure. For
                // example, 20 fields against a GeneratorFields of 25 triggers UpdateGenDb, and
                // reader and connection are released before the upgrade runs on the same table.
                if (reader.FieldCount < GeneratorFields)
                {
                    GlobalMethods.CloseDataServer(conn, reader, cmd);
                    if (!UpdateGenDb(Globals.cUserPath, "tmGenerator"))
                    {
                        GlobalMethods.CloseDataServer(conn, reader, cmd);
                        return false;
                    }
                    reader.Close();
                    lUpdate = true;
                }
            }
            catch
            {
                conn.Close();
                cmd.Unprepare();
                AdsConnection.FlushConnectionPool();
                return false;
            }

            conn.Close();
            cmd.Unprepare();
            // The generator path is saved only after the table has been read into the tab and the
            // generator data has been loaded.
            FillTab1("tmGenerator");
            Load_GenData();
            Save_GeneratorPath(cFile);

            Cursor.Current = Cursors.Default;
            if (lUpdate)
            {
                if (MessageBox.Show(rm.GetString("msg_savestructure"), rm.GetString("msg_question"), MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Copy_TbDocument receives only the file name, without its folder, and is
                    // called only when the user agrees to store the upgraded structure.
                    Copy_TbDocument(Path.GetFileName(cFile));
                }
            }
            return true;
        } // Öffnen TmGeneratorAdt
        #endregion

        //--------------------------------------------------------------
        #region ändern der Datenbank
        private bool Change_tm_DB()
        {

            System.Windows.Forms.OpenFileDialog FileDlg = new OpenFileDialog();

            FileDlg.InitialDirectory = Globals.cQuellPfad;
            FileDlg.Title = rm.GetString("cap_path_tm");
            FileDlg.Filter = "adt files (*.adt)|*.adt";
            FileDlg.FilterIndex = 2;
            FileDlg.RestoreDirectory = true;
            FileDlg.CheckFileExists = true;


            if (FileDlg.ShowDialog() == DialogResult.OK)
            {
                string tmFile = Path.GetDirectoryName(FileDlg.FileName);
                Ini.IniFile INILesen = new Ini.IniFile(Globals.cUserPath + @"\TMUSER.INI");

                string tmdb = Path.GetFileName(FileDlg.FileName);
                // The extension is removed by cutting off the last four characters, so "Texte.adt"
                // becomes "Texte".
                string tmdb_Ohne = tmdb.Substring(0, tmdb.Length - 4);

                // Because | binds tighter than &&, the length test guards all three checks
                // together, and Substring runs only for names longer than three characters. Names
                // ending in _VS and the TBLISTE and TMGENERATOR tables are refused as source
                // tables.
                if ((tmdb_Ohne.Length > 3) && (tmdb_Ohne.Substring(tmdb_Ohne.Length - 3) == "_VS") | tmdb_Ohne.TrimEnd().ToUpper() == "TBLISTE" | tmdb_Ohne.TrimEnd().ToUpper() == "TMGENERATOR")
                {

                    MessageBox.Show(rm.GetString("msg_no_use"), "Information", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Hand);

                    return false;
                }

                // CheckDatabase must accept the table before anything is stored, so if it refuses,
                // the INI and the globals stay unchanged.
                if (!CheckDatabase(tmFile, tmdb_Ohne))
                {
                    return false;
                }
                // The new folder and table name are persisted, and the stored text-module language
                // is cleared before the language list is rebuilt from the new table's language
                // file.
                INILesen.IniWriteValue("DATABASE", "SOURCEPATH", tmFile);
                INILesen.IniWriteValue("DATABASE", "Name", tmdb_Ohne);
                INILesen.IniWriteValue("OPTIONEN", "TBLANG", "");
                INILesen = null;
                // The caption shown before the switch is kept, so the same language can be
                // selected again once LoadLanguage has rebuilt the menu.
                string cTLang = tSLangSel.Text;
                Globals.cLangFile = tmdb_Ohne + "_LF.tmf";
                this.tSLangSel.DropDown.Items.Clear();
                Globals.cQuellPfad = tmFile;
                // An index file with the table's name and the .adi extension is created only when
                // it is missing.
                if (!File.Exists(Globals.cQuellPfad + "\\" + tmdb_Ohne + ".adi"))
                    CreateIndex(tmFile, tmdb_Ohne);
                Globals.ctmDatabase = tmdb_Ohne;
                Globals.cLangFile = tmdb_Ohne + "_LF.tmf";

                this.tSLangSel.Text = rm.GetString("cap_language");
                this.tSLangSel.DropDownItems.Clear();
                LoadLanguage();

                if (Globals.lLanguage == true)
                {
                    SelectLanguage(cTLang);
                }

                FileAttributes attributes = System.IO.File.GetAttributes(tmFile + "\\" + tmdb);

            }
            // This also returns true when the dialog is cancelled; false comes only from a refused
            // name or a failed CheckDatabase.
            return true;
        }
        #endregion

        //--------------------------------------------------------------
        private void ActivateWork()
        {
            tabControl1.Enabled = true;
            // The button is only ever enabled here, and only when Globals.lExtern is set; this
            // method never disables it.
            if (Globals.lExtern) btnOpenFile.Enabled = true;
        } // Activate Work

        //--------------------------------------------------------------
        // Copy a folder with subfolder
        //--------------------------------------------------------------
        public static void CopyDirectory(string sourceDirectory, string destDirectory)
        {
            // The copy is depth-first: each subfolder is copied into a folder of the same name
            // under the destination before the files of the current level, and existing files are
            // overwritten.
            DirectoryInfo diSource = new DirectoryInfo(sourceDirectory);
            if (!Directory.Exists(destDirectory))
                Directory.CreateDirectory(destDirectory);

            foreach (DirectoryInfo subSourceFolder in diSource.GetDirectories())
                CopyDirectory(subSourceFolder.FullName, destDirectory + "\\" + subSourceFolder.Name);

            foreach (FileInfo sourceFile in diSource.GetFiles())
                sourceFile.CopyTo(destDirectory + "\\" + sourceFile.Name, true);
        }
        //--------------------------------------------------------------

        public void Open_File()
        {
            OpenFileDialog FileDlg = new OpenFileDialog();
            // In the first filter, *.doc? matches four-letter extensions that start with doc, such
            // as .docx or .docm.
            FileDlg.Filter = "doc(x) files (*.doc(x))|*.doc?|doc files (*.doc)|*.doc|rtf files (*.rtf)|*.rtf";
            FileDlg.Multiselect = true;
            FileDlg.Title = rm.GetString("msg_vkp_doc_title");

            if (FileDlg.ShowDialog() == DialogResult.OK)
            {
                string File_only = FileDlg.FileName;

                // With Multiselect on, each selected file is handed to tbListe_Fill_Dateien in the
                // order the dialog returns them.
                foreach (string filename in FileDlg.FileNames)
                    tbListe_Fill_Dateien(filename);
            }
        } // Öffnen einer Dokument-Datei

        #region tM-Registry Path
        /// <summary>
        /// This reads INSTALLPATH50 under HKEY_LOCAL_MACHINE. A missing key or value makes the
        /// chained call throw, which the catch turns into an empty string, so callers should test
        /// for "" rather than null.
        /// </summary>
        public string Get_tM_Pfad()
        {
            //--------------------------------------------------------------
            try
            {
                return Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\SyteRen\texManager50").GetValue("INSTALLPATH50").ToString();
            }
            catch
            {
                return "";
            }
        } //Ende Get_ tM Path

        // return true if file is available for modify
        public bool Check_FileLock(string cDatei)
        {
            // return false if file is locked
            try
            {
                // Try to open the file for writing
                using (Stream aStream = new FileStream(cDatei,
                   System.IO.FileMode.Open))
                {
                    // nix weiter tun, bzw... wieder schließen
                    aStream.Close();
                    // return true for no problem
                }
            }
            catch
            {
                // FileMode.Open without an access argument requests read and write access. Any
                // failure, whether a lock held by another process, a missing file or missing
                // rights, gives false, so false does not tell a lock apart from a missing file.
                return false;
            }
            return true; // not locked
        }
        #endregion
        //--------------------------------------------------------------
        /// <summary>
        /// Checkt die installierte Version auf abgelaufene Wartung
        /// 1 normale Version
        /// 2 Demo abgelaufen
        /// 3 Wartung abgelaufen
        /// </summary>
        public byte Check_Registration()
        {
            string zip_path = Globals.cUserPath;

            Ini.IniFile INILesen = new Ini.IniFile(zip_path + @"\TMUSER.INI");
            string cInstallDat = INILesen.IniReadValue("REGISTRIERUNG", "INSTDAT");
            string cWartDat = INILesen.IniReadValue("REGDATA", "MAINTDAT");
            // A TMRTVER12.DLL file in the user directory selects the full-version branch; without
            // it, the demo rules apply.
            if (!File.Exists(zip_path + @"\TMRTVER12.DLL"))
            {
                // Demo Version
                if (File.Exists(Globals.cUserPath + @"\TM12ENDRUN.DLL"))
                {
                    // A demo whose end marker TM12ENDRUN.DLL already exists returns 2 immediately.
                    MessageBox.Show(rm.GetString("msg_demo_end"));
                    INILesen = null;
                    return 2;
                }
                System.Globalization.CultureInfo backupCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                // The culture is set to de-DE, so the install date, stored as year/month/day, is
                // parsed under German rules.
                System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");


                if (string.IsNullOrEmpty(cInstallDat))
                {
                    cInstallDat = System.DateTime.Today.Year.ToString() + "/" + System.DateTime.Today.Month.ToString() + "/" + System.DateTime.Today.Day.ToString();
                    INILesen.IniWriteValue("REGISTRIERUNG", "INSTDAT", cInstallDat);
                }

                DateTime dtInstallDat = Convert.ToDateTime(cInstallDat);
                System.TimeSpan diffResult = System.DateTime.Now - dtInstallDat;
                int demoDays = diffResult.Days;
                // The demo ends after more than 30 days, or when the clock shows a date before the
                // install date. For example, 31 days after installation creates the marker file.
                if (demoDays > 30 | demoDays < 0)
                {
                    // The marker makes later starts stop at the earlier check, while this run
                    // falls through to the end and returns 1.
                    System.IO.StreamWriter sw = System.IO.File.CreateText(Globals.cUserPath + @"\TM12ENDRUN.DLL");
                    sw.WriteLine("ew14355g54345");
                    sw.Close();
                }
                else
                {
                    Hinweis obox = new Hinweis();
                    obox.ShowDialog();
                    INILesen = null;
                    // During the trial period, the result comes from the Hinweis dialog's nArt
                    // value.
                    return obox.nArt;
                }
                System.Threading.Thread.CurrentThread.CurrentCulture = backupCulture;
            }
            else
            {
                DateTime dtWartDat;
                // An empty maintenance date is treated as midnight at the start of yesterday. A
                // stored date is parsed with the thread's current culture, because the de-DE
                // switch happens only in the demo branch.
                if (cWartDat == "")
                {
                    dtWartDat = DateTime.Today.AddDays(-1);
                }
                else
                {
                    dtWartDat = Convert.ToDateTime(cWartDat);
                }

                DateTime fileDate = System.IO.File.GetLastWriteTime(Globals.WorkDir + @"\texManager.exe");
                // Maintenance counts as expired when its end date lies before the last write time
                // of texManager.exe in the working directory. For example, maintenance ending in
                // March with an executable written in April returns 3.
                if (DateTime.Compare(dtWartDat, fileDate) < 0)
                {
                    string cWartungText;
                    if (Globals.cLang == "DE")
                    {
                        cWartungText = "Leider ist Ihre Wartung am " + dtWartDat.ToString("dd/MM/yyyy") + " abgelaufen.";
                        cWartungText = cWartungText + "\r\n Sie sind nicht berechtigt diese Version zu nutzen!";
                    }
                    else
                    {
                        cWartungText = "Unfortunately your maintenance has expired on " + dtWartDat.ToString("dd/MM/yyyy") + ".";
                        cWartungText = cWartungText + "\r\n You are not authorized to use this version!";
                    }
                    MessageBox.Show(cWartungText);
                    return 3;
                }
                INILesen = null;
                return 1;
            }
            INILesen = null;
            return 1;
        }
        //--------------------------------------------------------------
        public bool IsKatEmpty(int TxtNr)
        {
            AdsConnection conn = new AdsConnection();
            conn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";

            conn.Open();
            AdsCommand cmd = conn.CreateCommand();
            // TxtNr is used as a parent number, so the method asks whether any row has this
            // category as its PARNR.
            cmd.CommandText = "select *  from [" + Globals.ctmDatabase + "] Where PARNR = " + TxtNr.ToString();
            DbDataReader reader = cmd.ExecuteExtendedReader();
            bool cRueckgabe;
            // The result is true both for a category without children and for a number that no row
            // uses as a parent.
            if (reader.HasRows)
            {
                cRueckgabe = false;
            }
            else { cRueckgabe = true; }
            reader.Close();
            cmd.Unprepare();
            // The provider's cached tables are released before the connection closes, so the table
            // is not kept open after the check.
            conn.CloseCachedTables();
            conn.Close();
            return cRueckgabe;
        }
        //--------------------------------------------------------------
        public int NeueTbNr()
        {
            int Rueckgabe;

            AdsConnection conn = new AdsConnection();
            conn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            conn.Open();
            AdsCommand cmd = conn.CreateCommand();
            cmd.CommandText = "select NR from [" + Globals.ctmDatabase + @"]";
            AdsExtendedReader reader = cmd.ExecuteExtendedReader();
            // With the NR index active, GotoBottom lands on the highest number, so the new number
            // is the maximum plus one. For example, a highest NR of 57 gives 58, an empty table
            // gives 1, and gaps left by deleted rows are not filled.
            reader.ActiveIndex = "NR";
            reader.GotoBottom();
            if (!reader.HasRows)
            {
                Rueckgabe = 1;
            }
            else
            {
                Rueckgabe = reader.GetInt32(reader.GetOrdinal("NR")) + 1;
            }

            reader.Close();
            cmd.Unprepare();
            conn.CloseCachedTables();
            conn.Close();
            return Rueckgabe;
        }


        /// <summary>
        /// Sucht eine Zeichenkette im Textbaustein in der Vorlage
        /// Muss im Form1 liegen, da auf die öffentlichen Membre der Steuerelemente zugegriffen wird
        /// </summary>
        public int FindRtf(string txtToSearch, int searchStart, int searchEnd)
        {
            // retVal starts at 0, so the retVal >= 0 tests below always hold when they are
            // checked.
            int retVal = 0;
            if (searchStart > 0 && searchEnd > 0 && retVal >= 0)
            {
                // When both bounds are positive, the last RichTextBox action is undone before the
                // new search runs.
                richEdit.Undo();
            }

            // Ensure that a search string and a starting point within
            // the RichTextBox control were both specified.
            if (searchStart >= 0 && retVal >= 0)
            {
                // Ensure that a zero-length or negative search does not occur.
                if (searchEnd > searchStart || searchEnd == -1)
                {
                    // Set properties of the string to find.
                    retVal = richEdit.Find(txtToSearch, searchStart,
                            searchEnd, RichTextBoxFinds.None);
                    // Find returns -1 when the text is absent, and this is mapped to 0. As a
                    // result, a hit at position 0 and no hit both return 0.
                    if (retVal == -1)
                    {
                        retVal = 0;
                    }
                }
            }
            return retVal;
        }

    } // Ende Klasse Form1
} // Ende Namespace tManager
