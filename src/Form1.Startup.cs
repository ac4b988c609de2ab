/*
 * Starts and ends the main form. The constructor fixes the program folder, creates the user folder
 * with TMUSER.INI, tbListe and Temp, and reads TMMAIN.INI and TMUSER.INI into Globals and form
 * fields. Form1_Load then checks registration, handles the install and uninstall start modes, and
 * otherwise opens the database, fills the tree and generator tab, and in mode 4 loads a list file.
 * FormClosed_Event saves generator data and removes temporary files. FillTV and TV_AddChilds build
 * the tree one level at a time, with placeholders for categories that are not yet loaded.
 */
using System;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Advantage.Data.Provider;

namespace tManager
{
    public partial class Form1 : Form
    {
        public bool lNoDragDrop;
        private bool lChkAktiv = true;
        private bool lFirstPreView = true;
        public int GeneratorFields = 21; // columns of the template tmGenerator.adt / tbListe.adt
        public int MainFields = 24;      // columns of the template tmnew.adt
        /// <summary>
        /// Form1_Load reads 1 and 2 as install and uninstall and 4 as loading cStartFile; any other
        /// value starts normally.
        /// </summary>
        private byte nStartMode;
        /// <summary>
        /// Used only in start mode 4, as the list file to load.
        /// </summary>
        private string cStartFile;

        public Form1(byte mode, string file)
        {
            InitializeComponent();
            rm = new ResourceManager(typeof(texManager.Ressourcen));
            nStartMode = mode;
            cStartFile = file;
            // The rest of the constructor runs before Load fires, so Form1_Load sees the Globals
            // set below.
            this.Load += new EventHandler(Form1_Load);

            // Program folder: templates, icons and TMMAIN.INI lie there and are partly read from the current directory
            Globals.WorkDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
            // Relative file names such as the .ICO files in FillTV are resolved against this
            // folder.
            Environment.CurrentDirectory = Globals.WorkDir;
            Globals.cUserPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "texManager");
            Directory.CreateDirectory(Globals.cUserPath);
            // The template is copied only when missing, so existing user settings are kept.
            if (!File.Exists(Globals.cUserPath + "\\TMUSER.INI"))
                File.Copy(Globals.WorkDir + "\\TMUSER.INI", Globals.cUserPath + "\\TMUSER.INI");
            if (!File.Exists(Globals.cUserPath + "\\tbListe.adt"))
                GlobalMethods.New_TbListe();
            Globals.cTempPfad = Path.Combine(Globals.cUserPath, "Temp");
            Directory.CreateDirectory(Globals.cTempPfad);

            // Values with no source in the code
            Globals.nVersArt = 3;
            Globals.lLawVersion = true;
            Globals.texVersion = "texManager";
            Globals.cDocEndung = "docx";

            Globals.cTblName = "tmGenerator";
            Globals.lVorschau = true;
            // the root is selected until a block is, and ShowTb finds no row for its -1
            glcTxtNr = "-1";
            Ini.IniFile oMainIni = new Ini.IniFile(Globals.WorkDir + "\\TMMAIN.INI");
            // Any MODE other than exactly REMOTE, including a missing entry, selects the local
            // server.
            Globals.AdsServerType = oMainIni.IniReadValue("DATABASESERVER", "MODE") == "REMOTE" ? "ADS_REMOTE_SERVER" : "ADS_LOCAL_SERVER";

            Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");
            Globals.cQuellPfad = GlobalMethods.GetMyIniEintrag(1);
            Globals.ctmDatabase = oIni.IniReadValue("DATABASE", "Name");
            Globals.cLangFile = Globals.ctmDatabase + "_LF.tmf";
            Globals.cLang = oIni.IniReadValue("OPTIONEN", "LANGUAGE", "DE");
            Globals.cVkpPfad = oIni.IniReadValue("PFADE", "VERKNUEPFUNG");
            Globals.cDocPfad = oIni.IniReadValue("PFADE", "DOKUMENTE");
            Globals.cWordStartUpPfad = oIni.IniReadValue("PFADE", "WORDSTARTUP");
            // If parsing fails, the out value is 0, so a missing or non-numeric entry gives mode
            // 0.
            byte.TryParse(oIni.IniReadValue("GENERATOR", "GENERATORMODE"), out byte nGenMode);
            Globals.nGeneratorMode = nGenMode;
            byte.TryParse(oIni.IniReadValue("Optionen", "PASSWORT").Left(1), out byte nEdit);
            Globals.nEditArt = nEdit;
            // Local saving is on unless NOSAVELOCAL is 1, and btnSaveVrl is enabled only when it
            // is off.
            Globals.lCopy = oIni.IniReadValue("Optionen", "NOSAVELOCAL") != "1";
            btnSaveVrl.Enabled = !Globals.lCopy;
            Globals.lSaveNoDok = oIni.IniReadValue("Optionen", "SaveNoDok") == "1";
            Globals.lDoubleOk = oIni.IniReadValue("Optionen", "DOUBLEOK") == "1";
            Globals.lExtern = oIni.IniReadValue("Optionen", "EXTERNDOC") == "1";
            Globals.lChkDel = oIni.IniReadValue("Optionen", "ASKDEL") == "1";
            Globals.lDynPath = oIni.IniReadValue("Optionen", "DYNLINK") == "1";
            Globals.lNoLF = oIni.IniReadValue("Optionen", "NOLF") == "1";
            Globals.lPrjEdit = oIni.IniReadValue("Optionen", "PROJEDIT") == "1";
            Globals.lInsertInDoc = oIni.IniReadValue("Optionen", "INSERTINDOC") == "1";
            Globals.checkGenUpdate = oIni.IniReadValue("Generator", "CHKUPDATES") == "1";

