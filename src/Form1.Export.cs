/*
 * Turns a template row from an Advantage database into a local file path. It either writes the
 * row's TXT blob to a temporary or fixed per-user file, or copies the Word template file named in
 * WORDVRL. ExportFromTmGenerator and ExportFromMainDb2 read a row the caller has already
 * positioned the reader on. ExportFromMainDb looks the row up itself and closes its reader. Most
 * failures show a message box and return an empty string.
 */
using Advantage.Data.Provider;
using Ionic.Zip;
using System;
using System.Data;
using System.IO;
using System.Resources;
using System.Windows.Forms;

namespace tManager {
    public partial class Form1 : Form {

        #region Include

        /// <summary>
        /// Exportiert die RTF-/Dotm_vorlage und speichert diese in einer temporären Datei ab
        /// </summary>
        /// <returns>Pfad und Name der RTF-/Dotm-Datei als string</returns>
        public static string ExportFromTmGenerator(AdsDataReader readQuelle) {

            string cFile, cExe;
            string cDokPfad = readQuelle["DOKPFAD"].ToString().TrimEnd();
            // An ART value of "4" selects a .dotm target in the user path. If the first fixed name
            // is locked, a second fixed name is used, so a file still held open does not block the
            // export.
            if (readQuelle["ART"].ToString() == "4") {
                cFile = Globals.cUserPath + @"\tm_DotmVrl.dotm";
                if (GlobalMethods.IsFileLocked(cFile)) {
                    cFile = Globals.cUserPath + @"\tm_DotmVrl2.dotm";
                }
            } else {
                // Other types keep the extension of DOKPFAD, so "x\brief.docx" gives ".docx". An
                // empty path falls back to ".rtf".
                cExe = string.IsNullOrEmpty(cDokPfad) ? ".rtf" : Path.GetExtension(cDokPfad);
                cFile = GetTempFileName(cExe);
            }
            try {
                // A false result from ExportBlob and any exception both end in a message and an
                // empty string. Only success returns the path.
                if (ExportBlob(readQuelle, cFile, "TXT")) {
                    return cFile;
                }
                System.Windows.Forms.MessageBox.Show(rm.GetString("msg_no_export"),
                    "Error-Main: " + readQuelle["BEZ"].ToString().TrimEnd(),
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.ServiceNotification);
                return "";
            } catch {
                System.Windows.Forms.MessageBox.Show(rm.GetString("msg_no_export"));
                return "";
            }
        }

        /// <summary>
        /// The reader must already be on a row. When WORDVRL is set, the referenced file is copied
        /// instead of the blob being exported.
        /// </summary>
        public static string ExportFromMainDb2(AdsDataReader reader, string cTxtNr, string cdbPfad, string cdbName) {
            string cWordVrl = reader["WORDVRL"].ToString().TrimEnd();
            string cFile;
            if (cWordVrl.Length > 0) {
                cWordVrl = GlobalMethods.GetVkpDatei(cWordVrl);
                // A resolved value starting with "ERROR" is returned as it is, so callers must
                // test for it as well as for an empty string.
                if (ControlExtensions.Left(cWordVrl, 5) == "ERROR") return cWordVrl;
                // When DL is "1", the resolved source path itself is returned and no copy is made.
                if (reader["DL"].ToString() == "1") return cWordVrl;
                string _cKurz = reader["KUERZEL"].ToString().TrimEnd();
                string cExs = string.IsNullOrEmpty(_cKurz) ? "" : "Kurzbez: " + _cKurz + " / ";
                string cExt = Path.GetExtension(cWordVrl);
                if (reader["ART"].ToString() == "4") {
                    cFile = Globals.cUserPath + @"\tm_DotmVrl.dotm";
                    if (GlobalMethods.IsFileLocked(cFile)) {
                        cFile = Globals.cUserPath + @"\tm_DotmVrl2.dotm";
                    }
                } else {
                    cFile = GetTempFileName(cExt);
                }
                try {
                    // Overwrite is enabled, so a file left at the target by an earlier export is
                    // replaced.
                    File.Copy(cWordVrl, cFile, true);
                } catch {
                    System.Windows.Forms.MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
                    return "";
                }

            } else {
                // Without WORDVRL, the TXT blob is exported. ART "4" uses the same locked-file
                // fallback, and other types always get a temp name ending in .RTF.
                if (reader["ART"].ToString() == "4") {
                    cFile = Globals.cUserPath + @"\tm_DotmVrl.dotm";
                    if (GlobalMethods.IsFileLocked(cFile)) {
                        cFile = Globals.cUserPath + @"\tm_DotmVrl2.dotm";
                    }
                } else {
                    cFile = GetTempFileName(".RTF");
                }
                if (!ExportBlob(reader, cFile, "TXT")) {
                    System.Windows.Forms.MessageBox.Show(rm.GetString("msg_no_export"),
                        "Error-Main: " + reader["BEZ"].ToString().TrimEnd(),
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning,
                        System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.ServiceNotification);
                    return "";
                }

            }
            return cFile;
        }

        /// <summary>
        /// The row is found by cTxtNr here, and every return after a successful lookup closes the
        /// reader first. Unlike ExportFromMainDb2, ART "4" writes to GetVbaTempPath with no
        /// locked-file fallback.
        /// </summary>
        public static string ExportFromMainDb(string cTxtNr, string cdbPfad, string cdbName, bool lPreview) {
            AdsDataReader reader = SearchTxtNr(cTxtNr, cdbPfad, cdbName);
            if (reader == null) {
                return "";
            }
            if (!reader.HasRows) {
                reader.Close();
                return "";
            }
            reader.Read();
            string cOutPfad, cWordVrl;
            // The output path is fixed before WORDVRL is read. So a non-"4" row copies its
            // template into an .RTF-named file, whatever the source extension.
            if (reader["ART"].ToString() == "4") {
                cOutPfad = GlobalMethods.GetVbaTempPath();
            } else {
                cOutPfad = GetTempFileName(".RTF");
            }
            cWordVrl = reader["WORDVRL"].ToString().TrimEnd();
            if (cWordVrl.Length > 0) {
                cWordVrl = GlobalMethods.GetVkpDatei(cWordVrl);
                // DL "1" returns the source path only when not previewing. With lPreview true, the
                // file is copied like any other.
                if (reader["DL"].ToString() == "1" && lPreview == false) {
                    reader.Close();
                    return cWordVrl;
                }
                string _cKurz = reader["KUERZEL"].ToString().TrimEnd();
                string cExs = string.IsNullOrEmpty(_cKurz) ? "" : "Kurzbez: " + _cKurz + " / ";
                string cExt = Path.GetExtension(cWordVrl);
                try {
                    File.Copy(cWordVrl, cOutPfad, true);
                } catch {
                    System.Windows.Forms.MessageBox.Show(rm.GetString("msg_no_kopie"), rm.GetString("msg_kopie_error"));
                    reader.Close();
                    return "";
                }

            } else {
                if (!ExportBlob(reader, cOutPfad, "TXT")) {
                    System.Windows.Forms.MessageBox.Show(rm.GetString("msg_no_export"),
                        "Error-Main: " + reader["BEZ"].ToString().TrimEnd(),
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning,
                        System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.ServiceNotification);
                    reader.Close();
                    return "";
                }

            }

            // PH "1" sets the shared lPhFound flag. This method only ever sets it to true, so a
            // true left by an earlier call stays, and it is reached only on the success paths.
            if (reader["PH"].ToString() == "1") {
                lPhFound = true;
            }
            reader.Close();
            return cOutPfad;
        }


        #endregion

    }


}
