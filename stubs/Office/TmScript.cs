// Stands in for tmscript.exe, which pastes the clipboard into the running Word: without that
// program, the text goes into the active document of the user's Word stand-in (a blank one is
// opened when that Word has none).
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Office
{
    public static class TmScript
    {
        public static void Start(string exe)
        {
            if (File.Exists(exe))
            {
                Process p = Process.Start(exe);
                p.WaitForExit(2000);
                p.Close();
                return;
            }
            var word = (Word.Application)RunningObjects.GetActiveObject("Word.Application");
            if (word.Documents.Count == 0) word.Documents.Add();
            word.Selection.TypeText(Clipboard.GetText());
        }
    }
}
