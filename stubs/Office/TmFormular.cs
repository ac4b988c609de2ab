// Stands in for the tmFormular form server ("tmFormular.Server"), whose dialogs fill a form into
// a document and edit a form definition: here no dialog opens and every form is accepted as it is
// (a new one unnamed), so the path for a cancelled form is not reached.
using System.Runtime.InteropServices;

namespace tmFormular
{
    [ComVisible(true), ProgId("tmFormular.Server")]
    public class Server
    {
        public bool LOK { get; private set; }
        public string CFORMBEZ { get; private set; } = "";
        public void InsertForm(object target) { LOK = target != null; }
        public void EditForm(string name) { CFORMBEZ = name; }
        public void FormShow() { LOK = true; }
        public void Ende() { }
    }
}
