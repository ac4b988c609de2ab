/*
 * Static helpers for a Windows Forms program. They close an Advantage database connection, get or
 * start Word and Excel through COM with a timed retry loop, and turn template codes from the
 * database into file paths. They also read entries from the per-user TMUSER.INI, copy table files
 * into the user folder, classify macro names by a marker character, and choose a temporary .dotm
 * path that can be opened. The shared state lives in Globals (paths and the lDelWordInstance flag)
 * and Form1 (resource strings and window functions). GetWordObjekt relies on CreateWordApplication
 * when no Word is found, and GetVbaTempPath relies on IsFileLocked.
 */
using Advantage.Data.Provider;
using Ini;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace tManager
{
    public static class GlobalMethods
    {
        /// <summary>
        /// Closes the reader if one was passed, then the connection, then unprepares the command,
        /// and finally empties the provider's connection pool. The reader may be null, but conn and
        /// cmd are dereferenced unconditionally and must not be null.
        /// </summary>
        public static void CloseDataServer(AdsConnection conn, AdsDataReader reader, AdsCommand cmd)
        {
            if (reader is object)
                reader.Close();
            conn.Close();
            cmd.Unprepare();
            AdsConnection.FlushConnectionPool();
        }

        /// <summary>
        /// Returns a Word Application COM object, or null. When no Word is found, lStart decides
        /// between starting one and showing a message. oWin is re-activated between retries.
        /// oVorschau, when given, is a preview document object that is closed and reopened around
        /// the attach. Any exception inside the loop triggers another attempt after 500 ms, up to
        /// 20 attempts in total (19 waits, about 9.5 s), before giving up with a message.
        /// </summary>
        public static object GetWordObjekt(bool lStart, Form oWin, dynamic oVorschau = null)
        {
            // Set to 1 at the start of each attempt so the catch block knows an attempt was under
            // way and retries it.
            int iTry = 0;     // Count the tries
            // Counts failed attempts. The 20th failure ends the loop.
            int iMaxTry = 0; // Maximum tries to wait until Word bekommt er focus
            dynamic oWord = null;
            while (true)
            {
                try
                {
#pragma warning disable CA1416 // Plattformkompatibilität überprüfen
                    iTry = 1;
                    // Word counts as absent only when there is no WINWORD process and the
                    // IsRunning check also reports false.
                    if (Process.GetProcessesByName("WINWORD").Length == 0 && !Office.RunningObjects.IsRunning("Word.Application"))
                    {
                        // Word ist nicht vorhanden
                        if (lStart)
                        {
                            MsgInfo oInfo;
                            oInfo = new MsgInfo(Form1.rm.GetString("msg_start_word")); oInfo.Show();
                            try
                            {
                                oWord = CreateWordApplication();
                                oWord.Visible = true;
                                // This flag is set only on this path, where this method created
                                // the Word instance itself.
                                Globals.lDelWordInstance = true;
                            }
                            finally
                            {
                                // The info window closes even if creation throws. The exception
                                // then reaches the outer catch and the attempt is retried.
                                oInfo.Close();
                            }
                        }
                        else
                        {
                            MessageBox.Show(Form1.rm.GetString("msg_no_aktive_dokument"), Form1.rm.GetString("msg_attention"));
                            oWord = null;
                        }
                        break;
                    }
                    else
                    {
                        // try to connect to Word
                        try
                        {
                            // Attaches to the running instance. A COMException falls back to
                            // creating a new instance, whose visibility is set further down.
                            oWord = Office.RunningObjects.GetActiveObject("Word.Application");
                        }
                        catch (COMException)
                        {
                            // Word is not running
                            MsgInfo oInfo;
                            oInfo = new MsgInfo(Form1.rm.GetString("msg_no_word3")); oInfo.Show();
                            try
                            {
                                oWord = Activator.CreateInstance(Office.RunningObjects.GetTypeFromProgID("Word.Application"));
                            }
                            finally
                            {
                                oInfo.Close();
                            }
                        }

                        // Documents open in an invisible Word. With a preview object, the preview
                        // is closed and reopened. Without one, the COM object is released and null
                        // is returned.
                        int nCount = (int)oWord.Documents.Count;
                        bool lVisible = (bool)oWord.Visible;
                        if (nCount > 0 && !lVisible)
                        {
                            // SPEICHERN, wenn Dokument nicht zur Vorschau benutzt wird
                            if (oVorschau != null)
                            {
                                if (oVorschau.IsOpened())
                                {
                                    oVorschau.CloseDoc();
                                    // Pauses half a second after CloseDoc before the running Word
                                    // object is fetched again.
                                    Thread.Sleep(500);

                                    // Wenn Vorschaudokument geöffnet war, erneut versuchen, das
                                    // Worapplication-Objekt zu holen
                                    oWord = Office.RunningObjects.GetActiveObject("Word.Application");

                                    {
                                        MsgInfo oInfo = new MsgInfo(Form1.rm.GetString("msg_no_word3")); oInfo.Show();
                                        // Errors from NewDoc are swallowed, so a failing preview
                                        // does not end the attempt or trigger a retry.
                                        try
                                        {
                                            // Vom Task zu erzeugendes temporäres Dokument öffnen
                                            oVorschau.NewDoc();
                                        }
                                        // Alle Fehler nehmen
                                        catch
                                        {
                                        }
                                        oInfo.Close();
                                    }
                                }
                            }
                            else
                            {
                                if (Marshal.IsComObject(oWord)) Marshal.FinalReleaseComObject(oWord);
                                oWord = null;
                                break;
                            }
                        }

                        // No documents open: if a preview is open it is closed, a new Word
                        // instance is created and shown, and the preview is reopened. In both
                        // cases the loop ends here and returns the current oWord.
                        if (oWord.Documents.Count == 0)
                        {
                            if (oVorschau != null && oVorschau.IsOpened())
                            {
                                oVorschau.CloseDoc();
                                MsgInfo oInfo = new MsgInfo(Form1.rm.GetString("msg_no_word3")); oInfo.Show();
                                oWord = CreateWordApplication();
                                oWord.Visible = true;
                                try
                                {
                                    oVorschau.NewDoc();
                                }
                                catch
                                {
                                }
                                oInfo.Close();
                            }
                            break;
                        }

                        // The active document is the preview itself. The preview is closed, the
                        // old reference released, Word fetched again and the preview reopened.
                        if (oVorschau != null && oWord.ActiveDocument.Name == oVorschau.GetDocumentName())
                        {
                            if (oVorschau.IsOpened())
                            {
                                oVorschau.CloseDoc();
                                if (Marshal.IsComObject(oWord)) Marshal.FinalReleaseComObject(oWord);
                                oWord = Office.RunningObjects.GetActiveObject("Word.Application");
                                MsgInfo oInfo = new MsgInfo(Form1.rm.GetString("msg_no_word3")); oInfo.Show();
                                try
                                {
                                    oVorschau.NewDoc();
                                }
                                catch
                                {
                                }
                                oInfo.Close();
                            }
                        }

                        // Every path that reaches this point returns a visible Word.
                        oWord.Visible = true;
                    }
                    // Cleared just before the successful exit.
                    iTry = 0;
                    break;

                }
                catch (Exception ex)
                {
                    // iTry is still 1 here for any exception thrown inside the attempt, so the
                    // retry branch handles it.
                    if (iTry == 1)
                    {
                        iMaxTry = iMaxTry + 1;
                        if (iMaxTry < 20)
                        {
                            Thread.Sleep(500);
                            // Brings the calling form back to the front before the next attempt.
                            oWin.Activate();
                            continue;
                        }
                        else
                        {
                            MessageBox.Show(Form1.rm.GetString("msg_word_abort"));
                            oWord = null;
                            break;
                        }
                    }
                    MessageBox.Show(ex.Message);
                    oWord = null;
                }
                break;
            }

            return oWord;
        }
        /// <summary>
        /// Resolves the Word.Application ProgID to a type and creates an instance. A missing type
        /// or a null instance throws an Exception with the installation hint. The caller sets
        /// Visible.
        /// </summary>
        public static object CreateWordApplication()
        {
            dynamic oWordApp;
            string sDetailedMessage = "Failed to create word application. Check whether word installation is correct.";

            Type wordApplication = Office.RunningObjects.GetTypeFromProgID("Word.Application");

            if (wordApplication == null)
            {
                throw new Exception(sDetailedMessage);
            }

            oWordApp = Activator.CreateInstance(wordApplication);

            if (oWordApp == null)
            {
                throw new Exception(sDetailedMessage);
            }
            return oWordApp;
        }

        // Excelobjekt ermitteln
        public static object GetExcelObjekt(bool lStart)
        {
            // Same retry scheme as GetWordObjekt: up to 20 attempts, 500 ms apart, but no window
            // is activated and there is no preview handling. It attaches to a running Excel,
            // otherwise creates one, and always makes it visible on success.
            int iTry = 0;      // Count the tries
            int iMaxTry = 0; // Maximum tries to wait until ACcess bekommt er focus
            dynamic oExcel;
            while (true)
            {
                try
                {
                    iTry = 1;
                    var xWin = Process.GetProcessesByName("EXCEL");
                    try
                    {
                        oExcel = Office.RunningObjects.GetActiveObject("Excel.Application");
                    }
                    catch (COMException)
                    {
                        MsgInfo oInfo = new MsgInfo("No Excel found!"); oInfo.Show();
                        // A failing CreateInstance throws into the outer catch and is retried like
                        // any other failure.
                        oExcel = Activator.CreateInstance(Office.RunningObjects.GetTypeFromProgID("Excel.Application"));
                        oInfo.Close();
                    }
                    oExcel.Visible = true;
                    iTry = 0;
                    break;
                }
                catch (Exception ex)
                {
                    if (iTry == 1)
                    {
                        iMaxTry = iMaxTry + 1;
                        if (iMaxTry < 20)
                        {
                            Thread.Sleep(500);
                            continue;
                        }
                        else
                        {
                            MessageBox.Show("Excel abort");
                            oExcel = null;
                            break;
                        }
                    }
                    MessageBox.Show(ex.Message);
                    oExcel = null;
                }

                break;
            }

            return oExcel;
        }
        /// <summary>
        /// Mirrors CreateWordApplication for the Excel.Application ProgID, with the same null
        /// checks and the same exception.
        /// </summary>
        public static object CreateExcelApplication()
        {
            dynamic oExcelApp;
            string sDetailedMessage = "Failed to create Excel application. Check whether Excel installation is correct.";


            Type excelApplication = Office.RunningObjects.GetTypeFromProgID("Excel.Application");

            if (excelApplication == null)
            {
                throw new Exception(sDetailedMessage);
            }
            oExcelApp = Activator.CreateInstance(excelApplication);
            if (oExcelApp == null)
            {
                throw new Exception(sDetailedMessage);
            }

            return oExcelApp;
        }
#pragma warning restore CA1416 // Plattformkompatibilität überprüfen

        /// <summary>
        /// Resolves a template code without checking that the file exists. The first character is
        /// always a marker and is dropped, so an empty input throws from Substring(1). With + or $,
        /// the rest is put under Globals.cVkpPfad. For example, with cVkpPfad "C:\TM",
        /// "+Vorl\a.dotx" becomes "C:\TM\Vorl\a.dotx".
        /// </summary>
        public static string GetVkpDatei2(string cVkpDatei)
        {
            string cRet = cVkpDatei.Substring(1);

            // Absoluter Pfad ($) oder Pfad im Programmordner (+)
            if (cVkpDatei.Substring(0, 1) == "+" | cVkpDatei.Substring(0, 1) == "$")
            {
                cRet = Globals.cVkpPfad + "\\" + cRet;
                cRet = cRet.TrimEnd();
            }

            // Relativer Pfad
            if (cRet.Length > 0 && cRet.Substring(0, 1) == "\\" && !cRet.StartsWith("\\\\"))
                cRet = Directory.GetCurrentDirectory() + cVkpDatei.Substring(1);

            return cRet.TrimEnd();
        }

        // Setzt eine Vorlagenadresse aus der Datenbank allgemein zusammen
        public static string GetVkpDatei(string cVkpDatei)
        {
            // Same resolution as GetVkpDatei2, followed by a check that the file exists.
            string cRet = cVkpDatei.Substring(1);

            // Absoluter Pfad ($) oder Pfad im Programmordner (+)
            if (cVkpDatei.Substring(0, 1) == "+" | cVkpDatei.Substring(0, 1) == "$")
            {
                cRet = Globals.cVkpPfad + "\\" + cRet;
                cRet = cRet.TrimEnd();
            }

            // Relativer Pfad
            if (cRet.Length > 0 && cRet.Substring(0, 1) == "\\" && !cRet.StartsWith("\\\\"))
                cRet = Directory.GetCurrentDirectory() + cVkpDatei.Substring(1);

            // A missing file is reported to the user, and the returned path is prefixed with
            // "ERROR ", so callers can recognise the failure by that prefix.
            if (!File.Exists(cRet))
            {
                MessageBox.Show(Form1.rm.GetString("msg_dokument")
                    + cRet.TrimEnd() + Form1.rm.GetString("msg_nicht_gefunden")
                        + "\r\n" + Form1.rm.GetString("msg_bitte_pruefen"),
                        Form1.rm.GetString("msg_error"), MessageBoxButtons.OK, MessageBoxIcon.Hand,
                            MessageBoxDefaultButton.Button1);
                cRet = "ERROR " + cRet; ;
            }

            return cRet.TrimEnd();
        }


        // Setzt einen Eintrag aus der TMUSER.INI Datei
        public static string GetMyIniEintrag(byte nValue)
        {
            // 1 reads DATABASE/SOURCEPATH and 2 reads Optionen/PASSWORT from TMUSER.INI in the
            // user folder. Any other value returns an empty string.
            string retValue = "";

            if (nValue == 1)
            {
                var iniFile = new IniFile(Globals.cUserPath + "\\TMUSER.INI");
                retValue = iniFile.IniReadValue("DATABASE", "SOURCEPATH");
            }

            if (nValue == 2)
            {
                var iniFile = new IniFile(Globals.cUserPath + "\\TMUSER.INI");
                retValue = iniFile.IniReadValue("Optionen", "PASSWORT");
            }

            return retValue;
        }

        /// <summary>
        /// Looks up the top-level window with class name "OpusApp" and brings it to the foreground.
        /// This happens only on the Win32NT platform.
        /// </summary>
        public static void ShowWord()
        {
            // Holt Word in den Vordergrund
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                Form1.SetForegroundWindow(Form1.FindWindow("OpusApp", null));
        }

        /// <summary>
        /// Copies the .adt, .adm and .adi files of tbListe from WorkDir into the user folder,
        /// overwriting existing files. The first failed copy shows a message and returns false, and
        /// files already copied stay in place.
        /// </summary>
        public static bool New_TbListe()
        {
            // Neue Indexdateien in den Userordner kopieren

            {
                string cUserListe = Globals.cUserPath + "\\tbListe.adt";
                string cWorkListe = Globals.WorkDir + "\\tbListe.adt";
                try
                {
                    File.Copy(cWorkListe, cUserListe, true);
                }
                catch
                {
                    MessageBox.Show("Copy Error!", "Attention"); return false;
                }
            }

            {
                string cUserListe = Globals.cUserPath + "\\tbListe.adm";
                string cWorkListe = Globals.WorkDir + "\\tbListe.adm";
                try
                {
                    File.Copy(cWorkListe, cUserListe, true);
                }
                catch
                {
                    MessageBox.Show("Copy Error!", "Attention"); return false;
                }
            }

            {
                string cUserListe = Globals.cUserPath + "\\tbListe.adi";
                string cWorkListe = Globals.WorkDir + "\\tbListe.adi";
                try
                {
                    File.Copy(cWorkListe, cUserListe, true);
                }
                catch
                {
                    MessageBox.Show("Copy Error!", "Attention"); return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same three-file copy for tmGenerator, with the same stop-at-first-failure behaviour.
        /// </summary>
        public static bool New_tmGenerator()
        {
            // Neue Indexdateien in den Userordner kopieren
            {
                string cUserListe = Globals.cUserPath + "\\tmGenerator.adt";
                string cWorkListe = Globals.WorkDir + "\\tmGenerator.adt";
                try
                {
                    File.Copy(cWorkListe, cUserListe, true);
                }
                catch
                {
                    MessageBox.Show("Copy Error!", "Attention"); return false;
                }
            }

            {
                string cUserListe = Globals.cUserPath + "\\tmGenerator.adm";
                string cWorkListe = Globals.WorkDir + "\\tmGenerator.adm";
                try
                {
                    File.Copy(cWorkListe, cUserListe, true);
                }
                catch
                {
                    MessageBox.Show("Copy Error!", "Attention"); return false;
                }
            }

            {
                string cUserListe = Globals.cUserPath + "\\tmGenerator.adi";
                string cWorkListe = Globals.WorkDir + "\\tmGenerator.adi";
                try
                {
                    File.Copy(cWorkListe, cUserListe, true);
                }
                catch
                {
                    MessageBox.Show("Copy Error!", "Attention"); return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Classifies a macro name by its marker and strips the marker through the ref parameter.
        /// The trailing + check runs before the prefix checks. - returns 3, a leading + returns 1,
        /// * returns 4, and a name with no marker returns 2 unchanged. For example, "-Abc" becomes
        /// "Abc" with 3.
        /// </summary>
        public static byte MakroArt(ref string cMakro)
        {
            byte nRet = 0;

            // Leeren Makronamen behandeln
            if (string.IsNullOrEmpty(cMakro))
                return nRet;

            if (cMakro.Right(1) == "+")
            {
                cMakro = cMakro.Left(cMakro.Length - 1);
                nRet = 2;
            }
            else if (cMakro.Left(1) == "-")
            {
                cMakro = cMakro.Substring(1);
                nRet = 3;
            }
            else if (cMakro.Left(1) == "+")
            {
                cMakro = cMakro.Substring(1);
                nRet = 1;
            }
            else if (cMakro.Left(1) == "*")
            {
                cMakro = cMakro.Substring(1);
                nRet = 4;
            }
            else { nRet = 2; }

            return nRet;
        }


        /// <summary>
        /// Tries to open the file exclusively for read/write and closes it at once. Any exception,
        /// including a missing folder or denied access, counts as locked.
        /// </summary>
        public static bool IsFileLocked(string cFilename)
        {
            bool lRet = false;

            try
            {
                // OpenOrCreate creates a missing file, so a path that did not exist is left as an
                // empty file and reported as not locked.
                File.Open(cFilename, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None).Close();
            }
            catch
            {
                lRet = true;
            }

            return lRet;
        }

        /// <summary>
        /// Returns tm_DotmVrl.dotm in the user folder unless it cannot be opened exclusively. In
        /// that case it returns tm_DotmVrl2.dotm without checking that file.
        /// </summary>
        public static string GetVbaTempPath()
        {
            string cRet = Globals.cUserPath + "\\tm_DotmVrl.dotm";

            if (IsFileLocked(cRet))
            {
                cRet = Globals.cUserPath + "\\tm_DotmVrl2.dotm";
            }

            return cRet;
        }
    }
}
