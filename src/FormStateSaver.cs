/*
 * Setting FormToSave is the only entry point: it subscribes Form_Load, which reads the stored
 * values through IniFile and applies them before the form is first shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace tManager
{
    /// <summary>
    /// Puts the window back where Form1.SaveLocation stored it (TMUSER.INI [WINDOW]) when it loads.
    /// </summary>
    public class FormStateSaver : Component
    {
        private Form oForm;

        public Form FormToSave
        {
            set
            {
                oForm = value;
                oForm.Load += new EventHandler(Form_Load);
            }
        }

        private void Form_Load(object sender, EventArgs e)
        {
            Ini.IniFile ini = new Ini.IniFile(Globals.cUserPath + @"\TMUSER.INI");
            string cState = ini.IniReadValue("WINDOW", "STATE");
            // Without a STATE key nothing has been saved yet, and the form keeps its designed
            // start position.
            if (cState.Length == 0)
                return;
            // Manual start position makes the stored location count instead of the form's own
            // StartPosition.
            oForm.StartPosition = FormStartPosition.Manual;
            oForm.Bounds = new Rectangle(Convert.ToInt32(ini.IniReadValue("WINDOW", "X-POS")), Convert.ToInt32(ini.IniReadValue("WINDOW", "Y-POS")),
                Convert.ToInt32(ini.IniReadValue("WINDOW", "WIDTH")), Convert.ToInt32(ini.IniReadValue("WINDOW", "HEIGHT")));
            // STATE holds the enum name as text; only Maximized is applied, and any other value
            // leaves the normal state with the stored bounds.
            if (cState == FormWindowState.Maximized.ToString())
                oForm.WindowState = FormWindowState.Maximized;
        }
    }
}
