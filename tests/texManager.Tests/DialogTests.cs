// Dialog jobs (issue 11): each dialog opened from the main window as a user opens it, its job read back.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using tManager;
using Xunit;

namespace texManager.Tests
{
    public class DialogTests
    {
        const BindingFlags BF = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        static T Get<T>(object o, string name) => (T)o.GetType().GetField(name, BF).GetValue(o);

        static void Click(object o, string name)
        {
            object c = Get<object>(o, name);
            if (c is ToolStripItem item) item.PerformClick(); else ((Button)c).PerformClick();
        }

        // Answers the first modal window of type T with act (which clicks its buttons); others as env.Answer did.
        static void On<T>(TestEnv env, Action<T> act) where T : Form
        {
            var before = env.Answer;
            bool done = false;
            env.Answer = (f, text) =>
            {
                if (f is T t && !done) { done = true; act(t); return DialogResult.None; }
                return f is T ? DialogResult.None : before(f, text);
            };
        }

        static void Type(Form1 f, string text) => ((TextBox)f.tmEditor1.Controls[0]).Text = text;

        static TreeNode Select(Form1 f, string path)
        {
            TreeNode node = f.TV.Nodes[0];
            foreach (string part in path.Split('/'))
            {
                node.Expand();
                node = node.Nodes.Cast<TreeNode>().First(n => n.Text == part);
            }
            node.Expand();
            f.TV.SelectedNode = node;
            return node;
        }

        static TestEnv Library(out int kat, out int tb)
        {
            var env = new TestEnv();
            env.CreateDatabase();
            kat = env.AddCategory("Briefe");
            tb = env.AddBlock(kat, "Gruss", "GR", "Mit freundlichen Gruessen");
            env.Start();
            return env;
        }

        [Fact]
        public void NewBlock_SavedFromEditTb_IsInTableAndTree()
        {
            using (var env = Library(out int kat, out int tb))
            {
                Form1 f = env.Form;
                Select(f, "Briefe");
                On<EditTb>(env, d =>
                {
                    Get<TextBox>(d, "Bez").Text = "Anrede";
                    Get<TextBox>(d, "Kurzbez").Text = "AN";
                    Get<TextBox>(d, "Schlagwort").Text = "Brief";
                    Type(f, "Sehr geehrte Damen und Herren");
                    Click(d, "PshSave");
                });
                env.Run(() => Click(f, "NewTbMenuItem"));

                DataRow row = env.Query("select * from [Test] where BEZ = 'Anrede'").Rows.Cast<DataRow>().Single();
                Assert.Equal(kat, Convert.ToInt32(row["PARNR"]));
                Assert.Equal("X", row["TXTFLD"].ToString());
                Assert.Equal("AN", row["KUERZEL"].ToString().TrimEnd());
                Assert.Equal("Brief", row["SW"].ToString().TrimEnd());
                Assert.Contains("Sehr geehrte", System.Text.Encoding.UTF8.GetString((byte[])row["TXT"]));
                Assert.Contains(Select(f, "Briefe").Nodes.Cast<TreeNode>(), n => n.Text == "Anrede" && n.Tag.ToString() == row["NR"].ToString());
            }
        }

        [Fact]
        public void NewBlock_WithShortNameInUse_IsRefusedWhenUserSaysNo()
        {
            using (var env = Library(out int kat, out int tb))
            {
                Form1 f = env.Form;
                Select(f, "Briefe/Gruss");
                env.Answer = (d, text) => text.Contains("already exists") ? DialogResult.No : DialogResult.Yes;
                On<EditTb>(env, d =>
                {
                    Get<TextBox>(d, "Bez").Text = "Gruss 2";
                    Get<TextBox>(d, "Kurzbez").Text = "gr";
                    Click(d, "PshSave");
                    Click(d, "PshAbort");
                });
                env.Run(() => Click(f, "NewTbMenuItem"));

                Assert.Contains(env.Dialogs, d => d.Contains("already exists"));
                Assert.Equal(2, env.Query("select * from [Test]").Rows.Count);
            }
        }
    }
}
