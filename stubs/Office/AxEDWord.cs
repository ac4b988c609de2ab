// Stands in for the embedded Word viewer ActiveX control (AxEDWordLib.AxEDWord): an ordinary
// control holding one document of its own Word (Office.Word), shown and edited as text in a
// text box; documents are opened and saved as its Word reads and writes them (Office.Word.Text).
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Office.Word;

namespace AxEDWordLib
{
    public class AxEDWord : Control, ISupportInitialize
    {
        readonly Office.Word.Application app = new Office.Word.Application(true);
        readonly TextBox box = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, AcceptsReturn = true, AcceptsTab = true, WordWrap = true, ReadOnly = true };
        Document doc;
        bool showing;

        public event EventHandler NotifyCtrlReady;
        public event EventHandler BeforeDocumentSaved;

        public AxEDWord()
        {
            Controls.Add(box);
            box.TextChanged += (s, e) =>
            {
                if (showing || doc == null) return;
                showing = true;
                // only the span that changed is replaced, so text typed into a content control stays in it
                string t = box.Text.Replace("\r\n", "\r") + (box.Text.EndsWith("\r\n") ? "" : "\r"), old = doc.text;
                int a = 0, z = 0, n = Math.Min(t.Length, old.Length);
                while (a < n && t[a] == old[a]) a++;
                while (z < n - a && t[t.Length - 1 - z] == old[old.Length - 1 - z]) z++;
                doc.Replace(a, old.Length - z, t.Substring(a, t.Length - a - z));
                showing = false;
            };
        }

        /// <summary>
        /// OcxState is stored but never applied, whereas an ActiveX wrapper restores its control's
        /// saved state from it.
        /// </summary>
        public AxHost.State OcxState { get; set; }
        public bool Toolbars { get; set; }
        /// <summary>
        /// These are empty, unlike AxHost, whose BeginInit and EndInit defer creating the ActiveX
        /// control and then create it.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            NotifyCtrlReady?.Invoke(this, EventArgs.Empty);
        }

        void Hold(Document d)
        {
            if (doc != null) { doc.Changed -= ShowText; doc.Close(); }
            doc = d;
            if (doc != null) doc.Changed += ShowText;
            ShowText(null, null);
        }

        void ShowText(object sender, EventArgs e)
        {
            if (showing) return;
            if (InvokeRequired) { BeginInvoke(new EventHandler(ShowText), sender, e); return; }
            showing = true;
            box.Text = doc == null ? "" : doc.text.Replace("\r", "\r\n");
            box.ReadOnly = doc == null;
            showing = false;
        }

        public bool NewDoc(object template = null, object asTemplate = null)
        {
            Hold(app.Documents.Add(template));
            return true;
        }

        public bool Open(object file, params object[] rest)
        {
            Hold(app.Documents.Open(file));
            return true;
        }

        public bool Save()
        {
            if (doc == null || doc.Folder.Length == 0) return false;
            doc.Save();
            return true;
        }

        public bool SaveAs(object file, object fmt = null)
        {
            if (doc == null) return false;
            doc.SaveAs(file, fmt);
            return true;
        }

        public bool CloseDoc()
        {
            Hold(null);
            return true;
        }

        public bool IsOpened() => doc != null;
        public bool IsDirty() => doc != null && !doc.Saved;
        public void MakeDirty() { if (doc != null) doc.Saved = false; }
        public string GetDocumentFullName() => doc?.FullName ?? "";
        public string GetDocumentName() => doc?.Name ?? "";
        public object GetApplication() => app;
        public object ActiveDocument() => doc;

        public bool CopyToClipboard()
        {
            if (doc == null) return false;
            Clipboard.SetText(doc.text.Replace("\r", "\r\n"));
            return true;
        }

        public bool PasteFromClipboard()
        {
            if (doc == null || !Clipboard.ContainsText()) return false;
            doc.Selection.TypeText(Clipboard.GetText());
            return true;
        }

        /// <summary>Prints through the printer dialog's choice; here the document's log records the request.</summary>
        public bool PrintDialog()
        {
            if (doc == null) return false;
            app.Run("PrintDialog", doc.FullName);
            return true;
        }
    }
}
