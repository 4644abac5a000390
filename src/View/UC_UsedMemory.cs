/*
 * Shows how much of cfg.memoryCalc.installedMemory the configuration needs, refreshed on every
 * hasChanged. It uses one bar for use up to the installed amount, a short second bar for up to 10%
 * beyond it, and a percentage label with one decimal.
 */
using System.Windows.Forms;
using NorsaTix.Modell;

namespace NorsaTix.View
{
    public class UC_UsedMemory : UserControl, ModellListener
    {
        ALSAVEX_Config cfg;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ProgressBar pbUsedMemory;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ProgressBar pbOvfMem;
        private System.Windows.Forms.Label lab_Perc;

        public UC_UsedMemory(ALSAVEX_Config cfg, System.Windows.Forms.Control parent)
        {
            this.cfg = cfg;
            InitializeComponent();
            this.Parent = parent;
            this.Width = parent.Width;
            this.Height = parent.Height;
            cfg.addListener(this);
        }
        public void hasChanged(ALSAVEX_Config cfg)
        {
            pbUsedMemory.Minimum = 0;
            pbUsedMemory.Maximum = cfg.memoryCalc.installedMemory;

            // The overflow bar begins just past installed memory. For installed 2000 it spans 2001
            // to 2201.
            pbOvfMem.Minimum = cfg.memoryCalc.installedMemory + 1;
            pbOvfMem.Maximum = cfg.memoryCalc.installedMemory + 1 + cfg.memoryCalc.installedMemory / 10;
            int usedMem = cfg.memoryCalc.neededMemory;
            // ProgressBar.Value must lie within Minimum..Maximum, so use beyond either bar's range
            // is clamped to its ends.
            if (usedMem <= pbUsedMemory.Maximum)
            {
                pbUsedMemory.Value = usedMem;
            }
            else
            {
                pbUsedMemory.Value = pbUsedMemory.Maximum;
            }

            if (usedMem >= pbOvfMem.Minimum)
            {
                if (usedMem <= pbOvfMem.Maximum)
                {
                    pbOvfMem.Value = usedMem;
                }
                else
                {
                    pbOvfMem.Value = pbOvfMem.Maximum;
                }
            }
            else
            {
                pbOvfMem.Value = pbOvfMem.Minimum;
            }
            // Integer math yields one decimal without floating point. For needed 1234 of 2000,
            // ipart = 61 and npart = 617 % 10 = 7, so the text is "61,7%" with a comma separator.
            int ipart = usedMem * 100 / cfg.memoryCalc.installedMemory;
            int npart = usedMem *1000 / cfg.memoryCalc.installedMemory % 10;
            lab_Perc.Text = ipart.ToString() + "," + npart.ToString() +"%";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pbUsedMemory = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.pbOvfMem = new System.Windows.Forms.ProgressBar();
            this.lab_Perc = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pbUsedMemory
            // 
            this.pbUsedMemory.BackColor = System.Drawing.SystemColors.Control;
            this.pbUsedMemory.Location = new System.Drawing.Point(141, 8);
            this.pbUsedMemory.MarqueeAnimationSpeed = 0;
            this.pbUsedMemory.Name = "pbUsedMemory";
            this.pbUsedMemory.Size = new System.Drawing.Size(444, 26);
            this.pbUsedMemory.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(122, 26);
            this.label1.TabIndex = 1;
            this.label1.Text = "Benötigter Speicherplatz\r\nim Voice-Emitter Servo";
            // 
            // pbOvfMem
            // 
            this.pbOvfMem.BackColor = System.Drawing.SystemColors.Control;
            this.pbOvfMem.Location = new System.Drawing.Point(581, 8);
            this.pbOvfMem.MarqueeAnimationSpeed = 0;
            this.pbOvfMem.Name = "pbOvfMem";
            this.pbOvfMem.Size = new System.Drawing.Size(44, 26);
            this.pbOvfMem.TabIndex = 0;
            // 
            // lab_Perc
            // 
            this.lab_Perc.AutoSize = true;
            this.lab_Perc.Location = new System.Drawing.Point(633, 15);
            this.lab_Perc.Name = "lab_Perc";
            this.lab_Perc.Size = new System.Drawing.Size(35, 13);
            this.lab_Perc.TabIndex = 2;
            this.lab_Perc.Text = "label2";
            // 
            // UC_UsedMemory
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lab_Perc);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pbOvfMem);
            this.Controls.Add(this.pbUsedMemory);
            this.Name = "UC_UsedMemory";
            this.Size = new System.Drawing.Size(682, 40);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
