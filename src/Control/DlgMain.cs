/*
 * Runs a wizard: the window shows one of seven pages at a time in a shared panel and moves between
 * them with Back and Next. Each page gets the configuration, the panel and this window, so pages
 * can switch buttons and the exit mode and read or reset the furthest page reached. The Exit
 * button either closes the window or writes the configuration, with this window as the progress
 * display that the write fills.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NorsaTix.Modell;
using NorsaTix.View;

namespace NorsaTix.Control
{
    /// <summary>
    /// Main window of the assistant. It hosts the pages, walks them with Back and Next, and
    /// shows the progress while the configuration is written.
    /// </summary>
    public class DlgMain : Form, DlgCtrl, ProgressDisplay
    {
        /// <summary>
        /// Shared model, handed to every page and written by the Exit button in exit mode.
        /// </summary>
        ALSAVEX_Config cfg;
        List<UC_Viewer> pages = new List<UC_Viewer>();
        /// <summary>
        /// Index into pages of the page now shown.
        /// </summary>
        int curDlg;
        /// <summary>
        /// Furthest page index reached since the last clearMaxDlg; going 0 → 1 → 2 and back to 1
        /// leaves it at 2.
        /// </summary>
        int maxDlg;
        /// <summary>
        /// Chooses what btnExit_Click does; only setExitMode changes it.
        /// </summary>
        bool exitMode;

        private System.Windows.Forms.Panel panDlg;
        private System.Windows.Forms.Button btnPrev;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.ProgressBar pbProgress;

        /// <summary>
        /// The page index is the DlgID that ALSAVEX_Config.checkConfig gives its messages.
        /// </summary>
        public DlgMain(ALSAVEX_Config cfg)
        {
            this.cfg = cfg;
            InitializeComponent();
            // The order of these adds fixes each page's index, so inserting a page shifts every
            // later index.
            pages.Add(new UC_Welcome(cfg, panDlg, this));
            pages.Add(new UC_ResourceFiles(cfg, panDlg, this));
            pages.Add(new UC_TargetFolder(cfg, panDlg, this));
            pages.Add(new UC_Sounds(cfg, panDlg, this));
            pages.Add(new UC_PhyChannel(cfg, panDlg, this));
            pages.Add(new UC_LogChannel(cfg, panDlg, this));
            pages.Add(new UC_Check(cfg, panDlg, this));
            // Runs after all pages exist, so the loop in displayDlg can make the first page active
            // and every other page inactive.
            displayDlg(0);
        }

        /// <summary>
        /// An index without a page is ignored.
        /// </summary>
        public void displayDlg(int idx)
        {
            // Back on page 0 asks for -1 and Next on the last page asks for 7; both calls end
            // here.
            if (idx < 0 || idx >= pages.Count)
                return;
            curDlg = idx;
            if (curDlg > maxDlg)
                maxDlg = curDlg;
            // Every page is told its state, true only for idx, so exactly one page is active
            // afterwards.
            for (int i = 0; i < pages.Count; i++)
                pages[i].setActive(i == idx);
        }

        public int getMaxDlg()
        {
            return maxDlg;
        }

        public void clearMaxDlg()
        {
            // At page 3 with a furthest page of 5, the furthest page becomes 3.
            maxDlg = curDlg;
        }

        public void setExitMode(bool enable)
        {
            exitMode = enable;
            // The caption shows which action the next click will run.
            btnExit.Text = exitMode ? "Schreiben" : "Beenden";
        }

        public void enableExit(bool enable)
        {
            btnExit.Enabled = enable;
        }

        public void enableNext(bool enable)
        {
            btnNext.Enabled = enable;
        }

        public void enablePrev(bool enable)
        {
            btnPrev.Enabled = enable;
        }

        public void start(int max)
        {
            pbProgress.Minimum = 0;
            pbProgress.Maximum = max;
            // ProgressBar rejects a Value outside Minimum..Maximum, so start resets the bar before
            // working or inc are used.
            pbProgress.Value = 0;
        }

        public void working(int value)
        {
            pbProgress.Value = value;
        }

        /// <summary>
        /// PerformStep stops at Maximum.
        /// </summary>
        public void inc()
        {
            pbProgress.PerformStep();
        }

        public void end()
        {
            pbProgress.Value = pbProgress.Maximum;
        }

        private void btnPrev_Click(object sender, EventArgs e)
        {
            displayDlg(curDlg - 1);
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            displayDlg(curDlg + 1);
        }

        /// <summary>
        /// In exit mode the configuration is written into the target folder, else the program
        /// closes.
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e)
        {
            if (exitMode)
            {
                // cfg.write reports its progress through this window's start, working and inc
                // methods.
                cfg.write(this);
                // Fills the bar after the write returns, whatever value the write stopped at.
                end();
            }
            else
            {
                Close();
            }
        }

        private void InitializeComponent()
        {
            this.panDlg = new System.Windows.Forms.Panel();
            this.btnPrev = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.pbProgress = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // panDlg
            this.panDlg.Location = new System.Drawing.Point(12, 12);
            this.panDlg.Name = "panDlg";
            this.panDlg.Size = new System.Drawing.Size(702, 419);
            this.panDlg.TabIndex = 0;
            // pbProgress
            this.pbProgress.Location = new System.Drawing.Point(12, 441);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new System.Drawing.Size(330, 23);
            this.pbProgress.Step = 1;
            this.pbProgress.TabIndex = 4;
            // btnPrev
            this.btnPrev.Location = new System.Drawing.Point(396, 441);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(100, 23);
            this.btnPrev.TabIndex = 1;
            this.btnPrev.Text = "< Zurück";
            this.btnPrev.UseVisualStyleBackColor = true;
            this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
            // btnNext
            this.btnNext.Location = new System.Drawing.Point(502, 441);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(100, 23);
            this.btnNext.TabIndex = 2;
            this.btnNext.Text = "Weiter >";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // btnExit
            this.btnExit.Location = new System.Drawing.Point(614, 441);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(100, 23);
            this.btnExit.TabIndex = 3;
            this.btnExit.Text = "Beenden";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // DlgMain
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(726, 476);
            this.Controls.Add(this.pbProgress);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnPrev);
            this.Controls.Add(this.panDlg);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "DlgMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Konfigurationsassistent";
            this.ResumeLayout(false);
        }
    }
}
