/*
 * Replaces the placeholders in a document reached through a dynamic automation object, using a
 * database record for each one. The code finds each run of text between "||" markers with a
 * wildcard search. Runs that start with "||+" are unwrapped in place. Other keys are looked up
 * with SearchShortName: records with ART "2" show a pick list built from an exported zip, and the
 * rest insert a file at the selection and may open a form server. Either kind may then run a
 * macro. The method updates the form fields nPhInstanz and lPhFound and reads paths from Globals.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Advantage.Data.Provider;
using Ionic.Zip;

namespace tManager
{
    public partial class Form1 : Form
    {
        public bool ReplaceInternPlaceholder(dynamic oDoc)
        {
            // Without a document object nothing can be searched, so the method warns and returns
            // false at once.
            if ((oDoc == null))
            {
                MessageBox.Show("No automation server found!", "Automation Error 1299");
                return false;
            }

            int e;
            string cKey, cText;
            AdsDataReader oDr = null;
            // Counts the matches handled so far; only the nested-list check reads it.
            byte count = 0;

            if (!(oDoc == null))
            {
                string cMacro;
                KombiList kl;
                bool lFound;
                oDoc.Find.ClearFormatting();
                oDoc.Find.Replacement.ClearFormatting();
                // With MatchWildcards on, this pattern matches the text between an opening and
                // closing "||" pair, markers included.
                oDoc.Find.Text = "||*||";
                oDoc.Find.Replacement.Text = "PP";
                oDoc.Find.Forward = true;
                oDoc.Find.Wrap = 1;
                oDoc.Find.Format = false;
                oDoc.Find.MatchCase = false;
                oDoc.Find.MatchWholeWord = false;
                oDoc.Find.MatchWildcards = true;
                oDoc.Find.MatchSoundsLike = false;
                oDoc.Find.MatchAllWordForms = false;
                // The loop runs once per match, and Select makes the match the current selection,
                // so the inserts below land on it.
                while (oDoc.Find != null && oDoc.Find.Execute())
                {
                    count = (byte)(count + 1);

                    oDoc.Select();
                    cText = oDoc.Text;
                    // The key drops the two leading bars and either "-||" or "||": "||AB-||" (7
                    // chars) gives e = 2 and "AB", and "||AB||" (6 chars) also gives "AB".
                    if (cText.Right(3) == "-||")
                    {
                        e = cText.Length - 5;
                        cKey = cText.ToUpper().Substring(2, e);
                    }
                    else
                    {
                        e = cText.Length - 4;
                        cKey = cText.ToUpper().Substring(2, e);
                    }
                    // "||+" placeholders are not looked up; only the inner text is written back in
                    // place, e.g. "||+XY||" (7 chars) gives e = 2 and "XY".
                    if (cText.Left(3) == "||+")
                    {
                        e = cText.Length - 5;
                        cText = cText.Substring(3, e);
                        oDoc.Text = cText;
                    }
                    else
                    {
                        // nach Namen suchen
                        oDr = SearchShortName(cKey, Globals.cQuellPfad, Globals.ctmDatabase);
                        // An unknown key is written back as "**KEY**", and the break ends the
                        // search, so later placeholders are left untouched.
                        if (!(oDr.HasRows == true))
                        {
                            oDr.Close();
                            oDoc.Text = "**" + cKey + "**";
                            break;
                        }
                        oDr.Read();

                        // ART "2" records open a selection list instead of inserting text.
                        if (oDr["ART"].ToString() == "2")
                        {
                            // Anzahl der rekursiven Aufrufe pruefen
                            nPhInstanz += 1;
                            // nPhInstanz counts list calls in progress. A second nested list is
                            // refused unless this is the first match of this pass.
                            if ((nPhInstanz > 1 & count > 1))
                            {
                                MessageBox.Show(rm.GetString("msg_no_calls"), "Information");
                                oDoc = null;
                                oDr.Close();
                                return false;
                            }
                            // Archiv aus Datenbank extrahieren und entpacken
                            string cArchiv = Globals.cTempPfad + @"\tbListe.zip";
                            try
                            {
                                // The blob is written as a zip and unpacked into the temp folder.
                                // Failure in either step ends the method with false.
                                ExportBlob(oDr, cArchiv, "TXT");
                                unzipTbListe(0, Globals.cTempPfad);
                            }
                            catch
                            {
                                MessageBox.Show("Error exporting tbliste.zip");
                                oDr.Close();
                                return false;
                            }
                            // Liste anzeigen
                            kl = new KombiList(this);
                            // The list is filled from the unpacked files in the temp folder, then
                            // shown modally and on top.
                            FillTblVorschau(kl.LV, Globals.cTempPfad);
                            kl.TopMost = true;
                            kl.ShowDialog();
                            if ((kl.lAbort))
                            {
                                // Aborting the list leaves the whole loop.
                                oDr.Close();
                                nPhInstanz -= 1;
                                break;
                            }
                            // On normal completion the counter is lowered again, so later list
                            // placeholders pass the check.
                            nPhInstanz -= 1;
                        }
                        else
                        {
                            // PH "1" sets lPhFound. Nothing here resets it.
                            if (oDr["PH"].ToString() == "1")
                            {
                                lPhFound = true;
                            }
                            // WORDVRL holds a file name. When it is blank, the record's blob is
                            // exported to tm_export.rtf instead, and a failed export leaves f
                            // empty.
                            string f = oDr["WORDVRL"].ToString().TrimEnd();
                            if (string.IsNullOrEmpty(f))
                            {
                                // Blob in tempordner schreiben
                                f = Globals.cTempPfad + @"\tm_export.rtf";
                                if (!ExportBlob(oDr, f, "TXT"))
                                {
                                    f = "";
                                }
                            }
                            else
                            {
                                f = GlobalMethods.GetVkpDatei(f);
                            }

                            // Text an der Einfuegemarke einfuegen
                            oDoc.Application.Selection.InsertFile(f, "", false, false, false);
                            oDoc.Application.Selection.TypeBackspace();
                            lFound = false;
                            // A positive result from FormularSuchen for the FORM field starts the
                            // form server for this placeholder.
                            if (FormularSuchen(oDr["FORM"].ToString().TrimEnd(), Globals.ctmDatabase, ref lFound) > 0)
                            {
                                // This static flag affects every control, so it is set back to
                                // true on both the failure and the success path.
                                Control.CheckForIllegalCrossThreadCalls = false;
                                dynamic wTmFormServer = System.Activator.CreateInstance(Office.RunningObjects.GetTypeFromProgID("tmFormular.Server"));
                                // Anzeige des Fomulars starten
                                wTmFormServer.InsertForm(tmEditor1);
                                // If the server reports LOK false, the whole replacement stops
                                // with false. Ende is called in both cases.
                                if (!wTmFormServer.LOK)
                                {
                                    wTmFormServer.Ende();
                                    Control.CheckForIllegalCrossThreadCalls = true;
                                    return false;
                                }
                                else
                                {
                                    wTmFormServer.Ende();
                                }
                                Control.CheckForIllegalCrossThreadCalls = true;
                            }
                        }
                        // The macro from WORDMAKRO runs after both the list and the insert branch.
                        // MakroArt may rewrite the name through the ref argument before the empty
                        // check.
                        cMacro = oDr["WORDMAKRO"].ToString().TrimEnd();
                        GlobalMethods.MakroArt(ref cMacro);
                        if (!string.IsNullOrEmpty(cMacro))
                        {
                            // make einmalig starten
                            try
                            {
                                object oApp = oDoc.Application;
                                StartoDocMacro(cMacro, "", ref oApp);
                            }
                            catch
                            {
                                // A failing macro only raises a warning, and processing continues
                                // with the next match.
                                MessageBox.Show(rm.GetString("msg_no_makro"),
                                    rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
                            }
                        }
                        // The reader is closed for each match before the next Find.
                        oDr.Close();
                    }
                }
                // This runs after the loop ends, whether it ran out of matches, hit an unknown key
                // or had the list aborted.
                oDoc.Application.Selection.MoveRight(1, 1);
            }
            return true;
        }
    }
}
