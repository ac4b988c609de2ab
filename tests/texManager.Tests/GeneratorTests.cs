/*
 * Drives the generator list of the main window end to end. Each test builds a fresh TestEnv whose
 * database holds three top-level blocks, starts Form1, and fires the form's handlers by reflection
 * on the UI thread through env.Run. Results are checked in the list view and by reading
 * tmGenerator or tbListe back through Col, which returns one column in SORT order. AnswerFile
 * types a path into the runtime's file dialog and presses its button, and every other prompt is
 * answered Yes. Start must run first in every test, because it sets the env and f fields that all
 * the helpers read.
 */
using System;
using System.Collections.Generic;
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
    // Generator list jobs run through Form1's handlers; tmGenerator and tmGenerator.xml read back.
    public class GeneratorTests
    {
        /// <summary>
        /// Private members are reached as well as public ones, because the handlers and designer
        /// fields read here are looked up by name.
        /// </summary>
        const BindingFlags All = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// Set anew by Start for each test, so no helper below may run before Start.
        /// </summary>
        TestEnv env;
        Form1 f;

        /// <summary>
        /// Reads a field by reflection. t names the declaring type when the field lives on a base
        /// class, as FileDialog's private fields do for the runtime's concrete dialog type, which
        /// GetField on the subclass alone would not find.
        /// </summary>
        static object Field(object o, string name, Type t = null) => (t ?? o.GetType()).GetField(name, All).GetValue(o);
        /// <summary>
        /// Fetches a form control by its field name and casts it. A wrong name makes GetField
        /// return null and the call fail with a null reference.
        /// </summary>
        T Ctl<T>(string name) => (T)Field(f, name);

        /// <summary>
        /// Calls a Form1 handler by name with the form as sender, inside env.Run so it executes on
        /// the UI thread as a user click would. EventArgs.Empty is passed unless e is given.
        /// </summary>
        void Click(string handler, EventArgs e = null) =>
            env.Run(() => typeof(Form1).GetMethod(handler, All).Invoke(f, new object[] { f, e ?? EventArgs.Empty }));

        // Answers the program's file dialog (Mono's FileDialog form) with a file name, every other dialog with Yes.
        void AnswerFile(string path) => env.Answer = (dlg, text) =>
        {
            // Only the runtime's file-dialog form has an owner field holding a FileDialog. The ?.
            // makes any other dialog yield null here, so it takes the Yes branch.
            object owner = dlg.GetType().GetField("owner", All)?.GetValue(dlg);
            if (!(owner is FileDialog)) return DialogResult.Yes;
            ((ComboBox)Field(owner, "fileNameComboBox", typeof(FileDialog))).Text = path;
            // clicked from the message loop, so that a message it raises is answered as well
            dlg.BeginInvoke((Action)((Button)Field(owner, "openSaveButton", typeof(FileDialog))).PerformClick);
            // None leaves the dialog open until the queued button click closes it with the typed
            // file name.
            return DialogResult.None;
        };

        // One column of a table in SORT order (default: tmGenerator in the user folder).
        string[] Col(string col, string table = "tmGenerator", string folder = null) =>
            env.Query("select " + col + " from " + table + " order by SORT", folder ?? env.UserPath).Rows.Cast<DataRow>()
                .Select(r => r[0] is byte[] b ? Encoding.UTF8.GetString(b) : r[0].ToString().Trim()).ToArray();

        // The user's temp folder with an empty tbListe, where a combination's list is unpacked; returns the folder.
        string TempTbListe()
        {
            // Overwrites any earlier copy, so each call starts from the empty tables kept in
            // TestEnv.WorkDir. The .adt, .adm and .adi files together form one table and are
            // copied as a set.
            string temp = Path.Combine(env.UserPath, "Temp");
            foreach (string ext in new[] { ".adt", ".adm", ".adi" })
                File.Copy(Path.Combine(TestEnv.WorkDir, "tbListe" + ext), Path.Combine(temp, "tbListe" + ext), true);
            return temp;
        }

        // Database with three top-level blocks, window started, blocks A, B (and C) added as the user does.
        TestEnv Start(int add)
        {
            // Each test owns a fresh environment, which the caller's using block disposes.
            env = new TestEnv();
            // Mono's file dialog falls back to the desktop folder when its last folder is gone: give it one
            File.WriteAllText(Path.Combine(env.Root, "config", "user-dirs.dirs"), "XDG_DESKTOP_DIR=\"" + env.Root + "\"\n");
            env.CreateDatabase();
            // Parent -1 puts the blocks at the top level, under the root node in this order:
            // Anrede at index 0, Text at 1 and Gruss at 2.
            env.AddBlock(-1, "Anrede", "AN", "Sehr geehrte Damen und Herren");
            env.AddBlock(-1, "Text", "TX", "Inhalt");
            env.AddBlock(-1, "Gruss", "GR", "Mit freundlichen Gruessen");
            // Start(2), for example, selects Anrede and then Text and inserts each one, which
            // gives two list rows with SORT 0 and 1.
            f = env.Start();
            for (int i = 0; i < add; i++)
            {
                f.TV.SelectedNode = f.TV.Nodes[0].Nodes[i];
                Click("Click_InsertTL");
            }
            // Returned so that the test's using block disposes it.
            return env;
        }

        void Select(int i)
        {
            // Every selection is cleared first, so handlers that act on the selected items see
            // only row i.
            f.LV.SelectedItems.Cast<ListViewItem>().ToList().ForEach(it => it.Selected = false);
            f.LV.Items[i].Selected = true;
        }

        [Fact]
        public void AddTwoBlocks_GivesTwoRowsInOrder()
        {
            using (Start(2))
            {
                // The list view and the table must agree. Names come in insert order, NR holds the
                // blocks' numbers in Test (1 and 2), and SORT counts from zero.
                Assert.Equal(new[] { "Anrede", "Text" }, f.LV.Items.Cast<ListViewItem>().Select(i => i.Text));
                Assert.Equal(new[] { "Anrede", "Text" }, Col("BEZ"));
                Assert.Equal(new[] { "1", "2" }, Col("NR"));
                Assert.Equal(new[] { "0", "1" }, Col("SORT"));
                // TXT holds the text copied from the block, here the text of Text.
                Assert.Equal("Inhalt", Col("TXT")[1]);
            }
        }

        [Fact]
        public void AddCombination_OnGeneratorTab_GivesItsParts()
        {
            using (Start(0))
            {
                // The combination's list is built in the temp folder and packed into k.zip by
                // zipTbListe. The zip's bytes become the content of a new top-level row, Kombi.
                string temp = TempTbListe();
                TestEnv.Sql(temp, "INSERT INTO tbListe (TBNR, SORT, BEZ, CHK) VALUES (1, 0, 'Anrede', '1'), (3, 1, 'Gruss', '1')");
                f.zipTbListe(Path.Combine(temp, "k.zip"), 2);
                env.AddRow(-1, "X", "Kombi", "KB", File.ReadAllBytes(Path.Combine(temp, "k.zip")), "2");
                // The tree is rebuilt so that Kombi shows, after the three blocks at index 3, and
                // the second tab is selected before inserting.
                env.Run(() => { f.FillTV(f.TV); Ctl<TabControl>("tabControl1").SelectedIndex = 1; });
                Globals.lCopy = false; // NOSAVELOCAL=1: lists are refused in copy mode
                f.TV.SelectedNode = f.TV.Nodes[0].Nodes[3];
                Click("Click_InsertTL");
                // Only the combination's parts appear, in the SORT order of the packed tbListe.
                Assert.Equal(new[] { "Anrede", "Gruss" }, Col("BEZ"));
            }
        }

        [Fact]
        public void CombinationAfterSelection_InCopyMode_TakesTheTextOfEachPart()
        {
            using (Start(1))
            {
                // The user's own tbListe names the parts Text and Gruss with NR 2 and 3, their
                // numbers in Test.
                TestEnv.Sql(env.UserPath, "INSERT INTO tbListe (TBNR, SORT, BEZ, NR, CHK) VALUES (1, 0, 'Text', 2, '1'), (2, 1, 'Gruss', 3, '1')");
                Select(0);
                // Inserting after the selected row must fill each part's TXT from its block's
                // text.
                Click("xtoolStripButton1_Click");
                Assert.Contains("Inhalt", Col("TXT"));
                Assert.Contains("Mit freundlichen Gruessen", Col("TXT"));
            }
        }

        [Fact]
        public void InsertAfterSelection_RenumbersSort()
        {
            using (Start(2))
            {
                // With Anrede selected, the tree's third block, Gruss, is inserted right after it.
                // Text moves down, and SORT is renumbered 0, 1, 2 with no gap.
                Select(0);
                f.TV.SelectedNode = f.TV.Nodes[0].Nodes[2];
                Click("click_InsertGenerator");
                Assert.Equal(new[] { "Anrede", "Gruss", "Text" }, Col("BEZ"));
                Assert.Equal(new[] { "0", "1", "2" }, Col("SORT"));
            }
        }

        [Fact]
        public void UpDown_SwapSort()
        {
            using (Start(3))
            {
                // Moving the last row, Gruss, up swaps its SORT with that of Text. The table and
                // the list view must change together.
                Select(2);
                Click("Click_BtnUp");
                Assert.Equal(new[] { "Anrede", "Gruss", "Text" }, Col("BEZ"));
                Assert.Equal(new[] { "Anrede", "Gruss", "Text" }, f.LV.Items.Cast<ListViewItem>().Select(i => i.Text));
                // Moving the first row down then swaps Anrede and Gruss, and SORT stays dense from
                // zero.
                Select(0);
                Click("Click_BtnDown");
                Assert.Equal(new[] { "Gruss", "Anrede", "Text" }, Col("BEZ"));
                Assert.Equal(new[] { "0", "1", "2" }, Col("SORT"));
            }
        }

        [Fact]
        public void Remove_Renumbers()
        {
            using (Start(3))
            {
                // Deleting the first row closes the gap: Text and Gruss move to SORT 0 and 1, and
                // the view loses one item.
                Select(0);
                Click("Click_DeleteTb");
                Assert.Equal(new[] { "Text", "Gruss" }, Col("BEZ"));
                Assert.Equal(new[] { "0", "1" }, Col("SORT"));
                Assert.Equal(2, f.LV.Items.Count);
            }
        }

        [Fact]
        public void Tick_Persists()
        {
            using (Start(2))
            {
                // The list is entered first, as a user would, before the second row's checkbox is
                // cleared. The table then holds '1' and an empty CHK.
                Click("LV_Enter_Focus");
                env.Run(() => f.LV.Items[1].Checked = false);
                Assert.Equal(new[] { "1", "" }, Col("CHK"));
                // Closing and starting again reloads the list from tmGenerator, so the tick states
                // shown must come from the table.
                f.Close();
                f = env.Start();
                Assert.Equal(new[] { true, false }, f.LV.Items.Cast<ListViewItem>().Select(i => i.Checked));
            }
        }

        [Fact]
        public void SaveNewOpen_GivesSameRowsAndHeader()
        {
            using (Start(2))
            {
                string gfil = Path.Combine(env.Root, "Brief.gfil");
                Ctl<TextBox>("vrlName").Text = "Brief an Kunden";
                Ctl<TextBox>("vrlShortName").Text = "BK";
                AnswerFile(gfil);
                // Saving writes the .gfil and records its path in the ini under Pfade/TMGENERATOR.
                // The answer set by AnswerFile stays in force, so the later open picks the same
                // file.
                Click("Click_SaveDok");
                Assert.True(File.Exists(gfil));
                Assert.Equal(gfil, env.IniRead("Pfade", "TMGENERATOR"));

                // A new list empties both the view and tmGenerator. The name box is cleared by
                // hand, so the check below shows it was refilled from the file.
                Click("psh_NewList");
                Assert.Empty(f.LV.Items);
                Assert.Empty(Col("BEZ"));
                Ctl<TextBox>("vrlName").Text = "";

                Click("PshOpenDok_Click");
                Assert.Equal(new[] { "Anrede", "Text" }, Col("BEZ"));
                Assert.Equal(new[] { "Anrede", "Text" }, f.LV.Items.Cast<ListViewItem>().Select(i => i.Text));
                // The header comes back through tmGenerator.xml in the user folder, stored as
                // LongName.
                Assert.Contains("LongName=\"Brief an Kunden\"", File.ReadAllText(Path.Combine(env.UserPath, "tmGenerator.xml")));
                TabControl tabs = Ctl<TabControl>("tabGenerator");
                // Showing tabPage4 makes the form fill the header boxes, which are then compared.
                env.Run(() => tabs.SelectedTab = Ctl<TabPage>("tabPage4"));
                Assert.Equal("Brief an Kunden", Ctl<TextBox>("vrlName").Text);
                Assert.Equal("BK", Ctl<TextBox>("vrlShortName").Text);

                // "open last list" (LV context menu) reads the same file again
                Select(0);
                // A row is deleted first, so the reload visibly restores both rows.
                Click("Click_DeleteTb");
                Click("click_LoadGenList");
                Assert.Equal(new[] { "Anrede", "Text" }, Col("BEZ"));
            }
        }

        [Fact]
        public void OpenOlderList_UpdatesStructure_AndWritesItBack()
        {
            using (Start(0))
            {
                // An older list is built by hand. The template tables lose three columns and get
                // one row, and the folder is zipped flat into a .gfil.
                string dir = Path.Combine(env.Root, "old");
                Directory.CreateDirectory(dir);
                foreach (string ext in new[] { ".adt", ".adm", ".adi", ".xml" })
                    File.Copy(Path.Combine(TestEnv.WorkDir, "tmGenerator" + ext), Path.Combine(dir, "tmGenerator" + ext));
                foreach (string col in new[] { "WORDVRL", "DATUM", "KURZBEZ" })
                    TestEnv.Sql(dir, "ALTER TABLE tmGenerator DROP COLUMN " + col);
                TestEnv.Sql(dir, "INSERT INTO tmGenerator (TBNR, SORT, BEZ, DBNAME, NR, CHK, ART) VALUES (1, 0, 'Alt', 'Test', 2, '1', '1')");
                string gfil = Path.Combine(env.Root, "Alt.gfil");
                using (var zip = new Ionic.Zip.ZipFile())
                {
                    // The empty directory name stores each file at the archive root.
                    foreach (string file in Directory.GetFiles(dir)) zip.AddFile(file, "");
                    zip.Save(gfil);
                }

                AnswerFile(gfil);
                // Opening the file must add the dropped columns back. WORDVRL exists again and
                // reads empty for the old row.
                Click("PshOpenDok_Click");

                Assert.Equal(new[] { "Alt" }, f.LV.Items.Cast<ListViewItem>().Select(i => i.Text));
                Assert.Equal(new[] { "Alt" }, Col("BEZ"));
                Assert.Equal(new[] { "" }, Col("WORDVRL"));
                // answered Yes to "save the new structure": the list file now holds the current table
                string back = Path.Combine(env.Root, "back");
                // The list file is unpacked again so its own tmGenerator can be checked for the
                // added column.
                using (var zip = Ionic.Zip.ZipFile.Read(gfil)) zip.ExtractAll(back);
                Assert.Equal(new[] { "" }, Col("WORDVRL", folder: back));
                Assert.Equal(new[] { "Alt" }, Col("BEZ", folder: back));
            }
        }

        [Fact]
        public void Refresh_TakesChangedTitle()
        {
            using (Start(2))
            {
                // An outside file is added as an extra row first, and the refresh must keep it
                // while updating the block rows.
                string file = Path.Combine(env.Root, "Extern.docx");
                File.WriteAllText(file, "extern");
                AnswerFile(file);
                Click("OpenFile_Click");
                // The title is changed in the source table Test, where Anrede has NR 1.
                TestEnv.Sql(env.DbPath, "UPDATE Test SET BEZ = 'Anrede neu' WHERE NR = 1");
                env.Answer = (dlg, text) => DialogResult.Yes;
                // Dialogs are cleared, so the count below covers only the refresh: exactly one
                // prompt, answered Yes.
                env.Dialogs.Clear();
                Click("PshUpdate_click");
                Assert.Equal(new[] { "Anrede neu", "Text", "Extern" }, Col("BEZ"));
                Assert.Equal("Anrede neu", f.LV.Items[0].Text);
                Assert.Single(env.Dialogs);
            }
        }

        [Fact]
        public void Refresh_ReadsEachRowFromItsOwnTable()
        {
            using (Start(1))
            {
                string other = Path.Combine(env.Root, "andere");
                Directory.CreateDirectory(other);
                // A second table, Andere, is made from the tmnew files in its own folder. Its one
                // row has NR 1, the same number as the list's Anrede row.
                foreach (string ext in new[] { ".adt", ".adm", ".adi" })
                    File.Copy(Path.Combine(TestEnv.WorkDir, "tmnew" + ext), Path.Combine(other, "Andere" + ext));
                TestEnv.Sql(other, "INSERT INTO [Andere] (NR, PARNR, TXTFLD, BEZ) VALUES (1, -1, 'X', 'Fremd')");
                // DBPFAD and DBNAME point the list's only row at that table, so the refresh reads
                // the title Fremd from there instead of from Test.
                TestEnv.Sql(env.UserPath, "UPDATE tmGenerator SET DBPFAD = :p, DBNAME = 'Andere'", "p", other);
                env.Answer = (dlg, text) => DialogResult.Yes;
                Click("PshUpdate_click");
                Assert.Equal(new[] { "Fremd" }, Col("BEZ"));
                // the row's table is gone and the user keeps it as it is
                TestEnv.Sql(env.UserPath, "UPDATE tmGenerator SET DBNAME = 'Weg'");
                // With the table name now missing, the prompt about using the current database is
                // answered No and all others Yes. The refresh then reports the row as not found
                // under its kept title.
                env.Answer = (dlg, text) => text.Contains("Use the current database") ? DialogResult.No : DialogResult.Yes;
                Click("PshUpdate_click");
                Assert.Contains(env.Dialogs, d => d.Contains("Not Found: Fremd"));
            }
        }

        [Fact]
        public void ExternalFile_AddsArt7Row()
        {
            using (Start(1))
            {
                string file = Path.Combine(env.Root, "Vertrag.docx");
                File.WriteAllText(file, "extern");
                Assert.False(Ctl<Button>("btnOpenFile").Enabled); // no EXTERNDOC=1
                AnswerFile(file);
                // The row takes the file's name without its extension.
                Click("OpenFile_Click");
                Assert.Equal(new[] { "Anrede", "Vertrag" }, Col("BEZ"));
                Assert.Equal(new[] { "1", "7" }, Col("ART"));
                // DOKPFAD stores the path with a leading '-', while the details tab shows it
                // without one.
                Assert.Equal("-" + file, Col("DOKPFAD")[1]);
                Assert.Equal(9, f.LV.Items[1].ImageIndex);
                env.Run(() => Ctl<TabControl>("tabGenerator").SelectedTab = Ctl<TabPage>("tabPage6"));
                Assert.Equal(file, Ctl<TextBox>("Pfad").Text);
            }
        }

        [Fact]
        public void DetailsTab_ShowsRowFields()
        {
            using (Start(3))
            {
                // Selecting the third row and showing tabPage6 fills the detail boxes from that
                // row.
                Select(2);
                TabControl tabs = Ctl<TabControl>("tabGenerator");
                env.Run(() => tabs.SelectedTab = Ctl<TabPage>("tabPage6"));
                Assert.Equal("Gruss", Ctl<TextBox>("Bez").Text.Trim());
                Assert.Equal("GR", Ctl<TextBox>("Kurzbez").Text.Trim());
                // The storage location joins the database folder and the table name with a
                // backslash on every platform.
                Assert.Equal(env.DbPath + "\\Test", Ctl<TextBox>("SpeicherOrt").Text);
            }
        }

        [Fact]
        public void CombinationMenu_TicksAllParts()
        {
            using (Start(0))
            {
                // Two parts in the user's tbListe are listed in KbLV, and its menu item MenuItem1
                // ticks or unticks all of them at once.
                TestEnv.Sql(env.UserPath, "INSERT INTO tbListe (TBNR, SORT, BEZ, CHK) VALUES (1, 0, 'Teil 1', '1'), (2, 1, 'Teil 2', '1')");
                f.FillTblVorschau(f.KbLV, env.UserPath);
                ToolStripMenuItem item = Ctl<ToolStripMenuItem>("MenuItem1");
                item.Checked = false;
                // The handler reads the item's Checked state, so that state is set before each
                // call. Off clears CHK on every row, and on writes '1' to each.
                Click("listview_Menu_CheckedChanged");
                Assert.Equal(new[] { "", "" }, Col("CHK", "tbListe"));
                item.Checked = true;
                Click("listview_Menu_CheckedChanged");
                Assert.Equal(new[] { "1", "1" }, Col("CHK", "tbListe"));
            }
        }

        [Fact]
        public void KombiListLines_MoveUpAndDown_WithoutTableRows()
        {
            using (Start(0))
            {
                // A KombiList filled from text has no table behind it. '/>' separates the lines,
                // giving abc, def and xyz.
                var kl = new KombiList(f);
                kl.FillKbLwithLines("abc/>def/>xyz");
                env.Run(() => kl.Show());
                // Each step runs one sort handler and checks the order it leaves. Down turns abc
                // def xyz into def abc xyz, and up restores it.
                foreach (var m in new[] { ("Psh_SortDown_Click", "def abc xyz"), ("Psh_SortUp_Click", "abc def xyz") })
                {
                    env.Run(() => typeof(KombiList).GetMethod(m.Item1, All).Invoke(kl, new object[] { kl, EventArgs.Empty }));
                    Assert.Equal(m.Item2, string.Join(" ", kl.LV.Items.Cast<ListViewItem>().Select(i => i.Text)));
                }
                kl.Dispose();
            }
        }

        [Fact]
        public void KombiListInsert_WithNothingTickedOrSelected_AsksForOne()
        {
            using (Start(0))
            {
                // One dialog lists a single unticked part from tbListe and the other lists text
                // lines, and neither gets a selection.
                string temp = TempTbListe();
                TestEnv.Sql(temp, "INSERT INTO tbListe (TBNR, SORT, BEZ, CHK) VALUES (1, 0, 'Teil 1', '')");
                var blocks = new KombiList(f);
                f.FillTblVorschau(blocks.LV, temp);
                var lines = new KombiList(f);
                lines.FillKbLwithLines("abc/>def");
                foreach (KombiList kl in new[] { blocks, lines })
                {
                    env.Run(() => kl.Show());
                    kl.LV.Items[0].Selected = false;
                    env.Run(() => typeof(KombiList).GetMethod("PshInsert_Click", All).Invoke(kl, new object[] { kl, EventArgs.Empty }));
                    // The dialog stays open instead of inserting, and each attempt shows one
                    // 'Please select' message, two in all.
                    Assert.True(kl.Visible);
                    kl.Dispose();
                }
                Assert.Equal(2, env.Dialogs.Count(d => d.Contains("Please select")));
            }
        }

        [Fact]
        public void KombiListSort_ChangesTheListItInserts()
        {
            using (Start(0))
            {
                // the placeholder dialog unpacks a combination's tbListe into the temp folder and lists it
                string temp = TempTbListe();
                // Moving the second part up must reorder both the view and SORT in the temp
                // tbListe, which is the table an insert from this dialog uses.
                TestEnv.Sql(temp, "INSERT INTO tbListe (TBNR, SORT, BEZ, CHK) VALUES (1, 0, 'Teil 1', '1'), (2, 1, 'Teil 2', '1')");
                var kl = new KombiList(f);
                f.FillTblVorschau(kl.LV, temp);
                env.Run(() => kl.Show());
                kl.LV.Items[1].Selected = true;
                env.Run(() => typeof(KombiList).GetMethod("Psh_SortUp_Click", All).Invoke(kl, new object[] { kl, EventArgs.Empty }));
                Assert.Equal("Teil 2", kl.LV.Items[0].Text);
                Assert.Equal(new[] { "Teil 2", "Teil 1" }, Col("BEZ", "tbListe", temp));
                kl.Dispose();
            }
        }
    }
}
