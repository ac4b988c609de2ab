/*
 * Fills Word documents in two ways. InsertDocVars opens an Advantage database connection and
 * passes it to LookContentControls. It then closes the connection and refreshes the fields in
 * every Word story range so they show current values. InsertFormData looks up a form number and,
 * depending on the flag the lookup sets, either runs a VBA macro from a temporary add-in or calls
 * the tmFormular.Server COM object. Its return string tells the caller which route was taken.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Runtime.Remoting;
using Advantage.Data.Provider;
using Ionic.Zip;
using System.Resources;
using Microsoft.Win32;
using System.Text;
using System.Runtime.CompilerServices;

namespace tManager
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        public void InsertDocVars(dynamic oWord, dynamic oDocForm)
        {
            Cursor.Current = Cursors.WaitCursor;

            AdsConnection conn = new AdsConnection();
            AdsCommand cmd;

            conn.ConnectionString = "data source= " + Globals.cQuellPfad + "; ServerType = " + Globals.AdsServerType + "; Shared=TRUE";
            conn.Open();
            cmd = conn.CreateCommand();

            // Any exception while filling the content controls is only reported as a message. The
            // connection is still closed and the fields are still updated afterwards.
            try
            {
                LookContentControls(oWord, oDocForm, conn, cmd);
            }
            catch
            {
                MessageBox.Show(rm.GetString("msg_no_ph_actual"));
            }

            GlobalMethods.CloseDataServer(conn, null, cmd);

            // StoryRanges gives only the first range of each story type. Further ranges of the
            // same type, such as headers of later sections, are reached through NextStoryRange, so
            // the inner loop follows that chain until it returns null.
            foreach (var storyRange in oWord.StoryRanges)
            {
                storyRange.Fields.Update();

                var nextStoryRange = storyRange.NextStoryRange;

                while (nextStoryRange != null)
                {
                    nextStoryRange.Fields.Update();
                    nextStoryRange = nextStoryRange.NextStoryRange;
                }
            }

            GlobalMethods.ShowWord();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Returns "" when cTxtNr is empty or the lookup returns 0 or less, "VBA" after the macro
        /// route, "NORMAL" when the COM server reports LOK false, and "" when it reports true.
        /// </summary>
        public string InsertFormData(dynamic oWord, string cTxtNr, string cMacro)
        {
            // Anwendung muss sichtbar sein, sonst geht es nicht
            bool bNormal = false;

            if (string.IsNullOrEmpty(cTxtNr))
            {
                return "";
            }

            // bNormal is passed by ref, and its value after the lookup chooses between the macro
            // route and the COM route.
            if (FormularSuchen(cTxtNr, Globals.ctmDatabase, ref bNormal) > 0)
            {
                if (bNormal)
                {
                    string cAddInPath = Globals.cUserPath + "\\tm_DotmVrl.dotm";
                    bool lInstalled = false;

                    // The add-in is loaded only when a macro name is given and tm_DotmVrl.dotm
                    // exists in the user path. The macro is run even if that file was not found.
                    if (!string.IsNullOrEmpty(cMacro))
                    {
                        if (File.Exists(cAddInPath))
                        {
                            oWord.AddIns.Add(cAddInPath, true);
                            lInstalled = true;
                        }

                        if (!string.IsNullOrEmpty(cMacro))
                        {
                            try
                            {
                                GlobalMethods.ShowWord();
                                oWord.Run(cMacro);
                            }
                            catch
                            {
                                MessageBox.Show("Macro Error!");
                            }
                        }
                    }

                    // Only an add-in loaded by this call is uninstalled, and then its file is
                    // deleted. A failed delete is only reported.
                    if (lInstalled)
                    {
                        oWord.AddIns.Item(Globals.cUserPath + "\\tm_DotmVrl.dotm").Installed = false;

                        try
                        {
                            File.Delete(Globals.cUserPath + "\\tm_DotmVrl.dotm");
                        }
                        catch
                        {
                            MessageBox.Show("Delete Error: " + Globals.cUserPath + "\\tm_DotmVrl.dotm", "Error");
                        }
                    }

                    return "VBA";
                }

                // alle Handle-Warnungen ausschalten
                CheckForIllegalCrossThreadCalls = false;
                dynamic tmForm;

                tmForm = Activator.CreateInstance(Office.RunningObjects.GetTypeFromProgID("tmFormular.Server"));

                tmForm.InsertForm(oWord);

                // Ende is called and cross-thread checking is switched back on in both branches.
                if (!tmForm.LOK)
                {
                    tmForm.Ende();
                    CheckForIllegalCrossThreadCalls = true;
                    return "NORMAL";
                }
                else
                {
                    tmForm.Ende();
                    CheckForIllegalCrossThreadCalls = true;
                }
            }
            else
            {
                return "";
            }

            return "";
        }
    }
}
