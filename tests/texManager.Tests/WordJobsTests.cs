/*
 * Runs Form1's Word and Excel jobs (inserting a block into the user's document, generating,
 * previewing, printing a category, reading content controls, the Excel creator) and reads back the
 * text, files and macro logs they leave. Every fact calls Start for a new TestEnv with blocks A
 * and B and ends with End in finally, so a failed assertion still disposes the environment. The
 * user's document is read from the .content.txt written beside Word's active document, and line
 * endings are normalized before comparing. Generator tests first add A and B through ListAB, which
 * writes ticked tmGenerator rows in the user database and reloads the form's list.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using tManager;
using Xunit;

namespace texManager.Tests
{
    // Word and Excel jobs run through Form1's handlers against the stand-ins of stubs/Office;
    // the documents, files and macro logs they leave are read back.
    public class WordJobsTests
    {
        /// <summary>
        /// Includes NonPublic, so private handlers and controls of Form1 can be reached by name.
        /// </summary>
        const BindingFlags All = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// Set in Start rather than a constructor, so each fact can choose macros and dependencies
        /// before the form opens.
        /// </summary>
        TestEnv env;
        Form1 f;

        // Blocks A "Alpha ||B||" (placeholders on) and B "Beta"; a fresh start (the user's Word not yet reached).
        void Start(string makroA = "", string makroB = "", string abhaengA = "")
        {
            env = new TestEnv();
            env.CreateDatabase();
            // Both blocks sit at top level (parent -1); A's text names B through the ||B||
            // placeholder.
            int a = env.AddBlock(-1, "A", "A", "Alpha ||B||");
            int b = env.AddBlock(-1, "B", "B", "Beta");
            // PH '1' turns placeholders on for A; macro and dependency default to empty strings.
            TestEnv.Sql(env.DbPath, "UPDATE [Test] SET PH = '1', WORDMAKRO = :m, ABHAENG = :d WHERE NR = :nr", "m", makroA, "d", abhaengA, "nr", a);
            TestEnv.Sql(env.DbPath, "UPDATE [Test] SET WORDMAKRO = :m WHERE NR = :nr", "m", makroB, "nr", b);
            // the editor stores every block with FORM 0
            TestEnv.Sql(env.DbPath, "UPDATE [Test] SET FORM = 0");
            // Generated documents are saved into env.Root/docs, which must exist first.
            env.Ini("PFADE", "DOKUMENTE", Path.Combine(env.Root, "docs"));
            Directory.CreateDirectory(Path.Combine(env.Root, "docs"));
            ((dynamic)Office.RunningObjects.GetActiveObject("Word.Application")).Quit();
            // the files of an earlier run's documents, whose names a new run gives again
            foreach (string old in Directory.GetFiles(Path.GetTempPath(), "Dokument*.*")) File.Delete(old);
            f = env.Start();
            // Messages shown while starting are dropped, so only dialogs of the job itself are
            // checked.
            env.Dialogs.Clear();
        }

        void End() => env.Dispose();

        // A file the Word stand-in writes beside the active document of the user's Word (unsaved, so in the temp folder).
        string UserFile(string ext) => Path.Combine(Path.GetTempPath(),
            (string)((dynamic)Office.RunningObjects.GetActiveObject("Word.Application")).ActiveDocument.Name + ext);

        // The text of the user's document, then "[Variables]" and its variables, as its file holds them.
        string UserDoc() => Lines(File.ReadAllText(UserFile(".content.txt")));

        /// <summary>
        /// The form itself is passed as sender with EventArgs.Empty.
        /// </summary>
        void Click(string handler) =>
            env.Run(() => typeof(Form1).GetMethod(handler, All).Invoke(f, new object[] { f, EventArgs.Empty }));

        T Ctl<T>(string name) => (T)typeof(Form1).GetField(name, All).GetValue(f);

        /// <summary>
        /// Looks only at the root's direct children, so blocks inside a category can't be found
        /// this way.
        /// </summary>
        TreeNode Node(string text) => f.TV.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == text);

        // A and B added to the generator list as the user does, both ticked.
        void ListAB()
        {
            foreach (string n in new[] { "A", "B" })
            {
                // Each block is selected and added through the list handler, as the user would.
                f.TV.SelectedNode = Node(n);
                Click("Click_InsertTL");
            }
            // Ticks every generator row directly in the user database; FillTab1 then reloads the
            // list so the form sees them.
            TestEnv.Sql(env.UserPath, "UPDATE tmGenerator SET CHK = '1'");
            env.Run(() => f.FillTab1("tmGenerator"));
        }

        /// <summary>
        /// Turns CRLF and CR into LF and trims outer newlines, e.g. "\r\nAlpha\r\n" becomes
        /// "Alpha".
        /// </summary>
        static string Lines(string s) => s.Replace("\r\n", "\n").Replace('\r', '\n').Trim('\n');

        [Fact]
        public void InsertBlock_PutsTextWithPlaceholderReplacedIntoTheUsersDocument_AndRunsThePlaceholdersMacro()
        {
            // M1 is B's macro, and B is the placeholder inside A.
            Start(makroB: "M1");
            try
            {
                // the placeholder's macro runs in the editor's Word, on the block's document shown there
                env.Run(() => f.tabControl1.SelectTab(f.tabPage2));
                env.Run(() => f.TV.SelectedNode = Node("A"));
                // Taken before the insert: the placeholder's macro is logged against this
                // document.
                string shown = f.tmEditor1.GetDocumentFullName();
                Click("Click_InsertInDoc");
                Assert.Equal("Alpha Beta", UserDoc());
                Assert.Empty(env.Dialogs);
                // ||B|| became B's text "Beta", and only M1 ran.
                Assert.Equal(new[] { "M1" }, File.ReadAllLines(shown + ".macros.log"));
            }
            finally { End(); }
        }

        [Fact]
        public void InsertBlock_WritesThePlusPlaceholdersInnerTextInItsPlace()
        {
            Start();
            try
            {
                // A "+" placeholder writes its inner text literally, so "||+XY||" becomes "XY".
                TestEnv.Sql(env.DbPath, "UPDATE [Test] SET TXT = :t WHERE KUERZEL = 'A'", "t", System.Text.Encoding.UTF8.GetBytes("Alpha ||+XY||"));
                env.Run(() => f.TV.SelectedNode = Node("A"));
                Click("Click_InsertInDoc");
                Assert.Equal("Alpha XY", UserDoc());
            }
            finally { End(); }
        }

        [Fact]
        public void SearchInsert_PutsTheHitIntoTheUsersDocument()
        {
            Start();
            try
            {
                env.Run(() => f.TV.SelectedNode = Node("A"));
                // Scripts the search dialog opened by SearchMenuItem: search titles for "B", take
                // the first hit, insert it, then close.
                DialogTests.On<Suchen>(env, d =>
                {
                    DialogTests.Get<RadioButton>(d, "rdBez").Checked = true;
                    d.Suche.Text = "B";
                    DialogTests.Get<ListView>(d, "lvSuche").Items[0].Selected = true;
                    DialogTests.Click(d, "pshInsert");
                    DialogTests.Click(d, "btnAbort");
                });
                env.Run(() => DialogTests.Click(f, "SearchMenuItem"));
                Assert.Equal("Beta", UserDoc());
            }
            finally { End(); }
        }

        [Fact]
        public void DropDownBlock_TypesTheTickedLinesIntoTheUsersDocument()
        {
            Start();
            try
            {
                int d = env.AddBlock(-1, "D", "D", "", "5");
                // COMMENT holds the lines separated by "/>".
                TestEnv.Sql(env.DbPath, "UPDATE [Test] SET FORM = 0, COMMENT = 'Zeile eins/>Zeile zwei/>Zeile drei' WHERE NR = :nr", "nr", d);
                // The tree is refilled so the new block D appears.
                env.Run(() => f.FillTV(f.TV));
                env.Run(() => f.TV.SelectedNode = Node("D"));
                DialogTests.On<KombiList>(env, k =>
                {
                    // First and third lines ticked; they are inserted one after the other with
                    // nothing between them.
                    k.LV.Items[0].Checked = k.LV.Items[2].Checked = true;
                    DialogTests.Click(k, "PshInsert");
                });
                Click("Click_InsertInDoc");
                Assert.Equal("Zeile einsZeile drei", UserDoc());
            }
            finally { End(); }
        }

        [Fact]
        public void Generate_SavesHeaderNamedDocumentWithTextsInOrderAndMacroLog()
        {
            // A's macro "+VorA" is logged without its plus, before B's "NachB".
            Start("+VorA", "NachB");
            try
            {
                ListAB();
                Ctl<TextBox>("vrlName").Text = "Out";
                Click("Click_Generate");
                string doc = Path.Combine(env.Root, "docs", "Out.docx");
                // The file is named from vrlName; A with B substituted comes first, then B on a
                // line of its own.
                Assert.Equal("Alpha Beta\nBeta", Lines(File.ReadAllText(doc)));
                Assert.Equal(new[] { "VorA", "NachB" }, File.ReadAllLines(doc + ".macros.log"));
            }
            finally { End(); }
        }

        [Fact]
        public void Generate_WithUnmetDependency_StopsWithMessageAndNoDocument()
        {
            // A requires "Gamma" with NR 77, which is in neither the list nor the database.
            Start(abhaengA: "Gamma|77");
            try
            {
                ListAB();
                Ctl<TextBox>("vrlName").Text = "Out";
                Click("Click_Generate");
                Assert.Contains(env.Dialogs, d => d.Contains("missing") && d.Contains("Gamma"));
                Assert.False(File.Exists(Path.Combine(env.Root, "docs", "Out.docx")));
            }
            finally { End(); }
        }

        [Fact]
        public void Preview_ShowsAssembledTextInEditor()
        {
            Start();
            try
            {
                ListAB();
                string shown = null;
                // Captures the editor's document text when the first dialog appears, then cancels
                // it.
                env.Answer = (dlg, text) =>
                {
                    shown = ((dynamic)f.tmEditor1.ActiveDocument()).Content.Text;
                    return DialogResult.Cancel;
                };
                Click("Psh_GenVorschau");
                Assert.Equal("Alpha Beta\nBeta", Lines(shown));
                // The preview is held in tmp_genPreview.docx.
                Assert.EndsWith("tmp_genPreview.docx", f.tmEditor1.GetDocumentFullName());
            }
            finally { End(); }
        }

        [Fact]
        public void InsertCombinationWithTmAllPrg_PastesTheAssembledTextAndLeavesTheEditorOnThePreviewTab()
        {
            Start();
            try
            {
                string dir = Path.Combine(env.Root, "kombi");
                Directory.CreateDirectory(dir);
                foreach (string ext in new[] { ".adt", ".adm", ".adi" })
                    File.Copy(Path.Combine(TestEnv.WorkDir, "tbListe" + ext), Path.Combine(dir, "tbListe" + ext));
                foreach (int nr in new[] { 1, 2 })
                    TestEnv.Sql(dir, "INSERT INTO tbListe (TBNR, SORT, BEZ, NR, DBNAME, CHK) VALUES (:nr, :nr, :bez, :nr, 'Test', '1')", "nr", nr, "bez", nr == 1 ? "A" : "B");
                using (var z = new Ionic.Zip.ZipFile())
                {
                    // AddDirectory with an empty name puts the list's files at the archive root.
                    z.AddDirectory(dir, "");
                    z.Save(dir + ".zip");
                }
                int k = env.AddRow(-1, "X", "Kombi", "KO", File.ReadAllBytes(dir + ".zip"), "2");
                // WORDMAKRO 'TMALLPRG' makes the insert assemble the whole list, giving the same
                // text as generating.
                TestEnv.Sql(env.DbPath, "UPDATE [Test] SET WORDMAKRO = 'TMALLPRG', FORM = 0 WHERE NR = :nr", "nr", k);
                env.Run(() => f.FillTV(f.TV));
                env.Run(() => f.TV.SelectedNode = Node("Kombi"));
                Click("Click_InsertInDoc");
                Assert.Equal("Alpha Beta\nBeta", UserDoc());
                // After the job the editor is back on tabPage2.
                Assert.Same(f.tabPage2, f.tmEditor1.Parent);
            }
            finally { End(); }
        }

        [Fact]
        public void PrintCategory_LogsOnePrintMacroPerChildInNfOrder()
        {
            Start();
            try
            {
                int kat = env.AddCategory("K");
                int a = env.AddBlock(kat, "Eins", "E1", "eins");
                // A heading row with no text or type between the two blocks.
                int h = env.AddRow(kat, "", "Kapitel", "", null, "");
                int b = env.AddBlock(kat, "Zwei", "Z2", "zwei");
                // NF = 10 - NR reverses creation order, e.g. NRs 5, 6, 7 get NFs 5, 4, 3, so
                // printing runs Zwei, Kapitel, Eins.
                TestEnv.Sql(env.DbPath, "UPDATE [Test] SET NF = 10 - NR WHERE PARNR = :k", "k", kat);
                env.Run(() => f.FillTV(f.TV));
                env.Run(() => f.TV.SelectedNode = Node("K"));
                Click("ev_printCat");
                // Keeps the first two tab-separated fields of each log line, joined with "|".
                var lines = File.ReadAllLines(UserFile(".macros.log")).Select(l => string.Join("|", l.Split('\t').Take(2))).ToArray();
                // A block's second field holds its title and short code joined by a literal \r\n.
                Assert.Equal(new[] { "tm_print_Baustein|Zwei \\r\\nZ2", "tm_print_NeuKat|Kapitel", "tm_print_Baustein|Eins \\r\\nE1" }, lines);
            }
            finally { End(); }
        }

        [Fact]
        public void DocumentCreator_WritesContentControlsAsVariablesOfTheOpenDocument()
        {
            Start();
            try
            {
                // Template of a content control: {0} tag, {1} properties, {2} shown text.
                string sdt = "<w:sdt><w:sdtPr><w:tag w:val=\"{0}\"/>{1}</w:sdtPr><w:sdtContent><w:r><w:t>{2}</w:t></w:r></w:sdtContent></w:sdt>";
                // +Name shows "Muster" and refers to glossary part P1, +Ort shows its placeholder
                // text, +Agb is a ticked checkbox.
                string body = string.Format(sdt, "+Name", "<w:placeholder><w:docPart w:val=\"P1\"/></w:placeholder><w:text/>", "Muster") + string.Format(sdt, "+Ort", "<w:showingPlcHdr/><w:text/>", "Ort eingeben")
                    + string.Format(sdt, "+Agb", "<w14:checkbox><w14:checked w14:val=\"1\"/></w14:checkbox>", "\u2612");
                string docx = Path.Combine(env.Root, "Vorlage.docx");
                using (var zip = new Ionic.Zip.ZipFile())
                {
                    string ns = "xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:w14=\"http://schemas.microsoft.com/office/word/2010/wordml\"";
                    zip.AddEntry("word/document.xml", "<w:document " + ns + "><w:body><w:p>" + body + "</w:p></w:body></w:document>");
                    // The glossary gives part P1 its placeholder text "Name eingeben".
                    zip.AddEntry("word/glossary/document.xml", "<w:glossaryDocument " + ns + "><w:docParts><w:docPart><w:docPartPr><w:name w:val=\"P1\"/></w:docPartPr><w:docPartBody><w:p><w:r><w:t>Name eingeben</w:t></w:r></w:p></w:docPartBody></w:docPart></w:docParts></w:glossaryDocument>");
                    zip.Save(docx);
                }
                env.Answer = (dlg, text) =>
                {
                    // When the editing dialog opens, the placeholder "Ort eingeben" is replaced by
                    // "Bonn" in the editor text.
                    if (dlg is DocEditor)
                    {
                        var box = (TextBox)f.tmEditor1.Controls[0];
                        box.Select(box.Text.IndexOf("Ort eingeben"), "Ort eingeben".Length);
                        box.SelectedText = "Bonn";
                    }
                    // File dialogs are recognised by their owner field; the path is typed into the
                    // name box and the open button pressed.
                    object owner = dlg.GetType().GetField("owner", All)?.GetValue(dlg);
                    if (!(owner is FileDialog)) return DialogResult.Yes;
                    ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", All).GetValue(owner)).Text = docx;
                    ((Button)typeof(FileDialog).GetField("openSaveButton", All).GetValue(owner)).PerformClick();
                    return DialogResult.None;
                };
                Click("mnu_wordformact");
                // Variable names are the tags without the plus; the ticked checkbox becomes TRUE.
                Assert.Equal("[Variables]\nName=Muster\nOrt=Bonn\nAgb=TRUE", UserDoc());
            }
            finally { End(); }
        }

        [Fact]
        public void ExcelJob_WithoutExcelSaysSo_WithTheUsersWorkbookTicksMarkedRowsAndAddsUnlistedOnes()
        {
            Start();
            try
            {
                env.Run(() => f.TV.SelectedNode = Node("A"));
                Click("Click_InsertTL");
                // A is in the list but left unticked.
                TestEnv.Sql(env.UserPath, "UPDATE tmGenerator SET CHK = '0'");
                Click("click_ExcelCreator");
                // The first run finds no workbook and shows a message naming Excel.
                Assert.Contains(env.Dialogs, d => d.Contains("Excel"));
                string csv = Path.Combine(env.Root, "sheet.csv");
                // A is marked with X and B with 1; B is not yet in the list, and the "Ende" row
                // has no ID.
                File.WriteAllLines(csv, new[] { "Titel;TB-ID;TB-SELECT", "Alpha;A;X", "Beta;B;1", "Ende;;" });
                Environment.SetEnvironmentVariable("EXCEL_WORKBOOK", csv);
                Click("click_ExcelCreator");
                // the job refreshes the list from tmGenerator
                Assert.Equal(new[] { "A:True", "B:True" }, f.LV.Items.Cast<ListViewItem>().Select(i => i.Text + ":" + i.Checked));
            }
            finally
            {
                // Clears the variable and the running Excel object so later tests start without a
                // workbook.
                Environment.SetEnvironmentVariable("EXCEL_WORKBOOK", null);
                if (Office.RunningObjects.IsRunning("Excel.Application")) Office.RunningObjects.Revoke(Office.RunningObjects.GetActiveObject("Excel.Application"));
                End();
            }
        }
    }
}
