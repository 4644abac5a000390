/*
 * Shows the resource file of the operating models (cfg.fsmDir) and the one of the system sounds
 * (cfg.sysSnds), each with the number of entries counted from it. Both buttons use the same file
 * chooser. A chosen file goes into the model, and hasChanged then refreshes the read-only text
 * boxes and counts. For the sound file, the page calls notifyListener itself.
 */
using System;
using System.Windows.Forms;
using NorsaTix.Modell;

namespace NorsaTix.View
{
    /// <summary>
    /// Page 1: the resource files of the operating models and of the system sounds.
    /// </summary>
    public class UC_ResourceFiles : UC_Page
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbFsmFile;
        private System.Windows.Forms.Button btnFsmFile;
        private System.Windows.Forms.Label labFsmCount;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbSndFile;
        private System.Windows.Forms.Button btnSndFile;
        private System.Windows.Forms.Label labSndCount;

        public UC_ResourceFiles(ALSAVEX_Config cfg, System.Windows.Forms.Control parent, DlgCtrl mainDlg)
        {
            UC_ViewerInit(cfg, parent, mainDlg);
            InitializeComponent();
            afterInit();
        }

        public override void hasChanged(ALSAVEX_Config cfg)
        {
            // Both text boxes are read-only, so the files change only through the two buttons.
            tbFsmFile.Text = cfg.fsmDir.SrcFile;
            labFsmCount.Text = cfg.fsmDir.Count().ToString() + " Bedienmodelle gefunden";
            tbSndFile.Text = cfg.sysSnds.FileName;
            labSndCount.Text = cfg.sysSnds.Count().ToString() + " Systemklänge gefunden";
        }

        /// <summary>
        /// The file chooser starts where the current file lies.
        /// </summary>
        string chooseFile(string current)
        {
            // A new dialog is created on each call, and its filter offers the ALSAVEX_ files
            // first.
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Ressourcendateien (ALSAVEX_*)|ALSAVEX_*|Alle Dateien (*.*)|*.*";
            dlg.FileName = current;
            if (dlg.ShowDialog(this) == DialogResult.OK)
                return dlg.FileName;
            // Null means the user cancelled, and both callers then leave the model unchanged.
            return null;
        }

        private void btnFsmFile_Click(object sender, EventArgs e)
        {
            string fn = chooseFile(cfg.fsmDir.SrcFile);
            // The file is kept only if the chooser returned one.
            if (fn != null)
                cfg.fsmDir.SrcFile = fn;
        }

        /// <summary>
        /// The bundle of the system sounds is no model part, so the listeners are told here.
        /// </summary>
        private void btnSndFile_Click(object sender, EventArgs e)
        {
            string fn = chooseFile(cfg.sysSnds.FileName);
            if (fn != null)
            {
                cfg.sysSnds.FileName = fn;
                // This runs hasChanged on the listening pages, so labSndCount shows the count for
                // the new file.
                cfg.notifyListener();
            }
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.tbFsmFile = new System.Windows.Forms.TextBox();
            this.btnFsmFile = new System.Windows.Forms.Button();
            this.labFsmCount = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tbSndFile = new System.Windows.Forms.TextBox();
            this.btnSndFile = new System.Windows.Forms.Button();
            this.labSndCount = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 20);
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.Text = "Ressourcendatei mit den Bedienmodellen:";
            // tbFsmFile
            this.tbFsmFile.Location = new System.Drawing.Point(20, 40);
            this.tbFsmFile.Name = "tbFsmFile";
            this.tbFsmFile.ReadOnly = true;
            this.tbFsmFile.Size = new System.Drawing.Size(580, 20);
            this.tbFsmFile.TabIndex = 1;
            // btnFsmFile
            this.btnFsmFile.Location = new System.Drawing.Point(610, 38);
            this.btnFsmFile.Name = "btnFsmFile";
            this.btnFsmFile.Size = new System.Drawing.Size(92, 23);
            this.btnFsmFile.TabIndex = 2;
            this.btnFsmFile.Text = "Auswählen ...";
            this.btnFsmFile.UseVisualStyleBackColor = true;
            this.btnFsmFile.Click += new System.EventHandler(this.btnFsmFile_Click);
            // labFsmCount
            this.labFsmCount.AutoSize = true;
            this.labFsmCount.Location = new System.Drawing.Point(18, 66);
            this.labFsmCount.Name = "labFsmCount";
            this.labFsmCount.TabIndex = 3;
            // label2
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(18, 110);
            this.label2.Name = "label2";
            this.label2.TabIndex = 4;
            this.label2.Text = "Ressourcendatei mit den Systemklängen:";
            // tbSndFile
            this.tbSndFile.Location = new System.Drawing.Point(20, 130);
            this.tbSndFile.Name = "tbSndFile";
            this.tbSndFile.ReadOnly = true;
            this.tbSndFile.Size = new System.Drawing.Size(580, 20);
            this.tbSndFile.TabIndex = 5;
            // btnSndFile
            this.btnSndFile.Location = new System.Drawing.Point(610, 128);
            this.btnSndFile.Name = "btnSndFile";
            this.btnSndFile.Size = new System.Drawing.Size(92, 23);
            this.btnSndFile.TabIndex = 6;
            this.btnSndFile.Text = "Auswählen ...";
            this.btnSndFile.UseVisualStyleBackColor = true;
            this.btnSndFile.Click += new System.EventHandler(this.btnSndFile_Click);
            // labSndCount
            this.labSndCount.AutoSize = true;
            this.labSndCount.Location = new System.Drawing.Point(18, 156);
            this.labSndCount.Name = "labSndCount";
            this.labSndCount.TabIndex = 7;
            // UC_ResourceFiles
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbFsmFile);
            this.Controls.Add(this.btnFsmFile);
            this.Controls.Add(this.labFsmCount);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tbSndFile);
            this.Controls.Add(this.btnSndFile);
            this.Controls.Add(this.labSndCount);
            this.Name = "UC_ResourceFiles";
            this.Size = new System.Drawing.Size(702, 419);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
