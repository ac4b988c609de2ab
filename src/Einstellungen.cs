/*
 * Shows the user settings dialog for the main window (`Form1`) and keeps three places in step: the
 * per-user `TMUSER.INI`, the static `Globals` (plus a few `Form1` members), and the live controls
 * of the main window. The constructor builds the controls, then `FillData` loads the INI values
 * and globals into them, and `SetVersion` locks options the current edition or edit mode does not
 * allow. Some path and template buttons write their INI key at once, while most checkboxes and
 * radio groups are written only in `evFormClosed`, together with the matching globals and
 * main-window state. Three maintenance actions on the text-block table run from this dialog as
 * well: exporting stored text to RTF files, making link paths relative to a folder, and converting
 * linked Word files to DOCX through Word automation.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Text.RegularExpressions;
using Advantage.Data.Provider;
using System.Data;
using System.IO;
namespace tManager
{
	/// <summary>
	/// Beschreibung für Einstellungen.
	/// </summary>
	public class Einstellungen : System.Windows.Forms.Form
	{
		/// <summary>
		/// Resource lookup for the localized dialog captions and message texts used by the folder
		/// dialogs and message boxes.
		/// </summary>
		ResourceManager rm;
		/// <summary>
		/// The main window passed to the constructor. `FillData` reads its list and sort flag, and
		/// `evFormClosed` changes its buttons, tree view, editors and flags directly.
		/// </summary>
		Form1 oMain;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button PshDelDyn;
		private System.Windows.Forms.Button Psh_VkpPfad;
		private System.Windows.Forms.TextBox VkpPfad;
		private System.Windows.Forms.Button PshEditPasswort;
		/// <summary>
		/// Holds either the mask text that `FillData` writes or the new password typed after
		/// `PshEditPasswort` unlocks the field.
		/// </summary>
		public System.Windows.Forms.TextBox Passwort;
		private System.Windows.Forms.TextBox Quellpfad;
		private System.Windows.Forms.Button PshSel_Pfad;
		private System.Windows.Forms.CheckBox chkOnlyLink;
		private System.Windows.Forms.GroupBox groupTV;
		private System.Windows.Forms.RadioButton rbAbfrage;
		private System.Windows.Forms.RadioButton rbCheckbox;
		private System.Windows.Forms.RadioButton rbNormal;
		private System.Windows.Forms.GroupBox groupGenerator;
		private System.Windows.Forms.RadioButton rbGenOnly;
		private System.Windows.Forms.RadioButton rbGenNormal;
		private System.Windows.Forms.RadioButton rbGenNone;
		private System.Windows.Forms.Button Psh_DocPath;
		private System.Windows.Forms.TextBox DocPath;
		/// <summary>
		/// Every change of this box, including changes made in code, goes through `ev_Chk_DynPath`
		/// into `Globals.lDynPath`.
		/// </summary>
		public System.Windows.Forms.CheckBox chkDynPath;
		private System.Windows.Forms.TextBox TbTemplate;
		private System.Windows.Forms.Button Psh_SelTemplate;
		private System.Windows.Forms.Button PshDelTemplate;
		private System.Windows.Forms.ComboBox cbUI;
		private System.Windows.Forms.Button PshVkpDynExport;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button Psh_VrlComment;
		private System.Windows.Forms.TextBox cmTemplate;
		private System.Windows.Forms.TabControl tabCtrlSetting;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.CheckBox chkActCat;
		private System.Windows.Forms.CheckBox chkWinMax;
		private System.Windows.Forms.CheckBox chkInsertAndClose;
		private System.Windows.Forms.RadioButton rdVolltext2;
		private System.Windows.Forms.CheckBox chkExact;
		private System.Windows.Forms.CheckBox chkNoPreview;
		private System.Windows.Forms.CheckBox chkErwAnzeige;
		private System.Windows.Forms.CheckBox chkMark;
		/// <summary>
		/// A `CheckBox` despite its prefix, so it is not part of the search-type radio group; its
		/// state enables or disables `chkActCat`.
		/// </summary>
		private System.Windows.Forms.CheckBox rdSuchbereich;
		private System.Windows.Forms.RadioButton rdSchlagwort;
		private System.Windows.Forms.RadioButton rdVolltext;
		private System.Windows.Forms.RadioButton rdKurzBez;
		private System.Windows.Forms.RadioButton rdSuchBez;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.CheckBox chkVersion;
		public System.Windows.Forms.CheckBox chkNoDrag;
		private System.Windows.Forms.CheckBox chkRemoteServer;
		private System.Windows.Forms.CheckBox chkTVSort;
		private System.Windows.Forms.CheckBox chkFastPreview;
		private System.Windows.Forms.CheckBox chkDoubleClick;
		private System.Windows.Forms.CheckBox checkCompName;
		private System.Windows.Forms.CheckBox checkSave;
		private System.Windows.Forms.CheckBox checkDouble;
		private System.Windows.Forms.CheckBox checkExtDok;
		private System.Windows.Forms.CheckBox chkDel;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox tbAttach;
		private System.Windows.Forms.Button Psh_Attach;
		private System.Windows.Forms.Button PshDelAttach;
		private System.Windows.Forms.Button PshExportTbs;
		private System.Windows.Forms.Button PshDocx;
		public System.Windows.Forms.CheckBox chkOle;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.CheckBox chkProjEdit;
		public System.Windows.Forms.CheckBox chkNoLF;
		private System.Windows.Forms.CheckBox checkGenUpdate;
		private System.Windows.Forms.CheckBox chkLokal;
		private System.Windows.Forms.Button PshDeleteGenPath;
		private System.Windows.Forms.CheckBox chkAllowEdit;
		private System.Windows.Forms.Button PshDelAutoText;
		private System.Windows.Forms.Button Psh_AutoText;
		private System.Windows.Forms.TextBox tbAutoText;
		private System.Windows.Forms.Button PshClose;
		private System.Windows.Forms.Button PshSpreechMgmt;
		private System.Windows.Forms.CheckBox chkAutoClose;
		private System.Windows.Forms.CheckBox checkDelOnlyList;
		private System.Windows.Forms.CheckBox chkDelPH;

		/// <summary>
		/// The order matters: `InitializeComponent` first creates the controls and wires the change
		/// handlers, and `oMain` must be assigned before `FillData`, which reads the main window's
		/// members.
		/// </summary>
		public Einstellungen(Form1 oWin)
		{
			//
			// Erforderlich für die Windows Form-Designer-Unterstützung
			//
			InitializeComponent();
			rm = new System.Resources.ResourceManager(typeof(texManager.Ressourcen));
			oMain = oWin;
			FillData();
		}

		/// <summary>
		/// Fills every control from `TMUSER.INI`, from `Globals` or from the main window. Setting
		/// `Checked` here can raise the wired change handlers, so some controls are enabled,
		/// disabled or cleared as a side effect of loading.
		/// </summary>
		private void FillData()
		{
			Quellpfad.Text = Globals.cQuellPfad;
			string cEntry = GlobalMethods.GetMyIniEintrag(2);

			// Each handler in this dialog builds the same path, the file `TMUSER.INI` under
			// `Globals.cUserPath`.
			Ini.IniFile oUserini = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");
			cEntry = oUserini.IniReadValue("PFADE", "VERKNUEPFUNG");
			VkpPfad.Text = cEntry;
            int nCount = oMain.tSLangSel.DropDownItems.Count;
            tbAttach.Text = oUserini.IniReadValue("PFADE", "ANLAGEN", "");
            tbAutoText.Text = oUserini.IniReadValue("PFADE", "AUTOTEXTFILE", "");
			// `PROJEDIT` is loaded before `NOSAVELOCAL`. When `NOSAVELOCAL` is "1", the `chkLokal`
			// change handler then clears and disables `chkProjEdit`, so that setting wins over the
			// stored `PROJEDIT`.
			cEntry = oUserini.IniReadValue("Optionen", "PROJEDIT");

			// Across this method only the exact value "1" switches an option on; a missing key or
			// any other text leaves it off.
			if (cEntry == "1")
			{
				chkProjEdit.Checked = true;
			}
			else
			{
				chkProjEdit.Checked = false;
			}
			cEntry = oUserini.IniReadValue("Optionen", "NOSAVELOCAL");

			if (cEntry == "1")
			{
				chkLokal.Checked = true;
			}
			else
			{
				chkLokal.Checked = false;
			}
			// The local-save option can only be changed while the main window's list is empty.
			if (oMain.LV.Items.Count>0) {chkLokal.Enabled = false;} 
			else {chkLokal.Enabled = true;}

			cEntry = oUserini.IniReadValue("Optionen", "ASKDEL");

			if (cEntry == "1")
			{
				chkDel.Checked = true;
			}
			else
			{
				chkDel.Checked = false;
			}

			cEntry = oUserini.IniReadValue("Optionen", "EXTERNDOC");

			if (cEntry == "1")
			{
				checkExtDok.Checked = true;
			}
			else
			{
				checkExtDok.Checked = false;
			}

			cEntry = oUserini.IniReadValue("Optionen", "DOUBLEOK");

			if (cEntry == "1")
			{
				checkDouble.Checked = true;
			}
			else
			{
				checkDouble.Checked = false;
			}

			// Some options are loaded from `Globals` values set elsewhere at start-up rather than
			// from the INI file.
			if (Globals.lSaveNoDok)
			{
				checkSave.Checked = true;
			}
			else
			{
				checkSave.Checked = false;
			}

			// The stored password is never shown; this mask text is what `PshEditPasswort_Click`
			// compares against to tell whether a new password was typed.
			this.Passwort.Text = "**********";
			if (Globals.checkGenUpdate) {checkGenUpdate.Checked = true;}
			else {checkGenUpdate.Checked = false;}

			if (Globals.lInsertInDoc)
			{
				chkDoubleClick.Checked = true;
			}
			else
			{
				chkDoubleClick.Checked = false;
			}

			// An edit mode of 0 means editing is allowed; any other value unchecks the box.
			// `evFormClosed` maps the box back to 0 or 1.
			if (Globals.nEditArt == 0)
			{
				chkAllowEdit.Checked = true;
			}
			else
			{
				chkAllowEdit.Checked = false;
			}

			cEntry = oUserini.IniReadValue("Optionen", "LINKONLY");

			if (cEntry == "1")
			{
				chkOnlyLink.Checked = true;
			}
			else
			{
				chkOnlyLink.Checked = false;
			}

			cEntry = oUserini.IniReadValue("Optionen", "DYNLINK");

			if (cEntry == "1")
			{
				chkDynPath.Checked = true;
			}
			else
			{
				chkDynPath.Checked = false;
			}

			// `QueryMode` "1" selects checkbox mode and "2" query mode; anything else, including
			// the empty string written at close, selects normal mode.
			cEntry = oUserini.IniReadValue("Optionen", "QueryMode");

			if (cEntry == "1")
			{
				this.rbCheckbox.Checked = true;
			}
			else if (cEntry == "2")
			{
				this.rbAbfrage.Checked = true;
			}
			else
			{
				this.rbNormal.Checked = true;
			}
			cEntry = oUserini.IniReadValue("Optionen", "NOLF");

			if (cEntry == "1")
			{
				this.chkNoLF.Checked = true;
			}
			else
			{
				this.chkNoLF.Checked = false;
			}

			cEntry = oUserini.IniReadValue("Optionen", "FASTPREVIEW");

			if (cEntry == "1")
			{
				chkFastPreview.Checked = true;
			}
			else
			{
				chkFastPreview.Checked = false;
			}

			cEntry = oUserini.IniReadValue("Optionen", "CATSORT");

			// The box is taken from the main window's current `lCatSort` flag, not from the INI
			// value read just above.
			chkTVSort.Checked = oMain.lCatSort;

			// Codes: "1" selects `rbGenOnly`, "2" selects `rbGenNone`, and anything else selects
			// `rbGenNormal`. `evFormClosed` writes the same codes back, with "0" for normal.
			cEntry = oUserini.IniReadValue("GENERATOR", "GENERATORMODE");

			if (cEntry == "1")
			{
				this.rbGenOnly.Checked = true;
			}
			else if (cEntry == "2")
			{
				this.rbGenNone.Checked = true;
			}
			else
			{
				this.rbGenNormal.Checked = true;
			}
			cEntry = oUserini.IniReadValue("GENERATOR", "AUTOCLOSE");

			if (cEntry == "1")
			{
				this.chkAutoClose.Checked = true;
			}
			else
			{
				this.chkAutoClose.Checked = false;
			}
			// Search type codes 1 to 4 select the four other radio buttons. An empty or unknown
			// value falls back to `rdSuchBez`, which `evFormClosed` stores as an empty string.
			cEntry = oUserini.IniReadValue("SEARCH", "SUCHART", "");

			switch (cEntry)
			{
				case "1":
					this.rdKurzBez.Checked = true;
					break;
				case "2":
					this.rdVolltext.Checked = true;
					break;
				case "3":
					this.rdSchlagwort.Checked = true;
					break;
				case "4":
					this.rdVolltext2.Checked = true;
					break;
				default:
					this.rdSuchBez.Checked = true;
					break;
			}
			// Checking `rdSuchbereich` raises `evSuchBereich_ChkChanged`, which enables
			// `chkActCat`. `ACTCAT` is therefore honoured only when `RANGE` is "1"; otherwise
			// `chkActCat` is disabled and stays unchecked.
			cEntry = oUserini.IniReadValue("SEARCH", "RANGE", "0");

			if (cEntry == "1")
			{
				this.rdSuchbereich.Checked = true;
				cEntry = oUserini.IniReadValue("SEARCH", "ACTCAT", "0");
				if (cEntry == "1" && rdSuchbereich.Checked)
				{
					this.chkActCat.Checked = true;
				}
			}
			else
			{
				this.chkActCat.Enabled = false;
			}
			// These search flags are only ever switched on here. The designer leaves them
			// unchecked, so a missing key or "0" means off.
			cEntry = oUserini.IniReadValue("SEARCH", "EXTVIEW", "0");
			if (cEntry == "1")
			{
				this.chkErwAnzeige.Checked = true;
			}
			cEntry = oUserini.IniReadValue("SEARCH", "NOPREVIEW", "0");
			if (cEntry == "1")
			{
				this.chkNoPreview.Checked = true;
			}
			cEntry = oUserini.IniReadValue("SEARCH", "EXACT", "0");
			if (cEntry == "1")
			{
				this.chkExact.Checked = true;
			}
			cEntry = oUserini.IniReadValue("SEARCH", "MARKTEXT", "0");
			if (cEntry == "1")
			{
				this.chkMark.Checked = true;
			}
			// `VOLLTEXTMODE` "1" selects `rdVolltext2` even when `SUCHART` named another type.
			// `evFormClosed` writes both keys from the same radio button, so they agree after any
			// save.
			cEntry = oUserini.IniReadValue("SEARCH", "VOLLTEXTMODE", "0");
			if (cEntry == "1")
			{
				this.rdVolltext2.Checked = true;
			}

			cEntry = oUserini.IniReadValue("SEARCH", "INSERTCLOSE", "0");

			if (cEntry == "1")
			{
				this.chkInsertAndClose.Checked = true;
			}
			if (oUserini.IniReadValue("SEARCH", "MAXWIN", "0") == "1")
			{
				this.chkWinMax.Checked = true;
			}
			cEntry = oUserini.IniReadValue("OPTIONEN", "NODRAGDROP", "0");

			if (cEntry == "1")
			{
				this.chkNoDrag.Checked = true;
			}
			// The document path comes from `Globals.cDocPfad`, not from the INI file.
			DocPath.Text = Globals.cDocPfad;

			cEntry = oUserini.IniReadValue("PFADE", "TBTEMPLATE", "");
			TbTemplate.Text = cEntry;

			cEntry = oUserini.IniReadValue("PFADE", "COMTEMPLATE", "");
			cmTemplate.Text = cEntry;

			// The language defaults to "DE". Only "EN" selects the second combo entry; every other
			// value selects the first.
			cEntry = oUserini.IniReadValue("OPTIONEN", "LANGUAGE", "DE");
			if (cEntry == "EN")
			{
				this.cbUI.SelectedIndex = 1;
			}
			else
			{
				this.cbUI.SelectedIndex = 0;
			}

			// The version box mirrors the static `Form1.gllVersion` flag.
			chkVersion.Checked = Form1.gllVersion;

			cEntry = oUserini.IniReadValue("Optionen", "OLEINSERT");

			if (cEntry == "1")
			{
				chkOle.Checked = true;
			}
			else
			{
				chkOle.Checked = false;
			}
			cEntry = oUserini.IniReadValue("GENERATOR", "TEMPLATEDATADEL");

			if (cEntry == "1")
			{
				checkDelOnlyList.Checked = true;
			}
			else
			{
				checkDelOnlyList.Checked = false;
			}
            cEntry = oUserini.IniReadValue("Optionen", "NODELEMPTYPH");

            if (cEntry == "1")
            {
                chkDelPH.Checked = true;
            }
            else
            {
                chkDelPH.Checked = false;
            }
            oUserini = null;
			// `SetVersion` runs after every value is loaded, so its restrictions override whatever
			// the INI file held.
			SetVersion();

			// The box reflects the server type currently active in `Globals`, not a stored value.
			chkRemoteServer.Checked = Globals.AdsServerType == "ADS_REMOTE_SERVER" ? true : false;
		}
		/// <summary>
		/// Locks the generator-related options and the three table conversion buttons when
		/// `Globals.nVersArt` is below 3 or the edit mode is 1. It forces `checkGenUpdate` off and
		/// the query mode to normal, so these forced values are what `evFormClosed` later saves.
		/// </summary>
		private void SetVersion()
		{
			if (Globals.nVersArt < 3 || Globals.nEditArt == 1)
			{
				checkGenUpdate.Checked = false;
				checkGenUpdate.Enabled = false;
				rbNormal.Checked = true;
				rbCheckbox.Enabled = false;
				rbAbfrage.Enabled = false;
				PshExportTbs.Enabled = false;
				PshVkpDynExport.Enabled = false;
                PshDocx.Enabled = false;
            }

		}

		/// <summary>
		/// Lets the user pick the database source folder, starting at the current
		/// `Globals.cQuellPfad`. A confirmed choice is written to `DATABASE`/`SOURCEPATH` at once
		/// and becomes the source for later connections, including the export actions in this
		/// dialog.
		/// </summary>
		private void PshSel_Pfad_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.FolderBrowserDialog oPath = new FolderBrowserDialog();

			oPath.ShowNewFolderButton = false;
			oPath.Description = rm.GetString("cap_tb_path");

			oPath.SelectedPath = Globals.cQuellPfad;

			if (oPath.ShowDialog(this) == DialogResult.OK)
			{
				Quellpfad.Text = oPath.SelectedPath;
				Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");
				oIni.IniWriteValue("DATABASE", "SOURCEPATH", oPath.SelectedPath.TrimEnd());
				Globals.cQuellPfad = Quellpfad.Text;				
            }

		}

		private void PshSel_VkpPfad(object sender, System.EventArgs e)
		{
			Select_VkpPfad();
		}

		/// <summary>
		/// Clears the link folder in the text box, in `Globals.cVkpPfad` and in the INI file
		/// straight away.
		/// </summary>
		private void PshDelDyn_Click(object sender, System.EventArgs e)
		{
			Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");

			VkpPfad.Text = "";
			Globals.cVkpPfad = "";
			oIni.IniWriteValue("Pfade", "VERKNUEPFUNG", Globals.cVkpPfad);
		}

		private void Opt_Click_CreateVrl(object sender, System.EventArgs e)
		{

		}
		/// <summary>
		/// Toggles the password field. A click while the field is enabled saves and then locks it;
		/// a click while it is disabled unlocks it and gives it focus for typing.
		/// </summary>
		private void PshEditPasswort_Click(object sender, System.EventArgs e)
		{
            Passwort.UseSystemPasswordChar = false;
            Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");
            if (this.Passwort.Enabled)
			{
				// An empty field is replaced by a fixed default string, so a value is still
				// encrypted and written.
				if (this.Passwort.Text.Length < 1)
				{
					this.Passwort.Text = "DEFAULT_PASSWORD_PLACEHOLDER";
				}
				// If the mask text from `FillData` is unchanged, nothing is written and the field
				// is simply locked again.
				if (Passwort.Text != "**********") {
					string cCrypt = Kodierung.Encrypt(this.Passwort.Text.TrimEnd());
					// The stored value is the edit-mode digit followed by the encrypted text, for
					// example "0" plus the cipher text when editing is allowed. `evFormClosed`
					// later rewrites that leading digit.
					cCrypt = Globals.nEditArt.ToString() + cCrypt;
					oIni.IniWriteValue("Optionen", "PASSWORT", cCrypt);
					oIni = null;
				}
				this.Passwort.Enabled = false;
			}
			else
			{
				this.Passwort.Enabled = true;
				this.Passwort.Focus();
			}

		}
		/// <summary>
		/// Picks the link folder, starting at the folder stored in the INI file, and updates
		/// `Globals.cVkpPfad` and the text box. It does not write the INI file itself; the choice
		/// reaches `TMUSER.INI` only when `evFormClosed` stores `VkpPfad.Text`. The return value
		/// tells whether the user confirmed a folder.
		/// </summary>
		private bool Select_VkpPfad()
		{
			Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");

			string cVFolder = oIni.IniReadValue("Pfade", "VERKNUEPFUNG");
			System.Windows.Forms.FolderBrowserDialog opath = new System.Windows.Forms.FolderBrowserDialog();

			opath.ShowNewFolderButton = false;
			opath.Description = rm.GetString("cap_dyn_path");

			opath.SelectedPath = cVFolder;

			if (opath.ShowDialog(this) == DialogResult.OK)
			{
				Globals.cVkpPfad = opath.SelectedPath.TrimEnd();
				VkpPfad.Text = Globals.cVkpPfad;
				VkpPfad.Enabled = true;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Opens the language list dialog modally for the main window.
		/// </summary>
		private void Psh_LanguageList(object sender, System.EventArgs e)
		{
			LanguageList oLST = new LanguageList(oMain);

			oLST.ShowDialog();
		}

		private void Psh_Close(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Runs however the dialog closes, including through `PshClose`, whose `DialogResult`
		/// closes the modal form. Writes every checkbox and radio setting to `TMUSER.INI`, updates
		/// the matching globals and main-window state, and finally writes the server mode to
		/// `TMMAIN.INI`.
		/// </summary>
		private void evFormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
			Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");


			// The edit mode is set first because the password entry rewritten below takes its
			// leading digit from it.
			if (chkAllowEdit.Checked == true)
			{
				Globals.nEditArt = 0;
			}
			else
			{
				Globals.nEditArt = 1;
			}

			// Swaps only the leading mode digit and keeps the encrypted rest. For example, "0ABC"
			// with editing now forbidden becomes "ABC" and then "1ABC". An empty entry pads to "
			// ", drops to "" and becomes just "1".
			string cPasswort = oIni.IniReadValue("Optionen", "Passwort").PadRight(1).Substring(1);
			cPasswort = Globals.nEditArt.ToString() + cPasswort;
			oIni.IniWriteValue("Optionen", "Passwort", cPasswort);

			if (chkDoubleClick.Checked)
			{
				Globals.lInsertInDoc = true;
				oIni.IniWriteValue("Optionen", "INSERTINDOC", "1");
			}
			else
			{
				Globals.lInsertInDoc = false;
				oIni.IniWriteValue("Optionen", "INSERTINDOC", "0");
			}
			if (checkGenUpdate.Checked)
			{
				Globals.checkGenUpdate = true;
				oIni.IniWriteValue("Generator", "CHKUPDATES", "1");
			}
			else {
				Globals.checkGenUpdate = false;
				oIni.IniWriteValue("Generator", "CHKUPDATES", "0"); }

			if (checkSave.Checked)
			{
				oIni.IniWriteValue("Optionen", "SaveNoDok", "1");
				Globals.lSaveNoDok = true;

			}
			else
			{
				oIni.IniWriteValue("Optionen", "SaveNoDok", "0");
				Globals.lSaveNoDok = false;
			}
			if (checkDouble.Checked)
			{
				oIni.IniWriteValue("Optionen", "DOUBLEOK", "1");
				Globals.lDoubleOk = true;
			}
			else
			{
				oIni.IniWriteValue("Optionen", "DOUBLEOK", "0");
				Globals.lDoubleOk = false;
			}
			// The main window's open-file button follows the external-document option immediately,
			// not only after a restart.
			if (checkExtDok.Checked)
			{
				oIni.IniWriteValue("Optionen", "EXTERNDOC", "1");
				Globals.lExtern = true;
				oMain.btnOpenFile.Enabled = true;
			}
			else
			{
				oIni.IniWriteValue("Optionen", "EXTERNDOC", "0");
				Globals.lExtern = false;
				oMain.btnOpenFile.Enabled = false;
			}


			if (chkDel.Checked)
			{
				oIni.IniWriteValue("Optionen", "ASKDEL", "1");
				Globals.lChkDel = true;
			}
			else
			{
				oIni.IniWriteValue("Optionen", "ASKDEL", "0");
				Globals.lChkDel = false;
			}

			// `NOSAVELOCAL` and `Globals.lCopy` are opposites: a checked box stores "1", sets
			// `lCopy` to false and enables the main window's save button.
			if (chkLokal.Checked)
			{
				oIni.IniWriteValue("Optionen", "NOSAVELOCAL", "1");
				Globals.lCopy = false;
				oMain.btnSaveVrl.Enabled = true;

			}
			else
			{
				oIni.IniWriteValue("Optionen", "NOSAVELOCAL", "0");
				Globals.lCopy = true;
				oMain.btnSaveVrl.Enabled = false;
			}

			if (chkOnlyLink.Checked == true)
			{
				oIni.IniWriteValue("Optionen", "LINKONLY", "1");

			}
			else
			{
				oIni.IniWriteValue("Optionen", "LINKONLY", "0");
			}

			if (chkDynPath.Checked == true)
			{
				oIni.IniWriteValue("Optionen", "DYNLINK", "1");

			}
			else
			{
				oIni.IniWriteValue("Optionen", "DYNLINK", "0");
			}

			if (chkNoDrag.Checked == true)
			{
				oMain.lNoDragDrop = true;
				oIni.IniWriteValue("Optionen", "NODRAGDROP", "1");
			}
			else
			{
				oMain.lNoDragDrop = false;
				oIni.IniWriteValue("Optionen", "NODRAGDROP", "0");
			}

			// Only checkbox mode changes `oMain.TV.CheckBoxes`; the other two modes write their
			// code and leave the tree view as it is.
			if (rbCheckbox.Checked == true)
			{
				oIni.IniWriteValue("Optionen", "QueryMode", "1");
				oMain.TV.CheckBoxes = true;
			}
			else
			{
				if (rbAbfrage.Checked == true)
				{
					oIni.IniWriteValue("Optionen", "QueryMode", "2");
				}
				else
				{
					oIni.IniWriteValue("Optionen", "QueryMode", "");
				}
			}

			if (chkNoLF.Checked == true)
			{
				oIni.IniWriteValue("Optionen", "NOLF", "1");
				Globals.lNoLF = true;
			}
			else
			{
				oIni.IniWriteValue("Optionen", "NOLF", "0");
				Globals.lNoLF = false;
			}

			// Switching fast preview on resets and hides the main editor and shows the rich-text
			// box. An exception from those editor calls is caught, so the remaining settings are
			// still written.
			if (chkFastPreview.Checked == true)
			{
				oIni.IniWriteValue("Optionen", "FASTPREVIEW", "1");
				oMain.lFastPreview = true;
				try
				{
					oMain.tmEditor1.NewDoc();
					oMain.tmEditor1.Hide();
					oMain.richEdit.Show();
				}
				catch
				{
				}
			}
			else
			{
				oIni.IniWriteValue("Optionen", "FASTPREVIEW", "0");
				oMain.lFastPreview = false;
				oMain.richEdit.Hide();
				oMain.tmEditor1.Show();
			}

			if (chkTVSort.Checked == true)
			{
				oIni.IniWriteValue("Optionen", "CATSORT", "1");
				oMain.lCatSort = true;
			}
			else
			{
				oIni.IniWriteValue("Optionen", "CATSORT", "0");
				oMain.lCatSort = false;
			}

			if (chkProjEdit.Checked == true)
			{
				oIni.IniWriteValue("Optionen", "PROJEDIT", "1");
				Globals.lPrjEdit = true;
			}
			else
			{
				oIni.IniWriteValue("Optionen", "PROJEDIT", "0");
				Globals.lPrjEdit = false;
			}
			if (rbGenOnly.Checked == true)
			{
				oIni.IniWriteValue("GENERATOR", "GENERATORMODE", "1");
			}
			else if (rbGenNone.Checked == true)
			{
				oIni.IniWriteValue("GENERATOR", "GENERATORMODE", "2");
			}
			else
			{
				oIni.IniWriteValue("GENERATOR", "GENERATORMODE", "0");
			}
			if (chkAutoClose.Checked == true)
			{
				oIni.IniWriteValue("GENERATOR", "AUTOCLOSE", "1");
			}
			else
			{
				oIni.IniWriteValue("GENERATOR", "AUTOCLOSE", "0");
			}

			// The first matching radio button gives the code; `rdSuchBez` maps to an empty string,
			// which `FillData` reads back as its default.
			string cEntry = "";
			if (rdKurzBez.Checked == true)
			{
				cEntry = "1";
			}
			else if (rdVolltext.Checked == true)
			{
				cEntry = "2";
			}
			else if (rdSchlagwort.Checked == true)
			{
				cEntry = "3";
			}
			else if (rdVolltext2.Checked == true)
			{
				cEntry = "4";
			}
			else { cEntry = ""; }
			oIni.IniWriteValue("SEARCH", "SUCHART", cEntry);

			// `VOLLTEXTMODE` is derived from the same radio button as `SUCHART` code "4", which
			// keeps the two keys consistent.
			if (this.rdVolltext2.Checked == true)
			{
				cEntry = "1";
			}
			else
			{
				cEntry = "0";
			}
			oIni.IniWriteValue("SEARCH", "VOLLTEXTMODE", cEntry);
			if (this.rdSuchbereich.Checked == true)
			{
				cEntry = "1";
			}
			else
			{
				cEntry = "0";
			}
			oIni.IniWriteValue("SEARCH", "RANGE", cEntry);
			if (this.chkActCat.Checked == true)
			{
				cEntry = "1";
			}
			else
			{
				cEntry = "0";
			}
			oIni.IniWriteValue("SEARCH", "ACTCAT", cEntry);
			if (this.chkMark.Checked == true)
			{
				cEntry = "1";
			}
			else
			{
				cEntry = "0";
			}
			oIni.IniWriteValue("SEARCH", "MARKTEXT", cEntry);

			if (this.chkErwAnzeige.Checked == true)
			{
				cEntry = "1";
			}
			else
			{
				cEntry = "0";
			}
			oIni.IniWriteValue("SEARCH", "EXTVIEW", cEntry);

			if (this.chkNoPreview.Checked == true)
			{
				cEntry = "1";
			}
			else
			{
				cEntry = "0";
			}
			oIni.IniWriteValue("SEARCH", "NOPREVIEW", cEntry);

			if (this.chkExact.Checked == true)
			{
				cEntry = "1";
			}
			else
			{
				cEntry = "0";
			}
			oIni.IniWriteValue("SEARCH", "EXACT", cEntry);
			if (this.chkInsertAndClose.Checked == true)
			{
				cEntry = "1";
			}
			else
			{
				cEntry = "0";
			}
			oIni.IniWriteValue("SEARCH", "INSERTCLOSE", cEntry);
			if (this.chkWinMax.Checked == true)
			{
				cEntry = "1";
			}
			else
			{
				cEntry = "0";
			}
			oIni.IniWriteValue("SEARCH", "MAXWIN", cEntry);

			// Index 0 stores "DE" and any other index stores "EN", mirroring the mapping in
			// `FillData`.
			if (this.cbUI.SelectedIndex == 0)
			{
				cEntry = "DE";
			}
			else
			{
				cEntry = "EN";
			}
			oIni.IniWriteValue("OPTIONEN", "LANGUAGE", cEntry);

			if (this.chkVersion.Checked == true)
			{
				cEntry = "1";
			}
			else
			{
				cEntry = "0";
			}
			oIni.IniWriteValue("OPTIONEN", "SAVEVERSION", cEntry);
			// The static flag is updated as well, so the main window uses the new value without
			// rereading the INI file.
			Form1.gllVersion = chkVersion.Checked;

			oIni.IniWriteValue("PFADE", "ANLAGEN", tbAttach.Text.TrimEnd());
            oIni.IniWriteValue("PFADE", "AUTOTEXTFILE", tbAutoText.Text.TrimEnd());


            if (chkOle.Checked == true)
			{
				cEntry = "1";
			}
			else
			{
				cEntry = "0";
			}
			oIni.IniWriteValue("OPTIONEN", "OLEINSERT", cEntry);

			oMain.lOleInsert = chkOle.Checked;

			// This is where a folder chosen through `Select_VkpPfad` or the dynamic export is
			// persisted, from the current text box content.
			oIni.IniWriteValue("PFADE", "VERKNUEPFUNG", this.VkpPfad.Text);

			if (checkDelOnlyList.Checked)
			{
				oIni.IniWriteValue("GENERATOR", "TEMPLATEDATADEL", "1");
			}
			else
			{
				oIni.IniWriteValue("GENERATOR", "TEMPLATEDATADEL", "0");
			}

            if (chkDelPH.Checked)
            {
                oIni.IniWriteValue("OPTIONEN", "NODELEMPTYPH", "1");
            }
            else
            {
                oIni.IniWriteValue("OPTIONEN", "NODELEMPTYPH", "0");
            }

            oIni = null;
			// The server mode is kept in `TMMAIN.INI` under `Globals.WorkDir`, apart from the
			// per-user settings, and `Globals.AdsServerType` switches at once for later
			// connections.
			oIni = new Ini.IniFile(Globals.WorkDir + "\\TMMAIN.INI");
			cEntry = chkRemoteServer.Checked?"1":"0";
			if (cEntry == "1")
			{
				Globals.AdsServerType = "ADS_REMOTE_SERVER";
				// The marker is appended to this dialog's own caption when the remote server is
				// chosen.
				this.Text = this.Text + " (RS)";
				oIni.IniWriteValue("DATABASESERVER", "MODE","REMOTE");
			}
			else
			{
				Globals.AdsServerType = "ADS_LOCAL_SERVER";
				this.Text = this.Text != null?this.Text:"";
				oIni.IniWriteValue("DATABASESERVER", "MODE","LOCAL");
			}
			oIni = null;
        }

		private void Psh_SelDocPath(object sender, System.EventArgs e)
		{
			Select_DocPath();
		}

		/// <summary>
		/// Picks the document folder, starting from the INI value, and on confirmation updates
		/// `Globals.cDocPfad`, the text box and the `DOKUMENTE` key together. The return value
		/// tells whether a folder was chosen.
		/// </summary>
		private bool Select_DocPath()
		{

			Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");

			string cDocFolder = oIni.IniReadValue("Pfade", "DOKUMENTE");
			System.Windows.Forms.FolderBrowserDialog opath = new System.Windows.Forms.FolderBrowserDialog();

			opath.ShowNewFolderButton = false;
			opath.Description = rm.GetString("cap_path_savedocs");

			opath.SelectedPath = cDocFolder;

			if (opath.ShowDialog(this) == DialogResult.OK)
			{

				Globals.cDocPfad = opath.SelectedPath.TrimEnd();

				DocPath.Text = Globals.cDocPfad;

				oIni.IniWriteValue("Pfade", "DOKUMENTE", Globals.cDocPfad);
				oIni = null;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Also runs when code sets `chkDynPath`, as `FillData` and `ExportDynTextBlock` do, so the
		/// global follows every change.
		/// </summary>
		private void ev_Chk_DynPath(object sender, System.EventArgs e)
		{
			if (chkDynPath.Checked == true)
			{
				Globals.lDynPath = true;
			}
			else
			{
				Globals.lDynPath = false;
			}
		}

		/// <summary>
		/// Picks a Word template file and stores its path under `TBTEMPLATE` at once. Cancelling
		/// leaves both the text box and the INI entry unchanged.
		/// </summary>
		private void Psh_SelTemplate_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.OpenFileDialog oDlg = new OpenFileDialog();


			oDlg.CheckFileExists = true;
			oDlg.DefaultExt = "*.DOT*";
			oDlg.Filter = "Word Dokumente (*.dotx;*.dotm;*.dot)|*.dotx;*.dotm;*.dot";
			oDlg.RestoreDirectory = true;

			if (oDlg.ShowDialog(this) == DialogResult.Cancel)
			{
				return;
			}
			TbTemplate.Text = oDlg.FileName;
			Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");
			oIni.IniWriteValue("PFADE", "TBTEMPLATE", TbTemplate.Text.TrimEnd());
		}

		/// <summary>
		/// Clears the stored document folder and its text box immediately.
		/// </summary>
		private void PshDelGenPath_Click(object sender, System.EventArgs e)
		{
			Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");

			oIni.IniWriteValue("Pfade", "DOKUMENTE", "");
			DocPath.Text = "";
		}
		/// <summary>
		/// Clears the stored template path and its text box immediately.
		/// </summary>
		private void PshDelTemplate_Click(object sender, System.EventArgs e)
		{
			Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");

			oIni.IniWriteValue("PFADE", "TBTEMPLATE", "");
			TbTemplate.Text = "";
		}

		/// <summary>
		/// Clears the stored comment template path and its text box immediately.
		/// </summary>
		private void PshDelComment_Click(object sender, System.EventArgs e)
		{
			Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");

			oIni.IniWriteValue("PFADE", "COMTEMPLATE", "");
			cmTemplate.Text = "";
		}

		/// <summary>
		/// Keeps `chkActCat` usable only while `rdSuchbereich` is checked; unchecking the range
		/// also clears it, so `ACTCAT` is then saved as "0".
		/// </summary>
		private void evSuchBereich_ChkChanged(object sender, System.EventArgs e)
		{
			if (rdSuchbereich.Checked)
			{
				this.chkActCat.Enabled = true;
			}
			else
			{
				chkActCat.Checked = false;
				chkActCat.Enabled = false;
			}
		}

		/// <summary>
		/// Wired to `Click`, so the note appears only when the user clicks the box into the checked
		/// state, not when `FillData` sets it.
		/// </summary>
		private void ev_FastPreview_Click(object sender, System.EventArgs e)
		{
			if (chkFastPreview.Checked)
			{
				MessageBox.Show(rm.GetString("msg_fp_activ"), "Information");
			}
		}

		private void PshExportTbs_click(object sender, EventArgs e)
		{
			ExportTextBlock();
		}

		/// <summary>
		/// The wait cursor spans the whole export, because the export runs on the UI thread and
		/// blocks it until done.
		/// </summary>
		private void PshVkpDynExport_Click(object sender, EventArgs e)
		{
			this.UseWaitCursor = true;
			ExportDynTextBlock();
			this.UseWaitCursor = false;
		}

        private void PshDOCX_Click(object sender, EventArgs e)
        {
            this.UseWaitCursor = true;
            ConvertToDocx();
            this.UseWaitCursor = false;
        }

		/// <summary>
		/// Adds a named parameter to an Advantage command. The names passed in must match the
		/// `:name` placeholders in the command text without the colon.
		/// </summary>
		private static void AddParameter(AdsCommand oCmd, string cName, object oValue)
		{
			System.Data.Common.DbParameter oPar = oCmd.CreateParameter();
			oPar.ParameterName = cName;
			oPar.Value = oValue;
			oCmd.Parameters.Add(oPar);
		}

		/// <summary>
		/// Moves text blocks stored in the table out to RTF files. Rows with `TXTFLD` 'X', no
		/// `WORDVRL` link and `ART` '1' are exported to the chosen folder, and each successfully
		/// exported row gets a link to its file and an emptied `TXT` field. Afterwards the table is
		/// packed through a second, non-shared connection, and a ready message follows.
		/// </summary>
		private void ExportTextBlock()
		{
            if (MessageBox.Show(rm.GetString("msg_export2_tb"),
						rm.GetString("msg_question"),
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question) != DialogResult.Yes)
			{
				return;
			}

			FolderBrowserDialog dlgPath = new FolderBrowserDialog();
			dlgPath.Description = rm.GetString("cap_selVz");
			// The folder dialog starts at the current link folder text, but any folder may be
			// chosen as the target.
			dlgPath.SelectedPath = VkpPfad.Text.TrimEnd();

			if (dlgPath.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}
			string cTargetPath = dlgPath.SelectedPath;


			AdsConnection oAcDB = new AdsConnection(
				"data source= " + Globals.cQuellPfad + "; ServerType = "
				+ Globals.AdsServerType
				+ "; Shared=TRUE");
      oAcDB.Open();
			AdsCommand cmd = oAcDB.CreateCommand();
			cmd.CommandText = "select * from [" + Globals.ctmDatabase + "] Where TXTFLD = 'X' AND (WORDVRL IS NULL OR WORDVRL = '') AND ART = '1'";


			AdsExtendedReader oDr = cmd.ExecuteExtendedReader();
			// With no matching rows the user gets an error message and both the reader and the
			// connection are closed before returning.
			if (!oDr.HasRows)
			{
				MessageBox.Show(rm.GetString("msg_no_ds_found"), rm.GetString("msg_error"),
							MessageBoxButtons.OK,
							MessageBoxIcon.Error);
				GlobalMethods.CloseDataServer(oAcDB, oDr, cmd);
				return;
			}
			// This second connection is opened with `Shared=FALSE`, and the `PackTable` call at
			// the end runs on it.
			AdsConnection oAcDB1 = new AdsConnection(
				"data source= " + Globals.cQuellPfad + "; ServerType = "
				+ Globals.AdsServerType
				+ "; Shared=FALSE");
            oAcDB1.Open();
			AdsCommand cmd1 = oAcDB.CreateCommand();

			int n = Globals.cVkpPfad.Length;

			this.UseWaitCursor = true;

			while (oDr.Read())
			{
				string cNr = oDr["NR"].ToString().TrimEnd();
				string cBez = oDr["BEZ"].ToString().TrimEnd();
				// Only letters, digits, space and the characters .;,_- survive. For example,
				// "Brief/Nr: A" becomes "BriefNr A".
				cBez = Regex.Replace(cBez, "[^0-9a-zA-Z .;.,_-]", string.Empty);
				// For example, `BEZ` "Angebot" and `NR` "12" give "VKP-Angebot12.RTF" in the
				// target folder.
				string cFile = cTargetPath + "\\VKP-" + cBez + cNr + ".RTF";
				try
				{
					// If the blob export fails, the row is left unchanged and the loop goes on
					// with the next row.
					if (!Form1.ExportBlob(oDr, cFile, "TXT"))
					{
						MessageBox.Show("Export Error Error: " + cBez);
						continue;
					}
					string cVrl = oDr["VRL"].ToString();
					string cVKPLink;
					// The link gets a one-character prefix from the row's `VRL` field: "X" when it
					// is "1", otherwise "-", followed by the full file path.
					if (cVrl == "1")
					{
						cVKPLink = "X" + cFile;
					}
					else
					{
						cVKPLink = "-" + cFile;
					}
					try
					{
						// The text is cleared in the same statement that stores the link, so a row
						// never keeps both.
						cmd1.CommandText = "UPDATE [" + Globals.ctmDatabase + "] SET WORDVRL = :vrl, TXT = NULL where NR = :nr";
						cmd1.Parameters.Clear();
						AddParameter(cmd1, "vrl", cVKPLink);
						AddParameter(cmd1, "nr", oDr["NR"]);
						cmd1.ExecuteNonQuery();
					}
					catch
					{
						MessageBox.Show("Update Error " + oDr["BEZ"].ToString().TrimEnd());
						// A failed update ends the whole loop; rows already converted stay
						// converted.
						break;
					}
				}
				catch
				{
					MessageBox.Show("Export Error Error: " + cBez);
				}

			}
			this.UseWaitCursor = false;
			// The first connection is closed before the second one opens the table to pack it.
			GlobalMethods.CloseDataServer(oAcDB, null, cmd);
		
			
			// `TableDirect` opens the whole table by name, and the pack runs only when the table
			// has rows.
			cmd1 = new AdsCommand(Globals.ctmDatabase, oAcDB1);
            cmd1.CommandType = CommandType.TableDirect;
            oDr = cmd1.ExecuteExtendedReader();
            if (oDr.HasRows)
            {
                oDr.PackTable();
            }
			GlobalMethods.CloseDataServer(oAcDB1, oDr, cmd1);

            MessageBox.Show(rm.GetString("msg_ready"));
			
			
		}

		/// <summary>
		/// Makes link paths relative. It asks for a folder, stores it as the link folder with the
		/// link-only and dynamic-path options switched on, and then rewrites every `WORDVRL` that
		/// points inside that folder to a marker plus the relative part of the path.
		/// </summary>
		private void ExportDynTextBlock()
		{
			if (MessageBox.Show( rm.GetString("msg_export_tb"),
						rm.GetString("msg_question"),
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question) != DialogResult.Yes)
			{
				return;
			}

			FolderBrowserDialog dlgPath = new FolderBrowserDialog();
			dlgPath.Description = rm.GetString("cap_selVz");
			dlgPath.SelectedPath = VkpPfad.Text.TrimEnd();

			if (dlgPath.ShowDialog() != DialogResult.OK)
			{
				return;
			}


			AdsConnection oAcDB = new AdsConnection(
				"data source= " + Globals.cQuellPfad + "; ServerType = "
				+ Globals.AdsServerType
				+ "; Shared=TRUE");
			oAcDB.Open();
			AdsCommand cmd = oAcDB.CreateCommand();
			cmd.CommandText = "select * from [" + Globals.ctmDatabase + "] Where TXTFLD = 'X'";

		
			AdsExtendedReader oDr = cmd.ExecuteExtendedReader();
			// With no matching rows nothing is changed, neither the settings nor the table.
			if (!oDr.HasRows)
			{
				MessageBox.Show(rm.GetString("msg_no_ds_found"), rm.GetString("msg_error"),
							MessageBoxButtons.OK,
							MessageBoxIcon.Error);
				GlobalMethods.CloseDataServer(oAcDB, oDr, cmd);
				return;
			}
			// The new folder and both options are set in `Globals`, the checkboxes and the INI
			// file before any row is rewritten.
			Globals.cVkpPfad = dlgPath.SelectedPath;
			chkOnlyLink.Checked = true;
			chkDynPath.Checked = true;
			Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");
			oIni.IniWriteValue("Pfade", "VERKNUEPFUNG", Globals.cVkpPfad);
			oIni.IniWriteValue("Optionen", "LINKONLY", "1");
			oIni.IniWriteValue("Optionen", "DYNLINK", "1");
			// `n` is the folder length that `Substring` below uses to cut the folder part off the
			// stored path.
			int n = Globals.cVkpPfad.Length;
			string cVKPLink = "";
			AdsConnection oAcDB1 = new AdsConnection(
				"data source= " + Globals.cQuellPfad + "; ServerType = "
				+ Globals.AdsServerType
				+ "; Shared=TRUE");
			oAcDB1.Open();
			AdsCommand cmd1 = oAcDB.CreateCommand();

			while (oDr.Read())
			{
				string cTmp = oDr["WORDVRL"].ToString().TrimEnd();
				string cFile="";
				// A stored value needs at least a marker and one character, and the folder must be
				// longer than one character, before a row is considered.
				if (cTmp.Length >= 2 && n > 1)
				{
					cFile = cTmp.Substring(1);
					// Only paths inside the folder itself match, not a sibling folder such as "C:\VKP2".
					if (cFile.ToUpper().StartsWith(Globals.cVkpPfad.ToUpper()) && cFile.Length > n && (cFile[n] == '\\' || cFile[n] == '/'))
					{
						// This cuts off the link folder and its separator, which leaves a path
						// relative to that folder. Example: with folder "C:\VKP" (n = 6) and
						// WORDVRL "XC:\VKP\SUB\A.RTF", cFile becomes "C:\VKP\SUB\A.RTF", and
						// Substring(7) gives "SUB\A.RTF"; only the comparison ignores case.
						cFile = cFile.Substring(n + 1);
						// The new marker depends on `oMain.GetVkpCheck` called with the full
						// stored value: "$" when it returns true, "+" otherwise.
						if (oMain.GetVkpCheck(cTmp, ""))
						{
							cVKPLink = "$" + cFile;
						}
						else
						{
							cVKPLink = "+" + cFile;
						}
						try
						{
							// Only the link is rewritten here; the text field is not touched.
							cmd1.CommandText = "UPDATE [" + Globals.ctmDatabase + "] SET WORDVRL = :vrl where NR = :nr";
							cmd1.Parameters.Clear();
							AddParameter(cmd1, "vrl", cVKPLink);
							AddParameter(cmd1, "nr", oDr["NR"]);
							cmd1.ExecuteNonQuery();
						}
						catch
						{
							MessageBox.Show("Update Error " + oDr["BEZ"].ToString().TrimEnd());
							break;
						}
					}
				}

			}
			GlobalMethods.CloseDataServer(oAcDB1, null, cmd1);
			GlobalMethods.CloseDataServer(oAcDB, oDr, cmd);
			MessageBox.Show(rm.GetString("msg_ready"));
		}
        /// <summary>
        /// Converts linked Word files to DOCX. One Word instance opens each linked file whose
        /// extension is not `.DOCX` and saves it under the same name with a `.DOCX` extension. The
        /// row's `WORDVRL` is updated only after that save succeeds, and a status window shows the
        /// current file while the loop runs.
        /// </summary>
        private void ConvertToDocx()
        {
            if (MessageBox.Show(rm.GetString("msg_docx-conv"),
                        rm.GetString("msg_question"),
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            dynamic oWord;
            try
            {
                // If Word cannot be started, a warning is shown and the method returns before any
                // database connection is opened.
                oWord = GlobalMethods.CreateWordApplication();
            }
            catch
            {
                oWord = null;
                MessageBox.Show(rm.GetString("msg_no_word"),
                    rm.GetString("msg_error"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.ServiceNotification);
                return;
            }
            // A blank document is added once, before the loop, right after Word starts.
            oWord.Documents.Add();
            AdsConnection oAcDB = new AdsConnection(
                "data source= " + Globals.cQuellPfad + "; ServerType = "
                + Globals.AdsServerType
                + "; Shared=TRUE");
            oAcDB.Open();
            AdsCommand cmd = oAcDB.CreateCommand();
            cmd.CommandText = "select * from [" + Globals.ctmDatabase + "] Where TXTFLD = 'X'";


            AdsDataReader oDr = cmd.ExecuteReader();
            if (!oDr.HasRows)
            {
                MessageBox.Show(rm.GetString("msg_no_ds_found"), rm.GetString("msg_error"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                GlobalMethods.CloseDataServer(oAcDB, oDr, cmd);
                return;
            }
            string cNewName = "";
            AdsConnection oAcDB1 = new AdsConnection(
                "data source= " + Globals.cQuellPfad + "; ServerType = "
                + Globals.AdsServerType
                + "; Shared=TRUE");
            oAcDB1.Open();
            AdsCommand cmd1 = oAcDB.CreateCommand();
            // The status window stays open for the whole loop and is updated with each file name.
            MsgInfo oMsg = Form1.ShowMessage("One Moment please...\r\nConverting to DOCX...");
            while (oDr.Read())
            {
                string cTmp = oDr["WORDVRL"].ToString().TrimEnd();
                
                // Values of two characters or less are skipped.
                if (cTmp.Length > 2 && !string.IsNullOrEmpty(cTmp))
                {
                    string cExt = Path.GetExtension(cTmp);
                    // The extension check ignores case, so ".docx" and ".DOCX" links are both left
                    // alone.
                    if (cExt.ToUpper() != ".DOCX")
                    {
                        string cTst = cTmp.Left(1);
                        // The old file name is resolved from the stored value before its extension
                        // is changed; the new name is resolved from the changed value afterwards.
                        string cOld = GlobalMethods.GetVkpDatei2(cTmp);
                        // Only the extension changes, and the marker character stays in front.
                        // Example: "-C:\DOCS\BRIEF.DOC" becomes "-C:\DOCS\BRIEF.DOCX"; a name
                        // without extension gets ".DOCX" appended.
                        cTmp = cTmp.Substring(0, cTmp.Length - cExt.Length) + ".DOCX";
                        cNewName = GlobalMethods.GetVkpDatei2(cTmp);
                        try
                        {
                            oMsg.SetText(cOld);
                      
                            // An exception while opening, saving or closing in Word skips the row
                            // silently, so its link keeps the old extension.
                            oWord.Documents.Open(cOld);
                            oWord.ActiveDocument.SaveAs(cNewName, 16);
                            oWord.ActiveDocument.Close();
                            // Each row's update runs only after its file was saved. A failed
                            // update ends the whole loop.
                            try
                            {
                                cmd1.CommandText = "UPDATE [" + Globals.ctmDatabase + "] SET WORDVRL = :vrl where NR = :nr";
                                cmd1.Parameters.Clear();
                                AddParameter(cmd1, "vrl", cTmp);
                                AddParameter(cmd1, "nr", oDr["NR"]);
                                cmd1.ExecuteNonQuery();
                            }
                            catch
                            {
                                MessageBox.Show("Update Error " + oDr["BEZ"].ToString().TrimEnd());
                                break;
                            }
                        }
                        catch
                        {
                        }
                    }
                }

            }
            oMsg.Close(); ;
            oWord = null;

            GlobalMethods.CloseDataServer(oAcDB1, oDr, cmd1);
            GlobalMethods.CloseDataServer(oAcDB, oDr, cmd);
            MessageBox.Show(rm.GetString("msg_ready"));
        }

    /// <summary>
    /// Picks a comment template, a `.docx` or `.doc` file, and stores its path under `COMTEMPLATE`
    /// at once.
    /// </summary>
    private void Psh_SelComTemplate(object sender, System.EventArgs e)
		{
			System.Windows.Forms.OpenFileDialog oDlg = new OpenFileDialog();


			oDlg.CheckFileExists = true;
			oDlg.DefaultExt = "*.DOCX";
			oDlg.Filter = "Word Documents (*.docx;*.doc)|*.docx;*.doc;";
			oDlg.RestoreDirectory = true;

			if (oDlg.ShowDialog(this) == DialogResult.Cancel)
			{
				return;
			}
			cmTemplate.Text = oDlg.FileName;

			Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");
			oIni.IniWriteValue("PFADE", "COMTEMPLATE", cmTemplate.Text.TrimEnd());
		}


		/// <summary>
		/// Picks the attachments folder, starting from the stored one, and writes a confirmed
		/// choice immediately.
		/// </summary>
		private void Psh_Attach_Click(object sender, EventArgs e)
		{
			Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");

			string cVFolder = oIni.IniReadValue("Pfade", "ANLAGEN");
			System.Windows.Forms.FolderBrowserDialog opath = new System.Windows.Forms.FolderBrowserDialog();


			opath.ShowNewFolderButton = false;
			opath.Description = rm.GetString("cap_path_attachments");

			opath.SelectedPath = cVFolder;

			if (opath.ShowDialog(this) == DialogResult.OK)
			{

				tbAttach.Text = opath.SelectedPath.TrimEnd();
				oIni.IniWriteValue("Pfade", "ANLAGEN", tbAttach.Text);
				oIni = null;
			}
		}

        /// <summary>
        /// Picks a template file for `AUTOTEXTFILE` and stores it immediately. Cancelling leaves
        /// both the text box and the entry as they were.
        /// </summary>
        private void Psh_AutoText_Click(object sender, EventArgs e)
        {
            Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");

            string cVFolder = oIni.IniReadValue("PFADE", "AUTOTEXTFILE");
            System.Windows.Forms.OpenFileDialog oDlg = new OpenFileDialog();
            oDlg.CheckFileExists = true;
            oDlg.DefaultExt = "*.DOT*";
            oDlg.Filter = "Word Documents (*.dotx;*.dotm)|*.dotx;*.dotm;";
            oDlg.RestoreDirectory = true;

            if (oDlg.ShowDialog(this) == DialogResult.OK)
            {
                tbAutoText.Text = oDlg.FileName.TrimEnd();
                oIni.IniWriteValue("PFADE", "AUTOTEXTFILE", tbAutoText.Text);
                oIni = null;
            }
        }

        /// <summary>
        /// Clears the attachments folder entry and its text box immediately.
        /// </summary>
        private void PshDelAttach_Click(object sender, EventArgs e)
		{
			Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");

			oIni.IniWriteValue("PFADE", "ANLAGEN", "");
			tbAttach.Text = "";
		}

        /// <summary>
        /// Clears the `AUTOTEXTFILE` entry and its text box immediately.
        /// </summary>
        private void PshDelAutoText_Click(object sender, EventArgs e)
        {
            Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");

            oIni.IniWriteValue("PFADE", "AUTOTEXTFILE", "");
            tbAutoText.Text = "";
        }

        /// <summary>
        /// While local saving is off (`chkLokal` checked), project editing is forced off and
        /// locked; unchecking only unlocks it and leaves it unchecked.
        /// </summary>
        private void ev_chkLokal_Changed(object sender, EventArgs e)
		{
			if (chkLokal.Checked)
			{
				chkProjEdit.Checked = false;
				chkProjEdit.Enabled = false;
			}
			else
			{
				chkProjEdit.Enabled = true;
			}
		}

		/// <summary>
		/// Disposes the designer component container, if any, before the base form cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds all controls from the form's localized resources and wires the event handlers
		/// that `FillData` relies on. The password box upper-cases typed text, so passwords are
		/// encrypted in upper case. `PshClose` carries a cancel dialog result that closes the form,
		/// `chkAllowEdit` and `rdSuchBez` start checked, and the three tab pages split general,
		/// search and table options.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.Label label7;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Einstellungen));
			this.PshDelDyn = new System.Windows.Forms.Button();
			this.Psh_VkpPfad = new System.Windows.Forms.Button();
			this.VkpPfad = new System.Windows.Forms.TextBox();
			this.PshEditPasswort = new System.Windows.Forms.Button();
			this.Passwort = new System.Windows.Forms.TextBox();
			this.Quellpfad = new System.Windows.Forms.TextBox();
			this.PshSel_Pfad = new System.Windows.Forms.Button();
			this.chkOnlyLink = new System.Windows.Forms.CheckBox();
			this.chkDynPath = new System.Windows.Forms.CheckBox();
			this.groupTV = new System.Windows.Forms.GroupBox();
			this.rbAbfrage = new System.Windows.Forms.RadioButton();
			this.rbCheckbox = new System.Windows.Forms.RadioButton();
			this.rbNormal = new System.Windows.Forms.RadioButton();
			this.groupGenerator = new System.Windows.Forms.GroupBox();
			this.chkAutoClose = new System.Windows.Forms.CheckBox();
			this.rbGenNone = new System.Windows.Forms.RadioButton();
			this.rbGenOnly = new System.Windows.Forms.RadioButton();
			this.rbGenNormal = new System.Windows.Forms.RadioButton();
			this.Psh_DocPath = new System.Windows.Forms.Button();
			this.DocPath = new System.Windows.Forms.TextBox();
			this.TbTemplate = new System.Windows.Forms.TextBox();
			this.Psh_SelTemplate = new System.Windows.Forms.Button();
			this.PshDelTemplate = new System.Windows.Forms.Button();
			this.cbUI = new System.Windows.Forms.ComboBox();
			this.PshVkpDynExport = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.Psh_VrlComment = new System.Windows.Forms.Button();
			this.cmTemplate = new System.Windows.Forms.TextBox();
			this.tabCtrlSetting = new System.Windows.Forms.TabControl();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.chkDelPH = new System.Windows.Forms.CheckBox();
			this.checkDelOnlyList = new System.Windows.Forms.CheckBox();
			this.label11 = new System.Windows.Forms.Label();
			this.chkProjEdit = new System.Windows.Forms.CheckBox();
			this.chkNoLF = new System.Windows.Forms.CheckBox();
			this.checkGenUpdate = new System.Windows.Forms.CheckBox();
			this.chkLokal = new System.Windows.Forms.CheckBox();
			this.chkOle = new System.Windows.Forms.CheckBox();
			this.label9 = new System.Windows.Forms.Label();
			this.chkVersion = new System.Windows.Forms.CheckBox();
			this.chkNoDrag = new System.Windows.Forms.CheckBox();
			this.chkRemoteServer = new System.Windows.Forms.CheckBox();
			this.chkTVSort = new System.Windows.Forms.CheckBox();
			this.chkFastPreview = new System.Windows.Forms.CheckBox();
			this.chkAllowEdit = new System.Windows.Forms.CheckBox();
			this.chkDoubleClick = new System.Windows.Forms.CheckBox();
			this.checkCompName = new System.Windows.Forms.CheckBox();
			this.checkSave = new System.Windows.Forms.CheckBox();
			this.checkDouble = new System.Windows.Forms.CheckBox();
			this.checkExtDok = new System.Windows.Forms.CheckBox();
			this.chkDel = new System.Windows.Forms.CheckBox();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.label5 = new System.Windows.Forms.Label();
			this.chkActCat = new System.Windows.Forms.CheckBox();
			this.chkWinMax = new System.Windows.Forms.CheckBox();
			this.chkInsertAndClose = new System.Windows.Forms.CheckBox();
			this.rdVolltext2 = new System.Windows.Forms.RadioButton();
			this.chkExact = new System.Windows.Forms.CheckBox();
			this.chkNoPreview = new System.Windows.Forms.CheckBox();
			this.chkErwAnzeige = new System.Windows.Forms.CheckBox();
			this.chkMark = new System.Windows.Forms.CheckBox();
			this.rdSuchbereich = new System.Windows.Forms.CheckBox();
			this.rdSchlagwort = new System.Windows.Forms.RadioButton();
			this.rdVolltext = new System.Windows.Forms.RadioButton();
			this.rdKurzBez = new System.Windows.Forms.RadioButton();
			this.rdSuchBez = new System.Windows.Forms.RadioButton();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.PshDocx = new System.Windows.Forms.Button();
			this.PshExportTbs = new System.Windows.Forms.Button();
			this.tbAttach = new System.Windows.Forms.TextBox();
			this.Psh_Attach = new System.Windows.Forms.Button();
			this.PshDelAttach = new System.Windows.Forms.Button();
			this.PshDeleteGenPath = new System.Windows.Forms.Button();
			this.PshDelAutoText = new System.Windows.Forms.Button();
			this.Psh_AutoText = new System.Windows.Forms.Button();
			this.tbAutoText = new System.Windows.Forms.TextBox();
			this.PshClose = new System.Windows.Forms.Button();
			this.PshSpreechMgmt = new System.Windows.Forms.Button();
			label7 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label6 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label8 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label10 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label12 = new System.Windows.Forms.Label();
			this.groupTV.SuspendLayout();
			this.groupGenerator.SuspendLayout();
			this.tabCtrlSetting.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.SuspendLayout();
			// 
			// label7
			// 
			resources.ApplyResources(label7, "label7");
			label7.Name = "label7";
			// 
			// label6
			// 
			resources.ApplyResources(label6, "label6");
			label6.Name = "label6";
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// label8
			// 
			resources.ApplyResources(label8, "label8");
			label8.Name = "label8";
			// 
			// label2
			// 
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";
			// 
			// label3
			// 
			resources.ApplyResources(label3, "label3");
			label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(label4, "label4");
			label4.Name = "label4";
			// 
			// label10
			// 
			resources.ApplyResources(label10, "label10");
			label10.Name = "label10";
			// 
			// label12
			// 
			resources.ApplyResources(label12, "label12");
			label12.Name = "label12";
			// 
			// PshDelDyn
			// 
			this.PshDelDyn.ForeColor = System.Drawing.Color.DarkRed;
			resources.ApplyResources(this.PshDelDyn, "PshDelDyn");
			this.PshDelDyn.Name = "PshDelDyn";
			this.PshDelDyn.UseVisualStyleBackColor = true;
			this.PshDelDyn.Click += new System.EventHandler(this.PshDelDyn_Click);
			// 
			// Psh_VkpPfad
			// 
			resources.ApplyResources(this.Psh_VkpPfad, "Psh_VkpPfad");
			this.Psh_VkpPfad.Name = "Psh_VkpPfad";
			this.Psh_VkpPfad.UseVisualStyleBackColor = true;
			this.Psh_VkpPfad.Click += new System.EventHandler(this.PshSel_VkpPfad);
			// 
			// VkpPfad
			// 
			this.VkpPfad.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.VkpPfad, "VkpPfad");
			this.VkpPfad.Name = "VkpPfad";
			// 
			// PshEditPasswort
			// 
			resources.ApplyResources(this.PshEditPasswort, "PshEditPasswort");
			this.PshEditPasswort.Name = "PshEditPasswort";
			this.PshEditPasswort.UseVisualStyleBackColor = true;
			this.PshEditPasswort.Click += new System.EventHandler(this.PshEditPasswort_Click);
			// 
			// Passwort
			// 
			this.Passwort.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			resources.ApplyResources(this.Passwort, "Passwort");
			this.Passwort.Name = "Passwort";
			// 
			// Quellpfad
			// 
			resources.ApplyResources(this.Quellpfad, "Quellpfad");
			this.Quellpfad.Name = "Quellpfad";
			// 
			// PshSel_Pfad
			// 
			resources.ApplyResources(this.PshSel_Pfad, "PshSel_Pfad");
			this.PshSel_Pfad.Name = "PshSel_Pfad";
			this.PshSel_Pfad.UseVisualStyleBackColor = true;
			this.PshSel_Pfad.Click += new System.EventHandler(this.PshSel_Pfad_Click);
			// 
			// chkOnlyLink
			// 
			resources.ApplyResources(this.chkOnlyLink, "chkOnlyLink");
			this.chkOnlyLink.Name = "chkOnlyLink";
			this.chkOnlyLink.UseVisualStyleBackColor = true;
			// 
			// chkDynPath
			// 
			resources.ApplyResources(this.chkDynPath, "chkDynPath");
			this.chkDynPath.Name = "chkDynPath";
			this.chkDynPath.UseVisualStyleBackColor = true;
			this.chkDynPath.CheckedChanged += new System.EventHandler(this.ev_Chk_DynPath);
			// 
			// groupTV
			// 
			this.groupTV.Controls.Add(this.rbAbfrage);
			this.groupTV.Controls.Add(this.rbCheckbox);
			this.groupTV.Controls.Add(this.rbNormal);
			resources.ApplyResources(this.groupTV, "groupTV");
			this.groupTV.Name = "groupTV";
			this.groupTV.TabStop = false;
			// 
			// rbAbfrage
			// 
			resources.ApplyResources(this.rbAbfrage, "rbAbfrage");
			this.rbAbfrage.Name = "rbAbfrage";
			this.rbAbfrage.TabStop = true;
			this.rbAbfrage.UseVisualStyleBackColor = true;
			// 
			// rbCheckbox
			// 
			resources.ApplyResources(this.rbCheckbox, "rbCheckbox");
			this.rbCheckbox.Name = "rbCheckbox";
			this.rbCheckbox.TabStop = true;
			this.rbCheckbox.UseVisualStyleBackColor = true;
			// 
			// rbNormal
			// 
			resources.ApplyResources(this.rbNormal, "rbNormal");
			this.rbNormal.Name = "rbNormal";
			this.rbNormal.TabStop = true;
			this.rbNormal.UseVisualStyleBackColor = true;
			// 
			// groupGenerator
			// 
			resources.ApplyResources(this.groupGenerator, "groupGenerator");
			this.groupGenerator.Controls.Add(this.chkAutoClose);
			this.groupGenerator.Controls.Add(this.rbGenNone);
			this.groupGenerator.Controls.Add(this.rbGenOnly);
			this.groupGenerator.Controls.Add(this.rbGenNormal);
			this.groupGenerator.Name = "groupGenerator";
			this.groupGenerator.TabStop = false;
			// 
			// chkAutoClose
			// 
			resources.ApplyResources(this.chkAutoClose, "chkAutoClose");
			this.chkAutoClose.Name = "chkAutoClose";
			this.chkAutoClose.UseVisualStyleBackColor = true;
			// 
			// rbGenNone
			// 
			resources.ApplyResources(this.rbGenNone, "rbGenNone");
			this.rbGenNone.Name = "rbGenNone";
			this.rbGenNone.TabStop = true;
			this.rbGenNone.UseVisualStyleBackColor = true;
			// 
			// rbGenOnly
			// 
			resources.ApplyResources(this.rbGenOnly, "rbGenOnly");
			this.rbGenOnly.Name = "rbGenOnly";
			this.rbGenOnly.TabStop = true;
			this.rbGenOnly.UseVisualStyleBackColor = true;
			// 
			// rbGenNormal
			// 
			resources.ApplyResources(this.rbGenNormal, "rbGenNormal");
			this.rbGenNormal.Name = "rbGenNormal";
			this.rbGenNormal.TabStop = true;
			this.rbGenNormal.UseVisualStyleBackColor = true;
			// 
			// Psh_DocPath
			// 
			resources.ApplyResources(this.Psh_DocPath, "Psh_DocPath");
			this.Psh_DocPath.Name = "Psh_DocPath";
			this.Psh_DocPath.UseVisualStyleBackColor = true;
			this.Psh_DocPath.Click += new System.EventHandler(this.Psh_SelDocPath);
			// 
			// DocPath
			// 
			resources.ApplyResources(this.DocPath, "DocPath");
			this.DocPath.Name = "DocPath";
			// 
			// TbTemplate
			// 
			resources.ApplyResources(this.TbTemplate, "TbTemplate");
			this.TbTemplate.Name = "TbTemplate";
			// 
			// Psh_SelTemplate
			// 
			resources.ApplyResources(this.Psh_SelTemplate, "Psh_SelTemplate");
			this.Psh_SelTemplate.Name = "Psh_SelTemplate";
			this.Psh_SelTemplate.UseVisualStyleBackColor = true;
			this.Psh_SelTemplate.Click += new System.EventHandler(this.Psh_SelTemplate_Click);
			// 
			// PshDelTemplate
			// 
			this.PshDelTemplate.ForeColor = System.Drawing.Color.DarkRed;
			resources.ApplyResources(this.PshDelTemplate, "PshDelTemplate");
			this.PshDelTemplate.Name = "PshDelTemplate";
			this.PshDelTemplate.UseVisualStyleBackColor = true;
			this.PshDelTemplate.Click += new System.EventHandler(this.PshDelTemplate_Click);
			// 
			// cbUI
			// 
			this.cbUI.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbUI.FormattingEnabled = true;
			this.cbUI.Items.AddRange(new object[] {
			resources.GetString("cbUI.Items"),
			resources.GetString("cbUI.Items1")});
			resources.ApplyResources(this.cbUI, "cbUI");
			this.cbUI.Name = "cbUI";
			// 
			// PshVkpDynExport
			// 
			resources.ApplyResources(this.PshVkpDynExport, "PshVkpDynExport");
			this.PshVkpDynExport.Name = "PshVkpDynExport";
			this.PshVkpDynExport.UseVisualStyleBackColor = true;
			this.PshVkpDynExport.Click += new System.EventHandler(this.PshVkpDynExport_Click);
			// 
			// button1
			// 
			this.button1.ForeColor = System.Drawing.Color.DarkRed;
			resources.ApplyResources(this.button1, "button1");
			this.button1.Name = "button1";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.PshDelComment_Click);
			// 
			// Psh_VrlComment
			// 
			resources.ApplyResources(this.Psh_VrlComment, "Psh_VrlComment");
			this.Psh_VrlComment.Name = "Psh_VrlComment";
			this.Psh_VrlComment.UseVisualStyleBackColor = true;
			this.Psh_VrlComment.Click += new System.EventHandler(this.Psh_SelComTemplate);
			// 
			// cmTemplate
			// 
			resources.ApplyResources(this.cmTemplate, "cmTemplate");
			this.cmTemplate.Name = "cmTemplate";
			// 
			// tabCtrlSetting
			// 
			resources.ApplyResources(this.tabCtrlSetting, "tabCtrlSetting");
			this.tabCtrlSetting.Controls.Add(this.tabPage2);
			this.tabCtrlSetting.Controls.Add(this.tabPage1);
			this.tabCtrlSetting.Controls.Add(this.tabPage3);
			this.tabCtrlSetting.Name = "tabCtrlSetting";
			this.tabCtrlSetting.SelectedIndex = 0;
			// 
			// tabPage2
			// 
			this.tabPage2.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage2.Controls.Add(this.chkDelPH);
			this.tabPage2.Controls.Add(this.checkDelOnlyList);
			this.tabPage2.Controls.Add(this.label11);
			this.tabPage2.Controls.Add(this.chkProjEdit);
			this.tabPage2.Controls.Add(this.chkNoLF);
			this.tabPage2.Controls.Add(this.checkGenUpdate);
			this.tabPage2.Controls.Add(this.chkLokal);
			this.tabPage2.Controls.Add(this.chkOle);
			this.tabPage2.Controls.Add(this.label9);
			this.tabPage2.Controls.Add(this.chkVersion);
			this.tabPage2.Controls.Add(this.chkNoDrag);
			this.tabPage2.Controls.Add(this.chkRemoteServer);
			this.tabPage2.Controls.Add(this.chkTVSort);
			this.tabPage2.Controls.Add(this.chkFastPreview);
			this.tabPage2.Controls.Add(this.chkAllowEdit);
			this.tabPage2.Controls.Add(this.chkDoubleClick);
			this.tabPage2.Controls.Add(this.checkCompName);
			this.tabPage2.Controls.Add(this.checkSave);
			this.tabPage2.Controls.Add(this.checkDouble);
			this.tabPage2.Controls.Add(this.checkExtDok);
			this.tabPage2.Controls.Add(this.chkDel);
			resources.ApplyResources(this.tabPage2, "tabPage2");
			this.tabPage2.Name = "tabPage2";
			// 
			// chkDelPH
			// 
			resources.ApplyResources(this.chkDelPH, "chkDelPH");
			this.chkDelPH.Name = "chkDelPH";
			this.chkDelPH.UseVisualStyleBackColor = true;
			// 
			// checkDelOnlyList
			// 
			resources.ApplyResources(this.checkDelOnlyList, "checkDelOnlyList");
			this.checkDelOnlyList.Name = "checkDelOnlyList";
			this.checkDelOnlyList.UseVisualStyleBackColor = true;
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// chkProjEdit
			// 
			resources.ApplyResources(this.chkProjEdit, "chkProjEdit");
			this.chkProjEdit.Name = "chkProjEdit";
			this.chkProjEdit.UseVisualStyleBackColor = true;
			// 
			// chkNoLF
			// 
			resources.ApplyResources(this.chkNoLF, "chkNoLF");
			this.chkNoLF.Name = "chkNoLF";
			this.chkNoLF.UseVisualStyleBackColor = true;
			// 
			// checkGenUpdate
			// 
			resources.ApplyResources(this.checkGenUpdate, "checkGenUpdate");
			this.checkGenUpdate.Name = "checkGenUpdate";
			this.checkGenUpdate.UseVisualStyleBackColor = true;
			// 
			// chkLokal
			// 
			resources.ApplyResources(this.chkLokal, "chkLokal");
			this.chkLokal.Name = "chkLokal";
			this.chkLokal.UseVisualStyleBackColor = true;
			this.chkLokal.CheckedChanged += new System.EventHandler(this.ev_chkLokal_Changed);
			// 
			// chkOle
			// 
			resources.ApplyResources(this.chkOle, "chkOle");
			this.chkOle.Name = "chkOle";
			this.chkOle.UseVisualStyleBackColor = true;
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// chkVersion
			// 
			resources.ApplyResources(this.chkVersion, "chkVersion");
			this.chkVersion.Name = "chkVersion";
			this.chkVersion.UseVisualStyleBackColor = true;
			// 
			// chkNoDrag
			// 
			resources.ApplyResources(this.chkNoDrag, "chkNoDrag");
			this.chkNoDrag.Name = "chkNoDrag";
			this.chkNoDrag.UseVisualStyleBackColor = true;
			// 
			// chkRemoteServer
			// 
			resources.ApplyResources(this.chkRemoteServer, "chkRemoteServer");
			this.chkRemoteServer.Name = "chkRemoteServer";
			this.chkRemoteServer.UseVisualStyleBackColor = true;
			// 
			// chkTVSort
			// 
			resources.ApplyResources(this.chkTVSort, "chkTVSort");
			this.chkTVSort.Name = "chkTVSort";
			this.chkTVSort.UseVisualStyleBackColor = true;
			// 
			// chkFastPreview
			// 
			resources.ApplyResources(this.chkFastPreview, "chkFastPreview");
			this.chkFastPreview.Name = "chkFastPreview";
			this.chkFastPreview.UseVisualStyleBackColor = true;
			this.chkFastPreview.Click += new System.EventHandler(this.ev_FastPreview_Click);
			// 
			// chkAllowEdit
			// 
			resources.ApplyResources(this.chkAllowEdit, "chkAllowEdit");
			this.chkAllowEdit.Checked = true;
			this.chkAllowEdit.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkAllowEdit.Name = "chkAllowEdit";
			this.chkAllowEdit.UseVisualStyleBackColor = true;
			// 
			// chkDoubleClick
			// 
			resources.ApplyResources(this.chkDoubleClick, "chkDoubleClick");
			this.chkDoubleClick.Name = "chkDoubleClick";
			this.chkDoubleClick.UseVisualStyleBackColor = true;
			// 
			// checkCompName
			// 
			resources.ApplyResources(this.checkCompName, "checkCompName");
			this.checkCompName.Name = "checkCompName";
			this.checkCompName.UseVisualStyleBackColor = true;
			// 
			// checkSave
			// 
			resources.ApplyResources(this.checkSave, "checkSave");
			this.checkSave.Name = "checkSave";
			this.checkSave.UseVisualStyleBackColor = true;
			// 
			// checkDouble
			// 
			resources.ApplyResources(this.checkDouble, "checkDouble");
			this.checkDouble.Name = "checkDouble";
			this.checkDouble.UseVisualStyleBackColor = true;
			// 
			// checkExtDok
			// 
			resources.ApplyResources(this.checkExtDok, "checkExtDok");
			this.checkExtDok.Name = "checkExtDok";
			this.checkExtDok.UseVisualStyleBackColor = true;
			// 
			// chkDel
			// 
			resources.ApplyResources(this.chkDel, "chkDel");
			this.chkDel.Name = "chkDel";
			this.chkDel.UseVisualStyleBackColor = true;
			// 
			// tabPage1
			// 
			this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage1.Controls.Add(this.label5);
			this.tabPage1.Controls.Add(this.chkActCat);
			this.tabPage1.Controls.Add(this.chkWinMax);
			this.tabPage1.Controls.Add(this.chkInsertAndClose);
			this.tabPage1.Controls.Add(this.rdVolltext2);
			this.tabPage1.Controls.Add(this.chkExact);
			this.tabPage1.Controls.Add(this.chkNoPreview);
			this.tabPage1.Controls.Add(this.chkErwAnzeige);
			this.tabPage1.Controls.Add(this.chkMark);
			this.tabPage1.Controls.Add(this.rdSuchbereich);
			this.tabPage1.Controls.Add(this.rdSchlagwort);
			this.tabPage1.Controls.Add(this.rdVolltext);
			this.tabPage1.Controls.Add(this.rdKurzBez);
			this.tabPage1.Controls.Add(this.rdSuchBez);
			resources.ApplyResources(this.tabPage1, "tabPage1");
			this.tabPage1.Name = "tabPage1";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// chkActCat
			// 
			resources.ApplyResources(this.chkActCat, "chkActCat");
			this.chkActCat.Name = "chkActCat";
			this.chkActCat.UseVisualStyleBackColor = true;
			// 
			// chkWinMax
			// 
			resources.ApplyResources(this.chkWinMax, "chkWinMax");
			this.chkWinMax.Name = "chkWinMax";
			this.chkWinMax.UseVisualStyleBackColor = true;
			// 
			// chkInsertAndClose
			// 
			resources.ApplyResources(this.chkInsertAndClose, "chkInsertAndClose");
			this.chkInsertAndClose.Name = "chkInsertAndClose";
			this.chkInsertAndClose.UseVisualStyleBackColor = true;
			// 
			// rdVolltext2
			// 
			resources.ApplyResources(this.rdVolltext2, "rdVolltext2");
			this.rdVolltext2.Name = "rdVolltext2";
			this.rdVolltext2.UseVisualStyleBackColor = true;
			// 
			// chkExact
			// 
			resources.ApplyResources(this.chkExact, "chkExact");
			this.chkExact.Name = "chkExact";
			this.chkExact.UseVisualStyleBackColor = true;
			// 
			// chkNoPreview
			// 
			resources.ApplyResources(this.chkNoPreview, "chkNoPreview");
			this.chkNoPreview.Name = "chkNoPreview";
			this.chkNoPreview.UseVisualStyleBackColor = true;
			// 
			// chkErwAnzeige
			// 
			resources.ApplyResources(this.chkErwAnzeige, "chkErwAnzeige");
			this.chkErwAnzeige.Name = "chkErwAnzeige";
			this.chkErwAnzeige.UseVisualStyleBackColor = true;
			// 
			// chkMark
			// 
			resources.ApplyResources(this.chkMark, "chkMark");
			this.chkMark.Name = "chkMark";
			this.chkMark.UseVisualStyleBackColor = true;
			// 
			// rdSuchbereich
			// 
			resources.ApplyResources(this.rdSuchbereich, "rdSuchbereich");
			this.rdSuchbereich.Name = "rdSuchbereich";
			this.rdSuchbereich.UseVisualStyleBackColor = true;
			this.rdSuchbereich.CheckedChanged += new System.EventHandler(this.evSuchBereich_ChkChanged);
			// 
			// rdSchlagwort
			// 
			resources.ApplyResources(this.rdSchlagwort, "rdSchlagwort");
			this.rdSchlagwort.Name = "rdSchlagwort";
			this.rdSchlagwort.UseVisualStyleBackColor = true;
			// 
			// rdVolltext
			// 
			resources.ApplyResources(this.rdVolltext, "rdVolltext");
			this.rdVolltext.Name = "rdVolltext";
			this.rdVolltext.UseVisualStyleBackColor = true;
			// 
			// rdKurzBez
			// 
			resources.ApplyResources(this.rdKurzBez, "rdKurzBez");
			this.rdKurzBez.Name = "rdKurzBez";
			this.rdKurzBez.UseVisualStyleBackColor = true;
			// 
			// rdSuchBez
			// 
			resources.ApplyResources(this.rdSuchBez, "rdSuchBez");
			this.rdSuchBez.Checked = true;
			this.rdSuchBez.Name = "rdSuchBez";
			this.rdSuchBez.TabStop = true;
			this.rdSuchBez.UseVisualStyleBackColor = true;
			// 
			// tabPage3
			// 
			this.tabPage3.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage3.Controls.Add(this.PshDocx);
			this.tabPage3.Controls.Add(this.PshExportTbs);
			this.tabPage3.Controls.Add(this.groupTV);
			this.tabPage3.Controls.Add(this.groupGenerator);
			this.tabPage3.Controls.Add(this.PshVkpDynExport);
			resources.ApplyResources(this.tabPage3, "tabPage3");
			this.tabPage3.Name = "tabPage3";
			// 
			// PshDocx
			// 
			resources.ApplyResources(this.PshDocx, "PshDocx");
			this.PshDocx.Name = "PshDocx";
			this.PshDocx.UseVisualStyleBackColor = true;
			this.PshDocx.Click += new System.EventHandler(this.PshDOCX_Click);
			// 
			// PshExportTbs
			// 
			resources.ApplyResources(this.PshExportTbs, "PshExportTbs");
			this.PshExportTbs.Name = "PshExportTbs";
			this.PshExportTbs.UseVisualStyleBackColor = true;
			this.PshExportTbs.Click += new System.EventHandler(this.PshExportTbs_click);
			// 
			// tbAttach
			// 
			resources.ApplyResources(this.tbAttach, "tbAttach");
			this.tbAttach.Name = "tbAttach";
			// 
			// Psh_Attach
			// 
			resources.ApplyResources(this.Psh_Attach, "Psh_Attach");
			this.Psh_Attach.Name = "Psh_Attach";
			this.Psh_Attach.UseVisualStyleBackColor = true;
			this.Psh_Attach.Click += new System.EventHandler(this.Psh_Attach_Click);
			// 
			// PshDelAttach
			// 
			this.PshDelAttach.ForeColor = System.Drawing.Color.DarkRed;
			resources.ApplyResources(this.PshDelAttach, "PshDelAttach");
			this.PshDelAttach.Name = "PshDelAttach";
			this.PshDelAttach.UseVisualStyleBackColor = true;
			this.PshDelAttach.Click += new System.EventHandler(this.PshDelAttach_Click);
			// 
			// PshDeleteGenPath
			// 
			this.PshDeleteGenPath.ForeColor = System.Drawing.Color.DarkRed;
			resources.ApplyResources(this.PshDeleteGenPath, "PshDeleteGenPath");
			this.PshDeleteGenPath.Name = "PshDeleteGenPath";
			this.PshDeleteGenPath.UseVisualStyleBackColor = true;
			this.PshDeleteGenPath.Click += new System.EventHandler(this.PshDelGenPath_Click);
			// 
			// PshDelAutoText
			// 
			this.PshDelAutoText.ForeColor = System.Drawing.Color.DarkRed;
			resources.ApplyResources(this.PshDelAutoText, "PshDelAutoText");
			this.PshDelAutoText.Name = "PshDelAutoText";
			this.PshDelAutoText.UseVisualStyleBackColor = true;
			this.PshDelAutoText.Click += new System.EventHandler(this.PshDelAutoText_Click);
			// 
			// Psh_AutoText
			// 
			resources.ApplyResources(this.Psh_AutoText, "Psh_AutoText");
			this.Psh_AutoText.Name = "Psh_AutoText";
			this.Psh_AutoText.UseVisualStyleBackColor = true;
			this.Psh_AutoText.Click += new System.EventHandler(this.Psh_AutoText_Click);
			// 
			// tbAutoText
			// 
			resources.ApplyResources(this.tbAutoText, "tbAutoText");
			this.tbAutoText.Name = "tbAutoText";
			// 
			// PshClose
			// 
			resources.ApplyResources(this.PshClose, "PshClose");
			this.PshClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.PshClose.Name = "PshClose";
			this.PshClose.UseVisualStyleBackColor = true;
			// 
			// PshSpreechMgmt
			// 
			resources.ApplyResources(this.PshSpreechMgmt, "PshSpreechMgmt");
			this.PshSpreechMgmt.Name = "PshSpreechMgmt";
			this.PshSpreechMgmt.UseVisualStyleBackColor = true;
			this.PshSpreechMgmt.Click += new System.EventHandler(this.Psh_LanguageList);
			// 
			// Einstellungen
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.PshClose);
			this.Controls.Add(this.PshSpreechMgmt);
			this.Controls.Add(this.PshDelAutoText);
			this.Controls.Add(this.Psh_AutoText);
			this.Controls.Add(label12);
			this.Controls.Add(this.tbAutoText);
			this.Controls.Add(this.PshDeleteGenPath);
			this.Controls.Add(this.PshDelAttach);
			this.Controls.Add(this.Psh_Attach);
			this.Controls.Add(label10);
			this.Controls.Add(this.tbAttach);
			this.Controls.Add(this.tabCtrlSetting);
			this.Controls.Add(label4);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.Psh_VrlComment);
			this.Controls.Add(this.cmTemplate);
			this.Controls.Add(label3);
			this.Controls.Add(this.cbUI);
			this.Controls.Add(label2);
			this.Controls.Add(this.PshDelTemplate);
			this.Controls.Add(this.Psh_SelTemplate);
			this.Controls.Add(this.TbTemplate);
			this.Controls.Add(this.Psh_DocPath);
			this.Controls.Add(label8);
			this.Controls.Add(this.DocPath);
			this.Controls.Add(this.chkDynPath);
			this.Controls.Add(this.chkOnlyLink);
			this.Controls.Add(this.PshDelDyn);
			this.Controls.Add(this.Psh_VkpPfad);
			this.Controls.Add(label7);
			this.Controls.Add(this.VkpPfad);
			this.Controls.Add(this.PshEditPasswort);
			this.Controls.Add(label6);
			this.Controls.Add(this.Passwort);
			this.Controls.Add(this.Quellpfad);
			this.Controls.Add(this.PshSel_Pfad);
			this.Controls.Add(label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Einstellungen";
			this.ShowInTaskbar = false;
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.evFormClosed);
			this.groupTV.ResumeLayout(false);
			this.groupTV.PerformLayout();
			this.groupGenerator.ResumeLayout(false);
			this.groupGenerator.PerformLayout();
			this.tabCtrlSetting.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.tabPage2.PerformLayout();
			this.tabPage1.ResumeLayout(false);
			this.tabPage1.PerformLayout();
			this.tabPage3.ResumeLayout(false);
			this.tabPage3.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