            lFastPreview = oIni.IniReadValue("Optionen", "FASTPREVIEW") == "1";
            // Fast preview hides tmEditor1 and shows richEdit in its place.
            if (lFastPreview)
            {
                tmEditor1.Hide();
                richEdit.Show();
            }
            lCatSort = oIni.IniReadValue("Optionen", "CATSORT") == "1";
            lOleInsert = oIni.IniReadValue("Optionen", "OLEINSERT") == "1";
            lPrintComment = oIni.IniReadValue("OPTIONEN", "PRINTCOMMENT") == "1";
            lNoDragDrop = oIni.IniReadValue("OPTIONEN", "NODRAGDROP") == "1";
            gllVersion = oIni.IniReadValue("OPTIONEN", "SAVEVERSION") == "1";
            splitContainer1.Panel2Collapsed = oIni.IniReadValue("OPTIONEN", "COMPACTVIEW") == "1";
            // Only the file name of the stored generator path is shown.
            File_tmGenerator.Text = Path.GetFileName(oIni.IniReadValue("Pfade", "TMGENERATOR"));
            cQueryMode = oIni.IniReadValue("Optionen", "QueryMode");
            // A stored 1 is reset to empty and CheckBoxOnOff is called; other values are kept as
            // read.
            if (cQueryMode == "1")
            {
                cQueryMode = "";
                CheckBoxOnOff();
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // 1 normal, 2 demo expired, 3 maintenance expired; the check comes first in every mode, and a check
            // that fails ends the program as an ended demo does
            byte nReg;
            // An exception from the check is shown and then treated as value 2, so the program
            // ends.
            try { nReg = Check_Registration(); }
            catch (Exception ex)
            {
                UnhandledThreadExceptionHandler(this, new ThreadExceptionEventArgs(ex));
                nReg = 2;
            }
            if (nReg == 2 || nReg == 3)
            {
                EndProgram();
                return;
            }

            // install / uninstall: only the Word add-in, then end
            if (nStartMode == 1 || nStartMode == 2)
            {
                try
                {
                    if (nStartMode == 1)
                    {
                        PrepareWord();
                        RepairRtfBug();
                    }
                    else
                    {
                        // Uninstall removes tmCPWordCtrl.dotm from Word's startup folder, quits
                        // Word when lDelWordInstance is set, and clears WORDSTARTUP.
                        dynamic oWord = GlobalMethods.GetWordObjekt(true, this, this.tmEditor1);
                        if (oWord != null)
                        {
                            string cAddIn = oWord.StartupPath + "\\tmCPWordCtrl.dotm";
                            if (File.Exists(cAddIn)) File.Delete(cAddIn);
                            if (Globals.lDelWordInstance) oWord.Quit();
                        }
                        new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI").IniWriteValue("PFADE", "WORDSTARTUP", "");
                    }
                }
                catch (Exception ex)
                {
                    UnhandledThreadExceptionHandler(this, new ThreadExceptionEventArgs(ex));
                }
                EndProgram();
                return;
            }

            if (!FrameworkVersionsCheck())
            {
                EndProgram();
                return;
            }

            // Without a set database the tree stays empty (File > Open database)
            bool lDb = !string.IsNullOrEmpty(Globals.ctmDatabase) && CheckServer() && CheckDatabase(Globals.cQuellPfad, Globals.ctmDatabase);
            if (lDb)
            {
                if (gllVersion) CheckVsDatabase();
                LoadLanguage();
            }
            CheckWordStartUp();
            if (lDb)
            {
                FillForm();
                FillTV(TV);
            }
            // The generator tab is filled even without a database, since its table lies in the
            // user folder.
            FillTab1("tmGenerator");
            Load_GenData();
            ActivateWork();

            if (nStartMode == 4)
                LoadGenListe(cStartFile);
        }

        // End without cleaning up: nothing has been created yet at the start
        private void EndProgram()
        {
            // Unhooking FormClosed_Event makes Close skip Save_GenData, the temp cleanup and
            // quitting Word.
            this.FormClosed -= new FormClosedEventHandler(FormClosed_Event);
            Close();
        }

