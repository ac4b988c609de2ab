// Stands in for tmscript.exe, which pastes the clipboard into the running Word: without that
// program, the text goes into the Selection of the running Word stand-in.
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Office
{
    public static class TmScript
    {
        public static void Start(string exe)
        {
            if (File.Exists(exe) || !RunningObjects.IsRunning("Word.Application"))
            {
                Process p = Process.Start(exe);
                p.WaitForExit(2000);
                p.Close();
                return;
            }
            ((Word.Application)RunningObjects.GetActiveObject("Word.Application")).Selection.TypeText(Clipboard.GetText());
        }
    }
}
