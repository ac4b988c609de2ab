// Stands in for Microsoft Word ("Word.Application") as the program drives it late-bound: a
// document is its text ("\r" ends a paragraph); files are read as text (RTF stripped, the text
// and content controls of .docx files taken) and written as text (RTF for .rtf targets, and a
// .docx of the text and content controls for a document read from a .docx); Find
// works on that text, Save leaves an unchanged document's file alone, and
// Run(macro) records the macro and its arguments in "<document>.macros.log" instead of running
// VBA. Whenever a document's text or variables change, both are written to
// "<document>.content.txt" (the text, then "[Variables]" and a "name=value" line each); an
// unsaved document's files lie in the temp folder. The first Word made is the user's running
// Word, open with one blank document.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace Office.Word
{
    /// <summary>COM dispatch is case-insensitive and lets X(arg) index a property and set_X(v) set it.</summary>
    public class Com : DynamicObject
    {
        PropertyInfo Prop(string name) => GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            var p = Prop(binder.Name);
            result = p?.GetValue(this);
            return p != null;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            var p = Prop(binder.Name);
            p?.SetValue(this, value);
            return p != null;
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            result = null;
            bool set = binder.Name.StartsWith("set_", StringComparison.OrdinalIgnoreCase);
            var p = Prop(set ? binder.Name.Substring(4) : binder.Name);
            if (p == null || args.Length != 1) return false;
            if (set) p.SetValue(this, args[0]);
            else result = ((dynamic)p.GetValue(this))[args[0]];
            return true;
        }
    }

    [ComVisible(true), ProgId("Word.Application")]
    public class Application : Com
    {
        internal static int nDoc;
        internal Document active;
        readonly List<Document> docs = new List<Document>();
        readonly Dictionary<string, AddIn> addIns = new Dictionary<string, AddIn>(StringComparer.OrdinalIgnoreCase);

        public Application()
        {
            if (RunningObjects.Register("Word.Application", this)) { Visible = true; Documents.Add(); }
        }
        internal Application(bool embedded) { }

        public Documents Documents => new Documents(this);
        public Document ActiveDocument => active ?? throw new COMException("No document is open.");
        public Selection Selection => ActiveDocument.Selection;
        public Window ActiveWindow => ActiveDocument.ActiveWindow;
        public AddIns AddIns => new AddIns(addIns);
        public Templates Templates { get; } = new Templates();
        public bool Visible { get; set; }
        public bool ScreenUpdating { get; set; } = true;
        public string StartupPath => Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft", "Word", "STARTUP")).FullName;
        public string Version => "16.0";
        public void Activate() { }

        public object Run(string macroName, params object[] args)
        {
            string line = string.Join("\t", new[] { macroName }.Concat(args.Select(a => Convert.ToString(a).Replace("\r", "\\r").Replace("\n", "\\n"))));
            if (active == null) File.AppendAllText(Path.Combine(Path.GetTempPath(), "Normal.macros.log"), line + "\r\n");
            else { active.Log.Add(line); active.WriteLog(); }
            return null;
        }

        public void Quit(object saveChanges = null)
        {
            docs.Clear();
            active = null;
            RunningObjects.Revoke(this);
        }

        internal List<Document> List => docs;

        internal Document Add(Document d)
        {
            docs.Add(d);
            return active = d;
        }

        internal void Remove(Document d)
        {
            docs.Remove(d);
            if (active == d) active = docs.LastOrDefault();
        }
    }

    public class Documents : Com
    {
        readonly Application app;
        internal Documents(Application app) { this.app = app; }

        public int Count => app.List.Count;

        public Document Add(object Template = null, object NewTemplate = null)
        {
            string t = Template as string;
            var ccs = new List<ContentControl>();
            return app.Add(new Document(app, string.IsNullOrEmpty(t) ? "\r" : Text.Read(t, ccs), null, ccs) { docx = !string.IsNullOrEmpty(t) && Text.IsDocx(t) });
        }

        public Document Open(object FileName, params object[] rest)
        {
            string f = (string)FileName;
            var ccs = new List<ContentControl>();
            return app.Add(new Document(app, Text.Read(f, ccs), f, ccs) { docx = Text.IsDocx(f) });
        }
    }

    public class Document : Com
    {
        internal string text;
        internal readonly List<Range> ranges = new List<Range>();
        internal readonly List<string> Log = new List<string>();
        internal bool docx;
        internal event EventHandler Changed;

        internal Document(Application app, string content, string fullName, List<ContentControl> ccs = null)
        {
            Application = app;
            text = content;
            FullName = fullName ?? "Dokument" + ++Application.nDoc;
            Selection = new Selection(this);
            Fields = new Fields(this);
            Variables = new Variables(this);
            ContentControls = ccs ?? new List<ContentControl>();
            foreach (var cc in ContentControls) cc.Range = new Range(this, cc.start, cc.end);
            Saved = true;
        }

        public Application Application { get; }
        public string FullName { get; private set; }
        public string Name => FullName.Substring(FullName.LastIndexOfAny(new[] { '/', '\\' }) + 1);
        internal string Folder => FullName.Length > Name.Length ? FullName.Substring(0, FullName.Length - Name.Length - 1) : "";
        internal bool Saved { get; set; }
        public Selection Selection { get; }
        public Window ActiveWindow => new Window(this);
        public Range Content => new Range(this, 0, text.Length);
        public IEnumerable StoryRanges => new[] { Content };
        public Fields Fields { get; }
        public Variables Variables { get; }
        public List<ContentControl> ContentControls { get; }
        public string AttachedTemplate { get; set; } = "Normal.dotm";
        public int ProtectionType => -1;
        public void UpdateStyles() { }
        public void Activate() { Application.active = this; }

        public void Save()
        {
            if (Folder.Length > 0 && !Saved) SaveAs(FullName);
        }

        public void SaveAs(object FileName, object FileFormat = null, params object[] rest)
        {
            string f = (string)FileName;
            bool rtf = FileFormat is int n ? n == 6 : f.EndsWith(".rtf", StringComparison.OrdinalIgnoreCase);
            if (docx && !rtf) Text.WriteDocx(f, text, ContentControls);
            else Text.Write(f, text, rtf);
            FullName = f;
            Saved = true;
            if (Log.Count > 0) WriteLog();
        }

        public void Close(object SaveChanges = null, params object[] rest) { Application.Remove(this); }

        string Beside(string ext) => (Folder.Length > 0 ? FullName : Path.Combine(Path.GetTempPath(), Name)) + ext;
        internal string LogFile => Beside(".macros.log");
        internal void WriteLog() { File.WriteAllLines(LogFile, Log); }
        internal void WriteContent() { File.WriteAllText(Beside(".content.txt"), text.Replace("\r", "\r\n") + Variables.Lines); }

        /// <summary>Replaces text[s, e) and moves every range of the document with it.</summary>
        internal void Replace(int s, int e, string t)
        {
            text = text.Substring(0, s) + t + text.Substring(e);
            int d = t.Length - (e - s);
            foreach (var r in ranges)
            {
                r.start = r.start >= e ? r.start + d : Math.Min(r.start, s);
                r.end = r.end >= e ? r.end + d : Math.Min(r.end, s);
            }
            Saved = false;
            WriteContent();
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Range : Com
    {
        internal int start, end;
        internal readonly Document doc;
        Find find;

        internal Range(Document doc, int start, int end)
        {
            this.doc = doc; this.start = start; this.end = end;
            doc.ranges.Add(this);
        }

        public Application Application => doc.Application;
        public Fields Fields => doc.Fields;
        public Range NextStoryRange => null;
        public Find Find => find ?? (find = new Find(this));

        public string Text
        {
            get => doc.text.Substring(start, end - start);
            set => doc.Replace(start, end, Word.Text.Lines(value ?? ""));
        }

        public void Select()
        {
            doc.Selection.start = start;
            doc.Selection.end = end;
        }

        internal void Insert(string t)
        {
            int s = start;
            doc.Replace(start, end, t);
            start = end = s + t.Length;
        }
    }

    public class Selection : Range
    {
        internal Selection(Document doc) : base(doc, 0, 0) { }

        public Range Range => new Range(doc, start, end);
        public Font Font { get; } = new Font();

        public void InsertFile(string FileName, object Range = null, object ConfirmConversions = null, object Link = null, object Attachment = null)
        {
            Insert(Word.Text.Read(FileName));
        }

        public void TypeText(string Text) { Insert(Word.Text.Lines(Text)); }
        public void TypeParagraph() { Insert("\r"); }

        public void TypeBackspace()
        {
            if (start == end && start > 0) start--;
            Insert("");
        }

        public void Delete(object Unit = null, object Count = null)
        {
            if (start == end && end < doc.text.Length) end++;
            Insert("");
        }

        public void WholeStory() { start = 0; end = doc.text.Length; }

        public void EndKey(object Unit = null, object Extend = null)
        {
            int p = Convert.ToInt32(Unit) == 5 ? doc.text.IndexOf('\r', start) : doc.text.Length - 1;
            start = end = Math.Max(p < 0 ? doc.text.Length : p, 0);
        }

        public void MoveRight(object Unit = null, object Count = null)
        {
            int p = start == end ? end + Convert.ToInt32(Count ?? 1) : end;
            start = end = Math.Min(p, doc.text.Length);
        }

        public void Copy() { System.Windows.Forms.Clipboard.SetText(Text.Replace("\r", "\r\n")); }
    }

    public class Find : Com
    {
        readonly Range range;
        bool hit;
        internal Find(Range range) { this.range = range; }

        public string Text { get; set; } = "";
        public Replacement Replacement { get; } = new Replacement();
        public bool Forward { get; set; } = true;
        public int Wrap { get; set; }
        public bool Format { get; set; }
        public bool MatchCase { get; set; }
        public bool MatchWholeWord { get; set; }
        public bool MatchWildcards { get; set; }
        public bool MatchSoundsLike { get; set; }
        public bool MatchAllWordForms { get; set; }
        public void ClearFormatting() { }

        Regex Pattern(string s)
        {
            string p = MatchWildcards ? string.Concat(s.Select(c => c == '*' ? ".*?" : c == '?' ? "." : Regex.Escape(c.ToString()))) : Regex.Escape(s);
            if (MatchWholeWord) p = @"\b" + p + @"\b";
            return new Regex(p, MatchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
        }

        /// <summary>Searches onwards from the range (after it, once found) and moves the range onto the hit.</summary>
        public bool Execute()
        {
            var m = Pattern(Text).Match(range.doc.text, hit ? range.end : range.start);
            if (!m.Success || Text.Length == 0) return false;
            hit = true;
            range.start = m.Index;
            range.end = m.Index + m.Length;
            return true;
        }

        public bool HitHighlight(object FindText, object HighlightColor = null, params object[] rest)
        {
            return Pattern(Convert.ToString(FindText)).IsMatch(range.doc.text);
        }
    }

    public class Replacement : Com
    {
        public string Text { get; set; } = "";
        public void ClearFormatting() { }
    }

    public class Fields : Com
    {
        readonly Document doc;
        internal Fields(Document doc) { this.doc = doc; }

        public bool Locked { get; set; }
        public int Update() => 0;

        /// <summary>An INCLUDETEXT field shows the text of its file.</summary>
        public object Add(Range Range, object Type = null, object Text = null, object PreserveFormatting = null)
        {
            var m = Regex.Match(Convert.ToString(Text), "^INCLUDETEXT \"(.*)\"");
            Range.Insert(m.Success ? Word.Text.Read(m.Groups[1].Value.Replace("\\\\", "\\")) : "");
            doc.Selection.start = doc.Selection.end = Range.end;
            return null;
        }
    }

    /// <summary>A content control of a .docx file; a check box counts as ticked while it shows ☒.</summary>
    public class ContentControl : Com
    {
        internal int start, end;
        public object Tag { get; internal set; }
        public int Type { get; internal set; }
        public Range Range { get; internal set; }
        public Placeholder PlaceholderText { get; internal set; }
        public List<ListEntry> DropdownListEntries { get; } = new List<ListEntry>();
        public bool Checked => Range.Text.Contains("\u2612");
        public void SetPlaceholderText(object Text) { PlaceholderText = new Placeholder { Value = Convert.ToString(Text) }; }
    }

    public class Placeholder : Com
    {
        public string Value { get; internal set; }
    }

    public class ListEntry : Com
    {
        public string Text { get; internal set; }
        public string Value { get; internal set; }
    }

    public class Variables : Com
    {
        readonly Document doc;
        readonly Dictionary<string, Variable> vars = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);
        internal Variables(Document doc) { this.doc = doc; }
        public Variable this[object name] => vars.TryGetValue(Convert.ToString(name), out var v) ? v : vars[Convert.ToString(name)] = new Variable(doc);
        internal string Lines => vars.Count == 0 ? "" : "[Variables]\r\n" + string.Concat(vars.Select(v => v.Key + "=" + v.Value.Value + "\r\n"));
    }

    public class Variable : Com
    {
        readonly Document doc;
        string value;
        internal Variable(Document doc) { this.doc = doc; }
        public string Value { get => value; set { this.value = value; doc.WriteContent(); } }
    }

    public class Window : Com
    {
        readonly Document doc;
        internal Window(Document doc) { this.doc = doc; }
        public Selection Selection => doc.Selection;
        public View View { get; } = new View();
    }

    public class View : Com
    {
        public bool ShowFieldCodes { get; set; }
    }

    public class Font : Com
    {
        internal float Size = 10;
        public void Grow() { Size++; }
    }

    public class AddIns : Com
    {
        readonly Dictionary<string, AddIn> list;
        internal AddIns(Dictionary<string, AddIn> list) { this.list = list; }

        public AddIn Add(string FileName, object Install = null)
        {
            return list[FileName] = new AddIn { Installed = Install is bool b && b };
        }

        public AddIn Item(object Index) => list[Convert.ToString(Index)];
    }

    public class AddIn : Com
    {
        public bool Installed { get; set; }
    }

    public class Templates : Com
    {
        readonly Template normal = new Template();
        public Template this[object Index] => normal;
    }

    public class Template : Com
    {
        public BuildingBlockEntries BuildingBlockEntries { get; } = new BuildingBlockEntries();
    }

    public class BuildingBlockEntries : Com
    {
        internal readonly List<string[]> entries = new List<string[]>();

        public object Add(string Name, object Type, string Category, Range Range, object Description = null, params object[] rest)
        {
            entries.Add(new[] { Name, Category, Range.Text, Convert.ToString(Description) });
            return null;
        }
    }

    /// <summary>Reads and writes document files as text.</summary>
    public static class Text
    {
        internal static string Lines(string s) => s.Replace("\r\n", "\r").Replace('\n', '\r');

        internal static string Read(string file, List<ContentControl> ccs = null)
        {
            string s = File.ReadAllText(file, Encoding.UTF8);
            s = Lines(s.StartsWith(@"{\rtf") ? FromRtf(s) : s.StartsWith("PK") ? FromDocx(file, ccs ?? new List<ContentControl>()) : s);
            return s.EndsWith("\r") ? s : s + "\r";
        }

        internal static void Write(string file, string text, bool rtf)
        {
            File.WriteAllText(file, rtf ? ToRtf(text) : text.Replace("\r", "\r\n"), rtf ? Encoding.ASCII : Encoding.UTF8);
        }

        internal static bool IsDocx(string file)
        {
            using (var s = File.OpenRead(file)) return s.ReadByte() == 'P' && s.ReadByte() == 'K';
        }

        static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main", W14 = "http://schemas.microsoft.com/office/word/2010/wordml";

        /// <summary>Writes the text and its content controls as a Word 2007 document that FromDocx reads back the
        /// same: a "\r" outside the controls ends a paragraph, one inside is a line break; a control keeps its tag,
        /// kind, list entries and placeholder (a glossary part, shown while the control's text is that placeholder).</summary>
        internal static void WriteDocx(string file, string text, List<ContentControl> ccs)
        {
            var left = ccs.OrderBy(c => c.Range.start).ThenByDescending(c => c.Range.end).ToList();
            var body = new XElement(W + "body");
            var parts = new XElement(W + "docParts");
            for (int a = 0, b; a < text.Length; a = b + 1)
            {
                for (b = a; b < text.Length - 1 && (text[b] != '\r' || ccs.Any(c => c.Range.start <= b && b < c.Range.end)); b++) ;
                var p = new XElement(W + "p");
                Runs(p, text, a, b, left, parts);
                body.Add(p);
            }
            var ns = new[] { new XAttribute(XNamespace.Xmlns + "w", W), new XAttribute(XNamespace.Xmlns + "w14", W14) };
            using (var zip = new ZipArchive(File.Create(file), ZipArchiveMode.Create))
            {
                Action<string, XElement> add = (name, root) => { using (var s = zip.CreateEntry(name).Open()) new XDocument(root).Save(s); };
                add("word/document.xml", new XElement(W + "document", ns, body));
                add("word/glossary/document.xml", new XElement(W + "glossaryDocument", ns, parts));
            }
        }

        /// <summary>Adds text[s, e) as runs, and each control that starts there as a w:sdt holding its own text.</summary>
        static void Runs(XElement into, string text, int s, int e, List<ContentControl> left, XElement parts)
        {
            while (true)
            {
                var cc = left.FirstOrDefault(c => c.Range.start >= s && (c.Range.start < e || c.Range.end == e));
                int stop = cc?.Range.start ?? e;
                foreach (string piece in Regex.Split(text.Substring(s, stop - s), "([\r\t])").Where(x => x.Length > 0))
                    into.Add(new XElement(W + "r", piece == "\r" ? new XElement(W + "br") : piece == "\t" ? new XElement(W + "tab") : new XElement(W + "t", new XAttribute(XNamespace.Xml + "space", "preserve"), piece)));
                if (cc == null) return;
                left.Remove(cc);
                s = Math.Min(cc.Range.end, e);
                var content = new XElement(W + "sdtContent");
                Runs(content, text, stop, s, left, parts);
                var list = cc.Type == 3 || cc.Type == 4 ? new XElement(W + (cc.Type == 3 ? "comboBox" : "dropDownList"), cc.DropdownListEntries.Select(i => new XElement(W + "listItem", new XAttribute(W + "displayText", i.Text ?? ""), new XAttribute(W + "value", i.Value ?? "")))) : null;
                var pr = new XElement(W + "sdtPr", cc.Tag == null ? null : new XElement(W + "tag", new XAttribute(W + "val", cc.Tag)), list,
                    cc.Type == 8 ? new XElement(W14 + "checkbox") : cc.Type == 1 ? new XElement(W + "text") : null);
                if (cc.PlaceholderText != null)
                {
                    string name = "Placeholder" + parts.Elements().Count();
                    parts.Add(new XElement(W + "docPart", new XElement(W + "docPartPr", new XElement(W + "name", new XAttribute(W + "val", name))),
                        new XElement(W + "docPartBody", new XElement(W + "p", new XElement(W + "r", new XElement(W + "t", cc.PlaceholderText.Value))))));
                    pr.Add(new XElement(W + "placeholder", new XElement(W + "docPart", new XAttribute(W + "val", name))));
                    if (cc.Range.Text == cc.PlaceholderText.Value) pr.Add(new XElement(W + "showingPlcHdr"));
                }
                into.Add(new XElement(W + "sdt", pr, content));
            }
        }

        static string ToRtf(string s)
        {
            var sb = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0\fs20 ");
            foreach (char c in s.EndsWith("\r") ? s.Substring(0, s.Length - 1) : s)
                sb.Append(c == '\\' || c == '{' || c == '}' ? "\\" + c : c == '\r' ? "\\par\r\n" : c == '\t' ? "\\tab " : c > 127 ? "\\u" + (short)c + "?" : c.ToString());
            return sb.Append("\\par\r\n}").ToString();
        }

        /// <summary>The paragraphs of a Word 2007 document (word/document.xml) and its content controls; field codes left out.</summary>
        static string FromDocx(string file, List<ContentControl> ccs)
        {
            using (var zip = new ZipArchive(File.OpenRead(file)))
            {
                Func<string, XDocument> part = n => zip.GetEntry(n) is ZipArchiveEntry z ? XDocument.Load(z.Open()) : new XDocument(new XElement("none"));
                var glossary = part("word/glossary/document.xml").Descendants(W + "docPart").ToDictionary(p => (string)p.Descendants(W + "name").First().Attribute(W + "val"), p => p.Element(W + "docPartBody"));
                var sb = new StringBuilder();
                Walk(part("word/document.xml").Root, sb, ccs, glossary);
                return sb.ToString();
            }
        }

        static void Walk(XElement e, StringBuilder sb, List<ContentControl> ccs, Dictionary<string, XElement> glossary)
        {
            string n = e.Name.LocalName;
            if (n == "t") sb.Append(e.Value);
            else if (n == "tab" || n == "br") sb.Append(n == "tab" ? '\t' : '\r');
            else if (n != "instrText" && n != "delText" && n != "pPr" && n != "rPr" && n != "sdtPr")
            {
                int start = sb.Length;
                foreach (var c in e.Elements()) Walk(c, sb, ccs, glossary);
                if (n == "p") sb.Append('\r');
                if (n != "sdt") return;
                var pr = e.Element(W + "sdtPr");
                var list = pr.Element(W + "comboBox") ?? pr.Element(W + "dropDownList");
                var cc = new ContentControl { start = start, end = sb.Length, Tag = (string)pr.Element(W + "tag")?.Attribute(W + "val") };
                cc.Type = pr.Element(W14 + "checkbox") != null ? 8 : list == null ? (pr.Element(W + "text") != null ? 1 : 0) : list.Name.LocalName == "comboBox" ? 3 : 4;
                cc.DropdownListEntries.AddRange((list?.Elements(W + "listItem") ?? new XElement[0]).Select(i => new ListEntry { Text = (string)i.Attribute(W + "displayText"), Value = (string)i.Attribute(W + "value") }));
                string ph = (string)pr.Element(W + "placeholder")?.Element(W + "docPart")?.Attribute(W + "val");
                if (pr.Element(W + "showingPlcHdr") != null) cc.PlaceholderText = new Placeholder { Value = sb.ToString(start, sb.Length - start) };
                else if (ph != null && glossary.TryGetValue(ph, out var body)) cc.PlaceholderText = new Placeholder { Value = string.Concat(body.Descendants(W + "t").Select(t => t.Value)) };
                ccs.Add(cc);
            }
        }

        static readonly string[] skipped = { "fonttbl", "colortbl", "stylesheet", "info", "pict", "object", "header", "footer", "listtable", "listoverridetable", "rsidtbl", "generator", "xmlnstbl" };

        /// <summary>Minimal RTF to text: skips destinations, keeps text, \par, \tab, \'hh and \uN.</summary>
        static string FromRtf(string s)
        {
            var sb = new StringBuilder();
            var stack = new Stack<bool>();
            bool skip = false;
            var cp = Encoding.GetEncoding(1252);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '{') { stack.Push(skip); continue; }
                if (c == '}') { skip = stack.Count > 0 && stack.Pop(); continue; }
                if (c == '\r' || c == '\n') continue;
                if (c != '\\') { if (!skip) sb.Append(c); continue; }
                if (++i >= s.Length) break;
                c = s[i];
                if (c == '\\' || c == '{' || c == '}') { if (!skip) sb.Append(c); continue; }
                if (c == '\'' && i + 2 < s.Length) { if (!skip) sb.Append(cp.GetString(new[] { Convert.ToByte(s.Substring(i + 1, 2), 16) })); i += 2; continue; }
                if (c == '*') { skip = true; continue; }
                if (!char.IsLetter(c)) { if (c == '~' && !skip) sb.Append(' '); continue; }
                int w = i;
                while (i < s.Length && char.IsLetter(s[i])) i++;
                string word = s.Substring(w, i - w);
                int n = i;
                if (i < s.Length && (s[i] == '-' || char.IsDigit(s[i]))) i++;
                while (i < s.Length && char.IsDigit(s[i])) i++;
                string arg = s.Substring(n, i - n);
                if (i >= s.Length || s[i] != ' ') i--;
                if (skipped.Contains(word)) skip = true;
                else if (skip) continue;
                else if (word == "par" || word == "line") sb.Append('\r');
                else if (word == "tab") sb.Append('\t');
                else if (word == "u" && arg.Length > 0)
                {
                    sb.Append((char)(short)int.Parse(arg));
                    if (i + 1 < s.Length && s[i + 1] == '\\' && i + 2 < s.Length && s[i + 2] == '\'') i += 4;
                    else if (i + 1 < s.Length && s[i + 1] != '\\' && s[i + 1] != '{' && s[i + 1] != '}') i++;
                }
            }
            return sb.ToString();
        }
    }
}
