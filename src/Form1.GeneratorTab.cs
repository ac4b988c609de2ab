/*
 * Runs the generator tab. LV shows the entries of the tmGenerator table in the user folder. Its
 * buttons delete entries, move them while swapping their SORT values in that table, preview them,
 * and save the list as a zip copied to a chosen file. Saving calls Save_GenData, builds
 * tmGenerator.zip in the user folder and copies it to the target, and only on success records the
 * target folder in TMUSER.INI. Tab changes reload the page being shown, and changes to KbLV check
 * marks go through the shared llvCheckbox flag.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Ini;
using Advantage.Data.Provider;

namespace tManager
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        private void LV_Enter_Focus(object sender, EventArgs e)
        {
            // After this handler's list has had focus, llvCheckbox stays true, so later check
            // changes are written to tbListe as described in listview_Menu_CheckedChanged.
            llvCheckbox = true;
        }

        private void KbLV__RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // KbLV is not in virtual mode, so the event is never raised.
        }

        private void Click_DeleteTb(object sender, EventArgs e)
        {
            // With nothing selected the click does nothing; with several selected, only the first
            // is deleted.
            if (LV.SelectedItems.Count == 0) return;
            DeleteTb_LV(LV.SelectedItems[0], LV, "tmGenerator", rm);
            LV.Focus();
        }

        private void Click_BtnUp(object sender, EventArgs e)
        {
            MoveGenItem(-1);
        }

        private void Click_BtnDown(object sender, EventArgs e)
        {
            MoveGenItem(1);
        }

        // Moves the selected entry one place and swaps SORT with the entry it passes, as the
        // sort buttons of Kombitext do for tbListe.
        private void MoveGenItem(int nStep)
        {
            if (LV.SelectedItems.Count == 0) return;
            ListViewItem oItem = LV.SelectedItems[0];
            // Target position, e.g. the item at index 2 moved up (nStep -1) goes to index 1.
            int nIndex = oItem.Index + nStep;
            // The first item cannot move up and the last cannot move down; neither the list nor
            // the table changes then.
            if (nIndex < 0 || nIndex >= LV.Items.Count) return;
            ListViewItem oOther = LV.Items[nIndex];
            // Removing first and inserting at the target index swaps the two items: moving index 2
            // up leaves oOther at 1, and the insert at 1 pushes it back to 2.
            oItem.Remove();
            LV.Items.Insert(nIndex, oItem);
            LV.Focus();
            // Reselecting keeps the same entry selected, so repeated clicks keep moving it.
            oItem.Selected = true;

            // The tmGenerator table is opened in the user folder, not in the text block database
            // folder.
            AdsConnection oConn = new AdsConnection();
            oConn.ConnectionString = "data source=" + Globals.cUserPath + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            oConn.Open();
            AdsCommand oCmd = oConn.CreateCommand();
            // The moved entry gets SORT + nStep and the passed entry gets SORT - nStep, e.g. SORT
            // 5 moved up becomes 4 while the entry at 4 becomes 5.
            oCmd.CommandText = "UPDATE tmGenerator SET SORT = SORT + :nstep WHERE TBNR = :tbnr";
            oCmd.Parameters.Add(new AdsParameter("nstep", nStep));
            oCmd.Parameters.Add(new AdsParameter("tbnr", oItem.Tag.ToString()));
            oCmd.ExecuteNonQuery();
            // The same command runs again; parameter 0 is nstep and parameter 1 is tbnr, in the
            // order they were added, and Tag holds the TBNR value.
            oCmd.Parameters[0].Value = -nStep;
            oCmd.Parameters[1].Value = oOther.Tag.ToString();
            oCmd.ExecuteNonQuery();
            GlobalMethods.CloseDataServer(oConn, null, oCmd);
        }

        private void PshOpenDok_Click(object sender, EventArgs e)
        {
            OpenDokument(true);
        }

        private void Click_SaveDok(object sender, EventArgs e)
        {
            IniFile MyIni = new IniFile(Globals.cUserPath + "\\TMUSER.INI");
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.DefaultExt = "gfil";
            saveFileDialog1.Filter = rm.GetString("dlg_select_projectdata");
            // The dialog opens in the folder that the last successful save recorded.
            saveFileDialog1.InitialDirectory = MyIni.IniReadValue("GENERATOR", "GENLISTPATH");
            saveFileDialog1.FileName = File_tmGenerator.Text;
            // Cancelling writes nothing and leaves TMUSER.INI unchanged.
            if (saveFileDialog1.ShowDialog(this) != DialogResult.OK) return;

            // Save_GenData runs before the zip is built, so whatever it stores is included in the
            // file.
            Save_GenData();
            // On failure SaveGenListe has already shown its message, and the path is not recorded.
            if (!SaveGenListe(saveFileDialog1.FileName)) return;
            MyIni.IniWriteValue("GENERATOR", "GENLISTPATH", Path.GetDirectoryName(saveFileDialog1.FileName));
            Save_GeneratorPath(saveFileDialog1.FileName);
        }

        // Writes the working list back to the list file of that name in the folder of the
        // loaded list (ZIPPATH).
        private bool Copy_TbDocument(string cFileName)
        {
            IniFile MyIni = new IniFile(Globals.cUserPath + "\\TMUSER.INI");
            return SaveGenListe(MyIni.IniReadValue("Pfade", "ZIPPATH") + "\\" + cFileName);
        }

        // zipTbListe packs the tables of the zip's own folder, so the zip is made in the user
        // folder and then copied to the list file.
        private bool SaveGenListe(string cFile)
        {
            // A fixed name in the user folder; every save overwrites the previous zip.
            string cZipFile = Globals.cUserPath + "\\tmGenerator.zip";
            // Pooled Advantage connections are released first so that none of them holds the
            // tables while zipTbListe packs them.
            AdsConnection.FlushConnectionPool();
            try
            {
                if (!zipTbListe(cZipFile, 1))
                {
                    MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
                    return false;
                }
                // The copy overwrites an existing list file of the same name.
                File.Copy(cZipFile, cFile, true);
            }
            catch
            {
                // Any exception from zipping or copying gives the same message as a failed zip,
                // and the method returns false.
                MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
                return false;
            }
            return true;
        }

        private void OpenFile_Click(object sender, EventArgs e)
        {
            Open_File();
        }

        private void Tab_Sel_Change(object sender, TabControlEventArgs e)
        {
            if (e.TabPage == tabPage2)
            {
                // The preview of a generator entry moved the editor into tabPage5.
                if (!tabPage2.Controls.Contains(tmEditor1))
                {
                    // The editor is added back and brought to the front so that it lies above the
                    // other controls of tabPage2.
                    tabPage2.Controls.Add(tmEditor1);
                    tmEditor1.BringToFront();
                }
                // Shows the selected node as selecting it does (text or combination list).
                if (TV.SelectedNode != null)
                    TV_AfterSelect(TV, new TreeViewEventArgs(TV.SelectedNode));
            }
        }

        private void Tab_Sel_Change_Down(object sender, TabControlEventArgs e)
        {
            // Each page loads its content when shown. tabPage5 previews only when an entry in LV
            // is selected, using the first selected entry's Tag as the key in tmGenerator in the
            // user folder.
            if (e.TabPage == tabPage6)
                FillTab5();
            else if (e.TabPage == tabPage5 && LV.SelectedItems.Count > 0)
                ExternPreview(LV.SelectedItems[0].Tag.ToString(), Globals.cUserPath, "tmGenerator");
            else if (e.TabPage == tabPage4)
                Load_GenData();
        }

        private void listview_Menu_CheckedChanged(object sender, EventArgs e)
        {
            // KbLV_ItemCheck writes CHK to tbListe only while llvCheckbox is set.
            bool lOld = llvCheckbox;
            // Forces writing on while every item changes, then restores the previous state instead
            // of leaving it set.
            llvCheckbox = true;
            foreach (ListViewItem oItem in KbLV.Items)
                oItem.Checked = MenuItem1.Checked;
            llvCheckbox = lOld;
        }

        private void listview_Menu_VorschauTbl(object sender, EventArgs e)
        {
            GeneratePreView("tbListe", KbLV, this, false);
        }

        private void Psh_GenVorschau(object sender, EventArgs e)
        {
            AdsConnection.FlushConnectionPool();
            // KeyPreview is on only while the preview runs, so the form sees key presses first
            // during that time.
            KeyPreview = true;
            GeneratePreView("tmGenerator", LV, this, false);
            KeyPreview = false;
            // Removes the tm_* temporary files from the preview; files that cannot be deleted, for
            // example because they are still open, are skipped silently.
            foreach (string iDatei in Directory.GetFiles(Globals.cTempPfad + "\\", "tm_*.*"))
            {
                try
                {
                    File.Delete(iDatei);
                }
                catch
                {
                }
            }
        }
    }
}
