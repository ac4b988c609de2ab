using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using tManager;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace texManager.Tests
{
    // Word and Excel jobs (issue 10) run through Form1's handlers against the stand-ins of stubs/Office;
    // the documents, files and macro logs they leave are read back.
    public class WordJobsTests
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        TestEnv env;
        Form1 f;
        dynamic word;

        // Blocks A "Alpha ||B||" (placeholders on) and B "Beta", the user's Word running with a document open.
        void Start(string makroA = "", string makroB = "", string abhaengA = "")
        {
            env = new TestEnv();
            env.CreateDatabase();
            int a = env.AddBlock(-1, "A", "A", "Alpha ||B||");
            int b = env.AddBlock(-1, "B", "B", "Beta");
            TestEnv.Sql(env.DbPath, "UPDATE [Test] SET PH = '1', WORDMAKRO = :m, ABHAENG = :d WHERE NR = :nr", "m", makroA, "d", abhaengA, "nr", a);
            TestEnv.Sql(env.DbPath, "UPDATE [Test] SET WORDMAKRO = :m WHERE NR = :nr", "m", makroB, "nr", b);
            // the editor stores every block with FORM 0
            TestEnv.Sql(env.DbPath, "UPDATE [Test] SET FORM = 0");
            env.Ini("PFADE", "DOKUMENTE", Path.Combine(env.Root, "docs"));
            Directory.CreateDirectory(Path.Combine(env.Root, "docs"));
            if (Office.RunningObjects.IsRunning("Word.Application"))
                ((dynamic)Office.RunningObjects.GetActiveObject("Word.Application")).Quit();
            word = Activator.CreateInstance(Office.RunningObjects.GetTypeFromProgID("Word.Application"));
            word.Documents.Add();
            f = env.Start();
        }

        void End()
        {
            word.Quit();
            env.Dispose();
        }

        void Click(string handler) =>
            env.Run(() => typeof(Form1).GetMethod(handler, All).Invoke(f, new object[] { f, EventArgs.Empty }));

        T Ctl<T>(string name) => (T)typeof(Form1).GetField(name, All).GetValue(f);

        TreeNode Node(string text) => f.TV.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == text);

        // A and B added to the generator list as the user does, both ticked.
        void ListAB()
        {
            foreach (string n in new[] { "A", "B" })
            {
                f.TV.SelectedNode = Node(n);
                Click("Click_InsertTL_dG");
            }
            TestEnv.Sql(env.UserPath, "UPDATE tmGenerator SET CHK = '1'");
            env.Run(() => f.FillTab1("tmGenerator"));
        }

        static string Lines(string s) => s.Replace("\r\n", "\n").Replace('\r', '\n').Trim('\n');

        [Fact]
        public void InsertBlock_WritesTextWithPlaceholderReplacedIntoOpenDocument()
        {
            Start();
            try
            {
                env.Run(() => f.TV.SelectedNode = Node("A"));
                Click("Click_InsertInDoc");
                Assert.Equal("Alpha Beta", Lines((string)word.ActiveDocument.Content.Text));
            }
            finally { End(); }
        }

        [Fact]
        public void Generate_SavesHeaderNamedDocumentWithTextsInOrderAndMacroLog()
        {
            Start("+VorA", "NachB");
            try
            {
                ListAB();
                Ctl<TextBox>("vrlName").Text = "Out";
                Click("Click_Generate");
                string doc = Path.Combine(env.Root, "docs", "Out.docx");
                Assert.Equal("Alpha Beta\nBeta", Lines(File.ReadAllText(doc)));
                Assert.Equal(new[] { "VorA", "NachB" }, File.ReadAllLines(doc + ".macros.log"));
            }
            finally { End(); }
        }

        [Fact]
        public void Generate_WithUnmetDependency_StopsWithMessageAndNoDocument()
        {
            Start(abhaengA: "Gamma|77");
            try
            {
                ListAB();
                Ctl<TextBox>("vrlName").Text = "Out";
                Click("Click_Generate");
                Assert.Contains(env.Dialogs, d => d.Contains("missing") && d.Contains("Gamma"));
                Assert.False(File.Exists(Path.Combine(env.Root, "docs", "Out.docx")));
                Assert.Equal("", Lines((string)word.ActiveDocument.Content.Text));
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
                env.Answer = (dlg, text) =>
                {
                    shown = ((dynamic)f.tmEditor1.ActiveDocument()).Content.Text;
                    return DialogResult.Cancel;
                };
                Click("Psh_GenVorschau");
                Assert.Equal("Alpha Beta\nBeta", Lines(shown));
                Assert.EndsWith("tmp_genPreview.docx", f.tmEditor1.GetDocumentFullName());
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
                int h = env.AddRow(kat, "", "Kapitel", "", null, "");
                int b = env.AddBlock(kat, "Zwei", "Z2", "zwei");
                TestEnv.Sql(env.DbPath, "UPDATE [Test] SET NF = 10 - NR WHERE PARNR = :k", "k", kat);
                env.Run(() => f.FillTV(f.TV));
                env.Run(() => f.TV.SelectedNode = Node("K"));
                Click("ev_printCat");
                string log = Path.Combine(Path.GetTempPath(), (string)word.ActiveDocument.Name + ".macros.log");
                var lines = File.ReadAllLines(log).Select(l => string.Join("|", l.Split('\t').Take(2))).ToArray();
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
                string sdt = "<w:sdt><w:sdtPr><w:tag w:val=\"{0}\"/>{1}</w:sdtPr><w:sdtContent><w:r><w:t>{2}</w:t></w:r></w:sdtContent></w:sdt>";
                string body = string.Format(sdt, "+Name", "<w:placeholder><w:docPart w:val=\"P1\"/></w:placeholder><w:text/>", "Muster") + string.Format(sdt, "+Ort", "<w:showingPlcHdr/><w:text/>", "Ort eingeben")
                    + string.Format(sdt, "+Agb", "<w14:checkbox><w14:checked w14:val=\"1\"/></w14:checkbox>", "\u2612");
                string docx = Path.Combine(env.Root, "Vorlage.docx");
                using (var zip = new Ionic.Zip.ZipFile())
                {
                    string ns = "xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:w14=\"http://schemas.microsoft.com/office/word/2010/wordml\"";
                    zip.AddEntry("word/document.xml", "<w:document " + ns + "><w:body><w:p>" + body + "</w:p></w:body></w:document>");
                    zip.AddEntry("word/glossary/document.xml", "<w:glossaryDocument " + ns + "><w:docParts><w:docPart><w:docPartPr><w:name w:val=\"P1\"/></w:docPartPr><w:docPartBody><w:p><w:r><w:t>Name eingeben</w:t></w:r></w:p></w:docPartBody></w:docPart></w:docParts></w:glossaryDocument>");
                    zip.Save(docx);
                }
                env.Answer = (dlg, text) =>
                {
                    object owner = dlg.GetType().GetField("owner", All)?.GetValue(dlg);
                    if (!(owner is FileDialog)) return DialogResult.Yes;
                    ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", All).GetValue(owner)).Text = docx;
                    ((Button)typeof(FileDialog).GetField("openSaveButton", All).GetValue(owner)).PerformClick();
                    return DialogResult.None;
                };
                Click("mnu_wordformact");
                dynamic vars = word.ActiveDocument.Variables;
                Assert.Equal(new[] { "Muster", " ", "TRUE" }, new[] { "Name", "Ort", "Agb" }.Select(n => (string)vars[n].Value));
            }
            finally { End(); }
        }

        [Fact]
        public void ExcelJob_TicksTheRowsTheSheetMarks()
        {
            Start();
            var xl = new Excel.Application();
            try
            {
                ListAB();
                TestEnv.Sql(env.UserPath, "UPDATE tmGenerator SET CHK = '0'");
                string csv = Path.Combine(env.Root, "sheet.csv");
                File.WriteAllLines(csv, new[] { "Titel;TB-ID;TB-SELECT", "Alpha;A;X", "Beta;B;", "Ende;;" });
                xl.ActiveWorkbook = new Excel.Workbook(csv);
                Click("click_ExcelCreator");
                // the job refreshes the list from tmGenerator
                Assert.Equal(new[] { "A:True", "B:False" }, f.LV.Items.Cast<ListViewItem>().Select(i => i.Text + ":" + i.Checked));
            }
            finally { Office.RunningObjects.Revoke(xl); End(); }
        }
    }
}
