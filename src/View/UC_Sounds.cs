/*
 * Edits the sound pool: the list of sounds, their order, six flags per sound and the default
 * volume. The list is rebuilt from cfg.sndPool on each model change, and curSnd carries the
 * selection across the rebuild. The updating flag marks the times when the page writes into its
 * own controls, so their handlers neither write back into the model nor lose the selection. The
 * buttons and check boxes act on curSnd and are enabled only while a sound is selected.
 */
using System;
using System.Windows.Forms;
using NorsaTix.Modell;

namespace NorsaTix.View
{
    /// <summary>
    /// Page 3: the sounds of the pool, their order and flags, and the default volume.
    /// </summary>
    public class UC_Sounds : UC_Page
    {
        // The chosen sound; the list is rebuilt on every change, so it is found again by this.
        SndItem curSnd;
        /// <summary>
        /// Set while the page itself writes into the list, the check boxes or the volume field.
        /// </summary>
        bool updating;

        private System.Windows.Forms.ListBox lbSnd;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.CheckBox cbSpeedable;
        private System.Windows.Forms.CheckBox cbAutoSpeedable;
        private System.Windows.Forms.CheckBox cbVolumeable;
        private System.Windows.Forms.CheckBox cbLoopable;
        private System.Windows.Forms.CheckBox cbTrackable;
        private System.Windows.Forms.CheckBox cbAutoTrackable;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown nudVolume;

        public UC_Sounds(ALSAVEX_Config cfg, System.Windows.Forms.Control parent, DlgCtrl mainDlg)
        {
            UC_ViewerInit(cfg, parent, mainDlg);
            InitializeComponent();
            afterInit();
        }

        /// <summary>
        /// A row shows the sound's ID, name and the letters of its flags: G/g speed (auto),
        /// L volume, S loop, T/t track (auto).
        /// </summary>
        public override void hasChanged(ALSAVEX_Config cfg)
        {
            // Clearing the list raises SelectedIndexChanged, and without this flag that handler
            // would set curSnd to null.
            updating = true;
            lbSnd.Items.Clear();
            foreach (SndItem si in cfg.sndPool.SndItems)
            {
                // For example, sound 3 that is speed-changeable and looped gives a row like "3:
                // name   [G--S--]", with one letter or dash for each of the six flags.
                lbSnd.Items.Add(si.getID().ToString() + ": " + si.ToString() + "   [" +
                    (si.Speedable ? "G" : "-") + (si.AutoSpeedable ? "g" : "-") +
                    (si.Volumeable ? "L" : "-") + (si.Loopable ? "S" : "-") +
                    (si.Trackable ? "T" : "-") + (si.AutoTrackable ? "t" : "-") + "]");
            }
            // A sound that is no longer in the pool drops the selection. Selecting by getID relies
            // on a sound's ID being its position in SndItems, which lbSnd_SelectedIndexChanged
            // also relies on.
            if (curSnd != null && cfg.sndPool.SndItems.Contains(curSnd))
                lbSnd.SelectedIndex = curSnd.getID();
            else
                curSnd = null;
            // Written under the flag so that nudVolume_ValueChanged does not write the same value
            // back. A value outside 0..100 would make this assignment throw.
            nudVolume.Value = cfg.sndPool.defaultVolume;
            updating = false;
            updateCB();
        }

        /// <summary>
        /// Copies the flags of curSnd into the check boxes. When no sound is selected, the check
        /// boxes keep their last state but are disabled. btnAdd and nudVolume stay enabled in every
        /// case.
        /// </summary>
        void updateCB()
        {
            bool sel = curSnd != null;
            // Setting Checked raises CheckedChanged, and this flag stops cbFlag_CheckedChanged
            // from writing into curSnd.
            updating = true;
            foreach (System.Windows.Forms.Control c in new System.Windows.Forms.Control[] { btnRemove, btnUp, btnDown,
                cbSpeedable, cbAutoSpeedable, cbVolumeable, cbLoopable, cbTrackable, cbAutoTrackable })
                c.Enabled = sel;
            if (sel)
            {
                cbSpeedable.Checked = curSnd.Speedable;
                cbAutoSpeedable.Checked = curSnd.AutoSpeedable;
                cbVolumeable.Checked = curSnd.Volumeable;
                cbLoopable.Checked = curSnd.Loopable;
                cbTrackable.Checked = curSnd.Trackable;
                cbAutoTrackable.Checked = curSnd.AutoTrackable;
            }
            updating = false;
        }

