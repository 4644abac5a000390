using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NorsaTix.Modell;
using System.Drawing.Drawing2D;

namespace NorsaTix.View
{ // namespace 
    /// <summary>
    /// Dialog für die Editierung der Kennlinien der Stellglieder
    /// </summary>
    public class DlgMapping : Form
    { // class

        // ---------------------------------------------
        // Dialog Elemente
        private System.ComponentModel.IContainer components;
        private Panel panMap;
        private Button btnClose;

        ALSAVEX_Config cfg;
        UC_Mapping mapping;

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
            this.panMap = new System.Windows.Forms.Panel();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // panMap
            // 
            this.panMap.Location = new System.Drawing.Point(12, 12);
            this.panMap.Name = "panMap";
            this.panMap.Size = new System.Drawing.Size(702, 419);
            this.panMap.TabIndex = 0;
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(308, 437);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(114, 37);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Schließen";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // DlgMapping
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(731, 479);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.panMap);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.Name = "DlgMapping";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Kennlinie";
            this.ResumeLayout(false);

        }

        public DlgMapping(ALSAVEX_Config cfg, Mapper mapper)
        { // DlgMapping
            InitializeComponent();
            // The mapping control needs panMap as its host, so it is created after
            // InitializeComponent.
            this.cfg = cfg;
            mapping = new UC_Mapping(cfg, panMap, mapper);
        } // DlgMapping

        /// <summary>
        /// The mapping control listens to the model; once closed it must not be called again.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        { // OnFormClosed
            cfg.removeListener(mapping);
            base.OnFormClosed(e);
        } // OnFormClosed

        /// <summary>
        /// Closing comes from btnClose's DialogResult of OK when the dialog is shown modally; this
        /// handler does no work of its own.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        { // btnClose_Click
        } // btnClose_Click

    } // class
} // namespace
