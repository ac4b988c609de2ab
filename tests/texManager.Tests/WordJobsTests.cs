using System;
using System.Data;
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
                var chk = env.Query("select KURZBEZ, CHK from tmGenerator order by SORT", env.UserPath).Rows.Cast<DataRow>();
                Assert.Equal(new[] { "A:1", "B:0" }, chk.Select(r => r[0].ToString().Trim() + ":" + r[1].ToString().Trim()));
            }
            finally { Office.RunningObjects.Revoke(xl); End(); }
        }
    }
}
