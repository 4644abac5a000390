/*
 * Opens the curve settings of the four actuators: each button opens DlgMapping modally for one
 * Mapper from cfg.maps. The button is enabled only when cfg.logChnCfg reports that curve type in
 * use. btnClose is both the accept and the cancel button.
 */
using System;
using System.Windows.Forms;
using NorsaTix.Modell;

namespace NorsaTix.View
{ // namespace
    /// <summary>
    /// Dialog für die Experteneinstellungen: die Kennlinien der vier Stellglieder
    /// </summary>
    public class DlgLogChnExpert : Form
    { // class
        ALSAVEX_Config cfg;

        // ---------------------------------------------
        // Dialog Elemente
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnClose;

        /// <summary>
        /// One button per curve, in the order of Maps; a curve that no channel drives cannot be
        /// opened.
        /// </summary>
        public DlgLogChnExpert(ALSAVEX_Config cfg)
        { // DlgLogChnExpert
            this.cfg = cfg;
            InitializeComponent();
            foreach (int typ in new int[] { Maps.SPEED, Maps.VOLUMEN1, Maps.TRACK, Maps.VOLUMEN2 })
            {
                Button b = new Button();
                // The position comes from the type value, not its place in the array: a type of 2
                // lands at y = 100.
                b.Location = new System.Drawing.Point(12, 40 + typ * 30);
                b.Size = new System.Drawing.Size(260, 23);
                b.Text = "Kennlinie " + cfg.maps.mapper[typ].Unit + " ...";
                // The Tag carries the Mapper, so one click handler serves all four buttons.
                b.Tag = cfg.maps.mapper[typ];
                b.Enabled = cfg.logChnCfg.isUsed(typ);
                b.Click += new System.EventHandler(this.btnMapping_Click);
                Controls.Add(b);
            }
        } // DlgLogChnExpert

        private void btnMapping_Click(object sender, EventArgs e)
        { // btnMapping_Click
            new DlgMapping(cfg, (Mapper)((Button)sender).Tag).ShowDialog(this);
        } // btnMapping_Click

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.Text = "Kennlinien der Stellglieder:";
            // btnClose
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(180, 170);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(92, 23);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "Schließen";
            this.btnClose.UseVisualStyleBackColor = true;
            // DlgLogChnExpert
            this.AcceptButton = this.btnClose;
            this.CancelButton = this.btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 205);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgLogChnExpert";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Erweitert";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    } // class
} // namespace
