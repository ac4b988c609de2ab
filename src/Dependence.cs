/*
 * Lets the user build an ordered dependency list for the record selected in the main form's tree.
 * The constructor clones the main form's root node into TV and expands it. That expand, and every
 * later one, runs TV_Expanded, which reloads the node's children from the database through
 * TV_BuildChild. Fill_List loads the stored pipe-separated list into LV. InsertTb, the delete and
 * the up/down buttons edit LV, and Psh_Save writes it back into the public cDepend string.
 */
namespace tManager {
    using System;
    using System.Data;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;
    using Advantage.Data.Provider;

    /// <summary>
    /// Zusammenfassung für "Dependenzen"
    /// </summary>
    public partial class Dependence : Form {
        private readonly ResourceManager rm;
        private readonly Form1 oMain;
        private readonly String cLastListing;
        /// <summary>
        /// Holds the result for the caller; it stays null until Fill_List parses a non-empty list
        /// or one of the buttons sets it, and Click_Abort turns null into "".
        /// </summary>
        public String cDepend;

        public Dependence(Form1 oWin, String cListe)
        {
            this.oMain = oWin;
            this.cLastListing = cListe;
            this.rm = new ResourceManager(typeof(texManager.Ressourcen));
            // Order matters: the controls must exist before Fill_TV uses TV, and the root must be
            // in TV before Nodes[0] is expanded.
            InitializeComponent ();
            Fill_TV ();
            // Expanding raises BeforeExpand, so TV_Expanded loads the first level of children
            // under the root's Tag of -1.
            TV.Nodes[0].Expand ();
            Fill_List (cLastListing);
        }

        /// <summary>
        /// Same checks and insertion as InsertTb, except that it does not test for a null selected
        /// node first.
        /// </summary>
        private void Psh_CopyTb(Object sender, EventArgs e)
        {
            if (TV.SelectedNode.ImageIndex == 4)
            {
                MessageBox.Show(rm.GetString("msg_no_kombi"), "Information");
                return;
            }
            if ((TV.SelectedNode.ImageIndex != 2) && (TV.SelectedNode.ImageIndex != 6) && (TV.SelectedNode.ImageIndex != 3))
            {
                MessageBox.Show(rm.GetString("msg_no_selection"), "Information");
                return;
            }
            TV.SelectedNode.Text.Trim();
            ListViewItem ilv;
            var olv = new ListViewItem
                      {
                          Text = TV.SelectedNode.Text, Tag = TV.SelectedNode.Tag
                      };
            if ((LV.Items.Count == 0) || (LV.SelectedItems.Count == 0))
            {
                LV.Items.Add(olv);
            }
            else
            {
                ilv = LV.SelectedItems[0];
                LV.Items.Insert(ilv.Index + 1, olv);
            }
            LV.Focus();
            LV.Items[0].Selected = true;
            ilv = LV.SelectedItems[0];
            LV.Items[olv.Index].Selected = true;
            LV.Items[olv.Index].ImageIndex = TV.SelectedNode.ImageIndex;
            LV.Items[olv.Index].EnsureVisible();
            TV.Focus();
        }

        /// <summary>
        /// Images are added in the order whose positions TV_BuildChild and the insert checks use: 0
        /// closed folder, 1 open folder, then the six icons as 2 to 7.
        /// </summary>
        private void Fill_TV()
        {
            var node = new TreeNode("Root Node");
            var nodeImages = new ImageList();
            nodeImages.Images.Add("Book", texManager.Properties.Resources.FolderClosed_grey_16x);
            nodeImages.Images.Add("oBook", texManager.Properties.Resources.FolderOpened_grey_16x);
            nodeImages.Images.Add(new Icon("Blatt.ICO"));
            nodeImages.Images.Add(new Icon("Macro.ICO"));
            nodeImages.Images.Add(new Icon("Blatt3.ICO"));
            nodeImages.Images.Add(new Icon("Blatt4.ICO"));
            nodeImages.Images.Add(new Icon("Vorlage.ICO"));
            nodeImages.Images.Add(new Icon("MacroundKbt.ICO"));
            TV.ImageList = nodeImages;
            // Only the clone of the main form's root is added; its children are replaced on the
            // first expand.
            TV.Nodes.Add((TreeNode) oMain.TV.Nodes[0].Clone());
            // Tag -1 makes the root's expand query rows whose PARNR is -1.
            TV.Nodes[0].Tag = -1;
            node.Expand();
        }

