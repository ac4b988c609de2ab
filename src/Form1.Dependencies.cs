/*
 * Supports the main form with Word setup and dependency checks. PrepareWord gets a Word object
 * through GlobalMethods and installs the control template into Word's startup folder on first use.
 * On later runs it records that folder in the user INI file and removes an older plugin.
 * CheckDependence and Set_CheckBox parse the same pipe-separated dependency string:
 * CheckDependence reads list-view check states, and Set_CheckBox hands each ID to Check_Tb_TV over
 * one database connection. ShowMessage shows an info window with a wait cursor.
 */
namespace tManager
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns false when Word cannot be reached, the source template is missing, the copy
        /// fails or the old-template macro throws. The first-install branch returns early, so the
        /// INI write and old-plugin cleanup only happen once the template already exists.
        /// </summary>
        private bool PrepareWord()
        {
            object oWord;
            string startupPath;
            // Word-Instanz holen, Pfad zu ihr ermitteln, Update-Datei kopieren if necessary
            try
            {
                oWord = GlobalMethods.GetWordObjekt(true, this, this.tmEditor1);
                // StartupPath is read late-bound inside the try, so a failing Word call here is
                // also reported as an install error.
                startupPath = ((dynamic)oWord).StartupPath;
            }
            catch (System.Exception)
            {
                System.Windows.Forms.MessageBox.Show("Word Install Error");
                oWord = null;
                return false;
            }

            string instPath = startupPath + "\\tmCPWordCtrl.dotm";
            string updPath;
            if (!System.IO.File.Exists(instPath))
            {
                string srcPath;
                // Any language other than DE gets the -EN template, but it is copied under the
                // single installed name so later existence checks find it.
                if (Globals.cLang != "DE")
                {
                    srcPath = Globals.WorkDir + "\\tmCPWordCtrl-EN.dotm";
                }
                else
                {
                    srcPath = Globals.WorkDir + "\\tmCPWordCtrl.dotm";
                }
                if (!System.IO.File.Exists(srcPath))
                {
                    System.Windows.Forms.MessageBox.Show("The Word control file <tmCPWordCtrl.dotm> was not found!");
                    if (Globals.lDelWordInstance)
                    {
                        ((dynamic)oWord).Quit();
                    }
                    oWord = null;
                    return false;
                }
                // Kopie der betreffenden Datei holen
                try
                {
                    System.IO.File.Copy(srcPath, instPath, true);
                }
                catch (System.Exception)
                {
                    System.Windows.Forms.MessageBox.Show(Form1.rm.GetString("msg_no_kopie"), Form1.rm.GetString("msg_kopie_error"));
                    return false;
                }
                ((dynamic)oWord).AddIns.Add(startupPath + "\\tmCPWordCtrl.dotm", true);
                // Word is quit only when the global flag is set; otherwise the instance stays
                // running.
                if (Globals.lDelWordInstance)
                {
                    ((dynamic)oWord).Quit();
                }
                oWord = null;
                return true;
            }

            // The startup path is saved under PFADE/WORDSTARTUP in the per-user INI.
            Ini.IniFile oIni = new Ini.IniFile(Globals.cUserPath + "\\TMUSER.INI");
            oIni.IniWriteValue("PFADE", "WORDSTARTUP", startupPath);

            updPath = startupPath + "\\tmWordCtrl.dotm";

            // See if there is an outdated Word Plugin
            if (System.IO.File.Exists(updPath))
            {
                // The macro runs inside Word before the file is deleted. A macro failure returns
                // false, while a failed delete only shows a message and still returns true.
                try
                {
                    ((dynamic)oWord).Run("tm_DeInstallOldTemplate");
                    try
                    {
                        System.IO.File.Delete(updPath);
                    }
                    catch (System.Exception)
                    {
                        System.Windows.Forms.MessageBox.Show(Form1.rm.GetString("msg_old_vs_error"), Form1.rm.GetString("msg_install_error"));
                    }
                }
                catch (System.Exception)
                {
                    System.Windows.Forms.MessageBox.Show("");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Show is non-modal, so the form is returned for the caller to close later. The DoEvents
        /// calls let the window paint while the caller keeps the UI thread busy.
        /// </summary>
        public static MsgInfo ShowMessage(string cMessage)
        {
            MsgInfo f = new MsgInfo(cMessage);
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            System.Windows.Forms.Application.DoEvents();
            f.Show();
            System.Windows.Forms.Application.DoEvents();
            return f;
        }

        /// <summary>
        /// The format is label|ID|label|ID and so on. Returns the labels of IDs that are missing or
        /// unchecked, each followed by \n\r, and an empty string means all are satisfied. With a
        /// leading '!', the first checked ID clears everything collected and stops the loop.
        /// Example: "A|10|B|20" with 10 checked and 20 unchecked returns "B\n\r", while
        /// "!A|10|B|20" returns "".
        /// </summary>
        private string CheckDependence(string cDepend, string cDatabase)
        {
            if (string.IsNullOrEmpty(cDepend))
            {
                return "";
            }
            bool lYesNo = false;
            string retVal = "";
            string cKeyVal = "";
            if (cDepend.Substring(0, 1) == "!")
            {
                cDepend = cDepend.Substring(1);
                lYesNo = true;
            }
            System.Windows.Forms.ListView LSListe;
            // The comparison ignores case: TBLISTE selects KbLV, and any other name selects LV.
            if (cDatabase.ToUpper() == "TBLISTE")
            {
                LSListe = this.KbLV;
            }
            else
            {
                LSListe = this.LV;
            }
            System.Windows.Forms.ListViewItem oItem;
            string cID = "";
            string[] aDepend = cDepend.Split("|".ToCharArray());

            int i = 0;
            foreach (string iKey in aDepend)
            {
                // Even positions are labels kept in cKeyVal for the ID that follows, and odd
                // positions are IDs.
                if (i % 2 == 1)
                {
                    cID = iKey.ToString();
                    oItem = null;
                    foreach (System.Windows.Forms.ListViewItem e_oItem in LSListe.Items)
                    {
                        // Each item needs at least four sub-items, because column 3 holds the ID
                        // being matched.
                        if (e_oItem.SubItems[3].Text == cID)
                        {
                            oItem = e_oItem;
                            break;
                        }
                    }
                    if (oItem != null)
                    {
                        if (oItem.SubItems[3].Text == cID && oItem.Checked)
                        {
                            if (lYesNo)
                            {
                                retVal = "";
                                break;
                            }
                        }
                        else
                        {
                            retVal = retVal + cKeyVal + "\n\r";
                        }
                    }
                    else
                    {
                        retVal = retVal + cKeyVal + "\n\r";
                    }
                }
                else
                {
                    cKeyVal = iKey.ToString();
                }
                i = i + 1;
            }
            return retVal;
        }
        /// <summary>
        /// Uses the same string format as CheckDependence, but the '!' prefix is dropped and only
        /// the IDs at odd positions are used. Each ID is passed with lChk to Check_Tb_TV, and all
        /// calls share one connection and command, which are closed after the loop.
        /// </summary>
        private void Set_CheckBox(string cDepend, bool lChk)
        {
            if (string.IsNullOrEmpty(cDepend))
            {
                return;
            }
            string cKeyVal = "";
            if (cDepend.Substring(0, 1) == "!")
            {
                cDepend = cDepend.Substring(1);
            }
            System.Array aDepend = cDepend.Split("|".ToCharArray());
            int i = 0;
            Advantage.Data.Provider.AdsConnection oConn = new Advantage.Data.Provider.AdsConnection();
            Advantage.Data.Provider.AdsCommand oCmd = null;
            oConn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            oConn.Open();
            oCmd = oConn.CreateCommand();
            foreach (string iKey in (string[])aDepend)
            {
                if (i % 2 == 1)
                {
                    cKeyVal = iKey.ToString();
                    Check_Tb_TV(cKeyVal, lChk, oConn, oCmd);
                }
                i++;
            }
            GlobalMethods.CloseDataServer(oConn, null, oCmd);
        }
    }
}
