/*
 * Lends the main form's shared editor control to a top-most dialog and returns it when the dialog
 * closes. The constructor docks the control into ShowPanel and sets the toolbars and button states
 * from the edit flag. ev_FormClosing docks it back into tabPage5 when editing, or tabPage2
 * otherwise. Accepted becomes true only through the start button, which saves first; the abort
 * button and closing by the window frame leave it false. The save button writes the document to a
 * chosen file and copies that file into the user folder.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace tManager
   {
   public partial class DocEditor : Form
      {
      private Form1 oMain;
      /// <summary>
      /// Set before Close, so its value can be read once the dialog has ended.
      /// </summary>
      public Boolean Accepted;
      private Boolean lEdit;
      private System.Resources.ResourceManager rm;

      public DocEditor(Form1 oWnd,Boolean lEditor)
         {
         InitializeComponent();
         oMain = oWnd;
         lEdit = lEditor;
         rm = new System.Resources.ResourceManager(typeof(texManager.Ressourcen));

         // The dialog takes over the main form's maximized state or, failing that, its size.
         if (oMain.WindowState == FormWindowState.Maximized)
            {
            WindowState = FormWindowState.Maximized;
            }
         else
            Size = oMain.Size;

         oMain.tmEditor1.Show();
         // Adding the control here takes it out of its tab page, so the closing handler must add
         // it back.
         ShowPanel.Controls.Add(oMain.tmEditor1);
         oMain.tmEditor1.Dock = DockStyle.Fill;
         // In edit mode the start button becomes the save action and the separate save-as button
         // is disabled.
         if (lEdit)
            {
            oMain.tmEditor1.Toolbars= true;
            PshSave.Enabled = false;
            PshSave.Text = "--------";
            Psh_Start.Text = rm.GetString("cap_editor_save");
            }
         else
            oMain.tmEditor1.Toolbars = false;
         if (Globals.nEditArt == 1)
            PshSave.Enabled = false;
         }

      /// <summary>
      /// EditorWindow schliessen
      /// </summary>
      private void ev_FormClosing(object sender, FormClosingEventArgs e)
         {
         oMain.tmEditor1.NewDoc();
         try
            {
            // The tab chosen must follow the same lEdit branch as the constructor, so the control
            // goes back to the page it came from.
            if (lEdit)
               {
               oMain.tabPage5.Controls.Add(oMain.tmEditor1);
               oMain.tmEditor1.Toolbars = true;
               }
            else
               {
               oMain.tabPage2.Controls.Add(oMain.tmEditor1);
               oMain.tmEditor1.Toolbars = false;
               }
            oMain.tmEditor1.Dock = DockStyle.Fill;
            oMain.tmEditor1.Size = oMain.Size;
            }
         catch
            {
            MessageBox.Show("Error in Document-Modul", "Error 5003");
            }
         Globals.lExternPreview = false;
         }

      /// <summary>
      ///  Close without accepting
      /// </summary>
      private void pshAbort_Click(object sender, EventArgs e)
         {
         Accepted = false;
         Close();
         }

      /// <summary>
      /// Erstelltes Dok. abspeichern
      /// </summary>
      private void PshSave_Click(object sender, EventArgs e)
      {
        SaveFileDialog tmpDialogDoc = new SaveFileDialog();
        tmpDialogDoc.DefaultExt = "*.DOCX";
        tmpDialogDoc.Filter = rm.GetString("cap_worddocs");
        tmpDialogDoc.RestoreDirectory = true;
        // Only Cancel stops here; any other dialog result goes on to save.
        if (tmpDialogDoc.ShowDialog(this) == DialogResult.Cancel)
        {
          tmpDialogDoc.Dispose();
          return;
        }

        string cFile = tmpDialogDoc.FileName;
        tmpDialogDoc.Dispose();
        if (!oMain.tmEditor1.SaveAs(cFile))
        {
          MessageBox.Show("Save Error!", rm.GetString("msg_attention"), MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
          return;
        }

        // Anhang-Datei anpassen:
        string cDocCreator = String.Format("{0}\\tmdocCreator.docx", Globals.cUserPath);
        try
        {
          // Overwrites any earlier copy; if the copy fails, it is reported and the file saved
          // above is kept.
          File.Copy(cFile, cDocCreator, true);
        }
        catch
        {
          MessageBox.Show(rm.GetString("msg_no_kopie"), "Error E 4056");
        }
      }

      /// <summary>
      ///  Save and close
      /// </summary>
      private void PshStart_Click(object sender, EventArgs e)
         {
         oMain.tmEditor1.Save();
         Accepted = true;
         Close();
         }
      }
   }
