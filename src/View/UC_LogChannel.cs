/*
 * Shows the logical channels of the model in a list and edits the selected one. The constructor
 * wires the control into its parent, builds the controls, fills panMemory with a UC_UsedMemory
 * view and then registers with the model. On each model change, hasChanged rebuilds the rows and
 * restores the selection. updateCB then loads the selected channel into the editing controls and
 * stores it in curLogChn, and the change handlers write user edits back into that same object.
 * Button state requests reach the main dialog only while this page is active, and column widths
 * are kept in the application settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using NorsaTix.Modell;
using System.Drawing;

namespace NorsaTix.View
{ 
    /// <summary>
    /// Benutzer Kontrolle zur Konfiguration der Logischen Kanäle
    /// </summary>
    public class UC_LogChannel : UserControl, ModellListener, UC_Viewer
    { // class


        /// <summary>
        /// Model shown and edited here; set by UC_ViewerInit before any other method reads it.
        /// </summary>
        private ALSAVEX_Config cfg;
        /// <summary>
        /// Set by setActive; while false, the enable and exit-mode requests are dropped instead of
        /// being passed to mainDlg.
        /// </summary>
        bool isActive;
        DlgCtrl mainDlg;
        /// <summary>
        /// Stays false until UC_LogChannel_Load has applied the stored widths, so the
        /// ColumnWidthChanged events raised by that restore are not written back to the settings.
        /// </summary>
        bool colInit;
        /// <summary>
        /// Channel whose values the editing controls show, or null when no row is selected; every
        /// edit handler writes into this object.
        /// </summary>
        LogChannel curLogChn;

        // ---------------------------------------------
        // Dialog Elemente
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnSelectFSM;
        private System.Windows.Forms.NumericUpDown nudNumPos;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox cbSpeed;
        private System.Windows.Forms.CheckBox cbVolume1;
        private System.Windows.Forms.CheckBox cbTrack;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox cbVolume2;
        private System.Windows.Forms.Button btnParams;
        private System.Windows.Forms.Panel panMemory;
        private System.Windows.Forms.ListView lvLogChn;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private System.Windows.Forms.ColumnHeader columnHeader9;
        private System.Windows.Forms.ColumnHeader columnHeader10;
        private System.Windows.Forms.Button btnExpert;

        /// <summary>
        /// Fills the whole parent area by copying its width and height.
        /// </summary>
        public void UC_ViewerInit(ALSAVEX_Config cfg, System.Windows.Forms.Control parent, DlgCtrl mainDlg)
        { // UC_ViewerInit
            this.mainDlg = mainDlg;
            this.cfg = cfg;
            this.Parent = parent;
            this.Width = parent.Width;
            this.Height = parent.Height;
        } // UC_ViewerInit

        /// <summary>
        /// Registration is the last constructor step, so a model notification only ever meets a
        /// control whose list and editors already exist.
        /// </summary>
        protected void afterInit()
        { // afterInit
            cfg.addListener(this);
        } // afterInit
        
        /// <summary>
        /// isActive is set before updateBtnEnebled runs, so on activation its requests reach
        /// mainDlg, and on deactivation they are suppressed.
        /// </summary>
        public void setActive(bool boActive)
        { // setActive
            isActive = boActive;
            if (isActive)
            {
                Show();
            }
            else
            {
                Hide();
            }
            updateBtnEnebled();
        } // setActive

        /// <summary>
        /// Together with enablePrev, enableExit and setExitMode, this is a no-op while the page is
        /// hidden, so a hidden page never changes the main dialog's buttons.
        /// </summary>
        void enableNext(bool boEnable)
        { // enableNext
            if (isActive)
            {
                mainDlg.enableNext(boEnable);
            }
        } // enableNext

        void enablePrev(bool boEnable)
        { // enablePrev
            if (isActive)
            {
                mainDlg.enablePrev(boEnable);
            }
        } // enablePrev

        void enableExit(bool boEnable)
        { // enableExit
            if (isActive)
            {
                mainDlg.enableExit(boEnable);
            }
        } // enableExit

        void setExitMode(bool boEnable)
        { // setExitMode
            if (isActive)
            {
                mainDlg.setExitMode(boEnable);
            }
        } // setExitMode

        /// <summary>
        /// Rebuilds every row from logChnList, in list order, so row index i always stands for
        /// logChnList[i]; updateCB relies on this.
        /// </summary>
        public void hasChanged(ALSAVEX_Config cfg)
        { // hasChanged
            // The index is saved before Items.Clear, because clearing the rows also drops the
            // selection.
            int curSelectedLogChnIndex = -1;
            if (lvLogChn.SelectedIndices.Count == 1)
            {
                curSelectedLogChnIndex = lvLogChn.SelectedIndices[0];
            }
            lvLogChn.Items.Clear();
            foreach(LogChannel logChn in cfg.logChnCfg.logChnList)
            { // foreach 
                uint plug = logChn.Plug;
                ListViewItem lvItem = new ListViewItem(plug.ToString());
                // The multiswitch channel number is shown only for multiswitched channels; other
                // rows get a blank cell.
                lvItem.SubItems.Add(logChn.isMultiswitched?logChn.LogChn.ToString():" ");
                lvItem.SubItems.Add(logChn.numPos.ToString());
                lvItem.SubItems.Add(logChn.ForSpeed?"X":" ");
                lvItem.SubItems.Add(logChn.ForVolume1?"X":" ");
                lvItem.SubItems.Add(logChn.ForTrack?"X":" ");
                lvItem.SubItems.Add(logChn.ForVolume2?"X":" ");
                // An FSM_ID of 0xFFFF leaves the ID, model name and parameter cells blank.
                // Otherwise the parameter cell reads "---" when FsmInst.Count() is 0, "Ok" when
                // isConfiguerd() is true, and "???" in all other cases.
                lvItem.SubItems.Add(logChn.FSM_ID != 0xFFFF? logChn.FSM_ID.ToString():" ");
                lvItem.SubItems.Add(logChn.FSM_ID != 0xFFFF? logChn.FsmInst.Name:" ");
                lvItem.SubItems.Add(logChn.FSM_ID != 0xFFFF? (logChn.FsmInst.Count()>0? (logChn.FsmInst.isConfiguerd()? "Ok" : "???") : "---") : " ");
                lvLogChn.Items.Add(lvItem);
            } // foreach 
            // When nothing was selected (index -1), or when the saved index is past the end of the
            // shorter new list, Add or EnsureVisible throws. The empty catch absorbs that and
            // leaves no row selected.
            try
            {
                lvLogChn.SelectedIndices.Add(curSelectedLogChnIndex);
                lvLogChn.EnsureVisible(curSelectedLogChnIndex);
            }
            catch(Exception ) {}
            // Brings the editing controls in line with the restored selection, or disables them if
            // none was restored.
            updateCB();
        } // hasChanged

        /// <summary>
        /// The button pattern is fixed on this page: exit mode off, Next and Prev enabled, Exit
        /// disabled. It is virtual so a derived page can change it.
        /// </summary>
        public virtual void updateBtnEnebled()
        { // updateBtnEnebled
            setExitMode(false);
            enableNext(true);
            enablePrev(true);
            enableExit(false);
        } // updateBtnEnebled


        /// <summary>
        /// The order matters: UC_ViewerInit provides cfg and the parent first, then the controls
        /// are built, and only then does afterInit start model notifications.
        /// </summary>
        public UC_LogChannel(ALSAVEX_Config cfg, System.Windows.Forms.Control parent, DlgCtrl mainDlg)
        { // UC_LogChannel
            UC_ViewerInit(cfg, parent, mainDlg);
            InitializeComponent();
            // The memory view is created into panMemory and no reference to it is kept here.
            new UC_UsedMemory(cfg, panMemory);
            afterInit();
        } // UC_LogChannel
        
        private void lbLogChn_SelectedIndexChanged(object sender, EventArgs e)
        {   // lbLogChn_SelectedIndexChanged
            updateCB();
        }   // lbLogChn_SelectedIndexChanged
        
        /// <summary>
        /// Because MultiSelect is false, at most one index is selected, and it maps directly to
        /// logChnList.
        /// </summary>
        void updateCB()
        {   // updateCB
            int curSelectedLogChnIndex = -1;
            if (lvLogChn.SelectedIndices.Count == 1)
            {
                curSelectedLogChnIndex = lvLogChn.SelectedIndices[0];
            }
            if (curSelectedLogChnIndex >= 0)
            { // curSelectedLogChn >= 0
                // curLogChn is assigned before the controls are set. Setting Value or Checked
                // fires the change handlers, which then write the values they just read back into
                // this same channel rather than into the previous one.
                curLogChn = cfg.logChnCfg.logChnList[curSelectedLogChnIndex];
                // nudNumPos accepts only 2 to 16, so a stored numPos outside that range makes this
                // assignment throw.
                nudNumPos.Value = curLogChn.numPos;
                nudNumPos.Enabled = true;
                cbSpeed.Checked = curLogChn.ForSpeed;
                cbSpeed.Enabled = true;
                cbVolume1.Checked = curLogChn.ForVolume1;
                cbVolume1.Enabled = true;
                cbVolume2.Checked = curLogChn.ForVolume2;
                cbVolume2.Enabled = true;
                cbTrack.Checked = curLogChn.ForTrack;
                cbTrack.Enabled = true;
                btnSelectFSM.Enabled = true;
                // Parameters can only be edited when the channel has an FSM instance with at least
                // one entry, which matches the rows shown as "Ok" or "???".
                btnParams.Enabled = cfg.logChnCfg.logChnList[curSelectedLogChnIndex].FsmInst != null && cfg.logChnCfg.logChnList[curSelectedLogChnIndex].FsmInst.Count() > 0;
            } // curSelectedLogChn >= 0
            else
            { // curSelectedLogChn < 0
                // Clearing curLogChn first makes the change handlers ignore anything that happens
                // to the disabled controls; their last values stay visible but greyed out.
                curLogChn = null;
                nudNumPos.Enabled = false;
                cbSpeed.Enabled = false;
                cbVolume1.Enabled = false;
                cbVolume2.Enabled = false;
                cbTrack.Enabled = false;
                btnParams.Enabled = false;
                btnSelectFSM.Enabled = false;
            } // curSelectedLogChn < 0
        }   // updateCB

        private void btnSelectFSM_Click(object sender, EventArgs e)
        {   // btnSelectFSM_Click
            if (curLogChn != null)
            {  // curLogChn != null
                // The dialog is modal and receives the current channel, so the FSM choice is made
                // directly on curLogChn.
                new DlgSelectFSM(cfg, curLogChn).ShowDialog(this);
            }  // curLogChn != null
            // Focus goes back to the list, as it does in the other edit handlers, so keyboard
            // navigation keeps moving between channels.
            lvLogChn.Focus();
        }   // btnSelectFSM_Click

        private void nudNumPos_ValueChanged(object sender, EventArgs e)
        {   // nudNumPos_ValueChanged
            if (curLogChn != null)
            {  // curLogChn != null
                // The cast cannot overflow, because nudNumPos is limited to 2 to 16.
                curLogChn.numPos = (ushort)nudNumPos.Value;
            } // curLogChn != null
            lvLogChn.Focus();
        }   // nudNumPos_ValueChanged

        private void cbSpeed_CheckedChanged(object sender, EventArgs e)
        {   // cbSpeed_CheckedChanged
            if (curLogChn != null)
            {  // curLogChn != null
                curLogChn.ForSpeed = cbSpeed.Checked;
            } // curLogChn != null
            lvLogChn.Focus();
        }   // cbSpeed_CheckedChanged

        private void cbVolume_CheckedChanged(object sender, EventArgs e)
        {   // cbVolume_CheckedChanged
            if (curLogChn != null)
            {  // curLogChn != null
                curLogChn.ForVolume1 = cbVolume1.Checked;
            } // curLogChn != null
            lvLogChn.Focus();
        }   // cbVolume_CheckedChanged

        private void cbTrack_CheckedChanged(object sender, EventArgs e)
        {   // cbTrack_CheckedChanged
            if (curLogChn != null)
            {  // curLogChn != null
                curLogChn.ForTrack = cbTrack.Checked;
            } // curLogChn != null
            lvLogChn.Focus();
        }   // cbTrack_CheckedChanged

        private void cbVolumen2_CheckedChanged(object sender, EventArgs e)
        {   // cbVolumen2_CheckedChanged
            if (curLogChn != null)
            {  // curLogChn != null
                curLogChn.ForVolume2 = cbVolume2.Checked;
            } // curLogChn != null
            lvLogChn.Focus();
        }   // cbVolumen2_CheckedChanged

        private void btnParams_Click(object sender, EventArgs e)
        {   // btnParams_Click
            // The null check on FsmInst repeats the condition used to enable btnParams.
            if (curLogChn != null && curLogChn.FsmInst != null)
            {  // curLogChn != null && ...
                new DlgFsmParams(cfg, this, curLogChn.FsmInst).ShowDialog(this);
            } // curLogChn != null && ...
            lvLogChn.Focus();
        }   // btnParams_Click

        private void lvLogChn_SelectedIndexChanged(object sender, EventArgs e)
        {   // lvLogChn_SelectedIndexChanged
            updateCB();
        }   // lvLogChn_SelectedIndexChanged

        // Owner Draw
        private void lvLogChn_DrawItem(object sender, DrawListViewItemEventArgs e)
        {   // lvLogChn_DrawItem
            if ((e.State & ListViewItemStates.Selected) != 0)
            {
                // Selektierte Items heben sich farbig ab
                e.Graphics.FillRectangle(Brushes.Maroon, e.Bounds);

                e.DrawFocusRectangle();
            }
            else
            {
                // Hintergrund mit Farbverlauf von Orange nach Maroon füllen
                using (var gb = new System.Drawing.Drawing2D.LinearGradientBrush(e.Bounds, 
                        Color.Orange, Color.Maroon, System.Drawing.Drawing2D.LinearGradientMode.Horizontal))
                {
                    e.Graphics.FillRectangle(gb, e.Bounds);
                }
            }
            e.DrawText();
        }   // lvLogChn_DrawItem

        private void UC_LogChannel_VisibleChanged(object sender, EventArgs e)
        { // UC_LogChannel_VisibleChanged
            // Each time the page is shown or hidden, focus is placed on the channel list.
            lvLogChn.Focus();
        } // UC_LogChannel_VisibleChanged

        private void btnExpert_Click(object sender, EventArgs e)
        { // btnExpert_Click
            // The expert dialog receives the whole model, not just the selected channel.
            new DlgLogChnExpert(cfg).ShowDialog(this);
        } // btnExpert_Click

        private void UC_LogChannel_Load(object sender, EventArgs e)
        { // UC_LogChannel_Load
            // Restores the stored width of each of the ten columns, Col0 to Col9, in header order.
            NorsaTix.Properties.Settings s = new NorsaTix.Properties.Settings();
            lvLogChn.Columns[0].Width = s.UC_LogChannel_Col0;
            lvLogChn.Columns[1].Width = s.UC_LogChannel_Col1;
            lvLogChn.Columns[2].Width = s.UC_LogChannel_Col2;
            lvLogChn.Columns[3].Width = s.UC_LogChannel_Col3;
            lvLogChn.Columns[4].Width = s.UC_LogChannel_Col4;
            lvLogChn.Columns[5].Width = s.UC_LogChannel_Col5;
            lvLogChn.Columns[6].Width = s.UC_LogChannel_Col6;
            lvLogChn.Columns[7].Width = s.UC_LogChannel_Col7;
            lvLogChn.Columns[8].Width = s.UC_LogChannel_Col8;
            lvLogChn.Columns[9].Width = s.UC_LogChannel_Col9;
            // Only after all ten widths are restored do later width changes get saved.
            colInit = true;
        } // UC_LogChannel_Load

        private void lvLogChn_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {// lvLogChn_ColumnWidthChanged
            if (colInit)
            { // colInit
                // Every width change rewrites all ten stored widths and saves them at once, so the
                // settings always hold one consistent set of widths.
                NorsaTix.Properties.Settings s = new NorsaTix.Properties.Settings();
                s.UC_LogChannel_Col0 = lvLogChn.Columns[0].Width;
                s.UC_LogChannel_Col1 = lvLogChn.Columns[1].Width;
                s.UC_LogChannel_Col2 = lvLogChn.Columns[2].Width;
                s.UC_LogChannel_Col3 = lvLogChn.Columns[3].Width;
                s.UC_LogChannel_Col4 = lvLogChn.Columns[4].Width;
                s.UC_LogChannel_Col5 = lvLogChn.Columns[5].Width;
                s.UC_LogChannel_Col6 = lvLogChn.Columns[6].Width;
                s.UC_LogChannel_Col7 = lvLogChn.Columns[7].Width;
                s.UC_LogChannel_Col8 = lvLogChn.Columns[8].Width;
                s.UC_LogChannel_Col9 = lvLogChn.Columns[9].Width;
                s.Save();
            } // colInit
        }// lvLogChn_ColumnWidthChanged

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UC_LogChannel));
            this.btnSelectFSM = new System.Windows.Forms.Button();
            this.nudNumPos = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.cbSpeed = new System.Windows.Forms.CheckBox();
            this.cbVolume1 = new System.Windows.Forms.CheckBox();
            this.cbTrack = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbVolume2 = new System.Windows.Forms.CheckBox();
            this.btnParams = new System.Windows.Forms.Button();
            this.panMemory = new System.Windows.Forms.Panel();
            this.lvLogChn = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.btnExpert = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudNumPos)).BeginInit();
            this.SuspendLayout();
            // btnSelectFSM
            this.btnSelectFSM.Location = new System.Drawing.Point(578, 313);
            this.btnSelectFSM.Name = "btnSelectFSM";
            this.btnSelectFSM.Size = new System.Drawing.Size(124, 23);
            this.btnSelectFSM.TabIndex = 8;
            this.btnSelectFSM.Text = "Bedienmodell ...";
            this.btnSelectFSM.UseVisualStyleBackColor = true;
            this.btnSelectFSM.Click += new System.EventHandler(this.btnSelectFSM_Click);
            // nudNumPos
            this.nudNumPos.Location = new System.Drawing.Point(146, 316);
            this.nudNumPos.Maximum = new decimal(new int[] { 16, 0, 0, 0 });
            this.nudNumPos.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
            this.nudNumPos.Name = "nudNumPos";
            this.nudNumPos.Size = new System.Drawing.Size(43, 20);
            this.nudNumPos.TabIndex = 3;
            this.nudNumPos.Value = new decimal(new int[] { 2, 0, 0, 0 });
            this.nudNumPos.ValueChanged += new System.EventHandler(this.nudNumPos_ValueChanged);
            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 318);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(121, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Anzahl Positionen (Pos):";
            // cbSpeed
            this.cbSpeed.AutoSize = true;
            this.cbSpeed.Location = new System.Drawing.Point(212, 317);
            this.cbSpeed.Name = "cbSpeed";
            this.cbSpeed.Size = new System.Drawing.Size(164, 17);
            this.cbSpeed.TabIndex = 4;
            this.cbSpeed.Text = "Abspielgeschwindigkeit (Spd)";
            this.cbSpeed.UseVisualStyleBackColor = true;
            this.cbSpeed.CheckedChanged += new System.EventHandler(this.cbSpeed_CheckedChanged);
            // cbVolume1
            this.cbVolume1.AutoSize = true;
            this.cbVolume1.Location = new System.Drawing.Point(212, 339);
            this.cbVolume1.Name = "cbVolume1";
            this.cbVolume1.Size = new System.Drawing.Size(118, 17);
            this.cbVolume1.TabIndex = 5;
            this.cbVolume1.Text = "Lautstärke 1 (Vol 1)";
            this.cbVolume1.UseVisualStyleBackColor = true;
            this.cbVolume1.CheckedChanged += new System.EventHandler(this.cbVolume_CheckedChanged);
            // cbTrack
            this.cbTrack.AutoSize = true;
            this.cbTrack.Location = new System.Drawing.Point(412, 317);
            this.cbTrack.Name = "cbTrack";
            this.cbTrack.Size = new System.Drawing.Size(101, 17);
            this.cbTrack.TabIndex = 6;
            this.cbTrack.Text = "Spurwahl (Spur)";
            this.cbTrack.UseVisualStyleBackColor = true;
            this.cbTrack.CheckedChanged += new System.EventHandler(this.cbTrack_CheckedChanged);
            // label2
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(18, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(648, 91);
            this.label2.TabIndex = 0;
            this.label2.Text = resources.GetString("label2.Text");
            // cbVolume2
            this.cbVolume2.AutoSize = true;
            this.cbVolume2.Location = new System.Drawing.Point(412, 339);
            this.cbVolume2.Name = "cbVolume2";
            this.cbVolume2.Size = new System.Drawing.Size(118, 17);
            this.cbVolume2.TabIndex = 7;
            this.cbVolume2.Text = "Lautstärke 2 (Vol 2)";
            this.cbVolume2.UseVisualStyleBackColor = true;
            this.cbVolume2.CheckedChanged += new System.EventHandler(this.cbVolumen2_CheckedChanged);
            // btnParams
            this.btnParams.Location = new System.Drawing.Point(578, 335);
            this.btnParams.Name = "btnParams";
            this.btnParams.Size = new System.Drawing.Size(124, 23);
            this.btnParams.TabIndex = 9;
            this.btnParams.Text = "Parameter ...";
            this.btnParams.UseVisualStyleBackColor = true;
            this.btnParams.Click += new System.EventHandler(this.btnParams_Click);
            // panMemory
            this.panMemory.Location = new System.Drawing.Point(20, 362);
            this.panMemory.Name = "panMemory";
            this.panMemory.Size = new System.Drawing.Size(682, 40);
            this.panMemory.TabIndex = 10;
            // lvLogChn
            this.lvLogChn.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader8,
            this.columnHeader9,
            this.columnHeader10});
            this.lvLogChn.FullRowSelect = true;
            this.lvLogChn.GridLines = true;
            this.lvLogChn.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvLogChn.HideSelection = false;
            this.lvLogChn.Location = new System.Drawing.Point(20, 94);
            this.lvLogChn.MultiSelect = false;
            this.lvLogChn.Name = "lvLogChn";
            this.lvLogChn.Size = new System.Drawing.Size(682, 213);
            this.lvLogChn.TabIndex = 1;
            this.lvLogChn.UseCompatibleStateImageBehavior = false;
            this.lvLogChn.View = System.Windows.Forms.View.Details;
            this.lvLogChn.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.lvLogChn_ColumnWidthChanged);
            this.lvLogChn.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.lvLogChn_DrawItem);
            this.lvLogChn.SelectedIndexChanged += new System.EventHandler(this.lvLogChn_SelectedIndexChanged);
            // columnHeader1
            this.columnHeader1.Text = "Anschl.";
            this.columnHeader1.Width = 50;
            // columnHeader2
            this.columnHeader2.Text = "MS-Kanal";
            this.columnHeader2.Width = 61;
            // columnHeader3
            this.columnHeader3.Text = "Pos.";
            this.columnHeader3.Width = 35;
            // columnHeader4
            this.columnHeader4.Text = "Spd";
            this.columnHeader4.Width = 37;
            // columnHeader5
            this.columnHeader5.Text = "Vol 1";
            this.columnHeader5.Width = 38;
            // columnHeader6
            this.columnHeader6.Text = "Spur";
            this.columnHeader6.Width = 35;
            // columnHeader7
            this.columnHeader7.Text = "Vol 2";
            this.columnHeader7.Width = 39;
            // columnHeader8
            this.columnHeader8.Text = "ID";
            this.columnHeader8.Width = 45;
            // columnHeader9
            this.columnHeader9.Text = "Bedienmodell";
            this.columnHeader9.Width = 275;
            // columnHeader10
            this.columnHeader10.Text = "Parameter";
            // btnExpert
            this.btnExpert.Location = new System.Drawing.Point(630, 0);
            this.btnExpert.Name = "btnExpert";
            this.btnExpert.Size = new System.Drawing.Size(72, 23);
            this.btnExpert.TabIndex = 11;
            this.btnExpert.Text = "Erweitert...";
            this.btnExpert.UseVisualStyleBackColor = true;
            this.btnExpert.Click += new System.EventHandler(this.btnExpert_Click);
            // UC_LogChannel
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnExpert);
            this.Controls.Add(this.lvLogChn);
            this.Controls.Add(this.panMemory);
            this.Controls.Add(this.btnParams);
            this.Controls.Add(this.cbVolume2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbTrack);
            this.Controls.Add(this.cbVolume1);
            this.Controls.Add(this.cbSpeed);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.nudNumPos);
            this.Controls.Add(this.btnSelectFSM);
            this.Name = "UC_LogChannel";
            this.Size = new System.Drawing.Size(702, 419);
            this.Load += new System.EventHandler(this.UC_LogChannel_Load);
            this.VisibleChanged += new System.EventHandler(this.UC_LogChannel_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.nudNumPos)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    } // class
} // namespace
