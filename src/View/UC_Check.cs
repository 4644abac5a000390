/*
 * Shows the messages that cfg.checkConfig returns and lets a double click on one of them open the
 * page given by its DlgID. While it is the active page, it switches the main window's Exit button
 * into its writing mode, disables Next and keeps Back and Exit enabled.
 */
using System;
using System.Windows.Forms;
using NorsaTix.Modell;

namespace NorsaTix.View
{
    /// <summary>
    /// Page 6: the plausibility check. Exit writes the configuration from here.
    /// </summary>
    public class UC_Check : UC_Page
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox lbMsg;

        /// <summary>
        /// afterInit comes last, so the page registers as a model listener only once lbMsg exists,
        /// because hasChanged fills lbMsg.
        /// </summary>
        public UC_Check(ALSAVEX_Config cfg, System.Windows.Forms.Control parent, DlgCtrl mainDlg)
        {
            UC_ViewerInit(cfg, parent, mainDlg);
            InitializeComponent();
            afterInit();
        }

        public override void hasChanged(ALSAVEX_Config cfg)
        {
            // The list is rebuilt from scratch on every model change, and each item shows through
            // its own ToString.
            lbMsg.Items.Clear();
            lbMsg.Items.AddRange(cfg.checkConfig().ToArray());
        }

        public override void updateBtnEnebled()
        {
            setExitMode(true);
            enableNext(false);
            enablePrev(true);
            enableExit(true);
        }

        /// <summary>
        /// Leads to the page of the message; the main window ignores a DlgID without a page.
        /// </summary>
        private void lbMsg_DoubleClick(object sender, EventArgs e)
        {
            // The cast gives null when nothing is selected or the item is no CheckMsg, so a double
            // click on an empty list does nothing.
            CheckMsg m = lbMsg.SelectedItem as CheckMsg;
            if (m != null)
                mainDlg.displayDlg(m.DlgID);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.lbMsg = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // label1
            this.label1.Location = new System.Drawing.Point(18, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(680, 40);
            this.label1.TabIndex = 0;
            this.label1.Text = "Ergebnis der Plausibilitätsprüfung. Ein Doppelklick auf eine Meldung führt zur Seite, " +
                "auf der sie behoben wird. \"Schreiben\" legt die Konfiguration im Zielverzeichnis ab.";
            // lbMsg
            this.lbMsg.HorizontalScrollbar = true;
            this.lbMsg.Location = new System.Drawing.Point(20, 56);
            this.lbMsg.Name = "lbMsg";
            this.lbMsg.Size = new System.Drawing.Size(682, 350);
            this.lbMsg.TabIndex = 1;
            this.lbMsg.DoubleClick += new System.EventHandler(this.lbMsg_DoubleClick);
            // UC_Check
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbMsg);
            this.Name = "UC_Check";
            this.Size = new System.Drawing.Size(702, 419);
            this.ResumeLayout(false);
        }
    }
}
