/*
 * Binds the target folder to cfg.Folder. Typing or choosing a folder writes it into the model, and
 * hasChanged writes the model's value back and enables Load only when cfg.canLoad allows it. Load
 * calls cfg.load.
 */
using System;
using System.Windows.Forms;
using NorsaTix.Modell;

namespace NorsaTix.View
{
    /// <summary>
    /// Page 2: the target folder, and loading the configuration that it holds.
    /// </summary>
    public class UC_TargetFolder : UC_Page
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbFolder;
        private System.Windows.Forms.Button btnFolder;
        private System.Windows.Forms.Button btnLoad;

        public UC_TargetFolder(ALSAVEX_Config cfg, System.Windows.Forms.Control parent, DlgCtrl mainDlg)
        {
            UC_ViewerInit(cfg, parent, mainDlg);
            InitializeComponent();
            afterInit();
        }

        public override void hasChanged(ALSAVEX_Config cfg)
        {
            // Assigning only when the text differs leaves the text box and its caret untouched
            // while the user types, if a model change comes back here.
            if (tbFolder.Text != cfg.Folder)
                tbFolder.Text = cfg.Folder;
            btnLoad.Enabled = cfg.canLoad();
        }

        private void tbFolder_TextChanged(object sender, EventArgs e)
        {
            // Every keystroke is written, so partial paths also reach cfg.Folder.
            cfg.Folder = tbFolder.Text;
        }

        private void btnFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            // The dialog starts at the current folder, and cancelling leaves Folder unchanged.
            dlg.SelectedPath = cfg.Folder;
            if (dlg.ShowDialog(this) == DialogResult.OK)
                cfg.Folder = dlg.SelectedPath;
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            cfg.load();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.tbFolder = new System.Windows.Forms.TextBox();
            this.btnFolder = new System.Windows.Forms.Button();
            this.btnLoad = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // label1
            this.label1.Location = new System.Drawing.Point(18, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(660, 40);
            this.label1.TabIndex = 0;
            this.label1.Text = "Zielverzeichnis (zum Beispiel das Hauptverzeichnis der SD-Karte). Liegt dort schon eine " +
                "Konfiguration, kann sie mit \"Laden\" übernommen werden.";
            // tbFolder
            this.tbFolder.Location = new System.Drawing.Point(20, 66);
            this.tbFolder.Name = "tbFolder";
            this.tbFolder.Size = new System.Drawing.Size(580, 20);
            this.tbFolder.TabIndex = 1;
            this.tbFolder.TextChanged += new System.EventHandler(this.tbFolder_TextChanged);
            // btnFolder
            this.btnFolder.Location = new System.Drawing.Point(610, 64);
            this.btnFolder.Name = "btnFolder";
            this.btnFolder.Size = new System.Drawing.Size(92, 23);
            this.btnFolder.TabIndex = 2;
            this.btnFolder.Text = "Auswählen ...";
            this.btnFolder.UseVisualStyleBackColor = true;
            this.btnFolder.Click += new System.EventHandler(this.btnFolder_Click);
            // btnLoad
            this.btnLoad.Location = new System.Drawing.Point(20, 100);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(92, 23);
            this.btnLoad.TabIndex = 3;
            this.btnLoad.Text = "Laden";
            this.btnLoad.UseVisualStyleBackColor = true;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // UC_TargetFolder
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbFolder);
            this.Controls.Add(this.btnFolder);
            this.Controls.Add(this.btnLoad);
            this.Name = "UC_TargetFolder";
            this.Size = new System.Drawing.Size(702, 419);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
