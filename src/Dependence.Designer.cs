namespace tManager
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    partial class Dependence
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(Dependence));
            this.Psh_Abort = new Button();
            this.pshSave = new Button();
            this.label2 = new Label();
            this.Psh_SortDown = new Button();
            this.Psh_SortUp = new Button();
            this.InsertTbToLst = new Button();
            this.DeleteTbFromLst = new Button();
            this.Textbaustein = new ColumnHeader();
            this.LV = new ListView();
            this.TV = new TreeView();
            this.label1 = new Label();
            this.chkAll = new CheckBox();
            this.SuspendLayout();
            // 
            // Psh_Abort
            // 
            resources.ApplyResources(this.Psh_Abort, "Psh_Abort");
            this.Psh_Abort.Name = "Psh_Abort";
            this.Psh_Abort.UseVisualStyleBackColor = true;
            this.Psh_Abort.Click += this.Click_Abort;
            // 
            // pshSave
            // 
            resources.ApplyResources(this.pshSave, "pshSave");
            this.pshSave.Name = "pshSave";
            this.pshSave.UseVisualStyleBackColor = true;
            this.pshSave.Click += this.Psh_Save;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // Psh_SortDown
            // 
            resources.ApplyResources(this.Psh_SortDown, "Psh_SortDown");
            this.Psh_SortDown.Name = "Psh_SortDown";
            this.Psh_SortDown.UseVisualStyleBackColor = true;
            this.Psh_SortDown.Click += this.Click_BtnDown;
            // 
            // Psh_SortUp
            // 
            resources.ApplyResources(this.Psh_SortUp, "Psh_SortUp");
            this.Psh_SortUp.Name = "Psh_SortUp";
            this.Psh_SortUp.UseVisualStyleBackColor = true;
            this.Psh_SortUp.Click += this.Click_BtnUp;
            // 
            // InsertTbToLst
            // 
            resources.ApplyResources(this.InsertTbToLst, "InsertTbToLst");
            this.InsertTbToLst.Name = "InsertTbToLst";
            this.InsertTbToLst.UseVisualStyleBackColor = true;
            this.InsertTbToLst.Click += this.Click_InsertTb;
            // 
            // DeleteTbFromLst
            // 
            resources.ApplyResources(this.DeleteTbFromLst, "DeleteTbFromLst");
            this.DeleteTbFromLst.Name = "DeleteTbFromLst";
            this.DeleteTbFromLst.UseVisualStyleBackColor = true;
            this.DeleteTbFromLst.Click += this.Click_DeleteTb;
            // 
            // Textbaustein
            // 
            resources.ApplyResources(this.Textbaustein, "Textbaustein");
            // 
            // LV
            // 
            this.LV.Activation = ItemActivation.OneClick;
            this.LV.AllowColumnReorder = true;
            resources.ApplyResources(this.LV, "LV");
            this.LV.Columns.AddRange(new[] {this.Textbaustein});
            this.LV.Cursor = Cursors.Default;
            this.LV.FullRowSelect = true;
            this.LV.HeaderStyle = ColumnHeaderStyle.None;
            this.LV.HideSelection = false;
            this.LV.MultiSelect = false;
            this.LV.Name = "LV";
            this.LV.UseCompatibleStateImageBehavior = false;
            this.LV.View = View.Details;
            // 
            // TV
            // 
            this.TV.AllowDrop = true;
            resources.ApplyResources(this.TV, "TV");
            this.TV.Name = "TV";
            this.TV.BeforeCollapse += this.TV_Collapsed;
            this.TV.BeforeExpand += this.TV_Expanded;
            this.TV.AfterSelect += this.TV_AfterSelect;
            this.TV.MouseDoubleClick += this.TV_MouseDoubleClick;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // chkAll
            // 
            resources.ApplyResources(this.chkAll, "chkAll");
            this.chkAll.Name = "chkAll";
            this.chkAll.UseVisualStyleBackColor = true;
            // 
            // Dependence
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.chkAll);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.TV);
            this.Controls.Add(this.Psh_Abort);
            this.Controls.Add(this.pshSave);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.Psh_SortDown);
            this.Controls.Add(this.Psh_SortUp);
            this.Controls.Add(this.InsertTbToLst);
            this.Controls.Add(this.DeleteTbFromLst);
            this.Controls.Add(this.LV);
            this.Name = "Dependence";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Button Psh_Abort;
        private Button pshSave;
        private Label label2;
        private Button Psh_SortDown;
        private Button Psh_SortUp;
        private Button InsertTbToLst;
        private Button DeleteTbFromLst;
        private ColumnHeader Textbaustein;
        private TreeView TV;
        private Label label1;
        private CheckBox chkAll;
        private ListView LV;
    }
}
