/*
 * Chooses the operating model of one logical channel. Ticked properties filter the model
 * directory, a "no model" entry always heads the list, and the selected model's name, category,
 * description and picture are shown on the right. OK replaces the channel's instance, and Cancel
 * leaves the channel unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NorsaTix.Modell;

namespace NorsaTix.View
{ // namespace
    /// <summary>
    /// Dialog für die Auswahl des Bedienmodells eines logischen Kanals
    /// </summary>
    public class DlgSelectFSM : Form
    { // class
        const string NO_FSM = "(kein Bedienmodell)";

        ALSAVEX_Config cfg;
        LogChannel logChn;

        // ---------------------------------------------
        // Dialog Elemente
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckedListBox clbProps;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ListBox lbFsm;
        private System.Windows.Forms.Label labName;
        private System.Windows.Forms.Label labKategorie;
        private System.Windows.Forms.Label labBeschreibung;
        private System.Windows.Forms.PictureBox pbPicture;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;

        public DlgSelectFSM(ALSAVEX_Config cfg, LogChannel logChn)
        { // DlgSelectFSM
            this.cfg = cfg;
            this.logChn = logChn;
            InitializeComponent();
            // Added in list order, so an item's index in clbProps is the property number passed to
            // getWithProperties.
            foreach (string p in cfg.fsmDir.propList)
                clbProps.Items.Add(p);
            // At first no property is ticked.
            fillList(new List<int>());
        } // DlgSelectFSM

        /// <summary>
        /// Lists the models that have every ticked property; the channel's model stays chosen
        /// while it is listed.
        /// </summary>
        void fillList(List<int> props)
        { // fillList
            lbFsm.Items.Clear();
            lbFsm.Items.Add(NO_FSM);
            // Selected before the models are added, so "no model" stays chosen unless the
            // channel's model is among them.
            lbFsm.SelectedIndex = 0;
            foreach (Fsm f in cfg.fsmDir.getWithProperties(props))
            {
                lbFsm.Items.Add(f);
                if (f.ID == logChn.FSM_ID)
                    lbFsm.SelectedItem = f;
            }
        } // fillList

        private void clbProps_ItemCheck(object sender, ItemCheckEventArgs e)
        { // clbProps_ItemCheck
            // ItemCheck comes before the new state is stored, so it is taken from e.
            List<int> props = new List<int>();
            // Example: items 0 and 2 are ticked and the user unticks 2. CheckedIndices still holds
            // 0 and 2, index 2 is skipped, and NewValue is Unchecked, so props becomes [0].
            foreach (int i in clbProps.CheckedIndices)
                if (i != e.Index)
                    props.Add(i);
            if (e.NewValue == CheckState.Checked)
                props.Add(e.Index);
            fillList(props);
        } // clbProps_ItemCheck

        private void lbFsm_Format(object sender, ListControlConvertEventArgs e)
        { // lbFsm_Format
            Fsm f = e.ListItem as Fsm;
            // The "no model" string keeps its own text.
            if (f != null)
                e.Value = f.ID.ToString() + " - " + f.Name;
        } // lbFsm_Format

        private void lbFsm_SelectedIndexChanged(object sender, EventArgs e)
        { // lbFsm_SelectedIndexChanged
            Fsm f = lbFsm.SelectedItem as Fsm;
            labName.Text = f != null ? f.ID.ToString() + " - " + f.Name : "";
            labKategorie.Text = f != null ? f.Kategorie : "";
            labBeschreibung.Text = f != null ? f.Beschreibung : "";
            pbPicture.Image = f != null ? f.Picture : null;
        } // lbFsm_SelectedIndexChanged

        private void btnOk_Click(object sender, EventArgs e)
        { // btnOk_Click
            Fsm f = lbFsm.SelectedItem as Fsm;
            // Runs before the dialog closes through btnOk's OK result. A chosen model always gets
            // a fresh instance from getNew, even when it is the channel's current model.
            logChn.FsmInst = f != null ? cfg.fsmInstDir.getNew(f) : null;
        } // btnOk_Click

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.clbProps = new System.Windows.Forms.CheckedListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lbFsm = new System.Windows.Forms.ListBox();
            this.labName = new System.Windows.Forms.Label();
            this.labKategorie = new System.Windows.Forms.Label();
            this.labBeschreibung = new System.Windows.Forms.Label();
            this.pbPicture = new System.Windows.Forms.PictureBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pbPicture)).BeginInit();
            this.SuspendLayout();
            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.Text = "Gewünschte Eigenschaften:";
            // clbProps
            this.clbProps.CheckOnClick = true;
            this.clbProps.Location = new System.Drawing.Point(12, 27);
            this.clbProps.Name = "clbProps";
            this.clbProps.Size = new System.Drawing.Size(220, 334);
            this.clbProps.TabIndex = 1;
            this.clbProps.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbProps_ItemCheck);
            // label2
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(244, 9);
            this.label2.Name = "label2";
            this.label2.TabIndex = 2;
            this.label2.Text = "Passende Bedienmodelle:";
            // lbFsm
            this.lbFsm.Location = new System.Drawing.Point(246, 27);
            this.lbFsm.Name = "lbFsm";
            this.lbFsm.Size = new System.Drawing.Size(220, 334);
            this.lbFsm.TabIndex = 3;
            this.lbFsm.SelectedIndexChanged += new System.EventHandler(this.lbFsm_SelectedIndexChanged);
            this.lbFsm.FormattingEnabled = true;
            this.lbFsm.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.lbFsm_Format);
            // labName
            this.labName.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
            this.labName.Location = new System.Drawing.Point(478, 27);
            this.labName.Name = "labName";
            this.labName.Size = new System.Drawing.Size(240, 17);
            this.labName.TabIndex = 4;
            // labKategorie
            this.labKategorie.Location = new System.Drawing.Point(478, 47);
            this.labKategorie.Name = "labKategorie";
            this.labKategorie.Size = new System.Drawing.Size(240, 17);
            this.labKategorie.TabIndex = 5;
            // labBeschreibung
            this.labBeschreibung.Location = new System.Drawing.Point(478, 70);
            this.labBeschreibung.Name = "labBeschreibung";
            this.labBeschreibung.Size = new System.Drawing.Size(240, 120);
            this.labBeschreibung.TabIndex = 6;
            // pbPicture
            this.pbPicture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbPicture.Location = new System.Drawing.Point(478, 196);
            this.pbPicture.Name = "pbPicture";
            this.pbPicture.Size = new System.Drawing.Size(240, 165);
            this.pbPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbPicture.TabIndex = 7;
            this.pbPicture.TabStop = false;
            // btnOk
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(526, 374);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(92, 23);
            this.btnOk.TabIndex = 8;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // btnCancel
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(626, 374);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(92, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.UseVisualStyleBackColor = true;
            // DlgSelectFSM
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(730, 409);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.label1, this.clbProps, this.label2,
                this.lbFsm, this.labName, this.labKategorie, this.labBeschreibung, this.pbPicture, this.btnOk, this.btnCancel });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSelectFSM";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Bedienmodell auswählen";
            ((System.ComponentModel.ISupportInitialize)(this.pbPicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    } // class
} // namespace