        public void UnhandledThreadExceptionHandler(object sender, ThreadExceptionEventArgs e)
        {
            // Shows the message and stack trace only; the program keeps running.
            MessageBox.Show(e.Exception.Message + "\r\n\r\n" + e.Exception.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void FormClosed_Event(object sender, FormClosedEventArgs e)
        {
            // Generator data is saved before the editor and Word are closed.
            Save_GenData();
            // Preview files are deleted only when their names are set and the files exist;
            // failures are ignored.
            foreach (string cDatei in new string[] { tempVorschau, temp2Vorschau })
            {
                if (!string.IsNullOrEmpty(cDatei) && File.Exists(cDatei))
                    try { File.Delete(cDatei); } catch { }
            }
            foreach (string iDatei in Directory.GetFiles(Globals.cTempPfad + "\\", "tm_*.*"))
            {
                try { File.Delete(iDatei); } catch { }
            }
            tmEditor1.CloseDoc();
            // Quit the Word that the program started
            if (Globals.lDelWordInstance && (System.Diagnostics.Process.GetProcessesByName("WINWORD").Length > 0 || Office.RunningObjects.IsRunning("Word.Application")))
                ((dynamic)GlobalMethods.GetWordObjekt(false, this)).Quit();
            AdsConnection.FlushConnectionPool();
        }

        private void Psh_ClosePrg(object sender, EventArgs e)
        {
            Close();
        }

        // Tree from the text block table: root (Tag -1), below it the entries with PARNR -1
        public void FillTV(TreeView tv)
        {
            tv.BeginUpdate();
            tv.Nodes.Clear();
            // The image list is built once per tree. Its order sets the indices: 0 Book, 1 oBook,
            // then the icon files from 2 on.
            if (tv.ImageList == null)
            {
                ImageList IL = new ImageList();
                IL.Images.Add("Book", texManager.Properties.Resources.FolderClosed_grey_16x);
                IL.Images.Add("oBook", texManager.Properties.Resources.FolderOpened_grey_16x);
                foreach (string cIcon in new string[] { "Blatt", "Macro", "Blatt3", "Blatt4", "Vorlage", "MacroundKbt", "VorlageMacro", "Blatt5", "Link", "LinkMacro", "VBA", "WFORM", "TBFORM" })
                    IL.Images.Add(new Icon(cIcon + ".ICO"));
                tv.ImageList = IL;
            }
            // Without a database the tree stays empty but keeps its image list, and lTvAktiv is
            // not set.
            if (string.IsNullOrEmpty(Globals.ctmDatabase))
            {
                tv.EndUpdate();
                return;
            }
            TreeNode oRoot = new TreeNode(Globals.ctmDatabase);
            // The root's Tag is the integer -1, while child nodes hold NR strings.
            oRoot.Tag = -1;
            oRoot.ImageIndex = 0;
            tv.Nodes.Add(oRoot);
            TV_AddChilds(-1, oRoot);
            if (lCatSort) SortNodes(oRoot.Nodes, true);
            oRoot.Expand();
            tv.EndUpdate();
            lTvAktiv = true;
        }

        private void TV_BuildChild(int nNr)
        {
            // The children go under TV.SelectedNode, so callers must select the parent node first.
            TV_AddChilds(nNr, TV.SelectedNode);
        }

        private void TV_AddChilds(int nNr, TreeNode oParent)
        {
            AdsConnection conn = new AdsConnection();
            conn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            conn.Open();
            AdsCommand cmd = conn.CreateCommand();
            // Entries of one parent come back ordered by NF, which sets their order in the tree.
            cmd.CommandText = "select * from [" + Globals.ctmDatabase + "] Where PARNR = :parnr Order by PARNR,NF";
            cmd.Parameters.Add(new AdsParameter("parnr", nNr));
            AdsDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                // Hidden entries are seen only by users allowed to edit
                if (reader["HIDDEN"].ToString() == "1" && Globals.nEditArt == 1)
                    continue;
                TreeNode oNode = new TreeNode(reader["BEZ"].ToString().TrimEnd());
                // The node keeps the trimmed NR as its Tag, which AddDocs and other code convert
                // back to a number.
                oNode.Tag = reader["NR"].ToString().TrimEnd();
                oNode.ToolTipText = reader["COMMENT"].ToString().TrimEnd();
                SetItemIcon(reader, oNode);
                oNode.SelectedImageIndex = oNode.ImageIndex;
                oParent.Nodes.Add(oNode);
                // Category: placeholder, so that "+" appears and BeforeExpand loads the children
                if (reader["TXTFLD"].ToString() != "X")
                    oNode.Nodes.Add(new TreeNode("") { Tag = -1 });
            }
            // The connection, reader and command are closed after the last row.
            GlobalMethods.CloseDataServer(conn, reader, cmd);
        }
    }
}
