/*
 * Drives Form1's tree jobs by invoking its handlers through reflection on the form's thread via
 * env.Run, then checks both the [Test] rows (PARNR, NF, BEZ, ART, TXT) and the TreeNodes they
 * should match. xUnit builds a new instance per fact, so every test gets its own TestEnv, database
 * and form, and Dispose tears them down again. Tree order under a category is expected to follow
 * NF order of the rows sharing that PARNR, and node tags hold the row's NR as text. Helpers find
 * nodes by caption path from the single root, read rows ordered by NF, and script the EditTb
 * dialog through env.Answer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Advantage.Data.Provider;
using tManager;
using Xunit;

namespace texManager.Tests
{
    // Tree jobs through Form1's handlers on a database Briefe{Anrede, Gruss, Unterkategorie{Klausel}},
    // Vertraege{Haftung}; rows and nodes read back.
    public class TreeTests : IDisposable
    {
        /// <summary>
        /// Includes NonPublic, so the private handlers and fields of Form1 and EditTb can be
        /// reached by name; a wrong name makes GetField or GetMethod return null and the helper
        /// throws.
        /// </summary>
        const BindingFlags All = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// Field initializers run before the constructor body, so env is ready when the constructor
        /// seeds the database.
        /// </summary>
        readonly TestEnv env = new TestEnv();
        readonly Form1 f;
        /// <summary>
        /// NR values of the seeded rows, used to look rows up and to compare with node tags.
        /// </summary>
        readonly int briefe, anrede, gruss, unter, klausel, vertraege, haftung;

        /// <summary>
        /// Seeds everything before env.Start creates the form, so its first tree fill already sees
        /// all rows; under Briefe the tests expect the creation order Anrede, Gruss,
        /// Unterkategorie.
        /// </summary>
        public TreeTests()
        {
            env.CreateDatabase();
            briefe = env.AddCategory("Briefe");
            anrede = env.AddBlock(briefe, "Anrede", "AN", "Sehr geehrte Damen und Herren");
            gruss = env.AddBlock(briefe, "Gruss", "GR", "Mit freundlichen Gruessen");
            unter = env.AddCategory("Unterkategorie", briefe);
            klausel = env.AddBlock(unter, "Klausel", "KL", "Es gilt deutsches Recht");
            vertraege = env.AddCategory("Vertraege");
            haftung = env.AddBlock(vertraege, "Haftung", "HA", "Die Haftung ist beschraenkt");
            f = env.Start();
            ((TabControl)Field("tabControl1")).SelectedIndex = 0;
        }

        public void Dispose() => env.Dispose();

        object Field(string name) => typeof(Form1).GetField(name, All).GetValue(f);
        /// <summary>
        /// Exceptions thrown by the handler arrive wrapped in TargetInvocationException.
        /// </summary>
        void Call(string method, params object[] args) => env.Run(() => typeof(Form1).GetMethod(method, All).Invoke(f, args));
        /// <summary>
        /// Handlers take (sender, EventArgs); the form itself is passed as sender.
        /// </summary>
        void Click(string handler) => Call(handler, f, EventArgs.Empty);
        /// <summary>
        /// Setting SelectedNode raises the tree's selection events, which is what loads the preview
        /// of a block.
        /// </summary>
        void Select(TreeNode n) => env.Run(() => f.TV.SelectedNode = n);
        void Expand(params string[] path) => env.Run(() => N(path).Expand());
        /// <summary>
        /// The editor's first child control holds the shown document text.
        /// </summary>
        string Preview => f.tmEditor1.Controls[0].Text;

        /// <summary>
        /// Walks down from the root by exact caption; Single throws if a level holds only its
        /// unloaded placeholder or if a caption appears twice, as after duplicating Anrede.
        /// </summary>
        TreeNode N(params string[] path)
        {
            TreeNode n = f.TV.Nodes[0];
            foreach (string p in path) n = n.Nodes.Cast<TreeNode>().Single(x => x.Text == p);
            return n;
        }

        static string[] Texts(TreeNode n) => n.Nodes.Cast<TreeNode>().Select(x => x.Text).ToArray();
        // Rows of the main table
        DataRow[] Rows(string where, params object[] p) => env.Query("select * from [Test] where " + where + " order by NF", null, p).Rows.Cast<DataRow>().ToArray();

        /// <summary>
        /// Null once the row is deleted, which the delete tests check for.
        /// </summary>
        DataRow Row(int nr) => Rows("NR = :nr", "nr", nr).SingleOrDefault();
        int Int(int nr, string col) => Convert.ToInt32(Row(nr)[col]);
        /// <summary>
        /// BEZ values are trimmed of padding before joining; a row with an empty BEZ still adds an
        /// empty item, e.g. ",Anrede,Gruss,Unterkategorie".
        /// </summary>
        string Children(int parNr) => string.Join(",", Rows("PARNR = :nr", "nr", parNr).Select(r => r["BEZ"].ToString().Trim()));

        // EditTb answered as the user does: title typed, Save pressed once.
        void EditDialog(string bez, string kurz = null) => env.Answer = (dlg, text) =>
        {
            // Any other dialog that comes first is answered Yes.
            if (!(dlg is EditTb)) return DialogResult.Yes;
            // Swapped out on the first EditTb, so the dialog is filled only once and later dialogs
            // get Yes.
            env.Answer = (d, t) => DialogResult.Yes;
            // Reads a private control field of the open dialog.
            T C<T>(string name) => (T)typeof(EditTb).GetField(name, All).GetValue(dlg);
            C<TextBox>("Bez").Text = bez;
            if (kurz != null) C<TextBox>("Kurzbez").Text = kurz;
            // The save happens through the button click itself, so no DialogResult is handed back
            // here.
            C<Button>("PshSave").PerformClick();
            return DialogResult.None;
        };

        [Fact]
        public void Expand_LoadsChildrenOnce_SelectingABlockShowsItsText()
        {
            TreeNode b = N("Briefe");
            // An unexpanded category holds one placeholder child tagged "-1", which makes it
            // expandable before its rows are read.
            Assert.Equal("-1", b.Nodes.Cast<TreeNode>().Single().Tag.ToString());
            Expand("Briefe");
            Assert.Equal(new[] { "Anrede", "Gruss", "Unterkategorie" }, Texts(b));
            // A subcategory loaded with its parent gets its own placeholder in turn.
            Assert.Equal("-1", N("Briefe", "Unterkategorie").Nodes[0].Tag.ToString());
            // Image index 1 marks an open category and 0 a closed one.
            Assert.Equal(1, b.ImageIndex);
            TreeNode a = b.Nodes[0];
            env.Run(() => b.Collapse());
            Assert.Equal(0, b.ImageIndex);
            Expand("Briefe");
            // Re-expanding keeps the same node objects: children are read once, not rebuilt.
            Assert.Same(a, b.Nodes[0]);

            Select(a);
            // glcTxtNr is static and holds the selected block's NR as a string.
            Assert.Equal(anrede.ToString(), Form1.glcTxtNr);
            Assert.Contains("Sehr geehrte Damen und Herren", Preview);
        }

        [Fact]
        public void SelectingACombination_ShowsItsListInsteadOfText()
        {
            // a combination text (ART 2) keeps a zipped tbListe in TXT
            string dir = Path.Combine(env.Root, "kombi");
            // The list database gets a folder of its own, so only its files go into the archive.
            Directory.CreateDirectory(dir);
            foreach (string ext in new[] { ".adt", ".adm", ".adi" })
                File.Copy(Path.Combine(TestEnv.WorkDir, "tbListe" + ext), Path.Combine(dir, "tbListe" + ext));
            // One list entry, pointing at Anrede by its NR.
            TestEnv.Sql(dir, "INSERT INTO tbListe (TBNR, SORT, BEZ, NR) VALUES (1, 1, 'Anrede', :nr)", "nr", anrede);
            string zip = Path.Combine(env.Root, "kombi.zip");
            using (var z = new Ionic.Zip.ZipFile())
            {
                // The empty directory name puts each file at the archive root.
                foreach (string file in Directory.GetFiles(dir)) z.AddFile(file, "");
                z.Save(zip);
            }
            // The row is stored with ART "2" and the zip bytes as TXT.
            env.AddRow(briefe, "X", "Kombi", "KB", File.ReadAllBytes(zip), "2");

            Expand("Briefe");
            Select(N("Briefe", "Kombi"));
            // For such a row the list view is shown and the editor hidden.
            Assert.True(f.KbLV.Visible);
            Assert.False(f.tmEditor1.Visible);
            Assert.Equal(new[] { "Anrede" }, f.KbLV.Items.Cast<ListViewItem>().Select(i => i.Text.Trim()));
        }

        [Fact]
        public void ExpandAll_LoadsTheWholeBranch()
        {
            // Selecting the root makes ExpandAll cover every category.
            Select(f.TV.Nodes[0]);
            Click("Psh_ExpandAll");
            Assert.True(N("Briefe", "Unterkategorie").IsExpanded);
            // A tag holding Klausel's NR shows the deepest level was really loaded, not left as a
            // placeholder.
            Assert.Equal(klausel.ToString(), N("Briefe", "Unterkategorie", "Klausel").Tag.ToString());
            Assert.Equal(new[] { "Haftung" }, Texts(N("Vertraege")));
        }

        [Fact]
        public void Refresh_OnALeafWhoseEntryIsGone_SelectsItsCategory()
        {
            Expand("Briefe");
            Expand("Briefe", "Unterkategorie");
            Select(N("Briefe", "Unterkategorie", "Klausel"));
            // The row is removed directly in the database while the form still shows its node.
            TestEnv.Sql(env.DbPath, "DELETE FROM [Test] WHERE NR = :nr", "nr", klausel);
            Click("tsRefresh_Click");
            // Refresh cannot find the entry again and falls back to its category, which now
            // reloads empty.
            Assert.Same(N("Briefe", "Unterkategorie"), f.TV.SelectedNode);
            Assert.Empty(N("Briefe", "Unterkategorie").Nodes);
        }

        [Fact]
        public void PreviewWindow_ShowsBlock_AndGivesEditorBackOnClose()
        {
            Expand("Briefe");
            Select(N("Briefe", "Gruss"));
            Click("treeview_Menu_Vorschau");
            // The preview handler opens exactly one VorschauListe window, which takes over the
            // editor control.
            VorschauListe w = Application.OpenForms.OfType<VorschauListe>().Single();
            Assert.Same(w, f.tmEditor1.Parent);
            // lExternPreview stays set while the editor lives outside its tab.
            Assert.True(Globals.lExternPreview);
            Assert.Contains("Mit freundlichen Gruessen", Preview);
            env.Run(() => w.Close());
            // Closing the window moves the editor back to tabPage2 and clears the flag.
            Assert.Same(f.tabPage2, f.tmEditor1.Parent);
            Assert.False(Globals.lExternPreview);
        }

        [Fact]
        public void CutPaste_OntoCollapsedCategory_MovesEntryToItsTop()
        {
            Expand("Vertraege");
            Select(N("Vertraege", "Haftung"));
            Click("Click_TV_CutEntry");
            Select(N("Briefe"));
            // Pasting onto a category that was never expanded.
            Click("Click_TV_PasteEntry");

            // The moved row takes the first place among its new siblings, and its old category is
            // left with no rows.
            Assert.Equal("Haftung,Anrede,Gruss,Unterkategorie", Children(briefe));
            Assert.Equal("", Children(vertraege));
            Assert.Equal(new[] { "Haftung", "Anrede", "Gruss", "Unterkategorie" }, Texts(N("Briefe")));
            Assert.Empty(N("Vertraege").Nodes);
            // The moved node ends up selected.
            Assert.Same(N("Briefe", "Haftung"), f.TV.SelectedNode);
        }

        [Fact]
        public void Paste_OntoEntry_PlacesAfterIt_AndMovesTheFollowingOn()
        {
            Expand("Briefe");
            Select(N("Briefe", "Anrede"));
            Click("Psh_CutEntry");
            Select(N("Briefe", "Gruss"));
            Click("Psh_PasteEntry");

            Assert.Equal("Gruss,Anrede,Unterkategorie", Children(briefe));
            // Anrede gets Gruss's NF plus one and Unterkategorie is moved one further, so the
            // following siblings are renumbered, e.g. Gruss 5, Anrede 6, Unterkategorie 7.
            Assert.Equal(Int(gruss, "NF") + 1, Int(anrede, "NF"));
            Assert.Equal(Int(anrede, "NF") + 1, Int(unter, "NF"));
            Assert.Equal(new[] { "Gruss", "Anrede", "Unterkategorie" }, Texts(N("Briefe")));
        }

        [Fact]
        public void Paste_IntoOwnBranch_ChangesNothing()
        {
            Expand("Briefe");
            Select(N("Briefe"));
            Click("Psh_CutEntry");
            Select(N("Briefe", "Anrede"));
            // Pasting a category below itself would create a cycle, so the row keeps PARNR -1 and
            // the root keeps its two children.
            Click("Psh_PasteEntry");

            Assert.Equal(-1, Int(briefe, "PARNR"));
            Assert.Equal(new[] { "Briefe", "Vertraege" }, Texts(f.TV.Nodes[0]));
        }

        [Fact]
        public void DragDrop_MovesEntryNextToTarget_NotWhenSwitchedOff()
        {
            Expand("Briefe");
            Expand("Vertraege");
            TreeNode haft = N("Vertraege", "Haftung"), ziel = N("Briefe", "Gruss");
            // DragEventArgs carries screen coordinates, so a point 2 px inside Gruss's bounds is
            // converted with PointToScreen.
            Point p = f.TV.PointToScreen(new Point(ziel.Bounds.X + 2, ziel.Bounds.Y + 2));
            var e = new DragEventArgs(new DataObject(haft), 0, p.X, p.Y, DragDropEffects.Move, DragDropEffects.None);

            // as TV_ItemDrag leaves it while the mouse is down (DoDragDrop itself needs a real drag)
            typeof(Form1).GetField("oDragTvi", All).SetValue(f, N("Briefe"));
            Call("TV_DragOver", f.TV, e);
            Assert.Equal(DragDropEffects.None, e.Effect);
            typeof(Form1).GetField("oDragTvi", All).SetValue(f, haft);
            Call("TV_DragOver", f.TV, e);
            Assert.Equal(DragDropEffects.Move, e.Effect);

            // With lNoDragDrop set the drop does nothing and Haftung keeps its parent.
            f.lNoDragDrop = true;
            Call("TV_DragDrop", f.TV, e);
            Assert.Equal(vertraege, Int(haftung, "PARNR"));
            f.lNoDragDrop = false;
            Call("TV_DragDrop", f.TV, e);
            // Dropped onto an entry, the moved row lands directly after it.
            Assert.Equal("Anrede,Gruss,Haftung,Unterkategorie", Children(briefe));
            Assert.Equal(new[] { "Anrede", "Gruss", "Haftung", "Unterkategorie" }, Texts(N("Briefe")));
        }

        [Fact]
        public void Delete_Entry_RemovesRowAndNode()
        {
            Expand("Briefe");
            Select(N("Briefe", "Gruss"));
            Click("Click_Edit_Del");
            Assert.Null(Row(gruss));
            Assert.Equal(new[] { "Anrede", "Unterkategorie" }, Texts(N("Briefe")));
        }

        [Fact]
        public void Delete_Category_RefusedWithSubcategory_DoneWithEntriesOnly()
        {
            Expand("Briefe");
            Select(N("Briefe"));
            // Briefe holds a subcategory, so deletion is refused with the msg_subcat_del resource
            // text.
            Click("Click_Edit_Del");
            Assert.NotNull(Row(briefe));
            Assert.Contains(env.Dialogs, d => d.Contains(Form1.rm.GetString("msg_subcat_del")));

            Select(N("Briefe", "Unterkategorie"));
            // A category holding only entries is deleted together with them.
            Click("Click_Edit_Del");
            Assert.Null(Row(unter));
            Assert.Null(Row(klausel));
            Assert.Equal(new[] { "Anrede", "Gruss" }, Texts(N("Briefe")));
        }

        [Fact]
        public void Duplicate_InsertsCopyAfterOriginal()
        {
            Expand("Briefe");
            Select(N("Briefe", "Anrede"));
            // The copy goes directly after the original, gets its own NR, is selected and carries
            // the same TXT.
            Click("Click_Edit_DoubleEintrag");
            Assert.Equal("Anrede,Anrede,Gruss,Unterkategorie", Children(briefe));
            Assert.Equal(new[] { "Anrede", "Anrede", "Gruss", "Unterkategorie" }, Texts(N("Briefe")));
            Assert.Same(N("Briefe").Nodes[1], f.TV.SelectedNode);
            Assert.Equal(Row(anrede)["TXT"], Row(Convert.ToInt32(f.TV.SelectedNode.Tag))["TXT"]);
        }

        [Fact]
        public void NewBlock_ToolbarButton_SavesRowAndNodeAtTopOfCategory()
        {
            Expand("Briefe");
            Select(N("Briefe"));
            // The dialog opens modally inside the handler, so its answer must be set before the
            // click.
            EditDialog("Neu", "NE");
            // The new block takes its text from the editor, so the text is set first.
            env.Run(() => f.tmEditor1.Controls[0].Text = "Neuer Text");
            Click("Click_NewTb");

            var r = Rows("BEZ = 'Neu'").Single();
            Assert.Equal(briefe, Convert.ToInt32(r["PARNR"]));
            Assert.Equal("X", r["TXTFLD"].ToString().Trim());
            // A new block is placed first in the selected category.
            Assert.Equal("Neu,Anrede,Gruss,Unterkategorie", Children(briefe));
            Assert.Equal(new[] { "Neu", "Anrede", "Gruss", "Unterkategorie" }, Texts(N("Briefe")));
        }

        [Fact]
        public void NewForm_AddsFormRecordAndNodeAtTopOfCategory()
        {
            Expand("Briefe");
            Select(N("Briefe"));
            Click("Click_NewForm");

            var r = Rows("ART = '3'").Single();
            Assert.Equal(briefe, Convert.ToInt32(r["PARNR"]));
            // The form record has an empty BEZ, so the joined list begins with a comma; its node
            // uses image index 5.
            Assert.Equal(",Anrede,Gruss,Unterkategorie", Children(briefe));
            Assert.Equal(5, N("Briefe").Nodes[0].ImageIndex);
        }

        [Fact]
        public void DoubleClick_EditsBlock_TitleChangesInRowAndTree()
        {
            Expand("Briefe");
            TreeNode n = N("Briefe", "Anrede");
            Select(n);
            EditDialog("Anrede neu");
            // A clicks count of 2 marks the event as a double click.
            Call("TV_NodeMouseDoubleClick", f.TV, new TreeNodeMouseClickEventArgs(n, MouseButtons.Left, 2, 0, 0));
            Assert.Equal("Anrede neu", Row(anrede)["BEZ"].ToString().Trim());
            Assert.Equal("Anrede neu", n.Text);
        }

        [Fact]
        public void SearchPick_OpensCategoriesAndSelectsBlock()
        {
            // Given only the NR as a string, the search pick opens the closed categories on the
            // way to the block.
            Call("Tb_Suche_Show", klausel.ToString());
            Assert.Same(N("Briefe", "Unterkategorie", "Klausel"), f.TV.SelectedNode);
            Assert.Equal(klausel.ToString(), Form1.glcTxtNr);
            Assert.Contains("Es gilt deutsches Recht", Preview);
        }

        [Fact]
        public void CheckBoxMode_TickingABlockTicksItsDependencyInAClosedCategory()
        {
            // ABHAENG holds "name|NR" of the required block; here Anrede requires Klausel.
            TestEnv.Sql(env.DbPath, "UPDATE [Test] SET ABHAENG = :d WHERE NR = :nr", "d", "Klausel|" + klausel, "nr", anrede);
            Click("CheckBoxButton_Click");
            Expand("Briefe");
            // Ticking Anrede also ticks Klausel even though Unterkategorie was never opened, and
            // leaves Gruss alone.
            env.Run(() => N("Briefe", "Anrede").Checked = true);
            Assert.True(N("Briefe", "Unterkategorie", "Klausel").Checked);
            Assert.False(N("Briefe", "Gruss").Checked);
        }

        [Fact]
        public void PrintButton_BlockToEditorPrint_CategoryToCategoryPrint()
        {
            Expand("Briefe");
            Select(N("Briefe", "Anrede"));
            Click("ts_Print_Click");
            // Printing a block logs a PrintDialog macro beside the editor's document.
            Assert.Contains("PrintDialog", File.ReadAllText(f.tmEditor1.GetDocumentFullName() + ".macros.log"));

            // One second back allows for coarse file times; a category print writes its log in the
            // temp folder, so it is found by write time.
            DateTime t0 = DateTime.Now.AddSeconds(-1);
            Select(N("Briefe", "Unterkategorie"));
            Click("ts_Print_Click");
            Assert.Contains(Directory.GetFiles(Path.GetTempPath(), "*.macros.log").Where(p => File.GetLastWriteTime(p) >= t0),
                p => File.ReadAllText(p).Contains("tm_print_Baustein\tKlausel"));
        }

        [Fact]
        public void CompactView_HidesPreviewAndRestoresSize_SplitTurnsLayout()
        {
            var sc = (SplitContainer)Field("splitContainer1");
            Size s0 = f.Size;
            // Compact view collapses the preview panel and narrows the form.
            Click("tsSmall_Click");
            Assert.True(sc.Panel2Collapsed);
            Assert.True(f.Width < s0.Width);
            // Saving while compact records COMPACTVIEW=1 in the ini file.
            Click("LocationSave_Click");
            Assert.Equal("1", env.IniRead("OPTIONEN", "COMPACTVIEW"));
            Click("tsSmall_Click");
            Assert.False(sc.Panel2Collapsed);
            // Leaving compact view restores the exact size from before.
            Assert.Equal(s0, f.Size);

            Orientation o = sc.Orientation;
            // The split button swaps the panel orientation.
            Click("click_Split");
            Assert.NotEqual(o, sc.Orientation);
        }

        [Fact]
        public void EscapeInTree_SetsTheAbortFlagOnlyWhileGenerating()
        {
            // Without KeyPreview, Escape leaves lEscape unset; it is only taken while KeyPreview
            // is on.
            Call("TV_KeyDown", f.TV, new KeyEventArgs(Keys.Escape));
            Assert.False((bool)Field("lEscape"));
            f.KeyPreview = true;   // as while generating
            Call("TV_KeyDown", f.TV, new KeyEventArgs(Keys.Escape));
            Assert.True((bool)Field("lEscape"));
        }
    }
}