        /// <summary>
        /// With an empty cListe the list is read from the ABHAENG column of the record selected in
        /// the main form; otherwise the passed string is parsed.
        /// </summary>
        private void Fill_List(String cListe)
        {
            // Without a selection in the main form nothing is loaded, and the cDepend field stays
            // unchanged.
            if (oMain.TV.SelectedNode == null)
            {
                return;
            }
            var nNeu = true;
            String cDepend;
            if (String.IsNullOrEmpty(cListe))
            {
                var subMyReader = Form1.SearchTxtNr(oMain.TV.SelectedNode.Tag.ToString(), Globals.cQuellPfad,
                                                    Globals.ctmDatabase);
                if (!subMyReader.HasRows)
                {
                    MessageBox.Show("No Record was found!");
                    subMyReader.Close();
                    return;
                }
                subMyReader.Read();
                LV.Items.Clear();
                cDepend = subMyReader["ABHAENG"].ToString().TrimEnd();
                subMyReader.Close();
                AdsConnection.FlushConnectionPool();
            }
            else
            {
                cDepend = cListe;
            }

            // Sonderlocke . Alle sollen gleich geprüft werden
            if (String.IsNullOrEmpty(cDepend))
            {
                return;
            }
            // A leading "!" marks the stored list as "check all entries alike" and sets chkAll.
            // It is cut before the pairs are parsed.
            if (cDepend.Substring(0, 1) == "!")
            {
                cDepend = cDepend.Substring(1);
                chkAll.Checked = true;
            }
            else
            {
                chkAll.Checked = false;
            }

            if (!String.IsNullOrEmpty(cDepend))
            {
                LV.Focus ();
                var cNr = "";
                // Values are taken in pairs: the first becomes the item text, the second its Tag,
                // so "!A|12|B|15" checks chkAll and gives items A (Tag 12) and B (Tag 15). With an
                // odd number of values the last one is dropped.
                foreach (Object cr in cDepend.Split("|".ToCharArray()))
                {
                    var cWert = cr.ToString();
                    if (nNeu)
                    {
                        cNr = cWert;
                        nNeu = false;
                    }
                    else
                    {
                        nNeu = true;
                        var olv = new ListViewItem();
                        olv.Text = cNr;
                        olv.Tag = cWert;
                        LV.Items.Add(olv);
                    }
                }
            }
            // The field gets the list without the leading "!"; the flag survives only in chkAll.
            this.cDepend = cDepend;
        }
        
        /// <summary>
        /// Restores the closed-folder image before the node collapses.
        /// </summary>
        private void TV_Collapsed(Object sender, TreeViewCancelEventArgs e)
        {
            e.Node.SelectedImageIndex = 0;
            e.Node.ImageIndex = 0;
        }

        private void TV_Expanded(Object sender, TreeViewCancelEventArgs e)
        {
            e.Node.SelectedImageIndex = 1;
            e.Node.ImageIndex = 1;
            // Every node, the root too, is refilled from the database on each expand.
            e.Node.Nodes.Clear();
            // TV_BuildChild adds its rows under TV.SelectedNode, so the expanding node must be
            // selected before the call.
            TV.SelectedNode = e.Node;
            TV_BuildChild(Convert.ToInt32(e.Node.Tag.ToString()));
        }

