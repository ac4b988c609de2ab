namespace tManager
   {
   partial class DocEditor
      {
      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.Panel ShowPanel;
      private System.Windows.Forms.Button PshSave;
      private System.Windows.Forms.Button pshAbort;
      private System.Windows.Forms.Button Psh_Start;
      private System.Windows.Forms.ToolTip toolTip1;

      protected override void Dispose(bool disposing)
         {
         if (disposing && components != null)
            {
            components.Dispose();
            }
         base.Dispose(disposing);
         }

      private void InitializeComponent()
         {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocEditor));
         this.ShowPanel = new System.Windows.Forms.Panel();
         this.PshSave = new System.Windows.Forms.Button();
         this.pshAbort = new System.Windows.Forms.Button();
         this.Psh_Start = new System.Windows.Forms.Button();
         this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
         this.SuspendLayout();
         // 
         // ShowPanel
         // 
         resources.ApplyResources(this.ShowPanel, "ShowPanel");
         this.ShowPanel.Name = "ShowPanel";
         this.toolTip1.SetToolTip(this.ShowPanel, resources.GetString("ShowPanel.ToolTip"));
         // 
         // PshSave
         // 
         resources.ApplyResources(this.PshSave, "PshSave");
         this.PshSave.Name = "PshSave";
         this.toolTip1.SetToolTip(this.PshSave, resources.GetString("PshSave.ToolTip"));
         this.PshSave.UseVisualStyleBackColor = true;
         this.PshSave.Click += new System.EventHandler(this.PshSave_Click);
         // 
         // pshAbort
         // 
         resources.ApplyResources(this.pshAbort, "pshAbort");
         this.pshAbort.Name = "pshAbort";
         this.toolTip1.SetToolTip(this.pshAbort, resources.GetString("pshAbort.ToolTip"));
         this.pshAbort.UseVisualStyleBackColor = true;
         this.pshAbort.Click += new System.EventHandler(this.pshAbort_Click);
         // 
         // Psh_Start
         // 
         resources.ApplyResources(this.Psh_Start, "Psh_Start");
         this.Psh_Start.Name = "Psh_Start";
         this.toolTip1.SetToolTip(this.Psh_Start, resources.GetString("Psh_Start.ToolTip"));
         this.Psh_Start.UseVisualStyleBackColor = true;
         this.Psh_Start.Click += new System.EventHandler(this.PshStart_Click);
         // 
         // DocEditor
         // 
         this.AcceptButton = this.Psh_Start;
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.Psh_Start);
         this.Controls.Add(this.pshAbort);
         this.Controls.Add(this.PshSave);
         this.Controls.Add(this.ShowPanel);
         this.Name = "DocEditor";
         this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
         this.TopMost = true;
         this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ev_FormClosing);
         this.ResumeLayout(false);
         }
      }
   }
