// Shared fixture: a temporary user folder, a small text-block database and the main window started as Program does.
//   using (var env = new TestEnv())
//   {
//       env.CreateDatabase();                            // tmnew template copied as Test.adt, set in TMUSER.INI [DATABASE]
//       int kat = env.AddCategory("Briefe");             // top level (PARNR -1); returns NR
//       int tb = env.AddBlock(kat, "Gruss", "GR", "Mit freundlichen Gruessen");
//       Form1 f = env.Start();                           // new Form1(0, "") + Load (demo check, database, tree, generator list)
//       env.Run(() => ...);                              // call a handler; modal dialogs are answered by env.Answer
//       ... f.TV.Nodes[0], env.Query("select ..."), env.Dialogs ...
//   }                                                    // closes the window, deletes the folders
// The program's user folder is <application data>/texManager; under Mono application data is $XDG_CONFIG_HOME,
// which the fixture points at its temporary folder. Tests run one after another (Globals are static).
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

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace texManager.Tests
{
    public sealed class TestEnv : IDisposable
    {
        public static readonly string WorkDir = AppDomain.CurrentDomain.BaseDirectory;
        public readonly string Root, UserPath, DbPath;
        public string DbName = "Test";
        public Form1 Form;
        // Every modal dialog shown while Start/Run ran: "caption: text".
        public readonly List<string> Dialogs = new List<string>();
        // Answer to a modal dialog (caption: text). MessageBoxes get the result; other dialogs get their AcceptButton
        // clicked for OK/Yes, else the result. DialogResult.None leaves the dialog open for the test's own handling.
        public Func<Form, string, DialogResult> Answer = (f, text) => DialogResult.Yes;
        private int nNextNr = 1;

        public TestEnv()
        {
            Root = Path.Combine(Path.GetTempPath(), "tmtest-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            // Mono's file dialog opens on the desktop folder and stops with a message when it does not exist
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Root);
            UserPath = Path.Combine(Root, "config", "texManager");
            DbPath = Path.Combine(Root, "db");
            Directory.CreateDirectory(UserPath);
            Directory.CreateDirectory(DbPath);
            // Word add-in as installed, so a start does not prepare Word each time
            string startup = Path.Combine(Root, "wordstartup");
            Directory.CreateDirectory(startup);
            File.WriteAllText(Path.Combine(startup, "tmCPWordCtrl.dotm"), "");
            Ini("PFADE", "WORDSTARTUP", startup);
        }

        public void Ini(string section, string key, string value) =>
            new global::Ini.IniFile(Path.Combine(UserPath, "TMUSER.INI")).IniWriteValue(section, key, value);

        public string IniRead(string section, string key) =>
            new global::Ini.IniFile(Path.Combine(UserPath, "TMUSER.INI")).IniReadValue(section, key);

        // The program's own empty template (tmnew) under a new name, configured as the user's database.
        public void CreateDatabase(string name = "Test")
        {
            DbName = name;
            foreach (string ext in new[] { ".adt", ".adm", ".adi" })
                if (File.Exists(Path.Combine(WorkDir, "tmnew" + ext)))
                    File.Copy(Path.Combine(WorkDir, "tmnew" + ext), Path.Combine(DbPath, name + ext), true);
            Ini("DATABASE", "SOURCEPATH", DbPath);
            Ini("DATABASE", "Name", name);
        }

        public int AddCategory(string bez, int parNr = -1) => AddRow(parNr, "", bez, "", null, "1");

        public int AddBlock(int parNr, string bez, string kuerzel, string txt, string art = "1") =>
            AddRow(parNr, "X", bez, kuerzel, txt == null ? null : Encoding.UTF8.GetBytes(txt), art);

        // One main-table row; NF follows the insertion order.
        public int AddRow(int parNr, string txtfld, string bez, string kuerzel, byte[] txt, string art)
        {
            int nr = nNextNr++;
            Sql(DbPath, "INSERT INTO [" + DbName + "] (NR, NF, PARNR, TXTFLD, BEZ, KUERZEL, TXT, ART) VALUES (:nr, :nf, :parnr, :txtfld, :bez, :kuerzel, :txt, :art)",
                "nr", nr, "nf", nr, "parnr", parNr, "txtfld", txtfld, "bez", bez, "kuerzel", kuerzel, "txt", txt, "art", art);
            return nr;
        }

        // Runs SQL on the tables of a folder; parameters as name, value pairs (":name" in the SQL).
        public static int Sql(string folder, string sql, params object[] nameValues)
        {
            AdsConnection conn = new AdsConnection();
            conn.ConnectionString = "data source=" + folder + "; ServerType = ADS_LOCAL_SERVER; Shared=TRUE";
            conn.Open();
            try
            {
                AdsCommand cmd = new AdsCommand(sql, conn);
                for (int i = 0; i < nameValues.Length; i += 2)
                    cmd.Parameters.Add(new AdsParameter((string)nameValues[i], nameValues[i + 1] ?? DBNull.Value));
                return cmd.ExecuteNonQuery();
            }
            finally { conn.Close(); }
        }

        // Rows of a query on a folder (default: the database folder), as a DataTable; parameters as in Sql.
        public DataTable Query(string sql, string folder = null, params object[] nameValues)
        {
            AdsConnection conn = new AdsConnection();
            conn.ConnectionString = "data source=" + (folder ?? DbPath) + "; ServerType = ADS_LOCAL_SERVER; Shared=TRUE";
            conn.Open();
            try
            {
                AdsCommand cmd = new AdsCommand(sql, conn);
                for (int i = 0; i < nameValues.Length; i += 2)
                    cmd.Parameters.Add(new AdsParameter((string)nameValues[i], nameValues[i + 1] ?? DBNull.Value));
                DataTable dt = new DataTable();
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    for (int i = 0; i < reader.FieldCount; i++) dt.Columns.Add(reader.GetName(i), typeof(object));
                    object[] v = new object[reader.FieldCount];
                    while (reader.Read()) { reader.GetValues(v); dt.Rows.Add(v); }
                }
                return dt;
            }
            finally { conn.Close(); }
        }

        // As Program.Main: new Form1(mode, file), then the window is shown, which runs its Load.
        public Form1 Start(byte mode = 0, string file = "")
        {
            Run(() =>
            {
                Form = new Form1(mode, file);
                Form.Show();
            });
            return Form;
        }

        // Runs an action on the test thread while modal dialogs are answered.
        public void Run(Action action)
        {
            var handled = new HashSet<Form>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f == Form || !f.Modal || handled.Contains(f)) continue;
                    string text = f.Text + ": " + DialogText(f);
                    DialogResult result = Answer(f, text);
                    if (result == DialogResult.None) continue;
                    handled.Add(f);
                    Dialogs.Add(text);
                    if (f.GetType().Name != "MessageBoxForm" && f.AcceptButton != null && (result == DialogResult.OK || result == DialogResult.Yes))
                        f.AcceptButton.PerformClick();
                    else
                        f.DialogResult = result;
                    break;
                }
            };
            timer.Start();
            try
            {
                action();
                Application.DoEvents();
            }
            finally { timer.Stop(); timer.Dispose(); }
        }

        private static string DialogText(Form f)
        {
            FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            if (fi != null) return (string)fi.GetValue(f);
            var sb = new StringBuilder();
            foreach (Control c in f.Controls) if (c is Label) sb.Append(c.Text).Append(' ');
            return sb.ToString().Trim();
        }

        public void Dispose()
        {
            if (Form != null && !Form.IsDisposed)
            {
                Run(() => Form.Close());
                Form.Dispose();
            }
            try { Directory.Delete(Root, true); } catch { }
        }
    }
}