        /// <summary>
        /// Reads the rows whose PARNR equals nNr, ordered by NF, and picks each node's image from
        /// its columns. Example: TXTFLD "X", ART "1", a non-empty WORDMAKRO and GetVkpCheck false
        /// give 2 and then 3.
        /// </summary>
        private void TV_BuildChild(Int32 nNr)
        {
            var cn = new AdsConnection
                     {
                         ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " +
                                            Globals.AdsServerType + "; Shared=TRUE"
                     };
            cn.Open();
            var cmd1 = cn.CreateCommand();
            cmd1.CommandText = "select * from [" + Globals.ctmDatabase + "] Where PARNR = " +
                               Convert.ToString(nNr) + " Order by PARNR,NF";
            var myReader = cmd1.ExecuteReader();
            while (myReader.Read())
            {
                String cName;
                String cNr0;
                cName = myReader["BEZ"].ToString().TrimEnd();
                cNr0 = myReader["NR"].ToString().TrimEnd();
                var cMakro = myReader["WORDMAKRO"].ToString().TrimEnd();
                if ((myReader["HIDDEN"].ToString() == "1") && (Globals.nEditArt == 1))
                {
                    // In edit mode 1 hidden rows are left out.
                    continue;
                }
                var node = new TreeNode();
                node.Text = cName;
                node.Tag = cNr0;

                node.ImageIndex = 1;
                var cTxt = myReader["TXTFLD"].ToString();
                // Rows with TXTFLD "X" get image 2; all others get the folder image 0.
                if (cTxt != "X")
                {
                    node.ImageIndex = 0;
                }
                else
                {
                    node.ImageIndex = 2;
                }
                // ART "2" gives image 4, or 7 when a macro is set; ART "3" gives image 5.
                switch (myReader["ART"].ToString().TrimEnd())
                {
                    case "2":
                        node.ImageIndex = 4;
                        if (!String.IsNullOrEmpty(cMakro))
                        {
                            node.ImageIndex = 7;
                        }
                        break;
                    case "3":
                        node.ImageIndex = 5;
                        break;
                }

                // A true GetVkpCheck overrides every earlier choice with image 6; otherwise a
                // macro turns any image except 7 into 3.
                if (oMain.GetVkpCheck(myReader["WORDVRL"].ToString(), myReader["VRL"].ToString()))
                {
                    node.ImageIndex = 6;
                }
                else
                {
                    if (myReader["WORDMAKRO"].ToString().TrimEnd() != "" && node.ImageIndex != 7)
                    {
                        node.ImageIndex = 3;
                    }
                }

                TV.SelectedNode.Nodes.Add(node);
                // Every node that is not a TXTFLD "X" row gets an empty child with Tag -1, so
                // TreeView shows an expand glyph and the real children load on expand.
                if (myReader["TXTFLD"].ToString() != "X")
                {
                    var node1 = new TreeNode();
                    node1.Text = "";
                    node1.Tag = -1;
                    node.Nodes.Add(node1);
                }
            }
            myReader.Close();
            cn.Close();
        }

        private void TV_AfterSelect(Object sender, TreeViewEventArgs e)
        {
            // Keeps the icon unchanged when the node is selected.
            e.Node.SelectedImageIndex = e.Node.ImageIndex;
        }

        private void Psh_Save(Object sender, EventArgs e)
        {
            // An empty list saves as "" and closes.
            if (LV.Items.Count == 0)
            {
                cDepend = "";
                Close();
                return;
            }
            var cDepSave = "";
            foreach (ListViewItem oListLine in LV.Items)
            {
                // Writes the same text|tag pairs that Fill_List reads; A/12 and B/15 give
                // "A|12|B|15|" before the final pipe is cut.
                cDepSave = cDepSave + oListLine.Text.TrimEnd() + "|" +
                           oListLine.Tag.ToString() + "|";
            }
            cDepSave = cDepSave.Substring(0, cDepSave.Length - 1);
            if (chkAll.Checked)
            {
                cDepend = "!" + cDepSave;
            }
            else
            {
                cDepend = cDepSave;
            }
            // Over 5000 characters, cDepend is cleared and the form stays open so the list can be
            // shortened.
            if (cDepend.Length > 5000)
            {
                cDepend = "";
                MessageBox.Show("The limit was exceeded (5.ooo)","Too much characters");
                return;
            }
            Close();
        }

