using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Data;
using texManager.Properties;
using AxEDWordLib;
using Advantage.Data.Provider;
using SplitButtonDemo;

namespace tManager
{
   public partial class Form1 : Form
   {
      /// <summary>
      /// Designer-generated layout; several handlers are shared across menu, toolbar and context
      /// items, so renaming one rewires all.
      /// </summary>
      private void InitializeComponent()
      {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
        this.splitContainer1 = new System.Windows.Forms.SplitContainer();
        this.TV = new System.Windows.Forms.TreeView();
        this.TV_contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.bearbeitenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripMenuCheckBox = new System.Windows.Forms.ToolStripMenuItem();
        this.SortActCat = new System.Windows.Forms.ToolStripMenuItem();
        this.textbausteinWordToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.tsInsertGen = new System.Windows.Forms.ToolStripMenuItem();
        this.textbausteinZwischenablageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.duplizierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.vorschauToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
        this.ausschneidenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.einfügenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.expandAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.colapseAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStrip1 = new System.Windows.Forms.ToolStrip();
        this.BtnInsertTb = new System.Windows.Forms.ToolStripButton();
        this.ts_NewDoc = new System.Windows.Forms.ToolStripButton();
        this.ts_Edit = new System.Windows.Forms.ToolStripButton();
        this.ts_Print = new System.Windows.Forms.ToolStripButton();
        this.ts_AddCat = new System.Windows.Forms.ToolStripButton();
        this.ts_Search = new System.Windows.Forms.ToolStripButton();
        this.tsSmall = new System.Windows.Forms.ToolStripButton();
        this.InfrontStripButton = new System.Windows.Forms.ToolStripButton();
        this.tbCheckBoxButton = new System.Windows.Forms.ToolStripButton();
        this.ts_Split = new System.Windows.Forms.ToolStripButton();
        this.toolStripButton = new System.Windows.Forms.ToolStripButton();
        this.splitter1 = new System.Windows.Forms.Splitter();
        this.menuStrip1 = new System.Windows.Forms.MenuStrip();
        this.DateiMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.OpenTBDbMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.NewTbDbMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.PrintMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.PrintActTb = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
        this.PrintCat = new System.Windows.Forms.ToolStripMenuItem();
        this.ImportDocsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.LinkDocsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.LinkDocsDir = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
        this.UpdateTbDbMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.QuitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.EditToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.CutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.PasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.DuplicateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
        this.SearchMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
        this.InsertTbMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.CopyClpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.NewCatMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.NewTbMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.NewTbListMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.NewForm = new System.Windows.Forms.ToolStripMenuItem();
        this.EditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.DelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
        this.WordFormAct = new System.Windows.Forms.ToolStripMenuItem();
        this.tsRefresh = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
        this.docBuilderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.OptionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.SettingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.ChkUpdateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
        this.SaveWinMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
        this.RegisterMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
        this.ReorgMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
        this.webseiteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.helpCenterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.supportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.infoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.tabControl1 = new System.Windows.Forms.TabControl();
        this.tabPage2 = new System.Windows.Forms.TabPage();
        this.tmEditor1 = new AxEDWordLib.AxEDWord();
        this.richEdit = new System.Windows.Forms.RichTextBox();
        this.KbLV = new System.Windows.Forms.ListView();
        this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
        this.LvMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.vorschauToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.MenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
        this.vprschauTextbausteinlisteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.tabPage1 = new System.Windows.Forms.TabPage();
        this.PshBtnEdit = new System.Windows.Forms.Button();
        this.tabGenerator = new System.Windows.Forms.TabControl();
        this.tabPage3 = new System.Windows.Forms.TabPage();
        this.splitButton1 = new SplitButtonDemo.SplitButton();
        this.contextMenuBtnGen = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
        this.btnExcel = new System.Windows.Forms.Button();
        this.LV = new System.Windows.Forms.ListView();
        this.Textbaustein = new System.Windows.Forms.ColumnHeader();
        this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.OpenLastList = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripPrintTbListe = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
        this.geheZuTextbausteinToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.btnSaveVrl = new System.Windows.Forms.Button();
        this.PshGenUpdate = new System.Windows.Forms.Button();
        this.btnSaveDok = new System.Windows.Forms.Button();
        this.btnNewList = new System.Windows.Forms.Button();
        this.btnOpenFile = new System.Windows.Forms.Button();
        this.btnOpenDok = new System.Windows.Forms.Button();
        this.tabPage5 = new System.Windows.Forms.TabPage();
        this.tabPage6 = new System.Windows.Forms.TabPage();
        this.Datum = new System.Windows.Forms.TextBox();
        this.label12 = new System.Windows.Forms.Label();
        this.Com_Attach = new System.Windows.Forms.TextBox();
        this.label11 = new System.Windows.Forms.Label();
        this.Kurzbez = new System.Windows.Forms.TextBox();
        this.label9 = new System.Windows.Forms.Label();
        this.lbDepend = new System.Windows.Forms.ListBox();
        this.label8 = new System.Windows.Forms.Label();
        this.chkDL = new System.Windows.Forms.CheckBox();
        this.chkPH = new System.Windows.Forms.CheckBox();
        this.label7 = new System.Windows.Forms.Label();
        this.Formular = new System.Windows.Forms.TextBox();
        this.label6 = new System.Windows.Forms.Label();
        this.tbListe = new System.Windows.Forms.TextBox();
        this.SpeicherOrt = new System.Windows.Forms.TextBox();
        this.Makro = new System.Windows.Forms.TextBox();
        this.Pfad = new System.Windows.Forms.TextBox();
        this.Bez = new System.Windows.Forms.TextBox();
        this.label18 = new System.Windows.Forms.Label();
        this.label19 = new System.Windows.Forms.Label();
        this.label20 = new System.Windows.Forms.Label();
        this.label21 = new System.Windows.Forms.Label();
        this.label22 = new System.Windows.Forms.Label();
        this.tabPage4 = new System.Windows.Forms.TabPage();
        this.pshAbort_Form = new System.Windows.Forms.Button();
        this.label10 = new System.Windows.Forms.Label();
        this.pshWordForm = new System.Windows.Forms.Button();
        this.WordForm = new System.Windows.Forms.TextBox();
        this.chkPrintComment = new System.Windows.Forms.CheckBox();
        this.vrlMacro = new System.Windows.Forms.TextBox();
        this.label5 = new System.Windows.Forms.Label();
        this.cbForm = new System.Windows.Forms.ComboBox();
        this.label4 = new System.Windows.Forms.Label();
        this.vrlName = new System.Windows.Forms.TextBox();
        this.label2 = new System.Windows.Forms.Label();
        this.vrlShortName = new System.Windows.Forms.TextBox();
        this.Label1 = new System.Windows.Forms.Label();
        this.label3 = new System.Windows.Forms.Label();
        this.Psh_SortDown = new System.Windows.Forms.Button();
        this.File_tmGenerator = new System.Windows.Forms.TextBox();
        this.Psh_SortUp = new System.Windows.Forms.Button();
        this.InsertTbToLst = new System.Windows.Forms.Button();
        this.DeleteTbFromLst = new System.Windows.Forms.Button();
        this.imageList1 = new System.Windows.Forms.ImageList(this.components);
        this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
        this.Statusbar = new System.Windows.Forms.StatusStrip();
        this.tSLangSel = new System.Windows.Forms.ToolStripDropDownButton();
        this.StatusInfo = new System.Windows.Forms.ToolStripStatusLabel();
        this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
        this.formStateSaver1 = new FormStateSaver();
        ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
        this.splitContainer1.Panel1.SuspendLayout();
        this.splitContainer1.Panel2.SuspendLayout();
        this.splitContainer1.SuspendLayout();
        this.TV_contextMenuStrip.SuspendLayout();
        this.toolStrip1.SuspendLayout();
        this.menuStrip1.SuspendLayout();
        this.tabControl1.SuspendLayout();
        this.tabPage2.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.tmEditor1)).BeginInit();
        this.LvMenu.SuspendLayout();
        this.tabPage1.SuspendLayout();
        this.tabGenerator.SuspendLayout();
        this.tabPage3.SuspendLayout();
        this.contextMenuBtnGen.SuspendLayout();
        this.contextMenuStrip1.SuspendLayout();
        this.tabPage6.SuspendLayout();
        this.tabPage4.SuspendLayout();
        this.Statusbar.SuspendLayout();
        this.SuspendLayout();
        // 
        // splitContainer1
        // 
        resources.ApplyResources(this.splitContainer1, "splitContainer1");
        this.splitContainer1.Name = "splitContainer1";
        // 
        // splitContainer1.Panel1
        // 
        this.splitContainer1.Panel1.BackColor = System.Drawing.SystemColors.Control;
        this.splitContainer1.Panel1.Controls.Add(this.TV);
        this.splitContainer1.Panel1.Controls.Add(this.toolStrip1);
        this.splitContainer1.Panel1.Controls.Add(this.splitter1);
        this.splitContainer1.Panel1.Controls.Add(this.menuStrip1);
        // 
        // splitContainer1.Panel2
        // 
        this.splitContainer1.Panel2.Controls.Add(this.tabControl1);
        // 
        // TV
        // 
        this.TV.AllowDrop = true;
        resources.ApplyResources(this.TV, "TV");
        this.TV.ContextMenuStrip = this.TV_contextMenuStrip;
        this.TV.FullRowSelect = true;
        this.TV.HideSelection = false;
        this.TV.Name = "TV";
        this.TV.ShowNodeToolTips = true;
        this.TV.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.TV_Collapsed);
        this.TV.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.TV_Expanded);
        this.TV.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.TV_ItemDrag);
        this.TV.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TV_AfterSelect);
        this.TV.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.TV_NodeMouseDoubleClick);
        this.TV.DragDrop += new System.Windows.Forms.DragEventHandler(this.TV_DragDrop);
        this.TV.DragEnter += new System.Windows.Forms.DragEventHandler(this.Event_DragEnter);
        this.TV.DragOver += new System.Windows.Forms.DragEventHandler(this.TV_DragOver);
        this.TV.Enter += new System.EventHandler(this.TV_Enter_Focus);
        this.TV.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TV_KeyDown);
        // 
        // TV_contextMenuStrip
        // 
        this.TV_contextMenuStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
        this.TV_contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bearbeitenToolStripMenuItem,
            this.toolStripMenuCheckBox,
            this.SortActCat,
            this.textbausteinWordToolStripMenuItem,
            this.tsInsertGen,
            this.textbausteinZwischenablageToolStripMenuItem,
            this.duplizierenToolStripMenuItem,
            this.vorschauToolStripMenuItem1,
            this.ausschneidenToolStripMenuItem,
            this.einfügenToolStripMenuItem,
            this.expandAllToolStripMenuItem,
            this.colapseAllToolStripMenuItem});
        this.TV_contextMenuStrip.Name = "TV_contextMenuStrip";
        resources.ApplyResources(this.TV_contextMenuStrip, "TV_contextMenuStrip");
        // 
        // bearbeitenToolStripMenuItem
        // 
        this.bearbeitenToolStripMenuItem.Name = "bearbeitenToolStripMenuItem";
        resources.ApplyResources(this.bearbeitenToolStripMenuItem, "bearbeitenToolStripMenuItem");
        this.bearbeitenToolStripMenuItem.Click += new System.EventHandler(this.Click_Edit_Edit);
        // 
        // toolStripMenuCheckBox
        // 
        this.toolStripMenuCheckBox.Image = global::texManager.Properties.Resources.Checkbox_24x;
        this.toolStripMenuCheckBox.Name = "toolStripMenuCheckBox";
        resources.ApplyResources(this.toolStripMenuCheckBox, "toolStripMenuCheckBox");
        this.toolStripMenuCheckBox.Click += new System.EventHandler(this.cm_Checkbox);
        // 
        // SortActCat
        // 
        this.SortActCat.Name = "SortActCat";
        resources.ApplyResources(this.SortActCat, "SortActCat");
        this.SortActCat.Click += new System.EventHandler(this.ev_SortActCat);
        // 
        // textbausteinWordToolStripMenuItem
        // 
        this.textbausteinWordToolStripMenuItem.Name = "textbausteinWordToolStripMenuItem";
        resources.ApplyResources(this.textbausteinWordToolStripMenuItem, "textbausteinWordToolStripMenuItem");
        this.textbausteinWordToolStripMenuItem.Click += new System.EventHandler(this.Click_InsertInDoc);
        // 
        // tsInsertGen
        // 
        this.tsInsertGen.Name = "tsInsertGen";
        resources.ApplyResources(this.tsInsertGen, "tsInsertGen");
        this.tsInsertGen.Click += new System.EventHandler(this.click_InsertGenerator);
        // 
        // textbausteinZwischenablageToolStripMenuItem
        // 
        this.textbausteinZwischenablageToolStripMenuItem.Name = "textbausteinZwischenablageToolStripMenuItem";
        resources.ApplyResources(this.textbausteinZwischenablageToolStripMenuItem, "textbausteinZwischenablageToolStripMenuItem");
        this.textbausteinZwischenablageToolStripMenuItem.Click += new System.EventHandler(this.Click_CM_CpyClp);
        // 
        // duplizierenToolStripMenuItem
        // 
        this.duplizierenToolStripMenuItem.Name = "duplizierenToolStripMenuItem";
        resources.ApplyResources(this.duplizierenToolStripMenuItem, "duplizierenToolStripMenuItem");
        this.duplizierenToolStripMenuItem.Click += new System.EventHandler(this.Click_Edit_DoubleEintrag);
        // 
        // vorschauToolStripMenuItem1
        // 
        this.vorschauToolStripMenuItem1.Name = "vorschauToolStripMenuItem1";
        resources.ApplyResources(this.vorschauToolStripMenuItem1, "vorschauToolStripMenuItem1");
        this.vorschauToolStripMenuItem1.Click += new System.EventHandler(this.treeview_Menu_Vorschau);
        // 
        // ausschneidenToolStripMenuItem
        // 
        resources.ApplyResources(this.ausschneidenToolStripMenuItem, "ausschneidenToolStripMenuItem");
        this.ausschneidenToolStripMenuItem.Name = "ausschneidenToolStripMenuItem";
        this.ausschneidenToolStripMenuItem.Click += new System.EventHandler(this.Click_TV_CutEntry);
        // 
        // einfügenToolStripMenuItem
        // 
        resources.ApplyResources(this.einfügenToolStripMenuItem, "einfügenToolStripMenuItem");
        this.einfügenToolStripMenuItem.Name = "einfügenToolStripMenuItem";
        this.einfügenToolStripMenuItem.Click += new System.EventHandler(this.Click_TV_PasteEntry);
        // 
        // expandAllToolStripMenuItem
        // 
        this.expandAllToolStripMenuItem.Name = "expandAllToolStripMenuItem";
        resources.ApplyResources(this.expandAllToolStripMenuItem, "expandAllToolStripMenuItem");
        this.expandAllToolStripMenuItem.Click += new System.EventHandler(this.Psh_ExpandAll);
        // 
        // colapseAllToolStripMenuItem
        // 
        this.colapseAllToolStripMenuItem.Name = "colapseAllToolStripMenuItem";
        resources.ApplyResources(this.colapseAllToolStripMenuItem, "colapseAllToolStripMenuItem");
        this.colapseAllToolStripMenuItem.Click += new System.EventHandler(this.Psh_CollapseAll);
        // 
        // toolStrip1
        // 
        resources.ApplyResources(this.toolStrip1, "toolStrip1");
        this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
        this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BtnInsertTb,
            this.ts_NewDoc,
            this.ts_Edit,
            this.ts_Print,
            this.ts_AddCat,
            this.ts_Search,
            this.tsSmall,
            this.InfrontStripButton,
            this.tbCheckBoxButton,
            this.ts_Split,
            this.toolStripButton});
        this.toolStrip1.Name = "toolStrip1";
        // 
        // BtnInsertTb
        // 
        this.BtnInsertTb.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        resources.ApplyResources(this.BtnInsertTb, "BtnInsertTb");
        this.BtnInsertTb.Margin = new System.Windows.Forms.Padding(0, 1, 6, 2);
        this.BtnInsertTb.Name = "BtnInsertTb";
        this.BtnInsertTb.Click += new System.EventHandler(this.Click_InsertInDoc);
        // 
        // ts_NewDoc
        // 
        this.ts_NewDoc.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        resources.ApplyResources(this.ts_NewDoc, "ts_NewDoc");
        this.ts_NewDoc.Margin = new System.Windows.Forms.Padding(0, 1, 6, 2);
        this.ts_NewDoc.Name = "ts_NewDoc";
        this.ts_NewDoc.Click += new System.EventHandler(this.Click_NewTb);
        // 
        // ts_Edit
        // 
        this.ts_Edit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.ts_Edit.Image = global::texManager.Properties.Resources.Edit_grey_32x;
        resources.ApplyResources(this.ts_Edit, "ts_Edit");
        this.ts_Edit.Margin = new System.Windows.Forms.Padding(0, 1, 6, 2);
        this.ts_Edit.Name = "ts_Edit";
        this.ts_Edit.Click += new System.EventHandler(this.Click_Edit_Edit);
        // 
        // ts_Print
        // 
        this.ts_Print.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        resources.ApplyResources(this.ts_Print, "ts_Print");
        this.ts_Print.Margin = new System.Windows.Forms.Padding(0, 1, 6, 2);
        this.ts_Print.Name = "ts_Print";
        this.ts_Print.Click += new System.EventHandler(this.ts_Print_Click);
        // 
        // ts_AddCat
        // 
        this.ts_AddCat.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        resources.ApplyResources(this.ts_AddCat, "ts_AddCat");
        this.ts_AddCat.Margin = new System.Windows.Forms.Padding(0, 1, 6, 2);
        this.ts_AddCat.Name = "ts_AddCat";
        this.ts_AddCat.Click += new System.EventHandler(this.Click_NewCategorie);
        // 
        // ts_Search
        // 
        this.ts_Search.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        resources.ApplyResources(this.ts_Search, "ts_Search");
        this.ts_Search.Margin = new System.Windows.Forms.Padding(0, 1, 6, 2);
        this.ts_Search.Name = "ts_Search";
        this.ts_Search.Click += new System.EventHandler(this.Click_Search);
        // 
        // tsSmall
        // 
        this.tsSmall.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        resources.ApplyResources(this.tsSmall, "tsSmall");
        this.tsSmall.Name = "tsSmall";
        this.tsSmall.Click += new System.EventHandler(this.tsSmall_Click);
        // 
        // InfrontStripButton
        // 
        this.InfrontStripButton.BackColor = System.Drawing.SystemColors.Control;
        resources.ApplyResources(this.InfrontStripButton, "InfrontStripButton");
        this.InfrontStripButton.CheckOnClick = true;
        this.InfrontStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.InfrontStripButton.DoubleClickEnabled = true;
        this.InfrontStripButton.Name = "InfrontStripButton";
        this.InfrontStripButton.Click += new System.EventHandler(this.Click_InFront);
        // 
        // tbCheckBoxButton
        // 
        this.tbCheckBoxButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.tbCheckBoxButton.Image = global::texManager.Properties.Resources.Checkbox_24x;
        resources.ApplyResources(this.tbCheckBoxButton, "tbCheckBoxButton");
        this.tbCheckBoxButton.Name = "tbCheckBoxButton";
        this.tbCheckBoxButton.Click += new System.EventHandler(this.CheckBoxButton_Click);
        // 
        // ts_Split
        // 
        this.ts_Split.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
        resources.ApplyResources(this.ts_Split, "ts_Split");
        this.ts_Split.Name = "ts_Split";
        this.ts_Split.Click += new System.EventHandler(this.click_Split);
        // 
        // toolStripButton
        // 
        this.toolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        resources.ApplyResources(this.toolStripButton, "toolStripButton");
        this.toolStripButton.Name = "toolStripButton";
        this.toolStripButton.Click += new System.EventHandler(this.toolStripButton2_Click);
        // 
        // splitter1
        // 
        resources.ApplyResources(this.splitter1, "splitter1");
        this.splitter1.Name = "splitter1";
        this.splitter1.TabStop = false;
        // 
        // menuStrip1
        // 
        this.menuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
        this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DateiMenuItem,
            this.EditToolStripMenuItem,
            this.OptionsMenuItem,
            this.toolStripMenuItem1});
        this.menuStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
        resources.ApplyResources(this.menuStrip1, "menuStrip1");
        this.menuStrip1.Name = "menuStrip1";
        // 
        // DateiMenuItem
        // 
        this.DateiMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OpenTBDbMenuItem,
            this.NewTbDbMenuItem,
            this.PrintMenuItem,
            this.ImportDocsMenuItem,
            this.LinkDocsMenuItem,
            this.LinkDocsDir,
            this.toolStripSeparator1,
            this.UpdateTbDbMenuItem,
            this.QuitMenuItem});
        this.DateiMenuItem.Name = "DateiMenuItem";
        resources.ApplyResources(this.DateiMenuItem, "DateiMenuItem");
        // 
        // OpenTBDbMenuItem
        // 
        resources.ApplyResources(this.OpenTBDbMenuItem, "OpenTBDbMenuItem");
        this.OpenTBDbMenuItem.Name = "OpenTBDbMenuItem";
        this.OpenTBDbMenuItem.Click += new System.EventHandler(this.Click_PshChangeDb);
        // 
        // NewTbDbMenuItem
        // 
        this.NewTbDbMenuItem.Name = "NewTbDbMenuItem";
        resources.ApplyResources(this.NewTbDbMenuItem, "NewTbDbMenuItem");
        this.NewTbDbMenuItem.Click += new System.EventHandler(this.PshNewTb);
        // 
        // PrintMenuItem
        // 
        this.PrintMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PrintActTb,
            this.toolStripSeparator9,
            this.PrintCat});
        resources.ApplyResources(this.PrintMenuItem, "PrintMenuItem");
        this.PrintMenuItem.Name = "PrintMenuItem";
        this.PrintMenuItem.Click += new System.EventHandler(this.Psh_Print);
        // 
        // PrintActTb
        // 
        this.PrintActTb.Name = "PrintActTb";
        resources.ApplyResources(this.PrintActTb, "PrintActTb");
        this.PrintActTb.Click += new System.EventHandler(this.ev_printActTb);
        // 
        // toolStripSeparator9
        // 
        resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
        this.toolStripSeparator9.Name = "toolStripSeparator9";
        // 
        // PrintCat
        // 
        this.PrintCat.Name = "PrintCat";
        resources.ApplyResources(this.PrintCat, "PrintCat");
        this.PrintCat.Click += new System.EventHandler(this.ev_printCat);
        // 
        // ImportDocsMenuItem
        // 
        this.ImportDocsMenuItem.Name = "ImportDocsMenuItem";
        resources.ApplyResources(this.ImportDocsMenuItem, "ImportDocsMenuItem");
        this.ImportDocsMenuItem.Click += new System.EventHandler(this.Psh_ImportDocs);
        // 
        // LinkDocsMenuItem
        // 
        this.LinkDocsMenuItem.Name = "LinkDocsMenuItem";
        resources.ApplyResources(this.LinkDocsMenuItem, "LinkDocsMenuItem");
        this.LinkDocsMenuItem.Click += new System.EventHandler(this.Psh_LinkDocs);
        // 
        // LinkDocsDir
        // 
        this.LinkDocsDir.Name = "LinkDocsDir";
        resources.ApplyResources(this.LinkDocsDir, "LinkDocsDir");
        this.LinkDocsDir.Click += new System.EventHandler(this.Psh_LinkDir);
        // 
        // toolStripSeparator1
        // 
        resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
        this.toolStripSeparator1.Name = "toolStripSeparator1";
        // 
        // UpdateTbDbMenuItem
        // 
        resources.ApplyResources(this.UpdateTbDbMenuItem, "UpdateTbDbMenuItem");
        this.UpdateTbDbMenuItem.Name = "UpdateTbDbMenuItem";
        this.UpdateTbDbMenuItem.Click += new System.EventHandler(this.Psh_UpdateTextDb);
        // 
        // QuitMenuItem
        // 
        this.QuitMenuItem.Name = "QuitMenuItem";
        resources.ApplyResources(this.QuitMenuItem, "QuitMenuItem");
        this.QuitMenuItem.Click += new System.EventHandler(this.Psh_ClosePrg);
        // 
        // EditToolStripMenuItem
        // 
        this.EditToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CutMenuItem,
            this.PasteMenuItem,
            this.DuplicateMenuItem,
            this.toolStripSeparator3,
            this.SearchMenuItem,
            this.toolStripSeparator2,
            this.InsertTbMenuItem,
            this.CopyClpMenuItem,
            this.NewCatMenuItem,
            this.NewTbMenuItem,
            this.NewTbListMenuItem,
            this.NewForm,
            this.EditMenuItem,
            this.DelMenuItem,
            this.toolStripSeparator4,
            this.WordFormAct,
            this.tsRefresh,
            this.toolStripSeparator5,
            this.docBuilderToolStripMenuItem});
        this.EditToolStripMenuItem.Name = "EditToolStripMenuItem";
        resources.ApplyResources(this.EditToolStripMenuItem, "EditToolStripMenuItem");
        // 
        // CutMenuItem
        // 
        this.CutMenuItem.Name = "CutMenuItem";
        resources.ApplyResources(this.CutMenuItem, "CutMenuItem");
        this.CutMenuItem.Click += new System.EventHandler(this.Psh_CutEntry);
        // 
        // PasteMenuItem
        // 
        resources.ApplyResources(this.PasteMenuItem, "PasteMenuItem");
        this.PasteMenuItem.Name = "PasteMenuItem";
        this.PasteMenuItem.Click += new System.EventHandler(this.Psh_PasteEntry);
        // 
        // DuplicateMenuItem
        // 
        this.DuplicateMenuItem.Name = "DuplicateMenuItem";
        resources.ApplyResources(this.DuplicateMenuItem, "DuplicateMenuItem");
        this.DuplicateMenuItem.Click += new System.EventHandler(this.Click_Edit_DoubleEintrag);
        // 
        // toolStripSeparator3
        // 
        resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
        this.toolStripSeparator3.Name = "toolStripSeparator3";
        // 
        // SearchMenuItem
        // 
        resources.ApplyResources(this.SearchMenuItem, "SearchMenuItem");
        this.SearchMenuItem.Name = "SearchMenuItem";
        this.SearchMenuItem.Click += new System.EventHandler(this.Click_Search);
        // 
        // toolStripSeparator2
        // 
        resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
        this.toolStripSeparator2.Name = "toolStripSeparator2";
        // 
        // InsertTbMenuItem
        // 
        resources.ApplyResources(this.InsertTbMenuItem, "InsertTbMenuItem");
        this.InsertTbMenuItem.Name = "InsertTbMenuItem";
        this.InsertTbMenuItem.Click += new System.EventHandler(this.Click_InsertInDoc);
        // 
        // CopyClpMenuItem
        // 
        resources.ApplyResources(this.CopyClpMenuItem, "CopyClpMenuItem");
        this.CopyClpMenuItem.Name = "CopyClpMenuItem";
        this.CopyClpMenuItem.Click += new System.EventHandler(this.Click_CopyClp);
        // 
        // NewCatMenuItem
        // 
        resources.ApplyResources(this.NewCatMenuItem, "NewCatMenuItem");
        this.NewCatMenuItem.Name = "NewCatMenuItem";
        this.NewCatMenuItem.Click += new System.EventHandler(this.Click_NewCategorie);
        // 
        // NewTbMenuItem
        // 
        this.NewTbMenuItem.Name = "NewTbMenuItem";
        resources.ApplyResources(this.NewTbMenuItem, "NewTbMenuItem");
        this.NewTbMenuItem.Click += new System.EventHandler(this.Click_NewTb);
        // 
        // NewTbListMenuItem
        // 
        this.NewTbListMenuItem.Name = "NewTbListMenuItem";
        resources.ApplyResources(this.NewTbListMenuItem, "NewTbListMenuItem");
        this.NewTbListMenuItem.Click += new System.EventHandler(this.Mnu_New_Template);
        // 
        // NewForm
        // 
        this.NewForm.Name = "NewForm";
        resources.ApplyResources(this.NewForm, "NewForm");
        this.NewForm.Click += new System.EventHandler(this.Click_NewForm);
        // 
        // EditMenuItem
        // 
        this.EditMenuItem.Name = "EditMenuItem";
        resources.ApplyResources(this.EditMenuItem, "EditMenuItem");
        this.EditMenuItem.Click += new System.EventHandler(this.Click_Edit_Edit);
        // 
        // DelMenuItem
        // 
        resources.ApplyResources(this.DelMenuItem, "DelMenuItem");
        this.DelMenuItem.Name = "DelMenuItem";
        this.DelMenuItem.Click += new System.EventHandler(this.Click_Edit_Del);
        // 
        // toolStripSeparator4
        // 
        resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
        this.toolStripSeparator4.Name = "toolStripSeparator4";
        // 
        // WordFormAct
        // 
        this.WordFormAct.Image = global::texManager.Properties.Resources.BuildSelection_32x;
        this.WordFormAct.Name = "WordFormAct";
        resources.ApplyResources(this.WordFormAct, "WordFormAct");
        this.WordFormAct.Click += new System.EventHandler(this.mnu_wordformact);
        // 
        // tsRefresh
        // 
        resources.ApplyResources(this.tsRefresh, "tsRefresh");
        this.tsRefresh.Name = "tsRefresh";
        this.tsRefresh.Click += new System.EventHandler(this.tsRefresh_Click);
        // 
        // toolStripSeparator5
        // 
        resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
        this.toolStripSeparator5.Name = "toolStripSeparator5";
        // 
        // docBuilderToolStripMenuItem
        // 
        resources.ApplyResources(this.docBuilderToolStripMenuItem, "docBuilderToolStripMenuItem");
        this.docBuilderToolStripMenuItem.Name = "docBuilderToolStripMenuItem";
        // 
        // OptionsMenuItem
        // 
        this.OptionsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SettingMenuItem,
            this.ChkUpdateMenuItem,
            this.toolStripSeparator6,
            this.SaveWinMenuItem,
            this.toolStripSeparator7,
            this.RegisterMenuItem,
            this.toolStripSeparator8,
            this.ReorgMenuItem});
        this.OptionsMenuItem.Name = "OptionsMenuItem";
        resources.ApplyResources(this.OptionsMenuItem, "OptionsMenuItem");
        // 
        // SettingMenuItem
        // 
        this.SettingMenuItem.Name = "SettingMenuItem";
        resources.ApplyResources(this.SettingMenuItem, "SettingMenuItem");
        this.SettingMenuItem.Click += new System.EventHandler(this.Click_Einstellungen);
        // 
        // ChkUpdateMenuItem
        // 
        resources.ApplyResources(this.ChkUpdateMenuItem, "ChkUpdateMenuItem");
        this.ChkUpdateMenuItem.Name = "ChkUpdateMenuItem";
        // 
        // toolStripSeparator6
        // 
        resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
        this.toolStripSeparator6.Name = "toolStripSeparator6";
        // 
        // SaveWinMenuItem
        // 
        this.SaveWinMenuItem.Name = "SaveWinMenuItem";
        resources.ApplyResources(this.SaveWinMenuItem, "SaveWinMenuItem");
        this.SaveWinMenuItem.Click += new System.EventHandler(this.LocationSave_Click);
        // 
        // toolStripSeparator7
        // 
        resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
        this.toolStripSeparator7.Name = "toolStripSeparator7";
        // 
        // RegisterMenuItem
        // 
        this.RegisterMenuItem.Name = "RegisterMenuItem";
        resources.ApplyResources(this.RegisterMenuItem, "RegisterMenuItem");
        this.RegisterMenuItem.Click += new System.EventHandler(this.Click_Registrierung);
        // 
        // toolStripSeparator8
        // 
        resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
        this.toolStripSeparator8.Name = "toolStripSeparator8";
        // 
        // ReorgMenuItem
        // 
        this.ReorgMenuItem.Name = "ReorgMenuItem";
        resources.ApplyResources(this.ReorgMenuItem, "ReorgMenuItem");
        this.ReorgMenuItem.Click += new System.EventHandler(this.Click_Reorganisation);
        // 
        // toolStripMenuItem1
        // 
        this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.webseiteToolStripMenuItem,
            this.helpCenterToolStripMenuItem,
            this.supportToolStripMenuItem,
            this.infoToolStripMenuItem});
        this.toolStripMenuItem1.Name = "toolStripMenuItem1";
        resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
        // 
        // webseiteToolStripMenuItem
        // 
        this.webseiteToolStripMenuItem.Name = "webseiteToolStripMenuItem";
        resources.ApplyResources(this.webseiteToolStripMenuItem, "webseiteToolStripMenuItem");
        this.webseiteToolStripMenuItem.Click += new System.EventHandler(this.click_tmWebsite);
        // 
        // helpCenterToolStripMenuItem
        // 
        this.helpCenterToolStripMenuItem.Name = "helpCenterToolStripMenuItem";
        resources.ApplyResources(this.helpCenterToolStripMenuItem, "helpCenterToolStripMenuItem");
        this.helpCenterToolStripMenuItem.Click += new System.EventHandler(this.click_HelpCenter);
        // 
        // supportToolStripMenuItem
        // 
        this.supportToolStripMenuItem.Name = "supportToolStripMenuItem";
        resources.ApplyResources(this.supportToolStripMenuItem, "supportToolStripMenuItem");
        this.supportToolStripMenuItem.Click += new System.EventHandler(this.click_Support);
        // 
        // infoToolStripMenuItem
        // 
        this.infoToolStripMenuItem.Name = "infoToolStripMenuItem";
        resources.ApplyResources(this.infoToolStripMenuItem, "infoToolStripMenuItem");
        this.infoToolStripMenuItem.Click += new System.EventHandler(this.Mnu_Info_Click);
        // 
        // tabControl1
        // 
        this.tabControl1.Controls.Add(this.tabPage2);
        this.tabControl1.Controls.Add(this.tabPage1);
        resources.ApplyResources(this.tabControl1, "tabControl1");
        this.tabControl1.HotTrack = true;
        this.tabControl1.Multiline = true;
        this.tabControl1.Name = "tabControl1";
        this.tabControl1.SelectedIndex = 0;
        this.tabControl1.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
        this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.Tab_Sel_Change);
        // 
        // tabPage2
        // 
        this.tabPage2.BackColor = System.Drawing.Color.Transparent;
        resources.ApplyResources(this.tabPage2, "tabPage2");
        this.tabPage2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.tabPage2.Controls.Add(this.tmEditor1);
        this.tabPage2.Controls.Add(this.richEdit);
        this.tabPage2.Controls.Add(this.KbLV);
        this.tabPage2.Name = "tabPage2";
        // 
        // tmEditor1
        // 
        resources.ApplyResources(this.tmEditor1, "tmEditor1");
        this.tmEditor1.Name = "tmEditor1";
        this.tmEditor1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("tmEditor1.OcxState")));
        this.toolTip1.SetToolTip(this.tmEditor1, resources.GetString("tmEditor1.ToolTip"));
        this.tmEditor1.NotifyCtrlReady += new System.EventHandler(this.tmEditor1_NotifyCtrlReady);
        // 
        // richEdit
        // 
        resources.ApplyResources(this.richEdit, "richEdit");
        this.richEdit.Cursor = System.Windows.Forms.Cursors.Default;
        this.richEdit.Name = "richEdit";
        this.richEdit.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ev_MouseClick_richEdit);
        // 
        // KbLV
        // 
        this.KbLV.Activation = System.Windows.Forms.ItemActivation.OneClick;
        this.KbLV.AllowColumnReorder = true;
        resources.ApplyResources(this.KbLV, "KbLV");
        this.KbLV.CheckBoxes = true;
        this.KbLV.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
        this.KbLV.ContextMenuStrip = this.LvMenu;
        this.KbLV.Cursor = System.Windows.Forms.Cursors.Default;
        this.KbLV.FullRowSelect = true;
        this.KbLV.HideSelection = false;
        this.KbLV.MultiSelect = false;
        this.KbLV.Name = "KbLV";
        this.KbLV.UseCompatibleStateImageBehavior = false;
        this.KbLV.View = System.Windows.Forms.View.Details;
        this.KbLV.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.KbLV_ItemCheck);
        this.KbLV.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.KbLV__RetrieveVirtualItem);
        this.KbLV.Enter += new System.EventHandler(this.KbLV_Enter_Focus);
        this.KbLV.Leave += new System.EventHandler(this.KbLV_Leave_Focus);
        // 
        // columnHeader1
        // 
        resources.ApplyResources(this.columnHeader1, "columnHeader1");
        // 
        // LvMenu
        // 
        this.LvMenu.ImageScalingSize = new System.Drawing.Size(24, 24);
        this.LvMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.vorschauToolStripMenuItem,
            this.MenuItem1,
            this.vprschauTextbausteinlisteToolStripMenuItem});
        this.LvMenu.Name = "LvMenu";
        resources.ApplyResources(this.LvMenu, "LvMenu");
        // 
        // vorschauToolStripMenuItem
        // 
        resources.ApplyResources(this.vorschauToolStripMenuItem, "vorschauToolStripMenuItem");
        this.vorschauToolStripMenuItem.Name = "vorschauToolStripMenuItem";
        this.vorschauToolStripMenuItem.Click += new System.EventHandler(this.Click_Cnt_Menu_Vorschau);
        // 
        // MenuItem1
        // 
        this.MenuItem1.CheckOnClick = true;
        this.MenuItem1.Name = "MenuItem1";
        resources.ApplyResources(this.MenuItem1, "MenuItem1");
        this.MenuItem1.Click += new System.EventHandler(this.listview_Menu_CheckedChanged);
        // 
        // vprschauTextbausteinlisteToolStripMenuItem
        // 
        resources.ApplyResources(this.vprschauTextbausteinlisteToolStripMenuItem, "vprschauTextbausteinlisteToolStripMenuItem");
        this.vprschauTextbausteinlisteToolStripMenuItem.Name = "vprschauTextbausteinlisteToolStripMenuItem";
        this.vprschauTextbausteinlisteToolStripMenuItem.Click += new System.EventHandler(this.listview_Menu_VorschauTbl);
        // 
        // tabPage1
        // 
        this.tabPage1.BackColor = System.Drawing.Color.Transparent;
        this.tabPage1.Controls.Add(this.PshBtnEdit);
        this.tabPage1.Controls.Add(this.tabGenerator);
        this.tabPage1.Controls.Add(this.Psh_SortDown);
        this.tabPage1.Controls.Add(this.File_tmGenerator);
        this.tabPage1.Controls.Add(this.Psh_SortUp);
        this.tabPage1.Controls.Add(this.InsertTbToLst);
        this.tabPage1.Controls.Add(this.DeleteTbFromLst);
        this.tabPage1.ForeColor = System.Drawing.SystemColors.ControlText;
        resources.ApplyResources(this.tabPage1, "tabPage1");
        this.tabPage1.Name = "tabPage1";
        // 
        // PshBtnEdit
        // 
        resources.ApplyResources(this.PshBtnEdit, "PshBtnEdit");
        this.PshBtnEdit.Name = "PshBtnEdit";
        this.toolTip1.SetToolTip(this.PshBtnEdit, resources.GetString("PshBtnEdit.ToolTip"));
        this.PshBtnEdit.UseVisualStyleBackColor = true;
        this.PshBtnEdit.Click += new System.EventHandler(this.Click_Psh_Edit_PrvGen);
        // 
        // tabGenerator
        // 
        resources.ApplyResources(this.tabGenerator, "tabGenerator");
        this.tabGenerator.Controls.Add(this.tabPage3);
        this.tabGenerator.Controls.Add(this.tabPage5);
        this.tabGenerator.Controls.Add(this.tabPage6);
        this.tabGenerator.Controls.Add(this.tabPage4);
        this.tabGenerator.Multiline = true;
        this.tabGenerator.Name = "tabGenerator";
        this.tabGenerator.SelectedIndex = 0;
        this.tabGenerator.Selected += new System.Windows.Forms.TabControlEventHandler(this.Tab_Sel_Change_Down);
        // 
        // tabPage3
        // 
        this.tabPage3.BackColor = System.Drawing.SystemColors.Control;
        this.tabPage3.Controls.Add(this.splitButton1);
        this.tabPage3.Controls.Add(this.btnExcel);
        this.tabPage3.Controls.Add(this.LV);
        this.tabPage3.Controls.Add(this.btnSaveVrl);
        this.tabPage3.Controls.Add(this.PshGenUpdate);
        this.tabPage3.Controls.Add(this.btnSaveDok);
        this.tabPage3.Controls.Add(this.btnNewList);
        this.tabPage3.Controls.Add(this.btnOpenFile);
        this.tabPage3.Controls.Add(this.btnOpenDok);
        resources.ApplyResources(this.tabPage3, "tabPage3");
        this.tabPage3.Name = "tabPage3";
        this.toolTip2.SetToolTip(this.tabPage3, resources.GetString("tabPage3.ToolTip"));
        // 
        // splitButton1
        // 
        resources.ApplyResources(this.splitButton1, "splitButton1");
        this.splitButton1.Image = global::texManager.Properties.Resources.Output_32x;
        this.splitButton1.Menu = this.contextMenuBtnGen;
        this.splitButton1.Name = "splitButton1";
        this.toolTip1.SetToolTip(this.splitButton1, resources.GetString("splitButton1.ToolTip"));
        this.splitButton1.UseCompatibleTextRendering = true;
        this.splitButton1.UseVisualStyleBackColor = true;
        this.splitButton1.Click += new System.EventHandler(this.Click_Generate);
        // 
        // contextMenuBtnGen
        // 
        this.contextMenuBtnGen.ImageScalingSize = new System.Drawing.Size(24, 24);
        this.contextMenuBtnGen.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem2});
        this.contextMenuBtnGen.Name = "contextMenuBtnGen";
        resources.ApplyResources(this.contextMenuBtnGen, "contextMenuBtnGen");
        // 
        // toolStripMenuItem2
        // 
        this.toolStripMenuItem2.Name = "toolStripMenuItem2";
        resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
        this.toolStripMenuItem2.Click += new System.EventHandler(this.Psh_GenVorschau);
        // 
        // btnExcel
        // 
        resources.ApplyResources(this.btnExcel, "btnExcel");
        this.btnExcel.Name = "btnExcel";
        this.toolTip1.SetToolTip(this.btnExcel, resources.GetString("btnExcel.ToolTip"));
        this.btnExcel.UseVisualStyleBackColor = true;
        this.btnExcel.Click += new System.EventHandler(this.click_ExcelCreator);
        // 
        // LV
        // 
        this.LV.Activation = System.Windows.Forms.ItemActivation.OneClick;
        this.LV.AllowColumnReorder = true;
        resources.ApplyResources(this.LV, "LV");
        this.LV.CheckBoxes = true;
        this.LV.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Textbaustein});
        this.LV.ContextMenuStrip = this.contextMenuStrip1;
        this.LV.Cursor = System.Windows.Forms.Cursors.Default;
        this.LV.FullRowSelect = true;
        this.LV.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
        this.LV.HideSelection = false;
        this.LV.MultiSelect = false;
        this.LV.Name = "LV";
        this.LV.UseCompatibleStateImageBehavior = false;
        this.LV.View = System.Windows.Forms.View.Details;
        this.LV.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.LV_ItemCheck);
        this.LV.Enter += new System.EventHandler(this.LV_Enter_Focus);
        this.LV.Leave += new System.EventHandler(this.LV_Leave_Focus);
        // 
        // Textbaustein
        // 
        resources.ApplyResources(this.Textbaustein, "Textbaustein");
        // 
        // contextMenuStrip1
        // 
        this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
        this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OpenLastList,
            this.toolStripPrintTbListe,
            this.toolStripSeparator10,
            this.geheZuTextbausteinToolStripMenuItem});
        this.contextMenuStrip1.Name = "contextMenuStrip1";
        resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
        // 
        // OpenLastList
        // 
        this.OpenLastList.Name = "OpenLastList";
        resources.ApplyResources(this.OpenLastList, "OpenLastList");
        this.OpenLastList.Click += new System.EventHandler(this.click_LoadGenList);
        // 
        // toolStripPrintTbListe
        // 
        resources.ApplyResources(this.toolStripPrintTbListe, "toolStripPrintTbListe");
        this.toolStripPrintTbListe.Name = "toolStripPrintTbListe";
        this.toolStripPrintTbListe.Click += new System.EventHandler(this.click_PrintTbListe);
        // 
        // toolStripSeparator10
        // 
        resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
        this.toolStripSeparator10.Name = "toolStripSeparator10";
        // 
        // geheZuTextbausteinToolStripMenuItem
        // 
        resources.ApplyResources(this.geheZuTextbausteinToolStripMenuItem, "geheZuTextbausteinToolStripMenuItem");
        this.geheZuTextbausteinToolStripMenuItem.Name = "geheZuTextbausteinToolStripMenuItem";
        this.geheZuTextbausteinToolStripMenuItem.Click += new System.EventHandler(this.geheZuTextbausteinToolStripMenuItem_Click);
        // 
        // btnSaveVrl
        // 
        resources.ApplyResources(this.btnSaveVrl, "btnSaveVrl");
        this.btnSaveVrl.Name = "btnSaveVrl";
        this.toolTip1.SetToolTip(this.btnSaveVrl, resources.GetString("btnSaveVrl.ToolTip"));
        this.btnSaveVrl.UseVisualStyleBackColor = true;
        this.btnSaveVrl.Click += new System.EventHandler(this.Psh_KBTVorlage);
        // 
        // PshGenUpdate
        // 
        resources.ApplyResources(this.PshGenUpdate, "PshGenUpdate");
        this.PshGenUpdate.Name = "PshGenUpdate";
        this.toolTip1.SetToolTip(this.PshGenUpdate, resources.GetString("PshGenUpdate.ToolTip"));
        this.PshGenUpdate.UseVisualStyleBackColor = true;
        this.PshGenUpdate.Click += new System.EventHandler(this.PshUpdate_click);
        // 
        // btnSaveDok
        // 
        resources.ApplyResources(this.btnSaveDok, "btnSaveDok");
        this.btnSaveDok.Name = "btnSaveDok";
        this.toolTip1.SetToolTip(this.btnSaveDok, resources.GetString("btnSaveDok.ToolTip"));
        this.btnSaveDok.UseVisualStyleBackColor = true;
        this.btnSaveDok.Click += new System.EventHandler(this.Click_SaveDok);
        // 
        // btnNewList
        // 
        resources.ApplyResources(this.btnNewList, "btnNewList");
        this.btnNewList.Name = "btnNewList";
        this.toolTip1.SetToolTip(this.btnNewList, resources.GetString("btnNewList.ToolTip"));
        this.btnNewList.UseVisualStyleBackColor = true;
        this.btnNewList.Click += new System.EventHandler(this.psh_NewList);
        // 
        // btnOpenFile
        // 
        resources.ApplyResources(this.btnOpenFile, "btnOpenFile");
        this.btnOpenFile.Name = "btnOpenFile";
        this.toolTip1.SetToolTip(this.btnOpenFile, resources.GetString("btnOpenFile.ToolTip"));
        this.btnOpenFile.UseVisualStyleBackColor = true;
        this.btnOpenFile.Click += new System.EventHandler(this.OpenFile_Click);
        // 
        // btnOpenDok
        // 
        resources.ApplyResources(this.btnOpenDok, "btnOpenDok");
        this.btnOpenDok.Name = "btnOpenDok";
        this.toolTip1.SetToolTip(this.btnOpenDok, resources.GetString("btnOpenDok.ToolTip"));
        this.btnOpenDok.UseVisualStyleBackColor = true;
        this.btnOpenDok.Click += new System.EventHandler(this.PshOpenDok_Click);
        // 
        // tabPage5
        // 
        resources.ApplyResources(this.tabPage5, "tabPage5");
        this.tabPage5.Name = "tabPage5";
        this.tabPage5.UseVisualStyleBackColor = true;
        this.tabPage5.Enter += new System.EventHandler(this.ev_Editor_Enter);
        this.tabPage5.Leave += new System.EventHandler(this.ev_Editor_Leave);
        // 
        // tabPage6
        // 
        resources.ApplyResources(this.tabPage6, "tabPage6");
        this.tabPage6.BackColor = System.Drawing.SystemColors.Control;
        this.tabPage6.Controls.Add(this.Datum);
        this.tabPage6.Controls.Add(this.label12);
        this.tabPage6.Controls.Add(this.Com_Attach);
        this.tabPage6.Controls.Add(this.label11);
        this.tabPage6.Controls.Add(this.Kurzbez);
        this.tabPage6.Controls.Add(this.label9);
        this.tabPage6.Controls.Add(this.lbDepend);
        this.tabPage6.Controls.Add(this.label8);
        this.tabPage6.Controls.Add(this.chkDL);
        this.tabPage6.Controls.Add(this.chkPH);
        this.tabPage6.Controls.Add(this.label7);
        this.tabPage6.Controls.Add(this.Formular);
        this.tabPage6.Controls.Add(this.label6);
        this.tabPage6.Controls.Add(this.tbListe);
        this.tabPage6.Controls.Add(this.SpeicherOrt);
        this.tabPage6.Controls.Add(this.Makro);
        this.tabPage6.Controls.Add(this.Pfad);
        this.tabPage6.Controls.Add(this.Bez);
        this.tabPage6.Controls.Add(this.label18);
        this.tabPage6.Controls.Add(this.label19);
        this.tabPage6.Controls.Add(this.label20);
        this.tabPage6.Controls.Add(this.label21);
        this.tabPage6.Controls.Add(this.label22);
        this.tabPage6.Name = "tabPage6";
        // 
        // Datum
        // 
        resources.ApplyResources(this.Datum, "Datum");
        this.Datum.Name = "Datum";
        // 
        // label12
        // 
        resources.ApplyResources(this.label12, "label12");
        this.label12.Name = "label12";
        // 
        // Com_Attach
        // 
        resources.ApplyResources(this.Com_Attach, "Com_Attach");
        this.Com_Attach.Name = "Com_Attach";
        this.Com_Attach.ReadOnly = true;
        // 
        // label11
        // 
        resources.ApplyResources(this.label11, "label11");
        this.label11.Name = "label11";
        // 
        // Kurzbez
        // 
        resources.ApplyResources(this.Kurzbez, "Kurzbez");
        this.Kurzbez.Name = "Kurzbez";
        // 
        // label9
        // 
        resources.ApplyResources(this.label9, "label9");
        this.label9.Name = "label9";
        // 
        // lbDepend
        // 
        this.lbDepend.FormattingEnabled = true;
        resources.ApplyResources(this.lbDepend, "lbDepend");
        this.lbDepend.Name = "lbDepend";
        // 
        // label8
        // 
        resources.ApplyResources(this.label8, "label8");
        this.label8.Name = "label8";
        // 
        // chkDL
        // 
        resources.ApplyResources(this.chkDL, "chkDL");
        this.chkDL.Name = "chkDL";
        this.chkDL.UseVisualStyleBackColor = true;
        // 
        // chkPH
        // 
        resources.ApplyResources(this.chkPH, "chkPH");
        this.chkPH.Name = "chkPH";
        this.chkPH.UseVisualStyleBackColor = true;
        // 
        // label7
        // 
        resources.ApplyResources(this.label7, "label7");
        this.label7.Name = "label7";
        // 
        // Formular
        // 
        resources.ApplyResources(this.Formular, "Formular");
        this.Formular.Name = "Formular";
        // 
        // label6
        // 
        resources.ApplyResources(this.label6, "label6");
        this.label6.Name = "label6";
        // 
        // tbListe
        // 
        resources.ApplyResources(this.tbListe, "tbListe");
        this.tbListe.Name = "tbListe";
        // 
        // SpeicherOrt
        // 
        resources.ApplyResources(this.SpeicherOrt, "SpeicherOrt");
        this.SpeicherOrt.Name = "SpeicherOrt";
        // 
        // Makro
        // 
        resources.ApplyResources(this.Makro, "Makro");
        this.Makro.Name = "Makro";
        // 
        // Pfad
        // 
        resources.ApplyResources(this.Pfad, "Pfad");
        this.Pfad.Name = "Pfad";
        // 
        // Bez
        // 
        resources.ApplyResources(this.Bez, "Bez");
        this.Bez.Name = "Bez";
        // 
        // label18
        // 
        resources.ApplyResources(this.label18, "label18");
        this.label18.Name = "label18";
        // 
        // label19
        // 
        resources.ApplyResources(this.label19, "label19");
        this.label19.Name = "label19";
        // 
        // label20
        // 
        resources.ApplyResources(this.label20, "label20");
        this.label20.Name = "label20";
        // 
        // label21
        // 
        resources.ApplyResources(this.label21, "label21");
        this.label21.Name = "label21";
        // 
        // label22
        // 
        resources.ApplyResources(this.label22, "label22");
        this.label22.Name = "label22";
        // 
        // tabPage4
        // 
        resources.ApplyResources(this.tabPage4, "tabPage4");
        this.tabPage4.BackColor = System.Drawing.SystemColors.Control;
        this.tabPage4.Controls.Add(this.pshAbort_Form);
        this.tabPage4.Controls.Add(this.label10);
        this.tabPage4.Controls.Add(this.pshWordForm);
        this.tabPage4.Controls.Add(this.WordForm);
        this.tabPage4.Controls.Add(this.chkPrintComment);
        this.tabPage4.Controls.Add(this.vrlMacro);
        this.tabPage4.Controls.Add(this.label5);
        this.tabPage4.Controls.Add(this.cbForm);
        this.tabPage4.Controls.Add(this.label4);
        this.tabPage4.Controls.Add(this.vrlName);
        this.tabPage4.Controls.Add(this.label2);
        this.tabPage4.Controls.Add(this.vrlShortName);
        this.tabPage4.Controls.Add(this.Label1);
        this.tabPage4.Controls.Add(this.label3);
        this.tabPage4.Name = "tabPage4";
        this.toolTip2.SetToolTip(this.tabPage4, resources.GetString("tabPage4.ToolTip"));
        this.tabPage4.Leave += new System.EventHandler(this.Vorlage_Tab_Leave);
        // 
        // pshAbort_Form
        // 
        this.pshAbort_Form.ForeColor = System.Drawing.Color.DarkRed;
        resources.ApplyResources(this.pshAbort_Form, "pshAbort_Form");
        this.pshAbort_Form.Name = "pshAbort_Form";
        this.pshAbort_Form.UseVisualStyleBackColor = true;
        this.pshAbort_Form.Click += new System.EventHandler(this.click_AbortWForm);
        // 
        // label10
        // 
        resources.ApplyResources(this.label10, "label10");
        this.label10.Name = "label10";
        // 
        // pshWordForm
        // 
        resources.ApplyResources(this.pshWordForm, "pshWordForm");
        this.pshWordForm.Name = "pshWordForm";
        this.pshWordForm.UseVisualStyleBackColor = true;
        this.pshWordForm.Click += new System.EventHandler(this.click_WordForm);
        // 
        // WordForm
        // 
        resources.ApplyResources(this.WordForm, "WordForm");
        this.WordForm.Name = "WordForm";
        // 
        // chkPrintComment
        // 
        resources.ApplyResources(this.chkPrintComment, "chkPrintComment");
        this.chkPrintComment.Name = "chkPrintComment";
        this.chkPrintComment.UseVisualStyleBackColor = true;
        this.chkPrintComment.Click += new System.EventHandler(this.Click_ChkPrintComment);
        // 
        // vrlMacro
        // 
        resources.ApplyResources(this.vrlMacro, "vrlMacro");
        this.vrlMacro.Name = "vrlMacro";
        // 
        // label5
        // 
        resources.ApplyResources(this.label5, "label5");
        this.label5.Name = "label5";
        // 
        // cbForm
        // 
        this.cbForm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbForm.FormattingEnabled = true;
        resources.ApplyResources(this.cbForm, "cbForm");
        this.cbForm.Name = "cbForm";
        // 
        // label4
        // 
        resources.ApplyResources(this.label4, "label4");
        this.label4.Name = "label4";
        // 
        // vrlName
        // 
        resources.ApplyResources(this.vrlName, "vrlName");
        this.vrlName.Name = "vrlName";
        // 
        // label2
        // 
        resources.ApplyResources(this.label2, "label2");
        this.label2.Name = "label2";
        // 
        // vrlShortName
        // 
        resources.ApplyResources(this.vrlShortName, "vrlShortName");
        this.vrlShortName.Name = "vrlShortName";
        // 
        // Label1
        // 
        resources.ApplyResources(this.Label1, "Label1");
        this.Label1.Name = "Label1";
        // 
        // label3
        // 
        resources.ApplyResources(this.label3, "label3");
        this.label3.Name = "label3";
        // 
        // Psh_SortDown
        // 
        resources.ApplyResources(this.Psh_SortDown, "Psh_SortDown");
        this.Psh_SortDown.Name = "Psh_SortDown";
        this.Psh_SortDown.UseVisualStyleBackColor = true;
        this.Psh_SortDown.Click += new System.EventHandler(this.Click_BtnDown);
        // 
        // File_tmGenerator
        // 
        resources.ApplyResources(this.File_tmGenerator, "File_tmGenerator");
        this.File_tmGenerator.BackColor = System.Drawing.SystemColors.Control;
        this.File_tmGenerator.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.File_tmGenerator.Name = "File_tmGenerator";
        // 
        // Psh_SortUp
        // 
        resources.ApplyResources(this.Psh_SortUp, "Psh_SortUp");
        this.Psh_SortUp.Name = "Psh_SortUp";
        this.Psh_SortUp.UseVisualStyleBackColor = true;
        this.Psh_SortUp.Click += new System.EventHandler(this.Click_BtnUp);
        // 
        // InsertTbToLst
        // 
        resources.ApplyResources(this.InsertTbToLst, "InsertTbToLst");
        this.InsertTbToLst.Name = "InsertTbToLst";
        this.InsertTbToLst.UseVisualStyleBackColor = true;
        this.InsertTbToLst.Click += new System.EventHandler(this.Click_InsertTL);
        // 
        // DeleteTbFromLst
        // 
        resources.ApplyResources(this.DeleteTbFromLst, "DeleteTbFromLst");
        this.DeleteTbFromLst.Name = "DeleteTbFromLst";
        this.DeleteTbFromLst.UseVisualStyleBackColor = true;
        this.DeleteTbFromLst.Click += new System.EventHandler(this.Click_DeleteTb);
        // 
        // imageList1
        // 
        this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
        this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
        this.imageList1.Images.SetKeyName(0, "copy.ico");
        this.imageList1.Images.SetKeyName(1, "EditDocument.png");
        this.imageList1.Images.SetKeyName(2, "PublishMajorVersion.png");
        this.imageList1.Images.SetKeyName(3, "Zoom_32x32.png");
        this.imageList1.Images.SetKeyName(4, "042b_AddCategory_32x32_72.png");
        this.imageList1.Images.SetKeyName(5, "126_Edit_32x32_72.png");
        this.imageList1.Images.SetKeyName(6, "Multiple_Selection.png");
        this.imageList1.Images.SetKeyName(7, "printer.ico");
        this.imageList1.Images.SetKeyName(8, "document.ico");
        this.imageList1.Images.SetKeyName(9, "112_DownArrowShort_Orange.ico");
        this.imageList1.Images.SetKeyName(10, "174_magnify_uncompressed.ico");
        this.imageList1.Images.SetKeyName(11, "112_ArrowCurve_Blue_Left_32x42_72.png");
        this.imageList1.Images.SetKeyName(12, "1435_ClipBoard.png");
        this.imageList1.Images.SetKeyName(13, "OpenPH.bmp");
        this.imageList1.Images.SetKeyName(14, "copy.png");
        // 
        // toolTip1
        // 
        this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
        // 
        // Statusbar
        // 
        this.Statusbar.ImageScalingSize = new System.Drawing.Size(24, 24);
        this.Statusbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tSLangSel,
            this.StatusInfo});
        resources.ApplyResources(this.Statusbar, "Statusbar");
        this.Statusbar.Name = "Statusbar";
        // 
        // tSLangSel
        // 
        resources.ApplyResources(this.tSLangSel, "tSLangSel");
        this.tSLangSel.Name = "tSLangSel";
        this.tSLangSel.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.Click_DD_Selected);
        // 
        // StatusInfo
        // 
        this.StatusInfo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
        this.StatusInfo.Name = "StatusInfo";
        resources.ApplyResources(this.StatusInfo, "StatusInfo");
        this.StatusInfo.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
        // 
        // formStateSaver1
        // 
        this.formStateSaver1.FormToSave = this;
        // 
        // Form1
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.Statusbar);
        this.Controls.Add(this.splitContainer1);
        this.MainMenuStrip = this.menuStrip1;
        this.Name = "Form1";
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
        this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormClosed_Event);
        this.splitContainer1.Panel1.ResumeLayout(false);
        this.splitContainer1.Panel1.PerformLayout();
        this.splitContainer1.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
        this.splitContainer1.ResumeLayout(false);
        this.TV_contextMenuStrip.ResumeLayout(false);
        this.toolStrip1.ResumeLayout(false);
        this.toolStrip1.PerformLayout();
        this.menuStrip1.ResumeLayout(false);
        this.menuStrip1.PerformLayout();
        this.tabControl1.ResumeLayout(false);
        this.tabPage2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.tmEditor1)).EndInit();
        this.LvMenu.ResumeLayout(false);
        this.tabPage1.ResumeLayout(false);
        this.tabPage1.PerformLayout();
        this.tabGenerator.ResumeLayout(false);
        this.tabPage3.ResumeLayout(false);
        this.tabPage3.PerformLayout();
        this.contextMenuBtnGen.ResumeLayout(false);
        this.contextMenuStrip1.ResumeLayout(false);
        this.tabPage6.ResumeLayout(false);
        this.tabPage6.PerformLayout();
        this.tabPage4.ResumeLayout(false);
        this.tabPage4.PerformLayout();
        this.Statusbar.ResumeLayout(false);
        this.Statusbar.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

      }
   }
}
