/*
 * Checks how the main window starts under different conditions: a first start with a database, no
 * database at all, a .gfil argument, an ended or unreadable demo period, a registration file, the
 * help menu, and start modes 1 and 2, which place and remove tmCPWordCtrl.dotm. Each test uses its
 * own TestEnv and seeds the ini, files or database before env.Start. It then checks the form's
 * state, the dialogs the start raised, and the files left in the user folder.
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
    public class StartTests
    {
        [Fact]
        public void FirstStart_ShowsDemoNotice_CreatesUserFolder_AndFillsTree()
        {
            using (var env = new TestEnv())
            {
                // The database gets a category holding one block, an empty category and one
                // top-level block, so the tree shows both kinds of node.
                env.CreateDatabase();
                int kat = env.AddCategory("Briefe");
                env.AddBlock(kat, "Gruss", "GR", "Mit freundlichen Gruessen");
                env.AddCategory("Vertraege");
                env.AddBlock(-1, "Datum", "DA", "heute");

                // With no INSTDAT in the ini yet, the start shows the demo notice, writes the
                // install date and creates the list tables in the user folder.
                Form1 f = env.Start();

                Assert.False(f.IsDisposed);
                Assert.Contains(env.Dialogs, d => d.StartsWith("texManager Demo"));
                Assert.NotEqual("", env.IniRead("REGISTRIERUNG", "INSTDAT"));
                Assert.True(File.Exists(Path.Combine(env.UserPath, "tbListe.adt")));
                Assert.True(File.Exists(Path.Combine(env.UserPath, "tmGenerator.adt")));

                // A single root node carries the table name Test, and its Tag is -1, the value
                // blocks use as parent for the top level.
                TreeNode root = f.TV.Nodes.Cast<TreeNode>().Single();
                Assert.Equal("Test", root.Text);
                Assert.Equal("-1", root.Tag.ToString());
                Assert.Equal(new[] { "Briefe", "Vertraege", "Datum" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
                // a category gets a placeholder child (Tag -1) so it can be expanded; a text block none
                Assert.Equal("-1", root.Nodes[0].Nodes.Cast<TreeNode>().Single().Tag.ToString());
                Assert.Empty(root.Nodes[2].Nodes);
                // Datum, a plain block, has no children and image index 2.
                Assert.Equal(2, root.Nodes[2].ImageIndex);
            }
        }

        [Fact]
        public void Start_WithoutDatabase_OpensEmptyWindow()
        {
            using (var env = new TestEnv())
            {
                // With no database created, the start must still leave a visible window with an
                // empty tree.
                Form1 f = env.Start();
                Assert.False(f.IsDisposed);
                Assert.True(f.Visible);
                Assert.Empty(f.TV.Nodes);
            }
        }

        [Fact]
        public void GfilArgument_LoadsGeneratorList()
        {
            using (var env = new TestEnv())
            {
                // A list file is built by hand from the template tables with two rows and a header
                // xml, then zipped flat into Angebot.gfil.
                string listDir = Path.Combine(env.Root, "list");
                Directory.CreateDirectory(listDir);
                foreach (string ext in new[] { ".adt", ".adm", ".adi" })
                    File.Copy(Path.Combine(TestEnv.WorkDir, "tmGenerator" + ext), Path.Combine(listDir, "tmGenerator" + ext));
                File.WriteAllText(Path.Combine(listDir, "tmGenerator.xml"), "<Data LongName=\"Offer One\" ShortName=\"O1\" Macro=\"\" Form=\"\" WordForm=\"\" />");
                // The rows get TBNR and SORT 1 and 2 and NR 11 and 12, and they are shown in SORT
                // order.
                for (int i = 1; i <= 2; i++)
                    TestEnv.Sql(listDir, "INSERT INTO tmGenerator (TBNR, SORT, BEZ, DBNAME, NR, CHK) VALUES (:tbnr, :sort, :bez, 'Test', :nr, '0')",
                        "tbnr", i, "sort", i, "bez", "Eintrag " + i, "nr", 10 + i);
                string gfil = Path.Combine(env.Root, "Angebot.gfil");
                using (var zip = new Ionic.Zip.ZipFile())
                {
                    foreach (string file in Directory.GetFiles(listDir)) zip.AddFile(file, "");
                    zip.Save(gfil);
                }

                // The .gfil is passed as the start argument together with mode 4. Loading it also
                // records it in the ini as the last list.
                Form1 f = env.Start(4, gfil);

                Assert.Equal(new[] { "Eintrag 1", "Eintrag 2" }, f.LV.Items.Cast<ListViewItem>().Select(i => i.Text));
                Assert.Equal(gfil, env.IniRead("Pfade", "TMGENERATOR"));
                // the list's header is shown on the Template tab and kept on quitting
                Assert.Equal("Offer One", ((TextBox)f.Controls.Find("vrlName", true).Single()).Text);
                // After the close on the UI thread, tmGenerator.xml in the user folder still holds
                // the header.
                env.Run(() => f.Close());
                Assert.Contains("Offer One", File.ReadAllText(Path.Combine(env.UserPath, "tmGenerator.xml")));
            }
        }

        [Fact]
        public void DemoOver_EndsProgram()
        {
            using (var env = new TestEnv())
            {
                // An install date 40 days back lies past the 30 days the comment below names. It
                // is written as year/month/day without padding.
                DateTime dt = DateTime.Today.AddDays(-40);
                env.Ini("REGISTRIERUNG", "INSTDAT", dt.Year + "/" + dt.Month + "/" + dt.Day);

                // the start that finds the 30 days over goes on once and marks the end
                Form1 f = env.Start();
                Assert.False(f.IsDisposed);
                // The first start after the period leaves TM12ENDRUN.DLL in the user folder, and
                // later starts quit when they find it.
                Assert.True(File.Exists(Path.Combine(env.UserPath, "TM12ENDRUN.DLL")));
                env.Run(() => f.Close());

                // every later start ends after the message
                env.Dialogs.Clear();
                f = env.Start();
                Assert.True(f.IsDisposed);
                // The single message of a later start is kept to compare with the starts in modes
                // 1 and 2.
                string demoEnd = env.Dialogs.Single();
                // install and uninstall meet the check first
                foreach (byte mode in new byte[] { 1, 2 })
                {
                    env.Dialogs.Clear();
                    Assert.True(env.Start(mode).IsDisposed);
                    Assert.Equal(demoEnd, env.Dialogs.Single());
                }
            }
        }

        [Fact]
        public void UnreadableInstallDate_EndsProgram()
        {
            using (var env = new TestEnv())
            {
                // An INSTDAT that cannot be read ends the start after one message.
                env.Ini("REGISTRIERUNG", "INSTDAT", "31.02.20x");
                Form1 f = env.Start();
                Assert.True(f.IsDisposed);
                Assert.Single(env.Dialogs);
            }
        }

        [Fact]
        public void RegisteredWithoutMaintenance_EndsProgram()
        {
            using (var env = new TestEnv())
            {
                // An empty TMRTVER12.DLL in the user folder alone is enough to make the start end
                // with one message.
                File.WriteAllText(Path.Combine(env.UserPath, "TMRTVER12.DLL"), "");
                Form1 f = env.Start();
                Assert.True(f.IsDisposed);
                Assert.Single(env.Dialogs);
            }
        }

        [Fact]
        public void HelpLinks_AreHandedToXdgOpen()
        {
            using (var env = new TestEnv())
            {
                // A script named xdg-open in a private bin folder appends each argument it gets to
                // xdg.log.
                string log = Path.Combine(env.Root, "xdg.log"), bin = Path.Combine(env.Root, "bin");
                Directory.CreateDirectory(bin);
                File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> '" + log + "'\n");
                System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
                string path = Environment.GetEnvironmentVariable("PATH");
                // Putting bin first on PATH makes the program's launcher find this script. PATH is
                // restored in finally so later tests are unaffected.
                Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
                try
                {
                    Form1 f = env.Start();
                    foreach (string item in new[] { "webseiteToolStripMenuItem", "helpCenterToolStripMenuItem", "supportToolStripMenuItem" })
                        env.Run(() => ((ToolStripMenuItem)typeof(Form1).GetField(item, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f)).PerformClick());
                    // The script runs in separate processes, so the test polls up to 50 times 100
                    // ms, five seconds in all, until three lines have arrived.
                    for (int i = 0; i < 50 && (!File.Exists(log) || File.ReadAllLines(log).Length < 3); i++) System.Threading.Thread.Sleep(100);
                    // Distinct means the three menu items pass only if each handed over a
                    // different https address.
                    Assert.Equal(3, File.ReadAllLines(log).Distinct().Count(l => l.StartsWith("https://")));
                }
                finally { Environment.SetEnvironmentVariable("PATH", path); }
            }
        }

        [Fact]
        public void InstallAndUninstall_AddAndRemoveWordAddIn()
        {
            using (var env = new TestEnv())
            {
                // The ini's WORDSTARTUP entry is left empty. The target folder is instead read
                // from the application object's StartupPath below.
                env.Ini("PFADE", "WORDSTARTUP", "");
                // Mode 1 ends without an open window, and its only dialog is the demo notice.
                Form1 f = env.Start(1);
                Assert.True(f.IsDisposed);
                Assert.Single(env.Dialogs); // the demo notice, no error
                // dynamic reads StartupPath from the object that CreateWordApplication returns,
                // the folder where tmCPWordCtrl.dotm must appear.
                string addIn = Path.Combine((string)((dynamic)GlobalMethods.CreateWordApplication()).StartupPath, "tmCPWordCtrl.dotm");
                Assert.True(File.Exists(addIn));

                // Mode 2 also ends at once and removes the file again.
                f = env.Start(2);
                Assert.True(f.IsDisposed);
                Assert.False(File.Exists(addIn));
            }
        }
    }
}
