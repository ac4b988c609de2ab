/*
 * Manages the category tree. Every node's Tag is a row NR of the Globals.ctmDatabase table.
 * Categories have image 0 or 1 and entries image 2 or higher. A branch that has not been loaded
 * holds one placeholder child tagged -1, which TV_Expanded replaces with rows from TV_AddChilds.
 * Selecting a node drives the preview, and keys and double clicks lead to insert, edit, delete,
 * cut and paste. Cut/paste and drag and drop share the oDragTvi field and both end in
 * TV_MoveEntry. Moves and new forms first open a gap in the siblings' NF order through TV_NfPlatz,
 * then TV_InsertNode places the node at the matching position in the tree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Advantage.Data.Provider;

namespace tManager
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        private void TV_Collapsed(object sender, TreeViewCancelEventArgs e)
        {
            // Image 0 is the closed category icon and TV_Expanded sets 1; everywhere in this code
            // an ImageIndex below 2 means a category.
            e.Node.SelectedImageIndex = 0;
            e.Node.ImageIndex = 0;
        }

        private void TV_Expanded(object sender, TreeViewCancelEventArgs e)
        {
            e.Node.SelectedImageIndex = 1;
            e.Node.ImageIndex = 1;
            // Only a node not yet loaded (its last child is the placeholder, Tag -1) is filled
            // from the database; loaded branches keep their selection and check marks.
            if (e.Node.LastNode == null || e.Node.LastNode.Tag.ToString() != "-1")
            {
                return;
            }
            // The placeholder is removed first so that the branch holds only real nodes while the
            // loaded rows are merged in.
            e.Node.LastNode.Remove();
            // oDb is a scratch parent: TV_AddChilds fills it so the loaded rows can be compared
            // with the nodes the branch already holds.
            TreeNode oDb = new TreeNode();
            TV_AddChilds(Convert.ToInt32(e.Node.Tag), oDb);
            // Entries inserted at the front before loading (new, moved) are already in the branch
            foreach (TreeNode oTn in oDb.Nodes.Cast<TreeNode>().ToList())
            {
                // Tags are compared as text, which matches an int Tag and a string Tag alike; e.g.
                // a node with Tag 42 moved here before the first expand stays, and the loaded row
                // 42 is dropped.
                if (!e.Node.Nodes.Cast<TreeNode>().Any(oVorh => oVorh.Tag.ToString() == oTn.Tag.ToString()))
                {
                    // A TreeNode belongs to one collection at a time, so it is taken out of oDb
                    // before it is added to the branch.
                    oTn.Remove();
                    e.Node.Nodes.Add(oTn);
                }
            }
            if (lCatSort && e.Node.Nodes.Count > 0)
            {
                SortNodes(e.Node.Nodes, true);
            }
        }

        private void TV_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The selected icon is kept equal to the normal one, so selecting a node does not swap
            // its folder or entry image.
            e.Node.SelectedImageIndex = e.Node.ImageIndex;
            if (e.Node.Tag.ToString() == "-1")
            {
                return;
            }
            // glcTxtNr is set even when the preview below is skipped.
            glcTxtNr = e.Node.Tag.ToString();

            // SortNodes and afterChk2 switch the preview off while they move nodes
            if (!Globals.lVorschau || (tabControl1.SelectedIndex != 0 && !Globals.lExternPreview))
            {
                return;
            }
            // Entries with image 4 or 7 are listed in KbLV through FillTbListe, with both editors
            // hidden; every other entry goes to ShowTb.
            if (e.Node.ImageIndex == 4 || e.Node.ImageIndex == 7)
            {
                tmEditor1.Hide();
                richEdit.Hide();
                FillTbListe(glcTxtNr, KbLV);
                KbLV.Show();
            }
            else
            {
                ShowTb(glcTxtNr, true);
            }
        }

        private void treeview_Menu_Vorschau(object sender, EventArgs e)
        {
            if (TV.SelectedNode == null || TV.SelectedNode.Tag.ToString() == "-1")
            {
                return;
            }
            // The window gives tmEditor1 and richEdit back to tabPage2 when it closes
            Globals.lExternPreview = true;
            // Adding tmEditor1 and richEdit to the new window's Controls moves them out of their
            // current container, since a control has only one parent.
            VorschauListe oVorschau = new VorschauListe(this);
            oVorschau.Controls.Add(tmEditor1);
            oVorschau.Controls.Add(richEdit);
            // ShowTb runs after the move and before Show, so the editors already hold the entry
            // when the window appears.
            ShowTb(TV.SelectedNode.Tag.ToString(), true);
            oVorschau.Show();
        }

        private void TV_Enter_Focus(object sender, EventArgs e)
        {
            lTvAktiv = true;
        }

        private void TV_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    // Generation and preview (only then is KeyPreview on) check lEscape after DoEvents
                    lEscape = KeyPreview;
                    break;
                case Keys.Delete:
                    Click_Edit_Del(sender, e);
                    break;
                case Keys.Return:
                    InsertInDoc();
                    break;
                case Keys.F5:
                    RefreshTV();
                    break;
                case Keys.X:
                    // Only Ctrl+X and Ctrl+V act; a plain X or V is ignored here.
                    if (e.Control) TV_CutEntry();
                    break;
                case Keys.V:
                    if (e.Control) TV_PasteEntry();
                    break;
            }
        }

        private void TV_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Categories only expand
            if (e.Node.ImageIndex < 2)
            {
                return;
            }
            // Globals.lInsertInDoc decides whether double clicking an entry inserts it into the
            // document or opens it for editing.
            if (Globals.lInsertInDoc)
            {
                InsertInDoc();
            }
            else
            {
                Click_Edit_Edit(sender, e);
            }
        }

        private void Click_Edit_Del(object sender, EventArgs e)
        {
            TreeNode oNode = TV.SelectedNode;
            if (oNode == null || oNode.Tag.ToString() == "-1")
            {
                return;
            }
            // Categories and entries have separate delete paths.
            if (oNode.ImageIndex < 2)
            {
                TV_Del_Kat(oNode);
            }
            else
            {
                TV_Del_Eintrag(oNode);
            }
        }

        private void Click_NewForm(object sender, EventArgs e)
        {
            TreeNode oZiel = TV.SelectedNode;
            if (oZiel == null)
            {
                return;
            }
            // empty form file that the designer edits (Click_Edit_Edit exports the existing one)
            string cDatei = Globals.cUserPath + "\\tm_Form.wdf";
            // WriteAllText replaces any file left from an earlier edit, so the designer starts
            // empty, and ImportBlob later reads the same path.
            File.WriteAllText(cDatei, "");

            // as Click_Edit_Edit: form designer, here for a new form
            Type ta = Office.RunningObjects.GetTypeFromProgID("tmFormular.Server");
            // Without a type no designer is started; the user is told and nothing is written to
            // the database.
            if (ta == null)
            {
                MessageBox.Show(rm.GetString("msg_form_not_working"), rm.GetString("msg_information"));
                return;
            }
            // The object is late bound through dynamic: EditForm, FormShow, LOK, CFORMBEZ and Ende
            // are resolved at run time.
            dynamic dynFormDesigner = Activator.CreateInstance(ta);
            dynFormDesigner.EditForm("");
            Application.DoEvents();
            dynFormDesigner.FormShow();
            // When LOK is false no row is created, but Ende is still called, as on the success
            // path.
            if (!dynFormDesigner.LOK)
            {
                dynFormDesigner.Ende();
                return;
            }
            // A null CFORMBEZ becomes an empty name, used for both the row and the node text.
            string cBez = dynFormDesigner.CFORMBEZ ?? "";
            dynFormDesigner.Ende();

            // A selected category gets the form as its first child; a selected entry gets it
            // directly after it, under the same category.
            TreeNode oParent = oZiel.ImageIndex < 2 ? oZiel : oZiel.Parent;
            int nNr = NeueTbNr();
            AdsConnection oConn = new AdsConnection();
            oConn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            oConn.Open();
            AdsCommand oCmd = oConn.CreateCommand();
            // TV_NfPlatz must run before the INSERT: it moves the siblings at and after the target
            // NF up by one, so the new row takes a free NF.
            int nNf = TV_NfPlatz(oZiel, Convert.ToInt32(oParent.Tag), oCmd);

            // The row is inserted with fixed ART and TXTFLD values and no TXT; the form file
            // reaches the TXT field in a second step.
            oCmd.CommandText = "INSERT INTO [" + Globals.ctmDatabase + "] (NR,NF,PARNR,TXTFLD,BEZ,ART) VALUES (:nr, :nf, :parnr, 'X', :bez, '3')";
            oCmd.Parameters.Add(new AdsParameter("nr", nNr));
            oCmd.Parameters.Add(new AdsParameter("nf", nNf));
            oCmd.Parameters.Add(new AdsParameter("parnr", Convert.ToInt32(oParent.Tag)));
            oCmd.Parameters.Add(new AdsParameter("bez", cBez));
            oCmd.ExecuteNonQuery();
            // Cleared because the same command is reused with a different parameter set.
            oCmd.Parameters.Clear();

            oCmd.CommandText = "Select NR,TXT FROM [" + Globals.ctmDatabase + "] WHERE NR = :nr";
            oCmd.Parameters.Add(new AdsParameter("nr", nNr));
            // The new row is read back so that ImportBlob gets its reader together with the form
            // file and the field name TXT.
            AdsExtendedReader oReader = oCmd.ExecuteExtendedReader();
            if (oReader.Read())
            {
                ImportBlob(oReader, cDatei, "TXT");
            }
            GlobalMethods.CloseDataServer(oConn, oReader, oCmd);

            TreeNode oNeu = new TreeNode(cBez);
            oNeu.Tag = nNr;
            oNeu.ImageIndex = oNeu.SelectedImageIndex = 5;
            TV_InsertNode(oZiel, oParent, oNeu);
        }

        private void TV_CutEntry()
        {
            // Only one cut entry can be pending
            if (TV.SelectedNode == null || TV.SelectedNode.Tag.ToString() == "-1")
            {
                return;
            }
            // This is the field drag and drop also uses; a later Ctrl+V moves this node to the
            // node selected then.
            oDragTvi = TV.SelectedNode;
        }

        private void TV_PasteEntry()
        {
            // TV_MoveEntry returns without change when nothing is cut, nothing is selected or the
            // target lies in the cut branch; oDragTvi is cleared in every case, so a second Ctrl+V
            // does nothing.
            TV_MoveEntry(oDragTvi, TV.SelectedNode);
            oDragTvi = null;
        }

        /// <summary>
        /// Moves oNode under the category oZiel (as its first entry) or behind the entry oZiel:
        /// PARNR and NF of the row, NF of the siblings and the node in the tree.
        /// </summary>
        private void TV_MoveEntry(TreeNode oNode, TreeNode oZiel)
        {
            // TV_InZweig keeps a node from moving onto itself or into its own branch, which would
            // make it its own ancestor.
            if (oNode == null || oZiel == null || TV_InZweig(oNode, oZiel))
            {
                return;
            }
            TreeNode oParent = oZiel.ImageIndex < 2 ? oZiel : oZiel.Parent;
            int nParNr = Convert.ToInt32(oParent.Tag);

            AdsConnection oConn = new AdsConnection();
            oConn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            oConn.Open();
            AdsCommand oCmd = oConn.CreateCommand();
            int nNf = TV_NfPlatz(oZiel, nParNr, oCmd);
            oCmd.CommandText = "Update [" + Globals.ctmDatabase + "] Set PARNR = :parnr, NF = :nf WHERE NR = :nr";
            oCmd.Parameters.Add(new AdsParameter("parnr", nParNr));
            oCmd.Parameters.Add(new AdsParameter("nf", nNf));
            oCmd.Parameters.Add(new AdsParameter("nr", Convert.ToInt32(oNode.Tag)));
            oCmd.ExecuteNonQuery();
            GlobalMethods.CloseDataServer(oConn, null, oCmd);

            // Removing the node first lets it go under a new parent; when it stays under the same
            // parent and sat before oZiel, oZiel.Index is read after the removal, so the node
            // still lands right after oZiel.
            oNode.Remove();
            TV_InsertNode(oZiel, oParent, oNode);
        }

        // Place among the siblings: under a category NF 0 (first entry, as in EditTb),
        // else NF of oZiel + 1; the following siblings move up by one.
        private int TV_NfPlatz(TreeNode oZiel, int nParNr, AdsCommand oCmd)
        {
            int nNf = 0;
            if (oZiel.ImageIndex > 1)
            {
                // oZiel's NF is read from its row, not from the tree; when the row is not found,
                // nNf stays 0, as for a category.
                AdsDataReader oDr = SearchTxtNr(oZiel.Tag.ToString(), Globals.cQuellPfad, Globals.ctmDatabase);
                if (oDr.Read())
                {
                    nNf = Convert.ToInt32(oDr["NF"]) + 1;
                }
                oDr.Close();
            }
            // E.g. oZiel has NF 3 under PARNR 10: nNf is 4, the rows of parent 10 with NF 4 and 5
            // become 5 and 6, and the caller writes NF 4 for its own row.
            oCmd.CommandText = "Update [" + Globals.ctmDatabase + "] Set NF = NF+1 WHERE PARNR = :parnr AND NF >= :nf";
            oCmd.Parameters.Add(new AdsParameter("parnr", nParNr));
            oCmd.Parameters.Add(new AdsParameter("nf", nNf));
            oCmd.ExecuteNonQuery();
            oCmd.Parameters.Clear();
            return nNf;
        }

        private void TV_InsertNode(TreeNode oZiel, TreeNode oParent, TreeNode oNode)
        {
            // Same rule as TV_NfPlatz: index 0 under a category target, otherwise oZiel's index
            // plus 1, so the tree order follows NF.
            if (oParent == oZiel)
            {
                oZiel.Nodes.Insert(0, oNode);
            }
            else
            {
                oParent.Nodes.Insert(oZiel.Index + 1, oNode);
            }
            // Setting SelectedNode raises AfterSelect, so TV_AfterSelect runs for the inserted
            // node.
            TV.SelectedNode = oNode;
        }

        // true if oZiel is oNode itself or lies in its branch
        private bool TV_InZweig(TreeNode oNode, TreeNode oZiel)
        {
            // Walks from oZiel up through Parent to the root; e.g. dropping a category on its
            // grandchild meets the category on the way up and returns true.
            for (TreeNode oTn = oZiel; oTn != null; oTn = oTn.Parent)
            {
                if (oTn == oNode)
                {
                    return true;
                }
            }
            return false;
        }

        private void TV_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Nothing is dragged while lNoDragDrop is set, and the placeholder is never dragged.
            if (lNoDragDrop || ((TreeNode)e.Item).Tag.ToString() == "-1")
            {
                return;
            }
            oDragTvi = (TreeNode)e.Item;
            // DoDragDrop returns only when the drag ends, so oDragTvi holds the node for the whole
            // drag and is cleared afterwards, even after a cancel.
            DoDragDrop(e.Item, DragDropEffects.Move);
            oDragTvi = null;
        }

        private void Event_DragEnter(object sender, DragEventArgs e)
        {
            // DragEnter uses the same test as DragOver, so the effect is correct from the moment
            // the cursor enters.
            TV_DragOver(sender, e);
        }

        private void TV_DragOver(object sender, DragEventArgs e)
        {
            // e.X and e.Y are screen coordinates; PointToClient converts them to tree coordinates
            // for GetNodeAt.
            TreeNode oZiel = TV.GetNodeAt(TV.PointToClient(new Point(e.X, e.Y)));
            // Only a drag started in this tree, which sets oDragTvi, gets Move; data from any
            // other source gets None.
            if (oDragTvi != null && oZiel != null && !TV_InZweig(oDragTvi, oZiel))
            {
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void TV_DragDrop(object sender, DragEventArgs e)
        {
            if (lNoDragDrop)
            {
                return;
            }
            // GetNodeAt gives null over empty space, and TV_MoveEntry then returns without change.
            TV_MoveEntry(oDragTvi, TV.GetNodeAt(TV.PointToClient(new Point(e.X, e.Y))));
        }

        private void Tb_Suche_Show(string cTxtNr)
        {
            AdsConnection oConn = new AdsConnection();
            oConn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            oConn.Open();
            AdsCommand oCmd = oConn.CreateCommand();
            TreeNode oNode = TV_OpenPath(cTxtNr, oCmd);
            // The connection is needed only for the PARNR lookups, so it is closed before the node
            // is shown.
            GlobalMethods.CloseDataServer(oConn, null, oCmd);
            if (oNode != null)
            {
                oNode.EnsureVisible();
            }
        }

        private void Check_Tb_TV(string cTxtNr, bool lChk, AdsConnection oConn, AdsCommand oCmd)
        {
            // A node already loaded is found without a query; only an entry in an unloaded branch
            // costs PARNR queries on the caller's open command.
            TreeNode oNode = TV_FindNode(TV.Nodes, cTxtNr) ?? TV_OpenPath(cTxtNr, oCmd);
            if (oNode != null)
            {
                oNode.Checked = lChk;
            }
        }

        // Finds among the loaded nodes the one with Tag cTxtNr
        private TreeNode TV_FindNode(TreeNodeCollection oNodes, string cTxtNr)
        {
            foreach (TreeNode oNode in oNodes)
            {
                // Depth first, a node's own Tag before its children, and the first match in tree
                // order wins; only loaded nodes are searched, so an entry in an unexpanded branch
                // gives null here.
                TreeNode oFund = oNode.Tag.ToString() == cTxtNr ? oNode : TV_FindNode(oNode.Nodes, cTxtNr);
                if (oFund != null)
                {
                    return oFund;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the chain of PARNR up to the top level (-1) and opens it from the root
        /// with SearchNodes; the node cTxtNr is selected and returned.
        /// </summary>
        private TreeNode TV_OpenPath(string cTxtNr, AdsCommand oCmd)
        {
            List<string> aPfad = new List<string>();
            // One command text serves every step; only the nr parameter changes.
            oCmd.CommandText = "select PARNR from [" + Globals.ctmDatabase + "] where NR = :nr";
            // Walks upward from the entry, and Insert(0) keeps the list root first; e.g. entry 42
            // under 7 under top-level 3 (PARNR -1) gives 3, 7, 42.
            for (int nNr = Convert.ToInt32(cTxtNr); nNr != -1; )
            {
                aPfad.Insert(0, nNr.ToString());
                oCmd.Parameters.Clear();
                oCmd.Parameters.Add(new AdsParameter("nr", nNr));
                AdsDataReader oDr = oCmd.ExecuteReader();
                bool lFound = oDr.Read();
                if (lFound)
                {
                    nNr = Convert.ToInt32(oDr["PARNR"]);
                }
                oDr.Close();
                // A missing row breaks the chain, so null is returned, with the parameters cleared
                // first so that the caller's shared command is left empty.
                if (!lFound)
                {
                    oCmd.Parameters.Clear();
                    return null;
                }
            }
            oCmd.Parameters.Clear();

            // The walk starts at the first root node, so the top-level rows are looked up among
            // TV.Nodes[0]'s children.
            TreeNode oNode = TV.Nodes[0];
            foreach (string cNr in aPfad)
            {
                oNode = SearchNodes(oNode.Nodes, cNr);
                if (oNode == null)
                {
                    return null;
                }
            }
            return oNode;
        }

        private void Psh_Print(object sender, EventArgs e)
        {
            // Parent item: the actions are in the submenu (PrintActTb, PrintCat)
        }

        private void ts_Print_Click(object sender, EventArgs e)
        {
            // A selected node with children is printed as a category; an empty category, or no
            // selection, goes to the editor's print dialog. An unloaded category counts as having
            // children because of its placeholder.
            if (TV.SelectedNode != null && TV.SelectedNode.FirstNode != null)
            {
                PrintCategory();
            }
            else
            {
                tmEditor1.PrintDialog();
            }
        }

        private void tsSmall_Click(object sender, EventArgs e)
        {
            // Compact view: the tree alone; SaveLocation saves it as COMPACTVIEW
            if (splitContainer1.Panel2Collapsed)
            {
                splitContainer1.Panel2Collapsed = false;
                // Winsize is empty until the first collapse, so the window keeps its current size
                // in that case.
                if (!Winsize.IsEmpty)
                {
                    Size = Winsize;
                }
            }
            else
            {
                // The full size is kept for the restore above.
                Winsize = Size;
                // Read before collapsing, while it still gives the tree panel's size.
                int nPanel = splitContainer1.SplitterDistance;
                splitContainer1.Panel2Collapsed = true;
                if (splitContainer1.Orientation == Orientation.Vertical)
                {
                    // The window shrinks to the tree plus its frame (Width - ClientSize.Width);
                    // e.g. SplitterDistance 300, Width 1000, ClientSize.Width 984 gives Width 316.
                    Width = nPanel + Width - ClientSize.Width;
                }
                else
                {
                    Height = nPanel + Height - ClientSize.Height;
                }
            }
        }

        private void click_Split(object sender, EventArgs e)
        {
            // Tree and preview side by side or one above the other
            splitContainer1.Orientation = splitContainer1.Orientation == Orientation.Vertical ? Orientation.Horizontal : Orientation.Vertical;
        }
    }
}
