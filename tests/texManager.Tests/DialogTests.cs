// Dialog jobs: each dialog opened from the main window as a user opens it, its job read back.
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
        /// <summary>
        /// Public and non-public instance fields, so that Get can reach the designer-generated
        /// controls of a form, which are normally private.
        /// </summary>
        const BindingFlags BF = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Reads an instance field by name through reflection and casts it to T. A misspelt name
        /// makes GetField return null, so the call throws NullReferenceException. A control of
        /// another type throws InvalidCastException. Either way the test fails at once instead of
        /// clicking the wrong thing.
        /// </summary>
        internal static T Get<T>(object o, string name) => (T)o.GetType().GetField(name, BF).GetValue(o);

        /// <summary>
        /// Fires the named control as a user click would. Menu entries and toolbar buttons are
        /// ToolStripItems and go through their own PerformClick. Every other control is cast to
        /// Button, so a check box or label given here throws.
        /// </summary>
        internal static void Click(object o, string name)
        {
            object c = Get<object>(o, name);
            if (c is ToolStripItem item) item.PerformClick(); else ((Button)c).PerformClick();
        }

        // Answers the first modal window of type T with act (which clicks its buttons, after the answering tick, so
        // that its own message boxes get answered); others as env.Answer did.
        internal static void On<T>(TestEnv env, Action<T> act) where T : Form
        {
            // The previous answerer is kept so that several On calls stack. Each dialog type gets
            // its own handler, and every other window falls through to what was set before, down
            // to the test's own Answer.
            var before = env.Answer;
            // Makes act run for the first window of type T only. A second window of the same type
            // still gets None but no second act.
            bool done = false;
            env.Answer = (f, text) =>
            {
                // BeginInvoke queues act on the dialog's own message queue, so it runs after
                // Answer has returned and the dialog is already showing. That is why the buttons
                // clicked inside act can raise message boxes of their own that the chained
                // answerer then handles.
                if (f is T t && !done) { done = true; t.BeginInvoke((Action)(() => act(t))); return DialogResult.None; }
                // Windows of type T never reach before, even after act has run. Any other window
                // is handed on unchanged.
                return f is T ? DialogResult.None : before(f, text);
            };
        }

        /// <summary>
        /// Picks the page by its designer Name, such as "tabPage4", not by the caption shown on the
        /// tab. A page that does not exist makes First throw.
        /// </summary>
        static void Tab(EditTb d, string page)
        {
            var tabs = Get<TabControl>(d, "tabCtrl");
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().First(p => p.Name == page);
        }

        /// <summary>
        /// Writes straight into the first child of the main window's editor, which must be a
        /// TextBox or the cast throws. The dialogs in these tests read the block text from there,
        /// not from a field of their own.
        /// </summary>
        static void Type(Form1 f, string text) => ((TextBox)f.tmEditor1.Controls[0]).Text = text;

        /// <summary>
        /// Walks the main tree from its first root node, one '/'-separated segment at a time,
        /// matching node Text exactly. Each level is expanded before its children are searched, as
        /// a user would open it. For example, "Briefe/Gruss" goes root, then Briefe, then Gruss,
        /// and the last node is expanded and selected too. A missing segment makes First throw.
        /// </summary>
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

        /// <summary>
        /// Blob columns come back as byte[] and are decoded as UTF-8. DBNull or any other value
        /// gives "", so a Contains check on an empty blob fails instead of throwing.
        /// </summary>
        static string Text(object blob) => blob is byte[] b ? System.Text.Encoding.UTF8.GetString(b) : "";

        /// <summary>
        /// One category holding one block, with both record numbers handed back. The data is
        /// written before Start, so the main window loads it when it opens.
        /// </summary>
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
                // The category selected here becomes the new block's parent, which the PARNR
                // assertion checks below.
                Select(f, "Briefe");
                // Everything a user would type into the new-block dialog. The text goes into the
                // main window's editor, not the dialog. tabPage4 is selected before btnAnhang is
                // clicked, and that click opens the Attachment dialog answered by the next
                // handler. Save comes last, so the attachment is part of what gets saved.
                On<EditTb>(env, d =>
                {
                    Get<TextBox>(d, "Bez").Text = "Anrede";
                    Get<TextBox>(d, "Kurzbez").Text = "AN";
                    Get<TextBox>(d, "Schlagwort").Text = "Brief";
                    Type(f, "Sehr geehrte Damen und Herren");
                    Tab(d, "tabPage4");
                    Click(d, "btnAnhang");
                    Click(d, "PshSave");
                });
                // The file path is put into the list directly, without the file picker. The test
                // expects it stored in COMMENT followed by a '|' separator.
                On<Attachment>(env, d =>
                {
                    Get<ListBox>(d, "lbFiles").Items.Add("/tmp/anlage.pdf");
                    Click(d, "PshOk");
                });
                // Only the menu click runs here. Filling in and closing both dialogs happens in
                // the handlers registered above, in the order the dialogs appear.
                env.Run(() => Click(f, "NewTbMenuItem"));

                // Single also proves that exactly one row with this title was written.
                DataRow row = env.Query("select * from [Test] where BEZ = 'Anrede'").Rows.Cast<DataRow>().Single();
                Assert.Equal(kat, Convert.ToInt32(row["PARNR"]));
                // TXTFLD "X" is what marks a text block. The new-category test below expects it
                // empty for a category.
                Assert.Equal("X", row["TXTFLD"].ToString());
                // TrimEnd allows for trailing padding in the stored value. The same reason applies
                // to the other TrimEnd and Trim calls in these tests.
                Assert.Equal("AN", row["KUERZEL"].ToString().TrimEnd());
                Assert.Equal("Brief", row["SW"].ToString().TrimEnd());
                Assert.Equal("/tmp/anlage.pdf|", row["COMMENT"].ToString());
                Assert.Contains("Sehr geehrte", Text(row["TXT"]));
                // The tree is read again after the save, and the new node's Tag must carry the new
                // row's NR.
                Assert.Contains(Select(f, "Briefe").Nodes.Cast<TreeNode>(), n => n.Text == "Anrede" && n.Tag.ToString() == row["NR"].ToString());
            }
        }

        [Fact]
        public void NewBlock_WithShortNameInUse_IsRefusedWhenUserSaysNo()
        {
            using (var env = Library(out int kat, out int tb))
            {
                Form1 f = env.Form;
                Select(f, "Briefe"); // the dialog's own record is the category, "gr" is another block's
                // Only the "already exists" question is answered No; every other prompt gets Yes.
                // "gr" differs in case from the existing "GR", so the clash must be found
                // regardless of case.
                env.Answer = (d, text) => text.Contains("already exists") ? DialogResult.No : DialogResult.Yes;
                On<EditTb>(env, d =>
                {
                    Get<TextBox>(d, "Bez").Text = "Gruss 2";
                    Get<TextBox>(d, "Kurzbez").Text = "gr";
                    // Save is refused by the No answer, so the dialog stays open and Abort is
                    // needed to close it.
                    Click(d, "PshSave");
                    Click(d, "PshAbort");
                });
                env.Run(() => Click(f, "NewTbMenuItem"));

                Assert.Contains(env.Dialogs, d => d.Contains("already exists"));
                // Two rows are the category and the original block, so nothing was added.
                Assert.Equal(2, env.Query("select * from [Test]").Rows.Count);
            }
        }

        /// <summary>
        /// Like Library, but with version saving switched on through SAVEVERSION in OPTIONEN. The
        /// block's current text "Alt" is what each save should move into Test_VS.
        /// </summary>
        static TestEnv Versioned(out int tb)
        {
            var env = new TestEnv();
            env.CreateDatabase();
            int kat = env.AddCategory("Briefe");
            tb = env.AddBlock(kat, "Gruss", "GR", "Alt");
            env.Ini("OPTIONEN", "SAVEVERSION", "1");
            env.Start();
            return env;
        }

        /// <summary>
        /// Opens Briefe/Gruss through Edit, replaces the text and saves. more runs first, while the
        /// dialog is open, so callers can look at the database at that moment or switch to a tab
        /// that opens another dialog. The On handlers for such dialogs must be registered before
        /// this call.
        /// </summary>
        static void EditAndSave(TestEnv env, string text, Action<EditTb> more = null)
        {
            Form1 f = env.Form;
            Select(f, "Briefe/Gruss");
            On<EditTb>(env, d =>
            {
                more?.Invoke(d);
                Type(f, text);
                Click(d, "PshSave");
            });
            env.Run(() => Click(f, "EditMenuItem"));
        }

        [Fact]
        public void EditBlock_SaveWithVersioning_LeavesVersionRow_AndLocksWhileOpen()
        {
            using (var env = Versioned(out int tb))
            {
                string lockedBy = null;
                // The lock is read from inside the dialog, while the block is still open for
                // editing.
                EditAndSave(env, "Neu", d => lockedBy = env.Query("select BENUTZER from [Test] where NR = :nr", null, "nr", tb).Rows[0][0].ToString());

                // The lock holder is the current Windows user.
                Assert.Equal(Environment.UserName, lockedBy.TrimEnd());
                DataRow row = env.Query("select * from [Test] where NR = :nr", null, "nr", tb).Rows[0];
                // After the save the lock is released, so BENUTZER is blank again.
                Assert.Equal("", row["BENUTZER"].ToString().Trim());
                Assert.Contains("Neu", Text(row["TXT"]));
                // Single requires exactly one version row, and it holds the text from before the
                // edit.
                DataRow vs = env.Query("select * from [Test_VS] where TBNR = :nr", null, "nr", tb).Rows.Cast<DataRow>().Single();
                Assert.Equal("Alt", Text(vs["TXT"]));
            }
        }

        [Fact]
        public void EditBlock_DynamicLinkIntoSiblingOfLinkFolder_IsRefused()
        {
            using (var env = new TestEnv())
            {
                env.CreateDatabase();
                // The link folder is <root>/vkp. The block's file sits in <root>/vkp2, whose path
                // begins with the same characters as the link folder's path although it is a
                // different folder.
                env.Ini("PFADE", "VERKNUEPFUNG", Path.Combine(env.Root, "vkp"));
                string file = AddLinked(env, "Nachbar", Path.Combine(env.Root, "vkp2", "neu.doc"));
                Form1 f = env.Start();
                Select(f, "Nachbar");
                On<EditTb>(env, d =>
                {
                    // Asks for a dynamic link. Other tests show such a link stored as "+" and a
                    // name relative to the link folder, while an absolute link starts with "-".
                    Get<CheckBox>(d, "chkDyn").Checked = true;
                    Click(d, "PshSave");
                    Click(d, "PshAbort");
                });
                env.Run(() => Click(f, "EditMenuItem"));

                // Save reports the file as outside the link folder and keeps the dialog open, so
                // Abort closes it. The link stays the absolute "-" path it was.
                Assert.Contains(env.Dialogs, t => t.Contains("not inside the link folder"));
                Assert.Equal("-" + file, Link(env, "Nachbar"));
            }
        }

        [Fact]
        public void Versions_AreLimitedToTen_OldestIsReplaced()
        {
            using (var env = Versioned(out int tb))
            {
                // Ten versions, V1 to V10, each with a later DATUM, so V1 is the oldest.
                for (int i = 1; i <= 10; i++)
                    TestEnv.Sql(env.DbPath, "INSERT INTO [Test_VS] (TBNR, DATUM, TXT) VALUES (:tbnr, :datum, :txt)",
                        "tbnr", tb, "datum", new DateTime(2020, 1, i), "txt", System.Text.Encoding.UTF8.GetBytes("V" + i));
                // Saving adds "Alt" as an eleventh version. With a limit of ten, the oldest one,
                // V1, has to go: 10 + 1 - 1 = 10 rows.
                EditAndSave(env, "Neu");

                var texts = env.Query("select * from [Test_VS] where TBNR = :nr", null, "nr", tb).Rows.Cast<DataRow>().Select(r => Text(r["TXT"])).ToList();
                Assert.Equal(10, texts.Count);
                Assert.DoesNotContain("V1", texts);
                Assert.Contains("Alt", texts);
            }
        }

        [Fact]
        public void VersionsTab_LoadsBackAndDeletes()
        {
            using (var env = Versioned(out int tb))
            {
                TestEnv.Sql(env.DbPath, "INSERT INTO [Test_VS] (TBNR, DATUM, TXT) VALUES (:tbnr, :datum, :txt)",
                    "tbnr", tb, "datum", new DateTime(2020, 1, 1), "txt", System.Text.Encoding.UTF8.GetBytes("Damals"));
                Form1 f = env.Form;
                Select(f, "Briefe/Gruss");
                string loaded = null, back = null;
                On<EditTb>(env, d =>
                {
                    // tabPage2 holds the version list. Its one item is the "Damals" version seeded
                    // above.
                    Tab(d, "tabPage2");
                    var list = Get<ListView>(d, "vsLV");
                    list.Items[0].Selected = true;
                    // Loads the selected version into the main window's editor. The editor text is
                    // captured straight after.
                    Click(d, "PshImportActVersion");
                    loaded = f.tmEditor1.Controls[0].Text;
                    // Brings the block's current text, "Alt", back into the editor.
                    Click(d, "PshActVersion");
                    back = f.tmEditor1.Controls[0].Text;
                    // Deletes the selected version. Abort then closes without saving, so no new
                    // version is written and Test_VS ends empty.
                    Click(d, "pshDelete");
                    Click(d, "PshAbort");
                });
                env.Run(() => Click(f, "EditMenuItem"));

                Assert.Contains("Damals", loaded);
                Assert.Contains("Alt", back);
                Assert.Empty(env.Query("select * from [Test_VS]").Rows);
            }
        }

        [Fact]
        public void Dependencies_ChosenInDependenceDialog_AreSavedAsNameNumberPairs()
        {
            using (var env = new TestEnv())
            {
                env.CreateDatabase();
                int kat = env.AddCategory("Briefe");
                int tb = env.AddBlock(kat, "Gruss", "GR", "Alt");
                // PARNR -1 puts a block at the top level, which is why the dialog finds it among
                // the children of its first root node.
                int datum = env.AddBlock(-1, "Datum", "DA", "heute");
                int ort = env.AddBlock(-1, "Ort", "OR", "Berlin");
                env.Start();
                // The edit handler below does nothing but switch to tabPage3, so that switch is
                // what has to bring up this Dependence dialog for the test to pass. The blocks are
                // added in list order, Datum before Ort.
                On<Dependence>(env, d =>
                {
                    var tv = Get<TreeView>(d, "TV");
                    foreach (string name in new[] { "Datum", "Ort" })
                    {
                        tv.SelectedNode = tv.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == name);
                        Click(d, "InsertTbToLst");
                    }
                    Click(d, "pshSave");
                });
                EditAndSave(env, "Alt", d =>
                {
                    Tab(d, "tabPage3");
                });

                // Dependencies are stored as name|number pairs joined by '|', in the order they
                // were added.
                Assert.Equal("Datum|" + datum + "|Ort|" + ort, env.Query("select ABHAENG from [Test] where NR = :nr", null, "nr", tb).Rows[0][0].ToString().TrimEnd());
            }
        }

        [Fact]
        public void Dependencies_CheckedAlike_ReopenedAndSaved_StayUnchanged()
        {
            using (var env = new TestEnv())
            {
                env.CreateDatabase();
                int tb = env.AddBlock(env.AddCategory("Briefe"), "Gruss", "GR", "Alt");
                // The stored value starts with '!' and is written straight to the row, so the
                // dialog opens with it already in place.
                string abh = "!Datum|" + env.AddBlock(-1, "Datum", "DA", "heute") + "|Ort|" + env.AddBlock(-1, "Ort", "OR", "Berlin");
                TestEnv.Sql(env.DbPath, "UPDATE [Test] SET ABHAENG = :a WHERE NR = :nr", "a", abh, "nr", tb);
                env.Start();
                // Saves the Dependence dialog without touching it, then the block is saved too.
                // The stored string must come back exactly as written, '!' included.
                On<Dependence>(env, d => Click(d, "pshSave"));
                EditAndSave(env, "Alt", d => Tab(d, "tabPage3"));

                Assert.Equal(abh, env.Query("select ABHAENG from [Test] where NR = " + tb).Rows[0][0].ToString().TrimEnd());
            }
        }

        [Fact]
        public void Dependencies_InEditMode1_ListTheBlocksAfterAHiddenOne()
        {
            using (var env = new TestEnv())
            {
                env.CreateDatabase();
                int kat = env.AddCategory("Briefe");
                env.AddBlock(kat, "Gruss", "GR", "Alt");
                // The middle of three blocks is hidden, so the listing must skip it and still show
                // the block that follows it.
                TestEnv.Sql(env.DbPath, "UPDATE [Test] SET HIDDEN = '1' WHERE NR = :nr", "nr", env.AddBlock(kat, "Geheim", "GH", "x"));
                env.AddBlock(kat, "Ort", "OR", "Berlin");
                // The leading "1" before the encrypted password is the only difference from the
                // settings tests, which use "0".
                env.Ini("Optionen", "PASSWORT", "1" + Kodierung.Encrypt("GEHEIM"));
                env.Start();
                string[] shown = null;
                On<Dependence>(env, d =>
                {
                    try
                    {
                        TreeNode briefe = Get<TreeView>(d, "TV").Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "Briefe");
                        briefe.Expand();
                        shown = briefe.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                    }
                    finally { Click(d, "Psh_Abort"); }
                });
                EditAndSave(env, "Alt", d => Tab(d, "tabPage3"));

                // Gruss and Ort, in that order, with Geheim left out.
                Assert.Equal(new[] { "Gruss", "Ort" }, shown);
            }
        }

        [Fact]
        public void Combination_SavedFromKombitext_HoldsItsBlocks()
        {
            using (var env = Library(out int kat, out int tb))
            {
                Form1 f = env.Form;
                Select(f, "Briefe");
                int nBriefe = 0;
                On<Kombitext>(env, d =>
                {
                    var tv = Get<TreeView>(d, "TV");
                    // Counts the Briefe nodes in the combination dialog's tree. The test expects
                    // exactly one.
                    nBriefe = tv.Nodes[0].Nodes.Cast<TreeNode>().Count(n => n.Text == "Briefe");
                    TreeNode briefe = tv.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "Briefe");
                    briefe.Expand();
                    tv.SelectedNode = briefe.Nodes.Cast<TreeNode>().First(n => n.Text == "Gruss");
                    Click(d, "InsertTbToLst");
                    Get<TextBox>(d, "Bez").Text = "Schluss";
                    Click(d, "pshSave");
                });
                // Edit > New combination opens Kombitext, and its handler above builds and saves
                // the combination.
                env.Run(() => Click(f, "NewTbListMenuItem"));

                Assert.Equal(1, nBriefe);
                DataRow row = env.Query("select * from [Test] where BEZ = 'Schluss'").Rows.Cast<DataRow>().Single();
                // A combination row carries ART "2" and goes under the selected category.
                Assert.Equal("2", row["ART"].ToString());
                Assert.Equal(kat, Convert.ToInt32(row["PARNR"]));
                string dir = Path.Combine(env.Root, "kombi");
                // The combination's TXT is a zip. It is unpacked to a folder, and its tbListe
                // table is then queried there by passing that folder to Query.
                using (var zip = Ionic.Zip.ZipFile.Read(new MemoryStream((byte[])row["TXT"])))
                    zip.ExtractAll(dir);
                // The list holds exactly one part, the Gruss block, by its record number.
                Assert.Equal(new[] { tb.ToString() }, env.Query("select NR from tbListe", dir).Rows.Cast<DataRow>().Select(r => r[0].ToString()));
            }
        }

        // Edit > New combination text with Gruss as its one block, saved under the title; returns the blocks the
        // dialog still lists after Save (then it is cancelled if Save left it open).
        static int SaveNewCombination(TestEnv env, string title)
        {
            bool closed = false;
            int parts = 0;
            On<Kombitext>(env, d =>
            {
                TreeNode briefe = Get<TreeView>(d, "TV").Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "Briefe");
                briefe.Expand();
                Get<TreeView>(d, "TV").SelectedNode = briefe.Nodes.Cast<TreeNode>().First(n => n.Text == "Gruss");
                Click(d, "InsertTbToLst");
                Get<TextBox>(d, "Bez").Text = title;
                // Records whether the save closed the dialog, because a failed save leaves it
                // open.
                d.FormClosing += (o, e) => closed = true;
                Click(d, "pshSave");
                // The part count is read after the save, so it shows what a dialog kept open still
                // lists.
                parts = Get<ListView>(d, "LV").Items.Count;
                // button1 cancels a dialog the save left open. Without it the menu click in Run
                // would not return.
                if (!closed) Click(d, "button1");
            });
            env.Run(() => Click(env.Form, "NewTbListMenuItem"));
            return parts;
        }

        [Fact]
        public void Combination_WithNameInUse_StaysOpenWithItsBlocksWhenUserSaysNo()
        {
            using (var env = Library(out int kat, out int tb))
            {
                Form1 f = env.Form;
                Select(f, "Briefe");
                // The title "Gruss" clashes with the existing block, and the user refuses to go
                // on.
                env.Answer = (d, text) => text.Contains("already exists") ? DialogResult.No : DialogResult.Yes;
                int parts = SaveNewCombination(env, "Gruss");

                Assert.Contains(env.Dialogs, d => d.Contains("already exists"));
                // The dialog keeps its one part, the main window's combination list stays empty,
                // and no ART "2" row is written.
                Assert.Equal(1, parts);
                Assert.Empty(f.KbLV.Items);
                Assert.Equal(0, env.Query("select * from [Test] where ART = '2'").Rows.Count);
            }
        }

        [Fact]
        public void Combination_WhoseListCannotBeStored_StaysOpenWithItsBlocks()
        {
            using (var env = Library(out int kat, out int tb))
            {
                Form1 f = env.Form;
                Select(f, "Briefe");
                // A folder in the place of the list's zip makes storing the list fail.
                Directory.CreateDirectory(Path.Combine(env.UserPath, "tmEditTbl.zip"));
                int parts = SaveNewCombination(env, "Kombi");

                Assert.Contains(env.Dialogs, d => d.Contains("Could not save"));
                Assert.Equal(1, parts);
                Assert.Empty(f.KbLV.Items);
            }
        }

        /// <summary>
        /// Up and down on an empty, unselected list must neither throw nor add anything; the list
        /// stays at 0 items.
        /// </summary>
        [Fact]
        public void Combination_UpDownWithoutSelection_LeaveTheListAlone()
        {
            using (var env = Library(out int kat, out int tb))
            {
                Form1 f = env.Form;
                Select(f, "Briefe");
                int parts = -1;
                On<Kombitext>(env, d =>
                {
                    try
                    {
                        Click(d, "Psh_SortUp");
                        Click(d, "Psh_SortDown");
                        parts = Get<ListView>(d, "LV").Items.Count;
                    }
                    finally { Click(d, "button1"); }
                });
                env.Run(() => Click(f, "NewTbListMenuItem"));

                Assert.Equal(0, parts);
            }
        }

        [Fact]
        public void CombinationRefresh_ReadsEachPartFromItsOwnTable()
        {
            using (var env = Library(out int kat, out int tb))
            {
                Form1 f = env.Form;
                string other = Path.Combine(env.Root, "andere");
                Directory.CreateDirectory(other);
                // Copies the empty tmnew table files under the name Andere, giving a second table
                // in another folder. That table gets one row, NR 1, titled "Fremd".
                foreach (string ext in new[] { ".adt", ".adm", ".adi" })
                    File.Copy(Path.Combine(TestEnv.WorkDir, "tmnew" + ext), Path.Combine(other, "Andere" + ext));
                TestEnv.Sql(other, "INSERT INTO [Andere] (NR, PARNR, TXTFLD, BEZ) VALUES (1, -1, 'X', 'Fremd')");
                Select(f, "Briefe");
                // the second part's table is gone and the user keeps it as it is
                env.Answer = (d, text) => text.Contains("Use the current database") ? DialogResult.No : DialogResult.Yes;
                On<Kombitext>(env, d =>
                {
                    try
                    {
                        // Two parts are written into the user's tbListe while the dialog is
                        // showing. The first points at Andere NR 1 with the outdated title "Alt".
                        // The second points at a table "Weg" that does not exist. KbUpdate then
                        // refreshes them.
                        TestEnv.Sql(env.UserPath, "INSERT INTO tbListe (TBNR, SORT, BEZ, DBPFAD, DBNAME, NR) VALUES (1, 0, 'Alt', :p, 'Andere', 1), (2, 1, 'Weg', :p, 'Weg', 1)", "p", other);
                        Click(d, "KbUpdate");
                    }
                    finally { Click(d, "button1"); }
                });
                env.Run(() => Click(f, "NewTbListMenuItem"));

                // The first title now comes from its own table ("Fremd"). The second keeps "Weg"
                // because of the No answer.
                Assert.Equal(new[] { "Fremd", "Weg" }, env.Query("select BEZ from tbListe order by SORT", env.UserPath).Rows.Cast<DataRow>().Select(r => r[0].ToString().Trim()));
                Assert.Contains(env.Dialogs, d => d.Contains("has been updated"));
            }
        }

        [Fact]
        public void Search_FindsBlockByEachField_AndSelectingSelectsTheNode()
        {
            using (var env = new TestEnv())
            {
                env.CreateDatabase();
                int kat = env.AddCategory("Briefe");
                // The block is found by title "Gr", short name "GR", keyword "Abschluss" and full
                // text in the SEARCH blob. Datum matches none of these.
                int tb = env.AddBlock(kat, "Gr", "GR", "Mit freundlichen Gruessen");
                env.AddBlock(kat, "Datum", "DA", "heute");
                TestEnv.Sql(env.DbPath, "UPDATE [Test] SET SW = 'Abschluss', SEARCH = :s WHERE NR = :nr",
                    "s", System.Text.Encoding.UTF8.GetBytes("Mit freundlichen Gruessen"), "nr", tb);
                Form1 f = env.Start();
                Select(f, "Briefe");
                var hits = new System.Collections.Generic.List<string>();
                On<Suchen>(env, d =>
                {
                    var list = Get<ListView>(d, "lvSuche");
                    // Each entry is radio-button name and search text. The hits are read straight
                    // after the text is set, with no search button, so the list must refresh as
                    // the text changes. Upper-case terms against mixed-case data and the prefix
                    // "ABSCH" both have to match.
                    foreach (var search in new[] { "rdBez:GR", "rdKurzBez:GR", "rdSchlag:ABSCH", "rdVollTxt:FREUNDLICH" })
                    {
                        Get<RadioButton>(d, search.Split(':')[0]).Checked = true;
                        d.Suche.Text = search.Split(':')[1];
                        hits.Add(string.Join(",", list.Items.Cast<ListViewItem>().Select(i => i.Text)));
                    }
                    // Picks the single hit. btnSelect must then select the matching node in the
                    // main tree.
                    list.Items[0].Selected = true;
                    Click(d, "btnSelect");
                });
                env.Run(() => Click(f, "SearchMenuItem"));

                // All four searches find only Gr.
                Assert.Equal(new[] { "Gr", "Gr", "Gr", "Gr" }, hits);
                Assert.Equal(tb.ToString(), f.TV.SelectedNode.Tag.ToString());
            }
        }

        [Fact]
        public void Search_ClosedWithoutHitOnFreshStart_ShowsNoMessage()
        {
            // glcTxtNr is static, so another test may have set it. It is cleared before the start.
            Form1.glcTxtNr = null; // as in a new process
            using (var env = Library(out _, out _))
            {
                env.Form.TV.SelectedNode = env.Form.TV.Nodes[0]; // the root, as the focused tree shows it after the start
                // Messages from the start are dropped, so only what the search raises is counted.
                env.Dialogs.Clear();
                On<Suchen>(env, d => Click(d, "btnAbort"));
                env.Run(() => Click(env.Form, "SearchMenuItem"));
                Assert.Empty(env.Dialogs);
            }
        }

        [Fact]
        public void Settings_AfterPassword_AreStoredAndInEffectAfterRestart()
        {
            using (var env = new TestEnv())
            {
                env.CreateDatabase();
                // A password with leading "0" guards the settings. MAXWIN=1 should show up as
                // chkWinMax checked.
                env.Ini("Optionen", "PASSWORT", "0" + Kodierung.Encrypt("GEHEIM"));
                env.Ini("SEARCH", "MAXWIN", "1");
                Form1 f = env.Start();
                Assert.False(f.lCatSort);
                bool winMax = false, actCat = false;
                // The two handlers are registered in the order the dialogs appear, password first,
                // then settings.
                On<Passwort>(env, d =>
                {
                    d.Code.Text = "GEHEIM";
                    Click(d, "PshOk");
                });
                On<Einstellungen>(env, d =>
                {
                    winMax = Get<CheckBox>(d, "chkWinMax").Checked;
                    // Once rdSuchbereich is checked, chkActCat must be enabled. Checking chkTVSort
                    // switches category sorting on, and closing the settings applies it.
                    Get<CheckBox>(d, "rdSuchbereich").Checked = true;
                    actCat = Get<CheckBox>(d, "chkActCat").Enabled;
                    Get<CheckBox>(d, "chkTVSort").Checked = true;
                    Click(d, "PshClose");
                });
                env.Run(() => Click(f, "SettingMenuItem"));
                // The main window is closed before the checks: CATSORT must be in the ini file,
                // and a fresh Start must pick it up.
                env.Run(() => f.Close());

                Assert.True(winMax);
                Assert.True(actCat);
                Assert.Equal("1", env.IniRead("OPTIONEN", "CATSORT"));
                Assert.True(env.Start().lCatSort);
            }
        }

        [Fact]
        public void FirstStart_DefaultSettingsPassword_OpensSettings()
        {
            using (var env = new TestEnv())
            {
                // Without TMUSER.INI there is no stored password, and the code typed below is the
                // one the program accepts in that case.
                File.Delete(Path.Combine(env.UserPath, "TMUSER.INI"));
                Form1 f = env.Start();
                On<Passwort>(env, d =>
                {
                    d.Code.Text = "DEFAULT_PASSWORD_PLACEHOLDER";
                    Click(d, "PshOk");
                });
                bool opened = false;
                // The settings dialog only has to open; it is closed at once.
                On<Einstellungen>(env, d => { opened = true; d.Close(); });
                env.Run(() => Click(f, "SettingMenuItem"));

                Assert.True(opened);
            }
        }

        [Fact]
        public void Settings_WithWrongPassword_AreRefused()
        {
            using (var env = new TestEnv())
            {
                env.CreateDatabase();
                env.Ini("Optionen", "PASSWORT", "0" + Kodierung.Encrypt("GEHEIM"));
                Form1 f = env.Start();
                On<Passwort>(env, d =>
                {
                    d.Code.Text = "FALSCH";
                    Click(d, "PshOk");
                });
                bool opened = false;
                On<Einstellungen>(env, d => { opened = true; d.Close(); });
                env.Run(() => Click(f, "SettingMenuItem"));

                // The wrong code is refused with a message, and the settings dialog never opens.
                Assert.Contains(env.Dialogs, d => d.Contains("Wrong password"));
                Assert.False(opened);
            }
        }

        [Fact]
        public void Registration_RefusesEveryKey()
        {
            using (var env = new TestEnv())
            {
                Form1 f = env.Start();
                string status = null;
                On<Registrierung>(env, d =>
                {
                    // The key is an arbitrary value, and the program must refuse it.
                    Get<TextBox>(d, "RegKey").Text = "1234-5678-9ABC";
                    Click(d, "PshOk");
                    status = Get<Label>(d, "lblStatus").Text;
                    d.Close();
                });
                env.Run(() => Click(f, "RegisterMenuItem"));

                // The refusal shows up in the dialog's status label. Nothing is written: no
                // TMRTVER12.DLL in the user folder and an empty MAINTDAT entry.
                Assert.Contains("not valid", status);
                Assert.False(File.Exists(Path.Combine(env.UserPath, "TMRTVER12.DLL")));
                Assert.Equal("", env.IniRead("REGDATA", "MAINTDAT"));
            }
        }

        [Fact]
        public void SavedWindowPosition_IsRestoredAtNextStart()
        {
            using (var env = new TestEnv())
            {
                Form1 f = env.Start();
                // The window is set to Normal first, so the bounds set next belong to a window
                // that is not maximised or minimised.
                f.WindowState = FormWindowState.Normal;
                f.Bounds = new System.Drawing.Rectangle(40, 30, 900, 650);
                env.Run(() => Click(f, "SaveWinMenuItem"));
                // Closing the window before the second Start leaves only the saved position to
                // restore the bounds from.
                env.Run(() => f.Close());

                Assert.Equal(new System.Drawing.Rectangle(40, 30, 900, 650), env.Start().Bounds);
            }
        }

        [Fact]
        public void NewCategory_IsAddedUnderTheSelectedOne_AndRenamed()
        {
            using (var env = Library(out int kat, out int tb))
            {
                Form1 f = env.Form;
                Select(f, "Briefe");
                // NewCat serves both to create a category, from NewCatMenuItem, and to rename one,
                // from EditMenuItem on a selected category.
                On<NewCat>(env, d => { Get<TextBox>(d, "Bez").Text = "Vertraege"; Click(d, "PshOk"); });
                env.Run(() => Click(f, "NewCatMenuItem"));

                DataRow row = env.Query("select * from [Test] where BEZ = 'Vertraege'").Rows.Cast<DataRow>().Single();
                Assert.Equal(kat, Convert.ToInt32(row["PARNR"]));
                // A category row has an empty TXTFLD, unlike the "X" of a text block.
                Assert.Equal("", row["TXTFLD"].ToString().Trim());
                Select(f, "Briefe/Vertraege");
                On<NewCat>(env, d => { Get<TextBox>(d, "Bez").Text = "Vertraege alt"; Click(d, "PshOk"); });
                env.Run(() => Click(f, "EditMenuItem"));

                Assert.Equal("Vertraege alt", env.Query("select BEZ from [Test] where NR = :nr", null, "nr", row["NR"]).Rows[0][0].ToString().TrimEnd());
                // The rename must reach both the database row and the selected node in the main
                // tree.
                Assert.Equal("Vertraege alt", f.TV.SelectedNode.Text);
            }
        }

        [Fact]
        public void DocumentList_ShowsTheGeneratorListsUsingTheBlock()
        {
            using (var env = Library(out int kat, out int tb))
            {
                string listDir = Path.Combine(env.Root, "list"), gfil = Path.Combine(env.Root, "Listen");
                Directory.CreateDirectory(listDir);
                Directory.CreateDirectory(gfil);
                // A generator list is the tmGenerator table files zipped flat into an .gfil file.
                // Its one entry refers to the Gruss block by number, in database Test.
                foreach (string ext in new[] { ".adt", ".adm", ".adi", ".xml" })
                    File.Copy(Path.Combine(TestEnv.WorkDir, "tmGenerator" + ext), Path.Combine(listDir, "tmGenerator" + ext));
                TestEnv.Sql(listDir, "INSERT INTO tmGenerator (TBNR, SORT, BEZ, DBNAME, NR) VALUES (1, 1, 'Gruss', 'Test', :nr)", "nr", tb);
                using (var zip = new Ionic.Zip.ZipFile())
                {
                    foreach (string file in Directory.GetFiles(listDir)) zip.AddFile(file, "");
                    zip.Save(Path.Combine(gfil, "Angebot.gfil"));
                }
                // GENLISTPATH points at the folder holding Angebot.gfil, so that is where the
                // program finds the lists.
                env.Ini("GENERATOR", "GENLISTPATH", gfil);
                Form1 f = env.Form;
                Select(f, "Briefe/Gruss");
                string shown = null;
                // PshDokListe opens the document list, answered by the next handler. Abort then
                // closes the block dialog unchanged.
                On<EditTb>(env, d => { Click(d, "PshDokListe"); Click(d, "PshAbort"); });
                On<DocListe>(env, d => { shown = string.Join(",", Get<ListView>(d, "LV").Items.Cast<ListViewItem>().Select(i => i.Text)); d.Close(); });
                env.Run(() => Click(f, "EditMenuItem"));

                // Exactly one list uses the block, and it is shown by file name.
                Assert.Equal("Angebot.gfil", shown);
            }
        }

        // A library with one embedded block and one linked to <root>/vkp/alt.doc (the link folder), and what
        // more adds; a settings button pressed (batch buttons on their tab), every question answered Yes, the
        // folder dialog with OK.
        static TestEnv Batch(string button, out string vkp, Action<TestEnv> more = null)
        {
            var env = new TestEnv();
            env.CreateDatabase();
            int kat = env.AddCategory("Briefe");
            env.AddBlock(kat, "Gruss", "GR", "Mit freundlichen Gruessen");
            vkp = Path.Combine(env.Root, "vkp");
            Directory.CreateDirectory(vkp);
            File.WriteAllText(Path.Combine(vkp, "alt.doc"), "Alter Text");
            // Alt is a block whose text lives only in the linked file. TXT is null, and WORDVRL
            // holds "-" and the absolute path.
            env.AddRow(kat, "X", "Alt", "AL", null, "1");
            TestEnv.Sql(env.DbPath, "UPDATE [Test] SET WORDVRL = :w WHERE BEZ = 'Alt'", "w", "-" + Path.Combine(vkp, "alt.doc"));
            env.Ini("PFADE", "VERKNUEPFUNG", vkp);
            // A settings password, so the batch buttons are reached through the password dialog,
            // as a user reaches them.
            env.Ini("Optionen", "PASSWORT", "0" + Kodierung.Encrypt("GEHEIM"));
            // more runs before Start, so the rows, ini entries or Answer it sets are in place when
            // the main window loads.
            more?.Invoke(env);
            Form1 f = env.Start();
            On<Passwort>(env, d => { d.Code.Text = "GEHEIM"; Click(d, "PshOk"); });
            On<Einstellungen>(env, d =>
            {
                Get<TabControl>(d, "tabCtrlSetting").SelectedTab = Get<TabPage>(d, "tabPage3");
                try { Click(d, button); }
                finally { Click(d, "PshClose"); } // a throwing button fails the test instead of leaving the dialog open
            });
            env.Run(() => Click(f, "SettingMenuItem"));
            return env;
        }

        /// <summary>
        /// Returns the stored link of the block with this title. It is "" for a block with no link,
        /// as the cancelled-export test expects, and throws if no such block exists.
        /// </summary>
        static string Link(TestEnv env, string bez) => env.Query("select WORDVRL from [Test] where BEZ = :bez", null, "bez", bez).Rows[0][0].ToString().TrimEnd();

        // A top-level block linked ("-") to file, which is written with bez as its text; returns file.
        static string AddLinked(TestEnv env, string bez, string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, bez);
            // The short name is the first two letters upper-cased, so "Nachbar" gives "NA" and
            // "Ohne" gives "OH". A title shorter than two characters throws.
            env.AddRow(-1, "X", bez, bez.Substring(0, 2).ToUpper(), null, "1");
            TestEnv.Sql(env.DbPath, "UPDATE [Test] SET WORDVRL = :w WHERE BEZ = :bez", "w", "-" + file, "bez", bez);
            return file;
        }

        [Fact]
        public void Settings_ExportBlocks_WritesFilesAndLinksThem()
        {
            using (var env = Batch("PshExportTbs", out string vkp))
            {
                string link = Link(env, "Gruss");
                Assert.StartsWith("-", link);
                // GetVkpDatei2 turns the stored link into the file path that is read here. The
                // exported file must hold the block's text, and TXT is set to NULL afterwards.
                Assert.Contains("Mit freundlichen", File.ReadAllText(GlobalMethods.GetVkpDatei2(link)));
                Assert.Equal(DBNull.Value, env.Query("select TXT from [Test] where BEZ = 'Gruss'").Rows[0][0]);
            }
        }

        [Fact]
        public void Settings_RelativeLinks_StillReachTheirFiles()
        {
            using (var env = Batch("PshVkpDynExport", out string vkp))
            {
                // The absolute "-" link inside the link folder becomes "+" and the name relative
                // to that folder, DYNLINK is set to 1, and the file can still be read through the
                // new link.
                Assert.Equal("+alt.doc", Link(env, "Alt"));
                Assert.Equal("1", env.IniRead("Optionen", "DYNLINK"));
                Assert.Equal("Alter Text", File.ReadAllText(GlobalMethods.GetVkpDatei2(Link(env, "Alt"))));
            }
        }

        [Fact]
        public void Settings_RelativeLinks_LeaveSiblingFolderAlone()
        {
            string file = null;
            // A file in the sibling folder vkp2 keeps its absolute link, although its path begins
            // with the link folder's characters.
            using (var env = Batch("PshVkpDynExport", out string vkp, e => file = AddLinked(e, "Nachbar", Path.Combine(e.Root, "vkp2", "neu.doc"))))
                Assert.Equal("-" + file, Link(env, "Nachbar"));
        }

        [Theory]
        [InlineData("PshExportTbs")]
        [InlineData("PshVkpDynExport")]
        public void Settings_ExportCancelledInFolderDialog_ChangesNoBlock(string button)
        {
            // Message boxes are answered Yes and every other window Cancel, which cancels the
            // folder dialog.
            using (var env = Batch(button, out string vkp, e => e.Answer = (f, text) => f.GetType().Name == "MessageBoxForm" ? DialogResult.Yes : DialogResult.Cancel))
            {
                // After the cancel no block has changed: Gruss has no link, Alt keeps its absolute
                // one, and DYNLINK was not set.
                Assert.Equal("", Link(env, "Gruss"));
                Assert.Equal("-" + Path.Combine(vkp, "alt.doc"), Link(env, "Alt"));
                Assert.NotEqual("1", env.IniRead("Optionen", "DYNLINK"));
            }
        }

        [Fact]
        public void Settings_DocToDocx_ConvertsLinkedFiles()
        {
            using (var env = Batch("PshDocx", out string vkp))
            {
                string link = Link(env, "Alt");
                // The converted link ends in upper-case ".DOCX", and the converted file still
                // holds the old text.
                Assert.EndsWith(".DOCX", link);
                Assert.Contains("Alter Text", File.ReadAllText(GlobalMethods.GetVkpDatei2(link)));
            }
        }

        [Fact]
        public void Settings_DocToDocx_ConvertsLinkedFileWithoutExtension()
        {
            using (var env = Batch("PshDocx", out string vkp, e => AddLinked(e, "Ohne", Path.Combine(e.Root, "vkp", "brief"))))
            {
                string link = Link(env, "Ohne");
                // A file name without an extension, "brief", gets ".DOCX" appended.
                Assert.EndsWith("brief.DOCX", link);
                Assert.Contains("Ohne", File.ReadAllText(GlobalMethods.GetVkpDatei2(link)));
            }
        }

        [Fact]
        public void Settings_DeleteBesideCommentTemplate_ClearsOnlyTheCommentTemplate()
        {
            // button1 on the settings' tabPage3 must clear COMTEMPLATE and leave TBTEMPLATE as it
            // was.
            using (var env = Batch("button1", out _, e => { e.Ini("PFADE", "TBTEMPLATE", "a.dotx"); e.Ini("PFADE", "COMTEMPLATE", "b.docx"); }))
            {
                Assert.Equal("a.dotx", env.IniRead("PFADE", "TBTEMPLATE"));
                Assert.Equal("", env.IniRead("PFADE", "COMTEMPLATE"));
            }
        }

        [Fact]
        public void KeepInFront_TogglesTopMost()
        {
            using (var env = new TestEnv())
            {
                Form1 f = env.Start();
                // Each click flips TopMost: the first sets it, the second clears it.
                env.Run(() => Click(f, "InfrontStripButton"));
                Assert.True(f.TopMost);
                env.Run(() => Click(f, "InfrontStripButton"));
                Assert.False(f.TopMost);
            }
        }

        [Fact]
        public void CombinationList_ReorderedWhileInserting_InsertsInTheNewOrder()
        {
            using (var env = new TestEnv())
            {
                env.CreateDatabase();
                int eins = env.AddBlock(-1, "Eins", "E1", "Eins");
                int zwei = env.AddBlock(-1, "Zwei", "E2", "Zwei");
                string dir = Path.Combine(env.Root, "kombi");
                Directory.CreateDirectory(dir);
                foreach (string ext in new[] { ".adt", ".adm", ".adi" })
                    File.Copy(Path.Combine(TestEnv.WorkDir, "tbListe" + ext), Path.Combine(dir, "tbListe" + ext));
                // Each part gets its own record number as its SORT value, so Eins sorts before
                // Zwei in the stored list.
                foreach (int nr in new[] { eins, zwei })
                    TestEnv.Sql(dir, "INSERT INTO tbListe (TBNR, SORT, BEZ, NR, DBNAME, CHK) VALUES (:nr, :nr, :bez, :nr, 'Test', '1')", "nr", nr, "bez", nr == eins ? "Eins" : "Zwei");
                string zip = Path.Combine(env.Root, "kombi.zip");
                using (var z = new Ionic.Zip.ZipFile())
                {
                    foreach (string file in Directory.GetFiles(dir)) z.AddFile(file, "");
                    z.Save(zip);
                }
                // The zip becomes the TXT of a combination row (last argument "2", the ART that
                // marks combinations). Start's text refers to it through "||KO||", the
                // combination's short name.
                env.AddRow(-1, "X", "Kombi", "KO", File.ReadAllBytes(zip), "2");
                int start = env.AddBlock(-1, "Start", "ST", "Start ||KO||");
                // Sets PH and FORM on every row, not just one.
                TestEnv.Sql(env.DbPath, "UPDATE [Test] SET PH = '1', FORM = 0");
                ((dynamic)Office.RunningObjects.GetActiveObject("Word.Application")).Quit();
                // Handle to Word, used after the insert to read the active document's text and to
                // quit.
                dynamic word = Office.RunningObjects.GetActiveObject("Word.Application");
                Form1 f = env.Start();
                Select(f, "Start");
                On<KombiList>(env, d =>
                {
                    // Zwei, the second entry, is moved up before inserting, so the document must
                    // get Zwei first.
                    d.LV.Items[1].Selected = true;
                    Click(d, "Psh_SortUp");
                    Click(d, "PshInsert");
                });
                env.Run(() => Click(f, "InsertTbMenuItem"));

                // The text is also passed as the assertion message, so a failure shows what was
                // inserted.
                string text = ((string)word.ActiveDocument.Content.Text).Replace("\r", " ");
                word.Quit();
                Assert.True(text.IndexOf("Zwei") < text.IndexOf("Eins"), text);
            }
        }

        [Fact]
        public void Languages_EditedInSettings_FillTheLanguageMenu()
        {
            using (var env = new TestEnv())
            {
                env.CreateDatabase();
                env.Ini("Optionen", "PASSWORT", "0" + Kodierung.Encrypt("GEHEIM"));
                Form1 f = env.Start();
                On<Passwort>(env, d => { d.Code.Text = "GEHEIM"; Click(d, "PshOk"); });
                // PshSpreechMgmt opens the language list, answered by the next handler. The
                // settings are closed once that dialog is done.
                On<Einstellungen>(env, d => { Click(d, "PshSpreechMgmt"); Click(d, "PshClose"); });
                On<LanguageList>(env, d =>
                {
                    // Three languages are added, each with its own folder under the root, then FR
                    // is deleted again.
                    foreach (string lang in new[] { "EN", "DE", "FR" })
                    {
                        Get<TextBox>(d, "Language").Text = lang;
                        Get<TextBox>(d, "Pfad").Text = Path.Combine(env.Root, lang);
                        Click(d, "PshAdd");
                    }
                    Get<ListView>(d, "LV").Items.Cast<ListViewItem>().First(i => i.Text == "FR").Selected = true;
                    Click(d, "PshDelete");
                    d.Close();
                });
                env.Run(() => Click(f, "SettingMenuItem"));

                // The language menu lists DE before EN, although EN was added first. The path
                // stored for EN must match the one typed in.
                Assert.Equal(new[] { "DE", "EN" }, f.tSLangSel.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.Equal(Path.Combine(env.Root, "EN"), env.Query("select PATH from [Test_LF.tmf] where LANGUAGE = 'EN'").Rows[0][0].ToString().TrimEnd());
            }
        }
    }
}
