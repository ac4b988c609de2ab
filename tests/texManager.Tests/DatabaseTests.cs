/*
 * Each test builds a throwaway Advantage local-server database through Start, then calls Form1's
 * private handlers by reflection. The handlers run inside env.Run, and the test inspects the
 * outcome afterwards. Any dialog a handler opens is answered by env.Answer, so the answer must be
 * set before the Click that raises the dialog. Start's seed callback runs before Form1 is created,
 * so seeded rows are already in the tree when the form loads. The env and f fields are shared by
 * every helper, and disposing the TestEnv returned by Start ends the test.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Advantage.Data.Provider;
using tManager;
using Xunit;

namespace texManager.Tests
{
    // Database jobs run through Form1's menu handlers; tables, files, tree and TMUSER.INI read back.
    public class DatabaseTests
    {
        /// <summary>
        /// Instance members of any visibility, so private handlers, Form1 fields and the internals
        /// of WinForms dialogs can be reached. Static members are not matched.
        /// </summary>
        const BindingFlags All = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// Set by Start, or directly in the versioning test. xUnit creates a new class instance for
        /// every test, so these fields never carry over between tests.
        /// </summary>
        TestEnv env;
        Form1 f;

        /// <summary>
        /// GetField returns null for an unknown name, so a misspelt field shows up as a
        /// NullReferenceException here.
        /// </summary>
        static object Field(object o, string name) => o.GetType().GetField(name, All).GetValue(o);
        /// <summary>
        /// Exceptions thrown inside the handler reach the test wrapped in a
        /// TargetInvocationException.
        /// </summary>
        object Call(string method, params object[] args) => typeof(Form1).GetMethod(method, All).Invoke(f, args);
        /// <summary>
        /// Passes f as sender and EventArgs.Empty, matching the (object, EventArgs) signature of
        /// the handlers.
        /// </summary>
        void Click(string handler) => env.Run(() => Call(handler, f, EventArgs.Empty));
        /// <summary>
        /// The result is captured in a local because env.Run takes an Action. Reading ok after Run
        /// relies on Run having finished the action before it returns.
        /// </summary>
        bool Check(string dir, string table) { bool ok = false; env.Run(() => ok = (bool)Call("CheckDatabase", dir, table)); return ok; }

        // Answers Mono's file dialog with a file name (several as "\"a\" \"b\""), every other dialog with Yes.
        void AnswerFile(string path) => env.Answer = (dlg, text) =>
        {
            // The null-conditional makes a dialog type without an owner field yield null, which
            // falls through to Yes below.
            object owner = dlg.GetType().GetField("owner", All)?.GetValue(dlg);
            // Message boxes and confirmations are answered Yes, so handlers continue past their
            // questions.
            if (!(owner is FileDialog)) return DialogResult.Yes;
            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", All).GetValue(owner)).Text = path;
            ((Button)typeof(FileDialog).GetField("openSaveButton", All).GetValue(owner)).PerformClick();
            // The file dialog closes itself through its own button, so no result is forced from
            // here.
            return DialogResult.None;
        };

        /// <summary>
        /// fill runs after CreateDatabase and before env.Start, so seeded rows exist when Form1
        /// first loads. Returning env lets the caller's using block dispose it.
        /// </summary>
        TestEnv Start(Action<TestEnv> fill = null)
        {
            env = new TestEnv();
            env.CreateDatabase();
            fill?.Invoke(env);
            f = env.Start();
            return env;
        }

        /// <summary>
        /// Only direct children, in tree order, so nested nodes are not included.
        /// </summary>
        string[] Children(TreeNode n) => n.Nodes.Cast<TreeNode>().Select(c => c.Text).ToArray();
        /// <summary>
        /// The where clause is spliced in as raw text and p carries name/value parameters. For
        /// example, Rows("where PARNR = :k", "k", 7) becomes select * from [Test] where PARNR = :k
        /// order by NR. Ordering by NR keeps the sequence stable for Assert.Equal.
        /// </summary>
        DataRow[] Rows(string where = "", params object[] p) => env.Query("select * from [" + Globals.ctmDatabase + "] " + where + " order by NR", Globals.cQuellPfad, p).Rows.Cast<DataRow>().ToArray();

        /// <summary>
        /// Writes plain text even under a .docx or .rtf name. The later assertions compare that
        /// text.
        /// </summary>
        string Doc(string name, string text)
        {
            string file = Path.Combine(env.DbPath, name);
            File.WriteAllText(file, text);
            return file;
        }

        [Fact]
        public void NewDatabase_CreatesFiles_OpensEmptyTree_WritesIni()
        {
            // The seeded block Alt only matters in that it must not show up afterwards, which
            // proves the tree now belongs to the new database.
            using (Start(e => e.AddBlock(-1, "Alt", "AL", "alt")))
            {
                string dir = Path.Combine(env.Root, "neu");
                // The target folder exists before the dialog is answered.
                Directory.CreateDirectory(dir);
                AnswerFile(Path.Combine(dir, "neu.adt"));
                Click("PshNewTb");

                // The table, memo and index files all have to appear under the chosen base name.
                foreach (string ext in new[] { ".adt", ".adm", ".adi" })
                    Assert.True(File.Exists(Path.Combine(dir, "neu" + ext)), ext);
                Assert.Equal("neu", env.IniRead("DATABASE", "Name"));
                Assert.Equal(dir, env.IniRead("DATABASE", "SOURCEPATH"));
                // Single also asserts that exactly one root node is left.
                TreeNode root = f.TV.Nodes.Cast<TreeNode>().Single();
                Assert.Equal("neu", root.Text);
                Assert.Empty(root.Nodes);
                Assert.Empty(Rows());
            }
        }

        [Fact]
        public void ImportDocs_AddsOneBlockPerFile_WithText_ShownInPreview()
        {
            int kat = 0;
            // kat receives the NR of the new category, and the import must file its rows under it
            // as PARNR.
            using (Start(e => kat = e.AddCategory("K")))
            {
                Doc("a1.docx", "Alpha");
                Doc("a2.docx", "Beta");
                // The selected node is the category, which is the parent the imported blocks are
                // expected under.
                f.TV.SelectedNode = f.TV.Nodes[0].Nodes[0];
                // Two quoted names in one string act as a multi-selection.
                AnswerFile("\"a1.docx\" \"a2.docx\"");
                Click("Psh_ImportDocs");

                DataRow[] rows = Rows("where PARNR = :k", "k", kat);
                Assert.Equal(new[] { "a1", "a2" }, rows.Select(r => r["BEZ"].ToString().Trim()));
                // Imported rows carry TXTFLD X, the same value OtherDb and OldDb write by hand.
                Assert.All(rows, r => Assert.Equal("X", r["TXTFLD"].ToString()));
                // File.WriteAllText wrote UTF-8, so decoding TXT as UTF-8 must give back the
                // original file text.
                Assert.Equal("Alpha", Encoding.UTF8.GetString((byte[])rows[0]["TXT"]));
                TreeNode k = f.TV.Nodes[0].Nodes[0];
                Assert.Equal(new[] { "a1", "a2" }, Children(k));

                // The first tab is selected before the node change so the preview is the one that
                // gets loaded.
                f.tabControl1.SelectedIndex = 0;
                // Selecting inside env.Run lets the selection handlers run there before the
                // preview is read.
                env.Run(() => f.TV.SelectedNode = k.Nodes[1]);
                // dynamic is needed because the document's type is not known at compile time here.
                Assert.Contains("Beta", (string)((dynamic)f.tmEditor1.ActiveDocument()).Content.Text);
            }
        }

        [Fact]
        public void SaveData_OverALongerFile_LeavesOnlyTheNewData()
        {
            using (Start())
            {
                // The file holds 23 characters. Writing the 3 bytes "neu" without truncating would
                // leave "neuer, laengerer Inhalt", so equality proves the old tail is gone.
                string file = Doc("alt.rtf", "alter, laengerer Inhalt");
                Assert.True((bool)Call("SaveData", file, Encoding.ASCII.GetBytes("neu")));
                Assert.Equal("neu", File.ReadAllText(file));
            }
        }

        [Fact]
        public void LinkDocs_AddsBlocksPointingAtTheFiles()
        {
            using (Start(e => e.AddBlock(-1, "Da", "DA", "da")))
            {
                // The full path is kept, because the linked row stores it.
                string b1 = Doc("b1.docx", "Bravo");
                f.TV.SelectedNode = f.TV.Nodes[0].Nodes[0];
                AnswerFile(b1);
                // The new block is expected at top level (PARNR -1) next to the selected block Da,
                // not beneath it.
                Click("Psh_LinkDocs");

                DataRow row = Rows("where BEZ = 'b1'").Single();
                // The stored link is "-" followed by the full path, and TXT stays null because the
                // content is not copied.
                Assert.Equal("-" + b1, row["WORDVRL"].ToString().Trim());
                Assert.Equal(-1, Convert.ToInt32(row["PARNR"]));
                Assert.Equal(DBNull.Value, row["TXT"]);
                Assert.Equal(new[] { "Da", "b1" }, Children(f.TV.Nodes[0]));
            }
        }

        /// <summary>
        /// Copies the empty template tables from TestEnv.WorkDir under a new base name, so the SQL
        /// table name equals the file name. Copies overwrite, and exactly one top-level row,
        /// Anderer, is inserted.
        /// </summary>
        string OtherDb(string name)
        {
            string dir = Path.Combine(env.Root, "other");
            Directory.CreateDirectory(dir);
            foreach (string ext in new[] { ".adt", ".adm", ".adi" })
                File.Copy(Path.Combine(TestEnv.WorkDir, "tmnew" + ext), Path.Combine(dir, name + ext), true);
            TestEnv.Sql(dir, "INSERT INTO [" + name + "] (NR, NF, PARNR, TXTFLD, BEZ, ART) VALUES (1, 1, -1, 'X', 'Anderer', '1')");
            return Path.Combine(dir, name + ".adt");
        }

        [Fact]
        public void OpenDatabase_SwitchesTreeAndIni()
        {
            using (Start(e => e.AddBlock(-1, "Eigener", "EI", "x")))
            {
                // OtherDb returns the .adt path, which is exactly what the file dialog gets
                // answered with.
                AnswerFile(OtherDb("other"));
                Click("Click_PshChangeDb");

                Assert.Equal("other", env.IniRead("DATABASE", "Name"));
                // Both the INI entry and the global database name must follow the switch.
                Assert.Equal("other", Globals.ctmDatabase);
                Assert.Equal(new[] { "Anderer" }, Children(f.TV.Nodes[0]));
            }
        }

        [Fact]
        public void OpenDatabase_RefusesVersionTable()
        {
            using (Start(e => e.AddBlock(-1, "Eigener", "EI", "x")))
            {
                // A name ending in _VS matches the version table created in the versioning test,
                // so the switch must be refused.
                AnswerFile(OtherDb("other_VS"));
                Click("Click_PshChangeDb");

                // On refusal, an Information dialog appears and the INI and tree keep the original
                // database.
                Assert.Contains(env.Dialogs, d => d.StartsWith("Information"));
                Assert.Equal("Test", env.IniRead("DATABASE", "Name"));
                Assert.Equal(env.DbPath, env.IniRead("DATABASE", "SOURCEPATH"));
                Assert.Equal(new[] { "Eigener" }, Children(f.TV.Nodes[0]));
            }
        }

        // The six index tags of the main table can be activated.
        static void AssertTags(string dir, string table)
        {
            // Shared mode lets this connection open the table alongside Form1's own.
            AdsConnection conn = new AdsConnection("data source=" + dir + "; ServerType = ADS_LOCAL_SERVER; Shared=TRUE");
            conn.Open();
            // TableDirect opens the table by name rather than by a query.
            AdsExtendedReader rd = new AdsCommand(table, conn) { CommandType = CommandType.TableDirect }.ExecuteExtendedReader();
            // Setting ActiveIndex to a tag that is not there throws, so getting through the loop
            // is the assertion.
            foreach (string tag in new[] { "KURZ", "NR", "PARNR", "BEZ", "SORT", "ART" })
                rd.ActiveIndex = tag;
            rd.Close();
            conn.Close();
        }

        [Fact]
        public void CheckDatabase_MissingTable_IsRefused()
        {
            using (Start())
            {
                // A missing table yields false and a dialog that names the missing .adt file.
                Assert.False(Check(env.DbPath, "Fehlt"));
                Assert.Contains(env.Dialogs, d => d.Contains("Fehlt.adt"));
            }
        }

        [Fact]
        public void CheckDatabase_MissingIndex_IsBuilt()
        {
            using (Start(e => e.AddBlock(-1, "A", "AA", "a")))
            {
                string db = OtherDb("ohneindex");
                string dir = Path.GetDirectoryName(db);
                // Only the index file is removed, so the table and memo remain and the index has
                // to be rebuilt from them.
                File.Delete(Path.ChangeExtension(db, ".adi"));

                Assert.True(Check(dir, "ohneindex"));
                Assert.True(File.Exists(Path.ChangeExtension(db, ".adi")));
                AssertTags(dir, "ohneindex");
            }
        }

        // The database client of the "DB test" button on the Advantage provider.
        DbClient AdsClient() => new DbClient("Advantage.Data.Provider", "data source=" + env.DbPath + "; ServerType = ADS_LOCAL_SERVER; Shared=TRUE");

        [Fact]
        public void DbClient_DataReader_TakesItsParameters()
        {
            using (Start(e => { e.AddBlock(-1, "A", "AA", "a"); e.AddBlock(-1, "B", "BB", "b"); }))
            {
                DbClient db = AdsClient();
                // The parameter is named without the colon and binds to :nr. The second seeded
                // block, B, is expected at NR 2.
                IDataReader r = db.ExecuteDataReader(CommandType.Text, "select BEZ from [Test] where NR = :nr", new IDataParameter[] { new AdsParameter("nr", 2) });
                Assert.True(r.Read());
                Assert.Equal("B", r["BEZ"].ToString().Trim());
                db.Dispose();
            }
        }

        [Fact]
        public void DbClient_NonQueryScalarDataSet_WithItsParameters_ThenDisposedWithoutReader()
        {
            using (Start(e => { e.AddBlock(-1, "A", "AA", "a"); e.AddBlock(-1, "B", "BB", "b"); }))
            {
                DbClient db = AdsClient();
                // ExecuteNonQuery reports affected rows, and exactly one row has NR 2.
                Assert.Equal(1, db.ExecuteNonQuery(CommandType.Text, "update [Test] set BEZ = 'Neu' where NR = :nr", new[] { db.CreateParameter("nr", DbType.Int32, 0, 2) }));
                Assert.Equal("Neu", db.ExecuteScalar(CommandType.Text, "select BEZ from [Test] where NR = :nr", new[] { db.CreateParameter("nr", DbType.Int32, 0, 2) }).ToString().Trim());
                // A null parameter array is accepted, and both seeded rows come back.
                Assert.Equal(2, db.ExecuteDataSet(CommandType.Text, "select * from [Test]", null).Tables[0].Rows.Count);
                db.Dispose();
                // After Dispose, the connection that was opened without any reader must be closed.
                Assert.Equal(ConnectionState.Closed, db.adsConn.State);
            }
        }

        [Fact]
        public void Reorganise_KeepsRows_RebuildsIndex_ReloadsTree()
        {
            using (Start(e => { e.AddBlock(-1, "A", "AA", "a"); e.AddBlock(-1, "B", "BB", "b"); e.AddBlock(-1, "C", "CC", "c"); }))
            {
                // Row 2 is deleted behind Form1's back, while the loaded tree still shows A, B and
                // C. Only a reload after reorganising can drop B from it.
                TestEnv.Sql(env.DbPath, "DELETE FROM [Test] WHERE NR = 2");
                Click("Click_Reorganisation");

                Assert.Equal(new[] { "A", "C" }, Rows().Select(r => r["BEZ"].ToString().Trim()));
                Assert.True(File.Exists(Path.Combine(env.DbPath, "Test.adi")));
                AssertTags(env.DbPath, "Test");
                Assert.Equal(new[] { "A", "C" }, Children(f.TV.Nodes[0]));
                // Success is reported in a dialog containing "reorganised".
                Assert.Contains(env.Dialogs, d => d.Contains("reorganised"));
            }
        }

        [Fact]
        public void LinkDir_RebuildsTreeFromFolders()
        {
            using (Start(e => e.AddBlock(-1, "Weg", "WE", "x")))
            {
                // Layout: tree holds t.docx plus the folders s1 with c.docx and s2 with d.docx, so
                // three files in total.
                string top = Path.Combine(env.Root, "tree");
                Directory.CreateDirectory(Path.Combine(top, "s1"));
                Directory.CreateDirectory(Path.Combine(top, "s2"));
                File.WriteAllText(Path.Combine(top, "t.docx"), "T");
                File.WriteAllText(Path.Combine(top, "s1", "c.docx"), "C");
                File.WriteAllText(Path.Combine(top, "s2", "d.docx"), "D");
                // A folder browser is answered by setting SelectedPath and an OK result directly,
                // since no button is clicked.
                env.Answer = (dlg, text) =>
                {
                    object owner = dlg.GetType().GetField("owner", All)?.GetValue(dlg);
                    if (!(owner is FolderBrowserDialog)) return DialogResult.Yes;
                    ((FolderBrowserDialog)owner).SelectedPath = top;
                    dlg.DialogResult = DialogResult.OK;
                    return DialogResult.None;
                };
                Click("Psh_LinkDir");

                DataRow[] rows = Rows();
                // Exactly three rows differ from TXTFLD X, one for each file.
                Assert.Equal(3, rows.Count(r => r["TXTFLD"].ToString() != "X"));
                // The expected link uses a literal backslash between folder and file, so the
                // handler must join them that way.
                Assert.Equal(new[] { "-" + Path.Combine(top, "s1") + "\\c.docx" }, rows.Where(r => r["BEZ"].ToString().Trim() == "c").Select(r => r["WORDVRL"].ToString().Trim()));
                // The old block Weg is gone, leaving a single top-level node named after the
                // chosen folder.
                TreeNode tree = f.TV.Nodes[0].Nodes.Cast<TreeNode>().Single();
                Assert.Equal("tree", tree.Text);
            }
        }

        // A table of the old 20-field layout with a combination text (ART 2) holding its list as "name|NR;...".
        string OldDb()
        {
            // The copy does not overwrite, so a second call in the same test would throw.
            string dir = Path.Combine(env.Root, "alt");
            Directory.CreateDirectory(dir);
            foreach (string ext in new[] { ".adt", ".adm", ".adi" })
                File.Copy(Path.Combine(TestEnv.WorkDir, "tmnew" + ext), Path.Combine(dir, "alt" + ext));
            // Dropping these four columns turns the 24-field template into the old 20-field
            // layout.
            foreach (string col in new[] { "COMMENT", "HIDDEN", "PH", "DL" })
                TestEnv.Sql(dir, "ALTER TABLE [alt] DROP COLUMN " + col);
            TestEnv.Sql(dir, "INSERT INTO [alt] (NR, NF, PARNR, TXTFLD, BEZ, ART) VALUES (1, 1, -1, 'X', 'Anrede', '1')");
            // The combination row stores its list as ASCII text in TXT, where 1 is the NR of the
            // Anrede row.
            TestEnv.Sql(dir, "INSERT INTO [alt] (NR, NF, PARNR, TXTFLD, BEZ, ART, TXT) VALUES (5, 2, -1, 'X', 'Kombi', '2', :txt)",
                "txt", Encoding.ASCII.GetBytes("+Anrede|1"));
            return dir;
        }

        [Fact]
        public void OpenOldDatabase_IsMigratedToNewLayout()
        {
            using (Start())
            {
                string dir = OldDb();
                AnswerFile(Path.Combine(dir, "alt.adt"));
                Click("Click_PshChangeDb");

                DataTable t = env.Query("select * from [alt] order by NR", dir);
                // Migration restores all 24 columns and keeps both rows.
                Assert.Equal(24, t.Columns.Count);
                Assert.Equal(new[] { "Anrede", "Kombi" }, t.Rows.Cast<DataRow>().Select(r => r["BEZ"].ToString().Trim()));
                // ZIP data starts with the bytes "PK", so the combination list must now be
                // compressed.
                Assert.Equal("PK", Encoding.ASCII.GetString((byte[])t.Rows[1]["TXT"], 0, 2));
                AssertTags(dir, "alt");
                Assert.Equal(new[] { "Anrede", "Kombi" }, Children(f.TV.Nodes[0]));
            }
        }

        [Fact]
        public void UpdateOldDatabase_LeavesBackup_ConvertsCombinationLists()
        {
            using (Start())
            {
                string dir = OldDb();
                AnswerFile(Path.Combine(dir, "alt.adt"));
                Click("Psh_UpdateTextDb");

                // The update keeps the old table under this backup name next to the converted one.
                Assert.True(File.Exists(Path.Combine(dir, "alt-DS80.adt")));
                byte[] txt = (byte[])env.Query("select TXT from [alt] where NR = 5", dir).Rows[0][0];
                Assert.Equal("PK", Encoding.ASCII.GetString(txt, 0, 2));

                // opened afterwards (still 20 fields, so migrated): the zipped list stays
                Click("Click_PshChangeDb");
                // Byte equality shows that an already converted list is not converted a second
                // time.
                Assert.Equal(txt, (byte[])env.Query("select TXT from [alt] where NR = 5", dir).Rows[0][0]);
            }
        }

        [Fact]
        public void Versioning_CreatesVersionTable()
        {
            env = new TestEnv();
            using (env)
            {
                env.CreateDatabase();
                // The option is written before Form1 starts, and the version table has to exist
                // straight after start without any click.
                env.Ini("OPTIONEN", "SAVEVERSION", "1");
                f = env.Start();
                Assert.True(File.Exists(Path.Combine(env.DbPath, "Test_VS.adt")));
            }
        }

        [Fact]
        public void SelectLanguage_SetsLinkFolderAndIni()
        {
            string en = null;
            using (Start(e =>
            {
                // en is assigned inside the seed callback, which runs during Start, so it is set
                // before the assertions read it.
                en = Path.Combine(e.Root, "en");
                Directory.CreateDirectory(en);
                // Test_LF.tmf pairs each language with a link folder, and its row order becomes
                // the menu order.
                TestEnv.Sql(e.DbPath, "CREATE TABLE [Test_LF.tmf] (LANGUAGE CHAR(20), PATH CHAR(254))");
                TestEnv.Sql(e.DbPath, "INSERT INTO [Test_LF.tmf] (LANGUAGE, PATH) VALUES ('DE', :p)", "p", e.Root);
                TestEnv.Sql(e.DbPath, "INSERT INTO [Test_LF.tmf] (LANGUAGE, PATH) VALUES ('EN', :p)", "p", en);
            }))
            {
                ToolStripDropDownItem sel = (ToolStripDropDownItem)Field(f, "tSLangSel");
                Assert.Equal(new[] { "DE", "EN" }, sel.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                // Clicking EN writes TBLANG to the INI and makes the EN row's path the current
                // Globals.cVkpPfad.
                env.Run(() => sel.DropDownItems[1].PerformClick());

                Assert.Equal("EN", env.IniRead("OPTIONEN", "TBLANG"));
                Assert.Equal(en, Globals.cVkpPfad);
            }
        }
    }
}