        private void Click_InsertTb(Object sender, EventArgs e)
        {
            InsertTb();
        }

        private void InsertTb()
        {
            if (TV.SelectedNode == null)
            {
                return;
            }
            // Only nodes showing image 2, 3 or 6 can be added; image 4 gets its own message, and
            // folders and images 5 and 7 get the general one.
            if (TV.SelectedNode.ImageIndex == 4)
            {
                MessageBox.Show(rm.GetString("msg_no_kombi"), "Information");
                return;
            }
            if ((TV.SelectedNode.ImageIndex != 2) && (TV.SelectedNode.ImageIndex != 6) && (TV.SelectedNode.ImageIndex != 3))
            {
                MessageBox.Show(rm.GetString("msg_no_selection"), "Information");
                return;
            }
            TV.SelectedNode.Text.Trim();
            ListViewItem ilv;
            var olv = new ListViewItem
                      {
                          Text = TV.SelectedNode.Text, Tag = TV.SelectedNode.Tag
                      };
            // The new item goes right after the selected list item, or at the end when nothing is
            // selected.
            if ((LV.Items.Count == 0) || (LV.SelectedItems.Count == 0))
            {
                LV.Items.Add(olv);
            }
            else
            {
                ilv = LV.SelectedItems[0];
                LV.Items.Insert(ilv.Index + 1, olv);
            }
            LV.Focus();
            // MultiSelect is off, so selecting the new item just after this one leaves only the
            // new item selected.
            LV.Items[0].Selected = true;
            ilv = LV.SelectedItems[0];
            LV.Items[olv.Index].Selected = true;
            LV.Items[olv.Index].ImageIndex = TV.SelectedNode.ImageIndex;
            LV.Items[olv.Index].EnsureVisible();
            // Focus goes back to the tree so the next node can be picked and double-clicked at
            // once.
            TV.Focus();
        }

        private void Click_DeleteTb(Object sender, EventArgs e)
        {
            if (LV.SelectedItems.Count <= 0)
            {
                return;
            }
            var opLv = LV.SelectedItems[0];
            var index = opLv.Index;

            opLv.Remove();
            // After a delete the item above is selected; deleting the first item leaves no
            // selection.
            if (index > 0)
            {
                LV.Items[index - 1].Selected = true;
                return;
            }
        }

        private void TV_MouseDoubleClick(Object sender, MouseEventArgs e)
        {
            InsertTb();
        }

        private void Click_Abort(Object sender, EventArgs e)
        {
            if (cDepend == null)
            {
                cDepend = "";
            }
            Close();
        }

        /// <summary>
        /// Moves the selected item one place up by removing it and inserting it at index - 1; the
        /// first item does not move.
        /// </summary>
        private void Click_BtnUp(Object sender, EventArgs e)
        {
            if (LV.SelectedItems.Count == 0)
            {
                return;
            } 
            var oListLine = LV.SelectedItems[0];
            var index = oListLine.Index;
            if (index <= 0)
            {
                return;
            }

            LV.SelectedItems[0].Remove();
            LV.Items.Insert(index - 1, oListLine);
            LV.Focus();
            LV.Items[index - 1].Selected = true;
            oListLine = LV.SelectedItems[0];
            index = oListLine.Index;
        }

        /// <summary>
        /// Moves the selected item one place down in the same way; the last item does not move.
        /// </summary>
        private void Click_BtnDown(Object sender, EventArgs e)
        {
            if (LV.SelectedItems.Count == 0)
            {
                return;
            }
            var oListLine = LV.SelectedItems[0];
            var index = oListLine.Index;
            if (index >= LV.Items.Count - 1)
            {
                return;
            }
            LV.SelectedItems[0].Remove();
            LV.Items.Insert(index + 1, oListLine);
            LV.Focus();
            LV.Items[index + 1].Selected = true;
            oListLine = LV.SelectedItems[0];
            index = oListLine.Index;
        }
    }
}
