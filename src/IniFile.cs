/*
 * Every call rereads the whole file: IniWriteValue loads all lines, replaces or adds one key line
 * and writes everything back, while IniReadValue scans a single section. FindSection and KeyOf do
 * the case-blind matching for both.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Ini
{
    /// <summary>
    /// INI file read and written like the Windows profile functions: section and key names match
    /// without regard to case, a missing key reads as "" (or the given default), and every write
    /// goes to the file at once. The file is kept in ANSI (cp1252).
    /// </summary>
    public class IniFile
    {
        private string path;
        private static readonly Encoding ansi = Encoding.GetEncoding(1252);

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path, ansi)) : new List<string>();
            int i = FindSection(lines, Section);
            if (i < 0)
            {
                // A missing section is appended at the end of the file together with the key.
                lines.Add("[" + Section + "]");
                lines.Add(Key + "=" + Value);
            }
            else
            {
                // nInsert starts right after the header and moves behind the last non-blank line
                // of the section, so a new key goes before trailing blank lines; -1 marks that an
                // existing key was replaced.
                int nInsert = ++i;
                for (; i < lines.Count && !lines[i].TrimStart().StartsWith("["); i++)
                {
                    // KeyOf gives the uppercased key, or null for a line without '=', which never
                    // matches.
                    if (KeyOf(lines[i]) == Key.ToUpper())
                    {
                        lines[i] = Key + "=" + Value;
                        nInsert = -1;
                        break;
                    }
                    if (lines[i].Trim().Length > 0)
                        nInsert = i + 1;
                }
                if (nInsert >= 0)
                    lines.Insert(nInsert, Key + "=" + Value);
            }
            File.WriteAllLines(path, lines, ansi);
        }

        public string IniReadValue(string Section, string Key)
        {
            return IniReadValue(Section, Key, "");
        }

        public string IniReadValue(string Section, string Key, string Default)
        {
            if (!File.Exists(path))
                return Default;
            string[] lines = File.ReadAllLines(path, ansi);
            // FindSection's -1 becomes 0, which the i > 0 test rejects, so a missing section
            // returns Default.
            for (int i = FindSection(lines, Section) + 1; i > 0 && i < lines.Length && !lines[i].TrimStart().StartsWith("["); i++)
            {
                if (KeyOf(lines[i]) == Key.ToUpper())
                    return lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
            }
            return Default;
        }

        private static int FindSection(IList<string> lines, string Section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                if (lines[i].Trim().ToUpper() == "[" + Section.ToUpper() + "]")
                    return i;
            }
            return -1;
        }

        private static string KeyOf(string line)
        {
            int n = line.IndexOf('=');
            // n > 0 rules out a line that starts with '=' as well as one without '='.
            return n > 0 ? line.Substring(0, n).Trim().ToUpper() : null;
        }
    }
}