        private void lbSnd_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (updating)
                return;
            // SelectedIndex is -1 when the selection is cleared, which leaves no current sound.
            curSnd = lbSnd.SelectedIndex >= 0 ? cfg.sndPool.SndItems[lbSnd.SelectedIndex] : null;
            updateCB();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "WAV-Dateien (*.wav)|*.wav";
            // Several WAV files can be chosen at once, and each is passed to sndPool.add in the
            // order FileNames gives.
            dlg.Multiselect = true;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                foreach (string fn in dlg.FileNames)
                    cfg.sndPool.add(fn);
            }
        }

        /// <summary>
        /// A sound that an operating model uses is only removed after asking.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (curSnd == null)
                return;
            // The && short-circuits, so the question appears only for a sound that is referenced.
            // For an unused sound, removal goes ahead without asking.
            if (cfg.hasReferenceTo(curSnd) &&
                MessageBox.Show("Der Klang wird von einem Bedienmodell verwendet. Soll er trotzdem entfernt werden?",
                    "Klang entfernen", MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;
            SndItem s = curSnd;
            // curSnd is cleared before the removal, so no selection is left pointing at the
            // removed sound.
            curSnd = null;
            cfg.sndPool.remove(s);
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            // moveUp and moveDown return a message, and an empty string means there is nothing to
            // show.
            if (curSnd != null)
                showMsg(cfg.sndPool.moveUp(curSnd));
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            if (curSnd != null)
                showMsg(cfg.sndPool.moveDown(curSnd));
        }

        void showMsg(string msg)
        {
            if (msg != "")
                MessageBox.Show(msg);
        }

        private void cbFlag_CheckedChanged(object sender, EventArgs e)
        {
            // Each event writes only the flag of its sender, and only for a user change while a
            // sound is selected.
            if (updating || curSnd == null)
                return;
            if (sender == cbSpeedable) curSnd.Speedable = cbSpeedable.Checked;
            if (sender == cbAutoSpeedable) curSnd.AutoSpeedable = cbAutoSpeedable.Checked;
            if (sender == cbVolumeable) curSnd.Volumeable = cbVolumeable.Checked;
            if (sender == cbLoopable) curSnd.Loopable = cbLoopable.Checked;
            if (sender == cbTrackable) curSnd.Trackable = cbTrackable.Checked;
            if (sender == cbAutoTrackable) curSnd.AutoTrackable = cbAutoTrackable.Checked;
        }

        private void nudVolume_ValueChanged(object sender, EventArgs e)
        {
            // The control's range, 0 to the Maximum of 100, bounds the value before it is cast to
            // int.
            if (!updating)
                cfg.sndPool.defaultVolume = (int)nudVolume.Value;
        }

        /// <summary>
        /// Builds one of the six flag check boxes. All of them share cbFlag_CheckedChanged, which
        /// tells them apart by sender.
        /// </summary>
        System.Windows.Forms.CheckBox newFlag(string name, string text, int x, int y, int tab)
        {
            System.Windows.Forms.CheckBox cb = new System.Windows.Forms.CheckBox();
            cb.AutoSize = true;
            cb.Location = new System.Drawing.Point(x, y);
            cb.Name = name;
            cb.TabIndex = tab;
            cb.Text = text;
            cb.UseVisualStyleBackColor = true;
            cb.CheckedChanged += new System.EventHandler(this.cbFlag_CheckedChanged);
            return cb;
        }

        /// <summary>
        /// Builds a button in the right-hand column. At x 560 with width 142, it ends at 702, the
        /// page width.
        /// </summary>
        System.Windows.Forms.Button newButton(string name, string text, int y, int tab, EventHandler click)
        {
            System.Windows.Forms.Button b = new System.Windows.Forms.Button();
            b.Location = new System.Drawing.Point(560, y);
            b.Name = name;
            b.Size = new System.Drawing.Size(142, 23);
            b.TabIndex = tab;
            b.Text = text;
            b.UseVisualStyleBackColor = true;
            b.Click += click;
            return b;
        }

        private void InitializeComponent()
        {
            this.lbSnd = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.nudVolume = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.nudVolume)).BeginInit();
            this.SuspendLayout();
            // lbSnd
            this.lbSnd.Location = new System.Drawing.Point(20, 20);
            this.lbSnd.Name = "lbSnd";
            this.lbSnd.Size = new System.Drawing.Size(520, 290);
            this.lbSnd.TabIndex = 0;
            this.lbSnd.SelectedIndexChanged += new System.EventHandler(this.lbSnd_SelectedIndexChanged);
            // buttons
            this.btnAdd = newButton("btnAdd", "Hinzufügen ...", 20, 1, this.btnAdd_Click);
            this.btnRemove = newButton("btnRemove", "Entfernen", 50, 2, this.btnRemove_Click);
            this.btnUp = newButton("btnUp", "Nach oben", 90, 3, this.btnUp_Click);
            this.btnDown = newButton("btnDown", "Nach unten", 120, 4, this.btnDown_Click);
            // flags
            this.cbSpeedable = newFlag("cbSpeedable", "Geschwindigkeit änderbar (G)", 20, 322, 5);
            this.cbAutoSpeedable = newFlag("cbAutoSpeedable", "Geschwindigkeit automatisch (g)", 20, 345, 6);
            this.cbVolumeable = newFlag("cbVolumeable", "Lautstärke änderbar (L)", 220, 322, 7);
            this.cbLoopable = newFlag("cbLoopable", "Schleife (S)", 220, 345, 8);
            this.cbTrackable = newFlag("cbTrackable", "Spur änderbar (T)", 400, 322, 9);
            this.cbAutoTrackable = newFlag("cbAutoTrackable", "Spur automatisch (t)", 400, 345, 10);
            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 385);
            this.label1.Name = "label1";
            this.label1.TabIndex = 11;
            this.label1.Text = "Grundlautstärke (%):";
            // nudVolume
            this.nudVolume.Location = new System.Drawing.Point(140, 383);
            this.nudVolume.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.nudVolume.Name = "nudVolume";
            this.nudVolume.Size = new System.Drawing.Size(50, 20);
            this.nudVolume.TabIndex = 12;
            this.nudVolume.ValueChanged += new System.EventHandler(this.nudVolume_ValueChanged);
            // UC_Sounds
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lbSnd, this.btnAdd, this.btnRemove,
                this.btnUp, this.btnDown, this.cbSpeedable, this.cbAutoSpeedable, this.cbVolumeable, this.cbLoopable,
                this.cbTrackable, this.cbAutoTrackable, this.label1, this.nudVolume });
            this.Name = "UC_Sounds";
            this.Size = new System.Drawing.Size(702, 419);
            ((System.ComponentModel.ISupportInitialize)(this.nudVolume)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
