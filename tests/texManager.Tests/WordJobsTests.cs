using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using tManager;
using Xunit;

namespace texManager.Tests
{
    public class WordJobsTests
    {
        // The user's running Word with one open document (the Word stand-in), quit after the test.
        static dynamic StartWord()
        {
            dynamic word = Activator.CreateInstance(Office.RunningObjects.GetTypeFromProgID("Word.Application"));
            word.Documents.Add();
            return word;
        }

        static void Click(Form1 f, string name)
        {
            object c = typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(f);
            if (c is ToolStripItem item) item.PerformClick(); else ((Button)c).PerformClick();
        }

        static TreeNode Node(Form1 f, string text) => f.TV.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == text);

        // Blocks A "Alpha ||B||" (with placeholders) and B "Beta"; returns the NR of A.
        static int AddAB(TestEnv env)
        {
            env.CreateDatabase();
            int a = env.AddBlock(-1, "A", "A", "Alpha ||B||");
            env.AddBlock(-1, "B", "B", "Beta");
            TestEnv.Sql(env.DbPath, "UPDATE [Test] SET PH = '1' WHERE NR = :nr", "nr", a);
            return a;
        }

        [Fact]
        public void InsertBlock_WritesTextWithPlaceholderReplacedIntoOpenDocument()
        {
            using (var env = new TestEnv())
            {
                AddAB(env);
                dynamic word = StartWord();
                try
                {
                    Form1 f = env.Start();
                    env.Run(() => f.TV.SelectedNode = Node(f, "A"));
                    env.Run(() => Click(f, "BtnInsertTb"));
                    Assert.Equal("Alpha Beta", ((string)word.ActiveDocument.Content.Text).Trim());
                }
                finally { word.Quit(); }
            }
        }
    }
}
