/*
 * Builds a parameter form for one operating-model instance at run time, with one label and one
 * input per parameter. Sound parameters get a drop-down of the pool's sounds; all others get a
 * number field from 0 to 255. OK copies every input back into the instance, checks the constraints
 * with proof, and closes only when they hold, after calling paramterUpdatet.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NorsaTix.Modell;

namespace NorsaTix.View
{ // namespace
    /// <summary>
    /// Dialog für die Parameter einer Bedienmodell-Instanz
    /// </summary>
    public class DlgFsmParams : Form
    { // class
        const string NO_SND = "(kein Klang)";

        ALSAVEX_Config cfg;
        FsmInstance fsmInst;
        // One input per parameter, in the order of the instance's parameters.
        List<System.Windows.Forms.Control> inputs = new List<System.Windows.Forms.Control>();

        // ---------------------------------------------
        // Dialog Elemente
        private System.Windows.Forms.Label labFsm;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;

        public DlgFsmParams(ALSAVEX_Config cfg, UC_LogChannel logChnView, FsmInstance fsmInst)
        { // DlgFsmParams
            this.cfg = cfg;
            this.fsmInst = fsmInst;
            InitializeComponent();
            labFsm.Text = fsmInst.Name;
            // The first row sits below the title. Rows are 28 pixels apart, so three parameters
            // use y = 40, 68 and 96. y ends at 124, the buttons go to 134 and the client height
            // becomes 169.
            int y = 40;
            foreach (FsmParamInst pi in fsmInst)
            {
                Label l = new Label();
                l.Location = new System.Drawing.Point(12, y + 3);
                l.Size = new System.Drawing.Size(200, 17);
                l.Text = pi.Param.name + ":";
                Controls.Add(l);
                // inputs is filled in the instance's own order, and btnOk_Click reads it back by
                // position in that same order.
                System.Windows.Forms.Control input = pi.Param.typ == FsmParam.SOUND ? newSoundInput(pi) : newNumberInput(pi);
                input.Location = new System.Drawing.Point(220, y);
                inputs.Add(input);
                Controls.Add(input);
                y += 28;
            }
            btnOk.Top = btnCancel.Top = y + 10;
            ClientSize = new System.Drawing.Size(ClientSize.Width, y + 45);
        } // DlgFsmParams

        System.Windows.Forms.Control newNumberInput(FsmParamInst pi)
        { // newNumberInput
            NumericUpDown nud = new NumericUpDown();
            // 255 is the top byte value; the default Minimum of 0 is kept, so any byte value can
            // be shown.
            nud.Maximum = 255;
            nud.Size = new System.Drawing.Size(60, 20);
            nud.Value = pi.Value;
            return nud;
        } // newNumberInput

        /// <summary>
        /// Entry 0 is "no sound", so entry n + 1 is the sound with ID n.
        /// </summary>
        System.Windows.Forms.Control newSoundInput(FsmParamInst pi)
        { // newSoundInput
            ComboBox cb = new ComboBox();
            cb.DropDownStyle = ComboBoxStyle.DropDownList;
            cb.Size = new System.Drawing.Size(220, 21);
            cb.Items.Add(NO_SND);
            foreach (SndItem si in cfg.sndPool.SndItems)
                cb.Items.Add(si.getID().ToString() + ": " + si.ToString());
            // An unset 255 or any ID past the end of the pool selects "no sound". With four
            // sounds, value 2 selects entry 3.
            cb.SelectedIndex = pi.Value < cfg.sndPool.Count() ? pi.Value + 1 : 0;
            return cb;
        } // newSoundInput

        /// <summary>
        /// The values are taken; a violated constraint is shown and the dialog stays open.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        { // btnOk_Click
            int i = 0;
            foreach (FsmParamInst pi in fsmInst)
            {
                ComboBox cb = inputs[i] as ComboBox;
                // This reverses the mapping of newSoundInput: entry 0 gives 255 and entry 3 gives
                // ID 2.
                pi.Value = cb != null ? (byte)(cb.SelectedIndex > 0 ? cb.SelectedIndex - 1 : 255)
                    : (byte)((NumericUpDown)inputs[i]).Value;
                i++;
            }
            // The values are already stored in the instance before proof runs, so proof checks the
            // new values, and they remain there when it fails.
            string msg = fsmInst.proof();
            if (msg != "")
            {
                MessageBox.Show(msg);
                // btnOk has no DialogResult of its own, so None keeps the modal dialog open after
                // the message.
                DialogResult = DialogResult.None;
                return;
            }
            // Runs only after every constraint holds.
            fsmInst.paramterUpdatet();
            DialogResult = DialogResult.OK;
        } // btnOk_Click

        private void InitializeComponent()
        {
            this.labFsm = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // labFsm
            this.labFsm.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
            this.labFsm.Location = new System.Drawing.Point(12, 9);
            this.labFsm.Name = "labFsm";
            this.labFsm.Size = new System.Drawing.Size(430, 17);
            this.labFsm.TabIndex = 0;
            // btnOk
            this.btnOk.Location = new System.Drawing.Point(250, 60);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(92, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // btnCancel
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(350, 60);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(92, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.UseVisualStyleBackColor = true;
            // DlgFsmParams
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(454, 100);
            this.Controls.Add(this.labFsm);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgFsmParams";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Parameter des Bedienmodells";
            this.ResumeLayout(false);
        }
    } // class
} // namespace
